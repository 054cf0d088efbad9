/*
 * Shows a web page or local file in an embedded browser. When the caller passes a result object,
 * the user can also pick or type a file and return its path. Display goes through Anzeigen, which
 * navigates only for addresses that parse as absolute URIs. The take-over button checks that the
 * address is an existing file before it writes Id and Name into the caller's object.
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;

namespace SYNEDOR
{
    /// <summary>
    /// Zeigt eine Seite oder Datei an. Mit Ergebnisobjekt kann eine Datei gewählt oder eine Adresse eingegeben
    /// und übernommen werden: Id = "1", Name = die gewählte Datei. Ohne Ergebnisobjekt (Hilfe) nur Anzeige.
    /// </summary>
    public partial class Browser
    {
        private readonly DefinitionsInfo _ergebnis;

        public Browser(Window owner, string url, DefinitionsInfo ergebnis)
        {
            InitializeComponent();
            Owner = owner;
            _ergebnis = ergebnis;

            // Without a result object the pick and take-over buttons are hidden, which keeps
            // bu_browser_uebernehmen_Click from ever writing to a null _ergebnis.
            if (_ergebnis == null)
            {
                bu_browser_datei.Visibility = Visibility.Hidden;
                bu_browser_uebernehmen.Visibility = Visibility.Hidden;
            }

            tb_browser_adresse.Text = url;
            Anzeigen(url);
        }

        private void Anzeigen(string adresse)
        {
            try
            {
                Uri uri;
                // Relative or unparsable text is ignored without a message; a local path, such as
                // one from the file dialog, parses as an absolute file URI and is shown.
                if (Uri.TryCreate(adresse, UriKind.Absolute, out uri))
                {
                    wb_browser.Navigate(uri);
                }
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Adresse kann nicht angezeigt werden: " + adresse + " : " + ex);
            }
        }

        private void bu_browser_anzeigen_Click(object sender, RoutedEventArgs e)
        {
            Anzeigen(tb_browser_adresse.Text.Trim());
        }

        private void bu_browser_datei_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog();
            if (dlg.ShowDialog() == true)
            {
                tb_browser_adresse.Text = dlg.FileName;
                Anzeigen(dlg.FileName);
            }
        }

        private void bu_browser_uebernehmen_Click(object sender, RoutedEventArgs e)
        {
            string adresse = tb_browser_adresse.Text.Trim();
            // Only an existing file is accepted, so a web address can be viewed but not taken
            // over.
            if (!File.Exists(adresse))
            {
                MessageBox.Show(Application.Current.MainWindow, "Die Datei " + adresse + " existiert nicht.\r\nBitte wählen Sie eine Datei.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            _ergebnis.Id = "1";
            _ergebnis.Name = adresse;
            DialogResult = true;
            Close();
        }
    }
}

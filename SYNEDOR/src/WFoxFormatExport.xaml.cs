/*
 * Modal dialog that picks a product and a FOX format. The constructor fills both combo boxes and
 * preselects entries from ConnectionString. OK writes Name, Definition and Aktiv "ja" into
 * DefinitionsInfo; cancel leaves Aktiv as "nein". The caller checks DialogResult or Aktiv after
 * ShowDialog.
 */
using System.Windows;

namespace SYNEDOR
{
    /// <summary>
    /// Produkt und FOX-Format eines FOX-Exports.
    /// DefinitionsInfo: Aktiv "ja" bei OK, Name = Produkt, Definition = FOX-Format
    /// </summary>
    public partial class WFoxFormatExport
    {
        public WFoxFormatExport(Window owner, string modus)
        {
            InitializeComponent();
            Owner = owner;
            // Builds the caption from modus, so modus "Export" gives "FOX-Export".
            wi_fox_format.Title = "FOX-" + modus;
            DefinitionsInfo = new DefinitionsInfo { Aktiv = "nein" };

            // Produkte wie in GetIzLizenzen, Formate wie in FOX_Formate_Liste
            cb_fox_format_programm.Items.Add("InfoZoom");
            cb_fox_format_programm.Items.Add("InfoZoom 64");
            cb_fox_format_programm.Items.Add("InfoZoom Enterprise");
            cb_fox_format_programm.Items.Add("InfoZoom Protected");
            cb_fox_format_programm.Items.Add("InfoZoom-OEM");
            cb_fox_format_programm.Items.Add("InfoZoom OEM Protected");
            cb_fox_format_programm.Items.Add("pA-Analyzer");
            // Falls back to "InfoZoom" when ConnectionString.Programm is null.
            cb_fox_format_programm.Text = ConnectionString.Programm ?? "InfoZoom";

            cb_fox_format_format.Items.Add("FOX2025/02/25 InfoZoom 9.90");
            cb_fox_format_format.Items.Add("FOX2023/03/09 InfoZoom 9.80");
            cb_fox_format_format.Items.Add("FOX2021/07/07 InfoZoom 9.70");
            cb_fox_format_format.Items.Add("FOX2021/07/07 InfoZoom 9.60");
            // Selects the first entry by default. The loop then switches to an entry ending in a
            // space plus PVersion, so PVersion "9.80" selects "FOX2023/03/09 InfoZoom 9.80".
            // Without a match, the first entry stays selected.
            cb_fox_format_format.SelectedIndex = 0;
            foreach (string format in cb_fox_format_format.Items)
            {
                if (format.EndsWith(" " + ConnectionString.PVersion))
                {
                    cb_fox_format_format.SelectedItem = format;
                }
            }
        }

        public DefinitionsInfo DefinitionsInfo { get; private set; }

        private void bu_fox_format_ok_Click(object sender, RoutedEventArgs e)
        {
            // Only the product is checked, because the constructor already gave the format a
            // selection. A product made only of spaces counts as empty.
            if (cb_fox_format_programm.Text.Trim() == "")
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte geben Sie das Produkt an.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            DefinitionsInfo.Name = cb_fox_format_programm.Text.Trim();
            DefinitionsInfo.Definition = cb_fox_format_format.SelectedItem.ToString();
            DefinitionsInfo.Aktiv = "ja";
            DialogResult = true;
            Close();
        }

        private void bu_fox_format_abbrechen_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}

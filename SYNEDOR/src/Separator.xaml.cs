/*
 * A small modal prompt that asks for one value in one of three modes and returns it through
 * DefinitionsInfo. The constructor sets the caption, the label and, for mode S, a default text. OK
 * validates the input, fills DefinitionsInfo and closes with DialogResult true; cancel closes with
 * false. The caller reads DefinitionsInfo after ShowDialog returns.
 */
using System.Globalization;
using System.Windows;

namespace SYNEDOR
{
    /// <summary>
    /// Kleine Eingabe: "S" Trennzeichen der CSV-Datei, "T" Tabellenname, "X" Code.
    /// OK: bei "S" und "T" Id = "1" und Name = Eingabe, bei "X" Id = Eingabe; Abbrechen: Id = "".
    /// </summary>
    public partial class Separator
    {
        private readonly string _modus;

        public Separator(string modus)
        {
            InitializeComponent();
            _modus = modus;
            // Id starts as "", so the caller sees an empty Id whenever OK did not complete,
            // including cancel or closing the window.
            DefinitionsInfo = new DefinitionsInfo { Id = "", Name = "" };

            switch (modus)
            {
                case "S":
                    wi_separator.Title = "Trennzeichen";
                    la_separator.Content = "Trennzeichen";
                    // Prefills the current culture's list separator, for example a semicolon under
                    // German settings or a comma under en-US.
                    tb_separator.Text = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                    break;
                case "T":
                    wi_separator.Title = "Tabelle";
                    la_separator.Content = "Tabellenname";
                    break;
                case "X":
                    wi_separator.Title = "Code";
                    la_separator.Content = "Code";
                    break;
            }
        }

        public DefinitionsInfo DefinitionsInfo { get; private set; }

        private void bu_separator_ok_Click(object sender, RoutedEventArgs e)
        {
            // Only the table name is trimmed. The separator and the code keep their raw text, so a
            // single space or tab typed as a separator passes the empty check instead of becoming
            // "".
            string eingabe = _modus == "T" ? tb_separator.Text.Trim() : tb_separator.Text;
            if (eingabe == "")
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte geben Sie einen Wert ein.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Mode X sets only Id and leaves Name as "". Any other mode, including one the
            // constructor did not recognise, sets Id "1" and puts the input in Name.
            if (_modus == "X")
            {
                DefinitionsInfo.Id = eingabe;
            }
            else
            {
                DefinitionsInfo.Id = "1";
                DefinitionsInfo.Name = eingabe;
            }
            DialogResult = true;
            Close();
        }

        private void bu_separator_abbrechen_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}

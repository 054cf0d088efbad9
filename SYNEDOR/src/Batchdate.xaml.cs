/*
 * Collects the start date and both timeouts for a batch run and hands them back through one
 * DefinitionsInfo object. The constructor fills in the current date and time and the timeouts it
 * is given, and marks the result as cancelled. The OK handler overwrites the fields and sets Aktiv
 * to "ja" only after the date and both timeouts parse. Callers read DefinitionsInfo after the
 * dialog closes, whatever the DialogResult, and check Aktiv.
 */
using System;
using System.Windows;

namespace SYNEDOR
{
    /// <summary>
    /// Startdatum und Timeouts eines Batch-Laufs.
    /// DefinitionsInfo: Aktiv "nein" = abgebrochen, sonst Name = Startdatum, HistoryBasis = Verbindungs-Timeout, HistoryEbene = Befehls-Timeout
    /// </summary>
    public partial class Batchdate
    {
        public Batchdate(string connectionTimeout, string commandTimeout)
        {
            InitializeComponent();
            // Starts as cancelled, so closing the window any way other than OK leaves Aktiv at
            // "nein".
            DefinitionsInfo = new DefinitionsInfo { Aktiv = "nein" };

            tb_batchdate_datum.Text = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
            tb_batchdate_connection.Text = connectionTimeout;
            tb_batchdate_command.Text = commandTimeout;
        }

        public DefinitionsInfo DefinitionsInfo { get; private set; }

        private void bu_batchdate_ok_Click(object sender, RoutedEventArgs e)
        {
            DateTime datum;
            int timeout;
            if (!DateTime.TryParse(tb_batchdate_datum.Text, out datum))
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte geben Sie ein gültiges Startdatum ein.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // Beide Timeouts in ganzen Sekunden: der Batch setzt den Verbindungs-Timeout in die Verbindungszeichenfolge
            if (!int.TryParse(tb_batchdate_connection.Text, out timeout) || !int.TryParse(tb_batchdate_command.Text, out timeout))
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte geben Sie die Timeouts in Sekunden ein.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // The parsed date is written back in short date and short time format, so free input
            // such as a date without a time is normalized before the batch reads Name.
            DefinitionsInfo.Name = datum.ToShortDateString() + " " + datum.ToShortTimeString();
            DefinitionsInfo.HistoryBasis = tb_batchdate_connection.Text.Trim();
            DefinitionsInfo.HistoryEbene = tb_batchdate_command.Text.Trim();
            DefinitionsInfo.Aktiv = "ja";
            DialogResult = true;
            Close();
        }

        private void bu_batchdate_abbrechen_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}

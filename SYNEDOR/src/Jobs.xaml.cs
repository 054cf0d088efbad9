/*
 * Edits one job definition in a dialog. The first constructor creates an empty DefinitionsInfoJob
 * for a new job; the second edits the caller's object in place. On load, the job type choice gets
 * four fixed types plus the DQ tables and views of the database, and edit mode shows the stored
 * values. Only the action button writes the inputs back and sets DialogResult to true; cancelling
 * leaves the object untouched.
 */
using System;
using System.Data.SqlClient;
using System.Windows;

namespace SYNEDOR
{
    /// <summary>
    /// Job anlegen (Jobs(owner), Ergebnis in DefinitionsInfoJob) oder ändern (Jobs(owner, info, ctimeout), ändert das übergebene Objekt).
    /// Tabelle = Jobtyp: eine DQ-Tabelle oder Import, Export, Mail, ETL.
    /// </summary>
    public partial class Jobs
    {
        // Jobs(owner) bekommt keinen Befehls-Timeout: Vorgabe wie in MainPage (/C:)
        private readonly string _ctimeout = "120";
        /// <summary>
        /// Set once by the constructor that ran and read in Window_Loaded to decide whether stored
        /// values are shown and the captions changed.
        /// </summary>
        private readonly EditierModus _modus;

        public Jobs(Window owner)
        {
            InitializeComponent();
            Owner = owner;
            _modus = EditierModus.Neu;
            DefinitionsInfoJob = new DefinitionsInfoJob();
        }

        public Jobs(Window owner, DefinitionsInfoJob definitionsInfoJob, string ctimeout)
        {
            InitializeComponent();
            Owner = owner;
            _modus = EditierModus.Ändern;
            // Replaces the "120" default. Window_Loaded converts the value with Convert.ToInt32,
            // so it has to be numeric text or the DQ list stays unloaded.
            _ctimeout = ctimeout;
            DefinitionsInfoJob = definitionsInfoJob;
        }

        public DefinitionsInfoJob DefinitionsInfoJob { get; private set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            cb_jobs_tabelle.Items.Add("Import");
            cb_jobs_tabelle.Items.Add("Export");
            cb_jobs_tabelle.Items.Add("Mail");
            cb_jobs_tabelle.Items.Add("ETL");

            SqlConnection myConnection = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            // Tables (xtype U) and views (xtype V) whose names start with DQ, sorted by name, are
            // appended after the fixed types.
            string sql = "SELECT sobjects.name FROM sysobjects sobjects WHERE (sobjects.xtype = 'U' or sobjects.xtype = 'V') and sobjects.name like 'DQ%' order by 1";
            try
            {
                myConnection.Open();
                SqlCommand myCommand = new SqlCommand(sql, myConnection);
                myCommand.CommandTimeout = Convert.ToInt32(_ctimeout);
                using (SqlDataReader sdr = myCommand.ExecuteReader())
                {
                    while (sdr.Read())
                    {
                        cb_jobs_tabelle.Items.Add(sdr[0].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Also runs after a failed load, so the dialog still opens with at least the fixed
            // types.
            myConnection.Close();

            if (_modus == EditierModus.Ändern)
            {
                wi_jobs.Title = "Job ändern";
                bu_jobs_aktion.Content = "Ändern";
                tb_jobs_name.Text = DefinitionsInfoJob.Name;
                tb_jobs_beschreibung.Text = DefinitionsInfoJob.Beschreibung;
                // A stored type that is neither fixed nor found in the database is added so that
                // SelectedItem can still select it. Without this the choice would stay empty and
                // saving would ask for a type.
                if (!string.IsNullOrEmpty(DefinitionsInfoJob.Tabelle) && !cb_jobs_tabelle.Items.Contains(DefinitionsInfoJob.Tabelle))
                {
                    cb_jobs_tabelle.Items.Add(DefinitionsInfoJob.Tabelle);
                }
                cb_jobs_tabelle.SelectedItem = DefinitionsInfoJob.Tabelle;
                tb_jobs_parameter.Text = DefinitionsInfoJob.Parameter;
                // The flags are stored as "True"/"False" text; any other value, including null,
                // shows as unchecked.
                cb_jobs_rule_dq.IsChecked = DefinitionsInfoJob.RuleDq == "True";
                cb_jobs_uid_feature.IsChecked = DefinitionsInfoJob.UidFeature == "True";
                cb_jobs_feature_create.IsChecked = DefinitionsInfoJob.UidFeatureCreate == "True";
                cb_jobs_value_create.IsChecked = DefinitionsInfoJob.UidValueCreate == "True";
                cb_jobs_index_create.IsChecked = DefinitionsInfoJob.UidIndexCreate == "True";
            }
        }

        private void bu_jobs_aktion_Click(object sender, RoutedEventArgs e)
        {
            // Only the name is trimmed and checked for emptiness; description and parameter are
            // saved exactly as typed.
            if (tb_jobs_name.Text.Trim() == "")
            {
                MessageBox.Show(Application.Current.MainWindow, "Der Name des Jobs darf nicht leer sein." + "\r\n" + "Bitte geben Sie einen Namen ein.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            if (cb_jobs_tabelle.SelectedItem == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte wählen Sie den Jobtyp oder die Tabelle.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Ja/Nein wie Start_Batch sie liest ("True"/"False")
            DefinitionsInfoJob.Name = tb_jobs_name.Text.Trim();
            DefinitionsInfoJob.Beschreibung = tb_jobs_beschreibung.Text;
            DefinitionsInfoJob.Tabelle = cb_jobs_tabelle.SelectedItem.ToString();
            DefinitionsInfoJob.Parameter = tb_jobs_parameter.Text;
            // IsChecked is a nullable bool, so comparing with true maps the indeterminate state to
            // "False". bool.ToString gives "True" or "False", which matches the comparison in
            // Window_Loaded.
            DefinitionsInfoJob.RuleDq = (cb_jobs_rule_dq.IsChecked == true).ToString();
            DefinitionsInfoJob.UidFeature = (cb_jobs_uid_feature.IsChecked == true).ToString();
            DefinitionsInfoJob.UidFeatureCreate = (cb_jobs_feature_create.IsChecked == true).ToString();
            DefinitionsInfoJob.UidValueCreate = (cb_jobs_value_create.IsChecked == true).ToString();
            DefinitionsInfoJob.UidIndexCreate = (cb_jobs_index_create.IsChecked == true).ToString();
            DialogResult = true;
            Close();
        }

        private void bu_jobs_abbrechen_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Chosen by which constructor ran; Neu keeps the captions from the window definition.
        /// </summary>
        private enum EditierModus
        {
            Neu,
            Ändern
        }
    }
}

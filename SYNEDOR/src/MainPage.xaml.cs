/*
 * Code-behind for a WPF page. It keeps per-profile settings in five-slot arrays, along with start
 * parameters and Windows Forms hosts for embedded controls. Its main logic runs when a job is
 * picked in the tree view. It lists every active rule of the matching type that is not yet linked
 * to that job into the view model's UnassignedRules. One connection streams the candidate rules
 * while a second connection checks each rule for a link. Small helpers switch the dataset grid,
 * the edit buttons and a notice about data changed by another user.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Data.SqlClient;
using System.Data;

using System.Windows.Media.Animation;
using System.Management;
using System.Xml.Schema;
using System.ComponentModel;
using System.Windows.Forms.Integration;
using IZControl;

namespace SYNEDOR
{
    /// <summary>
    /// Interaction logic for MainPage.xaml
    /// </summary>
    public partial class MainPage : Page
    {
        #region Felder

        // Befehls- und Verbindungs-Timeout in Sekunden (/C:, /O:)
        private string _ctimeout = "120";
        /// <summary>
        /// _ctimeout above is parsed with Convert.ToInt32 for every command in
        /// TreeView_SelectedItemChanged, so it must hold a whole number; a non-numeric value makes
        /// each rule lookup fail inside its try block.
        /// </summary>
        private string timeout = "30";

        // Format der SYNEDOR.INI (Zeile 1) und Registry-Schlüssel; Version = _Version + "." + _release
        private readonly string _Version = "2025";
        private string _release = "1";

        // Startparameter: Batch-Modus, Profil (/P:), Job (/J:), Zusatzwert (/X:), Debug (/D), Arbeitsverzeichnis (/M:)
        private string _mode = "";
        private string _profil = "";
        private string _job = "";
        private string _xValue = "";
        private bool debug;
        private bool manual;

        private bool connectionPossible;
        // Lizenz beim Start abgelehnt: ein Profilwechsel gibt die Arbeitsreiter nicht frei
        private bool _lizenzAbgelehnt;
        private DateTime _enddatum;
        private string _tmpReferenz = "";
        private string tableMode = "";

        // Anzeige eines Merkmals abgeschlossen: erst dann speichern die Datei-Optionen und die Ausprägungsauswahl
        private bool _merkmalAngezeigt;

        private readonly BackgroundWorker _worker = new BackgroundWorker();
        private InfoZoomAxControl _libraryInfoZoomAxControl;

        // Hosts für InfoZoom (gr_analyse) und die Diagramme der Übersicht und der Tabellen
        private readonly WindowsFormsHost Host = new WindowsFormsHost();
        private readonly WindowsFormsHost Dashboard1 = new WindowsFormsHost();
        private readonly WindowsFormsHost Dashboard2 = new WindowsFormsHost();
        private readonly WindowsFormsHost HostChart = new WindowsFormsHost();
        private readonly WindowsFormsHost HostChart2 = new WindowsFormsHost();
        private readonly WindowsFormsHost HostChart3 = new WindowsFormsHost();
        private System.Windows.Forms.DataVisualization.Charting.Chart _chart1;
        private System.Windows.Forms.DataVisualization.Charting.Chart _chart2;
        private System.Windows.Forms.DataVisualization.Charting.Chart _chart3;

        // Einstellungen der fünf Profile (SYNEDOR.INI)
        private readonly string[] _aCbKonfigurationProfile = { "", "", "", "", "" };
        /// <summary>
        /// Each array has one slot per profile, index 0 to 4, and all start as empty strings rather
        /// than null.
        /// </summary>
        private readonly string[] _aTbKonfigurationRoot = { "", "", "", "", "" };
        private readonly string[] _aTbKonfigurationServer = { "", "", "", "", "" };
        private readonly string[] _aTbKonfigurationBenutzer = { "", "", "", "", "" };
        private readonly string[] _aTbKonfigurationPasswort = { "", "", "", "", "" };
        private readonly string[] _aTbKonfigurationLizenznehmer = { "", "", "", "", "" };
        private readonly string[] _aTbKonfigurationLizenz = { "", "", "", "", "" };
        private readonly string[] _aIzLizenz = { "", "", "", "", "" };
        private readonly string[] _aCbKonfigurationWbs = { "", "", "", "", "" };
        private readonly string[] _aCpLow = { "", "", "", "", "" };
        private readonly string[] _aCpHigh = { "", "", "", "", "" };
        private readonly string[] _aTbKonfigurationPdiRepository = { "", "", "", "", "" };
        private readonly string[] _aTbKonfigurationKonfigurationMailserver = { "", "", "", "", "" };
        private readonly string[] _aTbKonfigurationKonfigurationMailuser = { "", "", "", "", "" };
        private readonly string[] _aTbKonfigurationKonfigurationMailpassword = { "", "", "", "", "" };
        private readonly string[] _aTbKonfigurationKonfigurationMailsender = { "", "", "", "", "" };
        private readonly string[] _aCbKonfigurationKonfigurationMailsecurity = { "", "", "", "", "" };
        private readonly string[] _aTbKonfigurationProfileName = { "", "", "", "", "" };
        private readonly string[] _aCbKonfigurationKonfigurationLanguage = { "", "", "", "", "" };
        private readonly string[] _aCbKonfigurationKonfigurationLogging = { "", "", "", "", "" };
        private readonly string[] _aTbKonfigurationDatabase = { "", "", "", "", "" };
        private readonly string[] _aTbKonfigurationKonfigurationFlag1 = { "", "", "", "", "" };
        private readonly string[] _aTbKonfigurationKonfigurationFlag2 = { "", "", "", "", "" };
        private readonly string[] _aTbKonfigurationKonfigurationFlag3 = { "", "", "", "", "" };

        #endregion

        /// <summary>
        /// The constructor sets up the view model that the tree view handler reads back through
        /// DataContext.
        /// </summary>
        public MainPage()
        {
            // InitializeComponent must run first because it creates the named XAML elements such
            // as lb_dataset_features, which are null before it.
            InitializeComponent();
            // TreeView_SelectedItemChanged casts DataContext to MainPageViewModel, so any other
            // object here would make that cast throw.
            DataContext = new ViewModels.MainPageViewModel();

            // Mehrfachauswahl: die gewählten Ausprägungen sind die dem Datensatz zugeordneten (allocate_dataset_feature)
            lb_dataset_features.SelectionMode = SelectionMode.Multiple;
        }

        /// <summary>
        /// Rebuilds UnassignedRules for the node just selected. It finds the job's type, builds a
        /// SQL query from the type, the filter text and the selected categories, then adds each
        /// returned rule that has no Jobs_Rules row for this job.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            var selectedJob = e.NewValue as ViewModels.JobViewModel;
            var viewmodel = (ViewModels.MainPageViewModel)DataContext;

            // Clearing first means that selecting a node that is not a JobViewModel, such as a job
            // type, leaves the list empty.
            viewmodel.UnassignedRules.Clear();

            // The job type is found by flattening every type's Jobs into pairs and taking the
            // first type that holds a job with the selected Id; it is null if no type holds it.
            if (selectedJob != null)
            {
                // Zuerst die Regeln der zugehörigen Jobs laden 
                //get jobType of selected job

                var jobType = viewmodel.JobTypes
                           .SelectMany(jobType => jobType.Jobs, (jobType, job) => new { jobType, job })
                           .Where(d => d.job.Id == selectedJob.Id).Select(d => d.jobType)
                           .FirstOrDefault();
                // var filters
                string search;
                // The filter text is bound as @filter and wrapped in % signs by the SQL, so it
                // matches anywhere in the rule name; empty text adds no condition.
                string search_filter_rules;
                string filter_rules = "";
                search_filter_rules = tb_jobs_rules_filter.Text;

                if (search_filter_rules != "")
                {
                    filter_rules = " and ([Rules].[Name] LIKE '%' + @filter + '%')";
                }
                //search rules that are not in selected job
                // cast Profiling
                if (jobType != null && jobType.Name.Substring(0, 7) != "Typ: DQ")
                {
                    // Names whose first seven characters are not "Typ: DQ" use this query, which
                    // needs a name of at least seven characters. The query matches Rules.Type
                    // against the name minus its first five characters, so "Typ: Profiling" gives
                    // @jobType "Profiling". The condition Job_Id != @jobId still returns a rule
                    // that is linked to this job if it is also linked to another job. That is why
                    // each row is checked again against Jobs_Rules below.
                    search = "SELECT DISTINCT Rules.Rule_Id, Rules.Name FROM Rules " +
                "LEFT JOIN Jobs_Rules ON Rules.Rule_Id = Jobs_Rules.Rule_Id " +
                "LEFT JOIN Rules_Categories ON Rules.Rule_Id = Rules_Categories.Rule_Id " +
                "LEFT JOIN Jobs ON Jobs_Rules.Job_Id = Jobs.Job_Id " +
                "LEFT JOIN Categories ON Rules_Categories.Cat_Id = Categories.Cat_Id " +
                "where (Jobs_Rules.Job_Id != @jobId" +
                " or Jobs_Rules.Job_Id is null) and Rules.Type = @jobType and Rules.Active='true' "
                + filter_rules;
                }
                // sql Query for dq
                else if (jobType != null)
                {
                    // DQ job types compare the trimmed name with Rules.Table_Name instead, also
                    // admit rules marked Multitable = 'yes', and exclude rules of type Import.
                    search = "SELECT DISTINCT Rules.Rule_Id, Rules.Name FROM Rules " +
                "LEFT JOIN Jobs_Rules ON Rules.Rule_Id = Jobs_Rules.Rule_Id " +
                "LEFT JOIN Rules_Categories ON Rules.Rule_Id = Rules_Categories.Rule_Id " +
                "LEFT JOIN Jobs ON Jobs_Rules.Job_Id = Jobs.Job_Id " +
                "LEFT JOIN Categories ON Rules_Categories.Cat_Id = Categories.Cat_Id " +
                "where (Jobs_Rules.Job_Id != @jobId" +
                " or Jobs_Rules.Job_Id is null) and (Rules.Table_Name = @jobType" + 
                " or Rules.Multitable = 'yes') and Rules.Active='true' and Rules.Type != 'Import' "
                + filter_rules;
                }
                else
                {   // error
                    // This text is not valid SQL, so ExecuteReader throws and the outer catch logs
                    // the error and shows a message.
                    search = "ERROR JobType ";
                }
                //check if category is selected
                var selectedCategories = viewmodel.Categories
                .Where(categories => categories.IsSelected == true).ToArray();
                // For two selected categories this appends " and ([Categories].[Name] = @cat0 or
                // [Rules].[Table_Name] = @cat0 or [Categories].[Name] = @cat1 or
                // [Rules].[Table_Name] = @cat1 and [Rules].[Active]='true')". The placeholders
                // @cat0 to @cat1 are bound in the loop further down.
                if (selectedCategories.Any())
                {
                    search += " and ([Categories].[Name] = @cat0 or [Rules].[Table_Name] = @cat0";
                    for (int i = 1; i < selectedCategories.Count(); i++)
                    {
                        search += " or [Categories].[Name] = @cat" + i + " or [Rules].[Table_Name] = @cat" + i;
                    }
                    search += " and [Rules].[Active]='true')";
                }
                viewmodel.UnassignedRules.Clear();
                try
                {
                    // The first connection holds the open reader for the candidate list. Without
                    // multiple active result sets, a connection cannot run another command while
                    // that reader is open, so the per-rule check uses the second connection.
                    using (SqlConnection con1 = new SqlConnection(ConnectionString.ConnectionStringSynedor))
                    {
                        con1.Open();
                        using (SqlConnection con2 = new SqlConnection(ConnectionString.ConnectionStringSynedor))
                        {
                            con2.Open();
                            SqlCommand cmd = new SqlCommand(search, con1);
                            cmd.CommandTimeout = Convert.ToInt32(_ctimeout);
                            // The job Id is sent as a string and converted by SQL Server for the
                            // comparison.
                            cmd.Parameters.AddWithValue("@jobId", Convert.ToString(selectedJob.Id));
                            if (search_filter_rules != "")
                            {
                                cmd.Parameters.AddWithValue("@filter", search_filter_rules);
                            }
                            if (jobType != null)
                            {
                                // Substring(5) removes the five-character prefix "Typ: " that the
                                // branch test above relies on.
                                cmd.Parameters.AddWithValue("@jobType", jobType.Name.Substring(5, jobType.Name.Length - 5));
                            }
                            for (int i = 0; i < selectedCategories.Length; i++)
                            {
                                cmd.Parameters.AddWithValue("@cat" + i, Convert.ToString(selectedCategories[i].Name));
                            }
                            using (var reader = cmd.ExecuteReader())
                            {
                                // Each candidate row costs one extra query, so n candidate rules
                                // mean n additional round trips.
                                while (reader.Read()) // Verarbeitung der Ergebnisse
                                {
                                    // Work out which rules are assigned and not assigned
                                    String job_read = "SELECT Job_Id FROM [Jobs_Rules] WHERE Job_Id = @jobId" +
                                                    " and Rule_Id = @ruleId";

                                    var isUnassigned = true;
                                    // If the check for one rule fails, a message box appears for
                                    // that row and isUnassigned stays true. The rule is then still
                                    // listed as unassigned and the loop goes on to the next row.
                                    try
                                    {
                                        SqlCommand cmdm = new SqlCommand(job_read, con2);
                                        cmdm.CommandTimeout = Convert.ToInt32(_ctimeout);
                                        cmdm.Parameters.AddWithValue("@jobId", Convert.ToString(selectedJob.Id));
                                        cmdm.Parameters.AddWithValue("@ruleId", reader[0].ToString());
                                        using (var readerm = cmdm.ExecuteReader())
                                        {

                                            // Verarbeitung der Ergebnisse
                                            if (readerm.HasRows)
                                            {
                                                isUnassigned = false;
                                            }
                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        Logging.Log("ERROR: Can not open connection: " + exc + " : " + job_read);
                                        MessageBox.Show(App.Current.MainWindow, "Can not open connection: " + exc.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                                    }

                                    if (isUnassigned)
                                    {
                                        // Columns 0 and 1 follow the SELECT order Rule_Id, Name;
                                        // the green brush marks the entry as unassigned.
                                        viewmodel.UnassignedRules.Add(new ViewModels.RuleViewModel { Name = reader[1].ToString(), Id = reader[0].ToString(), UnassignedRuleColor = Brushes.Green });

                                    }

                                }
                            }
                            con2.Close();
                            con2.Dispose();
                        }
                        con1.Close();
                        con1.Dispose();
                    }

                }
                catch (Exception exc)
                {
                    // The query text is logged with the exception. Rules added before the failure
                    // stay in the list.
                    Logging.Log("ERROR: Can not open connection: " + exc + " : " + search);
                    MessageBox.Show(App.Current.MainWindow, "Can not open connection: " + exc.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }

            }

        }
        /// <summary>
        /// Hidden keeps the grid's layout space, unlike Collapsed.
        /// </summary>
        void grid_visibility_dataset(Boolean set)
        {
            if (set)
            {
                gr_dataset.Visibility = Visibility.Visible;
            }
            else
            {
                gr_dataset.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// In the "Evaluierung" version the three buttons keep their current state. Otherwise only
        /// bu_analysis_edit follows the flag, and delete and add are always disabled.
        /// </summary>
        void edit_data(Boolean set)
        {
            if (ConnectionString.Version != "Evaluierung")
            {
                if (set)
                {
                    bu_analysis_edit.IsEnabled = true;
                    bu_analysis_edit_delete.IsEnabled = false;
                    bu_analysis_edit_add.IsEnabled = false;
                }
                else
                {
                    bu_analysis_edit.IsEnabled = false;
                    bu_analysis_edit_delete.IsEnabled = false;
                    bu_analysis_edit_add.IsEnabled = false;
                }
            }
        }
        void analysis_mode(Boolean set)
        {
        }

        /// <summary>
        /// The notice appears only when all three tests hold. The table must match the one shown in
        /// la_analyse_table, the change must come from a user other than the current Windows user,
        /// and it must be later than ConnectionString.TableChange. The single &amp; evaluates every
        /// operand, so a null Content on la_analyse_table throws.
        /// </summary>
        void Change(string tabelle, string user, DateTime zeit)
        {
            if (tabelle == la_analyse_table.Content.ToString() & user != Environment.UserName & zeit > ConnectionString.TableChange)
            {
                // The timestamp is formatted with DateTime's default ToString for the current
                // culture.
                la_analyse_changes.Content = "Datenänderung durch " + user + " am " + zeit;
            }
            else
            {
                // Clearing the label in every other case removes a notice left from an earlier
                // table or change.
                la_analyse_changes.Content = "";
            }

        }
    }
}

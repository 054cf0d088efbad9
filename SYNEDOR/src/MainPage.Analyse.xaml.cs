/*
 * Runs the analysis tab of the main page. The three chart handlers load rows of one Type from the
 * Information table into a new InfoZoom control, hosted in Host inside gr_analyse, after disposing
 * the previous control. The view, zoom and navigation buttons pass their commands straight to that
 * control through _libraryInfoZoomAxControl, so one of the chart handlers must have created it
 * first. Other handlers export the current analysis as a .fox file, turn the control's selection
 * into a new rule saved to Rules and Rules_History in one transaction, or open the dataset tab to
 * edit features of the selected record or values. la_analyse_table holds the analysis name: the
 * chart handlers write it, and rule creation, export and feature editing read it.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Microsoft.Win32;

namespace SYNEDOR
{
    /// <summary>
    /// Interaction logic for MainPage.xaml
    /// </summary>
    public partial class MainPage : Page
    {
        /// <summary>
        /// Doubles every single quote so a value can sit inside a '...' literal in the statements
        /// the chart handlers build by concatenation. For example, O'Neil becomes O''Neil.
        /// Convert.ToString turns a null object into an empty string, so a missing selection
        /// compares against ''.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Adds the value as a string parameter. AddWithValue infers a text type from a string, and
        /// a null value arrives as an empty string rather than DBNull. Numbers and the optional
        /// validity dates are added with AddWithValue directly so they keep their own types.
        /// </summary>
        private static void AddText(SqlCommand command, string name, object value)
        {
            command.Parameters.AddWithValue(name, Convert.ToString(value));
        }

        /// <summary>
        /// Loads the 'Pattern' rows for the table and field selected in the table lists into a new
        /// InfoZoom control. _chart2_Click and _chart3_Click follow the same steps and differ only
        /// in the Type filter and the label suffix.
        /// </summary>
        private void _chart1_Click(object sender, System.EventArgs e)
        {
            // Clears the change note left from the previous analysis before a new one is loaded.
            la_analyse_changes.Content = "";
            // Filter zurücksetzen
            gr_dataset.Visibility = System.Windows.Visibility.Hidden;

            // The wait window stays open while the control is rebuilt and loaded, and is closed as
            // the handler's last step.
            WaitWindow wait = new WaitWindow(Parent as Window);
            wait.Show();


            // A previous control exists only if Host is still in the grid. It is taken out of the
            // visual tree first, then the hosted child and the field's control are disposed, and a
            // collection is forced to release their resources before a new one is built.
            if (gr_analyse.Children.Contains(Host))
            {
                gr_analyse.Children.Remove(Host);
                Host.Child.Dispose();
                _libraryInfoZoomAxControl.Dispose();
                GC.Collect();
            }

            // A new control is built every time, from the connection, repository, colour, version
            // and debug settings in ConnectionString plus this page's _xValue and command timeout.
            _libraryInfoZoomAxControl = new IZControl.InfoZoomAxControl(ConnectionString.ConnectionStringSynedor,
                ConnectionString.ConnectionStringRepository, ConnectionString.PdiPath, ConnectionString.RegistryPfad,
                ConnectionString.User, ConnectionString.Password, ConnectionString.LowColor,
                ConnectionString.HighColor, ConnectionString.Repository, ConnectionString.PVersion,
                ConnectionString.DebugMode, ConnectionString.WorkingDir, _xValue, ConnectionString.Version, _ctimeout);

            // Event handlers are attached to each new instance only once, because the old instance
            // and its subscriptions were disposed above.
            Host.Child = _libraryInfoZoomAxControl;
            _libraryInfoZoomAxControl.GridVisibilityDataset += grid_visibility_dataset;
            _libraryInfoZoomAxControl.EditData += edit_data;
            _libraryInfoZoomAxControl.AnalysisMode += analysis_mode;
            _libraryInfoZoomAxControl.TableChange += Change;


            // The edit button is reset to the write-protection image and the "Protected" label for
            // the newly loaded analysis.
            ImageBrush imageBrush = new ImageBrush();
            imageBrush.ImageSource =
                new BitmapImage(
                    new Uri("pack://application:,,,/Images/ID_WRITE_PROTECTION_large.png"));
            bu_analysis_edit.Background = imageBrush;
            la_analysis_edit_edit.Content = "Protected";

            // Selects UID and Value from Information for the chosen table and field with Type
            // 'Pattern'. Both selections pass through EscapeSql because they are placed inside
            // quoted literals.
            string statement = "SELECT UID, Value FROM Information WHERE [Table_Name] = '" + EscapeSql(lb_Tabellen_Tabellen.SelectedValue) +
                  "' AND [Table_Field]='" + EscapeSql(lb_Tabellen_Felder.SelectedValue) + "' AND [Type]='Pattern'";
            gr_analyse.Children.Add(Host);
            // Anzeige Analysemodus

            if (_libraryInfoZoomAxControl.Tabelle_anzeigen("Information", statement) == 0)
            {
                // Tabelle_anzeigen returning 0 is treated as success. Only then are the analysis
                // grid and its buttons shown, the label set and ConnectionString.TableChange
                // stamped.
                gr_analyse.Visibility = System.Windows.Visibility.Visible;
                gr_analysis_buttons.Visibility = System.Windows.Visibility.Visible;

                ti_Analyse.Focus();
                // Builds the analysis name from table, field and suffix; for example, table Orders
                // and field Street give "Orders_Street_Pattern". Rule creation uses this text as
                // the rule's table, and the InfoZoom export uses it as the file name.
                la_analyse_table.Content = lb_Tabellen_Tabellen.SelectedValue.ToString() + "_" + lb_Tabellen_Felder.SelectedValue.ToString() + "_Pattern";
                ConnectionString.TableChange = DateTime.Now;

            }

            // The table buttons are disabled whether or not the load succeeded, because the table
            // selection is refreshed just below.
            bu_table_table_view.IsEnabled = false;
            bu_table_table_empty.IsEnabled = false;
            bu_table_table_delete.IsEnabled = false;
            bu_table_table_template.IsEnabled = false;
            bu_table_column_calculateMA.IsEnabled = false;

            // Rebuilds the table list.
            Liste_Tabellen();

            wait.Close();
        }

        /// <summary>
        /// Same sequence as _chart1_Click, but loads rows with Type 'Pattern Group' and labels the
        /// analysis with the suffix "_Group".
        /// </summary>
        private void _chart2_Click(object sender, System.EventArgs e)
        {
            la_analyse_changes.Content = "";
            // Filter zurücksetzen
            gr_dataset.Visibility = System.Windows.Visibility.Hidden;

            WaitWindow wait = new WaitWindow(Parent as Window);
            wait.Show();


            if (gr_analyse.Children.Contains(Host))
            {
                gr_analyse.Children.Remove(Host);
                Host.Child.Dispose();
                _libraryInfoZoomAxControl.Dispose();
                GC.Collect();
            }

            _libraryInfoZoomAxControl = new IZControl.InfoZoomAxControl(ConnectionString.ConnectionStringSynedor,
                ConnectionString.ConnectionStringRepository, ConnectionString.PdiPath, ConnectionString.RegistryPfad,
                ConnectionString.User, ConnectionString.Password, ConnectionString.LowColor,
                ConnectionString.HighColor, ConnectionString.Repository, ConnectionString.PVersion,
                ConnectionString.DebugMode, ConnectionString.WorkingDir, _xValue, ConnectionString.Version, _ctimeout);

            Host.Child = _libraryInfoZoomAxControl;
            _libraryInfoZoomAxControl.GridVisibilityDataset += grid_visibility_dataset;
            _libraryInfoZoomAxControl.EditData += edit_data;
            _libraryInfoZoomAxControl.AnalysisMode += analysis_mode;
            _libraryInfoZoomAxControl.TableChange += Change;


            ImageBrush imageBrush = new ImageBrush();
            imageBrush.ImageSource =
                new BitmapImage(
                    new Uri("pack://application:,,,/Images/ID_WRITE_PROTECTION_large.png"));
            bu_analysis_edit.Background = imageBrush;
            la_analysis_edit_edit.Content = "Protected";

            // The only change from the pattern query is the Type literal 'Pattern Group'.
            string statement = "SELECT UID, Value FROM Information WHERE [Table_Name] = '" + EscapeSql(lb_Tabellen_Tabellen.SelectedValue) +
                  "' AND [Table_Field]='" + EscapeSql(lb_Tabellen_Felder.SelectedValue) + "' AND [Type]='Pattern Group'";
            gr_analyse.Children.Add(Host);
            // Anzeige Analysemodus

            if (_libraryInfoZoomAxControl.Tabelle_anzeigen("Information", statement) == 0)
            {
                gr_analyse.Visibility = System.Windows.Visibility.Visible;
                gr_analysis_buttons.Visibility = System.Windows.Visibility.Visible;
                ti_Analyse.Focus();
                // For example, table Orders and field Street give "Orders_Street_Group".
                la_analyse_table.Content = lb_Tabellen_Tabellen.SelectedValue.ToString() + "_" + lb_Tabellen_Felder.SelectedValue.ToString() + "_Group";
                ConnectionString.TableChange = DateTime.Now;

            }

            bu_table_table_view.IsEnabled = false;
            bu_table_table_empty.IsEnabled = false;
            bu_table_table_delete.IsEnabled = false;
            bu_table_table_template.IsEnabled = false;
            bu_table_column_calculateMA.IsEnabled = false;


            Liste_Tabellen();
            wait.Close();
        }


        /// <summary>
        /// Same sequence as _chart1_Click, but loads rows with Type 'Age' and labels the analysis
        /// with the suffix "_Age".
        /// </summary>
        private void _chart3_Click(object sender, System.EventArgs e)
        {
            la_analyse_changes.Content = "";
            // Filter zurücksetzen
            gr_dataset.Visibility = System.Windows.Visibility.Hidden;

            WaitWindow wait = new WaitWindow(Parent as Window);
            wait.Show();


            if (gr_analyse.Children.Contains(Host))
            {
                gr_analyse.Children.Remove(Host);
                Host.Child.Dispose();
                _libraryInfoZoomAxControl.Dispose();
                GC.Collect();
            }

            _libraryInfoZoomAxControl = new IZControl.InfoZoomAxControl(ConnectionString.ConnectionStringSynedor,
                ConnectionString.ConnectionStringRepository, ConnectionString.PdiPath, ConnectionString.RegistryPfad,
                ConnectionString.User, ConnectionString.Password, ConnectionString.LowColor,
                ConnectionString.HighColor, ConnectionString.Repository, ConnectionString.PVersion,
                ConnectionString.DebugMode, ConnectionString.WorkingDir, _xValue, ConnectionString.Version, _ctimeout);

            Host.Child = _libraryInfoZoomAxControl;
            _libraryInfoZoomAxControl.GridVisibilityDataset += grid_visibility_dataset;
            _libraryInfoZoomAxControl.EditData += edit_data;
            _libraryInfoZoomAxControl.AnalysisMode += analysis_mode;
            _libraryInfoZoomAxControl.TableChange += Change;


            ImageBrush imageBrush = new ImageBrush();
            imageBrush.ImageSource =
                new BitmapImage(
                    new Uri("pack://application:,,,/Images/ID_WRITE_PROTECTION_large.png"));
            bu_analysis_edit.Background = imageBrush;
            la_analysis_edit_edit.Content = "Protected";
            // The only change from the pattern query is the Type literal 'Age'.
            string statement = "SELECT UID, Value FROM Information WHERE [Table_Name] = '" + EscapeSql(lb_Tabellen_Tabellen.SelectedValue) +
                  "' AND [Table_Field]='" + EscapeSql(lb_Tabellen_Felder.SelectedValue) + "' AND [Type]='Age'";
            gr_analyse.Children.Add(Host);
            // Anzeige Analysemodus

            if (_libraryInfoZoomAxControl.Tabelle_anzeigen("Information", statement) == 0)
            {
                gr_analyse.Visibility = System.Windows.Visibility.Visible;
                gr_analysis_buttons.Visibility = System.Windows.Visibility.Visible;
                ti_Analyse.Focus();
                // For example, table Orders and field Street give "Orders_Street_Age".
                la_analyse_table.Content = lb_Tabellen_Tabellen.SelectedValue.ToString() + "_" + lb_Tabellen_Felder.SelectedValue.ToString() + "_Age";
                ConnectionString.TableChange = DateTime.Now;

            }

            bu_table_table_view.IsEnabled = false;
            bu_table_table_empty.IsEnabled = false;
            bu_table_table_delete.IsEnabled = false;
            bu_table_table_template.IsEnabled = false;
            bu_table_column_calculateMA.IsEnabled = false;

            Liste_Tabellen();

            wait.Close();
        }
        /// <summary>
        /// Fills the value list only when a field is selected (an index of -1 means none) and the
        /// box is checked. Checking the box with no field selected leaves the list as it was.
        /// </summary>
        private void cb_tabellen_werte_anzeigen_Checked(object sender, RoutedEventArgs e)
        {
            if (lb_Tabellen_Felder.SelectedIndex > -1)
            {
                if (cb_tabellen_werte_anzeigen.IsChecked == true)
                {
                    Liste_Werte(lb_Tabellen_Tabellen.SelectedValue.ToString(), lb_Tabellen_Felder.SelectedValue.ToString());
                }
            }
        }

        /// <summary>
        /// Unchecking empties the value list without reloading anything.
        /// </summary>
        private void cb_tabellen_werte_anzeigen_Unchecked(object sender, RoutedEventArgs e)
        {
            lb_tabellen_werte.Items.Clear();
        }
        

        /// <summary>
        /// Exports the loaded analysis to a .fox file chosen by the user, using the name and
        /// definition picked in the export dialog.
        /// </summary>
        private void bu_analyse_export_fox_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Export nach FOX
                WFoxFormatExport wFoxFormatExport = new WFoxFormatExport(Parent as Window, "Export");
                wFoxFormatExport.ShowDialog();
                string name;
                string definition;

                // The dialog hands back its choice as a DefinitionsInfo. The export continues only
                // when Aktiv is "ja", so closing the dialog without choosing does nothing further.
                DefinitionsInfo di = wFoxFormatExport.DefinitionsInfo;
                if (di.Aktiv == "ja")
                {
                    name = di.Name;
                    definition = di.Definition;
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.DefaultExt = ".fox";
                    sfd.Filter = "InfoZoom-Datei (.fox)|*.fox";

                    if (sfd.ShowDialog() == true)
                    {
                        bool semanticCache = false;
                        // Holding either Ctrl key when the save dialog closes switches on the
                        // semantic cache flag passed to Export_fox.
                        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        {
                            semanticCache = true;
                        }

                        _libraryInfoZoomAxControl.Export_fox(sfd.FileName, name, definition, semanticCache);
                        MessageBox.Show(Application.Current.MainWindow, "Die Daten wurden in die Datei " + sfd.FileName + " exportiert.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);

                    }
                }
            }
            catch (Exception er)
            {
                // Errors from the dialog, the export or the file path are shown to the user and
                // logged to the database with level 1.
                MessageBox.Show("Operation Error.\rError: " + er.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.Log_DB("Operation Error.", "ERROR", "RULES", "SELECTION", 1, er.Message);
            }
        }

        private void bu_analyse_views_table_Click(object sender, RoutedEventArgs e)
        {

            // Switches the control to its table view; this and the next two view buttons leave the
            // dataset panel visible.
            _libraryInfoZoomAxControl.Tableview();
        }

        private void bu_analyse_views_overview_Click(object sender, RoutedEventArgs e)
        {
            _libraryInfoZoomAxControl.Overview();
        }

        private void bu_analyse_views_compressed_Click(object sender, RoutedEventArgs e)
        {
            _libraryInfoZoomAxControl.Compressed();
        }

        /// <summary>
        /// Each zoom, exclude, reset, back and forward handler hides gr_dataset before passing on
        /// its command, because the command changes the control's selection. Search and the view
        /// switches leave the panel as it is.
        /// </summary>
        private void bu_analyse_zoom_in_Click(object sender, RoutedEventArgs e)
        {
            // Verwerfen des Filters zum Datensatzmerkmal
            gr_dataset.Visibility = System.Windows.Visibility.Hidden;

            _libraryInfoZoomAxControl.Zoomein();
        }

        private void bu_analyse_zoom_out_Click(object sender, RoutedEventArgs e)
        {
            // Verwerfen des Filters zum Datensatzmerkmal
            gr_dataset.Visibility = System.Windows.Visibility.Hidden;

            _libraryInfoZoomAxControl.Zoomaus();
        }

        private void bu_analyse_zoom_exclude_Click(object sender, RoutedEventArgs e)
        {
            // Verwerfen des Filters zum Datensatzmerkmal
            gr_dataset.Visibility = System.Windows.Visibility.Hidden;

            _libraryInfoZoomAxControl.Exclude();
        }

        private void bu_analyse_zoom_reset_Click(object sender, RoutedEventArgs e)
        {
            // Verwerfen des Filters zum Datensatzmerkmal
            gr_dataset.Visibility = System.Windows.Visibility.Hidden;

            _libraryInfoZoomAxControl.Reset();
        }

        private void bu_analyse_zoom_resetall_Click(object sender, RoutedEventArgs e)
        {
            // Verwerfen des Filters zum Datensatzmerkmal
            gr_dataset.Visibility = System.Windows.Visibility.Hidden;

            _libraryInfoZoomAxControl.Resetall();
        }

        private void bu_analyse_zoom_search_Click(object sender, RoutedEventArgs e)
        {
            // Search does not hide the dataset panel, unlike the zoom and navigation buttons.
            _libraryInfoZoomAxControl.Search();
        }

        private void bu_analyse_zoom_back_Click(object sender, RoutedEventArgs e)
        {
            // Verwerfen des Filters zum Datensatzmerkmal
            gr_dataset.Visibility = System.Windows.Visibility.Hidden;

            _libraryInfoZoomAxControl.Back();
        }

        private void bu_analyse_zoom_forward_Click(object sender, RoutedEventArgs e)
        {
            // Verwerfen des Filters zum Datensatzmerkmal
            gr_dataset.Visibility = System.Windows.Visibility.Hidden;

            _libraryInfoZoomAxControl.Forward();
        }

        /// <summary>
        /// Turns the control's current analysis into a rule definition, lets the user complete it
        /// in the rules dialog, and stores it as a new rule plus its first history row.
        /// </summary>
        private void bu_analysen_create_rule_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // create_rule_analysis returns "negativ" or an empty string when no rule can be
                // made. Either value ends the handler without any dialog.
                string definition = _libraryInfoZoomAxControl.create_rule_analysis();

                // The non-short-circuit & still evaluates both comparisons, which is harmless
                // here.
                if (definition != "negativ" & definition != "")
                {
                    // Preset values for the dialog: NameDb is an 18-character UTC timestamp in
                    // yyyyMMddHHmmssffff form, the table is the analysis name from
                    // la_analyse_table, the type is "Formel", weight is 100 and the thresholds are
                    // 90 and 95.
                    DefinitionsInfo di = new DefinitionsInfo()
                    {
                        Id = "0",
                        Name = "",
                        NameDb = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff"),
                        Tabelle = la_analyse_table.Content.ToString(),
                        Beschreibung = "",
                        Definition = definition,
                        Typ = "Formel",
                        Index = "true",
                        Gewichtung = 100,
                        Aktiv = "true",
                        Bezug = "",
                        Security = "",
                        UndefinedZero = "",
                        ThLow = 90,
                        ThHigh = 95,
                        From = "",
                        To = "",
                        Origin = "",
                        Specification = "",
                        HistoryEbene = "",
                        HistoryBasis = "0",
                        DistGroup = "",
                        DistributionList = "",
                        Flag1 = "",
                        Flag2 = "",
                        Flag3 = "",
                        ClientField = ""
                };
                   
                    // The dialog opens in mode "U" and edits di in place. Only a true result, not
                    // false or null, leads to the inserts below.
                    Rules rules = new Rules(Parent as Window, di, "U", _ctimeout);
                    bool? result = rules.ShowDialog();

                    if (result == true)
                    {
                        SqlConnection sqlConnection = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                        // The creation and update time is built as text from the local short date
                        // and long time. The statements start with SET LANGUAGE German, so the
                        // server converts these text dates under German date settings.
                        string now = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToLongTimeString();

                        // An empty validity date becomes DBNull so the column receives NULL
                        // instead of an empty string.
                        object validFrom = string.IsNullOrEmpty(di.From) ? (object)DBNull.Value : di.From;
                        object validTo = string.IsNullOrEmpty(di.To) ? (object)DBNull.Value : di.To;

                        // The new Rule_Id is another 18-character UTC timestamp, taken after the
                        // dialog closed, so it is separate from the NameDb preset.
                        string id = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");

                        // A history level left empty by the dialog is stored as "0".
                        if (di.HistoryEbene == null | di.HistoryEbene == "")
                        {
                            di.HistoryEbene = "0";
                        }

                        // A history base left empty by the dialog is stored as "UID". The preset
                        // is "0", so this applies only if the dialog cleared it.
                        if (di.HistoryBasis == null | di.HistoryBasis == "")
                        {
                            di.HistoryBasis = "UID";
                        }

                        string dependentRule = "";
                        // The dependent rule text is expected to end with the 18-character id
                        // followed by one closing character. For example, "Base
                        // (123456789012345678)" has length 25; Substring(6, 18) yields the 18
                        // digits and drops the final ")". A non-empty value shorter than 19
                        // characters makes Substring throw, and the outer catch reports it.
                        if (di.DependentRule != "")
                        {
                            dependentRule = di.DependentRule.Substring(di.DependentRule.Length - 19, 18);
                        }

                        
                        // All values go in as parameters, so quotes in names or definitions need
                        // no escaping here, unlike the chart queries.
                        string statementInformation = "SET LANGUAGE German;INSERT INTO Rules (Rule_Id, Name, Table_Name, Table_Field, Description, Definition, Type, Indexing, Weight, Active, Basis, Security, Create_Date, Create_User, Update_Date, Update_User, Undefined_Zero, Th_Low, Th_High, Valid_From, Valid_To, Origin, Specification, History, History_Base, Dist_Group, Dependent_Rule, Dist_List, Multitable, Flag_1, Flag_2, Flag_3, Client_Field) VALUES (@RuleId, @Name, @TableName, @TableField, @Description, @Definition, " +
                                                        "@Type, @Indexing, @Weight, @Active, @Basis, @Security, @CreateDate, @CreateUser, @UpdateDate, @UpdateUser, " +
                                                        "@UndefinedZero, @ThLow, @ThHigh, @ValidFrom, @ValidTo, @Origin, @Specification, @History, @HistoryBase, @DistGroup, @DependentRule, @DistList, @Multitable, @Flag1, @Flag2, @Flag3, @ClientField)";

                        sqlConnection.Open();
                        // Both inserts run in one transaction, so either the rule and its history
                        // row are both written or neither is.
                        SqlTransaction sqlTransaction = sqlConnection.BeginTransaction();
                        try
                        {
                            // _ctimeout is converted to int for each command; a value that does
                            // not convert throws inside the try and leads to the rollback path.
                            SqlCommand sqlCommand = new SqlCommand(statementInformation, sqlConnection, sqlTransaction) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                            AddText(sqlCommand, "@RuleId", id);
                            AddText(sqlCommand, "@Name", di.Name);
                            AddText(sqlCommand, "@TableName", di.Tabelle);
                            AddText(sqlCommand, "@TableField", di.NameDb);
                            AddText(sqlCommand, "@Description", di.Beschreibung);
                            AddText(sqlCommand, "@Definition", di.Definition);
                            AddText(sqlCommand, "@Type", di.Typ);
                            AddText(sqlCommand, "@Indexing", di.Index);
                            // Weight and, further down, the two thresholds keep their numeric
                            // types instead of going through AddText.
                            sqlCommand.Parameters.AddWithValue("@Weight", di.Gewichtung);
                            AddText(sqlCommand, "@Active", di.Aktiv);
                            AddText(sqlCommand, "@Basis", di.Bezug);
                            AddText(sqlCommand, "@Security", di.Security);
                            AddText(sqlCommand, "@CreateDate", now);
                            AddText(sqlCommand, "@CreateUser", Environment.UserName);
                            AddText(sqlCommand, "@UpdateDate", now);
                            AddText(sqlCommand, "@UpdateUser", Environment.UserName);
                            AddText(sqlCommand, "@UndefinedZero", di.UndefinedZero);
                            sqlCommand.Parameters.AddWithValue("@ThLow", di.ThLow);
                            sqlCommand.Parameters.AddWithValue("@ThHigh", di.ThHigh);
                            sqlCommand.Parameters.AddWithValue("@ValidFrom", validFrom);
                            sqlCommand.Parameters.AddWithValue("@ValidTo", validTo);
                            AddText(sqlCommand, "@Origin", di.Origin);
                            AddText(sqlCommand, "@Specification", di.Specification);
                            AddText(sqlCommand, "@History", di.HistoryEbene);
                            AddText(sqlCommand, "@HistoryBase", di.HistoryBasis);
                            AddText(sqlCommand, "@DistGroup", di.DistGroup);
                            AddText(sqlCommand, "@DependentRule", dependentRule);
                            AddText(sqlCommand, "@DistList", di.DistributionList);
                            AddText(sqlCommand, "@Multitable", di.Multitable);
                            AddText(sqlCommand, "@Flag1", di.Flag1);
                            AddText(sqlCommand, "@Flag2", di.Flag2);
                            AddText(sqlCommand, "@Flag3", di.Flag3);
                            AddText(sqlCommand, "@ClientField", di.ClientField);
                            sqlCommand.ExecuteNonQuery();
                            sqlCommand.Dispose();

                            Logging.Log_DB("Regel angelegt.", "INSERT", "RULES", "ANALYSIS", 0, statementInformation);
                            // di.Id is set to the new Rule_Id so the history row below points at
                            // the rule just inserted.
                            di.Id = id;

                            // Regel im Verlauf anlegen
                            id = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
                            // The history row repeats most rule columns under a fresh
                            // Rule_Hist_Id. It has no update, distribution list, multitable or
                            // flag columns.
                            statementInformation =
                                "SET LANGUAGE German;INSERT INTO Rules_History ([Rule_Hist_Id],[Rule_Id],[Name],[Table_Name],[Table_Field],[Description],[Definition],[Type],[Indexing],[Weight],[Active],[Basis],[Security],[Undefined_Zero],[Create_Date],[Create_User], [Th_Low], [Th_High], [Valid_From], [Valid_To], [Origin], [Specification], [History], [History_Base], [Dist_Group], [Dependent_Rule], [Client_Field]) VALUES (@RuleHistId, @RuleId, @Name, @TableName, @TableField, @Description, @Definition, " +
                                "@Type, @Indexing, @Weight, @Active, @Basis, @Security, @UndefinedZero, @CreateDate, @CreateUser, @ThLow, @ThHigh, @ValidFrom, @ValidTo, @Origin, @Specification, @History, @HistoryBase, @DistGroup, @DependentRule, @ClientField)";

                            sqlCommand = new SqlCommand(statementInformation, sqlConnection, sqlTransaction) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                            AddText(sqlCommand, "@RuleHistId", id);
                            AddText(sqlCommand, "@RuleId", di.Id);
                            AddText(sqlCommand, "@Name", di.Name);
                            AddText(sqlCommand, "@TableName", di.Tabelle);
                            AddText(sqlCommand, "@TableField", di.NameDb);
                            AddText(sqlCommand, "@Description", di.Beschreibung);
                            AddText(sqlCommand, "@Definition", di.Definition);
                            AddText(sqlCommand, "@Type", di.Typ);
                            AddText(sqlCommand, "@Indexing", di.Index);
                            sqlCommand.Parameters.AddWithValue("@Weight", di.Gewichtung);
                            AddText(sqlCommand, "@Active", di.Aktiv);
                            AddText(sqlCommand, "@Basis", di.Bezug);
                            AddText(sqlCommand, "@Security", di.Security);
                            AddText(sqlCommand, "@UndefinedZero", di.UndefinedZero);
                            AddText(sqlCommand, "@CreateDate", now);
                            AddText(sqlCommand, "@CreateUser", Environment.UserName);
                            sqlCommand.Parameters.AddWithValue("@ThLow", di.ThLow);
                            sqlCommand.Parameters.AddWithValue("@ThHigh", di.ThHigh);
                            sqlCommand.Parameters.AddWithValue("@ValidFrom", validFrom);
                            sqlCommand.Parameters.AddWithValue("@ValidTo", validTo);
                            AddText(sqlCommand, "@Origin", di.Origin);
                            AddText(sqlCommand, "@Specification", di.Specification);
                            AddText(sqlCommand, "@History", di.HistoryEbene);
                            AddText(sqlCommand, "@HistoryBase", di.HistoryBasis);
                            AddText(sqlCommand, "@DistGroup", di.DistGroup);
                            AddText(sqlCommand, "@DependentRule", dependentRule);
                            AddText(sqlCommand, "@ClientField", di.ClientField);
                            sqlCommand.ExecuteNonQuery();
                            sqlCommand.Dispose();
                            // Commit happens only after both inserts succeed; the history log
                            // entry below is written only after the commit.
                            sqlTransaction.Commit();

                            Logging.Log_DB("Regel Historie angelegt.", "INSERT", "RULES_HISTORY", "ANALYSIS", 0, statementInformation);
                        }
                        catch (Exception innerException)
                        {
                            // Logs the exception together with the statement that was running: the
                            // rule insert, or the history insert if the first one had already run.
                            Logging.Log("ERROR: Can not open connection: " + innerException + " : " + statementInformation);
                            sqlConnection.Close(); // verwirft die offene Transaktion (Rollback)
                            sqlConnection.Dispose();
                            MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + innerException, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                            // Returning here skips the success log and the rules list refresh, so
                            // the list still shows the state before the attempt.
                            return;
                        }
                        // After a successful commit the connection is closed and disposed, then
                        // the creation is logged with the new id and name.
                        sqlConnection.Close();
                        sqlConnection.Dispose();
                        Logging.Log_DB("Regel angelegt.", "INFO", "RULES", di.Id, 0, di.Name);

                        // Reloads the rules list so the new rule appears.
                        Liste_Regeln();
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show("Operation Error.\rError: " + er.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.Log_DB("Operation Error.", "ERROR", "RULES", "SELECTION", 1, er.Message);
            }
        }

        /// <summary>
        /// Writes the current analysis to a .fox file in the temp folder and then opens that file.
        /// </summary>
        private void bu_analyse_export_iz_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Export des Fensters in die InfoZoom
                string fox = "";
                // Chooses the FOX header that matches the configured program version. A version
                // not listed leaves the header empty, and that empty text is still passed to
                // Export_fox.
                switch (ConnectionString.PVersion)
                {
                    case "9.60":
                        fox = "FOX2021/07/07 InfoZoom 9.60";
                        break;
                    case "9.70":
                        fox = "FOX2021/07/07 InfoZoom 9.70";
                        break;
                    case "9.80":
                        fox = "FOX2023/03/09 InfoZoom 9.80";
                        break;
                    case "9.90":
                        fox = "FOX2025/02/25 InfoZoom 9.90";
                        break;
                }

                // Removes slash, space, !, ? and ; from the analysis name so it can be used as a
                // file name; for example, "A/B test" becomes "ABtest".
                string fileName = Regex.Replace(Convert.ToString(la_analyse_table.Content), "[/ !?;]", "");
                // The file goes into a SYNEDOR folder under the user's temp path and is named
                // after the cleaned analysis name.
                fileName = System.IO.Path.GetTempPath() + "\\SYNEDOR\\" + fileName + ".fox";
                bool semanticCache = false;
                // As with the file export, holding either Ctrl key switches on the semantic cache
                // flag.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    semanticCache = true;
                }

                _libraryInfoZoomAxControl.Export_fox(fileName, ConnectionString.Programm, fox, semanticCache);

                // Opens the exported file by starting it as a process.
                Process process = new Process { StartInfo = { FileName = fileName } };
                process.Start();
            }
            catch (Exception er)
            {
                MessageBox.Show("Operation Error.\rError: " + er.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.Log_DB("Operation Error.", "ERROR", "RULES", "SELECTION", 1, er.Message);
            }
        }
        /// <summary>
        /// Opens the dataset tab so features can be edited for what is selected in the analysis.
        /// Which mode is used depends on the string returned by OneSelectedRecordOrValue.
        /// </summary>
        private void bu_analysen_create_attribute_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                dgr_Dataset_Overview.Visibility = System.Windows.Visibility.Hidden;

                string analyse = la_analyse_table.Content.ToString();
                // An empty analysis name means no data table is behind the analysis, and the last
                // else branch reports that.
                if (analyse != "")
                {
                    string records = _libraryInfoZoomAxControl.OneSelectedRecordOrValue();
                    // "many" means more than the allowed number of values is selected; "acount"
                    // means the selection spans several attributes; an empty result means nothing
                    // usable is selected.
                    if (records == "many")
                    {
                        MessageBox.Show(Application.Current.MainWindow, "Sie können maximal 30 Werte für die Änderung der Merkmale selektieren.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else if (records == "acount")
                    {
                        MessageBox.Show(Application.Current.MainWindow, "Sie können die Markierung der Datensätze nicht über mehrere Attribute hinweg vornehmen.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else if (records != "")
                    {
                        // The dataset tab takes over the analysis name before its field and
                        // feature lists are rebuilt.
                        la_dataset_table.Content = la_analyse_table.Content;
                        liste_dataset_felder();
                        liste_dataset_merkmale();
                        // Featuretext verbergen
                        tb_dataset_featuretext.Visibility = System.Windows.Visibility.Hidden;
                        tb_dataset_featuretext.Text = "";
                        // Dateiname verbergen
                        tb_dataset_file.Visibility = System.Windows.Visibility.Hidden;
                        tb_dataset_file.Text = "";
                        // Dateiauswahl verbergen
                        bu_dataset_file.Visibility = System.Windows.Visibility.Hidden;
                        // Checkbox Dateiname verlinken
                        cb_dataset_file_link.Visibility = System.Windows.Visibility.Hidden;
                        // Checkbox Datei darstellen
                        cb_dataset_file_show.Visibility = System.Windows.Visibility.Hidden;
                        // Datei darstellen
                        im_dataset_file_show.Visibility = System.Windows.Visibility.Hidden;
                        // The previewed file image is cleared along with the hidden file controls,
                        // so a new selection does not show the previous file.
                        im_dataset_file_show.Source = null;
                        // Dateiname verlinken
                        tb_dataset_file_id.Text = "";

                        // Referenzsatz wird gelöscht
                        la_dataset_reference.Content = "";

                        // Auswahl auf Bezug setzen
                        if (records.StartsWith("A:"))
                        {
                            // "A:" plus a record value: the prefix is cut off, the reference
                            // selector stays enabled, and the rest, for example "4711" from
                            // "A:4711", is shown as the affected record.
                            cb_dataset_reference.IsEnabled = true;
                            records = records.Substring(2, records.Length - 2);

                            la_dataset_dataset.Visibility = System.Windows.Visibility.Visible;
                            la_dataset_dataset.Content = records;
                        }
                        // Auswahl auf Merkmale der Referenz setzen
                        else if (records.StartsWith("V:"))
                        {
                            // "V:" form is "V:" + reference + ":V:" + value. For "V:Kunde:V:4711",
                            // ":V:" starts at index 7, so Substring(2, 5) gives "Kunde" as the
                            // reference.
                            string re = records.Substring(2, records.IndexOf(":V:") - 2);
                            cb_dataset_reference.SelectedValue = re;
                            // Die Auswahl für die Referenz wird grau dargestellt, die Änderung ist nicht zu Referenz möglich
                            cb_dataset_reference.IsEnabled = false;

                            // Keeps the text after the first ":V:". For "V:Kunde:V:4711" that is
                            // index 10 onward with length 14 - 7 - 3 = 4, giving "4711".
                            records = records.Substring(records.IndexOf(":V:") + 3, records.Length - records.IndexOf(":V:") - 3);
                            
                            // The referenced value is shown between > and < in the reference
                            // label.
                            la_dataset_reference.Content = ">" + records + "<";

                            // Called again after the reference is selected so the feature list is
                            // rebuilt with that reference in place.
                            liste_dataset_merkmale();

                            // Anzeige der Datensätze die von der Änderung betroffen sind
                            la_dataset_dataset.Visibility = System.Windows.Visibility.Visible;
                            la_dataset_dataset.Content = records;
                        }
                        // Auswahl auf Merkmale der Referenz der Ausprägungen setzen
                        else
                        {
                            // Any other prefix is read the same way, as two prefix characters, the
                            // reference, then ":V:". Here several values of one attribute follow,
                            // each ending with its own ":V:".
                            string re = records.Substring(2, records.IndexOf(":V:") - 2);
                            cb_dataset_reference.SelectedValue = re;
                            // Die Auswahl für die Referenz wird grau dargestellt, die Änderung ist nicht zu Referenz möglich
                            cb_dataset_reference.IsEnabled = false;

                            records = records.Substring(records.IndexOf(":V:") + 3, records.Length - records.IndexOf(":V:") - 3);

                            // In this mode no single referenced value exists, so the reference
                            // label stays empty.
                            la_dataset_reference.Content = "";

                            liste_dataset_merkmale();

                            // Anzeige der Datensätze die von der Änderung betroffen sind
                            la_dataset_dataset.Visibility = System.Windows.Visibility.Visible;
                            la_dataset_dataset_Copy.Visibility = System.Windows.Visibility.Hidden;
                            // The hidden copy label keeps the raw ":V:"-separated list, while the
                            // visible label gets a readable form.
                            la_dataset_dataset_Copy.Content = records;

                            string values = records;
                            la_dataset_dataset.Content = "";
                            // Splits the list at each ":V:"; for example, "a:V:b:V:" becomes "a /
                            // b / ". Each value, including the last, must end with ":V:".
                            // Otherwise IndexOf returns -1, Substring throws, and the outer catch
                            // reports the error.
                            while (values.Length > 0)
                            {
                                string value = values.Substring(0, values.IndexOf(":V:"));
                                la_dataset_dataset.Content = la_dataset_dataset.Content + value + " / ";
                                values = values.Substring(values.IndexOf(":V:") + 3, values.Length - values.IndexOf(":V:") - 3);
                            }

                            MessageBox.Show(Application.Current.MainWindow, "Sie haben Werte eines Attributs augewählt. Alle für die ausgewählten Werte gespeicherten Merkmale zur Referenz werden bei Änderung überschrieben.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }

                        // Remembers the currently selected reference as text, or an empty string
                        // when none is selected.
                        if (cb_dataset_reference.SelectedIndex > -1)
                        {
                            _tmpReferenz = cb_dataset_reference.SelectedItem.ToString();
                        }
                        else
                        {
                            _tmpReferenz = "";
                        }

                        gr_dataset.Visibility = System.Windows.Visibility.Visible;

                        // Alle Buttons deaktivieren
                        bu_dataset_attribute_change.IsEnabled = false;
                        bu_dataset_attribute_delete.IsEnabled = false;

                        bu_dataset_feature_add.IsEnabled = false;
                        la_dataset_feature_delete.Background = Brushes.Transparent;
                        bu_dataset_feature_delete.IsEnabled = false;

                        // Button Datei verbergen
                        bu_dataset_browser.Visibility = System.Windows.Visibility.Hidden;

                        // The dataset tab is enabled and focused only on this successful path; the
                        // message branches leave it untouched.
                        ti_dataset.IsEnabled = true;
                        ti_dataset.Focus();
                    }
                    else
                    {
                        MessageBox.Show(Application.Current.MainWindow, "Bitte wählen Sie genau einen Datensatz oder Werte in genau einem Attribut für die Definition von Merkmalen aus.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                else
                {
                    MessageBox.Show(Application.Current.MainWindow, "Die Merkmale können nicht aufgerufen werden, da die Analyse keine Datentabelle repräsentiert.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception er)
            {
                // Any exception, including a malformed selection string, is shown to the user and
                // logged with level 1.
                MessageBox.Show("Operation Error.\rError: " + er.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.Log_DB("Operation Error.", "ERROR", "RULES", "SELECTION", 1, er.Message);
            }
        }
    }
}

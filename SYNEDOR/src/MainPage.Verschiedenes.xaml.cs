/*
 * Sets the main page up for the licence level and runs several of its actions: attaching a file or
 * cleaned web text to a dataset feature, showing the parts of a package file, numbering rules by
 * dependency, and creating rule exceptions from an analysis selection. Most handlers open their
 * own SqlConnection from ConnectionString.ConnectionStringSynedor, run parameterised statements
 * with the timeout taken from _ctimeout, and report results through Logging and message boxes.
 * Rule numbering runs in a fixed order: calculate_rule_order clears every order of a table, then
 * hands each root rule to find_parent_rule, which numbers it through set_order_rule and recurses
 * into its dependents while passing one running counter along. Several handlers share page state:
 * la_dataset_reference holds a reference wrapped in '>' and '<', tb_dataset_file_id tells a new
 * upload from an update, and tableMode together with _libraryInfoZoomAxControl holds the current
 * analysis selection.
 */
#pragma warning disable 1591

namespace SYNEDOR
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Data.SqlClient;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Management;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Threading;
    using IZControl;
    using Microsoft.Win32;
    using Forms = System.Windows.Forms;

    /// <summary>
    /// Interaction logic for MainPage.xaml
    /// </summary>
    public partial class MainPage
    {
        /// <summary>
        /// The lizenztyp_setzen method.
        /// </summary>
        /// <param name="lizenznehmer">The lizenznehmer <see cref="string"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        private string lizenztyp_setzen(string lizenznehmer)
        {
            // Starts from the most restricted state: the admin tab is hidden and every
            // licence-gated control is disabled and dimmed to 0.3 opacity. The Expert and Admin
            // branches below then only switch controls back on.
            this.ti_admin.Visibility = Visibility.Hidden;
            this.bu_konfiguration_auswaehlen.IsEnabled = false;
            this.bu_konfiguration_root_entfernen.IsEnabled = false;
            this.tb_konfiguration_root.IsEnabled = false;
            this.tb_konfiguration_pdi_repository.IsEnabled = false;
            this.bu_rules_export_import.IsEnabled = false;
            this.bu_rules_export_import.Opacity = 0.3;
            this.bu_rules_import_export.IsEnabled = false;
            this.bu_rules_import_export.Opacity = 0.3;
            this.bu_analyse_export_iz.IsEnabled = false;
            this.bu_analyse_export_iz.Opacity = 0.3;
            this.bu_analyse_export_fox.IsEnabled = false;
            this.bu_analyse_export_fox.Opacity = 0.3;
            this.bu_rules_import_package.IsEnabled = false;
            this.bu_rules_import_package.Opacity = 0.3;
            this.bu_rules_import_metadata.IsEnabled = false;
            this.bu_rules_import_metadata.Opacity = 0.3;
            this.bu_analysis_edit.IsEnabled = false;
            this.bu_analysis_edit.Opacity = 0.3;
            // Value returned when no licence marker applies and manual is false.
            string lName = "Evaluierung";
            
            // The Basic test reads the licensee text box, not the lizenznehmer parameter. The
            // controls it hides stay hidden even when the Expert branch runs, because that branch
            // only changes IsEnabled and Opacity, never Visibility.
            if (this.tb_konfiguration_lizenznehmer.Text.Contains("(Bas)"))
            {
                // BASIC
                lName = "Basic";

                this.la_Benutzer.Visibility = Visibility.Hidden;
                this.tb_konfiguration_benutzer.Visibility = Visibility.Hidden;
                this.la_konfiguration_kennwort.Visibility = Visibility.Hidden;
                this.tb_konfiguration_passwort.Visibility = Visibility.Hidden;
                this.ti_dataset.Visibility = Visibility.Hidden;
                this.bu_analysen_create_attribute.Visibility = Visibility.Hidden;
                this.la_analyse_create_attribute.Visibility = Visibility.Hidden;
                this.bu_analysis_edit.Visibility = Visibility.Hidden;
                this.bu_analysis_edit_add.Visibility = Visibility.Hidden;
                this.bu_analysis_edit_delete.Visibility = Visibility.Hidden;
                this.la_analysis_edit_edit.Visibility = Visibility.Hidden;
                this.ti_admin.Visibility = Visibility.Hidden;
            }

            // The non-short-circuit '|' evaluates all three operands. Example: lizenznehmer "Kunde
            // (Exp)" continues to the Expert block, while "Kunde" with manual false returns at
            // once with "Evaluierung", or with "Basic" if the text box contains "(Bas)".
            if (!(lizenznehmer.Contains("(Adm)") | lizenznehmer.Contains("(Exp)") | this.manual))
            {
                return lName;
            }

            // EXPERT
            lName = "Expert";
            // Re-enables exactly the controls disabled at the top and restores their opacity to 1.
            this.bu_konfiguration_auswaehlen.IsEnabled = true;
            this.bu_konfiguration_root_entfernen.IsEnabled = true;
            this.tb_konfiguration_root.IsEnabled = true;
            this.tb_konfiguration_pdi_repository.IsEnabled = true;
            this.bu_rules_export_import.IsEnabled = true;
            this.bu_rules_export_import.Opacity = 1;
            this.bu_rules_import_export.IsEnabled = true;
            this.bu_rules_import_export.Opacity = 1;
            this.bu_analyse_export_iz.IsEnabled = true;
            this.bu_analyse_export_iz.Opacity = 1;
            this.bu_analyse_export_fox.IsEnabled = true;
            this.bu_analyse_export_fox.Opacity = 1;
            this.bu_rules_import_package.IsEnabled = true;
            this.bu_rules_import_package.Opacity = 1;
            this.bu_rules_import_metadata.IsEnabled = true;
            this.bu_rules_import_metadata.Opacity = 1;
            this.bu_analysis_edit.IsEnabled = true;
            this.bu_analysis_edit.Opacity = 1;

            // Admin additionally needs "(Adm)" in the parameter, so the manual flag alone yields
            // at most "Expert".
            if (!lizenznehmer.Contains("(Adm)"))
            {
                return lName;
            }

            // ADMIN
            lName = "Admin";
            // Only the Admin level shows the admin tab; every other path leaves it hidden.
            this.ti_admin.Visibility = Visibility.Visible;

            return lName;
        }

        /// <summary>
        /// Works in two modes, chosen by whether the feature text box is visible. When it is
        /// hidden, a file is chosen and stored in the database as a feature. When it is visible,
        /// the reference is fetched as a web page and its plain text is written into that box.
        /// </summary>
        private void bu_dataset_browser_Click(object sender, RoutedEventArgs e)
        {
            if (this.tb_dataset_featuretext.IsVisible == false)
            {
                // The Browser dialog gets this object, and afterwards the code reads it back: an
                // Id of "1" counts as a confirmed choice and Name is used as the file path. Any
                // other Id skips the database work.
                var definition = new DefinitionsInfo { Id = "", Name = "" };
                // Substring drops the first and last characters of the label, which are the '>'
                // and '<' markers set when a row is chosen. For example ">C:\\x.pdf<" becomes
                // "C:\\x.pdf". A label shorter than two characters makes Substring throw.
                var work = new Browser(this.Parent as Window, this.la_dataset_reference.Content.ToString().Substring(1, this.la_dataset_reference.Content.ToString().Length - 2), definition);
                work.ShowDialog();

                if (definition.Id == "1")
                {
                    string sUpdate;
                    SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                    conn.Open();

                    // Timestamp down to ten-thousandths of a second (18 digits). A new upload uses
                    // it as both Template_Id and Feature_Id, which ties the inserted rows
                    // together.
                    var lTid = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");

                    // date
                    var lNow = DateTime.Today.ToShortDateString() + @" " + DateTime.Now.ToLongTimeString();

                    this.tb_dataset_file.Text = definition.Name;
                    var lFi = new FileInfo(this.tb_dataset_file.Text);
                    // The whole file is read into memory in one call and then stored in the @Data
                    // parameter.
                    var lFs = new FileStream(lFi.FullName, FileMode.Open, FileAccess.Read);
                    var lBr = new BinaryReader(lFs);
                    var lData = lBr.ReadBytes((int)lFs.Length);
                    lBr.Close();
                    lFs.Close();

                    // Single quotes in the table name are replaced by backticks before it is
                    // stored.
                    var lTable = this.la_analyse_table.Content.ToString().Replace("'", "`");
                    var lAttributeId = string.Empty;
                    var lReference = string.Empty;
                    var lTemplateId = this.tb_dataset_file_id.Text;

                    // An empty file id means a new upload. That inserts three rows sharing @Tid:
                    // the template holding the file, a feature named '*FILE*' for the selected
                    // attribute, and the link from that feature to the dataset reference. A
                    // non-empty id instead updates the existing template row.
                    if (this.tb_dataset_file_id.Text == "")
                    {
                        // hochladen
                        lAttributeId = this.attribute_id(this.lb_dataset_attributes.SelectedValue.ToString(), this.la_dataset_table.Content.ToString()) + string.Empty;
                        lReference = this.la_dataset_reference.Content.ToString().Substring(1, this.la_dataset_reference.Content.ToString().Length - 2);
                        sUpdate = "SET LANGUAGE German;" +
                                  "INSERT INTO Templates ([Template_Id],[Name],[File],[RowGuid],[Table_Name],[Create_Date],[Create_User],[Update_Date],[Update_User],[Type],[Owner],[Filename],[Filename_Long]) VALUES (@Tid,@Name, @Data, default,@Table,@Now,@User,@Now,@User,'Feature','0',@Filename,@FilenameLong);" +
                                  "INSERT INTO Features ([Feature_Id], [Attribute_Id], [Name]) " +
                                  "VALUES(@Tid,@AttributeId,'*FILE*')" +
                                  "INSERT INTO Features_Dataset (Feature_Id, Reference) " +
                                  "VALUES (@Tid,@Reference)";
                    }
                    else
                    {
                        // update
                        sUpdate = "SET LANGUAGE German;" +
                                  "UPDATE Templates SET [Name] = @Name,[File] = @Data,[Update_Date]=@Now,[Update_User]=@User,[Type]='Feature',[Filename]=@Filename,[Filename_Long]=@FilenameLong  WHERE [Template_Id] =@TemplateId";
                    }

                    // Both statements share one parameter set, so the branch not taken simply
                    // leaves some parameters unreferenced.
                    try
                    {
                        SqlCommand command = new SqlCommand(sUpdate, conn) { CommandTimeout = Convert.ToInt32(this._ctimeout) };
                        // Image parameter sized to the exact byte count of the file.
                        command.Parameters.Add("@Data", SqlDbType.Image, lData.Length).Value = lData;
                        command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = this.tb_dataset_file.Text;
                        command.Parameters.AddWithValue("@Tid", lTid);
                        command.Parameters.AddWithValue("@Table", lTable);
                        command.Parameters.AddWithValue("@Now", lNow);
                        command.Parameters.AddWithValue("@User", System.Environment.UserName);
                        command.Parameters.AddWithValue("@Filename", lFi.Name);
                        command.Parameters.AddWithValue("@FilenameLong", lFi.FullName);
                        command.Parameters.AddWithValue("@AttributeId", lAttributeId);
                        command.Parameters.AddWithValue("@Reference", lReference);
                        command.Parameters.AddWithValue("@TemplateId", lTemplateId ?? string.Empty);
                        command.ExecuteNonQuery();
                        command.Dispose();
                        // After an insert, the new id is written into the text box, so the next
                        // upload for this feature takes the UPDATE branch.
                        if (this.tb_dataset_file_id.Text == "")
                        {
                            Logging.Log_DB("Feature-Datei importiert.", "INSERT", "FEATURE", "", 0, sUpdate);
                            this.tb_dataset_file_id.Text = lTid;
                        }
                        else
                        {
                            Logging.Log_DB("Feature-Datei aktualisiert.", "UPDATE", "FEATURE", "", 0, sUpdate);
                        }
                        // The link and show options are enabled only after a successful write; the
                        // feature list is then reloaded to show the new value.
                        this.cb_dataset_file_link.IsEnabled = true;
                        this.cb_dataset_file_show.IsEnabled = true;
                        MessageBox.Show(Application.Current.MainWindow, "Die Datei wurde importiert und als Ausprägung angelegt.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                        this.liste_dataset_merkmale();
                    }
                    catch (Exception ex)
                    {
                        // On failure the statement text is logged together with the message. The
                        // connection is still closed below because the exception is not rethrown.
                        Logging.Log_DB("Datei konnte nicht bearbeitet werden.", "INSERT", "FEATURE", "ERROR", 1, ex.Message + ": " + sUpdate);
                        MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    conn.Close();
                    conn.Dispose();
                }
            }
            else
            {
                // Web mode: the reference is treated as a URL, and a wait window is shown while
                // the request blocks.
                WaitWindow wWork = new WaitWindow(this.Parent as Window);
                wWork.Show();
                // URL taken from the reference label with its markers stripped. A GET request with
                // a 10-second timeout.
                System.Net.WebRequest webRequest = System.Net.WebRequest.Create(this.la_dataset_reference.Content.ToString().Substring(1, this.la_dataset_reference.Content.ToString().Length - 2));
                webRequest.Timeout = 10000;
                webRequest.Method = "GET";
                webRequest.ContentType = "text/plain";
                try
                {
                    string result;
                    using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse())
                    {
                        Stream responseStream = webResponse.GetResponseStream();
                        // Without a response stream, result stays null and the text box is left
                        // unchanged.
                        if (responseStream != null)
                        {
                            using (StreamReader streamReader = new StreamReader(responseStream))
                            {
                                result = streamReader.ReadToEnd();
                            }
                        }
                        else
                        {
                            result = null;
                        }
                    }

                    // Cleaning runs in three passes. First, script and style blocks are removed
                    // with their content; the backreference \1 makes the closing tag match the
                    // opening one. Next, every remaining tag is removed. Last, whitespace runs
                    // collapse to one space and the ends are trimmed. Example: "<p>Hi
                    // <b>there</b></p>" becomes "Hi there". Because '.' does not match line
                    // breaks, a tag or block spanning lines is not matched.
                    Regex regex = new Regex("<(script|style).*?</\\1>");
                    if (result != null)
                    {
                        result = regex.Replace(result, " ");

                        regex = new Regex("<.*?>");
                        result = regex.Replace(result, " ");

                        regex = new Regex("\\s+");
                        result = regex.Replace(result, " ");

                        result = result.Trim();

                        // The text is capped at 8000 characters. Example: a 9500-character result
                        // keeps its first 8000, and "9500" is logged with the warning.
                        if (result.Length > 8000)
                        {
                            this.tb_dataset_featuretext.Text = result.Substring(0, 8000);
                            Logging.Log_DB("Der bereinigte HTML-Code beinhaltet mehr als 8000 Zeichen. Er wurde abgeschnitten.", "WEBHTML", "FEATURE", "WARNING", 0, result.Length.ToString());
                            MessageBox.Show(Application.Current.MainWindow, "Der bereinigte HTML-Code beinhaltet mehr als 8000 Zeichen (" + result.Length + "). Er wurde abgeschnitten.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else
                        {
                            this.tb_dataset_featuretext.Text = result;
                        }
                    }
                }
                catch (Exception eError)
                {
                    Logging.Log_DB("HTML-Daten konnten nicht generiert werden.", "WEBHTML", "FEATURE", "ERROR", 1, eError.ToString());
                    MessageBox.Show(Application.Current.MainWindow, "HTML-Daten konnten nicht generiert werden. " + eError.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                }

                // Reached after both success and failure, since the catch does not rethrow, so the
                // wait window always closes.
                wWork.Close();
            }
        }

        /// <summary>
        /// Editing in the overview grid is always cancelled. An edit attempt instead loads the
        /// selected definition into the dataset form and hides the grid.
        /// </summary>
        private void Dgr_Dataset_Overview_OnBeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            e.Cancel = true;
            if (this.dgr_Dataset_Overview.SelectedIndex > -1)
            {
                DefinitionsInfo selectedDefinition = this.dgr_Dataset_Overview.SelectedItem as DefinitionsInfo;
                // Setting the id to "*" makes it non-empty, so unless something replaces it first,
                // the next upload in bu_dataset_browser_Click takes the update branch.
                this.tb_dataset_file_id.Text = "*";
                if (selectedDefinition != null)
                {
                    // Wrapped in '>' and '<' so that the Substring(1, Length - 2) calls elsewhere
                    // get the plain reference back.
                    this.la_dataset_reference.Content = ">" + selectedDefinition.Definition + "<";
                    this.cb_dataset_reference.SelectedValue = selectedDefinition.Beschreibung;
                    this.dgr_Dataset_Overview.Visibility = Visibility.Hidden;
                    // The attribute list is reloaded before the selection is set, so the item to
                    // select is present.
                    this.liste_dataset_merkmale();
                    this.lb_dataset_attributes.SelectedItem = selectedDefinition.Id;
                }

                this.la_dataset_dataset.Content = "";
            }
        }

        /// <summary>
        /// Shows the contents of a .dqp package without importing it. Every admin text field and
        /// list is cleared first, so nothing from a previous package remains.
        /// </summary>
        private void bu_admin_ansicht_paket_Click(object sender, RoutedEventArgs e)
        {
            var lPackIn = new Microsoft.Win32.OpenFileDialog();
            lPackIn.DefaultExt = ".dqp";
            lPackIn.Filter = "SYNEDOR Package-Datei (.dqp)|*.dqp";
            var lDialog = lPackIn.ShowDialog();
            if (lDialog == true)
            {
                this.tb_admin_script.Text = "";
                this.tb_admin_text.Text = "";
                this.tb_admin_rules.Text = "";
                this.tb_admin_table.Text = "";
                this.lb_admin_tabellen.Items.Clear();
                this.lb_admin_kategorien.Items.Clear();
                this.tb_admin_rules.Visibility = Visibility.Visible;
                this.la_admin_rules.Visibility = Visibility.Visible;
                this.tb_admin_table.Text = "";
                this.tb_admin_table.Visibility = Visibility.Visible;
                this.la_admin_table.Visibility = Visibility.Visible;
                this.lb_admin_kategorien.Items.Clear();
                this.lb_admin_tabellen.Items.Clear();

                // einlesen Textdatei
                var txt = File.ReadAllLines(lPackIn.FileName);
                var sData = "";

                // Joins all lines with no separator, so the line breaks of the file are dropped
                // before the markers are searched.
                for (var i = 1; i <= txt.Length; i++)
                {
                    sData += txt[i - 1];
                }

                // Everything after this point expects the result of Encrypt to contain "*tables*",
                // "*rules*" and "*script*" in that order. A missing marker gives IndexOf -1 and
                // makes Substring throw; nothing in this method catches that.
                sData = this.Encrypt(sData);

                // Each section lies between its marker and the next one. Example: for
                // "ABCDEFinfo*tables*T1*rules*R1*script*S1" the table is "T1", the rules are "R1"
                // and the script is "S1".
                var sTable = sData.Substring(sData.IndexOf("*tables*") + 8, sData.IndexOf("*rules*") - sData.IndexOf("*tables*") - 8);
                var sRules = sData.Substring(sData.IndexOf("*rules*") + 7, sData.IndexOf("*script*") - sData.IndexOf("*rules*") - 7);
                var sScript = sData.Substring(sData.IndexOf("*script*") + 8, sData.Length - sData.IndexOf("*script*") - 8);

                this.tb_admin_script.Text = sScript;
                // The description text skips the first six characters and ends at "*tables*"; in
                // the example above it is "info".
                this.tb_admin_text.Text = sData.Substring(6, sData.IndexOf("*tables*") - 6);
                this.tb_admin_table.Text = sTable;
                this.tb_admin_rules.Text = sRules;
            }
        }

        /// <summary>
        /// Opens the TEMPLATE selection dialog for the selected table, passing a DefinitionsInfoCat
        /// whose Id is "0" and whose Aktiv is "nein". The grey background marks the page as busy
        /// while the modal dialog is open.
        /// </summary>
        private void bu_table_table_template_Click(object sender, RoutedEventArgs e)
        {
            this.Background = Brushes.LightGray;

            DefinitionsInfoCat dItem = new DefinitionsInfoCat { Id = "0", Name = this.lb_Tabellen_Tabellen.SelectedValue.ToString(), Beschreibung = "", Aktiv = "nein" };

            WSelection wTemplate = new WSelection("TEMPLATE", this.Parent as Window, null, dItem);
            wTemplate.ShowDialog();

            // The table list is reloaded after the dialog and the template statistics label is
            // cleared.
            this.Liste_Tabellen();
            this.la_Tabellen_Statistik_Vorlage.Content = "";
            this.Background = Brushes.White;
        }

        /// <summary>
        /// A new InfoZoomAxControl is built from the current connection settings on every click,
        /// replacing the one in _libraryInfoZoomAxControl. It then computes micro-attribute
        /// patterns for the selected table and field, and the charts are redrawn. Both list
        /// selections must be non-null or ToString throws.
        /// </summary>
        private void bu_table_column_claculateMA_Click(object sender, RoutedEventArgs e)
        {
            this.Background = Brushes.LightGray;
            WaitWindow wWork = new WaitWindow(this.Parent as Window);
            wWork.Show();
            this._libraryInfoZoomAxControl = new InfoZoomAxControl(
                ConnectionString.ConnectionStringSynedor
                , ConnectionString.ConnectionStringRepository
                , ConnectionString.PdiPath
                , ConnectionString.RegistryPfad
                , ConnectionString.User
                , ConnectionString.Password
                , ConnectionString.LowColor
                , ConnectionString.HighColor
                , ConnectionString.Repository
                , ConnectionString.PVersion
                , ConnectionString.DebugMode
                , ConnectionString.WorkingDir
                , this._xValue
                , ConnectionString.Version
                , this._ctimeout);

            if (this._libraryInfoZoomAxControl != null)
            {
                this._libraryInfoZoomAxControl.calculate_MicroAttributes_Pattern(this.lb_Tabellen_Tabellen.SelectedValue.ToString(), this.lb_Tabellen_Felder.SelectedValue.ToString());
            }

            this.DrawCharts();
            wWork.Close();
            this.Background = Brushes.White;
        }

        /// <summary>
        /// Stores the chosen working directory under HKEY_LOCAL_MACHINE. Writing there normally
        /// needs administrative rights, and any failure is caught, logged and shown.
        /// </summary>
        private void bu_konfiguration_konfiguration_WorkingDir_Click(object sender, RoutedEventArgs e)
        {
            // registry schreiben
            try
            {
                Forms.FolderBrowserDialog browseFolderDialog = new Forms.FolderBrowserDialog();
                browseFolderDialog.Description = @"Arbeitsverzeichnis";
                browseFolderDialog.ShowNewFolderButton = false;
                browseFolderDialog.RootFolder = Environment.SpecialFolder.MyComputer;
                if (browseFolderDialog.ShowDialog() == Forms.DialogResult.OK)
                {
                    this.tb_konfiguration_konfiguration_WorkingDir.Text = browseFolderDialog.SelectedPath;
                    RegistryKey key_machine = Registry.LocalMachine;
                    // Each CreateSubKey call creates one level of the path Software, vendor key,
                    // SYNEDOR, _Version, so the OpenSubKey call for the deeper path finds its
                    // parent.
                    key_machine.OpenSubKey("Software", true).CreateSubKey("teltaRix");
                    key_machine.OpenSubKey("Software\\teltaRix", true).CreateSubKey("SYNEDOR");
                    key_machine.OpenSubKey("Software\\teltaRix\\SYNEDOR", true).CreateSubKey(this._Version);

                    // pfad der registry
                    RegistryKey key_pfad = key_machine.OpenSubKey("Software\\teltaRix\\SYNEDOR\\" + this._Version, true);

                    ConnectionString.WorkingDir = browseFolderDialog.SelectedPath;
                    // The registry keeps the path exactly as selected, while the in-memory copy
                    // gets a trailing backslash. Example: "D:\\Work" is stored as is, and
                    // ConnectionString.WorkingDir becomes "D:\\Work\\".
                    key_pfad.SetValue("WorkingDir", ConnectionString.WorkingDir);
                    if (!ConnectionString.WorkingDir.EndsWith("\\"))
                        ConnectionString.WorkingDir += "\\";

                    MessageBox.Show(Application.Current.MainWindow, "Die Einstellungen wurden gespeichert.", "Einstellungen", MessageBoxButton.OK, MessageBoxImage.Information);
                    this.tb_konfiguration_konfiguration_WorkingDir.BorderBrush = Brushes.LightGray;
                    // The profile selection is reset to the first entry after the working
                    // directory changes.
                    this.cb_konfiguration_profil.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Logging.Log("Registrykey cannot be created. " + ex.ToString());
                MessageBox.Show(Application.Current.MainWindow, "Registrierungspfad konnte nicht erstellt werden. Eventuell verfügen Sie nicht über die benötigten Administrationsrechte. " + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// "Englisch" switches to en-US and any other value to de-DE. A null selection changes
        /// nothing.
        /// </summary>
        private void cb_konfiguration_konfiguration_language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cb_konfiguration_konfiguration_language.SelectedValue != null)
            {
                if (this.cb_konfiguration_konfiguration_language.SelectedValue.ToString() == "Englisch")
                {
                    Localization.LocalizationManager.SetLanguage("en-US");
                }
                else
                {
                    Localization.LocalizationManager.SetLanguage("de-DE");
                }
            }
        }

        /// <summary>
        /// Assigns each rule of the table an execution order in depth-first sequence, and does
        /// nothing for an empty table name. Example: roots A and B, with C depending on A, give
        /// A=0, C=1, B=2.
        /// </summary>
        private void calculate_rule_order(string table)
        {
            if (table != "")
            {
                var rank = 0;

                SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                // All orders of the table are cleared first, so rules no longer reached from a
                // root keep NULL. A failure here is only logged, and numbering still goes ahead.
                var sUpdate = "SET LANGUAGE German;" + "UPDATE [Rules] SET [Order] = NULL WHERE [Table_Name]=@Table";

                conn.Open();
                try
                {
                    SqlCommand command = new SqlCommand(sUpdate, conn) { CommandTimeout = Convert.ToInt32(this._ctimeout) };
                    command.Parameters.AddWithValue("@Table", table ?? string.Empty);
                    command.ExecuteNonQuery();
                    command.Dispose();
                }
                catch (Exception ex)
                {
                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + sUpdate);
                }

                try
                {
                    // Roots are the rules of this table with an empty Dependent_Rule.
                    sUpdate = "SELECT [Rule_Id] FROM [Rules] WHERE [Dependent_Rule] = '' AND [Table_Name]=@Table";
                    SqlCommand command = new SqlCommand(sUpdate, conn) { CommandTimeout = Convert.ToInt32(this._ctimeout) };
                    command.Parameters.AddWithValue("@Table", table ?? string.Empty);
                    using (SqlDataReader sqlReader = command.ExecuteReader())
                    {
                        while (sqlReader.Read())
                        {
                            // The counter is threaded through: each call returns the next free
                            // number. find_parent_rule opens its own connections, so its commands
                            // do not collide with the reader still open on conn.
                            rank = find_parent_rule(sqlReader[0].ToString(), rank);
                        }
                    }

                    conn.Close();
                    conn.Dispose();
                }
                catch (Exception ex)
                {
                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + sUpdate);
                    MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
        }

        /// <summary>
        /// Writes one rule's order on a fresh connection. The integer is placed directly into the
        /// SQL text, and a CommandTimeout of 0 means no time limit.
        /// </summary>
        private static void set_order_rule(string Rule_Id, int order)
        {
            SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            var sUpdate1 = "SET LANGUAGE German;" + "UPDATE [Rules] SET [Order] = " + order + " WHERE [Rule_Id]=@RuleId";

            conn.Open();
            try
            {
                SqlCommand command = new SqlCommand(sUpdate1, conn) { CommandTimeout = 0 };
                command.Parameters.AddWithValue("@RuleId", Rule_Id ?? string.Empty);
                command.ExecuteNonQuery();
                command.Dispose();
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sUpdate1);
            }

            conn.Close();
        }

        /// <summary>
        /// Gives Rule_Id the current number, then recursively numbers every rule whose
        /// Dependent_Rule equals this id, and returns the first unused number. The dependent query
        /// is not limited by table.
        /// </summary>
        private static int find_parent_rule(string Rule_Id, int order)
        {
            set_order_rule(Rule_Id, order);

            // Incremented before the dependents are visited, so each dependent gets a higher
            // number than the rule it depends on.
            order++;

            SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            var sSelect = "SELECT [Rule_Id] FROM [Rules] WHERE [Dependent_Rule] = @RuleId";

            conn.Open();
            try
            {
                SqlCommand command = new SqlCommand(sSelect, conn) { CommandTimeout = 0 };
                command.Parameters.AddWithValue("@RuleId", Rule_Id ?? string.Empty);
                using (SqlDataReader sqlReader = command.ExecuteReader())
                {
                    while (sqlReader.Read())
                    {
                        // Each recursive call opens another connection while this reader stays
                        // open, so the number of connections open at once grows with the depth of
                        // the dependency chain.
                        order = find_parent_rule(sqlReader[0].ToString(), order);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sSelect);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            conn.Close();
            return order;
        }

        /// <summary>
        /// Converts the chosen System.Drawing colour channel by channel into a WPF brush and shows
        /// it on the button; nothing is saved here. The low-threshold handler below does the same
        /// for its own button.
        /// </summary>
        private void bu_configuration_th_high_Click(object sender, RoutedEventArgs e)
        {
            Forms.ColorDialog diaColor = new Forms.ColorDialog();
            diaColor.AllowFullOpen = false;
            diaColor.ShowHelp = true;
            if (diaColor.ShowDialog() == Forms.DialogResult.OK)
            {
                System.Drawing.Color newColor = diaColor.Color;
                SolidColorBrush converted = new SolidColorBrush(Color.FromArgb(newColor.A, newColor.R, newColor.G, newColor.B));
                this.bu_configuration_th_high.Background = converted;
            }
        }

        private void bu_configuration_th_low_Click(object sender, RoutedEventArgs e)
        {
            Forms.ColorDialog diaColor = new Forms.ColorDialog();
            diaColor.AllowFullOpen = false;
            diaColor.ShowHelp = true;
            if (diaColor.ShowDialog() == Forms.DialogResult.OK)
            {
                System.Drawing.Color newColor = diaColor.Color;
                SolidColorBrush converted = new SolidColorBrush(Color.FromArgb(newColor.A, newColor.R, newColor.G, newColor.B));
                this.bu_configuration_th_low.Background = converted;
            }
        }

        /// <summary>
        /// Creates rule exceptions from the current analysis selection, but only when a job is
        /// loaded and the analysis table name starts with "DQ". A name shorter than two characters
        /// throws in Substring, and the outer catch reports it.
        /// </summary>
        private void bu_analysen_create_execption_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.tableMode == "Job" & this.la_analyse_table.Content.ToString().Substring(0, 2) == "DQ")
                {
                    // The returned string is split on fixed separator characters: the rule id
                    // comes before 'Ð', entries are separated by 'Ħ', and each entry holds a value
                    // and a column separated by 'Ĕ'. An empty string means the selection held
                    // nothing.
                    var sWert = this._libraryInfoZoomAxControl.create_rule_exception();
                    var sExText = "";
                    if (sWert != "")
                    {
                        var sExInfo = sWert.Split('Ð');
                        var sExValue = sExInfo[1].Split('Ħ');
                        // Each row holds the value in column 0 and the column name in column 1.
                        var exData = new string[sExValue.GetUpperBound(0) + 1, 3];

                        // The loop runs up to GetUpperBound(0) exclusive, which is also the count
                        // shown to the user. Example: "R1ÐvĔcĦwĔdĦ" splits into "vĔc", "wĔd" and
                        // "", so the upper bound is 2 and two exceptions are processed.
                        for (int i = 0, loopTo = sExValue.GetUpperBound(0); i < loopTo; i++)
                        {
                            string[] exValue = sExValue[i].Split('Ĕ');
                            // A value of "Ǿ" is stored as an empty string.
                            if (exValue[0] == "Ǿ")
                            {
                                exValue[0] = "";
                            }

                            exData[i, 0] = exValue[0];
                            exData[i, 1] = exValue[1];
                            sExText = sExText + exData[i, 1] + " = " + exData[i, 0] + "\r";
                        }

                        if (sExValue.GetUpperBound(0) > -1)
                        {
                            if (MessageBox.Show(Application.Current.MainWindow, "Sie möchten " + sExValue.GetUpperBound(0) + " neue Ausnahme(n) zur Regeln " + sExInfo[0] + " hinzufügen.\r\r" + sExText + "\rSoll(en) die Ausnahme(n) angelegt werden?", "Hinweis", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                            {
                                // Two connections are used because the lookup reader on conn stays
                                // open while conn2 runs the write. Without MARS, one connection
                                // cannot run a second command while a reader is open.
                                SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                                SqlConnection conn2 = new SqlConnection(ConnectionString.ConnectionStringSynedor);

                                conn.Open();
                                conn2.Open();
                                var fehler = false;
                                for (int i = 0; i < sExValue.GetUpperBound(0); i++)
                                {
                                    var sSelect = "SELECT Rule_Id from Rules_Exceptions WHERE Rule_Id = @RuleId and Value=@Value and Columns=@Columns";
                                    try
                                    {
                                        // Short time format, so seconds are not stored in the
                                        // exception dates.
                                        var lNow = DateTime.Today.ToShortDateString() + @" " + DateTime.Now.ToShortTimeString();
                                        SqlCommand command = new SqlCommand(sSelect, conn) { CommandTimeout = Convert.ToInt32(this._ctimeout) };
                                        command.Parameters.AddWithValue("@RuleId", sExInfo[0]);
                                        command.Parameters.AddWithValue("@Value", exData[i, 0]);
                                        command.Parameters.AddWithValue("@Columns", exData[i, 1]);
                                        using (SqlDataReader sqlReader = command.ExecuteReader())
                                        {
                                            // An existing rule/value/column row is reset (exact,
                                            // no comment, no validity period) instead of being
                                            // inserted again, so repeated runs do not create
                                            // duplicates.
                                            if (sqlReader.HasRows)
                                            {
                                                // Update
                                                var sUpdate1 = "set language German;" + "UPDATE [Rules_Exceptions] SET [Exact] = 'true', [Comment] = '', [Update_Date] = @Now, [Update_User] = @User, [Valid_From] = null, [Valid_To] = null WHERE [Rule_Id] = @RuleId AND [Columns] = @Columns AND [Value] = @Value";
                                                try
                                                {
                                                    SqlCommand myCommand = new SqlCommand(sUpdate1, conn2) { CommandTimeout = Convert.ToInt32(this._ctimeout) };
                                                    myCommand.Parameters.AddWithValue("@Now", lNow);
                                                    myCommand.Parameters.AddWithValue("@User", System.Environment.UserName);
                                                    myCommand.Parameters.AddWithValue("@RuleId", sExInfo[0]);
                                                    myCommand.Parameters.AddWithValue("@Columns", exData[i, 1]);
                                                    myCommand.Parameters.AddWithValue("@Value", exData[i, 0]);
                                                    myCommand.ExecuteNonQuery();
                                                    myCommand.Dispose();
                                                    Logging.Log_DB("Update Exception.", "INFO", "RULES", "TEST", 0, sUpdate1);
                                                }
                                                catch (Exception ex)
                                                {
                                                    Logging.Log("Die Ausnahmenerstellung konnte nicht durchgeführt werden. " + ex + " : " + sUpdate1);
                                                    Logging.Log_DB("Das Ausnahmenerstellung konnte nicht durchgeführt werden.", "ERROR", "RULES", "TEXT", 1, sUpdate1);
                                                    // A failed entry only sets the flag; the loop
                                                    // continues, and the flag picks the summary message
                                                    // at the end.
                                                    fehler = true;
                                                }
                                            }
                                            else
                                            {
                                                // insert
                                                var sUpdate1 = "set language German;" + "INSERT INTO [Rules_Exceptions] ([Rule_Id],[Columns],[Value],[Exact],[Comment],[Create_Date],[Create_User],[Valid_From],[Valid_To],[Update_Date],[Update_User]) " + "VALUES(@RuleId,@Columns,@Value,'true','',@Now,@User,null,null,@Now,@User)";
                                                try
                                                {
                                                    SqlCommand myCommand = new SqlCommand(sUpdate1, conn2) { CommandTimeout = Convert.ToInt32(this._ctimeout) };
                                                    myCommand.Parameters.AddWithValue("@RuleId", sExInfo[0]);
                                                    myCommand.Parameters.AddWithValue("@Columns", exData[i, 1]);
                                                    myCommand.Parameters.AddWithValue("@Value", exData[i, 0]);
                                                    myCommand.Parameters.AddWithValue("@Now", lNow);
                                                    myCommand.Parameters.AddWithValue("@User", System.Environment.UserName);
                                                    myCommand.ExecuteNonQuery();
                                                    myCommand.Dispose();
                                                    Logging.Log_DB("Insert Exception.", "INFO", "RULES", "TEST", 0, sUpdate1);
                                                }
                                                catch (Exception ex)
                                                {
                                                    Logging.Log("Das Ausnahme-Insert konnte nicht durchgeführt werden. " + ex.Message + " : " + sUpdate1);
                                                    Logging.Log_DB("Das Ausnahme-Insert konnte nicht durchgeführt werden.", "ERROR", "RULES", "TEXT", 1, ex.Message + " : " + sUpdate1);
                                                    fehler = true;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Logging.Log("Fehler beim Laden von Daten: " + ex + " : " + sSelect);
                                        fehler = true;
                                    }
                                }

                                if (fehler)
                                {
                                    MessageBox.Show("Die Ausnahme(n) konnte(n) nicht alle erstellt werden.", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                else
                                {
                                    MessageBox.Show("Die Ausnahme(n) wurde(n) erstellt.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                                }
                                // Both connections close only after every entry has been handled,
                                // and only on the path where the user confirmed.
                                conn2.Close();
                                conn.Close();
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(Application.Current.MainWindow, "Ihre Selektion enthält keinen zu definierenden Ausnahmewert.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                else
                {
                    MessageBox.Show(@"Sie können nur nach dem Ausführen eines Analyse-Jobs Ausnahmen erstellen.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Operation Error.\rError: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.Log_DB("Operation Error.", "ERROR", "RULES", "SELECTION", 1, ex.Message);
            }
        }

        /// <summary>
        /// Opens the help page in the Browser window. No definition object is passed, so no result
        /// is read back.
        /// </summary>
        private void bu_help_web_Click(object sender, RoutedEventArgs e)
        {
            Browser work = new Browser(this.Parent as Window, @"D:/Daten/Programmierung/TFS/SYNEDOR/Main/source/help/build/Default/webframe.html#About_SYNEDOR.html", null);
            work.ShowDialog();
        }

        private void bu_clear_Filter_Click(object sender, RoutedEventArgs e)
        {
            this.tb_jobs_rules_filter.Text = "";
        }
    }
}

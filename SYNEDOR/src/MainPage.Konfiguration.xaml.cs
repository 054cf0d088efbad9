/*
 * Handles the configuration, dataset, category and job parts of the main page as event handlers on
 * the partial MainPage class. The save handler checks the chosen license and rebuilds SYNEDOR.INI
 * line by line from per-profile arrays (five slots each) that it shares with the rest of the
 * class. It then writes each profile's flag names to that profile's Configuration table and shuts
 * the application down, so the new settings apply on the next start. The dataset handler reads a
 * table's attributes and, for each one, its features through a second connection to fill the
 * overview grid. The category grid cancels inline editing and opens a dialog instead, while the
 * job handler rebuilds the view model's list of active rules not yet linked to the selected job.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SYNEDOR.ViewModels;

namespace SYNEDOR
{
    /// <summary>
    /// Interaction logic for MainPage.xaml
    /// </summary>
    public partial class MainPage
    {

        #region control-functions

        #region menu

        #region konfiguration
       
        /// <summary>
        /// Speichert alle Einstellungen ins synedor.ini und aktualisiert die Datenbank (flags) -  Control bu_konfiguration_speichern
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bu_konfiguration_speichern_Click(object sender, RoutedEventArgs e)
        {
            // Saving only proceeds when an InfoZoom license entry is selected; otherwise the else
            // branch asks for one and nothing is written.
            if (lb_IZ_Lizenzen.SelectedIndex > -1)
            {
                // Entries whose text contains "inaktiv" are rejected before any file is touched.
                if (lb_IZ_Lizenzen.SelectedValue.ToString().Contains("inaktiv"))
                {
                    MessageBox.Show(Application.Current.MainWindow, "Bitte wählen Sie eine aktivierte InfoZoom-Lizenz aus",
                            "InfoZoom Lizenz", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                // Lizenz.Check is given licensee, license key, selected InfoZoom license and
                // release; an empty result means an invalid license and leads to the else branch,
                // any other result lets the save continue.
                if (Lizenz.Check(tb_konfiguration_lizenznehmer.Text, tb_konfiguration_lizenz.Text, lb_IZ_Lizenzen.SelectedValue.ToString(), _release) != "")
                {
                    try
                    {
                        // For an evaluation license the root directory is cleared, so an empty
                        // root is what the matching profile slot receives below.
                        if (tb_Info_Lizenztyp.Text == "Evaluierung")
                        {
                            tb_konfiguration_root.Text = "";
                        }
                        // The INI path is built by plain concatenation, so the working directory
                        // is normalized to end with a backslash, e.g. "C:\Synedor" becomes
                        // "C:\Synedor\" and the file "C:\Synedor\SYNEDOR.INI".
                        if (tb_konfiguration_konfiguration_WorkingDir.Text.EndsWith("\\"))
                        {
                            ConnectionString.WorkingDir = tb_konfiguration_konfiguration_WorkingDir.Text;
                        }
                        else
                        {
                            ConnectionString.WorkingDir = tb_konfiguration_konfiguration_WorkingDir.Text + "\\";
                        }
                        // The old INI is removed first, so the file is rebuilt entirely from the
                        // values written below.
                        File.Delete(ConnectionString.WorkingDir + "SYNEDOR.INI");
                        var textfile = new TextDatei();
                        var zaehler = 0;
                        zaehler = zaehler + 1;
                        textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _Version, true);
                        zaehler = zaehler + 1;
                        // The selected profile value is both written as the active profile and
                        // used below as the key matched against the profile array; a null
                        // selection throws here and ends in the outer catch.
                        textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, cb_konfiguration_profil.SelectedValue.ToString(), true);
                        // Each of the five slots is written whether it changed or not, so profiles
                        // not being edited keep the values already held in the arrays.
                        for (var i = 0; i < 5; i++)
                        {
                            if (cb_konfiguration_profil.SelectedValue.ToString() == _aCbKonfigurationProfile[i])
                            {
                                _aCbKonfigurationProfile[i] = cb_konfiguration_profil.SelectedValue.ToString();
                                _aTbKonfigurationRoot[i] = tb_konfiguration_root.Text;
                                _aTbKonfigurationServer[i] = tb_konfiguration_server.Text;
                                _aTbKonfigurationBenutzer[i] = tb_konfiguration_benutzer.Text;
                                _aTbKonfigurationPasswort[i] = tb_konfiguration_passwort.Password;
                                _aTbKonfigurationLizenznehmer[i] = tb_konfiguration_lizenznehmer.Text;
                                _aTbKonfigurationLizenz[i] = tb_konfiguration_lizenz.Text;
                                _aIzLizenz[i] = lb_IZ_Lizenzen.SelectedValue.ToString();
                                _aCbKonfigurationWbs[i] = cb_konfiguration_WBS.IsChecked.ToString();
                                // Button backgrounds are stored through Brush.ToString(), which
                                // for a SolidColorBrush gives a color string such as "#FFFF0000".
                                _aCpLow[i] = bu_configuration_th_high.Background.ToString();
                                _aCpHigh[i] = bu_configuration_th_low.Background.ToString();
                                _aTbKonfigurationPdiRepository[i] = tb_konfiguration_pdi_repository.Text;
                                _aTbKonfigurationKonfigurationMailserver[i] = tb_konfiguration_konfiguration_mailserver.Text;
                                _aTbKonfigurationKonfigurationMailuser[i] = tb_konfiguration_konfiguration_mailuser.Text;
                                _aTbKonfigurationKonfigurationMailpassword[i] = tb_konfiguration_konfiguration_mailpassword.Password;
                                _aTbKonfigurationKonfigurationMailsender[i] = tb_konfiguration_konfiguration_mailsender.Text;
                                _aCbKonfigurationKonfigurationMailsecurity[i] = cb_konfiguration_konfiguration_mailsecurity.SelectedValue.ToString();
                                _aTbKonfigurationProfileName[i] = tb_konfiguration_profil_name.Text;
                                _aCbKonfigurationKonfigurationLanguage[i] = cb_konfiguration_konfiguration_language.SelectedValue.ToString();
                                _aCbKonfigurationKonfigurationLogging[i] = cb_konfiguration_konfiguration_logging.SelectedValue.ToString();
                                // The three flag names are kept in the arrays but not written to
                                // the INI; they go only to the Configuration table further down.
                                _aTbKonfigurationKonfigurationFlag1[i] = tb_konfiguration_konfiguration_flag_1.Text;
                                _aTbKonfigurationKonfigurationFlag2[i] = tb_konfiguration_konfiguration_flag_2.Text;
                                _aTbKonfigurationKonfigurationFlag3[i] = tb_konfiguration_konfiguration_flag_3.Text;
                                _aTbKonfigurationDatabase[i] = tb_konfiguration_db.Text;
                            }
                            // The 21 fields of a profile follow in this fixed order; adding,
                            // removing or reordering a line shifts every later line number of the
                            // file.
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _aCbKonfigurationProfile[i], true);
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _aTbKonfigurationRoot[i], true);
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _aTbKonfigurationServer[i], true);
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _aTbKonfigurationBenutzer[i], true);
                            // Passwords pass through Codierung.Code before writing, so the INI
                            // holds the encoded form rather than the text typed into the
                            // PasswordBox; the mail password below is treated the same way.
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, Codierung.Code(_aTbKonfigurationPasswort[i]), true);
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _aTbKonfigurationLizenznehmer[i], true);
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _aTbKonfigurationLizenz[i], true);
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _aIzLizenz[i], true);
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _aCbKonfigurationWbs[i], true);
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _aCpLow[i], true);
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _aCpHigh[i], true);
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _aTbKonfigurationPdiRepository[i], true);
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _aTbKonfigurationKonfigurationMailserver[i], true);
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _aTbKonfigurationKonfigurationMailuser[i], true);
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, Codierung.Code(_aTbKonfigurationKonfigurationMailpassword[i]), true);
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _aTbKonfigurationKonfigurationMailsender[i], true);
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _aCbKonfigurationKonfigurationMailsecurity[i], true);
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _aTbKonfigurationProfileName[i], true);
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _aCbKonfigurationKonfigurationLanguage[i], true);
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _aCbKonfigurationKonfigurationLogging[i], true);
                            zaehler = zaehler + 1; textfile.WriteLine(ConnectionString.WorkingDir + "SYNEDOR.INI", zaehler, _aTbKonfigurationDatabase[i], true);
                            // A profile without a server skips the database step; its INI lines
                            // are already written at this point.
                            if (_aTbKonfigurationServer[i] == "")
                                continue;
                            // Each profile connects to its own server and database with Windows
                            // authentication and a 5 second connect timeout, independent of
                            // ConnectionString.ConnectionStringSynedor.
                            var connectionConfig = new SqlConnection("Data Source=" + _aTbKonfigurationServer[i] + ";Initial Catalog=" + _aTbKonfigurationDatabase[i] + ";Integrated Security=SSPI;Connection Timeout=5");
                            // Deleting before inserting keeps a single row per profile; the
                            // profile key is the 1-based slot number, e.g. slot 0 is stored as
                            // "1".
                            var sqlConfig = "SET LANGUAGE German;DELETE FROM [Configuration] WHERE [Profile]=@profile;INSERT INTO Configuration ([Profile],[Flag_1_Name],[Flag_2_Name],[Flag_3_Name]) VALUES (@profile,@flag1,@flag2,@flag3)";
                            try
                            {
                                connectionConfig.Open();
                                // _ctimeout is converted for each command; a value that is not
                                // numeric throws and is handled by the catch below as a failure of
                                // this profile.
                                var commandConfig = new SqlCommand(sqlConfig, connectionConfig) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                                commandConfig.Parameters.AddWithValue("@profile", (i + 1).ToString());
                                // Null flag names are sent as empty strings, so each parameter
                                // carries a value.
                                commandConfig.Parameters.AddWithValue("@flag1", _aTbKonfigurationKonfigurationFlag1[i] ?? "");
                                commandConfig.Parameters.AddWithValue("@flag2", _aTbKonfigurationKonfigurationFlag2[i] ?? "");
                                commandConfig.Parameters.AddWithValue("@flag3", _aTbKonfigurationKonfigurationFlag3[i] ?? "");
                                commandConfig.ExecuteNonQuery();

                                commandConfig.Dispose();

                                var commandConfig2 = new SqlCommand(sqlConfig, connectionConfig) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                                commandConfig2.Parameters.AddWithValue("@profile", (i + 1).ToString());
                                commandConfig2.Parameters.AddWithValue("@flag1", _aTbKonfigurationKonfigurationFlag1[i] ?? "");
                                commandConfig2.Parameters.AddWithValue("@flag2", _aTbKonfigurationKonfigurationFlag2[i] ?? "");
                                commandConfig2.Parameters.AddWithValue("@flag3", _aTbKonfigurationKonfigurationFlag3[i] ?? "");
                                commandConfig2.ExecuteNonQuery();

                                commandConfig2.Dispose();

                                connectionConfig.Close();
                            }
                            catch (Exception ex)
                            {
                                // A failure for one profile is logged and shown but does not end
                                // the loop; later profiles are still written and saved.
                                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sqlConfig);
                                MessageBox.Show(Application.Current.MainWindow, "Flags des Profils " + i + " können nicht gespeichert werden: " + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            // Disposal happens after the try, so it runs whether the database step
                            // succeeded or not.
                            connectionConfig.Dispose();
                            // This log entry is reached for each profile with a server, including
                            // after the catch above.
                            Logging.Log_DB("New Flags inserted.", "INFO", "INIT", "", 0, "");
                        }
                        // Settings take effect only on restart, so after the message the
                        // application ends with exit code 0.
                        MessageBox.Show(Application.Current.MainWindow, "Die Einstellungen wurden gespeichert.\rFür die Aktivierung der Einstellungen starten Sie SYNEDOR bitte neu.", "Einstellungen", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        Application.Current.Shutdown(0);
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the file writes or the loop lands here; because the
                        // INI was deleted first and is rebuilt line by line, the file may then
                        // hold only the lines written before the failure.
                        MessageBox.Show(Application.Current.MainWindow, ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                        Logging.Log_DB("Fehler beim Speichern der Konfiguration.", "ERROR", "KONFIGURATION", ConnectionString.WorkingDir + "SYNEDOR.INI", 1, ex.ToString());
                    }
                }
                else
                {
                    // An invalid license returns before the INI is deleted or any value is
                    // written.
                    MessageBox.Show(Application.Current.MainWindow, "Ungültige Lizenznummer.", "Lizensierung", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
            else
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte wählen Sie eine zugehörige InfoZoom-Lizenz aus",
                        "InfoZoom Lizenz", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Setzt das Root-Verzeichnis zurück - Control bu_konfiguration_root_entfernen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bu_konfiguration_root_entfernen_Click(object sender, RoutedEventArgs e)
        {
            // Only the text box is cleared; the empty root reaches the INI when the configuration
            // is saved.
            tb_konfiguration_root.Text = "";
        }
        #endregion

        #region Regel für Spalte erzeugen lassen

        /// <summary>
        /// SelektierteRegelUmdefinieren wird aufgerufen - Event Dgr_Regeln_Regeln
        /// dgr ist wellknown for datagrid-control in view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dgr_Regeln_Regeln_OnBeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Cancelling stops the grid from editing the cell in place; the rule is changed
            // through SelektierteRegelUmdefinieren instead.
            e.Cancel = true;
            SelektierteRegelUmdefinieren();
        }        
        #endregion

        #region Dataset

        /// <summary>
        /// Alle Datensätze laden und in die Übersicht wechseln - Control bu_dataset_tool_all
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bu_dataset_tool_all_Click(object sender, RoutedEventArgs e)
        {
            // Switches the dataset panel to overview mode: the grid is shown, the single-record
            // editors are hidden, their buttons disabled and the file id cleared.
            dgr_Dataset_Overview.Visibility = Visibility.Visible;
            lb_dataset_features.Visibility = Visibility.Hidden;
            tb_dataset_featuretext.Visibility = Visibility.Hidden;
            tb_dataset_file.Visibility = Visibility.Hidden;
            bu_dataset_file.Visibility = Visibility.Hidden;
            cb_dataset_file_link.Visibility = Visibility.Hidden;
            cb_dataset_file_show.Visibility = Visibility.Hidden;
            im_dataset_file_show.Visibility = Visibility.Hidden;
            bu_dataset_feature_add.IsEnabled = false;
            bu_dataset_attribute_change.IsEnabled = false;
            bu_dataset_attribute_delete.IsEnabled = false;
            bu_dataset_feature_change.IsEnabled = false;
            tb_dataset_file_id.Text = "";
            // Rows are added straight to Items below, which works only while the grid has no
            // ItemsSource; clearing Items under an ItemsSource would throw.
            dgr_Dataset_Overview.Items.Clear();

            string sql1 = null;
            string attributeId = null;
            // Two connections are needed because the attribute reader stays open on the first
            // while the feature queries run on the second; a SqlConnection without multiple active
            // result sets cannot run a second command while a reader is open.
            var connectionSynedor = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            var connectionSynedor2 = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            // Attributes of the table named in la_dataset_table, ordered by Reference, which sets
            // the order of the grid rows.
            var viewSql1 =
                "SELECT Attribute_Id, Name, Type, Reference FROM Attributes WHERE Table_Name = @table order by Reference";
            try
            {
                connectionSynedor.Open();
                var commandDqComUrl = new SqlCommand(viewSql1, connectionSynedor) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                commandDqComUrl.Parameters.AddWithValue("@table", la_dataset_table.Content?.ToString() ?? "");
                using (SqlDataReader readerDqCom = commandDqComUrl.ExecuteReader())
                {
                    connectionSynedor2.Open();
                    while (readerDqCom.Read())
                    {
                        // The attribute's Type column chooses the feature query: "false" and
                        // "true" read feature names from Features, "File" joins Templates so the
                        // file name is returned instead.
                        switch (readerDqCom[2].ToString())
                        {
                            case "false":
                                sql1 =
                                    "SELECT [Features].[Name], [Features_Dataset].[Reference] FROM [Features_Dataset] RIGHT JOIN [Features] ON [Features_Dataset].[Feature_Id] = [Features].[Feature_Id] WHERE Attribute_Id = @attributeId";
                                attributeId = readerDqCom[0].ToString();
                                break;
                            case "true":
                                sql1 =
                                    "SELECT [Features].[Name], [Features_Dataset].[Reference] FROM [Features_Dataset] RIGHT JOIN [Features] ON [Features_Dataset].[Feature_Id] = [Features].[Feature_Id] WHERE Attribute_Id = @attributeId";
                                attributeId = readerDqCom[0].ToString();
                                break;
                            case "File":
                                sql1 =
                                    "SELECT [Templates].[Filename], [Features_Dataset].[Reference] FROM [Features_Dataset] RIGHT JOIN  ([Templates] RIGHT JOIN [Features] ON [Templates].[Template_Id] = [Features].[Feature_Id]) ON [Features_Dataset].[Feature_Id] = [Features].[Feature_Id] WHERE [Features].[Attribute_Id] = @attributeId";
                                attributeId = readerDqCom[0].ToString();
                                break;
                        }

                        // A failing feature query for one attribute is logged and the outer loop
                        // goes on with the next attribute.
                        try
                        {
                            var commandDerivation = new SqlCommand(sql1, connectionSynedor2) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                            commandDerivation.Parameters.AddWithValue("@attributeId", attributeId ?? "");
                            using (SqlDataReader readerDerivation = commandDerivation.ExecuteReader())
                            {
                                while (readerDerivation.Read())
                                {
                                    // Id takes the attribute's Name column, Typ its Type and
                                    // Beschreibung its Reference, while Name and Definition come
                                    // from the feature row; with the RIGHT JOIN a feature without
                                    // a dataset entry gives a DBNull Reference, which ToString
                                    // turns into an empty string.
                                    var attribute = new DefinitionsInfo
                                    {
                                        Id = readerDqCom[1].ToString(),
                                        Typ = readerDqCom[2].ToString(),
                                        Name = readerDerivation[0].ToString(),
                                        Beschreibung = readerDqCom[3].ToString(),
                                        Definition = readerDerivation[1].ToString()
                                    };

                                    dgr_Dataset_Overview.Items.Add(attribute);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logging.Log_DB("Ausprägungen konnten nicht geladen werden.", "ERROR", "DATASET", ex.Message, 1, sql1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while opening the connection or reading attributes is only logged,
                // without a message, leaving the grid empty or partly filled.
                Logging.Log_DB("Merkmale konnten nicht geladen werden.", "ERROR", "DATASET", ex.Message, 1, sql1);
            }
            // Both connections are closed after the try, on success and after a caught error
            // alike.
            connectionSynedor2.Close();
            connectionSynedor.Close();
        }
        #endregion

        #region Kategorien

        /// <summary>
        /// Einstellungsdialog für Kategorie - erste Schicht - Event Dgr_Kategorien_Kategorien
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dgr_Kategorien_Kategorien_OnBeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Inline editing is cancelled so the category is changed through the dialog in
            // SelektierteKategorieUmdefinieren.
            e.Cancel = true;
            SelektierteKategorieUmdefinieren();
        }
        
        /// <summary>
        /// Bearbeitet die selektierte Kategorie und führt alle notwendigen Funktionen aus
        /// </summary>
        private void SelektierteKategorieUmdefinieren()
        {
            // Without a selected row the user is told to pick one and no connection is created.
            if (dgr_Kategorien_Kategorien.SelectedIndex == -1)
            {
                MessageBox.Show(Application.Current.MainWindow,
                    "Bitte wählen Sie eine Kategorie zum Ändern aus.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // The as cast yields null for any other item type; then nothing is queried and only
            // the connection is closed and disposed at the end.
            var selectedCategory = dgr_Kategorien_Kategorien.SelectedItem as DefinitionsInfoCat;
            var connectionDqCom = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            if (selectedCategory != null)
            {
                var cat_Id = selectedCategory.Id;
                // The category is read again from the database, so the dialog starts from the
                // stored values rather than from the grid row.
                var viewSql1 = "SELECT Name, Description, Active FROM Categories WHERE Cat_Id=@catId";

                try
                {
                    connectionDqCom.Open();
                    var commandDqComUrl = new SqlCommand(viewSql1, connectionDqCom) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                    commandDqComUrl.Parameters.AddWithValue("@catId", cat_Id ?? "");
                    using (SqlDataReader readerDqCom = commandDqComUrl.ExecuteReader())
                    {
                        while (readerDqCom.Read())
                        {
                            var categoryInfo = new DefinitionsInfoCat
                            {
                                Id = cat_Id,
                                Name = readerDqCom[0].ToString(),
                                Beschreibung = readerDqCom[1].ToString(),
                                Aktiv = readerDqCom[2].ToString()
                            };

                            // The dialog receives categoryInfo, and the UPDATE below writes that
                            // object's properties, so edits reach the database only through
                            // changes the dialog makes to this instance; a ShowDialog result of
                            // true means the edit was accepted.
                            var dlg = new Category("CAT", Parent as Window, categoryInfo, _ctimeout);

                            if (dlg.ShowDialog() == true)
                            {
                                var connectionSynedor = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                                var sql1 =
                                    "UPDATE Categories SET Name = @name,Description = @description, Active = @active WHERE Cat_Id=@catId";

                                // Open sits outside the inner try, so a failure here reaches the
                                // outer catch and is reported with the SELECT text.
                                connectionSynedor.Open();
                                try
                                {
                                    var commandSynedor1 = new SqlCommand(sql1, connectionSynedor) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                                    commandSynedor1.Parameters.AddWithValue("@name", categoryInfo.Name ?? "");
                                    commandSynedor1.Parameters.AddWithValue("@description", categoryInfo.Beschreibung ?? "");
                                    commandSynedor1.Parameters.AddWithValue("@active", categoryInfo.Aktiv ?? "");
                                    commandSynedor1.Parameters.AddWithValue("@catId", cat_Id ?? "");
                                    commandSynedor1.ExecuteNonQuery();

                                    commandSynedor1.Dispose();

                                    Logging.Log_DB("Kategorie aktualisiert.", "UPDATE", "CATEGORIES", categoryInfo.Name, 0, sql1);
                                }
                                catch (Exception ex)
                                {
                                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql1);
                                    MessageBox.Show(Application.Current.MainWindow,
                                        "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                                }

                                connectionSynedor.Close();
                                connectionSynedor.Dispose();

                                // The category list is reloaded after the dialog was accepted,
                                // also when the update failed and was only reported.
                                Liste_Categories();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + viewSql1);
                    MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex,
                        "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            connectionDqCom.Close();
            connectionDqCom.Dispose();
        }
        #endregion

        #region Jobs
        /// <summary>
        /// Die Liste der nicht zugeordneten Regeln wird an den ausgewählten Job und die gewählten Kategorien angepasst - Control lb_Jobs_Kategorien
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lb_Jobs_Kategorien_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected job is the first job marked IsSelected across all job types of the view
            // model; with none selected the handler does nothing.
            var selectedJob = ((MainPageViewModel) DataContext).JobTypes.SelectMany(jobType => jobType.Jobs,
                (jobType, job) => new {jobType, job}).Where(d => d.job.IsSelected).Select(d => d.job).FirstOrDefault();

            if (selectedJob != null)
            {
                // Finds the job type that owns the selected job by matching its Id.
                var jobTyp = ((MainPageViewModel) DataContext).JobTypes.SelectMany(
                    jobType => jobType.Jobs, (jobType, job) => new {jobType, job})
                    .Where(d => d.job.Id == selectedJob.Id)
                    .Select(d => d.jobType)
                    .FirstOrDefault();

                string sql;
                // Names not starting with "Typ: DQ" filter rules by Rules.Type, "Typ: DQ" names by
                // Rules.Table_Name; both queries return active rules and @typ is the name after
                // its first five characters, e.g. "Typ: DQ Kunden" gives "DQ Kunden".
                if (jobTyp != null && jobTyp.Name.Substring(0, 7) != "Typ: DQ")
                {
                    sql = "SELECT DISTINCT [Rules].[Rule_Id], [Rules].[Name] FROM [Rules] LEFT JOIN [Jobs_Rules] ON [Rules].[Rule_Id] = [Jobs_Rules].[Rule_Id] LEFT JOIN [Rules_Categories] ON [Rules].[Rule_Id] = [Rules_Categories].[Rule_Id] LEFT JOIN [Jobs] ON [Jobs_Rules].[Job_Id] = [Jobs].[Job_Id] LEFT JOIN [Categories] ON [Rules_Categories].[Cat_Id] = [Categories].[Cat_Id] where (Jobs_Rules.Job_Id != @jobId or Jobs_Rules.Job_Id is null) and Rules.Type = @typ and [Rules].[Active]='true'";
                }
                else if (jobTyp != null)
                {
                    sql = "SELECT DISTINCT [Rules].[Rule_Id], [Rules].[Name] FROM [Rules] LEFT JOIN [Jobs_Rules] ON [Rules].[Rule_Id] = [Jobs_Rules].[Rule_Id] LEFT JOIN [Rules_Categories] ON [Rules].[Rule_Id] = [Rules_Categories].[Rule_Id] LEFT JOIN [Jobs] ON [Jobs_Rules].[Job_Id] = [Jobs].[Job_Id] LEFT JOIN [Categories] ON [Rules_Categories].[Cat_Id] = [Categories].[Cat_Id] where (Jobs_Rules.Job_Id != @jobId or Jobs_Rules.Job_Id is null) and Rules.Table_Name = @typ and [Rules].[Active]='true'";
                }
                else
                {
                    sql = "";
                }

                // Selected categories narrow the result further; with none selected, the rules are
                // filtered only by job and type.
                var selectedCategories = ((MainPageViewModel) DataContext).Categories.Where(categories => categories.IsSelected).ToArray();
                if (selectedCategories.Any())
                {
                    // Each category adds a pair of conditions, a linked category name or the
                    // rule's table name, all joined by or inside one parenthesis; two categories
                    // give "and ([Categories].[Name] = @cat0 or [Rules].[Table_Name] = @cat0 or
                    // [Categories].[Name] = @cat1 or [Rules].[Table_Name] = @cat1)". Only
                    // parameter names are concatenated; the values are bound later.
                    sql = sql + " and ([Categories].[Name] = @cat0 or [Rules].[Table_Name] = @cat0";
                    for (var i = 1; i < selectedCategories.Count(); i++)
                    {
                        sql = sql + " or [Categories].[Name] = @cat" + i + " or [Rules].[Table_Name] = @cat" + i;
                    }
                    sql += ")";
                }

                ((MainPageViewModel) DataContext).UnassignedRules.Clear();
                // A second connection is needed for the per-rule check that runs while the main
                // reader is still open on the first.
                var connectionSynedor = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                var connectionSynedor2 = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                try
                {
                    connectionSynedor.Open();
                    connectionSynedor2.Open();
                    var commandSynedor = new SqlCommand(sql, connectionSynedor) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                    commandSynedor.Parameters.AddWithValue("@jobId", selectedJob.Id ?? "");
                    commandSynedor.Parameters.AddWithValue("@typ", jobTyp != null ? jobTyp.Name.Substring(5, jobTyp.Name.Length - 5) : "");
                    // The @cat parameters are bound in the same index order used when the SQL text
                    // was built, so @cat0 receives the first selected category.
                    for (var i = 0; i < selectedCategories.Count(); i++)
                    {
                        commandSynedor.Parameters.AddWithValue("@cat" + i, selectedCategories[i].Name ?? "");
                    }
                    using (SqlDataReader readerSynedor = commandSynedor.ExecuteReader())
                    {
                        var sqlInt = "";
                        while (readerSynedor.Read())
                        {
                            // The main query can still return a rule that is linked to this job
                            // when the same rule also has a link to another job, because that
                            // other link satisfies the != condition; this per-rule lookup drops
                            // any rule with a Jobs_Rules row for the selected job.
                            sqlInt = "SELECT Job_Id FROM [Jobs_Rules] WHERE Job_Id = @jobId and Rule_Id = @ruleId";
                            var add = true;

                            try
                            {
                                var commandSynedor2 = new SqlCommand(sqlInt, connectionSynedor2) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                                commandSynedor2.Parameters.AddWithValue("@jobId", selectedJob.Id ?? "");
                                commandSynedor2.Parameters.AddWithValue("@ruleId", readerSynedor[0].ToString());
                                using (SqlDataReader readerSynedor2 = commandSynedor2.ExecuteReader())
                                {
                                    if (readerSynedor2.HasRows)
                                    {
                                        add = false;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // If the check fails, add stays true and the rule is listed
                                // anyway, after the error has been logged and shown.
                                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sqlInt);
                                MessageBox.Show(Application.Current.MainWindow,
                                    "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                            }

                            // Rules that pass the check are added to the view model's unassigned
                            // list in green.
                            if (add)
                            {
                                ((MainPageViewModel) DataContext).UnassignedRules.Add(new RuleViewModel { Name = readerSynedor[1].ToString(), Id = readerSynedor[0].ToString(), UnassignedRuleColor = Brushes.Green });
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);
                    MessageBox.Show(Application.Current.MainWindow,
                        "Can not open connection: " + ex, "Fehler",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }

                // Both connections are closed and disposed after the try, whether the queries
                // succeeded or not.
                connectionSynedor2.Close();
                connectionSynedor2.Dispose();
                connectionSynedor.Close();
                connectionSynedor.Dispose();
            }
        }
        #endregion
        #endregion

      #endregion
    }
}

/*
 * Handles the rule page's buttons for creating, editing, duplicating, deleting and importing rules
 * kept in the Rules table of the SYNEDOR SQL Server database. Each handler greys the page
 * background while it works and sets it back to white at the end, and every handler except the
 * edit one catches exceptions into a message box and a log entry. New rules pass through the Rules
 * dialog, either empty or pre-filled from a parsed file line, and are written with parameterised
 * INSERTs whose values go through AddSqlParameter and, for the full column set, AddRuleParameters.
 * Adding and deleting also write a row to Rules_History, and adding, deleting and both imports
 * call Liste_Regeln afterwards.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32;

namespace SYNEDOR
{
    /// <summary>
    /// Interaction logic for MainPage.xaml
    /// </summary>
    public partial class MainPage : Page
    {

        //-------------------------------------------------------------------------------------------------
        // Regel hinzufügen.
        //-------------------------------------------------------------------------------------------------

        private void bu_rules_rule_add_Click(object sender, RoutedEventArgs e)
        {
            // Hintergrund setzen
            Background = Brushes.LightGray;

            // The whole handler runs inside this try, so any exception below ends up in the catch
            // at the bottom with an "Operation Error" box. This includes a failed conversion of
            // the rule count or a Substring on a short dependent-rule value.
            try
            {
                // Creation is refused only when the count shown in the overview label is above 10
                // and the licence version is "Evaluierung", so with the label at 10 a new rule is
                // still allowed. The single & evaluates both sides, so the label text is always
                // converted, and non-numeric content throws into the outer catch.
                if (Convert.ToInt32(la_Uebersicht_anz_Regeln.Content) > 10 & ConnectionString.Version == "Evaluierung")
                {
                    MessageBox.Show(Application.Current.MainWindow, "In der SYNEDOR-Evaluierungslizenz können maximal 10 Regeln angelegt werden.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    // Dialog ->


                    var rulesDialog = new Rules(Parent as Window);


                    // ShowDialog oeffnen;  Nach schliessen des Dialogs die Var uebernehmen.
                    //
                    if (rulesDialog.ShowDialog() == true)
                    {
                        // The dialog's DefinitionsInfo is read only after ShowDialog returned
                        // true, so cancelling the dialog writes nothing.
                        var definitionsInfo = rulesDialog.DefinitionsInfo;
                        // The grid is emptied before the database work, and Liste_Regeln is called
                        // after the insert.
                        dgr_Regeln_Regeln.Items.Clear();

                        // DB Connection
                        using (var conn = new System.Data.SqlClient.SqlConnection(ConnectionString.ConnectionStringSynedor))
                        {
                            // Wer macht auf der Seite Änderungen.
                            var userName = Convert.ToString(Environment.UserName);

                            // Uhrzeit
                            var time = DateTime.Today.ToShortDateString() + @" " + DateTime.Now.ToLongTimeString();

                            // Sonderzeichen in der Definition
                            if (definitionsInfo.Typ == "Export" | definitionsInfo.Typ == "Formel" | definitionsInfo.Typ == "SQL")
                            {
                                // For Export, Formel and SQL rules every apostrophe in the
                                // definition text is replaced by "Ð" before storing, and other
                                // types keep their text. This changes the dialog's object itself,
                                // so the history row below receives the same replaced text.
                                definitionsInfo.Definition = definitionsInfo.Definition.Replace("'","Ð");
                            }
                            object validFrom;
                            // An empty or null validity date becomes DBNull so the column stores
                            // SQL NULL. AddSqlParameter passes DBNull through unchanged, because
                            // it only turns a real null into an empty string.
                            if (string.IsNullOrEmpty(definitionsInfo.From))
                            {
                                validFrom = DBNull.Value;
                            }
                            else
                            {
                                // A non-empty date stays a string and is converted by SQL Server
                                // under the German language set at the start of the batch.
                                validFrom = definitionsInfo.From;
                            }
                            object validTo;
                            if (string.IsNullOrEmpty(definitionsInfo.To))
                            {
                                validTo = DBNull.Value;
                            }
                            else
                            {
                                validTo = definitionsInfo.To;
                            }
                            // The rule id is the current UTC time written as 18 digits: four-digit
                            // year, month, day, hour, minute, second and four fractional digits.
                            var id = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");

                            //  Abhängige Regel
                            var dependentRule = "";
                            // Only a non-empty value is cut. A null value also passes this test
                            // and would throw on Length below.
                            if (definitionsInfo.DependentRule != "")
                            {
                                // Takes the 18 characters that end one before the last character,
                                // which matches the length of an id made by the timestamp format
                                // above. Example: for a value of length 30, Substring(11, 18)
                                // returns indices 11 to 28 and drops index 29. A value shorter
                                // than 19 characters throws into the outer catch before anything
                                // is written.
                                dependentRule = definitionsInfo.DependentRule.Substring(definitionsInfo.DependentRule.Length - 19, 18);
                            }
                            // Origin and Specification get the same apostrophe replacement as the
                            // definition text, but for every rule type.
                            var origin = definitionsInfo.Origin.Replace("'", "Ð");
                            var specification = definitionsInfo.Specification.Replace("'", "Ð");

                            // Insert  
                            string cmdText = "SET LANGUAGE German;INSERT INTO Rules (Rule_Id, Name, Table_Name, Table_Field, Description, Definition, Type, Indexing, Weight, Active, Basis, Security, Create_Date, Create_User, Update_Date, Update_User, Undefined_Zero, Th_Low, Th_High, Valid_From, Valid_To, Origin, Specification, History, History_Base, Dist_Group, Dependent_Rule, Dist_List, Multitable, Flag_1, Flag_2, Flag_3, Alert, CLient_Field) VALUES (" 
                                             + "@RuleId, @Name, @TableName, @TableField, @Description, @Definition, @Type, @Indexing, @Weight, @Active, @Basis, @Security, "
                                             + "@CreateDate, @CreateUser, @UpdateDate, @UpdateUser, @UndefinedZero, @ThLow, @ThHigh, @ValidFrom, @ValidTo, "
                                             + "@Origin, @Specification, @History, @HistoryBase, @DistGroup, @DependentRule, @DistList, @Multitable, @Flag1, @Flag2, @Flag3, @Alert, @ClientField)";

                            // The connection is opened outside the try below, so an open failure
                            // is handled by the handler's outer catch and not by the inner one.
                            conn.Open();
                            // The Rules insert and the Rules_History insert share this try, so
                            // when the Rules insert fails the history row is skipped and only the
                            // error box appears.
                            try
                            {
                                // Eintrag schreiben
                                var cmd4S = new SqlCommand(cmdText, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                                // Rule_Id, Update_Date and Update_User are added here because
                                // AddRuleParameters supplies only the 31 values common to both
                                // tables. Together they fill the 34 placeholders of the Rules
                                // statement.
                                AddSqlParameter(cmd4S, "@RuleId", id);
                                AddRuleParameters(cmd4S, definitionsInfo, time, userName, validFrom, validTo, origin, specification, dependentRule);
                                // On creation the update stamp equals the creation stamp: the same
                                // time string and the same user.
                                AddSqlParameter(cmd4S, "@UpdateDate", time);
                                AddSqlParameter(cmd4S, "@UpdateUser", userName);
                                cmd4S.ExecuteNonQuery();
                                cmd4S.Dispose();

                                // The log receives the statement text with its placeholders, not
                                // the parameter values.
                                Logging.Log_DB("Regel angelegt.", "INSERT", "RULES", definitionsInfo.Name, 0, cmdText);

                                // Regel suchen
                                string cmdTextFind = "SELECT Rule_Id FROM Rules WHERE Rule_Id=@RuleId";
                                // foundId starts as the generated id, so if the lookup finds
                                // nothing or fails, the history row still refers to that id.
                                var foundId = id;
                                // The lookup has its own try, so a failure here shows an error but
                                // does not stop the history insert that follows.
                                try
                                {
                                    var cmdFind = new SqlCommand(cmdTextFind, conn);
                                    cmdFind.CommandTimeout = Convert.ToInt32(_ctimeout);
                                    AddSqlParameter(cmdFind, "@RuleId", id);
                                    using (var readerFind = cmdFind.ExecuteReader())
                                    {
                                        // Rule_Id is matched exactly, so at most the row just
                                        // written is read, and foundId gets the same value back.
                                        while (readerFind.Read())
                                        {
                                            foundId = readerFind[0].ToString();
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + cmdTextFind);
                                    MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                                }

                                // A fresh timestamp, taken after the insert and the lookup,
                                // becomes the history row's own key. The history row's Rule_Id is
                                // foundId, not this value.
                                id = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
                                
                                // Inserts: Rules_History
                                cmdText = "SET LANGUAGE German;INSERT INTO Rules_History ([Rule_Hist_Id]" +
                                    ",[Rule_Id]" +
                                    ",[Name]" +
                                    ",[Table_Name]" +
                                    ",[Table_Field]" +
                                    ",[Description]" +
                                    ",[Definition]" +
                                    ",[Type]" +
                                    ",[Indexing]" +
                                    ",[Weight]" +
                                    ",[Active]" +
                                    ",[Basis]" +
                                    ",[Security]" +
                                    ",[Undefined_Zero]" +
                                    ",[Create_Date]" +
                                    ",[Create_User]" +
                                    ",[Th_Low]" +
                                    ",[Th_High]" +
                                    ",[Valid_From]" +
                                    ",[Valid_To]" +
                                    ", [Origin]" +
                                    ", [Specification]" +
                                    ", [History]" +
                                    ", [History_Base]" +
                                    ", [Dist_Group]" +
                                    ", [Dependent_Rule]" +
                                    ", [Dist_List]" +
                                    ", [Multitable]" +
                                    ", [Flag_1]" +
                                    ", [Flag_2]" +
                                    ", [Flag_3]" +
                                    ", [Alert]" +
                                    ", [Client_Field]" +
                                    ") VALUES ("
                                    + "@RuleHistId, @RuleId, @Name, @TableName, @TableField, @Description, @Definition, @Type, @Indexing, @Weight, @Active, @Basis, @Security, @UndefinedZero, "
                                    + "@CreateDate, @CreateUser, @ThLow, @ThHigh, @ValidFrom, @ValidTo, "
                                    + "@Origin, @Specification, @History, @HistoryBase, @DistGroup, @DependentRule, @DistList, @Multitable, @Flag1, @Flag2, @Flag3, @Alert, @ClientField)";

                                // Eintrag schreiben
                                var cmd4SH = new SqlCommand(cmdText, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                                // The history statement has 33 placeholders: its own key, the rule
                                // id and the 31 shared values. Among these are the same time and
                                // user as the rule's creation.
                                AddSqlParameter(cmd4SH, "@RuleHistId", id);
                                AddSqlParameter(cmd4SH, "@RuleId", foundId);
                                AddRuleParameters(cmd4SH, definitionsInfo, time, userName, validFrom, validTo, origin, specification, dependentRule);
                                cmd4SH.ExecuteNonQuery();
                                cmd4SH.Dispose();
                            }
                            catch (Exception ex)
                            {
                                // Used both for a failed Rules insert and a failed history insert.
                                // cmdText then holds whichever statement was assigned last.
                                Logging.Log("ERROR: Can not open connection: " + ex + " : " + cmdText);
                                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            // Runs after success and after a handled failure alike, so the list
                            // refresh below also happens when the insert failed.
                            conn.Close();
                            conn.Dispose();

                            // Liste aktualisieren
                            Liste_Regeln();
                            // The rule order is recalculated for the table of the new rule.
                            calculate_rule_order(definitionsInfo.Tabelle);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches everything not handled further in, including the licence check and the
                // dialog, and the background is still restored after it.
                MessageBox.Show("Operation Error.\rError: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.Log("ERROR:" + ex);
            }
            Background = Brushes.White;
        }

        //-------------------------------------------------------------------------------------------------
        // Regel bearbeiten.
        //-------------------------------------------------------------------------------------------------

        private void bu_rules_rule_change_Click(object sender, RoutedEventArgs e)
        {
            // Hintergrund setzen
            Background = Brushes.LightGray;
            // There is no try here: if SelektierteRegelUmdefinieren throws, the background reset
            // below is skipped and the exception leaves the handler.
            SelektierteRegelUmdefinieren();

            // Hintergrund zurück setzen
            Background = Brushes.White;
        }

        //-------------------------------------------------------------------------------------------------
        // Regel duplizieren
        //-------------------------------------------------------------------------------------------------

        private void bu_rules_rule_duplicate_Click(object sender, RoutedEventArgs e)
        {
            // Hintergrund setzen
            Background = Brushes.LightGray;
            try
            {
                // Same licence guard as when adding a rule, with the same above-10 rule and the
                // same conversion of the label text. The copy itself is made by
                // SelektierteRegelDuplizieren.
                if (Convert.ToInt32(la_Uebersicht_anz_Regeln.Content) > 10 & ConnectionString.Version == "Evaluierung")
                {
                    MessageBox.Show(Application.Current.MainWindow, "In der SYNEDOR-Evaluierungslizenz können maximal 10 Regeln angelegt werden.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    // Dialog ->
                    SelektierteRegelDuplizieren();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Operation Error.\rError: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                // Any exception from the copy, not only a connection error, is logged with this
                // text.
                Logging.Log("ERROR: Can not open connection: " + ex);
            }
            Background = Brushes.White;
        }

        //-------------------------------------------------------------------------------------------------
        // Regel löschen
        //-------------------------------------------------------------------------------------------------
        // 
        private void bu_rules_rule_delete_Click(object sender, RoutedEventArgs e)
        {
            // Hintergrund setzen
            Background = Brushes.LightGray;
            try
            {
                // An index of -1 means no row is selected, and nothing is changed.
                if (dgr_Regeln_Regeln.SelectedIndex == -1)
                {
                    MessageBox.Show(Application.Current.MainWindow, "Bitte wählen Sie eine Regel zum Löschen aus.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    bool error = false;
                    // SQL Statement
                    var cmdText = "";

                    // If the selected row is not a DefinitionsInfo, the cast gives null and the
                    // handler does nothing further, without a message.
                    var item = dgr_Regeln_Regeln.SelectedItem as DefinitionsInfo;
                    if (item != null)
                    {
                        // Abhängige Regeln
                        cmdText = "SELECT [Rule_Id],[Name] FROM [Rules] where Dependent_Rule = @RuleId";
                        // This connection is not wrapped in using. It is opened twice, once for
                        // the dependency check and again for the delete, and disposed only after
                        // the delete.
                        var connection = new System.Data.SqlClient.SqlConnection(ConnectionString.ConnectionStringSynedor);
                        try
                        {
                            connection.Open();

                            SqlCommand command = new SqlCommand(cmdText, connection);
                            command.CommandTimeout = Convert.ToInt32(_ctimeout);
                            // Dependent_Rule holds an 18-character id, as cut in the add handler,
                            // so it is compared with the selected rule's Id.
                            AddSqlParameter(command, "@RuleId", item.Id);

                            // Finde die Daten.
                            using (var indexReader = command.ExecuteReader())
                            {
                                // Only the first dependent rule found is read and named in the log
                                // and the message, but deletion is blocked whenever any dependent
                                // rule exists.
                                if (indexReader.HasRows)
                                {
                                    indexReader.Read();
                                    Logging.Log_DB("Die Regel >" + item.Name + "< (" + item.Id + ") kann nicht gelöscht werden, da eine Abhängigkeit mit der Regel >" + indexReader[1].ToString() + "< (" + indexReader[0].ToString() + ") besteht. Bitte lösen Sie zunächst die Abhängigkeit auf.", "RELEASE", "ADJUST", "WARNING", 0, cmdText);
                                    MessageBox.Show(Application.Current.MainWindow, "Die Regel >" + item.Name + "< (" + item.Id + ") kann nicht gelöscht werden, da eine Abhängigkeit mit der Regel >" + indexReader[1].ToString() + "< (" + indexReader[0].ToString() + ") besteht.\r\nBitte lösen Sie zunächst die Abhängigkeit auf.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                                    error = true;
                                }
                            }
                            connection.Close();
                        }
                        catch (Exception ex)
                        {
                            Logging.Log("ERROR: Can not open connection: " + ex + " : " + cmdText);
                            MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                            // A failed check also blocks deletion, so a rule is deleted only after
                            // its dependency check has completed.
                            error = true;
                        }

                        if (!error)
                        {
                            // The Yes/No confirmation uses the Windows Forms message box, and any
                            // answer other than Yes leaves everything unchanged.
                            if (System.Windows.Forms.MessageBox.Show(
                                "Wenn Sie die Regeln löschen, wird die Zuordnung in Job-Definitionen, die Feldzuordnungen, die Ausnahmendefinitionen sowie die Regelverletzungen ebenfalls gelöscht.\r\rMöchten Sie die Regel »" + item.Name + "« wirklich löschen?"
                                , "Regel löschen"
                                , System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                            {
                                // Eintrag löschen
                                var ruleId = item.Id;
                                // One batch removes the rule and its rows in Jobs_Rules, Mapping,
                                // Rules_Exceptions and Rule_Dq, all keyed by the same @RuleId
                                // parameter.
                                cmdText = "DELETE FROM Rules WHERE Rule_Id=@RuleId; DELETE FROM Jobs_Rules WHERE Rule_Id=@RuleId; DELETE FROM Mapping WHERE Rule_Id=@RuleId; DELETE FROM Rules_Exceptions WHERE Rule_Id=@RuleId; DELETE FROM Rule_Dq WHERE Rule_Id=@RuleId";
                                // Same local date-time text as in the add handler, used as the
                                // history row's Create_Date.
                                var timeStr = DateTime.Today.ToShortDateString() + @" " + DateTime.Now.ToLongTimeString();

                                // The second open is outside the try below, so a failure here goes
                                // to the outer catch and the list refresh is skipped.
                                connection.Open();
                                try
                                {
                                    var cmd4S = new SqlCommand(cmdText, connection) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                                    AddSqlParameter(cmd4S, "@RuleId", ruleId);
                                    cmd4S.ExecuteNonQuery();
                                    cmd4S.Dispose();

                                    // Historie
                                    var id = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
                                    // The deletion is recorded as a history row with Description
                                    // 'Delete' and fixed filler values. Only its key, the rule id,
                                    // the time and the user are parameters, and the '01.01.1900'
                                    // dates are read as day-month-year under the German language
                                    // setting.
                                    cmdText = "SET LANGUAGE German;INSERT INTO Rules_History ([Rule_Hist_Id],[Rule_Id],[Description],[Name],[Table_Name],[Create_Date],[Create_User],[Table_Field],[Definition],[Type],[Indexing],[Weight],[Active],[Basis],[Security],[Undefined_Zero],[Th_Low],[Th_High],[Valid_From],[Valid_To], [Origin], [Specification], [History], [History_Base], [Dist_Group], [Dependent_Rule]" +
                                              ") VALUES (@RuleHistId, @RuleId, 'Delete', '', '', @CreateDate, @CreateUser, '', '', '', '', 0, '', '', '', '', 0, 0, '01.01.1900', '01.01.1900', '', '', 0, '', '', '')";

                                    var cmd4SH = new SqlCommand(cmdText, connection) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                                    AddSqlParameter(cmd4SH, "@RuleHistId", id);
                                    AddSqlParameter(cmd4SH, "@RuleId", ruleId);
                                    AddSqlParameter(cmd4SH, "@CreateDate", timeStr);
                                    AddSqlParameter(cmd4SH, "@CreateUser", Environment.UserName);
                                    cmd4SH.ExecuteNonQuery();
                                    cmd4SH.Dispose();
                                }
                                catch (Exception ex)
                                {
                                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + cmdText);
                                    MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                connection.Close();
                                connection.Dispose();

                                // Written after the try, so this log entry appears whether or not
                                // the delete batch succeeded.
                                Logging.Log_DB("Regel wurde gelöscht.", "INFO", "RULES", ruleId, 0, item.Name);

                                // Liste aktualisieren
                                Liste_Regeln();
                                // The job list is reloaded as well, because the batch also removed
                                // the rule's Jobs_Rules rows.
                                Liste_Jobs();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Operation Error.\rError: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.Log("ERROR: Can not open connection: " + ex);
            }
            Background = Brushes.White;
        }
    
        //-------------------------------------------------------------------------------------------------
        // Import von Metadaten.
        //-------------------------------------------------------------------------------------------------

        private void bu_rules_import_metadata_Click(object sender, RoutedEventArgs e)
        {
            // Hintergrund setzen
            Background = Brushes.LightGray;

            try
            {
                var openFileDialog = new OpenFileDialog();

                // Only InfoZoom template files with the .fot extension are offered.
                openFileDialog.DefaultExt = ".fot";
                openFileDialog.Filter = "InfoZoom Vorlage (.fot)|*.fot";

                var result = openFileDialog.ShowDialog();
                if (result == true)
                {
                    //Selektierte Datei lesen.
                    string filename = openFileDialog.FileName;

                    // A new control is built for each import from the stored connection,
                    // repository, path, colour and debug settings. It is assigned to
                    // _libraryInfoZoomAxControl, replacing any earlier instance.
                    _libraryInfoZoomAxControl = new IZControl.InfoZoomAxControl(ConnectionString.ConnectionStringSynedor, ConnectionString.ConnectionStringRepository, ConnectionString.PdiPath, ConnectionString.RegistryPfad, ConnectionString.User, ConnectionString.Password, ConnectionString.LowColor, ConnectionString.HighColor, ConnectionString.Repository, ConnectionString.PVersion, ConnectionString.DebugMode, ConnectionString.WorkingDir, _xValue, ConnectionString.Version, _ctimeout);
                    // extract_formula reads the chosen template, and the code then expects its
                    // output in the fixed temp file read next.
                    _libraryInfoZoomAxControl.extract_formula(filename);

                    // The path is built from the TEMP environment variable. If no file exists
                    // there, ReadAllLines throws and the outer catch reports it.
                    filename = Environment.GetEnvironmentVariable("TEMP") + "\\SYNEDOR\\Formula.csv";
                    // Lese Datei
                    string[] allLinesRules = System.IO.File.ReadAllLines(filename);

                    // One id is made for the first line and replaced after each accepted insert.
                    // So every later line's Id and NameDb carry the id of the previous insert, not
                    // a new one.
                    var iD = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");

                    for (int i = 0; i < allLinesRules.Length; i++)
                    {
                        var line = allLinesRules[i];
                        // Each line needs at least four '°'-separated fields: name, formula,
                        // undefined-zero flag and description. Fewer fields throw
                        // IndexOutOfRangeException, which ends the whole import and skips the file
                        // deletion at the end.
                        var ruleProperties = line.Split('°');
                        // Imported formulas start inactive, unindexed, with weight 100 and no
                        // table. The undefined-zero flag is lower-cased, so "True" becomes "true".
                        var definition = new DefinitionsInfo
                        {
                            Id = iD,
                            Typ = "Formel",
                            Name = ruleProperties[0],
                            NameDb = iD,
                            Tabelle = "",
                            Beschreibung = ruleProperties[3],
                            Definition = ruleProperties[1],
                            Index = "false",
                            Gewichtung = 100,
                            Aktiv = "false",
                            Security = "",
                            UndefinedZero = ruleProperties[2].ToLower()
                        };

                        // Definition übernehmen
                        var rulesDialog = new Rules((Parent as Window), definition, "I", _ctimeout);
                        // Each line is shown in the Rules dialog in mode "I". Only a true result
                        // writes the rule, and otherwise the line is skipped and the loop goes on.
                        result = rulesDialog.ShowDialog();
                        if (result == true)
                        {
                            // DB Connection
                            using (var conn = new System.Data.SqlClient.SqlConnection(ConnectionString.ConnectionStringSynedor))
                            {

                                // Uhrzeit
                                var time = DateTime.Today.ToShortDateString() + @" " + DateTime.Now.ToLongTimeString();

                                // A fresh id is made for Rule_Id. @TableField still takes
                                // definition.NameDb, which was set from the earlier iD, so the two
                                // values can differ.
                                iD = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
                                bool error = false;

                                // Insert 
                                string cmdText = "SET LANGUAGE German;INSERT INTO Rules (Rule_Id, Name, Table_Name, Table_Field, Description, Definition, Type, Indexing, Weight, Active, Basis, Security, Create_Date, Create_User, Update_Date, Update_User, Undefined_Zero, History, History_Base, Dist_Group) VALUES ("
                                                 + "@RuleId, @Name, @TableName, @TableField, @Description, @Definition, @Type, @Indexing, @Weight, @Active, @Basis, @Security, "
                                                 + "@CreateDate, @CreateUser, @UpdateDate, @UpdateUser, @UndefinedZero, 0, 'UID', @DistGroup)";

                                // Opened outside the try below, so an open failure reaches the
                                // outer catch and ends the remaining lines.
                                conn.Open();
                                try
                                {
                                    // Eintrag schreiben
                                    var cmd4S = new SqlCommand(cmdText, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                                    // History is fixed to 0 and History_Base to 'UID' in the
                                    // statement text. Thresholds, validity dates and dependency
                                    // columns are not set by this insert.
                                    AddSqlParameter(cmd4S, "@RuleId", iD);
                                    AddSqlParameter(cmd4S, "@Name", definition.Name);
                                    AddSqlParameter(cmd4S, "@TableName", definition.Tabelle);
                                    AddSqlParameter(cmd4S, "@TableField", definition.NameDb);
                                    AddSqlParameter(cmd4S, "@Description", definition.Beschreibung);
                                    AddSqlParameter(cmd4S, "@Definition", definition.Definition);
                                    AddSqlParameter(cmd4S, "@Type", definition.Typ);
                                    AddSqlParameter(cmd4S, "@Indexing", definition.Index);
                                    AddSqlParameter(cmd4S, "@Weight", definition.Gewichtung);
                                    AddSqlParameter(cmd4S, "@Active", definition.Aktiv);
                                    // Bezug and DistGroup are not set when the definition is
                                    // built, so if they are still null here AddSqlParameter stores
                                    // an empty string.
                                    AddSqlParameter(cmd4S, "@Basis", definition.Bezug);
                                    AddSqlParameter(cmd4S, "@Security", definition.Security);
                                    AddSqlParameter(cmd4S, "@CreateDate", time);
                                    AddSqlParameter(cmd4S, "@CreateUser", Environment.UserName);
                                    AddSqlParameter(cmd4S, "@UpdateDate", time);
                                    AddSqlParameter(cmd4S, "@UpdateUser", Environment.UserName);
                                    AddSqlParameter(cmd4S, "@UndefinedZero", definition.UndefinedZero);
                                    AddSqlParameter(cmd4S, "@DistGroup", definition.DistGroup);
                                    cmd4S.ExecuteNonQuery();
                                    cmd4S.Dispose();

                                    // The log entry carries "METADATA" in the place where the add
                                    // handler passes the rule name.
                                    Logging.Log_DB("Regel angelegt.", "INSERT", "RULES", "METADATA", 0, cmdText);
                                }
                                catch (Exception ex)
                                {
                                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + cmdText);
                                    MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                                    error = true;
                                }
                                conn.Close();
                                conn.Dispose();
                                
                                // The success box appears only when the insert succeeded, while
                                // the list below is reloaded in both cases.
                                if (!error)
                                    MessageBox.Show(Application.Current.MainWindow, "Die Regel wurde importiert.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);

                                // Liste aktualisieren
                                Liste_Regeln();
                            }
                        }
                        // The value "ABBRUCH" in Index stops the loop by setting i past the end,
                        // so no further lines are offered. A dialog result of null does not stop
                        // this loop.
                        if (definition.Index == "ABBRUCH")
                        {
                            i = allLinesRules.Length + 1;
                        }
                    }
                    // The temp file is deleted only when the loop finishes normally, and an
                    // exception above leaves it in place.
                    File.Delete(Environment.GetEnvironmentVariable("TEMP") + "\\SYNEDOR\\Formula.csv");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Operation Error.\rError: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.Log("ERROR: Can not open connection: " + ex);
            }
            Background = Brushes.White;
        }

        //-------------------------------------------------------------------------------------------------
        // Import von Regel-Definitionen.
        //-------------------------------------------------------------------------------------------------

        private void bu_rules_import_export_Click(object sender, RoutedEventArgs e)
        {
            // Hintergrund setzen
            Background = Brushes.LightGray;

            try
            {
                // The default separator is the Windows list separator of the current culture, for
                // example ";" under German regional settings.
                var separator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                var question = MessageBox.Show(Application.Current.MainWindow, "Sie können die Regel-Definitionen aus einer CSV-Datei importieren.\r\n" +
                    "Als Trennzeichen wird »" + separator + "« verwendet (Windows-Einstellung).\r\n" +
                    "Möchten Sie das Trennzeichen ändern?" , "Import von Regel-Definitionen", MessageBoxButton.YesNoCancel, MessageBoxImage.Information);
                // Cancel aborts the import, No keeps the culture separator, and Yes first opens
                // the separator dialog.
                if (question != MessageBoxResult.Cancel)
                {
                    if (question == MessageBoxResult.Yes)
                    {
                        Separator separatorDialog = new Separator("S");


                        separatorDialog.ShowDialog();
                        DefinitionsInfo definition = separatorDialog.DefinitionsInfo;
                        // The dialog's choice is used only when its returned Id is "1", and
                        // otherwise the culture separator stays.
                        if (definition.Id == "1")
                        {
                            separator = definition.Name;
                        }
                    }
                    var openFileDialog = new Microsoft.Win32.OpenFileDialog();

                    openFileDialog.DefaultExt = ".csv";
                    openFileDialog.Filter = "CSV-Datei (.csv)|*.csv";

                    var result = openFileDialog.ShowDialog();
                    if (result == true)
                    {
                        //Selektierte Datei lesen.
                        string filename = openFileDialog.FileName;

                        // Lese Datei
                        string[] allLinesRules = System.IO.File.ReadAllLines(filename);

                        // rule holds the raw line being processed so the catch below can log it.
                        var rule = "";
                        // This try covers all rows, so the first exception ends the import of the
                        // remaining rows. Rows inserted before that stay in the database.
                        try { 
                            // The loop starts at 1 because the first line is treated as a header.
                            for (int i = 1; i < allLinesRules.Length; i++)
                            {
                                rule = allLinesRules[i];
                                // Convert.ToChar needs a separator of exactly one character. A
                                // longer or empty choice throws on the first row and is reported
                                // as an invalid structure.
                                string[] line = allLinesRules[i].Split(Convert.ToChar(separator)); 

                                decimal _threshold;
                                decimal _thLow;
                                decimal _thHigh;

                                // Fields 13 and 14 are read before the padding below, so every row
                                // needs at least 15 fields or it throws.
                                if (line[13] == "")
                                {
                                    _thLow = 0;
                                }
                                else
                                {
                                    // TryParse and Convert.ToDecimal both use the current culture,
                                    // so under German settings "12,5" becomes 12.5. Text that does
                                    // not parse becomes 0.
                                    if (decimal.TryParse(line[13], out _threshold))
                                    {
                                        _thLow = Convert.ToDecimal(line[13]);
                                    }
                                    else
                                    {
                                        _thLow = 0;
                                    }
                                }
                                if (line[14] == "")
                                {
                                    _thHigh = 0;
                                }
                                else
                                {
                                    if (decimal.TryParse(line[14], out _threshold))
                                    {
                                        _thHigh = Convert.ToDecimal(line[14]);
                                    }
                                    else
                                    {
                                        _thHigh = 0;
                                    }
                                }
                                // Thresholds are clamped to the range 0 to 100: for example "150"
                                // becomes 100 and "-5" becomes 0.
                                if (_thLow > 100) { _thLow = 100; }
                                if (_thLow < 0) { _thLow = 0; }
                                if (_thHigh > 100) { _thHigh = 100; }
                                if (_thHigh < 0) { _thHigh = 0; }

                                string nameDb = "";
                                // Field 3 is used as the field name only for Export and Import
                                // rules, and all other types get an empty NameDb.
                                if (line[6] == "Export" | line[6] == "Import")
                                {
                                    nameDb = line[3];
                                } 
                                // The row is copied into a fixed array of 19 slots, and missing
                                // trailing fields are filled with empty strings. Example: a row
                                // with 16 fields has upper bound 15, so slots 16 to 18 become "".
                                int len = 19;
                                int intUB = line.GetUpperBound(0);
                                string[] arrDesc = new string[len];
                                for (int i2 = 0; i2 < len; i2++)
                                {
                                    if (i2 <= intUB)
                                    {
                                        arrDesc[i2] = line[i2];
                                    }
                                    else
                                    {
                                        arrDesc[i2] = "";
                                    }
                                }
                                // Field 0 is never read, and every imported row gets Id "0" and an
                                // empty DependentRule. The weight in field 8 must parse as a
                                // 16-bit integer, so an empty or non-numeric value throws and
                                // stops the import.
                                var definition = new DefinitionsInfo
                                {
                                    Id = "0",
                                    Name = arrDesc[1],
                                    Tabelle = arrDesc[2],
                                    NameDb = nameDb,
                                    Beschreibung = arrDesc[4],
                                    Definition = arrDesc[5],
                                    Typ = arrDesc[6],
                                    Index = arrDesc[7],
                                    Gewichtung = Convert.ToInt16(arrDesc[8]),
                                    Aktiv = arrDesc[9],
                                    Bezug = arrDesc[10],
                                    Security = arrDesc[11],
                                    UndefinedZero = arrDesc[12],
                                    ThLow = _thLow,
                                    ThHigh = _thHigh,
                                    Origin = arrDesc[15],
                                    Specification = arrDesc[16],
                                    DependentRule = "",
                                    DistGroup = arrDesc[17],
                                    DistributionList = arrDesc[18],
                                };

                                // Definition übernehmen
                                var rulesDialog = new Rules((Parent as Window), definition, "I", _ctimeout);
                                // Only a true result writes the row and false skips it. A null
                                // result or "ABBRUCH" ends the loop below.
                                result = rulesDialog.ShowDialog();
                                if (result == true)
                                {
                                    bool error = false;
                                    // DB Connection
                                    using (var conn = new System.Data.SqlClient.SqlConnection(ConnectionString.ConnectionStringSynedor))
                                    {

                                        // Uhrzeit
                                        var time = DateTime.Today.ToShortDateString() + @" " + DateTime.Now.ToLongTimeString();
                                        // Sonderzeichen 
                                        if (definition.Typ == "Export" | definition.Typ == "Formel")
                                        {
                                            // Only Export and Formel definitions get their
                                            // apostrophes replaced by "Ð" here. Name, Origin and
                                            // Specification are replaced for every type.
                                            definition.Definition = definition.Definition.Replace("'", "Ð");
                                        }

                                        // Same 18-digit UTC timestamp id as for manual creation.
                                        // No Rules_History row is written for a CSV import.
                                        var id = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
                                        var name = definition.Name.Replace("'", "Ð");
                                        var origin = definition.Origin.Replace("'", "Ð");
                                        var specification = definition.Specification.Replace("'", "Ð");

                                        // Eintrag: Rules
                                        var cmdText = "SET LANGUAGE German;INSERT INTO Rules (Rule_Id, Name, Table_Name, Table_Field, Description, Definition, Type, Indexing, Weight, Active, Basis, Security, Create_Date, Create_User, Update_Date, Update_User, Undefined_Zero, Th_Low, Th_High, Origin, Specification, History, History_Base, Dist_Group) VALUES ("
                                                         + "@RuleId, @Name, @TableName, @TableField, @Description, @Definition, @Type, @Indexing, @Weight, @Active, @Basis, @Security, "
                                                         + "@CreateDate, @CreateUser, @UpdateDate, @UpdateUser, @UndefinedZero, @ThLow, @ThHigh, @Origin, @Specification, 0, 'UID', @DistGroup)";

                                        // The open is outside the try below, but inside the row
                                        // loop's try. So an open failure is reported as an invalid
                                        // structure and stops the import.
                                        conn.Open();
                                        try
                                        {
                                            // Eintrag schreiben
                                            var cmd4S = new SqlCommand(cmdText, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                                            AddSqlParameter(cmd4S, "@RuleId", id);
                                            // The stored name is the apostrophe-replaced copy, not
                                            // definition.Name.
                                            AddSqlParameter(cmd4S, "@Name", name);
                                            AddSqlParameter(cmd4S, "@TableName", definition.Tabelle);
                                            AddSqlParameter(cmd4S, "@TableField", definition.NameDb);
                                            AddSqlParameter(cmd4S, "@Description", definition.Beschreibung);
                                            AddSqlParameter(cmd4S, "@Definition", definition.Definition);
                                            AddSqlParameter(cmd4S, "@Type", definition.Typ);
                                            AddSqlParameter(cmd4S, "@Indexing", definition.Index);
                                            AddSqlParameter(cmd4S, "@Weight", definition.Gewichtung);
                                            AddSqlParameter(cmd4S, "@Active", definition.Aktiv);
                                            AddSqlParameter(cmd4S, "@Basis", definition.Bezug);
                                            AddSqlParameter(cmd4S, "@Security", definition.Security);
                                            AddSqlParameter(cmd4S, "@CreateDate", time);
                                            AddSqlParameter(cmd4S, "@CreateUser", Environment.UserName);
                                            AddSqlParameter(cmd4S, "@UpdateDate", time);
                                            AddSqlParameter(cmd4S, "@UpdateUser", Environment.UserName);
                                            AddSqlParameter(cmd4S, "@UndefinedZero", definition.UndefinedZero);
                                            AddSqlParameter(cmd4S, "@ThLow", definition.ThLow);
                                            AddSqlParameter(cmd4S, "@ThHigh", definition.ThHigh);
                                            AddSqlParameter(cmd4S, "@Origin", origin);
                                            AddSqlParameter(cmd4S, "@Specification", specification);
                                            AddSqlParameter(cmd4S, "@DistGroup", definition.DistGroup);
                                            cmd4S.ExecuteNonQuery();
                                            cmd4S.Dispose();
                                            // The log entry carries "CSV" in the place where the
                                            // add handler passes the rule name.
                                            Logging.Log_DB("Regel angelegt.", "INSERT", "RULES", "CSV", 0, cmdText);
                                        }
                                        catch (Exception ex)
                                        {
                                            Logging.Log("Fehler beim Import: " + ex + " : " + cmdText);
                                            MessageBox.Show(Application.Current.MainWindow, "Fehler beim Import: " + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                                            error = true;
                                        }
                                        conn.Close();
                                        conn.Dispose();
                                        // A failed insert does not stop the loop: the user sees an
                                        // error box and the next row is offered.
                                        if (error)
                                        {
                                            MessageBox.Show(Application.Current.MainWindow, "Die Regel wurde nicht importiert.", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                                        }
                                        else
                                        {
                                            MessageBox.Show(Application.Current.MainWindow, "Die Regel wurde importiert.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                                        }
                                        // Liste aktualisieren
                                        Liste_Regeln();
                                    }
                                }
                                // The single | evaluates both tests, and either one sets i past
                                // the end to end the loop.
                                if (result == null | definition.Index == "ABBRUCH")
                                {
                                    i = allLinesRules.Length + 1;
                                }
                            }
                            // This message is also shown when the user stopped the loop.
                            MessageBox.Show(Application.Current.MainWindow, "Der Import wurde abgeschlossen.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                        } catch(Exception ex)
                        {
                            // The log gets the exception together with the raw line being
                            // processed when it happened.
                            Logging.Log_DB("Die Importdatei enthält eine ungültige Struktur. Ist das Trennzeichen korrekt? " , "IMPORT", "FUNCTION", "CSV", 1, ex.ToString() + " " + rule);

                            MessageBox.Show(Application.Current.MainWindow, "Die Importdatei enthält eine ungültige Struktur.\r\nIst das Trennzeichen korrekt?", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached for failures outside the row loop, such as reading the file or running
                // the separator dialog.
                Logging.Log_DB("Cannot Import Rules.", "IMPORT", "FUNCTION", "CSV", 1, ex.ToString());

                MessageBox.Show(Application.Current.MainWindow, "Fehler beim Importieren: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            Background = Brushes.White;
        }

        //-------------------------------------------------------------------------------------------------
        // SQL-Parameter
        //-------------------------------------------------------------------------------------------------

        private static void AddSqlParameter(SqlCommand command, string name, object value)
        {
            // A null value becomes an empty string, so unset text fields are stored as '' rather
            // than NULL. DBNull.Value is not null and passes through to store SQL NULL, and
            // AddWithValue takes the SQL type from the CLR type of the value.
            command.Parameters.AddWithValue(name, value ?? string.Empty);
        }

        private static void AddRuleParameters(SqlCommand command, DefinitionsInfo definitionsInfo, string time, string userName, object validFrom, object validTo, string origin, string specification, string dependentRule)
        {
            AddSqlParameter(command, "@Name", definitionsInfo.Name);
            AddSqlParameter(command, "@TableName", definitionsInfo.Tabelle);
            AddSqlParameter(command, "@TableField", definitionsInfo.NameDb);
            AddSqlParameter(command, "@Description", definitionsInfo.Beschreibung);
            AddSqlParameter(command, "@Definition", definitionsInfo.Definition);
            AddSqlParameter(command, "@Type", definitionsInfo.Typ);
            AddSqlParameter(command, "@Indexing", definitionsInfo.Index);
            AddSqlParameter(command, "@Weight", definitionsInfo.Gewichtung);
            AddSqlParameter(command, "@Active", definitionsInfo.Aktiv);
            AddSqlParameter(command, "@Basis", definitionsInfo.Bezug);
            AddSqlParameter(command, "@Security", definitionsInfo.Security);
            AddSqlParameter(command, "@UndefinedZero", definitionsInfo.UndefinedZero);
            AddSqlParameter(command, "@CreateDate", time);
            AddSqlParameter(command, "@CreateUser", userName);
            AddSqlParameter(command, "@ThLow", definitionsInfo.ThLow);
            AddSqlParameter(command, "@ThHigh", definitionsInfo.ThHigh);
            AddSqlParameter(command, "@ValidFrom", validFrom);
            AddSqlParameter(command, "@ValidTo", validTo);
            AddSqlParameter(command, "@Origin", origin);
            AddSqlParameter(command, "@Specification", specification);
            AddSqlParameter(command, "@History", definitionsInfo.HistoryEbene);
            AddSqlParameter(command, "@HistoryBase", definitionsInfo.HistoryBasis);
            AddSqlParameter(command, "@DistGroup", definitionsInfo.DistGroup);
            AddSqlParameter(command, "@DependentRule", dependentRule);
            AddSqlParameter(command, "@DistList", definitionsInfo.DistributionList);
            AddSqlParameter(command, "@Multitable", definitionsInfo.Multitable);
            AddSqlParameter(command, "@Flag1", definitionsInfo.Flag1);
            AddSqlParameter(command, "@Flag2", definitionsInfo.Flag2);
            AddSqlParameter(command, "@Flag3", definitionsInfo.Flag3);
            AddSqlParameter(command, "@Alert", definitionsInfo.Alert);
            AddSqlParameter(command, "@ClientField", definitionsInfo.ClientField);
        }
    }
}

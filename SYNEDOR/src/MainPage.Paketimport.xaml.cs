/*
 * Imports a rule package file into the database, and also provides two table-maintenance actions
 * and a template list for the analysis export. The import reads a .dqp file, passes its joined
 * text through Encrypt, and cuts the header, table definition, rules and an optional SQL script
 * out of the result using fixed markers. After confirmation it creates the table, a category, one
 * row per rule and the links between them, all over one shared connection. The table-tools handler
 * deletes rule-violation or feature rows for the selected table, and the export handler lists
 * matching templates followed by a "Verwalten..." entry. Each database step logs through Logging
 * and reports failures in a message box instead of rethrowing.
 */
using Microsoft.Win32;
using System;
using System.Data.SqlClient;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace SYNEDOR
{
    /// <summary>
    /// Interaction logic for MainPage.xaml
    /// </summary>
    public partial class MainPage : Page
    {
        /// <summary>
        /// Runs the whole import in a fixed order: pick the file, parse it, confirm, choose the
        /// table through the Separator dialog, check whether that table exists, create it unless it
        /// does, insert the category, insert each rule, link the rules to the category by their
        /// shared creation string, then optionally run the package script. Each later step uses
        /// values produced by earlier ones, so the steps cannot be freely reordered.
        /// </summary>
        private void bu_rules_import_package_Click(object sender, RoutedEventArgs e)
        {
            // The page stays grey while the import runs; the end of the method sets it back to
            // white on both the normal and the exception path, because the outer catch falls
            // through to that line.
            Background = Brushes.LightGray;
            try
            {
                var dialog = new OpenFileDialog { DefaultExt = ".dqp", Filter = "SYNEDOR Package-Datei (.dqp)|*.dqp" };
                // ShowDialog returns a nullable bool; only an explicit true continues, so a
                // cancelled or closed dialog only resets the background.
                bool? dialogResult = dialog.ShowDialog();

                if (dialogResult == true)
                {
                    string[] content = File.ReadAllLines(dialog.FileName);
                    var file2 = "";

                    // Lines are concatenated with no separator, so line breaks vanish and a value
                    // split across lines is joined directly, e.g. "Package-Name: A" followed by
                    // "B" becomes "Package-Name: AB".
                    for (int i = 1; i <= content.Length; i++)
                    {
                        file2 += content[i - 1];
                    }

                    // The marker searches below run on the text returned by Encrypt, not on the
                    // raw file content, so the markers must appear in that returned text.
                    file2 = Encrypt(file2);

                    // Each header value lies between its own marker and the next one. With
                    // "Package-Name: Foo * Kurzbeschreibung: ...", the marker is at 0, the value
                    // starts at 14, the next marker is at 18, and the length 18 - 1 - 0 - 14 = 3
                    // gives "Foo"; the extra minus 1 drops the one character before "*
                    // Kurzbeschreibung". A missing marker makes IndexOf return -1, which can
                    // produce a negative start or length and an exception that the outer catch
                    // reports as "Operation Error."
                    string packageName = file2.Substring(file2.IndexOf("Package-Name: ") + 14, (file2.IndexOf("* Kurzbeschreibung") - 1 - file2.IndexOf("Package-Name: ") - 14));
                    string packageDescription = file2.Substring(file2.IndexOf("* Kurzbeschreibung: ") + 20, (file2.IndexOf("* Autor") - 1 - file2.IndexOf("* Kurzbeschreibung: ") - 20));
                    // The author value has no minus 1 and so runs right up to "*tables*"; the
                    // table definition then runs up to "*rules*".
                    string packageAuthor = file2.Substring(file2.IndexOf("* Autor: ") + 9, (file2.IndexOf("*tables*") - file2.IndexOf("* Autor: ") - 9));
                    string packageTable = file2.Substring(file2.IndexOf("*tables*") + 8, (file2.IndexOf("*rules*") - file2.IndexOf("*tables*") - 8));
                    // The rules text runs to the end of the content, so a "*script*" section that
                    // follows the rules is also contained in it.
                    string rules = file2.Substring(file2.IndexOf("*rules*") + 7, file2.Length - file2.IndexOf("*rules*") - 7);
                    // The script is optional: without the "*script*" marker it stays empty and the
                    // script prompt near the end is skipped.
                    string packageScript = file2.IndexOf("*script*") < 0 ? "" : file2.Substring(file2.IndexOf("*script*") + 8, file2.Length - file2.IndexOf("*script*") - 8);
                    // Rules are separated by "*****" and the part after the last separator is not
                    // a rule, so the count is one less than the array length: "r1*****r2*****"
                    // splits into three parts and counts 2 rules. Script text placed after the
                    // last separator lands in that ignored part.
                    string[] ruleArray = rules.Split(new string[] { "*****" }, StringSplitOptions.None);
                    int countRules = ruleArray.Length - 1;
                    MessageBoxResult result = MessageBox.Show(Application.Current.MainWindow, "Package: " + packageName + "\r\n" +
                                                                                             "Beschreibung: " + packageDescription + "\r\n" +
                                                                                             "Autor: " + packageAuthor + "\r\n" +
                                                                                             "Anzahl Regeln: " + countRules + "\r\n" +
                                                                                             "\r\n" +
                                                                                             "Möchten Sie dieses Package importieren?", "Package-Import", MessageBoxButton.YesNo, MessageBoxImage.Question);

                    if (result == MessageBoxResult.Yes)
                    {
                        // The Separator dialog supplies the target table name, the distribution
                        // group and an Id. The import only goes ahead when Id is "1"; otherwise
                        // the method ends after the confirmation without writing anything.
                        var seperator = new Separator("T");
                        seperator.ShowDialog();
                        string tablename = "";
                        DefinitionsInfo des = seperator.DefinitionsInfo;
                        if (des.Id == "1")
                        {
                            if (des.Id == "1")
                            {
                                tablename = des.Name;
                            }

                            // Built in the local culture's short-date and long-time format. It is
                            // stored as both Create_Date and Update_Date of every rule and later
                            // used to find exactly those rules again for the category link, so the
                            // same string must be used in both places.
                            var creatDate = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToLongTimeString();
                            var conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                            // Counts sysobjects rows with the chosen name to decide whether the
                            // table already exists.
                            var query = "SELECT sobjects.name FROM sysobjects sobjects WHERE sobjects.name = @name";
                            // Opened outside the inner try, so a failure here goes to the outer
                            // catch. This one connection is reused by every later command until it
                            // is released at the end of the normal path.
                            conn.Open();
                            int counttable = 0;
                            try
                            {
                                SqlCommand command = new SqlCommand(query, conn);
                                command.CommandTimeout = Convert.ToInt32(_ctimeout);
                                command.Parameters.AddWithValue("@name", tablename ?? "");
                                using (var sqlDataReader = command.ExecuteReader())
                                {
                                    while (sqlDataReader.Read())
                                    {
                                        counttable = counttable + 1;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // If the existence check fails, counttable stays 0 and the import
                                // continues as if the table were absent.
                                Logging.Log("ERROR: Can not open connection: " + ex + " : " + query);
                                Logging.Log_DB("Fehler beim Auslesen der Tabelle.", "ERROR", "TABLE", "DQP", 1, query);
                                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler",
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                            }

                            // From here result encodes the path. OK means the table is new and
                            // will be created. After the prompt below, Yes means rules are
                            // imported into the existing table, and No skips table, category and
                            // rules and goes straight to the script prompt.
                            result = MessageBoxResult.OK;
                            if (counttable != 0)
                            {
                                result = MessageBox.Show(Application.Current.MainWindow, "Die Tabelle " + tablename +
                                " existiert bereits in der Datenbank und kann nicht angelegt werden.\r\n" +
                                "Möchten Sie nur die Regeln importieren?", "Hinweis", MessageBoxButton.YesNo, MessageBoxImage.Question);
                            }

                            if (result != MessageBoxResult.No)
                            {
                                try
                                {
                                    // The package's table definition uses "<<table>>" as a
                                    // placeholder; it is replaced textually by the chosen name
                                    // before the definition runs as SQL.
                                    query = packageTable.Replace("<<table>>", tablename);

                                    SqlCommand command = new SqlCommand(query, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };

                                    // Only the OK path, where the table was not found, runs the
                                    // definition; on Yes the existing table is kept as it is.
                                    if (result != MessageBoxResult.Yes)
                                    {
                                        try
                                        {
                                            // A failed create is reported but does not stop the
                                            // import; the category and rules are still inserted.
                                            command.ExecuteNonQuery();
                                            command.Dispose();

                                            Logging.Log_DB("Tabelle " + tablename + " angelegt.", "INSERT", "TABLE", "DQP", 0, query);
                                        }
                                        catch (Exception ex)
                                        {
                                            Logging.Log("ERROR: Can not open connection: " + ex + " : " + query);
                                            Logging.Log_DB("Fehler beim Anlegen der Tabelle.", "ERROR", "TABLE", "DQP", 1, query);
                                            MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler",
                                                MessageBoxButton.OK, MessageBoxImage.Error);
                                        }


                                        // Refreshes the table list after every create attempt,
                                        // successful or not.
                                        Liste_Tabellen();
                                    }


                                    // The category id is the UTC time as 18 digits: a four-digit
                                    // year, two digits each for month through second, then four
                                    // fraction digits. It is kept so the rules can be linked to
                                    // this category afterwards.
                                    var catId = System.DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
                                    query = "INSERT INTO Categories (Cat_Id, Name, Description, Active) VALUES (@catId, @name, @description, 'true')";

                                    try
                                    {
                                        command = new SqlCommand(query, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                                        command.Parameters.AddWithValue("@catId", catId);
                                        command.Parameters.AddWithValue("@name", "Package: " + packageName);
                                        command.Parameters.AddWithValue("@description", packageDescription);
                                        command.ExecuteNonQuery();
                                        command.Dispose();

                                        Liste_Categories();

                                        // counttable is reset here but not read again below.
                                        counttable = 0;
                                        // Stops one element early, skipping the text after the
                                        // final "*****".
                                        for (int i = 0; i < ruleArray.Length - 1; i++)
                                        {
                                            // Fields within a rule are separated by "~~". Indices
                                            // 0 and 3 through 15 are read, so a rule needs at
                                            // least 16 fields; fields 1 and 2 are never used.
                                            string[] rule = ruleArray[i].Split(new string[] { "~~" }, StringSplitOptions.None);

                                            decimal th_low;
                                            decimal th_high;

                                            // An empty or non-numeric threshold becomes 0.
                                            // TryParse and Convert.ToDecimal both use the current
                                            // culture, so whether "12,5" or "12.5" parses depends
                                            // on the machine's settings.
                                            if (rule[12] == "")
                                            {
                                                th_low = 0;
                                            }
                                            else
                                            {
                                                if (decimal.TryParse(rule[12], out _))
                                                {
                                                    th_low = Convert.ToDecimal(rule[12]);
                                                }
                                                else
                                                {
                                                    th_low = 0;
                                                }
                                            }

                                            if (rule[13] == "")
                                            {
                                                th_high = 0;
                                            }
                                            else
                                            {
                                                if (decimal.TryParse(rule[13], out _))
                                                {
                                                    th_high = Convert.ToDecimal(rule[13]);
                                                }
                                                else
                                                {
                                                    th_high = 0;
                                                }
                                            }

                                            // Clamps both thresholds into 0 to 100, so "150"
                                            // becomes 100 and "-5" becomes 0.
                                            if (th_low > 100)
                                            {
                                                th_low = 100;
                                            }
                                            if (th_low < 0)
                                            {
                                                th_low = 0;
                                            }
                                            if (th_high > 100)
                                            {
                                                th_high = 100;
                                            }
                                            if (th_high < 0)
                                            {
                                                th_high = 0;
                                            }

                                            // The id below has ten-thousandth-second resolution;
                                            // pausing 100 ms before each rule gives consecutive
                                            // rules different ids.
                                            System.Threading.Thread.Sleep(100);
                                            var id = System.DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
                                            // Uses the same clock value as the id with its parts
                                            // reordered: fraction first, then year, seconds,
                                            // month, minutes, day and hour.
                                            var tableField = DateTime.UtcNow.ToString("ffffyyyyssMMmmddHH");
                                            // Converted outside the inner try, so a weight that is
                                            // not a 16-bit integer throws to the catch around the
                                            // category insert. That ends the loop and skips the
                                            // category links for every rule.
                                            var weight = Convert.ToInt16(rule[7]);
                                            // SET LANGUAGE German runs in the same batch, so the
                                            // server interprets the date string in @createDate
                                            // using German date conventions. History is fixed at 0
                                            // and History_Base at 'UID', and the creation date and
                                            // user also fill the update columns.
                                            query = "SET LANGUAGE German;INSERT INTO Rules (Rule_Id, Name, Table_Name, Table_Field, Description, Definition, Type, Indexing, Weight, Active, Basis, Security, Create_Date, Create_User, Update_Date, Update_User, Undefined_Zero, Th_Low, Th_High, Origin, Specification, History, History_Base, Dist_Group) VALUES (@id, @name, @tableName, @tableField, @description, @definition, @type, @indexing, @weight, @active, @basis, @security, @createDate, @createUser, @createDate, @createUser, @undefinedZero, @thLow, @thHigh, @origin, @specification, 0, 'UID', @distGroup)";

                                            try
                                            {
                                                command = new SqlCommand(query, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                                                command.Parameters.AddWithValue("@id", id);
                                                command.Parameters.AddWithValue("@name", rule[0]);
                                                command.Parameters.AddWithValue("@tableName", tablename ?? "");
                                                command.Parameters.AddWithValue("@tableField", tableField);
                                                command.Parameters.AddWithValue("@description", rule[3]);
                                                command.Parameters.AddWithValue("@definition", rule[4]);
                                                command.Parameters.AddWithValue("@type", rule[5]);
                                                command.Parameters.AddWithValue("@indexing", rule[6]);
                                                command.Parameters.AddWithValue("@weight", weight);
                                                command.Parameters.AddWithValue("@active", rule[8]);
                                                command.Parameters.AddWithValue("@basis", rule[9]);
                                                command.Parameters.AddWithValue("@security", rule[10]);
                                                command.Parameters.AddWithValue("@createDate", creatDate);
                                                command.Parameters.AddWithValue("@createUser", System.Environment.UserName);
                                                command.Parameters.AddWithValue("@undefinedZero", rule[11]);
                                                command.Parameters.AddWithValue("@thLow", th_low);
                                                command.Parameters.AddWithValue("@thHigh", th_high);
                                                command.Parameters.AddWithValue("@origin", rule[14]);
                                                command.Parameters.AddWithValue("@specification", rule[15]);
                                                // DistGroup comes from the Separator dialog and is
                                                // the same for every rule in the package.
                                                command.Parameters.AddWithValue("@distGroup", Convert.ToString((object)des.DistGroup));
                                                command.ExecuteNonQuery();
                                                command.Dispose();
                                                Logging.Log_DB("Regel angelegt.", "INSERT", "RULES", "DQP", 0, query);
                                            }
                                            catch (Exception ex)
                                            {
                                                // A failed rule insert is reported and the loop
                                                // continues with the next rule.
                                                Logging.Log("ERROR: Can not open connection: " + ex + " : " + query);
                                                Logging.Log_DB("Fehler beim Anlegen der Regel.", "ERROR", "RULES", "DQP", 1, query);
                                                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler",
                                                    MessageBoxButton.OK, MessageBoxImage.Error);
                                            }

                                            // The rule list is refreshed after every rule, not
                                            // only once at the end.
                                            Liste_Regeln();
                                        }

                                        // Reads the new category back. lastId stays "0" when no
                                        // row is found, and then no links are created.
                                        query = "SELECT Cat_Id FROM Categories WHERE Cat_Id = @catId";
                                        var lastId = "0";
                                        try
                                        {
                                            command = new SqlCommand(query, conn);
                                            command.CommandTimeout = Convert.ToInt32(_ctimeout);
                                            command.Parameters.AddWithValue("@catId", catId);
                                            using (var sqlDataReader = command.ExecuteReader())
                                            {
                                                while (sqlDataReader.Read())
                                                {
                                                    lastId = sqlDataReader[0].ToString();
                                                }
                                            }

                                            if (lastId != "0")
                                            {
                                                // Selects rules by the exact creation-date string,
                                                // so every rule row whose Create_Date equals that
                                                // string gets linked to the category.
                                                query = "SELECT Rule_Id from Rules WHERE Create_Date=@createDate";
                                                try
                                                {
                                                    command = new SqlCommand(query, conn);
                                                    command.CommandTimeout = Convert.ToInt32(_ctimeout);
                                                    command.Parameters.AddWithValue("@createDate", creatDate);
                                                    using (var sqlDataReader = command.ExecuteReader())
                                                    {
                                                        while (sqlDataReader.Read())
                                                        {
                                                            // A separate connection is opened for each linked
                                                            // rule because conn still has the reader open, and a
                                                            // connection cannot run another command while its
                                                            // reader is open unless Multiple Active Result Sets
                                                            // is enabled in the connection string.
                                                            var conn2 = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                                                            conn2.Open();
                                                            var query2 = "INSERT INTO Rules_Categories (Rule_Id,Cat_Id) VALUES(@ruleId, @catId)";
                                                            try
                                                            {
                                                                command = new SqlCommand(query2, conn2) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                                                                command.Parameters.AddWithValue("@ruleId", Convert.ToString(sqlDataReader[0]));
                                                                command.Parameters.AddWithValue("@catId", lastId);
                                                                command.ExecuteNonQuery();
                                                                command.Dispose();

                                                                Logging.Log_DB("Regelzuordnung zur Kategorie angelegt.", "INSERT", "CATEGORIES", "DQP", 0, query);
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                Logging.Log("ERROR: Can not open connection: " + ex + " : " + query);
                                                                Logging.Log_DB("Fehler bei Regelzuordnung zur Kategorie.", "ERROR", "CATEGORIES", "DQP", 1, query);
                                                                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler",
                                                                    MessageBoxButton.OK, MessageBoxImage.Error);
                                                            }
                                                            // The per-row connection is closed and disposed both
                                                            // after success and after a logged failure.
                                                            conn2.Close();
                                                            conn2.Dispose();
                                                        }
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + query);
                                                    Logging.Log_DB("Fehler beim DQP-Import.", "ERROR", "CATEGORIES", "DQP", 1, query);
                                                    MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler",
                                                        MessageBoxButton.OK, MessageBoxImage.Error);
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Logging.Log("ERROR: Can not open connection: " + ex + " : " + query);
                                            MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler",
                                                MessageBoxButton.OK, MessageBoxImage.Error);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Logging.Log("ERROR: Can not open connection: " + ex + " : " + query);
                                        MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler",
                                            MessageBoxButton.OK, MessageBoxImage.Error);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + query);
                                    MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler",
                                        MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                            }

                            // The script prompt runs whatever happened in the rule steps,
                            // including when the user answered No to the existing-table question,
                            // and it shows the full script text.
                            if (packageScript != "")
                            {
                                result = MessageBox.Show(Application.Current.MainWindow, "Das Package enthält ein SQL-Skript.\r\n" +
                                                                "Möchten Sie dieses ausführen?\r\n\r\n" + packageScript, "Hinweis", MessageBoxButton.YesNo, MessageBoxImage.Question);
                                if (result != MessageBoxResult.No)
                                {
                                    // The script runs as a single batch on the shared connection,
                                    // exactly as it appears in the package.
                                    SqlCommand command = new SqlCommand(packageScript, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                                    try
                                    {
                                        command.ExecuteNonQuery();
                                        command.Dispose();

                                        Logging.Log_DB("SQL-Skript ausgeführt.", "INSERT", "SCRIPT", "DQP", 0, packageScript);
                                    }
                                    catch (Exception ex)
                                    {
                                        Logging.Log("Fehler beim Ausführen des SQL-Skriptes." + ex + " : " + packageScript);
                                        Logging.Log_DB("Fehler beim Ausführen des SQL-Skriptes.", "ERROR", "TABLE", "DQP", 1, packageScript);
                                        MessageBox.Show(Application.Current.MainWindow, "Fehler beim Ausführen des SQL-Skriptes." + ex, "Fehler",
                                            MessageBoxButton.OK, MessageBoxImage.Error);
                                    }
                                }
                            }

                            // This success message is shown whenever this point is reached, even
                            // if individual steps above reported errors.
                            MessageBox.Show(Application.Current.MainWindow, "Das Package wurde importiert.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                            
                            // The shared connection is released here after all steps are done.
                            conn.Close();
                            conn.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches parse errors, a failure opening the connection, and any exception not
                // handled by the inner catches. The import stops there, and steps already
                // completed stay in the database.
                MessageBox.Show("Operation Error.\rError: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.Log("ERROR:" + ex);
            }
            Background = Brushes.White;
        }

        /// <summary>
        /// Runs the maintenance action chosen in lb_table_tools against the table selected in
        /// lb_Tabellen_Tabellen, after a Yes/No confirmation.
        /// </summary>
        private void bu_table_tools_Click(object sender, RoutedEventArgs e)
        {
            if (lb_Tabellen_Tabellen.SelectedItems.Count > 0)
            {
                // The action is chosen by the first two characters of the tool entry, "1." or
                // "2.". With no tool selected the string is empty and matches no case, so only the
                // table list is refreshed.
                string selTool = lb_table_tools.SelectedIndex > -1 ? lb_table_tools.SelectedValue.ToString().Substring(0, 2) : "";

                switch (selTool)
                {
                    case "1.":
                        {
                            // Deletes every Rule_Dq row carrying the selected table name.
                            if (MessageBox.Show(Application.Current.MainWindow, "Alle zugeordneten Regelverletzungen der Tabelle >" + lb_Tabellen_Tabellen.SelectedValue + "< werden gelöscht.\r\n" +
                                "Möchten Sie fortfahren?", "Hinweis", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                            {
                                var conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                                var query = "DELETE FROM Rule_Dq WHERE Table_Name=@tableName";
                                try
                                {
                                    conn.Open();
                                    SqlCommand command = new SqlCommand(query, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                                    command.Parameters.AddWithValue("@tableName", Convert.ToString(lb_Tabellen_Tabellen.SelectedValue));
                                    command.ExecuteNonQuery();
                                    command.Dispose();
                                    Logging.Log_DB("Regelzuordnungen zu Tabelle >" + lb_Tabellen_Tabellen.SelectedValue + "< gelöscht.", "DELETE", "RULE_DQ", "", 0, query);
                                }
                                catch (Exception ex)
                                {
                                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + query);
                                    MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler",
                                        MessageBoxButton.OK, MessageBoxImage.Error);
                                    // On failure the connection is released and the method returns
                                    // early, so neither the success message nor the list refresh
                                    // runs.
                                    conn.Close();
                                    conn.Dispose();
                                    return;
                                }
                                conn.Close();
                                conn.Dispose();

                                MessageBox.Show(Application.Current.MainWindow, "Die Regelverletzungen der Tabelle >" + lb_Tabellen_Tabellen.SelectedValue + "< wurden gelöscht.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                            }

                            break;
                        }
                        
                    case "2.":
                        // Deletes every UID_Feature row carrying the selected table name, with the
                        // same early return on failure.
                        if (MessageBox.Show(Application.Current.MainWindow, "Alle zugeordneten Featureeinträge der Tabelle >" + lb_Tabellen_Tabellen.SelectedValue + "< werden gelöscht.\r\n" +
                                "Möchten Sie fortfahren?", "Hinweis", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            var conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                            var query = "DELETE FROM UID_Feature WHERE Table_Name=@tableName";
                            try
                            {
                                conn.Open();
                                SqlCommand command = new SqlCommand(query, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                                command.Parameters.AddWithValue("@tableName", Convert.ToString(lb_Tabellen_Tabellen.SelectedValue));
                                command.ExecuteNonQuery();
                                command.Dispose();
                                Logging.Log_DB("Featureeinträge zu Tabelle >" + lb_Tabellen_Tabellen.SelectedValue + "< gelöscht.", "DELETE", "UID_FEATURE", "", 0, query);
                            }
                            catch (Exception ex)
                            {
                                Logging.Log("ERROR: Can not open connection: " + ex + " : " + query);
                                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler",
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                                conn.Close();
                                conn.Dispose();
                                return;
                            }
                            conn.Close();
                            conn.Dispose();

                            MessageBox.Show(Application.Current.MainWindow, "Die Regelverletzungen der Tabelle >" + lb_Tabellen_Tabellen.SelectedValue + "< wurden gelöscht.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                        }

                        break;
                }

                // Refreshes the table list after any tool choice, including after a No at the
                // confirmation.
                Liste_Tabellen();
            }
            else
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte wählen Sie eine Tabelle aus.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }


        /// <summary>
        /// Rebuilds the export template list each time it opens, using the table name shown in
        /// la_analyse_table.
        /// </summary>
        private void bu_analyse_export_iz_Opened(object sender, RoutedEventArgs e)
        {
            lb_analyse_export_iz.Items.Clear();
            var conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            // A template is listed when it is marked Type 'True' or was created by the current
            // Windows user, belongs to that table, and has an Owner other than '0', '1' and '2'.
            var query = "SELECT [Name] FROM Templates WHERE (Type='True' or [Create_User]=@createUser) and [Table_Name]=@tableName and [Owner] !='0' and [Owner] != '1' and [Owner] != '2'";
            try
            {
                conn.Open();
                SqlCommand command = new SqlCommand(query, conn);
                command.CommandTimeout = Convert.ToInt32(_ctimeout);
                command.Parameters.AddWithValue("@createUser", Environment.UserName);
                command.Parameters.AddWithValue("@tableName", Convert.ToString(la_analyse_table.Content));
                using (var sqlDataReader = command.ExecuteReader())
                {
                    while (sqlDataReader.Read())
                    {
                        lb_analyse_export_iz.Items.Add(sqlDataReader[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure only goes to the database log. No message box is shown, and the list
                // keeps whatever names were added before the error.
                Logging.Log_DB("Can not open connection: " + ex, "SELECT", "TEMPLATE", "ERROR", 1, query);
            }
            conn.Close();
            conn.Dispose();

            // "Verwalten..." is always added last, so it appears even when the query returns
            // nothing or fails.
            lb_analyse_export_iz.Items.Add("Verwalten...");
        }
    }
}

/*
 * Builds rule packages and table scripts for the admin page. The package button has two paths. If
 * a table is selected, it reads that table's schema through create_table_script and its rules from
 * the Rules table, filtered by the selected category when there is one. If not, it takes the table
 * script and rules text typed into the text boxes. Both paths join the sections into one marked
 * string, pass it through Crypt, and write it to a .dqp file in pieces of up to 255 characters.
 * create_table_script uses two connections so it can look up identity settings while the column
 * reader is still open.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace SYNEDOR
{
    /// <summary>
    /// Interaktionslogik für MainPage.xaml
    /// </summary>
    public partial class MainPage : Page
    {
        /// <summary>
        ///     Generiert ein SYNEDOR-Package
        /// </summary>
        private void bu_admin_erstellen_package_Click(object sender, RoutedEventArgs e)
        {
            // A selected table means the package is built from the database; with no selection,
            // the else branch uses the typed table and rule texts.
            if (lb_admin_tabellen.SelectedIndex > -1)
            {
                // The package text must be longer than 10 characters. Otherwise the user is asked
                // to fill it in, for example from the template button.
                if (tb_admin_text.Text.Length > 10)
                {
                    string dSeperator = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                    string tableScript = create_table_script(lb_admin_tabellen.SelectedValue.ToString());
                    // The real table name is replaced with the <<table>> placeholder, so the
                    // script in the package is not tied to the source table's name.
                    tableScript = tableScript.Replace("CREATE TABLE [" + lb_admin_tabellen.SelectedValue.ToString() + "]", "CREATE TABLE [<<table>>]");
                    string sql = "";
                    string filterValue;

                    // With a category selected, the rules come from that category through
                    // Rules_Categories and may cover any table. Without one, they are all rules
                    // whose Table_Name matches the selected table.
                    if (lb_admin_kategorien.SelectedIndex > -1)
                    {
                        sql = "Select t1.Name, t1.Table_Name, t1.Table_Field, t1.Description, t1.Definition, t1.Type, t1.Indexing, t1.Weight, t1.Active, t1.Basis, t1.Security, t1.Undefined_Zero, t1.Th_Low, t1.Th_High, t1.Origin, t1.Specification from Rules t1 JOIN Rules_Categories t2 ON t1.Rule_Id = t2.Rule_Id where t2.Cat_Id = (SELECT Cat_Id FROM Categories WHERE Name=@filter)";
                        filterValue = lb_admin_kategorien.SelectedValue?.ToString() ?? "";
                    }
                    else
                    {
                        sql = "Select t1.Name, t1.Table_Name, t1.Table_Field, t1.Description, t1.Definition, t1.Type, t1.Indexing, t1.Weight, t1.Active, t1.Basis, t1.Security, t1.Undefined_Zero, t1.Th_Low, t1.Th_High, t1.Origin, t1.Specification from Rules t1 WHERE t1.Table_Name=@filter";
                        filterValue = lb_admin_tabellen.SelectedValue.ToString();
                    }

                    var description = "";
                    int count = 0;

                    var cnSynedor = new SqlConnection(ConnectionString.ConnectionStringSynedor);

                    try
                    {
                        cnSynedor.Open();
                        SqlCommand cmdSynedor = new SqlCommand(sql, cnSynedor);
                        // _ctimeout goes through Convert.ToInt32. A value that is not a number
                        // throws here and ends in the catch block below.
                        cmdSynedor.CommandTimeout = Convert.ToInt32(_ctimeout);
                        cmdSynedor.Parameters.AddWithValue("@filter", filterValue);
                        using (var reader = cmdSynedor.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Each rule becomes one record of 15 fields joined by "~~", and
                                // records end with "*****". Table_Name (column 1) is never read;
                                // the fixed <<table>> placeholder takes its place. In Th_Low and
                                // Th_High the current culture's decimal separator becomes a comma,
                                // so 0.5 under a "." culture is written as "0,5".
                                description = description + reader[0]?.ToString() + "~~<<table>>~~" + reader[2]?.ToString() + "~~" + reader[3]?.ToString() + "~~" + reader[4]?.ToString() + "~~" + reader[5]?.ToString() + "~~" + reader[6]?.ToString() + "~~" + reader[7]?.ToString() + "~~" + reader[8]?.ToString() + "~~" + reader[9]?.ToString() + "~~" + reader[10]?.ToString() + "~~" + reader[11]?.ToString() + "~~" + reader[12].ToString().Replace(dSeperator, ",") + "~~" + reader[13].ToString().Replace(dSeperator, ",") + "~~" + reader[14]?.ToString() + "~~" + reader[15]?.ToString() + "*****";
                                count++;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while opening, querying or reading is logged with the SQL
                        // text and shown to the user. The method then returns before a file dialog
                        // appears, so no package is written.
                        Logging.Log("ERROR: Can not open connection: " + ex + " : "  + sql);
                        MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                        cnSynedor.Close();
                        cnSynedor.Dispose();
                        return;
                    }

                    cnSynedor.Close();
                    cnSynedor.Dispose();

                    var sfd = new Microsoft.Win32.SaveFileDialog();
                    sfd.DefaultExt = ".dqp";
                    sfd.Filter = "SYNEDOR Package-Datei (.dqp)|*.dqp";

                    if (sfd.ShowDialog() == true)
                    {
                        // The file is deleted before writing because the content is added with
                        // repeated Append calls. Deleting a file that does not exist does not
                        // throw.
                        File.Delete(sfd.FileName);
                        var tDatei = new TextDatei();
                        // The sections are marked *desc*, *tables*, *rules* and *script*, in that
                        // order. Line breaks in each part are replaced by spaces. Only the script
                        // text is trimmed.
                        var alltext = Crypt("*desc*" + tb_admin_text.Text.Replace("\r\n", " ") + "*tables*" + tableScript.Replace("\r\n", " ") + "*rules*" + description.Replace("\r\n", " ") + "*script*" + tb_admin_script.Text.Replace("\r\n", " ").Trim());
                        int n = 0;
                        for (int i = 1; i * 255 < alltext.Length; i++)
                        {
                            tDatei.Append(sfd.FileName, alltext.Substring((i - 1) * 255, 255));
                            n = i;
                        }

                        // This writes the remainder starting at n*255. When alltext is empty, n is
                        // 0 and an empty string is appended.
                        tDatei.Append(sfd.FileName, alltext.Substring(n * 255, alltext.Length - n * 255));
                        // count is the number of rule rows read, so it reflects the category or
                        // table filter used.
                        MessageBox.Show(Application.Current.MainWindow, "Package wurde erstellt.\r\nDas Paket enthält " + count + " Regeln.", "Package erstellt", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                else
                    MessageBox.Show(Application.Current.MainWindow, "Bitte geben Sie einen Package-Text an (Textvorlage anfordern).", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                // This is the manual path, taken when no table is selected. Either the rules text
                // or the table text must be non-empty. The typed texts are used as they are, with
                // no placeholder replacement and no rule count.
                if (tb_admin_rules.Text != "" | tb_admin_table.Text != "")
                {
                    var sfd = new Microsoft.Win32.SaveFileDialog();
                    sfd.DefaultExt = ".dqp";
                    sfd.Filter = "SYNEDOR Package-Datei (.dqp)|*.dqp";

                    if (sfd.ShowDialog() == true)
                    {
                        File.Delete(sfd.FileName);
                        var tDatei = new TextDatei();
                        var alltext = Crypt("*desc*" + tb_admin_text.Text.Replace("\r\n", " ") + "*tables*" + tb_admin_table.Text.Replace("\r\n", " ") + "*rules*" + tb_admin_rules.Text.Replace("\r\n", " ") + "*script*" + tb_admin_script.Text.Replace("\r\n", " ").Trim());
                        int n = 0;
                        for (int i = 1; i * 255 < alltext.Length; i++)
                        {
                            tDatei.Append(sfd.FileName, alltext.Substring((i - 1) * 255, 255));
                            n = i;
                        }

                        tDatei.Append(sfd.FileName, alltext.Substring(n * 255, alltext.Length - n * 255));
                        MessageBox.Show(Application.Current.MainWindow, "Package wurde erstellt.", "Package erstellt", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                else
                {
                    MessageBox.Show(Application.Current.MainWindow, "Bitte selektieren Sie eine Tabelle.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        ///     Verschlüsselt den Package-Inhalt.
        /// </summary>
        private string Crypt(string text)
        {
            // This wraps Codierung.Code. The package writer calls it on the assembled text before
            // chunking.
            return Codierung.Code(text);
        }

        private string Encrypt(string text)
        {
            // This wraps Codierung.DeCode.
            return Codierung.DeCode(text);
        }

        /// <summary>
        ///     Generiert ein Tabellenskript
        /// </summary>
        private void bu_admin_erstellen_tabellenscript_Click(object sender, RoutedEventArgs e)
        {
            if (lb_admin_tabellen.SelectedIndex > -1)
            {
                var tableScript = create_table_script(lb_admin_tabellen.SelectedValue.ToString());
                // The script goes to the clipboard and is also shown in full in the message box.
                Clipboard.SetText(tableScript);
                MessageBox.Show(Application.Current.MainWindow, "Tabellenskript wurde erstellt und befindet sich in der Zwischenablage.\r\n\r\n" + tableScript, "Tabellenskript", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte selektieren Sie eine Tabelle.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Builds a CREATE TABLE statement from INFORMATION_SCHEMA.COLUMNS for the given table
        /// name. Column order is whatever the query returns, since it has no ORDER BY. On a
        /// database error the user sees a message, and the method still returns the part of the
        /// script built so far.
        /// </summary>
        private string create_table_script(string table)
        {
            string result;
            string cmdText1;
            string cmdText2;
            bool blIdentityColumn = false;
            string identityCreation = "";
            var cnSynedor = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            // A second connection is needed because cnSynedor is busy with the open column reader.
            // Without MARS, a connection cannot run another command while a reader is open on it.
            var cnSynedor2 = new SqlConnection(ConnectionString.ConnectionStringSynedor);

            cmdText1 = "SELECT COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, IS_NULLABLE, NUMERIC_PRECISION, NUMERIC_SCALE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @table";

            result = "CREATE TABLE [" + table + "]( \r\n";

            try
            {
                cnSynedor.Open();
                cnSynedor2.Open();
                SqlCommand cmdSynedor1 = new SqlCommand(cmdText1, cnSynedor){CommandTimeout = Convert.ToInt32(_ctimeout)};
                cmdSynedor1.Parameters.AddWithValue("@table", (object) table ?? DBNull.Value);

                using (var reader = cmdSynedor1.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // For each column, this asks sys.identity_columns whether it is an
                        // identity column, and if so for its seed and increment.
                        cmdText2 = "SELECT seed_value, increment_value FROM sys.identity_columns where OBJECT_NAME(object_id)=@table and name=@column";
                        try
                        {
                            SqlCommand cmdSynedor2 = new SqlCommand(cmdText2, cnSynedor2);
                            cmdSynedor2.CommandTimeout = Convert.ToInt32(_ctimeout);
                            cmdSynedor2.Parameters.AddWithValue("@table", (object) table ?? DBNull.Value);
                            cmdSynedor2.Parameters.AddWithValue("@column", reader[0]?.ToString() ?? "");
                            using (var readerIdent = cmdSynedor2.ExecuteReader())
                            {
                                // The flag is reset for each column. identityCreation keeps its
                                // old text, but it is only added when this column's lookup returns
                                // a row.
                                blIdentityColumn = false;
                                while (readerIdent.Read())
                                {
                                    blIdentityColumn = true;
                                    identityCreation = "IDENTITY(" + readerIdent[0]?.ToString() + "," + readerIdent[1]?.ToString() + ") ";
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logging.Log("ERROR: Can not open connection: " + ex + " : " + cmdText2);
                            MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                        }

                        result = result + "[" + reader[0]?.ToString() + "] [" + reader[1]?.ToString() + "]";
                        // Sizes are added by type. Character and binary types get their length,
                        // where -1 becomes "max", so nvarchar with -1 gives "[nvarchar](max) ".
                        // Decimal and numeric get precision and scale, for example "(18,2) ". All
                        // other types get no size.
                        switch (reader[1].ToString().ToUpper())
                        {
                            case "VARCHAR":
                            case "CHAR":
                            case "VARBINARY":
                            case "BINARY":
                                result = result + "(" + (reader[2]?.ToString() == "-1" ? "max" : reader[2]?.ToString()) + ") ";
                                break;
                            case "NVARCHAR":
                            case "NCHAR":
                                result = result + "(" + (reader[2]?.ToString() == "-1" ? "max" : reader[2]?.ToString()) + ") ";
                                break;
                            case "DECIMAL":
                            case "NUMERIC":
                                result = result + "(" + reader[4]?.ToString() + "," + reader[5]?.ToString() + ") ";
                                break;
                            default:
                                result = result + " ";
                                break;
                        }

                        if (blIdentityColumn)
                            result = result + identityCreation;

                        // IS_NULLABLE holds "YES" or "NO". Any other value is treated as NOT NULL.
                        if (reader[3].ToString().ToUpper() == "YES")
                            result = result + "NULL ";
                        else
                            result = result + "NOT NULL ";
                        result = result + ",\r\n";
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + cmdText1);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            cnSynedor2.Close();
            cnSynedor2.Dispose();
            cnSynedor.Close();
            cnSynedor.Dispose();
            // This removes the final ",\r\n" before the closing parenthesis is added. With no
            // columns it removes " \r\n" from the header instead, which leaves "CREATE TABLE
            // [x]()".
            result = result.Substring(0, result.Length - 3);
            result += ")";
            return result;
        }

        /// <summary>
        ///     Generiert ein Package-Vorlagentext
        /// </summary>
        private void bu_admin_textvorlagen_package_Click(object sender, RoutedEventArgs e)
        {
            tb_admin_text.Text = "Package-Name: <> * Kurzbeschreibung: <> * Autor: <> (c) " + DateTime.Today.Year.ToString() + " teltaRix Software GmbH";
        }
    }
}

/*
 * Edits and tests data-quality rules in the rule window. Changing the table reloads its column
 * names into the field list and the two field combo boxes. It also lists the table's other formula
 * rules that may be chosen. The test button dispatches on the rule type. Formel, SQL, Dublette and
 * Metadata rebuild the hosted InfoZoom control and run Regel_Test_IZ. ETL runs kitchen.bat and
 * offers its log, Import calls Regel_Test_FOX, and Export checks its SQL before testing. Every
 * test that returns 0 switches to the analysis tab, and double-clicking a field inserts its
 * bracketed name into the definition.
 */
#region Using...

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using DataGrid = System.Windows.Controls.DataGrid;
using Label = System.Windows.Controls.Label;
using ListBox = System.Windows.Controls.ListBox;
using ListView = System.Windows.Controls.ListView;
using TextBox = System.Windows.Controls.TextBox;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

#endregion Using...

namespace SYNEDOR
{
    public partial class Rules
    {
        #region Methoden

        #region Ereignisse


        #region Tabelle
        /// <summary>
        /// The table comes from SelectedValue when an item is chosen, otherwise from the typed
        /// Text. The column lists are filled first, then the candidate rules are read. Candidates
        /// are rules of the same table with type Formel, excluding the current rule and its
        /// dependent rule. Rules that already appear as some rule's Dependent_Rule are excluded
        /// too. Each row is shown as "Name (Id)", e.g. a rule named Umsatz with id 42 becomes
        /// "Umsatz (42)".
        /// </summary>
        private void cb_Regel_Tabelle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string table;
            if (cb_Regel_Tabelle.SelectedIndex > -1)
            {
                Liste_Felder(cb_Regel_Tabelle.SelectedValue.ToString());
                table = cb_Regel_Tabelle.SelectedValue.ToString();
            }

            else
            {
                Liste_Felder(cb_Regel_Tabelle.Text);
                table = cb_Regel_Tabelle.Text;
            }



            // Cleared before the query, so after a failed query the list holds only rows read
            // before the error.
            lb_Rules_Specification_Rules.Items.Clear();
            SqlConnection conn =
             new SqlConnection(ConnectionString.ConnectionStringSynedor);
            // The subquery's != '' also drops NULL Dependent_Rule values, because NULL != '' is
            // not true. This matters because a single NULL in a NOT IN list would make the
            // condition unknown for every row and return nothing.
            string strsql =
                "SELECT DISTINCT [Rule_Id], [Name] FROM [Rules] WHERE [Table_Name] = @table AND [Rule_Id] <> @id AND [Rule_Id] <> @dependentRule AND [Type] = 'Formel' AND [Rule_Id] NOT IN (SELECT [Dependent_Rule] FROM [Rules] WHERE [Dependent_Rule] != '') ORDER BY [Name]";
            try
            {
                conn.Open();
                // _ctimeout is converted here; a value that does not convert throws inside the try
                // and is logged like a connection failure.
                var objCmd2 = new SqlCommand(strsql, conn)
                {
                    CommandTimeout = Convert.ToInt32(_ctimeout)
                };
                // Null values are sent as empty strings, because a parameter whose value is null
                // is treated by SqlClient as not supplied and the command fails.
                objCmd2.Parameters.AddWithValue("@table", table ?? "");
                objCmd2.Parameters.AddWithValue("@id", DefinitionsInfo.Id ?? "");
                objCmd2.Parameters.AddWithValue("@dependentRule", DefinitionsInfo.DependentRule ?? "");

                using (SqlDataReader rdr = objCmd2.ExecuteReader())
                {
                    while (rdr.Read())
                    {

                        lb_Rules_Specification_Rules.Items.Add(rdr[1] + " (" + rdr[0] + ")");
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged together with the SQL text; the user sees no message.
                Logging.Log("Can not open connection: " + ex + @" : " + strsql);
            }
            // Runs after the try/catch, so the connection is closed both after success and after a
            // logged error.
            conn.Close();
            conn.Dispose();
        }

        // Felder der Tabelle: die Liste der Felder und die Auswahl für Bezug und History-Basis
        private void Liste_Felder(string table)
        {
            // All three lists are rebuilt from scratch, so fields of a previously chosen table
            // never remain.
            lv_Regel_Felder.Items.Clear();
            cb_Bezug.Items.Clear();
            cb_Regeln_History_Basis.Items.Clear();
            // The leading empty entry lets the user pick no reference field; the History-Basis
            // list gets no such entry. An unknown table leaves only this empty entry.
            cb_Bezug.Items.Add("");
            foreach (string feld in Spalten(table))
            {
                lv_Regel_Felder.Items.Add(feld);
                cb_Bezug.Items.Add(feld);
                cb_Regeln_History_Basis.Items.Add(feld);
            }
        }

        // Tabellen (DQ, DS) der SYNEDOR-Datenbank
        private List<string> Tabellen()
        {
            // Reads tables (xtype U) and views (xtype V) whose names start with DQ or DS, sorted
            // by name; the query has no parameters.
            return Namen_lesen("SELECT sobjects.name FROM sysobjects sobjects WHERE (sobjects.xtype = 'U' or sobjects.xtype = 'V') and (sobjects.name like 'DQ%' or sobjects.name like 'DS%') order by 1");
        }

        private List<string> Spalten(string table)
        {
            // The table name is passed as @wert0 and the columns come back in their defined order
            // via ORDINAL_POSITION.
            return Namen_lesen("SELECT [COLUMN_NAME] FROM [INFORMATION_SCHEMA].[COLUMNS] WHERE [TABLE_NAME] = @wert0 ORDER BY [ORDINAL_POSITION]", table);
        }

        // Erste Spalte einer Abfrage; die Werte sind die Parameter @wert0, @wert1, ...
        private List<string> Namen_lesen(string strsql, params string[] werte)
        {
            // Returns the first column of every row as strings, and never null. After an error it
            // returns whatever was read before it, possibly an empty list.
            var namen = new List<string>();
            SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            try
            {
                conn.Open();
                var objCmd = new SqlCommand(strsql, conn)
                {
                    CommandTimeout = Convert.ToInt32(_ctimeout)
                };
                // Parameter names come from the array position: werte[0] becomes @wert0, werte[1]
                // becomes @wert1, so the SQL must use exactly these names. Null values are sent as
                // empty strings.
                for (int i = 0; i < werte.Length; i++)
                {
                    objCmd.Parameters.AddWithValue("@wert" + i, werte[i] ?? "");
                }
                using (SqlDataReader rdr = objCmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        // A database NULL becomes an empty string here, because DBNull.ToString
                        // returns "".
                        namen.Add(rdr[0].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log("Can not open connection: " + ex + @" : " + strsql);
            }
            conn.Close();
            conn.Dispose();
            return namen;
        }
        #endregion Tabelle

        #region Bu_Regel_Testen
        /// <summary>
        /// The handler is async only because of the ETL branch, the one await in it; all other
        /// branches run synchronously on the UI thread. The rule grid is disabled and the wait
        /// window shown for the whole test. Both are undone after the outer try/catch, so errors
        /// and early breaks still restore the window.
        /// </summary>
        private async void bu_Regel_Testen_Click(object sender, RoutedEventArgs e)
        {
            gr_Rules.IsEnabled = false;

            WaitWindow ww = new WaitWindow(Parent as Window);
            ww.Show();

            try
            {



                // Dispatch is on the typed text of the rule type; any text matching no case only
                // opens and closes the wait window.
                switch (cb_Regel_Typ.Text)
                {
                    #region Formel
                    case "Formel":


                        // The old control is taken out of the grid and disposed, a collection is
                        // forced, and a new control is built from the connection settings. It is
                        // then put back into the host before testing. Import and Export skip this
                        // rebuild and reuse the existing control.
                        gr_Regel_Analyse.Children.Remove(host);
                        gr_Regel_Analyse.Children.Clear();
                        host.Child.Dispose();
                        _libraryInfoZoomAxControl.Dispose();
                        GC.Collect();
                        _libraryInfoZoomAxControl = new IZControl.InfoZoomAxControl(ConnectionString.ConnectionStringSynedor, ConnectionString.ConnectionStringRepository, ConnectionString.PdiPath, ConnectionString.RegistryPfad, ConnectionString.User, ConnectionString.Password, ConnectionString.LowColor, ConnectionString.HighColor, ConnectionString.Repository, ConnectionString.PVersion, ConnectionString.DebugMode, ConnectionString.WorkingDir, "", ConnectionString.Version, _ctimeout);
                        host.Child = _libraryInfoZoomAxControl;
                        gr_Regel_Analyse.Children.Add(host);
                        // IsChecked is nullable, so both checks guard .Value. If either box is
                        // undetermined, the short-circuit skips the test entirely. A return value
                        // of 0 counts as success and shows the analysis tab; any other value
                        // leaves the current tab.
                        if (cb_Rules_undefined_zero.IsChecked != null && cb_Rules_Index.IsChecked != null && _libraryInfoZoomAxControl.Regel_Test_IZ(cb_Regel_Tabelle.Text, tb_Regel_Feldname.Text, tb_Regel_Definition.Text, cb_Rules_Index.IsChecked.Value, cb_Bezug.Text, cb_Rules_undefined_zero.IsChecked.Value, cb_Regel_Typ.Text, "", "", DefinitionsInfo.Id, cb_Rules_Phonetik.Text, tb_Regel_Name.Text, la_Client.Content.ToString()) == 0)
                        {
                            gr_Regel_Analyse.Visibility = Visibility.Visible;
                            tc_Rules.SelectedItem = ti_Rules_Analyse;
                            ti_Rules_Analyse.Focus();
                        }
                        break;
                    #endregion Formel

                    #region SQL
                    case "SQL":
                        gr_Regel_Analyse.Children.Remove(host);
                        gr_Regel_Analyse.Children.Clear();
                        host.Child.Dispose();
                        _libraryInfoZoomAxControl.Dispose();
                        GC.Collect();
                        _libraryInfoZoomAxControl = new IZControl.InfoZoomAxControl(ConnectionString.ConnectionStringSynedor, ConnectionString.ConnectionStringRepository, ConnectionString.PdiPath, ConnectionString.RegistryPfad, ConnectionString.User, ConnectionString.Password, ConnectionString.LowColor, ConnectionString.HighColor, ConnectionString.Repository, ConnectionString.PVersion, ConnectionString.DebugMode, ConnectionString.WorkingDir, "", ConnectionString.Version, _ctimeout);
                        host.Child = _libraryInfoZoomAxControl;
                        gr_Regel_Analyse.Children.Add(host);
                        // Same call as in the Formel case; only the rule type text passed differs.
                        if (cb_Rules_undefined_zero.IsChecked != null && cb_Rules_Index.IsChecked != null && _libraryInfoZoomAxControl.Regel_Test_IZ(cb_Regel_Tabelle.Text, tb_Regel_Feldname.Text, tb_Regel_Definition.Text, cb_Rules_Index.IsChecked.Value, cb_Bezug.Text, cb_Rules_undefined_zero.IsChecked.Value, cb_Regel_Typ.Text, "", "", DefinitionsInfo.Id, cb_Rules_Phonetik.Text, tb_Regel_Name.Text, la_Client.Content.ToString()) == 0)
                        {
                            gr_Regel_Analyse.Visibility = Visibility.Visible;
                            tc_Rules.SelectedItem = ti_Rules_Analyse;
                            ti_Rules_Analyse.Focus();
                        }
                        break;
                    #endregion SQL

                    #region Dubletten
                    case "Dublette":
                        gr_Regel_Analyse.Children.Remove(host);
                        gr_Regel_Analyse.Children.Clear();
                        host.Child.Dispose();
                        _libraryInfoZoomAxControl.Dispose();
                        GC.Collect();
                        _libraryInfoZoomAxControl = new IZControl.InfoZoomAxControl(ConnectionString.ConnectionStringSynedor, ConnectionString.ConnectionStringRepository, ConnectionString.PdiPath, ConnectionString.RegistryPfad, ConnectionString.User, ConnectionString.Password, ConnectionString.LowColor, ConnectionString.HighColor, ConnectionString.Repository, ConnectionString.PVersion, ConnectionString.DebugMode, ConnectionString.WorkingDir, "", ConnectionString.Version, _ctimeout);
                        host.Child = _libraryInfoZoomAxControl;
                        gr_Regel_Analyse.Children.Add(host);
                        // Unlike Formel and SQL, the Genauigkeit text is passed in the slot those
                        // cases leave empty.
                        if (cb_Rules_undefined_zero.IsChecked != null && cb_Rules_Index.IsChecked != null && _libraryInfoZoomAxControl.Regel_Test_IZ(cb_Regel_Tabelle.Text, tb_Regel_Feldname.Text, tb_Regel_Definition.Text, cb_Rules_Index.IsChecked.Value, cb_Bezug.Text, cb_Rules_undefined_zero.IsChecked.Value, cb_Regel_Typ.Text, "", cb_Rules_Genauigkeit.Text, DefinitionsInfo.Id, cb_Rules_Phonetik.Text, tb_Regel_Name.Text, la_Client.Content.ToString()) == 0)
                        {
                            gr_Regel_Analyse.Visibility = Visibility.Visible;
                            tc_Rules.SelectedItem = ti_Rules_Analyse;
                            ti_Rules_Analyse.Focus();
                        }
                        break;
                    #endregion Dubletten

                    #region Metadata
                    case "Metadata":
                        gr_Regel_Analyse.Children.Remove(host);
                        gr_Regel_Analyse.Children.Clear();
                        host.Child.Dispose();
                        _libraryInfoZoomAxControl.Dispose();
                        GC.Collect();
                        _libraryInfoZoomAxControl = new IZControl.InfoZoomAxControl(ConnectionString.ConnectionStringSynedor, ConnectionString.ConnectionStringRepository, ConnectionString.PdiPath, ConnectionString.RegistryPfad, ConnectionString.User, ConnectionString.Password, ConnectionString.LowColor, ConnectionString.HighColor, ConnectionString.Repository, ConnectionString.PVersion, ConnectionString.DebugMode, ConnectionString.WorkingDir, "", ConnectionString.Version, _ctimeout);
                        host.Child = _libraryInfoZoomAxControl;
                        // The selected entries are joined in list order, not in selection order,
                        // each followed by "°". With items A, B, C and C then A selected, metafeld
                        // becomes "A°C°"; no selection gives "".
                        IList checkedItems = lv_Rules_Metadata.SelectedItems;
                        ItemCollection allItems = lv_Rules_Metadata.Items;

                        int gewaehlt = -1;
                        string metafeld = "";


                        // Every item is cast to string, so a non-string item throws and ends in
                        // the outer catch.
                        foreach (string o in allItems)
                        {
                            foreach (object item in checkedItems)
                            {
                                if (((string)item) == o)
                                {
                                    gewaehlt = 1;
                                }
                            }
                            if (gewaehlt == 1)
                            {
                                metafeld = metafeld + o + "°";
                            }

                            gewaehlt = -1;
                        }

                        gr_Regel_Analyse.Children.Add(host);
                        // The joined field names replace the definition text, and "0" is passed
                        // where the other cases pass the rule id.
                        if (cb_Rules_undefined_zero.IsChecked != null && cb_Rules_Index.IsChecked != null && _libraryInfoZoomAxControl.Regel_Test_IZ(cb_Regel_Tabelle.Text, tb_Regel_Feldname.Text, metafeld, cb_Rules_Index.IsChecked.Value, cb_Bezug.Text, cb_Rules_undefined_zero.IsChecked.Value, cb_Regel_Typ.Text, "", cb_Rules_Genauigkeit.Text, "0", cb_Rules_Phonetik.Text, tb_Regel_Name.Text, la_Client.Content.ToString()) == 0)
                        {
                            gr_Regel_Analyse.Visibility = Visibility.Visible;
                            tc_Rules.SelectedItem = ti_Rules_Analyse;
                            ti_Rules_Analyse.Focus();
                        }
                        break;
                    #endregion Metadata

                    #region ETL
                    case "ETL":
                        // Verb runas asks the shell to start the batch file elevated; a verb only
                        // takes effect with UseShellExecute true, which in turn requires output
                        // redirection to stay off.
                        Process process = new Process
                        {
                            StartInfo =
                            {
                                FileName = ConnectionString.PdiPath + @"\kitchen.bat",
                                RedirectStandardOutput = false,
                                UseShellExecute = true,
                                Verb = "runas",
                                WorkingDirectory = ConnectionString.PdiPath
                            }
                        };

                        // The definition is split at the first '>': the job name is everything
                        // after it. The directory is everything before it except the one character
                        // directly in front. For "/Jobs/Daily >Load", '>' is at index 12, giving
                        // job "Load" and directory "/Jobs/Daily". Without a '>' (index -1), or
                        // with '>' at index 0, Substring gets a negative length and throws into
                        // the outer catch.
                        int position1 = cb_Regel_Definition.Text.IndexOf(">", StringComparison.Ordinal);
                        int length = cb_Regel_Definition.Text.Length;
                        string jobname = cb_Regel_Definition.Text.Substring(position1 + 1, length - position1 - 1);
                        string direktory = cb_Regel_Definition.Text.Substring(0, position1 - 1);

                        // The log name is the definition with '/' turned into '-' and '>' removed,
                        // plus ".log". For example, "/Jobs/Daily >Load" gives "-Jobs-Daily
                        // Load.log".
                        process.StartInfo.Arguments = @"/rep:" + ConnectionString.Repository + @" /job:" + jobname + @" /dir:" + direktory + @" /user:" + ConnectionString.User + @" /pass:" + ConnectionString.Password + @" /level:Basic > " + cb_Regel_Definition.Text.Replace(@"/", "-").Replace(">", "") + ".log";
                        try
                        {
                            process.Start();
                            // Waiting on a pool thread keeps the UI thread free while the job
                            // runs; the handler resumes on the UI thread afterwards.
                            await System.Threading.Tasks.Task.Run(() => process.WaitForExit());
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                            // Leaves the switch without showing an exit code, since a process that
                            // never started has none.
                            break;
                        }
                        // ExitCode can be read here because the await above ensures the process
                        // has ended.
                        DialogResult antwort = System.Windows.Forms.MessageBox.Show("Regel getestet mit Returncode:" + process.ExitCode + "\nMöchten Sie die Log-Datei ansehen?", "Test Regel", MessageBoxButtons.YesNo);
                        if (antwort == System.Windows.Forms.DialogResult.Yes)
                        {
                            // The same StartInfo is reused, so WorkingDirectory is still PdiPath
                            // and the relative log name built the same way points to the same
                            // file.
                            process.StartInfo.FileName = "notepad.exe";
                            process.StartInfo.RedirectStandardOutput = false;
                            process.StartInfo.UseShellExecute = true;
                            process.StartInfo.Arguments = cb_Regel_Definition.Text.Replace(@"/", "-").Replace(">", "") + ".log";
                            process.Start();
                            // This wait is synchronous, so the UI thread stays blocked until the
                            // editor is closed.
                            process.WaitForExit();
                        }
                        break;
                    #endregion ETL

                    #region Import
                    case "Import":

                        char trennzeichen;

                        // An empty field yields the letter t. Convert.ToChar(string) throws unless
                        // the text is exactly one character, so longer entries end in the outer
                        // catch.
                        if (tb_Rules_Export_Format_Sep.Text == "")
                        {
                            trennzeichen = Convert.ToChar("t");
                        }
                        else
                        {
                            trennzeichen = Convert.ToChar(tb_Rules_Export_Format_Sep.Text);
                        }

                        // The four-space default matters for the extraction below. With no '('
                        // IndexOf is -1, so the character taken is the space at index 0.
                        string text = "    ";

                        // Only the types Ausnahmen and CSV Import read a format choice; every
                        // other type keeps the default.
                        if ((cb_Rule_Export_Type.SelectedValue.ToString() == "Ausnahmen") | (cb_Rule_Export_Type.SelectedValue.ToString() == "CSV Import"))
                        {
                            text = cb_Rule_Export_Format.SelectedValue.ToString();
                        }
                        string quelle;

                        // For ODBC the source is the SQL text; every other type uses the file
                        // field. The file field also feeds the Dsn part of the connection string
                        // below.
                        if (cb_Rule_Export_Type.SelectedValue.ToString() == "ODBC")
                        {
                            quelle = tb_Regel_SQL.Text;
                        }
                        else
                        {
                            quelle = tb_Regel_FOX_File.Text;
                        }


                        // The character right after the first '(' of the format text is passed on:
                        // "X (Y)" gives "Y", and "X ()" gives ")" which the Replace turns into "".
                        // The ODBC connection string is built for every type, not only for ODBC.
                        if (_libraryInfoZoomAxControl.Regel_Test_FOX(quelle, cb_Rule_Export_Type.SelectedValue.ToString(), trennzeichen, text.Substring(text.IndexOf("(") + 1, 1).Replace(")", ""), @"Dsn=" + tb_Regel_FOX_File.Text + ";Uid=" + tb_Rule_User.Text + ";Pwd=" + pb_Rule_password.Password + ";") == 0)
                        {
                            gr_Regel_Analyse.Visibility = Visibility.Visible;
                            tc_Rules.SelectedItem = ti_Rules_Analyse;
                            ti_Rules_Analyse.Focus();
                        }
                        break;
                    #endregion Import

                    #region Export
                    case "Export":


                        // SelectedValue is null when no function is chosen; ToString then throws
                        // into the outer catch.
                        string funktion = cb_Regel_Funktion.SelectedValue.ToString();

                        switch (funktion)
                        {
                            case "SQL":
                                // Inside the Export case the type text is always Export, so only
                                // the SqlPruefer result decides. A rejected statement shows the
                                // message and leaves both switches without testing.
                                if (cb_Regel_Typ.Text == @"Export" && !SqlPruefer.IstSqlErlaubt(tb_Regel_Definition.Text))
                                {
                                    System.Windows.MessageBox.Show("Das SQL-Statement enthält ungültige Anweisungen.\r\nErlaubt sind nur SELECT- und DELETE-Anweisungen.");
                                    break;
                                }

                                // FOX is the fallback for every export type except CSV Textdatei
                                // and InfoZoom Server.
                                var type = "FOX";

                                switch (cb_Rule_Export_Type.SelectedValue.ToString())
                                {
                                    case "CSV Textdatei":
                                        type = "CSV";
                                        break;
                                    case "InfoZoom Server":
                                        type = "SERVER";
                                        break;
                                }



                                // The SQL template takes the field-name slot, the export format
                                // and the mapped type fill the two extra slots, and the id is "0".
                                if (cb_Rules_undefined_zero.IsChecked != null && cb_Rules_Index.IsChecked != null && _libraryInfoZoomAxControl.Regel_Test_IZ(cb_Regel_Tabelle.Text, tb_Regel_SQL_Vorlage.Text, tb_Regel_Definition.Text, cb_Rules_Index.IsChecked.Value, cb_Bezug.Text, cb_Rules_undefined_zero.IsChecked.Value, cb_Regel_Typ.Text, cb_Rule_Export_Format.SelectedValue.ToString(), type, "0", cb_Rules_Phonetik.Text, tb_Regel_Name.Text, la_Client.Content.ToString()) == 0)
                                {
                                    gr_Regel_Analyse.Visibility = Visibility.Visible;
                                    tc_Rules.SelectedItem = ti_Rules_Analyse;
                                    ti_Rules_Analyse.Focus();
                                }
                                break;
                            // Indexe Monatsstatistik and any other function end the test without
                            // doing anything.
                            case "Indexe Monatsstatistik":
                                break;
                            default:
                                break;
                        }
                        break;
                        #endregion Export
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // Reached after every branch, including inner breaks and caught errors.
            gr_Rules.IsEnabled = true;
            ww.Close();
        }
        #endregion Bu_Regel_Testen

        #region lv_Regel_Felder
        private void lv_Regel_Felder_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (lv_Regel_Felder.SelectedIndex > -1)
            {
                // The bracketed name, e.g. "[Kunde]", is inserted at the caret. Selected text is
                // kept and the name goes in front of it.
                tb_Regel_Definition.Text = tb_Regel_Definition.Text.Insert(tb_Regel_Definition.SelectionStart, "[" + lv_Regel_Felder.SelectedItem + "]");
                // The selection is cleared so the list does not keep the inserted field marked.
                lv_Regel_Felder.SelectedIndex = -1;
            }
        }
        #endregion lv_Regel_Felder
        #endregion Ereignisse

        #endregion Methoden
    }
}

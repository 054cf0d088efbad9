/*
 * Serves the rule, category and table tabs of the main page. Selection handlers enable buttons and
 * fill a rule's counts from the SyneDor database, and button handlers show, empty or drop the
 * selected table. Emptying and dropping follow one pattern. A modal WSelection dialog fills a
 * DefinitionsInfoCat, whose Aktiv value and per-character 0/1 switches in Name decide which
 * statements run: table rows, Rule_Dq, UID_Feature, Information, Templates and attributes with
 * their features. Viewing replaces the hosted InfoZoomAxControl with a new instance and loads the
 * selected table into it. Every SQL command uses the shared SyneDor connection string and the
 * _ctimeout command timeout, and each table action ends by disabling the table buttons and
 * reloading the table list.
 */
using IZControl;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data.SqlClient;
using Microsoft.Win32;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using System.Collections.Generic;

namespace SYNEDOR
{
    /// <summary>
    /// Interaction logic for MainPage.xaml
    /// </summary>
    public partial class MainPage : Page
    {
        #region event handler
        // event handler for changing rules
        private void Dgr_Regeln_Regeln_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Duplicate, delete and change act on the selected rule, so they are switched on
            // whenever the selection changes.
            bu_rules_rule_duplicate.IsEnabled = true;
            bu_rules_rule_delete.IsEnabled = true;
            bu_rules_rule_change.IsEnabled = true;

            // retrieving and counting the data for the selected rule
            DefinitionsInfo def = dgr_Regeln_Regeln.SelectedItem as DefinitionsInfo;
            // The as cast yields null when the selection is cleared or holds another type, so
            // statistics are loaded only for a real rule.
            if (def != null)
            {
                // Id is used as the rule key, and rule_statitic writes its counts straight into
                // tb_rules_statistic.
                rule_statitic(def.Id);
            }
        }

        // getting infos to free text: violations, tuples, categorial domains
        // param: ruel
        private void rule_statitic(string rule)
        {
            // Three count queries run on this one connection. The first sets the text and the next
            // two append a line each, giving for example Regelverletzungen: 12, Tupel: 3 and
            // Values: 5 on three lines. If the first query fails, the connection is closed and the
            // method returns with the text box unchanged. A failure in the second or third query
            // only shows a message, keeps the earlier lines and carries on.
            SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            String strSql = "SELECT DISTINCT COUNT (*) FROM Rule_Dq WHERE Rule_Id=@rule";

            try
            {
                conn.Open();
                SqlCommand Command1 = new SqlCommand(strSql, conn);
                Command1.CommandTimeout = Convert.ToInt32(_ctimeout);
                // A null rule is sent as an empty string, so the parameter always carries a string
                // value.
                Command1.Parameters.AddWithValue("@rule", rule ?? "");
                using (SqlDataReader myReader = Command1.ExecuteReader())
                {
                    // COUNT(*) without GROUP BY returns exactly one row, so this loop body runs
                    // once.
                    while (myReader.Read())
                    {
                        tb_rules_statistic.Text = "Regelverletzungen: " + myReader[0];
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + strSql);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                conn.Close();
                return;
            }
            // Reuses the connection still open from the first query and counts this rule's Tupel
            // rows in UID_Feature.
            strSql = "SELECT DISTINCT COUNT (*) FROM UID_Feature WHERE Rule_Id=@rule AND [Feature] = 'Tupel'";
            try
            {
                SqlCommand Command1 = new SqlCommand(strSql, conn);
                Command1.CommandTimeout = Convert.ToInt32(_ctimeout);
                Command1.Parameters.AddWithValue("@rule", rule ?? "");
                using (SqlDataReader myReader = Command1.ExecuteReader())
                {
                    while (myReader.Read())
                    {
                        tb_rules_statistic.Text = tb_rules_statistic.Text + "\r\nTupel: " + myReader[0];
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + strSql);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // Same pattern for ValueMapping features, shown under the label Values.
            strSql = "SELECT DISTINCT COUNT (*) FROM UID_Feature WHERE Rule_Id=@rule AND [Feature] = 'ValueMapping'";
            try
            {
                SqlCommand Command1 = new SqlCommand(strSql, conn);
                Command1.CommandTimeout = Convert.ToInt32(_ctimeout);
                Command1.Parameters.AddWithValue("@rule", rule ?? "");
                using (SqlDataReader myReader = Command1.ExecuteReader())
                {
                    while (myReader.Read())
                    {
                        tb_rules_statistic.Text = tb_rules_statistic.Text + "\r\nValues: " + myReader[0];
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + strSql);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Reached after success and after failures in the second or third query; only a
            // failure of the first query closes the connection earlier and returns.
            conn.Close();
        }

        // event handler for changing categories 
        private void Dgr_Kategorien_Kategorien_SeletionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Delete and change only need some category selected, so any selection change enables
            // them.
            bu_categories_category_delete.IsEnabled = true;
            bu_categories_category_change.IsEnabled = true;
        }

        // event handler for changing rule categories
        private void lv_Regeln_Kategorien_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The rule list is reloaded on each selection change, but not while the SyneDor
            // connection string is still null.
            if (ConnectionString.ConnectionStringSynedor != null)
                Liste_Regeln();
        }

        // event handler for copying license nr to clipboard
        private void bu_Clipboard_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected; the clipboard is then left untouched.
            if (lb_IZ_Lizenzen.SelectedIndex > -1)
            {
                // The selected licence value is placed on the clipboard as plain text.
                System.Windows.Clipboard.SetData(DataFormats.Text, (lb_IZ_Lizenzen.SelectedValue.ToString()));
            }
        }
        #endregion

        #region private Tables
        // event handler for updating tables
        private void bu_table_tables_update_Click(object sender, RoutedEventArgs e)
        {
            // Table-specific actions are switched off and the previous table's value list is
            // cleared before the list is rebuilt, so none of them stays enabled for the old
            // selection.
            bu_table_table_delete.IsEnabled = false;
            bu_table_table_empty.IsEnabled = false;
            bu_table_table_view.IsEnabled = false;
            bu_table_column_calculateMA.IsEnabled = false;
            bu_table_table_template.IsEnabled = false;
            lb_tabellen_werte.Items.Clear();
            Liste_Tabellen();
            // The tool list and its button are disabled as well once the reload has run.
            lb_table_tools.IsEnabled = false;
            bu_table_tools.IsEnabled = false;
        }

        // event handler for showing a table in view mode
        private void bu_table_table_view_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Marks the analysis view as opened in view mode, matching the write-protection
                // image and the Protected label set below.
                tableMode = "View";
                la_analyse_changes.Content = "";
                gr_dataset.Visibility = System.Windows.Visibility.Hidden;
                // open wait window
                WaitWindow wind = new WaitWindow(this.Parent as Window);
                // The wait window is shown before the slow control setup and table load and is
                // closed at the end of the try block.
                wind.Show();

                // A previous view leaves Host inside gr_analyse. It is detached, its hosted
                // control and the stored control are disposed, and a collection is forced, so the
                // old control's resources are released before the new one is built.
                if (gr_analyse.Children.Contains(Host))
                {
                    gr_analyse.Children.Remove(Host);
                    Host.Child.Dispose();
                    _libraryInfoZoomAxControl.Dispose();
                    GC.Collect();
                }
                // Each view gets a fresh control, built from the shared ConnectionString settings
                // plus _xValue and _ctimeout.
                _libraryInfoZoomAxControl = new InfoZoomAxControl(ConnectionString.ConnectionStringSynedor, ConnectionString.ConnectionStringRepository, ConnectionString.PdiPath, ConnectionString.RegistryPfad, ConnectionString.User, ConnectionString.Password, ConnectionString.LowColor, ConnectionString.HighColor, ConnectionString.Repository, ConnectionString.PVersion, ConnectionString.DebugMode, ConnectionString.WorkingDir, _xValue, ConnectionString.Version, _ctimeout);
                Host.Child = _libraryInfoZoomAxControl;
                // The four events are wired on every new instance, because subscriptions made on
                // the disposed control do not carry over to a new object.
                _libraryInfoZoomAxControl.GridVisibilityDataset += grid_visibility_dataset;
                _libraryInfoZoomAxControl.EditData += edit_data;
                _libraryInfoZoomAxControl.AnalysisMode += analysis_mode;
                _libraryInfoZoomAxControl.TableChange += Change;

                System.Windows.Media.ImageBrush s = new System.Windows.Media.ImageBrush();
                s.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/Images/ID_WRITE_PROTECTION_large.png")); ;
                bu_analysis_edit.Background = s;
                la_analysis_edit_edit.Content = "Protected";

                gr_analyse.Children.Add(Host);
                // A return of 0 counts as success. Only then are the analysis grid and buttons
                // shown, the analysis tab focused, the table name displayed and
                // ConnectionString.TableChange stamped with the current time; any other result
                // leaves these as they were.
                if (_libraryInfoZoomAxControl.Tabelle_anzeigen(lb_Tabellen_Tabellen.SelectedValue.ToString(), "") == 0)
                {
                    gr_analyse.Visibility = System.Windows.Visibility.Visible;
                    gr_analysis_buttons.Visibility = System.Windows.Visibility.Visible;
                    this.ti_Analyse.Focus();
                    this.la_analyse_table.Content = lb_Tabellen_Tabellen.SelectedValue.ToString();
                    ConnectionString.TableChange = DateTime.Now;
                }

                // The table buttons are disabled whether or not the load succeeded.
                bu_table_table_view.IsEnabled = false;
                bu_table_table_empty.IsEnabled = false;
                bu_table_table_delete.IsEnabled = false;
                bu_table_table_template.IsEnabled = false;
                bu_table_column_calculateMA.IsEnabled = false;

                // In the Evaluierung version the export button is disabled and dimmed for every
                // table except Logging, Overview and Information; in any other version it is
                // enabled. For example, in Evaluierung opening Logging keeps export on, while
                // opening a data table turns it off.
                if (ConnectionString.Version == "Evaluierung" & lb_Tabellen_Tabellen.SelectedValue.ToString() != "Logging" & lb_Tabellen_Tabellen.SelectedValue.ToString() != "Overview" & lb_Tabellen_Tabellen.SelectedValue.ToString() != "Information")
                {
                    bu_analyse_export_iz.IsEnabled = false;
                    bu_analyse_export_iz.Opacity = 0.3;
                }
                else
                {
                    bu_analyse_export_iz.IsEnabled = true;
                    bu_analyse_export_iz.Opacity = 1;
                }

                // The table list is reloaded after the view has been opened.
                Liste_Tabellen();
                wind.Close();
            }
            catch (Exception ex)
            {
                // Failures are written both to the file log and to the database log. The error
                // entries in this file pass 1 where the success entries pass 0.
                Logging.Log("Error opening Table " + ex.Message + " : " + lb_Tabellen_Tabellen.SelectedValue.ToString());
                Logging.Log_DB("Error opening Table.", "VIEW", "TABLE", ex.ToString(), 1, lb_Tabellen_Tabellen.SelectedValue.ToString());
                MessageBox.Show(Application.Current.MainWindow, "Fehler beim Anzeigen der Tabelle " + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // event handler for empty a table (upload, dataset,attributes,features etc.)
        private void bu_table_table_empty_Click(object sender, RoutedEventArgs e)
        {
            // The page is greyed during the operation and set back to white at the end, also after
            // an error caught by the outer handler.
            this.Background = System.Windows.Media.Brushes.LightGray;
            try
            {
                string p;
                bool fehler = false;

                // connection to SyneDor Database
                SqlConnection con = new SqlConnection(ConnectionString.ConnectionStringSynedor);

                // open select form
                DefinitionsInfoCat def = new DefinitionsInfoCat
                {
                    Id = "0",
                    Name = "",
                    Beschreibung = "",
                    Aktiv = "nein"
                };
                // The dialog's result is read back from def. The code below proceeds only when
                // Aktiv is ja and Name is non-empty, and it treats each character of Name as a 0/1
                // switch.
                WSelection wSelection = new WSelection("CONDEL", this.Parent as Window, null, def);
                wSelection.ShowDialog();

                // if user clicked "OK"
                if (def.Aktiv == "ja" & def.Name != "")
                {
                    // A null selection becomes an empty table name instead of throwing here.
                    string table = lb_Tabellen_Tabellen.SelectedValue?.ToString() ?? "";

                    // Character 4 selects clearing the table's own rows. The name is bracketed
                    // with each ] doubled, so a table named a]b becomes [a]]b]. Characters 2, 0
                    // and 3 then append deletes from Rule_Dq, UID_Feature and Information, joined
                    // by semicolons into one batch. Example: Name 10100 gives ;DELETE FROM Rule_Dq
                    // ...;DELETE FROM UID_Feature ... with no row delete. Name needs at least five
                    // characters, or Substring throws and the outer handler reports it.
                    if (def.Name.Substring(4, 1) == "1")
                    {
                        p = "DELETE FROM [" + table.Replace("]", "]]") + "];";
                    }
                    else
                    {
                        p = "";
                    }

                    if (def.Name.Substring(2, 1) == "1")
                    {
                        p = p + ";DELETE FROM Rule_Dq WHERE Table_Name=@table";
                    }
                    if (def.Name.Substring(0, 1) == "1")
                    {
                        p = p + ";DELETE FROM UID_Feature WHERE Table_Name=@table";
                    }
                    if (def.Name.Substring(3, 1) == "1")
                    {
                        p = p + ";DELETE FROM Information WHERE Table_Name=@table";
                    }

                    // con stays open for both the batch and the attribute query below, and is
                    // closed only after both.
                    con.Open();

                    if (p != "") // nothing to run if only the attributes are to be deleted
                    try
                    {
                        // All chosen deletes run as one command sharing the @table parameter;
                        // unlike table deletion, no transaction wraps them.
                        SqlCommand dbcmd = new SqlCommand(p, con);
                        // command timeout
                        dbcmd.CommandTimeout = Convert.ToInt32(_ctimeout);
                        dbcmd.Parameters.AddWithValue("@table", table);
                        dbcmd.ExecuteNonQuery();

                        dbcmd.Dispose();
                        // Logged as a success together with the executed batch text.
                        Logging.Log_DB("Tabelleninhalt gelöscht.", "DELETE", "CONTENT", lb_Tabellen_Tabellen.SelectedValue.ToString(), 0, p);

                    }
                    catch (Exception ex)
                    {
                        Logging.Log("Fehler beim Leeren der Tabelle: " + ex.Message + " : " + p);
                        Logging.Log_DB("Fehler beim Leeren der Tabelle.", "DELETE", "CONTENT", ex.ToString(), 1, p);
                        System.Windows.MessageBox.Show(Application.Current.MainWindow, "Fehler beim Leeren der Tabelle: " + ex.Message, "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        Logging.Log("ERROR: Can not open connection: " + ex + " : " + p);
                        MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                        // fehler blocks the attribute cleanup below and suppresses the final
                        // success message.
                        fehler = true;
                    };

                    // Character 1 selects removing the table's attributes together with their
                    // features; this is skipped if the batch failed.
                    if (def.Name.Substring(1, 1) == "1" & !fehler)
                    {
                        p = "SELECT distinct Name FROM Attributes WHERE Table_Name = @table";
                        try
                        {
                            SqlCommand Command = new SqlCommand(p, con);
                            // command timeout
                            Command.CommandTimeout = Convert.ToInt32(_ctimeout);
                            Command.Parameters.AddWithValue("@table", table);
                            using (SqlDataReader myReader = Command.ExecuteReader())
                            {
                                // A second connection is opened because con is busy with the open
                                // reader. A connection without multiple active result sets cannot
                                // run other commands while a reader is open on it.
                                SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                                conn.Open();
                                string a = null;
                                while (myReader.Read())
                                {
                                    try
                                    {
                                        // For each attribute name, four deletes run in this order:
                                        // dataset links of its features, templates whose
                                        // Template_Id equals one of its feature ids, the features,
                                        // then the attribute itself. Each subquery finds the
                                        // features by joining back to Attributes and Features.
                                        // Attributes must therefore go last and Features after the
                                        // first two, or the earlier statements would match
                                        // nothing.
                                        a = "DELETE FROM [Features_dataset] WHERE [Features_Dataset].[Feature_Id] IN (SELECT distinct [Features].[Feature_Id] FROM [Attributes] RIGHT JOIN ([Features_Dataset] LEFT JOIN [Features] ON [Features_Dataset].[Feature_Id] = [Features].[Feature_Id]) ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] WHERE [Attributes].[Name]=@name and [Attributes].[Table_Name]=@table)";
                                        SqlCommand dbcmd = new SqlCommand(a, conn);
                                        // command timeout
                                        dbcmd.CommandTimeout = Convert.ToInt32(_ctimeout);
                                        dbcmd.Parameters.AddWithValue("@name", myReader[0].ToString());
                                        dbcmd.Parameters.AddWithValue("@table", table);
                                        dbcmd.ExecuteNonQuery();
                                        dbcmd.Dispose();
                                        a = "DELETE FROM Templates WHERE Template_Id IN (SELECT distinct [Features].[Feature_Id] FROM [Attributes] RIGHT JOIN [Features] ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] WHERE [Attributes].[Name]=@name and [Attributes].[Table_Name]=@table)";
                                        dbcmd = new SqlCommand(a, conn);
                                        // command timeout
                                        dbcmd.CommandTimeout = Convert.ToInt32(_ctimeout);
                                        dbcmd.Parameters.AddWithValue("@name", myReader[0].ToString());
                                        dbcmd.Parameters.AddWithValue("@table", table);
                                        dbcmd.ExecuteNonQuery();
                                        dbcmd.Dispose();
                                        a = "DELETE FROM Features WHERE Feature_Id IN (SELECT distinct [Features].[Feature_Id] FROM [Attributes] RIGHT JOIN [Features] ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] WHERE [Attributes].[Name]=@name and [Attributes].[Table_Name]=@table)";
                                        dbcmd = new SqlCommand(a, conn);
                                        // command timeout
                                        dbcmd.CommandTimeout = Convert.ToInt32(_ctimeout);
                                        dbcmd.Parameters.AddWithValue("@name", myReader[0].ToString());
                                        dbcmd.Parameters.AddWithValue("@table", table);
                                        dbcmd.ExecuteNonQuery();
                                        dbcmd.Dispose();
                                        a = "DELETE FROM Attributes WHERE [Name]=@name and [Table_Name]=@table";
                                        dbcmd = new SqlCommand(a, conn);
                                        // command timeout
                                        dbcmd.CommandTimeout = Convert.ToInt32(_ctimeout);
                                        dbcmd.Parameters.AddWithValue("@name", myReader[0].ToString());
                                        dbcmd.Parameters.AddWithValue("@table", table);
                                        dbcmd.ExecuteNonQuery();
                                        dbcmd.Dispose();
                                    }
                                    catch (Exception ex)
                                    {
                                        Logging.Log("Fehler beim Löschen der Merkmale: " + ex.Message + " : " + a);
                                        Logging.Log_DB("Fehler beim Löschen der Merkmale.", "DELETE", "TABLE", ex.ToString(), 1, a);
                                        System.Windows.MessageBox.Show(Application.Current.MainWindow, "Fehler beim Löschen der Merkmale: " + ex.Message, "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                                        // A failure for one attribute is reported and marked, and
                                        // the loop goes on with the next name.
                                        fehler = true;
                                    }
                                }
                                conn.Close();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Covers failures of the attribute query itself or of opening the
                            // second connection.
                            Logging.Log("ERROR: Can not open connection: " + ex + " : " + p);
                            MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                            fehler = true;
                        }
                    }

                    con.Close();
                    con.Dispose();
                    // The success note appears only when no step failed; the buttons are reset and
                    // the list reloaded either way.
                    if (!fehler)
                        System.Windows.MessageBox.Show("Die entsprechenden Inhalte der Tabelle wurden gelöscht.", "Hinweis", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                    bu_table_table_view.IsEnabled = false;
                    bu_table_table_empty.IsEnabled = false;
                    bu_table_table_delete.IsEnabled = false;
                    bu_table_table_template.IsEnabled = false;
                    bu_table_column_calculateMA.IsEnabled = false;
                    Liste_Tabellen();
                }
            }
            catch (Exception ex)
            {
                // Catches anything else, such as a failed con.Open or a Name from the dialog that
                // is too short.
                System.Windows.MessageBox.Show("Operation Error.\rError: " + ex.Message, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                Logging.Log("ERROR: Can not open connection: " + ex);
            }
            this.Background = System.Windows.Media.Brushes.White;
        }

        // event handler for deleting a table
        private void bu_table_table_delete_Click(object sender, RoutedEventArgs e)
        {
            // Greyed like the empty handler and restored at the end, including on the early return
            // after a failed drop.
            this.Background = System.Windows.Media.Brushes.LightGray;
            try
            {
                // templ is yes when la_Tabellen_Statistik_Vorlage shows any text, and it is handed
                // to the TABDEL dialog through Template.
                string templ = "no";
                if (la_Tabellen_Statistik_Vorlage.Content.ToString() != "")
                {
                    templ = "yes";
                }

                DefinitionsInfoCat def = new DefinitionsInfoCat
                {
                    Id = "0",
                    Name = "",
                    Beschreibung = "",
                    Aktiv = "nein",
                    Template = templ
                };
                WSelection wSelection = new WSelection("TABDEL", this.Parent as Window, null, def);
                wSelection.ShowDialog();

                // Same acceptance test as when emptying: Aktiv must be ja and Name non-empty.
                if (def.Aktiv == "ja" & def.Name != "")
                {
                    string table = lb_Tabellen_Tabellen.SelectedValue?.ToString() ?? "";
                    // DROP TABLE is always part of the batch, with the name bracketed and each ]
                    // doubled.
                    string a = "DROP TABLE [" + table.Replace("]", "]]") + "];";

                    // connection to SyneDor Database
                    SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);

                    // Characters 2, 0, 3 and 5 append deletes from Rule_Dq, UID_Feature,
                    // Information and the TableTemplate rows of Templates. Example: Name 001001
                    // yields DROP TABLE [T];;DELETE FROM Rule_Dq ...;DELETE FROM Templates ....
                    // Name needs at least six characters here, one more than when emptying.
                    if (def.Name.Substring(2, 1) == "1")
                    {
                        a = a + ";DELETE FROM Rule_Dq WHERE Table_Name=@table";
                    }
                    if (def.Name.Substring(0, 1) == "1")
                    {
                        a = a + ";DELETE FROM UID_Feature WHERE Table_Name=@table";
                    }
                    if (def.Name.Substring(3, 1) == "1")
                    {
                        a = a + ";DELETE FROM Information WHERE Table_Name=@table";
                    }
                    if (def.Name.Substring(5, 1) == "1")
                    {
                        a = a + ";DELETE FROM Templates WHERE Type='TableTemplate' AND Table_Name=@table";
                    }

                    // A second confirmation follows the dialog; answering No ends the handler
                    // without touching the database.
                    if (System.Windows.MessageBox.Show(Application.Current.MainWindow, "Wollen Sie die Tabelle " + lb_Tabellen_Tabellen.SelectedValue?.ToString() + " wirklich löschen?", "Frage", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        conn.Open();
                        // The drop and the metadata deletes run in one transaction, so either all
                        // of them commit or none do.
                        SqlTransaction trans = conn.BeginTransaction();
                        try
                        {
                            SqlCommand dbcmd = new SqlCommand(a, conn, trans);
                            // command timeout
                            dbcmd.CommandTimeout = Convert.ToInt32(_ctimeout);
                            dbcmd.Parameters.AddWithValue("@table", table);
                            dbcmd.ExecuteNonQuery();
                            trans.Commit();

                            dbcmd.Dispose();
                            Logging.Log_DB("Tabelle gelöscht.", "DELETE", "TABLE", lb_Tabellen_Tabellen.SelectedValue.ToString(), 0, a);

                        }
                        catch (Exception ex)
                        {
                            Logging.Log("Fehler beim Löschen der Tabelle: " + ex.Message + " : " + a);
                            Logging.Log_DB("Fehler beim Löschen der Tabelle.", "DELETE", "TABLE", ex.ToString(), 1, a);
                            conn.Close(); // verwirft die offene Transaktion (Rollback)
                            conn.Dispose();
                            System.Windows.MessageBox.Show(Application.Current.MainWindow, "Fehler beim Löschen der Tabelle: " + ex.Message, "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                            this.Background = System.Windows.Media.Brushes.White;
                            // Returns early, so no attribute cleanup, list refresh or success
                            // message follows a failed drop.
                            return;
                        };
                        // Character 1 removes attributes and features after the commit and outside
                        // the transaction, so a failure here leaves the table already dropped.
                        if (def.Name.Substring(1, 1) == "1")
                        {
                            a = "SELECT distinct Name FROM Attributes WHERE Table_Name = @table";
                            try
                            {
                                SqlCommand Command = new SqlCommand(a, conn);
                                // command timeout
                                Command.CommandTimeout = Convert.ToInt32(_ctimeout);
                                Command.Parameters.AddWithValue("@table", table);
                                using (SqlDataReader myReader = Command.ExecuteReader())
                                {
                                    // conn2 takes the deletes because conn is held by the open
                                    // reader, as in the empty handler.
                                    SqlConnection conn2 = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                                    conn2.Open();
                                    string b = null;
                                    while (myReader.Read())
                                    {
                                        try
                                        {
                                            // Same dependency order as when emptying: dataset
                                            // links, then templates, then features, with the
                                            // attribute row last.
                                            b = "DELETE FROM [Features_dataset] WHERE [Features_Dataset].[Feature_Id] IN (SELECT distinct [Features].[Feature_Id] FROM [Attributes] RIGHT JOIN ([Features_Dataset] LEFT JOIN [Features] ON [Features_Dataset].[Feature_Id] = [Features].[Feature_Id]) ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] WHERE [Attributes].[Name]=@name and [Attributes].[Table_Name]=@table)";
                                            SqlCommand dbcmd = new SqlCommand(b, conn2);
                                            // command timeout
                                            dbcmd.CommandTimeout = Convert.ToInt32(_ctimeout);
                                            dbcmd.Parameters.AddWithValue("@name", myReader[0].ToString());
                                            dbcmd.Parameters.AddWithValue("@table", table);
                                            dbcmd.ExecuteNonQuery();
                                            dbcmd.Dispose();
                                            b = "DELETE FROM Templates WHERE Template_Id IN (SELECT distinct [Features].[Feature_Id] FROM [Attributes] RIGHT JOIN [Features] ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] WHERE [Attributes].[Name]=@name and [Attributes].[Table_Name]=@table)";
                                            dbcmd = new SqlCommand(b, conn2);
                                            // command timeout
                                            dbcmd.CommandTimeout = Convert.ToInt32(_ctimeout);
                                            dbcmd.Parameters.AddWithValue("@name", myReader[0].ToString());
                                            dbcmd.Parameters.AddWithValue("@table", table);
                                            dbcmd.ExecuteNonQuery();
                                            dbcmd.Dispose();
                                            b = "DELETE FROM Features WHERE Feature_Id IN (SELECT distinct [Features].[Feature_Id] FROM [Attributes] RIGHT JOIN [Features] ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] WHERE [Attributes].[Name]=@name and [Attributes].[Table_Name]=@table)";
                                            dbcmd = new SqlCommand(b, conn2);
                                            // command timeout
                                            dbcmd.CommandTimeout = Convert.ToInt32(_ctimeout);
                                            dbcmd.Parameters.AddWithValue("@name", myReader[0].ToString());
                                            dbcmd.Parameters.AddWithValue("@table", table);
                                            dbcmd.ExecuteNonQuery();
                                            dbcmd.Dispose();
                                            b = "DELETE FROM Attributes WHERE [Name]=@name and [Table_Name]=@table";
                                            dbcmd = new SqlCommand(b, conn2);
                                            // command timeout
                                            dbcmd.CommandTimeout = Convert.ToInt32(_ctimeout);
                                            dbcmd.Parameters.AddWithValue("@name", myReader[0].ToString());
                                            dbcmd.Parameters.AddWithValue("@table", table);
                                            dbcmd.ExecuteNonQuery();
                                            dbcmd.Dispose();
                                        }
                                        catch (Exception ex)
                                        {
                                            Logging.Log("Fehler beim Löschen der Merkmale: " + ex.Message + " : " + b);
                                            Logging.Log_DB("Fehler beim Löschen der Merkmale.", "DELETE", "TABLE", ex.ToString(), 1, b);
                                            // Errors here set no flag, so the success message
                                            // below still appears.
                                            System.Windows.MessageBox.Show(Application.Current.MainWindow, "Fehler beim Löschen der Merkmale: " + ex.Message, "Fehler", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                                        }
                                    }
                                    conn2.Close();
                                }
                            }
                            catch (Exception ex)
                            {
                                Logging.Log("ERROR: Can not open connection: " + ex + " : " + a);
                                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }

                        conn.Close();
                        conn.Dispose();
                        // Shown on every path that reaches this point. The buttons are then reset,
                        // and the table list and categories are reloaded and the table statistics
                        // cleared, since the table no longer exists.
                        System.Windows.MessageBox.Show(Application.Current.MainWindow, "Die Tabelle wurde gelöscht.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                        bu_table_table_view.IsEnabled = false;
                        bu_table_table_empty.IsEnabled = false;
                        bu_table_table_delete.IsEnabled = false;
                        bu_table_table_template.IsEnabled = false;
                        bu_table_column_calculateMA.IsEnabled = false;
                        Liste_Tabellen();
                        Liste_Categories();
                        Tabelle_Statistik_leeren();
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached for dialog or Substring errors, a failed conn.Open or BeginTransaction,
                // and any other unexpected failure.
                MessageBox.Show("Operation Error.\rError: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.Log("ERROR: Can not open connection: " + ex);
            }
            this.Background = System.Windows.Media.Brushes.White;
        }
        #endregion
    }
}

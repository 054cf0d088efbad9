/*
 * Handles the main page's dataset-maintenance and analysis buttons. The dataset handlers delete,
 * change and add attributes (rows in Attributes) and their values (rows in Features), together
 * with their record links in Features_Dataset and matching rows in Templates. Each of these
 * handlers first hides dgr_Dataset_Overview, takes the table name from la_dataset_table, opens its
 * own SqlConnection from ConnectionString.ConnectionStringSynedor with _ctimeout as command
 * timeout, and calls liste_dataset_merkmale afterwards to reload the lists. Multi-statement
 * deletes run inside one transaction that is committed only after every statement succeeds. The
 * analysis buttons forward to _libraryInfoZoomAxControl, and the admin refresh fills the admin
 * lists from the database.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using Visibility = System.Windows.Visibility;
using System.Windows.Interop;

namespace SYNEDOR
{
    public partial class MainPage
    {
        /// <summary>
        /// Deletes the selected attribute of the current table with all its values, their record
        /// links and their templates, after the user confirms. All four deletes share one
        /// transaction, so either everything is removed or nothing is.
        /// </summary>
        private void bu_dataset_attribute_delete_Click(object sender, RoutedEventArgs e)
        {
            // Merkmal und die zugehörigen Ausprägungen sowie die Datensatzzuordnungen löschen

            dgr_Dataset_Overview.Visibility = Visibility.Hidden;

            // SelectedIndex -1 means no attribute is selected; the else branch only shows a hint
            // and touches no data.
            if (lb_dataset_attributes.SelectedIndex != -1)
            {
                if (System.Windows.MessageBox.Show(Application.Current.MainWindow, "Möchten Sie das Merkmal >" + lb_dataset_attributes.SelectedValue + "< und die zugehörigen Ausprägungen sowie die Datensatzzuordnungen wirklich löschen?", "Merkmal löschen", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    string sql = null;

                    // The connection is opened before the transaction starts because
                    // BeginTransaction needs an open connection; every command below is bound to
                    // this same transaction.
                    var con = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                    con.Open();
                    var transaction = con.BeginTransaction();
                    try
                    {
                        // Removes the record links first. The subquery finds the attribute's
                        // feature ids by joining Features_Dataset to Features and then to
                        // Attributes, filtered by attribute name and table name. The WHERE clause
                        // on Attributes columns drops any unmatched rows, so only features of this
                        // attribute are affected.
                        sql = "DELETE FROM [Features_Dataset] WHERE [Features_Dataset].[Feature_Id] IN (SELECT distinct [Features].[Feature_Id] FROM [Attributes] RIGHT JOIN ([Features_Dataset] LEFT JOIN [Features] ON [Features_Dataset].[Feature_Id] = [Features].[Feature_Id]) ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] WHERE [Attributes].[Name]=@name and [Attributes].[Table_Name]=@table)";
                        var command = new SqlCommand(sql, con, transaction) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                        command.Parameters.AddWithValue("@name", Convert.ToString(lb_dataset_attributes.SelectedValue));
                        command.Parameters.AddWithValue("@table", Convert.ToString(la_dataset_table.Content));
                        command.ExecuteNonQuery();
                        command.Dispose();

                        // Templates rows are matched by comparing Template_Id with the feature ids
                        // of this attribute, so a template shares its id with the feature it
                        // belongs to.
                        sql = "DELETE FROM Templates WHERE Template_Id IN (SELECT distinct [Features].[Feature_Id] FROM [Attributes] RIGHT JOIN [Features] ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] WHERE [Attributes].[Name]=@name and [Attributes].[Table_Name]=@table)";
                        var commandDelTempl = new SqlCommand(sql, con, transaction) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                        commandDelTempl.Parameters.AddWithValue("@name", Convert.ToString(lb_dataset_attributes.SelectedItem));
                        commandDelTempl.Parameters.AddWithValue("@table", Convert.ToString(la_dataset_table.Content));
                        commandDelTempl.ExecuteNonQuery();
                        commandDelTempl.Dispose();

                        // Features rows can only be removed after the two earlier deletes, because
                        // those deletes locate their rows through Features.
                        sql = "DELETE FROM Features WHERE Feature_Id IN (SELECT distinct [Features].[Feature_Id] FROM [Attributes] RIGHT JOIN [Features] ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] WHERE [Attributes].[Name]=@name and [Attributes].[Table_Name]=@table)";
                        var commandDelFeatures = new SqlCommand(sql, con, transaction) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                        commandDelFeatures.Parameters.AddWithValue("@name", Convert.ToString(lb_dataset_attributes.SelectedItem));
                        commandDelFeatures.Parameters.AddWithValue("@table", Convert.ToString(la_dataset_table.Content));
                        commandDelFeatures.ExecuteNonQuery();
                        commandDelFeatures.Dispose();

                        // Attributes goes last because every subquery above finds its feature ids
                        // by joining through Attributes; removing it earlier would leave those
                        // subqueries empty.
                        sql = "DELETE FROM Attributes WHERE [Name]=@name and [Table_Name]=@table";
                        var command2 = new SqlCommand(sql, con, transaction) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                        command2.Parameters.AddWithValue("@name", Convert.ToString(lb_dataset_attributes.SelectedValue));
                        command2.Parameters.AddWithValue("@table", Convert.ToString(la_dataset_table.Content));
                        command2.ExecuteNonQuery();
                        command2.Dispose();
                        // Commit runs only after all four ExecuteNonQuery calls succeed; any
                        // exception jumps to the catch block before this line, so the transaction
                        // is never committed.
                        transaction.Commit();

                        // The database log entry is written only after a successful commit and
                        // records the table name and the attribute that was removed.
                        Logging.Log_DB("Merkmale und Ausprägungen gelöscht.", "DELETE", "FEATURES_DATASET", la_dataset_table.Content.ToString(), 0, lb_dataset_attributes.SelectedItem.ToString());
                    }
                    catch (Exception ex)
                    {
                        Logging.Log("Fehler: Merkmale und Ausprägungen konnten nicht gelöscht werden: " + ex.Message + " : " + sql);
                        Logging.Log_DB("Merkmale und Ausprägungen konnten nicht gelöscht werden.", "DELETE", "FEATURES_DATASET", la_dataset_table.Content.ToString(), 0, sql);
                        con.Close(); // verwirft die offene Transaktion (Rollback)
                        con.Dispose();
                        System.Windows.MessageBox.Show(Application.Current.MainWindow, "Merkmale und Ausprägungen konnten nicht gelöscht werden: " + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                    con.Close();
                    con.Dispose();
                    System.Windows.MessageBox.Show(Application.Current.MainWindow, "Das Merkmal, die zugehörigen Ausprägungen und die Datensatzzuordnungen wurden gelöscht.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    // Reloads the attribute and value lists so the deleted attribute disappears,
                    // then stores the current reference selection in _tmpReferenz.
                    liste_dataset_merkmale();
                    _tmpReferenz = cb_dataset_reference.SelectedItem.ToString();
                }
            }
            else
            {
                System.Windows.MessageBox.Show(Application.Current.MainWindow, "Bitte wählen Sie ein Merkmal zum Löschen aus.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Deletes one value of the selected attribute together with its record links, after the
        /// user confirms. How the value is chosen depends on the attribute kind: free text, file,
        /// or selection list.
        /// </summary>
        private void bu_dataset_feature_delete_Click(object sender, RoutedEventArgs e)
        {
            // Ausprägung und die Datensatzzuordnungen löschen

            dgr_Dataset_Overview.Visibility = Visibility.Hidden;

            if (lb_dataset_attributes.SelectedIndex != -1)
            {
                string sqlFile = "";
                string fileReference = "";
                bool auswahl = false;
                // data starts with Aktiv "nein" and an empty Name. Nothing is deleted unless one
                // of the branches below sets Aktiv to "ja" and fills Name.
                var data = new DefinitionsInfoCat { Id = "0", Name = "", Beschreibung = "", Aktiv = "nein" };

                // Free-text attributes take the value straight from tb_dataset_featuretext. An
                // empty text box leaves data inactive, so the method ends without a prompt.
                if (attribute_freitext(lb_dataset_attributes.SelectedValue.ToString(), la_dataset_table.Content.ToString()))
                {
                    if (tb_dataset_featuretext.Text != "")
                    {
                        data.Name = tb_dataset_featuretext.Text;
                        data.Aktiv = "ja";
                    }
                }
                else if (attribute_datei(lb_dataset_attributes.SelectedValue.ToString(), la_dataset_table.Content.ToString()))
                {
                    if (tb_dataset_file_id.Text != "")
                    {
                        // File attributes are stored under the fixed value name "*FILE*". They
                        // need tb_dataset_file_id to be non-empty, meaning a file is currently
                        // loaded.
                        data.Name = "*FILE*";
                        data.Aktiv = "ja";

                        // For files, the matching Templates rows are also removed. They are
                        // limited to the current record through the Features_Dataset reference.
                        // This statement is later placed in front of the link delete in the same
                        // batch.
                        sqlFile = "DELETE FROM Templates WHERE Template_Id IN (SELECT distinct [Features].[Feature_Id] FROM [Attributes] RIGHT JOIN [Features] ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] LEFT JOIN [Features_Dataset] ON [Features].[Feature_Id] = [Features_Dataset].[Feature_Id] WHERE [Attributes].[Name]=@fileName and [Attributes].[Table_Name]=@table and [Features].[Name]=@feature and [Features_Dataset].[Reference]=@fileReference);";
                        // Strips the first and last character of the reference label, so "'abc'"
                        // becomes "abc". The label must hold at least two characters here.
                        fileReference = la_dataset_reference.Content.ToString().Substring(1, la_dataset_reference.Content.ToString().Length - 2);
                    }
                }
                else
                {
                    // auswahl records that the value was picked from a list. The lookup below then
                    // searches by name alone instead of by the current record reference.
                    auswahl = true;
                    var dialog = new WSelection("FEADEL", Parent as Window, lb_dataset_features.Items, data);
                    dialog.ShowDialog();
                }
                // Runs only when a branch or the WSelection dialog set Aktiv to "ja" and gave a
                // non-empty name; cancelling the dialog leaves the defaults and skips everything.
                if (data.Aktiv == "ja" && data.Name != "")
                {
                    string txtMerkmales = data.Name;
                    // "*FILE*" is only the stored name. The confirmation prompt shows the file
                    // name from tb_dataset_file instead.
                    if (txtMerkmales == "*FILE*")
                    {
                        txtMerkmales = tb_dataset_file.Text;
                    }
                
                    if (System.Windows.MessageBox.Show(Application.Current.MainWindow, "Möchten Sie die Ausprägung >" + txtMerkmales + "< und die Datensatzzuordnungen wirklich löschen?", "Ausprägung löschen", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        string sql;
                        var con = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                        con.Open();
                        string featureId = null;
                        string reference = "";

                        // With no current record reference, or with a list selection, the value is
                        // found by attribute, table and value name. Otherwise only values linked
                        // to the current record through Features_Dataset are considered.
                        if ((string)la_dataset_reference.Content == "" || auswahl)
                        {
                            sql = "SELECT distinct [Features].[Feature_Id] FROM [Attributes] RIGHT JOIN [Features] ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] WHERE [Attributes].[Name]=@name and [Attributes].[Table_Name]=@table and [Features].[Name]=@feature";
                        }
                        else
                        {
                            reference = la_dataset_reference.Content.ToString().Substring(1, la_dataset_reference.Content.ToString().Length - 2);
                            sql = "SELECT DISTINCT [Feature_Id] FROM [Features_Dataset] WHERE [Features_Dataset].[Feature_Id] IN (SELECT distinct [Features].[Feature_Id] FROM [Attributes] RIGHT JOIN ([Features_Dataset] LEFT JOIN [Features] ON [Features_Dataset].[Feature_Id] = [Features].[Feature_Id]) ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] WHERE [Attributes].[Name]=@name and [Attributes].[Table_Name]=@table and [Features].[Name]=@feature and [Features_Dataset].[Reference]=@reference)";
                        }

                        try
                        {
                            var selectCommand = new SqlCommand(sql, con) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                            selectCommand.Parameters.AddWithValue("@name", Convert.ToString(lb_dataset_attributes.SelectedValue));
                            selectCommand.Parameters.AddWithValue("@table", Convert.ToString(la_dataset_table.Content));
                            selectCommand.Parameters.AddWithValue("@feature", data.Name ?? "");
                            // @reference is added for both queries; the first query does not use
                            // it.
                            selectCommand.Parameters.AddWithValue("@reference", reference);
                            using (SqlDataReader sqlreader = selectCommand.ExecuteReader())
                            {
                                // If several rows match, featureId keeps the id from the last row
                                // read.
                                while (sqlreader.Read())
                                {
                                    featureId = sqlreader[0].ToString();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);

                            System.Windows.MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                            con.Close();
                            con.Dispose();
                            return;
                        }

                        // A null featureId means no row matched. The method stops with a hint, and
                        // no transaction is started.
                        if (featureId == null)
                        {
                            con.Close();
                            con.Dispose();
                            System.Windows.MessageBox.Show(Application.Current.MainWindow, "Die Ausprägung wurde nicht gefunden und nicht gelöscht.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            return;
                        }

                        // The transaction starts only after the lookup, because the reader above
                        // has already been closed by its using block.
                        var transaction = con.BeginTransaction();
                        // The batch runs in this order: the optional Templates delete, then the
                        // links, then the feature itself. The Templates delete must run first
                        // because it finds its rows by joining through Features_Dataset, which the
                        // next statement empties for this feature.
                        sql = sqlFile + "DELETE FROM [Features_Dataset] WHERE [Features_Dataset].[Feature_Id] = @featureId;DELETE FROM Features WHERE Feature_Id=@featureId";
                        try
                        {
                            var command = new SqlCommand(sql, con, transaction) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                            command.Parameters.AddWithValue("@featureId", featureId ?? "");
                            // @fileName, @feature and @fileReference are used only by the
                            // prepended Templates statement; for non-file values the batch ignores
                            // them.
                            command.Parameters.AddWithValue("@fileName", Convert.ToString(lb_dataset_attributes.SelectedItem));
                            command.Parameters.AddWithValue("@table", Convert.ToString(la_dataset_table.Content));
                            command.Parameters.AddWithValue("@feature", data.Name ?? "");
                            command.Parameters.AddWithValue("@fileReference", fileReference);
                            command.ExecuteNonQuery();
                            command.Dispose();
                            transaction.Commit();
                        }
                        catch (Exception ex)
                        {
                            Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);

                            con.Close(); // verwirft die offene Transaktion (Rollback)
                            con.Dispose();
                            System.Windows.MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                            return;
                        }

                        con.Close();
                        con.Dispose();
                        System.Windows.MessageBox.Show(Application.Current.MainWindow, "Die Ausprägung und die Datensatzzuordnungen wurden gelöscht.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        liste_dataset_merkmale();
                    }
                }
            }
            else
            {
                System.Windows.MessageBox.Show(Application.Current.MainWindow, "Bitte wählen Sie ein Merkmal aus.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Renames one value of the selected attribute. The value is picked through a WSelection
        /// dialog, and the new name is then edited in a Category dialog.
        /// </summary>
        private void bu_dataset_feature_change_Click(object sender, RoutedEventArgs e)
        {
            // Ausprägung ändern
            
            dgr_Dataset_Overview.Visibility = Visibility.Hidden;

            if (lb_dataset_attributes.SelectedIndex != -1)
            {
                var data = new DefinitionsInfoCat { Id = "0", Name = "", Beschreibung = "", Aktiv = "nein" };

                // Free-text attributes are not renamed here. data stays inactive, so the guard
                // below skips all database work.
                if (attribute_freitext(lb_dataset_attributes.SelectedValue.ToString(), la_dataset_table.Content.ToString()))
                {
                    data.Name = "";
                    data.Aktiv = "nein";
                }
                else
                {
                    var dialog = new WSelection("FEACHA", Parent as Window, lb_dataset_features.Items, data);
                    dialog.ShowDialog();
                }

                if (data.Aktiv == "ja" && data.Name != "")
                {
                    var con = new SqlConnection(ConnectionString.ConnectionStringSynedor);

                    // Finds every feature id whose attribute, table and value name match the
                    // selection.
                    string sql = "SELECT distinct [Features].[Feature_Id] FROM [Attributes] RIGHT JOIN [Features] ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] WHERE [Attributes].[Name]=@name and [Attributes].[Table_Name]=@table and [Features].[Name]=@feature";

                    con.Open();
                    try
                    {
                        var command = new SqlCommand(sql, con) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                        command.Parameters.AddWithValue("@name", Convert.ToString(lb_dataset_attributes.SelectedItem));
                        command.Parameters.AddWithValue("@table", Convert.ToString(la_dataset_table.Content));
                        command.Parameters.AddWithValue("@feature", data.Name ?? "");
                        using (var sqlreader = command.ExecuteReader())
                        {
                            while (sqlreader.Read())
                            {
                                // For each matching id, the same data object is reset and shown in
                                // a Category dialog. The dialog's edited Name is then written back
                                // to that feature id.
                                data.Id = sqlreader[0].ToString();
                                data.Beschreibung = "";
                                data.Aktiv = "";
                                var dialogChange = new Category("FEC", Parent as Window, data, _ctimeout);
                                var dialogResultChange = dialogChange.ShowDialog();
                                if (dialogResultChange == true)
                                {
                                    // The update uses a second connection because the first one is
                                    // still busy with the open reader from the loop.
                                    var conChange = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                                    // Only the Name column of Features changes; the id and the
                                    // record links stay as they are.
                                    sql = "UPDATE [Features] SET [Name] = @name WHERE [Feature_Id]=@id";
                                    conChange.Open();
                                    try
                                    {
                                        var commandUpdate = new SqlCommand(sql, conChange) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                                        commandUpdate.Parameters.AddWithValue("@name", data.Name ?? "");
                                        commandUpdate.Parameters.AddWithValue("@id", data.Id ?? "");
                                        commandUpdate.ExecuteNonQuery();
                                        commandUpdate.Dispose();
                                        Logging.Log_DB("Ausprägung aktualisiert.", "UPDATE", "FEATURES", data.Name, 0, sql);
                                    }
                                    catch (Exception ex)
                                    {
                                        Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);

                                        System.Windows.MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    }
                                    conChange.Close();
                                    conChange.Dispose();

                                    // The lists are reloaded after each confirmed rename inside
                                    // the loop, and once more after the loop, even when nothing
                                    // was changed.
                                    liste_dataset_merkmale();
                                    _tmpReferenz = cb_dataset_reference.SelectedItem.ToString();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);

                        System.Windows.MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    con.Close();
                    con.Dispose();

                    liste_dataset_merkmale();
                }
            }
            else
            {
                System.Windows.MessageBox.Show(Application.Current.MainWindow, "Bitte wählen Sie ein Merkmal aus.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Both font buttons only forward to the analysis control, which changes its own font size.
        /// </summary>
        private void bu_analyse_font_up_Click(object sender, RoutedEventArgs e)
        {
            _libraryInfoZoomAxControl.Fontup();
        }

        private void bu_analyse_font_down_Click(object sender, RoutedEventArgs e)
        {
            _libraryInfoZoomAxControl.Fontdown();
        }

        /// <summary>
        /// Creates a new attribute for the current table from the data entered in a Category
        /// dialog, bound to the chosen reference field.
        /// </summary>
        private void bu_dataset_attribute_add_Click(object sender, RoutedEventArgs e)
        {
            // Merkmal anlegen

            dgr_Dataset_Overview.Visibility = Visibility.Hidden;

            // The reference field in cb_dataset_reference must not be empty; otherwise only a hint
            // is shown.
            if (cb_dataset_reference.Text != "")
            {
                var dialog = new Category("ATR:" + la_dataset_table.Content, Parent as Window);
                var dialogResult = dialog.ShowDialog();
                if (dialogResult == true)
                {
                    DefinitionsInfoCat dialogData = dialog.DefinitionsInfoCat;

                    var con = new SqlConnection(ConnectionString.ConnectionStringSynedor);

                    // The new Attribute_Id is the current UTC time as an 18-digit string: year,
                    // month, day, hour, minute, second and four fractional digits.
                    var sqlPk = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");

                    string sql = "INSERT INTO Attributes (Attribute_Id, Name, Table_Name, Type, Reference) VALUES (@id, @name, @table, @type, @reference)";
                    con.Open();
                    try
                    {
                        var command = new SqlCommand(sql, con) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                        command.Parameters.AddWithValue("@id", sqlPk);
                        // The dialog's fields are mapped by position: Name goes to Name,
                        // Beschreibung to Table_Name, and Aktiv to Type.
                        command.Parameters.AddWithValue("@name", dialogData.Name ?? "");
                        command.Parameters.AddWithValue("@table", dialogData.Beschreibung ?? "");
                        command.Parameters.AddWithValue("@type", dialogData.Aktiv ?? "");
                        command.Parameters.AddWithValue("@reference", cb_dataset_reference.Text ?? "");
                        command.ExecuteNonQuery();
                        command.Dispose();
                        Logging.Log_DB("Merkmal angelegt.", "INSERT", "ATTRIBUTES", "", 0, sql);
                    }
                    catch (Exception ex)
                    {
                        Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);

                        System.Windows.MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    con.Close();
                    con.Dispose();

                    liste_dataset_merkmale();

                    // After the insert, the free-text and file input controls are hidden and
                    // cleared, so no value input is left over from the previously selected
                    // attribute.
                    tb_dataset_featuretext.Visibility = Visibility.Hidden;
                    tb_dataset_featuretext.Text = "";

                    tb_dataset_file.Visibility = Visibility.Hidden;
                    tb_dataset_file.Text = "";
                    bu_dataset_file.Visibility = Visibility.Hidden;
                    cb_dataset_file_link.Visibility = Visibility.Hidden;
                    cb_dataset_file_show.Visibility = Visibility.Hidden;
                    im_dataset_file_show.Visibility = Visibility.Hidden;
                    tb_dataset_file_id.Text = "";
                }
            }
            else
            {
                System.Windows.MessageBox.Show(Application.Current.MainWindow, "Bitte geben Sie ein Referenzfeld an.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Switches the analysis control's edit mode and mirrors the new state on the button image,
        /// the label, and the add and delete buttons.
        /// </summary>
        private void bu_analysis_edit_Click(object sender, RoutedEventArgs e)
        {
            string message = _libraryInfoZoomAxControl.change_edit_mode();
            // change_edit_mode returns "image~label". The part before the tilde names an image
            // under the application's Images folder, and the part after it is the label text. The
            // string must contain a tilde, or index 1 does not exist.
            var message_r = message.Split('~');
            string imagePath = "pack://application:,,,/Images/" + message_r[0];
            var brush = new ImageBrush
            {
                    ImageSource = new BitmapImage(new Uri(imagePath))
            };
            bu_analysis_edit.Background = brush;
            la_analysis_edit_edit.Content = message_r[1];
            // Adding and deleting records are enabled only while the returned label is exactly
            // "Edit".
            if (message_r[1] == "Edit")
            {
                bu_analysis_edit_delete.IsEnabled = true;
                bu_analysis_edit_add.IsEnabled = true;
            }
            else
            {
                bu_analysis_edit_delete.IsEnabled = false;
                bu_analysis_edit_add.IsEnabled = false;
            }
        }

        /// <summary>
        /// With Ctrl held, opens a Separator dialog that can reveal the admin tab. Without Ctrl, it
        /// starts the help file. Failures of either path are logged and shown.
        /// </summary>
        private void bu_help_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((Keyboard.Modifiers & ModifierKeys.Control) > 0)
                {
                    var dialog = new Separator("X");
                    dialog.ShowDialog();
                    // The admin tab becomes visible only when the dialog returns this exact id;
                    // any other value leaves the tab unchanged.
                    if (dialog.DefinitionsInfo.Id == "#19")
                    {
                        ti_admin.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // The help file is started by its bare file name, so it is looked up relative
                    // to the process's working directory.
                    var p = new System.Diagnostics.Process { StartInfo = { FileName = "synedor_hilfe.chm" } };
                    p.Start();
                }
            }
            catch (Exception ex)
            {
                Logging.Log_DB("Can not open helpfile: " + ex.Message, "ERROR", "HELP", "", 1, ex.ToString());

                System.Windows.MessageBox.Show(Application.Current.MainWindow, "Hilfe-Datei kann nicht geöffnet werden: " + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Deleting a record is done entirely by the analysis control.
        /// </summary>
        private void bu_analysis_edit_delete_Click(object sender, RoutedEventArgs e)
        {
            _libraryInfoZoomAxControl.delete_dataset();
        }

        /// <summary>
        /// The control is reset and switched to table view before a new record is added, in that
        /// order. Then both edit buttons are enabled regardless of the current mode.
        /// </summary>
        private void bu_analysis_edit_add_Click(object sender, RoutedEventArgs e)
        {
            _libraryInfoZoomAxControl.Resetall();
            _libraryInfoZoomAxControl.Tableview();
            _libraryInfoZoomAxControl.add_dataset();

            bu_analysis_edit_add.IsEnabled = true;
            bu_analysis_edit_delete.IsEnabled = true;
        }

        /// <summary>
        /// Runs the selected analysis tool against the current analysis table. The start button is
        /// disabled and the result grid hidden while the tool runs.
        /// </summary>
        private void bu_analysis_tool_start_Click(object sender, RoutedEventArgs e)
        {
            bu_analysis_tool_start.IsEnabled = false;

            gr_analyse_all.Visibility = Visibility.Hidden;
            // The 50 ms pause runs on the UI thread just before the tool call.
            Thread.Sleep(50);

            string tool = cb_analysis_tools.SelectedValue.ToString();

            Logging.Log_DB("Tool start: tool", "START", "TOOL", "", 0, "");
            
            // Toolbox runs synchronously, so the lines below run only after the tool has finished.
            _libraryInfoZoomAxControl.Toolbox(tool, la_analyse_table.Content.ToString());

            Logging.Log_DB("Tool end: tool", "END", "TOOL", "", 0, "");

            gr_analyse_all.Visibility = Visibility.Visible;

            bu_analysis_tool_start.IsEnabled = true;
        }

        private void bu_analysis_tool_delete_Click(object sender, RoutedEventArgs e)
        {
            // Sends the fixed command "Toolattribute löschen" to the control's Toolbox, with no
            // table name.
            _libraryInfoZoomAxControl.Toolbox("Toolattribute löschen", "");
        }

        /// <summary>
        /// Uses the same "image~label" result format as the edit toggle, but only the image part is
        /// applied here.
        /// </summary>
        private void bu_analysis_tool_toggle_analysis_Click(object sender, RoutedEventArgs e)
        {
            string message = _libraryInfoZoomAxControl.change_analysis_mode();
            var message_r = message.Split('~');
            string imagePath = "pack://application:,,,/Images/" + message_r[0];
            var brush = new ImageBrush
            {
                ImageSource = new BitmapImage(new Uri(imagePath))
            };
            bu_analysis_tool_toggle_analysis.Background = brush;
        }

        /// <summary>
        /// Refreshes the admin tab. It clears and hides the script, rule and table editors, then
        /// reloads the list of database tables and the list of categories.
        /// </summary>
        private void bu_admin_ansicht_refresh_Click(object sender, RoutedEventArgs e)
        {
            lb_admin_tabellen.Items.Clear();

            tb_admin_script.Text = "";
            tb_admin_rules.Text = "";
            tb_admin_rules.Visibility = Visibility.Hidden;
            la_admin_rules.Visibility = Visibility.Hidden;

            tb_admin_table.Text = "";
            tb_admin_table.Visibility = Visibility.Hidden;
            la_admin_table.Visibility = Visibility.Hidden;

            string sql;
            var con = new SqlConnection(ConnectionString.ConnectionStringSynedor);

            // sysobjects is SQL Server's catalog view. xtype 'U' selects user tables and 'V'
            // views, limited to names starting with "DQ" and sorted by the first column, the name.
            sql = "SELECT sobjects.name, sobjects.xtype FROM sysobjects sobjects WHERE (sobjects.xtype = 'U' or sobjects.xtype = 'V') and sobjects.name like 'DQ%' order by 1";

            con.Open();
            try
            {
                var command = new SqlCommand(sql, con);
                command.CommandTimeout = Convert.ToInt32(_ctimeout);

                using (var reader = command.ExecuteReader())
                {
                    int counter = 0;
                    while (reader.Read())
                    {
                        counter++;
                        lb_admin_tabellen.Items.Add(reader[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);

                System.Windows.MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Kategorien können hinzugefügt oder geändert werden.
            lb_admin_kategorien.Items.Clear();

            // The category query reuses the same open connection. Because the first catch only
            // logs and shows an error, the category list is loaded even if the table query failed.
            sql = "SELECT Name FROM Categories";

            try
            {
                var command = new SqlCommand(sql, con);
                command.CommandTimeout = Convert.ToInt32(_ctimeout);

                using (var reader = command.ExecuteReader())
                {
                    int counter = 0;
                    while (reader.Read())
                    {
                        counter++;
                        lb_admin_kategorien.Items.Add(reader[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);

                System.Windows.MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            // The connection is closed only here, after both queries have run.
            con.Close();
            con.Dispose();
        }
    }
}

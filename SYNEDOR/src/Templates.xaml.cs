/*
 * Manages templates stored as binary rows in a SQL Server Templates table: it lists them, shows
 * the selected one, saves a new or changed one together with a file read from disk, attaches extra
 * files to it and deletes it. The table name passed to the constructor limits the list, and the
 * sentinel "*Template*" switches to rows typed 'Template' and hides the public and table controls.
 * Attached files are rows in the same table whose Owner holds the parent's Template_Id. The text
 * boxes carry the selected template's id and file path between handlers. The usual flows are
 * selecting a template, then Change, then Save; or Add, then Save.
 */
using System;
using System.CodeDom.Compiler;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace SYNEDOR
{
    /// <summary>
    /// Interaktionslogik für Templates.xaml
    /// </summary>
    public partial class Templates : Window
    {
        /// <summary>
        /// Set to "*" when a file is picked in the dialog, and to the stored file path when Change
        /// is clicked. Save compares it with _file to decide whether the file bytes are written
        /// again.
        /// </summary>
        private string _template = "";
        /// <summary>
        /// Full path of the file found on disk during the last save, or "" when the path in the
        /// file box does not exist.
        /// </summary>
        private string _file = "";
        /// <summary>
        /// Fixed in the constructor; "*Template*" selects the global-template mode, and any other
        /// value is the table whose templates are listed.
        /// </summary>
        readonly string _tabelle = "";
        /// <summary>
        /// Holds the file box text as it was when the window loaded.
        /// </summary>
        private string _vorlage;

        public Templates(Window owner, string tabelle)
        {
            InitializeComponent();
            tb_templates_available_table.Text = tabelle;
            this.Owner = owner;
            _tabelle = tabelle;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The list is loaded before the visibility switch; the query reads its table filter
            // from the text box set in the constructor.
            liste_vorlagen(_tabelle);
            _vorlage = tb_templates_available_file.Text;
            // Global templates are stored with Type 'Template' and an empty Table_Name instead of
            // the checkbox value, so the public and table fields have no effect in this mode and
            // are hidden.
            if (_tabelle == "*Template*")
            {
                la_templates_available_public.Visibility = Visibility.Hidden;
                cb_templates_available_public.Visibility = Visibility.Hidden;
                la_templates_available_table.Visibility = Visibility.Hidden;
                tb_templates_available_table.Visibility = Visibility.Hidden;
            }
            else
            {
                la_templates_available_public.Visibility = Visibility.Visible;
                cb_templates_available_public.Visibility = Visibility.Visible;
                la_templates_available_table.Visibility = Visibility.Visible;
                tb_templates_available_table.Visibility = Visibility.Visible;
            }
        }

        private void tb_templates_close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Clearing the id box is what makes Save choose INSERT rather than UPDATE. Change and
        /// Delete are disabled because no stored template is selected any more.
        /// </summary>
        private void bu_templates_available_add_Click(object sender, RoutedEventArgs e)
        {
            tb_templates_available_name.IsEnabled = true;
            tb_templates_available_name.Text = "";
            bu_templates_available_file_open.IsEnabled = true;
            tb_templates_available_file.Text = "";
            cb_templates_available_public.IsEnabled = true;
            cb_templates_available_public.IsChecked = false;
            bu_templates_available_change.IsEnabled = false;
            bu_templates_available_delete.IsEnabled = false;
            bu_templates_save.IsEnabled = true;
            tb_templates_available_filename.Text = "";
            tb_templates_available_id.Text = "";
        }

        /// <summary>
        /// Validation runs in the order name, file, table; a missing value shows its own message
        /// and nothing is written. In sentinel mode the table box holds "*Template*", so that check
        /// passes.
        /// </summary>
        private void bu_templates_save_Click(object sender, RoutedEventArgs e)
        {
            if (tb_templates_available_name.Text != "")
            {
                if (tb_templates_available_file.Text != "")
                {
                    if (tb_templates_available_table.Text != "")
                    {
                        string sqlstr = null;
                        SqlConnection myConnection = new SqlConnection(ConnectionString.ConnectionStringSynedor);

                        // The date is built from the current culture's short date and long time
                        // and placed in the SQL as a literal. Each statement starts with SET
                        // LANGUAGE German so the server reads that literal with German date
                        // settings.
                        string date = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToLongTimeString();

                        FileInfo f = null;
                        byte[] fileData = null;

                        // The whole file is read into memory, but only when the path in the box
                        // exists; otherwise f stays null and no bytes are sent.
                        if (File.Exists(tb_templates_available_file.Text))
                        {
                            f = new FileInfo(tb_templates_available_file.Text);
                            FileStream fs = new FileStream(f.FullName, FileMode.Open, FileAccess.Read);
                            BinaryReader b = new BinaryReader(fs);
                            fileData = b.ReadBytes((int) fs.Length);
                            b.Close();
                            fs.Close();
                        }

                        if (f == null)
                        {
                            _file = "";
                        }
                        else
                        {
                            _file = f.FullName;
                        }


                        // An empty id together with a file found on disk gives an INSERT with a
                        // new id. Every other case updates the row whose Template_Id equals the id
                        // box.
                        if (tb_templates_available_id.Text == "" & _file != "")
                        {
                            // The new Template_Id is an 18-digit UTC timestamp down to
                            // ten-thousandths of a second.
                            string tvorlage = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
                            
                            if (_tabelle != "*Template*")
                            {
                                // The Type column gets the checkbox's nullable IsChecked as text:
                                // "True", "False", or "" when it is null. The list and detail
                                // queries treat only "True" as public.
                                if (f != null)
                                    sqlstr =
                                        "SET LANGUAGE German;INSERT INTO Templates ([Template_Id],[Name],[File],[RowGuid],[Table_Name],[Create_Date],[Create_User],[Update_Date],[Update_User],[Type],[Owner],[Filename],[Filename_Long]) VALUES ('" +
                                        tvorlage + "',@Name, @Data, default,@Table,'" + date + "',@User,'" + date + "',@User,'" +
                                        cb_templates_available_public.IsChecked + "','',@Filename,@FilenameLong)";
                            }
                            else
                            {
                                // Global templates get an empty Table_Name and Type 'Template',
                                // which is exactly what the sentinel-mode list query filters on.
                                if (f != null)
                                    sqlstr =
                                        "SET LANGUAGE German;INSERT INTO Templates ([Template_Id],[Name],[File],[RowGuid],[Table_Name],[Create_Date],[Create_User],[Update_Date],[Update_User],[Type],[Owner],[Filename],[Filename_Long]) VALUES ('" +
                                        tvorlage + "',@Name, @Data, default,'','" + date + "',@User,'" + date +
                                        "',@User,'Template','',@Filename,@FilenameLong)";
                            }
                        }
                        else
                        {
                            // The file bytes are replaced only when _file differs from _template.
                            // After a dialog pick _template is "*", so it always differs. After
                            // Change with no new pick, both hold the stored path, so the bytes are
                            // kept as long as that path is already a full path.
                            if (_file != _template & _file != "")
                            {
                                if (_tabelle != "*Template*")
                                {
                                    if (f != null)
                                        sqlstr = "SET LANGUAGE German;UPDATE Templates SET [Name] = @Name," +
                                                 "[File] = @Data,[Update_Date]='" + date + "'," +
                                                 "[Update_User]=@User,[Type]='" +
                                                 cb_templates_available_public.IsChecked + "'," +
                                                 "[Filename]=@Filename," +
                                                 "[Filename_Long]=@FilenameLong " +
                                                 " WHERE [Template_Id] =@Id";
                                }
                                else
                                {
                                    if (f != null)
                                        sqlstr = "SET LANGUAGE German;UPDATE Templates SET [Name] = @Name," +
                                                 "[File] = @Data,[Update_Date]='" + date + "'," +
                                                 "[Update_User]=@User," +
                                                 "[Filename]=@Filename," +
                                                 "[Filename_Long]=@FilenameLong " +
                                                 " WHERE [Template_Id] =@Id";
                                }
                            }
                            else
                            {
                                // This update writes the name and user (and Type in table mode)
                                // and keeps the existing File, Filename and Filename_Long values.
                                if (_tabelle != "*Template*")
                                {
                                    sqlstr = "SET LANGUAGE German;UPDATE Templates SET [Name] = @Name, " +
                                             "[Update_Date]='" + date + "',[Update_User]=@User" +
                                             ",[Type]='" + cb_templates_available_public.IsChecked + "'" +
                                             " WHERE [Template_Id] =@Id";
                                }
                                else
                                {
                                    sqlstr = "SET LANGUAGE German;UPDATE Templates SET [Name] = @Name, " +
                                             "[Update_Date]='" + date + "',[Update_User]=@User" +
                                             "  WHERE [Template_Id] =@Id";
                                }
                            }
                        }

                        try
                        {
                            myConnection.Open();
                            //SQL Daten einlesen
                            SqlCommand myCommand1 = new SqlCommand(sqlstr, myConnection);

                            // @Data is added only when bytes were read. The statements that
                            // reference @Data are built only when f is non-null, so they match.
                            if (_file != "" && fileData != null) myCommand1.Parameters.Add("@Data", SqlDbType.Image, fileData.Length).Value = fileData;

                            myCommand1.Parameters.Add("@Name", SqlDbType.NVarChar).Value = tb_templates_available_name.Text;
                            myCommand1.Parameters.Add("@User", SqlDbType.NVarChar).Value = Environment.UserName;
                            // @Id and @Table are always added, even for an INSERT that does not
                            // use @Id. The table value has apostrophes replaced with backticks
                            // before it is stored.
                            myCommand1.Parameters.Add("@Id", SqlDbType.NVarChar).Value = tb_templates_available_id.Text;
                            myCommand1.Parameters.Add("@Table", SqlDbType.NVarChar).Value =
                                tb_templates_available_table.Text.Replace("'", "`");
                            // The file-name parameters exist only when a file was found, which
                            // matches the statements that use @Filename and @FilenameLong.
                            if (f != null)
                            {
                                myCommand1.Parameters.Add("@Filename", SqlDbType.NVarChar).Value = f.Name;
                                myCommand1.Parameters.Add("@FilenameLong", SqlDbType.NVarChar).Value = f.FullName;
                            }
                            myCommand1.ExecuteNonQuery();
                            myCommand1.Dispose();

                            // The log entry is chosen from the id box, which is still filled at
                            // this point; the reset below clears it.
                            if (tb_templates_available_id.Text == "")
                            {
                                Logging.Log_DB("Vorlage importiert.", "INSERT", "TEMPLATE", "", 0, sqlstr);
                            }
                            else
                            {
                                Logging.Log_DB("Vorlage aktualisiert.", "UPDATE", "TEMPLATE", "", 0, sqlstr);
                            }

                            // After a successful save the form returns to a read-only state with
                            // nothing selected, and the attached-file list is emptied and
                            // disabled.
                            bu_templates_save.IsEnabled = false;
                            tb_templates_available_file.Text = "";
                            tb_templates_available_name.Text = "";
                            tb_templates_available_name.IsEnabled = false;
                            cb_templates_available_public.IsChecked = false;
                            cb_templates_available_public.IsEnabled = false;
                            bu_templates_available_file_open.IsEnabled = false;
                            tb_templates_available_id.Text = "";
                            tb_templates_available_filename.Text = "";
                            lb_templates_files.Items.Clear();
                            bu_templates_files_add.IsEnabled = false;
                            lb_templates_files.IsEnabled = false;
                            bu_templates_available_delete.IsEnabled = false;
                            bu_templates_available_change.IsEnabled = false;

                            MessageBox.Show("Die Vorlage wurde importiert.", "Hinweis", MessageBoxButton.OK,
                                MessageBoxImage.Information);

                            // liste_vorlagen uses its argument only to choose between the two
                            // queries, and reads the table filter from the text box. So passing ""
                            // in table mode still lists that table's templates.
                            if (_tabelle == "*Template*")
                            {
                                liste_vorlagen(_tabelle);
                            }
                            else
                            {
                                liste_vorlagen("");
                            }
                        }
                        catch (Exception ex)
                        {
                            Logging.Log_DB("Vorlage konnte nicht bearbeitet werden.", "INSERT", "TEMPLATE", "ERROR", 1,
                                sqlstr);
                            MessageBox.Show("Can not open connection: " + ex, "Fehler", MessageBoxButton.OK,
                                MessageBoxImage.Error);
                        }

                        // The connection is closed and disposed after either outcome of the try
                        // block.
                        myConnection.Close();
                        myConnection.Dispose();
                    }
                    else
                    {
                        MessageBox.Show(
                            "Die Vorlage kann nicht angelegt werden, da keine Tabelle angegeben ist.", "Hinweis",
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                    }
                }
                else
                {
                    MessageBox.Show("Bitte geben Sie eine Datei an.", "Hinweis", MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
            }
            else
            {
                MessageBox.Show(
                    "Bitte geben Sie eine Bezeichnung an.", "Hinweis",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Limits the choice to .fot files. Setting _template to "*" makes the next save write the
        /// file bytes even when a stored template is being changed.
        /// </summary>
        private void bu_templates_available_file_open_Click(object sender, RoutedEventArgs e)
        {
            var fileDialogOpen = new OpenFileDialog {DefaultExt = ".fot", Filter = "InfoZoom Vorlage (.fot)|*.fot"};

            var result = fileDialogOpen.ShowDialog();

            if (result == true)
            {
                tb_templates_available_file.Text = fileDialogOpen.FileName;
                FileInfo f = new FileInfo(tb_templates_available_file.Text);
                tb_templates_available_filename.Text = f.Name;
                _template = "*";
            }
        }

        /// <summary>
        /// Reloads the template names. Outside sentinel mode it shows rows that are public ('True')
        /// or created by the current Windows user, belong to the table in the text box, and whose
        /// Owner is not '0', '1' or '2'. New templates are inserted with Owner '', so they pass
        /// that filter.
        /// </summary>
        private void liste_vorlagen(string tabelle)
        {
            lb_templates_available.Items.Clear();

            string sqlstr;
            SqlConnection myConnection1 = new SqlConnection(ConnectionString.ConnectionStringSynedor);

            if (tabelle == "*Template*")
            {
                sqlstr = "SELECT [Name] FROM Templates WHERE Type='Template'";
            }
            else
            {
                sqlstr = "SELECT [Name] FROM Templates WHERE (Type='True' or [Create_User]=@User" +
                         ") and [Table_Name]=@Table" +
                         " and [Owner] !='0' and [Owner] != '1' and [Owner] != '2'";
            }




            // A failure is only logged, leaving the list empty with no message to the user.
            try
            {
                myConnection1.Open();
                using (SqlCommand cmd = new SqlCommand(sqlstr, myConnection1))
                {
                    // Both parameters are always added; the sentinel query ignores them.
                    cmd.Parameters.Add("@User", SqlDbType.NVarChar).Value = Environment.UserName;
                    cmd.Parameters.Add("@Table", SqlDbType.NVarChar).Value = tb_templates_available_table.Text;
                    using (SqlDataReader read = cmd.ExecuteReader())
                    {
                        while (read.Read())
                        {
                            lb_templates_available.Items.Add(read[0]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log_DB("Can not open connection: " + ex, "SELECT", "TEMPLATE", "ERROR", 1, sqlstr);
            }

            myConnection1.Close();
            myConnection1.Dispose();
        }

        /// <summary>
        /// Lists the attached files of the template whose id is in the id box: rows whose Owner
        /// equals that id, shown by Filename. Callers run it after the id box has been filled.
        /// </summary>
        private void liste_dateien()
        {
            lb_templates_files.Items.Clear();
            SqlConnection myConnection = new SqlConnection(ConnectionString.ConnectionStringSynedor);

            string sqlstr = "SELECT [Filename] FROM Templates WHERE [Owner]=@Owner";


            try
            {
                myConnection.Open();
                using (SqlCommand cmd = new SqlCommand(sqlstr, myConnection))
                {
                    cmd.Parameters.Add("@Owner", SqlDbType.NVarChar).Value = tb_templates_available_id.Text;
                    using (SqlDataReader read = cmd.ExecuteReader())
                    {
                        while (read.Read())
                        {
                            lb_templates_files.Items.Add(read[0]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log_DB("Can not open connection: " + ex, "SELECT", "TEMPLATE", "ERROR", 1, sqlstr);
            }

            myConnection.Close();
            myConnection.Dispose();
        }

        private void bu_templates_available_delete_Click(object sender, RoutedEventArgs e)
        {
            if (lb_templates_available.SelectedIndex > -1)
            {
                if (MessageBox.Show("Möchten Sie die Vorlage und alle zugehörigen Dateien löschen?", "Hinweis",
                        MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                    MessageBoxResult.Yes)
                {
                    SqlConnection myConnection = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                    string sqlstr = "DELETE FROM Templates WHERE [Template_Id]=@Owner and [Name]=@Name" +
                                    "; IF @@ROWCOUNT > 0 DELETE FROM Templates WHERE [Owner]=@Owner";
                    try
                    {
                        myConnection.Open();
                        SqlCommand cmd = new SqlCommand(sqlstr, myConnection);
                        cmd.Parameters.Add("@Name", SqlDbType.NVarChar).Value =
                            Convert.ToString(lb_templates_available.SelectedValue);
                        // The id comes from the id box, which the selection handler filled for the
                        // selected name.
                        cmd.Parameters.Add("@Owner", SqlDbType.NVarChar).Value = tb_templates_available_id.Text;
                        cmd.ExecuteNonQuery();
                        cmd.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Logging.Log_DB("Can not open connection: " + ex, "DELETE", "TEMPLATE", "ERROR", 1, sqlstr);
                    }

                    myConnection.Close();
                    myConnection.Dispose();

                    // The list is reloaded even if the delete failed and was only logged, then the
                    // detail fields are cleared.
                    liste_vorlagen(_tabelle);

                    lb_templates_files.Items.Clear();
                    bu_templates_available_delete.IsEnabled = false;
                    bu_templates_available_change.IsEnabled = false;
                    tb_templates_available_name.Text = "";
                    tb_templates_available_file.Text = "";
                    tb_templates_available_id.Text = "";
                    tb_templates_available_filename.Text = "";
                    cb_templates_available_public.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Selecting a name makes the form read-only and loads its details. Clearing the list also
        /// raises this event with index -1, which the guard skips.
        /// </summary>
        private void lb_templates_available_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lb_templates_available.SelectedIndex > -1)
            {
                bu_templates_available_delete.IsEnabled = true;
                bu_templates_available_change.IsEnabled = true;
                bu_templates_files_add.IsEnabled = false;
                lb_templates_files.IsEnabled = false;
                bu_templates_available_file_open.IsEnabled = false;
                tb_templates_available_name.IsEnabled = false;
                cb_templates_available_public.IsEnabled = false;
                bu_templates_save.IsEnabled = false;

                tb_templates_available_name.Text = lb_templates_available.SelectedValue.ToString();

                SqlConnection myConnection = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                // The lookup repeats the list's filter so the name is resolved within the same
                // scope that produced it. If several rows share the name, the loop leaves the last
                // row's values in the boxes.
                string sqlstr = "SELECT [Type], [Filename], [Template_Id], [Filename_Long] FROM Templates WHERE [Name]=@Name and " +
                                (_tabelle == "*Template*" ? "Type='Template'" : "(Type='True' or [Create_User]=@User) and [Table_Name]=@Table and [Owner] !='0' and [Owner] != '1' and [Owner] != '2'");
                try
                {
                    myConnection.Open();
                    using (SqlCommand cmd = new SqlCommand(sqlstr, myConnection))
                    {
                        cmd.Parameters.Add("@Name", SqlDbType.NVarChar).Value =
                            Convert.ToString(lb_templates_available.SelectedValue);
                        cmd.Parameters.Add("@User", SqlDbType.NVarChar).Value = Environment.UserName;
                        cmd.Parameters.Add("@Table", SqlDbType.NVarChar).Value = tb_templates_available_table.Text;
                        using (SqlDataReader read = cmd.ExecuteReader())
                        {
                            while (read.Read())
                            {
                                // Only "True" ticks the checkbox; "False", "" and "Template" all
                                // leave it clear.
                                if (read[0].ToString() == "True")
                                {
                                    cb_templates_available_public.IsChecked = true;
                                }
                                else
                                {
                                    cb_templates_available_public.IsChecked = false;
                                }

                                tb_templates_available_filename.Text = read[1].ToString();
                                tb_templates_available_id.Text = read[2].ToString();
                                // The file box receives the stored long path, which Change copies
                                // into _template and Save later compares against.
                                tb_templates_available_file.Text = read[3].ToString();
                            }
                        }
                    }

                    // The attached files are loaded only after the detail query succeeded, because
                    // they are looked up by the id just written to the id box.
                    liste_dateien();
                }
                catch (Exception ex)
                {
                    Logging.Log_DB("Can not open connection: " + ex, "SELECT", "TEMPLATE", "ERROR", 1, sqlstr);
                }

                myConnection.Close();
                myConnection.Dispose();
            }
        }

        /// <summary>
        /// Enables editing and attaching. It takes a snapshot of the stored file path in _template
        /// so that Save can tell whether a new file was picked.
        /// </summary>
        private void bu_templates_available_change_Click(object sender, RoutedEventArgs e)
        {
            bu_templates_available_file_open.IsEnabled = true;
            tb_templates_available_name.IsEnabled = true;
            cb_templates_available_public.IsEnabled = true;
            bu_templates_files_add.IsEnabled = true;
            bu_templates_save.IsEnabled = true;
            lb_templates_files.IsEnabled = true;
            _template = tb_templates_available_file.Text;
        }

        /// <summary>
        /// Attaches any file to the selected template. The file is read fully and inserted as a new
        /// timestamp-id row with Owner set to the id box, an empty Type and Table_Name, and both
        /// Name and Filename set to the short file name.
        /// </summary>
        private void bu_templates_files_add_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog fileDialogOpen = new OpenFileDialog
            {
                DefaultExt = "Alle Dateien (*.*)|*.*",
                Filter = "Alle Dateien (*.*)|*.*"
            };

            var result = fileDialogOpen.ShowDialog();

            if (result == true)
            {
                string tvorlage;
                string date;


                SqlConnection myConnection = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                // The new row id uses the same 18-digit UTC timestamp format as a new template.
                tvorlage = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
                date = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToLongTimeString();
                FileInfo f = new FileInfo(fileDialogOpen.FileName);
                FileStream fs = new FileStream(f.FullName, FileMode.Open, FileAccess.Read);
                BinaryReader b = new BinaryReader(fs);
                byte[] fileData = b.ReadBytes((int) fs.Length);
                b.Close();
                fs.Close();
                string sqlstr =
                    "SET LANGUAGE German;INSERT INTO Templates ([Template_Id],[Name],[File],[RowGuid],[Table_Name],[Create_Date],[Create_User],[Update_Date],[Update_User],[Type],[Owner],[Filename],[Filename_Long]) VALUES ('" +
                    tvorlage + "',@Name, @Data, default,'','" + date + "',@User,'" + date +
                    "',@User,'',@Owner,@Filename,@FilenameLong)";

                try
                {
                    myConnection.Open();
                    //SQL Daten einlesen
                    SqlCommand myCommand = new SqlCommand(sqlstr, myConnection);
                    // The image parameter is sized to the file's byte count.
                    myCommand.Parameters.Add("@Data", SqlDbType.Image, fileData.Length).Value = fileData;

                    myCommand.Parameters.Add("@Name", SqlDbType.NVarChar).Value = f.Name;
                    myCommand.Parameters.Add("@User", SqlDbType.NVarChar).Value = Environment.UserName;
                    myCommand.Parameters.Add("@Owner", SqlDbType.NVarChar).Value = tb_templates_available_id.Text;
                    myCommand.Parameters.Add("@Filename", SqlDbType.NVarChar).Value = f.Name;
                    myCommand.Parameters.Add("@FilenameLong", SqlDbType.NVarChar).Value = f.FullName;

                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                    Logging.Log_DB("Datei importiert.", "INSERT", "TEMPLATE", "", 0, sqlstr);
                    // The file list is refreshed only after a successful insert.
                    liste_dateien();
                }
                catch (Exception ex)
                {
                    Logging.Log_DB("Can not open connection: " + ex, "INSERT", "TEMPLATE", "ERROR", 1, sqlstr);
                }

                myConnection.Close();
                myConnection.Dispose();
            }
        }

        /// <summary>
        /// Enables file deletion once a file is selected; the delete handler disables it again and
        /// checks the selection itself.
        /// </summary>
        private void lb_templates_files_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lb_templates_files.SelectedIndex > -1)
            {
                bu_templates_files_delete.IsEnabled = true;
            }
        }

        /// <summary>
        /// Removes every attached row of the selected template that has the selected file name,
        /// since rows are matched by Name and Owner rather than by their own id. The list is then
        /// reloaded.
        /// </summary>
        private void bu_templates_files_delete_Click(object sender, RoutedEventArgs e)
        {
            if (lb_templates_files.SelectedIndex > -1)
            {
                SqlConnection myConnection = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                string sqlstr = "DELETE FROM Templates WHERE [Name]=@Name" +
                                " and [Owner] = @Owner";
                try
                {
                    myConnection.Open();
                    SqlCommand cmd = new SqlCommand(sqlstr, myConnection);
                    cmd.Parameters.Add("@Name", SqlDbType.NVarChar).Value =
                        Convert.ToString(lb_templates_files.SelectedValue);
                    // The id box must still hold the parent template's id; with an empty box no
                    // rows match, because attached files carry their parent's id as Owner.
                    cmd.Parameters.Add("@Owner", SqlDbType.NVarChar).Value = tb_templates_available_id.Text;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
                catch (Exception ex)
                {
                    Logging.Log_DB("Can not open connection: " + ex, "DELETE", "TEMPLATE", "ERROR", 1, sqlstr);
                }

                myConnection.Close();
                myConnection.Dispose();

                liste_dateien();


                bu_templates_files_delete.IsEnabled = false;
            }
        }
    }
}

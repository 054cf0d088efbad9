/*
 * A dialog driven by a mode code passed to the constructor, which first hides every optional
 * control and then shows only those the mode needs. FEADEL, FEACHA and ODBC offer a list to pick
 * from. TABDEL and CONDEL offer checkboxes for related elements to delete. TEMPLATE manages a
 * template file stored for a table. The caller reads the outcome from the shared
 * DefinitionsInfoCat object: Aktiv becomes "ja" or "nein", and Name holds either the chosen list
 * entry or a string of 0/1 flags. In TEMPLATE mode the constructor copies any stored template out
 * of SQL Server FILESTREAM into a temp file for viewing, and OK replaces or removes the Templates
 * row.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace SYNEDOR
{
    /// <summary>
    ///     Interaktionslogik für WSelection.xaml
    /// </summary>
    public partial class WSelection : Window
    {
        /// <summary>
        /// Mode code kept from the constructor so bu_ok_Click can branch on it. For a code not
        /// handled there, OK neither changes the result nor closes the window.
        /// </summary>
        private readonly string _typ;
        /// <summary>
        /// Serves as both input and output. TABDEL reads Template, and TEMPLATE reads Name as the
        /// table name. Cancel and the list and checkbox modes overwrite Aktiv and Name, which the
        /// caller inspects after the window closes.
        /// </summary>
        public DefinitionsInfoCat DefinitionsInfoCat { get; private set; }

        /// <summary>
        /// listBoxItems is only read in the FEADEL and FEACHA cases. definitionsInfoCat is
        /// dereferenced directly in the TABDEL and TEMPLATE cases. Any exception during setup is
        /// caught at the end, so the window is still created.
        /// </summary>
        public WSelection(string typ, Window owner, IList listBoxItems, DefinitionsInfoCat definitionsInfoCat)
        {
            //
            // Der erforderliche Designer-Aufruf.
            //
            InitializeComponent();
            _typ = typ;
            Owner = owner;
            DefinitionsInfoCat = definitionsInfoCat;

            // Baseline in which everything optional is hidden; each case below only switches on
            // what it needs and relies on this starting state.
            lb_selection.Visibility = Visibility.Hidden;
            cb_Feature_loeschen.Visibility = Visibility.Hidden;
            cb_Merkmale_loeschen.Visibility = Visibility.Hidden;
            cb_Regelverletzungen_loeschen.Visibility = Visibility.Hidden;
            cb_tabelle_loeschen.Visibility = Visibility.Hidden;
            cb_Pattern_loeschen.Visibility = Visibility.Hidden;
            cb_Daten_loeschen.Visibility = Visibility.Hidden;
            cb_Template_loeschen.Visibility = Visibility.Hidden;

            bu_template.Visibility = Visibility.Hidden;
            bu_template_delete.Visibility = Visibility.Hidden;
            bu_template_view.Visibility = Visibility.Hidden;
            tb_template.Visibility = Visibility.Hidden;
            la_template.Visibility = Visibility.Hidden;

            try
            {
                switch (typ)
                {
                    //
                    // Ausprägung löschen
                    //
                    case "FEADEL":
                        lb_selection.Visibility = Visibility.Visible;
                        tb_text.Text = "Bitte wählen Sie die zu löschende Ausprägung:";
                        // Items are stored as their ToString text, so OK hands back a string
                        // rather than the caller's original object; the first entry is
                        // preselected.
                        for (var i = 0; i < listBoxItems.Count; i++)
                        {
                            lb_selection.Items.Add(listBoxItems[i].ToString());
                        }
                        lb_selection.SelectedIndex = 0;
                        break;

                    //
                    // Ausprägung ändern
                    //
                    case "FEACHA":
                        // Same list setup as FEADEL; only the prompt text differs, and bu_ok_Click
                        // treats both modes identically.
                        lb_selection.Visibility = Visibility.Visible;
                        tb_text.Text = "Bitte wählen Sie die zu änderne Ausprägung:";
                        for (var i = 0; i < listBoxItems.Count; i++)
                        {
                            lb_selection.Items.Add(listBoxItems[i].ToString());
                        }
                        lb_selection.SelectedIndex = 0;
                        break;

                    //
                    // Tabelle löschen
                    //
                    case "TABDEL":
                        // Table deletion offers checkboxes for related elements; cb_Daten_loeschen
                        // stays hidden here, but its checked state still feeds the flag string
                        // built in bu_ok_Click.
                        bu_ok.Content = "Löschen";
                        tb_text.Text = "Sie möchten Sie Tabelle löschen. Sollen weitere zugehörige Elemente gelöscht werden?";
                        cb_Feature_loeschen.Visibility = Visibility.Visible;
                        cb_Merkmale_loeschen.Visibility = Visibility.Visible;
                        cb_Regelverletzungen_loeschen.Visibility = Visibility.Visible;
                        cb_tabelle_loeschen.Visibility = Visibility.Visible;
                        cb_Pattern_loeschen.Visibility = Visibility.Visible;
                        // The template checkbox is only shown, and then prechecked, when the table
                        // has a template ("yes"); otherwise it is hidden and unchecked, so the
                        // sixth flag is "0".
                        if (definitionsInfoCat.Template == "yes")
                        {
                            cb_Template_loeschen.IsChecked = true;
                            cb_Template_loeschen.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            cb_Template_loeschen.IsChecked = false;
                        }

                        break;
                    //
                    // Tabelle leeren
                    //
                    case "CONDEL":
                        // Emptying a table keeps the table itself, so the table checkbox is hidden
                        // while the data checkbox is shown; bu_ok_Click builds five flags for this
                        // mode.
                        bu_ok.Content = "Leeren";
                        tb_text.Text = "Sie möchten Sie die Tabelle leeren. Sollen weitere zugehörige Elemente gelöscht werden?";
                        cb_Feature_loeschen.Visibility = Visibility.Visible;
                        cb_Merkmale_loeschen.Visibility = Visibility.Visible;
                        cb_Regelverletzungen_loeschen.Visibility = Visibility.Visible;
                        cb_tabelle_loeschen.Visibility = Visibility.Hidden;
                        cb_Pattern_loeschen.Visibility = Visibility.Visible;
                        cb_Daten_loeschen.Visibility = Visibility.Visible;
                        break;

                    //
                    // Tabelle Vorlage zuweisen
                    //
                    case "TEMPLATE":
                        // Template mode shows the file selection, delete and view controls and
                        // hides all deletion checkboxes.
                        bu_ok.Content = "Zuweisen";
                        cb_Feature_loeschen.Visibility = Visibility.Hidden;
                        cb_Merkmale_loeschen.Visibility = Visibility.Hidden;
                        cb_Regelverletzungen_loeschen.Visibility = Visibility.Hidden;
                        cb_tabelle_loeschen.Visibility = Visibility.Hidden;
                        cb_Pattern_loeschen.Visibility = Visibility.Hidden;
                        bu_template.Visibility = Visibility.Visible;
                        bu_template_delete.Visibility = Visibility.Visible;
                        bu_template_view.Visibility = Visibility.Visible;
                        tb_template.Visibility = Visibility.Visible;
                        la_template.Visibility = Visibility.Visible;

                        cb_Daten_loeschen.Visibility = Visibility.Hidden;

                        // A transaction is required because GET_FILESTREAM_TRANSACTION_CONTEXT
                        // only returns a token inside one, and SqlFileStream needs that token;
                        // closing the connection below ends it.
                        var conSynedor = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                                                
                        conSynedor.Open();
                        var trn = conSynedor.BeginTransaction();

                        // Returns the FILESTREAM path, the transaction token, the short file name,
                        // the template id and the full original path of the table's template.
                        var strSql = "SELECT [File].PathName(), GET_FILESTREAM_TRANSACTION_CONTEXT(), [Filename], [Template_Id], [Filename_Long] FROM Templates WHERE [Type]='TableTemplate' and [Table_Name]=@TableName";
                        try
                        {
                            using (var cmd = new SqlCommand(strSql, conSynedor, trn))
                            {
                                // A null table name is sent as an empty string rather than DBNull.
                                cmd.Parameters.Add("@TableName", SqlDbType.NVarChar).Value = definitionsInfoCat.Name ?? "";
                                using (var reader = cmd.ExecuteReader())
                                {
                                    if (reader.HasRows)
                                    {
                                        // Only the first row is read; bu_ok_Click deletes before
                                        // inserting, which keeps a table to at most one
                                        // TableTemplate row.
                                        reader.Read(); // only one row at most is expected

                                        // Get the path and transaction context token
                                        var filePath = reader[0].ToString();
                                        var tx = (byte[])reader[1];

                                        // Create the SqlFileStream
                                        var filestream = new SqlFileStream(filePath, tx, FileAccess.Read);
                                        // The buffer is sized to the whole blob, and the loop
                                        // keeps reading because a single Read may return fewer
                                        // bytes. For a 10000-byte file, one read might return
                                        // 8192, the next 1808 and the last 0, leaving readCnt at
                                        // 10000.
                                        var output = new byte[filestream.Length];
                                        int readCnt = 0, n;
                                        while ((n = filestream.Read(output, readCnt, output.Length - readCnt)) > 0) readCnt += n;
                                        filestream.Close();
                                        // Writes the copy to %TEMP%\IZDQ\SYNEDOR_TT.FOT,
                                        // overwriting any earlier copy; bu_view_Click opens this
                                        // same path. If the IZDQ folder does not exist, the
                                        // exception lands in the catch below.
                                        var fs = new FileStream(Environment.GetEnvironmentVariable("TEMP") + @"\IZDQ\SYNEDOR_TT.FOT", FileMode.Create, FileAccess.Write, FileShare.Write);
                                        fs.Write(output, 0, readCnt);
                                        fs.Flush();
                                        fs.Close();
                                        tb_text.Text = "Der Tabelle ist bereits eine Analyse-Vorlage zugeordnet: " + reader[2];
                                        tb_template.Text = reader[2].ToString();
                                        // OK stays disabled while an existing assignment is shown;
                                        // bu_template_Click or bu_template_delete_Click enable it
                                        // again.
                                        bu_ok.IsEnabled = false;
                                        bu_template_view.IsEnabled = true;
                                    }
                                    else
                                    {
                                        // No template row exists for this table, so the user is
                                        // prompted to choose a file.
                                        tb_text.Text = "Sie möchten Sie der Tabelle eine Vorlage zuweisen. Bitte wählen Sie die Vorlage aus";
                                    }
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // Failures in the query or the file copy are only logged; the dialog
                            // stays open with whatever state was set before the error.
                            Logging.Log_DB("Can not open connection: " + ex, "SELECT", "TEMPLATE", "ERROR", 1, strSql);
                        }
                        // Closing the connection also ends the read-only transaction opened above.
                        conSynedor.Close();
                        conSynedor.Dispose();

                        break;
                    //
                    // ODBC Konfiguration wählen
                    //
                    case "ODBC":
                        // Lists ODBC data source names; the value names under "ODBC Data Sources"
                        // are the DSN names.
                        lb_selection.Visibility = Visibility.Visible;
                        tb_text.Text = "Bitte wählen Sie eine ODBC-Verbindung:";

                        // User DSNs from HKEY_CURRENT_USER are added first.
                        var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\ODBC\ODBC.INI\ODBC Data Sources");

                        // look for a key test
                        if (key != null)
                        {
                            var valueNames = key.GetValueNames();
                            for (var i = 0; i < valueNames.Length; i++)
                            {
                                lb_selection.Items.Add(valueNames[i]);
                            }
                        }

                        // System DSNs from HKEY_LOCAL_MACHINE are appended after them; a name
                        // present in both hives appears twice, and either key may be absent.
                        key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\ODBC\ODBC.INI\ODBC Data Sources");

                        // look for a key test
                        if (key != null)
                        {
                            var valueNames = key.GetValueNames();
                            for (var i = 0; i < valueNames.Length; i++)
                            {
                                lb_selection.Items.Add(valueNames[i]);
                            }
                        }


                        break;
                }
            }
            catch (Exception ex)
            {
                // Any setup error is shown to the user and logged, and construction then finishes
                // normally.
                MessageBox.Show("Operation Error.\rError: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.Log_DB("Operation Error.", "ERROR", "RULES", "SELECTION", 1, ex.Message);
            }
        }


        /// <summary>
        /// Cancel marks the result inactive and clears Name, so the caller sees no choice. In
        /// TEMPLATE mode this also clears the table name the dialog received.
        /// </summary>
        private void bu_abbechen_Click(object sender, RoutedEventArgs e)
        {
            DefinitionsInfoCat.Aktiv = "nein";
            DefinitionsInfoCat.Name = "";

            Close();
        }

        /// <summary>
        /// Interprets the dialog according to _typ. Each branch either writes the result and
        /// closes, or shows a hint and stays open. TEMPLATE saves directly to the database and
        /// always closes afterwards.
        /// </summary>
        private void bu_ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses a non-short-circuit | on two plain comparisons, which gives the same result
                // as ||.
                if ((_typ == "FEADEL") | (_typ == "FEACHA"))
                {
                    if (lb_selection.SelectedIndex > -1)
                    {
                        DefinitionsInfoCat.Aktiv = "ja";
                        // With string items and no SelectedValuePath, SelectedValue is the
                        // selected string itself.
                        DefinitionsInfoCat.Name = lb_selection.SelectedValue.ToString();
                        Close();
                    }
                    else
                    {
                        MessageBox.Show("Sie haben keine Auswahl getroffen.");
                    }
                }
                else
                {
                    if (_typ == "TABDEL")
                    {
                        // Encodes the checkboxes as a six-character flag string in this order:
                        // Feature, Merkmale, Regelverletzungen, Pattern, Daten, Template. For
                        // example, with only Feature and Pattern checked, Name ends up as
                        // "100100".
                        DefinitionsInfoCat.Aktiv = "ja";
                        if (cb_Feature_loeschen.IsChecked == true)
                        {
                            DefinitionsInfoCat.Name = "1";
                        }
                        else
                        {
                            DefinitionsInfoCat.Name = "0";
                        }
                        if (cb_Merkmale_loeschen.IsChecked == true)
                        {
                            DefinitionsInfoCat.Name = DefinitionsInfoCat.Name + "1";
                        }
                        else
                        {
                            DefinitionsInfoCat.Name = DefinitionsInfoCat.Name + "0";
                        }

                        if (cb_Regelverletzungen_loeschen.IsChecked == true)
                        {
                            DefinitionsInfoCat.Name = DefinitionsInfoCat.Name + "1";
                        }
                        else
                        {
                            DefinitionsInfoCat.Name = DefinitionsInfoCat.Name + "0";
                        }

                        if (cb_Pattern_loeschen.IsChecked == true)
                        {
                            DefinitionsInfoCat.Name = DefinitionsInfoCat.Name + "1";
                        }
                        else
                        {
                            DefinitionsInfoCat.Name = DefinitionsInfoCat.Name + "0";
                        }

                        if (cb_Daten_loeschen.IsChecked == true)
                        {
                            DefinitionsInfoCat.Name = DefinitionsInfoCat.Name + "1";
                        }
                        else
                        {
                            DefinitionsInfoCat.Name = DefinitionsInfoCat.Name + "0";
                        }

                        if (cb_Template_loeschen.IsChecked == true)
                        {
                            DefinitionsInfoCat.Name = DefinitionsInfoCat.Name + "1";
                        }
                        else
                        {
                            DefinitionsInfoCat.Name = DefinitionsInfoCat.Name + "0";
                        }

                        Close();
                    }
                    else
                    {
                        if (_typ == "CONDEL")
                        {
                            // Same encoding but five characters, without the Template position:
                            // Feature, Merkmale, Regelverletzungen, Pattern, Daten. All checked
                            // gives "11111".
                            DefinitionsInfoCat.Aktiv = "ja";
                            if (cb_Feature_loeschen.IsChecked == true)
                            {
                                DefinitionsInfoCat.Name = "1";
                            }
                            else
                            {
                                DefinitionsInfoCat.Name = "0";
                            }

                            if (cb_Merkmale_loeschen.IsChecked == true)
                            {
                                DefinitionsInfoCat.Name = DefinitionsInfoCat.Name + "1";
                            }
                            else
                            {
                                DefinitionsInfoCat.Name = DefinitionsInfoCat.Name + "0";
                            }

                            if (cb_Regelverletzungen_loeschen.IsChecked == true)
                            {
                                DefinitionsInfoCat.Name = DefinitionsInfoCat.Name + "1";
                            }
                            else
                            {
                                DefinitionsInfoCat.Name = DefinitionsInfoCat.Name + "0";
                            }

                            if (cb_Pattern_loeschen.IsChecked == true)
                            {
                                DefinitionsInfoCat.Name = DefinitionsInfoCat.Name + "1";
                            }
                            else
                            {
                                DefinitionsInfoCat.Name = DefinitionsInfoCat.Name + "0";
                            }

                            if (cb_Daten_loeschen.IsChecked == true)
                            {
                                DefinitionsInfoCat.Name = DefinitionsInfoCat.Name + "1";
                            }
                            else
                            {
                                DefinitionsInfoCat.Name = DefinitionsInfoCat.Name + "0";
                            }

                            Close();
                        }
                        else
                        {
                            if (_typ == "TEMPLATE")
                            {
                                // Reads the chosen file into memory, then runs a single batch that
                                // replaces the table's template row, or only deletes it when the
                                // path box is empty. Aktiv and Name are left untouched.
                                string strSql = null;
                                FileInfo myFileInfo = null;
                                string blobWholeFilePath;
                                var conSynedor = new SqlConnection(ConnectionString.ConnectionStringSynedor);

                                conSynedor.Open();

                                // Local date and time as culture-formatted text spliced into the
                                // SQL. The batch starts with SET LANGUAGE German, so the server
                                // interprets the literal with German date settings.
                                var date = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToLongTimeString();

                                FileStream fileStream = null;
                                byte[] myLocalByteArray = null;


                                // The file is only read when the path exists. ReadBytes takes an
                                // int, so the length is cast from long.
                                if (File.Exists(tb_template.Text))
                                {
                                    myFileInfo = new FileInfo(tb_template.Text);
                                    fileStream = new FileStream(myFileInfo.FullName, FileMode.Open, FileAccess.Read);
                                    var binaryReader = new BinaryReader(fileStream);
                                    myLocalByteArray = binaryReader.ReadBytes((int)fileStream.Length);
                                    binaryReader.Close();
                                    fileStream.Close();
                                }

                                // An empty blobWholeFilePath signals that no file was read; it
                                // later decides whether the file parameters are added.
                                if (myFileInfo == null)
                                {
                                    blobWholeFilePath = "";
                                }
                                else
                                {
                                    blobWholeFilePath = myFileInfo.FullName;
                                }

                                // Template id built from the UTC time down to ten-thousandths of a
                                // second, giving 18 digits.
                                var tId = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");



                                // Three outcomes follow. A non-empty existing path gives delete
                                // plus insert, and an empty box gives delete only. A non-empty
                                // path to a missing file leaves strSql null, so ExecuteNonQuery
                                // throws and the catch below reports it.
                                if (tb_template.Text != "")
                                {
                                    if (myFileInfo != null)
                                    {
                                        // Deleting first keeps at most one TableTemplate row per
                                        // table, which matches the single-row read in the
                                        // constructor.
                                        strSql = "SET LANGUAGE German;" +
                                                       "DELETE FROM Templates WHERE [Table_Name]=@TableName AND [Type]='TableTemplate';"+
                                                       "INSERT INTO Templates ([Template_Id],[Name],[File],[RowGuid],[Table_Name],[Create_Date],[Create_User],[Update_Date],[Update_User],[Type],[Owner],[Filename],[Filename_Long]) VALUES ('" + tId + "',@Name, @Data, default,@TableName,'" + date + "',@UserName,'" + date + "',@UserName,'TableTemplate','',@Filename,@FilenameLong)";
                                    }

                                }
                                else
                                {
                                    // Delete-only batch that removes the table's template
                                    // assignment.
                                    strSql = "SET LANGUAGE German;" +
                                                       "DELETE FROM Templates WHERE [Table_Name]=@TableName AND [Type]='TableTemplate'";
                                }
                                

                                try
                                {
                                    // A CommandTimeout of 0 lets the command run without a time
                                    // limit, since large files may take long to store.
                                    var sqlCmd = new SqlCommand(strSql, conSynedor) { CommandTimeout = 0 };
                                    // The table name comes from DefinitionsInfoCat.Name as set by
                                    // the caller, with null sent as an empty string.
                                    sqlCmd.Parameters.Add("@TableName", SqlDbType.NVarChar).Value = DefinitionsInfoCat.Name ?? "";
                                    sqlCmd.Parameters.Add("@UserName", SqlDbType.NVarChar).Value = Environment.UserName;
                                    // The file parameters are only added when a file was read; the
                                    // delete-only batch does not reference them.
                                    if (blobWholeFilePath != "")
                                    {
                                        sqlCmd.Parameters.Add("@Data", SqlDbType.Image, myLocalByteArray.Length).Value = myLocalByteArray;
                                        sqlCmd.Parameters.Add("@Filename", SqlDbType.NVarChar).Value = myFileInfo.Name;
                                        sqlCmd.Parameters.Add("@FilenameLong", SqlDbType.NVarChar).Value = myFileInfo.FullName;
                                    }
                                    
                                    // @Name is always an empty string and is added even when the
                                    // batch does not use it.
                                    sqlCmd.Parameters.Add("@Name", SqlDbType.NVarChar).Value = "";

                                    sqlCmd.ExecuteNonQuery();
                                    sqlCmd.Dispose();
                                    // The confirmation depends on the path box: assignment when a
                                    // path was given, removal when it was empty.
                                    if (tb_template.Text != "")
                                    {
                                        MessageBox.Show("Die Vorlage wurde zugewiesen.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                                    }
                                    else
                                    {
                                        MessageBox.Show("Die Zuweisung der Vorlage wurde aufgehoben.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                                    }
                                   
                                    
                                }
                                catch (Exception ex)
                                {
                                    // The failing SQL text is logged and the full exception is
                                    // shown. The window still closes below, so the dialog leaves
                                    // no retry state.
                                    Logging.Log_DB("Vorlage konnte nicht bearbeitet werden.", "INSERT", "TEMPLATE", "ERROR", 1, strSql);
                                    MessageBox.Show("Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                conSynedor.Close();
                                conSynedor.Dispose();

                                // Closes whether the save succeeded or not.
                                Close();
                            }
                            else
                            {
                                // Same selection handling as FEADEL and FEACHA, returning the
                                // chosen DSN name.
                                if (_typ == "ODBC")
                                {
                                    if (lb_selection.SelectedIndex > -1)
                                    {
                                        DefinitionsInfoCat.Aktiv = "ja";
                                        DefinitionsInfoCat.Name = lb_selection.SelectedValue.ToString();
                                        Close();
                                    }
                                    else
                                    {
                                        MessageBox.Show("Sie haben keine Auswahl getroffen.");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catch-all for the whole OK handler; the window stays open unless a branch had
                // already called Close.
                MessageBox.Show("Operation Error.\rError: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.Log_DB("Operation Error.", "ERROR", "RULES", "SELECTION", 1, ex.Message);
            }
        }

        /// <summary>
        /// Clearing the path makes the next OK run the delete-only batch. View is disabled because
        /// the temp file still holds the old template, and OK is enabled so the removal can be
        /// confirmed.
        /// </summary>
        private void bu_template_delete_Click(object sender, RoutedEventArgs e)
        {
            tb_template.Text = "";
            bu_template_view.IsEnabled = false;
            bu_ok.IsEnabled = true;
        }

        /// <summary>
        /// Lets the user pick a .fot file. If the dialog is cancelled, the path box and OK state
        /// are left unchanged; if a file is chosen, its full path goes into tb_template and OK is
        /// enabled.
        /// </summary>
        private void bu_template_Click(object sender, RoutedEventArgs e)
        {
            FileInfo myFileInfo;
            var openFileDlg = new OpenFileDialog { DefaultExt = ".fot", Filter = "InfoZoom Vorlage (.fot)|*.fot" };
            // Display OpenFileDialog by calling ShowDialog method
            var result = openFileDlg.ShowDialog();
            // Get the selected file name and display in a TextBox
            if (result != true) return;
            tb_template.Text = openFileDlg.FileName;

            myFileInfo = new FileInfo(tb_template.Text);
            bu_ok.IsEnabled = true;
        }

        /// <summary>
        /// Opens the temp copy written by the constructor through the shell, so the program
        /// associated with .fot handles it; nothing happens if the file is absent.
        /// </summary>
        private void bu_view_Click(object sender, RoutedEventArgs e)
        {
            if (File.Exists(Environment.GetEnvironmentVariable("TEMP") + @"\IZDQ\SYNEDOR_TT.FOT"))
            {
                var proc = new Process { StartInfo = { FileName = Environment.GetEnvironmentVariable("TEMP") + @"\IZDQ\SYNEDOR_TT.FOT" } };
                proc.Start();
            }
        }
    }
}

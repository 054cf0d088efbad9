using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using IZControl;
using SYNEDOR.Localization;

namespace SYNEDOR
{
    /// <summary>
    /// MainPage.xaml
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public partial class MainPage
    {
        // Navigation - Auswahl Datei Ausprägungen ======================================================================

        /// <summary>
        /// Auswahl einer Datei, die als Ausprägung verwendet werden soll
        /// Speicherung in BD unter Verwendung von Filestream
        /// </summary>
        // ReSharper disable once InconsistentNaming
        private void bu_dataset_file_Click(object sender, RoutedEventArgs e)
        {
            // OpenFileDialog erstellen
            OpenFileDialog openFileDialog = new OpenFileDialog()
            {
                DefaultExt = "*.*",
                Filter = "Alle Dateien (.*)|*.*"
            };

            // ShowDialog returns a nullable bool, so a closed or cancelled dialog (false) and a
            // null result both skip the import; only true proceeds.
            bool? result = openFileDialog.ShowDialog();

            if (result != null)
            {
                if (result == true)
                {
                    // Declared outside every try block so that each catch can log the SQL text of
                    // the statement that was current when it failed.
                    string commandsql = "";
                    // One connection serves every select, delete, insert and update of this import
                    // and is closed only at the end of the handler.
                    SqlConnection sqlConnection1 = new SqlConnection(ConnectionString.ConnectionStringSynedor);

                    sqlConnection1.Open();
                    // An 18-digit timestamp (four-digit year down to ten-thousandths of a second,
                    // UTC) that becomes Template_Id and Feature_Id of newly inserted rows; the
                    // per-reference loop below draws a fresh one for each reference.
                    var strGuid = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");

                    // The full path is also shown to the user and is later stored as the Name
                    // column of the template.
                    tb_dataset_file.Text = openFileDialog.FileName;

                    // Datei einlesen
                    var fileinfo = new FileInfo(tb_dataset_file.Text);

                    // The file is read completely into arrData once and the same byte array is
                    // written for every reference in the loop.
                    FileStream fs = new FileStream(fileinfo.FullName, FileMode.Open, FileAccess.Read);
                    BinaryReader br = new BinaryReader(fs);
                    // ReadBytes takes an int count, so the FileStream length (a long) is cast to
                    // int here.
                    byte[] arrData = br.ReadBytes((int)fs.Length);
                    br.Close();
                    fs.Close();

                    // Speichern
                    var datetime = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToLongTimeString();

                    //  Wenn nicht WBS ---------------------------
                    if ((string)la_dataset_reference.Content == "")
                    {
                        // Non-WBS path: for each listed reference any existing '*FILE*' feature is
                        // deleted and a new one inserted, so after a run every reference points to
                        // a freshly created copy of the same file.
                        try
                        {
                            // 1. Datei ersetzen (wenn das Attribut als Datei definiert ist)
                            // 2. Datei neu anlegen (wenn das Attribut als Text definiert ist)

                            var liste_dataset_dataset = la_dataset_dataset_Copy.Content.ToString();
                            // Collects whether any reference failed; per-reference errors are
                            // reported at once, and the closing success message appears only if
                            // this stayed false.
                            var fehler = false;

                            // The label text is a chain of references each ending in ":V:"; each
                            // pass takes the text before the first ":V:" and then cuts off
                            // everything up to and including that separator (IndexOf + 3).
                            // Example: "A:V:B:V:" gives "A", leaves "B:V:", gives "B" and leaves
                            // "", which ends the loop. A remaining tail without ":V:" makes
                            // Substring throw, which lands in the outer catch.
                            while (liste_dataset_dataset.Length > 0)
                            {
                                // Stays empty when the select below finds no existing file feature
                                // for this reference; the delete then runs with that value.
                                string featureFileId = "";
                                // neue Id erst, wenn die Uhr weitergelaufen ist (sonst gleiche Id für mehrere Referenzen)
                                var letzteId = strGuid;
                                // Spins until the formatted UtcNow string differs from the
                                // previous id, because two references processed within the same
                                // clock tick would otherwise get the same Template_Id and
                                // Feature_Id.
                                do { strGuid = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff"); } while (strGuid == letzteId);

                                // Referenz aus einer bereits angelegten Ausprägung
                                var reference = liste_dataset_dataset.Substring(0, liste_dataset_dataset.IndexOf(":V:", StringComparison.Ordinal));

                                // Merkmal auf Attribut '*FILE*' prüfen (also der Merkmalstyp == Datei) und Feature_Id ermitteln
                                commandsql = "SELECT Template_Id " +
                                             "FROM Templates " +
                                             "WHERE Template_Id IN (SELECT distinct [Features].[Feature_Id] FROM [Attributes]" +
                                             " RIGHT JOIN [Features] ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id]" +
                                             " LEFT JOIN [Features_Dataset] ON [Features].[Feature_Id] = [Features_Dataset].[Feature_Id]" +
                                             " WHERE [Attributes].[Name]=@AttributeName" +
                                             " and [Attributes].[Table_Name]=@TableName" +
                                             " and [Features].[Name]='*FILE*'" +
                                             " and [Features_Dataset].[Reference]=@Reference);";

                                // Finds the template of an existing file feature: a Features row
                                // named '*FILE*' for the selected attribute and table name that is
                                // linked to this reference in Features_Dataset.
                                try
                                {
                                    // Convert.ToInt32 on _ctimeout runs for every command; a value
                                    // that is not numeric throws here and ends up in the catch of
                                    // this block.
                                    SqlCommand selectCommand = new SqlCommand(commandsql, sqlConnection1) {CommandTimeout = Convert.ToInt32(_ctimeout)};
                                    // A missing selection or table label is sent as an empty
                                    // string, so the select simply returns no row instead of
                                    // failing on a null.
                                    selectCommand.Parameters.AddWithValue("@AttributeName", lb_dataset_attributes.SelectedItem?.ToString() ?? "");
                                    selectCommand.Parameters.AddWithValue("@TableName", la_dataset_table.Content?.ToString() ?? "");
                                    selectCommand.Parameters.AddWithValue("@Reference", reference);

                                    using (SqlDataReader reader = selectCommand.ExecuteReader())
                                    {
                                        // If several rows match, the loop leaves the id of the
                                        // last row read in featureFileId.
                                        while (reader.Read())
                                        { featureFileId = reader[0].ToString(); }
                                    }
                                }
                                catch (Exception exception)
                                {
                                    // The error is reported but processing continues: the delete
                                    // and insert below still run for this reference with
                                    // featureFileId as far as it was read.
                                    Logging.Log_DB("Datei konnte nicht selektiert werden.", "DELETE", "FEATURE MANY", "ERROR", 1, exception.Message + ": " + commandsql);
                                    MessageBox.Show(Application.Current.MainWindow, "Datei konnte nicht selektiert werden. " + exception, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    fehler = true;
                                }

                                // Removes the old template, its feature and its reference link in
                                // one batch, all keyed by the same id, so the new insert replaces
                                // the file instead of adding a second one.
                                commandsql = "DELETE FROM Templates WHERE Template_Id=@FileId" +
                                             ";DELETE FROM Features WHERE Feature_Id=@FileId" +
                                             ";DELETE FROM Features_Dataset WHERE Feature_Id=@FileId;";

                                // This try covers the delete, the attribute lookup and the nested
                                // insert; its catch therefore also reports exceptions from
                                // attribute_id as a delete failure.
                                try
                                {
                                    SqlCommand deleteCommand = new SqlCommand(commandsql, sqlConnection1) {CommandTimeout = Convert.ToInt32(_ctimeout)};
                                    deleteCommand.Parameters.AddWithValue("@FileId", featureFileId);

                                    // Commands are disposed explicitly rather than through using;
                                    // an exception before Dispose leaves that to the garbage
                                    // collector.
                                    deleteCommand.ExecuteNonQuery();
                                    deleteCommand.Dispose();

                                    // The attribute id is looked up per reference from the
                                    // selected attribute and table; a null result is sent as an
                                    // empty string below.
                                    object attributeId = attribute_id(lb_dataset_attributes.SelectedValue.ToString(), la_dataset_table.Content.ToString());

                                    // SET LANGUAGE German makes SQL Server read the datetime
                                    // string literal in German day-month order; the literal comes
                                    // from the local short date and long time. The batch creates
                                    // template, feature and link with one shared strGuid id,
                                    // RowGuid takes its column default, and Owner starts at '0',
                                    // the state that cb_dataset_file_UnChecked also writes.
                                    commandsql = "SET LANGUAGE German;" +
                                                 "INSERT INTO Templates ([Template_Id],[Name],[File],[RowGuid],[Table_Name]" +
                                                 ",[Create_Date],[Create_User],[Update_Date],[Update_User],[Type],[Owner],[Filename],[Filename_Long])" +
                                                 " VALUES ('" + strGuid + "',@Name, @Data, default" +
                                                 ",@TableName" +
                                                 ",'" + datetime + "',@User" +
                                                 ",'" + datetime + "',@User,'Feature','0'" +
                                                 ",@Filename,@FilenameLong);" +
                                                 "INSERT INTO Features ([Feature_Id], [Attribute_Id], [Name]) " +
                                                 "VALUES('" + strGuid + "'" +
                                                 ",@AttributeId" +
                                                 ",'*FILE*')" +
                                                 "INSERT INTO Features_Dataset (Feature_Id, Reference) " +
                                                 "VALUES ('" + strGuid + "',@Reference)";

                                    try
                                    {
                                        SqlCommand insertCommand = new SqlCommand(commandsql, sqlConnection1) {CommandTimeout = Convert.ToInt32(_ctimeout)};

                                        // The bytes go into the File column as SqlDbType.Image
                                        // with an explicit size of the byte count.
                                        insertCommand.Parameters.Add("@Data", SqlDbType.Image, arrData.Length).Value = arrData;
                                        insertCommand.Parameters.Add("@Name", SqlDbType.NVarChar).Value = tb_dataset_file.Text;
                                        // The table name is taken from la_analyse_table, with
                                        // single quotes replaced by backticks before it is stored.
                                        insertCommand.Parameters.AddWithValue("@TableName", la_analyse_table.Content.ToString().Replace("'", "`"));
                                        insertCommand.Parameters.AddWithValue("@User", Environment.UserName);
                                        insertCommand.Parameters.AddWithValue("@Filename", fileinfo.Name);
                                        insertCommand.Parameters.AddWithValue("@FilenameLong", fileinfo.FullName);
                                        insertCommand.Parameters.AddWithValue("@AttributeId", attributeId ?? "");
                                        insertCommand.Parameters.AddWithValue("@Reference", reference);

                                        insertCommand.ExecuteNonQuery();
                                        insertCommand.Dispose();

                                        // Only the log wording depends on tb_dataset_file_id; this
                                        // path never changes that textbox.
                                        if (tb_dataset_file_id.Text == "")
                                        { Logging.Log_DB("Feature-Datei importiert.", "INSERT", "FEATURE MANY", "", 0, commandsql); }
                                        else
                                        { Logging.Log_DB("Feature-Datei aktualisiert.", "UPDATE", "FEATURE MANY", "", 0, commandsql); }

                                        // Once a file is stored, the link and show options become
                                        // usable.
                                        cb_dataset_file_link.IsEnabled = true;
                                        cb_dataset_file_show.IsEnabled = true;
                                    }
                                    catch (Exception exception)
                                    {
                                        // An insert failure marks the run as failed but the loop
                                        // moves on to the next reference.
                                        Logging.Log_DB("Datei konnte nicht bearbeitet werden."
                                            , "INSERT", "FEATURE MANY", "ERROR", 1, exception.Message + ": " + commandsql);
                                        MessageBox.Show(Application.Current.MainWindow, "Datei konnte nicht bearbeitet werden. " + exception, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                                        fehler = true;
                                    }
                                }
                                catch (Exception exception)
                                {
                                    Logging.Log_DB("Dateieintrag konnte nicht gelöscht werden.", "DELETE", "FEATURE MANY", "ERROR", 1, exception.Message + ": " + commandsql);
                                    MessageBox.Show(Application.Current.MainWindow, "Dateieintrag konnte nicht gelöscht werden. " + exception, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    fehler = true;
                                }

                                // Nächste Referenz
                                liste_dataset_dataset = liste_dataset_dataset.Substring(liste_dataset_dataset.IndexOf(":V:", StringComparison.Ordinal) + 3);
                            }

                            // With fehler false every reference was deleted and reinserted without
                            // an exception.
                            if (!fehler)
                            {
                                MessageBox.Show(Application.Current.MainWindow,
                                    "Die Datei wurde importiert und als Ausprägung angelegt.",
                                    "Hinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }

                            // The feature list is refreshed whether or not some references failed,
                            // so the display reflects what was actually written.
                            liste_dataset_merkmale();
                        }
                        catch (Exception exception)
                        {
                            // Catches anything that escaped the per-reference handling, such as a
                            // missing ":V:" separator, and reports it with the last SQL text.
                            Logging.Log("ERROR: Can not open connection: " + exception + " : " + commandsql);
                            MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + exception, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                    else
                    {
                        // WBS path: exactly one reference, taken from la_dataset_reference, and
                        // either a new template or an update of the existing one.
                        object attributeId = null;
                        string datasetReference = null;

                        // Wenn WBS ---------------------------
                        if (tb_dataset_file_id.Text == "")
                        {
                            // Attribute and reference are resolved only for an insert; an update
                            // keeps the existing Features and Features_Dataset rows.
                            attributeId = attribute_id(lb_dataset_attributes.SelectedValue.ToString(), la_dataset_table.Content.ToString());
                            // Drops the first and last character of the label text; for a label
                            // reading "(R1)" the stored reference is "R1".
                            datasetReference = la_dataset_reference.Content.ToString().Substring(1, la_dataset_reference.Content.ToString().Length - 2);

                            // Same three-table insert as in the loop, but with the strGuid
                            // produced when the import started.
                            commandsql = "SET LANGUAGE German;" +
                                         "INSERT INTO Templates ([Template_Id],[Name],[File],[RowGuid],[Table_Name]" +
                                         ",[Create_Date],[Create_User],[Update_Date],[Update_User],[Type],[Owner],[Filename],[Filename_Long])" +
                                         " VALUES ('" + strGuid + "',@Name, @Data, default" +
                                         ",@TableName" +
                                         ",'" + datetime + "',@User" +
                                         ",'" + datetime + "',@User,'Feature','0'" +
                                         ",@Filename,@FilenameLong);" +
                                         "INSERT INTO Features ([Feature_Id], [Attribute_Id], [Name]) " +
                                         "VALUES('" + strGuid + "'" +
                                         ",@AttributeId" +
                                         ",'*FILE*')" +
                                         "INSERT INTO Features_Dataset (Feature_Id, Reference) " +
                                         "VALUES ('" + strGuid + "',@Reference)";
                        }
                        else
                        {
                            // Replaces the bytes and file metadata of the existing template
                            // identified by tb_dataset_file_id; Create_Date, Owner and the feature
                            // rows are left as they are.
                            commandsql = "SET LANGUAGE German;" +
                                         "UPDATE Templates SET " +
                                         "[Name] = @Name," +
                                         "[File] = @Data," +
                                         "[Update_Date]='" + datetime + "'," +
                                         "[Update_User]=@User," +
                                         "[Type]='Feature'," +
                                         "[Filename]=@Filename," +
                                         "[Filename_Long]=@FilenameLong " +
                                         " WHERE [Template_Id] =@FileId";
                        }

                        try
                        {
                            SqlCommand insertCommand = new SqlCommand(commandsql, sqlConnection1) {CommandTimeout = Convert.ToInt32(_ctimeout)};

                            // Bytes, name, user and file names are common to both statements; the
                            // remaining parameters depend on insert or update below.
                            insertCommand.Parameters.Add("@Data", SqlDbType.Image, arrData.Length).Value = arrData;
                            insertCommand.Parameters.Add("@Name", SqlDbType.NVarChar).Value = tb_dataset_file.Text;
                            insertCommand.Parameters.AddWithValue("@User", Environment.UserName);
                            insertCommand.Parameters.AddWithValue("@Filename", fileinfo.Name);
                            insertCommand.Parameters.AddWithValue("@FilenameLong", fileinfo.FullName);

                            // An insert needs the table, attribute and reference values, an update
                            // only the id of the template to change.
                            if (tb_dataset_file_id.Text == "")
                            {
                                insertCommand.Parameters.AddWithValue("@TableName", la_analyse_table.Content.ToString().Replace("'", "`"));
                                insertCommand.Parameters.AddWithValue("@AttributeId", attributeId ?? "");
                                insertCommand.Parameters.AddWithValue("@Reference", datasetReference ?? "");
                            }
                            else
                            {
                                insertCommand.Parameters.AddWithValue("@FileId", tb_dataset_file_id.Text);
                            }

                            // Executes either the three-table insert or the single update prepared
                            // above.
                            insertCommand.ExecuteNonQuery();
                            insertCommand.Dispose();

                            if (tb_dataset_file_id.Text == "")
                            {
                                Logging.Log_DB("Feature-Datei importiert."
                                    , "INSERT", "FEATURE", "", 0, commandsql);

                                // Storing the new id makes the next file choice for this feature
                                // an update and gives the option checkboxes a template to act on.
                                tb_dataset_file_id.Text = strGuid;
                            }
                            else
                            {
                                Logging.Log_DB("Feature-Datei aktualisiert."
                                    , "UPDATE", "FEATURE", "", 0, commandsql);
                            }

                            // Enabled only after the statement succeeded, since both options
                            // update the template by tb_dataset_file_id.
                            cb_dataset_file_link.IsEnabled = true;
                            cb_dataset_file_show.IsEnabled = true;

                            MessageBox.Show(Application.Current.MainWindow,
                                @"Die Datei wurde importiert und als Ausprägung angelegt.",
                                "Hinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);

                            // Reloads the feature list so the new or updated file appears.
                            liste_dataset_merkmale();
                        }
                        catch (Exception exception)
                        {
                            Logging.Log_DB("Datei konnte nicht bearbeitet werden."
                                , "INSERT", "FEATURE", "ERROR", 1, exception.Message + ": " + commandsql);
                            // Insert and update failures are logged with the statement text and
                            // shown to the user; tb_dataset_file_id keeps its old value.
                            MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + exception, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }

                    // Reached after both paths; closing and disposing are not in a finally block.
                    sqlConnection1.Close();
                    sqlConnection1.Dispose();
                }
            }
        }

        // Option: Datei öffnen
        private void cb_dataset_file_link_Checked(object sender, RoutedEventArgs e)
        {
            // Does nothing unless _merkmalAngezeigt is true, so the database is only touched while
            // that flag is set.
            if (_merkmalAngezeigt)
            {
                // The link and show options exclude each other; setting IsChecked here raises the
                // show box's Unchecked event synchronously, so any handler on it runs before the
                // Owner update below.
                cb_dataset_file_show.IsChecked = false;

                SqlConnection sqlConnection1 = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                sqlConnection1.Open();

                // Owner '1' records the link option for the template in tb_dataset_file_id; across
                // these handlers '0' means no option, '1' link and '2' show as image.
                var commandsql = "SET LANGUAGE German;" +
                                 "UPDATE Templates SET " +
                                 "[Owner]='1'" +
                                 ", [Update_Date]='" + DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "'" +
                                 ",[Update_User]=@User " +
                                 "WHERE [Template_Id] =@FileId";
                // The update also stamps Update_Date and Update_User with the current local time
                // and Windows user name.
                try
                {
                    SqlCommand updateCommand = new SqlCommand(commandsql, sqlConnection1) {CommandTimeout = Convert.ToInt32(_ctimeout)};
                    updateCommand.Parameters.AddWithValue("@User", Environment.UserName);
                    updateCommand.Parameters.AddWithValue("@FileId", tb_dataset_file_id.Text);

                    updateCommand.ExecuteNonQuery();
                    updateCommand.Dispose();
                }
                catch (Exception exception)
                {

                    // A failure is only logged; no message is shown and the checkbox stays
                    // checked.
                    Logging.Log_DB("Datei-Option konnte nicht bearbeitet werden."
                        , "INSERT", "FEATURE", "ERROR", 1, exception.Message + ": " + commandsql);
                }

                sqlConnection1.Close();
                sqlConnection1.Dispose();
            }
        }

        // Option: Datei-Option zurücksetzen
        private void cb_dataset_file_UnChecked(object sender, RoutedEventArgs e)
        {
            // Same guard as the Checked handlers: without _merkmalAngezeigt nothing is written.
            if (_merkmalAngezeigt)
            {
                SqlConnection sqlConnection1 = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                sqlConnection1.Open();

                // Owner '0' resets the template to no file option.
                var commandsql = "SET LANGUAGE German;" +
                                 "UPDATE Templates SET " +
                                 "[Owner]='0'" +
                                 ", [Update_Date]='" + DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "'" +
                                 ",[Update_User]=@User " +
                                 "WHERE [Template_Id] =@FileId";
                try
                {
                    SqlCommand updateCommand = new SqlCommand(commandsql, sqlConnection1) {CommandTimeout = Convert.ToInt32(_ctimeout)};
                    updateCommand.Parameters.AddWithValue("@User", Environment.UserName);
                    updateCommand.Parameters.AddWithValue("@FileId", tb_dataset_file_id.Text);

                    updateCommand.ExecuteNonQuery();
                    updateCommand.Dispose();

                    // The preview image is hidden only when the reset succeeded.
                    im_dataset_file_show.Visibility = Visibility.Hidden;
                }
                catch (Exception exception)
                {
                    // Failures are logged only; the preview then stays as it was.
                    Logging.Log_DB("Datei-Option konnte nicht bearbeitet werden."
                        , "INSERT", "FEATURE", "ERROR", 1, exception.Message + ": " + commandsql);
                }

                sqlConnection1.Close();
                sqlConnection1.Dispose();
            }
        }

        // Option: Datei als Bild anzeigen
        private void cb_dataset_file_show_Checked(object sender, RoutedEventArgs e)
        {
            // Only acts while _merkmalAngezeigt is true.
            if (_merkmalAngezeigt)
            {
                // Unchecking the link box keeps at most one option active; its Unchecked event
                // fires before Owner is set to '2'.
                cb_dataset_file_link.IsChecked = false;

                SqlConnection sqlConnection1 = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                sqlConnection1.Open();

                // Owner '2' records that the file is to be shown as an image.
                var commandsql = "SET LANGUAGE German;" +
                                 "UPDATE Templates SET " +
                                 "[Owner]='2'" +
                                 ", [Update_Date]='" + DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "'" +
                                 ",[Update_User]=@User " +
                                 "WHERE [Template_Id] =@FileId";
                try
                {
                    SqlCommand updateCommand = new SqlCommand(commandsql, sqlConnection1) {CommandTimeout = Convert.ToInt32(_ctimeout)};
                    updateCommand.Parameters.AddWithValue("@User", Environment.UserName);
                    updateCommand.Parameters.AddWithValue("@FileId", tb_dataset_file_id.Text);

                    // After the option is stored the file is loaded back from the database and
                    // shown in im_dataset_file_show.
                    updateCommand.ExecuteNonQuery();
                    updateCommand.Dispose();

                    // Datei aus der Datenbank holen und als Bild anzeigen
                    show_image(tb_dataset_file_id.Text);
                }
                catch (Exception exception)
                {
                    // If the update or the preview fails, only a log entry is written.
                    Logging.Log_DB("Datei-Option konnte nicht bearbeitet werden."
                        , "INSERT", "FEATURE", "ERROR", 1, exception.Message + ": " + commandsql);
                }

                sqlConnection1.Close();
                sqlConnection1.Dispose();
            }
        }

        // Datei als Bild anzeigen (Vorschau)
        private void show_image(string datasetFileId)
        {
            // Opens its own connection, separate from the caller's, because the FILESTREAM read
            // needs a transaction of its own.
            SqlConnection sqlConnection1 = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            sqlConnection1.Open();

            // GET_FILESTREAM_TRANSACTION_CONTEXT returns a context only inside an active
            // transaction, and SqlFileStream needs that context to open the file; the transaction
            // is never committed and is only read from.
            var sqlTran = sqlConnection1.BeginTransaction();

            // Returns the FILESTREAM path of the File column, the transaction context and the
            // stored short file name for one template.
            var commandsql = "SELECT " +
                             "[File].PathName(), GET_FILESTREAM_TRANSACTION_CONTEXT(), Filename " +
                             "FROM Templates" +
                             " WHERE [Template_Id]=@FileId";
            try
            {
                //Get the associated file path with the Id in the database
                SqlCommand cmd = new SqlCommand(commandsql, sqlConnection1, sqlTran) {CommandTimeout = Convert.ToInt32(_ctimeout)};
                // A null id is sent as an empty string so the query returns no row instead of
                // failing.
                cmd.Parameters.AddWithValue("@FileId", datasetFileId ?? "");

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    // The Template_Id filter normally yields one row; each row read overwrites the
                    // preview with its own image.
                    while (reader.Read())
                    {
                        // Get the pointer for file
                        string path = reader[0].ToString();

                        // get the transaction context of the file
                        byte[] transactionContext = (byte[])reader[1];
                        // Path zur temp-Datei
                        string fullPath = Environment.GetEnvironmentVariable("TEMP") + @"\IZDQ\" + datasetFileId + reader[2];

                        //Get the Stream
                        SqlFileStream fileStreamSystem = new SqlFileStream(path, transactionContext, FileAccess.Read);
                        // The buffer is sized from the stream length, so the whole stored file is
                        // held in memory before it is written to disk.
                        byte[] buffer = new byte[(int)fileStreamSystem.Length];
                        fileStreamSystem.Read(buffer, 0, buffer.Length);
                        fileStreamSystem.Close();

                        // The temp path is TEMP, then the IZDQ folder, then the id joined directly
                        // to the file name; the folder is not created here, so a missing folder
                        // makes this write fail and be logged, and loading the image then fails in
                        // the outer catch.
                        try
                        {
                            // Save the stream to temp file
                            FileStream fs = new FileStream(fullPath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                            fs.Write(buffer, 0, buffer.Length);
                            fs.Flush();
                            fs.Dispose();
                            fs.Close();
                        }
                        catch (Exception exception)
                        { Logging.Log_DB("Filestream konnte nicht bearbeitet werden.", "INSERT", "FEATURE", "ERROR", 1, exception.Message); }

                        //Display the file on the PictureBox
                        BitmapImage imgbanner = new BitmapImage();

                        // BeginInit and EndInit bracket the property settings so the bitmap is
                        // loaded only once with all of them applied.
                        imgbanner.BeginInit();

                        // OnLoad reads the whole image during EndInit, which releases the temp
                        // file so it can be deleted right after.
                        imgbanner.CacheOption = BitmapCacheOption.OnLoad;
                        imgbanner.UriSource = new Uri(fullPath);
                        imgbanner.EndInit();

                        // The preview becomes visible only after the bitmap has loaded; a file
                        // that is not an image throws before this and is only logged.
                        im_dataset_file_show.Source = imgbanner;
                        im_dataset_file_show.Visibility = Visibility.Visible;

                        // Temp-Datei löschen
                        File.Delete(fullPath);
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure while reading, writing or decoding is logged and the preview is left
                // unchanged.
                Logging.Log_DB("Can not open connection: " + exception, "SELECT", "TEMPLATE", "ERROR", 1, commandsql);
            }

            // Disposing the uncommitted transaction rolls it back, which leaves the data untouched
            // because only reads ran inside it.
            sqlTran.Dispose();
            sqlConnection1.Close();
            sqlConnection1.Dispose();
        }

        // Jobs aktualisieren ------------------------------------------------------------------
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Reloads the job list on demand.
            Liste_Jobs();
        }

        /// <summary>
        /// Switches the active profile: loads its stored settings or defaults, rebuilds all
        /// connection data and, if a server is set, reloads the main lists.
        /// </summary>
        private void cb_konfiguration_profil_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            try
            {
                // With no selection the profile block is skipped, but the server check and reload
                // below still run with the current field values.
                if (cb_konfiguration_profil.SelectedIndex > -1)
                {
                    // Profiles are numbered from one, so combo index 0 becomes profile "1".
                    int profil = cb_konfiguration_profil.SelectedIndex + 1;
                    ConnectionString.Profile = profil.ToString();

                    // Looks for the slot holding the name "Profil N" among the first five entries;
                    // the slot index can differ from the profile number, and if the name occurs
                    // twice the later slot wins.
                    int ikonfiguration_selectedindex = -1;
                    for (int i = 0; i < 5; i++)
                    { if (_aCbKonfigurationProfile[i] == "Profil " + profil) { ikonfiguration_selectedindex = i; } }

                    // A found slot means saved settings exist; otherwise the fields are reset to
                    // defaults for a new configuration.
                    if (ikonfiguration_selectedindex > -1)
                    {
                        // Konfiguration verfügbar
                        try
                        {
                            // All configuration arrays are parallel and read with the same slot
                            // index; an exception on any of them is swallowed by the catch of this
                            // try, so the remaining fields keep their previous values.
                            tb_konfiguration_root.Text = _aTbKonfigurationRoot[ikonfiguration_selectedindex];
                            tb_konfiguration_server.Text = _aTbKonfigurationServer[ikonfiguration_selectedindex];
                            tb_konfiguration_benutzer.Text = _aTbKonfigurationBenutzer[ikonfiguration_selectedindex];
                            tb_konfiguration_passwort.Password = _aTbKonfigurationPasswort[ikonfiguration_selectedindex];
                            tb_konfiguration_lizenznehmer.Text = _aTbKonfigurationLizenznehmer[ikonfiguration_selectedindex];
                            tb_konfiguration_lizenz.Text = _aTbKonfigurationLizenz[ikonfiguration_selectedindex];
                            lb_IZ_Lizenzen.SelectedValue = _aIzLizenz[ikonfiguration_selectedindex];
                            tb_konfiguration_pdi_repository.Text = _aTbKonfigurationPdiRepository[ikonfiguration_selectedindex];
                            tb_konfiguration_profil_name.Text = _aTbKonfigurationProfileName[ikonfiguration_selectedindex];
                            cb_konfiguration_konfiguration_logging.SelectedValue = _aCbKonfigurationKonfigurationLogging[ikonfiguration_selectedindex];

                            // A null or empty language selects the first entry and German.
                            if (_aCbKonfigurationKonfigurationLanguage[ikonfiguration_selectedindex] == null || _aCbKonfigurationKonfigurationLanguage[ikonfiguration_selectedindex] == "")
                            {
                                cb_konfiguration_konfiguration_language.SelectedIndex = 0;

                                LocalizationManager.SetLanguage("de-DE");
                            }
                            else
                            {
                                cb_konfiguration_konfiguration_language.SelectedValue = _aCbKonfigurationKonfigurationLanguage[ikonfiguration_selectedindex];

                                // Only the stored value "Englisch" switches to en-US; every other
                                // value falls back to de-DE.
                                switch (_aCbKonfigurationKonfigurationLanguage[ikonfiguration_selectedindex])
                                {
                                    case "Englisch":
                                        LocalizationManager.SetLanguage("en-US");
                                        break;
                                    default:
                                        LocalizationManager.SetLanguage("de-DE");
                                        break;
                                }
                            }

                            // The option is checked unless the stored text is "FALSE" in any
                            // letter case; a null entry also counts as checked.
                            cb_konfiguration_WBS.IsChecked = _aCbKonfigurationWbs[ikonfiguration_selectedindex]?.ToUpper() != "FALSE";
                            // Schwellwerte
                            // ColorCode holen
                            var pcc = new System.Windows.Media.ColorConverter();

                            try
                            {
                                // The stored colour strings are parsed by ColorConverter; the low
                                // value colours bu_configuration_th_high and goes to LowColor, the
                                // high value colours bu_configuration_th_low and goes to
                                // HighColor.
                                System.Windows.Media.Brush pBrush = new System.Windows.Media.SolidColorBrush(
                                    (System.Windows.Media.Color)
                                        pcc.ConvertFrom(_aCpLow[ikonfiguration_selectedindex]));

                                bu_configuration_th_high.Background = pBrush;
                                ConnectionString.LowColor = _aCpLow[ikonfiguration_selectedindex];

                                pBrush = new System.Windows.Media.SolidColorBrush(
                                    (System.Windows.Media.Color)
                                    pcc.ConvertFrom(_aCpHigh[ikonfiguration_selectedindex]));

                                // If the first conversion throws, this second one is never reached
                                // and both ConnectionString colours keep their earlier values.
                                bu_configuration_th_low.Background = pBrush;
                                ConnectionString.HighColor = _aCpHigh[ikonfiguration_selectedindex];
                            }
                            catch
                            {
                                // ignored
                            }

                            // The repository name is set again together with the mail settings
                            // that follow.
                            tb_konfiguration_pdi_repository.Text = _aTbKonfigurationPdiRepository[ikonfiguration_selectedindex];
                            tb_konfiguration_konfiguration_mailserver.Text = _aTbKonfigurationKonfigurationMailserver[ikonfiguration_selectedindex];
                            tb_konfiguration_konfiguration_mailuser.Text = _aTbKonfigurationKonfigurationMailuser[ikonfiguration_selectedindex];
                            tb_konfiguration_konfiguration_mailpassword.Password = _aTbKonfigurationKonfigurationMailpassword[ikonfiguration_selectedindex];
                            tb_konfiguration_konfiguration_mailsender.Text = _aTbKonfigurationKonfigurationMailsender[ikonfiguration_selectedindex];
                            // An empty mail security entry selects the first list item.
                            if (_aCbKonfigurationKonfigurationMailsecurity[ikonfiguration_selectedindex] == null || _aCbKonfigurationKonfigurationMailsecurity[ikonfiguration_selectedindex] == "")
                            {
                                cb_konfiguration_konfiguration_mailsecurity.SelectedIndex = 0;
                            }
                            else
                            {
                                cb_konfiguration_konfiguration_mailsecurity.SelectedValue =
                                    _aCbKonfigurationKonfigurationMailsecurity[ikonfiguration_selectedindex];
                            }

                            // This overrides the logging value set a few lines earlier; an empty
                            // stored value falls back to index 4.
                            if (_aCbKonfigurationKonfigurationLogging[ikonfiguration_selectedindex] == null || _aCbKonfigurationKonfigurationLogging[ikonfiguration_selectedindex] == "")
                            {
                                cb_konfiguration_konfiguration_logging.SelectedIndex = 4; // Fehler / Info / Warnung
                            }
                            else
                            {
                                cb_konfiguration_konfiguration_logging.SelectedValue = _aCbKonfigurationKonfigurationLogging[ikonfiguration_selectedindex];
                            }
                            tb_konfiguration_konfiguration_flag_1.Text = _aTbKonfigurationKonfigurationFlag1[ikonfiguration_selectedindex];
                            tb_konfiguration_konfiguration_flag_2.Text = _aTbKonfigurationKonfigurationFlag2[ikonfiguration_selectedindex];
                            tb_konfiguration_konfiguration_flag_3.Text = _aTbKonfigurationKonfigurationFlag3[ikonfiguration_selectedindex];

                            // An empty database name is replaced by "SYNEDOR" both in the field
                            // and in the array slot; a null entry is not replaced.
                            if (_aTbKonfigurationDatabase[ikonfiguration_selectedindex] == "")
                            {
                                _aTbKonfigurationDatabase[ikonfiguration_selectedindex] = "SYNEDOR";
                            }
                            tb_konfiguration_db.Text = _aTbKonfigurationDatabase[ikonfiguration_selectedindex];
                        }
                        catch
                        {
                            // ignored
                        }

                        // The main connection string uses SQL login name and password when the
                        // option is unchecked and integrated Windows security when it is checked,
                        // with the timeout from timeout in both cases.
                        if (!(cb_konfiguration_WBS.IsChecked == true))
                        {
                            // Username, Passwort
                            ConnectionString.ConnectionStringSynedor = "Data Source=" + tb_konfiguration_server.Text +
                                                                    ";Initial Catalog=" + tb_konfiguration_db.Text +
                                                                    ";User ID=" + tb_konfiguration_benutzer.Text +
                                                                    ";Password=" + tb_konfiguration_passwort.Password +
                                                                    ";Connection Timeout=" + timeout;
                        }
                        else
                        {
                            // WBS
                            ConnectionString.ConnectionStringSynedor = "Data Source=" + tb_konfiguration_server.Text +
                                                                    ";Initial Catalog=" + tb_konfiguration_db.Text +
                                                                    ";Integrated Security=SSPI;Connection Timeout=" + timeout;
                        }

                        // The repository string always uses name and password with a fixed
                        // 30-second timeout, whatever the option above says.
                        ConnectionString.ConnectionStringRepository = "Data Source=" + tb_konfiguration_server.Text +
                                                                ";Initial Catalog=" + tb_konfiguration_pdi_repository.Text +
                                                                ";User ID=" + tb_konfiguration_benutzer.Text +
                                                                ";Password=" + tb_konfiguration_passwort.Password +
                                                                ";Connection Timeout=30";

                        // User, password and repository are also kept separately in
                        // ConnectionString for other code to read.
                        ConnectionString.User = tb_konfiguration_benutzer.Text;
                        ConnectionString.Password = tb_konfiguration_passwort.Password;
                        ConnectionString.Repository = tb_konfiguration_pdi_repository.Text;

                        // Prüfung Verbindung
                        SqlConnection sqlConnection1;
                        // This connection only tests whether the new settings work; it is closed
                        // again right after.
                        sqlConnection1 = new SqlConnection(ConnectionString.ConnectionStringSynedor);

                        // All work tabs are enabled first; a rejected license then disables them
                        // again, and a failed connection below disables them regardless of the
                        // license.
                        ti_Analyse.IsEnabled = true;
                        ti_dataset.IsEnabled = true;
                        ti_Uebersicht.IsEnabled = true;
                        ti_jobs.IsEnabled = true;
                        ti_regeln.IsEnabled = true;
                        ti_tabellen.IsEnabled = true;
                        ti_Categories.IsEnabled = true;
                        if (_lizenzAbgelehnt)
                            DisableWorkTabs();

                        // Assumed true until the test open below throws.
                        connectionPossible = true;

                        // On failure the error is shown, every work tab is disabled and focus
                        // moves to the configuration tab.
                        try { sqlConnection1.Open(); }
                        catch (Exception exception)
                        {
                            Logging.Log("ERROR: Can not open connection: " + exception.Message);
                            MessageBox.Show(Application.Current.MainWindow, exception.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);

                            connectionPossible = false;

                            ti_Analyse.IsEnabled = false;
                            ti_dataset.IsEnabled = false;
                            ti_Uebersicht.IsEnabled = false;
                            ti_jobs.IsEnabled = false;
                            ti_regeln.IsEnabled = false;
                            ti_tabellen.IsEnabled = false;
                            ti_Categories.IsEnabled = false;

                            ti_konfiguration.Focus();
                        }

                        // Closing happens whether or not Open succeeded.
                        sqlConnection1.Close();
                        sqlConnection1.Dispose();

                        // Wenn Sicherheit ausgewählt, dann E-Mail-Informationen merken
                        if (cb_konfiguration_konfiguration_mailsecurity.SelectedItem != null)
                        {
                            // Mail settings are stored as one string joined by '^': server, user,
                            // password, sender, security.
                            ConnectionString.Mail = tb_konfiguration_konfiguration_mailserver.Text + "^" +
                                           tb_konfiguration_konfiguration_mailuser.Text + "^" +
                                           tb_konfiguration_konfiguration_mailpassword.Password + "^" +
                                           tb_konfiguration_konfiguration_mailsender.Text + "^" +
                                           cb_konfiguration_konfiguration_mailsecurity.SelectedValue;
                        }

                        // Lizenztyp festlegen
                        var sProgramm = "";
                        // License type and version are derived from the selected license entry;
                        // with nothing selected both stay empty.
                        if (lb_IZ_Lizenzen.SelectedItem != null)
                        {
                            // Takes the text starting two characters after the first space and
                            // drops the final character; for a value such as "Lic (2.1 Alpha)"
                            // this gives "2.1 Alpha".
                            sProgramm = lb_IZ_Lizenzen.SelectedValue.ToString().Substring(lb_IZ_Lizenzen.SelectedValue.ToString().IndexOf(" ", StringComparison.Ordinal) + 2,
                                lb_IZ_Lizenzen.SelectedValue.ToString().Length - lb_IZ_Lizenzen.SelectedValue.ToString().IndexOf(" ", StringComparison.Ordinal) - 3);
                        }

                        var spVersion = "";
                        // The part before the first space becomes the version and the rest the
                        // program name, so "2.1 Alpha" yields version "2.1" and program "Alpha";
                        // text without a space makes Substring throw, which the outer catch shows
                        // as a message.
                        if (sProgramm != "")
                        {
                            spVersion = sProgramm.Substring(0, sProgramm.IndexOf(" ", StringComparison.Ordinal));
                            sProgramm = sProgramm.Substring(sProgramm.IndexOf(" ", StringComparison.Ordinal) + 1, sProgramm.Length - sProgramm.IndexOf(" ", StringComparison.Ordinal) - 1);
                        }

                        // Program and version are stored even when empty, replacing values from a
                        // previously selected profile.
                        ConnectionString.Programm = sProgramm;
                        ConnectionString.PVersion = spVersion;
                    }
                    else
                    {
                        // Konfiguration neu
                        tb_konfiguration_root.Text = "";
                        // A new configuration starts with empty connection and license fields and
                        // no license selected.
                        tb_konfiguration_server.Text = "";
                        tb_konfiguration_benutzer.Text = "";
                        tb_konfiguration_passwort.Password = "";

                        tb_konfiguration_lizenznehmer.Text = "";
                        tb_konfiguration_lizenz.Text = "";
                        lb_IZ_Lizenzen.SelectedIndex = -1;

                        // New configurations default to integrated security.
                        cb_konfiguration_WBS.IsChecked = true;

                        // Schwellwerte
                        // ColorCode holen
                        // ReSharper disable once RedundantAssignment
                        var pcc = new System.Windows.Media.ColorConverter();

                        // Default thresholds: opaque red for bu_configuration_th_high and
                        // LowColor, opaque green for bu_configuration_th_low and HighColor, with
                        // the matching hex strings stored.
                        System.Windows.Media.Brush pBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 0, 0));
                        bu_configuration_th_high.Background = pBrush;
                        ConnectionString.LowColor = "#FFFF0000";
                        pBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 255, 0));
                        bu_configuration_th_low.Background = pBrush;
                        ConnectionString.HighColor = "#FF00FF00";

                        tb_konfiguration_pdi_repository.Text = "";
                        tb_konfiguration_konfiguration_mailserver.Text = "";
                        tb_konfiguration_konfiguration_mailuser.Text = "";
                        tb_konfiguration_konfiguration_mailpassword.Password = "";
                        tb_konfiguration_konfiguration_mailsender.Text = "";
                        // The mail security default is the entry "Keine".
                        cb_konfiguration_konfiguration_mailsecurity.SelectedValue = "Keine";

                        // The option was just checked, so the integrated-security string is built
                        // here, with an empty server name.
                        if (!(cb_konfiguration_WBS.IsChecked == true))
                        {
                            // Username, Passwort
                            ConnectionString.ConnectionStringSynedor = "Data Source=" + tb_konfiguration_server.Text +
                                                                    ";Initial Catalog=" + tb_konfiguration_db.Text +
                                                                    ";User ID=" + tb_konfiguration_benutzer.Text +
                                                                    ";Password=" + tb_konfiguration_passwort.Password +
                                                                    ";Connection Timeout=" + timeout;
                        }
                        else
                        {
                            // WBS
                            ConnectionString.ConnectionStringSynedor = "Data Source=" + tb_konfiguration_server.Text +
                                                                    ";Initial Catalog=" + tb_konfiguration_db.Text +
                                                                    ";Integrated Security=SSPI;Connection Timeout=" + timeout;
                        }

                        // Built the same way as for a saved profile so that the ConnectionString
                        // values never keep data from the previous profile.
                        ConnectionString.ConnectionStringRepository = "Data Source=" + tb_konfiguration_server.Text +
                                                                ";Initial Catalog=" + tb_konfiguration_pdi_repository.Text +
                                                                ";User ID=" + tb_konfiguration_benutzer.Text +
                                                                ";Password=" + tb_konfiguration_passwort.Password +
                                                                ";Connection Timeout=30";

                        // Empty values replace those of the previous profile.
                        ConnectionString.User = tb_konfiguration_benutzer.Text;
                        ConnectionString.Password = tb_konfiguration_passwort.Password;
                        ConnectionString.Repository = tb_konfiguration_pdi_repository.Text;

                        // Wenn Sicherheit ausgewählt, dann E-Mail-Informationen merken
                        ConnectionString.Mail = tb_konfiguration_konfiguration_mailserver.Text + "^" +
                                       tb_konfiguration_konfiguration_mailuser.Text + "^" +
                                       tb_konfiguration_konfiguration_mailpassword.Password + "^" +
                                       tb_konfiguration_konfiguration_mailsender.Text + "^" +
                                       cb_konfiguration_konfiguration_mailsecurity.SelectedValue;
                    }
                }
                // Runs for both saved and new profiles but only with a server name; a new
                // configuration has an empty server, so nothing is reloaded.
                if (tb_konfiguration_server.Text != "")
                {
                    // Programm Analyse --------------------------------------
                    // Datenquelle
                    gr_analyse.Visibility = Visibility.Hidden;
                    // The analysis and dataset areas are hidden until the user chooses a source
                    // again under the new profile.
                    gr_analysis_buttons.Visibility = Visibility.Hidden;

                    gr_dataset.Visibility = Visibility.Hidden;

                    // Merken: Lizenztyp BI / Kids ermitteln
                    tb_Info_Lizenztyp.Text = lizenztyp_setzen(tb_konfiguration_lizenznehmer.Text);
                    // unter ConnectionString merken, damt bei jeder Berechnung immer bekannt
                    ConnectionString.Version = tb_Info_Lizenztyp.Text;
                    // The root path, the current day as TableChange and debug mode off are stored
                    // for later calculations.
                    ConnectionString.PdiPath = tb_konfiguration_root.Text;
                    ConnectionString.TableChange = DateTime.Today;
                    ConnectionString.DebugMode = false;
                    // ------------
                    Liste_Tabellen();
                    // Rules, jobs and categories are reloaded right after the tables, all against
                    // the connection data built above.
                    Liste_Regeln();
                    Liste_Jobs();
                    Liste_Categories();
                }
            }
            catch (Exception exception)
            {
                // Any exception not handled inside, such as a bad license entry or a configuration
                // array with fewer than five slots, is shown to the user as a message.
                MessageBox.Show(Application.Current.MainWindow, exception.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}

/*
 * Handles the rule export and the job commands on the main page: it writes the rule rows listed in
 * the rules grid to a CSV file, reloads the rule list when the active or inactive filter
 * checkboxes change, and creates, edits and deletes rows in the Jobs table. The export and job
 * handlers turn the page background LightGray while they work and set it back to White afterwards.
 * Each database action opens its own SqlConnection from ConnectionString.ConnectionStringSynedor,
 * and every command takes its timeout from _ctimeout. The edit and delete commands find the job to
 * act on by flattening every job type's Jobs in MainPageViewModel.JobTypes and taking the first
 * one marked IsSelected.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SYNEDOR.ViewModels;
using Microsoft.Win32;

namespace SYNEDOR
{
    /// <summary>
    ///     Interaktionslogik für MainPage.xaml
    /// </summary>
    public partial class MainPage : Page
    {
        /// <summary>
        /// Builds the CSV in three steps: it settles the separator, asks for a target file, then
        /// writes a header and one line per rule found in the grid. Each rule's row is read from
        /// Rules by its Id over a single shared connection. The outer try only catches exceptions
        /// that escape the inner handler, such as a failure while setting Background.
        /// </summary>
        private void bu_rules_export_import_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The LightGray background marks the page as busy; it is set back to White before
                // the early return and again after the inner try.
                Background = Brushes.LightGray;
                try
                {
                    // The default separator is the culture's list separator, for example ";" on
                    // German Windows or "," under en-US.
                    string separator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;

                    // Yes opens the separator dialog, No keeps the culture separator, and Cancel
                    // ends the export without a file dialog.
                    MessageBoxResult mBox = MessageBox.Show(Application.Current.MainWindow,
                        "Sie können die Regel-Definitionen in eine CSV-Datei speichern." + "\r" + "\n" +
                        "Als Trennzeichen wird »" + separator + "« verwendet (Windows-Einstellung). " + "\r" + "\n" +
                        "Achten Sie darauf, dass das Trennzeichen nicht in der Regeldefinition verwendet wird." +
                        "\r" + "\n" + "Möchten Sie das Trennzeichen ändern?",
                        "Export von Regel-Definitionen", MessageBoxButton.YesNoCancel,
                        MessageBoxImage.Asterisk);
                    if (mBox == MessageBoxResult.Yes)
                    {
                        // The separator dialog is created with the argument "S" and returns its
                        // result in DefinitionsInfo. Only an Id of "1" replaces the separator with
                        // the returned Name; any other Id keeps the culture separator.
                        Separator separatorDialog = new Separator("S");
                        separatorDialog.ShowDialog();
                        DefinitionsInfo definition = separatorDialog.DefinitionsInfo;
                        if (definition.Id == "1")
                        {
                            separator = definition.Name;
                        }
                    }

                    // Yes and No both continue to the file choice. Cancel falls through to the
                    // background reset.
                    if (mBox != MessageBoxResult.Cancel)
                    {
                        const string ext = ".csv";
                        // This builds the filter "CSV-Datei (.csv)|*.csv". DefaultExt adds ".csv"
                        // when the user types a name without an extension.
                        var dlg = new SaveFileDialog {DefaultExt = ext, Filter = "CSV-Datei (" + ext + ")|*" + ext};
                        // ShowDialog returns a nullable bool, and only an explicit true continues.
                        // Closing or cancelling the dialog writes nothing.
                        bool? fok = dlg.ShowDialog();
                        if (fok == true)
                        {
                            // Save document
                            string filename = dlg.FileName;

                            // Any existing file at the chosen path is removed before writing.
                            // File.Delete does not throw when the file is absent.
                            System.IO.File.Delete(filename);
                            TextDatei textDatei = new TextDatei();
                            // The header has 19 names: the rule Id followed by the 18 columns of
                            // the SELECT below. Header names and data values are matched by
                            // position only, so a change to the SELECT list must be made here as
                            // well.
                            textDatei.WriteLine(filename, 1,
                                "Regel" + separator + "Name" + separator + "Tabellen" + separator + "Tabellenfeld" +
                                separator + "Beschreibung" + separator + "Definition" + separator + "Typ" +
                                separator +
                                "Indexierung" + separator + "Gewichtung" + separator + "Activ" + separator +
                                "Bezug" + separator + "Security" + separator + "Undefined_Zero" + separator +
                                "Schwellwert_unten" + separator + "Schwellwert_oben" + separator + "Origin" +
                                separator + "Spezification" + separator + "Adressat" + separator + "Gruppe", true);
                            // One connection serves every rule query in the loop. It is closed on
                            // the success path, or in the per-rule catch before the early return.
                            SqlConnection wsc =
                                new SqlConnection(ConnectionString.ConnectionStringSynedor);
                            wsc.Open();
                            // The loop walks the items the grid currently holds. Any item that is
                            // not a DefinitionsInfo fails the as-cast and is skipped.
                            for (var i = 0; i < dgr_Regeln_Regeln.Items.Count; i++)
                            {
                                var def1 = dgr_Regeln_Regeln.Items.GetItemAt(i) as DefinitionsInfo;
                                if (def1 != null)
                                {
                                    // The reader indices 0 to 17 used below follow this column
                                    // order. Reordering or adding columns shifts every index.
                                    string sql1 =
                                            "Select Name, Table_Name, Table_Field, Description, Definition, Type, Indexing, Weight, Active, Basis, Security, Undefined_Zero, Th_Low, Th_High, Origin, Specification, Dist_Group, Dist_List from Rules WHERE Rule_Id=@ruleId";

                                    try
                                    {
                                        SqlCommand cmd = new SqlCommand(sql1, wsc);
                                        cmd.CommandTimeout = Convert.ToInt32(_ctimeout);
                                        // A null Id is sent as an empty string rather than DBNull.
                                        cmd.Parameters.AddWithValue("@ruleId", def1.Id ?? string.Empty);
                                        using (SqlDataReader wreader = cmd.ExecuteReader())
                                        {
                                            while (wreader.Read())
                                            {
                                                // For Definition (index 4), "Ð" is replaced with an
                                                // apostrophe only when Type (index 5) is "Export" or
                                                // "Formel"; for any other type the text is written
                                                // unchanged. Name (index 0) always gets this
                                                // replacement.
                                                string temp = wreader[4].ToString();
                                                if (wreader[5].ToString() == "Export" ||
                                                    wreader[5].ToString() == "Formel")
                                                {
                                                    temp = wreader[4].ToString().Replace("Ð", "'");
                                                }

                                                // Values are joined without quoting, which is why
                                                // the first prompt warns against using the separator
                                                // inside rule definitions. DBNull values concatenate
                                                // as empty text. With ";" a line reads
                                                // Id;Name;Table_Name;… through Dist_List.
                                                textDatei.Append(filename,
                                                    def1.Id + separator +
                                                    wreader[0].ToString().Replace("Ð", "'") + separator +
                                                    wreader[1] +
                                                    separator + wreader[2] + separator + wreader[3] + separator +
                                                    temp + separator + wreader[5] + separator + wreader[6] +
                                                    separator + wreader[7] + separator + wreader[8] + separator +
                                                    wreader[9] + separator + wreader[10] + separator +
                                                    wreader[11] + separator +
                                                    wreader[12] + separator +
                                                    wreader[13] + separator +
                                                    wreader[14] +
                                                    separator + wreader[15] + separator + wreader[16] +
                                                    separator +
                                                    wreader[17]);
                                            }
                                        }
                                    }
                                    catch (Exception fehler)
                                    {
                                        // An error on any single rule stops the whole export.
                                        // Lines already appended stay in the file, the connection
                                        // is released, and the success message is skipped.
                                        Logging.Log("ERROR: Can not open connection: " + fehler + " : " + sql1);
                                        MessageBox.Show(Application.Current.MainWindow,
                                                "Can not open connection: " + fehler, "Fehler",
                                                MessageBoxButton.OK,
                                                MessageBoxImage.Hand);
                                        wsc.Close();
                                        wsc.Dispose();
                                        Background = Brushes.White;
                                        return;
                                    }
                                }
                            }

                            // This point is reached once every grid item has been handled. The
                            // success message also appears when items were skipped or had no
                            // matching row in Rules.
                            wsc.Close();
                            wsc.Dispose();
                            MessageBox.Show(Application.Current.MainWindow,
                                "Die Regel-Definitionen wurden exportiert.",
                                "Hinweis", MessageBoxButton.OK,
                                MessageBoxImage.Asterisk);
                        }
                    }
                }
                catch (Exception exx)
                {
                    // This catches failures outside the per-rule queries, such as opening the
                    // connection, deleting the file or writing the header, and shows the full
                    // exception text. The background is reset to White after this catch.
                    Logging.Log("ERROR: " + exx);
                    MessageBox.Show(Application.Current.MainWindow, exx.ToString(),
                        "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                Background = Brushes.White;
            }
            catch (Exception ex)
            {
                // This last-resort handler logs and shows anything thrown outside the inner try.
                Logging.Log("ERROR: " + ex);
                MessageBox.Show(Application.Current.MainWindow, ex.ToString(), "Error",
                    MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Each of the four filter checkbox handlers reloads the rule list through Liste_Regeln.
        /// The null check stops that reload from running before a connection string has been set.
        /// </summary>
        private void cb_rules_view_active_Checked(object sender, RoutedEventArgs e)
        {
            if (ConnectionString.ConnectionStringSynedor != null)
            {
                Liste_Regeln();
            }
        }

        /// <summary>
        /// The reload happens the same way when the active filter is cleared.
        /// </summary>
        private void cb_rules_view_active_Unchecked(object sender, RoutedEventArgs e)
        {
            if (ConnectionString.ConnectionStringSynedor != null)
            {
                Liste_Regeln();
            }
        }

        /// <summary>
        /// Checking the inactive filter reloads the rule list, again only once a connection string
        /// exists.
        /// </summary>
        private void cb_rules_view_inactive_Checked(object sender, RoutedEventArgs e)
        {
            if (ConnectionString.ConnectionStringSynedor != null)
            {
                Liste_Regeln();
            }
        }

        /// <summary>
        /// Clearing the inactive filter reloads the rule list as well.
        /// </summary>
        private void cb_rules_view_inactive_Unchecked(object sender, RoutedEventArgs e)
        {
            if (ConnectionString.ConnectionStringSynedor != null)
            {
                Liste_Regeln();
            }
        }

        /// <summary>
        /// Opens the Jobs dialog for a new job and inserts its values into Jobs only when the
        /// dialog returns true. The job list is reloaded only after a successful insert.
        /// </summary>
        private void bu_jobs_job_add_Click(object sender, RoutedEventArgs e)
        {
            Background = Brushes.LightGray;

            // The as-cast passes null as the owner when the page's Parent is not a Window.
            var jobs = new Jobs(Parent as Window);
            bool? res = jobs.ShowDialog();

            if (res == true)
            {
                DefinitionsInfoJob info = jobs.DefinitionsInfoJob;
                SqlConnection sqconnection =
                    new SqlConnection(ConnectionString.ConnectionStringSynedor);
                // The timestamp is the current date and time in current-culture short date and
                // long time format. It is stored in both Create_Date and Update_Date.
                string create = System.DateTime.Today.ToShortDateString() + " " +
                                System.DateTime.Now.ToLongTimeString();
                // The Job_Id is the UTC time down to ten-thousandths of a second, an 18-digit
                // string. Ids created later sort after earlier ones as text.
                string uid = System.DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
                // SET LANGUAGE German sets the session's date format for this batch, which governs
                // how SQL Server reads the date string. @create and @user each appear twice, so
                // the create and update columns start out equal.
                string sqlinsert =
                    "SET LANGUAGE German;INSERT INTO Jobs (Job_Id, Name, Description, Table_Name, Create_Date, Create_User, Update_Date, Update_User, Parameter, Del_Rule_Dq, Del_UID_Feature, Feature_Create, Value_Create, Index_Create) VALUES (@jobId, @name, @description, @tableName, @create, @user, @create, @user, @parameter, @ruleDq, @uidFeature, @featureCreate, @valueCreate, @indexCreate)";
                {
                    try
                    {
                        // Open is inside the try so a connection failure reaches the same catch as
                        // a failed insert.
                        sqconnection.Open();
                        var command = new SqlCommand(sqlinsert, sqconnection);
                        command.CommandTimeout = Convert.ToInt32(_ctimeout);
                        command.Parameters.AddWithValue("@jobId", uid);
                        command.Parameters.AddWithValue("@name", info.Name ?? string.Empty);
                        command.Parameters.AddWithValue("@description", info.Beschreibung ?? string.Empty);
                        command.Parameters.AddWithValue("@tableName", info.Tabelle ?? string.Empty);
                        command.Parameters.AddWithValue("@create", create);
                        command.Parameters.AddWithValue("@user", Environment.UserName ?? string.Empty);
                        command.Parameters.AddWithValue("@parameter", info.Parameter ?? string.Empty);
                        command.Parameters.AddWithValue("@ruleDq", info.RuleDq ?? string.Empty);
                        command.Parameters.AddWithValue("@uidFeature", info.UidFeature ?? string.Empty);
                        command.Parameters.AddWithValue("@featureCreate", info.UidFeatureCreate ?? string.Empty);
                        command.Parameters.AddWithValue("@valueCreate", info.UidValueCreate ?? string.Empty);
                        command.Parameters.AddWithValue("@indexCreate", info.UidIndexCreate ?? string.Empty);

                        command.ExecuteNonQuery();
                        command.Dispose();
                    }
                    catch (Exception fehler)
                    {
                        // Any error here, whether opening the connection or running the insert, is
                        // logged with the SQL text and shown. The method then returns without
                        // reloading the list.
                        Logging.Log("ERROR: Can not open connection: " + fehler + " : " + sqlinsert);
                        MessageBox.Show(Application.Current.MainWindow,
                                "Can not open connection: " + fehler, "Fehler",
                                MessageBoxButton.OK,
                                MessageBoxImage.Hand);
                        sqconnection.Close();
                        sqconnection.Dispose();
                        Background = Brushes.White;
                        return;
                    }
                }

                // On success the connection is released, the user is told, and Liste_Jobs rebuilds
                // the list so the new job appears.
                sqconnection.Close();
                sqconnection.Dispose();

                MessageBox.Show(Application.Current.MainWindow,
                    "Der Job wurde erstellt.",
                    "Hinweis", MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
                Liste_Jobs();
            }

            Background = Brushes.White;
        }


        /// <summary>
        /// Loads the selected job's row from Jobs, shows the Jobs dialog filled with those values,
        /// and on confirmation writes the values back and updates the tree node in place.
        /// </summary>
        private void OnChangeJobCommandExecuted(object commandParam)
        {
            // SelectMany pairs each job with its type and flattens all types into one sequence.
            // FirstOrDefault yields null when no job is selected.
            var selectedJob = ((MainPageViewModel) DataContext).JobTypes.SelectMany(
                    jobType => jobType.Jobs, (jobType, job) => new {jobType, job})
                .Where(d => d.job.IsSelected)
                .Select(d => d.job).FirstOrDefault();

            // A second pass finds the type that holds a job with the selected job's Id; if several
            // types do, the first one wins. It is null when nothing is selected.
            var selectedJobType =
                ((MainPageViewModel) DataContext).JobTypes.SelectMany(jobType => jobType.Jobs,
                        (jobType, job) => new {jobType, job})
                    .Where(d => selectedJob != null && d.job.Id == selectedJob.Id)
                    .Select(d => d.jobType)
                    .FirstOrDefault();

            // The connection object is created even when nothing is selected. It is closed and
            // disposed at the end in every case.
            SqlConnection wsc =
                new SqlConnection(ConnectionString.ConnectionStringSynedor);
            Background = Brushes.LightGray;

            // With no selection the only visible effect is the brief LightGray background.
            if (selectedJob != null)
            {
                string sql1 =
                    "SELECT Name, Description, Table_Name, Parameter, Del_Rule_Dq, Del_UID_Feature, Feature_Create, Value_Create, Index_Create FROM Jobs WHERE Job_Id=@jobId";
                try
                {
                    wsc.Open();
                    SqlCommand cmd = new SqlCommand(sql1, wsc);
                    cmd.CommandTimeout = Convert.ToInt32(_ctimeout);
                    cmd.Parameters.AddWithValue("@jobId", selectedJob.Id ?? string.Empty);
                    using (SqlDataReader wreader = cmd.ExecuteReader())
                    {
                        // Every row returned opens its own dialog. Normally one Job_Id gives at
                        // most one row.
                        while (wreader.Read())
                        {
                            // Values are taken from the row by position, while Id comes from the
                            // tree node. The update below reads info after the dialog closes, so
                            // only changes made to this same instance reach the database.
                            DefinitionsInfoJob info = new DefinitionsInfoJob
                            {
                                Id = selectedJob.Id,
                                Name = wreader[0].ToString(),
                                Beschreibung = wreader[1].ToString(),
                                Tabelle = wreader[2].ToString(),
                                Parameter = wreader[3].ToString(),
                                RuleDq = wreader[4].ToString(),
                                UidFeature = wreader[5].ToString(),
                                UidFeatureCreate = wreader[6].ToString(),
                                UidValueCreate = wreader[7].ToString(),
                                UidIndexCreate = wreader[8].ToString()
                            };
                            Logging.Log("RD-Job-Tabelle:" + info.Tabelle + "\r\n");
                            var jobs = new Jobs(Parent as Window, info, _ctimeout);
                            bool? res = jobs.ShowDialog();

                            if (res == true)
                            {
                                // A second connection is needed because wsc still holds an open
                                // data reader. A SqlConnection without MARS cannot run another
                                // command while a reader is open.
                                SqlConnection jsc = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                                // Only Update_Date and Update_User are refreshed; Create_Date and
                                // Create_User keep their values.
                                string create = System.DateTime.Today.ToShortDateString() + " " +
                                                System.DateTime.Now.ToLongTimeString();
                                string sqlupdate =
                                    "SET LANGUAGE German;UPDATE Jobs SET Name = @name,Description = @description, Table_Name = @tableName, Update_Date = @update, Update_User = @user, Parameter =@parameter, Del_Rule_Dq=@ruleDq, Del_UID_Feature=@uidFeature, Feature_Create=@featureCreate, Value_Create=@valueCreate, Index_Create=@indexCreate WHERE Job_Id=@jobId";
                                {
                                    // A failure to open here is outside the inner try and lands in
                                    // the outer catch, which logs the SELECT text.
                                    jsc.Open();

                                    try
                                    {
                                        var command = new SqlCommand(sqlupdate, jsc);
                                        command.CommandTimeout = Convert.ToInt32(_ctimeout);
                                        command.Parameters.AddWithValue("@name", info.Name ?? string.Empty);
                                        command.Parameters.AddWithValue("@description", info.Beschreibung ?? string.Empty);
                                        command.Parameters.AddWithValue("@tableName", info.Tabelle ?? string.Empty);
                                        command.Parameters.AddWithValue("@update", create);
                                        command.Parameters.AddWithValue("@user", Environment.UserName ?? string.Empty);
                                        command.Parameters.AddWithValue("@parameter", info.Parameter ?? string.Empty);
                                        command.Parameters.AddWithValue("@ruleDq", info.RuleDq ?? string.Empty);
                                        command.Parameters.AddWithValue("@uidFeature", info.UidFeature ?? string.Empty);
                                        command.Parameters.AddWithValue("@featureCreate", info.UidFeatureCreate ?? string.Empty);
                                        command.Parameters.AddWithValue("@valueCreate", info.UidValueCreate ?? string.Empty);
                                        command.Parameters.AddWithValue("@indexCreate", info.UidIndexCreate ?? string.Empty);
                                        command.Parameters.AddWithValue("@jobId", selectedJob.Id ?? string.Empty);
                                        command.ExecuteNonQuery();
                                        command.Dispose();

                                        // The node takes the "Job: " prefix plus the new name, for
                                        // example "Job: Import". The node and its type are kept
                                        // expanded and selected, so the edit shows without
                                        // reloading the list. Log_DB then records the update.
                                        selectedJob.Name = "Job: " + info.Name;
                                        selectedJob.IsSelected = true;
                                        selectedJob.IsExpanded = true;
                                        if (selectedJobType != null) selectedJobType.IsExpanded = true;
                                        Logging.Log_DB("Job aktualisiert.", "UPDATE", "JOBS", info.Name, 0,
                                            sqlupdate);
                                    }
                                    catch (Exception fehler)
                                    {
                                        // A failed update is logged with its SQL and shown; the
                                        // finally block releases jsc either way.
                                        Logging.Log("ERROR: Can not open connection: " + fehler + " : " + sqlupdate);
                                        MessageBox.Show(Application.Current.MainWindow,
                                                "Can not open connection: " + fehler, "Fehler",
                                                MessageBoxButton.OK,
                                                MessageBoxImage.Hand);
                                    }
                                    finally
                                    {
                                        jsc.Close();
                                        jsc.Dispose();
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception fehler)
                {
                    // This catches failures while reading the job or while the dialog is open.
                    Logging.Log("ERROR: Can not open connection: " + fehler + " : " + sql1);
                    MessageBox.Show(Application.Current.MainWindow,
                            "Can not open connection: " + fehler, "Fehler",
                            MessageBoxButton.OK,
                            MessageBoxImage.Hand);
                }
            }

            // The outer connection is released whether or not a job was selected or an error
            // occurred.
            wsc.Close();
            wsc.Dispose();

            Background = Brushes.White;
        }


        /// <summary>
        /// Deletes the selected job after a Yes confirmation. One batch removes the Jobs row and
        /// every Jobs_Rules row with the same Job_Id.
        /// </summary>
        private void OnDeleteJobCommandExecuted(object commandParam)
        {
            var selectedJob = ((MainPageViewModel) DataContext).JobTypes.SelectMany(
                    jobType => jobType.Jobs, (jobType, job) => new {jobType, job})
                .Where(d => d.job.IsSelected)
                .Select(d => d.job).FirstOrDefault();

            Background = Brushes.LightGray;

            // Short-circuit evaluation means no confirmation appears when nothing is selected.
            // Answering No only resets the background.
            if (selectedJob != null && MessageBox.Show(Application.Current.MainWindow,
                    "Möchten Sie den Job >" + selectedJob.Name + "< wirklich löschen?", "Job löschen",
                    MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                MessageBoxResult.Yes)
            {
                SqlConnection sqconnection =
                    new SqlConnection(ConnectionString.ConnectionStringSynedor);
                string sqldelete = "DELETE FROM Jobs WHERE Job_Id=@jobId; DELETE FROM Jobs_Rules WHERE Job_Id=@jobId";

                {
                    try
                    {
                        sqconnection.Open();
                        var command = new SqlCommand(sqldelete, sqconnection);
                        command.CommandTimeout = Convert.ToInt32(_ctimeout);
                        // Both statements in the batch share the single @jobId parameter.
                        command.Parameters.AddWithValue("@jobId", selectedJob.Id ?? string.Empty);

                        command.ExecuteNonQuery();
                        command.Dispose();
                    }
                    catch (Exception fehler)
                    {
                        // Any failure is logged with the batch text and shown. The method returns
                        // without reloading the job list.
                        Logging.Log("ERROR: Can not open connection: " + fehler + " : " + sqldelete);
                        MessageBox.Show(Application.Current.MainWindow,
                                "Can not open connection: " + fehler, "Fehler",
                                MessageBoxButton.OK,
                                MessageBoxImage.Hand);
                        sqconnection.Close();
                        sqconnection.Dispose();
                        Background = Brushes.White;
                        return;
                    }
                }

                sqconnection.Close();
                sqconnection.Dispose();

                // The message says both the job and its job-rule definitions were removed, which
                // matches the two DELETE statements.
                MessageBox.Show(Application.Current.MainWindow,
                    "Der Job und die Job-Regel-Definitionen des Jobs wurden gelöscht.",
                    "Hinweis", MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
                // The job list is rebuilt so the deleted job no longer appears.
                Liste_Jobs();
            }

            Background = Brushes.White;
        }
    }
}

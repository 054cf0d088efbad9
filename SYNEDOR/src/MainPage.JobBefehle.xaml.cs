/*
 * Handles two kinds of action on the main page: export template selection, and the commands that
 * attach rules to jobs or detach them. When a template is picked, the code reads the template file
 * and the companion files it owns out of SQL Server FILESTREAM columns under one transaction. It
 * writes them into a SYNEDOR folder under TEMP, has the InfoZoom control export the current data
 * and merge it with the template, then opens the result. The rule commands walk the
 * MainPageViewModel's JobTypes, Jobs and Rules tree to find the parent job, insert or delete rows
 * in Jobs_Rules, and mirror each change in the job's Rules collection and in UnassignedRules. The
 * CanExecute handlers gate these commands by the type of the command parameter, and the test
 * command also by the name of the job's type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using IZControl;
using SYNEDOR.ViewModels;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using DataGrid = System.Windows.Controls.DataGrid;
using MessageBox = System.Windows.MessageBox;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using Point = System.Windows.Point;
using ProgressBar = System.Windows.Controls.ProgressBar;

namespace SYNEDOR;

/// <summary>
/// Interaktionslogik für MainPage.xaml
/// </summary>
public partial class MainPage
{
    /// <summary>
    /// Reacts to a pick in the export template list. The entry "Verwalten..." opens the Templates
    /// dialog for the table shown in la_analyse_table instead of exporting.
    /// </summary>
    private void lb_analyse_export_iz_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared, so nothing runs in that case.
            if (lb_analyse_export_iz.SelectedIndex > -1)
            {
                if (lb_analyse_export_iz.SelectedItems[0].ToString() == "Verwalten...")
                {
                    // Parent as Window yields null when the page's parent is not a Window.
                    Templates dlg = new(Parent as Window, la_analyse_table.Content.ToString());

                    dlg.ShowDialog();
                }
                else
                {
                    string sqlGetFileStreams;
                    // guid and fileN carry values from the first query into the second query, the
                    // merge and the final delete.
                    var guid = "";
                    var fileN = "";

                    var connection = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                    // One transaction is shared by both queries because
                    // GET_FILESTREAM_TRANSACTION_CONTEXT returns a context only inside an active
                    // transaction, and SqlFileStream needs that context to open the blob.
                    SqlTransaction transaction = null;

                    // Selects the template with the chosen name for the current table that is
                    // either shared (Type='True') or created by the current Windows user. Rows
                    // whose Owner is '0', '1' or '2' are excluded.
                    sqlGetFileStreams = "SELECT [File].PathName(), GET_FILESTREAM_TRANSACTION_CONTEXT(), [Filename], [Template_Id], [Filename_Long] " +
                                        "FROM Templates " +
                                        "WHERE [Name]=@name and [Table_Name]=@tableName and (Type='True' or [Create_User]=@createUser) and [Owner] !='0' and [Owner] != '1' and [Owner] != '2'";

                    try
                    {
                        connection.Open();
                        transaction = connection.BeginTransaction();
                        var cmdGetFileStreams = new SqlCommand(sqlGetFileStreams, connection, transaction);
                        // _ctimeout goes through Convert.ToInt32, so a non-numeric value throws
                        // and lands in the catch below.
                        cmdGetFileStreams.CommandTimeout = Convert.ToInt32(_ctimeout);
                        // The list's SelectedValue is used as the template name.
                        cmdGetFileStreams.Parameters.AddWithValue("@name", Convert.ToString(lb_analyse_export_iz.SelectedValue));
                        cmdGetFileStreams.Parameters.AddWithValue("@tableName", Convert.ToString(la_analyse_table.Content));
                        cmdGetFileStreams.Parameters.AddWithValue("@createUser", Environment.UserName);

                        // If several rows match, each one is written out, and guid and fileN keep
                        // the values of the last row.
                        using (var reader = cmdGetFileStreams.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string path = reader[0].ToString();
                                byte[] txnContext = (byte[])reader[1];
                                string fileName = reader[2].ToString();
                                guid = reader[3].ToString();

                                // Opens the FILESTREAM blob for reading from its path name and the
                                // transaction context.
                                SqlFileStream sqlFileStream = new SqlFileStream(path, txnContext, FileAccess.Read);

                                // The buffer is sized to the stream length. The loop keeps calling
                                // Read because one call may return fewer bytes than asked for: a
                                // 10000-byte file read as 4096, 4096 and 1808 brings readCnt to
                                // 10000, and the next Read returns 0.
                                byte[] dbFile = new byte[sqlFileStream.Length];
                                int readCnt = 0, n;
                                while ((n = sqlFileStream.Read(dbFile, readCnt, dbFile.Length - readCnt)) > 0) readCnt += n;
                                sqlFileStream.Close();

                                // The target is %TEMP%\SYNEDOR\<Filename>. If the SYNEDOR folder
                                // does not exist, FileStream throws and the exception is only
                                // logged.
                                fileN = Environment.GetEnvironmentVariable("TEMP") + "\\SYNEDOR\\" + fileName;

                                // FileMode.Create overwrites an earlier copy with the same name.
                                var writeStream = new FileStream(fileN, FileMode.Create, FileAccess.Write, FileShare.Write);
                                writeStream.Write(dbFile, 0, readCnt);
                                writeStream.Flush();
                                writeStream.Close();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure here is only logged, and execution still goes on to the second
                        // query.
                        Logging.Log_DB("Can not open connection: " + ex, "SELECT", "TEMPLATE", "ERROR", 1, sqlGetFileStreams);
                    }

                    // Loads the files whose Owner equals the Template_Id read above, over the same
                    // connection and transaction.
                    sqlGetFileStreams = "SELECT [File].PathName(), GET_FILESTREAM_TRANSACTION_CONTEXT(), [Filename] " +
                                        "FROM Templates " +
                                        "WHERE [Owner]=@owner";

                    try
                    {
                        var cmdGetFileStreams = new SqlCommand(sqlGetFileStreams, connection, transaction);
                        cmdGetFileStreams.CommandTimeout = Convert.ToInt32(_ctimeout);
                        cmdGetFileStreams.Parameters.AddWithValue("@owner", guid);

                        using (var reader = cmdGetFileStreams.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string path = reader[0].ToString();
                                byte[] txnContext = (byte[])reader[1];
                                string fileName = reader[2].ToString();


                                SqlFileStream sqlFileStream = new SqlFileStream(path, txnContext, FileAccess.Read);

                                byte[] dbFile = new byte[sqlFileStream.Length];
                                int readCnt = 0, n;
                                while ((n = sqlFileStream.Read(dbFile, readCnt, dbFile.Length - readCnt)) > 0) readCnt += n;
                                sqlFileStream.Close();

                                // These files keep their stored names next to the template. Only
                                // the template's own path is kept in fileN for merging and
                                // deletion.
                                FileStream writeStream =
                                    new FileStream(Environment.GetEnvironmentVariable("TEMP") + "\\SYNEDOR\\" + fileName, FileMode.Create,
                                        FileAccess.Write, FileShare.Write);
                                writeStream.Write(dbFile, 0, readCnt);
                                writeStream.Flush();
                                writeStream.Close();
                            }
                        }

                        //FORM erzeugen.

                        var version = "";
                        // Maps ConnectionString.PVersion to the version string passed to the
                        // export. Any other value leaves version empty.
                        switch (ConnectionString.PVersion)
                        {
                            case "9.60":
                                version = "FOX2021/07/07 InfoZoom 9.60";
                                break;
                            case "9.70":
                                version = "FOX2021/07/07 InfoZoom 9.70";
                                break;
                            case "9.80":
                                version = "FOX2023/03/09 InfoZoom 9.80";
                                break;
                            case "9.90":
                                version = "FOX2025/02/25 InfoZoom 9.90";
                                break;
                        }

                        // The export goes to a fixed name in the same temp folder and is
                        // overwritten on each export.
                        var tempFile = Environment.GetEnvironmentVariable("TEMP") + "\\SYNEDOR\\SYNEDOR.fox";

                        var csv = false;
                        // Holding either Ctrl key at the moment of selection switches Export_fox
                        // to CSV through its last argument.
                        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        {
                            csv = true;
                        }

                        // Export_fox first writes the current data to tempFile, and
                        // combine_fox_fot then merges that file with the template at fileN, so the
                        // two calls must run in this order.
                        _libraryInfoZoomAxControl.Export_fox(tempFile, ConnectionString.Programm, version, csv);
                        _libraryInfoZoomAxControl.combine_fox_fot(tempFile, ConnectionString.Programm, version, fileN);

                        // Opens the merged export by starting its file path as the process.
                        var pProc = new Process
                        {
                            StartInfo =
                            {
                                FileName = Environment.GetEnvironmentVariable("TEMP") + "\\SYNEDOR\\SYNEDOR.FOX"
                            }
                        };

                        pProc.Start();

                        // Waits five seconds on the calling thread, then deletes only the template
                        // copy at fileN. SYNEDOR.fox and the companion files stay in the temp
                        // folder.
                        Thread.Sleep(5000);
                        File.Delete(fileN);
                    }

                    catch (Exception ex)
                    {
                        // Any failure in the second query, the export or the launch is logged and
                        // also shown to the user.
                        Logging.Log_DB("Die Analysedatei konnte nicht erstellt werden: " + ex, "SELECT", "TEMPLATE", "ERROR", 1, sqlGetFileStreams);
                        MessageBox.Show(Application.Current.MainWindow, "Die Analysedatei konnte nicht erstellt werden:" + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    //Export beenden.
                    connection.Close();
                }
            }
        }

    /// <summary>
    /// Detaches a rule from its job. The link is removed only when no dependency involving the rule
    /// is found.
    /// </summary>
    private void OnReleaseRulesCommandExecuted(object commandParam)
    {
        if (commandParam is not RuleViewModel selectedRule)
            return;

        // Finds the job whose Rules contain a rule with the selected Id and whose Id equals the
        // rule's ParentJob. The result is null if no such job is in the tree.
        JobViewModel parentJob = ((MainPageViewModel)DataContext).JobTypes
            .SelectMany(jobType => jobType.Jobs, (jobType, job) => new { jobType, job })
            .SelectMany(d => d.job.Rules, (d, rule) => new { d, rule })
            .Where(d => d.rule.Id == selectedRule.Id && d.d.job.Id == selectedRule.ParentJob)
            .Select(d => d.d.job)
            .FirstOrDefault();

        // Finds the job type that holds that job so it can be expanded afterwards. The parentJob
        // != null guard makes the result null when no job was found.
        JobTypeViewModel parentJobType = ((MainPageViewModel)DataContext).JobTypes
            .SelectMany(jobType => jobType.Jobs, (jobType, job) => new { jobType, job })
            .Where(d => parentJob != null && d.job.Id == parentJob.Id)
            .Select(d => d.jobType)
            .FirstOrDefault();

        SqlConnection connection = new SqlConnection(ConnectionString.ConnectionStringSynedor);
        // The connection is opened outside any try block, so a failure to open it propagates to
        // the caller. Once opened, it is closed and disposed at the end whether or not a job was
        // found.
        connection.Open();

        //Prüfen ob irgendwo eine Regel vergeben ist, die die zu löschende Regel als Abhängigkeit der Prüfung hat.
        if (parentJob != null)
        {
            // The ids are passed to SQL as strings.
            string ruleId = Convert.ToString(selectedRule.Id) ?? string.Empty;
            string jobId = Convert.ToString(parentJob.Id) ?? string.Empty;

            // A returned row blocks the release. That happens when any rule names this rule in
            // Dependent_Rule, or when this rule's own row has a non-empty Dependent_Rule.
            string sql =
                "SELECT [Name] FROM Rules WHERE Dependent_Rule=@ruleId OR (Dependent_Rule <> '' AND Rule_Id =@ruleId" +
                ")";
            try
            {
                var cmd = new SqlCommand(sql, connection);
                cmd.CommandTimeout = Convert.ToInt32(_ctimeout);
                cmd.Parameters.AddWithValue("@ruleId", ruleId);
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    //Rule übergeordner Regel zugeordnet, oder eine andere Regel ist von dieser abhängig.
                    if (reader.HasRows)
                    {
                        Logging.Log_DB(
                            "Die Regelzuordnung " + selectedRule.Id + " zum Job " + parentJob.Id + " konnte nicht gelöst werden, da eine Abhängigkeit von einer Regel besteht.",
                            "RELEASE", "ADJUST", "WARNING", 0, sql);
                        MessageBox.Show(Application.Current.MainWindow, "Die Regelzuordnung zum Job konnte nicht gelöst werden, da eine Abhängigkeit von der Regel besteht.\r\nBitte lösen Sie zunächst die Abhängigkeiten auf.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        // The reader is closed first because the DELETE reuses the same
                        // connection, and an open reader blocks another command on it unless MARS
                        // is enabled.
                        reader.Close();
                        // Removes only the link row between this rule and this job. The rule
                        // itself stays in Rules.
                        sql = "DELETE FROM Jobs_Rules WHERE Rule_Id=@ruleId and Job_Id=@jobId";
                        try
                        {
                            SqlCommand cmdSql = new()
                            {
                                Connection = connection,
                                CommandText = sql,
                                CommandType = CommandType.Text,
                                CommandTimeout = Convert.ToInt32(_ctimeout)
                            };
                            cmdSql.Parameters.AddWithValue("@ruleId", ruleId);
                            cmdSql.Parameters.AddWithValue("@jobId", jobId);
                            cmdSql.ExecuteNonQuery();
                            cmdSql.Dispose();
                            Logging.Log_DB("Regelzuordnung zu Job gelöscht.", "DELETE", "JOBS_RULES", "INFO", 0, sql);
                        }
                        catch (Exception ex)
                        {
                            // A failed delete is logged with the error text and reported to the
                            // user, and the method then continues.
                            Logging.Log_DB("Regelzuordnung zu Job konnte nicht gelöscht werden.", "DELETE", "JOBS_RULES", "ERROR", 1, ex.Message + ":" + sql);
                            MessageBox.Show("Die Regelzuordnung konnte nicht gelöscht werden.", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                        }

                        if (parentJob != null)
                        {
                            // Removes the rule from the job's in-memory Rules, then selects and
                            // expands the job so the tree shows the change.
                            parentJob.Rules.Remove(selectedRule);
                            parentJob.IsSelected = true;
                            parentJob.IsExpanded = true;
                        }

                        // Expanding the job type keeps the selected job visible in the tree.
                        if (parentJobType != null) { parentJobType.IsExpanded = true; }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors during the dependency check or the reader are only logged.
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);
            }
        }

        connection.Close();
        connection.Dispose();
    }

    /// <summary>
    /// These three commands are always enabled.
    /// </summary>
    private bool OnJobSelectAllRulesCommandCanExecuted(object commandParam) { return true; }

    private bool OnJobDeselectAllRulesCommandCanExecuted(object commandParam) { return true; }

    private bool OnJobDeselectAllCategoriesCommandCanExecuted(object commandParam) { return true; }

    /// <summary>
    /// Enabled only when the parameter is a RuleViewModel, which is the type
    /// OnReleaseRulesCommandExecuted requires.
    /// </summary>
    private bool OnReleaseRulesCommandCanExecute(object commandParam) { return commandParam is RuleViewModel; }

    private bool OnIsJobCommandCanExecute(object commandParam) { return commandParam is JobViewModel; }

    /// <summary>
    /// Allows a test only for jobs whose job type can be found in the tree and is not one of the
    /// excluded types.
    /// </summary>
    private bool OnTestJobCommandCanExecute(object commandParam)
    {
        if (commandParam is not JobViewModel selectedJob)
            return false;
        JobTypeViewModel parentJobType = ((MainPageViewModel)DataContext).JobTypes
            .SelectMany(jobType => jobType.Jobs, (jobType, job) => new { jobType, job })
            .Where(d => d.job.Id == selectedJob.Id)
            .Select(d => d.jobType)
            .FirstOrDefault();

        // The property pattern returns false when parentJobType is null, for example when the job
        // is not in the tree. It also returns false when the name is "Typ: Mail", "Typ: ETL" or
        // "Typ: Import", and true for any other name.
        return parentJobType is
        {
            Name: not "Typ: Mail" and not "Typ: ETL" and not "Typ: Import"
        };
    }

    /// <summary>
    /// Assigns the rules in the selected collection to the job currently selected in the tree.
    /// </summary>
    private void OnAssignRulesCommandExecuted(object commandParam)
    {
        if (commandParam is not ObservableCollection<object> selectedRules) 
            return;

        // The target is the first job in tree order whose IsSelected is true. If no job is
        // selected, nothing is inserted or added.
        JobViewModel parentJob = ((MainPageViewModel)DataContext).JobTypes
            .SelectMany(jobType => jobType.Jobs, (jobType, job) => new { jobType, job })
            .Where(d => d.job.IsSelected)
            .Select(d => d.job)
            .FirstOrDefault();

        SqlConnection connection = new(ConnectionString.ConnectionStringSynedor);
        string sql = string.Empty;

        try
        {
            connection.Open();

            // Iterates over a copy of the selection. Each item must be a RuleViewModel, otherwise
            // the cast throws and the catch reports it.
            foreach (RuleViewModel showRule in selectedRules.ToList())
            {
                //Regelzuordnung zu Jobs in der DB vornehmen.

                if (parentJob != null)
                {
                    // Inserts one row per rule. A failure stops the loop, and rules inserted
                    // before it remain both in the database and in parentJob.Rules.
                    sql = "INSERT INTO Jobs_Rules (Job_Id, Rule_Id) VALUES (@jobId,@ruleId)";

                    var cmd = new SqlCommand(sql, connection);

                    cmd.CommandTimeout = Convert.ToInt32(_ctimeout);
                    cmd.Parameters.AddWithValue("@jobId", Convert.ToString(parentJob.Id) ?? string.Empty);
                    cmd.Parameters.AddWithValue("@ruleId", Convert.ToString(showRule.Id) ?? string.Empty);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    // Setting ParentJob lets the release command find this job again through its
                    // Id match.
                    showRule.ParentJob = parentJob.Id;
                    parentJob.Rules.Add(showRule);
                }

                // Logged once per rule. sql is still empty here when no job is selected.
                Logging.Log_DB("Regelzuordnung angelegt.", "INSERT", "JOBS_RULES", "", 0, sql);
            }

            // Removes every rule now in the job from UnassignedRules, not only the new ones.
            // Remove returns false and changes nothing for items that are not present.
            if (parentJob != null)
                foreach (RuleViewModel showRule in parentJob.Rules.ToList())
                {
                    ((MainPageViewModel)DataContext).UnassignedRules.Remove(showRule);
                }
        }
        catch (Exception ex)
        {
            Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);
            MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        finally
        {
            connection.Close();
            connection.Dispose();
        }
    }

    /// <summary>
    /// Enabled only when the parameter is a list with at least one item. Null, an empty list or a
    /// non-list parameter gives false.
    /// </summary>
    private bool OnAssignRulesCommandCanExecute(object commandParam)
    {
        return commandParam is IList { Count: > 0 };
    }
}

/*
 * Implements rule maintenance and job starting for the main page against the SYNEDOR database.
 * Duplicating and redefining both start from the row selected in dgr_Regeln_Regeln and reread the
 * full rule from Rules. For Export, Formel and SQL rules they unmask the Definition, show the
 * Rules dialog, mask it again and write the result. Both use AddRuleParameters for the shared
 * column parameters and end with Liste_Regeln and calculate_rule_order. Start_Batch reads one
 * job's settings from Jobs, may clear Rule_Dq and UID_Feature rows for DQ tables and hands the run
 * to InfoZoomAxControl.Job_Batch. A click handler copies a chosen folder path into a text box.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using IZControl;
using System.Windows.Threading;
using Microsoft.Win32;
using System.IO;
using System.IO.Compression;


namespace SYNEDOR
{
    public partial class MainPage : Page
    {
        #region Regel duplizieren

        /// <summary>
        /// Copies the selected rule. After the user confirms the prefilled dialog, it may copy the
        /// field mappings of an Import rule, then inserts a new Rules row and a matching
        /// Rules_History row in one transaction. The new rule's key is an 18-character UTC
        /// timestamp in the format yyyyMMddHHmmssffff, and it keys both the copied mappings and the
        /// new rule. Failures at each stage are logged and shown in a message box.
        /// </summary>
        private void SelektierteRegelDuplizieren()
        {
            try
            {
                // SelectedIndex -1 means no row is selected, so the method returns before any
                // connection is created.
                if (dgr_Regeln_Regeln.SelectedIndex == -1)
                {
                    MessageBox.Show(Application.Current.MainWindow, "Bitte wählen Sie eine Regel zum Duplizieren aus.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                // The as cast yields null when the selected item is not a DefinitionsInfo; the
                // connection below is then created but never opened, and is only closed and
                // disposed at the end.
                DefinitionsInfo definitionszeile = dgr_Regeln_Regeln.SelectedItem as DefinitionsInfo;
                SqlConnection sqlCon = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                if (definitionszeile != null)
                {
                    // Only the id is taken from the grid row; every other value is reread from
                    // Rules, so the copy is built from the stored row.
                    string rule_id = definitionszeile.Id;


                    // The column order in this SELECT fixes the reader indexes used below: 0 Name,
                    // 1 Table_Name, 2 Description, 3 Table_Field, 4 Definition, 5 Type, 12 and 13
                    // the thresholds, up to 25 Client_Field. Adding or moving a column shifts
                    // every index after it.
                    string qry = "SELECT Name, Table_Name, Description, Table_Field, Definition, Type, Indexing, Weight, Active, Basis, Security, Undefined_Zero, Th_Low, Th_High, Origin, Specification, History, History_Base, Dist_Group, Dependent_Rule, Dist_List, Flag_1, Flag_2, Flag_3, Alert, Client_Field FROM Rules WHERE Rule_Id=@Rule_Id";
                    sqlCon.Open();
                    try
                    {
                        using (SqlCommand ruleComm = new SqlCommand(qry, sqlCon))
                        {
                            // The timeout is converted with Convert.ToInt32 for every command; a
                            // value that cannot be converted throws into the catch around the
                            // reader.
                            ruleComm.CommandTimeout = Convert.ToInt32(_ctimeout);
                            // A null id is replaced by an empty string so that the parameter
                            // always carries a value.
                            ruleComm.Parameters.AddWithValue("@Rule_Id", rule_id ?? "");

                            using (SqlDataReader dr = ruleComm.ExecuteReader())
                            {
                                // Each returned row opens its own dialog and may produce its own
                                // copy; the break in the save path below leaves this loop.
                                while (dr.Read())
                                {
                                    // A NULL threshold arrives as DBNull, whose ToString is an
                                    // empty string, so NULL and empty both become 0; any other
                                    // value must convert to decimal, or the exception ends in the
                                    // catch around the reader.
                                    decimal th_low = 0, th_high = 0;
                                    if ((dr[12] == null) || dr[12].ToString() == "")
                                        th_low = 0;
                                    else
                                        th_low = Convert.ToDecimal((dr[12]));
                                    if ((dr[13] == null) || dr[13].ToString() == "")
                                        th_high = 0;
                                    else
                                        th_high = Convert.ToDecimal((dr[13]));

                                    // The copy keeps the source Id and gets a "(Kopie) " prefix on
                                    // its name. From, To and Multitable start empty, so validity
                                    // dates and Multitable are not carried over. Weight goes
                                    // through an int conversion, so an empty or non-integer Weight
                                    // throws and aborts the copy.
                                    DefinitionsInfo regelKopie = new DefinitionsInfo()
                                    {
                                        Id = rule_id,
                                        Name = "(Kopie) " + dr[0].ToString(),
                                        NameDb = dr[3].ToString(),
                                        Tabelle = dr[1].ToString(),
                                        Beschreibung = dr[2].ToString(),
                                        Definition = dr[4].ToString(),
                                        Typ = dr[5].ToString(),
                                        Index = dr[6].ToString(),
                                        Gewichtung = Convert.ToInt32(dr[7].ToString()),
                                        Aktiv = dr[8].ToString(),
                                        Bezug = dr[9].ToString(),
                                        Security = dr[10].ToString(),
                                        UndefinedZero = dr[11].ToString(),
                                        ThLow = th_low,
                                        ThHigh = th_high,
                                        From = "",
                                        To = "",
                                        Origin = dr[14].ToString(),
                                        Specification = dr[15].ToString(),
                                        HistoryEbene = dr[16].ToString(),
                                        HistoryBasis = dr[17].ToString(),
                                        DistGroup = dr[18].ToString(),
                                        DependentRule = dr[19].ToString(),
                                        DistributionList = dr[20].ToString(),
                                        Multitable = "",
                                        Flag1 = dr[21].ToString(),
                                        Flag2 = dr[22].ToString(),
                                        Flag3 = dr[23].ToString(),
                                        Alert = dr[24].ToString(),
                                        ClientField = dr[25].ToString()
                                    };

                                    // Falls es eine Export-Regel oder eine Formel ist, müssen die Hochkommas aus der Tabelle entfernt werden.
                                    if (dr[5].ToString() == "Export" || dr[5].ToString() == "Formel" || dr[5].ToString() == "SQL")
                                    {
                                        // Replaces character code 208 with single quotes so the
                                        // dialog shows the definition with quotes; the reverse
                                        // step before saving restores the stored form.
                                        regelKopie.Definition = regelKopie.Definition.Replace(Convert.ToChar(208), '\'');
                                    }


                                    // The dialog receives the copy object and mode "D"; the values
                                    // regelKopie holds after the dialog closes are the ones saved.
                                    Rules regelDialog = new Rules(this.Parent as Window, regelKopie, "D", _ctimeout);

                                    // Only a true result continues; false or null skips all writes
                                    // for this row.
                                    bool? result = regelDialog.ShowDialog();
                                    // The format gives 18 digits: 4 for the year, 2 each for
                                    // month, day, hour, minute and second, and 4 for
                                    // ten-thousandths of a second. This value becomes the new
                                    // Rule_Id and the Rule_Id of any copied mappings.
                                    string strId = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
                                    if (result == true)
                                    {
                                        // Only Import rules have their mappings copied; for other
                                        // types the Mapping table is not touched.
                                        if (dr[5].ToString() == "Import")
                                        {
                                            string mappingqry;
                                            mappingqry = "SELECT Source, Target FROM Mapping WHERE Rule_Id=@Rule_Id";

                                            // A second connection is needed because the first one
                                            // still has the Rules reader open, and a SqlConnection
                                            // cannot run another command while a reader is open
                                            // unless MARS is enabled in the connection string.
                                            SqlConnection sqlCon1 = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                                            // Sources and targets are collected in two parallel
                                            // lists; entry i of one belongs with entry i of the
                                            // other.
                                            List<string> sourceList = new List<string>();
                                            List<string> targetList = new List<string>();

                                            try
                                            {
                                                sqlCon1.Open();
                                                using (SqlCommand comm = new SqlCommand(mappingqry, sqlCon1))
                                                {
                                                    comm.CommandTimeout = Convert.ToInt32(_ctimeout);
                                                    // Mappings are read under the source rule's id, not
                                                    // under the new strId.
                                                    comm.Parameters.AddWithValue("@Rule_Id", rule_id ?? "");

                                                    using (SqlDataReader drmapping = comm.ExecuteReader())
                                                    {
                                                        while (drmapping.Read())
                                                        {
                                                            sourceList.Add(drmapping[0].ToString());
                                                            targetList.Add(drmapping[1].ToString());
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // After a failed read the lists are partial or
                                                // empty; when they are empty, the mapping copy below
                                                // is skipped without a question.
                                                Logging.Log("ERROR: Can not open connection: " + ex + " : " + qry);
                                                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                                            }

                                            // Closed here and reopened only if the user agrees to
                                            // copy; closing an already closed SqlConnection has no
                                            // effect.
                                            sqlCon1.Close();

                                            string[] SourceArray = sourceList.ToArray();
                                            string[] TargetArray = targetList.ToArray();
                                            // An empty list means the source rule has no mappings,
                                            // so the user is not asked.
                                            if (SourceArray.Length != 0)
                                            {
                                                try
                                                {
                                                    MessageBoxResult res = MessageBox.Show(Application.Current.MainWindow, "Die Regel enthält Feldermappings. Möchten Sie diese ebenfalls duplizieren?", "Frage", MessageBoxButton.YesNo, MessageBoxImage.Question);
                                                    // Answering No skips only the mapping copy; the rule
                                                    // itself is still saved below.
                                                    if (res == MessageBoxResult.Yes)
                                                    {
                                                        sqlCon1.Open();
                                                        // Each pair is inserted as its own statement with no
                                                        // transaction, so a failure partway leaves the
                                                        // earlier rows in place. These rows are written
                                                        // before, and independently of, the rule transaction
                                                        // further down.
                                                        for (int i = 0; i < SourceArray.Length; i++)
                                                        {
                                                            mappingqry = "INSERT INTO Mapping (Rule_Id, Source, Target) VALUES (@Rule_Id, @Source, @Target)";

                                                            using (SqlCommand comm = new SqlCommand(mappingqry, sqlCon1)
                                                            { CommandTimeout = Convert.ToInt32(_ctimeout) })
                                                            {
                                                                // The copied mapping is keyed to strId, the same
                                                                // value later written as the new rule's Rule_Id.
                                                                comm.Parameters.AddWithValue("@Rule_Id", strId);
                                                                comm.Parameters.AddWithValue("@Source", SourceArray[i]);
                                                                comm.Parameters.AddWithValue("@Target", TargetArray[i]);
                                                                comm.ExecuteNonQuery();
                                                                comm.Dispose();
                                                            }
                                                            // One log entry is written per copied pair, each
                                                            // with the INSERT text.
                                                            Logging.Log_DB("Mapping duplicated.", "INSERT", "MAPPING", "", 0, mappingqry);
                                                        }

                                                        MessageBox.Show(Application.Current.MainWindow, "Das Feldermapping wurde dupliziert.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                                        sqlCon1.Close();
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + mappingqry);
                                                    MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                                                }
                                            }
                                        }

                                        // Before saving, single quotes (character code 39) are
                                        // turned back into character code 208, the form stored in
                                        // Rules for these three types.
                                        if (dr[5].ToString() == "Export" || dr[5].ToString() == "Formel" || dr[5].ToString() == "SQL")
                                        {
                                            regelKopie.Definition = regelKopie.Definition.Replace(Convert.ToChar(39), Convert.ToChar(208));
                                        }

                                        // A third connection carries the transaction, separate
                                        // from the connection whose reader is still open.
                                        SqlConnection sqlConKopie = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                                        // The text follows the local culture's short-date and
                                        // long-time patterns. The SET LANGUAGE German prefix in
                                        // the statements makes SQL Server read date strings in
                                        // day-month-year order.
                                        string date = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToLongTimeString();
                                        string dependent_rule_id = "";
                                        // Dependent_Rule is stored as an id cut from the stored
                                        // text: the 18 characters that end one character before
                                        // the end. For a 30-character value, Substring(11, 18)
                                        // takes positions 11 to 28 and drops the last character. A
                                        // value shorter than 19 characters throws into the catch
                                        // around the reader.
                                        if (regelKopie.DependentRule != "")
                                        {
                                            dependent_rule_id = regelKopie.DependentRule.Substring((regelKopie.DependentRule.Length - 19), 18);
                                        }
                                        // Both create and update columns receive @Create_Date and
                                        // @Create_User, and Multitable is a literal empty string.
                                        // So the only parameter added beyond AddRuleParameters is
                                        // @Rule_Id.
                                        string qry1 = @"SET LANGUAGE German;INSERT INTO Rules (Rule_Id, Name, Table_Name, Table_Field, Description, Definition, Type, Indexing, Weight, Active, Basis, Security, Create_Date, Create_User, Update_Date, Update_User, Undefined_Zero, Th_Low, Th_High, Origin, Specification, History, History_Base, Dist_Group, Dependent_Rule, Dist_List, Multitable, Flag_1, Flag_2, Flag_3, Alert, Client_Field) VALUES (@Rule_Id, @Name, @Table_Name, @Table_Field, @Description, @Definition, @Type, @Indexing, @Weight, @Active, @Basis, @Security, @Create_Date, @Create_User, @Create_Date, @Create_User, @Undefined_Zero, @Th_Low, @Th_High, @Origin, @Specification, @History, @History_Base, @Dist_Group, @Dependent_Rule, @Dist_List, '', @Flag_1, @Flag_2, @Flag_3, @Alert, @Client_Field)";
                                        sqlConKopie.Open();
                                        // The rule row and its history row are committed together;
                                        // an exception before Commit sends control to the catch
                                        // below.
                                        SqlTransaction trans = sqlConKopie.BeginTransaction();
                                        try
                                        {
                                            using (SqlCommand comm = new SqlCommand(qry1, sqlConKopie, trans) { CommandTimeout = Convert.ToInt32(_ctimeout) })
                                            {
                                                comm.Parameters.AddWithValue("@Rule_Id", strId);
                                                // AddRuleParameters supplies every other named
                                                // parameter, and its names must match the
                                                // placeholders in the statement exactly.
                                                AddRuleParameters(comm, regelKopie, date, dependent_rule_id);
                                                comm.ExecuteNonQuery();
                                                comm.Dispose();
                                            }

                                            // Reads the inserted id back inside the same
                                            // transaction. ruleID starts as strId, so it keeps
                                            // that value if the read finds no row or fails.
                                            qry = "SELECT Rule_Id FROM Rules WHERE Rule_Id=@Rule_Id";
                                            string ruleID = strId;
                                            try
                                            {
                                                using (SqlCommand comm = new SqlCommand(qry, sqlConKopie, trans))
                                                {
                                                    comm.CommandTimeout = Convert.ToInt32(_ctimeout);
                                                    comm.Parameters.AddWithValue("@Rule_Id", strId);

                                                    using (SqlDataReader aw = comm.ExecuteReader())
                                                    {
                                                        while (aw.Read())
                                                        {
                                                            ruleID = aw[0].ToString();
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // A failure here is only reported, and execution
                                                // goes on to the history insert.
                                                Logging.Log("ERROR: Can not open connection: " + ex + " : " + qry);
                                                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                                            }

                                            // strId is reused for a fresh timestamp that serves as
                                            // Rule_Hist_Id, while the rule id already held in
                                            // ruleID fills the Rule_Id column.
                                            strId = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
                                            // Unlike the Rules insert, this statement has no
                                            // Update_Date or Update_User columns; the history row
                                            // records the copy's values with its create date and
                                            // user.
                                            qry = "SET LANGUAGE German;INSERT INTO Rules_History ([Rule_Hist_Id],[Rule_Id],[Name],[Table_Name],[Table_Field],[Description],[Definition],[Type],[Indexing],[Weight],[Active],[Basis],[Security],[Undefined_Zero],[Create_Date],[Create_User], [Th_Low], [Th_High], [Origin], [Specification], [History], [History_Base], [Dist_Group], [Dependent_Rule], [Dist_List], [Multitable], [Flag_1], [Flag_2], [Flag_3], [Alert], [Client_Field]) VALUES (@Rule_Hist_Id, @Rule_Id, @Name, @Table_Name, @Table_Field, @Description, @Definition, @Type, @Indexing, @Weight, @Active, @Basis, @Security, @Undefined_Zero, @Create_Date, @Create_User, @Th_Low, @Th_High, @Origin, @Specification, @History, @History_Base, @Dist_Group, @Dependent_Rule, @Dist_List, '', @Flag_1, @Flag_2, @Flag_3, @Alert, @Client_Field)";

                                            using (SqlCommand comm = new SqlCommand(qry, sqlConKopie, trans) { CommandTimeout = Convert.ToInt32(_ctimeout) })
                                            {
                                                comm.Parameters.AddWithValue("@Rule_Hist_Id", strId);
                                                comm.Parameters.AddWithValue("@Rule_Id", ruleID);
                                                AddRuleParameters(comm, regelKopie, date, dependent_rule_id);
                                                comm.ExecuteNonQuery();
                                                comm.Dispose();
                                            }
                                            // Reached only when both inserts ran without an
                                            // exception escaping this try.
                                            trans.Commit();
                                        }
                                        catch (Exception ex)
                                        {
                                            sqlConKopie.Close(); // verwirft die offene Transaktion (Rollback)
                                            sqlConKopie.Dispose();
                                            MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex + " : " + qry1, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                                            // break leaves the while loop over the Rules reader,
                                            // so the success log, message and refresh are skipped
                                            // and control reaches the closing of sqlCon.
                                            break;
                                        }

                                        sqlConKopie.Close();
                                        sqlConKopie.Dispose();
                                        // The log entry names the source rule_id, not the new id.
                                        Logging.Log_DB("Regel wurde dupliziert.", "INFO", "RULES", rule_id, 0, regelKopie.Name);
                                        MessageBox.Show(Application.Current.MainWindow, "Die Regel wurde dupliziert.", "Heinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                        // Both calls run only after a committed save;
                                        // calculate_rule_order gets the copy's table as it stands
                                        // after the dialog.
                                        Liste_Regeln();
                                        calculate_rule_order(regelKopie.Tabelle);
                                    }


                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Log("ERROR: Can not open connection: " + ex + " : " + qry);
                        MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                // Reached after the loop ends or after a caught error in the reader block; an
                // exception that escapes earlier goes to the outer catch and skips this close.
                sqlCon.Close();
                sqlCon.Dispose();
            }
            catch (Exception ex)
            {
                // Receives errors not caught inside, such as a failing Open before the reader
                // block; this message box is shown without an owner window.
                MessageBox.Show("Operation Error.\rError: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.Log("ERROR:" + ex);
            }
        }

        private void AddRuleParameters(SqlCommand comm, DefinitionsInfo rule, string date, string dependentRuleId)
        {
            comm.Parameters.AddWithValue("@Name", rule.Name ?? "");
            comm.Parameters.AddWithValue("@Table_Name", rule.Tabelle ?? "");
            comm.Parameters.AddWithValue("@Table_Field", rule.NameDb ?? "");
            comm.Parameters.AddWithValue("@Description", rule.Beschreibung ?? "");
            comm.Parameters.AddWithValue("@Definition", rule.Definition ?? "");
            comm.Parameters.AddWithValue("@Type", rule.Typ ?? "");
            comm.Parameters.AddWithValue("@Indexing", rule.Index ?? "");
            // Gewichtung is an int and has no null fallback.
            comm.Parameters.AddWithValue("@Weight", rule.Gewichtung);
            comm.Parameters.AddWithValue("@Active", rule.Aktiv ?? "");
            comm.Parameters.AddWithValue("@Basis", rule.Bezug ?? "");
            comm.Parameters.AddWithValue("@Security", rule.Security ?? "");
            comm.Parameters.AddWithValue("@Undefined_Zero", rule.UndefinedZero ?? "");
            comm.Parameters.AddWithValue("@Create_Date", date);
            // The account name of the running process is recorded as the creating or updating
            // user.
            comm.Parameters.AddWithValue("@Create_User", Environment.UserName);
            comm.Parameters.AddWithValue("@Th_Low", rule.ThLow);
            comm.Parameters.AddWithValue("@Th_High", rule.ThHigh);
            comm.Parameters.AddWithValue("@Origin", rule.Origin ?? "");
            comm.Parameters.AddWithValue("@Specification", rule.Specification ?? "");
            comm.Parameters.AddWithValue("@History", rule.HistoryEbene ?? "");
            comm.Parameters.AddWithValue("@History_Base", rule.HistoryBasis ?? "");
            comm.Parameters.AddWithValue("@Dist_Group", rule.DistGroup ?? "");
            // The caller passes in the 18-character id it cut from the text, not the rule's
            // DependentRule text.
            comm.Parameters.AddWithValue("@Dependent_Rule", dependentRuleId ?? "");
            comm.Parameters.AddWithValue("@Dist_List", rule.DistributionList ?? "");
            comm.Parameters.AddWithValue("@Flag_1", rule.Flag1 ?? "");
            comm.Parameters.AddWithValue("@Flag_2", rule.Flag2 ?? "");
            comm.Parameters.AddWithValue("@Flag_3", rule.Flag3 ?? "");
            comm.Parameters.AddWithValue("@Alert", rule.Alert ?? "");
            comm.Parameters.AddWithValue("@Client_Field", rule.ClientField ?? "");
        }




        #endregion

        #region Regel umdefinieren

        /// <summary>
        /// Edits the selected rule in place. It rereads the full row, including Valid_From,
        /// Valid_To and Multitable, and shows the Rules dialog in mode "U". On confirmation it
        /// updates the Rules row and appends a Rules_History row in one command. Unlike
        /// duplication, the Rule_Id stays the same, validity dates and Multitable are written, and
        /// mappings are not touched.
        /// </summary>
        private void SelektierteRegelUmdefinieren()
        {
            try
            {
                if (dgr_Regeln_Regeln.SelectedIndex == -1)
                {
                    MessageBox.Show(Application.Current.MainWindow, "Bitte wählen Sie eine Regel zum Umdefinieren aus.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                DefinitionsInfo definitionszeile = dgr_Regeln_Regeln.SelectedItem as DefinitionsInfo;
                // A selected item of another type ends the method without a message.
                if (definitionszeile == null)
                    return;

                string rule_id = definitionszeile.Id;
                DefinitionsInfo regel = null;
                // Indexes 0 to 25 follow the same column order as in duplication, and Valid_From,
                // Valid_To and Multitable are appended as 26 to 28.
                string qry = "SELECT Name, Table_Name, Description, Table_Field, Definition, Type, Indexing, Weight, Active, Basis, Security, Undefined_Zero, Th_Low, Th_High, Origin, Specification, History, History_Base, Dist_Group, Dependent_Rule, Dist_List, Flag_1, Flag_2, Flag_3, Alert, Client_Field, Valid_From, Valid_To, Multitable FROM Rules WHERE Rule_Id=@Rule_Id";
                using (SqlConnection sqlCon = new SqlConnection(ConnectionString.ConnectionStringSynedor))
                {
                    sqlCon.Open();
                    using (SqlCommand ruleComm = new SqlCommand(qry, sqlCon) { CommandTimeout = Convert.ToInt32(_ctimeout) })
                    {
                        ruleComm.Parameters.AddWithValue("@Rule_Id", rule_id ?? "");
                        using (SqlDataReader dr = ruleComm.ExecuteReader())
                        {
                            // Only the first row is read; if there is none, regel stays null and
                            // the method returns below without opening the dialog.
                            if (dr.Read())
                            {
                                // Thresholds follow the same rule as in duplication: empty text,
                                // which includes DBNull, becomes 0. A Weight that does not convert
                                // to int ends the method in the outer catch.
                                regel = new DefinitionsInfo()
                                {
                                    Id = rule_id,
                                    Name = dr[0].ToString(),
                                    NameDb = dr[3].ToString(),
                                    Tabelle = dr[1].ToString(),
                                    Beschreibung = dr[2].ToString(),
                                    Definition = dr[4].ToString(),
                                    Typ = dr[5].ToString(),
                                    Index = dr[6].ToString(),
                                    Gewichtung = Convert.ToInt32(dr[7].ToString()),
                                    Aktiv = dr[8].ToString(),
                                    Bezug = dr[9].ToString(),
                                    Security = dr[10].ToString(),
                                    UndefinedZero = dr[11].ToString(),
                                    ThLow = dr[12].ToString() == "" ? 0 : Convert.ToDecimal(dr[12]),
                                    ThHigh = dr[13].ToString() == "" ? 0 : Convert.ToDecimal(dr[13]),
                                    From = dr[26].ToString(),
                                    To = dr[27].ToString(),
                                    Origin = dr[14].ToString(),
                                    Specification = dr[15].ToString(),
                                    HistoryEbene = dr[16].ToString(),
                                    HistoryBasis = dr[17].ToString(),
                                    DistGroup = dr[18].ToString(),
                                    DependentRule = dr[19].ToString(),
                                    DistributionList = dr[20].ToString(),
                                    Multitable = dr[28].ToString(),
                                    Flag1 = dr[21].ToString(),
                                    Flag2 = dr[22].ToString(),
                                    Flag3 = dr[23].ToString(),
                                    Alert = dr[24].ToString(),
                                    ClientField = dr[25].ToString()
                                };
                            }
                        }
                    }
                }
                if (regel == null)
                    return;

                // Bei Export-Regeln, Formeln und SQL stehen die Hochkommas maskiert in der Tabelle.
                if (regel.Typ == "Export" || regel.Typ == "Formel" || regel.Typ == "SQL")
                {
                    // The same replacement of character code 208 as in duplication, reversed again
                    // after the dialog.
                    regel.Definition = regel.Definition.Replace(Convert.ToChar(208), '\'');
                }

                // Mode "U" is passed with the loaded object; the dialog's result decides whether
                // anything is written.
                Rules regelDialog = new Rules(Parent as Window, regel, "U", _ctimeout);
                if (regelDialog.ShowDialog() == true)
                {
                    if (regel.Typ == "Export" || regel.Typ == "Formel" || regel.Typ == "SQL")
                    {
                        regel.Definition = regel.Definition.Replace(Convert.ToChar(39), Convert.ToChar(208));
                    }

                    string date = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToLongTimeString();
                    string dependent_rule_id = "";
                    // Null and empty both mean no dependency here. Otherwise the same slice as in
                    // duplication takes the 18 characters before the last one, and text shorter
                    // than 19 characters throws into the outer catch.
                    if (!string.IsNullOrEmpty(regel.DependentRule))
                    {
                        dependent_rule_id = regel.DependentRule.Substring(regel.DependentRule.Length - 19, 18);
                    }

                    // Regel ändern und den neuen Stand in die Historie schreiben
                    qry = "SET LANGUAGE German;UPDATE Rules SET Name=@Name, Table_Name=@Table_Name, Table_Field=@Table_Field, Description=@Description, Definition=@Definition, Type=@Type, Indexing=@Indexing, Weight=@Weight, Active=@Active, Basis=@Basis, Security=@Security, Update_Date=@Create_Date, Update_User=@Create_User, Undefined_Zero=@Undefined_Zero, Th_Low=@Th_Low, Th_High=@Th_High, Valid_From=@Valid_From, Valid_To=@Valid_To, Origin=@Origin, Specification=@Specification, History=@History, History_Base=@History_Base, Dist_Group=@Dist_Group, Dependent_Rule=@Dependent_Rule, Dist_List=@Dist_List, Multitable=@Multitable, Flag_1=@Flag_1, Flag_2=@Flag_2, Flag_3=@Flag_3, Alert=@Alert, Client_Field=@Client_Field WHERE Rule_Id=@Rule_Id;" +
                          "INSERT INTO Rules_History ([Rule_Hist_Id],[Rule_Id],[Name],[Table_Name],[Table_Field],[Description],[Definition],[Type],[Indexing],[Weight],[Active],[Basis],[Security],[Undefined_Zero],[Create_Date],[Create_User],[Th_Low],[Th_High],[Valid_From],[Valid_To],[Origin],[Specification],[History],[History_Base],[Dist_Group],[Dependent_Rule],[Dist_List],[Multitable],[Flag_1],[Flag_2],[Flag_3],[Alert],[Client_Field]) VALUES (@Rule_Hist_Id, @Rule_Id, @Name, @Table_Name, @Table_Field, @Description, @Definition, @Type, @Indexing, @Weight, @Active, @Basis, @Security, @Undefined_Zero, @Create_Date, @Create_User, @Th_Low, @Th_High, @Valid_From, @Valid_To, @Origin, @Specification, @History, @History_Base, @Dist_Group, @Dependent_Rule, @Dist_List, @Multitable, @Flag_1, @Flag_2, @Flag_3, @Alert, @Client_Field)";
                    // The UPDATE and the INSERT run as one batch in a single command with no
                    // explicit transaction, so each statement commits on its own.
                    try
                    {
                        using (SqlConnection sqlCon = new SqlConnection(ConnectionString.ConnectionStringSynedor))
                        {
                            sqlCon.Open();
                            using (SqlCommand comm = new SqlCommand(qry, sqlCon) { CommandTimeout = Convert.ToInt32(_ctimeout) })
                            {
                                // The key stays the original rule_id, so the UPDATE targets the
                                // selected row and the history row refers to it.
                                comm.Parameters.AddWithValue("@Rule_Id", rule_id);
                                // The history key is an 18-digit UTC timestamp in the same format
                                // as the ids of new rules.
                                comm.Parameters.AddWithValue("@Rule_Hist_Id", DateTime.UtcNow.ToString("yyyyMMddHHmmssffff"));
                                AddRuleParameters(comm, regel, date, dependent_rule_id);
                                // Empty validity dates are stored as SQL NULL, not as empty text;
                                // non-empty ones go in as strings and are read under SET LANGUAGE
                                // German.
                                comm.Parameters.AddWithValue("@Valid_From", string.IsNullOrEmpty(regel.From) ? (object)DBNull.Value : regel.From);
                                comm.Parameters.AddWithValue("@Valid_To", string.IsNullOrEmpty(regel.To) ? (object)DBNull.Value : regel.To);
                                // Added here because AddRuleParameters leaves Multitable out;
                                // duplication writes a literal '' instead.
                                comm.Parameters.AddWithValue("@Multitable", regel.Multitable ?? "");
                                comm.ExecuteNonQuery();
                            }
                        }
                        Logging.Log_DB("Regel wurde umdefiniert.", "UPDATE", "RULES", rule_id, 0, regel.Name);
                    }
                    catch (Exception ex)
                    {
                        Logging.Log("ERROR: Can not open connection: " + ex + " : " + qry);
                        MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    // The refresh and the rule-order calculation come after the catch, so they run
                    // whether or not the save succeeded; they use the table as it stands after the
                    // dialog.
                    Liste_Regeln();
                    calculate_rule_order(regel.Tabelle);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Application.Current.MainWindow, "Operation Error.\rError: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.Log("ERROR:" + ex);
            }
        }

        #endregion

        #region Batch Job starten

        /// <summary>
        /// Runs one job. It reads the job's Jobs row, passes its Parameter text to Parameter.txt in
        /// the working directory, may clear Rule_Dq and UID_Feature rows for DQ tables, then builds
        /// an InfoZoomAxControl and calls Job_Batch. Connection strings and the timeout come in as
        /// arguments, while ConnectionString settings and _mode are still read. When _mode is
        /// "batch", every message box here is suppressed and outcomes go only to the logs.
        /// </summary>
        private void Start_Batch(string job, string getdate, string com_timeout, string cstring_synedor, string cstring_rep)
        {
            try
            {
                // An empty job id does nothing, not even a log entry.
                if (job != "")
                {
                    string qry;
                    #region Gewählten Batch Job starten
                    SqlConnection sqlCon = new SqlConnection(cstring_synedor);

                    qry = "SELECT Table_Name, Del_Rule_Dq, Del_UID_Feature, Feature_Create, Value_Create, Index_Create, Parameter FROM Jobs WHERE Job_Id=@Job_Id";
                    // Opened outside the inner try; a failing Open goes to the outer catch, which
                    // logs through Log_DB and leaves gr_analyse unchanged.
                    sqlCon.Open();
                    string dtable = "";
                    string del_rules = "";
                    string del_Uid_Feature = "";
                    string Feature_Create = "";
                    string Value_Create = "";
                    string Index_Create = "";


                    
                    try
                    {
                        using (SqlCommand comm = new SqlCommand(qry, sqlCon))
                        {
                            comm.CommandTimeout = Convert.ToInt32(com_timeout);
                            comm.Parameters.AddWithValue("@Job_Id", job ?? "");

                            using (SqlDataReader dread = comm.ExecuteReader())
                            {
                                // Any earlier Parameter.txt is removed before reading, so only
                                // this job's parameters are written; File.Delete does not throw
                                // when the file is absent.
                                File.Delete(ConnectionString.WorkingDir + "Parameter.txt");
                                TextDatei txtdat = new TextDatei();
                                // If several rows match, the last row's settings win, while every
                                // row with Parameter text passes it to WriteLine.
                                while (dread.Read())
                                {
                                    dtable = dread[0].ToString();
                                    del_rules = dread[1].ToString();
                                    del_Uid_Feature = dread[2].ToString();
                                    Feature_Create = dread[3].ToString();
                                    Value_Create = dread[4].ToString();
                                    Index_Create = dread[5].ToString();

                                    if (dread[6].ToString() != "")
                                    {
                                        txtdat.WriteLine(ConnectionString.WorkingDir + "Parameter.txt", 1, dread[6].ToString(), true);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed read is only logged; the fields stay empty, so dtable is "" and
                        // the job is then logged as not found.
                        Logging.Log("ERROR: Can not open connection: " + ex + " : " + qry);
                    }

                    if (dtable != "")
                    {
                        // Tables whose name starts with DQ get the optional cleanup; a
                        // one-character name makes Substring throw, which ends in the outer catch.
                        if (dtable.Substring(0, 2) == "DQ")
                        {
                            // The flag is compared as text with "True", the string a boolean gives
                            // from ToString; any other value skips the delete.
                            if (del_rules == "True")
                            {
                                try
                                {
                                    qry = "DELETE FROM Rule_Dq WHERE Table_Name=@Table_Name";
                                    using (SqlCommand comm = new SqlCommand(qry, sqlCon)
                                    { CommandTimeout = Convert.ToInt32(com_timeout) })
                                    {
                                        // Removes every Rule_Dq row of this table before the job
                                        // runs.
                                        comm.Parameters.AddWithValue("@Table_Name", dtable);
                                        comm.ExecuteNonQuery();
                                        comm.Dispose();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + qry);
                                    if (_mode != "batch")
                                    { MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error); }
                                }
                            }
                            if (del_Uid_Feature == "True")
                            {
                                try
                                {
                                    qry = "DELETE FROM UID_Feature WHERE Table_Name=@Table_Name";
                                    using (SqlCommand comm = new SqlCommand(qry, sqlCon)
                                    { CommandTimeout = Convert.ToInt32(com_timeout) })
                                    {
                                        // Removes every UID_Feature row of this table before the
                                        // job runs.
                                        comm.Parameters.AddWithValue("@Table_Name", dtable);
                                        comm.ExecuteNonQuery();
                                        comm.Dispose();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + qry);
                                    if (_mode != "batch")
                                    { MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error); }
                                }
                            }
                        }
                        // Stays null when the job is not started, which the result check below
                        // counts as an error.
                        string _batch_rc = null;
                        // && binds tighter than ||, so the job runs for any non-ETL table, and for
                        // ETL only when kitchen.bat exists in the PDI path.
                        if (dtable == "ETL" && File.Exists(ConnectionString.PdiPath + "\\kitchen.bat") || dtable != "ETL")
                        {
                            // A new control instance is built for each run from the arguments and
                            // the ConnectionString settings, and is kept in
                            // _libraryInfoZoomAxControl.
                            _libraryInfoZoomAxControl = new InfoZoomAxControl(cstring_synedor, cstring_rep, ConnectionString.PdiPath, ConnectionString.RegistryPfad, ConnectionString.User, ConnectionString.Password, ConnectionString.LowColor, ConnectionString.HighColor, ConnectionString.Repository, ConnectionString.PVersion, ConnectionString.DebugMode, ConnectionString.WorkingDir, _xValue, ConnectionString.Version, com_timeout);
                            // The returned text decides the outcome logged below.
                            _batch_rc = _libraryInfoZoomAxControl.Job_Batch(job, dtable, "", ConnectionString.Version, getdate, ConnectionString.Mail, Feature_Create, Value_Create, Index_Create);
                        }
                        else
                        {
                            if (_mode != "batch")
                                MessageBox.Show(Application.Current.MainWindow, "Sie können den Job nicht starten. PDI ist nicht richtig konfiguriert.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            Logging.Log_DB("PDI Konfiguration", "ERROR", "ETL", "", 1, "Sie können den Job nicht starten. PDI ist nicht richtig konfiguriert.");
                        }


                        // Example: a result of "Error" or null is logged as "Batch Job ended with
                        // errors" with level 1; any other string is logged as INFO with level 0.
                        if (_batch_rc != "Error" && _batch_rc != null)
                        {
                            if (_mode != "batch")
                                MessageBox.Show(Application.Current.MainWindow, "Der Batch-Job wurde beendet.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            Logging.Log_DB("Batch Job ended without errors.", "INFO", "BATCH", job, 0, "");
                        }
                        else
                        {
                            if (_mode != "batch")
                                MessageBox.Show(Application.Current.MainWindow, "Der Batch-Job wurde mit Fehlern beendet.\r\rBitte überprüfen Sie das Logging.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Error);
                            Logging.Log_DB("Batch Job ended with errors.", "ERROR", "BATCH", job, 1, "");
                        }
                    }
                    else
                    {
                        // Reached when no job row was found or the read failed, since both leave
                        // dtable empty.
                        Logging.Log_DB("Job nicht gefunden.", "ERROR", "JOB", job, 1, "");
                    }
                    sqlCon.Close();
                    sqlCon.Dispose();

                    #endregion
                    // Hidden only at the end of a run with a non-empty job id; an exception above
                    // skips this step.
                    gr_analyse.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                // Exceptions that reach here are only written to the database log and are never
                // shown, even outside batch mode.
                Logging.Log_DB("Start Batch.", "ERROR", "JOB", "BATCH", 1, ex.Message);
            }
        }

        #endregion


        #region Konfiguration


        /// <summary>
        /// Shows the Windows Forms folder dialog starting at My Computer, without a New Folder
        /// button, and copies the chosen path into tb_konfiguration_root; cancelling leaves the
        /// text box unchanged.
        /// </summary>
        private void bu_konfiguration_auswaehlen_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog foldername = new System.Windows.Forms.FolderBrowserDialog();
            foldername.Description = "PDI Root-Verzeichnis";
            foldername.ShowNewFolderButton = false;
            foldername.RootFolder = Environment.SpecialFolder.MyComputer;

            if (foldername.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                tb_konfiguration_root.Text = foldername.SelectedPath;
            }
        }


        #endregion

    }
}

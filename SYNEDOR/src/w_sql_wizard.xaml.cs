/*
 * A dialog for choosing a stored SQL template, optionally filling in a table name, and returning
 * the resulting statement to its caller through DefinitionsInfo.Definition. It also creates,
 * renames, updates and deletes templates, which are rows of Type 'SQLTemplate' in the Templates
 * table. The modus field connects the handlers: add and edit set it, and the shared create and
 * cancel buttons switch on it to write to the database, apply the statement, or back out.
 * Selecting a template in the list loads its text into the three fields. Every successful write or
 * delete calls Tabelle_Aktualisieren, which reloads both lists.
 */
using System;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;

namespace SYNEDOR
{
    public partial class w_sql_wizard
    {
        /// <summary>
        /// Wizard state shared by the button handlers: "New" after add, "Edit" after edit, and
        /// empty after a save, cancel or selection. It starts as null, which both switches send to
        /// their default branch, the same as empty.
        /// </summary>
        public string modus;
        /// <summary>
        /// The result for the caller: the applied statement after apply, or an empty string after
        /// load or cancel.
        /// </summary>
        public DefinitionsInfo DefinitionsInfo { get; private set; }

        /// <summary>
        /// The table choice and the create button start disabled and all three fields read-only, so
        /// nothing can be applied or edited until a template is selected or add is pressed.
        /// </summary>
        public w_sql_wizard(Window owner)
        {
            InitializeComponent();
            DefinitionsInfo = new DefinitionsInfo();
            cb_sqlw_table.IsEnabled = false;
            bu_sqlw_create.IsEnabled = false;
            tb_sqlw_name.IsReadOnly = true;
            tb_sqlw_statement.IsReadOnly = true;
            tb_sqlw_description.IsReadOnly = true;

            Tabelle_Aktualisieren();
        }

        /// <summary>
        /// Rebuilds the table combo box and the template list from the database.
        /// </summary>
        private void Tabelle_Aktualisieren()
        {
            cb_sqlw_table.Items.Clear();
            lb_sqlw_templates.Items.Clear();
            // Clearing the list drops its selection, so edit and delete stay disabled until the
            // next selection enables them again.
            bu_sqlw_delete.IsEnabled = false;
            bu_sqlw_edit.IsEnabled = false;

            // Tabellen
            var sqlConn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            // Selects user tables ('U') and views ('V') whose names start with DQ or DS, sorted by
            // the first column (the name). Only the name is added to the combo box.
            var sqlQuery = "SELECT sobjects.name, sobjects.xtype " +
                           "FROM sysobjects sobjects " +
                           "WHERE (sobjects.xtype = 'U' or sobjects.xtype = 'V') and (sobjects.name like 'DQ%' or sobjects.name like 'DS%') order by 1";

            try
            {
                sqlConn.Open();
                // Both commands run on the one open connection. The first reader is disposed by
                // its using block before the second command executes.
                using (var cmd = new SqlCommand(sqlQuery, sqlConn))
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            cb_sqlw_table.Items.Add(reader[0]);
                        }
                    }
                }

                // Templates
                sqlQuery = "SELECT [Filename], [Filename_Long] FROM [Templates] WHERE [Type] = 'SQLTemplate'";
                // Only Filename goes into the list. That text is the key later used to load, edit
                // and delete the template.
                using (var cmd = new SqlCommand(sqlQuery, sqlConn))
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            lb_sqlw_templates.Items.Add(reader[0]);
                        }
                    }
                }

                //Connection schließen
                sqlConn.Close();

            }
            catch (Exception ex)
            {
                // The logged query is whichever one was current when the failure occurred, so a
                // failure in the template query logs that query.
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sqlQuery);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Clears the result when the window loads, so closing it without applying leaves
        /// Definition empty.
        /// </summary>
        private void w_sql_wizard_Loaded(object sender, RoutedEventArgs e)
        {
            DefinitionsInfo.Definition = "";
        }

        /// <summary>
        /// Cancel first backs out of a pending mode and keeps the window open. "New" also resets
        /// the fields to their placeholder texts; "Edit" keeps the loaded text but locks it. Only
        /// when no mode is pending does cancel clear the result and close the window.
        /// </summary>
        private void bu_sqlw_cancel_Click(object sender, RoutedEventArgs e)
        {
            switch (modus)
            {
                case "New":
                    tb_sqlw_statement.Text = "<Statement>";
                    tb_sqlw_name.Text = "<Name>";
                    tb_sqlw_description.Text = "<Beschreibung>";
                    bu_sqlw_create.IsEnabled = false;
                    tb_sqlw_name.IsReadOnly = true;
                    tb_sqlw_statement.IsReadOnly = true;
                    tb_sqlw_description.IsReadOnly = true;
                    modus = "";
                    break;
                case "Edit":
                    bu_sqlw_create.IsEnabled = false;
                    tb_sqlw_name.IsReadOnly = true;
                    tb_sqlw_statement.IsReadOnly = true;
                    tb_sqlw_description.IsReadOnly = true;
                    modus = "";
                    break;
                default:
                    DefinitionsInfo.Definition = "";
                    Close();
                    break;
            }
        }

        private void bu_sqlw_create_Click(object sender, RoutedEventArgs e)
        {
            // datum is a local date-time string sent as a string parameter. The SET LANGUAGE
            // German prefix on the queries makes the server read that string under German date
            // settings.
            var datum = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToLongTimeString();
            // The id is UTC time down to ten-thousandths of a second: an 18-digit string,
            // 4+2+2+2+2+2+4 characters.
            var id = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
            var sqlQuery = "";

            // The placeholder that template statements use for the table name. The default branch
            // replaces it with the chosen table, or leaves it as is when none is chosen.
            var sqlTable = "*Table*";

            var sqlConn = new SqlConnection(ConnectionString.ConnectionStringSynedor);

            // "New" inserts a template, or overwrites one with the same name. "Edit" updates the
            // row selected in the list. Any other mode applies the statement and closes.
            switch (modus)
            {
                case "New":
                    {
                        // Apostrophes are stored as Ð. When a template is loaded,
                        // lb_sqlw_templates_SelectionChanged turns Ð back into apostrophes in the
                        // statement.
                        var statement = tb_sqlw_statement.Text.Replace("'", "Ð");
                        var description = tb_sqlw_description.Text.Replace("'", "Ð");
                        sqlQuery = "SET LANGUAGE German;" +
                                   "INSERT INTO Templates (Template_Id, Filename, Create_Date, Create_User, " +
                                   "Update_Date, Update_User, Type, Filename_Long, Name) " +
                                   "VALUES (@id, @name, @datum, @user, " +
                                   "@datum, @user, 'SQLTemplate', @statement, @description)";

                        // Defaults to Yes, so a new name goes straight to the insert; only an
                        // existing name prompts the user.
                        var result = System.Windows.Forms.DialogResult.Yes;
                        // If a SQLTemplate row with this Filename already exists, the insert is
                        // replaced by an update of that row, keyed by name, and the user must
                        // confirm the overwrite.
                        if (vorlage_vorhanden(tb_sqlw_name.Text))
                        {
                            result = System.Windows.Forms.MessageBox.Show("Die Vorlage '" + tb_sqlw_name.Text + "' ist bereits vorhanden. Soll die bisherige Vorlage überschrieben werden?", "SQL Vorlage", System.Windows.Forms.MessageBoxButtons.YesNo);
                            statement = tb_sqlw_statement.Text;
                            description = tb_sqlw_description.Text;
                            sqlQuery = "SET LANGUAGE German;" +
                                       "UPDATE [Templates] SET [Filename_Long]=@statement, [Name]=@description," +
                                       "[Update_Date]=@datum," +
                                       "[Update_User]=@user WHERE [Type]='SQLTemplate' AND [Filename]=@name";
                        }

                        // On No, nothing is written and the mode stays "New", so the fields remain
                        // editable.
                        if (result == System.Windows.Forms.DialogResult.Yes)
                        {
                            try
                            {
                                sqlConn.Open();
                                var cmd = new SqlCommand(sqlQuery, sqlConn);
                                // The same parameter set serves both queries; only the insert
                                // references @id.
                                cmd.Parameters.AddWithValue("@id", id);
                                cmd.Parameters.AddWithValue("@name", tb_sqlw_name.Text);
                                cmd.Parameters.AddWithValue("@datum", datum);
                                cmd.Parameters.AddWithValue("@user", Environment.UserName);
                                cmd.Parameters.AddWithValue("@statement", statement);
                                cmd.Parameters.AddWithValue("@description", description);
                                cmd.ExecuteNonQuery();
                                cmd.Dispose();
                            }
                            catch (Exception ex)
                            {
                                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sqlQuery);
                                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                                sqlConn.Close();
                                return;
                            }

                            // After a successful write: placeholder texts, locked fields, the
                            // create button disabled, reloaded lists and no pending mode.
                            sqlConn.Close();
                            tb_sqlw_statement.Text = "<Statement>";
                            tb_sqlw_name.Text = "<Name>";
                            tb_sqlw_description.Text = "<Beschreibung>";
                            tb_sqlw_name.IsReadOnly = true;
                            tb_sqlw_statement.IsReadOnly = true;
                            bu_sqlw_create.IsEnabled = false;
                            tb_sqlw_description.IsReadOnly = true;
                            Tabelle_Aktualisieren();
                            modus = "";
                        }
                    }
                    break;
                case "Edit":
                    // This both renames and updates: the row is found by its old Filename and
                    // takes its new Filename from tb_sqlw_name.
                    sqlQuery = "SET LANGUAGE German;" +
                               "UPDATE [Templates] SET [Filename]=@name,[Filename_Long]=@statement, [Name]=@description," +
                               "[Update_Date]=@datum," +
                               "[Update_User]=@user WHERE [Type]='SQLTemplate' AND [Filename]=@oldName";
                    // The key is the current list entry. Edit mode is reached only after a
                    // selection has enabled bu_sqlw_edit, and this key is read before the
                    // connection opens.
                    var oldName = lb_sqlw_templates.SelectedValue.ToString();
                    try
                    {
                        sqlConn.Open();
                        var cmd = new SqlCommand(sqlQuery, sqlConn);
                        cmd.Parameters.AddWithValue("@name", tb_sqlw_name.Text);
                        cmd.Parameters.AddWithValue("@statement", tb_sqlw_statement.Text.Replace("'", "Ð"));
                        cmd.Parameters.AddWithValue("@description", tb_sqlw_description.Text.Replace("'", "Ð"));
                        cmd.Parameters.AddWithValue("@datum", datum);
                        cmd.Parameters.AddWithValue("@user", Environment.UserName);
                        cmd.Parameters.AddWithValue("@oldName", oldName);
                        cmd.ExecuteNonQuery();
                        cmd.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Logging.Log("ERROR: Can not open connection: " + ex + " : " + sqlQuery);
                        MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                        sqlConn.Close();
                        return;
                    }
                    sqlConn.Close();
                    tb_sqlw_statement.Text = "<Statement>";
                    tb_sqlw_name.Text = "<Name>";
                    tb_sqlw_description.Text = "<Beschreibung>";
                    tb_sqlw_name.IsReadOnly = true;
                    tb_sqlw_statement.IsReadOnly = true;
                    bu_sqlw_create.IsEnabled = false;
                    tb_sqlw_description.IsReadOnly = true;
                    Tabelle_Aktualisieren();
                    modus = "";
                    // Return instead of break; nothing follows the switch, so the effect is the
                    // same.
                    return;
                default:
                    // The apply path. If no table is chosen, the user may still take the
                    // statement, which then keeps *Table* unchanged.
                    var resultMb = System.Windows.Forms.DialogResult.Yes;
                    if (cb_sqlw_table.SelectedIndex < 0)
                    {
                        resultMb = System.Windows.Forms.MessageBox.Show("Es wurde keine Tabelle ausgewählt.\r\nMöchten Sie trotzdem das SQL-Statement übernehmen?", "SQL Vorlage", System.Windows.Forms.MessageBoxButtons.YesNo);
                    }
                    else
                        sqlTable = cb_sqlw_table.SelectedValue.ToString();

                    if (resultMb == System.Windows.Forms.DialogResult.Yes)
                    {
                        // Every occurrence is replaced. For example, "SELECT * FROM *Table*" with
                        // DQ1 selected becomes "SELECT * FROM DQ1".
                        DefinitionsInfo.Definition = tb_sqlw_statement.Text.Replace("*Table*", sqlTable);
                        Close();
                    }
                    break;
            }
        }

        /// <summary>
        /// Unlocks the fields for a new template. Whatever text is showing stays, so a loaded
        /// template can serve as the starting point.
        /// </summary>
        private void bu_sqlw_add_Click(object sender, RoutedEventArgs e)
        {

            tb_sqlw_name.IsReadOnly = false;
            tb_sqlw_statement.IsReadOnly = false;
            bu_sqlw_create.IsEnabled = true;
            tb_sqlw_description.IsReadOnly = false;
            modus = "New";
        }

        /// <summary>
        /// Unlocks the fields in the same way as add, but create will then update the template
        /// selected in the list, using its old name as the key.
        /// </summary>
        private void bu_sqlw_edit_Click(object sender, RoutedEventArgs e)
        {
            tb_sqlw_name.IsReadOnly = false;
            tb_sqlw_statement.IsReadOnly = false;
            bu_sqlw_create.IsEnabled = true;
            tb_sqlw_description.IsReadOnly = false;
            modus = "Edit";
        }

        /// <summary>
        /// Clearing the list in Tabelle_Aktualisieren also raises this event; the count check then
        /// skips loading because the list is empty.
        /// </summary>
        private void lb_sqlw_templates_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lb_sqlw_templates.Items.Count > 0)
            {
                SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                var template = lb_sqlw_templates.SelectedValue.ToString();
                var sqlQuery = "SELECT [Filename_Long], [Name] FROM [Templates] WHERE [Type] = 'SQLTemplate' AND [Filename]=@name";

                try
                {
                    conn.Open();
                    using (var cmd = new SqlCommand(sqlQuery, conn))
                    {
                        cmd.Parameters.AddWithValue("@name", template);
                        using (var reader = cmd.ExecuteReader())
                        {
                            // If several rows share the name, each one overwrites the fields, so
                            // the last row read is what remains.
                            while (reader.Read())
                            {
                                // The statement turns Ð back into apostrophes; the description is
                                // shown exactly as stored.
                                tb_sqlw_statement.Text = reader[0].ToString().Replace("Ð", "'");
                                tb_sqlw_description.Text = reader[1].ToString();
                                tb_sqlw_name.Text = template;
                            }
                        }
                    }
                    conn.Close();

                }
                catch (Exception ex)
                {
                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + sqlQuery);
                    MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                // These enable even when the load failed. Resetting the mode means create now
                // applies the shown statement instead of saving it.
                bu_sqlw_edit.IsEnabled = true;
                cb_sqlw_table.IsEnabled = true;
                bu_sqlw_create.IsEnabled = true;
                bu_sqlw_delete.IsEnabled = true;
                modus = "";
            }
        }

        /// <summary>
        /// After confirmation, deletes every SQLTemplate row whose Filename matches the selected
        /// entry, then resets the fields and reloads both lists.
        /// </summary>
        private void bu_sqlw_delete_Click(object sender, RoutedEventArgs e)
        {
            if (System.Windows.Forms.MessageBox.Show("Möchten Sie die SQL Vorlage '" + lb_sqlw_templates.SelectedValue + "' wirklich löschen?", "SQL Vorlage löschen", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);

                // The delete is keyed only by Type and Filename, the same key that loading and
                // editing use.
                var sqlQuery = "DELETE FROM [Templates] WHERE [Type]='SQLTemplate' AND [Filename]=@name";
                var template = lb_sqlw_templates.SelectedValue.ToString();

                try
                {
                    conn.Open();
                    var cmd = new SqlCommand(sqlQuery, conn);
                    cmd.Parameters.AddWithValue("@name", template);

                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
                catch (Exception ex)
                {
                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + sqlQuery);
                    MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    conn.Close();
                    return;
                }

                // The connection is closed on both the success and the failure path; the failure
                // path returns early and skips the reset.
                conn.Close();

                tb_sqlw_statement.Text = "<Statement>";
                tb_sqlw_name.Text = "<Name>";
                tb_sqlw_description.Text = "<Beschreibung>";
                Tabelle_Aktualisieren();
            }
        }

        /// <summary>
        /// Returns true when at least one SQLTemplate row has this Filename. On a connection or
        /// query failure it logs and shows the error and returns false, so bu_sqlw_create_Click
        /// then takes the insert path.
        /// </summary>
        private bool vorlage_vorhanden(string name)
        {
            var conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);

            var result = false;
            // Templates
            var sqlQuery = "SELECT [Filename_Long] FROM [Templates] WHERE [Type] = 'SQLTemplate' AND [Filename]=@name";
            try
            {
                conn.Open();
                using (var cmd = new SqlCommand(sqlQuery, conn))
                {
                    cmd.Parameters.AddWithValue("@name", name);
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Any row read sets the flag; the loop does not count rows.
                            result = true;
                        }
                    }
                }
                conn.Close();
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sqlQuery);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return result;
        }
    }
}

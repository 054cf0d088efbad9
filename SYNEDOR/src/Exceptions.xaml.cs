/*
 * Lists, adds and deletes the exceptions of one rule in Rules_Exceptions. The constructor only
 * stores the rule id and the command timeout and fills the field choice from the passed column
 * names. The grid loads when the window loads, and Liste_Ausnahmen reloads it after every add or
 * delete attempt, whether it succeeded or not. Each action opens its own connection from
 * ConnectionString.ConnectionStringSynedor, and every command filters by the stored rule id, so
 * the dialog only reads and changes rows of that rule.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows;

namespace SYNEDOR
{
    /// <summary>
    /// Ausnahmen einer Regel (Tabelle Rules_Exceptions): anzeigen, hinzufügen (Feld und Wert), löschen
    /// </summary>
    public partial class Exceptions
    {
        /// <summary>
        /// Sent as a parameter in every query; a null id is sent as an empty string.
        /// </summary>
        private readonly string _regelId;
        /// <summary>
        /// Command timeout in seconds, kept as text. Each command converts it with Convert.ToInt32
        /// inside the try block, so a non-numeric value is reported like a connection error.
        /// </summary>
        private readonly string _ctimeout;

        public Exceptions(Window owner, string[] felder, string regelId, string tabelle, string regelTyp, string ctimeout, string mandantFeld)
        {
            InitializeComponent();
            Owner = owner;
            _regelId = regelId;
            _ctimeout = ctimeout;

            la_exceptions_regel.Content = "Regel " + regelId + " (" + regelTyp + ") – Tabelle " + tabelle;
            // A null field list leaves the field choice empty, and adding then stops at the
            // "choose a field" message.
            if (felder != null)
            {
                foreach (string feld in felder)
                {
                    cb_exceptions_feld.Items.Add(feld);
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Liste_Ausnahmen();
        }

        private void Liste_Ausnahmen()
        {
            SqlConnection myConnection = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            string sql = "SELECT [Columns], [Value], [Exact], [Comment], [Create_User], [Create_Date] FROM [Rules_Exceptions] WHERE [Rule_Id] = @RuleId ORDER BY [Columns], [Value]";
            try
            {
                myConnection.Open();
                SqlCommand myCommand = new SqlCommand(sql, myConnection);
                myCommand.CommandTimeout = Convert.ToInt32(_ctimeout);
                myCommand.Parameters.AddWithValue("@RuleId", _regelId ?? string.Empty);
                DataTable ausnahmen = new DataTable();
                using (SqlDataReader sdr = myCommand.ExecuteReader())
                {
                    // DataTable.Load copies all rows before the reader is closed, so the grid
                    // binds to DefaultView without needing an open connection.
                    ausnahmen.Load(sdr);
                }
                dg_exceptions.ItemsSource = ausnahmen.DefaultView;
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Close also runs after the catch, so a failed Open or query still releases the
            // connection; Close on a connection that never opened does nothing.
            myConnection.Close();
        }

        private void bu_exceptions_hinzufuegen_Click(object sender, RoutedEventArgs e)
        {
            if (cb_exceptions_feld.SelectedItem == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte wählen Sie ein Feld.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            string feld = cb_exceptions_feld.SelectedItem.ToString();
            string wert = tb_exceptions_wert.Text;

            SqlConnection myConnection = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            // Looks for an exception with the same rule, column and value to avoid duplicate rows.
            // The value is taken as typed and untrimmed, so an empty text is a valid value.
            string sql = "SELECT Rule_Id from Rules_Exceptions WHERE Rule_Id = @RuleId and Value=@Value and Columns=@Columns";
            try
            {
                myConnection.Open();
                SqlCommand myCommand = new SqlCommand(sql, myConnection);
                myCommand.CommandTimeout = Convert.ToInt32(_ctimeout);
                myCommand.Parameters.AddWithValue("@RuleId", _regelId ?? string.Empty);
                myCommand.Parameters.AddWithValue("@Columns", feld);
                myCommand.Parameters.AddWithValue("@Value", wert);
                bool vorhanden;
                using (SqlDataReader sdr = myCommand.ExecuteReader())
                {
                    // Only whether a row exists matters. The reader is closed before the insert
                    // reuses the same connection, which cannot run a second command while a reader
                    // is open.
                    vorhanden = sdr.HasRows;
                }

                if (vorhanden)
                {
                    MessageBox.Show(Application.Current.MainWindow, "Die Ausnahme existiert bereits.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    // wie bu_analysen_create_execption_Click (MainPage.Verschiedenes)
                    sql = "set language German;" + "INSERT INTO [Rules_Exceptions] ([Rule_Id],[Columns],[Value],[Exact],[Comment],[Create_Date],[Create_User],[Valid_From],[Valid_To],[Update_Date],[Update_User]) " + "VALUES(@RuleId,@Columns,@Value,'true','',@Now,@User,null,null,@Now,@User)";
                    // New exceptions are always stored as exact matches with an empty comment and
                    // no validity range. Create and Update get the same date and user.
                    myCommand = new SqlCommand(sql, myConnection);
                    myCommand.CommandTimeout = Convert.ToInt32(_ctimeout);
                    myCommand.Parameters.AddWithValue("@RuleId", _regelId ?? string.Empty);
                    myCommand.Parameters.AddWithValue("@Columns", feld);
                    myCommand.Parameters.AddWithValue("@Value", wert);
                    // @Now is text in the local short date and time format; the preceding "set
                    // language German" makes SQL Server read it with the day before the month.
                    myCommand.Parameters.AddWithValue("@Now", DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString());
                    myCommand.Parameters.AddWithValue("@User", Environment.UserName);
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                    // Logged as INFO at level 0 with the SQL text, which holds the parameter names
                    // but not the values.
                    Logging.Log_DB("Insert Exception.", "INFO", "RULES", "EXCEPTIONS", 0, sql);
                    tb_exceptions_wert.Text = "";
                }
            }
            catch (Exception ex)
            {
                Logging.Log("Das Ausnahme-Insert konnte nicht durchgeführt werden. " + ex.Message + " : " + sql);
                Logging.Log_DB("Das Ausnahme-Insert konnte nicht durchgeführt werden.", "ERROR", "RULES", "EXCEPTIONS", 1, ex.Message + " : " + sql);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            myConnection.Close();

            // Reloads even after a failed insert so the grid shows the current state of the table.
            Liste_Ausnahmen();
        }

        private void bu_exceptions_loeschen_Click(object sender, RoutedEventArgs e)
        {
            // Items are DataRowView because Liste_Ausnahmen binds the grid to the DataTable's
            // DefaultView.
            DataRowView zeile = dg_exceptions.SelectedItem as DataRowView;
            if (zeile == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte wählen Sie eine Ausnahme.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            if (MessageBox.Show(Application.Current.MainWindow, "Möchten Sie die Ausnahme " + zeile["Columns"] + " = " + zeile["Value"] + " wirklich löschen?", "Ausnahme löschen", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            SqlConnection myConnection = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            // Deletes by rule, column and value, the same three values the add checks for
            // uniqueness, so every row matching all three is removed at once.
            string sql = "DELETE FROM [Rules_Exceptions] WHERE [Rule_Id] = @RuleId AND [Columns] = @Columns AND [Value] = @Value";
            try
            {
                myConnection.Open();
                SqlCommand myCommand = new SqlCommand(sql, myConnection);
                myCommand.CommandTimeout = Convert.ToInt32(_ctimeout);
                myCommand.Parameters.AddWithValue("@RuleId", _regelId ?? string.Empty);
                // Column and value come from the selected grid row as it was loaded, not from the
                // input fields.
                myCommand.Parameters.AddWithValue("@Columns", zeile["Columns"]);
                myCommand.Parameters.AddWithValue("@Value", zeile["Value"]);
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();
                Logging.Log_DB("Delete Exception.", "DELETE", "RULES", "EXCEPTIONS", 0, sql);
            }
            catch (Exception ex)
            {
                Logging.Log("Die Ausnahme konnte nicht gelöscht werden. " + ex.Message + " : " + sql);
                Logging.Log_DB("Die Ausnahme konnte nicht gelöscht werden.", "ERROR", "RULES", "EXCEPTIONS", 1, ex.Message + " : " + sql);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            myConnection.Close();

            Liste_Ausnahmen();
        }

        private void bu_exceptions_schliessen_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

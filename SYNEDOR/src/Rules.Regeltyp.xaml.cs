/*
 * Reconfigures the rule editor whenever the user picks a rule type. A single handler first clears
 * a set of shared inputs and hides type-specific options. It then switches on the selected type
 * string to show, hide, relabel, enable and fill the form's controls for Formel, SQL, Dublette,
 * Metadata, ETL, Import, Export or Mail, and hides nearly everything for any other value. The ETL
 * branch is the only one that reads data: it queries the repository database for jobs and their
 * directory paths. Controls a branch does not set keep whatever state the previously chosen type
 * left them in, so the result can depend on the order of selections. Any exception inside the
 * switch is logged through Logging.Log_DB and shown in a message box.
 */
using System;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MessageBox = System.Windows.MessageBox;

namespace SYNEDOR
{
    public partial class Rules
    {
        #region Events

        /// <summary>
        /// Handles a change of the rule-type combo box. It works in two stages: a fixed reset that
        /// runs for every selection, then one switch branch that lays out the panel for the chosen
        /// type. Each branch repeats its full list of visibility settings rather than relying on
        /// the reset. When adding a control, set it in every branch, or in the reset block.
        /// Otherwise it keeps the state from the last type chosen, as bu_rules_exceptions does,
        /// which only Import shows and only Mail hides.
        /// </summary>
        private void cb_Regel_Typ_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // These values are cleared on every type change, including a reselection of the same
            // type. Switching type therefore discards any history base, recipient, originator and
            // specification the user had entered, and resets the history level to "0" and the
            // distribution checkbox to unchecked.
            gb_Rules_validity.Visibility = Visibility.Visible;
            bu_Rules_List_Up.Visibility = Visibility.Hidden;
            bu_Rules_List_Down.Visibility = Visibility.Hidden;
            cb_Regeln_History_Basis.Text = "";
            cb_Regeln_History_Ebene.Text = "0";
            tb_Regeln_Adressat.Text = "";
            cb_Regeln_Verteiler.IsChecked = false;
            cb_Regeln_Verursacher.Text = "";
            cb_Regeln_Spezifikation.Text = "";

            // Default-hidden options that only certain branches show again. Append, Header and the
            // SQL wizard button are shown only by Export. Multitable is shown only by Formel, SQL
            // and Metadata. Unicode is shown only by Import. The client label and combo are shown
            // only by Formel, SQL and Dublette.
            cb_Rules_Append.Visibility = Visibility.Hidden;
            cb_Rules_Header.Visibility = Visibility.Hidden;
            bu_rules_sql_wizard.Visibility = Visibility.Hidden;
            cb_Rules_Multitable.Visibility = Visibility.Hidden;
            // Unicode is checked here even though it is then hidden, so every rule type other than
            // Import carries a checked value into whatever reads this checkbox later.
            cb_Rules_Unicode.IsChecked = true;
            cb_Rules_Unicode.Visibility = Visibility.Hidden;
            // Multitable is unchecked on every type change, so a Formel, SQL or Metadata rule
            // always starts single-table until the user ticks it again.
            cb_Rules_Multitable.IsChecked = false;
            // The export separator accepts a single character. A second keystroke is rejected by
            // the text box, so separators such as ";" or "|" fit but a two-character sequence
            // cannot be entered.
            tb_Rules_Export_Format_Sep.MaxLength = 1;
            // No branch below sets IsEnabled back to true. Even where the client combo becomes
            // visible (Formel, SQL, Dublette), it stays disabled after this handler runs.
            cb_Client.IsEnabled = false;
            la_Client.Visibility = Visibility.Hidden;
            cb_Client.Visibility = Visibility.Hidden;
            
            // Covers the whole switch, including the ETL branch's connection constructor, which
            // sits outside that branch's own inner try.
            try
            {
                // If nothing is selected, SelectedValue is null and ToString throws a
                // NullReferenceException, which lands in the outer catch and is logged and shown.
                // Matching is exact and case-sensitive, so "formel" or "SQL " would fall through
                // to the default branch.
                switch (cb_Regel_Typ.SelectedValue.ToString())
                {
                    // Formula rule: all three dependency, history and workflow group boxes are
                    // enabled, and the field name, table, reference, weighting, threshold and
                    // field grid are shown.
                    case "Formel":

                        gb_Rule_Dependencies.IsEnabled = true;
                        gb_Rules_Histroy.IsEnabled = true;
                        gb_Rules_Workflow.IsEnabled = true;
                        // Every branch, default included, clears this adjustment text, so no rule
                        // type carries it over from a previous selection.
                        tb_Rules_Specification_Rules_Adjust.Text = "";

                        gb_Rules_Metadata.Visibility = Visibility.Hidden;
                        la_Regel_Feldname.Visibility = Visibility.Visible;
                        tb_Regel_Feldname.Visibility = Visibility.Visible;
                        la_Regel_Tabelle.Visibility = Visibility.Visible;
                        cb_Regel_Tabelle.Visibility = Visibility.Visible;
                        tb_FOX_Table.Visibility = Visibility.Hidden;
                        la_FOX_DQ.Visibility = Visibility.Hidden;
                        la_Regel_Beschreibung.Visibility = Visibility.Visible;
                        tb_Regel_Beschreibung.Visibility = Visibility.Visible;
                        la_Regel_Definition.Visibility = Visibility.Visible;
                        tb_Regel_Definition.Visibility = Visibility.Visible;
                        // The definition box is enabled explicitly because no branch ever disables
                        // it. Setting it here keeps the Formel layout usable whatever type was
                        // chosen before.
                        tb_Regel_Definition.IsEnabled = true;
                        cb_Regel_Definition.Visibility = Visibility.Hidden;
                        tb_Regel_FOX_File.Visibility = Visibility.Hidden;
                        // Formel is the only branch that shows the undefined-as-zero option. Every
                        // other named branch hides it again.
                        cb_Rules_undefined_zero.Visibility = Visibility.Visible;
                        cb_Rules_Index.Visibility = Visibility.Visible;
                        // Weighting is reset to 100 for Formel, SQL and Dublette, and to 0 for
                        // Metadata. ETL, Import, Export and Mail leave the previous value in the
                        // hidden combo.
                        cb_Regeln_Gewichtung.Text = "100";
                        cb_Regeln_Gewichtung.Visibility = Visibility.Visible;
                        la_Regeln_Gewichtung.Visibility = Visibility.Visible;
                        cb_Rules_Genauigkeit.Visibility = Visibility.Hidden;
                        la_Rules_Genauigkeit.Visibility = Visibility.Hidden;
                        la_Bezug.Visibility = Visibility.Visible;
                        cb_Bezug.Visibility = Visibility.Visible;
                        bu_Regel_Testen.Visibility = Visibility.Visible;
                        gb_Regeln_Kategorien.Visibility = Visibility.Visible;
                        bu_Regel_Select_FOX_File.Visibility = Visibility.Hidden;
                        gr_Regel_Felder.Visibility = Visibility.Visible;
                        bu_Regel_SQL_Zieldatei.Visibility = Visibility.Hidden;
                        tb_Regel_SQL_Zieldatei.Visibility = Visibility.Hidden;
                        gb_Rules_Export.Visibility = Visibility.Hidden;
                        tb_Regel_SQL_Vorlage.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Vorlage.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Vorlage_Delete.Visibility = Visibility.Hidden;
                        // Import, Export and Mail relabel these shared labels
                        // (Zieltabelle/Zieldatei/Anhang, Vorlage/Ziel Mail-Adresse), so each other
                        // branch writes the default captions back.
                        la_Regel_Tabelle.Content = "Tabelle";
                        la_Regel_Feldname.Content = "Feldname (DB)";
                        cb_Rules_Mapping.Visibility = Visibility.Hidden;
                        bu_Rules_Mapping.Visibility=Visibility.Hidden;
                        cb_Rules_Inhalt_loeschen.Visibility = Visibility.Hidden;
                        cb_Rules_Tabelle_loeschen.Visibility = Visibility.Hidden;
                        cb_Regel_Funktion.Visibility = Visibility.Hidden;
                        // Formel and SQL are the only branches that show the threshold group. The
                        // default branch does not touch it.
                        gb_Rule_threshhold.Visibility = Visibility.Visible;
                        la_Regel_Definition.Content = "Definition";
                        cb_Rules_Batch_Import.Visibility = Visibility.Hidden;
                        la_Rules_Export_Format_Sep.Visibility = Visibility.Hidden;
                        tb_Rules_Export_Format_Sep.Visibility = Visibility.Hidden;
                        la_Rules_Phonetik.Visibility = Visibility.Hidden;
                        cb_Rules_Phonetik.Visibility = Visibility.Hidden;
                        cb_Rules_Multitable.Visibility = Visibility.Visible;
                        tb_regel_Hinweis.Text = "";
                        la_Client.Visibility = Visibility.Visible;
                        cb_Client.Visibility = Visibility.Visible;
                        break;

                    // SQL rule: the layout matches Formel except that the undefined-as-zero option
                    // is hidden and the definition label reads "Statement".
                    case "SQL":
                        gb_Rule_Dependencies.IsEnabled = true;
                        gb_Rules_Histroy.IsEnabled = true;
                        gb_Rules_Workflow.IsEnabled = true;
                        tb_Rules_Specification_Rules_Adjust.Text = "";
                        gb_Rules_Metadata.Visibility = Visibility.Hidden;
                        la_Regel_Feldname.Visibility = Visibility.Visible;
                        tb_Regel_Feldname.Visibility = Visibility.Visible;
                        la_Regel_Tabelle.Visibility = Visibility.Visible;
                        cb_Regel_Tabelle.Visibility = Visibility.Visible;
                        tb_FOX_Table.Visibility = Visibility.Hidden;
                        la_FOX_DQ.Visibility = Visibility.Hidden;
                        la_Regel_Beschreibung.Visibility = Visibility.Visible;
                        tb_Regel_Beschreibung.Visibility = Visibility.Visible;
                        la_Regel_Definition.Visibility = Visibility.Visible;
                        tb_Regel_Definition.Visibility = Visibility.Visible;
                        tb_Regel_Definition.IsEnabled = true;
                        cb_Regel_Definition.Visibility = Visibility.Hidden;
                        tb_Regel_FOX_File.Visibility = Visibility.Hidden;
                        // This is one of the two points where the SQL layout differs from Formel,
                        // which shows this checkbox.
                        cb_Rules_undefined_zero.Visibility = Visibility.Hidden;
                        cb_Rules_Index.Visibility = Visibility.Visible;
                        cb_Regeln_Gewichtung.Text = "100";
                        cb_Regeln_Gewichtung.Visibility = Visibility.Visible;
                        la_Regeln_Gewichtung.Visibility = Visibility.Visible;
                        cb_Rules_Genauigkeit.Visibility = Visibility.Hidden;
                        la_Rules_Genauigkeit.Visibility = Visibility.Hidden;
                        la_Bezug.Visibility = Visibility.Visible;
                        cb_Bezug.Visibility = Visibility.Visible;
                        bu_Regel_Testen.Visibility = Visibility.Visible;
                        gb_Regeln_Kategorien.Visibility = Visibility.Visible;
                        bu_Regel_Select_FOX_File.Visibility = Visibility.Hidden;
                        gr_Regel_Felder.Visibility = Visibility.Visible;
                        bu_Regel_SQL_Zieldatei.Visibility = Visibility.Hidden;
                        tb_Regel_SQL_Zieldatei.Visibility = Visibility.Hidden;
                        gb_Rules_Export.Visibility = Visibility.Hidden;
                        tb_Regel_SQL_Vorlage.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Vorlage.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Vorlage_Delete.Visibility = Visibility.Hidden;
                        la_Regel_Tabelle.Content = "Tabelle";
                        la_Regel_Feldname.Content = "Feldname (DB)";
                        cb_Rules_Mapping.Visibility = Visibility.Hidden;
                        bu_Rules_Mapping.Visibility = Visibility.Hidden;
                        cb_Rules_Inhalt_loeschen.Visibility = Visibility.Hidden;
                        cb_Rules_Tabelle_loeschen.Visibility = Visibility.Hidden;
                        cb_Regel_Funktion.Visibility = Visibility.Hidden;
                        gb_Rule_threshhold.Visibility = Visibility.Visible;
                        // Only the SQL branch uses this caption. The other branches write
                        // "Definition", "Quelle" or "Mail-Text" here, and the default branch
                        // leaves the caption unchanged.
                        la_Regel_Definition.Content = "Statement";
                        cb_Rules_Batch_Import.Visibility = Visibility.Hidden;
                        la_Rules_Export_Format_Sep.Visibility = Visibility.Hidden;
                        tb_Rules_Export_Format_Sep.Visibility = Visibility.Hidden;
                        la_Rules_Phonetik.Visibility = Visibility.Hidden;
                        cb_Rules_Phonetik.Visibility = Visibility.Hidden;
                        cb_Rules_Multitable.Visibility = Visibility.Visible;
                        tb_regel_Hinweis.Text = "";
                        la_Client.Visibility = Visibility.Visible;
                        cb_Client.Visibility = Visibility.Visible;
                        break;

                    // Duplicate rule: history and workflow stay enabled, but dependencies are
                    // disabled. Precision and phonetics are shown, and reference and threshold are
                    // hidden.
                    case "Dublette":

                        // Dublette is the only type that enables history and workflow while
                        // disabling dependencies.
                        gb_Rule_Dependencies.IsEnabled = false;
                        gb_Rules_Workflow.IsEnabled = true;
                        gb_Rules_Histroy.IsEnabled = true;
                        tb_Rules_Specification_Rules_Adjust.Text = "";

                        gb_Rules_Metadata.Visibility = Visibility.Hidden;
                        la_Regel_Feldname.Visibility = Visibility.Visible;
                        tb_Regel_Feldname.Visibility = Visibility.Visible;
                        la_Regel_Tabelle.Visibility = Visibility.Visible;
                        cb_Regel_Tabelle.Visibility = Visibility.Visible;
                        tb_FOX_Table.Visibility = Visibility.Hidden;
                        la_FOX_DQ.Visibility = Visibility.Hidden;
                        la_Regel_Beschreibung.Visibility = Visibility.Visible;
                        tb_Regel_Beschreibung.Visibility = Visibility.Visible;
                        la_Regel_Definition.Visibility = Visibility.Visible;
                        tb_Regel_Definition.Visibility = Visibility.Visible;
                        tb_Regel_Definition.IsEnabled = true;
                        cb_Regel_Definition.Visibility = Visibility.Hidden;
                        tb_Regel_FOX_File.Visibility = Visibility.Hidden;
                        cb_Rules_undefined_zero.Visibility = Visibility.Hidden;
                        cb_Rules_Index.Visibility = Visibility.Visible;
                        // Index is forced unchecked here and in Metadata. Formel and SQL show it
                        // but keep its previous checked state.
                        cb_Rules_Index.IsChecked = false;
                        // Precision starts at "10" every time Dublette is chosen. Dublette is the
                        // only branch that shows the precision controls.
                        cb_Rules_Genauigkeit.Text = "10";
                        cb_Regeln_Gewichtung.Text = "100";
                        cb_Regeln_Gewichtung.Visibility = Visibility.Visible;
                        la_Regeln_Gewichtung.Visibility = Visibility.Visible;
                        cb_Rules_Genauigkeit.Visibility = Visibility.Visible;
                        la_Rules_Genauigkeit.Visibility = Visibility.Visible;
                        // Unlike Formel and SQL, a duplicate rule has no reference selection, so
                        // the reference combo is hidden.
                        la_Bezug.Visibility = Visibility.Hidden;
                        cb_Bezug.Visibility = Visibility.Hidden;
                        bu_Regel_Testen.Visibility = Visibility.Visible;
                        gb_Regeln_Kategorien.Visibility = Visibility.Visible;
                        bu_Regel_Select_FOX_File.Visibility = Visibility.Hidden;
                        gr_Regel_Felder.Visibility = Visibility.Visible;
                        bu_Regel_SQL_Zieldatei.Visibility = Visibility.Hidden;
                        tb_Regel_SQL_Zieldatei.Visibility = Visibility.Hidden;
                        gb_Rules_Export.Visibility = Visibility.Hidden;
                        tb_Regel_SQL_Vorlage.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Vorlage.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Vorlage_Delete.Visibility = Visibility.Hidden;
                        la_Regel_Tabelle.Content = "Tabelle";
                        la_Regel_Feldname.Content = "Feldname (DB)";
                        cb_Rules_Mapping.Visibility = Visibility.Hidden;
                        bu_Rules_Mapping.Visibility = Visibility.Hidden;
                        cb_Rules_Inhalt_loeschen.Visibility = Visibility.Hidden;
                        cb_Rules_Tabelle_loeschen.Visibility = Visibility.Hidden;
                        cb_Regel_Funktion.Visibility = Visibility.Hidden;
                        gb_Rule_threshhold.Visibility = Visibility.Hidden;
                        // Dublette is the only branch that makes the phonetics controls visible.
                        la_Rules_Phonetik.Visibility = Visibility.Visible;
                        cb_Rules_Phonetik.Visibility = Visibility.Visible;
                        la_Regel_Definition.Content = "Definition";
                        tb_regel_Hinweis.Text = "";
                        cb_Rules_Batch_Import.Visibility = Visibility.Hidden;
                        // Client selection is shown here, as in Formel and SQL, but stays disabled
                        // from the reset at the top.
                        la_Client.Visibility = Visibility.Visible;
                        cb_Client.Visibility = Visibility.Visible;
                        break;
                    // Metadata rule: all three group boxes are disabled, and field name,
                    // definition, weighting, the test button and the field grid are hidden. The
                    // metadata group box appears, and its list is rebuilt as a function list.
                    case "Metadata":
                        gb_Rule_Dependencies.IsEnabled = false;
                        gb_Rules_Histroy.IsEnabled = false;
                        gb_Rules_Workflow.IsEnabled = false;
                        tb_Rules_Specification_Rules_Adjust.Text = "";
                        gb_Rules_Metadata.Visibility = Visibility.Visible;
                        // Only the table is relevant for a metadata rule, so the field-name pair
                        // is hidden while the table label and combo stay visible.
                        la_Regel_Feldname.Visibility = Visibility.Hidden;
                        tb_Regel_Feldname.Visibility = Visibility.Hidden;
                        la_Regel_Tabelle.Visibility = Visibility.Visible;
                        cb_Regel_Tabelle.Visibility = Visibility.Visible;
                        tb_FOX_Table.Visibility = Visibility.Hidden;
                        la_FOX_DQ.Visibility = Visibility.Hidden;
                        la_Regel_Beschreibung.Visibility = Visibility.Visible;
                        tb_Regel_Beschreibung.Visibility = Visibility.Visible;
                        la_Regel_Definition.Visibility = Visibility.Hidden;
                        tb_Regel_Definition.Visibility = Visibility.Hidden;
                        cb_Regel_Definition.Visibility = Visibility.Hidden;
                        tb_Regel_FOX_File.Visibility = Visibility.Hidden;
                        cb_Rules_undefined_zero.Visibility = Visibility.Hidden;
                        cb_Rules_Index.Visibility = Visibility.Hidden;
                        cb_Rules_Index.IsChecked = false;
                        // Weighting is set to "0", not "100", and then hidden, so a metadata rule
                        // carries zero weight unless changed elsewhere.
                        cb_Regeln_Gewichtung.Text = "0";
                        cb_Regeln_Gewichtung.Visibility = Visibility.Hidden;
                        la_Regeln_Gewichtung.Visibility = Visibility.Hidden;
                        cb_Rules_Genauigkeit.Visibility = Visibility.Hidden;
                        la_Rules_Genauigkeit.Visibility = Visibility.Hidden;
                        la_Bezug.Visibility = Visibility.Hidden;
                        cb_Bezug.Visibility = Visibility.Hidden;
                        bu_Regel_Testen.Visibility = Visibility.Hidden;
                        gb_Regeln_Kategorien.Visibility = Visibility.Visible;
                        bu_Regel_Select_FOX_File.Visibility = Visibility.Hidden;
                        gr_Regel_Felder.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Zieldatei.Visibility = Visibility.Hidden;
                        tb_Regel_SQL_Zieldatei.Visibility = Visibility.Hidden;
                        gb_Rules_Export.Visibility = Visibility.Hidden;
                        tb_Regel_SQL_Vorlage.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Vorlage.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Vorlage_Delete.Visibility = Visibility.Hidden;
                        la_Regel_Tabelle.Content = "Tabelle";
                        la_Regel_Feldname.Content = "Feldname (DB)";
                        cb_Rules_Mapping.Visibility = Visibility.Hidden;
                        bu_Rules_Mapping.Visibility = Visibility.Hidden;
                        cb_Rules_Inhalt_loeschen.Visibility = Visibility.Hidden;
                        cb_Rules_Tabelle_loeschen.Visibility = Visibility.Hidden;
                        gb_Rule_threshhold.Visibility = Visibility.Hidden;
                        cb_Regel_Funktion.Visibility = Visibility.Hidden;
                        la_Regel_Definition.Content = "Definition";
                        cb_Rules_Batch_Import.Visibility = Visibility.Hidden;
                        tb_regel_Hinweis.Text = "";
                        la_Rules_Phonetik.Visibility = Visibility.Hidden;
                        cb_Rules_Phonetik.Visibility = Visibility.Hidden;

                        // Initialize Metadata-Datasource-Types
                        gb_Rules_Metadata.Header = "Funktionen";
                        // The list is cleared first so that reselecting Metadata does not append
                        // the entries twice.
                        lv_Rules_Metadata.Items.Clear();
                        // The first entry is always present. With Version equal to "Basic" the
                        // list holds one item; with any other value, two more follow it, for three
                        // in total.
                        lv_Rules_Metadata.Items.Add("Anzahl Objekte");

                        // Attribute
                        if (ConnectionString.Version != "Basic")
                        {

                            // Added only when Version is not "Basic". The comparison is exact, so
                            // "basic" counts as a non-Basic edition.
                            lv_Rules_Metadata.Items.Add("Merkmale/Ausprägungen");

                        }

                        // Patterns
                        if (ConnectionString.Version != "Basic")
                        {
                            // Same edition check as above, kept as a separate block, so both extra
                            // entries appear or neither does.
                            lv_Rules_Metadata.Items.Add("Muster-Informationen");
                        }


                        // Metadata is the third type, after Formel and SQL, for which Multitable
                        // becomes visible.
                        cb_Rules_Multitable.Visibility = Visibility.Visible;
                        break;

                    // ETL rule: the definition is chosen from a combo box filled with jobs read
                    // from the repository database, in place of free text. Table, field name,
                    // weighting and reference are hidden, and the batch-import checkbox is
                    // repurposed for logging.
                    case "ETL":
                        gb_Rule_Dependencies.IsEnabled = false;
                        gb_Rules_Workflow.IsEnabled = false;
                        gb_Rules_Histroy.IsEnabled = false;
                        tb_Rules_Specification_Rules_Adjust.Text = "";

                        gb_Rules_Metadata.Visibility = Visibility.Hidden;
                        // Clearing first means each selection of ETL rebuilds the job list from
                        // scratch rather than appending the same jobs again.
                        cb_Regel_Definition.Items.Clear();

                        // Fülle Combobox mit Job-Liste
                        SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringRepository);
                        // R_JOB is t1, t2 is the job's directory, t3 is t2's parent and t5 is t3's
                        // parent. The right joins keep every job even when a directory level is
                        // missing, returning NULL for those columns. Column order is name, own
                        // directory, parent, grandparent. Directories above the grandparent are
                        // not read.
                        string sqlQuery = "SELECT t1.NAME, t2.DIRECTORY_NAME, t3.DIRECTORY_NAME, t5.DIRECTORY_NAME FROM R_DIRECTORY t5 RIGHT JOIN  (R_DIRECTORY t3 RIGHT JOIN " +
                                          " (R_DIRECTORY t2 RIGHT JOIN R_JOB t1 ON t2.ID_DIRECTORY = t1.ID_DIRECTORY) ON t3.ID_DIRECTORY = t2.ID_DIRECTORY_PARENT) ON t5.ID_DIRECTORY = t3.ID_DIRECTORY_PARENT";

                        // Open, command creation, timeout conversion and reading are all inside
                        // this try, so a failure in any of them ends in the message box below
                        // rather than in the outer catch.
                        try
                        {
                            // open the connection
                            conn.Open();
                            SqlCommand cmd = new SqlCommand(sqlQuery, conn);
                            // _ctimeout is converted with Convert.ToInt32. A value that cannot be
                            // converted throws a FormatException here, which is caught by the
                            // inner catch with the connection message.
                            cmd.CommandTimeout = Convert.ToInt32(_ctimeout);

                            // The using block disposes the reader when the loop ends or throws,
                            // before the connection is closed below.
                            using (SqlDataReader sdr = cmd.ExecuteReader())
                            {
                                while (sdr.Read())
                                {
                                    // The path is built from the outermost level inward. For
                                    // example, grandparent "A", parent "B", directory "C" and job
                                    // "J1" give "/A/B/C/>J1". If only the directory "C" exists,
                                    // the result is "/C/>J1". With no directory at all it is
                                    // "/>J1".
                                    string pfad = "/";
                                    // A NULL column from the right join reads as DBNull, whose
                                    // ToString is an empty string. Missing levels are therefore
                                    // skipped instead of producing "//".
                                    if (sdr[3].ToString() != "")
                                        pfad = pfad + sdr[3] + "/";
                                    if (sdr[2].ToString() != "")
                                        pfad = pfad + sdr[2] + "/";
                                    if (sdr[1].ToString() != "")
                                        pfad = pfad + sdr[1] + "/";
                                    // The ">" separates the directory path from the job name.
                                    // Anything that later reads the selected item has to split on
                                    // it.
                                    cb_Regel_Definition.Items.Add(pfad + ">" + sdr[0]);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure in the try block shows this text, whether it came from
                            // opening the connection or running the query. Rows already added
                            // before the failure stay in the combo box.
                            MessageBox.Show("Can not open connection: " + ex);
                        }

                        // Close connection
                        conn.Close();
                        // Close and Dispose run after both success and a caught failure, and the
                        // layout steps below still run, so the ETL panel appears even with an
                        // empty job list.
                        conn.Dispose();

                        la_Regel_Feldname.Visibility = Visibility.Hidden;
                        tb_Regel_Feldname.Visibility = Visibility.Hidden;
                        la_Regel_Tabelle.Visibility = Visibility.Hidden;
                        cb_Regel_Tabelle.Visibility = Visibility.Hidden;
                        tb_FOX_Table.Visibility = Visibility.Hidden;
                        la_FOX_DQ.Visibility = Visibility.Hidden;
                        la_Regel_Beschreibung.Visibility = Visibility.Visible;
                        tb_Regel_Beschreibung.Visibility = Visibility.Visible;
                        la_Regel_Definition.Visibility = Visibility.Visible;
                        // The free-text definition box is hidden and the job combo box takes its
                        // place. ETL is the only branch that shows cb_Regel_Definition.
                        tb_Regel_Definition.Visibility = Visibility.Hidden;
                        cb_Regel_Definition.Visibility = Visibility.Visible;
                        tb_Regel_FOX_File.Visibility = Visibility.Hidden;
                        cb_Rules_undefined_zero.Visibility = Visibility.Hidden;
                        cb_Rules_Index.Visibility = Visibility.Hidden;
                        la_Regeln_Gewichtung.Visibility = Visibility.Hidden;
                        cb_Regeln_Gewichtung.Visibility = Visibility.Hidden;
                        la_Bezug.Visibility = Visibility.Hidden;
                        cb_Bezug.Visibility = Visibility.Hidden;
                        bu_Regel_Testen.Visibility = Visibility.Visible;
                        gb_Regeln_Kategorien.Visibility = Visibility.Visible;
                        bu_Regel_Select_FOX_File.Visibility = Visibility.Hidden;
                        gr_Regel_Felder.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Zieldatei.Visibility = Visibility.Hidden;
                        tb_Regel_SQL_Zieldatei.Visibility = Visibility.Hidden;
                        gb_Rules_Export.Visibility = Visibility.Hidden;
                        tb_Regel_SQL_Vorlage.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Vorlage.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Vorlage_Delete.Visibility = Visibility.Hidden;
                        la_Regel_Tabelle.Content = "Tabelle";
                        la_Regel_Feldname.Content = "Feldname (DB)";
                        cb_Rules_Mapping.Visibility = Visibility.Hidden;
                        bu_Rules_Mapping.Visibility = Visibility.Hidden;
                        cb_Rules_Inhalt_loeschen.Visibility = Visibility.Hidden;
                        cb_Rules_Tabelle_loeschen.Visibility = Visibility.Hidden;
                        gb_Rule_threshhold.Visibility = Visibility.Hidden;
                        cb_Regel_Funktion.Visibility = Visibility.Hidden;
                        la_Regel_Definition.Content = "Definition";
                        // The batch-import checkbox is relabeled for ETL, the only branch that
                        // shows it. Other branches hide it without resetting this caption.
                        cb_Rules_Batch_Import.Content = "Logging-Übernahme";
                        cb_Rules_Batch_Import.Visibility = Visibility.Visible;
                        tb_regel_Hinweis.Text = "";
                        la_Rules_Phonetik.Visibility = Visibility.Hidden;
                        cb_Rules_Phonetik.Visibility = Visibility.Hidden;
                        break;
                    // Import rule: the source is a file or other source named in the FOX fields,
                    // the target table is typed into tb_FOX_Table, and the shared export group box
                    // becomes the import options. Mapping, content deletion, table deletion and
                    // Unicode options are shown only here.
                    case "Import":
                        gb_Rule_Dependencies.IsEnabled = false;
                        gb_Rules_Histroy.IsEnabled = false;
                        gb_Rules_Workflow.IsEnabled = false;
                        tb_Rules_Specification_Rules_Adjust.Text = "";
                        // Import is the only branch that shows the exceptions button, and Mail is
                        // the only one that hides it. After Import, choosing Formel, SQL,
                        // Dublette, Metadata, ETL, Export or another type leaves it visible.
                        bu_rules_exceptions.Visibility = Visibility.Visible;
                        // Client selection is hidden for Import even though the reset already hid
                        // it.
                        cb_Client.Visibility = Visibility.Hidden;
                        gb_Rules_Metadata.Visibility = Visibility.Hidden;

                        // Import Options
                        cb_Rule_Export_Type.Items.Clear();
                        // The list is cleared and rebuilt in a fixed order on every Import
                        // selection. Its first entry is the one selected by default below.
                        cb_Rule_Export_Type.Items.Add("InfoZoom FOX");
                        cb_Rule_Export_Type.Items.Add("CSV Import");
                        cb_Rule_Export_Type.Items.Add("DQ-Tabelle");

                        // The single & evaluates both comparisons, which gives the same result as
                        // && for these bools. Attribute split is added only when Version is
                        // neither "Basic" nor "Evaluation". This shifts later items: "Ausnahmen"
                        // is at index 4 with it and at index 3 without it, so code that reads this
                        // combo by index rather than by text sees different entries per edition.
                        if ((ConnectionString.Version != "Basic") & (ConnectionString.Version != "Evaluation"))
                        {
                            cb_Rule_Export_Type.Items.Add("DQ-Attributsplit");
                        }

                        cb_Rule_Export_Type.Items.Add("Ausnahmen");
                        cb_Rule_Export_Type.Items.Add("ODBC");
                        // Selecting index 0 makes "InfoZoom FOX" the default import type each time
                        // Import is chosen.
                        cb_Rule_Export_Type.SelectedIndex = 0;

                        la_Regel_Feldname.Visibility = Visibility.Hidden;
                        tb_Regel_Feldname.Visibility = Visibility.Hidden;
                        la_Regel_Tabelle.Visibility = Visibility.Visible;
                        // The table combo is hidden and replaced by the free-text tb_FOX_Table
                        // with its la_FOX_DQ label. Import is the only branch that shows these
                        // two, together with tb_Regel_FOX_File and its selection button.
                        cb_Regel_Tabelle.Visibility = Visibility.Hidden;
                        tb_FOX_Table.Visibility = Visibility.Visible;
                        la_FOX_DQ.Visibility = Visibility.Visible;
                        la_Regel_Beschreibung.Visibility = Visibility.Visible;
                        tb_Regel_Beschreibung.Visibility = Visibility.Visible;
                        la_Regel_Definition.Visibility = Visibility.Visible;
                        tb_Regel_Definition.Visibility = Visibility.Hidden;
                        cb_Regel_Definition.Visibility = Visibility.Hidden;
                        tb_Regel_FOX_File.Visibility = Visibility.Visible;
                        cb_Rules_undefined_zero.Visibility = Visibility.Hidden;
                        cb_Rules_Index.Visibility = Visibility.Hidden;
                        la_Regeln_Gewichtung.Visibility = Visibility.Hidden;
                        cb_Regeln_Gewichtung.Visibility = Visibility.Hidden;
                        la_Bezug.Visibility = Visibility.Hidden;
                        cb_Bezug.Visibility = Visibility.Hidden;
                        // Unicode becomes visible only here, and it is already checked from the
                        // reset at the top.
                        cb_Rules_Unicode.Visibility = Visibility.Visible;
                        bu_Regel_Testen.Visibility = Visibility.Visible;
                        gb_Regeln_Kategorien.Visibility = Visibility.Visible;
                        bu_Regel_Select_FOX_File.Visibility = Visibility.Visible;
                        gr_Regel_Felder.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Zieldatei.Visibility = Visibility.Hidden;
                        tb_Regel_SQL_Zieldatei.Visibility = Visibility.Hidden;
                        // The same group box serves Import, Export and Mail. Each of those
                        // branches sets its header, so the caption always matches the current
                        // type.
                        gb_Rules_Export.Header = "Import";
                        gb_Rules_Export.Visibility = Visibility.Visible;
                        cb_Rule_Export_Format.Visibility = Visibility.Hidden;
                        cb_Rule_Export_Type.Visibility = Visibility.Visible;
                        la_Rules_Export_Format_Sep.Visibility = Visibility.Hidden;
                        tb_Rules_Export_Format_Sep.Visibility = Visibility.Hidden;
                        tb_Regel_SQL_Vorlage.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Vorlage.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Vorlage_Delete.Visibility = Visibility.Hidden;
                        la_Regel_Tabelle.Content = "Zieltabelle";
                        la_Regel_Feldname.Content = "Feldname (DB)";
                        la_Regel_Definition.Content = "Quelle";
                        // The hint's text colour is reset to black here and in Export. Other
                        // branches only clear its text.
                        tb_regel_Hinweis.Foreground = Brushes.Black;
                        tb_regel_Hinweis.Text = "";
                        // Mapping, content deletion and table deletion options appear only for
                        // Import. Every other named branch and the default hide them again.
                        cb_Rules_Mapping.Visibility = Visibility.Visible;
                        bu_Rules_Mapping.Visibility = Visibility.Visible;
                        cb_Rules_Inhalt_loeschen.Visibility = Visibility.Visible;
                        cb_Rules_Tabelle_loeschen.Visibility = Visibility.Visible;
                        gb_Rule_threshhold.Visibility = Visibility.Hidden;
                        cb_Regel_Funktion.Visibility = Visibility.Hidden;
                        cb_Rules_Batch_Import.Visibility = Visibility.Hidden;
                        la_Rules_Phonetik.Visibility = Visibility.Hidden;
                        cb_Rules_Phonetik.Visibility = Visibility.Hidden;
                        la_Rules_Genauigkeit.Visibility = Visibility.Hidden;
                        cb_Rules_Genauigkeit.Visibility = Visibility.Hidden;

                        break;
                    // Export rule: the definition text is kept, a target file and separator are
                    // shown, and the export group box offers file formats. This is also the only
                    // branch that shows the function combo, Append, Header and the SQL wizard.
                    case "Export":
                        gb_Rule_Dependencies.IsEnabled = false;
                        gb_Rules_Workflow.IsEnabled = false;
                        gb_Rules_Histroy.IsEnabled = false;
                        tb_Rules_Specification_Rules_Adjust.Text = "";
                        // FOX_Formate_Liste is called before this branch rebuilds the export type
                        // list. Its effect is defined elsewhere in the class.
                        FOX_Formate_Liste();
                        gb_Rules_Metadata.Visibility = Visibility.Hidden;

                        // Export Options
                        cb_Rule_Export_Type.Items.Clear();
                        cb_Rule_Export_Type.Items.Add("CSV Textdatei");
                        cb_Rule_Export_Type.Items.Add("InfoZoom FOX");
                        cb_Rule_Export_Type.Items.Add("InfoZoom OEM FOX");
                        cb_Rule_Export_Type.Items.Add("Analyzer FOX");
                        // Setting Text and then SelectedIndex 0 both select "CSV Textdatei", the
                        // first of the four items added just above.
                        cb_Rule_Export_Type.Text = "CSV Textdatei";
                        cb_Rule_Export_Type.SelectedIndex = 0;

                        la_Regel_Feldname.Visibility = Visibility.Hidden;
                        tb_Regel_Feldname.Visibility = Visibility.Hidden;
                        la_Regel_Tabelle.Visibility = Visibility.Visible;
                        cb_Regel_Tabelle.Visibility = Visibility.Hidden;
                        tb_FOX_Table.Visibility = Visibility.Hidden;
                        la_FOX_DQ.Visibility = Visibility.Hidden;
                        la_Regel_Beschreibung.Visibility = Visibility.Visible;
                        tb_Regel_Beschreibung.Visibility = Visibility.Visible;
                        la_Regel_Definition.Visibility = Visibility.Visible;
                        tb_Regel_Definition.Visibility = Visibility.Visible;
                        cb_Regel_Definition.Visibility = Visibility.Hidden;
                        tb_Regel_FOX_File.Visibility = Visibility.Hidden;
                        cb_Rules_undefined_zero.Visibility = Visibility.Hidden;
                        cb_Rules_Index.Visibility = Visibility.Hidden;
                        la_Regeln_Gewichtung.Visibility = Visibility.Hidden;
                        cb_Regeln_Gewichtung.Visibility = Visibility.Hidden;
                        la_Bezug.Visibility = Visibility.Hidden;
                        cb_Bezug.Visibility = Visibility.Hidden;
                        bu_Regel_Testen.Visibility = Visibility.Visible;
                        gb_Regeln_Kategorien.Visibility = Visibility.Visible;
                        bu_Regel_Select_FOX_File.Visibility = Visibility.Hidden;
                        gr_Regel_Felder.Visibility = Visibility.Hidden;
                        // The target-file pair is shown here and in Mail. No other branch shows
                        // it.
                        bu_Regel_SQL_Zieldatei.Visibility = Visibility.Visible;
                        tb_Regel_SQL_Zieldatei.Visibility = Visibility.Visible;
                        gb_Rules_Export.Header = "Export";
                        gb_Rules_Export.Visibility = Visibility.Visible;
                        cb_Rule_Export_Format.Visibility = Visibility.Hidden;
                        cb_Rule_Export_Type.Visibility = Visibility.Visible;
                        // The separator field appears only for Export, limited to one character by
                        // the reset above.
                        la_Rules_Export_Format_Sep.Visibility = Visibility.Visible;
                        tb_Rules_Export_Format_Sep.Visibility = Visibility.Visible;
                        tb_Regel_SQL_Vorlage.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Vorlage.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Vorlage_Delete.Visibility = Visibility.Hidden;
                        // In Export the shared labels are relabeled: the table label names the
                        // target file and the field-name label reads "Vorlage". Both are written
                        // back by the branches that use the defaults.
                        la_Regel_Tabelle.Content = "Zieldatei";
                        la_Regel_Feldname.Content = "Vorlage";
                        // Export is the only branch that sets the hint's visibility, and it sets
                        // it to visible. Other branches only clear its text, so the hint stays
                        // visible after Export.
                        tb_regel_Hinweis.Visibility = Visibility.Visible;
                        tb_regel_Hinweis.Foreground = Brushes.Black;
                        // The warning tells the user that running or testing an Export rule
                        // executes its SQL statement directly, which matters for DELETE
                        // statements. Every other branch clears this text.
                        tb_regel_Hinweis.Text = "Mit dem Ausführen und TESTEN einer «Export» Regel wird das SQL-Statement ausgeführt und direkt angewendet (Achtung bei DELETE-Statements).";
                        cb_Rules_Mapping.Visibility = Visibility.Hidden;
                        bu_Rules_Mapping.Visibility = Visibility.Hidden;
                        cb_Rules_Inhalt_loeschen.Visibility = Visibility.Hidden;
                        cb_Rules_Tabelle_loeschen.Visibility = Visibility.Hidden;
                        gb_Rule_threshhold.Visibility = Visibility.Hidden;
                        // The function combo is shown only for Export and is reset to its first
                        // entry on each selection.
                        cb_Regel_Funktion.Visibility = Visibility.Visible;
                        cb_Regel_Funktion.SelectedIndex = 0;
                        la_Regel_Definition.Content = "Definition";
                        cb_Rules_Batch_Import.Visibility = Visibility.Hidden;
                        la_Rules_Genauigkeit.Visibility = Visibility.Hidden;
                        cb_Rules_Genauigkeit.Visibility = Visibility.Hidden;
                        la_Rules_Phonetik.Visibility = Visibility.Hidden;
                        cb_Rules_Phonetik.Visibility = Visibility.Hidden;
                        // Append, Header and the SQL wizard button are shown only for Export. The
                        // reset at the top hides them for every other type.
                        cb_Rules_Append.Visibility = Visibility.Visible;
                        cb_Rules_Header.Visibility = Visibility.Visible;
                        bu_rules_sql_wizard.Visibility = Visibility.Visible;
                        break;

                    // Mail rule: the definition box holds the mail text, preloaded from
                    // DefinitionsInfo.Definition, and the shared labels are relabeled for the
                    // attachment and target address. The export group box becomes the mail
                    // options.
                    case "Mail":
                        gb_Rule_Dependencies.IsEnabled = false;
                        gb_Rules_Histroy.IsEnabled = false;
                        gb_Rules_Workflow.IsEnabled = false;
                        tb_Rules_Specification_Rules_Adjust.Text = "";
                        gb_Rules_Metadata.Visibility = Visibility.Hidden;
                        // Mail is the only branch that writes into the definition text. Any text
                        // entered under another type is replaced here.
                        tb_Regel_Definition.Text = DefinitionsInfo.Definition;
                        tb_Regel_Definition.IsEnabled = true;
                        la_Regel_Definition.Content = "Mail-Text";
                        cb_Bezug.Visibility = Visibility.Hidden;
                        // The field-name label stays visible, relabeled "Ziel Mail-Adresse" below,
                        // while the field-name text box itself is hidden. The visible boxes in
                        // this branch are tb_Regel_SQL_Zieldatei and tb_Regel_SQL_Vorlage.
                        la_Regel_Feldname.Visibility = Visibility.Visible;
                        tb_Regel_Feldname.Visibility = Visibility.Hidden;
                        // The table label becomes "Anhang" while the table combo is hidden.
                        la_Regel_Tabelle.Content = "Anhang";
                        la_Regel_Tabelle.Visibility = Visibility.Visible;
                        cb_Regel_Tabelle.Visibility = Visibility.Hidden;
                        tb_FOX_Table.Visibility = Visibility.Hidden;
                        la_FOX_DQ.Visibility = Visibility.Hidden;
                        la_Regel_Beschreibung.Visibility = Visibility.Visible;
                        tb_Regel_Beschreibung.Visibility = Visibility.Visible;
                        la_Regel_Definition.Visibility = Visibility.Visible;
                        tb_Regel_Definition.Visibility = Visibility.Visible;
                        cb_Regel_Definition.Visibility = Visibility.Hidden;
                        tb_Regel_FOX_File.Visibility = Visibility.Hidden;
                        cb_Rules_undefined_zero.Visibility = Visibility.Hidden;
                        cb_Rules_Index.Visibility = Visibility.Hidden;
                        la_Regeln_Gewichtung.Visibility = Visibility.Hidden;
                        cb_Regeln_Gewichtung.Visibility = Visibility.Hidden;
                        la_Bezug.Visibility = Visibility.Hidden;
                        cb_Bezug.Visibility = Visibility.Hidden;
                        bu_Regel_Testen.Visibility = Visibility.Hidden;
                        gb_Regeln_Kategorien.Visibility = Visibility.Visible;
                        bu_Regel_Select_FOX_File.Visibility = Visibility.Hidden;
                        gr_Regel_Felder.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Zieldatei.Visibility = Visibility.Visible;
                        tb_Regel_SQL_Zieldatei.Visibility = Visibility.Visible;
                        // Mail is the only branch that shows tb_Regel_SQL_Vorlage and the only one
                        // that sets it editable. Its read-only state is not set back by any other
                        // branch.
                        tb_Regel_SQL_Vorlage.Visibility = Visibility.Visible;
                        bu_Regel_SQL_Vorlage.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Vorlage_Delete.Visibility = Visibility.Hidden;
                        tb_Regel_SQL_Vorlage.IsReadOnly = false;
                        la_Regel_Feldname.Content = "Ziel Mail-Adresse";
                        cb_Rules_Mapping.Visibility = Visibility.Hidden;
                        bu_Rules_Mapping.Visibility = Visibility.Hidden;
                        cb_Rules_Inhalt_loeschen.Visibility = Visibility.Hidden;
                        cb_Rules_Tabelle_loeschen.Visibility = Visibility.Hidden;
                        gb_Rules_Export.Visibility = Visibility.Visible;
                        gb_Rules_Export.Header = "Mail";
                        cb_Rule_Export_Format.Visibility = Visibility.Hidden;
                        // The mail type list is rebuilt on each Mail selection with two entries,
                        // and the first, "Standard", is selected.
                        cb_Rule_Export_Type.Items.Clear();
                        cb_Rule_Export_Type.Items.Add("Standard");
                        cb_Rule_Export_Type.Items.Add("Regelverletzungen");
                        cb_Rule_Export_Type.Text = "Standard";
                        cb_Rule_Export_Type.SelectedIndex = 0;
                        cb_Rules_Genauigkeit.Visibility = Visibility.Hidden;
                        la_Rules_Genauigkeit.Visibility = Visibility.Hidden;
                        // Exceptions and client are hidden explicitly. This undoes the exceptions
                        // button that an earlier Import selection may have shown.
                        bu_rules_exceptions.Visibility = Visibility.Hidden;
                        cb_Client.Visibility = Visibility.Hidden;
                        cb_Regel_Funktion.Visibility = Visibility.Hidden;
                        gb_Rule_threshhold.Visibility = Visibility.Hidden;
                        cb_Rules_Batch_Import.Visibility = Visibility.Hidden;
                        tb_regel_Hinweis.Text = "";
                        la_Rules_Phonetik.Visibility = Visibility.Hidden;
                        cb_Rules_Phonetik.Visibility = Visibility.Hidden;
                        break;

                    // Any other value, including an empty string, disables all three group boxes
                    // and hides nearly every rule control. Threshold, function combo, precision,
                    // Vorlage box and exceptions button are not touched and keep their previous
                    // state.
                    default:
                        gb_Rule_Dependencies.IsEnabled = false;
                        gb_Rules_Workflow.IsEnabled = false;
                        gb_Rules_Histroy.IsEnabled = false;
                        tb_Rules_Specification_Rules_Adjust.Text = "";

                        gb_Rules_Metadata.Visibility = Visibility.Hidden;
                        la_Regel_Feldname.Visibility = Visibility.Hidden;
                        tb_Regel_Feldname.Visibility = Visibility.Hidden;
                        la_Regel_Tabelle.Visibility = Visibility.Hidden;
                        cb_Regel_Tabelle.Visibility = Visibility.Hidden;
                        tb_FOX_Table.Visibility = Visibility.Hidden;
                        la_FOX_DQ.Visibility = Visibility.Hidden;
                        la_Regel_Beschreibung.Visibility = Visibility.Hidden;
                        tb_Regel_Beschreibung.Visibility = Visibility.Hidden;
                        la_Regel_Definition.Visibility = Visibility.Hidden;
                        tb_Regel_Definition.Visibility = Visibility.Hidden;
                        cb_Regel_Definition.Visibility = Visibility.Hidden;
                        tb_Regel_FOX_File.Visibility = Visibility.Hidden;
                        cb_Rules_undefined_zero.Visibility = Visibility.Hidden;
                        cb_Rules_Index.Visibility = Visibility.Hidden;
                        la_Regeln_Gewichtung.Visibility = Visibility.Hidden;
                        cb_Regeln_Gewichtung.Visibility = Visibility.Hidden;
                        la_Bezug.Visibility = Visibility.Hidden;
                        cb_Bezug.Visibility = Visibility.Hidden;
                        bu_Regel_Testen.Visibility = Visibility.Hidden;
                        // The default branch is the only one that hides the category group. Every
                        // named type shows it.
                        gb_Regeln_Kategorien.Visibility = Visibility.Hidden;
                        bu_Regel_Select_FOX_File.Visibility = Visibility.Hidden;
                        gr_Regel_Felder.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Zieldatei.Visibility = Visibility.Hidden;
                        tb_Regel_SQL_Zieldatei.Visibility = Visibility.Hidden;
                        // The export group box is hidden, so options from an earlier Import,
                        // Export or Mail selection are not left on screen.
                        gb_Rules_Export.Visibility = Visibility.Hidden;
                        bu_Regel_SQL_Vorlage_Delete.Visibility = Visibility.Hidden;
                        la_Regel_Tabelle.Content = "Tabelle";
                        la_Regel_Feldname.Content = "Feldname (DB)";
                        cb_Rules_Mapping.Visibility = Visibility.Hidden;
                        bu_Rules_Mapping.Visibility = Visibility.Hidden;
                        cb_Rules_Inhalt_loeschen.Visibility = Visibility.Hidden;
                        cb_Rules_Tabelle_loeschen.Visibility = Visibility.Hidden;
                        cb_Rules_Batch_Import.Visibility = Visibility.Hidden;
                        la_Rules_Phonetik.Visibility = Visibility.Hidden;
                        cb_Rules_Phonetik.Visibility = Visibility.Hidden;
                        tb_regel_Hinweis.Text = "";
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors thrown inside the try, such as a null SelectedValue or a failure
                // constructing the ETL connection, are passed to Logging.Log_DB with the exception
                // message.
                Logging.Log_DB("Error select rule-type.", "ERROR", "RULES", "SELECT", 1, ex.Message);
                // After logging, the same message is shown to the user. Controls already changed
                // before the exception keep their new state.
                MessageBox.Show(ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion
    }
}

/*
 * Event handlers and helpers behind a rule-editing window, working directly on its controls.
 * Threshold boxes are checked on leaving focus. The rule function decides which export types are
 * offered, and the selected export-type string then decides which file dialog or table menu the
 * source and target buttons open. Suggestions, flag captions and a dependency check come from the
 * SQL Server database through ConnectionString.ConnectionStringSynedor with the command timeout
 * _ctimeout. A history grid shows each rule version next to the row below it and marks every
 * differing field red.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Forms = System.Windows.Forms;


namespace SYNEDOR
{
    /// <summary>
    /// Interaktionslogik für Rules.xaml
    /// </summary>
    public partial class Rules
    {
        /// <summary>
        /// Validates the lower threshold in two stages. First test_decimal_100 checks the text;
        /// then the value is parsed and checked for range and decimal places. Any failure shows the
        /// same message and resets the box to "0,00".
        /// </summary>
        private void tb_Rules_Threshold_low_LostFocus(object sender, RoutedEventArgs e)
        {
            // When test_decimal_100 rejects the text, the return below skips parsing, so
            // Convert.ToDecimal only sees text that passed this check.
            if (!test_decimal_100(tb_Rules_Threshold_low.Text))
            {
                MessageBox.Show("Bitte geben Sie einen Dezimalwert zwischen 0 und 100 mit maximal zwei Nachkommastellen an."
                    , "Fehler"
                    , MessageBoxButton.OK
                    , MessageBoxImage.Exclamation);
                tb_Rules_Threshold_low.Text = "0,00";
                return;
            }

            // The comma is swapped for the current culture's decimal separator before
            // Convert.ToDecimal parses in that culture. For example, "12,5" becomes "12.5" on an
            // en-US system and stays "12,5" on a de-DE system.
            decimal check = Convert.ToDecimal(tb_Rules_Threshold_low.Text.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));

            
            // Range and precision check on the parsed value. For example, "0,125" gives 3 decimal
            // places and is rejected. Trailing zeros count because decimal keeps its scale, so
            // "1,500" is also rejected.
            if (check < 0 || check > 100 || NachkommastellenAnzahl(check) > 2)
            {
                MessageBox.Show("Bitte geben Sie einen Dezimalwert zwischen 0 und 100 mit maximal zwei Nachkommastellen an."
                    , "Fehler"
                    , MessageBoxButton.OK
                    , MessageBoxImage.Exclamation);
                tb_Rules_Threshold_low.Text = "0,00";
            }

        }

        /// <summary>
        /// Same two-stage validation as the lower threshold, applied to the upper threshold box and
        /// reset to "0,00" on failure.
        /// </summary>
        private void tb_Rules_Threshhold_high_LostFocus(object sender, RoutedEventArgs e)
        {

            if (!test_decimal_100(tb_Rules_Threshhold_high.Text))
            {
                MessageBox.Show("Bitte geben Sie einen Dezimalwert zwischen 0 und 100 mit maximal zwei Nachkommastellen an."
                    , "Fehler"
                    , MessageBoxButton.OK
                    , MessageBoxImage.Exclamation);
                tb_Rules_Threshhold_high.Text = "0,00";
                return;
            }

            decimal check = Convert.ToDecimal(tb_Rules_Threshhold_high.Text.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));


            if (check < 0 || check > 100 || NachkommastellenAnzahl(check) > 2)
            {
                MessageBox.Show("Bitte geben Sie einen Dezimalwert zwischen 0 und 100 mit maximal zwei Nachkommastellen an."
                    , "Fehler"
                    , MessageBoxButton.OK
                    , MessageBoxImage.Exclamation);
                tb_Rules_Threshhold_high.Text = "0,00";
            }

        }

        /// <summary>
        /// Counts decimal places through the text form of the value. The value is formatted with
        /// the invariant culture, so the separator is always ".". The text is reversed, and the
        /// position of "." in the reversed text equals the number of digits after it. Example:
        /// 12.345 gives "12.345", reversed "543.21", and IndexOf returns 3. A whole number has no
        /// ".", so IndexOf gives -1 and the result is 0.
        /// </summary>
        public int NachkommastellenAnzahl(decimal zahl)
        {
            string komma = ".";
            string eingabetext = System.Convert.ToString(zahl, System.Globalization.CultureInfo.InvariantCulture);
            eingabetext = Reverse(eingabetext);
            int pos = eingabetext.IndexOf(komma, StringComparison.Ordinal);
            if (pos < 0)
            {
                pos = 0;
            }
            return pos;
        }

        /// <summary>
        /// Reverses the string char by char, meaning by UTF-16 code unit. A null input returns
        /// null.
        /// </summary>
        public string Reverse(string text)
        {
            if (text == null) return null;
            char[] array = text.ToCharArray();
            Array.Reverse(array);
            return new String(array);
        }

        /// <summary>
        /// Rebuilds the export-type choices when the rule function changes. "SQL" enables the
        /// definition box and the test button and offers four export types. Any other function
        /// disables both and offers only CSV and XLS. The export-type list is cleared and refilled
        /// each time, then set to its first entry, "CSV Textdatei".
        /// </summary>
        private void cb_Regel_Funktion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((string)cb_Regel_Funktion.SelectedValue == "SQL")
            {
                tb_Regel_Definition.IsEnabled = true;
                bu_Regel_Testen.IsEnabled = true;
                cb_Rule_Export_Type.Items.Clear();
                cb_Rule_Export_Type.Items.Add("CSV Textdatei");
                cb_Rule_Export_Type.Items.Add("InfoZoom FOX");
                cb_Rule_Export_Type.Items.Add("InfoZoom OEM FOX");
                cb_Rule_Export_Type.Items.Add("Analyzer FOX");
                cb_Rule_Export_Type.Text = "CSV Textdatei";
                // The append, header and wizard controls are shown only when the export-type box
                // itself is visible. Otherwise they keep whatever visibility they had before.
                if (cb_Rule_Export_Type.IsVisible)
                {
                    cb_Rules_Append.Visibility = Visibility.Visible;
                    cb_Rules_Header.Visibility = Visibility.Visible;
                    bu_rules_sql_wizard.Visibility = Visibility.Visible;
                }
                cb_Rule_Export_Type.SelectedIndex = 0;
            }
            else
            {
                tb_Regel_Definition.IsEnabled = false;
                // Leaving the SQL function discards any typed definition, so switching back to SQL
                // starts with an empty definition.
                tb_Regel_Definition.Text = "";
                bu_Regel_Testen.IsEnabled = false;
                cb_Rule_Export_Type.Items.Clear();
                cb_Rule_Export_Type.Items.Add("CSV Textdatei");
                cb_Rule_Export_Type.Items.Add("XLS Exceldatei");
                cb_Rule_Export_Type.Text = "CSV Textdatei";
                cb_Rule_Export_Type.SelectedIndex = 0;
                // Outside SQL these three controls are always hidden, whether or not the
                // export-type box is visible.
                cb_Rules_Append.Visibility = Visibility.Hidden;
                cb_Rules_Header.Visibility = Visibility.Hidden;
                bu_rules_sql_wizard.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Checking the box fills the date picker with today's date, formatted as text in the
        /// current culture, and unlocks it. Unchecking clears the picker and locks it again, so an
        /// unchecked box means no start date.
        /// </summary>
        private void cb_Rules_validity_from_Checked(object sender, RoutedEventArgs e)
        {
            dp_Rules_validity_from.Text = DateTime.Today.ToString();
            dp_Rules_validity_from.IsEnabled = true;
        }

        private void cb_Rules_validity_from_Unchecked(object sender, RoutedEventArgs e)
        {
            dp_Rules_validity_from.Text = String.Empty;
            dp_Rules_validity_from.IsEnabled = false;
        }

        /// <summary>
        /// Same pattern as the start date, for the end of the validity period.
        /// </summary>
        private void cb_Rules_validity_to_Checked(object sender, RoutedEventArgs e)
        {
            dp_Rules_validity_to.Text = DateTime.Today.ToString();
            dp_Rules_validity_to.IsEnabled = true;
        }

        private void cb_Rules_validity_to_Unchecked(object sender, RoutedEventArgs e)
        {
            dp_Rules_validity_to.Text = String.Empty;
            dp_Rules_validity_to.IsEnabled = false;
        }

        // Gewichtung, Schwellwerte und Alarm gelten für indexierte Regeln
        private void cb_Regeln_Index_Checked(object sender, RoutedEventArgs e)
        {
            cb_Regeln_Gewichtung.IsEnabled = true;
            gb_Rule_threshhold.IsEnabled = true;
        }

        private void cb_Regeln_Index_Unchecked(object sender, RoutedEventArgs e)
        {
            cb_Regeln_Gewichtung.IsEnabled = false;
            gb_Rule_threshhold.IsEnabled = false;
        }

        // Eine Regel, von der andere abhängen, nur nach Rückfrage deaktivieren
        private void cb_Rules_Active_Unchecked(object sender, RoutedEventArgs e)
        {
            // The && short-circuits, so the question only appears when hasDependencies reports
            // dependents. That is also the case when the lookup failed. Answering No re-checks the
            // box; that raises the Checked event, not Unchecked, so this handler does not run
            // again.
            if (hasDependencies(DefinitionsInfo.Id)
                && MessageBox.Show(this, "Von dieser Regel hängen andere Regeln ab.\r\nMöchten Sie die Regel trotzdem deaktivieren?", "Frage", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                cb_Rules_Active.IsChecked = true;
            }
        }

        // Quelle der Import-Regel: Datei, ODBC-Verbindung oder Tabelle
        private void bu_Regel_Select_FOX_File_Click(object sender, RoutedEventArgs e)
        {
            // Convert.ToString turns a null selection into an empty string, which falls to the
            // default branch and opens the CSV dialog.
            string art = Convert.ToString(cb_Rule_Export_Type.SelectedValue);
            switch (art)
            {
                case "ODBC":
                    // The ODBC choice comes from a modal WSelection dialog. Its DefinitionsInfoCat
                    // is read after closing, and the name is copied only when Aktiv is "ja";
                    // otherwise the text box keeps its value.
                    var auswahl = new WSelection("ODBC", this, null, new DefinitionsInfoCat());
                    auswahl.ShowDialog();
                    if (auswahl.DefinitionsInfoCat.Aktiv == "ja")
                    {
                        tb_Regel_FOX_File.Text = auswahl.DefinitionsInfoCat.Name;
                    }
                    break;
                case "DQ-Tabelle":
                case "DQ-Attributsplit":
                    // The current source text is passed as the only checked entry. Any click
                    // replaces the source with the clicked table. For "DQ-Attributsplit" the click
                    // also refills the split-field list from that table's columns.
                    Tabellen_Menue(bu_Regel_Select_FOX_File, new[] { tb_Regel_FOX_File.Text }, (tabelle, gewaehlt) =>
                    {
                        tb_Regel_FOX_File.Text = tabelle;
                        if (art == "DQ-Attributsplit")
                        {
                            Attributsplit_Felder(tabelle);
                        }
                    });
                    break;
                default:
                    // Only "InfoZoom FOX" gets the .fox filter; every other export type reaching
                    // this branch gets the CSV filter.
                    var datei = art == "InfoZoom FOX"
                        ? new Microsoft.Win32.OpenFileDialog { DefaultExt = ".fox", Filter = "InfoZoom-Datei (.fox)|*.fox" }
                        : new Microsoft.Win32.OpenFileDialog { DefaultExt = ".csv", Filter = "CSV-Datei (.csv)|*.csv" };
                    // ShowDialog returns bool?, and only true copies the path. Cancelling leaves
                    // the previous path in place.
                    if (datei.ShowDialog(this) == true)
                    {
                        tb_Regel_FOX_File.Text = datei.FileName;
                    }
                    break;
            }
        }

        // Merkmale der Quelltabelle, nach denen der Attributsplit teilt
        private void Attributsplit_Felder(string tabelle)
        {
            // The list is cleared first, so it holds only the columns that Spalten returns for the
            // chosen table, in that order.
            cb_Rule_Export_Format.Items.Clear();
            foreach (string feld in Spalten(tabelle))
            {
                cb_Rule_Export_Format.Items.Add(feld);
            }
        }

        // Zieldatei des Exports, Anhang der Mail oder Tabellen der Regelverletzungen
        private void bu_Regel_SQL_Zieldatei_Click(object sender, RoutedEventArgs e)
        {
            string art = Convert.ToString(cb_Rule_Export_Type.SelectedValue);
            switch (art)
            {
                case "Regelverletzungen":
                    // For "Regelverletzungen" the text box holds a semicolon-separated list of
                    // tables. Empty segments are dropped, so "A;;B;" reads as A and B.
                    var tabellen = tb_Regel_SQL_Zieldatei.Text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    Tabellen_Menue(bu_Regel_SQL_Zieldatei, tabellen.ToArray(), (tabelle, gewaehlt) =>
                    {
                        // The flag is the entry's checked state after the click toggled it. A
                        // table that was unchecked gets added, and a checked one gets removed.
                        // Example: with "A;B", unchecking B leaves "A".
                        if (gewaehlt)
                            tabellen.Add(tabelle);
                        else
                            tabellen.Remove(tabelle);
                        tb_Regel_SQL_Zieldatei.Text = string.Join(";", tabellen);
                    });
                    break;
                case "Standard":
                    // For "Standard" the box holds a mail attachment, so any existing file of any
                    // type may be picked.
                    var anhang = new Microsoft.Win32.OpenFileDialog { Filter = "Alle Dateien (.*)|*.*" };
                    if (anhang.ShowDialog(this) == true)
                    {
                        tb_Regel_SQL_Zieldatei.Text = anhang.FileName;
                    }
                    break;
                default:
                    // The save dialog starts with the .fox filter. Only CSV and XLS override it,
                    // so the other FOX variants keep .fox.
                    var ziel = new Microsoft.Win32.SaveFileDialog { DefaultExt = ".fox", Filter = "InfoZoom-Datei (.fox)|*.fox" };
                    if (art == "CSV Textdatei")
                    {
                        ziel.DefaultExt = ".csv";
                        ziel.Filter = "CSV-Datei (.csv)|*.csv";
                    }
                    if (art == "XLS Exceldatei")
                    {
                        ziel.DefaultExt = ".xls";
                        ziel.Filter = "Excel-Datei (.xls)|*.xls";
                    }
                    if (ziel.ShowDialog(this) == true)
                    {
                        tb_Regel_SQL_Zieldatei.Text = ziel.FileName;
                    }
                    break;
            }
        }

        // Vorlage des FOX-Exports
        private void bu_Regel_SQL_Vorlage_Click(object sender, RoutedEventArgs e)
        {
            // Picks an InfoZoom template (.fot); cancelling keeps the current template path.
            var vorlage = new Microsoft.Win32.OpenFileDialog { DefaultExt = ".fot", Filter = "InfoZoom Vorlage (.fot)|*.fot" };
            if (vorlage.ShowDialog(this) == true)
            {
                tb_Regel_SQL_Vorlage.Text = vorlage.FileName;
            }
        }

        private void bu_Regel_SQL_Vorlage_Delete_Click(object sender, RoutedEventArgs e)
        {
            // An empty template path stands for no template.
            tb_Regel_SQL_Vorlage.Text = "";
        }

        // Menü der Tabellen am Button; die gewählten sind abgehakt
        private void Tabellen_Menue(Button button, string[] gewaehlt, Action<string, bool> klick)
        {
            // A new context menu is built on every click, anchored to the button, so the table
            // list reflects Tabellen() at that moment. Each entry is checkable and starts checked
            // when its name is in gewaehlt.
            var menue = new ContextMenu { PlacementTarget = button };
            foreach (string tabelle in Tabellen())
            {
                var eintrag = new MenuItem { Header = tabelle, IsCheckable = true, IsChecked = gewaehlt.Contains(tabelle) };
                // Since C# 5 the foreach variable is fresh in each iteration, so each handler
                // passes its own table name along with the entry's current checked state.
                eintrag.Click += (o, args) => klick(tabelle, eintrag.IsChecked);
                menue.Items.Add(eintrag);
            }
            menue.IsOpen = true;
        }

        // Wert der Auswahl wählen; fehlt er in der Liste, wird er ergänzt
        private static void Auswahl_setzen(ComboBox auswahl, string wert)
        {
            // A null or empty value leaves the selection unchanged. A value missing from the list
            // is appended first, so a stored value can still be shown even when it is not among
            // the loaded items.
            if (string.IsNullOrEmpty(wert))
            {
                return;
            }
            if (!auswahl.Items.Contains(wert))
            {
                auswahl.Items.Add(wert);
            }
            auswahl.SelectedItem = wert;
        }


        // lade existierende Verantwortung
        private void load_origin_specifications(string table)
        {
            // Fills the origin and specification suggestions with the distinct non-blank values
            // already used for this table. Both queries run on one open connection. Only the
            // origin list is cleared beforehand; items are added to the specification list without
            // clearing it. A failure in either query is logged together with the query text of the
            // step that failed and shown in a message box.
            SqlConnection myConnection = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            string query = "SELECT Distinct Origin FROM Rules WHERE Table_Name = @table order by 1";
            cb_Regeln_Verursacher.Items.Clear();
            // Only the space character is trimmed, so a value made only of spaces is skipped. Kept
            // values are added untrimmed.
            char c = Convert.ToChar(" ");
            try
            {
                myConnection.Open();
                SqlCommand myCommand = new SqlCommand(query, myConnection)
                {CommandTimeout = Convert.ToInt32(_ctimeout)};
                // A null value passed to AddWithValue would leave the parameter without a value,
                // so null is replaced by an empty table name.
                myCommand.Parameters.AddWithValue("@table", table ?? "");
                using (SqlDataReader myReader = myCommand.ExecuteReader())
                {
                    while (myReader.Read())
                    {
                        if (myReader[0].ToString().Trim(c).Length != 0)
                            cb_Regeln_Verursacher.Items.Add(myReader[0].ToString());
                    }
                }
                query = "SELECT Distinct Specification FROM Rules WHERE Table_Name = @table order by 1";
                myCommand = new SqlCommand(query, myConnection)
                {CommandTimeout = Convert.ToInt32(_ctimeout)};
                myCommand.Parameters.AddWithValue("@table", table ?? "");
                using (SqlDataReader myReader = myCommand.ExecuteReader())
                {
                    while (myReader.Read())
                    {
                        if (myReader[0].ToString().Trim(c).Length != 0)
                            cb_Regeln_Spezifikation.Items.Add(myReader[0].ToString());
                    }
                }
            }
            catch (Exception e)
            {
                Logging.Log("ERROR: Can not open connection: " + e + " : " + query);
                MessageBox.Show("Can not open connection: " + e);
            }

            // Runs after both the success and the error path; closing a connection that never
            // opened does nothing.
            myConnection.Close();

        }

        // Auswahl Ausgabemedium
        private void cb_Rule_Export_Format_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reacts to a new export format. For "InfoZoom FOX", "DQ-Tabelle" and "CSV Import" the
            // separator is set to ";". Other types leave every field as it is.
            var exportType = cb_Rule_Export_Type.SelectedValue.ToString();
            switch (exportType)
            {
                case "InfoZoom FOX":
                case "DQ-Tabelle":
                case "CSV Import":
                    tb_Rules_Export_Format_Sep.Text = ";";
                    break;
                case "DQ-Attributsplit":
                {
                    // For "DQ-Attributsplit" the target table is the source name, then "_", then
                    // the chosen field with "/", space, ".", ":", "!", "?" and ";" removed.
                    // Example: source "Kunden" with field "PLZ Ort" gives "Kunden_PLZOrt".
                    var exportFormat = Regex.Replace(Convert.ToString(cb_Rule_Export_Format.SelectedValue), "[/ .:!?;]", "");
                    tb_FOX_Table.Text = tb_Regel_FOX_File.Text + "_" + exportFormat;
                    break;
                }
            }
        }

        // Klick Bearbeiten Mapping Button 'hoch'
        private void bu_Rules_List_Up_Click(object sender, RoutedEventArgs e)
        {
            //Metadaten-Tabellenspalten anpassen (per Klick: eins hoch)
            var selectedItems = lv_Rules_Metadata.SelectedItems;
            // With several rows selected, the last one enumerated wins. With none selected, the
            // name stays "" and the loop finds no match unless an empty entry exists.
            string selectrow = ""; // markiert Zeile
            foreach (string s in selectedItems) selectrow = s;
            string[] columns = get_lv_Rules_Metadata(";").Split(Convert.ToChar(";"));
            string columnList = "";
            // Swaps each match with its predecessor. The loop then moves on past it, so an entry
            // moves up only one place. Example: A;B;C with C selected gives A;C;B. The first row
            // cannot move up because of i > 0.
            for (int i = 0; i < columns.Count(); i++)
            {
                if (columns[i] == selectrow && i > 0)
                {
                    string buffer = columns[i];
                    columns[i] = columns[i - 1];
                    columns[i - 1] = buffer;
                }
            }
            // The rebuilt list ends with ";", but gb_Rules_Metadata_fill drops empty entries. An
            // empty list becomes ";" and stays empty.
            for (int i = 0; i < columns.Count(); i++)
                columnList += columns[i] + ";";
            gb_Rules_Metadata_fill(columnList, ";");
            // Rebuilding cleared the list, so the moved row is selected again so that repeated
            // clicks keep moving it.
            lv_Rules_Metadata.SelectedValue = selectrow;
        }

        // Klick Bearbeiten Mapping Button 'runter'
        private void bu_Rules_List_Down_Click(object sender, RoutedEventArgs e)
        {
            //Metadaten-Tabellenspalten anpassen (per Klick: eins runter)
            var selectedItems = lv_Rules_Metadata.SelectedItems;
            string selectrow = ""; // markiert Zeile
            foreach (string s in selectedItems) selectrow = s;
            string[] columns = get_lv_Rules_Metadata(";").Split(Convert.ToChar(";"));
            string columnList = "";
            // The flag stops the swap after the first move. Without it, the loop would meet the
            // entry again at i + 1 and push it to the end. Example: A;B;C with A selected gives
            // B;A;C instead of B;C;A.
            bool moved = false;
            for (int i = 0; i < columns.Count(); i++)
            {
                // The last row cannot move down because of the i < Count - 1 condition.
                if (columns[i] == selectrow && i < columns.Count() - 1 && moved == false)
                {
                    string buffer = columns[i];
                    columns[i] = columns[i + 1];
                    columns[i + 1] = buffer;
                    moved = true;
                }
            }
            for (int i = 0; i < columns.Count(); i++)
                columnList += columns[i] + ";";
            gb_Rules_Metadata_fill(columnList, ";");
            lv_Rules_Metadata.SelectedValue = selectrow;
        }

        // Einträge der Metadaten-Liste, verbunden mit dem Trennzeichen
        private string get_lv_Rules_Metadata(string separator)
        {
            // Joins the ToString() of every list item with the separator, in list order.
            return string.Join(separator, lv_Rules_Metadata.Items.Cast<object>());
        }

        // Metadaten-Liste aus der getrennten Aufzählung füllen
        private void gb_Rules_Metadata_fill(string items, string separator)
        {
            // The list is cleared first, then filled with the non-empty segments in order.
            // Example: "A;B;" gives A and B.
            lv_Rules_Metadata.Items.Clear();
            foreach (string item in items.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries))
            {
                lv_Rules_Metadata.Items.Add(item);
            }
        }

        // Auswahl andere Regel für Zwischenspeicher Abhängigkeit
        // ...Button : gewählte Zeile verschieben

        private void bu_Rule_Specification_Dependencies_Adjust_Click(object sender, RoutedEventArgs e)
        {
            // Moves the selected dependency entry into the holding text box. Anything already held
            // there is first appended back to the end of the list, so no entry is lost while
            // entries are swapped.
            if (lb_Rules_Specification_Rules.SelectedIndex > -1)
            {
                if (tb_Rules_Specification_Rules_Adjust.Text != "")
                    lb_Rules_Specification_Rules.Items.Add(tb_Rules_Specification_Rules_Adjust.Text);
                // The value is read before Remove, because removing the item also drops the
                // selection.
                tb_Rules_Specification_Rules_Adjust.Text = lb_Rules_Specification_Rules.SelectedValue.ToString();
                lb_Rules_Specification_Rules.Items.Remove(lb_Rules_Specification_Rules.SelectedValue);
            }
        }

        // ...Button : Zwischenspeicher freigeben 

        private void bu_Rule_Specification_Dependencies_Release_Click(object sender, RoutedEventArgs e)
        {
            // Returns the held entry to the end of the list and empties the holding box. With an
            // empty box nothing happens.
            if (tb_Rules_Specification_Rules_Adjust.Text != "")
            {
                lb_Rules_Specification_Rules.Items.Add(tb_Rules_Specification_Rules_Adjust.Text);
                tb_Rules_Specification_Rules_Adjust.Text = "";
            }
        }

        /// <summary>
        /// True when at least one rule names ruleId in Dependent_Rule; HasRows is enough, so no row
        /// is read. A null id is queried as an empty string. The connection is closed after either
        /// path.
        /// </summary>
        private bool hasDependencies(string ruleId)
        {
            bool ret = false;

            SqlConnection myConnection = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            string query = "SELECT [Name] FROM Rules WHERE Dependent_Rule=@ruleId";
            try
            {
                myConnection.Open();
                SqlCommand myCommand = new SqlCommand(query, myConnection)
                {CommandTimeout = Convert.ToInt32(_ctimeout)};
                myCommand.Parameters.AddWithValue("@ruleId", ruleId ?? "");
                using (SqlDataReader myReader = myCommand.ExecuteReader())
                {
                    if (myReader.HasRows)
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception e)
            {
                Logging.Log("ERROR: Can not open connection: " + e + " : " + query);
                // ohne Antwort lieber nachfragen
                ret = true;
            }

            myConnection.Close();
            return ret;
        }

        private void cb_Regeln_History_Basis_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// The window turns light gray while the modal SQL wizard is open and white afterwards. The
        /// wizard's definition is copied only when it is non-empty, so an empty result keeps the
        /// current definition.
        /// </summary>
        private void bu_rules_sql_wizard_Click(object sender, RoutedEventArgs e)
        {
            Background = Brushes.LightGray;
            var sw = new w_sql_wizard(Parent as Window) {Owner = this};
            sw.ShowDialog();
            if (sw.DefinitionsInfo.Definition != "")
            {
                tb_Regel_Definition.Text = sw.DefinitionsInfo.Definition;
            }
            Background = Brushes.White;
        }

        /// <summary>
        /// Sets the captions of the three flag checkboxes from the Configuration row of the current
        /// profile. If no row matches, the captions stay as they are. If several rows match, the
        /// last one read wins. Errors are only logged, with no message box.
        /// </summary>
        private void load_flags()
        {
            SqlConnection myConnection = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            string query = "SELECT [Flag_1_Name], [Flag_2_Name], [Flag_3_Name] FROM [Configuration] WHERE [Profile] = @profile";
            try
            {
                myConnection.Open();
                SqlCommand myCommand = new SqlCommand(query, myConnection)
                {CommandTimeout = Convert.ToInt32(_ctimeout)};
                myCommand.Parameters.AddWithValue("@profile", ConnectionString.Profile ?? "");
                using (SqlDataReader myReader = myCommand.ExecuteReader())
                {
                    while (myReader.Read())
                    {
                        cb_Rules_Flag_1.Content = myReader[0].ToString();
                        cb_Rules_Flag_2.Content = myReader[1].ToString();
                        cb_Rules_Flag_3.Content = myReader[2].ToString();
                    }
                }
            }
            catch (Exception e)
            {
                Logging.Log("ERROR: Can not open connection: " + e + " : " + query);
            }

            myConnection.Close();
        }

        /// <summary>
        /// Opens the alert dialog prefilled with the current alert id. Only "#cancel#" keeps the
        /// old value; "#rule#" and any other id replace it. set_alert then refreshes the tooltip
        /// either way.
        /// </summary>
        private void bu_Rules_Alert_Click(object sender, RoutedEventArgs e)
        {
            Background = Brushes.LightGray;
            var definitionsInfoCat = new DefinitionsInfoCat {Id = tb_Alert.Text};
            var sw = new Alert(Parent as Window, definitionsInfoCat);

            sw.ShowDialog();
            switch (sw.DefinitionsInfoCat.Id)
            {
                case "#rule#":
                    tb_Alert.Text = "#rule#";
                    break;
                case "#cancel#":
                    break;
                default:
                    tb_Alert.Text = sw.DefinitionsInfoCat.Id;
                    break;
            }

            set_alert();
            Background = Brushes.White;
        }

        // Alarm anzeigen: keiner, an den Adressaten der Regel oder an eine Adresse
        private void set_alert()
        {
            // An empty text means no alert, "#rule#" means the rule's own addressees, and any
            // other text is shown as the alert target.
            switch (tb_Alert.Text)
            {
                case "":
                    tb_Alert.ToolTip = "Kein Alarm";
                    break;
                case "#rule#":
                    tb_Alert.ToolTip = "Alarm an den Adressaten der Regel";
                    break;
                default:
                    tb_Alert.ToolTip = "Alarm an " + tb_Alert.Text;
                    break;
            }
        }

        /// <summary>
        /// Shows the selected history version in the read-only fields and compares it with the row
        /// directly below it. A differing field gets a red border or foreground, an equal one gray.
        /// Any exception is logged, and fields not yet reached keep their previous contents.
        /// </summary>
        private void Dgr_Regeln_History_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var h = dgr_Regeln_History.Items.Count - 1;
            try
            {
                if (dgr_Regeln_History.SelectedIndex > -1)
                {
                    // The copy button is disabled for rules of type "Metadata".
                    if (cb_Regel_Typ.SelectedValue.ToString() == "Metadata")
                    {
                        bu_rules_clipboard.IsEnabled = false;
                    }
                    else
                    {
                        bu_rules_clipboard.IsEnabled = true;
                    }

                    DefinitionsInfo compare;
                    // The comparison row is the next one. The last row is compared with itself, so
                    // nothing is marked. Example: with 3 rows, selecting row 0 compares it with
                    // row 1, and selecting row 2 compares it with row 2.
                    if (dgr_Regeln_History.SelectedIndex != h)
                    {
                        compare =
                            (DefinitionsInfo)
                            dgr_Regeln_History.Items.GetItemAt(dgr_Regeln_History.SelectedIndex + 1);
                    }
                    else
                    {
                        compare = (DefinitionsInfo) dgr_Regeln_History.Items.GetItemAt(dgr_Regeln_History.SelectedIndex);
                        h = -1;
                    }
                    if (dgr_Regeln_History.SelectedItem is DefinitionsInfo act)
                    {
                        tb_h_definition.Text = act.Definition;
                        if (act.Definition != compare.Definition)
                        {
                            tb_h_definition.BorderBrush = Brushes.Red;
                        }
                        else
                        {
                            tb_h_definition.BorderBrush = Brushes.Gray;
                        }
                        tb_h_bemerkung.Text = act.Beschreibung;
                        if (act.Beschreibung != compare.Beschreibung)
                        {
                            tb_h_bemerkung.BorderBrush = Brushes.Red;
                        }
                        else
                        {
                            tb_h_bemerkung.BorderBrush = Brushes.Gray;
                        }

                        // Thresholds, alert and weight are shown only for indexed versions and
                        // blanked otherwise. The red/gray marking below still compares the stored
                        // values in both cases.
                        if (act.Index == "true")
                        {
                            cb_h_index.IsChecked = true;
                            tb_h_lower.Text = act.ThLow.ToString();
                            tb_h_upper.Text = act.ThHigh.ToString();
                            tb_h_alert.Text = act.Alert;
                            tb_h_weight.Text = act.Gewichtung.ToString();
                        }
                        else
                        {
                            cb_h_index.IsChecked = false;
                            tb_h_lower.Text = "";
                            tb_h_upper.Text = "";
                            tb_h_alert.Text = "";
                            tb_h_weight.Text = "";
                        }

                        if (act.Index != compare.Index)
                        {
                            cb_h_index.Foreground = Brushes.Red;
                        }
                        else
                        {
                            cb_h_index.Foreground = Brushes.Gray;
                        }

                        if (act.ThLow != compare.ThLow)
                        {
                            tb_h_lower.BorderBrush = Brushes.Red;
                        }
                        else
                        {
                            tb_h_lower.BorderBrush = Brushes.Gray;
                        }

                        if (act.ThHigh != compare.ThHigh)
                        {
                            tb_h_upper.BorderBrush = Brushes.Red;
                        }
                        else
                        {
                            tb_h_upper.BorderBrush = Brushes.Gray;
                        }

                        if (act.Alert != compare.Alert)
                        {
                            tb_h_alert.BorderBrush = Brushes.Red;
                        }
                        else
                        {
                            tb_h_alert.BorderBrush = Brushes.Gray;
                        }

                        if (act.Gewichtung != compare.Gewichtung)
                        {
                            tb_h_weight.BorderBrush = Brushes.Red;
                        }
                        else
                        {
                            tb_h_weight.BorderBrush = Brushes.Gray;
                        }
                        // Only the first ten characters of the start date are shown, so a
                        // non-empty value must have at least ten characters; a shorter one throws
                        // and ends in the catch below.
                        if (act.From.Length > 0)
                        {
                            tb_h_from.Text = act.From.Substring(0, 10);
                        }
                        else
                        {
                            tb_h_from.Text = "";
                        }

                        // The comparison uses the full strings. A difference after the tenth
                        // character marks the field red even though the shown dates look equal.
                        if (act.From != compare.From)
                        {
                            tb_h_from.BorderBrush = Brushes.Red;
                        }
                        else
                        {
                            tb_h_from.BorderBrush = Brushes.Gray;
                        }
                        if (act.To.Length > 0)
                        {
                            tb_h_to.Text = act.To.Substring(0, 10);
                        }
                        else
                        {
                            tb_h_to.Text = "";
                        }

                        if (act.To != compare.To)
                        {
                            tb_h_to.BorderBrush = Brushes.Red;
                        }
                        else
                        {
                            tb_h_to.BorderBrush = Brushes.Gray;
                        }

                        tb_h_history_basis.Text = act.HistoryBasis;
                        if (act.HistoryBasis != compare.HistoryBasis)
                        {
                            tb_h_history_basis.BorderBrush = Brushes.Red;
                        }
                        else
                        {
                            tb_h_history_basis.BorderBrush = Brushes.Gray;
                        }
                        tb_h_history_level.Text = act.HistoryEbene;
                        if (act.HistoryEbene != compare.HistoryEbene)
                        {
                            tb_h_history_level.BorderBrush = Brushes.Red;
                        }
                        else
                        {
                            tb_h_history_level.BorderBrush = Brushes.Gray;
                        }
                        tb_h_dimension.Text = act.Bezug;
                        if (act.Bezug != compare.Bezug)
                        {
                            tb_h_dimension.BorderBrush = Brushes.Red;
                        }
                        else
                        {
                            tb_h_dimension.BorderBrush = Brushes.Gray;
                        }
                        tb_h_adressat.Text = act.DistGroup;
                        if (act.DistGroup != compare.DistGroup)
                        {
                            tb_h_adressat.BorderBrush = Brushes.Red;
                        }
                        else
                        {
                            tb_h_adressat.BorderBrush = Brushes.Gray;
                        }

                        tb_h_origin.Text = act.Origin;
                        if (act.Origin != compare.Origin)
                        {
                            tb_h_origin.BorderBrush = Brushes.Red;
                        }
                        else
                        {
                            tb_h_origin.BorderBrush = Brushes.Gray;
                        }
                        tb_h_specifikation.Text = act.Specification;
                        if (act.Specification != compare.Specification)
                        {
                            tb_h_specifikation.BorderBrush = Brushes.Red;
                        }
                        else
                        {
                            tb_h_specifikation.BorderBrush = Brushes.Gray;
                        }

                        // Only the exact value "yes" checks the distribution-list box.
                        if (act.DistributionList == "yes")
                        {
                            cb_h_gruppe.IsChecked = true;
                        }
                        else
                        {
                            cb_h_gruppe.IsChecked = false;
                        }

                        if (act.DistributionList != compare.DistributionList)
                        {
                            cb_h_gruppe.Foreground = Brushes.Red;
                        }
                        else
                        {
                            cb_h_gruppe.Foreground = Brushes.Gray;
                        }


                    }
                }
            }
            catch (Exception ee)
            {
                Logging.Log("ERROR: Can not get selected item. " + ee);
            }
        }

        private void bu_rules_clipboard_Click(object sender, RoutedEventArgs e)
        {
            // Copies the shown history definition through the Windows Forms clipboard.
            Forms.Clipboard.SetText(tb_h_definition.Text);
        }

        private void bu_Rule_Adressat_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Syncs the client checkbox with the selected field: it is checked only when the field is
        /// the current client field. These assignments re-enter cb_Client_Checked or
        /// cb_Client_Unchecked. Both find the field and the label consistent, so they change
        /// nothing and ask nothing.
        /// </summary>
        private void lv_Regel_Felder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lv_Regel_Felder.SelectedIndex > -1)
            {
                if (lv_Regel_Felder.SelectedValue.ToString() == la_Client.Content.ToString())
                {
                    cb_Client.IsChecked = true;
                }
                else
                {
                    cb_Client.IsChecked = false;
                }
                cb_Client.IsEnabled = true;
            }
            else
            {
                // ohne gewähltes Feld gibt es nichts zu belegen (cb_Client_Checked/_Unchecked lesen das Feld)
                cb_Client.IsEnabled = false;
            }
        }

        /// <summary>
        /// When no client field is set yet, the selected field is taken after the hint is
        /// confirmed. If the hint is declined, the box stays checked while the label stays empty.
        /// </summary>
        private void cb_Client_Checked(object sender, RoutedEventArgs e)
        {
            if (la_Client.Content.ToString() == "")
            {
                if (mb_hint_change_client())
                {
                    la_Client.Content = lv_Regel_Felder.SelectedValue.ToString();
                }
            }
            else
            {
                // When another field is already the client, the user may replace it. Answering No
                // unchecks the box, which runs cb_Client_Unchecked; the fields differ there, so it
                // does nothing further.
                if (la_Client.Content.ToString() != lv_Regel_Felder.SelectedValue.ToString())
                {
                    if (MessageBox.Show(
                        "Das Mandantenfeld ist bisher mit dem Feld '" + Convert.ToString(la_Client.Content) +
                        "' belegt.\r\nMöchten Sie es ändern?", "Frage", MessageBoxButton.YesNo) ==
                        MessageBoxResult.Yes)
                        la_Client.Content = lv_Regel_Felder.SelectedValue.ToString();
                    else
                        cb_Client.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Only unchecking the field that is the client field has an effect. Confirming clears the
        /// client field. Declining re-checks the box, which runs cb_Client_Checked; the fields
        /// match there, so no further question appears.
        /// </summary>
        private void cb_Client_Unchecked(object sender, RoutedEventArgs e)
        {
            if (la_Client.Content.ToString() == lv_Regel_Felder.SelectedValue.ToString())
            {
                if (mb_hint_change_client())
                {
                    la_Client.Content = "";
                } 
                else
                {
                    cb_Client.IsChecked = true;
                }
            }
        }
        /// <summary>
        /// Inserts the double-clicked field as "[name]" at the caret without replacing any selected
        /// text. Clearing the list selection afterwards raises lv_Regel_Felder_SelectionChanged,
        /// which disables the client checkbox.
        /// </summary>
        private void lv_Regel_Felder_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            if (lv_Regel_Felder.SelectedIndex > -1)
            {
                tb_Regel_Definition.Text = tb_Regel_Definition.Text.Insert(tb_Regel_Definition.SelectionStart, ("[" + lv_Regel_Felder.SelectedItem + "]"));
                lv_Regel_Felder.SelectedIndex = -1;
            }
        }
        /// <summary>
        /// Returns true only when the user answers Yes to the hint about client-field exceptions;
        /// closing the box another way gives false.
        /// </summary>
        private bool mb_hint_change_client()
        {
            bool ret = false;
            if (MessageBox.Show("Wenn Sie die Enstellung des Mandantenfeldes ändern, sollten Sie vorher die Ausnahmen löschen oder sie später anpassen.\r\nMöchten Sie die Einstellung übernehmen?", "Hinweis", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                ret = true;
            return ret;
        }
    }
}

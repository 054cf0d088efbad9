/*
 * Adapts the rule editor to the chosen rule type and subtype, and opens the dialogs for exceptions
 * and field mapping. The selection handler first puts the controls into a fixed baseline state. It
 * then shows, hides, relabels and fills controls for the Export, Import and Mail subtypes. The two
 * click handlers later read what that handler left behind: the "DQ"/"DS" label, the table name
 * box, the separator box and the quote format list. Together with DefinitionsInfo, they turn these
 * into a table name and field lists. The threshold buttons step a percentage text box by 0.01
 * within 0 to 100 and always write it with a comma.
 */
#pragma warning disable 1591

namespace SYNEDOR {
    partial class Rules {
        /// <summary>
        /// Runs in two phases on every selection change. The block down to the SelectionMode line
        /// resets shared controls to a baseline, and the nested switch then changes only what
        /// differs for the rule type in cb_Regel_Typ and the subtype in cb_Rule_Export_Type. The
        /// branches rely on that baseline, so moving a reset into a branch changes the other
        /// branches too. Controls the baseline does not touch, such as cb_Rules_Append,
        /// cb_Rules_Header, tb_FOX_Table, la_FOX_DQ and cb_Rules_Unicode, keep whatever the
        /// previous branch set.
        /// </summary>
        private void cb_Rule_Export_Type_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            // The target text is cleared only when Rules.Geladen holds exactly "Ja". With any
            // other value, the current text survives the change of type.
            if (Rules.Geladen == "Ja") {
                this.tb_Regel_SQL_Zieldatei.Text = "";
            }
            // Baseline separator length is 20. The FOX, DQ-Tabelle, Ausnahmen, ODBC and CSV Import
            // branches narrow it to one character, while DQ-Attributsplit sets it back to 20.
            this.tb_Rules_Export_Format_Sep.MaxLength = 20;
            this.cb_Rule_Export_Format.Visibility = System.Windows.Visibility.Visible;
            this.tb_Regel_SQL_Vorlage.Visibility = System.Windows.Visibility.Hidden;
            this.bu_Regel_SQL_Vorlage.Visibility = System.Windows.Visibility.Hidden;
            this.la_Regel_Feldname.Visibility = System.Windows.Visibility.Hidden;
            this.bu_Regel_SQL_Vorlage_Delete.Visibility = System.Windows.Visibility.Hidden;
            this.la_Regel_Feldname.Content = "Vorlage";
            this.la_Regel_Tabelle.Content = "Zieldatei";
            this.tb_Rules_Export_Format_Sep.Visibility = System.Windows.Visibility.Hidden;
            this.la_Rules_Export_Format_Sep.Visibility = System.Windows.Visibility.Hidden;
            this.bu_Regel_SQL_Zieldatei.Visibility = System.Windows.Visibility.Hidden;
            this.tb_Regel_SQL_Zieldatei.IsReadOnly = true;
            this.bu_Regel_SQL_Zieldatei.Content = "Durchsuchen...";
            this.cb_Rules_undefined_zero.Content = "Fehlende Werte als 0 interpretieren";
            this.cb_Rules_undefined_zero.Visibility = System.Windows.Visibility.Hidden;
            this.bu_Rules_List_Up.Visibility = System.Windows.Visibility.Hidden;
            this.bu_Rules_List_Down.Visibility = System.Windows.Visibility.Hidden;
            this.gb_Rules_Metadata.Visibility = System.Windows.Visibility.Hidden;
            this.bu_rules_sql_wizard.Visibility = System.Windows.Visibility.Hidden;
            this.gb_Rule_Login.Visibility = System.Windows.Visibility.Hidden;
            this.tb_Regel_SQL_Zieldatei.IsReadOnly = true;
            // Multiple selection is the baseline for the metadata list, and only the Ausnahmen
            // branch switches it to single selection.
            this.lv_Rules_Metadata.SelectionMode = System.Windows.Controls.SelectionMode.Multiple;
            // Type-specific layout is applied only when a subtype is selected and its combo box is
            // visible. Otherwise the baseline above is the final state.
            if ((this.cb_Rule_Export_Type.SelectedIndex > -1) & this.cb_Rule_Export_Type.IsVisible) {
                // Only "Export", "Import" and "Mail" have branches, so any other rule type keeps
                // the baseline layout.
                switch (this.cb_Regel_Typ.SelectedValue.ToString()) {
                    case "Export":
                        // The SQL wizard button is shown for every export subtype. The CSV, XLS
                        // and server branches hide it again unless cb_Regel_Funktion holds "SQL",
                        // while the default branch keeps it.
                        this.bu_rules_sql_wizard.Visibility = System.Windows.Visibility.Visible;
                        switch (this.cb_Rule_Export_Type.SelectedValue.ToString()) {
                            // CSV export shows the separator box instead of the format list, shows
                            // the append and header options, and offers the browse button for the
                            // target file.
                            case "CSV Textdatei":
                                if ((string)this.cb_Regel_Funktion.SelectedValue != "SQL") {
                                    this.bu_rules_sql_wizard.Visibility = System.Windows.Visibility.Hidden;
                                }
                                this.cb_Rule_Export_Format.Visibility = System.Windows.Visibility.Hidden;
                                this.tb_Rules_Export_Format_Sep.Visibility = System.Windows.Visibility.Visible;
                                this.la_Rules_Export_Format_Sep.Visibility = System.Windows.Visibility.Visible;
                                this.tb_Regel_SQL_Vorlage.Visibility = System.Windows.Visibility.Hidden;
                                this.bu_Regel_SQL_Vorlage.Visibility = System.Windows.Visibility.Hidden;
                                this.bu_Regel_SQL_Vorlage_Delete.Visibility = System.Windows.Visibility.Hidden;
                                this.la_Regel_Feldname.Visibility = System.Windows.Visibility.Hidden;
                                this.bu_Regel_SQL_Zieldatei.Visibility = System.Windows.Visibility.Visible;
                                this.tb_Regel_SQL_Vorlage.Text = "";
                                this.cb_Rules_Append.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rules_Header.Visibility = System.Windows.Visibility.Visible;
                                break;
                            // XLS export matches the CSV layout, but the separator, append and
                            // header options stay hidden.
                            case "XLS Exceldatei":
                                if ((string)this.cb_Regel_Funktion.SelectedValue != "SQL") {
                                    this.bu_rules_sql_wizard.Visibility = System.Windows.Visibility.Hidden;
                                }
                                this.cb_Rule_Export_Format.Visibility = System.Windows.Visibility.Hidden;
                                this.tb_Rules_Export_Format_Sep.Visibility = System.Windows.Visibility.Hidden;
                                this.la_Rules_Export_Format_Sep.Visibility = System.Windows.Visibility.Hidden;
                                this.tb_Regel_SQL_Vorlage.Visibility = System.Windows.Visibility.Hidden;
                                this.bu_Regel_SQL_Vorlage.Visibility = System.Windows.Visibility.Hidden;
                                this.bu_Regel_SQL_Vorlage_Delete.Visibility = System.Windows.Visibility.Hidden;
                                this.la_Regel_Feldname.Visibility = System.Windows.Visibility.Hidden;
                                this.tb_Regel_SQL_Vorlage.Text = "";
                                this.bu_Regel_SQL_Zieldatei.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rules_Append.Visibility = System.Windows.Visibility.Hidden;
                                this.cb_Rules_Header.Visibility = System.Windows.Visibility.Hidden;
                                break;
                            // Server export replaces the format list with the single entry
                            // "Version 1.5" and selects it. The target is typed as "Server:Port"
                            // rather than browsed.
                            case "InfoZoom Server":
                                if ((string)this.cb_Regel_Funktion.SelectedValue != "SQL") {
                                    this.bu_rules_sql_wizard.Visibility = System.Windows.Visibility.Hidden;
                                }
                                this.cb_Rule_Export_Format.Items.Clear();
                                this.cb_Rule_Export_Format.Items.Add("Version 1.5");
                                this.cb_Rule_Export_Format.Text = "Version 1.5";
                                this.tb_Regel_SQL_Vorlage.Visibility = System.Windows.Visibility.Hidden;
                                this.bu_Regel_SQL_Vorlage.Visibility = System.Windows.Visibility.Hidden;
                                this.bu_Regel_SQL_Vorlage_Delete.Visibility = System.Windows.Visibility.Hidden;
                                this.la_Regel_Feldname.Visibility = System.Windows.Visibility.Hidden;
                                this.tb_Regel_SQL_Vorlage.Text = "";
                                this.la_Regel_Tabelle.Content = "Server:Port";
                                this.bu_Regel_SQL_Zieldatei.Visibility = System.Windows.Visibility.Hidden;
                                this.cb_Rules_Append.Visibility = System.Windows.Visibility.Hidden;
                                this.cb_Rules_Header.Visibility = System.Windows.Visibility.Hidden;
                                if (Rules.Geladen == "Ja") {
                                    this.tb_Regel_SQL_Zieldatei.Text = "";
                                }
                                // The baseline makes the target box read-only, and this is the
                                // only branch that makes it editable again, since the browse
                                // button is hidden here.
                                this.tb_Regel_SQL_Zieldatei.IsReadOnly = false;
                                break;
                            // Any other export subtype gets the template box, its browse and
                            // delete buttons, and its label; the append and header options are
                            // hidden.
                            default:
                                this.bu_Regel_SQL_Zieldatei.Visibility = System.Windows.Visibility.Visible;
                                this.tb_Regel_SQL_Vorlage.Visibility = System.Windows.Visibility.Visible;
                                this.bu_Regel_SQL_Vorlage.Visibility = System.Windows.Visibility.Visible;
                                this.bu_Regel_SQL_Vorlage_Delete.Visibility = System.Windows.Visibility.Visible;
                                this.la_Regel_Feldname.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rules_Append.Visibility = System.Windows.Visibility.Hidden;
                                this.cb_Rules_Header.Visibility = System.Windows.Visibility.Hidden;
                                break;
                        }
                        break;
                    // On every import subtype change, the file box is emptied and the exceptions
                    // button and client combo are hidden. The FOX and ODBC branches re-show the
                    // exceptions button.
                    case "Import":
                        this.cb_Rule_Export_Format.Visibility = System.Windows.Visibility.Hidden;
                        this.la_Regel_Tabelle.Content = "Zieltabelle";
                        this.tb_Regel_FOX_File.Text = "";
                        this.bu_rules_exceptions.Visibility = System.Windows.Visibility.Hidden;
                        this.cb_Client.Visibility = System.Windows.Visibility.Hidden;
                        switch (this.cb_Rule_Export_Type.SelectedValue.ToString()) {
                            case "InfoZoom FOX":
                                this.tb_FOX_Table.IsEnabled = true;
                                this.tb_Regel_FOX_File.IsReadOnly = false;
                                this.la_FOX_DQ.Content = "DQ";
                                // The table box shows DefinitionsInfo.Tabelle without its
                                // two-character prefix, which bu_rules_exceptions_Click adds back
                                // as "DQ" or "DS". For example, "DQKunden" gives "Kunden". A null
                                // name, or one of two characters or fewer, gives an empty box.
                                if ((this.DefinitionsInfo.Tabelle != null) && (this.DefinitionsInfo.Tabelle.Length > 2)) {
                                    this.tb_FOX_Table.Text = this.DefinitionsInfo.Tabelle.Substring(2, this.DefinitionsInfo.Tabelle.Length - 2);
                                } else {
                                    this.tb_FOX_Table.Text = "";
                                }
                                this.bu_Regel_Testen.Visibility = System.Windows.Visibility.Visible;
                                this.la_Rules_Export_Format_Sep.Visibility = System.Windows.Visibility.Hidden;
                                this.tb_Rules_Export_Format_Sep.Visibility = System.Windows.Visibility.Hidden;
                                // A one-character separator limit with empty text is set here,
                                // although the separator box itself is hidden for this subtype.
                                this.tb_Rules_Export_Format_Sep.MaxLength = 1;
                                this.tb_Rules_Export_Format_Sep.Text = "";
                                this.cb_Rules_Tabelle_loeschen.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rules_Inhalt_loeschen.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rules_Mapping.Visibility = System.Windows.Visibility.Visible;
                                this.bu_Rules_Mapping.Visibility = System.Windows.Visibility.Visible;
                                this.bu_rules_exceptions.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rules_Unicode.Visibility = System.Windows.Visibility.Hidden;
                                break;
                            // DQ-Tabelle reuses cb_Rules_undefined_zero as the DISTINCT option.
                            // Unlike the FOX branch, it leaves the file box's read-only state and
                            // the hidden exceptions button as they were.
                            case "DQ-Tabelle":
                                this.cb_Rules_undefined_zero.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rules_undefined_zero.Content = "Eindeutige Zeilen einlesen (DISTINCT)";
                                this.tb_FOX_Table.IsEnabled = true;
                                this.la_FOX_DQ.Content = "DQ";
                                if ((this.DefinitionsInfo.Tabelle != null) && (this.DefinitionsInfo.Tabelle.Length > 2)) {
                                    this.tb_FOX_Table.Text = this.DefinitionsInfo.Tabelle.Substring(2, this.DefinitionsInfo.Tabelle.Length - 2);
                                } else {
                                    this.tb_FOX_Table.Text = "";
                                }
                                this.bu_Regel_Testen.Visibility = System.Windows.Visibility.Visible;
                                this.la_Rules_Export_Format_Sep.Visibility = System.Windows.Visibility.Hidden;
                                this.tb_Rules_Export_Format_Sep.Visibility = System.Windows.Visibility.Hidden;
                                this.tb_Rules_Export_Format_Sep.MaxLength = 1;
                                this.tb_Rules_Export_Format_Sep.Text = "";
                                this.cb_Rules_Tabelle_loeschen.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rules_Inhalt_loeschen.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rules_Mapping.Visibility = System.Windows.Visibility.Visible;
                                this.bu_Rules_Mapping.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rules_Unicode.Visibility = System.Windows.Visibility.Hidden;
                                break;
                            // DQ-Attributsplit uses the prefix "DS" and disables the table box, so
                            // the derived name cannot be edited. The test button is hidden and the
                            // separator defaults to ";" with up to 20 characters.
                            case "DQ-Attributsplit":
                                this.cb_Rule_Export_Format.Visibility = System.Windows.Visibility.Visible;
                                // The format list is emptied and left without items here, yet kept
                                // visible. The exceptions handler reads its SelectedValue as the
                                // single field for this subtype.
                                this.cb_Rule_Export_Format.Items.Clear();
                                this.tb_FOX_Table.IsEnabled = false;
                                this.la_FOX_DQ.Content = "DS";
                                if ((this.DefinitionsInfo.Tabelle != null) && (this.DefinitionsInfo.Tabelle.Length > 2)) {
                                    this.tb_FOX_Table.Text = this.DefinitionsInfo.Tabelle.Substring(2, this.DefinitionsInfo.Tabelle.Length - 2);
                                } else {
                                    this.tb_FOX_Table.Text = "";
                                }
                                this.bu_Regel_Testen.Visibility = System.Windows.Visibility.Hidden;
                                this.la_Rules_Export_Format_Sep.Visibility = System.Windows.Visibility.Visible;
                                this.tb_Rules_Export_Format_Sep.Visibility = System.Windows.Visibility.Visible;
                                this.tb_Rules_Export_Format_Sep.Text = ";";
                                this.tb_Rules_Export_Format_Sep.MaxLength = 20;
                                this.cb_Rules_Tabelle_loeschen.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rules_Inhalt_loeschen.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rules_Mapping.Visibility = System.Windows.Visibility.Visible;
                                this.bu_Rules_Mapping.Visibility = System.Windows.Visibility.Visible;
                                // The same checkbox is relabelled again, this time as an
                                // upper-case option, and is unchecked so no earlier state carries
                                // over.
                                this.cb_Rules_undefined_zero.Content = "Alle Zeichen in Großbuchstaben umwandeln";
                                this.cb_Rules_undefined_zero.IsChecked = false;
                                this.cb_Rules_undefined_zero.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rules_Unicode.Visibility = System.Windows.Visibility.Hidden;
                                break;
                            // Ausnahmen imports into the fixed table "Exceptions" with no prefix.
                            // The table box is disabled and the metadata group becomes an ordered
                            // field list with up and down buttons.
                            case "Ausnahmen":
                                this.tb_Rules_Export_Format_Sep.Visibility = System.Windows.Visibility.Visible;
                                this.gb_Rules_Metadata.Visibility = System.Windows.Visibility.Visible;
                                this.tb_FOX_Table.IsEnabled = false;
                                this.la_FOX_DQ.Content = "";
                                this.tb_FOX_Table.Text = "Exceptions";
                                this.bu_Regel_Testen.Visibility = System.Windows.Visibility.Visible;
                                this.la_Rules_Export_Format_Sep.Visibility = System.Windows.Visibility.Visible;
                                this.tb_Rules_Export_Format_Sep.Visibility = System.Windows.Visibility.Visible;
                                this.tb_Rules_Export_Format_Sep.Text = ";";
                                // The field list is passed as one string split on ";". Each entry
                                // holds a column name followed by its label in parentheses, and
                                // the order given is the initial field order.
                                this.gb_Rules_Metadata_fill("Rule_Id(Regelnummer);Columns(Feld);Value(Wert);Exact(Art);Comment(Kommentar);Create_Date(Datum);Create_User(Benutzer);Valid_From(Gültig Ab);Valid_To(Gültig Bis);Client(Mandant)", ";");
                                this.tb_Rules_Export_Format_Sep.MaxLength = 1;
                                this.cb_Rules_Tabelle_loeschen.Visibility = System.Windows.Visibility.Hidden;
                                this.cb_Rules_Inhalt_loeschen.Visibility = System.Windows.Visibility.Hidden;
                                this.cb_Rules_Mapping.Visibility = System.Windows.Visibility.Hidden;
                                this.bu_Rules_Mapping.Visibility = System.Windows.Visibility.Hidden;
                                this.gb_Rules_Metadata.Header = "Felder-Reihenfolge";
                                this.bu_Rules_List_Up.Visibility = System.Windows.Visibility.Visible;
                                this.bu_Rules_List_Down.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rule_Export_Format.Items.Clear();
                                // Each quote option carries its quote character inside the
                                // parentheses: none, a double quote, or a single quote. The
                                // mapping handler extracts that character.
                                this.cb_Rule_Export_Format.Items.Add("Ohne Texterkennungszeichen ()");
                                this.cb_Rule_Export_Format.Items.Add("Mit Texterkennungszeichen (\")");
                                this.cb_Rule_Export_Format.Items.Add("Mit Texterkennungszeichen (')");
                                // Index 0, meaning no quote character, is preselected each time
                                // this subtype is chosen.
                                this.cb_Rule_Export_Format.SelectedIndex = 0;
                                this.cb_Rule_Export_Format.Visibility = System.Windows.Visibility.Visible;
                                // Single selection lets the up and down buttons move exactly one
                                // field at a time.
                                this.lv_Rules_Metadata.SelectionMode = System.Windows.Controls.SelectionMode.Single;
                                this.cb_Rules_Unicode.Visibility = System.Windows.Visibility.Hidden;
                                break;
                            // ODBC keeps the FOX layout but also shows the login group and the SQL
                            // box. The mapping handler uses the file box as the DSN name together
                            // with those fields.
                            case "ODBC":
                                this.tb_FOX_Table.IsEnabled = true;
                                this.tb_Regel_FOX_File.IsReadOnly = false;
                                this.la_FOX_DQ.Content = "DQ";
                                if ((this.DefinitionsInfo.Tabelle != null) && (this.DefinitionsInfo.Tabelle.Length > 2)) {
                                    this.tb_FOX_Table.Text = this.DefinitionsInfo.Tabelle.Substring(2, this.DefinitionsInfo.Tabelle.Length - 2);
                                } else {
                                    this.tb_FOX_Table.Text = "";
                                }
                                this.bu_Regel_Testen.Visibility = System.Windows.Visibility.Visible;
                                this.la_Rules_Export_Format_Sep.Visibility = System.Windows.Visibility.Hidden;
                                this.tb_Rules_Export_Format_Sep.Visibility = System.Windows.Visibility.Hidden;
                                this.tb_Rules_Export_Format_Sep.MaxLength = 1;
                                this.tb_Rules_Export_Format_Sep.Text = "";
                                this.cb_Rules_Tabelle_loeschen.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rules_Inhalt_loeschen.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rules_Mapping.Visibility = System.Windows.Visibility.Visible;
                                this.bu_Rules_Mapping.Visibility = System.Windows.Visibility.Visible;
                                this.bu_rules_exceptions.Visibility = System.Windows.Visibility.Visible;
                                this.gb_Rule_Login.Visibility = System.Windows.Visibility.Visible;
                                this.tb_Regel_SQL.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rules_Unicode.Visibility = System.Windows.Visibility.Hidden;
                                break;
                            // CSV Import is the only branch that shows the Unicode option. Its
                            // separator is one character with ";" as the default, and its quote
                            // list is the same as for Ausnahmen.
                            case "CSV Import":
                                this.tb_FOX_Table.IsEnabled = true;
                                this.tb_Regel_FOX_File.IsReadOnly = false;
                                this.la_FOX_DQ.Content = "DQ";
                                if ((this.DefinitionsInfo.Tabelle != null) && (this.DefinitionsInfo.Tabelle.Length > 2)) {
                                    this.tb_FOX_Table.Text = this.DefinitionsInfo.Tabelle.Substring(2, this.DefinitionsInfo.Tabelle.Length - 2);
                                } else {
                                    this.tb_FOX_Table.Text = "";
                                }
                                this.bu_Regel_Testen.Visibility = System.Windows.Visibility.Visible;
                                this.tb_Rules_Export_Format_Sep.Text = ";";
                                this.la_Rules_Export_Format_Sep.Visibility = System.Windows.Visibility.Visible;
                                this.tb_Rules_Export_Format_Sep.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rule_Export_Format.Items.Clear();
                                this.cb_Rule_Export_Format.Items.Add("Ohne Texterkennungszeichen ()");
                                this.cb_Rule_Export_Format.Items.Add("Mit Texterkennungszeichen (\")");
                                this.cb_Rule_Export_Format.Items.Add("Mit Texterkennungszeichen (')");
                                this.cb_Rule_Export_Format.SelectedIndex = 0;
                                this.cb_Rule_Export_Format.Visibility = System.Windows.Visibility.Visible;
                                this.tb_Rules_Export_Format_Sep.MaxLength = 1;
                                this.tb_Rules_Export_Format_Sep.Text = ";";
                                this.cb_Rules_Tabelle_loeschen.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rules_Inhalt_loeschen.Visibility = System.Windows.Visibility.Visible;
                                this.cb_Rules_Mapping.Visibility = System.Windows.Visibility.Visible;
                                this.bu_Rules_Mapping.Visibility = System.Windows.Visibility.Visible;
                                this.bu_rules_exceptions.Visibility = System.Windows.Visibility.Hidden;
                                this.gb_Rule_Login.Visibility = System.Windows.Visibility.Visible;
                                this.tb_Regel_SQL.Visibility = System.Windows.Visibility.Visible;
                                // The login group is hidden in the end for CSV Import, because
                                // this later assignment overrides the one two lines above.
                                this.gb_Rule_Login.Visibility = System.Windows.Visibility.Hidden;
                                this.cb_Rules_Unicode.Visibility = System.Windows.Visibility.Visible;
                                break;
                        }
                        break;
                    // Mail disables the dependency, history and workflow groups and clears the
                    // adjust text. The template box is shown here, and the subtype switch decides
                    // whether it is editable.
                    case "Mail":
                        this.cb_Rule_Export_Format.Visibility = System.Windows.Visibility.Hidden;
                        this.gb_Rule_Dependencies.IsEnabled = false;
                        
                        this.gb_Rules_Histroy.IsEnabled = false;
                        this.gb_Rules_Workflow.IsEnabled = false;
                        this.tb_Rules_Specification_Rules_Adjust.Text = "";
                        this.gb_Rules_Metadata.Visibility = System.Windows.Visibility.Hidden;
                        this.bu_Regel_SQL_Vorlage_Delete.Visibility = System.Windows.Visibility.Hidden;
                        this.tb_Regel_SQL_Vorlage.Visibility = System.Windows.Visibility.Visible;
                        this.bu_Regel_SQL_Vorlage.Visibility = System.Windows.Visibility.Hidden;
                        switch (this.cb_Rule_Export_Type.SelectedValue.ToString()) {
                            // Standard mail takes an editable attachment. The placeholder written
                            // by the Regelverletzungen branch is removed, so it is never kept as
                            // an attachment path.
                            case "Standard":
                                this.la_Regel_Tabelle.Content = "Anhang";
                                this.tb_Regel_SQL_Vorlage.IsReadOnly = false;
                                if (this.tb_Regel_SQL_Vorlage.Text == "<Predefined at rule>") {
                                    this.tb_Regel_SQL_Vorlage.Text = "";
                                }
                                this.bu_Regel_SQL_Zieldatei.Content = "Durchsuchen...";
                                break;
                            // Regelverletzungen fixes the attachment to a read-only placeholder
                            // and re-enables the history group. It also offers Excel, CSV or Ohne,
                            // preselecting the value stored in DefinitionsInfo.Specification.
                            case "Regelverletzungen":
                                this.la_Regel_Tabelle.Content = "Tabellen";
                                this.tb_Regel_SQL_Vorlage.IsReadOnly = true;
                                this.tb_Regel_SQL_Vorlage.Text = "<Predefined at rule>";
                                this.bu_Regel_SQL_Zieldatei.Content = "Auswählen...";
                                this.gb_Rules_Histroy.IsEnabled = true;
                                this.cb_Rule_Export_Format.Items.Clear();
                                this.cb_Rule_Export_Format.Items.Add("Excel");
                                this.cb_Rule_Export_Format.Items.Add("CSV");
                                this.cb_Rule_Export_Format.Items.Add("Ohne");
                                this.cb_Rule_Export_Format.SelectedValue = this.DefinitionsInfo.Specification;
                                this.cb_Rule_Export_Format.Visibility = System.Windows.Visibility.Visible;
                                break;
                        }
                        // After the subtype switch, the mail text is reloaded from
                        // DefinitionsInfo.Definition. Any unsaved edit in that box is replaced on
                        // every subtype change.
                        this.tb_Regel_Definition.Text = this.DefinitionsInfo.Definition;
                        this.tb_Regel_Definition.IsEnabled = true;
                        this.la_Regel_Definition.Content = "Mail-Text";

                        // The rest of the Mail branch hides every rule-editor field that mail
                        // rules do not use. It shows the recipient, attachment and mail text
                        // fields inside the export group, headed "Mail".
                        this.cb_Bezug.Visibility = System.Windows.Visibility.Hidden;
                        this.la_Regel_Feldname.Visibility = System.Windows.Visibility.Visible;
                        this.tb_Regel_Feldname.Visibility = System.Windows.Visibility.Hidden;
                        this.la_Regel_Tabelle.Visibility = System.Windows.Visibility.Visible;
                        this.cb_Regel_Tabelle.Visibility = System.Windows.Visibility.Hidden;
                        this.tb_FOX_Table.Visibility = System.Windows.Visibility.Hidden;
                        this.la_FOX_DQ.Visibility = System.Windows.Visibility.Hidden;
                        this.la_Regel_Beschreibung.Visibility = System.Windows.Visibility.Visible;
                        this.tb_Regel_Beschreibung.Visibility = System.Windows.Visibility.Visible;
                        this.la_Regel_Definition.Visibility = System.Windows.Visibility.Visible;
                        this.tb_Regel_Definition.Visibility = System.Windows.Visibility.Visible;
                        this.cb_Regel_Definition.Visibility = System.Windows.Visibility.Hidden;
                        this.tb_Regel_FOX_File.Visibility = System.Windows.Visibility.Hidden;
                        this.cb_Rules_undefined_zero.Visibility = System.Windows.Visibility.Hidden;
                        this.cb_Rules_Index.Visibility = System.Windows.Visibility.Hidden;
                        this.la_Regeln_Gewichtung.Visibility = System.Windows.Visibility.Hidden;
                        this.cb_Regeln_Gewichtung.Visibility = System.Windows.Visibility.Hidden;
                        this.la_Bezug.Visibility = System.Windows.Visibility.Hidden;
                        this.cb_Bezug.Visibility = System.Windows.Visibility.Hidden;
                        this.bu_Regel_Testen.Visibility = System.Windows.Visibility.Hidden;
                        this.gb_Regeln_Kategorien.Visibility = System.Windows.Visibility.Visible;
                        this.bu_Regel_Select_FOX_File.Visibility = System.Windows.Visibility.Hidden;
                        this.gr_Regel_Felder.Visibility = System.Windows.Visibility.Hidden;
                        this.bu_Regel_SQL_Zieldatei.Visibility = System.Windows.Visibility.Visible;
                        this.tb_Regel_SQL_Zieldatei.Visibility = System.Windows.Visibility.Visible;
                        this.la_Regel_Feldname.Content = "Ziel Mail-Adresse";
                        this.cb_Rules_Mapping.Visibility = System.Windows.Visibility.Hidden;
                        this.bu_Rules_Mapping.Visibility = System.Windows.Visibility.Hidden;
                        this.cb_Rules_Inhalt_loeschen.Visibility = System.Windows.Visibility.Hidden;
                        this.cb_Rules_Tabelle_loeschen.Visibility = System.Windows.Visibility.Hidden;
                        this.gb_Rules_Export.Visibility = System.Windows.Visibility.Visible;
                        this.gb_Rules_Export.Header = "Mail";
                        this.cb_Rules_Genauigkeit.Visibility = System.Windows.Visibility.Hidden;
                        this.la_Rules_Genauigkeit.Visibility = System.Windows.Visibility.Hidden;
                        this.bu_rules_exceptions.Visibility = System.Windows.Visibility.Hidden;
                        this.cb_Regel_Funktion.Visibility = System.Windows.Visibility.Hidden;
                        this.gb_Rule_threshhold.Visibility = System.Windows.Visibility.Hidden;
                        this.cb_Rules_Batch_Import.Visibility = System.Windows.Visibility.Hidden;
                        this.tb_regel_Hinweis.Text = "";
                        this.la_Rules_Phonetik.Visibility = System.Windows.Visibility.Hidden;
                        this.cb_Rules_Phonetik.Visibility = System.Windows.Visibility.Hidden;
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the field list and table name for the Exceptions dialog, then opens it modally.
        /// Non-import rules and ODBC imports use the fields listed in lv_Regel_Felder and the table
        /// combo. FOX imports read the leaf attribute names from the file. DQ-Attributsplit passes
        /// one field and the type suffix "DS". Any other import subtype passes a null field list
        /// with a "DQ" table name.
        /// </summary>
        private void bu_rules_exceptions_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Stays 0 unless loading the FOX file fails. A nonzero value suppresses the dialog at
            // the end.
            int fox_error = 0;
            string ExceptionsType = "";
            string[] felderstring = null;
            // Reset on every click so that only the non-import or ODBC path passes a client field
            // name to the dialog.
            this.DefinitionsInfo.ClientField = "";
            this.DefinitionsInfo.Tabelle = this.cb_Regel_Tabelle.Text;
            // Every rule type other than Import takes this path, and so does the ODBC import
            // subtype, even though it is an import.
            if ((this.cb_Regel_Typ.SelectedValue.ToString() != "Import") || (this.cb_Rule_Export_Type.SelectedValue.ToString() == "ODBC")) {
                // Each list item's ToString() becomes one field name, in list order.
                System.Collections.IList felder = this.lv_Regel_Felder.Items;
                felderstring = new string[felder.Count];
                for (int ca = 0; ca < felder.Count; ca++) {
                    felderstring[ca] = felder[ca].ToString();
                }
                this.DefinitionsInfo.ClientField = this.la_Client.Content.ToString();
            } else {
                // Rebuilds the stored table name by putting "DQ" back in front of the table box
                // text. This is the reverse of the two-character cut made by the selection
                // handler.
                this.DefinitionsInfo.Tabelle = "DQ" + this.tb_FOX_Table.Text;
                AxTable.ITable j;
                switch (this.cb_Rule_Export_Type.SelectedValue.ToString()) {
                    case "InfoZoom FOX":
                        // The table object comes from a COM manager created through the ProgID
                        // held in Rules._TableManager. CreateNew("") yields an empty table that
                        // the file is loaded into.
                        j = (AxTable.ITable)((Table2COM.IManager)(System.Activator.CreateInstance(System.Type.GetTypeFromProgID(Rules._TableManager)))).CreateNew("");
                        // A RegistryPfad containing a backslash is passed as a registry path; any
                        // other value is passed as a license code.
                        if (SYNEDOR.ConnectionString.RegistryPfad.Contains("\\")) {
                            j.SetRegistryPath(SYNEDOR.ConnectionString.RegistryPfad);
                        } else {
                            j.SetLicenseCode(SYNEDOR.ConnectionString.RegistryPfad);
                        }
                        // The load is bracketed by debug log entries. A failure is logged with the
                        // file name and message, the table is cleared, and fox_error is raised
                        // instead of rethrowing.
                        try {
                            Logging.Log_DB("Start FOX Load Exception Fields", "ERROR", "RULES", "DEBUG", 2, "Debug");
                            j.LoadFile(this.tb_Regel_FOX_File.Text, false, true, false, false);
                            Logging.Log_DB("End FOX Load Exception Fields", "ERROR", "RULES", "DEBUG", 2, "Debug");
                        } catch (System.Exception err) {
                            Logging.Log_DB("Ungültige Datei.", "ERROR", "RULES", "EXCEPTIONS", 1, "Ungültige Datei: " + this.tb_Regel_FOX_File.Text + " Fehler: " + err.Message);
                            j.Clear();
                            fox_error = 1;
                        }
                        // Leaves the switch with felderstring still null; the check before the
                        // dialog then skips it.
                        if (fox_error != 0) {
                            break;
                        }
                        j.Refresh();
                        // The array is sized by GetAllLeafAttributes().Count, but filled by
                        // scanning all attributes for BaseType "attrLeaf". The index starts at -1
                        // and is incremented before each write, so the first leaf lands at 0.
                        int felder1 = j.GetAllLeafAttributes().Count;
                        felderstring = new string[felder1];
                        felder1 = -1;
                        int a = 0;
                        for (int k = 0; k < j.CountAttributes; k++) {
                            if (j.GetAttributeAtIndex(k) is AxTable.IAttribute leaf && leaf.BaseType.ToString() == "attrLeaf") {
                                felder1 = felder1 + 1;
                                felderstring[felder1] = leaf.Name;
                                // A name already present is renamed by appending "_DQ_" and a
                                // counter shared across the whole list. For example, A, B, A, B
                                // becomes A, B, A_DQ_0, B_DQ_1, and A, A, A becomes A, A_DQ_0,
                                // A_DQ_1, because the third A is compared with the earlier
                                // entries.
                                bool doppelt = false;
                                for (int i = 0; i <= felder1 - 1; i++) {
                                    if (felderstring[felder1] == felderstring[i]) {
                                        doppelt = true;
                                    }
                                }
                                if (doppelt) {
                                    felderstring[felder1] = felderstring[felder1] + "_DQ_" + a.ToString();
                                    a = a + 1;
                                }
                            }
                        }
                        break;
                    case "DQ-Attributsplit":
                        felderstring = new string[1];
                        // The single field is whatever the format combo currently has selected,
                        // converted with ToString().
                        felderstring[0] = this.cb_Rule_Export_Format.SelectedValue.ToString();
                        // The suffix is appended to the rule type passed to the dialog, giving for
                        // example "ImportDS". Every other path passes the rule type alone.
                        ExceptionsType = "DS";
                        this.DefinitionsInfo.Tabelle = "DS" + this.tb_FOX_Table.Text;
                        break;
                }
            }
            if (fox_error == 0) {
                // The dialog receives the owner window, field names, rule id, table name, type
                // string, _ctimeout and client field. ShowDialog blocks until it is closed.
                Exceptions exceptions = new SYNEDOR.Exceptions(this.Owner, felderstring, this.DefinitionsInfo.Id, this.DefinitionsInfo.Tabelle, (this.cb_Regel_Typ.SelectedValue?.ToString() + ExceptionsType), this._ctimeout, this.DefinitionsInfo.ClientField);
                exceptions.ShowDialog();
            }
        }

        /// <summary>
        /// Together with the handler below, this keeps the mapping button enabled exactly while the
        /// mapping checkbox is checked.
        /// </summary>
        private void cb_Rules_Mapping_Checked(object sender, System.Windows.RoutedEventArgs e) {
            this.bu_Rules_Mapping.IsEnabled = true;
        }

        private void cb_Rules_Mapping_UnChecked(object sender, System.Windows.RoutedEventArgs e) {
            this.bu_Rules_Mapping.IsEnabled = false;
        }

        /// <summary>
        /// Collects source column names, plus comments where the source provides them, and target
        /// column names, then opens the Mapping dialog modally. The source depends on the subtype:
        /// Spalten for the DQ tables, a schema-only ODBC query, or the leaf attributes of a loaded
        /// file. Any failure while reading the source is logged and leaves the source empty, and
        /// the dialog still opens.
        /// </summary>
        private void bu_Rules_Mapping_Click(object sender, System.Windows.RoutedEventArgs e) {
            System.Collections.Generic.List<string> quelle = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> kommentar = new System.Collections.Generic.List<string>();
            try {
                // A null subtype matches no case label and falls into the default branch.
                switch (this.cb_Rule_Export_Type.SelectedValue?.ToString()) {
                    case "DQ-Tabelle":
                    case "DQ-Attributsplit":
                        // The source columns are whatever Spalten returns for the name in the file
                        // box.
                        quelle = this.Spalten(this.tb_Regel_FOX_File.Text);
                        break;
                    case "ODBC":
                        // The DSN name comes from the file box, and the user and password come
                        // from the login group. All three are concatenated into the connection
                        // string as they are.
                        using (System.Data.Odbc.OdbcConnection odbc = new System.Data.Odbc.OdbcConnection(@"Dsn=" + this.tb_Regel_FOX_File.Text + ";Uid=" + this.tb_Rule_User.Text + ";Pwd=" + this.pb_Rule_password.Password + ";")) {
                            odbc.Open();
                            // SchemaOnly makes the reader return only the result's column
                            // metadata, so the column names are read in query order without
                            // fetching rows.
                            using (System.Data.Odbc.OdbcDataReader reader = new System.Data.Odbc.OdbcCommand(this.tb_Regel_SQL.Text, odbc).ExecuteReader(System.Data.CommandBehavior.SchemaOnly)) {
                                for (int i = 0; i < reader.FieldCount; i++) {
                                    quelle.Add(reader.GetName(i));
                                }
                            }
                        }
                        break;
                    default:
                        // InfoZoom FOX, CSV Import: die Merkmale der Datei mit ihren Kommentaren
                        AxTable.ITable j = (AxTable.ITable)((Table2COM.IManager)(System.Activator.CreateInstance(System.Type.GetTypeFromProgID(Rules._TableManager)))).CreateNew("");
                        if (SYNEDOR.ConnectionString.RegistryPfad.Contains("\\")) {
                            j.SetRegistryPath(SYNEDOR.ConnectionString.RegistryPfad);
                        } else {
                            j.SetLicenseCode(SYNEDOR.ConnectionString.RegistryPfad);
                        }
                        // For CSV Import, the delimiter and quote character must be set before
                        // LoadFile so the file is split using the user's separator and quote
                        // settings.
                        if (this.cb_Rule_Export_Type.SelectedValue?.ToString() == "CSV Import") {
                            string text = this.cb_Rule_Export_Format.Text;
                            j.ImportDelimiter = this.tb_Rules_Export_Format_Sep.Text;
                            // The quote is the character right after "(". For "(\")" that is a
                            // double quote, while for "()" it is ")", which Replace turns into an
                            // empty string, meaning no quote. An empty format text makes Substring
                            // throw, which the catch below handles.
                            j.ImportQuote = text.Substring(text.IndexOf("(") + 1, 1).Replace(")", "");
                        }
                        j.LoadFile(this.tb_Regel_FOX_File.Text, false, true, false, false);
                        j.Refresh();
                        // Only leaf attributes are taken, in index order. A null comment becomes
                        // an empty string, so both lists grow in step.
                        for (int k = 0; k < j.CountAttributes; k++) {
                            if (j.GetAttributeAtIndex(k) is AxTable.IAttribute attribut && attribut.BaseType.ToString() == "attrLeaf") {
                                quelle.Add(attribut.Name);
                                kommentar.Add(attribut.Comment ?? "");
                            }
                        }
                        break;
                }
            } catch (System.Exception err) {
                // Any partial source list is discarded on failure, so the dialog gets no source
                // columns rather than an incomplete set.
                quelle.Clear();
                Logging.Log_DB("Quelle für das Mapping nicht lesbar.", "ERROR", "RULES", "MAPPING", 1, "Quelle: " + this.tb_Regel_FOX_File.Text + " Fehler: " + err.Message);
            }
            // The ODBC and Spalten paths yield no comments, so the comment list is padded with
            // empty strings to match the source list.
            while (kommentar.Count < quelle.Count) {
                kommentar.Add("");
            }
            // Ziel: die Felder der Zieltabelle; ohne Quelle oder Ziel meldet Mapping den Fehler selbst
            string[] ziel = this.Spalten(this.la_FOX_DQ.Content + this.tb_FOX_Table.Text).ToArray();
            // Empty source or target arrays are passed as null. The comment array is always
            // passed, even when the source is null.
            Mapping mapping = new SYNEDOR.Mapping(this, (quelle.Count > 0) ? quelle.ToArray() : null, kommentar.ToArray(), (ziel.Length > 0) ? ziel : null, this.DefinitionsInfo.Id);
            mapping.ShowDialog();
        }

        /// <summary>
        /// The text is parsed after turning a comma into the culture's decimal separator;
        /// unparsable text counts as 0. The value rises by 0.01 only while it is below 100, and the
        /// result is written back with a comma. For example, "99,99" becomes "100,00", and "100"
        /// stays "100".
        /// </summary>
        private void bu_Rules_Threshhold_low_up_Click(object sender, System.Windows.RoutedEventArgs e) {
            string NumberDecimalSeparator = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            decimal.TryParse(this.tb_Rules_Threshold_low.Text.Replace(",", NumberDecimalSeparator), out decimal wert);
            if (wert < 100) {
                wert = wert + 0.01m;
            }
            this.tb_Rules_Threshold_low.Text = wert.ToString().Replace(NumberDecimalSeparator, ",");
        }

        /// <summary>
        /// Lowers the value by 0.01 only while it is above 0. Unparsable text becomes 0 and is
        /// written back as "0"; "0,01" becomes "0,00".
        /// </summary>
        private void bu_Rules_Threshhold_low_down_Click(object sender, System.Windows.RoutedEventArgs e) {
            string NumberDecimalSeparator = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            decimal.TryParse(this.tb_Rules_Threshold_low.Text.Replace(",", NumberDecimalSeparator), out decimal wert);
            if (wert > 0) {
                wert = wert - 0.01m;
            }
            this.tb_Rules_Threshold_low.Text = wert.ToString().Replace(NumberDecimalSeparator, ",");
        }

        /// <summary>
        /// Same stepping as the lower threshold's up button, applied to the upper threshold box.
        /// </summary>
        private void bu_Rules_Threshhold_high_up_Click(object sender, System.Windows.RoutedEventArgs e) {
            string NumberDecimalSeparator = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            decimal.TryParse(this.tb_Rules_Threshhold_high.Text.Replace(",", NumberDecimalSeparator), out decimal wert);
            if (wert < 100) {
                wert = wert + 0.01m;
            }
            this.tb_Rules_Threshhold_high.Text = wert.ToString().Replace(NumberDecimalSeparator, ",");
        }

        /// <summary>
        /// Same stepping as the lower threshold's down button, applied to the upper threshold box.
        /// </summary>
        private void bu_Rules_Threshhold_high_down_Click(object sender, System.Windows.RoutedEventArgs e) {
            string NumberDecimalSeparator = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            decimal.TryParse(this.tb_Rules_Threshhold_high.Text.Replace(",", NumberDecimalSeparator), out decimal wert);
            if (wert > 0) {
                wert = wert - 0.01m;
            }
            this.tb_Rules_Threshhold_high.Text = wert.ToString().Replace(NumberDecimalSeparator, ",");
        }

        /// <summary>
        /// Returns only whether the text parses as a decimal after the comma is mapped to the
        /// current culture's separator. The parsed value itself is discarded.
        /// </summary>
        private bool test_decimal_100(string zahl) {
            decimal i;
            string NumberDecimalSeparator = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            return decimal.TryParse(zahl.Replace(",", NumberDecimalSeparator), out i);
        }
    }
}

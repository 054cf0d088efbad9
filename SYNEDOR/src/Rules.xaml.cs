/*
 * Shows one rule in an editing dialog and returns the edited rule to the caller in
 * DefinitionsInfo. A constructor fixes the editing mode and the action button's caption.
 * Window_Loaded then fills the choice lists and shows the passed rule through Regel_anzeigen, or
 * sets defaults for a new rule, and loads the stored versions when the rule has a real number.
 * bu_Regel_Aktion_Click checks the inputs by rule type and writes them back into DefinitionsInfo.
 * Settings without their own column are packed into Security, joined by '°' in a fixed order that
 * Regel_anzeigen reads back by position, and the dialog closes with DialogResult true.
 */
using IZControl;
using System;
using System.Data.SqlClient;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Forms.DataVisualization.Charting;
using MessageBox = System.Windows.MessageBox;
namespace SYNEDOR
{
    /// <summary>
    /// Interaction logic for Rules.xaml
    /// </summary>
    public partial class Rules : Window
    {
        #region

        public static string _TableManager = "humanIT.Table2COM.Manager.21";

        
        /// <summary>
        /// Aktiv is public and is not read or written in this class.
        /// </summary>
        public string Aktiv;
        /// <summary>
        /// Geladen is static, so all open Rules windows share it: "Nein" while Window_Loaded runs,
        /// "Ja" once it has finished.
        /// </summary>
        public static string Geladen;
        /// <summary>
        /// The command timeout as text. Historie_laden converts it with Convert.ToInt32, and it is
        /// passed unchanged to the embedded control.
        /// </summary>
        private string _ctimeout;
        
        /// <summary>
        /// Holds the Windows Forms control created in Window_Loaded so it can sit inside the WPF
        /// grid gr_Regel_Analyse.
        /// </summary>
        private System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();
        /// <summary>
        /// Set only in the constructors. It decides whether the rule is shown (Regel_anzeigen),
        /// whether the mapping controls stay enabled, and whether the duplicate-name check runs on
        /// save.
        /// </summary>
        private readonly Rules.EditierModus _modus;
        private InfoZoomAxControl _libraryInfoZoomAxControl;
        #endregion

        #region

        /// <summary>
        /// Opens an existing rule. art "I" means import and adds the button that cancels the rest
        /// of the import. "U" means redefine, which is the only mode that enables the mapping
        /// controls. "D" means duplicate and resets the Id. Any other art leaves _modus at its
        /// default value.
        /// </summary>
        public Rules(Window owner, DefinitionsInfo definitionsInfo, string art, string ctimeout)
        {
            this.InitializeComponent();
            this.Owner = owner;
            la_Client.Visibility = Visibility.Visible;
            gb_Rule_Dependencies.IsEnabled = false;
            gb_Rules_Workflow.IsEnabled = false;
            gb_Rules_Histroy.IsEnabled = false;
            gb_Rule_threshhold.Visibility=Visibility.Collapsed;
            cb_Regel_Funktion.Visibility = Visibility.Collapsed;
            la_Rules_Phonetik.Visibility = Visibility.Collapsed;
            cb_Rules_Phonetik.Visibility = Visibility.Collapsed;
            bu_Rules_List_Up.Visibility = Visibility.Collapsed;
            bu_Rules_List_Down.Visibility = Visibility.Collapsed;
            cb_Regeln_History_Basis.Text = "";
            cb_Regeln_History_Ebene.Text = "0";
            tb_Regeln_Adressat.Text = "";
            cb_Regeln_Verteiler.IsChecked = false;
            cb_Regeln_Verursacher.Text = "";
            cb_Regeln_Spezifikation.Text = "";
            la_Client.Content = "";
            cb_Rules_Append.Visibility = Visibility.Collapsed;
            cb_Rules_Header.Visibility = Visibility.Collapsed;
            DefinitionsInfo = definitionsInfo;
            bu_Regel_Aktion.Content = "Speichern";
            cb_Rules_Multitable.Visibility = Visibility.Collapsed;
            bu_Regeln_import_abbrechen.Visibility = Visibility.Collapsed;
            cb_Rules_Multitable.Visibility = Visibility.Collapsed;
            this.gb_Rule_Login.Visibility = Visibility.Collapsed;
            // A later match overwrites an earlier one only if several ifs matched. They test
            // distinct values, so at most one branch runs.
            if (art == "I")
            {
                bu_Regel_Aktion.Content = "Importieren";
                bu_Regeln_import_abbrechen.Visibility = Visibility.Visible;
                _modus= Rules.EditierModus.Duplikat;
            }
            if (art == "U")
            {
                bu_Regel_Aktion.Content = "Umdefinieren";
                bu_Rules_Mapping.IsEnabled=true;
                cb_Rules_Mapping.IsEnabled=true;
                _modus = Rules.EditierModus.Ändern;
            }
            if (art == "D")
            {
                // Changes the caller's object, not a copy. With Id "0" the history is not loaded
                // and the duplicate-name check compares against every rule.
                definitionsInfo.Id = "0";
               _modus = Rules.EditierModus.Duplikat;

            }
            _ctimeout = ctimeout;
            this.load_flags();
        }

        /// <summary>
        /// Opens an empty dialog for a new rule, with Id "0" so no history is loaded.
        /// </summary>
        public Rules(Window owner)
        {
            this.InitializeComponent();
            this.Owner = owner;
            gb_Rule_Dependencies.IsEnabled = false;
            gb_Rules_Histroy.IsEnabled = false;
            gb_Rules_Workflow.IsEnabled = false;
            bu_Regeln_import_abbrechen.Visibility = Visibility.Collapsed;
            cb_Regel_Funktion.Visibility = Visibility.Collapsed;
            gb_Rule_threshhold.Visibility = Visibility.Collapsed;
            la_Rules_Phonetik.Visibility = Visibility.Collapsed;
            cb_Rules_Phonetik.Visibility = Visibility.Collapsed;
            cb_Regeln_History_Basis.Text = "";
            cb_Regeln_History_Ebene.Text = "0";
            tb_Regeln_Adressat.Text = "";
            cb_Regeln_Verteiler.IsChecked = false;
            cb_Regeln_Verursacher.Text = "";
            cb_Regeln_Spezifikation.Text = "";
            la_Client.Content = "";
            cb_Rules_Append.Visibility = Visibility.Collapsed;
            cb_Rules_Header.Visibility = Visibility.Collapsed;
            cb_Rules_Unicode.Visibility = Visibility.Collapsed;
            _modus = Rules.EditierModus.Neu;
            this.DefinitionsInfo = new DefinitionsInfo() { Id = "0" };
            bu_Regel_Aktion.Content = "Regel erstellen";
            // Default field name taken from the current UTC time: 18 digits made of year, month,
            // day, hour, minute, second and four fraction digits, so two new rules rarely share
            // it.
            this.tb_Regel_Feldname.Text = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
            cb_Rules_Multitable.Visibility = Visibility.Collapsed;
            cb_Client.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Filled by bu_Regel_Aktion_Click before DialogResult is set to true. Callers read the
        /// edited rule from here after the dialog closes.
        /// </summary>
        public DefinitionsInfo DefinitionsInfo { get; private set; }

        #endregion

        /// <summary>
        /// Fills the export format choice with four fixed entries and selects the first.
        /// Regel_anzeigen later replaces that selection with the stored format (Security piece 4)
        /// when one matches.
        /// </summary>
        private void FOX_Formate_Liste()
        {
            cb_Rule_Export_Format.Items.Clear();
            cb_Rule_Export_Format.Items.Add("FOX2025/02/25 InfoZoom 9.90");
            cb_Rule_Export_Format.Items.Add("FOX2023/03/09 InfoZoom 9.80");
            cb_Rule_Export_Format.Items.Add("FOX2021/07/07 InfoZoom 9.70");
            cb_Rule_Export_Format.Items.Add("FOX2021/07/07 InfoZoom 9.60");
            cb_Rule_Export_Format.SelectedIndex = 0;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Erst nach dem Laden leert ein Wechsel der Ausgabeart die Zieldatei
            Geladen = "Nein";

            // The lists must be filled before Regel_anzeigen runs, because Auswahl_setzen can only
            // select values that are already items.
            foreach (string typ in new[] { "Formel", "SQL", "Dublette", "Metadata", "ETL", "Import", "Export", "Mail" })
            {
                cb_Regel_Typ.Items.Add(typ);
            }
            foreach (string tabelle in Tabellen())
            {
                cb_Regel_Tabelle.Items.Add(tabelle);
            }
            // Adds 11 steps, 0, 10, … 100, to both weight and accuracy.
            for (int i = 0; i <= 100; i += 10)
            {
                cb_Regeln_Gewichtung.Items.Add(i.ToString());
                cb_Rules_Genauigkeit.Items.Add(i.ToString());
            }
            // History levels 0 to 10. The constructors preset the text to "0".
            for (int i = 0; i <= 10; i++)
            {
                cb_Regeln_History_Ebene.Items.Add(i.ToString());
            }
            cb_Rules_Phonetik.Items.Add("");
            cb_Rules_Phonetik.Items.Add("Kölner Phonetik");
            cb_Rules_Phonetik.Items.Add("Soundex");
            cb_Regeln_Verursacher.IsEditable = true;
            cb_Regeln_Spezifikation.IsEditable = true;
            load_origin_specifications(DefinitionsInfo.Tabelle);
            load_flags();

            // Ausgabeart und Format vorbelegen, solange die Gruppe verborgen ist: ihre Handler lesen Regeltyp und Ausgabeart
            gb_Rules_Export.Visibility = Visibility.Hidden;
            la_FOX_DQ.Content = "DQ";
            cb_Regel_Funktion.Items.Add("SQL");
            cb_Regel_Funktion.Items.Add("Indexe Monatsstatistik");
            cb_Regel_Funktion.SelectedIndex = 0;
            FOX_Formate_Liste();

            // InfoZoom für den Test der Regel (bu_Regel_Testen_Click ersetzt es)
            _libraryInfoZoomAxControl = new InfoZoomAxControl(ConnectionString.ConnectionStringSynedor, ConnectionString.ConnectionStringRepository, ConnectionString.PdiPath, ConnectionString.RegistryPfad, ConnectionString.User, ConnectionString.Password, ConnectionString.LowColor, ConnectionString.HighColor, ConnectionString.Repository, ConnectionString.PVersion, ConnectionString.DebugMode, ConnectionString.WorkingDir, "", ConnectionString.Version, _ctimeout);
            host.Child = _libraryInfoZoomAxControl;
            gr_Regel_Analyse.Children.Add(host);

            // A new rule starts as type "Formel" with both thresholds at "0,00", written with a
            // comma as Regel_anzeigen writes them.
            if (_modus == EditierModus.Neu)
            {
                cb_Regel_Typ.SelectedItem = "Formel";
                tb_Rules_Threshold_low.Text = "0,00";
                tb_Rules_Threshhold_high.Text = "0,00";
            }
            else
            {
                Regel_anzeigen();
            }
            // WPF does not raise Unchecked for a box that starts unchecked. The handler is
            // therefore called once by hand, so the controls that depend on it match the initial
            // state.
            if (cb_Rules_Index.IsChecked != true)
            {
                cb_Regeln_Index_Unchecked(cb_Rules_Index, e);
            }
            // A date picker is usable only while its validity box is checked.
            // bu_Regel_Aktion_Click likewise ignores the date of an unchecked box.
            dp_Rules_validity_from.IsEnabled = cb_Rules_validity_from.IsChecked == true;
            dp_Rules_validity_to.IsEnabled = cb_Rules_validity_to.IsChecked == true;

            // Zuordnungen werden unter der Regelnummer gespeichert: nur beim Umdefinieren (siehe Konstruktor)
            if (_modus != EditierModus.Ändern)
            {
                cb_Rules_Mapping.IsEnabled = false;
                bu_Rules_Mapping.IsEnabled = false;
            }
            set_alert();
            // Id "0" marks a new or duplicated rule, which has no stored versions.
            if (!string.IsNullOrEmpty(DefinitionsInfo.Id) && DefinitionsInfo.Id != "0")
            {
                Historie_laden();
            }
            Geladen = "Ja";
        }

        // Die Stände der Regel aus Rules_History, der neueste zuerst: Dgr_Regeln_History_SelectionChanged vergleicht jeden Stand mit dem nächstälteren
        private void Historie_laden()
        {
            // The reader below accesses columns by position, so the order of this column list must
            // match the indexes 0 to 19 used for each field.
            string strsql = "SELECT [Definition], [Description], [Indexing], [Th_Low], [Th_High], [Alert], [Weight], [Valid_From], [Valid_To], [History_Base], [History], [Basis], [Dist_Group], [Origin], [Specification], [Dist_List], [Type], [Name], [Create_Date], [Create_User] FROM [Rules_History] WHERE [Rule_Id] = @id ORDER BY [Create_Date] DESC, [Rule_Hist_Id] DESC";
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor))
                {
                    conn.Open();
                    // If the timeout text is not a number, Convert.ToInt32 throws. That happens
                    // inside the try, so it is only logged and the history list stays empty.
                    using (SqlCommand objCmd = new SqlCommand(strsql, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) })
                    {
                        objCmd.Parameters.AddWithValue("@id", DefinitionsInfo.Id);
                        using (SqlDataReader rdr = objCmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                DateTime erstellt;
                                // A date that cannot be parsed leaves DateTime.MinValue as the
                                // version date.
                                DateTime.TryParse(rdr[18].ToString(), out erstellt);
                                string typ = rdr[16].ToString();
                                dgr_Regeln_History.Items.Add(new DefinitionsInfo
                                {
                                    // Bei Export-Regeln, Formeln und SQL sind die Hochkommas in der Tabelle ersetzt.
                                    Definition = typ == "Export" || typ == "Formel" || typ == "SQL" ? rdr[0].ToString().Replace(Convert.ToChar(208), '\'') : rdr[0].ToString(),
                                    Beschreibung = rdr[1].ToString(),
                                    Index = rdr[2].ToString(),
                                    ThLow = rdr[3].ToString() == "" ? 0 : Convert.ToDecimal(rdr[3]),
                                    ThHigh = rdr[4].ToString() == "" ? 0 : Convert.ToDecimal(rdr[4]),
                                    Alert = rdr[5].ToString(),
                                    Gewichtung = rdr[6].ToString() == "" ? 0 : Convert.ToInt32(rdr[6]),
                                    From = rdr[7].ToString(),
                                    To = rdr[8].ToString(),
                                    HistoryBasis = rdr[9].ToString(),
                                    HistoryEbene = rdr[10].ToString(),
                                    Bezug = rdr[11].ToString(),
                                    DistGroup = rdr[12].ToString(),
                                    Origin = rdr[13].ToString(),
                                    Specification = rdr[14].ToString(),
                                    DistributionList = rdr[15].ToString(),
                                    Typ = typ,
                                    Name = rdr[17].ToString(),
                                    Update_Date = erstellt,
                                    Update_User = rdr[19].ToString()
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in opening, reading or converting ends here. Rows added before the
                // failure stay in the list.
                Logging.Log("Can not open connection: " + ex + @" : " + strsql);
            }
        }

        // Die übergebene Regel in die Felder (Duplikat, Import, Umdefinieren).
        // Einstellungen ohne eigene Spalte stehen in Security, getrennt durch '°' (siehe bu_Regel_Aktion_Click).
        private void Regel_anzeigen()
        {
            // A rule without a type is shown as "Formel".
            string typ = DefinitionsInfo.Typ ?? "Formel";
            // The pieces match the order of string.Join in bu_Regel_Aktion_Click. Option returns
            // "" for missing pieces, so a short or empty Security string unchecks and clears the
            // later fields instead of failing.
            string[] optionen = (DefinitionsInfo.Security ?? "").Split('°');
            string Option(int i) => i < optionen.Length ? optionen[i] : "";

            tb_Regel_Name.Text = DefinitionsInfo.Name ?? "";
            tb_Regel_Beschreibung.Text = DefinitionsInfo.Beschreibung ?? "";
            tb_Regel_Feldname.Text = DefinitionsInfo.NameDb ?? "";
            Auswahl_setzen(cb_Regel_Typ, typ);
            if (typ == "Export")
            {
                // Piece 2 is the export function, such as "SQL". It is set before the output type
                // so that the handlers of the output type see it.
                Auswahl_setzen(cb_Regel_Funktion, Option(2));
            }
            if (typ == "Import" || typ == "Export" || typ == "Mail")
            {
                // neu wählen, damit cb_Rule_Export_Type_SelectionChanged die Felder der Ausgabeart einrichtet
                cb_Rule_Export_Type.SelectedIndex = -1;
                Auswahl_setzen(cb_Rule_Export_Type, DefinitionsInfo.Bezug);
                // If the stored output type is not in the list, the first entry is used, so the
                // fields of an output type are always set up for these types.
                if (cb_Rule_Export_Type.SelectedIndex < 0)
                {
                    cb_Rule_Export_Type.SelectedIndex = 0;
                }
            }
            else
            {
                Auswahl_setzen(cb_Regel_Tabelle, DefinitionsInfo.Tabelle);
            }
            tb_Regel_Definition.Text = DefinitionsInfo.Definition ?? "";

            switch (typ)
            {
                case "Formel":
                case "SQL":
                    Auswahl_setzen(cb_Bezug, DefinitionsInfo.Bezug);
                    break;
                case "Dublette":
                    Auswahl_setzen(cb_Rules_Genauigkeit, DefinitionsInfo.Bezug);
                    break;
                case "Metadata":
                    // The definition was saved as the selected functions, each followed by '°'.
                    // For example, "A°B°" gives "A", "B" and an empty piece, and only pieces that
                    // are list items are selected.
                    foreach (string funktion in tb_Regel_Definition.Text.Split('°'))
                    {
                        if (lv_Rules_Metadata.Items.Contains(funktion))
                        {
                            lv_Rules_Metadata.SelectedItems.Add(funktion);
                        }
                    }
                    break;
                case "ETL":
                    Auswahl_setzen(cb_Regel_Definition, DefinitionsInfo.Definition);
                    break;
                case "Import":
                    tb_Regel_FOX_File.Text = DefinitionsInfo.Definition ?? "";
                    if (cb_Rule_Export_Type.Text == "DQ-Attributsplit")
                    {
                        // For this output type the source text also fills the split fields.
                        Attributsplit_Felder(tb_Regel_FOX_File.Text);
                    }
                    break;
                case "Export":
                case "Mail":
                    tb_Regel_SQL_Zieldatei.Text = DefinitionsInfo.Tabelle ?? "";
                    tb_Regel_SQL_Vorlage.Text = DefinitionsInfo.NameDb ?? "";
                    break;
            }
            if (typ == "Dublette" || typ == "ETL" || typ == "Import" || typ == "Export")
            {
                // Pieces in save order: 0 phonetic, 1 batch, 3 separator, 4 format, 5 to 10 the
                // check boxes, 11 user, 12 coded password, 13 SQL, 14 metadata list. Piece 2 was
                // used above.
                Auswahl_setzen(cb_Rules_Phonetik, Option(0));
                cb_Rules_Batch_Import.IsChecked = Option(1) == "true";
                Auswahl_setzen(cb_Rule_Export_Format, Option(4));
                tb_Rules_Export_Format_Sep.Text = Option(3);
                cb_Rules_Append.IsChecked = Option(5) == "true";
                cb_Rules_Header.IsChecked = Option(6) == "true";
                cb_Rules_Tabelle_loeschen.IsChecked = Option(7) == "true";
                cb_Rules_Inhalt_loeschen.IsChecked = Option(8) == "true";
                cb_Rules_Mapping.IsChecked = Option(9) == "true";
                cb_Rules_Unicode.IsChecked = Option(10) == "true";
                tb_Rule_User.Text = Option(11);
                // Only a stored password longer than 18 characters is passed to Codierung.DeCode.
                // A shorter one leaves the box empty.
                pb_Rule_password.Password = Option(12).Length > 18 ? Codierung.DeCode(Option(12)) : "";
                tb_Regel_SQL.Text = Option(13);
                // Piece 14 was written by get_lv_Rules_Metadata(";"), so it is read back with the
                // same separator, and only for the "Ausnahmen" output type.
                if (Option(14) != "" && cb_Rule_Export_Type.Text == "Ausnahmen")
                {
                    gb_Rules_Metadata_fill(Option(14), ";");
                }
            }

            // The flags are stored as the text "true"/"false" or "yes"/"no". Any other value,
            // including null, leaves the box unchecked.
            cb_Rules_Active.IsChecked = DefinitionsInfo.Aktiv == "true";
            cb_Rules_Index.IsChecked = DefinitionsInfo.Index == "true";
            cb_Rules_undefined_zero.IsChecked = DefinitionsInfo.UndefinedZero == "true";
            cb_Rules_Multitable.IsChecked = DefinitionsInfo.Multitable == "yes";
            Auswahl_setzen(cb_Regeln_Gewichtung, DefinitionsInfo.Gewichtung.ToString());
            // Example: with "." as the culture's decimal separator, 1.5 is formatted as "1.50" and
            // shown as "1,50". bu_Regel_Aktion_Click performs the reverse replacement before
            // parsing.
            string komma = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            tb_Rules_Threshold_low.Text = DefinitionsInfo.ThLow.ToString("0.00").Replace(komma, ",");
            tb_Rules_Threshhold_high.Text = DefinitionsInfo.ThHigh.ToString("0.00").Replace(komma, ",");
            tb_Alert.Text = DefinitionsInfo.Alert ?? "";
            if (!string.IsNullOrEmpty(DefinitionsInfo.From))
            {
                cb_Rules_validity_from.IsChecked = true;
                dp_Rules_validity_from.Text = DefinitionsInfo.From;
            }
            if (!string.IsNullOrEmpty(DefinitionsInfo.To))
            {
                cb_Rules_validity_to.IsChecked = true;
                dp_Rules_validity_to.Text = DefinitionsInfo.To;
            }
            Auswahl_setzen(cb_Regeln_History_Ebene, DefinitionsInfo.HistoryEbene);
            Auswahl_setzen(cb_Regeln_History_Basis, DefinitionsInfo.HistoryBasis);
            tb_Regeln_Adressat.Text = DefinitionsInfo.DistGroup ?? "";
            Auswahl_setzen(cb_Regeln_Verursacher, DefinitionsInfo.Origin);
            // For Mail rules, Specification holds the attachment format (see the save path), not a
            // specification to select.
            if (typ != "Mail")
            {
                Auswahl_setzen(cb_Regeln_Spezifikation, DefinitionsInfo.Specification);
            }
            cb_Regeln_Verteiler.IsChecked = DefinitionsInfo.DistributionList == "yes";
            // Die Datenbank hält die Regelnummer, die Auswahl zeigt "Name (Regelnummer)"
            if (!string.IsNullOrEmpty(DefinitionsInfo.DependentRule))
            {
                // If no rule has that number, the field keeps its text. If several names are read,
                // the last one is shown.
                foreach (string name in Namen_lesen("SELECT [Name] FROM [Rules] WHERE [Rule_Id] = @wert0", DefinitionsInfo.DependentRule))
                {
                    tb_Rules_Specification_Rules_Adjust.Text = name + " (" + DefinitionsInfo.DependentRule + ")";
                }
            }
            cb_Rules_Flag_1.IsChecked = DefinitionsInfo.Flag1 == "true";
            cb_Rules_Flag_2.IsChecked = DefinitionsInfo.Flag2 == "true";
            cb_Rules_Flag_3.IsChecked = DefinitionsInfo.Flag3 == "true";
            la_Client.Content = DefinitionsInfo.ClientField ?? "";
        }

        private void bu_Regel_Abbrechen_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        // Import mehrerer Regeln: diese und alle folgenden auslassen (die Aufrufer prüfen Index == "ABBRUCH")
        private void bu_Regeln_import_abbrechen_Click(object sender, RoutedEventArgs e)
        {
            DefinitionsInfo.Index = "ABBRUCH";
            DialogResult = false;
            Close();
        }

        private void bu_Regel_Aktion_Click(object sender, RoutedEventArgs e)
        {
            string typ = Convert.ToString(cb_Regel_Typ.SelectedItem);
            string tabelle = cb_Regel_Tabelle.Text;
            string metafeld = "";
            string hinweis = "";
            // Collects the selected functions in list order, each followed by '°'. For example,
            // selecting A and B gives "A°B°". An empty result means nothing was selected.
            foreach (object funktion in lv_Rules_Metadata.Items)
            {
                if (lv_Rules_Metadata.SelectedItems.Contains(funktion))
                {
                    metafeld = metafeld + funktion + "°";
                }
            }

            // Each case sets only the first missing input it finds, and later checks run only
            // while hinweis is empty. The user therefore sees one message at a time and nothing is
            // saved.
            switch (typ)
            {
                case "":
                    hinweis = "Bitte wählen Sie den Regeltyp.";
                    break;
                case "Formel":
                case "SQL":
                case "Dublette":
                    if (tabelle == "")
                        hinweis = "Bitte wählen Sie eine Tabelle.";
                    else if (tb_Regel_Feldname.Text.Trim() == "")
                        hinweis = "Bitte geben Sie den Feldnamen an.";
                    else if (tb_Regel_Definition.Text.Trim() == "")
                        hinweis = "Bitte geben Sie die Definition an.";
                    break;
                case "Metadata":
                    if (tabelle == "")
                        hinweis = "Bitte wählen Sie eine Tabelle.";
                    else if (metafeld == "")
                        hinweis = "Bitte wählen Sie mindestens eine Funktion.";
                    break;
                case "ETL":
                    // ETL rules are not tied to a table, so they are stored with an empty table
                    // name.
                    tabelle = "";
                    if (cb_Regel_Definition.Text == "")
                        hinweis = "Bitte wählen Sie einen Job.";
                    break;
                case "Import":
                    // The target table gets the label's prefix, set to "DQ" in Window_Loaded. For
                    // example, "DQ" + "Kunden" gives "DQKunden".
                    tabelle = la_FOX_DQ.Content + tb_FOX_Table.Text;
                    if (tb_Regel_FOX_File.Text.Trim() == "")
                        hinweis = "Bitte geben Sie die Quelle an.";
                    else if (tb_FOX_Table.Text.Trim() == "")
                        hinweis = "Bitte geben Sie die Zieltabelle an.";
                    break;
                case "Export":
                    tabelle = tb_Regel_SQL_Zieldatei.Text;
                    if (tabelle.Trim() == "")
                        hinweis = "Bitte geben Sie die Zieldatei an.";
                    else if ((string)cb_Regel_Funktion.SelectedValue == "SQL" && !SqlPruefer.IstSqlErlaubt(tb_Regel_Definition.Text))
                        hinweis = "Das SQL-Statement enthält ungültige Anweisungen.\r\nErlaubt sind nur SELECT- und DELETE-Anweisungen.";
                    break;
                case "Mail":
                    tabelle = tb_Regel_SQL_Zieldatei.Text;
                    if (cb_Rule_Export_Type.Text == "Regelverletzungen" && tabelle == "")
                        hinweis = "Bitte wählen Sie die Tabellen.";
                    else if (cb_Rule_Export_Type.Text != "Regelverletzungen" && (tb_Regel_SQL_Vorlage.Text.IndexOf("@") == -1 || tb_Regel_SQL_Vorlage.Text.IndexOf(".") == -1))
                        hinweis = "Geben Sie bitte eine gültige Email-Adresse an.";
                    break;
            }
            if (hinweis == "" && tb_Regel_Name.Text.Trim() == "")
                hinweis = "Bitte geben Sie einen Namen für die Regel ein.";

            string komma = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            // The comma is turned into the culture's separator before parsing. Text that still
            // does not parse gives 0.
            decimal.TryParse(tb_Rules_Threshold_low.Text.Replace(",", komma), out decimal thLow);
            decimal.TryParse(tb_Rules_Threshhold_high.Text.Replace(",", komma), out decimal thHigh);
            // The threshold order is checked only when indexing is on.
            if (hinweis == "" && cb_Rules_Index.IsChecked == true && thLow > thHigh)
                hinweis = "Der untere Schwellwert darf nicht über dem oberen liegen.";
            // If either picker has no date, the comparison is false and no message is shown.
            if (hinweis == "" && cb_Rules_validity_from.IsChecked == true && cb_Rules_validity_to.IsChecked == true && dp_Rules_validity_from.SelectedDate > dp_Rules_validity_to.SelectedDate)
                hinweis = "Die Gültigkeit endet vor ihrem Beginn.";
            // Neue, duplizierte und importierte Regeln brauchen einen eigenen Namen; beim Umdefinieren bleibt er
            if (hinweis == "" && _modus != EditierModus.Ändern && Namen_lesen("SELECT [Rule_Id] FROM [Rules] WHERE [Name] = @wert0 AND [Table_Name] = @wert1 AND [Rule_Id] <> @wert2", tb_Regel_Name.Text.Trim(), tabelle, DefinitionsInfo.Id).Count > 0)
                hinweis = "Für diese Tabelle gibt es bereits eine Regel mit diesem Namen.\r\nBitte geben Sie einen anderen Namen ein.";
            if (hinweis != "")
            {
                MessageBox.Show(this, hinweis, "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            DefinitionsInfo.Typ = typ;
            DefinitionsInfo.Name = tb_Regel_Name.Text.Trim();
            DefinitionsInfo.Beschreibung = tb_Regel_Beschreibung.Text;
            DefinitionsInfo.Tabelle = tabelle;
            DefinitionsInfo.NameDb = tb_Regel_Feldname.Text.Trim();
            DefinitionsInfo.Definition = tb_Regel_Definition.Text;
            DefinitionsInfo.Bezug = cb_Bezug.Text;
            // Booleans are stored as lowercase "true"/"false", the form Regel_anzeigen compares
            // against.
            DefinitionsInfo.Aktiv = (cb_Rules_Active.IsChecked == true).ToString().ToLower();
            DefinitionsInfo.Index = (cb_Rules_Index.IsChecked == true).ToString().ToLower();
            DefinitionsInfo.UndefinedZero = (cb_Rules_undefined_zero.IsChecked == true).ToString().ToLower();
            DefinitionsInfo.Multitable = cb_Rules_Multitable.IsChecked == true ? "yes" : "no";
            int.TryParse(cb_Regeln_Gewichtung.Text, out int gewichtung);
            DefinitionsInfo.Gewichtung = gewichtung;
            DefinitionsInfo.ThLow = thLow;
            DefinitionsInfo.ThHigh = thHigh;
            DefinitionsInfo.Alert = tb_Alert.Text;
            // The date is stored as a short date in the current culture, and Regel_anzeigen writes
            // that text back into the picker.
            DefinitionsInfo.From = cb_Rules_validity_from.IsChecked == true ? dp_Rules_validity_from.SelectedDate?.ToShortDateString() ?? "" : "";
            DefinitionsInfo.To = cb_Rules_validity_to.IsChecked == true ? dp_Rules_validity_to.SelectedDate?.ToShortDateString() ?? "" : "";
            DefinitionsInfo.HistoryEbene = cb_Regeln_History_Ebene.Text;
            DefinitionsInfo.HistoryBasis = cb_Regeln_History_Basis.Text;
            DefinitionsInfo.DistGroup = tb_Regeln_Adressat.Text;
            DefinitionsInfo.Origin = cb_Regeln_Verursacher.Text;
            DefinitionsInfo.Specification = cb_Regeln_Spezifikation.Text;
            DefinitionsInfo.DistributionList = cb_Regeln_Verteiler.IsChecked == true ? "yes" : "no";
            DefinitionsInfo.DependentRule = tb_Rules_Specification_Rules_Adjust.Text;
            DefinitionsInfo.Flag1 = (cb_Rules_Flag_1.IsChecked == true).ToString().ToLower();
            DefinitionsInfo.Flag2 = (cb_Rules_Flag_2.IsChecked == true).ToString().ToLower();
            DefinitionsInfo.Flag3 = (cb_Rules_Flag_3.IsChecked == true).ToString().ToLower();
            DefinitionsInfo.ClientField = Convert.ToString(la_Client.Content);
            // These cases overwrite the general values set above. For example, a duplicate rule
            // keeps its accuracy in Bezug instead of cb_Bezug.
            switch (typ)
            {
                case "Dublette":
                    DefinitionsInfo.Bezug = cb_Rules_Genauigkeit.Text;
                    break;
                case "Metadata":
                    DefinitionsInfo.Definition = metafeld;
                    break;
                case "ETL":
                    DefinitionsInfo.Definition = cb_Regel_Definition.Text;
                    break;
                case "Import":
                    DefinitionsInfo.Definition = tb_Regel_FOX_File.Text;
                    DefinitionsInfo.Bezug = cb_Rule_Export_Type.Text;
                    break;
                case "Export":
                case "Mail":
                    DefinitionsInfo.NameDb = tb_Regel_SQL_Vorlage.Text;
                    DefinitionsInfo.Bezug = cb_Rule_Export_Type.Text;
                    if (typ == "Mail")
                    {
                        // wie in cb_Rule_Export_Type_SelectionChanged: das Format des Anhangs steht in Specification
                        DefinitionsInfo.Specification = cb_Rule_Export_Format.Visibility == Visibility.Visible ? cb_Rule_Export_Format.Text : "";
                    }
                    break;
            }
            // Only these four types rebuild Security. For the other types, the value that came in
            // with DefinitionsInfo stays unchanged.
            if (typ == "Dublette" || typ == "ETL" || typ == "Import" || typ == "Export")
            {
                // The order of these 15 pieces is the index layout Regel_anzeigen reads with
                // Option(0) to Option(14). A new piece must be appended at the end to keep stored
                // rules readable. The password is stored through Codierung.Code.
                DefinitionsInfo.Security = string.Join("°", cb_Rules_Phonetik.Text, (cb_Rules_Batch_Import.IsChecked == true).ToString().ToLower(), cb_Regel_Funktion.Text,
                    tb_Rules_Export_Format_Sep.Text, cb_Rule_Export_Format.Text, (cb_Rules_Append.IsChecked == true).ToString().ToLower(), (cb_Rules_Header.IsChecked == true).ToString().ToLower(),
                    (cb_Rules_Tabelle_loeschen.IsChecked == true).ToString().ToLower(), (cb_Rules_Inhalt_loeschen.IsChecked == true).ToString().ToLower(),
                    (cb_Rules_Mapping.IsChecked == true).ToString().ToLower(), (cb_Rules_Unicode.IsChecked == true).ToString().ToLower(),
                    tb_Rule_User.Text, Codierung.Code(pb_Rule_password.Password), tb_Regel_SQL.Text, get_lv_Rules_Metadata(";"));
            }

            // True tells the caller to take the filled DefinitionsInfo. Both cancel buttons set
            // false instead.
            DialogResult = true;
            Close();
        }
    }
}

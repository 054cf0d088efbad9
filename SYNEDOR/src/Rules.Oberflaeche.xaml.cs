/*
 * Builds the rule editor window's control tree in code rather than markup. The window holds a
 * TabControl with four tabs: Definition, Optionen, Analyse and Historie. InitializeComponent
 * creates every control, stores it in an internal field and attaches event handlers defined
 * elsewhere in the partial class. Add places each control by looking at its panel's logical
 * parent, so each container's Content must be assigned before the first Add into it. Controls then
 * appear in creation order.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Forms.DataVisualization.Charting;
using Microsoft.Win32;
using System.Xml.Xsl;
using Color = System.Windows.Media.Color;
using ComboBox = System.Windows.Controls.ComboBox;
using TabControl = System.Windows.Controls.TabControl;
using Label = System.Windows.Controls.Label;
using DataGrid = System.Windows.Controls.DataGrid;
using Font = System.Drawing.Font;
using ListBox = System.Windows.Controls.ListBox;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;
using Window = System.Windows.Window;
using RadioButton = System.Windows.Controls.RadioButton;
using Grid = System.Windows.Controls.Grid;

namespace SYNEDOR
{
    public partial class Rules : Window
    {
        private enum EditierModus
        {
            Neu = 0,
            Ändern = 1,
            Duplikat = 2
        }

        /// <summary>
        /// Refers to the window itself. InitializeComponent assigns it and subscribes Window_Loaded
        /// through it.
        /// </summary>
        internal Rules wi_Rules;
        internal Grid gr_Rules;
        internal TabControl tc_Rules;
        internal TabItem ti_Definition;
        internal Grid gr_Definition;
        /// <summary>
        /// Created first on the Definition tab, so it leads that tab's wrap order even though its
        /// button bu_Regel_SQL_Zieldatei is created much later.
        /// </summary>
        internal TextBox tb_Regel_SQL_Zieldatei;
        internal Button bu_Regel_Abbrechen;
        internal Button bu_Regel_Testen;
        internal Button bu_Regel_Aktion;
        internal Label la_Regel_Name;
        internal Label la_Regeln_Typ;
        internal TextBox tb_Regel_Name;
        internal ComboBox cb_Regel_Typ;
        internal Label la_Regel_Feldname;
        internal TextBox tb_Regel_Feldname;
        internal Label la_Regel_Tabelle;
        internal ComboBox cb_Regel_Tabelle;
        internal Label la_Regel_Beschreibung;
        internal TextBox tb_Regel_Beschreibung;
        internal Label la_Regel_Definition;
        /// <summary>
        /// Despite the gr_ prefix this is a GroupBox. Its ListView is set as Content directly
        /// instead of going through Add.
        /// </summary>
        internal GroupBox gr_Regel_Felder;
        internal ListView lv_Regel_Felder;
        internal CheckBox cb_Rules_Index;
        internal TextBox tb_Regel_Definition;
        internal ComboBox cb_Regel_Definition;
        internal Label la_Regeln_Gewichtung;
        internal ComboBox cb_Regeln_Gewichtung;
        internal CheckBox cb_Rules_Active;
        internal GroupBox gb_Regeln_Kategorien;
        internal ListView lv_Regeln_Kategorien;
        internal Label la_Bezug;
        internal ComboBox cb_Bezug;
        internal TextBox tb_Regel_FOX_File;
        internal Button bu_Regel_Select_FOX_File;
        internal Label la_FOX_DQ;
        internal TextBox tb_FOX_Table;
        internal TextBlock tb_regel_Hinweis;
        internal CheckBox cb_Rules_undefined_zero;
        internal Button bu_Regel_SQL_Zieldatei;
        internal TextBox tb_Regel_SQL_Vorlage;
        internal Button bu_Regel_SQL_Vorlage;
        internal Button bu_Regel_SQL_Vorlage_Delete;
        internal CheckBox cb_Rules_Mapping;
        internal Button bu_Rules_Mapping;
        internal CheckBox cb_Rules_Tabelle_loeschen;
        internal CheckBox cb_Rules_Inhalt_loeschen;
        internal CheckBox cb_Rules_Unicode;
        internal Button bu_Regeln_import_abbrechen;
        internal GroupBox gb_Rules_Export;
        internal Grid gr_Rules_Export;
        internal ComboBox cb_Rule_Export_Type;
        internal ComboBox cb_Rule_Export_Format;
        internal Label la_Rules_Export_Format_Sep;
        internal TextBox tb_Rules_Export_Format_Sep;
        internal Label la_Rules_Genauigkeit;
        internal ComboBox cb_Rules_Genauigkeit;
        internal GroupBox gb_Rules_Metadata;
        internal ListView lv_Rules_Metadata;
        internal GroupBox gb_Rule_threshhold;
        internal Grid gr_Rules_threshhold;
        internal Label la_Rules_Threshhold_low;
        internal Label la_Rules_Threshhold_high;
        internal TextBox tb_Rules_Threshold_low;
        internal TextBox tb_Rules_Threshhold_high;
        internal Button bu_Rules_Threshhold_low_up;
        internal Button bu_Rules_Threshhold_low_down;
        internal Button bu_Rules_Threshhold_high_up;
        internal Button bu_Rules_Threshhold_high_down;
        internal Button bu_rules_alert;
        internal TextBox tb_Alert;
        internal ComboBox cb_Regel_Funktion;
        internal CheckBox cb_Rules_Batch_Import;
        internal GroupBox gb_Rules_validity;
        internal CheckBox cb_Rules_validity_from;
        internal CheckBox cb_Rules_validity_to;
        /// <summary>
        /// Both date pickers sit in a grid held only in a local variable, inside gb_Rules_validity
        /// after the two check boxes.
        /// </summary>
        internal DatePicker dp_Rules_validity_from;
        internal DatePicker dp_Rules_validity_to;
        internal Button bu_rules_exceptions;
        internal Label la_Rules_Phonetik;
        internal ComboBox cb_Rules_Phonetik;
        internal Button bu_Rules_List_Up;
        internal Button bu_Rules_List_Down;
        internal CheckBox cb_Rules_Header;
        internal CheckBox cb_Rules_Append;
        internal Button bu_rules_sql_wizard;
        internal CheckBox cb_Rules_Multitable;
        internal GroupBox gb_Rule_Login;
        internal Label la_Rule_User;
        internal Label la_Rule_password;
        internal TextBox tb_Rule_User;
        /// <summary>
        /// Lives in the local login grid of gb_Rule_Login, next to tb_Rule_User.
        /// </summary>
        internal PasswordBox pb_Rule_password;
        internal TextBox tb_Regel_SQL;
        internal Label la_Rule_SQL;
        internal CheckBox cb_Client;
        internal Label la_Client;
        internal TabItem ti_Rules_Options;
        internal Grid gr_Rules_Options;
        internal GroupBox gb_Rule_Dependencies;
        internal Grid gr_Rule_Dependencies;
        internal Label la_Rule_Specification_Dependencies;
        internal ListBox lb_Rules_Specification_Rules;
        internal Label la_Rules_Specification_Rules;
        internal Label la_Rules_Specification_Depending_Rules;
        internal Button bu_Rule_Specification_Dependencies_Adjust;
        internal Button bu_Rule_Specification_Dependencies_Release;
        internal TextBox tb_Rules_Specification_Rules_Adjust;
        internal GroupBox gb_Rules_Histroy;
        internal Grid gr_Rules_Histroy;
        internal Label la_Regeln_History_Ebene;
        internal ComboBox cb_Regeln_History_Ebene;
        internal Label la_Regeln_History_Basis;
        internal ComboBox cb_Regeln_History_Basis;
        internal GroupBox gb_Rules_Workflow;
        internal Grid gr_Rules_Workflow;
        internal Label la_Regeln_Adressat;
        internal TextBox tb_Regeln_Adressat;
        internal Label la_Regeln_Verursacher;
        internal ComboBox cb_Regeln_Verursacher;
        internal Label la_Regeln_Spezifikation;
        internal ComboBox cb_Regeln_Spezifikation;
        internal CheckBox cb_Regeln_Verteiler;
        internal GroupBox gb_Rules_Flags;
        /// <summary>
        /// Despite its name, this grid holds the three flag check boxes of gb_Rules_Flags, not
        /// history settings.
        /// </summary>
        internal Grid gr_Rules_Histroy1;
        internal CheckBox cb_Rules_Flag_1;
        internal CheckBox cb_Rules_Flag_2;
        internal CheckBox cb_Rules_Flag_3;
        internal TabItem ti_Rules_Analyse;
        /// <summary>
        /// Receives no children in InitializeComponent, so the Analyse tab shows an empty grid.
        /// </summary>
        internal Grid gr_Regel_Analyse;
        internal TabItem ti_Rules_History;
        internal Grid gr_Regel_History;
        /// <summary>
        /// First control on the Historie tab. The h_ labels and boxes that follow are added to the
        /// same scrolling WrapPanel after it.
        /// </summary>
        internal DataGrid dgr_Regeln_History;
        internal Label la_h_bemerkung;
        internal TextBox tb_h_bemerkung;
        internal TextBox tb_h_definition;
        internal Label la_h_definition;
        internal Label la_h_thlow;
        internal CheckBox cb_h_index;
        internal TextBox tb_h_lower;
        internal Label la_h_thupper;
        internal TextBox tb_h_upper;
        internal Label la_h_Alert;
        internal TextBox tb_h_alert;
        internal Label la_h_weight;
        internal TextBox tb_h_weight;
        internal Label la_h_gueltigkeit;
        internal Label la_h_validfrom;
        internal Label la_h_validto;
        internal TextBox tb_h_from;
        internal TextBox tb_h_to;
        internal Label la_h_history;
        internal Label la_h_history_level;
        internal TextBox tb_h_history_level;
        internal Label la_h_history_basis;
        internal TextBox tb_h_history_basis;
        internal Label la_h_dimension;
        internal TextBox tb_h_dimension;
        internal Label la_h_origin;
        internal Label la_h_workflow_Copy;
        internal Label la_h_adressat_Copy;
        internal TextBox tb_h_adressat;
        internal CheckBox cb_h_gruppe;
        internal Label la_h_specifikation;
        internal TextBox tb_h_origin;
        internal TextBox tb_h_specifikation;
        /// <summary>
        /// Last control created, so it ends the Historie tab's wrap order.
        /// </summary>
        internal Button bu_rules_clipboard;

        // Die Elemente eines Bereichs stehen nacheinander in einem WrapPanel, eine Registerkarte rollt senkrecht
        private static T Add<T>(Panel parent, T element) where T : UIElement
        {
            // A panel that is directly the window's content, here only gr_Rules, takes the element
            // as a plain child. The TabControl therefore fills the root grid with no wrapper
            // around it.
            if (parent.Parent is Window)
            {
                parent.Children.Add(element);
                return element;
            }
            // The first Add to any other panel creates the one WrapPanel that every later element
            // goes into. For a panel that is a TabItem's content, that WrapPanel is wrapped in a
            // ScrollViewer with an automatic vertical bar. For example, gr_Definition scrolls,
            // while gr_Rules_Export inside a GroupBox gets a bare WrapPanel. A panel whose Parent
            // is still null at this point also gets a bare WrapPanel.
            if (parent.Children.Count == 0)
            {
                var reihe = new WrapPanel();
                parent.Children.Add(parent.Parent is TabItem ? new ScrollViewer { Content = reihe, VerticalScrollBarVisibility = ScrollBarVisibility.Auto } : (UIElement)reihe);
            }
            // The cast expects Children[0] to be the wrapper created above, either a ScrollViewer
            // around a Panel or the Panel itself. No other child may take index 0.
            var ziel = parent.Children[0] is ScrollViewer rolle ? (Panel)rolle.Content : (Panel)parent.Children[0];
            // The element is returned unchanged, so callers can create, store and wire a control
            // in one statement.
            ziel.Children.Add(element);
            return element;
        }

        /// <summary>
        /// Order matters here. gr_Rules becomes the window's Content before the TabControl is
        /// added, so Add sees a Window parent. Each tab grid and group grid is assigned as Content
        /// before its first Add, so Add picks the scrolling or plain wrapper from the right parent.
        /// If Content were assigned afterwards, a tab would keep a non-scrolling WrapPanel. The
        /// ListViews inside GroupBoxes bypass Add and fill the box directly. Handlers are attached
        /// right after each control is created, before the window is shown.
        /// </summary>
        private void InitializeComponent()
        {
            wi_Rules = this;
            wi_Rules.Loaded += Window_Loaded;

            gr_Rules = new Grid();
            Content = gr_Rules;
            tc_Rules = Add(gr_Rules, new TabControl());

            // Definition
            ti_Definition = new TabItem();
            ti_Definition.Header = "Definition";
            tc_Rules.Items.Add(ti_Definition);
            gr_Definition = new Grid();
            ti_Definition.Content = gr_Definition;

            tb_Regel_SQL_Zieldatei = Add(gr_Definition, new TextBox());
            bu_Regel_Abbrechen = Add(gr_Definition, new Button());
            bu_Regel_Abbrechen.Click += bu_Regel_Abbrechen_Click;
            bu_Regel_Testen = Add(gr_Definition, new Button());
            bu_Regel_Testen.Click += bu_Regel_Testen_Click;
            bu_Regel_Aktion = Add(gr_Definition, new Button());
            bu_Regel_Aktion.Click += bu_Regel_Aktion_Click;
            la_Regel_Name = Add(gr_Definition, new Label());
            la_Regeln_Typ = Add(gr_Definition, new Label());
            tb_Regel_Name = Add(gr_Definition, new TextBox());
            cb_Regel_Typ = Add(gr_Definition, new ComboBox());
            cb_Regel_Typ.SelectionChanged += cb_Regel_Typ_SelectionChanged;
            la_Regel_Feldname = Add(gr_Definition, new Label());
            tb_Regel_Feldname = Add(gr_Definition, new TextBox());
            la_Regel_Tabelle = Add(gr_Definition, new Label());
            cb_Regel_Tabelle = Add(gr_Definition, new ComboBox());
            cb_Regel_Tabelle.SelectionChanged += cb_Regel_Tabelle_SelectionChanged;
            la_Regel_Beschreibung = Add(gr_Definition, new Label());
            tb_Regel_Beschreibung = Add(gr_Definition, new TextBox());
            la_Regel_Definition = Add(gr_Definition, new Label());

            gr_Regel_Felder = Add(gr_Definition, new GroupBox());
            lv_Regel_Felder = new ListView();
            gr_Regel_Felder.Content = lv_Regel_Felder;
            lv_Regel_Felder.MouseDoubleClick += lv_Regel_Felder_MouseDoubleClick;
            lv_Regel_Felder.SelectionChanged += lv_Regel_Felder_SelectionChanged;

            cb_Rules_Index = Add(gr_Definition, new CheckBox());
            cb_Rules_Index.Checked += cb_Regeln_Index_Checked;
            cb_Rules_Index.Unchecked += cb_Regeln_Index_Unchecked;
            tb_Regel_Definition = Add(gr_Definition, new TextBox());
            cb_Regel_Definition = Add(gr_Definition, new ComboBox());
            la_Regeln_Gewichtung = Add(gr_Definition, new Label());
            cb_Regeln_Gewichtung = Add(gr_Definition, new ComboBox());
            cb_Rules_Active = Add(gr_Definition, new CheckBox());
            cb_Rules_Active.Unchecked += cb_Rules_Active_Unchecked;

            gb_Regeln_Kategorien = Add(gr_Definition, new GroupBox());
            lv_Regeln_Kategorien = new ListView();
            gb_Regeln_Kategorien.Content = lv_Regeln_Kategorien;

            la_Bezug = Add(gr_Definition, new Label());
            cb_Bezug = Add(gr_Definition, new ComboBox());
            tb_Regel_FOX_File = Add(gr_Definition, new TextBox());
            bu_Regel_Select_FOX_File = Add(gr_Definition, new Button());
            bu_Regel_Select_FOX_File.Click += bu_Regel_Select_FOX_File_Click;
            la_FOX_DQ = Add(gr_Definition, new Label());
            tb_FOX_Table = Add(gr_Definition, new TextBox());
            tb_regel_Hinweis = Add(gr_Definition, new TextBlock());
            cb_Rules_undefined_zero = Add(gr_Definition, new CheckBox());
            bu_Regel_SQL_Zieldatei = Add(gr_Definition, new Button());
            bu_Regel_SQL_Zieldatei.Click += bu_Regel_SQL_Zieldatei_Click;
            tb_Regel_SQL_Vorlage = Add(gr_Definition, new TextBox());
            bu_Regel_SQL_Vorlage = Add(gr_Definition, new Button());
            bu_Regel_SQL_Vorlage.Click += bu_Regel_SQL_Vorlage_Click;
            bu_Regel_SQL_Vorlage_Delete = Add(gr_Definition, new Button());
            bu_Regel_SQL_Vorlage_Delete.Click += bu_Regel_SQL_Vorlage_Delete_Click;
            cb_Rules_Mapping = Add(gr_Definition, new CheckBox());
            cb_Rules_Mapping.Checked += cb_Rules_Mapping_Checked;
            cb_Rules_Mapping.Unchecked += cb_Rules_Mapping_UnChecked;
            bu_Rules_Mapping = Add(gr_Definition, new Button());
            bu_Rules_Mapping.Click += bu_Rules_Mapping_Click;
            cb_Rules_Tabelle_loeschen = Add(gr_Definition, new CheckBox());
            cb_Rules_Inhalt_loeschen = Add(gr_Definition, new CheckBox());
            cb_Rules_Unicode = Add(gr_Definition, new CheckBox());
            bu_Regeln_import_abbrechen = Add(gr_Definition, new Button());
            bu_Regeln_import_abbrechen.Click += bu_Regeln_import_abbrechen_Click;

            gb_Rules_Export = Add(gr_Definition, new GroupBox());
            gr_Rules_Export = new Grid();
            gb_Rules_Export.Content = gr_Rules_Export;
            cb_Rule_Export_Type = Add(gr_Rules_Export, new ComboBox());
            cb_Rule_Export_Type.SelectionChanged += cb_Rule_Export_Type_SelectionChanged;
            cb_Rule_Export_Format = Add(gr_Rules_Export, new ComboBox());
            cb_Rule_Export_Format.SelectionChanged += cb_Rule_Export_Format_SelectionChanged;
            la_Rules_Export_Format_Sep = Add(gr_Rules_Export, new Label());
            tb_Rules_Export_Format_Sep = Add(gr_Rules_Export, new TextBox());
            la_Rules_Genauigkeit = Add(gr_Rules_Export, new Label());
            cb_Rules_Genauigkeit = Add(gr_Rules_Export, new ComboBox());

            gb_Rules_Metadata = Add(gr_Definition, new GroupBox());
            lv_Rules_Metadata = new ListView();
            gb_Rules_Metadata.Content = lv_Rules_Metadata;

            gb_Rule_threshhold = Add(gr_Definition, new GroupBox());
            gr_Rules_threshhold = new Grid();
            gb_Rule_threshhold.Content = gr_Rules_threshhold;
            la_Rules_Threshhold_low = Add(gr_Rules_threshhold, new Label());
            la_Rules_Threshhold_high = Add(gr_Rules_threshhold, new Label());
            tb_Rules_Threshold_low = Add(gr_Rules_threshhold, new TextBox());
            tb_Rules_Threshold_low.LostFocus += tb_Rules_Threshold_low_LostFocus;
            tb_Rules_Threshhold_high = Add(gr_Rules_threshhold, new TextBox());
            tb_Rules_Threshhold_high.LostFocus += tb_Rules_Threshhold_high_LostFocus;
            bu_Rules_Threshhold_low_up = Add(gr_Rules_threshhold, new Button());
            bu_Rules_Threshhold_low_up.Click += bu_Rules_Threshhold_low_up_Click;
            bu_Rules_Threshhold_low_down = Add(gr_Rules_threshhold, new Button());
            bu_Rules_Threshhold_low_down.Click += bu_Rules_Threshhold_low_down_Click;
            bu_Rules_Threshhold_high_up = Add(gr_Rules_threshhold, new Button());
            bu_Rules_Threshhold_high_up.Click += bu_Rules_Threshhold_high_up_Click;
            bu_Rules_Threshhold_high_down = Add(gr_Rules_threshhold, new Button());
            bu_Rules_Threshhold_high_down.Click += bu_Rules_Threshhold_high_down_Click;
            bu_rules_alert = Add(gr_Rules_threshhold, new Button());
            bu_rules_alert.Click += bu_Rules_Alert_Click;
            tb_Alert = Add(gr_Rules_threshhold, new TextBox());

            cb_Regel_Funktion = Add(gr_Definition, new ComboBox());
            cb_Regel_Funktion.SelectionChanged += cb_Regel_Funktion_SelectionChanged;
            cb_Rules_Batch_Import = Add(gr_Definition, new CheckBox());

            gb_Rules_validity = Add(gr_Definition, new GroupBox());
            var validityGrid = new Grid();
            gb_Rules_validity.Content = validityGrid;
            cb_Rules_validity_from = Add(validityGrid, new CheckBox());
            cb_Rules_validity_from.Checked += cb_Rules_validity_from_Checked;
            cb_Rules_validity_from.Unchecked += cb_Rules_validity_from_Unchecked;
            cb_Rules_validity_to = Add(validityGrid, new CheckBox());
            cb_Rules_validity_to.Checked += cb_Rules_validity_to_Checked;
            cb_Rules_validity_to.Unchecked += cb_Rules_validity_to_Unchecked;
            dp_Rules_validity_from = Add(validityGrid, new DatePicker());
            dp_Rules_validity_to = Add(validityGrid, new DatePicker());

            bu_rules_exceptions = Add(gr_Definition, new Button());
            bu_rules_exceptions.Click += bu_rules_exceptions_Click;
            la_Rules_Phonetik = Add(gr_Definition, new Label());
            cb_Rules_Phonetik = Add(gr_Definition, new ComboBox());
            bu_Rules_List_Up = Add(gr_Definition, new Button());
            bu_Rules_List_Up.Click += bu_Rules_List_Up_Click;
            bu_Rules_List_Down = Add(gr_Definition, new Button());
            bu_Rules_List_Down.Click += bu_Rules_List_Down_Click;
            cb_Rules_Header = Add(gr_Definition, new CheckBox());
            cb_Rules_Append = Add(gr_Definition, new CheckBox());
            bu_rules_sql_wizard = Add(gr_Definition, new Button());
            bu_rules_sql_wizard.Click += bu_rules_sql_wizard_Click;
            cb_Rules_Multitable = Add(gr_Definition, new CheckBox());

            gb_Rule_Login = Add(gr_Definition, new GroupBox());
            var loginGrid = new Grid();
            gb_Rule_Login.Content = loginGrid;
            la_Rule_User = Add(loginGrid, new Label());
            la_Rule_password = Add(loginGrid, new Label());
            tb_Rule_User = Add(loginGrid, new TextBox());
            pb_Rule_password = Add(loginGrid, new PasswordBox());

            tb_Regel_SQL = Add(gr_Definition, new TextBox());
            la_Rule_SQL = Add(gr_Definition, new Label());
            cb_Client = Add(gr_Definition, new CheckBox());
            cb_Client.Checked += cb_Client_Checked;
            cb_Client.Unchecked += cb_Client_Unchecked;
            la_Client = Add(gr_Definition, new Label());

            // Options
            ti_Rules_Options = new TabItem();
            ti_Rules_Options.Header = "Optionen";
            tc_Rules.Items.Add(ti_Rules_Options);
            gr_Rules_Options = new Grid();
            ti_Rules_Options.Content = gr_Rules_Options;

            gb_Rule_Dependencies = Add(gr_Rules_Options, new GroupBox());
            gr_Rule_Dependencies = new Grid();
            gb_Rule_Dependencies.Content = gr_Rule_Dependencies;
            la_Rule_Specification_Dependencies = Add(gr_Rule_Dependencies, new Label());
            lb_Rules_Specification_Rules = Add(gr_Rule_Dependencies, new ListBox());
            la_Rules_Specification_Rules = Add(gr_Rule_Dependencies, new Label());
            la_Rules_Specification_Depending_Rules = Add(gr_Rule_Dependencies, new Label());
            bu_Rule_Specification_Dependencies_Adjust = Add(gr_Rule_Dependencies, new Button());
            bu_Rule_Specification_Dependencies_Adjust.Click += bu_Rule_Specification_Dependencies_Adjust_Click;
            bu_Rule_Specification_Dependencies_Release = Add(gr_Rule_Dependencies, new Button());
            bu_Rule_Specification_Dependencies_Release.Click += bu_Rule_Specification_Dependencies_Release_Click;
            tb_Rules_Specification_Rules_Adjust = Add(gr_Rule_Dependencies, new TextBox());

            gb_Rules_Histroy = Add(gr_Rules_Options, new GroupBox());
            gr_Rules_Histroy = new Grid();
            gb_Rules_Histroy.Content = gr_Rules_Histroy;
            la_Regeln_History_Ebene = Add(gr_Rules_Histroy, new Label());
            cb_Regeln_History_Ebene = Add(gr_Rules_Histroy, new ComboBox());
            la_Regeln_History_Basis = Add(gr_Rules_Histroy, new Label());
            cb_Regeln_History_Basis = Add(gr_Rules_Histroy, new ComboBox());
            cb_Regeln_History_Basis.SelectionChanged += cb_Regeln_History_Basis_SelectionChanged;

            gb_Rules_Workflow = Add(gr_Rules_Options, new GroupBox());
            gr_Rules_Workflow = new Grid();
            gb_Rules_Workflow.Content = gr_Rules_Workflow;
            la_Regeln_Adressat = Add(gr_Rules_Workflow, new Label());
            tb_Regeln_Adressat = Add(gr_Rules_Workflow, new TextBox());
            la_Regeln_Verursacher = Add(gr_Rules_Workflow, new Label());
            cb_Regeln_Verursacher = Add(gr_Rules_Workflow, new ComboBox());
            la_Regeln_Spezifikation = Add(gr_Rules_Workflow, new Label());
            cb_Regeln_Spezifikation = Add(gr_Rules_Workflow, new ComboBox());
            cb_Regeln_Verteiler = Add(gr_Rules_Workflow, new CheckBox());

            gb_Rules_Flags = Add(gr_Rules_Options, new GroupBox());
            gr_Rules_Histroy1 = new Grid();
            gb_Rules_Flags.Content = gr_Rules_Histroy1;
            cb_Rules_Flag_1 = Add(gr_Rules_Histroy1, new CheckBox());
            cb_Rules_Flag_2 = Add(gr_Rules_Histroy1, new CheckBox());
            cb_Rules_Flag_3 = Add(gr_Rules_Histroy1, new CheckBox());

            // Analyse
            ti_Rules_Analyse = new TabItem();
            ti_Rules_Analyse.Header = "Analyse";
            tc_Rules.Items.Add(ti_Rules_Analyse);
            gr_Regel_Analyse = new Grid();
            ti_Rules_Analyse.Content = gr_Regel_Analyse;

            // History
            ti_Rules_History = new TabItem();
            ti_Rules_History.Header = "Historie";
            tc_Rules.Items.Add(ti_Rules_History);
            gr_Regel_History = new Grid();
            ti_Rules_History.Content = gr_Regel_History;

            dgr_Regeln_History = Add(gr_Regel_History, new DataGrid());
            dgr_Regeln_History.SelectionChanged += Dgr_Regeln_History_SelectionChanged;
            la_h_bemerkung = Add(gr_Regel_History, new Label());
            tb_h_bemerkung = Add(gr_Regel_History, new TextBox());
            tb_h_definition = Add(gr_Regel_History, new TextBox());
            la_h_definition = Add(gr_Regel_History, new Label());
            la_h_thlow = Add(gr_Regel_History, new Label());
            cb_h_index = Add(gr_Regel_History, new CheckBox());
            tb_h_lower = Add(gr_Regel_History, new TextBox());
            la_h_thupper = Add(gr_Regel_History, new Label());
            tb_h_upper = Add(gr_Regel_History, new TextBox());
            la_h_Alert = Add(gr_Regel_History, new Label());
            tb_h_alert = Add(gr_Regel_History, new TextBox());
            la_h_weight = Add(gr_Regel_History, new Label());
            tb_h_weight = Add(gr_Regel_History, new TextBox());
            la_h_gueltigkeit = Add(gr_Regel_History, new Label());
            la_h_validfrom = Add(gr_Regel_History, new Label());
            la_h_validto = Add(gr_Regel_History, new Label());
            tb_h_from = Add(gr_Regel_History, new TextBox());
            tb_h_to = Add(gr_Regel_History, new TextBox());
            la_h_history = Add(gr_Regel_History, new Label());
            la_h_history_level = Add(gr_Regel_History, new Label());
            tb_h_history_level = Add(gr_Regel_History, new TextBox());
            la_h_history_basis = Add(gr_Regel_History, new Label());
            tb_h_history_basis = Add(gr_Regel_History, new TextBox());
            la_h_dimension = Add(gr_Regel_History, new Label());
            tb_h_dimension = Add(gr_Regel_History, new TextBox());
            la_h_origin = Add(gr_Regel_History, new Label());
            la_h_workflow_Copy = Add(gr_Regel_History, new Label());
            la_h_adressat_Copy = Add(gr_Regel_History, new Label());
            tb_h_adressat = Add(gr_Regel_History, new TextBox());
            cb_h_gruppe = Add(gr_Regel_History, new CheckBox());
            la_h_specifikation = Add(gr_Regel_History, new Label());
            tb_h_origin = Add(gr_Regel_History, new TextBox());
            tb_h_specifikation = Add(gr_Regel_History, new TextBox());
            bu_rules_clipboard = Add(gr_Regel_History, new Button());
            bu_rules_clipboard.Click += bu_rules_clipboard_Click;
        }
    }

}

/*
 * Builds the entire page in code rather than markup. Every control is an internal field created at
 * its declaration, and InitializeComponent places them into a tab control with nine tabs and
 * subscribes handlers defined in the other parts of MainPage. Each tab grid and each nested button
 * grid gets its controls through AddChildren. AddChildren flows them into a WrapPanel and adds a
 * vertical ScrollViewer only when the grid is directly a tab's content, so each TabItem's Content
 * is assigned before that tab's AddChildren call. The Jobs tab works differently: JobsAnbinden
 * creates RelayCommands, attaches them to images through BildBefehl and to buttons, and builds
 * tree and list templates. Their path-based bindings resolve against the page's DataContext, which
 * must offer JobTypes, UnassignedRules and Categories.
 */
#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using SYNEDOR.Converters;
using SYNEDOR.ViewModels;

#endregion

namespace SYNEDOR
{
    public partial class MainPage : Page
    {
        #region Oberfläche

        /// <summary>
        /// Becomes the page's Content and holds a single DockPanel: bu_help docked at the top, and
        /// tc_Main, added last, filling the remaining space.
        /// </summary>
        internal Grid gr_MainGrid = new Grid();
        /// <summary>
        /// Tabs appear in the order InitializeComponent adds them: Übersicht, Tabellen, Regeln,
        /// Jobs, Kategorien, Analyse, Dataset, Konfiguration, Administration.
        /// </summary>
        internal TabControl tc_Main = new TabControl();

        // Übersicht
        internal TabItem ti_Uebersicht = new TabItem();
        /// <summary>
        /// Assigned as ti_Uebersicht's Content before its children are added, so AddChildren sees a
        /// TabItem parent and wraps the controls in a vertical ScrollViewer; the other tab-level
        /// grids follow the same order.
        /// </summary>
        internal Grid gr_uebersicht = new Grid();
        internal Label la_Uebersicht_Anzahl_Tabellen = new Label();
        internal Label la_Uebersicht_anz_Tabellen = new Label();
        internal Label la_Uebersicht_Anzahl_Regeln = new Label();
        internal Label la_Uebersicht_anz_Regeln = new Label();
        internal Label la_Uebersicht_Anzahl_Jobs = new Label();
        internal Label la_Uebersicht_anz_Jobs = new Label();
        internal Label la_Overview_Logging = new Label();
        internal TextBlock tb_uebersicht_info = new TextBlock();
        internal Image image1 = new Image();
        internal Label la_Uebersicht_anzahl_Kategorien = new Label();
        internal Label la_Uebersicht_anz_Kategorien = new Label();
        internal RichTextBox rtb_Uebersicht_Logging = new RichTextBox();
        /// <summary>
        /// Both dashboard grids get a fixed 600 by 350 size, so when the tab is narrower the
        /// WrapPanel moves them to the next row as whole blocks.
        /// </summary>
        internal Grid gr_dashboard1 = new Grid();
        internal Grid gr_dashboard2 = new Grid();

        // Tabellen
        internal TabItem ti_tabellen = new TabItem();
        internal Grid gr_tabellen = new Grid();
        /// <summary>
        /// Besides SelectionChanged, a double-click on this list runs the same handler as
        /// bu_table_table_view's Click. That handler's event-args parameter therefore has to accept
        /// both the Click arguments and MouseButtonEventArgs.
        /// </summary>
        internal ListBox lb_Tabellen_Tabellen = new ListBox();
        internal Label la_tabellen = new Label();
        internal ListBox lb_Tabellen_Felder = new ListBox();
        internal Label la_felder = new Label();
        internal Label la_Tabellen_Count = new Label();
        /// <summary>
        /// Nested in gr_tabellen. By the time its own children are added, its parent is the tab's
        /// WrapPanel, not a TabItem, so it gets a bare WrapPanel and scrolls along with the whole
        /// tab.
        /// </summary>
        internal Grid gr_tables_buttons = new Grid();
        internal Rectangle re_tables_table = new Rectangle();
        internal Rectangle re_tables_tables = new Rectangle();
        internal Button bu_table_table_delete = new Button();
        internal Label la_tables_table_delete = new Label();
        internal Button bu_table_table_empty = new Button();
        internal Label la_tables_table_empty = new Label();
        internal Button bu_table_table_view = new Button();
        internal Label la_tables_table_view = new Label();
        internal Label la_tables_tables = new Label();
        internal Button bu_table_tables_update = new Button();
        internal Label la_tables_tables_update = new Label();
        internal Label la_tables_table = new Label();
        internal Rectangle re_tables_tools = new Rectangle();
        internal Label la_tables_tools = new Label();
        internal ListBox lb_table_tools = new ListBox();
        internal Button bu_table_tools = new Button();
        internal Button bu_table_table_template = new Button();
        internal Label la_tables_table_template = new Label();
        internal Rectangle re_tables_column = new Rectangle();
        internal Label la_tables_column = new Label();
        internal Button bu_table_column_calculateMA = new Button();
        internal Label la_tables_table_view_Copy = new Label();
        internal Label la_tabellen_werte = new Label();
        /// <summary>
        /// Checked and Unchecked go to two separate handlers, so both directions of the toggle must
        /// be handled to keep the value list consistent.
        /// </summary>
        internal CheckBox cb_tabellen_werte_anzeigen = new CheckBox();
        internal ListBox lb_tabellen_werte = new ListBox();
        internal Label la_tabellen_statistik = new Label();
        /// <summary>
        /// The only label in this file that reacts to input: a double-click on it runs
        /// la_Tabellen_Rule_DQ_Click.
        /// </summary>
        internal Label la_Tabellen_Rule_DQ = new Label();
        internal Label la_Tabellen_UID_Feature = new Label();
        internal Label la_Tabellen_Statistik_Vorlage = new Label();
        /// <summary>
        /// The three chart grids share a fixed 400 by 250 size, set in one chained assignment per
        /// dimension.
        /// </summary>
        internal Grid gr_tables_Chart_Pattern = new Grid();
        internal Label la_Tabellen_Statistik_Pattern = new Label();
        internal Grid gr_tables_Chart_Pattern_Group = new Grid();
        internal Label la_Tabellen_Statistik_Pattern_Group = new Label();
        internal Label la_Tabellen_Statistik_Age = new Label();
        internal Grid gr_tables_Chart_Age = new Grid();

        // Regeln
        internal TabItem ti_regeln = new TabItem();
        internal Grid gr_regeln = new Grid();
        /// <summary>
        /// Edits are intercepted through BeginningEdit; the rule grid, the category grid and the
        /// dataset overview each have their own OnBeginningEdit handler.
        /// </summary>
        internal DataGrid dgr_Regeln_Regeln = new DataGrid();
        internal Label la_Regeln_Regeln = new Label();
        internal ListView lv_Regeln_Kategorien = new ListView();
        internal Label la_Regeln_Kategorien = new Label();
        internal Grid gr_rules_buttons = new Grid();
        internal Rectangle re_rules_import = new Rectangle();
        internal Rectangle re_rules_rule = new Rectangle();
        internal Label la_rules_rule = new Label();
        internal Label la_rules_import = new Label();
        internal Label la_rules_rule_add = new Label();
        internal Button bu_rules_rule_add = new Button();
        internal Button bu_rules_rule_change = new Button();
        internal Label la_rules_rule_change = new Label();
        internal Button bu_rules_rule_duplicate = new Button();
        internal Label la_rules_rule_duplicate = new Label();
        internal Button bu_rules_rule_delete = new Button();
        internal Label la_rules_rule_delete = new Label();
        internal Button bu_rules_import_metadata = new Button();
        internal Label la_rules_import_metadata = new Label();
        internal Button bu_rules_import_export = new Button();
        internal Label la_rules_import_export = new Label();
        internal Rectangle re_rules_export = new Rectangle();
        internal Label la_rules_export = new Label();
        internal Button bu_rules_export_import = new Button();
        internal Label la_rules_export_import = new Label();
        /// <summary>
        /// Framing rectangle of the view group in gr_rules_buttons, next to la_rules_view and the
        /// active/inactive checkboxes, each of which has separate Checked and Unchecked handlers.
        /// </summary>
        internal Rectangle rectangle1 = new Rectangle();
        internal Label la_rules_view = new Label();
        internal CheckBox cb_rules_view_active = new CheckBox();
        internal CheckBox cb_rules_view_inactive = new CheckBox();
        internal Button bu_rules_import_package = new Button();
        internal Label la_rules_import_package = new Label();
        internal Label la_Regeln_Statistik = new Label();
        internal TextBox tb_rules_statistic = new TextBox();

        // Jobs
        internal TabItem ti_jobs = new TabItem();
        /// <summary>
        /// Of the Jobs images, only this one sits inside a button: InitializeComponent makes it the
        /// Content of a local Button whose Click runs bu_jobs_job_add_Click. The other images here
        /// get a left-click MouseBinding through BildBefehl instead.
        /// </summary>
        internal Image bu_jobs_job_add = new Image();
        internal Image bu_jobs_job_redefine = new Image();
        internal Image bu_jobs_job_delete = new Image();
        internal Image bu_jobs_job_test = new Image();
        /// <summary>
        /// Start and batch are real Buttons whose Content is the matching image field
        /// (bu_jobs_job_start1, bu_jobs_job_batch1). JobsAnbinden gives them commands with the
        /// tree's selected item as parameter.
        /// </summary>
        internal Button bu_jobs_job_start = new Button();
        internal Image bu_jobs_job_start1 = new Image();
        internal Button bu_jobs_job_batch = new Button();
        internal Image bu_jobs_job_batch1 = new Image();
        internal Image bu_jobs_rules_selectall = new Image();
        internal Image bu_jobs_rules_deselectall = new Image();
        internal Image bu_jobs_categories_deselectall = new Image();
        /// <summary>
        /// Shows job types, their jobs and each job's rules. Templates, container style and
        /// ItemsSource come from JobsAnbinden, and SelectedItemChanged goes to
        /// TreeView_SelectedItemChanged.
        /// </summary>
        internal TreeView tv_jobs_jobs = new TreeView();
        internal Button bu_jobs_adjust_rules = new Button();
        /// <summary>
        /// Holds the unassigned rules; every change of its selection copies the selected items into
        /// bu_jobs_adjust_rules' CommandParameter.
        /// </summary>
        internal ListBox lb_jobs_rules = new ListBox();
        internal ListBox lb_jobs_categories = new ListBox();
        internal Button bu_clear_Filter = new Button();
        internal Label la_Filter = new Label();
        /// <summary>
        /// TextChanged runs text_changed_filter_rules on every keystroke, not only when editing
        /// ends.
        /// </summary>
        internal TextBox tb_jobs_rules_filter = new TextBox();

        // Kategorien
        internal TabItem ti_Categories = new TabItem();
        internal Grid gr_Categories = new Grid();
        internal Label la_Kategorien = new Label();
        internal DataGrid dgr_Kategorien_Kategorien = new DataGrid();
        internal Grid gr_categories_buttons = new Grid();
        internal Rectangle rectangle5 = new Rectangle();
        internal Label la_categories_category = new Label();
        internal Button bu_categories_category_add = new Button();
        internal Label la_categories_category_add = new Label();
        internal Button bu_categories_category_change = new Button();
        internal Label la_categories_category_change = new Label();
        internal Button bu_categories_category_delete = new Button();
        internal Label la_categories_category_delete = new Label();

        // Analyse
        internal TabItem ti_Analyse = new TabItem();
        internal Grid gr_analyse_all = new Grid();
        /// <summary>
        /// Fixed at 1200 by 600 and placed inside gr_analyse_all together with the button grid and
        /// la_analyse_changes.
        /// </summary>
        internal Grid gr_analyse = new Grid();
        internal Grid gr_analysis_buttons = new Grid();
        internal Rectangle re_analysis_export = new Rectangle();
        internal Label la_analyse_export = new Label();
        internal Button bu_analyse_export_fox = new Button();
        internal Label la_analyse_export_fox = new Label();
        internal Rectangle re_analysis_views = new Rectangle();
        internal Label la_analyse_views = new Label();
        internal Button bu_analyse_views_table = new Button();
        internal Label la_analyse_views_table = new Label();
        internal Button bu_analyse_views_compressed = new Button();
        internal Label la_analyse_views_compressed = new Label();
        internal Button bu_analyse_views_overview = new Button();
        internal Label la_analyse_views_overview = new Label();
        internal Rectangle re_analysis_zoom = new Rectangle();
        internal Label la_analyse_zoom = new Label();
        internal Button bu_analyse_zoom_in = new Button();
        internal Label la_analyse_zoom_in = new Label();
        internal Button bu_analyse_zoom_out = new Button();
        internal Label la_analyse_zoom_out = new Label();
        internal Button bu_analyse_zoom_exclude = new Button();
        internal Label la_analyse_zoom_exclude = new Label();
        internal Button bu_analyse_zoom_reset = new Button();
        internal Label la_analyse_zoom_reset = new Label();
        internal Button bu_analyse_zoom_resetall = new Button();
        internal Label la_analyse_zoom_resetall = new Label();
        internal Button bu_analyse_zoom_search = new Button();
        internal Label la_analyse_zoom_search = new Label();
        internal Rectangle re_analyse_create = new Rectangle();
        internal Label la_analyse_create = new Label();
        internal Button bu_analysen_create_rule = new Button();
        internal Label la_analyse_create_rule = new Label();
        internal Label la_analyse_table = new Label();
        internal Button bu_analysen_create_attribute = new Button();
        internal Label la_analyse_create_attribute = new Label();
        internal Rectangle re_analysis_edit = new Rectangle();
        internal Label la_analysis_edit = new Label();
        internal Button bu_analyse_font_up = new Button();
        internal Button bu_analyse_font_down = new Button();
        internal Button bu_analysis_edit = new Button();
        internal Label la_analysis_edit_edit = new Label();
        internal Button bu_analysis_edit_delete = new Button();
        internal Button bu_analysis_edit_add = new Button();
        /// <summary>
        /// A toolkit SplitButton: Click handles the main part and Opened handles the drop-down
        /// opening. Its DropDownContent is lb_analyse_export_iz, whose SelectionChanged has its own
        /// handler.
        /// </summary>
        internal Xceed.Wpf.Toolkit.SplitButton bu_analyse_export_iz = new Xceed.Wpf.Toolkit.SplitButton();
        internal ListBox lb_analyse_export_iz = new ListBox();
        internal Label la_analyse_export_iz = new Label();
        internal Rectangle re_analyse_tools = new Rectangle();
        internal Label la_analysis_tools = new Label();
        internal Button bu_analysis_tool_start = new Button();
        internal Button bu_analysis_tool_delete = new Button();
        internal ComboBox cb_analysis_tools = new ComboBox();
        internal Button bu_analysis_tool_toggle_analysis = new Button();
        internal Button bu_analyse_zoom_back = new Button();
        internal Label la_analyse_zoom_back = new Label();
        internal Button bu_analyse_zoom_forward = new Button();
        internal Label la_analyse_zoom_forward = new Label();
        internal Button bu_analysen_create_execption = new Button();
        internal Label la_analyse_create_exeption = new Label();
        internal Label la_analyse_changes = new Label();

        // Dataset
        internal TabItem ti_dataset = new TabItem();
        internal Grid gr_dataset = new Grid();
        internal Grid gr_dataset_buttons = new Grid();
        internal Rectangle re_dataset_attribute = new Rectangle();
        internal Label la_dataset_attribute = new Label();
        internal Button bu_dataset_attribute_add = new Button();
        internal Label la_dataset_attribute_add = new Label();
        internal Button bu_dataset_attribute_change = new Button();
        internal Label la_dataset_attribute_change = new Label();
        internal Button bu_dataset_attribute_delete = new Button();
        internal Label la_dataset_attribute_delete = new Label();
        internal Rectangle re_dataset_feature = new Rectangle();
        internal Label la_dataset_feature = new Label();
        internal Button bu_dataset_feature_add = new Button();
        internal Label la_dataset_feature_add = new Label();
        internal Button bu_dataset_feature_change = new Button();
        internal Label la_dataset_feature_change = new Label();
        internal Button bu_dataset_feature_delete = new Button();
        internal Label la_dataset_feature_delete = new Label();
        internal Rectangle re_dataset_tools = new Rectangle();
        internal Label la_dataset_tools = new Label();
        internal Button bu_dataset_tools_all = new Button();
        internal Label la_dataset_feature_tools_all = new Label();
        internal ListBox lb_dataset_attributes = new ListBox();
        internal Label la_dataset_attributes = new Label();
        internal ListBox lb_dataset_features = new ListBox();
        internal Label la_datasets_features = new Label();
        internal Label la_dataset_table_ = new Label();
        internal Label la_dataset_reference_ = new Label();
        internal Label la_dataset_table = new Label();
        internal ComboBox cb_dataset_reference = new ComboBox();
        internal Label la_dataset_dataset_ = new Label();
        internal Label la_dataset_dataset = new Label();
        internal TextBox tb_dataset_featuretext = new TextBox();
        internal Label la_dataset_reference = new Label();
        internal TextBox tb_dataset_file = new TextBox();
        internal Button bu_dataset_file = new Button();
        /// <summary>
        /// Both file checkboxes send their Unchecked event to the same cb_dataset_file_UnChecked
        /// handler, while Checked goes to a separate handler per box.
        /// </summary>
        internal CheckBox cb_dataset_file_link = new CheckBox();
        internal CheckBox cb_dataset_file_show = new CheckBox();
        internal TextBox tb_dataset_file_id = new TextBox();
        internal Image im_dataset_file_show = new Image();
        internal Button bu_dataset_browser = new Button();
        internal DataGrid dgr_Dataset_Overview = new DataGrid();
        internal Label la_dataset_dataset_Copy = new Label();

        // Konfiguration
        internal TabItem ti_konfiguration = new TabItem();
        internal Grid gr_konfiguration = new Grid();
        internal TextBox tb_konfiguration_root = new TextBox();
        internal TextBox tb_konfiguration_server = new TextBox();
        /// <summary>
        /// A PasswordBox, like the mail password field; its Password property is not a dependency
        /// property, so it cannot be the target of a data binding.
        /// </summary>
        internal PasswordBox tb_konfiguration_passwort = new PasswordBox();
        internal Button bu_konfiguration_auswaehlen = new Button();
        internal Label la_konfiguration_kennwort = new Label();
        internal Label la_konfiguration_root = new Label();
        internal Label la_konfiguration_server = new Label();
        internal Button bu_konfiguration_speichern = new Button();
        internal Button bu_konfiguration_root_entfernen = new Button();
        internal TextBox tb_konfiguration_benutzer = new TextBox();
        internal Label la_Benutzer = new Label();
        internal TextBox tb_konfiguration_lizenz = new TextBox();
        internal Label la_Konfiguration_Lizenz = new Label();
        internal Label la_konfiguration_Lizenznehmer = new Label();
        internal TextBox tb_konfiguration_lizenznehmer = new TextBox();
        /// <summary>
        /// Its Content is a local Grid created in InitializeComponent that receives the system and
        /// license info controls. A GroupBox parent means that grid gets no ScrollViewer.
        /// </summary>
        internal GroupBox gb_Infos = new GroupBox();
        internal Label la_gb_Info_BS = new Label();
        internal TextBox tb_gb_Info_BS = new TextBox();
        internal Label la_Lizenztyp = new Label();
        internal TextBox tb_Info_Lizenztyp = new TextBox();
        internal TextBox tb_Info_Lizenzversion = new TextBox();
        internal Label la_Lizenzversion = new Label();
        internal ListBox lb_IZ_Lizenzen = new ListBox();
        internal TextBox tb_IZ_Lizenz = new TextBox();
        internal Button bu_Clipboard = new Button();
        internal CheckBox cb_konfiguration_WBS = new CheckBox();
        /// <summary>
        /// Same pattern as gb_Infos: a local grid holds the mail, language, working-directory,
        /// logging, threshold and flag controls.
        /// </summary>
        internal GroupBox gb_konfiguration_konfiguration = new GroupBox();
        internal Label la_konfiguration_konfiguration_col_low = new Label();
        internal Label la_konfiguration_konfiguration_col_high = new Label();
        internal Label la_konfiguration_konfiguration_mailserver = new Label();
        internal TextBox tb_konfiguration_konfiguration_mailserver = new TextBox();
        internal Label la_konfiguration_konfiguration_mailuser = new Label();
        internal TextBox tb_konfiguration_konfiguration_mailuser = new TextBox();
        internal Label la_konfiguration_konfiguration_mailpassword = new Label();
        internal PasswordBox tb_konfiguration_konfiguration_mailpassword = new PasswordBox();
        internal Label la_konfiguration_konfiguration_mailsender = new Label();
        internal TextBox tb_konfiguration_konfiguration_mailsender = new TextBox();
        internal Label la_konfiguration_konfiguration_mailsecurity = new Label();
        internal ComboBox cb_konfiguration_konfiguration_mailsecurity = new ComboBox();
        internal Label la_konfiguration_konfiguration_language = new Label();
        internal ComboBox cb_konfiguration_konfiguration_language = new ComboBox();
        internal Label la_konfiguration_konfiguration_WorkingDir = new Label();
        internal TextBox tb_konfiguration_konfiguration_WorkingDir = new TextBox();
        internal Button bu_konfiguration_konfiguration_WorkingDir = new Button();
        internal Label la_konfiguration_konfiguration_mailsecurity_Copy = new Label();
        internal ComboBox cb_konfiguration_konfiguration_logging = new ComboBox();
        internal Button bu_configuration_th_high = new Button();
        internal Button bu_configuration_th_low = new Button();
        internal Label la_konfiguration_konfiguration_flag_1 = new Label();
        internal Label la_konfiguration_konfiguration_flag_2 = new Label();
        internal Label la_konfiguration_konfiguration_flag_3 = new Label();
        internal TextBox tb_konfiguration_konfiguration_flag_1 = new TextBox();
        internal TextBox tb_konfiguration_konfiguration_flag_2 = new TextBox();
        internal TextBox tb_konfiguration_konfiguration_flag_3 = new TextBox();
        internal TextBox tb_konfiguration_pdi_repository = new TextBox();
        internal Label la_konfiguration_pdi_repository = new Label();
        internal Label la_konfiguration_profil = new Label();
        internal ComboBox cb_konfiguration_profil = new ComboBox();
        internal TextBox tb_konfiguration_profil_name = new TextBox();
        internal Label la_konfiguration_profil_name = new Label();
        internal TextBox tb_konfiguration_db = new TextBox();
        internal Label la_konfiguration_db = new Label();

        // Administration
        internal TabItem ti_admin = new TabItem();
        internal Grid gr_admin = new Grid();
        internal Grid gr_admin_buttons = new Grid();
        internal Rectangle re_Admin_Ansicht = new Rectangle();
        internal Label la_admin_Ansicht = new Label();
        internal Button bu_admin_ansicht_refresh = new Button();
        internal Label la_admin_ansicht_refresh = new Label();
        internal Rectangle re_admin_erstellen = new Rectangle();
        internal Label la_admin_erstellen = new Label();
        internal Label la_admin_erstellen_package = new Label();
        internal Button bu_admin_erstellen_package = new Button();
        internal Label la_admin_erstellen_tabellenscript = new Label();
        internal Button bu_admin_erstellen_tabellenscript = new Button();
        internal Button bu_admin_ansicht_paket = new Button();
        internal Label la_admin_ansicht_paket = new Label();
        internal ListBox lb_admin_tabellen = new ListBox();
        internal Label la_admin_tables = new Label();
        internal Label la_admin_kategorien = new Label();
        internal ListBox lb_admin_kategorien = new ListBox();
        internal Label la_admin_text = new Label();
        internal TextBox tb_admin_text = new TextBox();
        /// <summary>
        /// Its Content is bu_admin_textvorlagen_package itself, without an intermediate grid.
        /// </summary>
        internal GroupBox gb_admin_textvorlagen = new GroupBox();
        internal Button bu_admin_textvorlagen_package = new Button();
        internal Label la_admin_script = new Label();
        internal TextBox tb_admin_script = new TextBox();
        internal TextBox tb_admin_table = new TextBox();
        internal TextBox tb_admin_rules = new TextBox();
        internal Label la_admin_table = new Label();
        internal Label la_admin_rules = new Label();

        /// <summary>
        /// Docked at the top via DockPanel.SetDock before the DockPanel is built; its Click runs
        /// bu_help_Click_1.
        /// </summary>
        internal Button bu_help = new Button();

        /// <summary>
        ///     Aufbau der Oberfläche und Verknüpfung der Ereignisse.
        /// </summary>
        private void InitializeComponent()
        {
            Loaded += Window_Loaded;

            Content = gr_MainGrid;
            DockPanel.SetDock(bu_help, Dock.Top);
            gr_MainGrid.Children.Add(new DockPanel { Children = { bu_help, tc_Main } });
            bu_help.Click += bu_help_Click_1;

            tc_Main.Items.Add(ti_Uebersicht);
            tc_Main.Items.Add(ti_tabellen);
            tc_Main.Items.Add(ti_regeln);
            tc_Main.Items.Add(ti_jobs);
            tc_Main.Items.Add(ti_Categories);
            tc_Main.Items.Add(ti_Analyse);
            tc_Main.Items.Add(ti_dataset);
            tc_Main.Items.Add(ti_konfiguration);
            tc_Main.Items.Add(ti_admin);

            // Übersicht
            ti_Uebersicht.Content = gr_uebersicht;
            ti_Uebersicht.Header = "Übersicht";
            AddChildren(gr_uebersicht,
                la_Uebersicht_Anzahl_Tabellen, la_Uebersicht_anz_Tabellen,
                la_Uebersicht_Anzahl_Regeln, la_Uebersicht_anz_Regeln,
                la_Uebersicht_Anzahl_Jobs, la_Uebersicht_anz_Jobs,
                la_Overview_Logging, tb_uebersicht_info, image1,
                la_Uebersicht_anzahl_Kategorien, la_Uebersicht_anz_Kategorien,
                rtb_Uebersicht_Logging, gr_dashboard1, gr_dashboard2);
            gr_dashboard1.Width = gr_dashboard2.Width = 600;
            gr_dashboard1.Height = gr_dashboard2.Height = 350;

            // Tabellen
            ti_tabellen.Content = gr_tabellen;
            ti_tabellen.Header = "Tabellen";
            AddChildren(gr_tabellen,
                lb_Tabellen_Tabellen, la_tabellen, lb_Tabellen_Felder, la_felder, la_Tabellen_Count,
                gr_tables_buttons,
                la_tabellen_werte, cb_tabellen_werte_anzeigen, lb_tabellen_werte, la_tabellen_statistik,
                la_Tabellen_Rule_DQ, la_Tabellen_UID_Feature, la_Tabellen_Statistik_Vorlage,
                gr_tables_Chart_Pattern, la_Tabellen_Statistik_Pattern,
                gr_tables_Chart_Pattern_Group, la_Tabellen_Statistik_Pattern_Group,
                la_Tabellen_Statistik_Age, gr_tables_Chart_Age);
            gr_tables_Chart_Pattern.Width = gr_tables_Chart_Pattern_Group.Width = gr_tables_Chart_Age.Width = 400;
            gr_tables_Chart_Pattern.Height = gr_tables_Chart_Pattern_Group.Height = gr_tables_Chart_Age.Height = 250;
            AddChildren(gr_tables_buttons,
                re_tables_table, re_tables_tables,
                bu_table_table_delete, la_tables_table_delete,
                bu_table_table_empty, la_tables_table_empty,
                bu_table_table_view, la_tables_table_view,
                la_tables_tables, bu_table_tables_update, la_tables_tables_update, la_tables_table,
                re_tables_tools, la_tables_tools, lb_table_tools, bu_table_tools,
                bu_table_table_template, la_tables_table_template,
                re_tables_column, la_tables_column, bu_table_column_calculateMA, la_tables_table_view_Copy);

            lb_Tabellen_Tabellen.SelectionChanged += lb_Tabellen_Tabellen_SelectionChanged;
            lb_Tabellen_Tabellen.MouseDoubleClick += bu_table_table_view_Click;
            lb_Tabellen_Felder.SelectionChanged += lb_Tabellen_Felder_SelectionChanged;
            bu_table_table_delete.Click += bu_table_table_delete_Click;
            bu_table_table_empty.Click += bu_table_table_empty_Click;
            bu_table_table_view.Click += bu_table_table_view_Click;
            bu_table_tables_update.Click += bu_table_tables_update_Click;
            bu_table_tools.Click += bu_table_tools_Click;
            bu_table_table_template.Click += bu_table_table_template_Click;
            bu_table_column_calculateMA.Click += bu_table_column_claculateMA_Click;
            cb_tabellen_werte_anzeigen.Checked += cb_tabellen_werte_anzeigen_Checked;
            cb_tabellen_werte_anzeigen.Unchecked += cb_tabellen_werte_anzeigen_Unchecked;
            la_Tabellen_Rule_DQ.MouseDoubleClick += la_Tabellen_Rule_DQ_Click;

            // Regeln
            ti_regeln.Content = gr_regeln;
            ti_regeln.Header = "Regeln";
            AddChildren(gr_regeln,
                dgr_Regeln_Regeln, la_Regeln_Regeln, lv_Regeln_Kategorien, la_Regeln_Kategorien,
                gr_rules_buttons, la_Regeln_Statistik, tb_rules_statistic);
            AddChildren(gr_rules_buttons,
                re_rules_import, re_rules_rule, la_rules_rule, la_rules_import,
                la_rules_rule_add, bu_rules_rule_add,
                bu_rules_rule_change, la_rules_rule_change,
                bu_rules_rule_duplicate, la_rules_rule_duplicate,
                bu_rules_rule_delete, la_rules_rule_delete,
                bu_rules_import_metadata, la_rules_import_metadata,
                bu_rules_import_export, la_rules_import_export,
                re_rules_export, la_rules_export, bu_rules_export_import, la_rules_export_import,
                rectangle1, la_rules_view, cb_rules_view_active, cb_rules_view_inactive,
                bu_rules_import_package, la_rules_import_package);

            dgr_Regeln_Regeln.BeginningEdit += Dgr_Regeln_Regeln_OnBeginningEdit;
            dgr_Regeln_Regeln.SelectionChanged += Dgr_Regeln_Regeln_SelectionChanged;
            lv_Regeln_Kategorien.SelectionChanged += lv_Regeln_Kategorien_SelectionChanged;
            bu_rules_rule_add.Click += bu_rules_rule_add_Click;
            bu_rules_rule_change.Click += bu_rules_rule_change_Click;
            bu_rules_rule_duplicate.Click += bu_rules_rule_duplicate_Click;
            bu_rules_rule_delete.Click += bu_rules_rule_delete_Click;
            bu_rules_import_metadata.Click += bu_rules_import_metadata_Click;
            bu_rules_import_export.Click += bu_rules_import_export_Click;
            bu_rules_export_import.Click += bu_rules_export_import_Click;
            cb_rules_view_active.Checked += cb_rules_view_active_Checked;
            cb_rules_view_active.Unchecked += cb_rules_view_active_Unchecked;
            cb_rules_view_inactive.Checked += cb_rules_view_inactive_Checked;
            cb_rules_view_inactive.Unchecked += cb_rules_view_inactive_Unchecked;
            bu_rules_import_package.Click += bu_rules_import_package_Click;

            // Jobs
            Grid jobsGrid = new Grid();
            Button jobAddButton = new Button { Content = bu_jobs_job_add };
            Button filterButton = new Button();
            ti_jobs.Content = jobsGrid;
            ti_jobs.Header = "Jobs";
            bu_jobs_job_start.Content = bu_jobs_job_start1;
            bu_jobs_job_batch.Content = bu_jobs_job_batch1;
            AddChildren(jobsGrid,
                jobAddButton, bu_jobs_job_redefine, bu_jobs_job_delete, bu_jobs_job_test,
                bu_jobs_job_start, bu_jobs_job_batch,
                bu_jobs_rules_selectall, bu_jobs_rules_deselectall, bu_jobs_categories_deselectall,
                tv_jobs_jobs, bu_jobs_adjust_rules, lb_jobs_rules, lb_jobs_categories,
                filterButton, bu_clear_Filter, la_Filter, tb_jobs_rules_filter);

            jobAddButton.Click += bu_jobs_job_add_Click;
            tv_jobs_jobs.SelectedItemChanged += TreeView_SelectedItemChanged;
            lb_jobs_categories.SelectionChanged += lb_Jobs_Kategorien_SelectionChanged;
            filterButton.Click += Button_Click;
            bu_clear_Filter.Click += bu_clear_Filter_Click;
            tb_jobs_rules_filter.TextChanged += text_changed_filter_rules;
            JobsAnbinden();

            // Kategorien
            ti_Categories.Content = gr_Categories;
            ti_Categories.Header = "Kategorien";
            AddChildren(gr_Categories, la_Kategorien, dgr_Kategorien_Kategorien, gr_categories_buttons);
            AddChildren(gr_categories_buttons,
                rectangle5, la_categories_category,
                bu_categories_category_add, la_categories_category_add,
                bu_categories_category_change, la_categories_category_change,
                bu_categories_category_delete, la_categories_category_delete);

            dgr_Kategorien_Kategorien.BeginningEdit += Dgr_Kategorien_Kategorien_OnBeginningEdit;
            dgr_Kategorien_Kategorien.SelectionChanged += Dgr_Kategorien_Kategorien_SeletionChanged;
            bu_categories_category_add.Click += bu_categories_category_add_Click;
            bu_categories_category_change.Click += bu_categories_category_change_Click;
            bu_categories_category_delete.Click += bu_categories_category_delete_Click;

            // Analyse
            ti_Analyse.Content = gr_analyse_all;
            ti_Analyse.Header = "Analyse";
            AddChildren(gr_analyse_all, gr_analyse, gr_analysis_buttons, la_analyse_changes);
            gr_analyse.Width = 1200;
            gr_analyse.Height = 600;
            bu_analyse_export_iz.DropDownContent = lb_analyse_export_iz;
            AddChildren(gr_analysis_buttons,
                re_analysis_export, la_analyse_export, bu_analyse_export_fox, la_analyse_export_fox,
                re_analysis_views, la_analyse_views,
                bu_analyse_views_table, la_analyse_views_table,
                bu_analyse_views_compressed, la_analyse_views_compressed,
                bu_analyse_views_overview, la_analyse_views_overview,
                re_analysis_zoom, la_analyse_zoom,
                bu_analyse_zoom_in, la_analyse_zoom_in,
                bu_analyse_zoom_out, la_analyse_zoom_out,
                bu_analyse_zoom_exclude, la_analyse_zoom_exclude,
                bu_analyse_zoom_reset, la_analyse_zoom_reset,
                bu_analyse_zoom_resetall, la_analyse_zoom_resetall,
                bu_analyse_zoom_search, la_analyse_zoom_search,
                re_analyse_create, la_analyse_create,
                bu_analysen_create_rule, la_analyse_create_rule, la_analyse_table,
                bu_analysen_create_attribute, la_analyse_create_attribute,
                re_analysis_edit, la_analysis_edit,
                bu_analyse_font_up, bu_analyse_font_down,
                bu_analysis_edit, la_analysis_edit_edit, bu_analysis_edit_delete, bu_analysis_edit_add,
                bu_analyse_export_iz, la_analyse_export_iz,
                re_analyse_tools, la_analysis_tools,
                bu_analysis_tool_start, bu_analysis_tool_delete, cb_analysis_tools, bu_analysis_tool_toggle_analysis,
                bu_analyse_zoom_back, la_analyse_zoom_back,
                bu_analyse_zoom_forward, la_analyse_zoom_forward,
                bu_analysen_create_execption, la_analyse_create_exeption);

            bu_analyse_export_fox.Click += bu_analyse_export_fox_Click;
            bu_analyse_views_table.Click += bu_analyse_views_table_Click;
            bu_analyse_views_compressed.Click += bu_analyse_views_compressed_Click;
            bu_analyse_views_overview.Click += bu_analyse_views_overview_Click;
            bu_analyse_zoom_in.Click += bu_analyse_zoom_in_Click;
            bu_analyse_zoom_out.Click += bu_analyse_zoom_out_Click;
            bu_analyse_zoom_exclude.Click += bu_analyse_zoom_exclude_Click;
            bu_analyse_zoom_reset.Click += bu_analyse_zoom_reset_Click;
            bu_analyse_zoom_resetall.Click += bu_analyse_zoom_resetall_Click;
            bu_analyse_zoom_search.Click += bu_analyse_zoom_search_Click;
            bu_analysen_create_rule.Click += bu_analysen_create_rule_Click;
            bu_analysen_create_attribute.Click += bu_analysen_create_attribute_Click;
            bu_analyse_font_up.Click += bu_analyse_font_up_Click;
            bu_analyse_font_down.Click += bu_analyse_font_down_Click;
            bu_analysis_edit.Click += bu_analysis_edit_Click;
            bu_analysis_edit_delete.Click += bu_analysis_edit_delete_Click;
            bu_analysis_edit_add.Click += bu_analysis_edit_add_Click;
            bu_analyse_export_iz.Click += bu_analyse_export_iz_Click;
            bu_analyse_export_iz.Opened += bu_analyse_export_iz_Opened;
            lb_analyse_export_iz.SelectionChanged += lb_analyse_export_iz_SelectionChanged;
            bu_analysis_tool_start.Click += bu_analysis_tool_start_Click;
            bu_analysis_tool_delete.Click += bu_analysis_tool_delete_Click;
            bu_analysis_tool_toggle_analysis.Click += bu_analysis_tool_toggle_analysis_Click;
            bu_analyse_zoom_back.Click += bu_analyse_zoom_back_Click;
            bu_analyse_zoom_forward.Click += bu_analyse_zoom_forward_Click;
            bu_analysen_create_execption.Click += bu_analysen_create_execption_Click;

            // Dataset
            ti_dataset.Content = gr_dataset;
            ti_dataset.Header = "Dataset";
            AddChildren(gr_dataset,
                gr_dataset_buttons,
                lb_dataset_attributes, la_dataset_attributes,
                lb_dataset_features, la_datasets_features,
                la_dataset_table_, la_dataset_reference_, la_dataset_table, cb_dataset_reference,
                la_dataset_dataset_, la_dataset_dataset, tb_dataset_featuretext, la_dataset_reference,
                tb_dataset_file, bu_dataset_file, cb_dataset_file_link, cb_dataset_file_show,
                tb_dataset_file_id, im_dataset_file_show, bu_dataset_browser,
                dgr_Dataset_Overview, la_dataset_dataset_Copy);
            AddChildren(gr_dataset_buttons,
                re_dataset_attribute, la_dataset_attribute,
                bu_dataset_attribute_add, la_dataset_attribute_add,
                bu_dataset_attribute_change, la_dataset_attribute_change,
                bu_dataset_attribute_delete, la_dataset_attribute_delete,
                re_dataset_feature, la_dataset_feature,
                bu_dataset_feature_add, la_dataset_feature_add,
                bu_dataset_feature_change, la_dataset_feature_change,
                bu_dataset_feature_delete, la_dataset_feature_delete,
                re_dataset_tools, la_dataset_tools,
                bu_dataset_tools_all, la_dataset_feature_tools_all);

            bu_dataset_attribute_add.Click += bu_dataset_attribute_add_Click;
            bu_dataset_attribute_change.Click += bu_dataset_attribute_change_Click;
            bu_dataset_attribute_delete.Click += bu_dataset_attribute_delete_Click;
            bu_dataset_feature_add.Click += bu_dataset_feature_add_Click;
            bu_dataset_feature_change.Click += bu_dataset_feature_change_Click;
            bu_dataset_feature_delete.Click += bu_dataset_feature_delete_Click;
            bu_dataset_tools_all.Click += bu_dataset_tool_all_Click;
            lb_dataset_attributes.SelectionChanged += lb_dataset_attributes_SelectionChanged;
            lb_dataset_features.SelectionChanged += lb_dataset_features_SelectionChanged;
            cb_dataset_reference.SelectionChanged += cb_dataset_reference_SelectionChanged;
            tb_dataset_featuretext.TextChanged += tb_dataset_featuretext_TextChanged;
            bu_dataset_file.Click += bu_dataset_file_Click;
            cb_dataset_file_link.Checked += cb_dataset_file_link_Checked;
            cb_dataset_file_link.Unchecked += cb_dataset_file_UnChecked;
            cb_dataset_file_show.Checked += cb_dataset_file_show_Checked;
            cb_dataset_file_show.Unchecked += cb_dataset_file_UnChecked;
            bu_dataset_browser.Click += bu_dataset_browser_Click;
            dgr_Dataset_Overview.BeginningEdit += Dgr_Dataset_Overview_OnBeginningEdit;

            // Konfiguration
            ti_konfiguration.Content = gr_konfiguration;
            ti_konfiguration.Header = "Konfiguration";
            AddChildren(gr_konfiguration,
                tb_konfiguration_root, tb_konfiguration_server, tb_konfiguration_passwort,
                bu_konfiguration_auswaehlen, la_konfiguration_kennwort, la_konfiguration_root, la_konfiguration_server,
                bu_konfiguration_speichern, bu_konfiguration_root_entfernen,
                tb_konfiguration_benutzer, la_Benutzer,
                tb_konfiguration_lizenz, la_Konfiguration_Lizenz,
                la_konfiguration_Lizenznehmer, tb_konfiguration_lizenznehmer,
                gb_Infos, cb_konfiguration_WBS, gb_konfiguration_konfiguration,
                tb_konfiguration_pdi_repository, la_konfiguration_pdi_repository,
                la_konfiguration_profil, cb_konfiguration_profil,
                tb_konfiguration_profil_name, la_konfiguration_profil_name,
                tb_konfiguration_db, la_konfiguration_db);

            Grid infoGrid = new Grid();
            gb_Infos.Content = infoGrid;
            AddChildren(infoGrid,
                la_gb_Info_BS, tb_gb_Info_BS,
                la_Lizenztyp, tb_Info_Lizenztyp, tb_Info_Lizenzversion, la_Lizenzversion,
                lb_IZ_Lizenzen, tb_IZ_Lizenz, bu_Clipboard);

            Grid settingsGrid = new Grid();
            gb_konfiguration_konfiguration.Content = settingsGrid;
            AddChildren(settingsGrid,
                la_konfiguration_konfiguration_col_low, la_konfiguration_konfiguration_col_high,
                la_konfiguration_konfiguration_mailserver, tb_konfiguration_konfiguration_mailserver,
                la_konfiguration_konfiguration_mailuser, tb_konfiguration_konfiguration_mailuser,
                la_konfiguration_konfiguration_mailpassword, tb_konfiguration_konfiguration_mailpassword,
                la_konfiguration_konfiguration_mailsender, tb_konfiguration_konfiguration_mailsender,
                la_konfiguration_konfiguration_mailsecurity, cb_konfiguration_konfiguration_mailsecurity,
                la_konfiguration_konfiguration_language, cb_konfiguration_konfiguration_language,
                la_konfiguration_konfiguration_WorkingDir, tb_konfiguration_konfiguration_WorkingDir,
                bu_konfiguration_konfiguration_WorkingDir,
                la_konfiguration_konfiguration_mailsecurity_Copy, cb_konfiguration_konfiguration_logging,
                bu_configuration_th_high, bu_configuration_th_low,
                la_konfiguration_konfiguration_flag_1, la_konfiguration_konfiguration_flag_2, la_konfiguration_konfiguration_flag_3,
                tb_konfiguration_konfiguration_flag_1, tb_konfiguration_konfiguration_flag_2, tb_konfiguration_konfiguration_flag_3);

            bu_konfiguration_auswaehlen.Click += bu_konfiguration_auswaehlen_Click;
            bu_konfiguration_speichern.Click += bu_konfiguration_speichern_Click;
            bu_konfiguration_root_entfernen.Click += bu_konfiguration_root_entfernen_Click;
            bu_Clipboard.Click += bu_Clipboard_Click;
            cb_konfiguration_konfiguration_language.SelectionChanged += cb_konfiguration_konfiguration_language_SelectionChanged;
            bu_konfiguration_konfiguration_WorkingDir.Click += bu_konfiguration_konfiguration_WorkingDir_Click;
            bu_configuration_th_high.Click += bu_configuration_th_high_Click;
            bu_configuration_th_low.Click += bu_configuration_th_low_Click;
            cb_konfiguration_profil.SelectionChanged += cb_konfiguration_profil_SelectionChanged;

            // Administration
            ti_admin.Content = gr_admin;
            ti_admin.Header = "Administration";
            AddChildren(gr_admin,
                gr_admin_buttons,
                lb_admin_tabellen, la_admin_tables, la_admin_kategorien, lb_admin_kategorien,
                la_admin_text, tb_admin_text, gb_admin_textvorlagen,
                la_admin_script, tb_admin_script, tb_admin_table, tb_admin_rules,
                la_admin_table, la_admin_rules);
            AddChildren(gr_admin_buttons,
                re_Admin_Ansicht, la_admin_Ansicht,
                bu_admin_ansicht_refresh, la_admin_ansicht_refresh,
                re_admin_erstellen, la_admin_erstellen,
                la_admin_erstellen_package, bu_admin_erstellen_package,
                la_admin_erstellen_tabellenscript, bu_admin_erstellen_tabellenscript,
                bu_admin_ansicht_paket, la_admin_ansicht_paket);
            gb_admin_textvorlagen.Content = bu_admin_textvorlagen_package;

            bu_admin_ansicht_refresh.Click += bu_admin_ansicht_refresh_Click;
            bu_admin_erstellen_package.Click += bu_admin_erstellen_package_Click;
            bu_admin_erstellen_tabellenscript.Click += bu_admin_erstellen_tabellenscript_Click;
            bu_admin_ansicht_paket.Click += bu_admin_ansicht_paket_Click;
            bu_admin_textvorlagen_package.Click += bu_admin_textvorlagen_package_Click;
        }

        /// <summary>
        ///     Listen, Baum und Befehle der Jobs-Seite an das MainPageViewModel binden.
        /// </summary>
        private void JobsAnbinden()
        {
            // Each RelayCommand pairs an execute method with a can-execute method. Change, delete,
            // start and batch share OnIsJobCommandCanExecute, while test, the three
            // select/deselect commands and assign/release each have their own check.
            var changeJob = new RelayCommand(OnChangeJobCommandExecuted, OnIsJobCommandCanExecute);
            var deleteJob = new RelayCommand(OnDeleteJobCommandExecuted, OnIsJobCommandCanExecute);
            var testJob = new RelayCommand(OnTestJobCommandExecuted, OnTestJobCommandCanExecute);
            var startJob = new RelayCommand(OnStartJobCommandExecuted, OnIsJobCommandCanExecute);
            var batchJob = new RelayCommand(OnBatchJobCommandExecuted, OnIsJobCommandCanExecute);
            var jobSelectAllRules = new RelayCommand(OnJobSelectAllRulesCommandExecuted, OnJobSelectAllRulesCommandCanExecuted);
            var jobDeselectAllRules = new RelayCommand(OnJobDeselectAllRulesCommandExecuted, OnJobDeselectAllRulesCommandCanExecuted);
            var jobDeselectAllCategories = new RelayCommand(OnJobDeselectAllCategoriesCommandExecuted, OnJobDeselectAllCategoriesCommandCanExecuted);
            // assignRules is set on bu_jobs_adjust_rules; releaseRules goes into the "x" button of
            // each rule row in the tree.
            var assignRules = new RelayCommand(OnAssignRulesCommandExecuted, OnAssignRulesCommandCanExecute);
            var releaseRules = new RelayCommand(OnReleaseRulesCommandExecuted, OnReleaseRulesCommandCanExecute);

            // Bilder: Klick mit dem ausgewählten Job bzw. ohne Parameter
            BildBefehl(bu_jobs_job_redefine, changeJob, true);
            // With true, the click passes the tree's SelectedItem. That may be a job type, a job
            // or a rule node, or null when nothing is selected, so the command methods must cope
            // with each.
            BildBefehl(bu_jobs_job_delete, deleteJob, true);
            BildBefehl(bu_jobs_job_test, testJob, true);
            // With false, no parameter binding is set, so these three commands receive null.
            BildBefehl(bu_jobs_rules_selectall, jobSelectAllRules, false);
            BildBefehl(bu_jobs_rules_deselectall, jobDeselectAllRules, false);
            BildBefehl(bu_jobs_categories_deselectall, jobDeselectAllCategories, false);
            bu_jobs_job_start.Command = startJob;
            // TreeView.SelectedItem is read-only, so it serves here as a one-way binding source;
            // the parameter follows every selection change in the tree.
            bu_jobs_job_start.SetBinding(ButtonBase.CommandParameterProperty, new Binding("SelectedItem") { Source = tv_jobs_jobs });
            bu_jobs_job_batch.Command = batchJob;
            bu_jobs_job_batch.SetBinding(ButtonBase.CommandParameterProperty, new Binding("SelectedItem") { Source = tv_jobs_jobs });
            bu_jobs_adjust_rules.Command = assignRules;
            // Each change creates a new snapshot collection of the selected items. Until the first
            // selection change the parameter is still null; after the selection is cleared it is
            // an empty collection rather than null.
            lb_jobs_rules.SelectionChanged += (sender, e) =>
                bu_jobs_adjust_rules.CommandParameter = new ObservableCollection<object>(lb_jobs_rules.SelectedItems.Cast<object>());

            // Baum: Jobtypen -> Jobs -> Regeln (Regel mit Knopf zum Lösen aus dem Job)
            var regelText = new FrameworkElementFactory(typeof(TextBlock));
            regelText.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            var regelLoesen = new FrameworkElementFactory(typeof(Button));
            regelLoesen.SetValue(ContentControl.ContentProperty, "x");
            regelLoesen.SetValue(FrameworkElement.MarginProperty, new Thickness(5, 0, 0, 0));
            regelLoesen.SetValue(ButtonBase.CommandProperty, releaseRules);
            // An empty Binding uses the row's DataContext itself, so releaseRules receives the
            // RuleViewModel of the clicked row.
            regelLoesen.SetBinding(ButtonBase.CommandParameterProperty, new Binding());
            var regelZeile = new FrameworkElementFactory(typeof(StackPanel));
            regelZeile.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            regelZeile.AppendChild(regelText);
            regelZeile.AppendChild(regelLoesen);
            var jobText = new FrameworkElementFactory(typeof(TextBlock));
            jobText.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            var jobTypText = new FrameworkElementFactory(typeof(TextBlock));
            jobTypText.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            // ItemsSource has no path, so the JobViewModel itself goes through
            // JobToRulesConverter, which must return the rule collection. The converter reruns
            // only when the node's data item changes, so later rule changes reach the tree only
            // through notifications of the returned collection.
            var jobVorlage = new HierarchicalDataTemplate(typeof(JobViewModel))
            {
                ItemsSource = new Binding { Converter = new JobToRulesConverter() },
                VisualTree = jobText,
                ItemTemplate = new DataTemplate(typeof(RuleViewModel)) { VisualTree = regelZeile },
                ItemContainerStyle = new Style(typeof(TreeViewItem)) // Regeln ohne IsSelected/IsExpanded-Bindung; sonst reicht WPF den Knotenstil bis zu ihnen weiter
            };
            // Assigned as ItemTemplate, this template applies to every top-level item regardless
            // of its DataType. The children come from each item's Jobs property and use
            // jobVorlage.
            tv_jobs_jobs.ItemTemplate = new HierarchicalDataTemplate(typeof(JobTypeViewModel))
            {
                ItemsSource = new Binding("Jobs"),
                VisualTree = jobTypText,
                ItemTemplate = jobVorlage
            };
            // Two-way IsSelected/IsExpanded keep tree state and view model in step. Through the
            // inheritance noted above, this style reaches job-type and job nodes, which therefore
            // both need those properties.
            var knoten = new Style(typeof(TreeViewItem));
            knoten.Setters.Add(new Setter(TreeViewItem.IsSelectedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay }));
            knoten.Setters.Add(new Setter(TreeViewItem.IsExpandedProperty, new Binding("IsExpanded") { Mode = BindingMode.TwoWay }));
            tv_jobs_jobs.ItemContainerStyle = knoten;
            // No Source is given, so JobTypes is looked up on the DataContext the tree inherits.
            tv_jobs_jobs.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("JobTypes"));

            // Nicht zugeordnete Regeln (mehrfach wählbar, gefärbt) und Kategorien
            var freieRegelText = new FrameworkElementFactory(typeof(TextBlock));
            freieRegelText.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            // UnassignedRuleColor must supply something convertible to a Brush, since it feeds
            // Foreground.
            freieRegelText.SetBinding(TextBlock.ForegroundProperty, new Binding("UnassignedRuleColor"));
            lb_jobs_rules.ItemTemplate = new DataTemplate(typeof(RuleViewModel)) { VisualTree = freieRegelText };
            lb_jobs_rules.SelectionMode = SelectionMode.Extended;
            // With virtualization off, every item gets a ListBoxItem container. The IsSelected
            // binding from AuswahlStil then also reaches items scrolled out of view, so the view
            // model's selection stays complete.
            VirtualizingPanel.SetIsVirtualizing(lb_jobs_rules, false);
            lb_jobs_rules.ItemContainerStyle = AuswahlStil();
            lb_jobs_rules.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("UnassignedRules"));
            // DisplayMemberPath shows Name without a template; it cannot be combined with an
            // ItemTemplate on the same list.
            lb_jobs_categories.DisplayMemberPath = "Name";
            lb_jobs_categories.SelectionMode = SelectionMode.Extended;
            VirtualizingPanel.SetIsVirtualizing(lb_jobs_categories, false);
            lb_jobs_categories.ItemContainerStyle = AuswahlStil();
            // Categories come from the DataContext, and each category item needs an IsSelected
            // property for AuswahlStil.
            lb_jobs_categories.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Categories"));
        }

        /// <summary>
        /// Gives the image a placeholder bitmap and attaches a left-click MouseBinding that runs
        /// befehl. With mitJob, the command parameter follows the jobs tree's SelectedItem;
        /// otherwise it stays null.
        /// </summary>
        private void BildBefehl(Image bild, ICommand befehl, bool mitJob)
        {
            // Each call creates its own BitmapImage from the application's pack resource, so all
            // six command images show the same placeholder picture.
            bild.Source = new BitmapImage(new Uri("pack://application:,,,/Images/Platzhalter.png"));
            var klick = new MouseBinding(befehl, new MouseGesture(MouseAction.LeftClick));
            if (mitJob)
                BindingOperations.SetBinding(klick, InputBinding.CommandParameterProperty, new Binding("SelectedItem") { Source = tv_jobs_jobs });
            bild.InputBindings.Add(klick);
        }

        /// <summary>
        /// Builds a new Style on each call, so the two job lists each get their own instance. The
        /// two-way IsSelected binding keeps ListBoxItem selection and the item's IsSelected in step
        /// in both directions.
        /// </summary>
        private static Style AuswahlStil()
        {
            var stil = new Style(typeof(ListBoxItem));
            stil.Setters.Add(new Setter(ListBoxItem.IsSelectedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay }));
            return stil;
        }

        // Die Kinder eines Bereichs stehen nacheinander in einem WrapPanel, eine Registerkarte rollt senkrecht
        private static void AddChildren(Panel panel, params UIElement[] children)
        {
            // Children are appended in argument order. An element can have only one parent, and
            // WPF throws when a control that already sits in another panel is added again, so a
            // control may appear in only one call.
            var reihe = new WrapPanel();
            foreach (UIElement child in children)
            {
                reihe.Children.Add(child);
            }
            // Example: gr_tabellen is ti_tabellen's Content and gets a ScrollViewer, while
            // gr_tables_buttons already sits in that tab's WrapPanel and gets the bare panel. A
            // ScrollViewer's horizontal bar is disabled by default, which hands the WrapPanel the
            // viewport width so it wraps instead of growing sideways. Calling this twice for one
            // Grid would stack two panels in the same cell.
            panel.Children.Add(panel.Parent is TabItem ? new ScrollViewer { Content = reihe, VerticalScrollBarVisibility = ScrollBarVisibility.Auto } : reihe);
        }

        #endregion
    }
}

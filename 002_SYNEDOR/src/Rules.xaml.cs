using IZControl;
using System;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Forms.DataVisualization.Charting;
namespace SYNEDOR
{
    /// <summary>
    /// Interaction logic for Rules.xaml
    /// </summary>
    public partial class Rules : Window
    {
        enum EditierModus { Ändern, Neu, Duplikat }
        #region

        public string _TableManager = "humanIT.Table2COM.Manager.21";

        
        public string Aktiv;
        public string Aktiv2;
        private string _ctimeout;
        
        private System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();
        private readonly Rules.EditierModus _modus;
        private InfoZoomAxControl _libraryInfoZoomAxControl;
        #endregion

        #region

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
                definitionsInfo.Id = "0";
               _modus = Rules.EditierModus.Duplikat;

            }
            _ctimeout = ctimeout;
            this.load_flags();
        }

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
            this.tb_Regel_Feldname.Text = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
            cb_Rules_Multitable.Visibility = Visibility.Collapsed;
            cb_Client.Visibility = Visibility.Collapsed;
        }

        public DefinitionsInfo DefinitionsInfo { get; private set; }

        #endregion

        private void FOX_Formate_Liste()
        {
            cb_Rule_Export_Format.Items.Clear();
            cb_Rule_Export_Format.Items.Add("FOX2025/02/25 InfoZoom 9.90");
            cb_Rule_Export_Format.Items.Add("FOX2023/03/09 InfoZoom 9.80");
            cb_Rule_Export_Format.Items.Add("FOX2021/07/07 InfoZoom 9.70");
            cb_Rule_Export_Format.Items.Add("FOX2021/07/07 InfoZoom 9.60");
            cb_Rule_Export_Format.SelectedIndex = 0;
        }
    }
}

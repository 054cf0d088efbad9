// Ersatz für IZControl.InfoZoomAxControl, das Steuerelement, über das SYNEDOR Tabellen in InfoZoom zeigt und analysiert
// und seine Regeltests und Jobs laufen lässt. InfoZoom (das Analyseprogramm von humanIT, erreicht über COM und ActiveX)
// ist hier nicht zu haben; dies ist ein schlichter Ersatz mit genau dem, was SYNEDOR aufruft: kein COM, kein SQL.
// Die Methoden antworten so, dass SYNEDORs Code weiterläuft; Ansicht, Zoom, Suche und die übrigen Befehle ändern nichts.
using System;
using System.IO;
using System.Windows.Forms;

namespace IZControl
{
    public class InfoZoomAxControl : UserControl
    {
        private bool _bearbeiten;
        private bool _analyse;

#pragma warning disable CS0067 // InfoZoom meldet sie aus seiner Tabelle (Datensatz gewählt, bearbeitbar, geändert); der Ersatz zeigt keine.
        public event Action<bool> GridVisibilityDataset;
        public event Action<bool> EditData;
        public event Action<string, string, DateTime> TableChange;
#pragma warning restore CS0067
        public event Action<bool> AnalysisMode;

        public InfoZoomAxControl(string connectionStringSynedor, string connectionStringRepository, string pdiPfad, string registryPfad,
            string user, string password, string lowColor, string highColor, string repository, string pVersion, bool debugMode,
            string workingDir, string xWert, string version, string cTimeout)
        {
        }

        public int Tabelle_anzeigen(string tabelle, string sqlAnweisung)
        {
            return 0;
        }

        public string Job_Test(string jobId, string tabelle, string top, string version, string datum, string mail)
        {
            return tabelle;
        }

        public string Job_Batch(string jobId, string tabelle, string top, string version, string startDatum, string mail,
            string merkmaleErzeugen, string werteErzeugen, string indexErzeugen)
        {
            return tabelle;
        }

        public int Regel_Test_IZ(string tabelle, string feld, string definition, bool index, string bezug, bool undefiniertNull,
            string regelTyp, string exportFormat, string genauigkeit, string regelId, string phonetik, string regelName, string mandant)
        {
            return 0;
        }

        public int Regel_Test_FOX(string quelle, string exportTyp, char trennzeichen, string codePage, string odbcVerbindung)
        {
            return 0;
        }

        public void Export_fox(string dateiname, string programm, string foxVersion, bool semanticCache)
        {
            LeereDateiSchreiben(dateiname);
        }

        public void combine_fox_fot(string foxDatei, string programm, string foxVersion, string fotDatei)
        {
            LeereDateiSchreiben(foxDatei);
        }

        public void extract_formula(string fotDatei)
        {
            LeereDateiSchreiben(Environment.GetEnvironmentVariable("TEMP") + "\\SYNEDOR\\Formula.csv");
        }

        public string create_rule_analysis()
        {
            return "";
        }

        public string create_rule_exception()
        {
            return "";
        }

        public string OneSelectedRecordOrValue()
        {
            return "";
        }

        public string OneSelectedRecordField(string feldname)
        {
            return "";
        }

        public string change_edit_mode()
        {
            _bearbeiten = !_bearbeiten;
            return _bearbeiten ? "ID_EDIT_large.png~Edit" : "ID_WRITE_PROTECTION_large.png~Protected";
        }

        public string change_analysis_mode()
        {
            _analyse = !_analyse;
            AnalysisMode?.Invoke(_analyse);
            return _analyse ? "pin_1.jpg~Analysis" : "pin_2.jpg~Standard";
        }

        public void Tableview() { }

        public void Overview() { }

        public void Compressed() { }

        public void Zoomein() { }

        public void Zoomaus() { }

        public void Exclude() { }

        public void Reset() { }

        public void Resetall() { }

        public void Search() { }

        public void Back() { }

        public void Forward() { }

        public void Fontup() { }

        public void Fontdown() { }

        public void add_dataset() { }

        public void delete_dataset() { }

        public void Toolbox(string werkzeug, string tabelle) { }

        public void calculate_MicroAttributes_Pattern(string tabelle, string feld) { }

        private static void LeereDateiSchreiben(string pfad)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(pfad));
            File.WriteAllText(pfad, "");
        }
    }
}

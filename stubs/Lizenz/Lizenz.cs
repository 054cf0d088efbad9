// Stand-in für die Lizenzprüfung von SYNEDOR (Lizenz.Check). Das Prüfverfahren des Herstellers ist nicht in diesem
// Repository und es wird kein Schlüssel dafür erzeugt: diese Fassung lehnt jede Lizenznummer ab ("" = ungültig).
namespace SYNEDOR
{
    public static class Lizenz
    {
        // Liefert "" (ungültig), "*" (ohne Ablauf) oder das Ablaufdatum; hier immer ungültig
        public static string Check(string lizenznehmer, string lizenznummer, string izLizenz, string version)
        {
            return "";
        }
    }
}

using System;
using System.Text.RegularExpressions;

#region Zusammenfassung
// Tool zur Überprüfung von Konfigurationsdateien auf SQL-Injections
//
// aktueller Stand:
// ---
// Prüfung auf ";", "DROP ", "UPDATE ", "TRUNCATE ", "INSERT ", "ALTER ", "CREATE ", "EXEC ", "EXECUTE "
// (Tabulator und Zeilenumbruch zählen als Leerzeichen)
// ---
#endregion
namespace SYNEDOR
{
    public static class SqlPruefer
    {
        /// <summary>
        /// Returns false for null or empty input and whenever any listed word occurs, and true
        /// otherwise.
        /// </summary>
        public static bool IstSqlErlaubt(string statement)
        {
            bool ergebnis = true;
            // nur prüfen wenn ein String reingereicht wird zur Prüfung
            if (statement != null & statement != "")
            {
                // deklarieren und befüllen: Liste von SQL-Statements, die im String nix zu suchen haben
                String[] ungute = { ";", "DROP ", "UPDATE ", "TRUNCATE ", "INSERT ", "ALTER ", "CREATE ", "EXEC ", "EXECUTE " };
                int quantity = ungute.Length + 1;
                // Upper case plus blanks for all whitespace make the match case-insensitive, e.g.
                // "drop\ttable" becomes "DROP TABLE" and hits "DROP ".
                string gross = Regex.Replace(statement.ToUpper(), @"\s", " ");
                    
                // dann suchen wir nach bösen Strings!
                for (int i = 0; i < quantity - 1; i++)
                {
                    // The loop has no early exit, so every entry is checked, and a single hit
                    // keeps the result false.
                    if (gross.IndexOf(ungute[i], StringComparison.Ordinal) != -1)
                    {
                        // böser String: Rückgabe "false"
                        ergebnis = false;
                    } // if
                } // for
            }
            else
            {
                // vom Aufrufer versauten wir mal direkt den Prüflauf, wegen eklatantem Fehlverhalten
                ergebnis = false;
            } // if
     
            // ausgeben, dann muss der Aufrufer damit was machen...
            return ergebnis;
        } // IstSqlErlaubt()
    } // SQLPruefer-Klasse
} // SYNEDOR

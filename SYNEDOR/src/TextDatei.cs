using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SYNEDOR
{
    // Zeilenweiser Zugriff auf Textdateien (SYNEDOR.INI, Parameter.txt, Exporte); Zeilen zählen ab 1
    public class TextDatei
    {
        // Liefert die Zeile mit der Nummer zeile, "" wenn die Datei oder die Zeile fehlt
        public string ReadLine(string datei, int zeile)
        {
            if (!File.Exists(datei))
                return "";
            // File.ReadAllLines still uses a byte order mark if there is one, so the UTF-8 files
            // written by WriteLine read back correctly.
            string[] zeilen = File.ReadAllLines(datei, Encoding.Default);
            return zeile >= 1 && zeile <= zeilen.Length ? zeilen[zeile - 1] : "";
        }

        // Schreibt text als Zeile zeile: ersetzen = true überschreibt die Zeile, sonst wird sie davor eingefügt;
        // fehlende Zeilen bis dorthin werden leer angelegt
        public void WriteLine(string datei, int zeile, string text, bool ersetzen)
        {
            List<string> zeilen = File.Exists(datei) ? new List<string>(File.ReadAllLines(datei, Encoding.Default)) : new List<string>();
            while (zeilen.Count < zeile - 1)
                zeilen.Add("");
            // zeile must be at least 1.
            if (zeile - 1 < zeilen.Count)
            {
                if (ersetzen)
                    zeilen[zeile - 1] = text;
                else
                    zeilen.Insert(zeile - 1, text);
            }
            else
                zeilen.Add(text);
            // The whole file is rewritten as UTF-8, whatever encoding it had before.
            File.WriteAllLines(datei, zeilen, Encoding.UTF8);
        }

        // Hängt text als neue Zeile an das Ende der Datei, in der Kodierung, mit der ReadLine die Datei liest
        public void Append(string datei, string text)
        {
            Encoding kodierung = Encoding.UTF8;
            if (File.Exists(datei) && new FileInfo(datei).Length > 0)
                using (var reader = new StreamReader(datei, Encoding.Default, true))
                {
                    // Peek makes the reader read and detect a byte order mark; before any read,
                    // CurrentEncoding is still the default that was passed in.
                    reader.Peek();
                    kodierung = reader.CurrentEncoding;
                }
            File.AppendAllText(datei, text + System.Environment.NewLine, kodierung);
        }
    }
}

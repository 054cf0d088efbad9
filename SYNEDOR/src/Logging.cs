/*
 * Writes log entries either to a text file in the temp folder or as rows in the Logging table.
 * Log_DB falls back to Log when the database insert fails, and Log swallows its own errors, so
 * neither method passes an exception to its caller.
 */
using System;
using System.Data.SqlClient;
using System.IO;

namespace SYNEDOR
{
    public static class Logging
    {
        // Protokolldatei %TEMP%\SYNEDOR\SYNEDOR.LOG (bleibt beim Aufräumen in Window_Loaded erhalten)
        public static void Log(string text)
        {
            try
            {
                // TEMP is read from the environment; if it is unset, the null concatenates as
                // empty and the path becomes "\SYNEDOR" on the current drive.
                string verzeichnis = Environment.GetEnvironmentVariable("TEMP") + "\\SYNEDOR";
                // CreateDirectory does nothing if the folder already exists, so every call can
                // make sure the folder is there.
                Directory.CreateDirectory(verzeichnis);
                File.AppendAllText(verzeichnis + "\\SYNEDOR.LOG", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
            }
            catch (Exception)
            {
                // Protokollierung darf das Programm nicht anhalten
            }
        }

        // Eintrag in die Tabelle Logging; Stufe 0 = Info, 1 = Fehler, 2 = Debug (nur im Debug-Modus)
        public static void Log_DB(string text, string typ, string modul, string referenz, int stufe, string detail)
        {
            // Debug entries are dropped before any connection is opened; levels 0, 1 and any other
            // number are always written.
            if (stufe == 2 && !ConnectionString.DebugMode)
                return;
            try
            {
                using (SqlConnection connection = new SqlConnection(ConnectionString.ConnectionStringSynedor))
                {
                    connection.Open();
                    SqlCommand command = new SqlCommand("INSERT INTO Logging ([Log_Date], [Text], [Type], [Modul], [Reference], [Level], [Detail]) VALUES (@logDate, @text, @typ, @modul, @referenz, @stufe, @detail)", connection);
                    command.Parameters.AddWithValue("@logDate", DateTime.Now);
                    command.Parameters.AddWithValue("@text", text ?? "");
                    command.Parameters.AddWithValue("@typ", typ ?? "");
                    command.Parameters.AddWithValue("@modul", modul ?? "");
                    command.Parameters.AddWithValue("@referenz", referenz ?? "");
                    command.Parameters.AddWithValue("@stufe", stufe);
                    command.Parameters.AddWithValue("@detail", detail ?? "");
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                // On any failure, including an unset connection string, the entry goes to the file
                // with type, module, reference, text and detail on one line.
                Log(typ + " " + modul + " " + referenz + ": " + text + " " + detail);
            }
        }
    }
}

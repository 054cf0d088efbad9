/*
 * Holds process-wide settings in static properties that any code reads directly, such as the
 * connection string that every SQL call in these files opens and the DebugMode flag that
 * Logging.Log_DB checks. Nothing here validates or defaults them: the strings stay null and
 * DebugMode stays false until they are assigned.
 */
using System;

namespace SYNEDOR
{
    // Laufzeit-Einstellungen des Programms (gesetzt beim Start und beim Profilwechsel)
    public static class ConnectionString
    {
        public static string ConnectionStringSynedor { get; set; }
        public static string ConnectionStringRepository { get; set; }
        public static string PdiPath { get; set; }
        public static string RegistryPfad { get; set; }
        public static string User { get; set; }
        public static string Password { get; set; }
        public static string LowColor { get; set; }
        public static string HighColor { get; set; }
        public static string Repository { get; set; }
        public static string PVersion { get; set; }
        public static bool DebugMode { get; set; }
        public static string WorkingDir { get; set; }
        public static string Version { get; set; }
        public static DateTime TableChange { get; set; }
        public static string Programm { get; set; }
        public static string Mail { get; set; }
        public static string Profile { get; set; }
    }
}

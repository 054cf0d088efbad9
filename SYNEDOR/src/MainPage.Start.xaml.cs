/*
 * Runs the startup sequence for the page when the window loads. It clears a temp folder, reads
 * command-line switches into shared fields (_mode, _job, _profil, timeout, _ctimeout, debug,
 * manual), finds the working directory and blocks a second running process. It then reads up to
 * five profiles from SYNEDOR.INI, builds connection strings, checks the licences, and either
 * starts a background batch job or fills the interactive UI. The fields set during argument
 * parsing steer every later step, and _mode decides throughout whether messages go to a message
 * box or to the log, mostly through ReportStartupMessage. Reading the INI goes
 * GetIniFormatVersion, then ReadIniProfile for each block, then LoadIniProfileFlags, and each
 * block uses a number of lines that depends on the format number.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32;

namespace SYNEDOR
{
    public partial class MainPage : Page
    {
        /// <summary>
        /// The steps run in a fixed order, and the two early returns (no working directory, second
        /// process) skip the INI read, the connection strings, the licence checks and the log purge
        /// entirely.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // _release is later overwritten with this combined value (in both startup branches),
            // and the same string is passed to the licence check and shown as the licence version.
            string versionString = _Version + "." + _release;
            bool allowSecondInstance;
            // If TEMP is unset, GetEnvironmentVariable returns null and the concatenation yields
            // "\SYNEDOR", which is rooted on the current drive.
            string tempDirectory = Environment.GetEnvironmentVariable("TEMP") + "\\SYNEDOR";

            // Clean up the temporary folder, the log file stays
            try
            {
                // The folder is created if missing, then only its top-level files are scanned.
                // Subfolders are not touched, and the first exception ends the loop, leaving the
                // remaining files in place.
                if (!Directory.Exists(tempDirectory))
                    Directory.CreateDirectory(tempDirectory);
                foreach (FileInfo file in new DirectoryInfo(tempDirectory).GetFiles("*.*"))
                {
                    // The ToUpper plus Contains test is case-insensitive and matches any name
                    // containing the log file name, so "synedor.log.old" would also be kept.
                    if (!file.Name.ToUpper().Contains("SYNEDOR.LOG"))
                        file.Delete();
                }
            }
            catch (Exception ex)
            {
                // This runs before the arguments are parsed, so _mode here still holds its value
                // from before the handler and does not yet reflect a /J: switch.
                if (_mode == "batch")
                    Logging.Log_DB("Fehler beim Initiieren.", "ERROR", "INIT", "DELETE", 1, ex.ToString());
                else
                    Logging.Log("Fehler beim Initiieren.");
            }

            // Command line parameters
            allowSecondInstance = false;
            // Operation timeout default, in seconds, later used as SqlCommand.CommandTimeout. It
            // is logged at startup only when a /C: switch changes it from "120".
            _ctimeout = "120";
            if (App.args != null)
            {
                // Every argument is tested against every prefix independently and
                // case-insensitively, and a later duplicate overwrites an earlier one. Because
                // only prefixes are compared, "/TEST" also sets allowSecondInstance and "/DEBUG"
                // sets debug.
                for (int i = 0; i < App.args.Length; i++)
                {
                    string argument = App.args[i];
                    if (argument.ToUpper().StartsWith("/T"))
                        allowSecondInstance = true;
                    if (argument.ToUpper().StartsWith("/P:"))
                        _profil = argument.Substring(3);
                    if (argument.ToUpper().StartsWith("/J:"))
                    {
                        // An empty "/J:" becomes "0", so _job is non-empty and the batch path at
                        // the licence step is still taken. For example, "/j:" gives _job "0" and
                        // _mode "batch".
                        _job = argument.Substring(3);
                        if (_job == "")
                            _job = "0";
                        _mode = "batch";
                    }
                    if (argument.ToUpper().StartsWith("/X:"))
                        _xValue = argument.Substring(3);
                    if (argument.ToUpper().StartsWith("/D"))
                        debug = true;
                    // /O: is inserted unchanged into the Connection Timeout part of the main
                    // connection string. /C: is converted with Convert.ToInt32 only when a command
                    // runs.
                    if (argument.ToUpper().StartsWith("/O:"))
                        timeout = argument.Substring(3);
                    if (argument.ToUpper().StartsWith("/C:"))
                        _ctimeout = argument.Substring(3);
                    if (argument.ToUpper().StartsWith("/M:"))
                    {
                        // Manual mode takes the working directory from the switch instead of the
                        // registry. It also skips Lizenz.Check further down: the licence result
                        // becomes "*" and the end date is set 100 days ahead.
                        manual = true;
                        ConnectionString.WorkingDir = argument.Substring(3);
                    }
                }
            }

            // Working directory
            if (!manual)
                ConnectionString.WorkingDir = (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\teltaRix\\SYNEDOR\\" + _Version, "WorkingDir", "");
            if (ConnectionString.WorkingDir == null)
            {
                ConnectionString.WorkingDir = "";
                // In this branch only the configuration choices and profile names are filled so
                // the user can enter a directory. The red border marks the field, and the return
                // skips every file, connection and licence step.
                ReportStartupMessage("Es wurde noch kein Arbeitsverzeichnis angegeben.\r\nBitte legen Sie das Arbeitsverzeichnis auf der Konfigurationsseite fest.",
                    "Es wurde noch kein Arbeitsverzeichnis angegeben.\r\nBitte legen Sie das Arbeitsverzeichnis auf der Konfigurationsseite fest.",
                    "Fehler", MessageBoxImage.Error);
                DisableWorkTabs();
                ti_admin.Visibility = Visibility.Hidden;
                _release = versionString;
                GetIzLizenzen();
                InitConfigurationChoices();
                InitProfileChoices();
                ti_konfiguration.Focus();
                tb_konfiguration_konfiguration_WorkingDir.BorderBrush = Brushes.Red;
                return;
            }
            // A trailing backslash is added so "SYNEDOR.INI" can be appended directly. "C:\Work"
            // becomes "C:\Work\SYNEDOR.INI", while an empty value becomes "\", the root of the
            // current drive.
            if (!ConnectionString.WorkingDir.EndsWith("\\"))
                ConnectionString.WorkingDir += "\\";
            tb_konfiguration_konfiguration_WorkingDir.Text = ConnectionString.WorkingDir;

            // Only one instance unless started with /T
            if (AlreadyRunning() & !allowSecondInstance)
            {
                ReportStartupMessage("Ein SYNEDOR-Prozess ist bereits aktiv.\r\nDie Anwendung kann nicht gestartet werden.",
                    "Ein SYNEDOR-Prozess ist bereits aktiv.\r\nDie Anwendung kann nicht gestartet werden.",
                    "Fehler", MessageBoxImage.Error);
                Application.Current.Shutdown(0);
                return;
            }

            // errorLine is only read back in the two "konnte nicht vollständig geladen werden"
            // messages below.
            TextDatei textFile = new TextDatei();
            int errorLine = 0;
            GetIzLizenzen();
            ti_admin.Visibility = Visibility.Hidden;
            _release = versionString;
            InitConfigurationChoices();
            // The root text box is set here, before the profiles are read, and its value later
            // becomes ConnectionString.PdiPath once the licence passes.
            tb_konfiguration_root.Text = textFile.ReadLine(ConnectionString.WorkingDir + "SYNEDOR.INI", errorLine);
            InitProfileChoices();

            // Load the profiles from the configuration file
            string selectedProfile = "Profil 1";
            try
            {
                try
                {
                    // The file layout is one format line, one selected-profile line, then
                    // consecutive profile blocks up to end of stream, each consumed by
                    // ReadIniProfile.
                    using (StreamReader reader = new StreamReader(ConnectionString.WorkingDir + "SYNEDOR.INI", Encoding.Default))
                    {
                        // The index starts at -1 and is raised before each block, then capped at
                        // 4. With seven blocks, blocks 1 to 5 go to slots 0 to 4, and blocks 6 and
                        // 7 overwrite slot 4, so the last one wins.
                        int profileIndex = -1;
                        int iniVersion = GetIniFormatVersion(reader.ReadLine());
                        selectedProfile = reader.ReadLine();
                        while (!reader.EndOfStream)
                        {
                            profileIndex++;
                            if (profileIndex > 4)
                                profileIndex = 4;
                            ReadIniProfile(reader, profileIndex, iniVersion);
                        }
                        // This takes the database of the slot read last, not the database of the
                        // profile named in selectedProfile.
                        tb_konfiguration_db.Text = _aTbKonfigurationDatabase[profileIndex];
                    }
                }
                catch
                {
                    // In batch mode Shutdown is requested but no return follows, so the handler
                    // keeps running after the call.
                    if (_mode != "batch")
                    {
                        MessageBox.Show(Application.Current.MainWindow, "Konfigurationsdatei SYNEDOR.INI konnte nicht vollständig geladen werden.\r\nFehler Zeile: " + errorLine, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else
                    {
                        Logging.Log("Konfigurationsdatei SYNEDOR.INI konnte nicht vollständig geladen werden. Fehler Zeile: " + errorLine);
                        Application.Current.Shutdown(0);
                    }
                }
                // /P: overrides the profile named in the file even when reading failed. For
                // example, "/P:3" gives "Profil 3".
                if (_profil != "")
                    selectedProfile = "Profil " + _profil;
            }
            catch
            {
                ReportStartupMessage("Konfigurationsdatei SYNEDOR.INI konnte nicht im Konfigurationsverzeichnis " + ConnectionString.WorkingDir + " gefunden werden.",
                    "Konfigurationsdatei SYNEDOR.INI konnte nicht im Konfigurationsverzeichnis " + ConnectionString.WorkingDir + " gefunden werden.",
                    "Fehler", MessageBoxImage.Error);
                // The combo box falls back to its first entry, "Profil 1", after the error report.
                cb_konfiguration_profil.SelectedIndex = 0;
            }

            // Program info
            string bitness = "32Bit";
            // This reflects the bitness of the running process, not of the operating system.
            if (Environment.Is64BitProcess)
                bitness = "64Bit";
            // "SYNEDOR.EXE" is resolved against the current directory, not the working directory.
            tb_uebersicht_info.Text = "SYNEDOR " + bitness + " " + versionString + " | " + File.GetLastWriteTime("SYNEDOR.EXE").ToShortDateString() + "\r\n(c) 2013-2025 teltaRix Software GmbH\r\n";

            // Connection settings
            if (cb_konfiguration_WBS.IsChecked == true)
                ConnectionString.ConnectionStringSynedor = "Data Source=" + tb_konfiguration_server.Text + ";Initial Catalog=" + tb_konfiguration_db.Text + ";Integrated Security=SSPI;Connection Timeout=" + timeout;
            else
                ConnectionString.ConnectionStringSynedor = "Data Source=" + tb_konfiguration_server.Text + ";Initial Catalog=" + tb_konfiguration_db.Text + ";User ID=" + tb_konfiguration_benutzer.Text + ";Password=" + tb_konfiguration_passwort.Password + ";Connection Timeout=" + timeout;
            // The repository connection always uses the SQL login and a fixed 30-second connect
            // timeout, whatever the WBS box and /O: say.
            ConnectionString.ConnectionStringRepository = "Data Source=" + tb_konfiguration_server.Text + ";Initial Catalog=" + tb_konfiguration_pdi_repository.Text + ";User ID=" + tb_konfiguration_benutzer.Text + ";Password=" + tb_konfiguration_passwort.Password + ";Connection Timeout=30";
            ConnectionString.User = tb_konfiguration_benutzer.Text;
            ConnectionString.Password = tb_konfiguration_passwort.Password;
            if (!manual)
                ConnectionString.RegistryPfad = "teltaRix\\SYNEDOR\\" + _Version;
            else
                ConnectionString.RegistryPfad = "XXXXX-XXXXX-XXXXX-XXXXX-XXXXX";
            ConnectionString.Repository = tb_konfiguration_pdi_repository.Text;
            // The five mail settings are packed into one string separated by "^". The
            // null-conditional turns a missing security selection into an empty last field.
            ConnectionString.Mail = tb_konfiguration_konfiguration_mailserver.Text + "^" + tb_konfiguration_konfiguration_mailuser.Text + "^" + tb_konfiguration_konfiguration_mailpassword.Password + "^" + tb_konfiguration_konfiguration_mailsender.Text + "^" + cb_konfiguration_konfiguration_mailsecurity.SelectedValue?.ToString();
            // This takes the single character at position 7: "Profil 3" gives "3". The value must
            // therefore be at least eight characters long, and only one digit is kept.
            ConnectionString.Profile = selectedProfile.Substring(7, 1);
            cb_konfiguration_profil.SelectedValue = selectedProfile;

            // Log the start parameters
            if (allowSecondInstance)
                Logging.Log_DB("SYNEDOR starts with parameter /t.", "INFO", "SYNEDOR", "PARAMETER", 0, "SYNEDOR starts with parameter /t.");
            if (_profil != "")
                Logging.Log_DB("SYNEDOR starts with profile " + _profil + ".", "INFO", "SYNEDOR", "PARAMETER", 0, "SYNEDOR starts with profile " + _profil + ".");
            if (_xValue != "")
                Logging.Log_DB("SYNEDOR starts with xfield " + _xValue + ".", "INFO", "SYNEDOR", "PARAMETER", 0, "SYNEDOR starts with xfield " + _xValue + ".");
            if (debug)
                Logging.Log_DB("SYNEDOR starts in debug mode.", "INFO", "SYNEDOR", "PARAMETER", 0, "SYNEDOR starts in debig mode.");
            if (timeout != "30")
                Logging.Log_DB("SYNEDOR starts with connection timeout " + timeout + ".", "INFO", "SYNEDOR", "PARAMETER", 0, "SYNEDOR starts with connection timeout " + timeout + ".");
            if (_ctimeout != "120")
                Logging.Log_DB("SYNEDOR starts with operation timeout " + _ctimeout + ".", "INFO", "SYNEDOR", "PARAMETER", 0, "SYNEDOR starts with operation timeout " + _ctimeout + ".");

            // InfoZoom licence
            string izLicense;
            // With nothing selected, manual mode uses "*" and normal mode uses the 29-character
            // zero string. An entry containing "inaktiv" also maps to the zero string, which later
            // leads to the inactive-licence branch.
            if (lb_IZ_Lizenzen.SelectedIndex < 0)
            {
                izLicense = manual ? "*" : "00000000000000000000000000000";
            }
            else if (lb_IZ_Lizenzen.SelectedValue.ToString().Contains("inaktiv"))
            {
                izLicense = "00000000000000000000000000000";
            }
            else
            {
                // The key is always the first 29 characters. The rest is cut after the first
                // blank, skipping one more character and dropping the last one, then split at its
                // next blank. For a made-up entry of K + " [7.1 Name X]", where K has 29
                // characters, the version becomes "7.1" and the program becomes "Name X".
                string selectedLicense = lb_IZ_Lizenzen.SelectedValue.ToString();
                izLicense = selectedLicense.Substring(0, 29);
                int firstBlank = selectedLicense.IndexOf(" ", StringComparison.Ordinal);
                string programInfo = selectedLicense.Substring(firstBlank + 2, selectedLicense.Length - firstBlank - 3);
                string programVersion = programInfo.Substring(0, programInfo.IndexOf(" ", StringComparison.Ordinal));
                programInfo = programInfo.Substring(programInfo.IndexOf(" ", StringComparison.Ordinal) + 1, programInfo.Length - programInfo.IndexOf(" ", StringComparison.Ordinal) - 1);
                ConnectionString.Programm = programInfo;
                ConnectionString.PVersion = programVersion;
            }

            // Program licence
            string licenseType = "Ungültige Lizenznummer";
            // licenseType keeps this text unless the licence passes every check. In that case the
            // tools list below still treats it as a non-"Basic" type.
            _tmpReferenz = "";
            // An empty result from Lizenz.Check sends control to the final else branch, where
            // _lizenzAbgelehnt is set. Manual mode never calls the check.
            string licenseCheck = !manual
                ? Lizenz.Check(tb_konfiguration_lizenznehmer.Text, tb_konfiguration_lizenz.Text, izLicense, versionString)
                : "*";

            // Both a non-empty licence result and connectionPossible are required. A failed
            // connection alone disables the tabs without marking the licence as rejected.
            if (licenseCheck != "" && connectionPossible)
            {
                if (DBCheck() != "Error")
                {
                    try
                    {
                        // The "*" end date of today plus 100 days always passes the date test, and
                        // a difference of 100 never triggers the warning below 11 days.
                        if (licenseCheck == "*")
                        {
                            _enddatum = DateTime.Today.AddDays(100d);
                        }
                        else
                        {
                            // The check result is parsed as a date using the current culture. A
                            // value that cannot be parsed throws and lands in the catch below as
                            // "Ungültige Lizenznummer".
                            _enddatum = DateTime.Parse(Lizenz.Check(tb_konfiguration_lizenznehmer.Text, tb_konfiguration_lizenz.Text, izLicense, versionString));
                            tb_uebersicht_info.Text = tb_uebersicht_info.Text + "\r\nLizenz gültig bis: " + _enddatum.ToShortDateString();
                        }

                        // An end date equal to today still counts as valid.
                        if (_enddatum >= DateTime.Today)
                        {
                            if (izLicense != "00000000000000000000000000000")
                            {
                                // Warn shortly before the licence expires
                                if (_enddatum.Subtract(DateTime.Today).Days < 11)
                                {
                                    string expiryMessage = "Die Lizenz wird in " + _enddatum.Subtract(DateTime.Today).TotalDays + " Tagen abblaufen.";
                                    if (_mode != "batch")
                                        MessageBox.Show(Application.Current.MainWindow, expiryMessage, "Hinweis", MessageBoxButton.OK, MessageBoxImage.Warning);
                                    else
                                        Logging.Log_DB(expiryMessage, "INFO", "BATCH", _job, 0, "");
                                }
                                licenseType = lizenztyp_setzen(tb_konfiguration_lizenznehmer.Text);
                                tb_Info_Lizenztyp.Text = licenseType;
                                gr_analysis_buttons.Visibility = Visibility.Hidden;
                                gr_dataset.Visibility = Visibility.Hidden;
                                ConnectionString.Version = licenseType;
                                ConnectionString.PdiPath = tb_konfiguration_root.Text;
                                ConnectionString.TableChange = DateTime.Today;
                                ConnectionString.DebugMode = false;
                                // Only licence types other than "Ungültige Lizenznummer" unlock
                                // the debug flag, batch jobs and the dashboard. The tabs are not
                                // disabled on this path when the type is invalid.
                                if (ConnectionString.Version != "Ungültige Lizenznummer")
                                {
                                    tb_Info_Lizenztyp.Text = ConnectionString.Version;
                                    if (debug)
                                        ConnectionString.DebugMode = true;
                                    // A non-empty _job means /J: was given. Only the "Expert" and
                                    // "Admin" licence types may run it; any other type is logged
                                    // and the application shuts down with exit code 1.
                                    if (_job != "")
                                    {
                                        // Run the job in batch mode
                                        if (ConnectionString.Version == "Expert" | ConnectionString.Version == "Admin")
                                        {
                                            // The handlers are attached here, just before the
                                            // worker starts, so the job runs in the background
                                            // while the handler finishes.
                                            _worker.DoWork += worker_DoWork;
                                            _worker.RunWorkerCompleted += worker_RunWorkerCompleted;
                                            _worker.RunWorkerAsync();
                                            Logging.Log("Job im Batch-Modus gestartet.");
                                            Logging.Log_DB("Job im Batch-Modus gestartet.", "INFO", "BATCH", _job, 0, "");
                                            _mode = "batch";
                                        }
                                        else
                                        {
                                            Logging.Log("H Job # " + _job + " kann nicht gestartet werden: Ungültige Programmversion.");
                                            Logging.Log_DB("Job kann nicht gestartet werden: Ungültige Programmversion: " + licenseType, "ERROR", "BATCH", _job, 1, "");
                                            Application.Current.Shutdown(1);
                                        }
                                    }
                                    else if (connectionPossible)
                                    {
                                        // This is the interactive path. It loads jobs and
                                        // categories, puts the licensee in the title and selects
                                        // the "---Alle---" category before drawing the dashboard.
                                        Liste_Jobs();
                                        Liste_Categories();
                                        if (Environment.Is64BitProcess)
                                            Title = "SYNEDOR 64Bit - " + tb_konfiguration_lizenznehmer.Text;
                                        else
                                            Title = "SYNEDOR - " + tb_konfiguration_lizenznehmer.Text;
                                        lv_Regeln_Kategorien.SelectedValue = "---Alle---";
                                        DrawDashboard();
                                    }
                                }
                            }
                            else
                            {
                                // This branch is reached when izLicense equals the zero string,
                                // either because nothing was selected in normal mode or because
                                // the selected entry was marked "inaktiv".
                                DisableWorkTabs();
                                _lizenzAbgelehnt = true;
                                ti_konfiguration.Focus();
                                ReportStartupMessage("Programm kann nicht gestartet werden: InfoZoom-Lizenz inaktiv.",
                                    "Programm kann nicht gestartet werden: InfoZoom - Lizenz inaktiv.",
                                    "Hinweis", MessageBoxImage.Error);
                            }
                        }
                        else
                        {
                            DisableWorkTabs();
                            _lizenzAbgelehnt = true;
                            ti_konfiguration.Focus();
                            ReportStartupMessage("Programm kann nicht gestartet werden: Lizenz abgelaufen (" + _enddatum.ToShortDateString() + ").",
                                "Programm kann nicht gestartet werden: Lizenz abgelaufen (" + _enddatum.ToShortDateString() + ").",
                                "Hinweis", MessageBoxImage.Error);
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception in the block, including a failed date parse or a failure
                        // while loading the UI, is reported as an invalid licence number.
                        _lizenzAbgelehnt = true;
                        ReportStartupMessage("Programm kann nicht gestartet werden: Ungültige Lizenznummer.",
                            "Programm kann nicht gestartet werden: Ungültige Lizenznummer.",
                            "Hinweis", MessageBoxImage.Error);
                    }

                    // Tools
                    lb_table_tools.Items.Clear();
                    lb_table_tools.Items.Add(FindResource("TabItemTablesTools1").ToString());
                    lb_table_tools.Items.Add(FindResource("TabItemTablesTools2").ToString());
                    lb_table_tools.SelectedIndex = 0;
                    lb_table_tools.IsEnabled = false;
                    bu_table_tools.IsEnabled = false;
                    bu_table_column_calculateMA.IsEnabled = false;
                    cb_analysis_tools.Items.Clear();
                    cb_analysis_tools.Items.Add("Doppelte Datensätze markieren");
                    if (licenseType != "Basic")
                        cb_analysis_tools.Items.Add("Änderungen anzeigen");
                    cb_analysis_tools.Items.Add("100% Indexe ausblenden");
                    cb_analysis_tools.SelectedIndex = 0;
                    tb_Info_Lizenzversion.Text = versionString;
                    tb_admin_rules.Visibility = Visibility.Hidden;
                    la_admin_rules.Visibility = Visibility.Hidden;
                    tb_admin_table.Visibility = Visibility.Hidden;
                    la_admin_table.Visibility = Visibility.Hidden;
                    la_Tabellen_Statistik_Pattern_Group.Visibility = Visibility.Hidden;
                    la_Tabellen_Statistik_Pattern.Visibility = Visibility.Hidden;
                    la_Tabellen_Statistik_Age.Visibility = Visibility.Hidden;
                    la_Tabellen_Rule_DQ.MouseDoubleClick += la_Tabellen_Rule_DQ_Click;
                }
                else
                {
                    // This report reuses _enddatum, which is only assigned inside the licence
                    // block above.
                    ReportStartupMessage("Programm kann nicht gestartet werden: Datenbank nicht korrekt (" + _enddatum.ToShortDateString() + ").",
                        "Programm kann nicht gestartet werden: Datenbank nicht korrekt (" + _enddatum.ToShortDateString() + ").",
                        "Hinweis", MessageBoxImage.Error);
                }
            }
            else
            {
                DisableWorkTabs();
                // The licence counts as rejected only when the check returned an empty string, not
                // when the connection was unavailable.
                _lizenzAbgelehnt = licenseCheck == "";
                ti_konfiguration.Focus();
            }

            tb_gb_Info_BS.Text = GetVersionString();

            // Start the session and purge old log entries
            if (connectionPossible)
            {
                // The session start is logged, then log rows are purged. The number of days comes
                // from the logging combo box: "30" removes rows dated before today minus 30 days.
                Logging.Log_DB("Start Usersession.", "START", "SYNEDOR", "", 0, ConnectionString.Version + " | " + versionString + " | " + tb_gb_Info_BS.Text);
                DateTime purgeBefore = DateTime.Today.AddDays(-Convert.ToInt32(cb_konfiguration_konfiguration_logging.SelectedValue));
                using SqlConnection connection = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                // The filter keeps rows whose Modul is one of the four data-change kinds and rows
                // whose text is exactly "Datenimport abgeschlossen.". Both statements run in the
                // same batch on one connection.
                string sql = "SET LANGUAGE German;DELETE FROM Logging WHERE [Log_Date]<@logDate and [Modul] != 'DATA DELETE' and [Modul] != 'DATA ADD' and [Modul] != 'DATA UPDATE' and [Modul] != 'DATA UPDATE (PRE)' and [Text] NOT LIKE 'Datenimport abgeschlossen.'";
                try
                {
                    connection.Open();
                    // A non-numeric _ctimeout makes Convert.ToInt32 throw, and the error is logged
                    // through the catch below.
                    SqlCommand command = new SqlCommand(sql, connection) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                    command.Parameters.Add("@logDate", SqlDbType.DateTime).Value = purgeBefore;
                    command.ExecuteNonQuery();
                    command.Dispose();
                }
                catch (Exception ex)
                {
                    // The database log receives the exception together with the SQL text, while
                    // the file log gets only the short text, and only outside batch mode.
                    Logging.Log_DB("Fehler beim Löschen.", "ERROR", "LOGGING", "DELETE", 1, ex.ToString() + " : " + sql);
                    if (_mode != "batch")
                        Logging.Log("Fehler beim Löschen.");
                }
            }
        }

        /// <summary>
        /// Shows a message box, or writes to the log in batch mode.
        /// </summary>
        private void ReportStartupMessage(string message, string logMessage, string caption, MessageBoxImage icon)
        {
            // The message and the log text are passed separately because they can differ, as in
            // the inactive-licence case. The caption and icon are used only for the box.
            if (_mode != "batch")
                MessageBox.Show(Application.Current.MainWindow, message, caption, MessageBoxButton.OK, icon);
            else
                Logging.Log(logMessage);
        }

        /// <summary>
        /// Checks whether another SYNEDOR process is running.
        /// </summary>
        private static bool AlreadyRunning()
        {
            // GetProcessesByName returns all processes on the machine with that name, including
            // the current one, so the count must exceed 1. Same-named processes from other
            // sessions count as well.
            System.Diagnostics.Process current = System.Diagnostics.Process.GetCurrentProcess();
            return System.Diagnostics.Process.GetProcessesByName(current.ProcessName).Length > 1;
        }

        /// <summary>
        /// Disables all tabs except the configuration.
        /// </summary>
        private void DisableWorkTabs()
        {
            // The configuration and admin tabs are not affected here; the admin tab is hidden
            // separately.
            ti_Analyse.IsEnabled = false;
            ti_dataset.IsEnabled = false;
            ti_Uebersicht.IsEnabled = false;
            ti_jobs.IsEnabled = false;
            ti_regeln.IsEnabled = false;
            ti_tabellen.IsEnabled = false;
            ti_Categories.IsEnabled = false;
        }

        /// <summary>
        /// Fills the mail security, language and logging choices.
        /// </summary>
        private void InitConfigurationChoices()
        {
            // Items are appended without clearing. Only one call site runs per load, because the
            // no-working-directory branch returns before the second.
            cb_konfiguration_konfiguration_mailsecurity.Items.Add("Keine");
            cb_konfiguration_konfiguration_mailsecurity.Items.Add("SSL");
            cb_konfiguration_konfiguration_mailsecurity.Items.Add("TLS");
            cb_konfiguration_konfiguration_mailsecurity.Items.Add("TLS12");
            cb_konfiguration_konfiguration_mailsecurity.SelectedIndex = 0;
            cb_konfiguration_konfiguration_language.Items.Add("Deutsch");
            cb_konfiguration_konfiguration_language.Items.Add("Englisch");
            cb_konfiguration_konfiguration_language.SelectedIndex = 0;
            foreach (string days in new[] { "1", "5", "10", "15", "30", "60", "90" })
                cb_konfiguration_konfiguration_logging.Items.Add(days);
            // Index 4 selects "30", the same value ReadIniProfile uses as the logging default for
            // older layouts.
            cb_konfiguration_konfiguration_logging.SelectedIndex = 4;
        }

        /// <summary>
        /// Fills the profile choice with the five default profiles.
        /// </summary>
        private void InitProfileChoices()
        {
            // All five slots of _aCbKonfigurationProfile are reset to default names.
            // ReadIniProfile then overwrites every slot that has a block in the file with the name
            // read from it.
            cb_konfiguration_profil.Items.Clear();
            for (int i = 0; i < 5; i++)
            {
                string profileName = "Profil " + (i + 1);
                cb_konfiguration_profil.Items.Add(profileName);
                _aCbKonfigurationProfile[i] = profileName;
            }
        }

        /// <summary>
        /// Gets the layout version of the configuration file; 0 stands for the oldest layout.
        /// </summary>
        private static int GetIniFormatVersion(string firstLine)
        {
            // Only these exact strings map to a format number. Anything else, including null at
            // end of stream or "v2019", maps to 0, the oldest layout.
            switch (firstLine)
            {
                case "2016":
                case "2017":
                case "2018":
                case "2019":
                case "2020":
                case "2021":
                case "2022":
                case "2023":
                case "2024":
                case "2025":
                    return int.Parse(firstLine, CultureInfo.InvariantCulture);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Reads one profile from the configuration file.
        /// </summary>
        private void ReadIniProfile(StreamReader reader, int index, int iniVersion)
        {
            // A block always has 17 fixed lines. Known formats add a name and a language line (19
            // lines), from 2018 a logging line (20) and from 2022 a database line (21). Format 0
            // stops at 17.
            bool knownLayout = iniVersion >= 2016;

            _aCbKonfigurationProfile[index] = reader.ReadLine();
            _aTbKonfigurationRoot[index] = reader.ReadLine();
            _aTbKonfigurationServer[index] = reader.ReadLine();
            _aTbKonfigurationBenutzer[index] = reader.ReadLine();
            // The stored password line is passed through Codierung.DeCode before being kept. The
            // mail password at 507 is handled the same way.
            _aTbKonfigurationPasswort[index] = Codierung.DeCode(reader.ReadLine());
            _aTbKonfigurationLizenznehmer[index] = reader.ReadLine();
            _aTbKonfigurationLizenz[index] = reader.ReadLine();
            _aIzLizenz[index] = reader.ReadLine();
            _aCbKonfigurationWbs[index] = reader.ReadLine();
            // For known formats below 2025 the WBS line is still consumed, but its value is
            // replaced with "True". Format 0 and format 2025 keep the value read from the file.
            if (knownLayout && iniVersion < 2025)
                _aCbKonfigurationWbs[index] = "True";
            _aCpLow[index] = reader.ReadLine();
            _aCpHigh[index] = reader.ReadLine();
            _aTbKonfigurationPdiRepository[index] = reader.ReadLine();
            _aTbKonfigurationKonfigurationMailserver[index] = reader.ReadLine();
            _aTbKonfigurationKonfigurationMailuser[index] = reader.ReadLine();
            _aTbKonfigurationKonfigurationMailpassword[index] = Codierung.DeCode(reader.ReadLine());
            _aTbKonfigurationKonfigurationMailsender[index] = reader.ReadLine();
            _aCbKonfigurationKonfigurationMailsecurity[index] = reader.ReadLine();

            if (!knownLayout)
            {
                // The oldest layout carries no fields after the mail security line, so fixed
                // defaults fill them and no flags are loaded from a database.
                _aTbKonfigurationProfileName[index] = "";
                _aCbKonfigurationKonfigurationLanguage[index] = "Deutsch";
                _aCbKonfigurationKonfigurationLogging[index] = "30";
                _aTbKonfigurationKonfigurationFlag1[index] = "";
                _aTbKonfigurationKonfigurationFlag2[index] = "";
                _aTbKonfigurationKonfigurationFlag3[index] = "";
                _aTbKonfigurationDatabase[index] = "SYNEDOR";
                return;
            }

            _aTbKonfigurationProfileName[index] = reader.ReadLine();
            _aCbKonfigurationKonfigurationLanguage[index] = reader.ReadLine();
            _aCbKonfigurationKonfigurationLogging[index] = iniVersion >= 2018 ? reader.ReadLine() : "30";
            _aTbKonfigurationDatabase[index] = iniVersion >= 2022 ? reader.ReadLine() : "SYNEDOR";
            // From 2022 an empty database line also falls back to "SYNEDOR", the same default used
            // for older layouts.
            if (iniVersion >= 2022 && _aTbKonfigurationDatabase[index] == "")
                _aTbKonfigurationDatabase[index] = "SYNEDOR";

            // Flags are fetched only for format 2020 and later. Format 2020 uses a 10-second
            // connect timeout with detailed errors, and later formats use 5 seconds with short
            // ones.
            if (iniVersion < 2020)
            {
                _aTbKonfigurationKonfigurationFlag1[index] = "";
                _aTbKonfigurationKonfigurationFlag2[index] = "";
                _aTbKonfigurationKonfigurationFlag3[index] = "";
                return;
            }

            LoadIniProfileFlags(index, iniVersion == 2020 ? 10 : 5, iniVersion == 2020);
        }

        /// <summary>
        /// Loads the flag names of a profile from its database.
        /// </summary>
        private void LoadIniProfileFlags(int index, int connectionTimeout, bool detailedError)
        {
            // Slot numbers are 0-based and the Configuration table's Profile values 1-based: slot
            // 2 queries profile '3'.
            int profileNumber = index + 1;
            string query = "SELECT [Flag_1_Name], [Flag_2_Name], [Flag_3_Name] FROM [Configuration] WHERE [Profile] = '" + profileNumber + "'";
            try
            {
                // An empty server clears the flags without connecting. Otherwise the connection
                // always uses integrated security and the database ReadIniProfile stored for this
                // slot just before the call.
                if (_aTbKonfigurationServer[index] != "")
                {
                    using SqlConnection connection = new SqlConnection("Data Source=" + _aTbKonfigurationServer[index] + ";Initial Catalog=" + _aTbKonfigurationDatabase[index] + ";Integrated Security=SSPI;Connection Timeout=" + connectionTimeout);
                    connection.Open();
                    SqlCommand command = new SqlCommand(query, connection);
                    command.CommandTimeout = Convert.ToInt32(_ctimeout);
                    using (SqlDataReader dataReader = command.ExecuteReader())
                    {
                        // When several rows match, the last one wins. When none match, the slot
                        // keeps whatever flag values it already had, for example from an earlier
                        // block written into the capped slot 4.
                        while (dataReader.Read())
                        {
                            _aTbKonfigurationKonfigurationFlag1[index] = dataReader[0].ToString();
                            _aTbKonfigurationKonfigurationFlag2[index] = dataReader[1].ToString();
                            _aTbKonfigurationKonfigurationFlag3[index] = dataReader[2].ToString();
                        }
                    }
                    connection.Close();
                }
                else
                {
                    _aTbKonfigurationKonfigurationFlag1[index] = "";
                    _aTbKonfigurationKonfigurationFlag2[index] = "";
                    _aTbKonfigurationKonfigurationFlag3[index] = "";
                }
            }
            catch (Exception ex)
            {
                // The exception is only reported and logged, never rethrown, so reading the INI
                // continues with the next block.
                if (detailedError)
                {
                    if (_mode != "batch")
                        MessageBox.Show(Application.Current.MainWindow, "Fehler beim Initialisieren des Profils " + profileNumber + ": \r\n" + ex.Message + "\r\n Job:" + _job, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    Logging.Log("Fehler beim Initialisieren des Profils " + profileNumber + ":" + ex.Message);
                }
                else
                {
                    if (_mode != "batch")
                        MessageBox.Show(Application.Current.MainWindow, "Fehler beim Initialisieren des Profils " + profileNumber + " (Laden von Flags).", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                    Logging.Log("Fehler beim Laden des Profils " + profileNumber + " (Flags):" + ex.Message);
                }
            }
        }
    }
}

/*
 * Tests a round trip through Codierung, line-numbered reads and writes of TextDatei, and the file
 * log written by Logging; every file they touch lies under the temp directory and is deleted
 * afterwards.
 */
using System;
using System.IO;
using Xunit;

namespace SYNEDOR.Tests
{
    public class CodierungTests
    {
        [Fact]
        public void PasswortKommtNachCodeUndDeCodeZurueck()
        {
            // Umlauts and ß check that non-ASCII characters survive the encode and decode round
            // trip.
            string passwort = "Geheim2024äöüß";
            string codiert = Codierung.Code(passwort);

            Assert.NotEqual(passwort, codiert);
            Assert.Equal(passwort, Codierung.DeCode(codiert));
        }
    }

    public class TextDateiTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own file, which Dispose
        /// removes; File.Delete does not throw if a test never created it.
        /// </summary>
        private readonly string _datei = Path.Combine(Path.GetTempPath(), "SYNEDOR_" + Guid.NewGuid() + ".INI");

        public void Dispose()
        {
            File.Delete(_datei);
        }

        [Fact]
        public void ZeilenKommenAnIhrenNummernZurueckUndAppendHaengtAn()
        {
            var textDatei = new TextDatei();
            textDatei.WriteLine(_datei, 1, "2025", true);
            textDatei.WriteLine(_datei, 2, "Profil 2", true);
            textDatei.Append(_datei, "Regel;Name");

            Assert.Equal("2025", textDatei.ReadLine(_datei, 1));
            Assert.Equal("Profil 2", textDatei.ReadLine(_datei, 2));
            Assert.Equal("Regel;Name", textDatei.ReadLine(_datei, 3));
        }

        [Fact]
        public void ErsetzenUeberschreibtDieZeile()
        {
            var textDatei = new TextDatei();
            textDatei.WriteLine(_datei, 1, "alt", true);
            textDatei.WriteLine(_datei, 1, "neu", true);

            Assert.Equal(new[] { "neu" }, File.ReadAllLines(_datei));
        }

        [Fact]
        public void FehlendeDateiLiefertLeereZeile()
        {
            // The file is never created here, so a missing file must read as an empty string.
            Assert.Equal("", new TextDatei().ReadLine(_datei, 1));
        }
    }

    public class LoggingTests
    {
        [Fact]
        public void MeldungLandetInSynedorLogUnterTemp()
        {
            string temp = Path.Combine(Path.GetTempPath(), "SYNEDOR_Test_" + Guid.NewGuid());
            string vorher = Environment.GetEnvironmentVariable("TEMP");
            // Pointing TEMP at a fresh directory isolates the log; the finally block restores it
            // and removes file and folder even if an assertion fails.
            Environment.SetEnvironmentVariable("TEMP", temp);
            try
            {
                Logging.Log("Job im Batch-Modus gestartet.");
                // Even without a connection string, Log_DB must still write its message to the
                // file log.
                ConnectionString.ConnectionStringSynedor = null;
                Logging.Log_DB("Regel angelegt.", "INFO", "RULES", "4711", 0, "Testregel");

                string log = File.ReadAllText(temp + "\\SYNEDOR\\SYNEDOR.LOG");
                Assert.Contains("Job im Batch-Modus gestartet.", log);
                Assert.Contains("Regel angelegt.", log);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TEMP", vorher);
                File.Delete(temp + "\\SYNEDOR\\SYNEDOR.LOG");
                Directory.Delete(temp + "\\SYNEDOR");
            }
        }
    }
}

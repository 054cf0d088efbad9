/*
 * Builds a semicolon-separated table of monthly index averages per rule for export. It first
 * counts the rules to size its arrays, reads rule names and ids ordered by name, and reads the
 * latest 12 distinct months found in Overview. It then fills a rule-by-month matrix from averages
 * of the 'Index' values. The result has a header line with month labels from oldest to newest and
 * one line per rule, each ending in CRLF. A failing query is logged and shown, and the method goes
 * on with whatever was read.
 */
using System;
using System.Data.SqlClient;
using System.Windows;

namespace SYNEDOR
{
    class RuleExport
    {
        public static string indexe_monatsstatistik()
        {
            int i;
            // Durch alle definierten Regeln gehen und den Wert für die letzten 12 Monate anzeigen
            i = -1;
            SqlConnection sql_Index = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            sql_Index.Open();
            string sqlString = "select count(*) from Rules";
            int anzahl_Regeln = 0;
            try
            {
                using (var cmd = new SqlCommand(sqlString, sql_Index))
                using (var rulesDataReader = cmd.ExecuteReader())
                while (rulesDataReader.Read())
                {
                    // The count sizes the name, id and value arrays; if this query fails, it stays
                    // 0 and the table has only its header.
                    anzahl_Regeln = Convert.ToInt32(rulesDataReader[0].ToString());    // Anzahl Regeln
                }
            }
            catch (Exception e)
            {
                Logging.Log("ERROR: Can not open connection: " + e + " : " + sqlString);
                MessageBox.Show("Can not open connection: " + e, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            string[,] value_mtx = new string[anzahl_Regeln, 12];
            string[] rule_name = new string[anzahl_Regeln];
            string[] rule_id = new string[anzahl_Regeln];


            // Alle Namen der Regeln ermitteln
            sqlString = "select Name, Rule_Id from Rules order by 1";
            try
            {
                using (var cmd = new SqlCommand(sqlString, sql_Index))
                using (var rulesDataReader = cmd.ExecuteReader())
                while (rulesDataReader.Read())
                {
                    // i starts at 0, so row i of the arrays is the i-th rule in name order.
                    i++;

                    rule_name[i] = rulesDataReader[0].ToString();     // Regelname
                    rule_id[i] = rulesDataReader[1].ToString();     // Regelid
                }
            }
            catch (Exception e)
            {
                Logging.Log("ERROR: Can not open connection: " + e + " : " + sqlString);
                MessageBox.Show("Can not open connection: " + e, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // Alle Datumsangaben eventuell eintragen
            string[] monat_zeit = new string[12];
            // Month labels have the form year.MM: month 3 gives '03', and month 11 gives '011',
            // whose right two characters are '11'. The zero padding makes the descending text sort
            // chronological, so monat_zeit[0] is the newest month. With fewer than 12 months, the
            // remaining entries stay null.
            sqlString = "select distinct top 12 concat(year(Date_Time),'.',right(concat('0',month(Date_Time)),2)) as Zeit from Overview order by 1 desc";
            i = -1;
            try
            {
                using (var cmd = new SqlCommand(sqlString, sql_Index))
                using (var monateDataReader = cmd.ExecuteReader())
                while (monateDataReader.Read())
                {
                    i++;
                    monat_zeit[i] = monateDataReader[0].ToString(); ;
                }
            }
            catch (Exception e)
            {
                Logging.Log("ERROR: Can not open connection: " + e + " : " + sqlString);
                MessageBox.Show("Can not open connection: " + e, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // Alle Monatsstatistiken nach RegelIds aufschlüsseln + letzte 12 Monate nach Zeit
            sqlString =
                "SELECT max(Rule_Id) as Rule_Id, AVG(convert(float,replace(Value,',','.'))) as Value, concat(year(Date_Time),'.',right(concat('0',month(Date_Time)),2)) as Zeit FROM Overview WHERE Type = 'Index' " +
                " group by concat(year(Date_Time),'.',right(concat('0',month(Date_Time)),2)), Rule_Id order by concat(year(Date_Time),'.',right(concat('0',month(Date_Time)),2)), Rule_Id";

            // Value is text with a decimal comma, and replacing ',' by '.' lets SQL convert '3,5'
            // to 3.5 before averaging per rule and month. Each average goes into the matrix cell
            // whose rule id and month label match. Rules or months not among the arrays are
            // skipped, and unfilled cells stay null and print as empty fields.
            try
            {
                using (var cmd = new SqlCommand(sqlString, sql_Index))
                using (var valueOverviewDataReader = cmd.ExecuteReader())
                while (valueOverviewDataReader.Read())
                {
                    // regel_Nr
                    for (int Nr_rule = 0; Nr_rule < anzahl_Regeln; Nr_rule++)
                    {
                        if (rule_id[Nr_rule] == valueOverviewDataReader[0].ToString())
                        // welche Monatsstatistik zu welcher RegelId gehört  &  wenn Infos von diesem Tag vorhanden sind
                        {
                            //für alle monate
                            for (int Nr_monat = 0; Nr_monat < 12; Nr_monat++)
                            {
                                if (monat_zeit[Nr_monat] == valueOverviewDataReader[2].ToString())
                                {
                                    value_mtx[Nr_rule, Nr_monat] = valueOverviewDataReader[1].ToString();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.Log("ERROR: Can not open connection: " + e + " : " + sqlString);
                MessageBox.Show("Can not open connection: " + e, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }


            sql_Index.Close();
            sql_Index.Dispose();

            // Ausgabe-String bauen
            string text_klartext;
            text_klartext = "Regel-Name;Regel-Nummer;";

            // Anzeige der letzten 12 Monate
            for (int monat = 11; monat >= 0; monat--)
            {
                // Counting down from 11 writes the oldest month first, matching the value columns
                // below.
                text_klartext = text_klartext + monat_zeit[monat] + ";";
            }
            // Drops the trailing ';' before ending the line.
            text_klartext = text_klartext.Substring(0, text_klartext.Length - 1) + "\r\n";

            // Anzeige der Monatsstatistik auf Regelbasis 
            for (int Nr_rule = 0; Nr_rule < anzahl_Regeln; Nr_rule++)
            {
                // Each rule line holds its name, its id and then one value per month in the same
                // order as the header.
                text_klartext = text_klartext + rule_name[Nr_rule] + ";" + rule_id[Nr_rule] + ";";
                for (int monat = 11; monat >= 0; monat--)
                {
                    text_klartext = text_klartext + value_mtx[Nr_rule, monat] + ";";
                }

                text_klartext = text_klartext.Substring(0, text_klartext.Length - 1) + "\r\n";
            }

            return (text_klartext);
        }
    }
}

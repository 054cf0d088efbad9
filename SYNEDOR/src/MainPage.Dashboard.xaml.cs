/*
 * Fills the dashboard and the per-field statistics panes with Windows Forms charts hosted in WPF
 * containers, reading all data from SQL Server. DrawDashboard builds two step-line charts with one
 * line per table per week from the Overview table, then lists the Logging table in a text box.
 * DrawCharts builds three charts for the table and field picked in two list boxes. Every chart is
 * rebuilt from scratch: the old host is taken out of its grid, its child is disposed, a new Chart
 * is filled from a query, and the host is added back. Both methods write the shared _chart1 and
 * _chart2 fields, so those fields hold whichever chart was built last.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms.Integration;

namespace SYNEDOR
{
    public partial class MainPage
    {
        /// <summary>
        /// Builds the two weekly dashboard charts and the log view over one open connection. The
        /// first query fixes the list of weeks, and both charts place their points by that list, so
        /// that query has to run before either chart is filled.
        /// </summary>
        private void DrawDashboard()
        {
            SqlConnection cnn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            // Open sits outside every try block, so a failed connection propagates to the caller
            // instead of reaching the message boxes below.
            cnn.Open();
            String currentTable;
            String tmpTable = "";
            Int32 i = 0;
            // Takes the 52 most recent distinct year and week pairs that have 'Count' rows, newest
            // first. A shorter history gives a shorter list, and no rows give an empty list, which
            // leaves both charts without points.
            String query = "select DISTINCT TOP 52 (YEAR(Date_Time)),  DATEPART(wk,Date_Time) From Overview WHERE Type = 'Count' order by 1 desc, 2 desc";
           
            List<String> lWeeks = new List<String>();
            List<Int32> lValues = new List<int>();

            try
            {
                SqlCommand cmd = new SqlCommand(query, cnn);
                cmd.CommandTimeout = Convert.ToInt32(_ctimeout);

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The label is the year and the week joined by a dot, with no padding, so
                        // 2024 and week 3 give "2024.3". Both later loops rebuild the same string
                        // to find a row's slot, so the two formats must stay identical. lValues
                        // gets one zero slot per week, parallel to lWeeks.
                        lWeeks.Add(reader[0] + "." + reader[1]);
                        lValues.Add(0);
                    }
                }

                // Reversing turns the newest-first order into chronological order, so the X axis
                // runs from oldest to newest.
                lWeeks.Reverse();

            }

            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + query);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Returns one row per table, year and week, holding the largest value of that week.
            // Ordering by table first keeps all rows of a table together, and the change detection
            // in the loop below relies on that grouping.
            query = "select [Table_Name], YEAR(Date_Time) AS Jahr, DATEPART(wk,Date_Time) AS KW, MAX(Cast(Value AS int)) AS SUM From Overview WHERE Type = 'Count' GROUP BY YEAR(Date_Time), DATEPART(wk,Date_Time), [Table_Name] order by 1,2,3";
            

            // An earlier call may have left the host in the grid, so it is removed and its old
            // chart disposed before the new chart is built.
            if (gr_dashboard1.Children.Contains(Dashboard1))
            {
                gr_dashboard1.Children.Remove(Dashboard1);
                Dashboard1.Child.Dispose();
            }
            gr_dashboard1.Visibility = Visibility.Visible;
            _chart1 = new Chart();
            _chart1.ChartAreas.Add("Default");
            _chart1.ChartAreas[0].AxisX.MajorGrid.Enabled = false;
            _chart1.ChartAreas[0].AxisX.MinorGrid.Enabled = false;
            _chart1.ChartAreas[0].AxisY.MajorGrid.Enabled = false;
            _chart1.ChartAreas[0].AxisY.MinorGrid.Enabled = false;
            _chart1.ChartAreas[0].AxisX.LabelStyle.Font = new Font("Arial", 8);
            _chart1.ChartAreas[0].AxisY.LabelStyle.Font = new Font("Arial", 8);
            _chart1.ChartAreas[0].AxisX.Interval = 10;

            _chart1.Titles.Add("Max Errors per Table/Week");
            _chart1.AlignDataPointsByAxisLabel();
            _chart1.Legends.Add("Legende");
            _chart1.Visible = false;
            // This hidden series of zeros puts every week label on the axis in chronological
            // order. Each table series later adds its points in the same order.
            _chart1.Series.Add("First");
            _chart1.Series[_chart1.Series.Count - 1].ChartType = SeriesChartType.Line;
            _chart1.Series[_chart1.Series.Count - 1].IsVisibleInLegend = false;

            for (Int32 j = 0; j < lWeeks.Count; j++)
            {
                _chart1.Series[_chart1.Series.Count - 1].Points.AddXY(lWeeks[j], 0);
            }
            
            

            try
            {
                SqlCommand cmd = new SqlCommand(query, cnn);
                cmd.CommandTimeout = Convert.ToInt32(_ctimeout);

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    // i counts the rows read. The first row only seeds currentTable, so no series
                    // is flushed before there is any data.
                    currentTable = "";

                    while (reader.Read())
                    {
                        i++;

                        if (i == 1)
                        {
                            currentTable = reader[0].ToString();
                        }

                        // After the loop, tmpTable holds the table of the last row, and the final
                        // flush uses it as the series name.
                        tmpTable = reader[0].ToString();

                        // A new table name means the previous table's rows are complete. Its
                        // values become a step-line series, lValues is zeroed for the next table,
                        // and currentTable moves on. Example: weeks ["2023.52","2024.1"] and rows
                        // (A,2023,52,5), (A,2024,1,7), (B,2024,1,3). At B's row, series A gets
                        // [5,7], and then B's 3 goes into slot 1.
                        if (reader[0].ToString() != currentTable)
                        {
                            _chart1.Series.Add(currentTable);
                            _chart1.Series[_chart1.Series.Count - 1].Legend = "Legende";
                            _chart1.Series[_chart1.Series.Count - 1].Sort(PointSortOrder.Ascending);
                            _chart1.Series[_chart1.Series.Count - 1].ChartType = SeriesChartType.StepLine;
                            _chart1.Series[_chart1.Series.Count - 1].IsVisibleInLegend = true;

                            for (Int32 j = 0; j < lWeeks.Count; j++)
                            {
                                _chart1.Series[_chart1.Series.Count - 1].Points.AddXY(lWeeks[j], lValues[j]);
                                lValues[j] = 0;
                            }

                            currentTable = reader[0].ToString();
                        }

                        // Writes the row's value into the slot whose label matches. Weeks outside
                        // the 52 in lWeeks find no slot and are dropped, and weeks with no row for
                        // a table stay at 0.
                        for (Int32 j = 0; j < lWeeks.Count; j++)
                        {
                            if (lWeeks[j] == reader[1] + "." + reader[2])
                            {
                                lValues[j] = Int32.Parse(reader[3].ToString());
                            }
                        }
                    }

                    // The last table never meets a name change, so it is flushed here. With no
                    // rows, i is 0 and only the hidden zero series remains. Resetting the slots
                    // also leaves lValues all zero for the second chart.
                    if (i != 0)
                    {
                        _chart1.Series.Add(tmpTable);
                        _chart1.Series[_chart1.Series.Count - 1].Legend = "Legende";
                        _chart1.Series[_chart1.Series.Count - 1].Sort(PointSortOrder.Ascending);
                        _chart1.Series[_chart1.Series.Count - 1].ChartType = SeriesChartType.StepLine;
                        _chart1.Series[_chart1.Series.Count - 1].IsVisibleInLegend = true;

                        for (Int32 j = 0; j < lWeeks.Count; j++)
                        {
                            _chart1.Series[_chart1.Series.Count - 1].Points.AddXY(lWeeks[j], lValues[j]);
                            lValues[j] = 0;
                        }
                    }

                    _chart1.Visible = true;
                }

                // The chart is attached and the host added back only when everything above
                // succeeds. On an exception the host stays out of the grid.
                Dashboard1.Child = _chart1;

                gr_dashboard1.Children.Add(Dashboard1);

                // Uses the same grouping for 'Metadata' rows. These rows are matched against the
                // week list taken from 'Count' rows, so weeks that exist only for 'Metadata' do
                // not appear.
                query = "select [Table_Name], YEAR(Date_Time) AS Jahr, DATEPART(wk,Date_Time) AS KW, MAX(Cast(Value AS int)) AS SUM From Overview WHERE Type = 'Metadata' GROUP BY YEAR(Date_Time), DATEPART(wk,Date_Time), [Table_Name] order by 1,2,3";


                // This chart sits in the same try block as the first one, so a failure anywhere in
                // the first chart skips this chart as well.
                if (gr_dashboard2.Children.Contains(Dashboard2))
                {
                    gr_dashboard2.Children.Remove(Dashboard2);
                    Dashboard2.Child.Dispose();
                }
                gr_dashboard2.Visibility = Visibility.Visible;
                _chart2 = new Chart();
                _chart2.ChartAreas.Add("Default");
                _chart2.ChartAreas[0].AxisX.MajorGrid.Enabled = false;
                _chart2.ChartAreas[0].AxisX.MinorGrid.Enabled = false;
                _chart2.ChartAreas[0].AxisY.MajorGrid.Enabled = false;
                _chart2.ChartAreas[0].AxisY.MinorGrid.Enabled = false;
                _chart2.ChartAreas[0].AxisX.LabelStyle.Font = new Font("Arial", 8);
                _chart2.ChartAreas[0].AxisY.LabelStyle.Font = new Font("Arial", 8);
                _chart2.ChartAreas[0].AxisX.Interval = 10;

                _chart2.Titles.Add("Max Datasets per Table/Week");
                _chart2.AlignDataPointsByAxisLabel();
                _chart2.Legends.Add("Legende");
                _chart2.Visible = false;
                _chart2.Series.Add("First");
                _chart2.Series[_chart2.Series.Count - 1].ChartType = SeriesChartType.Line;
                _chart2.Series[_chart2.Series.Count - 1].IsVisibleInLegend = false;

                for (Int32 j = 0; j < lWeeks.Count; j++)
                {
                    _chart2.Series[_chart2.Series.Count - 1].Points.AddXY(lWeeks[j], 0);
                }





                // The counters are reset so the second loop starts with its own first-row seeding
                // and its own final flush.
                tmpTable = "";
                i = 0;
                SqlCommand cmd2 = new SqlCommand(query, cnn);
                using (SqlDataReader reader = cmd2.ExecuteReader())
                {
                    currentTable = "";

                    while (reader.Read())
                    {
                        i++;

                        if (i == 1)
                        {
                            currentTable = reader[0].ToString();
                        }

                        tmpTable = reader[0].ToString();

                        if (reader[0].ToString() != currentTable)
                        {
                            _chart2.Series.Add(currentTable);
                            _chart2.Series[_chart2.Series.Count - 1].Legend = "Legende";
                            _chart2.Series[_chart2.Series.Count - 1].Sort(PointSortOrder.Ascending);
                            _chart2.Series[_chart2.Series.Count - 1].ChartType = SeriesChartType.StepLine;
                            _chart2.Series[_chart2.Series.Count - 1].IsVisibleInLegend = true;

                            for (Int32 j = 0; j < lWeeks.Count; j++)
                            {
                                _chart2.Series[_chart2.Series.Count - 1].Points.AddXY(lWeeks[j], lValues[j]);
                                lValues[j] = 0;
                            }

                            currentTable = reader[0].ToString();
                        }

                        for (Int32 j = 0; j < lWeeks.Count; j++)
                        {
                            if (lWeeks[j] == reader[1] + "." + reader[2])
                            {
                                lValues[j] = Int32.Parse(reader[3].ToString());
                            }
                        }
                    }

                    if (i != 0)
                    {
                        _chart2.Series.Add(tmpTable);
                        _chart2.Series[_chart2.Series.Count - 1].Legend = "Legende";
                        _chart2.Series[_chart2.Series.Count - 1].Sort(PointSortOrder.Ascending);
                        _chart2.Series[_chart2.Series.Count - 1].ChartType = SeriesChartType.StepLine;
                        _chart2.Series[_chart2.Series.Count - 1].IsVisibleInLegend = true;

                        for (Int32 j = 0; j < lWeeks.Count; j++)
                        {
                            _chart2.Series[_chart2.Series.Count - 1].Points.AddXY(lWeeks[j], lValues[j]);
                            lValues[j] = 0;
                        }
                    }

                    _chart2.Visible = true;
                }

                Dashboard2.Child = _chart2;

                gr_dashboard2.Children.Add(Dashboard2);
            }

            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + query);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Protokoll der Tabelle Logging, neueste Einträge zuerst
            query = "SELECT [Log_Date], [Type], [Modul], [Text] FROM Logging ORDER BY [Log_Date] DESC";
            // Every row of Logging is read, newest first, with no limit. Each row becomes one line
            // with its four columns separated by " | ".
            try
            {
                SqlCommand cmd = new SqlCommand(query, cnn);
                cmd.CommandTimeout = Convert.ToInt32(_ctimeout);
                System.Text.StringBuilder logEintraege = new System.Text.StringBuilder();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        logEintraege.AppendLine(reader[0] + " | " + reader[1] + " | " + reader[2] + " | " + reader[3]);
                }
                // The box is cleared only after the reader has finished, so a failed query leaves
                // the previous log text in place.
                rtb_Uebersicht_Logging.Document.Blocks.Clear();
                rtb_Uebersicht_Logging.AppendText(logEintraege.ToString());
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + query);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            // Reached after all three blocks, because each block catches its own exceptions.
            cnn.Close();
            cnn.Dispose();
        }


        /// <summary>
        /// Builds three charts for the values selected in lb_Tabellen_Tabellen and
        /// lb_Tabellen_Felder, which every query receives as parameters. With no selection,
        /// Convert.ToString turns null into an empty string. Each chart has its own try block, so a
        /// failure in one does not stop the others.
        /// </summary>
        private void DrawCharts()
        {
            Int32 cnt;
            SqlConnection cnn = new SqlConnection(ConnectionString.ConnectionStringSynedor);

            // Counts rows for each distinct 'Pattern' value and sorts ascending by that count, so
            // the last row holds the largest count.
            string query = "SELECT Value, COUNT(UID) FROM Information WHERE [Table_Name] = @tableName AND [Table_Field]=@tableField AND [Type]='Pattern' GROUP BY Value ORDER BY 2";
            
            
            cnn.Open();

            // Takes out and disposes the previous chart, the same way the dashboard does.
            if (gr_tables_Chart_Pattern.Children.Contains(HostChart))
            {
                gr_tables_Chart_Pattern.Children.Remove(HostChart);
                HostChart.Child.Dispose();
            }
            gr_tables_Chart_Pattern.Visibility = Visibility.Visible;
            _chart1 = new Chart();
            _chart1.ChartAreas.Add("Default");
            Series series = new Series
            {
                Name = "Series1", Color = Color.Black,
                IsVisibleInLegend = false, IsXValueIndexed = false,
                ChartType = SeriesChartType.Candlestick, Label = "",
                
            };

            _chart1.Series.Add(series);
            
            _chart1.ChartAreas[0].AxisX.MajorGrid.Enabled = false;
            _chart1.ChartAreas[0].AxisX.MinorGrid.Enabled = false;
            _chart1.ChartAreas[0].AxisY.MajorGrid.Enabled = false;
            _chart1.ChartAreas[0].AxisY.MinorGrid.Enabled = false;

            _chart1.ChartAreas[0].AxisX.LabelStyle.Font = new Font("Arial", 8);
            _chart1.ChartAreas[0].AxisY.LabelStyle.Font = new Font("Arial", 8);
            
            _chart1.Visible = false;
            // A new Chart is created on every call, so this handler is attached once to each chart
            // instance.
            _chart1.Click += _chart1_Click;
            // The chart and its caption label start hidden. They become visible only when at least
            // one row is read.
            la_Tabellen_Statistik_Pattern.Visibility = Visibility.Hidden;
                Int32 max = 0;
            try
            {
                SqlCommand cmd = new SqlCommand(query, cnn);
                cmd.CommandTimeout = Convert.ToInt32(_ctimeout);
                cmd.Parameters.AddWithValue("@tableName", Convert.ToString(lb_Tabellen_Tabellen.SelectedValue));
                cmd.Parameters.AddWithValue("@tableField", Convert.ToString(lb_Tabellen_Felder.SelectedValue));

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    cnt = 0;
                    while (reader.Read())
                    {
                        cnt++;
                       
                        // Only the count is plotted, and the value itself is not used, so the
                        // points appear in ascending order of count.
                        series.Points.AddY(reader[1]);
                        _chart1.Visible = true;
                        la_Tabellen_Statistik_Pattern.Visibility = Visibility.Visible;
                        // max is overwritten on each row. Because the counts ascend, it holds the
                        // largest count after the loop.
                        max = (Int32)reader[1];
                    }
                }

                // Integer division halves the largest count and the row count to get the axis
                // intervals. For example, a max of 9 and 5 rows give intervals of 4 and 2. A max
                // of 1 or a single row gives 0.
                _chart1.ChartAreas[0].AxisY.Interval = (max/2);
                _chart1.ChartAreas[0].AxisX.Interval = (cnt/2);

                HostChart.Child = _chart1;

                gr_tables_Chart_Pattern.Children.Add(HostChart);
            }

            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + query);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            


            // Second chart: the same steps for 'Pattern Group' values, using the same selected
            // table and field.
            if (gr_tables_Chart_Pattern_Group.Children.Contains(HostChart2))
            {
                gr_tables_Chart_Pattern_Group.Children.Remove(HostChart2);
                HostChart2.Child.Dispose();
            }
            gr_tables_Chart_Pattern_Group.Visibility = Visibility.Visible;
            _chart2 = new Chart();
            _chart2.ChartAreas.Add("Default");
            series = new Series
            {
                Name = "Series1",
                Color = Color.Black,
                IsVisibleInLegend = false,
                IsXValueIndexed = false,
                ChartType = SeriesChartType.Candlestick,
                Label = "",
            };
            _chart2.Series.Clear();

            _chart2.ChartAreas[0].AxisX.LabelStyle.Font = new Font("Arial", 8);
            _chart2.ChartAreas[0].AxisY.LabelStyle.Font = new Font("Arial", 8);

            _chart2.Series.Add(series);

            _chart2.ChartAreas[0].AxisX.MajorGrid.Enabled = false;
            _chart2.ChartAreas[0].AxisX.MinorGrid.Enabled = false;
            _chart2.ChartAreas[0].AxisY.MajorGrid.Enabled = false;
            _chart2.ChartAreas[0].AxisY.MinorGrid.Enabled = false;
            
            _chart2.Visible = false;
            _chart2.Click += _chart2_Click;
            la_Tabellen_Statistik_Pattern_Group.Visibility = Visibility.Hidden;
            max = 0;
            // Same grouping and ascending count order as the 'Pattern' query, so max again ends as
            // the largest count.
            query = "SELECT Value, COUNT(UID) FROM Information WHERE [Table_Name] = @tableName AND [Table_Field]=@tableField AND [Type]='Pattern Group' GROUP BY Value ORDER BY 2";
            try
            {
                SqlCommand cmd = new SqlCommand(query, cnn);
                cmd.CommandTimeout = Convert.ToInt32(_ctimeout);
                cmd.Parameters.AddWithValue("@tableName", Convert.ToString(lb_Tabellen_Tabellen.SelectedValue));
                cmd.Parameters.AddWithValue("@tableField", Convert.ToString(lb_Tabellen_Felder.SelectedValue));

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    cnt = 0;
                    while (reader.Read())
                    {
                        cnt++;
                        series.Points.AddY(reader[1]);
                        _chart2.Visible = true;
                        la_Tabellen_Statistik_Pattern_Group.Visibility = Visibility.Visible;
                        max = (Int32)reader[1];
                        
                    }
                }

                _chart2.ChartAreas[0].AxisY.Interval = (max / 2);
                _chart2.ChartAreas[0].AxisX.Interval = (cnt / 2);

                HostChart2.Child = _chart2;

                gr_tables_Chart_Pattern_Group.Children.Add(HostChart2);
            }

            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + query);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
            }



            // Third chart: the share of each 'Age' value for the selected field, drawn as one
            // horizontal bar split into labelled segments.
            if (gr_tables_Chart_Age.Children.Contains(HostChart3))
            {
                gr_tables_Chart_Age.Children.Remove(HostChart3);
                HostChart3.Child.Dispose();
                _chart3.Dispose();
            }
            gr_tables_Chart_Age.Visibility = Visibility.Visible;
            _chart3 = new Chart();
            _chart3.ChartAreas.Add("Default");

            _chart3.Series.Clear();
            
            _chart3.ChartAreas[0].AxisX.LabelStyle.Font = new Font("Arial", 8);
            _chart3.ChartAreas[0].AxisY.LabelStyle.Font = new Font("Arial", 8);

            _chart3.ChartAreas[0].AxisX.MajorGrid.Enabled = false;
            _chart3.ChartAreas[0].AxisX.MinorGrid.Enabled = false;
            _chart3.ChartAreas[0].AxisY.MajorGrid.Enabled = false;
            _chart3.ChartAreas[0].AxisY.MinorGrid.Enabled = false;
            _chart3.Visible = false;
            _chart3.Click += _chart3_Click;
            la_Tabellen_Statistik_Age.Visibility = Visibility.Hidden;
            // Sorted by the value itself instead of the count, so the segments follow the order of
            // the values.
            query = "SELECT Value, COUNT(UID) AS Anzahl FROM Information WHERE [Table_Name] = @tableName AND [Table_Field]=@tableField AND [Type]='Age' GROUP BY Value ORDER BY 1";
            // Both axes are hidden. The segments carry their own labels and tooltips.
            _chart3.ChartAreas[0].AxisY.Enabled = AxisEnabled.False;
            _chart3.ChartAreas[0].AxisX.Enabled = AxisEnabled.False;
            try
            {
                SqlCommand cmd = new SqlCommand(query, cnn);
                cmd.CommandTimeout = Convert.ToInt32(_ctimeout);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddWithValue("@tableName", Convert.ToString(lb_Tabellen_Tabellen.SelectedValue));
                cmd.Parameters.AddWithValue("@tableField", Convert.ToString(lb_Tabellen_Felder.SelectedValue));
                using (SqlDataReader reader = cmd.ExecuteReader())
                                {
                    cnt = 0;
                    while (reader.Read())
                    {
                        cnt++;
                        // Each row gets its own series, named S1, S2 and so on, holding one point
                        // with that value's count. Under StackedBar100 this makes each value a
                        // separate segment of the 100 percent bar.
                        _chart3.Series.Add("S" + cnt);
                        _chart3.Series["S" + cnt].Points.AddXY(reader[0], reader[1]);
                        _chart3.Series["S" + cnt].ChartType = SeriesChartType.StackedBar100;
                        _chart3.Series["S" + cnt].IsValueShownAsLabel = false;
                        // The tooltip shows the full value.
                        _chart3.Series["S" + cnt].ToolTip = reader[0].ToString();
                        // The label drops the first two characters, so a five-character value
                        // keeps its last three. A value shorter than two characters makes
                        // Substring throw, which goes to the catch and leaves this chart's host
                        // out of the grid.
                        _chart3.Series["S" + cnt].Label = reader[0].ToString().Substring(2, reader[0].ToString().Length - 2);
                        la_Tabellen_Statistik_Age.Visibility = Visibility.Visible;
                    }
                }
                _chart3.ChartAreas["Default"].Area3DStyle.Enable3D = false;
                HostChart3.Child = _chart3;
                
                gr_tables_Chart_Age.Children.Add(HostChart3);
            }

            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + query);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Runs after all three charts, whether or not each one succeeded, because every block
            // catches its own exceptions.
            cnn.Close();
            cnn.Dispose();

        }
    }
}

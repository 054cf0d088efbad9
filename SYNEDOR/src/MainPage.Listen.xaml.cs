/*
 * Fills the lists and trees of the main page from the database: rules with active and category
 * filters, table names, categories, the job tree, the distinct values of a field, and the columns
 * and attributes of a data set table, plus lookups of single Attributes columns. Each method
 * clears its control first and opens its own connection with the page's _ctimeout. On error it
 * logs the SQL, shows a message and keeps the rows read so far. Several methods save selection or
 * expansion before clearing and restore it by value, so a refresh keeps the user's place.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SYNEDOR.ViewModels;

namespace SYNEDOR
{
    /// <summary>
    /// Listen der Oberfläche: Regeln, Tabellen, Kategorien, Jobs, Werte und Merkmale
    /// </summary>
    public partial class MainPage : Page
    {
        /// <summary>
        /// Füllt die Liste der Regeln (Filter: aktiv/inaktiv und Kategorie bzw. Tabelle aus lv_Regeln_Kategorien)
        /// </summary>
        private void Liste_Regeln()
        {
            dgr_Regeln_Regeln.Items.Clear();

            // The filter is appended after "WHERE 1 = 1", so each part starts with AND and an
            // empty filter returns all rules.
            string filter = "";
            // The list is filtered only when exactly one of the two boxes is checked; with both or
            // neither, active and inactive rules are shown alike.
            if (cb_rules_view_active.IsChecked == true && cb_rules_view_inactive.IsChecked != true)
            {
                filter += " AND [Rules].[Active] = 'true'";
            }
            else if (cb_rules_view_inactive.IsChecked == true && cb_rules_view_active.IsChecked != true)
            {
                // ISNULL treats a NULL in Active as inactive, so such rules appear under inactive
                // and never under active.
                filter += " AND ISNULL([Rules].[Active], '') <> 'true'";
            }

            // A null SelectedValue becomes "" through Convert.ToString and is treated like
            // "---Alle---".
            string kategorie = Convert.ToString(lv_Regeln_Kategorien.SelectedValue);
            if (kategorie != "" && kategorie != "---Alle---")
            {
                // The filter list holds both category names and DQ table names, so one value is
                // matched against the rule's table and against category membership. A name that is
                // both returns the union of the two.
                filter += " AND ([Rules].[Table_Name] = @kategorie OR [Rules].[Rule_Id] IN (SELECT [Rules_Categories].[Rule_Id] FROM [Rules_Categories] INNER JOIN [Categories] ON [Rules_Categories].[Cat_Id] = [Categories].[Cat_Id] WHERE [Categories].[Name] = @kategorie))";
            }

            SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            string sql = "SELECT COUNT(*) FROM [Rules]";
            try
            {
                conn.Open();

                // Anzahl aller Regeln für die Übersicht (und die Grenze der Evaluierungslizenz)
                SqlCommand command = new SqlCommand(sql, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                // Counts all rules in the table, regardless of the filter.
                la_Uebersicht_anz_Regeln.Content = Convert.ToInt32(command.ExecuteScalar());

                sql = "SELECT [Rule_Id], [Name], [Table_Field], [Table_Name], [Description], [Definition], [Type], [Indexing], [Weight], [Active], [Basis], [Security], [Undefined_Zero], [Th_Low], [Th_High], [Valid_From], [Valid_To], [Origin], [Specification], [History], [History_Base], [Dist_Group], [Dependent_Rule], [Dist_List], [Multitable], [Flag_1], [Flag_2], [Flag_3], [Alert], [Update_Date], [Update_User], [Client_Field] FROM [Rules] WHERE 1 = 1" + filter + " ORDER BY [Table_Name], [Order], [Name]";
                command = new SqlCommand(sql, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                command.Parameters.AddWithValue("@kategorie", kategorie);
                using (SqlDataReader dr = command.ExecuteReader())
                {
                    // Reader positions follow the SELECT list exactly (13 and 14 are the
                    // thresholds, 29 is Update_Date, 31 is Client_Field), so adding or reordering
                    // columns means moving the indices.
                    while (dr.Read())
                    {
                        // Empty (NULL) thresholds and weights become 0 instead of making Convert
                        // throw on DBNull.
                        decimal th_low = 0, th_high = 0;
                        if (dr[13].ToString() != "")
                            th_low = Convert.ToDecimal(dr[13]);
                        if (dr[14].ToString() != "")
                            th_high = Convert.ToDecimal(dr[14]);
                        DateTime geaendert;
                        // An unparsable or NULL date leaves geaendert at DateTime.MinValue.
                        DateTime.TryParse(dr[29].ToString(), out geaendert);

                        // Note the mapping: Table_Field goes to NameDb, History (19) to
                        // HistoryEbene and History_Base (20) to HistoryBasis.
                        DefinitionsInfo regel = new DefinitionsInfo
                        {
                            Id = dr[0].ToString(),
                            Name = dr[1].ToString().Replace("Ð", "'"),
                            NameDb = dr[2].ToString(),
                            Tabelle = dr[3].ToString(),
                            Beschreibung = dr[4].ToString(),
                            Definition = dr[5].ToString(),
                            Typ = dr[6].ToString(),
                            Index = dr[7].ToString(),
                            Gewichtung = dr[8].ToString() == "" ? 0 : Convert.ToInt32(dr[8]),
                            Aktiv = dr[9].ToString(),
                            Bezug = dr[10].ToString(),
                            Security = dr[11].ToString(),
                            UndefinedZero = dr[12].ToString(),
                            ThLow = th_low,
                            ThHigh = th_high,
                            From = dr[15].ToString(),
                            To = dr[16].ToString(),
                            Origin = dr[17].ToString(),
                            Specification = dr[18].ToString(),
                            HistoryEbene = dr[19].ToString(),
                            HistoryBasis = dr[20].ToString(),
                            DistGroup = dr[21].ToString(),
                            DependentRule = dr[22].ToString(),
                            DistributionList = dr[23].ToString(),
                            Multitable = dr[24].ToString(),
                            Flag1 = dr[25].ToString(),
                            Flag2 = dr[26].ToString(),
                            Flag3 = dr[27].ToString(),
                            Alert = dr[28].ToString(),
                            Update_Date = geaendert,
                            Update_User = dr[30].ToString(),
                            ClientField = dr[31].ToString()
                        };

                        // Bei Export-Regeln, Formeln und SQL sind die Hochkommas in der Tabelle ersetzt.
                        if (regel.Typ == "Export" || regel.Typ == "Formel" || regel.Typ == "SQL")
                        {
                            // Convert.ToChar(208) is 'Ð', the same character turned back into an
                            // apostrophe in Name above; other rule types keep Definition
                            // unchanged.
                            regel.Definition = regel.Definition.Replace(Convert.ToChar(208), '\'');
                        }

                        // Rows are added one at a time, so an exception during the read leaves the
                        // rules read so far in the grid.
                        dgr_Regeln_Regeln.Items.Add(regel);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Close and Dispose run after the catch, so the connection is released both on success
            // and on error.
            conn.Close();
            conn.Dispose();
        }

        /// <summary>
        /// Füllt die Liste der Tabellen: DQ- und DS-Tabellen sowie Logging, Overview und Information
        /// </summary>
        private void Liste_Tabellen()
        {
            lb_Tabellen_Tabellen.Items.Clear();

            int anzahl = 0;
            SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            // Lists tables and views starting with DQ or DS, plus the three fixed tables where
            // they exist, sorted by name.
            string sql = "SELECT sobjects.name FROM sysobjects sobjects WHERE (sobjects.xtype = 'U' or sobjects.xtype = 'V') and (sobjects.name like 'DQ%' or sobjects.name like 'DS%' or sobjects.name = 'Logging' or sobjects.name = 'Overview' or sobjects.name = 'Information') order by 1";
            try
            {
                conn.Open();
                SqlCommand command = new SqlCommand(sql, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string tabelle = reader[0].ToString();
                        lb_Tabellen_Tabellen.Items.Add(tabelle);
                        // The count leaves out the three fixed tables. For example, DQ_A, DS_B and
                        // Logging give three list entries and a count of 2.
                        if (tabelle != "Logging" && tabelle != "Overview" && tabelle != "Information")
                        {
                            anzahl++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            conn.Close();
            conn.Dispose();

            // Also set after an error, then holding the tables counted up to that point.
            la_Uebersicht_anz_Tabellen.Content = anzahl;
        }

        /// <summary>
        /// Füllt die Kategorien: Tabelle der Kategorien, Filter der Regeln (mit "---Alle---") und Filter der Jobs.
        /// Die Filter enthalten auch die DQ-Tabellen, nach deren Regeln gefiltert werden kann.
        /// </summary>
        private void Liste_Categories()
        {
            MainPageViewModel viewmodel = (MainPageViewModel)DataContext;
            // Both selections are saved before the clear: the rule filter by its value, the job
            // filter as the names of the checked categories.
            object regelKategorie = lv_Regeln_Kategorien.SelectedValue;
            List<string> jobKategorien = viewmodel.Categories.Where(category => category.IsSelected).Select(category => category.Name).ToList();

            dgr_Kategorien_Kategorien.Items.Clear();
            lv_Regeln_Kategorien.Items.Clear();
            viewmodel.Categories.Clear();
            // "---Alle---" is always the first entry, so it stays available even when the query
            // fails.
            lv_Regeln_Kategorien.Items.Add("---Alle---");

            int anzahl = 0;
            SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            string sql = "SELECT [Cat_Id], [Name], [Description], [Active] FROM [Categories] ORDER BY [Name]";
            try
            {
                conn.Open();
                SqlCommand command = new SqlCommand(sql, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        dgr_Kategorien_Kategorien.Items.Add(new DefinitionsInfoCat
                        {
                            Id = reader[0].ToString(),
                            Name = reader[1].ToString(),
                            Beschreibung = reader[2].ToString(),
                            Aktiv = reader[3].ToString()
                        });
                        lv_Regeln_Kategorien.Items.Add(reader[1].ToString());
                        // The checked state is restored by name, so a renamed category comes back
                        // unchecked.
                        viewmodel.Categories.Add(new CategoryViewModel { Name = reader[1].ToString(), IsSelected = jobKategorien.Contains(reader[1].ToString()) });
                        // Only rows from Categories are counted, not the DQ tables added below.
                        anzahl++;
                    }
                }

                // DQ tables and views go into both filters after the categories, so rules and jobs
                // can also be filtered by table. A category named like a table appears twice.
                sql = "SELECT sobjects.name FROM sysobjects sobjects WHERE (sobjects.xtype = 'U' or sobjects.xtype = 'V') and sobjects.name like 'DQ%' order by 1";
                command = new SqlCommand(sql, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        lv_Regeln_Kategorien.Items.Add(reader[0].ToString());
                        viewmodel.Categories.Add(new CategoryViewModel { Name = reader[0].ToString(), IsSelected = jobKategorien.Contains(reader[0].ToString()) });
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            conn.Close();
            conn.Dispose();

            // Restores the rule filter only if the saved value is still in the list; otherwise no
            // entry is selected.
            if (regelKategorie != null && lv_Regeln_Kategorien.Items.Contains(regelKategorie))
            {
                lv_Regeln_Kategorien.SelectedValue = regelKategorie;
            }
            la_Uebersicht_anz_Kategorien.Content = anzahl;
        }

        /// <summary>
        /// Baut den Baum der Jobs auf: Jobtyp ("Typ: " + Table_Name) - Job - zugeordnete Regeln.
        /// Ausgewählter Job und aufgeklappte Knoten bleiben erhalten.
        /// </summary>
        private void Liste_Jobs()
        {
            MainPageViewModel viewmodel = (MainPageViewModel)DataContext;
            // Selection and expansion are saved by job id and type name because the view models
            // are rebuilt from scratch. gewaehlterJob is null when no job is selected.
            string gewaehlterJob = viewmodel.JobTypes.SelectMany(jobType => jobType.Jobs).Where(job => job.IsSelected).Select(job => job.Id).FirstOrDefault();
            List<string> offeneTypen = viewmodel.JobTypes.Where(jobType => jobType.IsExpanded).Select(jobType => jobType.Name).ToList();
            List<string> offeneJobs = viewmodel.JobTypes.SelectMany(jobType => jobType.Jobs).Where(job => job.IsExpanded).Select(job => job.Id).ToList();

            viewmodel.JobTypes.Clear();

            Dictionary<string, JobViewModel> jobs = new Dictionary<string, JobViewModel>();
            SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            string sql = "SELECT [Job_Id], [Name], [Table_Name] FROM [Jobs] ORDER BY [Table_Name], [Name]";
            try
            {
                conn.Open();
                SqlCommand command = new SqlCommand(sql, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Jobs are grouped under "Typ: " plus Table_Name. The lookup creates each
                        // group once, and the ORDER BY keeps groups and the jobs in them sorted.
                        string typ = "Typ: " + reader[2];
                        JobTypeViewModel jobType = viewmodel.JobTypes.FirstOrDefault(t => t.Name == typ);
                        if (jobType == null)
                        {
                            jobType = new JobTypeViewModel { Name = typ, IsExpanded = offeneTypen.Contains(typ) };
                            viewmodel.JobTypes.Add(jobType);
                        }

                        JobViewModel job = new JobViewModel { Id = reader[0].ToString(), Name = "Job: " + reader[1], IsExpanded = offeneJobs.Contains(reader[0].ToString()) };
                        jobType.Jobs.Add(job);
                        // Indexing by id lets the second query attach rules without searching the
                        // tree.
                        jobs[job.Id] = job;
                    }
                }

                sql = "SELECT [Jobs_Rules].[Job_Id], [Rules].[Rule_Id], [Rules].[Name] FROM [Jobs_Rules] INNER JOIN [Rules] ON [Jobs_Rules].[Rule_Id] = [Rules].[Rule_Id] ORDER BY [Rules].[Name]";
                command = new SqlCommand(sql, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        JobViewModel job;
                        // Assignments whose job was not read are skipped; within each job the
                        // rules arrive sorted by rule name.
                        if (jobs.TryGetValue(reader[0].ToString(), out job))
                        {
                            // ParentJob stores the owning job id on each rule node, so the node
                            // tells which job it hangs under.
                            job.Rules.Add(new RuleViewModel { Id = reader[1].ToString(), Name = reader[2].ToString(), ParentJob = job.Id });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            conn.Close();
            conn.Dispose();

            // Zuvor ausgewählten Job wieder auswählen
            foreach (JobTypeViewModel jobType in viewmodel.JobTypes)
            {
                // Matches by id. With no saved selection, gewaehlterJob is null and nothing
                // matches, since every Id is a ToString result. The parent type is expanded so the
                // selected job is visible.
                foreach (JobViewModel job in jobType.Jobs.Where(job => job.Id == gewaehlterJob))
                {
                    jobType.IsExpanded = true;
                    job.IsSelected = true;
                }
            }
            // The number of jobs read, one per distinct job id.
            la_Uebersicht_anz_Jobs.Content = jobs.Count;
        }

        /// <summary>
        /// Füllt die Werte eines Feldes einer Tabelle
        /// </summary>
        /// <param name="table">Tabelle</param>
        /// <param name="field">Feld</param>
        private void Liste_Werte(string table, string field)
        {
            lb_tabellen_werte.Items.Clear();

            SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            // Identifiers cannot be parameters, so field and table are wrapped in brackets with
            // any ] doubled; for example, a field a]b becomes [a]]b].
            string feld = "[" + field.Replace("]", "]]") + "]";
            string sql = "SELECT DISTINCT " + feld + " FROM [" + table.Replace("]", "]]") + "] ORDER BY " + feld;
            try
            {
                conn.Open();
                SqlCommand command = new SqlCommand(sql, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // NULL values appear as an empty entry, since DBNull.ToString() returns
                        // "".
                        lb_tabellen_werte.Items.Add(reader[0].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            conn.Close();
            conn.Dispose();
        }

        /// <summary>
        /// Füllt die Auswahl des Referenzfeldes mit den Feldern der Tabelle des Datensatzes
        /// </summary>
        private void liste_dataset_felder()
        {
            cb_dataset_reference.Items.Clear();

            SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            // Matches the table name in any schema, so a name used in two schemas would mix both
            // column sets.
            string sql = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @table ORDER BY ORDINAL_POSITION";
            try
            {
                conn.Open();
                SqlCommand command = new SqlCommand(sql, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                // A missing label gives "" and no columns.
                command.Parameters.AddWithValue("@table", la_dataset_table.Content?.ToString() ?? "");
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        cb_dataset_reference.Items.Add(reader[0].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            conn.Close();
            conn.Dispose();
        }

        /// <summary>
        /// Füllt die Merkmale der Tabelle zum gewählten Referenzfeld; das zuvor gewählte Merkmal bleibt gewählt,
        /// seine Ausprägungen zeigt lb_dataset_attributes_SelectionChanged.
        /// </summary>
        private void liste_dataset_merkmale()
        {
            // Saved before clearing so the same attribute can be selected again after the reload.
            object merkmal = lb_dataset_attributes.SelectedItem;
            lb_dataset_attributes.Items.Clear();
            // The features list is also cleared here; only the attribute selection handler fills
            // it again.
            lb_dataset_features.Items.Clear();

            SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            string sql = "SELECT [Name] FROM [Attributes] WHERE [Table_Name] = @table AND [Reference] = @reference ORDER BY [Name]";
            try
            {
                conn.Open();
                SqlCommand command = new SqlCommand(sql, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                command.Parameters.AddWithValue("@table", la_dataset_table.Content?.ToString() ?? "");
                // Without a selected reference field the query runs with "" and matches only
                // attributes stored with an empty Reference.
                command.Parameters.AddWithValue("@reference", cb_dataset_reference.SelectedItem?.ToString() ?? "");
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        lb_dataset_attributes.Items.Add(reader[0].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            conn.Close();
            conn.Dispose();

            // Selecting again by value works because the items are plain strings. An attribute
            // that no longer exists leaves nothing selected and the features list empty.
            if (merkmal != null && lb_dataset_attributes.Items.Contains(merkmal))
            {
                lb_dataset_attributes.SelectedItem = merkmal;
            }
        }

        /// <summary>
        /// AttributeId für ein Merkmal einer Tabelle abfragen
        /// </summary>
        /// <param name="attributeName">Merkmal</param>
        /// <param name="table">Tabelle</param>
        /// <returns></returns>
        private string attribute_id(string attributeName, string table)
        {
            // A missing attribute or a failed query yields "0" instead of null.
            return attribute_wert("Attribute_Id", attributeName, table) ?? "0";
        }

        /// <summary>
        /// Ist das Merkmal ein Freitext (Type 'true')?
        /// </summary>
        private bool attribute_freitext(string attributeName, string table)
        {
            // Anything else, including a missing attribute, counts as not free text.
            return attribute_wert("Type", attributeName, table) == "true";
        }

        /// <summary>
        /// Ist das Merkmal eine Datei (Type 'File')?
        /// </summary>
        private bool attribute_datei(string attributeName, string table)
        {
            return attribute_wert("Type", attributeName, table) == "File";
        }

        /// <summary>
        /// Spalte eines Merkmals der Tabelle: Attribute_Id oder Type ('false' Ausprägungen, 'true' Freitext, 'File' Datei); null wenn es fehlt
        /// </summary>
        private string attribute_wert(string spalte, string attributeName, string table)
        {
            string retvalue = null;
            var conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            // spalte is inserted into the SQL text, so callers pass only fixed column names; name
            // and table go in as parameters.
            string sql = "SELECT [" + spalte + "] FROM [Attributes] WHERE [Name] = @name AND [Table_Name] = @table";
            try
            {
                conn.Open();
                var command = new SqlCommand(sql, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                command.Parameters.AddWithValue("@name", attributeName ?? "");
                command.Parameters.AddWithValue("@table", table ?? "");
                using (var reader = command.ExecuteReader())
                {
                    // With several matching rows the last one wins; a NULL column gives "" rather
                    // than null.
                    while (reader.Read())
                    {
                        retvalue = reader[0].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            conn.Close();
            conn.Dispose();
            // null means no row was found or the query failed; in the failure case the error
            // message has already been shown.
            return retvalue;
        }
    }
}

/*
 * Dialog for editing the field mapping of one rule, pairing source fields with target fields and
 * storing the pairs as rows (Rule_Id, Source, Target) in the Mapping table. The constructor fills
 * the source and target lists, then reads the stored pairs and removes each paired field from its
 * list, so both lists hold only unpaired fields. Pairs live in lb_Mapping_Mapping as the text
 * "source --> target". Assigning, auto-assigning, deleting and saving all build or split that text
 * at its first " --> ". Saving replaces all stored rows of the rule in one transaction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data.SqlClient;


namespace SYNEDOR
{
	/// <summary>
    /// Interaction logic for Mapping.xaml
	/// Mapping von Zuordnungen und Bewertungsbedingungen
    /// 
    /// Parameter: Quellfelder, Zielfelder, Regelnummer
	/// </summary>
    /// 
    public partial class Mapping
    {
        /// <summary>
        /// Source field names in input order; C holds the comment of the field at the same index,
        /// shown when that field is selected.
        /// </summary>
        public string[] S;
        /// <summary>
        /// Target field names at their input index; the slot of "UID" stays null because that field
        /// is never offered as a target.
        /// </summary>
        public string[] T;
        public string[] C;
        /// <summary>
        /// Pair counter: raised by each assign, lowered by each delete, and overwritten with a list
        /// count on save and on source selection.
        /// </summary>
        private int _mappings = -1;
        /// <summary>
        /// Set only when both source and target fields were given; it selects the rows that are
        /// read and later replaced.
        /// </summary>
        private readonly string _ruleId;
        public Mapping(Window owner, string[] quelle, string[] comment, string[] ziel, string ruleId)
        {     
    		InitializeComponent();
            Owner = owner;

            // Quelle bestimmen
            if (quelle != null)
            {
                // comment is indexed alongside quelle, so it must have at least as many entries.
                S = new string[quelle.GetUpperBound(0) + 1];
                C = new string[quelle.GetUpperBound(0) + 1];
                for (int i = 0; i <= quelle.GetUpperBound(0); ++i)
                {
                    lb_Mapping_Source.Items.Add(quelle[i]);
                    S[i] = quelle[i];
                    C[i] = comment[i];
                } // for
            }
            else
            {
                S = new string[0];
                C = new string[0];
                tb_Mapping_Comment.Text = "Fehler bei der Datenquelle.";
            }

            // Ziel bestimmen
            if (ziel != null)
            {
                T = new string[ziel.GetUpperBound(0) + 1];
                for (int i = 0; i <= ziel.GetUpperBound(0); ++i)
                {
                    // UID is kept out of the target list and out of T, so it can neither be paired
                    // nor be returned to the list by a delete.
                    if (ziel[i] != "UID")
                    {
                        lb_Mapping_Target.Items.Add(ziel[i]);
                        T[i] = ziel[i];
                    }
                } // for
            }
            else
            {
                T = new string[0];
                tb_Mapping_Comment.Text = "Fehler beim Datenziel.";
            }

            // Abarbeiten wenn Quelle und Ziel für die Regel defniert sind
            if (quelle != null && ziel != null)
            {
                // Bestehende Mapping-Zeilen lesen
                _ruleId = ruleId;

                SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                string query = "SELECT Source, Target FROM Mapping WHERE Rule_Id = @ruleId";
                bool fehler = false;
                try
                {
                    conn.Open();
                    using (var cmd = new SqlCommand(query, conn))
                    {
                        cmd.Parameters.AddWithValue("@ruleId", (object)_ruleId ?? DBNull.Value);
                        using (var dataReader = cmd.ExecuteReader())
                        while (dataReader.Read())
                        {   // From und To
                            // A stored pair counts as valid only if both of its fields are still
                            // offered. Each side that is found is removed from its list. If either
                            // side is missing, the row is shown with "Fehler: " and saving stays
                            // blocked until such rows are deleted.
                            if (lb_Mapping_Source.Items.Contains(dataReader[0]))
                            {
                                lb_Mapping_Source.Items.Remove(dataReader[0]);
                            }
                            else
                            {
                                fehler = true;
                            } // if

                            if (lb_Mapping_Target.Items.Contains(dataReader[1]))
                            {
                                lb_Mapping_Target.Items.Remove(dataReader[1]);
                            }
                            else
                            {
                                fehler = true;
                            }


                            if (fehler ==  true)
                            {
                                lb_Mapping_Mapping.Items.Add("Fehler: " + dataReader[0] + " --> " + dataReader[1]);
                                tb_Magging_Hinweis.Text = "Die Zuordnungen sind nicht konsistent.";
                                bu_Mapping_Speichern.IsEnabled = false;
                            }
                            else
                            {
                              lb_Mapping_Mapping.Items.Add(dataReader[0] + " --> " + dataReader[1]);
                            }
                            // Reset so that one bad row does not mark the rows read after it.
                            fehler = false;
                        } // while
                    }
                }
                catch (Exception ex)
                {
                    Logging.Log("Can not open connection: " + ex + " : " + query);
                    // ohne die bestehenden Zuordnungen würde Speichern sie löschen
                    tb_Magging_Hinweis.Text = "Die Zuordnungen konnten nicht gelesen werden.";
                    bu_Mapping_Loeschen.IsEnabled = false;
                    bu_Mapping_Speichern.IsEnabled = false;
                }
                conn.Close();
                conn.Dispose();
            }
            else // bei fehlendem Quell- oder Zielfeld muß auch das Speichern etc. verhindert werden.
            {
                // Without source or target fields no pair can be formed or saved, so the error
                // text set above is logged and shown and every editing button is switched off.
                Logging.Log_DB(tb_Mapping_Comment.Text, "ERROR", "MAPPING", "MAPPING", 1, "At RuleId " + ruleId);
                MessageBox.Show(tb_Mapping_Comment.Text, "Konfigurationsfehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                bu_Mapping_Zuordnen.IsEnabled = false;
                bu_Mapping_Loeschen.IsEnabled = false;
                bu_Mapping_Speichern.IsEnabled = false;
                bu_Mapping_Zuordnen_auto.IsEnabled = false;
                bu_Mapping_Zuordnen.IsEnabled = false;
            } // if
        } // MappingInit
         
        private void bu_Mapping_Abbruch_Click(object sender, RoutedEventArgs e)
        {
            Close(); 
        } // bu_Mapping_Abruch_Click

        private void bu_Mapping_Zuordnen_Click(object sender, RoutedEventArgs e)
        {
            // Both lists need a selection; the chosen fields then leave their lists, so each field
            // can be used in only one pair.
            if (lb_Mapping_Source.SelectedIndex > -1  &  lb_Mapping_Target.SelectedIndex > -1)
            {
                _mappings++;
                lb_Mapping_Mapping.Items.Add(lb_Mapping_Source.SelectedValue + " --> " + lb_Mapping_Target.SelectedValue);
                lb_Mapping_Target.Items.Remove(lb_Mapping_Target.SelectedValue.ToString());
                lb_Mapping_Source.Items.Remove(lb_Mapping_Source.SelectedValue.ToString());
                tb_Mapping_Comment.Text = "";
            } // if
        } // bu_Mapping_Zuordnen_Click

        private void bu_Mapping_Zuordnen_auto_Click(object sender, RoutedEventArgs e)
        {
            // Quelle und Ziel abgleichen
            bool change = false;
            for (int i = 0; i < lb_Mapping_Source.Items.Count; i++)
            {
                for (int j = 0; j < lb_Mapping_Target.Items.Count; j++)
                {
                    // Pairs fields with identical names. A match removes both items and shifts the
                    // indices, so j = -1 restarts the target scan at 0 and the i = -1 below
                    // restarts the source scan. Example: with sources [A, B] and targets [B, A], A
                    // matches target 1, leaving [B] and [B]; the restarted scan then matches B,
                    // and the two empty lists end both loops.
                    if ((lb_Mapping_Source.Items.Count > 0 & lb_Mapping_Target.Items.Count > 0) && (lb_Mapping_Target.Items[j].ToString() == lb_Mapping_Source.Items[i].ToString()))
                    {
                        _mappings++;
                        lb_Mapping_Mapping.Items.Add(lb_Mapping_Source.Items[i] + " --> " + lb_Mapping_Target.Items[j]);
                        lb_Mapping_Target.Items.Remove(lb_Mapping_Target.Items[j]);
                        lb_Mapping_Source.Items.Remove(lb_Mapping_Source.Items[i]);
                        tb_Mapping_Comment.Text = "";
                        i = 0;
                        change = true;
                        j = -1;
                    } // if
                } // for

                // Änderungen ggf. durchreichen
                if (change)
                {
                    i = -1;
                } // if
                change = false;
            } // for
        } // bu_Mapping_Zuordnen_auto_Click

        private void bu_Mapping_Loeschen_Click(object sender, RoutedEventArgs e)
        {
            if (lb_Mapping_Mapping.SelectedIndex > -1)
            {
                // Mapping an Quelle zurueck geben
                string zuordnung = lb_Mapping_Mapping.SelectedValue.ToString();

                // Error rows carry the 8-character prefix "Fehler: ", which is cut off before
                // splitting; "Fehler: Id --> Key" becomes source "Id" and target "Key".
                if (zuordnung.Contains("Fehler: "))
                {
                    zuordnung = zuordnung.Substring(8, zuordnung.Length - 8);
                }

                bool insert = false;
                // A field returns to its list only if it is one of the dialog's own fields, so
                // names from stored rows that no longer exist are dropped instead of being
                // offered.
                for (int j = 0; j <= S.GetUpperBound(0); j++)
                {
                    if (S[j] == zuordnung.Substring(0, zuordnung.IndexOf(" --> ", 0, StringComparison.Ordinal)))
                    {
                        insert = true;
                    } // if
                } // for
                if (insert)
                {
                    lb_Mapping_Source.Items.Add(zuordnung.Substring(0, zuordnung.IndexOf(" --> ", 0, StringComparison.Ordinal)));
                } // if

                // Mapping an das Ziel zurueck geben
                insert = false;
                for (int j = 0; j <= T.GetUpperBound(0); j++)
                {
                    // The target is the text after the first " --> ", which is 5 characters long.
                    if (T[j] == zuordnung.Substring(zuordnung.IndexOf(" --> ", 0, StringComparison.Ordinal) + 5, zuordnung.Length - zuordnung.IndexOf(" --> ", 0, StringComparison.Ordinal) - 5))
                    {
                        insert = true;
                    } // if
                } // for
                if (insert)
                {
                    lb_Mapping_Target.Items.Add(zuordnung.Substring(zuordnung.IndexOf(" --> ", 0, StringComparison.Ordinal) + 5, zuordnung.Length - zuordnung.IndexOf(" --> ", 0, StringComparison.Ordinal) - 5));
                } // if
                // Once the row is removed, the save button is re-enabled only if no other error
                // rows remain.
                lb_Mapping_Mapping.Items.Remove(lb_Mapping_Mapping.SelectedValue);
                _mappings--;

                // prüfen : gibt es noch fehlerhafte Einträge
                // anschliessend den Speichern - Knopf einschalten
                if (Fehlerhafte_Eintraege())
                {
                    bu_Mapping_Speichern.IsEnabled = false;
                }
                else
                {
                    bu_Mapping_Speichern.IsEnabled = true;
                } // if
            } // if
        } // bu_Mapping_Loeschen_Click

        /// <summary>
        /// Reports whether any pair row still contains "Fehler: ".
        /// </summary>
        private bool Fehlerhafte_Eintraege()
        {
            bool fehler = false;
            for (int i = 0; i < lb_Mapping_Mapping.Items.Count; i++)
            {
                if (lb_Mapping_Mapping.Items[i].ToString().Contains("Fehler: "))
                {
                    fehler = true;
                } // if
            }// for

            return fehler;
        }// Fehlerhafte_Eintraege

        private void bu_Mapping_Speichern_Click(object sender, RoutedEventArgs e)
        {
            SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            SqlTransaction tran = null;
            string query = "DELETE FROM Mapping where Rule_Id = @ruleId";
            try
            {
                // The delete and all of the inserts share this transaction, so the stored rows
                // change only at the Commit below, and a failure in any step leaves the old rows
                // in place.
                conn.Open();
                tran = conn.BeginTransaction();
                SqlCommand oCmd = new SqlCommand(query, conn, tran);
                oCmd.Parameters.AddWithValue("@ruleId", (object)_ruleId ?? DBNull.Value);
                oCmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Logging.Log("Can not open connection: " + ex + " SQL = " + query);
                conn.Close(); // verwirft die offene Transaktion (Rollback)
                conn.Dispose();
                MessageBox.Show("Can not open connection: " + ex);
                return;
            }
            // Each list row becomes one table row. Saving is enabled only when there are no error
            // rows, so each entry is a plain "source --> target" that is split at its first arrow.
            _mappings = lb_Mapping_Mapping.Items.Count;
            for (int m = 0; m <= _mappings - 1; m++)
            {
                string zuordnung = lb_Mapping_Mapping.Items[m].ToString();
                query = "INSERT INTO Mapping ([Rule_Id],[Source],[Target]) VALUES (@ruleId, @source, @target)";
                try
                {
                    SqlCommand oCmd = new SqlCommand(query, conn, tran);
                    oCmd.Parameters.AddWithValue("@ruleId", (object)_ruleId ?? DBNull.Value);
                    oCmd.Parameters.AddWithValue("@source", zuordnung.Substring(0, zuordnung.IndexOf(" --> ", 0, StringComparison.Ordinal)));
                    oCmd.Parameters.AddWithValue("@target", zuordnung.Substring(zuordnung.IndexOf(" --> ", 0, StringComparison.Ordinal) + 5, zuordnung.Length - zuordnung.IndexOf(" --> ", 0, StringComparison.Ordinal) - 5));
                    oCmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + query);
                    conn.Close(); // verwirft die offene Transaktion (Rollback)
                    conn.Dispose();
                    MessageBox.Show("Can not open connection: " + ex);
                    return;
                }
            }
            // Reached only when the delete and every insert have succeeded.
            tran.Commit();
            conn.Close();
            conn.Dispose();
            Close();
        } // bu_Mapping_Speichern_Click

        // Gewaehlte Mapping-Zeile im Hinweisfenster anzeigen
        private void lb_Mapping_Source_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lb_Mapping_Source.SelectedItems.Count > 0)
            {
                _mappings = lb_Mapping_Source.Items.Count;
                // Finds the selected name in S and shows the comment stored at the same index in
                // C; a blank comment clears the text.
                for (int j = 0; j <= S.GetUpperBound(0); j++)
                {
                    if (lb_Mapping_Source.SelectedValue.ToString() == S[j])
                    {
                        if (C[j].Trim() != "")
                        {
                            tb_Mapping_Comment.Text = "Attributkommentar:\r\n" + C[j];
                        }
                        else
                        {
                            tb_Mapping_Comment.Text = "";
                        } // if
                    } // if
                } // for
            } // if
        } // lb_Mapping_Source_SelectionChanged
    }
}

/*
 * Stores and shows the value a dataset, or several datasets at once, has for the selected
 * attribute, using the Features and Features_Dataset tables. Selecting an attribute loads its
 * value into one of three panels: free text, a file entry, or a list of options with the linked
 * ones preselected. Editing the text or changing the list selection then calls
 * allocate_dataset_feature, which deletes the old links and writes new ones. The target is either
 * the single reference in la_dataset_reference, wrapped as ">value<", or, when that label is
 * empty, the ":V:"-terminated id list in la_dataset_dataset_Copy. The _merkmalAngezeigt flag and
 * detaching the text handler keep the loading step from being written back, and each method that
 * queries the database opens its own SqlConnection.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using IZControl;
using Microsoft.Win32;

namespace SYNEDOR
{
    /// <summary>
    /// Interaktionslogik für MainPage.xaml
    /// </summary>
    public partial class MainPage
    {
        /// <summary>
        /// Writes the current panel state for the selected attribute to the database in two
        /// independent stages: a free-text stage that replaces the stored text, and an option stage
        /// that rewrites links for the options selected in the list. Both stages run only when an
        /// attribute is selected. The option list is disabled while the commands run and is
        /// re-enabled at the end, including when no attribute is selected.
        /// </summary>
        private void allocate_dataset_feature()
        {
            lb_dataset_features.IsEnabled = false;
            // These are references to the list box's own collections, not snapshots, so the counts
            // read in the option stage reflect the list box at that moment.
            var features = lb_dataset_features.Items;
            var selectedFeatures = lb_dataset_features.SelectedItems;
            if (lb_dataset_attributes.SelectedIndex > -1)
            {
                // Free-text stage: runs only when attribute_freitext reports the attribute as free
                // text. It replaces the value as a new Features row and relinks the dataset or
                // datasets to it.
                if (attribute_freitext(lb_dataset_attributes.SelectedValue.ToString(), la_dataset_table.Content.ToString()))
                {
                    string request = "";
                    var connLibQuery = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                    // The new feature id is the current UTC time as an 18-digit string: four
                    // digits for the year, then two each for month, day, hour, minute and second,
                    // then four for tenths of a millisecond.
                    string featureId = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
                    connLibQuery.Open();

                    // An empty reference label means the text goes to every dataset in the id list
                    // of la_dataset_dataset_Copy, not to a single reference.
                    if ((string)la_dataset_reference.Content == "")
                    {
                        try
                        {
                            var v = la_dataset_dataset_Copy.Content.ToString();
                            // Consumes the id list one entry at a time. For "A:V:B:V:" the first
                            // pass handles "A" and the second handles "B", and the loop stops when
                            // v is empty. An entry without a trailing ":V:" makes IndexOf return
                            // -1, so Substring throws, and the outer catch ends the loop for all
                            // remaining ids.
                            while (v.Length > 0)
                            {
                                // A fresh timestamp is taken for each dataset, so each dataset
                                // gets its own Features row and id instead of sharing one.
                                featureId = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
                                string id = v.Substring(0, v.IndexOf(":V:",StringComparison.Ordinal));
                                //Merkmalswert löschen (Freitext)
                                string attributeId = attribute_id(lb_dataset_attributes.SelectedValue.ToString(),
                                    la_dataset_table.Content.ToString());
                                // The first delete removes the Features rows of this attribute
                                // that are linked to the dataset. Any Features_Dataset links that
                                // still point at those ids afterwards are removed by the IS NULL
                                // test in the later delete.
                                request =
                                    "DELETE FROM Features WHERE Feature_Id IN (SELECT [Features].[Feature_Id] FROM [Attributes] RIGHT JOIN  ([Features_Dataset] LEFT JOIN [Features] ON [Features_Dataset].[Feature_Id] = [Features].[Feature_Id]) ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] where [Attributes].[Attribute_Id] = @attributeId and [Features_Dataset].[Reference] = @reference)";
                                try
                                {
                                    var mycommand = new SqlCommand(request, connLibQuery)
                                    {
                                        CommandTimeout = Convert.ToInt32(_ctimeout)
                                    };
                                    mycommand.Parameters.AddWithValue("@attributeId", attributeId);
                                    mycommand.Parameters.AddWithValue("@reference", id);
                                    mycommand.ExecuteNonQuery();
                                    mycommand.Dispose();
                                    Logging.Log_DB("Ausprägung (Freitext) gelöscht.", "DELETE", "FEATURES MANY", "Dataset: " + id, 0, request);
                                }
                                catch (Exception ex)
                                {
                                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + request);
                                    MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex,
                                        "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                //Merkmal anlegen (Freitext)
                                attributeId = attribute_id(lb_dataset_attributes.SelectedValue.ToString(),
                                    la_dataset_table.Content.ToString());
                                // This insert has no try of its own. If it fails, control jumps to
                                // the outer catch and the remaining datasets in the list are
                                // skipped.
                                request = "INSERT INTO Features (Feature_Id, Attribute_Id, Name) VALUES (@featureId, @attributeId, @name)";
                                var command = new SqlCommand(request, connLibQuery)
                                {
                                    CommandTimeout = Convert.ToInt32(_ctimeout)
                                };
                                command.Parameters.AddWithValue("@featureId", featureId);
                                command.Parameters.AddWithValue("@attributeId", attributeId);
                                // Apostrophes are stored as backticks. feature_id applies the same
                                // replacement when it looks names up, so the two stay consistent.
                                command.Parameters.AddWithValue("@name", tb_dataset_featuretext.Text.Replace("'", "`"));
                                command.ExecuteNonQuery();
                                command.Dispose();
                                Logging.Log_DB("Ausprägung (Freitext) angelegt.", "INSERT", "FEATURES MANY", "", 0, request);
                                //Zuordnung zum Datensatz (Freitext)
                                attributeId = attribute_id(lb_dataset_attributes.SelectedValue.ToString(),
                                    la_dataset_table.Content.ToString());
                                // The LEFT JOIN yields a NULL attribute for links whose Features
                                // row no longer exists, so the IS NULL test also removes those
                                // orphaned links for this reference, including any left by the
                                // first delete. The feature inserted just before is not linked
                                // yet, so this delete does not touch it.
                                request =
                                                        "DELETE FROM Features_dataset WHERE Feature_Id IN (SELECT [Features_dataset].[Feature_Id] FROM [Attributes] RIGHT JOIN  ([Features_Dataset] LEFT JOIN [Features] ON [Features_Dataset].[Feature_Id] = [Features].[Feature_Id]) ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] WHERE ([Attributes].[Attribute_Id] = @attributeId or  [Attributes].[Attribute_Id] IS NULL) and [Features_Dataset].[Reference]=@reference)";
                                try
                                {
                                    var mycommand = new SqlCommand(request, connLibQuery)
                                    {
                                        CommandTimeout = Convert.ToInt32(_ctimeout)
                                    };
                                    mycommand.Parameters.AddWithValue("@attributeId", attributeId);
                                    mycommand.Parameters.AddWithValue("@reference", id);
                                    mycommand.ExecuteNonQuery();
                                    mycommand.Dispose();
                                    Logging.Log_DB("Ausprägungszuordnung gelöscht.", "DELETE", "FEATURES_DATASET MANY", "Dataset: " + id, 0, request);
                                }
                                catch (Exception ex)
                                {
                                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + request);
                                    MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex,
                                        "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                // Links the feature created in this iteration to the dataset id.
                                // It must run after the cleanup delete, or that delete would
                                // remove the new link again.
                                request =
                                    "INSERT INTO Features_dataset (Feature_Id, Reference) VALUES (@featureId, @reference)";
                                        //Feature_Id of the new feature id

                                try
                                {
                                    var mycommand = new SqlCommand(request, connLibQuery)
                                    {
                                        CommandTimeout = Convert.ToInt32(_ctimeout)
                                    };
                                    mycommand.Parameters.AddWithValue("@featureId", featureId);
                                    mycommand.Parameters.AddWithValue("@reference", id);
                                    mycommand.ExecuteNonQuery();
                                    mycommand.Dispose();
                                    Logging.Log_DB("Ausprägungszuordnung angelegt.", "INSERT", "FEATURES_DATASET MANY", "Feature: " + featureId + " / Dataset: " + id, 0, request);
                                }
                                catch (Exception ex)
                                {
                                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + request);
                                    MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex,
                                        "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                // Drops the consumed id and its three-character marker. For
                                // "A:V:B:V:", IndexOf is 1, so the substring starts at 4 with
                                // length 8 - 1 - 3 = 4, which leaves "B:V:".
                                v = v.Substring(v.IndexOf(":V:", StringComparison.Ordinal) + 3,
                                    v.Length - v.IndexOf(":V:", StringComparison.Ordinal) - 3);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logging.Log("ERROR: Can not open connection: " + ex + " : " + request);
                            MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler",
                                MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                    else
                    {
                        //Merkmalswert löschen (Freitext)
                        string attributeId = attribute_id(lb_dataset_attributes.SelectedValue.ToString(),
                            la_dataset_table.Content.ToString());
                        // Strips the ">" and "<" that cb_dataset_reference_SelectionChanged wraps
                        // around the reference, so ">4711<" becomes "4711".
                        string reference = la_dataset_reference.Content.ToString().Substring(1,
                            la_dataset_reference.Content.ToString().Length - 2);
                        // For a single reference, the delete and the insert of the new text go to
                        // the server as one batch that shares the parameter set. The feature id is
                        // the timestamp taken before the branch.
                        request =
                            "DELETE FROM Features WHERE Feature_Id IN (SELECT [Features].[Feature_Id] FROM [Attributes] RIGHT JOIN ([Features_Dataset] LEFT JOIN [Features] ON [Features_Dataset].[Feature_Id] = [Features].[Feature_Id]) ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] where [Attributes].[Attribute_Id] = @attributeId and [Features_Dataset].[Reference] = @reference); " +
                            "INSERT INTO Features (Feature_Id, Attribute_Id, Name) VALUES (@featureId, @attributeId, @name)";
                        try
                        {
                            var mycommand = new SqlCommand(request, connLibQuery)
                            {
                                CommandTimeout = Convert.ToInt32(_ctimeout)
                            };
                            mycommand.Parameters.AddWithValue("@attributeId", attributeId);
                            mycommand.Parameters.AddWithValue("@reference", reference);
                            mycommand.Parameters.AddWithValue("@featureId", featureId);
                            mycommand.Parameters.AddWithValue("@name", tb_dataset_featuretext.Text.Replace("'", "`"));
                            mycommand.ExecuteNonQuery();
                            mycommand.Dispose();
                            Logging.Log_DB("Ausprägung (Freitext) gelöscht und angelegt.", "INSERT", "FEATURES", "", 0, request);
                        }
                        catch (Exception ex)
                        {
                            Logging.Log("ERROR: Can not open connection: " + ex + " : " + request);
                            MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler",
                                MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        //Zuordnung zum Datensatz (Freitext)
                        attributeId = attribute_id(lb_dataset_attributes.SelectedValue.ToString(),
                            la_dataset_table.Content.ToString());
                        // Uses the same orphan-aware delete as the multi-dataset path. It clears
                        // this attribute's links for the reference, and links to removed features,
                        // before the new link is written.
                        request =
                            "DELETE FROM Features_Dataset WHERE Feature_Id IN (SELECT [Features_Dataset].[Feature_Id] FROM [Attributes] RIGHT JOIN  ([Features_Dataset] LEFT JOIN [Features] ON [Features_Dataset].[Feature_Id] = [Features].[Feature_Id]) ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] WHERE ([Attributes].[Attribute_Id] = @attributeId or  [Attributes].[Attribute_Id] IS NULL) and [Features_Dataset].[Reference]=@reference)";
                        try
                        {
                            var deleteCommand = new SqlCommand(request, connLibQuery)
                            {
                                CommandTimeout = Convert.ToInt32(_ctimeout)
                            };
                            deleteCommand.Parameters.AddWithValue("@attributeId", attributeId);
                            deleteCommand.Parameters.AddWithValue("@reference", reference);
                            deleteCommand.ExecuteNonQuery();
                            deleteCommand.Dispose();
                            Logging.Log_DB("Ausprägungszuordnung gelöscht.", "INSERT", "FEATURES_DATASET", "", 0, request);
                        }
                        catch (Exception ex)
                        {
                            Logging.Log("ERROR: Can not open connection: " + ex + " : " + request);
                            MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler",
                                MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        request =
                            "INSERT INTO Features_Dataset (Feature_Id, Reference) VALUES (@featureId, @reference)";
                                    //Feature_Id of the new feature id
                        try
                        {
                            var mycommand = new SqlCommand(request, connLibQuery)
                            {
                                CommandTimeout = Convert.ToInt32(_ctimeout)
                            };
                            mycommand.Parameters.AddWithValue("@featureId", featureId);
                            mycommand.Parameters.AddWithValue("@reference", reference);
                            mycommand.ExecuteNonQuery();
                            mycommand.Dispose();
                            // The log text rebuilds the stripped reference from the label; it has
                            // the same value as reference.
                            Logging.Log_DB("Ausprägungszuordnung angelegt.", "INSERT", "FEATURES_DATASET", "Feature: " + featureId + " / Dataset: " + la_dataset_reference.Content.ToString().Substring(1,
                                la_dataset_reference.Content.ToString().Length - 2), 0, request);
                        }
                        catch (Exception ex)
                        {
                            Logging.Log("ERROR: Can not open connection: " + ex + " : " + request);
                            MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler",
                                MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                    // Closes the free-text stage's connection. The option stage below opens a
                    // separate one.
                    connLibQuery.Close();
                    connLibQuery.Dispose();
                }
                // Option stage: runs whenever the list has items, independent of the free-text
                // stage above. The limit of 30 selected options is checked before anything is
                // written; above it, only a notice is shown.
                if (features.Count > 0)
                {
                    if (selectedFeatures.Count <= 30)
                    {
                        var connLibQuery = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                        connLibQuery.Open();
                        string request = "";
                        // A null reference label skips both passes. The connection is still opened
                        // and closed.
                        if (la_dataset_reference.Content != null)
                        {
                            try
                            {
                                // First pass: removes the link of every listed option, selected or
                                // not, from the single reference or from each listed dataset. The
                                // second pass then re-creates links only for the selected options,
                                // so deselected options end up unlinked.
                                foreach (var item in features)
                                {
                                    if ((string)la_dataset_reference.Content != "")
                                    {
                                        // feature_id opens its own connection for each call and
                                        // returns "0" when no option with this name exists under
                                        // the attribute.
                                        string fid = feature_id((string)item, lb_dataset_attributes.SelectedValue.ToString());
                                        request = "DELETE FROM Features_Dataset where Feature_Id=@featureId and Reference=@reference";
                                        try
                                        {
                                            var mycommand = new SqlCommand(request, connLibQuery)
                                            {
                                                CommandTimeout = Convert.ToInt32(_ctimeout)
                                            };
                                            mycommand.Parameters.AddWithValue("@featureId", fid);
                                            mycommand.Parameters.AddWithValue("@reference",
                                                la_dataset_reference.Content.ToString().Substring(1,
                                                    la_dataset_reference.Content.ToString().Length - 2));
                                            mycommand.ExecuteNonQuery();
                                            mycommand.Dispose();
                                            Logging.Log_DB("Ausprägungszuordnung gelöscht.", "DELETE", "FEATURES_DATASET", "", 0, request);
                                        }
                                        catch (Exception ex)
                                        {
                                            Logging.Log("ERROR: Can not open connection: " + ex + " : " + request);
                                            MessageBox.Show(Application.Current.MainWindow,
                                                "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK,
                                                MessageBoxImage.Error);
                                        }
                                    }
                                    else
                                    {
                                        // The id list is re-parsed for every option, so the number
                                        // of delete commands is options times datasets; for
                                        // example, 5 options and 3 datasets give 15 deletes.
                                        var v = la_dataset_dataset_Copy.Content.ToString();
                                        while (v.Length > 0)
                                        {
                                            string id = v.Substring(0, v.IndexOf(":V:", StringComparison.Ordinal));
                                            string fid = feature_id((string)item, lb_dataset_attributes.SelectedValue.ToString());
                                            request = "DELETE FROM Features_Dataset where Feature_Id=@featureId and Reference=@reference";
                                            try
                                            {
                                                var mycommand = new SqlCommand(request, connLibQuery)
                                                {
                                                    CommandTimeout = Convert.ToInt32(_ctimeout)
                                                };
                                                mycommand.Parameters.AddWithValue("@featureId", fid);
                                                mycommand.Parameters.AddWithValue("@reference", id);
                                                mycommand.ExecuteNonQuery();
                                                mycommand.Dispose();
                                                Logging.Log_DB("Ausprägungszuordnung gelöscht.", "INSERT", "FEATURES_DATASET MANY", "Dataset: " + id, 0, request);
                                            }
                                            catch (Exception ex)
                                            {
                                                Logging.Log("ERROR: Can not open connection: " + ex + " : " + request);
                                                MessageBox.Show(Application.Current.MainWindow,
                                                    "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK,
                                                    MessageBoxImage.Error);
                                            }
                                            v = v.Substring(v.IndexOf(":V:", StringComparison.Ordinal) + 3,
                                                v.Length - v.IndexOf(":V:", StringComparison.Ordinal) - 3);
                                        }
                                    }
                                }
                                // Second pass: compares each selected string against each listed
                                // item and writes links for every item that matches.
                                foreach (string selectedFeature in selectedFeatures)
                                {
                                    foreach (string item in features)
                                    {
                                        if (selectedFeature == item)
                                        {
                                            // Uses the same single-reference versus id-list split
                                            // as the first pass. For a single reference, the ">"
                                            // and "<" markers are stripped again inline.
                                            if ((string)la_dataset_reference.Content != "")
                                            {
                                                string fid = feature_id(item, lb_dataset_attributes.SelectedValue.ToString());
                                                request =
                                                    "INSERT INTO Features_Dataset (Feature_Id, Reference) VALUES (@featureId, @reference)";
                                                //Feature_Id of the new feature id
                                                try
                                                {
                                                    var mycommand = new SqlCommand(request, connLibQuery)
                                                    {
                                                        CommandTimeout = Convert.ToInt32(_ctimeout)
                                                    };
                                                    mycommand.Parameters.AddWithValue("@featureId", fid);
                                                    mycommand.Parameters.AddWithValue("@reference",
                                                        la_dataset_reference.Content.ToString().Substring(1,
                                                            la_dataset_reference.Content.ToString().Length - 2));
                                                    mycommand.ExecuteNonQuery();
                                                    mycommand.Dispose();
                                                    Logging.Log_DB("Ausprägungszuordnung angelegt.", "INSERT", "FEATURES_DATASET", "", 0, request);
                                                }
                                                catch (Exception ex)
                                                {
                                                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + request);
                                                    MessageBox.Show(Application.Current.MainWindow,
                                                        "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK,
                                                        MessageBoxImage.Error);
                                                }
                                            }
                                            else
                                            {
                                                // Each matched option walks the whole id list again
                                                // and inserts one link per dataset, reusing the same
                                                // feature id for all of them.
                                                var v = la_dataset_dataset_Copy.Content.ToString();
                                                while (v.Length > 0)
                                                {
                                                    string id = v.Substring(0, v.IndexOf(":V:", StringComparison.Ordinal));
                                                    string fid = feature_id(item, lb_dataset_attributes.SelectedValue.ToString());
                                                    request =
                                                        "INSERT INTO Features_Dataset (Feature_Id, Reference) VALUES (@featureId, @reference)";
                                                    //Dataset_Id of the Reference
                                                    try
                                                    {
                                                        var mycommand = new SqlCommand(request, connLibQuery)
                                                        {
                                                            CommandTimeout = Convert.ToInt32(_ctimeout)
                                                        };
                                                        mycommand.Parameters.AddWithValue("@featureId", fid);
                                                        mycommand.Parameters.AddWithValue("@reference", id);
                                                        mycommand.ExecuteNonQuery();
                                                        mycommand.Dispose();
                                                        Logging.Log_DB("Ausprägungszuordnung angelegt.", "INSERT", "FEATURES_DATASET MANY", "Dataset: " + id, 0, request);
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Logging.Log("ERROR: Can not open connection: " + ex + " : " +
                                                                    request);
                                                        MessageBox.Show(Application.Current.MainWindow,
                                                            "Can not open connection: " + ex, "Fehler",
                                                            MessageBoxButton.OK, MessageBoxImage.Error);
                                                    }
                                                    // Moves past the current id and its ":V:" marker,
                                                    // the same way as in the free-text loop.
                                                    v = v.Substring(v.IndexOf(":V:", StringComparison.Ordinal) + 3,
                                                        v.Length - v.IndexOf(":V:", StringComparison.Ordinal) - 3);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure not caught by an inner try, such as a malformed id
                                // list, ends both passes for all remaining options.
                                Logging.Log("ERROR: Can not open connection: " + ex + " : " + request);
                                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex,
                                    "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                        connLibQuery.Close();
                        connLibQuery.Dispose();
                    }
                    else
                    {
                        // The notice reports how many options are selected; the existing links
                        // stay unchanged.
                        MessageBox.Show(Application.Current.MainWindow,
                            "Sie haben derzeit " + selectedFeatures.Count.ToString() + " Ausprägungen selektiert." + "\r" +
                            "Sie können maximal 30 Ausprägungen zuordnen.", "Hinweis", MessageBoxButton.OK,
                            MessageBoxImage.Information);
                    }
                }
            }
            // Reached on every path out of the attribute check, so the list becomes usable again
            // after saving or when nothing was selected.
            lb_dataset_features.IsEnabled = true;
        }

        /// <summary>
        /// Creates a new option for the selected attribute from a name entered in the Category
        /// dialog, then calls liste_dataset_merkmale. It hides the overview grid first and stops
        /// with a notice when no attribute is selected.
        /// </summary>
        private void bu_dataset_feature_add_Click(object sender, RoutedEventArgs e)
        {
            // Ausprägung zum gewählten Merkmal anlegen

            dgr_Dataset_Overview.Visibility = Visibility.Hidden;
            if (lb_dataset_attributes.SelectedIndex == -1)
            {
                MessageBox.Show(Application.Current.MainWindow, "Bitte wählen Sie ein Merkmal aus.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            string attributeId = attribute_id(lb_dataset_attributes.SelectedValue.ToString(), la_dataset_table.Content.ToString());
            // The dialog receives "FEA:" followed by the attribute id. After OK, the new name is
            // read from the dialog's DefinitionsInfoCat.
            var dialog = new Category("FEA:" + attributeId, Parent as Window);
            if (dialog.ShowDialog() == true)
            {
                string request = "INSERT INTO Features (Feature_Id, Attribute_Id, Name) VALUES (@featureId, @attributeId, @name)";
                var connLibQuery = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                try
                {
                    connLibQuery.Open();
                    var mycommand = new SqlCommand(request, connLibQuery) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                    // The option id is a fresh 18-digit UTC timestamp in the same format that
                    // allocate_dataset_feature uses.
                    mycommand.Parameters.AddWithValue("@featureId", DateTime.UtcNow.ToString("yyyyMMddHHmmssffff"));
                    mycommand.Parameters.AddWithValue("@attributeId", attributeId);
                    mycommand.Parameters.AddWithValue("@name", dialog.DefinitionsInfoCat.Name.Replace("'", "`"));
                    mycommand.ExecuteNonQuery();
                    mycommand.Dispose();
                    Logging.Log_DB("Ausprägung angelegt.", "INSERT", "FEATURES", dialog.DefinitionsInfoCat.Name, 0, request);
                }
                catch (Exception ex)
                {
                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + request);
                    MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                // The connection is closed after the try, so it is released whether or not the
                // insert succeeded.
                connLibQuery.Close();
                connLibQuery.Dispose();
                // The list refresh runs after every confirmed dialog, including when the insert
                // failed and was only reported.
                liste_dataset_merkmale();
            }
        }

        /// <summary>
        /// Rebuilds the value panel for the newly selected attribute and loads its stored value
        /// without writing anything back. It first hides and clears every input, then shows only
        /// the controls for the attribute's kind, runs one query and fills the controls from it.
        /// </summary>
        private void lb_dataset_attributes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ausprägungen des gewählten Merkmals zum Datensatz anzeigen: Freitext, Datei oder Auswahlliste.
            // Während des Ladens speichern weder die Ausprägungsauswahl noch die Datei-Optionen (_merkmalAngezeigt).
            _merkmalAngezeigt = false;
            // Detaching the text handler here and re-attaching it at the end keeps the
            // programmatic Text changes from calling allocate_dataset_feature. Removing and adding
            // once each keeps the number of subscriptions unchanged.
            tb_dataset_featuretext.TextChanged -= tb_dataset_featuretext_TextChanged;
            // Clearing the items, and later adding selections, raises
            // lb_dataset_features_SelectionChanged, which does nothing while _merkmalAngezeigt is
            // false.
            lb_dataset_features.Items.Clear();
            tb_dataset_featuretext.Text = "";
            tb_dataset_file.Text = "";
            cb_dataset_file_link.IsChecked = false;
            cb_dataset_file_show.IsChecked = false;
            im_dataset_file_show.Source = null;
            im_dataset_file_show.Visibility = Visibility.Hidden;
            lb_dataset_features.Visibility = Visibility.Hidden;
            tb_dataset_featuretext.Visibility = Visibility.Hidden;
            tb_dataset_file.Visibility = Visibility.Hidden;
            bu_dataset_file.Visibility = Visibility.Hidden;
            cb_dataset_file_link.Visibility = Visibility.Hidden;
            cb_dataset_file_show.Visibility = Visibility.Hidden;
            bu_dataset_browser.Visibility = Visibility.Hidden;

            // The attribute change and delete buttons and the option delete button follow the
            // selection. Option add and change start disabled and are enabled only in the
            // selection-list branch below.
            bool gewaehlt = lb_dataset_attributes.SelectedIndex > -1;
            bu_dataset_attribute_change.IsEnabled = gewaehlt;
            bu_dataset_attribute_delete.IsEnabled = gewaehlt;
            bu_dataset_feature_delete.IsEnabled = gewaehlt;
            bu_dataset_feature_add.IsEnabled = false;
            bu_dataset_feature_change.IsEnabled = false;

            if (gewaehlt)
            {
                string merkmal = lb_dataset_attributes.SelectedValue.ToString();
                string tabelle = la_dataset_table.Content.ToString();
                string attributeId = attribute_id(merkmal, tabelle);
                // Convert.ToString turns a null label into "", so a missing reference behaves like
                // the multi-dataset case and the query runs with an empty reference. A non-empty
                // label loses its ">" and "<" markers.
                string referenz = Convert.ToString(la_dataset_reference.Content);
                if (referenz != "")
                {
                    referenz = referenz.Substring(1, referenz.Length - 2);
                }

                string art;
                string request;
                // The kind is chosen in a fixed order: free text first, then file, otherwise
                // selection list. An attribute reported as both free text and file is therefore
                // treated as free text.
                if (attribute_freitext(merkmal, tabelle))
                {
                    art = "Freitext";
                    tb_dataset_featuretext.Visibility = Visibility.Visible;
                    // Returns the names of this attribute's features linked to the reference. If
                    // several rows match, the last one read stays in the text box.
                    request = "SELECT [Features].[Name] FROM [Features] INNER JOIN [Features_Dataset] ON [Features].[Feature_Id] = [Features_Dataset].[Feature_Id] WHERE [Features].[Attribute_Id] = @attributeId AND [Features_Dataset].[Reference] = @reference";
                }
                else if (attribute_datei(merkmal, tabelle))
                {
                    art = "Datei";
                    tb_dataset_file.Visibility = Visibility.Visible;
                    bu_dataset_file.Visibility = Visibility.Visible;
                    cb_dataset_file_link.Visibility = Visibility.Visible;
                    cb_dataset_file_show.Visibility = Visibility.Visible;
                    tb_dataset_file_id.Text = "";
                    // Finds the file entry by joining Templates on Template_Id = Feature_Id,
                    // limited to features named '*FILE*'. It yields the template id, the file name
                    // and the Owner value that drives the checkboxes.
                    request = "SELECT [Templates].[Template_Id], [Templates].[Name], [Templates].[Owner] FROM [Templates] INNER JOIN [Features] ON [Templates].[Template_Id] = [Features].[Feature_Id] INNER JOIN [Features_Dataset] ON [Features].[Feature_Id] = [Features_Dataset].[Feature_Id] WHERE [Features].[Attribute_Id] = @attributeId AND [Features].[Name] = '*FILE*' AND [Features_Dataset].[Reference] = @reference";
                }
                else
                {
                    art = "Auswahl";
                    lb_dataset_features.Visibility = Visibility.Visible;
                    bu_dataset_feature_add.IsEnabled = true;
                    bu_dataset_feature_change.IsEnabled = true;
                    // Returns every option of the attribute, sorted by name, with a count of its
                    // links to the reference. A count above zero marks the option as already
                    // assigned.
                    request = "SELECT [Features].[Name], (SELECT COUNT(*) FROM [Features_Dataset] WHERE [Features_Dataset].[Feature_Id] = [Features].[Feature_Id] AND [Features_Dataset].[Reference] = @reference) FROM [Features] WHERE [Features].[Attribute_Id] = @attributeId ORDER BY [Features].[Name]";
                }

                string owner = "";
                var connLibQuery = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                try
                {
                    connLibQuery.Open();
                    var connLibcommand = new SqlCommand(request, connLibQuery) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                    // A null attribute id is sent as an empty string, which matches no attribute
                    // rows instead of failing the parameter.
                    connLibcommand.Parameters.AddWithValue("@attributeId", attributeId ?? "");
                    connLibcommand.Parameters.AddWithValue("@reference", referenz);
                    using (var connLibreader = connLibcommand.ExecuteReader())
                    {
                        while (connLibreader.Read())
                        {
                            if (art == "Freitext")
                            {
                                tb_dataset_featuretext.Text = connLibreader[0].ToString();
                            }
                            else if (art == "Datei")
                            {
                                tb_dataset_file_id.Text = connLibreader[0].ToString();
                                tb_dataset_file.Text = connLibreader[1].ToString();
                                owner = connLibreader[2].ToString();
                            }
                            else
                            {
                                // zugeordnete Ausprägungen sind selektiert
                                lb_dataset_features.Items.Add(connLibreader[0].ToString());
                                if (Convert.ToInt32(connLibreader[1]) > 0)
                                {
                                    lb_dataset_features.SelectedItems.Add(connLibreader[0].ToString());
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + request);
                    MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                connLibQuery.Close();
                connLibQuery.Dispose();

                // The file checkboxes are enabled only when a file id was found. Owner "1" checks
                // the link box, "2" checks the show box and displays the image through show_image,
                // and any other value leaves both unchecked.
                if (art == "Datei")
                {
                    cb_dataset_file_link.IsEnabled = tb_dataset_file_id.Text != "";
                    cb_dataset_file_show.IsEnabled = tb_dataset_file_id.Text != "";
                    cb_dataset_file_link.IsChecked = owner == "1";
                    cb_dataset_file_show.IsChecked = owner == "2";
                    if (owner == "2")
                    {
                        show_image(tb_dataset_file_id.Text);
                    }
                }

                // Web-Inhalt bzw. Datei zur Referenz eines einzelnen Datensatzes
                if (art != "Auswahl" && referenz != "")
                {
                    // The browser button appears only for free-text and file attributes, and only
                    // when a single reference is set.
                    bu_dataset_browser.Visibility = Visibility.Visible;
                }
            }

            tb_dataset_featuretext.TextChanged += tb_dataset_featuretext_TextChanged;
            // Set last, after the handler is back, so later user edits and selections are saved
            // again.
            _merkmalAngezeigt = true;
        }

        /// <summary>
        /// Saves the list selection through allocate_dataset_feature, but only once an attribute
        /// has finished loading. This stops the clearing and preselection in
        /// lb_dataset_attributes_SelectionChanged from rewriting the links.
        /// </summary>
        private void lb_dataset_features_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Die selektierten Ausprägungen dem Datensatz zuordnen (nicht beim Laden des Merkmals)
            if (_merkmalAngezeigt)
            {
                allocate_dataset_feature();
            }
        }

        /// <summary>
        /// FeatureId für ein Merkmal und Attribut abfragen
        /// </summary>
        /// <param name="ausp">Merkmal</param>
        /// <param name="merkm">Attribut</param>
        /// <returns></returns>
        private string feature_id(string ausp, string merkm)
        {
            // Returns the feature id of option ausp under attribute merkm in the table named by
            // la_dataset_table. It returns "0" when nothing matches, and the last row read when
            // several do. Because the WHERE clause filters on Attributes columns, features without
            // a matching attribute drop out and the RIGHT JOIN acts like an inner join.
            string retvalue = "0";
            string request;
            var connLibQuery = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            // The connection is opened outside the try, so a connection failure propagates to the
            // caller instead of producing the message box.
            connLibQuery.Open();

            request =
                "SELECT [Features].[Feature_Id] FROM [Attributes] RIGHT JOIN [Features] ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] WHERE [Attributes].[Name] = @merkm and [Attributes].[Table_Name] = @table and [Features].[Name] = @ausp";

            try
            {
                var connLibcommand = new SqlCommand(request, connLibQuery) {CommandTimeout = Convert.ToInt32(_ctimeout)};
                connLibcommand.Parameters.AddWithValue("@merkm", merkm ?? "");
                connLibcommand.Parameters.AddWithValue("@table", Convert.ToString(la_dataset_table.Content));
                // Applies the same apostrophe-to-backtick replacement as the inserts, so names
                // containing apostrophes still match their stored form.
                connLibcommand.Parameters.AddWithValue("@ausp", ausp.Replace("'", "`"));
                using (var connLibreader = connLibcommand.ExecuteReader())
                {
                    while (connLibreader.Read())
                    {
                        retvalue = connLibreader[0].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + request);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
            connLibQuery.Close();
            connLibQuery.Dispose();
            return retvalue;
        }
        /// <summary>
        /// Reacts to a change of reference: hides the overview grid, calls liste_dataset_merkmale
        /// and then updates the reference label.
        /// </summary>
        private void cb_dataset_reference_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            dgr_Dataset_Overview.Visibility = Visibility.Hidden;
            liste_dataset_merkmale();
            // The label changes only when an entry is selected and the file id box does not hold
            // "*". Otherwise it keeps its previous content, and liste_dataset_merkmale has already
            // run with that content.
            if (cb_dataset_reference.SelectedIndex > -1 && tb_dataset_file_id.Text != "*")
            {
                // Wraps the selected record's field value in ">" and "<". The other methods strip
                // these with Substring(1, Length - 2), and an empty label marks the multi-dataset
                // case.
                la_dataset_reference.Content =  ">" + _libraryInfoZoomAxControl.OneSelectedRecordField(cb_dataset_reference.SelectedItem.ToString()) + "<";
            }
        }

        /// <summary>
        /// Saves the free text on every change while the handler is attached. Each keystroke
        /// replaces the stored value with a new feature row and a new id.
        /// </summary>
        private void tb_dataset_featuretext_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty text box is not saved, so clearing the box leaves the previously stored
            // value in the database.
            if (tb_dataset_featuretext.Text != "")
            {
                allocate_dataset_feature();
            }
        }
        /// <summary>
        /// Edits the selected attribute: loads its row, lets the user change it in a Category
        /// dialog and writes the result back. It hides the overview grid first and stops with a
        /// notice when nothing is selected.
        /// </summary>
        private void bu_dataset_attribute_change_Click(object sender, RoutedEventArgs e)
        {
            dgr_Dataset_Overview.Visibility = Visibility.Hidden;
            if (lb_dataset_attributes.SelectedIndex == -1)
            {
                MessageBox.Show(Application.Current.MainWindow,"Bitte wählen Sie ein Merkmal zum Ändern aus.","Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            } 
            // The lookup is by name and table, not by id. Every matching row opens its own dialog
            // and update in turn.
            string request = "SELECT [Name], [Attribute_Id], [Type] FROM [Attributes] WHERE [Name]=@name AND [Table_Name]=@tableName";
            var connLibQuery = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            // Opened outside the try, so a failure here propagates out of the click handler.
            connLibQuery.Open();
            try
            {
                var connLibcommand = new SqlCommand(request, connLibQuery) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                connLibcommand.Parameters.AddWithValue("@name", Convert.ToString(lb_dataset_attributes.SelectedItem));
                connLibcommand.Parameters.AddWithValue("@tableName", Convert.ToString(la_dataset_table.Content));
                using (var connLibreader = connLibcommand.ExecuteReader())
                {
                    while (connLibreader.Read())
                    {
                        // Beschreibung carries the table name and Aktiv carries the attribute
                        // Type. The UPDATE writes both back to Table_Name and Type.
                        var oDefinitions = new DefinitionsInfoCat { Id = connLibreader[1].ToString(), Name = connLibreader[0].ToString(), Beschreibung = la_dataset_table.Content.ToString(), Aktiv = connLibreader[2].ToString() };
                        var attributeWindow = new Category("ATR", Parent as Window, oDefinitions, _ctimeout);
                        if (attributeWindow.ShowDialog() == true)
                        {
                            // A second connection is needed because the first one is still busy
                            // with the open data reader.
                            var connLibQuery0 = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                            request = "UPDATE [Attributes] SET [Name] = @name,[Table_Name] = @tableName, [Type] = @type WHERE [Attribute_Id]=@attributeId";
                            connLibQuery0.Open();
                            try
                            {
                                var mycommand = new SqlCommand(request, connLibQuery0) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                                mycommand.Parameters.AddWithValue("@name", oDefinitions.Name ?? "");
                                mycommand.Parameters.AddWithValue("@tableName", oDefinitions.Beschreibung ?? "");
                                mycommand.Parameters.AddWithValue("@type", oDefinitions.Aktiv ?? "");
                                // The update uses whatever oDefinitions holds after the dialog
                                // closes, keyed by the attribute id read from the database.
                                mycommand.Parameters.AddWithValue("@attributeId", oDefinitions.Id ?? "");
                                mycommand.ExecuteNonQuery();
                                mycommand.Dispose();
                                // Success is logged to the database with status 0; the failure
                                // path below logs status 1.
                                Logging.Log_DB("Merkmal aktualisiert.", "UPDATE", "ATTRIBUTES", oDefinitions.Name, 0, request);
                            }
                            catch (Exception ex)
                            {
                                Logging.Log("Fehler: Merkmal konnte nicht aktualisiert werden: " + ex + " : " + request);
                                Logging.Log_DB("Merkmal konnte nicht aktualisiert werden.", "UPDATE", "ATTRIBUTES", oDefinitions.Name, 1, request);
                                MessageBox.Show(Application.Current.MainWindow, "Merkmal konnte nicht aktualisiert werden: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            connLibQuery0.Close();
                            connLibQuery0.Dispose();
                            liste_dataset_merkmale();
                            // If no reference is selected, SelectedItem is null and this throws.
                            // The outer catch then reports it as a connection error after the
                            // update has already been written.
                            _tmpReferenz = cb_dataset_reference.SelectedItem.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log("ERROR: Can not open connection: " + ex + " : " + request);
                MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            connLibQuery.Close();
            connLibQuery.Dispose();
        }
    }
}

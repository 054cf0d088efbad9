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
        private void allocate_dataset_feature()
        {
            lb_dataset_features.IsEnabled = false;
            var selected = lb_dataset_features.Items;
            var toDelete = lb_dataset_features.SelectedItems;
            if (lb_dataset_attributes.SelectedIndex > -1)
            {
                if (attribute_freitext(lb_dataset_attributes.SelectedValue.ToString(), la_dataset_table.Content.ToString()))
                {
                    string request = "";
                    var connLibQuery = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                    string vtimef = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
                    connLibQuery.Open();

                    if ((string)la_dataset_reference.Content == "")
                    {
                        try
                        {
                            var v = la_dataset_dataset_Copy.Content.ToString();
                            while (v.Length > 0)
                            {
                                vtimef = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
                                string id = v.Substring(0, v.IndexOf(":V:",StringComparison.Ordinal));
                                //Merkmalswert löschen (Freitext)
                                string attributeId = attribute_id(lb_dataset_attributes.SelectedValue.ToString(),
                                    la_dataset_table.Content.ToString());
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
                                request = "INSERT INTO Features (Feature_Id, Attribute_Id, Name) VALUES (@featureId, @attributeId, @name)";
                                var command = new SqlCommand(request, connLibQuery)
                                {
                                    CommandTimeout = Convert.ToInt32(_ctimeout)
                                };
                                command.Parameters.AddWithValue("@featureId", vtimef);
                                command.Parameters.AddWithValue("@attributeId", attributeId);
                                command.Parameters.AddWithValue("@name", tb_dataset_featuretext.Text.Replace("'", "`"));
                                command.ExecuteNonQuery();
                                command.Dispose();
                                Logging.Log_DB("Ausprägung (Freitext) angelegt.", "INSERT", "FEATURES MANY", "", 0, request);
                                //Zuordnung zum Datensatz (Freitext)
                                attributeId = attribute_id(lb_dataset_attributes.SelectedValue.ToString(),
                                    la_dataset_table.Content.ToString());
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
                                request =
                                    "INSERT INTO Features_dataset (Feature_Id, Reference) VALUES (@featureId, @reference)";
                                        //Feature_Id of the new feature id

                                try
                                {
                                    var mycommand = new SqlCommand(request, connLibQuery)
                                    {
                                        CommandTimeout = Convert.ToInt32(_ctimeout)
                                    };
                                    mycommand.Parameters.AddWithValue("@featureId", vtimef);
                                    mycommand.Parameters.AddWithValue("@reference", id);
                                    mycommand.ExecuteNonQuery();
                                    mycommand.Dispose();
                                    Logging.Log_DB("Ausprägungszuordnung angelegt.", "INSERT", "FEATURES_DATASET MANY", "Feature: " + vtimef + " / Dataset: " + id, 0, request);
                                }
                                catch (Exception ex)
                                {
                                    Logging.Log("ERROR: Can not open connection: " + ex + " : " + request);
                                    MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex,
                                        "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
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
                        string reference = la_dataset_reference.Content.ToString().Substring(1,
                            la_dataset_reference.Content.ToString().Length - 2);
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
                            mycommand.Parameters.AddWithValue("@featureId", vtimef);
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
                        request =
                            "DELETE FROM Features_Dataset WHERE Feature_Id IN (SELECT [Features_Dataset].[Feature_Id] FROM [Attributes] RIGHT JOIN  ([Features_Dataset] LEFT JOIN [Features] ON [Features_Dataset].[Feature_Id] = [Features].[Feature_Id]) ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] WHERE ([Attributes].[Attribute_Id] = @attributeId or  [Attributes].[Attribute_Id] IS NULL) and [Features_Dataset].[Reference]=@reference)";
                        var deleteCommand = new SqlCommand(request, connLibQuery)
                        {
                            CommandTimeout = Convert.ToInt32(_ctimeout)
                        };
                        deleteCommand.Parameters.AddWithValue("@attributeId", attributeId);
                        deleteCommand.Parameters.AddWithValue("@reference", reference);
                        deleteCommand.ExecuteNonQuery();
                        deleteCommand.Dispose();
                        Logging.Log_DB("Ausprägungszuordnung gelöscht.", "INSERT", "FEATURES_DATASET", "", 0, request);
                        request =
                            "INSERT INTO Features_Dataset (Feature_Id, Reference) VALUES (@featureId, @reference)";
                                    //Feature_Id of the new feature id
                        try
                        {
                            var mycommand = new SqlCommand(request, connLibQuery)
                            {
                                CommandTimeout = Convert.ToInt32(_ctimeout)
                            };
                            mycommand.Parameters.AddWithValue("@featureId", vtimef);
                            mycommand.Parameters.AddWithValue("@reference", reference);
                            mycommand.ExecuteNonQuery();
                            mycommand.Dispose();
                            Logging.Log_DB("Ausprägungszuordnung angelegt.", "INSERT", "FEATURES_DATASET", "Feature: " + vtimef + " / Dataset: " + la_dataset_reference.Content.ToString().Substring(1,
                                la_dataset_reference.Content.ToString().Length - 2), 0, request);
                        }
                        catch (Exception ex)
                        {
                            Logging.Log("ERROR: Can not open connection: " + ex + " : " + request);
                            MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler",
                                MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                    connLibQuery.Close();
                    connLibQuery.Dispose();
                }
                if (selected.Count > 0)
                {
                    if (toDelete.Count <= 30)
                    {
                        var connLibQuery = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                        connLibQuery.Open();
                        string request = "";
                        if (la_dataset_reference.Content != null)
                        {
                            try
                            {
                                foreach (var item in selected)
                                {
                                    if ((string)la_dataset_reference.Content != "")
                                    {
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
                                foreach (string sele in toDelete)
                                {
                                    foreach (string item in selected)
                                    {
                                        if (sele == item)
                                        {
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
                        MessageBox.Show(Application.Current.MainWindow,
                            "Sie haben derzeit " + toDelete.Count.ToString() + " Ausprägungen selektiert." + "\r" +
                            "Sie können maximal 30 Ausprägungen zuordnen.", "Hinweis", MessageBoxButton.OK,
                            MessageBoxImage.Information);
                    }
                }
            }
            lb_dataset_features.IsEnabled = true;
        }

        /// <summary>
        /// FeatureId für ein Merkmal und Attribut abfragen
        /// </summary>
        /// <param name="ausp">Merkmal</param>
        /// <param name="merkm">Attribut</param>
        /// <returns></returns>
        private string feature_id(string ausp, string merkm)
        {
            string retvalue = "0";
            string request;
            var connLibQuery = new SqlConnection(ConnectionString.ConnectionStringSynedor);
            connLibQuery.Open();

            request =
                "SELECT [Features].[Feature_Id] FROM [Attributes] RIGHT JOIN [Features] ON [Attributes].[Attribute_Id] = [Features].[Attribute_Id] WHERE [Attributes].[Name] = @merkm and [Features].[Name] = @ausp";

            try
            {
                var connLibcommand = new SqlCommand(request, connLibQuery) {CommandTimeout = Convert.ToInt32(_ctimeout)};
                connLibcommand.Parameters.AddWithValue("@merkm", merkm ?? "");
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
        private void cb_dataset_reference_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            dgr_Dataset_Overview.Visibility = Visibility.Hidden;
            liste_dataset_merkmale();
            if (cb_dataset_reference.SelectedIndex > -1 && tb_dataset_file_id.Text != "*")
            {
                la_dataset_reference.Content =  ">" + _libraryInfoZoomAxControl.OneSelectedRecordField(cb_dataset_reference.SelectedItem.ToString()) + "<";
            }
        }

        private void tb_dataset_featuretext_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tb_dataset_featuretext.Text != "")
            {
                allocate_dataset_feature();
            }
        }
        private void bu_dataset_attribute_change_Click(object sender, RoutedEventArgs e)
        {
            dgr_Dataset_Overview.Visibility = Visibility.Hidden;
            if (lb_dataset_attributes.SelectedIndex == -1)
            {
                MessageBox.Show(Application.Current.MainWindow,"Bitte wählen Sie ein Merkmal zum Ändern aus.","Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            } 
            string request = "SELECT [Name], [Attribute_Id], [Type] FROM [Attributes] WHERE [Name]=@name AND [Table_Name]=@tableName";
            var connLibQuery = new SqlConnection(ConnectionString.ConnectionStringSynedor);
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
                        var oDefinitions = new DefinitionsInfoCat { Id = connLibreader[1].ToString(), Name = connLibreader[0].ToString(), Beschreibung = la_dataset_table.Content.ToString(), Aktiv = connLibreader[2].ToString() };
                        var attributeWindow = new Category("ATR", Parent as Window, oDefinitions, _ctimeout);
                        if (attributeWindow.ShowDialog() == true)
                        {
                            var connLibQuery0 = new SqlConnection(ConnectionString.ConnectionStringSynedor);
                            request = "UPDATE [Attributes] SET [Name] = @name,[Table_Name] = @tableName, [Type] = @type WHERE [Attribute_Id]=@attributeId";
                            connLibQuery0.Open();
                            try
                            {
                                var mycommand = new SqlCommand(request, connLibQuery0) { CommandTimeout = Convert.ToInt32(_ctimeout) };
                                mycommand.Parameters.AddWithValue("@name", oDefinitions.Name ?? "");
                                mycommand.Parameters.AddWithValue("@tableName", oDefinitions.Beschreibung ?? "");
                                mycommand.Parameters.AddWithValue("@type", oDefinitions.Aktiv ?? "");
                                mycommand.Parameters.AddWithValue("@attributeId", oDefinitions.Id ?? "");
                                mycommand.ExecuteNonQuery();
                                mycommand.Dispose();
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

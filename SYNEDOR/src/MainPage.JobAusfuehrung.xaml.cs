/*
 * Runs the selected job in test, normal or batch mode, manages categories and shows the columns
 * and statistics of a chosen table. Each job command first looks up the first selected job, swaps
 * in a freshly built InfoZoomAxControl inside the shared Host, and disables the main grid behind a
 * WaitWindow. It then reads the job's type and parameters from the Jobs table into Parameter.txt,
 * runs the job through the control, and adapts the analysis tab to the job type. Category buttons
 * run parameterised INSERT or DELETE statements against Categories and reload the list with
 * Liste_Categories. Table selection fills the column list and four counters from one batched
 * query.
 */
using IZControl;
using SYNEDOR.ViewModels;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Media;

namespace SYNEDOR
{
	/// <summary>
	/// Interaction logic for MainPage.xaml
	/// </summary>
	public partial class MainPage : Page
	{
		/// <summary>
		/// Starten des ausgewählten Jobs im Testmodus
		/// </summary>
		/// <param name="commandParam"></param>
		private void OnTestJobCommandExecuted(object commandParam)
		{
			tableMode = "Job";
			// Flattens every job of every job type and takes the first one marked IsSelected; the
			// result is null when nothing is selected, and then only the control swap and UI reset
			// below take place.
			JobViewModel jobToTest = ((MainPageViewModel)this.DataContext).JobTypes
				.SelectMany(jobType => jobType.Jobs, (jobType, job) => new { jobType, job })
				.Where(d => d.job.IsSelected).Select(d => d.job).FirstOrDefault();

			// The page is greyed here and set back to white on both exit paths, the error return
			// and the normal end.
			Background = Brushes.LightGray;
			gr_dataset.Visibility = Visibility.Hidden;
			la_analyse_table.Content = "";

			WaitWindow ww = new WaitWindow(Parent as Window);
			ww.Show();

			// The old control must be taken out of gr_analyse and disposed before a new one is
			// created, because Host is added to the same panel again below and adding it while it
			// is still a child would fail.
			if (this.gr_analyse.Children.Contains(Host))
			{
				this.gr_analyse.Children.Remove(Host);
				Host.Child.Dispose();
				_libraryInfoZoomAxControl.Dispose();
				System.GC.Collect();
			}

			// The control gets every connection and display setting from ConnectionString plus
			// _xValue and the command timeout _ctimeout, so a settings change only takes effect
			// for controls built after it.
			_libraryInfoZoomAxControl = new InfoZoomAxControl(ConnectionString.ConnectionStringSynedor, ConnectionString.ConnectionStringRepository, ConnectionString.PdiPath, ConnectionString.RegistryPfad, ConnectionString.User, ConnectionString.Password,
				ConnectionString.LowColor, ConnectionString.HighColor, ConnectionString.Repository, ConnectionString.PVersion, ConnectionString.DebugMode, ConnectionString.WorkingDir, _xValue, ConnectionString.Version, _ctimeout);
			Host.Child = _libraryInfoZoomAxControl;

			// Only the test path subscribes GridVisibilityDataset; the start path below wires
			// EditData and AnalysisMode alone.
			_libraryInfoZoomAxControl.GridVisibilityDataset += grid_visibility_dataset;
			_libraryInfoZoomAxControl.EditData += edit_data;
			_libraryInfoZoomAxControl.AnalysisMode += analysis_mode;
			gr_analyse.Children.Add(Host);

			// The main grid stays disabled for the whole run and is enabled again on every exit
			// path of this method.
			this.gr_MainGrid.IsEnabled = false;

			SqlConnection connection = new SqlConnection(ConnectionString.ConnectionStringSynedor);
			if (jobToTest != null)
			{
				string sql = "SELECT Table_Name, Parameter FROM Jobs WHERE Job_Id=@JobId";
				string jobType = "";
				try
				{
					connection.Open();
					SqlCommand command = new SqlCommand(sql, connection);
					// The job id is converted to text for the parameter; Convert.ToString never
					// returns null here, so the fallback is only defensive.
					command.Parameters.AddWithValue("@JobId", Convert.ToString(jobToTest.Id) ?? "");
					// _ctimeout is a string, so a non-numeric value throws here and ends in the
					// catch below with the error message and UI reset.
					command.CommandTimeout = Convert.ToInt32(_ctimeout);
					using (SqlDataReader reader = command.ExecuteReader())
					{
						// Parameter.txt is deleted before any row is read so parameters from an
						// earlier job cannot remain; File.Delete does not throw when the file is
						// absent.
						System.IO.File.Delete(ConnectionString.WorkingDir + "Parameter.txt");
						TextDatei parameter = new TextDatei();
						while (reader.Read())
						{
							// When several rows match, jobType ends up with the Table_Name of the
							// last row; with no rows it stays empty and the job is handled as a
							// non-ETL type.
							jobType = reader[0].ToString();
							if (reader[1].ToString() != "")
							{
								// Only non-empty Parameter values are written, so a job without
								// parameters leaves no Parameter.txt behind.
								parameter.WriteLine(ConnectionString.WorkingDir + "Parameter.txt", 1, reader[1].ToString(), true);
							}
						}
					}
				}
				catch (Exception ex)
				{
					Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);
					System.Windows.MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
					connection.Close();
					connection.Dispose();
					ww.Close();
					this.gr_MainGrid.IsEnabled = true;
					Background = Brushes.White;
					return;
				}
				connection.Close();
				connection.Dispose();

				// ETL jobs need kitchen.bat under PdiPath, every other type passes; e.g. jobType
				// "ETL" without the file gives false | false and shows the PDI message, while
				// "Import" gives true regardless of the file.
				if ((jobType == "ETL" & File.Exists(ConnectionString.PdiPath + "\\kitchen.bat")) | jobType != "ETL")
				{
					// The test run passes "TOP 10 PERCENT" as the row limit, where the normal
					// start passes an empty string, together with today's date plus the current
					// short time as the start stamp.
					string tabelle = _libraryInfoZoomAxControl.Job_Test(jobToTest.Id, jobType, "TOP 10 PERCENT", ConnectionString.Version, DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString(), ConnectionString.Mail);
					// A result of "norule" skips both the UI switch and the completion message.
					if (tabelle != "norule")
					{
						switch (jobType)
						{
							case "ETL":
								// For ETL the overview tab is focused only when the control
								// returned a table name.
								if (tabelle != null)
								{ ti_Uebersicht.Focus(); }
								break;
							case "Import":
								break;
							default:

								// Any type other than ETL and Import is treated as an analysis
								// table: the analysis tab is shown and selected, and its label
								// shows the job type.
								ti_Analyse.Visibility = Visibility.Visible;
								gr_analysis_buttons.Visibility = Visibility.Visible;
								gr_analyse.Visibility = Visibility.Visible;

								tc_Main.SelectedItem = ti_Analyse;
								ti_Analyse.Focus();

								la_analyse_table.Content = jobType;
								break;
						}
						// Only the exact string "Error" leads to the error message; null or any
						// table name counts as success.
						if (tabelle != "Error")
							MessageBox.Show(Application.Current.MainWindow, "Der Job wurde beendet.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
						else
							MessageBox.Show(Application.Current.MainWindow, "Der Job wurde mit Fehlern beendet.\r\rÜberprüfen Sie das Logging.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Error);
					}
				}
				else
				{
					MessageBox.Show(Application.Current.MainWindow, "Sie können den Job nicht starten. PDI ist nicht richtig konfiguriert.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
					// The PDI configuration problem is shown to the user and also written to the
					// database log.
					Logging.Log_DB("Konfiguration PDI.", "ERROR", "SYNEDOR", "PDI", 1, "Sie können den Job nicht starten. PDI ist nicht richtig konfiguriert.");
				}

			}
			ww.Close();
			this.gr_MainGrid.IsEnabled = true;
			Background = Brushes.White;
		}
		/// <summary>
		/// Starten des ausgewählten Jobs
		/// </summary>
		/// <param name="commandParam"></param>
		private void OnStartJobCommandExecuted(object commandParam)
		{
			tableMode = "Job";
			// Same selection rule as the test command: the first selected job across all job
			// types, or null.
			JobViewModel jobToStart = ((MainPageViewModel)this.DataContext).JobTypes
				.SelectMany(jobType => jobType.Jobs, (jobType, job) => new { jobType, job })
				.Where(d => d.job.IsSelected).Select(d => d.job).FirstOrDefault();
			gr_dataset.Visibility = Visibility.Hidden;

			WaitWindow ww = new WaitWindow(Parent as Window);
			ww.Show();

			if (this.gr_analyse.Children.Contains(Host))
			{
				this.gr_analyse.Children.Remove(Host);
				Host.Child.Dispose();
				_libraryInfoZoomAxControl.Dispose();
				System.GC.Collect();
			}

			_libraryInfoZoomAxControl = new InfoZoomAxControl(ConnectionString.ConnectionStringSynedor, ConnectionString.ConnectionStringRepository, ConnectionString.PdiPath, ConnectionString.RegistryPfad, ConnectionString.User, ConnectionString.Password, 
				ConnectionString.LowColor, ConnectionString.HighColor, ConnectionString.Repository, ConnectionString.PVersion, ConnectionString.DebugMode, ConnectionString.WorkingDir, _xValue, ConnectionString.Version,_ctimeout);
			Host.Child = _libraryInfoZoomAxControl;

			// Unlike the test command, GridVisibilityDataset is not subscribed on this path.
			_libraryInfoZoomAxControl.EditData += edit_data;
			_libraryInfoZoomAxControl.AnalysisMode += analysis_mode;

			ImageBrush imageBrushEdit = new ImageBrush();
			imageBrushEdit.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/ID_WRITE_PROTECTION_large.png", UriKind.Absolute));
			// The edit button is reset to the write-protection image with the label Protected for
			// each new control.
			bu_analysis_edit.Background = imageBrushEdit;
			la_analysis_edit_edit.Content = "Protected";

			ImageBrush imageBrushPin = new ImageBrush();
			imageBrushPin.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/pin_2.jpg", UriKind.Absolute));
			// The analysis toggle button is reset to the pin image.
			bu_analysis_tool_toggle_analysis.Background = imageBrushPin;

			gr_analyse.Children.Add(Host);

			this.gr_MainGrid.IsEnabled = false;

			SqlConnection connection = new SqlConnection(ConnectionString.ConnectionStringSynedor);
			if (jobToStart != null)
			{
				string sql = "SELECT Table_Name, Parameter FROM Jobs WHERE Job_Id=@JobId";
				string jobType = "";
				try
				{
					connection.Open();
					SqlCommand command = new SqlCommand(sql, connection);
					// Same lookup as the test command: the job's Table_Name becomes the job type
					// and each non-empty Parameter goes to Parameter.txt.
					command.Parameters.AddWithValue("@JobId", Convert.ToString(jobToStart.Id) ?? "");
					command.CommandTimeout = Convert.ToInt32(_ctimeout);
					using (SqlDataReader reader = command.ExecuteReader())
					{
						System.IO.File.Delete(ConnectionString.WorkingDir + "Parameter.txt");
						TextDatei parameter = new TextDatei();
						while (reader.Read())
						{
							jobType = reader[0].ToString();
							if (reader[1].ToString() != "")
							{
								parameter.WriteLine(ConnectionString.WorkingDir + "Parameter.txt", 1, reader[1].ToString(), true);
							}
						}
					}
				}
				catch (Exception ex)
				{
					Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);
					System.Windows.MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
					connection.Close();
					connection.Dispose();
					ww.Close();
					this.gr_MainGrid.IsEnabled = true;
					// On this error path the grid is enabled again but the background is not
					// touched, since this command never greys it.
					return;
				}
				connection.Close();
				connection.Dispose();

				// ETL jobs require kitchen.bat under PdiPath; every other job type passes this
				// check.
				if ((jobType == "ETL" & File.Exists(ConnectionString.PdiPath + "\\kitchen.bat")) | jobType != "ETL")
				{
					// An empty row limit runs the job on all rows, unlike the ten percent sample
					// of the test command.
					string tabelle = _libraryInfoZoomAxControl.Job_Test(jobToStart.Id, jobType, "", ConnectionString.Version, DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString(), ConnectionString.Mail);
					if (tabelle != "norule")
					{
						switch (jobType)
						{
							case "ETL":
								if (tabelle != null)
								{
									gr_analyse.Visibility = Visibility.Visible;
									gr_analysis_buttons.Visibility = Visibility.Visible;
									ti_Uebersicht.Focus();
								}
								break;
							case "Import":
								// After an import the analysis area is hidden and the table and
								// category lists are reloaded, since the import may have changed
								// them.
								gr_analyse.Visibility = Visibility.Hidden;
								gr_analysis_buttons.Visibility = Visibility.Hidden;
								Liste_Tabellen();
								Liste_Categories();
								break;
							case "Export":
								// Export and Mail hide the analysis area and clear the table label
								// because they produce no table to analyse.
								gr_analyse.Visibility = Visibility.Hidden;
								gr_analysis_buttons.Visibility = Visibility.Hidden;
								la_analyse_table.Content = "";
								break;
							case "Mail":
								gr_analyse.Visibility = Visibility.Hidden;
								gr_analysis_buttons.Visibility = Visibility.Hidden;
								la_analyse_table.Content = "";
								break;
							default:
								gr_analyse.Visibility = Visibility.Visible;
								gr_analysis_buttons.Visibility = Visibility.Visible;

								tc_Main.SelectedItem = ti_Analyse;
								ti_Analyse.Focus();

								la_analyse_table.Content = jobType;
								// For analysis tables the control's state is reset after the tab
								// is selected and labelled.
								_libraryInfoZoomAxControl.Resetall();
								break;
						}
						if (tabelle != "Error")
							MessageBox.Show(Application.Current.MainWindow, "Der Job wurde beendet.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
						else
							MessageBox.Show(Application.Current.MainWindow, "Der Job wurde mit Fehlern beendet.\r\rÜberprüfen Sie das Logging.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Error);
					}
				}
				else
				{
					MessageBox.Show(Application.Current.MainWindow, "Sie können den Job nicht starten. PDI ist nicht richtig konfiguriert.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
					Logging.Log_DB("Konfiguration PDI.", "ERROR", "SYNEDOR", "PDI", 1, "Sie können den Job nicht starten. PDI ist nicht richtig konfiguriert.");
				}
			}

			ww.Close();
			// The grid is re-enabled for every path that reaches here, including the case where no
			// job was selected.
			this.gr_MainGrid.IsEnabled = true;		
		}

		/// <summary>
		/// Starten des ausgewählten Jobs im Batchmodus
		/// </summary>
		/// <param name="commandParam"></param>
		private void OnBatchJobCommandExecuted(object commandParam)
		{
			JobViewModel jobToBatch = ((MainPageViewModel)this.DataContext).JobTypes
				.SelectMany(jobType => jobType.Jobs, (jobType, job) => new { jobType, job })
				.Where(d => d.job.IsSelected).Select(d => d.job).FirstOrDefault();

			gr_dataset.Visibility = Visibility.Hidden;
			// Nothing happens unless the user confirms, because a batch run may change database
			// tables.
			if (System.Windows.MessageBox.Show(Application.Current.MainWindow, "Sie möchten einen Job im Batch-Modus starten.\r\nHierdurch werden ggfs. Änderungen in Datenbanktabellen vorgenommen.\r\nMöchten Sie fortfahren?", "Job im Batchmodus starten", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
			{
				string startDate = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
				Batchdate batchDate = new Batchdate(timeout, _ctimeout);
				// The Batchdate dialog is opened with the current connection and command timeouts
				// and its result is read from DefinitionsInfo.
				batchDate.ShowDialog();
				DefinitionsInfo dtd = batchDate.DefinitionsInfo;
				// An Aktiv value of "nein" cancels the run; otherwise Name becomes the start date,
				// HistoryBasis the connection timeout and HistoryEbene the command timeout.
				if (dtd.Aktiv != "nein")
				{
					startDate = dtd.Name;
					string tStart = dtd.HistoryBasis;
					string cTStart = dtd.HistoryEbene;

					WaitWindow ww = new WaitWindow(Parent as Window);
					ww.Show();

					if (this.gr_analyse.Children.Contains(Host))
					{
						this.gr_analyse.Children.Remove(Host);
						Host.Child.Dispose();
						_libraryInfoZoomAxControl.Dispose();
						System.GC.Collect();
					}
					string csSynedor = ConnectionString.ConnectionStringSynedor;
					string csRepository = ConnectionString.ConnectionStringRepository;

					// Only when the chosen connection timeout differs from timeout are both
					// connection strings rebuilt from the configuration text boxes: the Synedor
					// database with integrated security and the repository with user and password,
					// each ending in the new timeout.
					if (timeout != tStart)
					{
						csSynedor = "Data Source=" + tb_konfiguration_server.Text + ";Initial Catalog=" + tb_konfiguration_db.Text + ";Integrated Security=SSPI;Connection Timeout=" + tStart;
						csRepository = "Data Source=" + tb_konfiguration_server.Text + ";Initial Catalog=" + tb_konfiguration_pdi_repository.Text + ";User ID=" + tb_konfiguration_benutzer.Text + ";Password=" + tb_konfiguration_passwort.Password + ";Connection Timeout=" + tStart;
						Logging.Log_DB("Changed Connection Timeout.", "INFO", "JOB", "SYNEDOR", 0, "Connection Timeout changed from " + timeout + " to " + tStart);
					}
					// cTimeout starts as _ctimeout and is replaced only when the dialog returned a
					// different value, which is also logged.
					string cTimeout = _ctimeout;
					if (_ctimeout != cTStart)
					{
						cTimeout = cTStart;
						Logging.Log_DB("Changed Command Timeout.", "INFO", "JOB", "SYNEDOR", 0, "Command Timeout changed from " + _ctimeout + " to " + cTimeout);
					}

					// The control is built with the possibly rebuilt connection strings but still
					// with _ctimeout; cTimeout is passed only to Start_Batch.
					_libraryInfoZoomAxControl = new InfoZoomAxControl(csSynedor, csRepository, ConnectionString.PdiPath, ConnectionString.RegistryPfad, ConnectionString.User, ConnectionString.Password, 
						ConnectionString.LowColor, ConnectionString.HighColor, ConnectionString.Repository, ConnectionString.PVersion, ConnectionString.DebugMode, ConnectionString.WorkingDir, _xValue, ConnectionString.Version,_ctimeout);
                    Host.Child = _libraryInfoZoomAxControl;
					gr_analyse.Children.Add(Host);
					this.gr_MainGrid.IsEnabled = false;

					if (jobToBatch != null)
					{
						// Start_Batch receives the job id, the chosen start date, the command
						// timeout and both connection strings; it is skipped when no job is
						// selected.
						Start_Batch(jobToBatch.Id, startDate, cTimeout, csSynedor, csRepository);
					}

					ww.Close();
				}
				// The grid is enabled again whether the dialog was confirmed or cancelled.
				this.gr_MainGrid.IsEnabled = true;
			}
		}

		/// <summary>
		/// Selektiert alle Regeln
		/// </summary>
		/// <param name="commandParam"></param>
		private void OnJobSelectAllRulesCommandExecuted(object commandParam)
		{
			// Marks only the rules in UnassignedRules, not rules already assigned.
			foreach (RuleViewModel rvm in ((MainPageViewModel)this.DataContext).UnassignedRules)
			{
				rvm.IsSelected = true;
			}
		}

		/// <summary>
		/// De-Selektiert alle Regeln
		/// </summary>
		/// <param name="commandParam"></param>
		private void OnJobDeselectAllRulesCommandExecuted(object commandParam)
		{
			// Clears the selection of the same UnassignedRules collection.
			foreach (RuleViewModel rvm in ((MainPageViewModel)this.DataContext).UnassignedRules)
			{
				rvm.IsSelected = false;
			}
		}

		/// <summary>
		/// De-Selektiert alle Kategorien
		/// </summary>
		/// <param name="commandParam"></param>
		private void OnJobDeselectAllCategoriesCommandExecuted(object commandParam)
		{
			// Clears IsSelected on every category in the view model.
			foreach (CategoryViewModel cvm in ((MainPageViewModel)this.DataContext).Categories)
			{
				cvm.IsSelected = false;
			}
		}

		/// <summary>
		/// Button: Kategorie erstellen
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void bu_categories_category_add_Click(object sender, RoutedEventArgs e)
		{
			Background = Brushes.LightGray;
			try
			{
                // The dialog is opened in the "CAT" mode; only a true result from ShowDialog leads
                // to an insert.
                Category inputKategorienWindow = new Category("CAT",Parent as Window);
				bool? erg = inputKategorienWindow.ShowDialog();
				if (erg == true)
				{
					DefinitionsInfoCat dicat = inputKategorienWindow.DefinitionsInfoCat;
					// The grid items are cleared before the insert; Liste_Categories below refills
					// them whether or not the insert succeeded.
					dgr_Kategorien_Kategorien.Items.Clear();

					// Eintrag in Kategorien-Tabelle
					string sql;
					SqlConnection connection = new SqlConnection(ConnectionString.ConnectionStringSynedor);
					// The new Cat_Id is the current UTC time formatted as an 18-character digit
					// string, from the year down to ten-thousandths of a second.
					string sqlID = DateTime.UtcNow.ToString("yyyyMMddHHmmssffff");
					sql = "INSERT INTO Categories (Cat_Id, Name, Description, Active) VALUES (@CatId, @Name, @Description, @Active)";
					bool fehler = false;
					// Open sits outside the inner try, so a failed connection is handled by the
					// outer catch with the generic error message and the list is not reloaded.
					connection.Open();
					try
					{
						SqlCommand Command = new SqlCommand(sql, connection);
						Command.Parameters.AddWithValue("@CatId", sqlID);
						Command.Parameters.AddWithValue("@Name", Convert.ToString(dicat.Name) ?? "");
						Command.Parameters.AddWithValue("@Description", Convert.ToString(dicat.Beschreibung) ?? "");
						Command.Parameters.AddWithValue("@Active", Convert.ToString(dicat.Aktiv) ?? "");
						Command.CommandTimeout = Convert.ToInt32(_ctimeout);
						Command.ExecuteNonQuery();
						Command.Dispose();
					}
					catch (Exception ex)
					{
						Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);
						System.Windows.MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
						// fehler suppresses the success message; the connection is still closed
						// and the list reloaded.
						fehler = true;
					}
					connection.Close();
					connection.Dispose();

					if (!fehler)
						MessageBox.Show(Application.Current.MainWindow, "Die Kategorie wurde erstellt.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
					Liste_Categories();
				}
			}
			catch (Exception ec)
			{
				Logging.Log("Operation Error: " + ec);
				MessageBox.Show(Application.Current.MainWindow, "Fehler: " + ec.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
			}

			Background = Brushes.White;
		}

		/// <summary>
		/// Button: Kategorie definieren
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void bu_categories_category_change_Click(object sender, RoutedEventArgs e)
		{
			Background = Brushes.LightGray;
			try
			{
				SelektierteKategorieUmdefinieren();
			}
			catch (Exception ez)
			{
				Logging.Log("Operation Error: " + ez);
				MessageBox.Show(Application.Current.MainWindow, "Fehler: " + ez.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
			}
			Background = Brushes.White;
		}

		/// <summary>
		/// Button: Kategorie löschen
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void bu_categories_category_delete_Click(object sender, RoutedEventArgs e)
		{
			Background = Brushes.LightGray;
			try
			{
				// A SelectedIndex of -1 means no row is selected, so only a hint is shown.
				if (dgr_Kategorien_Kategorien.SelectedIndex == -1)
					MessageBox.Show(Application.Current.MainWindow, "Bitte wählen Sie eine Kategorie zum Löschen aus.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
				else
				{
					DefinitionsInfoCat dic = dgr_Kategorien_Kategorien.SelectedItem as DefinitionsInfoCat;
					// The selected row must be a DefinitionsInfoCat and the user must confirm
					// before anything is deleted.
					if (dic != null && MessageBox.Show("Möchten Sie die Kategorie >" + dic.Name + "< und die Regel-Zuordnungen wirklich löschen?", "Kategorie löschen", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
					{
						string sql;
						SqlConnection connection = new SqlConnection(ConnectionString.ConnectionStringSynedor);
						string sqlID = dic.Id;
						// Both statements run in one batch with the same @CatId, removing the
						// category and all its rule assignments.
						sql = "DELETE FROM Categories WHERE Cat_Id=@CatId; DELETE FROM Rules_Categories WHERE Cat_Id=@CatId";
						bool fehler = false;
						connection.Open();
						try
						{
							SqlCommand Command = new SqlCommand(sql, connection);
							Command.Parameters.AddWithValue("@CatId", sqlID ?? "");
							Command.CommandTimeout = Convert.ToInt32(_ctimeout);
							Command.ExecuteNonQuery();
							Command.Dispose();
						}
						catch (Exception ex)
						{
							Logging.Log("ERROR: Can not open connection: " + ex + " : " + sql);
							System.Windows.MessageBox.Show(Application.Current.MainWindow, "Can not open connection: " + ex, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
							fehler = true;
						}
						connection.Close();
						connection.Dispose();


						// The success message appears only when the batch did not throw; the list
						// is reloaded in either case.
						if (!fehler)
							MessageBox.Show(Application.Current.MainWindow, "Die Kategorie und die Kategorie-Regel-Definitionen der Kategorie wurden gelöscht.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
						Liste_Categories();
					}
				}
			}
			catch (Exception eg)
			{
				Logging.Log("Operation Error: " + eg);
				MessageBox.Show(Application.Current.MainWindow, "Fehler: " + eg.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
			}
			Background = Brushes.White;
		}
		
		#region Tabellen

		/// <summary>
		/// Selektion einer Tabelle: Felder und Statistik der Tabelle anzeigen
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lb_Tabellen_Tabellen_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Fields, values and statistics are cleared first so no data of the previously
			// selected table remains on screen.
			lb_Tabellen_Felder.Items.Clear();
			lb_tabellen_werte.Items.Clear();
			Tabelle_Statistik_leeren();

			bool gewaehlt = lb_Tabellen_Tabellen.SelectedIndex > -1;
			// Logging and Overview can be viewed but not emptied, deleted, given a template or
			// processed with the table tools.
			bool datentabelle = gewaehlt && lb_Tabellen_Tabellen.SelectedValue.ToString() != "Logging" && lb_Tabellen_Tabellen.SelectedValue.ToString() != "Overview";
			bu_table_table_view.IsEnabled = gewaehlt;
			bu_table_table_empty.IsEnabled = datentabelle;
			bu_table_table_delete.IsEnabled = datentabelle;
			bu_table_table_template.IsEnabled = datentabelle;
			lb_table_tools.IsEnabled = datentabelle;
			bu_table_tools.IsEnabled = datentabelle;
			// Calculation on a column stays off until a column of a data table is selected.
			bu_table_column_calculateMA.IsEnabled = false;
			if (!gewaehlt)
				return;

			string tabelle = lb_Tabellen_Tabellen.SelectedValue.ToString();
			string sql = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @table ORDER BY ORDINAL_POSITION";
			SqlConnection conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);
			try
			{
				conn.Open();
				SqlCommand command = new SqlCommand(sql, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
				// The table name goes in as a parameter, so it is compared as a value against
				// INFORMATION_SCHEMA and not put into the SQL text.
				command.Parameters.AddWithValue("@table", tabelle);
				using (SqlDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						lb_Tabellen_Felder.Items.Add(reader[0].ToString());
					}
				}

				// Statistik: Datensätze, Regelverletzungen, Featureeinträge und Analyse-Vorlage der Tabelle
				sql = "SELECT COUNT(*) FROM [" + tabelle.Replace("]", "]]") + "];" +
				      "SELECT COUNT(*) FROM Rule_Dq WHERE Table_Name=@table;" +
				      "SELECT COUNT(*) FROM UID_Feature WHERE Table_Name=@table;" +
				      "SELECT Filename FROM Templates WHERE Type='TableTemplate' AND Table_Name=@table";
				command = new SqlCommand(sql, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
				command.Parameters.AddWithValue("@table", tabelle);
				using (SqlDataReader reader = command.ExecuteReader())
				{
					// The four result sets come back in the batch's order and each is read with
					// Read after NextResult; the first three are COUNT queries and always return
					// one row.
					reader.Read();
					la_Tabellen_Count.Content = "Datensätze: " + reader[0];
					reader.NextResult();
					reader.Read();
					la_Tabellen_Rule_DQ.Content = "Regelverletzungen: " + reader[0];
					reader.NextResult();
					reader.Read();
					la_Tabellen_UID_Feature.Content = "Featureeinträge: " + reader[0];
					reader.NextResult();
					// A table may have no template row, so that label is filled only if the last
					// result set has a row.
					if (reader.Read())
					{
						la_Tabellen_Statistik_Vorlage.Content = "Vorlage: " + reader[0];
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
		}

		/// <summary>
		/// Statistik der Tabelle leeren (Wechsel der Tabelle, gelöschte Tabelle)
		/// </summary>
		private void Tabelle_Statistik_leeren()
		{
			// Clears the four statistic labels and hides the pattern, pattern-group and age labels
			// and charts.
			la_Tabellen_Count.Content = "";
			la_Tabellen_Rule_DQ.Content = "";
			la_Tabellen_UID_Feature.Content = "";
			la_Tabellen_Statistik_Vorlage.Content = "";
			la_Tabellen_Statistik_Pattern.Visibility = Visibility.Hidden;
			la_Tabellen_Statistik_Pattern_Group.Visibility = Visibility.Hidden;
			la_Tabellen_Statistik_Age.Visibility = Visibility.Hidden;
			gr_tables_Chart_Pattern.Visibility = Visibility.Hidden;
			gr_tables_Chart_Pattern_Group.Visibility = Visibility.Hidden;
			gr_tables_Chart_Age.Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Selektion der Attribute einer Tabelle
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lb_Tabellen_Felder_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (lb_Tabellen_Felder.SelectedIndex > -1)
			{
				// The values of the column are listed only when the show-values checkbox is
				// ticked; the charts are drawn for every column selection.
				if (cb_tabellen_werte_anzeigen.IsChecked == true)
				{
					Liste_Werte(lb_Tabellen_Tabellen.SelectedValue.ToString(), lb_Tabellen_Felder.SelectedValue.ToString());
				}
				DrawCharts();
				// Column calculation is enabled only for data tables, not for Logging and
				// Overview.
				if (lb_Tabellen_Tabellen.SelectedValue.ToString() != "Logging" && lb_Tabellen_Tabellen.SelectedValue.ToString() != "Overview")
				{ bu_table_column_calculateMA.IsEnabled = true; }
			}
		}


		#endregion
	}
}

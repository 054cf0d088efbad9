/*
 * Holds the main page's database-related work. It opens the Rule_Dq rows of the selected table in
 * a freshly built analysis control, adds missing columns to five SQL Server tables, runs a batch
 * job through a BackgroundWorker that then ends the application, reads the operating system name
 * and version through WMI, and fills a list box with serial-number entries found in the registry.
 * The click handler rebuilds the hosted control on every call and wires its events to page
 * handlers. DBCheck shares one connection across sequential check-and-alter blocks and reports
 * failures only through its returned string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.Management;
using System.Windows.Interop;
using System.Windows.Threading;
using IZControl;
using Label = System.Windows.Controls.Label;
using ListBox = System.Windows.Controls.ListBox;
using TabControl = System.Windows.Controls.TabControl;
using System.Security.Principal;
using System.Xml.Linq;
using System.Xml.XPath;

namespace SYNEDOR
{
	#region Main

	/// <summary>
	/// Interaktionslogik für MainPage.xaml
	/// </summary>
	public partial class MainPage
	{
		#region Functions

		#region Event Handlers

		/// <summary>
		/// Shows the Rule_Dq rows that belong to the table selected in lb_Tabellen_Tabellen inside
		/// a newly built analysis control. Nothing happens when no table is selected.
		/// </summary>
		private void la_Tabellen_Rule_DQ_Click(object sender, MouseButtonEventArgs e)
		{
			if (lb_Tabellen_Tabellen.SelectedValue == null)
				return;

			// Clears the previous change note and hides the dataset grid before the new control
			// loads, so nothing from the earlier view stays visible.
			la_analyse_changes.Content = "";

			gr_dataset.Visibility = Visibility.Hidden;

			// Wait Window of self defined type
			WaitWindow waitWindow = new WaitWindow(Parent as Window);
			// The wait window stays open for the whole rebuild and load and is closed as the very
			// last step.
			waitWindow.Show();

			// A control left from an earlier click is removed from the grid and disposed together
			// with Host's child before a new one is created. GC.Collect then forces a collection
			// at once instead of waiting for the next one.
			if (gr_analyse.Children.Contains(Host))
			{
				gr_analyse.Children.Remove(Host);
				Host.Child.Dispose();
				_libraryInfoZoomAxControl.Dispose();
				GC.Collect();
			}

			// Each click builds a new control from the shared ConnectionString settings plus
			// _xValue and _ctimeout, so settings changed since the last click take effect.
			_libraryInfoZoomAxControl = new InfoZoomAxControl(
				ConnectionString.ConnectionStringSynedor,
				ConnectionString.ConnectionStringRepository,
				ConnectionString.PdiPath,
				ConnectionString.RegistryPfad,
				ConnectionString.User,
				ConnectionString.Password,
				ConnectionString.LowColor,
				ConnectionString.HighColor,
				ConnectionString.Repository,
				ConnectionString.PVersion,
				ConnectionString.DebugMode,
				ConnectionString.WorkingDir,
				_xValue,
				ConnectionString.Version,
				_ctimeout
			);

			// The control is placed in Host before its events are wired and before Host goes back
			// into gr_analyse.
			Host.Child = _libraryInfoZoomAxControl;

			// These four events send dataset-grid visibility, edit, analysis-mode and table-change
			// notices from the control back to page handlers. They must be attached to every new
			// instance because the previous one was disposed.
			_libraryInfoZoomAxControl.GridVisibilityDataset += grid_visibility_dataset;
			_libraryInfoZoomAxControl.EditData += edit_data;
			_libraryInfoZoomAxControl.AnalysisMode += analysis_mode;
			_libraryInfoZoomAxControl.TableChange += Change;

			// Resets the edit button to the write-protection image and the label Protected on
			// every load.
			var bg = new ImageBrush();
			bg.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Images/ID_WRITE_PROTECTION_large.png"));
			bu_analysis_edit.Background = bg;
			la_analysis_edit_edit.Content = "Protected";

			// Single quotes in the table name are doubled so that the name stays inside the SQL
			// literal. For a table named Cust'Orders the filter becomes [Table_Name] =
			// 'Cust''Orders'.
			var analyse_sqlStmnt = "SELECT * FROM [Rule_Dq] WHERE [Table_Name] = '" +
			                       Convert.ToString(lb_Tabellen_Tabellen.SelectedValue).Replace("'", "''") + "'";

			gr_analyse.Children.Add(Host);

			// A return value of 0 from Tabelle_anzeigen counts as success. Only then are the
			// analysis grid and its buttons shown, the analysis tab focused, the table name
			// displayed and ConnectionString.TableChange stamped with the current time; on any
			// other value these stay as they were.
			if (_libraryInfoZoomAxControl.Tabelle_anzeigen("Rule_Dq", analyse_sqlStmnt) == 0)
			{
				gr_analyse.Visibility = Visibility.Visible;
				gr_analysis_buttons.Visibility = Visibility.Visible;
				ti_Analyse.Focus();
				la_analyse_table.Content = lb_Tabellen_Tabellen.SelectedValue.ToString();
				ConnectionString.TableChange = DateTime.Now;
			}

			// These table buttons are disabled whether or not the load succeeded.
			bu_table_table_view.IsEnabled = false;
			bu_table_table_empty.IsEnabled = false;
     		bu_table_table_delete.IsEnabled = false;
			bu_table_table_template.IsEnabled = false;
			bu_table_column_calculateMA.IsEnabled = false;

			waitWindow.Close();
		}

		#endregion

		#region Database

		#region DB-Check
		
		/// <summary>
		/// Adds missing columns to Rule_Dq, Overview, Rules, Rules_History and Jobs, each in its
		/// own block: read the table's column names from INFORMATION_SCHEMA.COLUMNS, then run an
		/// ALTER TABLE for each column not found. Returns an empty string when every block succeeds
		/// and "Error" when any query or ALTER fails; a failure does not stop the later blocks.
		/// </summary>
		private string DBCheck()
		{
			string result = "";
			// One connection is opened and closed repeatedly through all five blocks. Each Open
			// sits before its try, so a failure to connect throws out of DBCheck instead of
			// setting "Error".
			var conn = new SqlConnection(ConnectionString.ConnectionStringSynedor);

			// Existenz der Spalte xField in Table Rule_Dq prüfen
			var xField = false;

			// The filter is on TABLE_NAME alone, so columns of a same-named table in any schema
			// are counted too.
			const string xField_sqlStr = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'Rule_Dq'";

			conn.Open();

			try
			{
				SqlCommand sql_cmd = new SqlCommand(xField_sqlStr, conn);
				// CommandTimeout is in seconds. _ctimeout goes through Convert.ToInt32, which
				// throws for a value it cannot convert.
				sql_cmd.CommandTimeout = Convert.ToInt32(_ctimeout);
				using (SqlDataReader reader = sql_cmd.ExecuteReader())
				{
					// Xfield in Table Rule_Dq suchen
					while (reader.Read() & !xField)
					{
						// Names are compared upper-cased, so xField, XFIELD and XField all count
						// as present. The loop condition uses & rather than &&, so Read is still
						// called once after the match before the loop ends.
						if (reader[0].ToString().ToUpper() == "XFIELD")
						{
							xField = true;
						}
					}
				}
				// The reader is already disposed at this point; the connection is closed and
				// reopened before any ALTER runs on it.
				conn.Close();
				conn.Open();

				// xField anlegen, falls nicht vorhanden
				if (!xField)
				{
					Logging.Log_DB("xField does not exists.", "INFO", "SYNEDOR", "XFIELD", 0,
						"xField not defined in Table Rule_Dq.");
					// The column is added as nullable, so existing rows get NULL and the ALTER
					// needs no default value.
					const string xField_add_sqlStr = "ALTER TABLE [Rule_Dq] ADD [xField] nvarchar (4000) NULL";

					try
					{
						SqlCommand add_cmd =
							new SqlCommand(xField_add_sqlStr, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
						add_cmd.ExecuteNonQuery();
						add_cmd.Dispose();

						Logging.Log_DB("xField created.", "INFO", "SYNEDOR", "", 0, xField_add_sqlStr);
					}
					catch (Exception e)
					{
						// A failed ALTER is logged with the exception and the statement and sets
						// the result to "Error". Control then moves on to the next table.
						Logging.Log_DB("ERROR: Can not create xField.", "ERROR", "SYNEDOR", "", 1,
							e + " : " + xField_add_sqlStr);
						result = "Error";
					}
				}
			}
			catch (Exception e)
			{
				// Besides a failed open, this catch also receives failures of the column query
				// itself.
				Logging.Log("ERROR: Can not open connection: " + e + " : " + xField_sqlStr);
				result = "Error";
			}
			conn.Close();

			// Existenz der Spalte xField in Table Overview prüfen
			xField = false;

			// Repeats the Rule_Dq check for Overview with the same column definition.
			const string xField2_sqlStr = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'Overview'";

			conn.Open();

			try
			{
				SqlCommand sql_cmd = new SqlCommand(xField2_sqlStr, conn);
				sql_cmd.CommandTimeout = Convert.ToInt32(_ctimeout);
				using (SqlDataReader reader = sql_cmd.ExecuteReader())
				{
					// Xfield in Table Overview suchen
					while (reader.Read() & !xField)
					{
						if (reader[0].ToString().ToUpper() == "XFIELD")
						{
							xField = true;
						}
					}
				}
				conn.Close();
				conn.Open();

				// xField anlegen, falls nicht vorhanden
				if (!xField)
				{
					Logging.Log_DB("xField does not exists.", "INFO", "SYNEDOR", "XFIELD", 0,
						"xField not defined in Table Overview.");
					const string xField2_add_sqlStr = "ALTER TABLE [Overview] ADD [xField] nvarchar (4000) NULL";

					try
					{
						SqlCommand add_cmd =
							new SqlCommand(xField2_add_sqlStr, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
						add_cmd.ExecuteNonQuery();
						add_cmd.Dispose();

						Logging.Log_DB("xField created.", "INFO", "SYNEDOR", "", 0, xField2_add_sqlStr);
					}
					catch (Exception e)
					{
						Logging.Log_DB("ERROR: Can not create xField.", "ERROR", "SYNEDOR", "", 1,
							e + " : " + xField2_add_sqlStr);
						result = "Error";
					}
				}
			}
			catch (Exception e)
			{
				Logging.Log("ERROR: Can not open connection: " + e + " : " + xField2_sqlStr);
				result = "Error";
			}
			conn.Close();

			// Existenz der Spalten Dependent_Rule, Order und Dist_List in Table Rules prüfen
			var dependent_Rule = false;
			var order = false;
			var dist_list = false;

			// Rules needs three columns, so this loop reads every row instead of stopping at the
			// first match.
			const string rules_sqlStr = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'Rules'";

			conn.Open();

			try
			{
				SqlCommand sql_cmd = new SqlCommand(rules_sqlStr, conn);
				sql_cmd.CommandTimeout = Convert.ToInt32(_ctimeout);
				using (SqlDataReader reader = sql_cmd.ExecuteReader())
				{
					// Dependent_Rule, Order and Dist_List in Table Rules suchen
					while (reader.Read())
					{
						if (reader[0].ToString().ToUpper() == "DEPENDENT_RULE")
						{
							dependent_Rule = true;
						}
						if (reader[0].ToString().ToUpper() == "ORDER")
						{
							order = true;
						}
						if (reader[0].ToString().ToUpper() == "DIST_LIST")
						{
							dist_list = true;
						}
					}
				}
				conn.Close();
				conn.Open();

				// Dependent_Rule anlegen, falls nicht vorhanden
				if (!dependent_Rule)
				{
					Logging.Log_DB("Field Dependent_Rule does not exists in Table Rules.", "INFO", "SYNEDOR",
						"Dependent_Rules", 0, "Field Dependent_Rule not defined in Table Rules.");
					// Each of the three ALTERs has its own try, so failing to add one column still
					// lets the other two be attempted.
					const string dependent_Rule_sqlStr = "ALTER TABLE [Rules] ADD [Dependent_Rule] nvarchar (18) NULL";

					try
					{
						SqlCommand add_cmd =
							new SqlCommand(dependent_Rule_sqlStr, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
						add_cmd.ExecuteNonQuery();
						add_cmd.Dispose();

						Logging.Log_DB("Dependent_Rule created.", "INFO", "SYNEDOR", "", 0, dependent_Rule_sqlStr);
					}
					catch (Exception e)
					{
						Logging.Log_DB("ERROR: Can not create Dependent_Rule.", "ERROR", "SYNEDOR", "", 1,
							e + " : " + dependent_Rule_sqlStr);
						result = "Error";
					}
				}

				// Order anlegen, falls nicht vorhanden
				if (!order)
				{
					Logging.Log_DB("Field Order does not exists in Table Rules.", "INFO", "SYNEDOR", "Order_Rules", 0,
						"Field Order not defined in Table Rules.");
					const string order_sqlStr = "ALTER TABLE [Rules] ADD [Order] int NULL";

					try
					{
						SqlCommand add_cmd =
							new SqlCommand(order_sqlStr, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
						add_cmd.ExecuteNonQuery();
						add_cmd.Dispose();

						Logging.Log_DB("Order created.", "INFO", "SYNEDOR", "", 0, order_sqlStr);
					}
					catch (Exception e)
					{
						Logging.Log_DB("ERROR: Can not create Order.", "ERROR", "SYNEDOR", "", 1,
							e + " : " + order_sqlStr);
						result = "Error";
					}
				}

				// Dist_List anlegen, falls nicht vorhanden
				if (!dist_list)
				{
					Logging.Log_DB("Field Dist_List does not exists in Table Rules.", "INFO", "SYNEDOR", "Dist_List_Rules", 0,
						"Field Dist_List not defined in Table Rules.");
					const string dist_list_sqlStr = "ALTER TABLE [Rules] ADD [Dist_List] nvarchar (3) NULL";

					try
					{
						SqlCommand add_cmd =
							new SqlCommand(dist_list_sqlStr, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
						add_cmd.ExecuteNonQuery();
						add_cmd.Dispose();

						Logging.Log_DB("Dist_List created.", "INFO", "SYNEDOR", "", 0, dist_list_sqlStr);
					}
					catch (Exception e)
					{
						Logging.Log_DB("ERROR: Can not create Dist_List.", "ERROR", "SYNEDOR", "", 1,
							e + " : " + dist_list_sqlStr);
						result = "Error";
					}
				}
			}
			catch (Exception e)
			{
				Logging.Log("ERROR: Can not open connection: " + e + " : " + rules_sqlStr);
				result = "Error";
			}
			conn.Close();

			// Existenz der Spalten Dependent_Rule und Dist_List in Table Rules_History prüfen
			dependent_Rule = false;
			dist_list = false;

			// Rules_History gets the same Dependent_Rule and Dist_List definitions as Rules,
			// nvarchar(18) and nvarchar(3), but no Order column.
			const string rules_history_sqlStr = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'Rules_History'";

			conn.Open();

			try
			{
				SqlCommand sql_cmd = new SqlCommand(rules_history_sqlStr, conn);
				sql_cmd.CommandTimeout = Convert.ToInt32(_ctimeout);
				using (SqlDataReader reader = sql_cmd.ExecuteReader())
				{
					// Dependent_Rule and Dist_List in Table Rules_History suchen
					while (reader.Read())
					{
						if (reader[0].ToString().ToUpper() == "DEPENDENT_RULE")
						{
							dependent_Rule = true;
						}
						if (reader[0].ToString().ToUpper() == "DIST_LIST")
						{
							dist_list = true;
						}
					}
				}
				conn.Close();
				conn.Open();

				// Dependent_Rule anlegen, falls nicht vorhanden
				if (!dependent_Rule)
				{
					Logging.Log_DB("Field Dependent_Rule does not exists in Table Rules_History.", "INFO", "SYNEDOR",
						"Dependent_Rules", 0, "Field Dependent_Rule not defined in Table Rules_History.");
					const string dependent_Rule_sqlStr = "ALTER TABLE [Rules_History] ADD [Dependent_Rule] nvarchar (18) NULL";

					try
					{
						SqlCommand add_cmd =
							new SqlCommand(dependent_Rule_sqlStr, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
						add_cmd.ExecuteNonQuery();
						add_cmd.Dispose();

						Logging.Log_DB("Dependent_Rule created.", "INFO", "SYNEDOR", "", 0, dependent_Rule_sqlStr);
					}
					catch (Exception e)
					{
						Logging.Log_DB("ERROR: Can not create Dependent_Rule.", "ERROR", "SYNEDOR", "", 1,
							e + " : " + dependent_Rule_sqlStr);
						result = "Error";
					}
				}

				// Dist_List anlegen, falls nicht vorhanden
				if (!dist_list)
				{
					Logging.Log_DB("Field Dist_List does not exists in Table Rules_History.", "INFO", "SYNEDOR", "Dist_List_Rules", 0,
						"Field Dist_List not defined in Table Rules_History.");
					const string dist_list_sqlStr = "ALTER TABLE [Rules_History] ADD [Dist_List] nvarchar (3) NULL";

					try
					{
						SqlCommand add_cmd =
							new SqlCommand(dist_list_sqlStr, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
						add_cmd.ExecuteNonQuery();
						add_cmd.Dispose();

						Logging.Log_DB("Dist_List created.", "INFO", "SYNEDOR", "", 0, dist_list_sqlStr);
					}
					catch (Exception e)
					{
						Logging.Log_DB("ERROR: Can not create Dist_List.", "ERROR", "SYNEDOR", "", 1,
							e + " : " + dist_list_sqlStr);
						result = "Error";
					}
				}
			}
			catch (Exception e)
			{
				Logging.Log("ERROR: Can not open connection: " + e + " : " + rules_history_sqlStr);
				result = "Error";
			}
			conn.Close();

			// Existenz der Spalte Value_Create und Index_Create in Table Jobs prüfen
			bool value_create = false;
			bool index_create = false;

			// Jobs gets Value_Create and Index_Create, both as nullable nvarchar(10).
			const string jobs_sqlStr = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'Jobs'";

			conn.Open();

			try
			{
				SqlCommand sql_cmd = new SqlCommand(jobs_sqlStr, conn);
				sql_cmd.CommandTimeout = Convert.ToInt32(_ctimeout);
				using (SqlDataReader reader = sql_cmd.ExecuteReader())
				{
					// Value_Create and Index_Create in Table Jobs suchen
					while (reader.Read())
					{
						if (reader[0].ToString().ToUpper() == "VALUE_CREATE")
						{
							value_create = true;
						}
						if (reader[0].ToString().ToUpper() == "INDEX_CREATE")
						{
							index_create = true;
						}
					}
				}
				conn.Close();
				conn.Open();

				// Value_Create anlegen, falls nicht vorhanden
				if (!value_create)
				{
					Logging.Log_DB("Field Value_Create does not exists in Table Jobs.", "INFO", "SYNEDOR", "Value_Create", 0,
						"Field Value_Create not defined in Table Jobs.");
					const string value_create_sqlStr = "ALTER TABLE [Jobs] ADD [Value_Create] nvarchar (10) NULL";

					try
					{
						SqlCommand add_cmd =
							new SqlCommand(value_create_sqlStr, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
						add_cmd.ExecuteNonQuery();
						add_cmd.Dispose();

						Logging.Log_DB("Value_Create created.", "INFO", "SYNEDOR", "", 0, value_create_sqlStr);
					}
					catch (Exception e)
					{
						Logging.Log_DB("ERROR: Can not create Value_Create.", "ERROR", "SYNEDOR", "", 1,
							e + " : " + value_create_sqlStr);
						result = "Error";
					}
				}

				// Index_Create anlegen, falls nicht vorhanden
				if (!index_create)
				{
					Logging.Log_DB("Field Index_Create does not exists in Table Jobs.", "INFO", "SYNEDOR", "Index_Create", 0,
						"Field Index_Create not defined in Table Jobs.");
					const string index_create_sqlStr = "ALTER TABLE [Jobs] ADD [Index_Create] nvarchar (10) NULL";

					try
					{
						SqlCommand add_cmd =
							new SqlCommand(index_create_sqlStr, conn) { CommandTimeout = Convert.ToInt32(_ctimeout) };
						add_cmd.ExecuteNonQuery();
						add_cmd.Dispose();

						Logging.Log_DB("Index_Create created.", "INFO", "SYNEDOR", "", 0, index_create_sqlStr);
					}
					catch (Exception e)
					{
						Logging.Log_DB("ERROR: Can not create Index_Create.", "ERROR", "SYNEDOR", "", 1,
							e + " : " + index_create_sqlStr);
						result = "Error";
					}
				}
			}
			catch (Exception e)
			{
				Logging.Log("ERROR: Can not open connection: " + e + " : " + jobs_sqlStr);
				result = "Error";
			}
			conn.Close();

			return result;
		}

		#endregion

		#endregion

		/// <summary>
		/// Runs on the worker's thread but only queues Start_Batch on the page's dispatcher with
		/// BeginInvoke and then returns at once, so Start_Batch itself runs on the UI thread. Its
		/// date argument is today's short date and the current short time, joined by a space. The
		/// other arguments are _job, _ctimeout and both connection strings.
		/// </summary>
		private void worker_DoWork(object sender, DoWorkEventArgs e)
		{
			Dispatcher.BeginInvoke((ThreadStart)(() => Start_Batch(_job, DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString(), _ctimeout, ConnectionString.ConnectionStringSynedor, ConnectionString.ConnectionStringRepository)));
		}

		/// <summary>
		/// Logs the end of the batch job under _job and then shuts down the whole application, so
		/// reaching this handler ends the process.
		/// </summary>
		private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			Logging.Log_DB("Job im Batch-Modus beendet.", "INFO", "BATCH", _job, 0, "");

			Application.Current.Shutdown();
		}

		#region GetVersionString

		/// <summary>
		/// Queries WMI's Win32_OperatingSystem and joins the part of its Name before the first '|'
		/// with its Version. With Name "A|B|C" and Version "V" the result is "A V". If several
		/// instances are returned, the last one wins.
		/// </summary>
		public string GetVersionString()
		{
			string name = "unknown", version = "unknown";
			using (var osInfo = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem").Get().GetEnumerator())
			{
				while (osInfo.MoveNext())
				{
					var os = osInfo.Current;
					name = os["name"].ToString();
					version = os["version"].ToString();
				}
			}
			// Name must contain '|'. When it does not, or when no instance was returned and name
			// is still "unknown", IndexOf gives -1 and Substring throws
			// ArgumentOutOfRangeException.
			version = name.Substring(0, name.IndexOf("|")) + " " + version;

			return version;
		}

		#endregion

		#region GetIzLizenzen

		/// <summary>
		/// Refills lb_IZ_Lizenzen with one text entry per serial number found under ten registry
		/// roots and fifteen version strings, 150 key paths in all. Each entry has the form serial
		/// (version name), optionally followed by " inaktiv". An entry already in the list is not
		/// added a second time.
		/// </summary>
		public void GetIzLizenzen()
		{
			// reg_pfad and reg_pfad_Name are parallel arrays: the name at an index labels entries
			// from the root at the same index. Roots 0, 7 and 8 share one name and roots 1 and 9
			// share another, so the same serial and version found under such roots ends up as a
			// single list entry.
			var reg_pfad = new string[10];
			var reg_pfad_Name = new string[10];

			reg_pfad[0] = "HKEY_LOCAL_MACHINE\\SOFTWARE\\humanIT\\InfoZoom 64-Bit\\";
			reg_pfad_Name[0] = "InfoZoom 64";
			reg_pfad[1] = "HKEY_LOCAL_MACHINE\\SOFTWARE\\humanIT\\InfoZoom\\";
			reg_pfad_Name[1] = "InfoZoom";
			reg_pfad[2] = "HKEY_LOCAL_MACHINE\\SOFTWARE\\humanIT\\proALPHA Analyzer\\";
			reg_pfad_Name[2] = "pA-Analyzer";
			reg_pfad[3] = "HKEY_LOCAL_MACHINE\\SOFTWARE\\humanIT\\InfoZoom OEM Edition\\";
			reg_pfad_Name[3] = "InfoZoom-OEM";
			reg_pfad[4] = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\humanIT\\InfoZoom Protected\\";
			reg_pfad_Name[4] = "InfoZoom Protected";
			reg_pfad[5] = "HKEY_LOCAL_MACHINE\\SOFTWARE\\humanIT\\InfoZoom Enterprise\\";
			reg_pfad_Name[5] = "InfoZoom Enterprise";
			reg_pfad[6] = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\humanIT\\InfoZoom OEM Protected\\";
			reg_pfad_Name[6] = "InfoZoom OEM Protected";
			reg_pfad[7] = "HKEY_LOCAL_MACHINE\\SOFTWARE\\humanIT\\InfoZoom 64-Bit Protected\\";
			reg_pfad_Name[7] = "InfoZoom 64";
			reg_pfad[8] = "HKEY_LOCAL_MACHINE\\SOFTWARE\\humanIT\\InfoZoom 64-Bit Enterprise\\";
			reg_pfad_Name[8] = "InfoZoom 64";
			reg_pfad[9] = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\humanIT\\InfoZoom\\";
			reg_pfad_Name[9] = "InfoZoom";

			// Version strings are appended to each root as subkey names, so they must match the
			// registry key names exactly, for example "8.10" and not "8.1".
			var versionen = new string[] {"7.0", "8.0", "8.10", "8.20", "8.30", "9.0", "9.10", "9.20", "9.30", "9.40", "9.50", "9.60", "9.70", "9.80", "9.90"};

			var schluessel = "";

			lb_IZ_Lizenzen.Items.Clear();

			var izLizenz = "";

			for (var pfad = 0; pfad <= reg_pfad.GetUpperBound(0); pfad++)
			{
				for (var ver = 0; ver <= versionen.GetUpperBound(0); ver++)
				{
					var serialNoPfad = reg_pfad[pfad] + versionen[ver] + "\\SerialNo";
					var activateCodePfad = reg_pfad[pfad] + versionen[ver] + "\\ActivateCode";
					var izPfad = reg_pfad[pfad] + versionen[ver];
					// Registry.GetValue returns null when the key does not exist, so a missing key
					// and a missing value both show up as null.
					var serialno = (string) Registry.GetValue(serialNoPfad, schluessel, null);
					var activateCode = (string) Registry.GetValue(activateCodePfad, schluessel, null);
					var izInstall = (string) Registry.GetValue(izPfad, "Install Location", null);

					// First case: roots whose path contains Protected, and versions 9.40 to 9.90
					// under any root. These are listed only when the version key has an Install
					// Location value, and they never get the inaktiv suffix.
					if (serialNoPfad.Contains("Protected") | versionen[ver] == "9.40" | versionen[ver] == "9.50" | versionen[ver] == "9.60" | versionen[ver] == "9.70" | versionen[ver] == "9.80" | versionen[ver] == "9.90")
					{
						if (izInstall != null)
						{
							// An empty SerialNo is shown as the placeholder string. A null
							// SerialNo is not replaced, so the entry then starts with " ("
							// followed by version and name.
							if (serialno == "")
							{
								serialno = "XXXXX-XXXXX-XXXXX-XXXXX-XXXXX";
							}

							izLizenz = serialno + " (" + versionen[ver] + " " + reg_pfad_Name[pfad] + ")";
							if (!lb_IZ_Lizenzen.Items.Contains(izLizenz))
							{
								lb_IZ_Lizenzen.Items.Add(izLizenz);
							}
						}
					}
					else if (serialno != null & serialno != "")
					{
						// Second case: older versions under the remaining roots, listed only when
						// SerialNo is non-empty. An activation code missing from
						// HKEY_LOCAL_MACHINE is looked up again at the same path under
						// HKEY_CURRENT_USER.
						if (activateCode == "" | activateCode == null)
						{
							activateCodePfad = activateCodePfad.Replace("HKEY_LOCAL_MACHINE", "HKEY_CURRENT_USER");
							activateCode = (string) Registry.GetValue(activateCodePfad, schluessel, null);
						}

						izLizenz = serialno + " (" + versionen[ver] + " " + reg_pfad_Name[pfad] + ")";
						// An entry that still lacks an activation code after both lookups is
						// marked inaktiv unless its root path contains one of the three excluded
						// markers. For example, serial S under version 8.0 of root 1, with no code
						// anywhere, becomes "S (8.0 N) inaktiv", where N is reg_pfad_Name[1].
						if ((activateCode == "" | activateCode == null) & !reg_pfad[pfad].Contains("proALPHA Analyzer") & !reg_pfad[pfad].Contains("OEM") & !reg_pfad[pfad].Contains("Protected"))
						{
							izLizenz = izLizenz + " inaktiv";
						}
						if (!lb_IZ_Lizenzen.Items.Contains(izLizenz))
						{
							lb_IZ_Lizenzen.Items.Add(izLizenz);
						}
					}
				}
			}
		}

		#endregion

		#endregion
	}

	#endregion
}

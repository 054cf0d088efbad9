/*
 * Dialog for creating or editing a category, attribute (Merkmal) or Ausprägung record, with the
 * mode chosen by the first three characters of the type string (CAT, ATR, FEA, FEC). The
 * four-argument constructor edits a passed DefinitionsInfoCat; the two-argument one starts a new
 * one. Both relabel and hide controls by type. The action button validates the input and checks
 * the database for duplicates. It then writes the values back into DefinitionsInfoCat and closes
 * with DialogResult true, which tells the caller to read that property.
 */
using System;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;

namespace SYNEDOR {
  /// <summary>Eingabe Kategorien / Ausprägungen </summary>

  /// <param name="Typ"> CAT_Tabelle / CAT_Attribut / ATR_Tabelle / ATR_Attribut / FEA_Tabelle--Kategorie / FEC_Tabelle--Ausprägung</param>
  /// <param name="Owner">Window</param>
  public partial class Category {
    /// <summary>
    /// The first three characters select the mode, so the string must have at least three; for new
    /// ATR and for FEA the text from index 4 on is used as table name or attribute id, e.g.
    /// "ATR_Kunden" yields "Kunden".
    /// </summary>
    public string Typ;
    /// <summary>
    /// Parsed with Convert.ToInt32 for every duplicate query; only the edit constructor sets it, so
    /// in new mode it stays null, which converts to 0, meaning no command timeout limit.
    /// </summary>
    private string _ctimeout;
    /// <summary>
    /// Stays "nein" until Window_Loaded finishes, so the checkbox handlers do not clear each other
    /// while the constructors and Window_Loaded set the initial checked states.
    /// </summary>
    private string _da = "nein";
    private readonly EditierModus _modus;

    /// <summary>
    /// Edit mode: labels are set here, but name and description for most types are filled in
    /// Window_Loaded, which also replaces the button text with "Ändern".
    /// </summary>
    public Category(string typ, Window owner, DefinitionsInfoCat definitionsInfoCat, string ctimeout) {
      InitializeComponent();

      Owner = owner;

      _modus = EditierModus.Ändern;

      _ctimeout = ctimeout;

      DefinitionsInfoCat = definitionsInfoCat;

      Typ = typ;

      // A prefix matching no case leaves the XAML defaults, and the action button then does
      // nothing.
      string teiltext = Typ.Substring(0, 3);
      switch (teiltext) {
        //CAT
        case "CAT":
          bu_Kategorie_Aktion.Content = "Kategorie ändern";
          cb_Kategorie_File.Visibility = Visibility.Hidden;
          break;

        //ATR
        case "ATR":
          bu_Kategorie_Aktion.Content = "Merkmal ändern";
          la_Kategorie_Beschreibung.Content = "Tabelle";
          tb_Kategorie_Beschreibung.Text = definitionsInfoCat.Beschreibung;
          tb_Kategorie_Beschreibung.IsEnabled = false;
          cb_Kategorie_File.Visibility = Visibility.Hidden;
          cb_Kategorie_Active.Content = "Freitext";
          cb_Kategorie_Active.IsEnabled = false;
          // Aktiv holds "true", "false" or "File" and is split onto the two checkboxes; Freitext
          // is disabled, so the attribute kind cannot be changed when editing.
          if (definitionsInfoCat.Aktiv == "true") {
            cb_Kategorie_Active.IsChecked = true;
          } else {
            cb_Kategorie_Active.IsChecked = false;
          }
          // The File box is hidden here but still carries the stored state, so the action click
          // writes "File" back unchanged.
          cb_Kategorie_File.IsChecked = definitionsInfoCat.Aktiv == "File";

          tb_Kategorie.Header = "Merkmal";
          wi_category.Title = "Merkmale";
          break;

        //FEA
        case "FEA":
          bu_Kategorie_Aktion.Content = "Ausprägung erstellen";
          la_Kategorie_Beschreibung.Visibility = Visibility.Hidden;
          cb_Kategorie_Active.Visibility = Visibility.Hidden;
          tb_Kategorie_Beschreibung.Visibility = Visibility.Hidden;
          cb_Kategorie_File.Visibility = Visibility.Hidden;

          tb_Kategorie.Header = "Ausprägung";
          wi_category.Title = "Ausprägung";
          break;

        //FEC
        case "FEC":
          bu_Kategorie_Aktion.Content = "Ausprägung umdefinieren";
          la_Kategorie_Name.Content = "Ausprägung";
          // Name is prefilled here as well; Window_Loaded sets it again from the same object.
          tb_Kategorie_Name.Text = definitionsInfoCat.Name;
          la_Kategorie_Beschreibung.Visibility = Visibility.Hidden;
          cb_Kategorie_Active.Visibility = Visibility.Hidden;
          tb_Kategorie_Beschreibung.Visibility = Visibility.Hidden;
          cb_Kategorie_File.Visibility = Visibility.Hidden;

          tb_Kategorie.Header = "Ausprägung";
          wi_category.Title = "Ausprägung";
          break;
      }
    }

    /// <summary>
    /// New mode: a fresh DefinitionsInfoCat is created, and there is no FEC case, so FEC can only
    /// be used with the edit constructor.
    /// </summary>
    public Category(string typ, Window owner) {
      InitializeComponent();

      Owner = owner;

      _modus = EditierModus.Neu;

      DefinitionsInfoCat = new DefinitionsInfoCat();


      Typ = typ;

      string teiltext = Typ.Substring(0, 3);
      switch (teiltext) {
        //CAT
        case "CAT":
          bu_Kategorie_Aktion.Content = "Kategorie erstellen";
          cb_Kategorie_File.Visibility = Visibility.Hidden;
          break;

        //ATR
        case "ATR":
          bu_Kategorie_Aktion.Content = "Merkmal erstellen";
          la_Kategorie_Beschreibung.Content = "Tabelle";
          // Shows the table name from the type string and locks it, since the attribute is created
          // for that table.
          tb_Kategorie_Beschreibung.Text = Typ.Substring(4, (Typ.Length - 4));
          tb_Kategorie_Beschreibung.IsEnabled = false;
          cb_Kategorie_Active.Content = "Freitext";
          cb_Kategorie_Active.IsChecked = false;
          cb_Kategorie_File.IsChecked = false;

          tb_Kategorie.Header = "Merkmal";
          wi_category.Title = "Merkmale";
          break;

        //FEA
        case "FEA":
          bu_Kategorie_Aktion.Content = "Ausprägung erstellen";
          la_Kategorie_Beschreibung.Visibility = Visibility.Hidden;
          cb_Kategorie_Active.Visibility = Visibility.Hidden;
          tb_Kategorie_Beschreibung.Visibility = Visibility.Hidden;
          cb_Kategorie_File.Visibility = Visibility.Hidden;

          tb_Kategorie.Header = "Ausprägung";
          wi_category.Title = "Ausprägung";
          break;
      }
    }

    /// <summary>
    /// Result object for the caller; it is only assigned in the constructors and filled by the
    /// action button.
    /// </summary>
    public DefinitionsInfoCat DefinitionsInfoCat { get; private set; }

    /// <summary>
    /// In edit mode copies name, description and the Freitext state into the controls for every
    /// type, then arms the checkbox handlers by setting _da.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e) {

      if (_modus == EditierModus.Ändern) {
        tb_Kategorie_Name.Text = DefinitionsInfoCat.Name;
        tb_Kategorie_Beschreibung.Text = DefinitionsInfoCat.Beschreibung;

        if (DefinitionsInfoCat.Aktiv == "true") {
          cb_Kategorie_Active.IsChecked = true;
        } else {
          cb_Kategorie_Active.IsChecked = false;
        }

        bu_Kategorie_Aktion.Content = "Ändern";
      }
      _da = "ja";
    }




    /// <summary>
    /// Closing with DialogResult false tells the caller to ignore DefinitionsInfoCat.
    /// </summary>
    private void bu_Kategorie_Abbrechen_Click(object sender, RoutedEventArgs e) {
      DialogResult = false;
      Close();
    }

    /// <summary>
    /// Each type validates the input; any failure shows a message and returns with the dialog still
    /// open, and only full success writes back and closes with DialogResult true.
    /// </summary>
    private void bu_Kategorie_Aktion_Click(object sender, RoutedEventArgs e) {
      string teiltext = Typ.Substring(0, 3);
      switch (teiltext) {
        //CAT
        case "CAT":
          if (tb_Kategorie_Name.Text.Trim().Length < 5) {
            MessageBox.Show("Der Name der Kategorie muss mindestens aus 5 Zeichen bestehen." + "\r\n" + "Bitte geben Sie einen anderen Namen ein.");
            return;
          }

          if (category_pruefen(tb_Kategorie_Name.Text)) {
            MessageBox.Show("Die Kategorie existiert bereits." + "\r\n" + "Bitte geben Sie einen anderen Namen ein.");
            return;
          }

          // The trimmed length check above guarantees at least two characters here; ToUpper makes
          // the test case-insensitive, so "dqTest" is rejected too.
          if (tb_Kategorie_Name.Text.Substring(0, 2).ToUpper() == "DQ") {
            MessageBox.Show("Die Kategorie darf nicht mit >DQ< beginnen." + "\r\n" + "Bitte geben Sie einen anderen Namen ein.");
            return;
          }

          DefinitionsInfoCat.Name = tb_Kategorie_Name.Text;
          DefinitionsInfoCat.Beschreibung = tb_Kategorie_Beschreibung.Text;
          if (cb_Kategorie_Active.IsChecked == true) {
            DefinitionsInfoCat.Aktiv = "true";
          } else {
            DefinitionsInfoCat.Aktiv = "false";
          }
          DialogResult = true;
          Close();
          break;

        //ATR
        case "ATR":
          if (tb_Kategorie_Name.Text.Trim() == "") {
            MessageBox.Show("Der Name des Merkmals darf nicht leer sein." + "\r\n" + "Bitte geben Sie einen Namen ein.");
            return;
          }

          // Duplicates are checked per table, using the table name shown in the locked description
          // box.
          if (attribute_pruefen(tb_Kategorie_Name.Text, tb_Kategorie_Beschreibung.Text)) {
            MessageBox.Show("Das Merkmal existiert für diese Tabelle bereits." + "\r\n" + "Bitte geben Sie einen anderen Namen ein.");
            return;
          }

          DefinitionsInfoCat.Name = tb_Kategorie_Name.Text;
          DefinitionsInfoCat.Beschreibung = tb_Kategorie_Beschreibung.Text;
          // Precedence when both boxes are checked: File overrides Freitext, which overrides the
          // "false" default.
          DefinitionsInfoCat.Aktiv = "false";
          if (cb_Kategorie_Active.IsChecked == true) {
            DefinitionsInfoCat.Aktiv = "true";
          }
          if (cb_Kategorie_File.IsChecked == true) {
            DefinitionsInfoCat.Aktiv = "File";
          }

          DialogResult = true;
          Close();
          break;

        //FEA
        case "FEA":
          if (tb_Kategorie_Name.Text.Trim() == "") {
            MessageBox.Show("Der Name des Merkmals darf nicht leer sein." + "\r\n" + "Bitte geben Sie einen Namen ein.");
            return;
          }

          // The id is taken from the type string after the prefix, e.g. "FEA_42" gives "42", and
          // is checked as Attribute_Id.
          if (feature_pruefen(tb_Kategorie_Name.Text, Typ.Substring(4, (Typ.Length - 4)))) {
            MessageBox.Show("Die Ausprägung existiert für diese Tabelle bereits." + "\r\n" + "Bitte geben Sie einen anderen Namen ein.");
            return;
          }

          DefinitionsInfoCat.Name = tb_Kategorie_Name.Text;
          DialogResult = true;
          Close();
          break;

        //FEC
        case "FEC":
          if (tb_Kategorie_Name.Text.Trim() == "") {
            MessageBox.Show("Der Name des Merkmals darf nicht leer sein." + "\r\n" + "Bitte geben Sie einen Namen ein.");
            return;
          }

          // The current record's Id is passed as the attribute id for the duplicate lookup.
          if (feature_pruefen(tb_Kategorie_Name.Text, DefinitionsInfoCat.Id)) {
            MessageBox.Show("Die Ausprägung existiert für diese Tabelle bereits." + "\r\n" + "Bitte geben Sie einen anderen Namen ein.");
            return;
          }
          DefinitionsInfoCat.Name = tb_Kategorie_Name.Text;
          DialogResult = true;
          Close();
          break;
      }
    }


    #region Hilfsprozeduren

    /// <summary>
    /// Returns true if another category has this name; excluding the own Cat_Id lets an edited
    /// category keep its name. Any exception also returns true, so the caller reports a duplicate.
    /// </summary>
    private bool category_pruefen(string feld) {

      bool ergebnis = false;

      SqlConnection myConnection = new SqlConnection(ConnectionString.ConnectionStringSynedor);

      string query = "SELECT Name FROM Categories WHERE Name = @feld and Cat_Id <> @id";

      try {
        myConnection.Open();
        SqlCommand myCommand = new SqlCommand(query, myConnection);
        myCommand.Parameters.AddWithValue("@feld", feld ?? string.Empty);
        myCommand.Parameters.AddWithValue("@id", DefinitionsInfoCat.Id ?? string.Empty);
        myCommand.CommandTimeout = Convert.ToInt32(_ctimeout);
        using (SqlDataReader sdr = myCommand.ExecuteReader()) {
          if (sdr.HasRows) {
            ergebnis = true;
          }
        }
      } catch (Exception ex) {
        Logging.Log("Can not open connection: " + ex);
        // ungeprüft nicht übernehmen
        ergebnis = true;
      }


      // Runs after both the try and the catch path, so the connection is closed even when opening
      // or querying failed.
      myConnection.Close();

      return ergebnis;
    }

    /// <summary>
    /// Same pattern as category_pruefen, but a name only counts as duplicate within the same
    /// Table_Name, excluding the record being edited.
    /// </summary>
    private bool attribute_pruefen(string feld, string tabelle) {

      bool ergebnis = false;

      SqlConnection myConnection = new SqlConnection(ConnectionString.ConnectionStringSynedor);

      string query = "SELECT Name FROM Attributes WHERE Name = @feld and Table_Name = @tabelle and Attribute_Id <> @id";

      try {
        myConnection.Open();
        SqlCommand myCommand = new SqlCommand(query, myConnection);
        myCommand.Parameters.AddWithValue("@feld", feld ?? string.Empty);
        myCommand.Parameters.AddWithValue("@tabelle", tabelle ?? string.Empty);
        myCommand.Parameters.AddWithValue("@id", DefinitionsInfoCat.Id ?? string.Empty);
        myCommand.CommandTimeout = Convert.ToInt32(_ctimeout);
        using (SqlDataReader sdr = myCommand.ExecuteReader()) {
          if (sdr.HasRows) {
            ergebnis = true;
          }
        }
      } catch (Exception ex) {
        Logging.Log("Can not open connection: " + ex);
        // ungeprüft nicht übernehmen
        ergebnis = true;
      }

      myConnection.Close();

      return ergebnis;
    }

    /// <summary>
    /// Matches on name and Attribute_Id only; unlike the other checks, no record is excluded by its
    /// own id.
    /// </summary>
    private bool feature_pruefen(string feld, string id) {

      bool ergebnis = false;

      SqlConnection myConnection = new SqlConnection(ConnectionString.ConnectionStringSynedor);

      string query = "SELECT Name FROM Features WHERE Name = @feld and Attribute_Id = @id";

      try {
        myConnection.Open();
        SqlCommand myCommand = new SqlCommand(query, myConnection);
        myCommand.Parameters.AddWithValue("@feld", feld ?? string.Empty);
        myCommand.Parameters.AddWithValue("@id", id ?? string.Empty);
        myCommand.CommandTimeout = Convert.ToInt32(_ctimeout);
        using (SqlDataReader sdr = myCommand.ExecuteReader()) {
          if (sdr.HasRows) {
            ergebnis = true;
          }
        }
      } catch (Exception ex) {

        Logging.Log("Can not open connection: " + ex);
        // ungeprüft nicht übernehmen
        ergebnis = true;
      }

      myConnection.Close();

      return ergebnis;
    }


    /// <summary>
    /// Makes Freitext and File mutually exclusive once the window is loaded.
    /// </summary>
    private void cb_Kategorie_Active_Checked(object sender, RoutedEventArgs e) {
      if (_da == "ja") {
        cb_Kategorie_File.IsChecked = false;
      }
    }

    /// <summary>
    /// Counterpart of the Freitext handler: checking File clears Freitext.
    /// </summary>
    private void cb_Kategorie_File_Checked(object sender, RoutedEventArgs e) {
      if (_da == "ja") {
        cb_Kategorie_Active.IsChecked = false;
      }
    }
    #endregion

    /// <summary>
    /// Neu is set by the two-argument constructor and Ändern by the four-argument one; only
    /// Window_Loaded reads it.
    /// </summary>
    private enum EditierModus {
      Neu,
      Ändern
    }
  }
}

/*
 * Dialog that lets the user choose how alerts are sent for the DefinitionsInfoCat it is given, and
 * stores the choice back in that object's Id. The stored value is null for no alert, the marker
 * "#rule#" to follow the rule, an e-mail address, or "#cancel#" when the dialog is cancelled. The
 * constructor preselects the radio button that matches the current Id. The radio handler enables
 * the address box only for the e-mail option, and OK closes the dialog only once a valid choice
 * has been stored.
 */
using System;
using System.Windows;

namespace SYNEDOR
{
    /// <summary>
    /// Interaction logic for Alert.xaml
    /// </summary>
    public partial class Alert
    {
        public Alert(Window owner, DefinitionsInfoCat definitionsInfoCat)
        {
            InitializeComponent();
            Owner = owner;
            DefinitionsInfoCat = definitionsInfoCat;

            // An empty Id checks "no alert" and "#rule#" checks the rule option; any other value
            // is taken as an address and shown in the enabled text box.
            swith_rb(definitionsInfoCat.Id);
        }

        public DefinitionsInfoCat DefinitionsInfoCat { get; private set; }
        
        private void bu_Alert_ok_Click(object sender, RoutedEventArgs e)
        {
            bool fehler = false;
            if (rb_alert_no.IsChecked == true) DefinitionsInfoCat.Id = null;
            if (rb_alert_rule.IsChecked == true) DefinitionsInfoCat.Id = "#rule#";

            if (rb_alert_new.IsChecked == true)
            {
                if (tb_alert_email.Text.IndexOf("@") > -1 & tb_alert_email.Text.IndexOf(".") > -1)
                {
                    DefinitionsInfoCat.Id = tb_alert_email.Text;
                }
                else
                {
                    MessageBox.Show(Application.Current.MainWindow, "Geben Sie bitte eine gültige Email-Adresse an.", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
                    fehler = true;
                    w_Alert.Focus();
                } // if
            } // if
            if (fehler == false)
            {
                Close();
            }
        } // bu_Alert_ok_Click

        private void bu_Alert_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DefinitionsInfoCat.Id = "#cancel#";
            Close();
        } // bu_Alert_Cancel_Click

        private void swith_rb(string str)
        {
            switch (str)
            {
                case "":
                    rb_alert_no.IsChecked = true;
                    break;
                case "#rule#":
                    rb_alert_rule.IsChecked = true;
                    break;
                default:
                    rb_alert_new.IsChecked = true;
                    tb_alert_email.Text = str;
                    tb_alert_email.IsEnabled = true;
                    break;
            }
        }

        private void switched_rb(object sender, RoutedEventArgs e)
        {
            // Checked events can fire while InitializeComponent is still creating the controls,
            // before rb_alert_new is assigned.
            if (rb_alert_new != null)
            {
                if (rb_alert_new.IsChecked == true)
                {
                    tb_alert_email.IsEnabled = true;
                }
                else
                {
                    tb_alert_email.IsEnabled = false;
                }
            }
        }
    }
}

using System.Windows;
using System.Windows.Data;

namespace SYNEDOR
{
    public partial class App : Application
    {
        // Kommandozeilenparameter (/T, /P:, /J:, /X:, /D, /O:, /C:, /M:), ausgewertet in MainPage.Window_Loaded
        public static string[] args;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // This is stored before MainPage is created, because MainPage reads App.args in its
            // Window_Loaded.
            args = e.Args;

            // Hauptfenster mit der MainPage als Inhalt; MainPage setzt den Titel (Page.Title) nach dem Laden
            MainPage seite = new MainPage();
            Window fenster = new Window { Content = seite, Width = 1280, Height = 860, WindowStartupLocation = WindowStartupLocation.CenterScreen };
            // The title follows the page's Title property, and TargetNullValue shows "SYNEDOR"
            // until the page sets one.
            fenster.SetBinding(Window.TitleProperty, new Binding("Title") { Source = seite, TargetNullValue = "SYNEDOR" });
            fenster.Show();
        }
    }
}

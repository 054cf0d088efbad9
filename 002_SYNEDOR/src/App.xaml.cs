using System.Windows;

namespace SYNEDOR
{
    public partial class App : Application
    {
        // Kommandozeilenparameter (/T, /P:, /J:, /X:, /D, /O:, /C:, /M:), ausgewertet in MainPage.Window_Loaded
        public static string[] args;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            args = e.Args;
        }
    }
}

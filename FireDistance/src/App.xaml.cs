using System.Windows;
using telrara.Buses;

namespace FireDistance
{
    /// <summary>
    /// The program: applies the saved interface scale and opens the main window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Resources["UIScale"] = ConfigBus.UIScale;
            new MainWindow().Show();
        }
    }
}

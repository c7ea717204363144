/*
 * About window centred on the main window taken from ParameterBus. On load it shows the remaining
 * days and the version string. OK, Escape or Enter closes it with DialogResult true.
 */
using telrara.Buses;
using FireDistance.BaseClasses;
using System.Windows;
using System.Windows.Input;

namespace FireDistance.Controls.Dialogs
{
    /// <summary>
    /// Логика взаимодействия для AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : Window
    {
        public AboutDialog()
        {
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Owner = ParameterBus.getParameter<Window>("MainWindow", null);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Shows trial days while there are any; otherwise it shows the days left on the
            // registration key.
            int leftDays = Enigma_IDE64.EP_TrialDaysLeft();
            if (leftDays > 0)
            {
                lblDaysCount.Content = leftDays.ToString();
            }
            else
            {
                lblDaysCount.Content = Enigma_IDE64.EP_RegKeyDaysLeft().ToString();
            }

            // If no version string was stored, the label reads just "v".
            lblVersion.Content = "v" + ParameterBus.getParameter<string>("ProgramVersionString", "");
            // Copies the saved UI scale into the window resources so that scale-bound elements
            // match the main window.
            Resources["UIScale"] = ConfigBus.UIScale;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape || e.Key == Key.Return)
                Button_Click(null, null);
        }
    }
}

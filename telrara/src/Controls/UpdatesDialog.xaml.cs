/*
 * Window showing an available version with Install, Later and Skip buttons, centred on the main
 * window. Each button stores its choice and closes the window, and getDialogResult reads the
 * choice afterwards.
 */
using telrara.Buses;
using telrara.Properties;
using System.Windows;
using System.Windows.Controls;

namespace telrara.Controls
{
    /// <summary>
    /// Логика взаимодействия для UpdatesDialog.xaml
    /// </summary>
    public partial class UpdatesDialog : Window
    {
        public UpdatesDialog()
        {
            InitializeComponent();
            
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Owner = ParameterBus.getParameter<Window>("MainWindow", null);
            DataContext = this;
        }

        public void setVersion(string version)
        {
            // The label is the localized Version resource, a colon, then the given version text.
            lblVersion.Content = Properties.Resources.Version + ": " + version;
        }

        public UpdatesDialogResult getDialogResult()
        {
            return _dialogResult;
        }

        private void btnInstall_Click(object sender, RoutedEventArgs e)
        {
            _dialogResult = UpdatesDialogResult.DOWNLOAD_AND_INSTALL;
            Close();
        }

        private void btnLater_Click(object sender, RoutedEventArgs e)
        {
            _dialogResult = UpdatesDialogResult.REPEAT_LATER;
            Close();
        }

        private void btnSkip_Click(object sender, RoutedEventArgs e)
        {
            _dialogResult = UpdatesDialogResult.SKIP_VERSION;
            Close();
        }

        public enum UpdatesDialogResult
        {
            DOWNLOAD_AND_INSTALL,
            REPEAT_LATER,
            SKIP_VERSION
        }

        /// <summary>
        /// REPEAT_LATER is the starting value, so closing the window without a button counts as
        /// Later.
        /// </summary>
        private UpdatesDialogResult _dialogResult = UpdatesDialogResult.REPEAT_LATER;
    }
}

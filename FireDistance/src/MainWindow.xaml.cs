using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using FireDistance.Controls.Dialogs;
using telrara.Buses;
using telrara.Info;

namespace FireDistance
{
    /// <summary>
    /// The main window: holds the controls that the instruments and views look up by name, and starts the program
    /// through CFireDistanceMainController.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The hot keys that the instruments show, each with the class name of its instrument.
        /// </summary>
        private static readonly Dictionary<string, string> _hotKeys = new Dictionary<string, string>
        {
            { "Control+N", "telraraNewProjectInstrument" },
            { "Control+O", "telraraOpenProjectInstrument" },
            { "Control+S", "telraraSaveProjectInstrument" },
            { "Control+Q", "telraraExitInstrument" },
            { "None+Delete", "telraraDeleteObjectInstrument" },
            { "Control+B", "AddBuildingInstrument" },
            { "Control+C", "CopyObjectInstrument" },
            { "Control+V", "PasteObjectInstrument" },
            { "Control+P", "ReportCreateInstrument" },
            { "None+F5", "UpdateCalculationInstrument" },
            { "None+F1", "ShowUserManualInstrument" },
        };

        public MainWindow()
        {
            InitializeComponent();
            MessageBus.subscribeToMessage((int)MessageCode.FONT_SIZE_CHANGED, _ => Application.Current.Resources["UIScale"] = ConfigBus.UIScale);
            new CFireDistanceMainController(this);
        }

        /// <summary>
        /// Handles the bubbling event, so a key that a text box or the tree has already used is left alone.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (_hotKeys.TryGetValue(Keyboard.Modifiers + "+" + e.Key, out var instrument))
            {
                MessageBus.sendMessage((int)MessageCode.EXECUTE_INSTRUMENT_FUNCTION, instrument);
                e.Handled = true;
            }
        }

        private void mnuExpandAll_Click(object sender, RoutedEventArgs e) => MessageBus.sendMessage((int)MessageCode.EXPAND_ALL_TREE_VIEW_ITEMS, null);

        private void mnuCollapseAll_Click(object sender, RoutedEventArgs e) => MessageBus.sendMessage((int)MessageCode.COLLAPSE_ALL_TREE_VIEW_ITEMS, null);

        private void mnuAbout_Click(object sender, RoutedEventArgs e) => new AboutDialog().ShowDialog();
    }
}

/*
 * Closes the application's main window, found on the parameter bus under MainWindow, when the exit
 * menu item or button is chosen; Ctrl+Q is shown as its hot key.
 */
using telrara.Buses;
using System.Windows;

namespace telrara.Instruments
{
    public class telraraExitInstrument : CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();

            addComponentName("mnuExit");
            addComponentName("btnExit");

            setHotKeyToolTip("Ctrl+Q");
        }

        public override bool isCreatable()
        {
            return true;
        }

        public override void select()
        {
            base.select();

            Window main_window = ParameterBus.getParameter<Window>("MainWindow", null);
            // If no main window was registered, there is nothing to close.
            if (main_window == null)
            {
                return;
            }

            main_window.Close();
        }
    }
}

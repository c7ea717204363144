/*
 * Shows a progress dialog whenever an IProgressInfo arrives on the SHOW_PROGRESS message and closes
 * it after the message's timeout. initialize must run first, because it creates the timer and
 * subscribes onMessage. The dialog is created and closed only on the main window's dispatcher
 * thread, and each new message restarts the close timer.
 */
using telrara.Buses;
using telrara.Controls;
using telrara.Utils;
using telrara.Views;
using telrara.Info;
using System;
using System.Timers;
using System.Windows;

namespace cydetra.Views
{
    public abstract class CProgressView : CView
    {
        private ProgressDialog _dialog;
        private Timer _closeTimer;
        public override void initialize()
        {
            base.initialize();
            // One-shot: the timer stops itself before Elapsed is raised.
            _closeTimer = new Timer() { AutoReset = false };
            _closeTimer.Elapsed += _closeTimer_Elapsed;
            MessageBus.subscribeToMessage((int)MessageCode.SHOW_PROGRESS, onMessage);
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a pool thread, so closeDialog marshals itself onto
        /// the dispatcher.
        /// </summary>
        private void _closeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            closeDialog();
        }
       
        private void closeDialog()
        {
            if (_dialog == null)
                return;

            Window mainWindow = ParameterBus.getParameter<Window>("MainWindow", null);
            if (mainWindow == null)
                return;
            // Re-enters itself on the UI thread, so Close always runs where the window was
            // created.
            if (!mainWindow.Dispatcher.CheckAccess())
            {
                mainWindow.Dispatcher.Invoke(closeDialog);
                return;
            }

            // A message that arrived meanwhile restarted the timer, and its dialog stays open.
            if (_closeTimer.Enabled)
                return;
            _dialog.Close();
            _dialog = null;
        }
        public override void linkWithControl(object control)
        {
            
        }
        public void onMessage(Object arg)
        {
            var info = arg as IProgressInfo;
            if (info == null)
                return;

            Window mainWindow = ParameterBus.getParameter<Window>("MainWindow", null);
            if (mainWindow == null)
                return;
            if (!mainWindow.Dispatcher.CheckAccess())
            {
                mainWindow.Dispatcher.Invoke(() => onMessage(arg));
                return;
            }
            // Stops a pending close from an earlier message, so the new timeout counts from now.
            _closeTimer.Enabled = false;
            if (_dialog == null)
                _dialog = new ProgressDialog(false, false);
            _dialog.Title = info.Title;
            _dialog.setMessage(info.Message);
            _dialog.setProgress(info.Procent);
            // A zero or negative timeout closes the dialog at once instead of showing it.
            if (info.Timeout <= 0)
            {
                closeDialog();
                return;
            }
            // Timeout is in seconds; for example, 5 gives an interval of 5000 ms.
            _closeTimer.Interval = (info.Timeout * 1000);
            _closeTimer.Enabled = true;
            _dialog.Show();

        }
    }
}

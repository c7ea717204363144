/*
 * Disables the main window while a long operation runs and enables it again on
 * SET_LONG_OPERATION_END or after a period of silence. A 30-second timer acts as a fallback
 * unlock. Live, progress and log messages from the message bus restart that timer, so an operation
 * that keeps reporting stays locked. Window changes are marshalled to the window's dispatcher
 * because System.Timers.Timer raises Elapsed on a thread-pool thread.
 */
using telrara.Info;
using System;
using System.Windows;

namespace telrara.Executors
{
    public class telraraLongOperationExecutor: CExecutor
    {
        System.Timers.Timer _unlockTimer;

        public override void initialize()
        {
            base.initialize();
            _unlockTimer = new System.Timers.Timer();
            // The interval is in milliseconds, so 30 seconds without a restart ends the lock.
            _unlockTimer.Interval = 30000;
            _unlockTimer.Enabled = false;
            _unlockTimer.Elapsed += _unlockTimer_Elapsed;
            addOperationCode((int)QueryCode.SET_LONG_OPERATION_START);
            addOperationCode((int)QueryCode.SET_LONG_OPERATION_END);

            telrara.Buses.MessageBus.subscribeToMessage((int)MessageCode.LONG_OPERATION_LIVE_MESSAGE, onLongOperationMessage);
            telrara.Buses.MessageBus.subscribeToMessage((int)MessageCode.SHOW_PROGRESS, onLongOperationMessage);
            telrara.Buses.MessageBus.subscribeToMessage((int)MessageCode.LOG_LAST_STRING_MESSAGE, onLongOperationMessage);
            telrara.Buses.MessageBus.subscribeToMessage((int)MessageCode.LOG_VIEW_MESSAGE, onLongOperationMessage);
        }
        void onLongOperationMessage(object arg)
        {
            // Only a running timer is restarted; switching Enabled off and on resets the countdown
            // to the full interval. Messages that arrive while no lock is active leave the timer
            // stopped.
            if (_unlockTimer.Enabled)
            {
                _unlockTimer.Enabled = false;
                _unlockTimer.Enabled = true;
            }
        }
        void _unlockTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _unlockTimer.Enabled = false;
            // Passes null as the query, which endLongOperation does not read.
            endLongOperation(null);
        }

        public override bool isCreatable()
        {
            return true;
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;
            switch (query.OperationCode)
            {
                case (int)QueryCode.SET_LONG_OPERATION_START:
                    startLongOperation(query);
                    break;
                case (int)QueryCode.SET_LONG_OPERATION_END:
                    endLongOperation(query);
                    break;

            }
        }

        void startLongOperation(IQuery query)
        {
            Window mainWindow = telrara.Buses.ParameterBus.getParameter<Window>("MainWindow");
            if (mainWindow == null)
                return;
            // Invoke re-enters this method on the UI thread and blocks until it finishes, so the
            // code below always runs on that thread.
            if (!mainWindow.Dispatcher.CheckAccess())
            {
                mainWindow.Dispatcher.Invoke(new Action<IQuery>(startLongOperation), query);
                return;
            }
            mainWindow.IsEnabled = false;
            // The timer starts only after the window is actually locked, so without a main window
            // no timer runs either.
            _unlockTimer.Enabled = true;
        }
        void endLongOperation(IQuery query)
        {
            Window mainWindow = telrara.Buses.ParameterBus.getParameter<Window>("MainWindow");
            if (mainWindow == null)
                return;
            if (!mainWindow.Dispatcher.CheckAccess())
            {
                mainWindow.Dispatcher.Invoke(new Action<IQuery>(endLongOperation), query);
                return;
            }
            mainWindow.IsEnabled = true;
            _unlockTimer.Enabled = false;
        }
    }
}

/*
 * Runs the supplied action on a new thread once the window has loaded, and lets that action report
 * progress through setProgress, StartSubProgress and IncSubProgress, which marshal onto the
 * window's dispatcher. The constructor flags decide whether the cancel button and sub-progress
 * area are shown, through bindings to string properties. Cancel only sends CANCEL_CURRENT_OPERATION
 * on the message bus, while KillCurrentAction aborts the thread directly.
 */
using telrara.Buses;
using telrara.Info;
using telrara.Properties;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace telrara.Controls
{
    public partial class ProgressDialog : Window, INotifyPropertyChanged
    {
        public ProgressDialog(bool isBtnCancelVisible, bool isSubProgressVisible, Action action = null)
        {
            // The flags are fixed here, and the visibility properties never raise PropertyChanged,
            // so the layout chosen at construction stays as it is.
            _isBtnCancelVisible = isBtnCancelVisible;
            _isSubProgressVisible = isSubProgressVisible;

            InitializeComponent();
            
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Owner = ParameterBus.getParameter<Window>("MainWindow", null);

            DataContext = this;

            _action = action;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Starting the work in Loaded, not in the constructor, means the window exists on
            // screen before the action reports progress to it.
            // A dialog made without an action only shows the status it is given.
            if (_action == null)
                return;
            _actionThread = new Thread(_action.Invoke);
            _actionThread.Start();
        }

        public void setMessage(string message)
        {
            // Unlike the other update methods, this sets the label directly, so it must be called
            // on the window's thread.
            lblMessage.Content = message;
        }

        public void setProgress(double progress)
        {
            pbrProgress.Dispatcher.Invoke(new Action(delegate
            {
                pbrProgress.SetValue(ProgressBar.ValueProperty, progress);
            }));
        }

        public void KillCurrentAction()
        {
            _actionThread?.Abort();
        }
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }
        
        /// <summary>
        /// The strings Visible and Collapsed are converted to Visibility values by the binding.
        /// </summary>
        public string isBtnCancelVisible
        { 
            get 
            {
                if (!_isBtnCancelVisible)
                    return "Collapsed";
                return "Visible"; 
            } 
        }

        public string isSubProgressVisible
        {
            get
            {
                if (!_isSubProgressVisible)
                    return "Collapsed";
                return "Visible";
            }
        }

        public void StartSubProgress(string message, double count)
        {
            this.Dispatcher.Invoke(new Action(() => {
                lblSubMessage.Content = message;
                // The sub-bar's maximum is the step count, so with a count of 10, ten
                // IncSubProgress calls with the default step fill it.
                pbrSubProgress.Maximum = count;
                pbrSubProgress.SetValue(ProgressBar.ValueProperty, 0.0);
            }));
        }

        public void IncSubProgress(double n = 1)
        {
            pbrSubProgress.Dispatcher.Invoke(new Action(() => {
                // Reading and writing the value inside one dispatcher call means concurrent
                // increments are applied one after another and none is lost.
                pbrSubProgress.SetValue(ProgressBar.ValueProperty, this.pbrSubProgress.Value+n);
            }));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            MessageBus.sendMessage((int)MessageCode.CANCEL_CURRENT_OPERATION, null);
            // The empty Background-priority invoke lets pending dispatcher work run before the
            // click handler returns.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
        }

        private readonly Action _action;
        private Thread _actionThread;

        private bool _isBtnCancelVisible;
        private bool _isSubProgressVisible;

    }
}

/*
 * Modal error window centred on the main window: the exception's message, its stack trace and an
 * OK button that closes it.
 */
using System;
using System.Windows;
using telrara.Buses;

namespace telrara.Controls.Dialogs
{
    public partial class ErrorMessageDialog : Window
    {
        public ErrorMessageDialog()
        {
            InitializeComponent();
        }

        public static void ShowErrorMessageWithStackTrace(Exception e, string caption)
        {
            var dialog = new ErrorMessageDialog { Title = caption, Owner = ParameterBus.getParameter<Window>("MainWindow", null) };
            dialog.txtMessage.Text = e.Message;
            dialog.txtStackTrace.Text = e.StackTrace;
            dialog.ShowDialog();
        }
    }
}

using telrara.Buses;
using telrara.Controls;
using telrara.Model;
using System;
using System.Windows;

namespace FireDistance.Controls.Dialogs
{
    /// <summary>
    /// A single progress dialog for the whole app, held in static fields, so only one can be open
    /// at a time.
    /// </summary>
    public static class FireDistanceProgressDialog
    {
        static ProgressDialog _dialog = null;
        static int _count;
        static int _progress;

        public static void ShowMesage(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            // Does nothing when no progress dialog is open.
            if (_dialog == null) return;

            if (!_dialog.Dispatcher.CheckAccess())
            {
                // Re-runs itself on the dialog's thread, because the message box must be shown on
                // the thread that owns the dialog.
                _dialog.Dispatcher.Invoke(new Action<string, string, MessageBoxButton, MessageBoxImage>
                                                   (ShowMesage), messageBoxText, caption, button, icon);
            }
            else MessageBox.Show(_dialog, messageBoxText, caption, button, icon);
        }

        /// <summary>
        /// Запускает диалог с информацией о процессе выполнения действия
        /// </summary>
        /// <param name="title">Название действия</param>
        /// <param name="message">Описание текущей подоперации</param>
        /// <param name="count">Количество основных подопераций</param>
        /// <param name="isBtnCancelVisible">Выводить ли на экран кнопку Отмена?</param>
        /// <param name="isSubProgressVisible">Выводить ли на экран дополнительный <br />
        /// прогресс-месседж. Используется для отображения внутренних подопераций</param>
        /// <param name="model">Модель</param>
        /// <param name="action">Действие которое должно быть выполнено или null если сделать позже</param>
        public static void StartProgress(string title, string message, int count,
                                                    bool isBtnCancelVisible, bool isSubProgressVisible,
                                                    IModel model, Action action)
        {
            // ShowDialog blocks until the dialog closes, so this call does not return while
            // progress is shown. The work has to run from the action or from another thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                _dialog = new ProgressDialog(isBtnCancelVisible, isSubProgressVisible, action)
                {
                    Title = title
                };
                _dialog.setMessage(message);
                _count = count;
                _progress = 0;
                _dialog.setProgress(0);
                _dialog.ShowDialog();
            });
        }

        /// <summary>
        /// Увеличивает значение прогресса на указанную величину - по умолчанию на единицу
        /// </summary>
        /// <param name="n"></param>
        public static void IncProgress(int n = 1)
        {
            _progress += n;
            // A count of 0 gives infinity or NaN here. Progress is not capped at 100.
            _dialog?.setProgress((double)_progress / _count * 100);
        }

        public static void StartSubProgress(string message, int count)
        {
            // Unlike the other calls, this one is not null-guarded, so it throws when no dialog is
            // open.
            _dialog.StartSubProgress(message, count);
        }

        public static void IncSubProgress(int n = 1)
        {
            _dialog?.IncSubProgress(n);
        }

        public static int Percent
        {
            get { return (int)((double)_progress / _count * 100); }
        }
        public static void CloseDialog()
        {
            if (_dialog == null)
                return;
            // Without a main window the dialog is left open and the static reference is kept.
            var main = ParameterBus.getParameter<Window>("MainWindow");
            if (main == null)
            {
                return;
            }

            if (!main.Dispatcher.CheckAccess())
                main.Dispatcher.Invoke(new Action(CloseDialog));
            else
            {
                _dialog.Close();
                _dialog = null;
            }
        }
        public static void KillCurrentAction()
        {
            if (_dialog == null) return;
            _dialog.KillCurrentAction();
            CloseDialog();
        }
    }
}

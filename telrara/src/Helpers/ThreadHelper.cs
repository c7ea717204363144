/*
 * Helpers for the WPF dispatcher thread: pump pending work, tell whether the caller is on that
 * thread, and run an action there and wait for it.
 */
using System;

namespace telrara.Helpers
{
    public static class ThreadHelper
    {
        public static void DoEvents()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate { }));
        }
        public static bool IsMainThread()
        { 
            return System.Windows.Application.Current.Dispatcher.Thread.ManagedThreadId == System.Threading.Thread.CurrentThread.ManagedThreadId;
        }

        public static void RunInMainThreadWait(Action action)
        {
            if (IsMainThread())
            {
                action.Invoke();
            }
            else
            {
                // Off the main thread the action is queued, and the caller blocks until it has
                // run.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(action).Wait();
            }
        }
    }
}

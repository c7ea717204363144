/*
 * Writes the open project into the main window caption on each full update. The window and all the
 * names are read from the parameter bus, and the work is done on the window's dispatcher.
 */
using telrara.Buses;
using System;
using System.Windows;

namespace telrara.Views
{
    /// <summary>
    /// Вывод имени проекта в заголовок окна
    /// </summary>
    public abstract class CFileNameView : CView
    {
        #region Public virtual methods
        /// <summary>
        /// Инициализация
        /// </summary>
        public override void initialize()
        {
            base.initialize();
        }

        /// <summary>
        /// Связать класс элемента управления
        /// </summary>
        /// <param name="control">Элемент управления</param>
        public override void linkWithControl(object control)
        {
        }

        /// <summary>
        /// Полное обновление представления
        /// </summary>
        public override void update()
        {
            base.update();
            Window mainWindow = ParameterBus.getParameter<Window>("MainWindow", null);
            // Without a registered main window, the update does nothing.
            if (mainWindow == null) return;
            if (!mainWindow.Dispatcher.CheckAccess())
            {
                // The whole update is re-posted to the window's dispatcher, so the parameters are
                // read on the UI thread when it runs.
                mainWindow.Dispatcher.BeginInvoke(new Action(update));
            }
            else
            {
                string programName = ParameterBus.getParameter<string>("ProgramName", string.Empty);
                string projectName = ParameterBus.getParameter<string>("ProjectName", string.Empty);
                string projectFileName = ParameterBus.getParameter<string>("ProjectFileName", string.Empty);

                string title;
                // The file name wins when it is set; otherwise the project name is used. Example:
                // ProjectName "Demo", ProgramName "Tool" and no file give "Demo - Tool", and an
                // empty project name as well gives " - Tool".
                if (string.IsNullOrEmpty(projectFileName))
                {
                    title = projectName + " - " + programName;
                }
                else
                {
                    title = projectFileName + " - " + programName;
                }

                mainWindow.Title = title;
            }

        }
        #endregion
    }
}

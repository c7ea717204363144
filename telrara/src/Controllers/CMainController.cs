using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using telrara.Buses;
using telrara.Executors;
using telrara.Info;
using telrara.Instruments;
using telrara.Model;
using telrara.Objects;
using telrara.Views;

namespace telrara.Controllers
{
    /// <summary>
    /// Starts the program around its main window: publishes the window, the model and the program's name and
    /// version, loads the modules beside the executable, opens a new project, checks for updates, and asks to save
    /// the changes before the window closes. Subclasses add their needs in initialize before calling the base.
    /// </summary>
    public class CMainController
    {
        protected List<string> _need_dlls = new List<string>();
        protected IModel _model;
        private Window _mainWindow;
        private CQueryController _queryController = new CQueryController();
        private CViewController _viewController = new CViewController();
        private CInstrumentController _instrumentController = new CInstrumentController();
        private bool _isCloseAfterSave;

        public CMainController(Window mainWindow)
        {
            initialize(mainWindow);
        }

        protected virtual void initialize(Window mainWindow)
        {
            _mainWindow = mainWindow;
            var program = Assembly.GetEntryAssembly();
            var version = program.GetName().Version;
            ParameterBus.setParameter("MainWindow", mainWindow);
            ParameterBus.setParameter("ProgramName", program.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? program.GetName().Name);
            ParameterBus.setParameter("ProgramShortName", program.GetName().Name);
            ParameterBus.setParameter("ProgramVersion", version.Major);
            ParameterBus.setParameter("ProgramSubversion", version.Minor);
            ParameterBus.setParameter("ProgramBuild", version.Build);
            ParameterBus.setParameter("ProgramVersionString", version.ToString(3));

            var exeFolder = Path.GetDirectoryName(program.Location);
            foreach (var dll in _need_dlls)
                if (!File.Exists(Path.Combine(exeFolder, dll)))
                    LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING, "CMainController. " + dll + " not found");

            _model = new CModel();
            ParameterBus.setParameter("Model", _model);
            CObjectFactory.addModuleFolder("exepath");
            CQueryController.addModuleFolder("exepath");
            CInstrumentController.addModuleFolder("exepath");
            CViewController.addModuleFolder("exepath");
            // Executors first: views and instruments find their controls through query GET_COMPONENT_BY_NAME.
            _queryController.initialize();
            _viewController.initialize();
            _instrumentController.initialize();

            MessageBus.sendQuery((int)QueryCode.NEW_PROJECT);

            // The check waits on the network, so it runs off the window's thread.
            if (ConfigBus.getParameter("IsCheckUpdatesEnabled", true))
            {
                var query = new CQuery((int)QueryCode.CHECK_UPDATES, "url", ConfigBus.getParameter("url", "http://localhost/FireDistance/updates.txt"));
                query.setParameter("UpdatesUrl", ConfigBus.getParameter("UpdatesUrl", "http://localhost/FireDistance/FireDistanceSetup.exe"));
                MessageBus.sendMessageAsync((int)MessageCode.QUERY, query);
            }

            MessageBus.subscribeToMessage((int)MessageCode.PROJECT_SAVE_FINISHED, onProjectSaveFinished);
            mainWindow.Closing += onClosing;
            mainWindow.Closed += (sender, e) => TempFilesBus.DeleteTempFiles();
        }

        private void onClosing(object sender, CancelEventArgs e)
        {
            var query = new CQuery((int)QueryCode.CHECK_MODEL_CHANGES_SAVED);
            MessageBus.sendQuery(query);
            bool isCancelled = query.getParameter("IsOperationCancelled", false);
            bool isWaitSave = query.getParameter("WaitSaveFinished", false);
            // A save runs in the background: the window closes when it has finished.
            _isCloseAfterSave = isWaitSave && !isCancelled;
            e.Cancel = isCancelled || isWaitSave;
        }

        private void onProjectSaveFinished(object args)
        {
            if (!_isCloseAfterSave)
                return;
            _isCloseAfterSave = false;
            // A save that failed leaves the window open with the unsaved project.
            if (args is false)
                return;
            _mainWindow.Dispatcher.BeginInvoke(new Action(_mainWindow.Close));
        }
    }
}

/*
 * Routes queries to executor modules by operation code. Folders must be added with the static
 * addModuleFolder before initialize, which scans them once, initializes each executor found, hands
 * it the model and maps each of its codes to it. Queries come in through execute or as a QUERY
 * on the message bus, and each one gets the shared model attached before its executor runs. The
 * folder list is shared by all controllers, while the code map belongs to one instance.
 */
using telrara.Buses;
using telrara.Info;
using telrara.Model;
using telrara.Modules;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace telrara.Executors
{
    public class CQueryController : CModuleController
    {
        /// <summary>
        /// The model is read first because loadExecutors hands it to each executor, and subscribing
        /// last means no query is routed before the map is built.
        /// </summary>
        public void initialize()
        {
            _model = ParameterBus.getParameter<IModel>("Model");
            loadExecutors();
            MessageBus.subscribeToMessage((int)MessageCode.QUERY, onQuery);
        }

        public void execute(IQuery query)
        {
            if (query == null)
            {
                return;
            }

            var opCode = query.OperationCode;
            // Codes of zero or less, and codes that no executor claimed, are logged as a warning
            // and the query is dropped.
            if (opCode <= 0 || !_executors.ContainsKey(opCode))
            {
                LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING,
                    "CQueryController. Executor not found for operation code " + opCode);
                return;
            }

            var executor = _executors[opCode];
            if (executor == null)
            {
                return;
            }

            query.Model = _model;
            executor.execute(query);
        }

        public static void addModuleFolder(string folderName)
        {
            if (String.IsNullOrWhiteSpace(folderName))
            {
                return;
            }

            var exeFileName = string.Empty;
            if (Assembly.GetEntryAssembly() != null)
            {
                exeFileName = Assembly.GetEntryAssembly().Location;
            }
            var exeFilePath = System.IO.Path.GetDirectoryName(exeFileName);
            // Each occurrence of exepath becomes the entry assembly's folder, so exepath\Modules
            // resolves beside the executable; duplicates are checked after this replacement, by
            // exact string match.
            folderName = folderName.Replace("exepath", exeFilePath);

            if (_moduleFolders.Contains(folderName))
            {
                return;
            }
            _moduleFolders.Add(folderName);
        }

        private void onQuery(Object args)
        {
            if (!(args is IQuery query))
            {
                return;
            }
            execute(query);
        }

        private void loadExecutors()
        {
            List<IExecutor> modules = new List<IExecutor>();
            var moduleLoader = new CModuleEnumerator<IExecutor>();

            LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, "\nLoad Executors");

            foreach (var folder in _moduleFolders)
            {
                LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, "Scan folder " + folder);
                moduleLoader.scanFolder(folder, modules);
            }

            LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, "Found modules: " + modules.Count);

            for (var i = 0; i < modules.Count; i++)
            {
                var module = modules[i];
                if (module == null)
                {
                    continue;
                }
                module.initialize();
                module.Model = _model;
                // A module with no codes stays initialized but can never be reached; when two
                // modules claim one code, the first one found keeps it and the later one is only
                // logged.
                var opCodes = module.getOperationCodes();
                if (opCodes == null || opCodes.Length == 0)
                {
                    LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING,
                        "CQueryController. Executor " + module.GetType().FullName +
                        " Invalid operation code");
                    continue;
                }

                foreach (var opCode in opCodes)
                {
                    if (_executors.ContainsKey(opCode))
                    {
                        LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING,
                            "CQueryController. Executor using operation code " + opCode +
                            " already exists");
                        continue;
                    }
                    _executors.Add(opCode, module);
                }
            }
        }

        private Dictionary<int, IExecutor> _executors = new Dictionary<int, IExecutor>();
        
        protected static List<string> _moduleFolders = new List<string>();
    }
}

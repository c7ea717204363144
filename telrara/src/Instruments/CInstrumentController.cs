/*
 * Finds instrument modules, prepares them and routes bus messages to them. initialize reads the
 * shared model from ParameterBus and scans every folder registered with addModuleFolder into the
 * instrument list. It then gives each instrument the model, initializes it and links it to each UI
 * component it names, fetched with a GET_COMPONENT_BY_NAME query, and finally subscribes to
 * cursor, property-view, execute and update messages. Folders must be registered before
 * initialize, because the scan runs only there.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using telrara.Buses;
using telrara.Executors;
using telrara.Info;
using telrara.Model;
using telrara.Modules;

namespace telrara.Instruments
{
    public class CInstrumentController
    {
        /// <summary>
        /// Static, so folders registered before any controller exists are seen by every controller.
        /// </summary>
        protected static List<string> _moduleFolders = new List<string>();
        private List<IInstrument> _instruments;
        private IModel _model;
        public void initialize()
        {
            _model = ParameterBus.getParameter<IModel>("Model");
            _instruments = new List<IInstrument>();
            loadingInstruments();
            activateInstruments();
            MessageBus.subscribeToMessage((int)MessageCode.CURSOR_CHANGED, onCursorChanged);
            // A property-view update is handled the same way as a cursor change, re-evaluating
            // each instrument's enabled state.
            MessageBus.subscribeToMessage((int)MessageCode.UPDATE_PROPERTY_VIEW, onCursorChanged);
            MessageBus.subscribeToMessage((int)MessageCode.EXECUTE_INSTRUMENT_FUNCTION, onExecuteInstrumentFunction);
            MessageBus.subscribeToMessage((int)MessageCode.UPDATE_INSTRUMENTS, onUpdateInstruments);
        }
        private void loadingInstruments()
        {
            var moduleEnumerator = new CModuleEnumerator<IInstrument>();
            LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, "\nLoading Instruments");
            foreach (var moduleFolder in _moduleFolders)
            {
                LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, "Scan folder " + moduleFolder);
                moduleEnumerator.scanFolder(moduleFolder, _instruments);
            }
            LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, "Found modules: " + _instruments.Count.ToString());
        }
        public static void addModuleFolder(string folderName)
        {
            if (string.IsNullOrWhiteSpace(folderName))
                return;
            var path = string.Empty;
            if (Assembly.GetEntryAssembly() != null)
                path = Assembly.GetEntryAssembly().Location;
            var dir = System.IO.Path.GetDirectoryName(path);
            // Every "exepath" token, matched case-sensitively, becomes the entry assembly's
            // directory; duplicates are checked after this substitution, on the exact resulting
            // string.
            folderName = folderName.Replace("exepath", dir);
            if (_moduleFolders.Contains(folderName))
                return;
            _moduleFolders.Add(folderName);
        }
        protected virtual void activateInstruments()
        {
            for(int i = 0; i < _instruments.Count; i++)
            {
                var instrument = _instruments[i];
                if (instrument == null)
                    continue;
                instrument.Model = _model;
                // The model is assigned before initialize, and initialize runs before
                // getComponentNames because CInstrument creates the name list there.
                instrument.initialize();
                foreach(var componentName in instrument.getComponentNames())
                {
                    var query = new CQuery((int)QueryCode.GET_COMPONENT_BY_NAME, "ComponentName", componentName);
                    MessageBus.sendQuery(query);
                    // A component that is not found arrives as null, which the shown
                    // linkWithControl overrides match against no control type and so ignore.
                    var component = query.getParameter<object>("Component", null);
                    instrument.linkWithControl(component);
                }
            }
        }
        private void onCursorChanged(object args)
        {
            for (int i = 0; i < _instruments.Count; i++)
            {
                var instrument = _instruments[i];
                if (instrument != null)
                    instrument.onCursorChanged();
            }
        }

        private void onExecuteInstrumentFunction(object args)
        {
            var instrumentName = args as string;
            if (string.IsNullOrWhiteSpace(instrumentName))
                return;
            for(int i = 0; i < _instruments.Count; i++)
            {
                var instrument = _instruments[i];
                // Matches the runtime type's short name, ignoring case, so the argument
                // "cmyinstrument" selects an instance of class CMyInstrument. Only the first match
                // is selected, and a non-string argument does nothing.
                if ((instrument != null) && instrument.GetType().Name.Equals(instrumentName, StringComparison.InvariantCultureIgnoreCase))
                {
                    instrument.select();
                    break;
                }
            }
        }
        private void onUpdateInstruments(object args)
        {
            for (int i = 0; i < _instruments.Count; i++)
            {
                var instrument = _instruments[i];
                if (instrument != null)
                    instrument.UpdateState();
            }
        }
    }
}

/*
 * Starts a new project only after unsaved changes are dealt with. select first sends
 * CHECK_MODEL_CHANGES_SAVED, and a cancel stops there. If a save is still pending, the request is
 * remembered in a flag and finished later by the PROJECT_SAVE_FINISHED handler subscribed in
 * initialize. Otherwise NEW_PROJECT is sent at once and all views are refreshed.
 */
using telrara.Buses;
using telrara.Executors;
using telrara.Info;

namespace telrara.Instruments
{
    public class telraraNewProjectInstrument : CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();

            addComponentName("btnNewProject");
            addComponentName("mnuNewProject");

            setToolTip("New");
            setHotKeyToolTip("Ctrl+N");

            MessageBus.subscribeToMessage((int)MessageCode.PROJECT_SAVE_FINISHED, onProjectSaveFinished);
        }

        public override bool isCreatable()
        {
            return true;
        }

        public override void select()
        {
            base.select();

            CQuery saveQuery = new CQuery((int)QueryCode.CHECK_MODEL_CHANGES_SAVED);
            MessageBus.sendQuery(saveQuery);
            if (saveQuery.getParameter<bool>("IsOperationCancelled", false) == true)
            {
                return;
            }

            // While a save is pending, the new project waits for the finish message so it does not
            // replace the model before the save ends.
            if (saveQuery.getParameter<bool>("WaitSaveFinished", false) == true)
            {
                _isSelectAfterProjectSave = true;
                return;
            }

            MessageBus.sendQuery((int)QueryCode.NEW_PROJECT);
            MessageBus.sendMessage((int)MessageCode.UPDATE_ALL_VIEWS, null);
        }

        /// <summary>
        /// Replays a deferred New on the main thread; note this path sends no UPDATE_ALL_VIEWS
        /// message, unlike the direct path in select.
        /// </summary>
        private void onProjectSaveFinished(object arg)
        {
            if (_isSelectAfterProjectSave)
            {
                _isSelectAfterProjectSave = false;
                // A save that failed keeps the unsaved project instead of replacing it.
                if (arg is false)
                    return;
                MessageBus.sendQueryInMainThread(new CQuery((int)QueryCode.NEW_PROJECT));
            }
        }

        /// <summary>
        /// Set only while a New waits on a save; the first PROJECT_SAVE_FINISHED that follows
        /// clears it, whether or not that save succeeded.
        /// </summary>
        bool _isSelectAfterProjectSave;
    }
}

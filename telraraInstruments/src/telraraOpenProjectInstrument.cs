/*
 * Opens a project, first giving the user the chance to save unsaved changes. select sends
 * CHECK_MODEL_CHANGES_SAVED, and a cancel aborts. A pending save sets a flag, so
 * onProjectSaveFinished sends OPEN_PROJECT on the main thread later; otherwise OPEN_PROJECT goes
 * out at once. No file name is passed, unlike the recent-files menu's query.
 */
using telrara.Buses;
using telrara.Executors;
using telrara.Info;

namespace telrara.Instruments
{
    public class telraraOpenProjectInstrument : CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();

            addComponentName("btnOpenProject");
            addComponentName("mnuOpenProject");

            setToolTip("Open");
            setHotKeyToolTip("Ctrl+O");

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

            if (saveQuery.getParameter<bool>("WaitSaveFinished", false) == true)
            {
                _isOpenAfterProjectSave = true;
                return;
            }

            MessageBus.sendQuery(new CQuery((int)QueryCode.OPEN_PROJECT));
        }

        private void onProjectSaveFinished(object arg)
        {
            // The flag is cleared before the result is checked, so one finished save answers at
            // most one pending open, whether or not it succeeded.
            if (_isOpenAfterProjectSave)
            {
                _isOpenAfterProjectSave = false;
                // A save that failed keeps the unsaved project instead of replacing it.
                if (arg is false)
                    return;
                MessageBus.sendQueryInMainThread(new CQuery((int)QueryCode.OPEN_PROJECT));
            }
        }

        bool _isOpenAfterProjectSave;
    }
}

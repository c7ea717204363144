/*
 * Handles the NEW_PROJECT query by turning the running model into a fresh, unsaved project on the
 * main thread. It clears the stored file name and sets the default project name. It then sends
 * clear, undo-reset and default-object queries in that order, marks the model unchanged, refreshes
 * views and points the cursor at the first object.
 */
using telrara.Buses;
using telrara.Data;
using telrara.Helpers;
using telrara.Objects;
using telrara.Properties;
using telrara.Types;
using telrara.Views;
using telrara.Info;

namespace telrara.Executors
{
    public class telraraNewProjectExecutor : CExecutor
    {
        public override void initialize()
        {
            base.initialize();

            addOperationCode((int)QueryCode.NEW_PROJECT);
        }

        public override bool isCreatable()
        {
            return true;
        }

        public override void execute(IQuery query)
        {
            if (query == null)
            {
                return;
            }

            // The caller blocks until the whole reset has run on the main thread.
            ThreadHelper.RunInMainThreadWait(() => {
                // An empty file name makes the next plain save fall back to save-as.
                ParameterBus.setParameter(ParameterNames.PROJECT_FILE_NAME, string.Empty);
                ParameterBus.setParameter(ParameterNames.PROJECT_NAME, Resources.NewProject);

                CQuery closeProjectQuery = new CQuery((int)QueryCode.CLEAR_MODEL);
                // Sent as queries so the close and undo reset run before the model is
                // repopulated.
                MessageBus.sendMessage((int)MessageCode.QUERY, closeProjectQuery);

                CQuery resetUndoRedoStackQuery = new CQuery((int)QueryCode.RESET_UNDO_REDO_STACK);
                MessageBus.sendMessage((int)MessageCode.QUERY, resetUndoRedoStackQuery);

                CQuery initialQuery = new CQuery((int)QueryCode.CREATE_DEFAULT_OBJECTS);
                MessageBus.sendMessage((int)MessageCode.QUERY, initialQuery);

                // Set after the default objects exist, so creating them does not leave the new
                // project marked as changed.
                ParameterBus.setParameter(ParameterNames.IS_MODEL_CHANGED, false);

                MessageBus.sendMessage((int)MessageCode.UPDATE_ALL_VIEWS, null);

                // The cursor moves to the first object of the new model, which the default-object
                // query has just filled.
                _model.Cursor.Object = _model.getFirstObject<IObject>();

                MessageBus.sendQuery((int)QueryCode.COMPUTE_CONNECTED);
            });
        }
    }
}

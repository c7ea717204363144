using telrara.Buses;
using telrara.Data;
using telrara.Helpers;
using telrara.Objects;
using telrara.Properties;
using telrara.Types;
using telrara.Views;

namespace telrara.Executors
{
    /// <summary>
    /// Resets the application to an empty project. All steps run on the main thread, and the call
    /// waits for them to finish.
    /// </summary>
    public class telraraNewProjectExecutor : CExecutor
    {
        public override void initialize()
        {
            base.initialize();

            addOperationCode(OperationCodes.NEW_PROJECT);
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

            ThreadHelper.RunInMainThreadWait(() => {
                ParameterBus.setParameter(ParameterNames.PROJECT_FILE_NAME, string.Empty);
                ParameterBus.setParameter(ParameterNames.PROJECT_NAME, Resources.NewProject);

                CQuery closeProjectQuery = new CQuery(OperationCodes.CLOSE_PROJECT);
                // Sent as max-priority queries so the close and undo reset run ahead of queued
                // work, before the model is repopulated.
                MessageBus.sendMessage(MessageCodes.MAX_PRIORITY_QUERY, closeProjectQuery);

                CQuery resetUndoRedoStackQuery = new CQuery(OperationCodes.RESET_UNDO_REDO_STACK);
                MessageBus.sendMessage(MessageCodes.MAX_PRIORITY_QUERY, resetUndoRedoStackQuery);

                CQuery initialQuery = new CQuery(4);
                MessageBus.sendMessage(MessageCodes.MAX_PRIORITY_QUERY, initialQuery);

                // Cleared after the initial population so the objects created for the new project
                // do not count as unsaved changes.
                ParameterBus.setParameter(ParameterNames.IS_MODEL_CHANGED, false);

                _model.Cursor.Object = _model.getFirstObject<IObject>();

                MessageBus.sendMessage(MessageCodes.UPDATE_VIEWS, null);

                MessageBus.sendQuery(OperationCodes.COMPUTE_CONNECTED);
            });
        }
    }
}

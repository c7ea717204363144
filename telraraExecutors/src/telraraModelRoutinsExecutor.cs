/*
 * Routes model queries to the shared _model. It clears the model, builds the default object chain,
 * reads or sets the cursor object, restores pointers, runs post-load steps and selects the default
 * object. Object creation goes through the message bus as CREATE_OBJECT queries rather than
 * through the model directly. Moving the cursor to the default object is queued on the main
 * window's dispatcher, so it may not have happened yet when this query returns.
 */
using telrara.Model;
using telrara.Objects;
using telrara.Info;
using System;

namespace telrara.Executors
{
    public class telraraModelRoutinsExecutor : CExecutor
    {
        public override void initialize()
        {
            base.initialize();
            addOperationCode((int)QueryCode.CLEAR_MODEL);
            addOperationCode((int)QueryCode.CREATE_DEFAULT_OBJECTS);
            addOperationCode((int)QueryCode.SET_CURRENT_OBJECT);
            addOperationCode((int)QueryCode.GET_CURRENT_OBJECT);
            addOperationCode((int)QueryCode.RESTORE_POINTERS);
            addOperationCode((int)QueryCode.EXECUTE_AFTER_LOAD);
            addOperationCode((int)QueryCode.SET_CURSOR_TO_DEFAULT_OBJECT);
        }

        public override bool isCreatable()
        {
            return true;
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;
            switch (query.OperationCode)
            {
                case (int)QueryCode.CLEAR_MODEL:
                    clearModel(query);
                    break;
                case (int)QueryCode.CREATE_DEFAULT_OBJECTS:
                    createDefaultObjects(query);
                    break;
                case (int)QueryCode.SET_CURRENT_OBJECT:
                    setCurrentObject(query);
                    break;
                case (int)QueryCode.GET_CURRENT_OBJECT:
                    getCurrentObject(query);
                    break;
                case (int)QueryCode.RESTORE_POINTERS:
                    restorePointers(query);
                    break;
                case (int)QueryCode.EXECUTE_AFTER_LOAD:
                    executeAfterLoad(query);
                    break;
                case (int)QueryCode.SET_CURSOR_TO_DEFAULT_OBJECT:
                    setCursorToDefaultObject(query);
                    break;
            }
        }
        void clearModel(IQuery query)
        {
            _model.clear();
        }

        void createDefaultObjects(IQuery query)
        {
            string[] classNames = CModel.getDefaultObjectClassNames();

            // Each created object becomes the parent of the next. Class names A, B and C yield A
            // under castToParent(null), B under A and C under B.
            IObject parent = null;
            foreach (string className in classNames)
            {
                IQuery createObjectQuery = new CQuery((int)QueryCode.CREATE_OBJECT, "ClassName", className);
                telrara.Buses.MessageBus.sendMessage((int)MessageCode.QUERY, createObjectQuery);
                // The created object is read back from the same query after sendMessage returns.
                IObject child = createObjectQuery.getParameter<IObject>("Object");
                if (child != null)
                {
                    child.setParent(child.castToParent(parent));
                }
                // Assigned even when null, so an object created after a failed creation gets
                // castToParent(null) as its parent.
                parent = child;
            }
        }

        void setCurrentObject(IQuery query)
        {
            _model.Cursor.Object = query.getParameter<IObject>("Object");
        }

        void getCurrentObject(IQuery query)
        {
            query.setParameter("Object", _model.Cursor.Object);
        }

        void restorePointers(IQuery query)
        {
            _model.restorePointers();
        }

        void executeAfterLoad(IQuery query)
        {
            _model.executeAfterLoad();
        }

        void setCursorToDefaultObject(IQuery query)
        {
            // With no object for which isDefaultSelectedObject holds, the cursor is left as it is.
            IObject defaultObject = _model.getObjectPredicate(obj => obj.isDefaultSelectedObject());

            if (defaultObject != null)
            {
                System.Windows.Window window = telrara.Buses.ParameterBus.getParameter<System.Windows.Window>("MainWindow", null);
                // BeginInvoke queues the cursor change on the window's thread and returns at once;
                // the IObject overload below is its target.
                window.Dispatcher.BeginInvoke(new Action<IObject>(setCursorToDefaultObject), defaultObject);
            }
        }

        void setCursorToDefaultObject(IObject defaultObject)
        {
            _model.Cursor.Object = defaultObject;
        }



    }
}

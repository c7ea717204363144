using telrara.Model;
using telrara.Objects;
using System;

namespace telrara.Executors
{
    public class telraraModelRoutinsExecutor : CExecutor
    {
        public override void initialize()
        {
            base.initialize();
            addOperationCode(3);
            addOperationCode(4);
            addOperationCode(10);
            addOperationCode(11);
            addOperationCode(16);
            addOperationCode(20);
            addOperationCode(25);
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
                case 3:
                    clearModel(query);
                    break;
                case 4:
                    createDefaultObjects(query);
                    break;
                case 10:
                    setCurrentObject(query);
                    break;
                case 11:
                    getCurrentObject(query);
                    break;
                case 16:
                    restorePointers(query);
                    break;
                case 20:
                    executeAfterLoad(query);
                    break;
                case 25:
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

            IObject parent = null;
            foreach (string className in classNames)
            {
                IQuery createObjectQuery = new CQuery(1, "ClassName", className);
                telrara.Buses.MessageBus.sendMessage(1, createObjectQuery);
                IObject child = createObjectQuery.getParameter<IObject>("Object");
                if (child != null)
                {
                    IObject roParent = child.castToParent(parent);
                    child.setParent(roParent);
                }
                parent = child;
            }
        }

        void setCurrentObject(IQuery query)
        {
            IObject obj = query.getParameter<IObject>("Object");
            _model.Cursor.Object = obj;
        }

        void getCurrentObject(IQuery query)
        {
            IObject obj = _model.Cursor.Object;
            query.setParameter("Object", obj);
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
            IObject defaultObject = _model.getObjectPredicate(new Func<IObject, bool>(
                (IObject obj) => { return obj.isDefaultSelectedObject(); }
                )
            );

            if (defaultObject != null)
            {
                System.Windows.Window window = telrara.Buses.ParameterBus.getParameter<System.Windows.Window>("MainWindow", null);
                window.Dispatcher.BeginInvoke(new Action<IObject>(setCursorToDefaultObject), defaultObject);
            }
        }

        void setCursorToDefaultObject(IObject defaultObject)
        {
            _model.Cursor.Object = defaultObject;
        }



    }
}

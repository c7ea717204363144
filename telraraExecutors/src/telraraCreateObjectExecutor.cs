/*
 * Handles the CREATE_OBJECT query by building an object from the class name on the query. It then
 * attaches an optional parent and name, and returns the new object on the same query under OBJECT.
 */
using telrara.Helpers;
using telrara.Objects;
using telrara.Types;
using telrara.Views;
using telrara.Info;

namespace telrara.Executors
{
    public class telraraCreateObjectExecutor : CExecutor
    {
        /// <summary>
        /// Created and initialized once in initialize, then reused for every CREATE_OBJECT query
        /// this executor handles.
        /// </summary>
        private CObjectFactory _objectFactory;

        public override void initialize()
        {
            base.initialize();

            addOperationCode((int)QueryCode.CREATE_OBJECT);

            _objectFactory = new CObjectFactory();
            _objectFactory.initialize();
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

            // A query without CLASS_NAME passes an empty class name to the factory.
            string className = query.getParameter(ParameterNames.CLASS_NAME, string.Empty);

            // When the factory returns null, the parent and name steps are skipped, but OBJECT is
            // still set, to null.
            IObject obj = _objectFactory.createObject(className);
            if(obj != null)
            {
                // Change notifications stay off while the parent and name are assigned, and are
                // switched back on once both are set.
                obj.IsChangeNotificationEnabled = false;

                if (query.isParameterExists(ParameterNames.PARENT))
                {
                    IObject parent = query.getParameter<IObject>(ParameterNames.PARENT);
                    obj.setParent(parent);
                }

                if (query.isParameterExists(ParameterNames.NAME))
                {
                    string name = query.getParameter<string>(ParameterNames.NAME);
                    obj.setName(name);
                }

                obj.IsChangeNotificationEnabled = true;
            }
            query.setParameter(ParameterNames.OBJECT, obj);
        }

        private void loadTypes()
        {
        }
    }
}

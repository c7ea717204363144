/*
 * Creates a chain of objects when selected: for each registered class name, in order, it sends a
 * CREATE_OBJECT query and reads the new object back from the query's "Object" parameter. Each new
 * object is parented, through its castToParent, to the previous one (the first to the cursor
 * object) and then becomes the parent for the next, unless afterObjectCreate sets
 * _CreatingCancelled. If any object was kept, all views are refreshed and the cursor moves to the
 * first one.
 */
using System;
using System.Collections.Generic;
using telrara.Buses;
using telrara.Executors;
using telrara.Info;
using telrara.Model;
using telrara.Objects;

namespace telrara.Instruments
{
    public abstract class CCreateObjectInstrument : CPushButtonInstrument
    {
        private List<string> _classNames;
        protected bool _CreatingCancelled;
        public override void initialize()
        {
            base.initialize();
            _classNames = new List<string>();
        }
        protected void addClassName(string className)
        {
            _classNames.Add(className);
        }
        protected void clearClassNames()
        {
            _classNames.Clear();
        }
        protected virtual IObject findParent()
        {
            return null;
        }
        public override void select()
        {
            base.select();
            IObject firstObj = null;
            var parentObj = getCurrentObject();
            foreach (var className in _classNames)
            {
                _CreatingCancelled = false;
                var query = new CQuery((int)QueryCode.CREATE_OBJECT, "ClassName", className);
                MessageBus.sendQuery(query);
                // The query handler must set "Object", because this overload throws when the
                // parameter is missing.
                var obj = query.getParameter<IObject>("Object");
                if (obj != null)
                {
                    var castedParent = obj.castToParent(parentObj);
                    // findParent is the fallback when the object rejects the current parent; the
                    // default version gives no parent.
                    if (castedParent == null)
                        castedParent = findParent();
                    obj.setParent(castedParent);
                    afterObjectCreate(obj);
                    if (!_CreatingCancelled)
                    { 
                        parentObj = obj;
                        if (firstObj == null)
                            firstObj = obj;
                    }
                }
            }
            if (firstObj != null)
            {
                MessageBus.sendMessage((int)MessageCode.UPDATE_ALL_VIEWS, null);
                setCurrentObject(firstObj);
            }
        }
        protected virtual void afterObjectCreate(IObject obj)
        {
            
        }
    }
}

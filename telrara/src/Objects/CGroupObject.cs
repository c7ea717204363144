/*
 * Presents several objects as one editable object. It keeps a list of members, builds from them
 * the set of properties they all share, and writes edits of those properties back to every member.
 * Adding or removing a member rebuilds the shared properties and posts UPDATE_PROPERTY_VIEW on the
 * message bus so that views refresh. The shared properties are clones owned by the group, not the
 * members' own property objects.
 */
using telrara.Buses;
using telrara.Info;
using telrara.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace telrara.Objects
{
    public class CGroupObject : CObject
    {
        protected List<IObject> _objects;

        public CGroupObject()
        {
            initialize();
        }

        /// <summary>
        /// The list is created by initialize, so initialize must run before AddRange; the shared
        /// properties are then built once, after all members are in.
        /// </summary>
        public CGroupObject(List<IObject> objects)
        {
            _name = "Group";

            initialize();

            _objects.AddRange(objects);

            UpdateProperties();
        }

        // Инициализировать объект.
        public override void initialize()
        {
            base.initialize();

            _objects = new List<IObject>();
        }

        // Можно ли создать из GUI.
        public override bool isCreatable()
        {
            return false;
        }

        public override string getDefaultName()
        {
            return "GroupObject";
        }

        /// <summary>
        /// Null objects and objects already in the list are ignored. Passing is_update as false
        /// lets a caller add many members and then call Update once, instead of rebuilding after
        /// each member.
        /// </summary>
        public void addObject(IObject obj, bool is_update = true)
        {
            if (obj == null) return;

            if (_objects.Contains(obj)) return;

            _objects.Add(obj);

            if (is_update == true)
            {
                this.Update();
            }            
        }

        public void Update()
        {
            UpdateProperties();

            MessageBus.sendMessage((int)MessageCode.UPDATE_PROPERTY_VIEW, this); 
        }

        public void removeObject(IObject obj)
        {
            if (obj == null) return;

            if (!_objects.Contains(obj)) return;

            _objects.Remove(obj);

            UpdateProperties();

            MessageBus.sendMessage((int)MessageCode.UPDATE_PROPERTY_VIEW, obj);
        }

        public void clear()
        {
            _objects.Clear();
        }

        public IObject[] getObjects()
        {
            return _objects.ToArray();
        }

        // Получить объект, приведенный к указанному типу.
        public override T getObjectCast<T>()
        {
            if (_objects.Count == 0)
                return base.getObjectCast<T>();

            IObject obj = _objects.First();

            if (obj != null)
            {
                return obj.getObjectCast<T>();
            }

            return default(T);
        }

        /// <summary>
        /// Change handler attached to each shared property. It copies the new value by name to
        /// every member while that member's change notifications are off, then restores the
        /// member's earlier notification setting. Changes to Name are not passed on.
        /// </summary>
        void OnChangeProperty(object x)
        {
            IProperty property = x as IProperty;

            if (property.Name == "Name")
                return;

            foreach (var o in _objects)
            {
                bool state = o.IsChangeNotificationEnabled;

                o.IsChangeNotificationEnabled = false;

                o.setPropertyValue(property.Name, property.getValueAsObject());

                o.IsChangeNotificationEnabled = state;
            }
        }

        protected virtual void UpdateProperties()
        {
            // The Name property is fetched before the old properties are destroyed, so it can be
            // added back, hidden, as the only property carried over.
            IProperty name_property = getProperty("Name");

            DestroyProperties();

            _properties.Clear();

            addProperty(name_property);

            name_property.IsVisible = false;

            Dictionary<string, List<IProperty>> properties = new Dictionary<string, List<IProperty>>();

            foreach (var o in _objects)
            {
                // A member that is itself a group ends the rebuild here, which leaves only the
                // hidden Name property.
                if (o is CGroupObject) return;

                var list = o.getProperties();

                foreach (var l in list)
                {
                    if (!properties.ContainsKey(l.Name))
                    {
                        properties.Add(l.Name, new List<IProperty>());
                    }

                    properties[l.Name].Add(l);
                }
            }

            List<IProperty> list_of_identical = new List<IProperty>();

            IsChangeNotificationEnabled = false;

            foreach (var it in properties)
            {
                // A property is shared only when every member has one with that name and the first
                // copy is writable and visible for groups. For example, Width on all three of
                // three members gives a list of three.
                if (it.Value.Count == _objects.Count && !it.Value[0].IsReadOnly && it.Value[0].IsVisibleForGroupObject)
                {
                    bool is_has_read_only = false;
                    bool is_identical = true;

                    string firstValue = it.Value[0].ToString();

                    foreach (var v in it.Value)
                    {
                        if (v.IsReadOnly)
                        {
                            is_has_read_only = true;

                            break;
                        }

                        if (firstValue != v.ToString())
                        {
                            is_identical = false;

                            break;
                        }
                    }

                    if (!is_has_read_only)
                    {
                        IProperty groupProperty = (IProperty)it.Value[0].Clone();

                        list_of_identical.Add(groupProperty);

                        groupProperty.parse(it.Value[0].ToString());
                        groupProperty.LinkedObject = this;

                        // Members that disagree, for example Width 10 and 20, give an empty value
                        // marked undefined; members that agree, for example 10 and 10, give 10.
                        if (!is_identical)
                        {
                            groupProperty.setValue(string.Empty);
                            groupProperty.IsUndefinedState = true;
                        }
                    }
                }
            }

            IsChangeNotificationEnabled = true;

            foreach (var p in list_of_identical)
            {
                // Handlers are attached only after notifications are switched back on. A Name
                // clone gets the handler but is not added, so the group keeps its own Name.
                p.setOnChange(OnChangeProperty);

                if (p.Name == "Name") continue;

                _properties.Add(p.Name, p);
            }
        }
    }
}

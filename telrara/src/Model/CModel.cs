/*
 * Holds every object of a project in one list, locking on that list for reads and changes. Added
 * objects can get a unique indexed name and a per-type numeric ID. Removal cascades to children
 * and to owners of link properties that must go with their target, and clears the remaining links
 * to removed objects. An id-to-object cache speeds up restorePointers and is emptied after it;
 * each add, remove or clear publishes "IsModelChanged" on ParameterBus, and an optional timer asks
 * the main thread to save the project periodically.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using telrara.Buses;
using telrara.Common;
using telrara.Executors;
using telrara.Info;
using telrara.Objects;

namespace telrara.Model
{
    public class CModel : IModel
    {
        /// <summary>
        /// Shared by all models; blank names are ignored, but duplicates are kept.
        /// </summary>
        private static List<string> _defaultObjectClassNames = new List<string>();
        private List<IObject> _objects = new List<IObject>();
        /// <summary>
        /// Filled in bulk by updateObjectIdCache or one entry at a time by getObjectByIdCached, and
        /// emptied by clear and at the end of restorePointers.
        /// </summary>
        private Dictionary<string, IObject> _objectIdCache = new Dictionary<string, IObject>();
        private ICursor _cursor = new CCursor();
        private Dictionary<string, int> _maxNumericIDTable = new Dictionary<string, int>();
        private Timer _timerAutoSaveProject;
        /// <summary>
        /// Set only when a running timer was paused, so resume restarts only a timer that pause
        /// stopped.
        /// </summary>
        private bool _is_paused = false; 
        public void clear()
        {
            lock (_objects)
            {
                // The cursor is cleared first so it cannot keep pointing at an object no longer in
                // the model.
                _cursor.Object = null;
                _objects.Clear();
            }
            clearObjectIdCache();
            setModelChanged(true);
            _maxNumericIDTable.Clear();
            GC.Collect();
        }
        public void addObject(IObject obj, bool updateParameters)
        {
            if (obj == null)
                return;
            lock (_objects)
            {
                // Naming happens before the object joins the list, so getUniqueName never compares
                // it with itself.
                if (updateParameters)
                    updateObjectParameters(obj);
                _objects.Add(obj);
                obj.Model = this;
                // A negative NumericID marks an unassigned one. getFreeNumericID then scans the
                // list, which now includes obj; for example, same-type objects with IDs 1 and 4
                // give obj 5.
                if ((obj.IsUseNumericID) &&
                    (obj.NumericID < 0))
                {
                    obj.NumericID = getFreeNumericID(obj);
                }
            }
            setModelChanged(true);
        }
        public void removeObject(IObject obj)
        {
            if (obj == null)
                return;
            removeObjects(new List<IObject>() { obj });
        }
        /// <summary>
        /// Removal runs in a fixed order under the list lock. It gathers the deletable objects with
        /// their children, lets breakLinkPropertyLinks add link owners and clear other links, and
        /// calls beforeRemove on each with the full list while parents are still set. Only then
        /// does it detach all parents and drop the objects from the list.
        /// </summary>
        public void removeObjects(List<IObject> objects)
        {
            if (objects == null)
                return;
            lock (_objects)
            {
                var removingObjects = new List<IObject>();
                for (int i = 0; i < objects.Count; i++)
                {
                    var obj = objects[i];
                    // Only the objects passed in are checked for membership and isCanBeDeleted;
                    // children gathered by getAllChilds go with their parent.
                    if ((obj != null) &&
                            (_objects.Contains(obj)) &&
                            (obj.isCanBeDeleted()))
                    {
                        removeObjectFromIdCache(obj.getId());
                        removingObjects.Add(obj);
                        obj.getAllChilds(removingObjects);
                    }
                }
                breakLinkPropertyLinks(removingObjects);
                for (int i = 0; i < removingObjects.Count; i++)
                {
                    var obj = removingObjects[i];
                    if (obj != null)
                        obj.beforeRemove(removingObjects);
                }
                breakHierarchicalLinks(removingObjects);
                for (int i = 0; i < removingObjects.Count; i++)
                {
                    var obj = removingObjects[i];
                    if (_objects.Contains(obj))
                        _objects.Remove(obj);
                }
            }
            setModelChanged(true);
        }
        /// <summary>
        /// Scans all model objects for link properties that point into removingObjects; the list it
        /// extends is the same one later used for beforeRemove and removal.
        /// </summary>
        private void breakLinkPropertyLinks(List<IObject> removingObjects)
        {
            for (int i = 0; i < _objects.Count; i++)
            {
                var obj = _objects[i];
                if (obj != null)
                {
                    var properties = obj.getProperties();
                    foreach (var property in properties)
                    {
                        if (property is CLinkProperty)
                        {
                            var linkProperty = property as CLinkProperty;
                            var value = linkProperty.getValue();
                            // An owner that is appended here is not checked again for links to
                            // itself, so a chain of such links is followed only one step. An owner
                            // already being removed is not appended twice.
                            if (removingObjects.Contains(value))
                            {
                                // An owner marked to go with its linked object is removed too,
                                // along with its children; otherwise only the link is set to null.
                                if (linkProperty.isRemoveOwnerWithLinkedObject)
                                {
                                    if (!removingObjects.Contains(obj))
                                    {
                                        removingObjects.Add(obj);
                                        obj.getAllChilds(removingObjects);
                                    }
                                }
                                else
                                {
                                    obj.IsChangeNotificationEnabled = false;
                                    linkProperty.setValue(null);
                                    obj.IsChangeNotificationEnabled = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        private void breakHierarchicalLinks(List<IObject> objects)
        {
            if (objects == null)
                return;
            for (int i = 0; i < objects.Count; i++)
            {
                var obj = objects[i];
                // Every removed object is detached from its parent, including those removed as
                // children or as link owners.
                if (obj != null)
                    obj.setParent(null);
            }
        }
        /// <summary>
        /// Linear scan with ordinal string equality; it returns the first object with that id, or
        /// null, and null for a blank id.
        /// </summary>
        public IObject getObjectById(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
                return null;
            IObject result = null;
            lock (_objects)
            {
                for (int i = 0; i < _objects.Count; i++)
                {
                    var item = _objects[i];
                    if (item == null)
                        continue;
                    if (item.getId() == id)
                    {
                        result = item;
                        break;
                    }
                }
            }
            return result;
        }
        private void updateObjectParameters(IObject obj)
        {
            if (obj == null)
                return;
            obj.IsChangeNotificationEnabled = false;
            string name;
            // Indexed names use a two-digit suffix: with default name "Pipe", the first free of
            // "Pipe_01", "Pipe_02" and so on is taken. Otherwise the default name is used even if
            // another object already has it.
            if (obj.IsNameIndexEnabled)
                name = getUniqueName(obj, string.Empty, "_{0:00}");
            else
                name = obj.getDefaultName();
            obj.setName(name);
            obj.IsChangeNotificationEnabled = true;
        }
        public static void addDefaultObjectClassName(string className)
        {
            if (string.IsNullOrWhiteSpace(className))
                return;
            _defaultObjectClassNames.Add(className);
        }
        public static string[] getDefaultObjectClassNames()
        {
            return _defaultObjectClassNames.ToArray();
        }
        public List<IObject> getObjectsByClassNames(List<string> classNames)
        {
            var result = new List<IObject>();
            lock (_objects)
            {
                for (int i = 0; i < _objects.Count; i++)
                {
                    var obj = _objects[i];
                    if (obj == null)
                        continue;
                    var objectType = obj.GetType();
                    // Matches the exact runtime type name, so subclasses of a listed class are not
                    // included; getObjectsCast<T> does include them.
                    if (classNames.Contains(objectType.Name))
                        result.Add(obj);
                }
            }
            return result;
        }
        public List<T> getObjectsCast<T>()
        {
            lock (_objects)
                return _objects.Where(o => (o is T)).Cast<T>().ToList();
        }

        public List<T> getObjectsCastSorted<T>()
        {
            var res = getObjectsCast<T>();
            // Returns a new sorted list; the model's own order is unchanged.
            res.Sort(new Common.CCommonFunctions.DefaultOrderedObjectsComparer<T>());
            return res;
        }
        public IObject getFirstObject<T>()
        {
            IObject result = null;
            lock (_objects)
            {
                for (int i = 0; i < _objects.Count; i++)
                {
                    var obj = _objects[i];
                    if (obj is T)
                    {
                        result = obj;
                        break;
                    }
                }
            }
            return result;
        }
        public List<IObject> getAllObjects()
        {
            var result = new List<IObject>();
            lock (_objects)
                result.AddRange(_objects);
            return result;
        }
        public void restorePointers()
        {
            lock (_objects)
            {
                // Fills the cache once so each id lookup made while objects restore their
                // references is a dictionary hit instead of a full scan.
                updateObjectIdCache();
                for (int i = 0; i < _objects.Count; i++)
                {
                    var obj = _objects[i];
                    if (obj == null)
                        return;
                    // Each object resolves its stored ids through getObjectByIdCached, which still
                    // falls back to a scan for ids not yet cached.
                    obj.restorePointers(getObjectByIdCached);
                }
                clearObjectIdCache();
            }
        }
        public IObject getObjectByIdCached(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
                return null;
            IObject result = null;
            lock(_objectIdCache)
            {
                // A cache hit returns at once; a miss scans with getObjectById and caches only a
                // found object, so an unknown id is scanned again on every call.
                if (_objectIdCache.ContainsKey(id))
                    return _objectIdCache[id];
                result = getObjectById(id);
                if (result != null)
                    _objectIdCache.Add(id, result);
            }
            return result;
        }
        public void clearObjectIdCache()
        {
            _objectIdCache.Clear();
        }
        public void updateObjectIdCache()
        {
            _objectIdCache.Clear();
            for (int i = 0; i < _objects.Count; i++)
            {
                var obj = _objects[i];
                string id = obj.getId();
                // The first object with a given id wins, and later duplicates are left out. This
                // method takes no lock itself; restorePointers calls it while holding the list
                // lock.
                if (!_objectIdCache.ContainsKey(id))
                    _objectIdCache.Add(id, obj);
            }
        }
        private void removeObjectFromIdCache(string id)
        {
            lock (_objectIdCache)
            {
                if (_objectIdCache.ContainsKey(id))
                    _objectIdCache.Remove(id);
            }
        }
        /// <summary>
        /// With a blank name the search starts at the default name plus index 1; with a given name
        /// it tries the bare name first, then index 2 upward, so a taken "Pipe" gives "Pipe_02". A
        /// blank default name gives an empty string.
        /// </summary>
        private string getUniqueName(IObject obj, string name, string nameIndexFormat)
        {
            int idx = 1;
            var newName = string.Empty;
            var defName = obj.getDefaultName();
            if (string.IsNullOrWhiteSpace(name))
            {
                if (string.IsNullOrWhiteSpace(defName))
                    return string.Empty;
                name = defName;
                newName = name + string.Format(nameIndexFormat, idx);
            }
            else
                newName = name;
            IObject nameObj;
            do
            {
                // Loops until no object has newName, so the result is unique at the time of the
                // call.
                nameObj = getObjectByName(newName);
                if (nameObj != null)
                {
                    idx++;
                    newName = name + string.Format(nameIndexFormat, idx);
                }
            }
            while (nameObj != null);
            return newName;
        }
        public IObject getObjectByName(string name)
        {
            IObject result = null;
            lock (_objects)
            {
                for (int i = 0; i < _objects.Count; i++)
                {
                    var item = _objects[i];
                    if (item.getName() == name)
                    {
                        result = item;
                        break;
                    }
                }
            }
            return result;
        }
        public T getObjectByNameCast<T>(string name)
        {
            T result = default(T);
            lock (_objects)
            {
                for (int i = 0; i < _objects.Count; i++)
                {
                    var item = _objects[i];
                    // Returns the first object that is both a T and has the name, or default(T)
                    // when none matches.
                    if (item is T &&
                        item.getName() == name)
                    {
                        result = (T)(object)item;
                        break;
                    }
                }
            }
            return result;
        }
        public void executeAfterLoad()
        {
            lock (_objects)
            {
                for (int i = 0; i < _objects.Count; i++)
                {
                    var obj = _objects[i];
                    if (obj != null)
                        obj.afterLoad();
                }
            }
        }
        private void setModelChanged(bool isChanged)
        {
            // The flag is kept on ParameterBus under "IsModelChanged" rather than in a field;
            // every call in this class passes true.
            ParameterBus.setParameter("IsModelChanged", isChanged);
        }

        public IObject getObjectPredicate(Func<IObject, bool> predicate)
        {
            IObject result = null;
            lock(_objects)
            {
                for(int i = 0; i < _objects.Count; i++)
                {
                    // The predicate is called for each entry in order, null entries included,
                    // while the list lock is held.
                    if (predicate.Invoke(_objects[i]))
                    {
                        result = _objects[i];
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// IDs are numbered per exact runtime type: the result is one more than the largest
        /// NumericID among objects of that type, so 1 when there are none, and 0 for a null object.
        /// Gaps are not reused.
        /// </summary>
        public int getFreeNumericID(IObject obj)
        {
            if (obj == null)
                return 0;
            var objType = obj.GetType();
            var maxNumId = 0;
            lock (_objects)
            {
                for (int i = 0; i < _objects.Count; i++)
                {
                    var item = _objects[i];
                    if (item.GetType() != objType)
                        continue;
                    var currNumId = item.NumericID;
                    if (currNumId > maxNumId)
                        maxNumId = currNumId;
                }
            }
            return maxNumId + 1;
        }

        public void SetTimeAutoSaveProject(int minutes)
        {
            double milliseconds = 60000.0 * minutes;
            // A timer already running with the same interval, within 0.1 ms, is left alone so
            // repeated calls do not restart its countdown; any other running timer is stopped. For
            // example, 5 minutes is 300000 ms.
            if (_timerAutoSaveProject?.Enabled ?? false)
            {
                if (_timerAutoSaveProject.Enabled &&
                    Math.Abs(_timerAutoSaveProject.Interval - milliseconds) < 0.1)
                    return;
                _timerAutoSaveProject.Stop();
            }
            // Zero or negative minutes leave the timer stopped. The Elapsed handler is attached
            // only when the timer is first created, and the interval is never below 1000 ms.
            if (minutes > 0)
            {
                if (_timerAutoSaveProject == null)
                {
                    _timerAutoSaveProject = new Timer();
                    _timerAutoSaveProject.Elapsed += AutoSaveProject;
                }
                _timerAutoSaveProject.Interval = Math.Max(1000.0, milliseconds);
                _timerAutoSaveProject.Start();
            }
        }

        public void PauseTimeAutoSaveProject()
        {
            if (_timerAutoSaveProject?.Enabled ?? false)
            {
                _timerAutoSaveProject.Stop();
                _is_paused = true;
            }
        }

        public void ResumeTimeAutoSaveProject()
        {
            // Only a timer stopped by PauseTimeAutoSaveProject is restarted, so a timer that was
            // never started stays off.
            if(_is_paused)
            {
                _timerAutoSaveProject.Start();
                _is_paused = false;
            }            
        }

        private void AutoSaveProject(Object sender, ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread, so the save query is sent through
            // sendQueryInMainThread; without a project file name nothing is saved.
            if (!string.IsNullOrWhiteSpace(ParameterBus.getParameter("ProjectFileName", string.Empty)))
            {
                var query = new CQuery((int)QueryCode.SAVE_PROJECT);
                query.setParameter("IsAutoSaveProject", true);
                MessageBus.sendQueryInMainThread(query);
            }
        }

        public ICursor Cursor { get { return _cursor; } set { _cursor = value; } }
    }
}

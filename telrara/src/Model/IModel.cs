/*
 * Contract for the container of IObjects: it adds, removes and clears objects, and finds them by
 * id, name, class names, type or predicate. It also exposes a cursor for the current object, a
 * cached id lookup with a method to clear the cache, restorePointers and executeAfterLoad, a free
 * numeric id for an object, and set, pause and resume for an autosave timer given in minutes.
 */
using System;
using System.Collections.Generic;

namespace telrara.Model
{
	using telrara.Objects;

	public interface IModel
    {
        void clear();
        void addObject(IObject obj, bool updateParameters);
        void removeObject(IObject obj); 
        void removeObjects(List<IObject> objects);
        IObject getObjectById(string id);

        List<IObject> getObjectsByClassNames(List<string> classNames);
        List<T> getObjectsCast<T>();
        List<T> getObjectsCastSorted<T>();
        IObject getFirstObject<T>();
        List<IObject> getAllObjects();
		
        void restorePointers();
        IObject getObjectByIdCached(string id);
        void clearObjectIdCache();

        IObject getObjectByName(string name);
	    T getObjectByNameCast<T>(string name);

        ICursor Cursor { get; set; }
        void executeAfterLoad();

	    IObject getObjectPredicate(Func<IObject, bool> predicate);
		int getFreeNumericID(IObject obj);
	    void SetTimeAutoSaveProject(int minutes);
	    void PauseTimeAutoSaveProject();
	    void ResumeTimeAutoSaveProject();
    }
}

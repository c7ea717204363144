/*
 * Contract for a node in the model tree: it has a name and an id, a parent and children, typed
 * properties, and can be cloned. A parent can be stored as an id alone, and restorePointers later
 * turns stored ids into objects through a lookup function. Children and all descendants are
 * fetched by type, with optional predicates and sorting. isCanBeDeleted and isCanBeDeletedByUser
 * gate removal, and beforeRemove receives the whole set of objects being removed.
 */
using System;
using System.Collections.Generic;
using telrara.Model;

namespace telrara.Objects
{
	public interface IObject : ICloneable
    {
	    #region basic methods

	    void initialize();
        bool isCreatable();

        #endregion

        #region names and ids

        string getDefaultName();

        string getName();
        string Name { get; }
        void setName(string name);

        string getId();
        void setId(string id);

	    #endregion

	    #region get and set parrent/childs methods

	    IObject getParent();
        void setParentId(string parentId);
	    string getParentId();
        void setParent(IObject parent);
        void addChild(IObject child);
        void removeChild(IObject child);

        #endregion

        #region some properties methods

        T getPropertyValue<T>(string propertyName);
        IProperty getProperty(string propertyName);
        T getProperty<T>();

        T[] getProperties<T>();
	    bool setPropertyValue(string propertyName, object value);
	    IProperty[] getProperties();

	    void UpdatePropertiesCondition(bool bWithChilds = false);

	    #endregion

        #region getObject methods
        IObject castToParent(IObject obj);
        IObject getObject<T>();
        T getObjectCast<T>();

	    #endregion

	    #region getAllChilds methods

        /// <summary>
        /// These forms fill a list the caller supplies; only GetAllChildsCast returns a list of its
        /// own.
        /// </summary>
        void getAllChilds(List<IObject> objects);
		void getAllChilds(List<IObject> objects, Func<IObject, bool> predicate);
		void getAllChildsCast<T>(List<T> objects);
	    List<T> GetAllChildsCast<T>();
		void getAllChildsCast<T>(List<T> objects, Func<T, bool> predicate); 

        #endregion

        #region Childs methods
        int getChildCount();

        List<T> getChildsCast<T>();
        List<T> getChildsCastSorted<T>();
        IObject getChild<T>();
        T getChildCast<T>();
        T getChildCast<T>(Func<T, bool> predicate);
        void sortChild(Comparison<IObject> comparition);
    	#endregion

        #region delete methods

        bool isCanBeDeleted();
        bool isCanBeDeletedByUser();

        #endregion

        /// <summary>
        /// Takes a lookup from id to object; IModel.getObjectById has a matching signature.
        /// </summary>
        void restorePointers(Func<string, IObject> getObjectByIdFunc);
        void afterLoad();

        void beforeRemove(List<IObject> removingObjects);
        object cloneSelf();
        IObject CloneWithoutAddingToModel(); 
        void replaceClonePrototypeLinks();
        bool isDefaultSelectedObject();
        void afterSetParent();
        
        bool IsChangeNotificationEnabled { get; set; }
		
		bool isPropertySerializable(IProperty property);

	    IModel Model { get; set; }
	    bool IsNameIndexEnabled { get; set; }
	    bool isVisible();

		IObject ClonePrototypeObject { get; set; }

	    /// <summary>
	    /// A per-object number paired with IsUseNumericID; IModel.getFreeNumericID takes an object
	    /// and returns an int for it.
	    /// </summary>
	    int NumericID { get; set; }
	    bool IsUseNumericID { get; set; }

	    void copyPropertyValues(IObject cloneObject);

	    void copyPropertyValues(IObject copyObject, string[] ignoreNames);
    }
}

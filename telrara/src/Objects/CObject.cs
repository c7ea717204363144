/*
 * Base object of the model tree. Each instance has an ID, a name, a parent and an ordered child
 * list, plus a dictionary of named properties through which values are read, set and copied.
 * initialize must run first: it assigns a fresh GUID, creates the child and property collections,
 * and registers the Name and NumericID properties. setParent keeps parent and child links in step,
 * and after loading, restorePointers rebuilds parents and links from stored IDs. Cloning copies
 * property values into a new object created through a message-bus query, then clones the children
 * into it recursively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using telrara.Buses;
using telrara.Common;
using telrara.Executors;
using telrara.Info;
using telrara.Model;
using telrara.Properties;


namespace telrara.Objects
{
	public abstract class CObject : IObject
	{
		private string _id = string.Empty;
		protected string _name = string.Empty;
		/// <summary>
		/// The parent's ID is kept as text so that restorePointers can rebuild the tree when only
		/// IDs are known after loading.
		/// </summary>
		private string _parentId = String.Empty;
		protected IObject _parent;
		/// <summary>
		/// Null until initialize runs; the child methods index it directly.
		/// </summary>
		private List<IObject> _childs;
		private bool _isCanBeDeleted = true;
		private bool _isCanBeDeletedByUser = true;
		protected Dictionary<string, IProperty> _properties;
		protected IModel _model;
		private bool _isChangeNotificationEnabled = true;
		protected bool _isNameIndexEnabled = true;
		protected int _numericID = -1;
		protected bool _isUseNumericID = false;

		public abstract string getDefaultName();

		public virtual void initialize()
		{
			_id = Guid.NewGuid().ToString();

			_childs = new List<IObject>();
			_properties = new Dictionary<string, IProperty>();

			// Both properties are created with the names of their backing fields, _name and
			// _numericID. NumericID is hidden from display.
			CStringProperty propName = new CStringProperty("Name", this, "_name");
			propName.Category = "00_Identification";
			propName.DisplayName = Resources.Name;
			propName.MinWidthEditField = 200;
			// addProperty uses Dictionary.Add, so a subclass that registers another property named
			// Name or NumericID throws.
			addProperty(propName);

			CIntProperty propNumericID = new CIntProperty("NumericID", this, "_numericID");
			propNumericID.Category = "00_Identification";
			propNumericID.DisplayName = "NumericID";
			propNumericID.IsVisible = false;
			addProperty(propNumericID);
		}

		public virtual void Destroy()
		{
			DestroyProperties();
		}

		protected virtual void DestroyProperties()
		{
			foreach (IProperty prop in _properties.Values)
			{
				prop.Destroy();
			}
		}

		public string getName()
		{
			return _name;
		}

		public string Name
		{
			get { return _name; }
		}

		public void setName(string name)
		{
			// This goes through the Name property's setValue rather than writing _name, so
			// whatever rules that property applies also hold here.
			setPropertyValue("Name", name);
		}

		public string getId()
		{
			return _id;
		}

		public void setId(string id)
		{
			_id = id;
		}

		public IObject getParent()
		{
			return _parent;
		}

		public void setParent(IObject parent)
		{
			// Returning early for the same parent keeps afterSetParent from firing when nothing
			// changes.
			if (_parent == parent)
				return;

			// The old parent drops this child first, so a move does not leave the object in its
			// previous parent's list.
			if (_parent != null)
				_parent.removeChild(this);

			_parent = parent;

			if (_parent != null)
			{
				_parent.addChild(this);
				_parentId = _parent.getId();
			}
			else
			{
				_parentId = string.Empty;
			}

			afterSetParent();
		}

		public void setParentId(string parentId)
		{
			// Only the stored ID changes; the actual parent link is made later, for example by
			// restorePointers.
			_parentId = parentId;
		}

		public string getParentId()
		{
			return _parentId;
		}

		public void addChild(IObject child)
		{
			// Null and already-present children are ignored, so afterAddChild runs only when the
			// list actually grows.
			if (child == null)
				return;

			if (_childs.Contains(child))
				return;

			_childs.Add(child);

			afterAddChild();
		}

		public void removeChild(IObject child)
		{
			if (child == null)
				return;

			if (_childs.Contains(child) == false)
				return;

			_childs.Remove(child);

			afterRemoveChild();
		}

		public T getPropertyValue<T>(string propertyName)
		{
			// A missing name, or a property whose value type differs, gives default(T). For
			// example, getPropertyValue<int> on a CDoubleProperty returns 0.
			CProperty<T> prop = getProperty(propertyName) as CProperty<T>;
			if (prop == null)
				return default(T);

			return prop.getValue();
		}

		public bool setPropertyValue(string propertyName, object value)
		{
			IProperty property = getProperty(propertyName);
			if (property == null)
				return false;

			// Returns false when no property has that name; otherwise it returns the result of the
			// property's own setValue.
			return property.setValue(value);
		}

		public void setPropertyVisible(string propertyName, bool isVisible)
		{
			IProperty prop = getProperty(propertyName);
			if (prop == null)
				return;

			prop.IsVisible = isVisible;
		}

		public void setPropertyReadOnly(string propertyName, bool isReadOnly)
		{
			IProperty prop = getProperty(propertyName);
			if (prop == null)
				return;

			prop.IsReadOnly = isReadOnly;
		}

		public virtual IObject castToParent(IObject obj)
		{
			return null;
		}

		public IObject getObject<T>()
		{
			// Checks this object first, then each ancestor in turn. It returns the nearest one of
			// type T, or null past the root.
			if (this is T)
				return this;

			if (_parent != null)
				return _parent.getObject<T>();

			return null;
		}

		public virtual T getObjectCast<T>()
		{
			var obj = getObject<T>();
			if (obj is T)
				return (T)obj;

			return default(T);
		}
		
		public IProperty getProperty(string propertyName)
		{
			if (_properties.ContainsKey(propertyName) == false)
				return null;

			return _properties[propertyName];
		}

		public T getProperty<T>()
		{
			T result = default(T);
			// The loop does not stop at a match, so when several properties are of type T, the
			// last one enumerated is returned.
			foreach (IProperty prop in _properties.Values)
			{
				if (prop is T)
					result = (T)prop;
			}

			return result;
		}

		public T[] getProperties<T>()
		{
			// Stays null when nothing matches, so callers receive null rather than an empty array.
			List<T> result = null;
			foreach (IProperty prop in _properties.Values)
			{
				if (prop is T)
				{
					if (result == null)
						result = new List<T>();

					result.Add((T)prop);
				}
			}

			return result?.ToArray();
		}

		protected void addProperty(IProperty property)
		{
			if (property == null)
				return;

			_properties.Add(property.Name, property);
		}

		protected bool removeProperty(string name)
		{
			return _properties.Remove(name);
		}

		public virtual IProperty[] getProperties()
		{
			return _properties.Values.ToArray();
		}
		
		public virtual void UpdatePropertiesCondition(bool bWithChilds = false)
		{
			// The base class only passes the call down to direct CObject children, and each of
			// them recurses further.
			if (bWithChilds)
			{
				foreach (var c in this.getChildsCast<CObject>())
					c.UpdatePropertiesCondition(bWithChilds);
			}
		}

		public void getAllChilds(List<IObject> objects)
		{
			if (objects == null)
								return;

			// Depth-first: each child is added before its own descendants, so the list comes out
			// in pre-order.
			for (var i = 0; i < _childs.Count; i++)
			{
				var child = _childs[i];
				if (child == null)
					continue;

				objects.Add(child);
				child.getAllChilds(objects);
			}
		}

		public void getAllChilds(List<IObject> objects, Func<IObject, bool> predicate)
		{
			if (objects == null)
				return;

			for (var i = 0; i < _childs.Count; i++)
			{
				var child = _childs[i];
				if (child == null)
					continue;

				// The predicate only filters what is added. Children that fail it are still
				// descended into.
				if (predicate(child))
					objects.Add(child);
				child.getAllChilds(objects,predicate);
			}
		}

		public void getAllChildsCast<T>(List<T> objects)
		{
			if (objects == null)
				return;

			for (var i = 0; i < _childs.Count; i++)
			{
				var child = _childs[i];
				if (child == null)
					continue;

				if (child is T)
					objects.Add((T)child);

				child.getAllChildsCast(objects);
			}
		}

		public List<T> GetAllChildsCast<T>()
		{
			List<T> objects = new List<T>();
			getAllChildsCast(objects);
			return objects;
		}

		public void getAllChildsCast<T>(List<T> objects, Func<T,bool> predicate)
		{
			if (objects == null)
				return;
			// A null predicate returns without adding anything.
			if (predicate == null)
				return;
			

			for (var i = 0; i < _childs.Count; ++i)
			{
				var child = _childs[i];
				if (child == null)
					continue;

				if (child is T
					&& predicate((T)child)) 
					objects.Add((T)child);

				child.getAllChildsCast(objects,predicate);
			}
		}


		public IObject getChild<T>()
		{
			IObject result = null;

			for (var i = 0; i < _childs.Count; i++)
			{
				var child = _childs[i];
				if (child == null)
					continue;

				// Each child and its whole subtree are searched before the next sibling, so the
				// first match in depth-first order wins.
				if (child is T)
				{
					result = child;
					break;
				}

				result = child.getChild<T>();
				if (result != null)
					break;
			}

			return result;
		}

		public T getChildCast<T>()
		{
			IObject obj = getChild<T>();
			if (obj is T)
				return (T)obj;

			return default(T);
		}

		public T getChildCast<T>(Func<T, bool> predicate)
		{
			T result = default(T);

			for (var i = 0; i < _childs.Count; i++)
			{
				var child = _childs[i];
				if (child == null)
					continue;

				if (child is T && predicate((T)child))
				{
					result = (T)child;
					break;
				}

				result = child.getChildCast(predicate);
				if (result != null)
					break;
			}

			return result;
		}

		public List<T> getChildsCast<T>()
		{
			List<T> list = new List<T>();
			// Only direct children are checked, in their stored order; descendants are not
			// included.
			for (var i = 0; i < _childs.Count; i++)
			{
				var child = _childs[i];
				if (child is T)
					list.Add((T)child);
			}

			return list;
		}

		public List<T> getChildsCastSorted<T>()
		{
			var list = this.getChildsCast<T>();
			list.Sort(new CCommonFunctions.DefaultOrderedObjectsComparer<T>());
			return list;
		}

		public bool isCanBeDeleted()
		{
			return _isCanBeDeleted;
		}

		protected void setCanBeDeleted(bool isCanBeDeleted)
		{
			_isCanBeDeleted = isCanBeDeleted;
		}

		public bool isCanBeDeletedByUser()
		{
			return _isCanBeDeletedByUser;
		}

		protected void setCanBeDeletedByUser(bool isCanBeDeleted)
		{
			_isCanBeDeletedByUser = isCanBeDeleted;
		}

		public virtual void restorePointers(Func<string, IObject> getObjectByIdFunc)
		{
			if (getObjectByIdFunc == null)
				return;

			// A parent ID with no matching object leads to setParent(null). An attached object is
			// then detached and its _parentId cleared, while an unattached object keeps its stored
			// ID.
			var parent = getObjectByIdFunc(_parentId);
			setParent(parent);

			foreach (KeyValuePair<string, IProperty> pair in _properties)
			{
				CLinkProperty link = pair.Value as CLinkProperty;
				// Only links that are still null are filled in, using the ID their last parse saw.
				// Links resolved at parse time are left as they are.
				if (link != null && link.getValue() == null)
				{
					var valueObjectID = link.LastParsedValueObjectID;
					if (!string.IsNullOrWhiteSpace(valueObjectID))
					{
						IObject valueObject = getObjectByIdFunc(valueObjectID);
						if (valueObject != null)
						{
							link.setValue(valueObject);
						}
					}
				}
			}

			foreach (KeyValuePair<string, IProperty> pair in _properties)
			{
				var link = pair.Value as CLinkToPropertyProperty;
				if (link != null)
				{
					// Every property link is parsed again from its saved text, now that all owners
					// can be found by ID.
					link.parse( link.LastParsedStr);
				}
			}
		}

		public virtual void afterLoad()
		{
		}

		public virtual void beforeRemove(List<IObject> removingObjects)
		{
		}

		/// <summary>
		/// Each child clone is attached to the copy, which rebuilds the whole subtree. cloneSelf
		/// can return null when no object is produced for the class name; such a child is left out.
		/// </summary>
		public virtual object Clone()
		{
			// cloneSelf copies this object's property values but no children; the loop below adds
			// the children.
			IObject copy = cloneSelf() as IObject;

			for (var i = 0; i < _childs.Count; ++i)
			{
				var child = _childs[i];
				if (child == null)
					continue;

				(child.Clone() as IObject)?.setParent(copy);
			}

			return copy;
		}

		public virtual IObject CloneWithoutAddingToModel()
		{
			// Unlike Clone, this builds the copy and its child copies with the parameterless
			// constructor and initialize. It bypasses the CREATE_OBJECT query.
			IObject copy = (IObject)Activator.CreateInstance(GetType());
			copy.initialize();
			copyPropertyValues(copy);

			foreach (var c in getChildsCast<IObject>())
			   c.CloneWithoutAddingToModel().setParent(copy);

            return copy;
		}

		public virtual object cloneSelf()
		{
			// Sends a CREATE_OBJECT query with the short class name and reads the result from its
			// Object parameter. If no handler fills that parameter, null is returned and nothing
			// is copied.
			CQuery query = new CQuery((int)QueryCode.CREATE_OBJECT);
			query.setParameter("ClassName", GetType().Name);
			MessageBus.sendQuery(query);

			IObject copiedObject = query.getParameter<IObject>("Object");
			if (copiedObject != null)
			{
				// The copy remembers its source object, so overrides of replaceClonePrototypeLinks
				// can refer back to it.
				copiedObject.ClonePrototypeObject = this;
				copyPropertyValues(copiedObject);
			}

			return copiedObject;
		}

		public virtual void replaceClonePrototypeLinks()
		{
			// The base version only recurses into the children.
			for (var i = 0; i < _childs.Count; i++)
			{
				var child = _childs[i];
				if (child == null)
					continue;

				child.replaceClonePrototypeLinks();
			}
		}

		public virtual bool isDefaultSelectedObject()
		{
			return false;
		}

		public virtual void afterSetParent()
		{
		}

		public virtual void afterAddChild()
		{
		}

		public virtual void afterRemoveChild()
		{
		}

		public int getChildCount()
		{
			return _childs.Count;
		}

		public void sortChild(Comparison<IObject> comparition)
		{
			// A null comparison leaves the child order unchanged.
			if (comparition == null)
				return;

			_childs.Sort(comparition);
		}
		
		public virtual bool isPropertySerializable(IProperty property)
		{
			return true;
		}
		
		public virtual bool isVisible()
		{
			return true;
		}

		public bool IsChangeNotificationEnabled
		{
			get { return _isChangeNotificationEnabled; }
			set { _isChangeNotificationEnabled = value; }
		}

		public IModel Model
		{
			get { return _model; }
			set { _model = value; }
		}

		public bool IsNameIndexEnabled
		{
			get { return _isNameIndexEnabled; }
			set { _isNameIndexEnabled = value; }
		}

		public IObject ClonePrototypeObject
		{
			set;
			get;
		}

		public abstract bool isCreatable();

		public int NumericID
		{
			get { return _numericID; }
			// Sets the field and then the NumericID property, so both hold the new value.
			set { _numericID = value;
				setPropertyValue("NumericID", value);
			}
		}

		public bool IsUseNumericID
		{
			get { return _isUseNumericID; }
			set { _isUseNumericID = value; }
		}

		public virtual void copyPropertyValues(IObject copyObject)
		{
			copyPropertyValues(copyObject, null);
		}

		public virtual void copyPropertyValues(IObject copyObject, string[] ignoreNames)
		{
			IProperty[] properties = getProperties();
			foreach (IProperty property in properties)
			{
				// NumericID is never copied, so a copy keeps its own number. Names listed in
				// ignoreNames are skipped as well.
				if (property.Name.Equals("NumericID"))
					continue;

				if (ignoreNames != null)
				{
					if (ignoreNames.Contains(property.Name))
						continue;
				}

				// Each value is set on the target by property name. A name the target lacks makes
				// setPropertyValue return false, and that result is not checked.
				object value = property.getValueAsObject();

				copyObject.setPropertyValue(property.Name, value);
			}
		}
	}
}

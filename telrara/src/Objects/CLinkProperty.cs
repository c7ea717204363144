/*
 * Property that links to another object by ID. parse resolves the ID through the owner's model,
 * and ToString writes the ID back, so the stored text round-trips.
 */
using telrara.Model;
using telrara.Properties;

namespace telrara.Objects
{
	public class CLinkProperty : CProperty<IObject>
	{
		private bool _isUseCachedValues = false;
		private bool _isRemoveOwnerWithLinkedObject = false;

		//Для того, чтобы подгонять указатели после загрузки ревизии
		private string _lastParsedValueObjectID = string.Empty;
		public CLinkProperty() : base()
		{
		}

		public CLinkProperty(string name, IObject linkedObject, string fieldName)
			: base(name, linkedObject, fieldName)
		{
		}

		public override bool parse(string str)
		{
			// The raw ID is saved before the lookup. This lets CObject.restorePointers resolve the
			// link later if the target did not exist yet at parse time.
			_lastParsedValueObjectID = str;

			IObject obj = null;
			// Without an owner or a model, the link is set to null, but the saved ID remains for a
			// later retry.
			if (_linkedObject != null)
			{
				IModel model = _linkedObject.Model;
				if (model != null)
				{
					// IsUseCachedValues selects getObjectByIdCached instead of getObjectById.
					if (_isUseCachedValues)
					{
						obj = model.getObjectByIdCached(str);
					}
					else
					{
						obj = model.getObjectById(str);
					}
				}
			}
			return setValue(obj);
		}

		public override string ToString()
		{
			if (_value == null)
				return string.Empty;

			return _value.getId();
		}

		public bool IsUseCachedValues
		{
			get { return _isUseCachedValues; }
			set { _isUseCachedValues = value; }
		}

		public bool isRemoveOwnerWithLinkedObject
		{
			get { return _isRemoveOwnerWithLinkedObject; }
			set { _isRemoveOwnerWithLinkedObject = value; }
		}

		public string LastParsedValueObjectID
		{
			get { return _lastParsedValueObjectID; }
			set { _lastParsedValueObjectID = value; }
			
			}

	}

	
}

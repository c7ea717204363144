/*
 * Combo-box variant of CLinkToPropertyProperty: it keeps the "ownerId,propertyName" storage and
 * adds a caller-supplied function that lists the entries to choose from.
 */
using System;
using System.Collections.Generic;

namespace telrara.Objects
{
	public class CComboBoxLinkToPropertyProperty : CLinkToPropertyProperty
	{
		private Func<List<KeyValuePair<string, object>>> _getItemsFunction;

		public CComboBoxLinkToPropertyProperty()
			: base()
		{
		}
		public CComboBoxLinkToPropertyProperty(string name, IObject linkedObject, string fieldName)
			: base(name, linkedObject, fieldName)
		{
		}

		public List<KeyValuePair<string, object>> getObjectsList()
		{
			// The list is rebuilt on every call. Before setGetItemsFunctions runs, the result is
			// null rather than an empty list.
			if (_getItemsFunction != null)
				return _getItemsFunction();

			return null;
		}

		public void setGetItemsFunctions(Func<List<KeyValuePair<string, object>>> getItemsFunction)
		{
			_getItemsFunction = getItemsFunction;
		}
	}
}

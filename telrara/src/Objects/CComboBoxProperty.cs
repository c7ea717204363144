using System.Collections.Generic;
using System.Linq;

namespace telrara.Objects
{
	public class CComboBoxProperty : CProperty<KeyValuePair<string, int>>
	{
		public Dictionary<string, int> Items { get; set; } = new Dictionary<string, int>();

		public CComboBoxProperty() {}

		public CComboBoxProperty(string name, IObject linkedObject, string fieldName)
			: base(name, linkedObject, fieldName)
		{
		}

		/// <summary>
		/// Writes "&amp;quot;Key=k&amp;quot;&amp;quot;Value=n&amp;quot;" and returns empty when no
		/// key is set. parse reads this same format back.
		/// </summary>
		public override string ToString()
		{
			synchronizeField();

			if (string.IsNullOrEmpty(_value.Key))
				return string.Empty;

			return "&quot;Key=" + _value.Key + "&quot;" + "&quot;Value=" + _value.Value.ToString() + "&quot;";
		}

		public override string ToFormattedString()
		{
			synchronizeField();

			if (!string.IsNullOrEmpty(_value.Key))
				return _value.Key;

			return string.Empty;
		}

		public override bool parse(string str)
		{
			string key = null;
			string valStr = null;
			KeyValuePair<string, int> parsedValue = default(KeyValuePair<string, int>);
			if (!string.IsNullOrEmpty(str))
			{
				string[] listStr = str.Split(new string[] { "&quot;" }, System.StringSplitOptions.RemoveEmptyEntries);
				foreach (string s in listStr)
				{
					// Substring throws on a segment shorter than 4 or 6 characters.
					if (s.Substring(0, 4) == "Key=")
						key = s.Substring(4);
					else if (s.Substring(0, 6) == "Value=")
						valStr = s.Substring(6);
				}
				if (valStr != null)
				{
					int val = System.Convert.ToInt32(valStr);
					parsedValue = new KeyValuePair<string, int>(key, val);
					// If the key is not found, the entry is looked up by its integer value
					// instead. For example, Key=Old,Value=2 resolves to whichever item has value
					// 2. If no item has that value, the saved pair is kept as read, since the
					// list may not yet hold it (the owner's afterLoad rebuilds it).
					if (Items.ContainsKey(key) == false)
					{
						var itemWithValue = Items.FirstOrDefault(x => x.Value == val);
						if (itemWithValue.Key != null)
							parsedValue = itemWithValue;
					}
				}
			}

			return setValue(parsedValue);
		}
	}
}

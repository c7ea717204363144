/*
 * Boolean property that accepts only text Boolean.TryParse understands, such as "true" or "False",
 * and shows its value through localized true and false resource strings.
 */
using System;
using telrara.Properties;

namespace telrara.Objects
{
	public class CBoolProperty : CProperty<bool>
	{
		public CBoolProperty(){}

		public CBoolProperty(string name, IObject linkedObject, string fieldName)
			: base(name, linkedObject, fieldName)
		{
		}

		public override bool parse(string str)
		{
			bool value;
			if (Boolean.TryParse(str, out value))
			{
				// Unparsable text returns false before setValue, so the stored value stays as it
				// was.
				return setValue(value);
			}

			return false;
		}

		public override string ToFormattedString()
		{
			return (_value == false) ? Resources._false : Resources._true;
		}
	}
}

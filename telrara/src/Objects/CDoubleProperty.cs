using System.Linq;
using telrara.Common;


namespace telrara.Objects
{
	public class CDoubleProperty : CLimitedProperty<double>
	{
		protected string _format;

		public CDoubleProperty()
			: base()
		{
		}

		public CDoubleProperty(string name, IObject linkedObject, string fieldName)
			: base(name, linkedObject, fieldName)
		{
		}

		public override bool parse(string str)
		{
			double value;

			// Empty text or "---" stands for NaN, which matches what ToString writes for NaN.
			if (string.IsNullOrWhiteSpace(str) || str.Equals("---"))
			{
				value = double.NaN;
			}
			else if (CCommonFunctions.TryStrToDouble(str, out value) == false)
			{
				//Возможно пользователь ввел значение в значении и в единицах измерения вместе. 
				//Попробуем отсечь строку, чтобы остался только double
				int i = str.Length - 1;
				for (; i > 0; --i)
				{
					if (CCommonFunctions.TryStrToDouble(str.Substring(0, i).Trim(), out value))
						break;
				}
				// No prefix is a number either: the input is refused and the value stays.
				if (i == 0)
					return false;
			}
			return setValue(value);
		}

		public override string ToFormattedString()
		{
			string value = ToString();
			if (!double.IsNaN(_value) && !string.IsNullOrWhiteSpace(_measureUnit))
				value += " " + _measureUnit;

			return value;
		}

		public override string ToString()
		{
			synchronizeField();

			if (double.IsNaN(_value))
				return "---";

			if (string.IsNullOrWhiteSpace(_format))
			{
				return _value.ToString();
			}
			// Any format containing 'e' uses scientific output; every other format goes through
			// string.Format.
			if (_format.Contains('e'))
				return CCommonFunctions.ToStringScientific(_value);
			return string.Format(_format, _value);
		}

		public string Format
		{
			get { return _format; }
			set { _format = value; }
		}
	}
}

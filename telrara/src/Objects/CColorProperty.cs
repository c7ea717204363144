/*
 * Color property that reads an eight-hex-digit ARGB string following one leading character and
 * stores the resulting color through setValue.
 */
using System.Globalization;

namespace telrara.Objects
{
	public class CColorProperty : CProperty<System.Windows.Media.Color>
	{
		public CColorProperty(){}

		public CColorProperty(string name, IObject linkedObject, string fieldName)
			: base(name, linkedObject, fieldName)
		{
		}
		
		public override bool parse(string str)
		{
			if (string.IsNullOrWhiteSpace(str) || str.Length < 9)
				return false;

			// Pairs are read at positions 1, 3, 5 and 7, so "#FF102030" gives a=255, r=16, g=32,
			// b=48. A pair that is not hex becomes 0, since TryParse outputs 0 on failure.
			// Characters after the ninth are ignored.
			byte a, r, g, b;
			int pos = 1;
			byte.TryParse(str.Substring(pos, 2), NumberStyles.HexNumber, null, out a);
			pos += 2;
			byte.TryParse(str.Substring(pos, 2), NumberStyles.HexNumber, null, out r);
			pos += 2;
			byte.TryParse(str.Substring(pos, 2), NumberStyles.HexNumber, null, out g);
			pos += 2;
			byte.TryParse(str.Substring(pos, 2), NumberStyles.HexNumber, null, out b);
			pos += 2;

			System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(a, r, g, b);

			return setValue(color);
		}

	}
}

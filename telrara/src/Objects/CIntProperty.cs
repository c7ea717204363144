/*
 * Plain integer property that adds no parsing, formatting or range rules to CProperty.
 */
namespace telrara.Objects
{
	public class CIntProperty : CProperty<int>
	{
		public CIntProperty()
		{
		}

		public CIntProperty(string name, IObject linkedObject, string fieldName)
			: base(name, linkedObject, fieldName)
		{
		}
	}
}

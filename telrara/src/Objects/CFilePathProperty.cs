/*
 * String property holding a file path, plus a Filter string that is empty by default and that this
 * class only stores.
 */
namespace telrara.Objects
{
	public class CFilePathProperty : CProperty<string>
	{
		private string _filter = string.Empty;

		public CFilePathProperty() {}

		public CFilePathProperty(string name, IObject linkedObject, string fieldName)
			: base(name, linkedObject, fieldName)
		{
		}

		public string Filter
		{
			get { return _filter; }
			set { _filter = value; }
		}
	}
}

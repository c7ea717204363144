/*
 * Holds the class name that object creation is asked for, which can be set either through the
 * constructor or later through the ClassName property.
 */
namespace telrara.Objects
{
    public class CCreateObjectArgs
    {
        public CCreateObjectArgs()
        {

        }

        public CCreateObjectArgs(string className)
        {
            this._className = className;
        }

        private string _className;

        public string ClassName
        {
            get
            {
                return this._className;
            }
            set
            {
                this._className = value;
            }
        }
    }
}

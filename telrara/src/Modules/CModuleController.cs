/*
 * Base for module controllers, giving each one a settable model reference.
 */
using telrara.Model;

namespace telrara.Modules
{

    public abstract class CModuleController
    {
        protected IModel _model;
        public IModel Model { set { _model = value; } get { return _model; } }
    }
}

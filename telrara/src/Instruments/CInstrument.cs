/*
 * Base for UI instruments: it holds the names of the controls to link to, the model, the enabled
 * flag, and the tooltip and hot-key texts that subclasses use when linking. The cursor helpers
 * read and write the model cursor's object and do nothing when no model is set. When cursor
 * checking is on, onCursorChanged enables the instrument only while castToParent accepts the
 * current object.
 */
using System;
using System.Collections.Generic;
using telrara.Model;
using telrara.Objects;

namespace telrara.Instruments
{
    public abstract class CInstrument : IInstrument
    {
        private List<string> _componentNames;
        protected IModel _model;
        protected bool _isCheckCursor;
        protected bool _isEnabled = true;
        protected string _toolTipText = string.Empty;
        protected string _hotKeyToolTip = string.Empty;
        public abstract bool isCreatable();
        public virtual void initialize()
        {
            _componentNames = new List<string>();
        }
        public virtual void linkWithControl(object control)
        {
        }
        public string[] getComponentNames()
        {
            return _componentNames.ToArray();
        }
        public virtual void select()
        {
        }
        /// <summary>
        /// Requires initialize to have run first; duplicate names are ignored.
        /// </summary>
        protected void addComponentName(string name)
        {
            if (_componentNames.Contains(name))
                return;
            _componentNames.Add(name);
        }
        protected void setCurrentObject(IObject currentObject)
        {
            if (_model != null)
                _model.Cursor.Object = currentObject;
        }
        protected IObject getCurrentObject()
        {
            if (_model == null)
                return null;
            return _model.Cursor.Object;
        }
        public virtual void onCursorChanged()
        {
            // Cursor checking stays off until a subclass calls setCheckCursor(true); with it on
            // and no castToParent override, the default null result keeps the instrument disabled.
            if (!_isCheckCursor)
                return;
            var curObj = getCurrentObject();
            if (castToParent(curObj) == null)
            {
                setEnabled(false);
                return;
            }
            setEnabled(true);
        }
        public virtual void UpdateState()
        {

        }
        /// <summary>
        /// The base version only records the flag; subclasses also push it to their controls.
        /// </summary>
        public virtual void setEnabled(bool isEnabled)
        {
            _isEnabled = isEnabled;
        }
        public virtual bool getEnabled()
        {
            return _isEnabled;
        }
        protected void setCheckCursor(bool isCheck)
        {
            _isCheckCursor = isCheck;
        }
        protected virtual IObject castToParent(IObject obj)
        {
            return null;
        }
        protected void setToolTip(string str)
        {
            _toolTipText = str;
        }
        protected void setHotKeyToolTip(string str)
        {
            _hotKeyToolTip = str;
        }
        public IModel Model { get { return _model; } set { _model = value; } }
    }
}

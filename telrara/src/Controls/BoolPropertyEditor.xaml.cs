/*
 * Editor row that shows one IProperty as a label and a check box. It is its own DataContext, so
 * the XAML binds to the properties below. Each getter copes with no linked property by returning
 * an empty name, false, a disabled box or no tooltip. No change notifications are raised, so the
 * view shows values as they were read when the bindings evaluated.
 */
using telrara.Controls.PropertyEditors;
using telrara.Objects;
using System.Windows.Controls;

namespace telrara.Controls
{
    public partial class BoolPropertyEditor : UserControl, IPropertyEditor
    {
        public BoolPropertyEditor()
        {
            InitializeComponent();
            DataContext = this;
        }

        public IProperty LinkedProperty
        {
            get
            {
                return _linkedProperty;
            }
            set
            {
                _linkedProperty = value;
            }
        }

        public string PropertyName
        { 
            get
            {
                if (_linkedProperty == null)
                {
                    return string.Empty;
                }

                return _linkedProperty.DisplayName;
            }
        }

        public bool Value
        {
            get
            {
                // Only a CProperty<bool> is read; any other property type shows as unchecked,
                // though the setter still passes writes to it.
                var prop = _linkedProperty as CProperty<bool>;
                if (prop == null)
                {
                    return false;
                }
                return prop.getValue();
            }
            set
            {
                if (_linkedProperty != null)
                {
                    // Each write from the check box stores the value and then calls
                    // onValueChangedByUser, so every binding write counts as a user edit.
                    _linkedProperty.setValue(value);
                    _linkedProperty.onValueChangedByUser();
                }
            }
        }

        public bool IsPropertyEnabled
        {
            get
            {
                if (_linkedProperty == null)
                {
                    return false;
                }

                return !_linkedProperty.IsReadOnly;
            }
        }

        public double WidthEditField
        {
            get
            {
                if (_linkedProperty == null)
                {
                    return -1;
                }

                return _linkedProperty.WidthEditField;
            }
        }

        public ToolTip PropertyToolTip
        {
            get
            {
                if (_linkedProperty == null)
                {
                    return null;
                }

                var toolTip = _linkedProperty.ToolTip;
                if (string.IsNullOrWhiteSpace(toolTip))
                {
                    return null;
                }

                if (!string.IsNullOrWhiteSpace(_linkedProperty.ToolTipEx))
                {
                    // The extended tip is added on a new line only when a base tip exists; an
                    // extended tip alone shows no tooltip.
                    toolTip += "\n" + _linkedProperty.ToolTipEx; 
                }

                return new ToolTip() { Content = toolTip };
            }
        }

        private IProperty _linkedProperty;
    }
}

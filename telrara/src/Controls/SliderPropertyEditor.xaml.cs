/*
 * Editor row that shows a limited numeric property as a slider from 0 to 100, converting between
 * the property's MinValue to MaxValue range and a percentage in Value. It is its own DataContext,
 * and each getter returns a neutral value when no property, or one without limits, is linked. Only
 * the base tooltip is shown, without ToolTipEx.
 */
using System.Windows.Controls;
using telrara.Controls.PropertyEditors;
using telrara.Objects;


namespace telrara.Controls
{
    public partial class SliderPropertyEditor : UserControl, IPropertyEditor
    {
        public SliderPropertyEditor()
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
                    return string.Empty;

                return _linkedProperty.DisplayName;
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

                return new ToolTip() { Content = toolTip };
            }
        }

        public int Value
        {
            get
            {
                var prop = _linkedProperty as ILimitedProperty;
                if (prop == null)
                {
                    return 0;
                }

                // The unboxing cast needs getValueAsObject to return a boxed double. Limits 10 to
                // 30 with value 25 give (25-10)/20*100 = 75, truncated toward zero. A range
                // narrower than double.Epsilon gives 0 instead of dividing by it.
                double propertyValue = (double)prop.getValueAsObject();
                double min = prop.MinValue;
                double max = prop.MaxValue;
                if (max - min < double.Epsilon)
                {
                    return 0;
                }

                return (int)((propertyValue - min) / (max - min) * 100);
            }
            set
            {
                var prop = _linkedProperty as ILimitedProperty;
                if (prop == null)
                {
                    return;
                }

                double min = prop.MinValue;
                double max = prop.MaxValue;
                // The reverse mapping turns 50 on limits 10 to 30 into 10 + 0.5*20 = 20. Unlike
                // the check-box editor, it does not call onValueChangedByUser.
                double propertyValue = min + value / 100.0 * (max - min);
                prop.setValue(propertyValue);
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
        public double MinWidthEditField
        {
            get
            {
                if (_linkedProperty == null)
                {
                    return 0;
                }

                return _linkedProperty.MinWidthEditField;
            }
        }

        private IProperty _linkedProperty;
    }
}

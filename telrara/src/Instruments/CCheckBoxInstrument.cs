/*
 * Drives a two-state instrument from a CheckBox or a MenuItem and keeps both in step with its
 * isChecked flag. A user click on either control updates isChecked, whose setter writes the value
 * back to every linked control, and then calls select. UpdateState reloads the flag from ConfigBus
 * under the key given to setParameterName, and setEnabled applies the enabled state to the
 * controls on their UI thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using telrara.Buses;
using telrara.Properties;

namespace telrara.Instruments
{
    public abstract class CCheckBoxInstrument : CInstrument
    {
        protected bool _isChecked;
        protected string _ParameterName = string.Empty;
        protected CheckBox _linkedCheckBox;
        protected MenuItem _linkedMenuItem;
        public override void linkWithControl(object control)
        {
            base.linkWithControl(control);
            if (control is CheckBox)
            {
                _linkedCheckBox = control as CheckBox;
                if (_linkedCheckBox != null)
                {
                    _linkedCheckBox.Click += _linkedCheckBoxClick;
                    // The tooltip is the resource string named by _toolTipText with the hot key
                    // appended, so hot key "Ctrl+G" gives "<text> (Ctrl+G)".
                    var toolTip = Resources.ResourceManager.GetString(_toolTipText);
                    if (!string.IsNullOrWhiteSpace(_hotKeyToolTip))
                        toolTip += " (" + _hotKeyToolTip + ")";
                    _linkedCheckBox.ToolTip = toolTip;
                    _linkedCheckBox.IsChecked = isChecked;
                }
            }
            else if (control is MenuItem)
            {
                _linkedMenuItem = control as MenuItem;
                if (_linkedMenuItem != null)
                {
                    _linkedMenuItem.Click += _linkedMenuItemClick;
                    if (!string.IsNullOrWhiteSpace(_hotKeyToolTip))
                        _linkedMenuItem.InputGestureText = _hotKeyToolTip;
                    _linkedMenuItem.IsChecked = isChecked;
                }
            }
        }
        

        private void _linkedMenuItemClick(object sender, RoutedEventArgs e)
        {
            // The menu item's current state is inverted here, and the isChecked setter then writes
            // the new state back to both the menu item and the check box.
            isChecked = !(sender as MenuItem).IsChecked;
            select();
        }

        private void _linkedCheckBoxClick(object sender, RoutedEventArgs e)
        {
            // The check box has already toggled itself when Click fires, so its state is taken as
            // is; Value throws if a three-state box reports null.
            isChecked = (sender as CheckBox).IsChecked.Value;
            select();
        }

        public override void setEnabled(bool isEnabled)
        {
            // From a non-UI thread the whole call is re-run synchronously on the control's
            // dispatcher, and that re-run handles both controls.
            if ((_linkedCheckBox != null) && (!_linkedCheckBox.Dispatcher.CheckAccess()) )
            {
                _linkedCheckBox.Dispatcher.Invoke(new Action<bool>(setEnabled), isEnabled);
                return;
            }
            if (_linkedCheckBox != null)
                _linkedCheckBox.IsEnabled = isEnabled;
            if ((_linkedMenuItem != null) && (!_linkedMenuItem.Dispatcher.CheckAccess()))
            {
                _linkedMenuItem.Dispatcher.Invoke(new Action<bool>(setEnabled), isEnabled);
                return;
            }
            if (_linkedMenuItem != null)
                _linkedMenuItem.IsEnabled = isEnabled;      
        }
        public virtual void setParameterName(string paramName)
        {
            _ParameterName = paramName;
        }
        public override void UpdateState()
        {
            base.UpdateState();
            isChecked = ConfigBus.getParameter(_ParameterName, false);
        }
        public bool isChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
                if (_linkedCheckBox != null)
                    _linkedCheckBox.IsChecked = value;
                if (_linkedMenuItem != null)
                    _linkedMenuItem.IsChecked = value;
            }
        }
    }
}

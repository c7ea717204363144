/*
 * Links an instrument to a button or a menu item so that a click calls select. The button gets a
 * tooltip built from the resource string named by _toolTipText plus the hot key, and the menu item
 * shows the hot key as its gesture text. setEnabled records the flag and applies it to the linked
 * controls on their UI thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using telrara.Properties;

namespace telrara.Instruments
{
    public abstract class CPushButtonInstrument: CInstrument
    {
        protected ButtonBase _linkedButton;        
        protected MenuItem _linkedMenuItem;
       
        public override void linkWithControl(object control)
        {
            base.linkWithControl(control);
            // One control is linked per call; the controller calls this once per component name,
            // so a button and a menu item can both be linked.
            if (control is ButtonBase)
            {
                _linkedButton = control as ButtonBase;
                if (_linkedButton != null)
                {
                    _linkedButton.Click += _linkedButtonClick;
                    var toolTip = Resources.ResourceManager.GetString(_toolTipText);
                    if (!string.IsNullOrWhiteSpace(_hotKeyToolTip))
                        toolTip += " (" + _hotKeyToolTip + ")";
                    _linkedButton.ToolTip = toolTip;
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
                }
            }
        }

        protected void _linkedMenuItemClick(object sender, RoutedEventArgs e)
        {
            select();
        }

        protected void _linkedButtonClick(object sender, RoutedEventArgs e)
        {
            select();
        }

        public override void setEnabled(bool isEnabled)
        {
            // The flag is stored before any dispatch, so getEnabled reflects the new state at
            // once.
            _isEnabled = isEnabled;
            // Off the UI thread the call is re-run synchronously on the dispatcher, where it sets
            // both controls, and then returns.
            if ((_linkedButton != null) && (!_linkedButton.Dispatcher.CheckAccess()))
            {
                _linkedButton.Dispatcher.Invoke(new Action<bool>(setEnabled), isEnabled);
                return;
            }
            if (_linkedButton != null)
                _linkedButton.IsEnabled = isEnabled;
            if ((_linkedMenuItem != null) && (!_linkedMenuItem.Dispatcher.CheckAccess()))
            {
                _linkedMenuItem.Dispatcher.Invoke(new Action<bool>(setEnabled), isEnabled);
                return;
            }
            if (_linkedMenuItem != null)
                _linkedMenuItem.IsEnabled = isEnabled;
        }
    }
}

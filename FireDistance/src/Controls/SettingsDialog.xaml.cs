/*
 * Settings window bound to a new CDefaultValuesObject that holds the current ConfigBus values.
 * Bindings change only that object, and nothing reaches ConfigBus until OK calls SaveAndClose. The
 * scale slider and Ctrl+wheel change the window's own UIScale resource at once, so the size shows
 * before saving. Escape closes the window without saving.
 */
using telrara.Buses;
using telrara.Info;
using FireDistance.BaseClasses;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace FireDistance.Controls
{
    public partial class SettingsDialog : Window, INotifyPropertyChanged
    {
        private readonly CDefaultValuesObject DefaultValuesObject;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public SettingsDialog()
        {
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Owner = ParameterBus.getParameter<Window>("MainWindow", null);
            DefaultValuesObject = new CDefaultValuesObject();
            // initialize runs before the object becomes the DataContext, so its properties exist
            // when the bindings resolve.
            DefaultValuesObject.initialize();
            DataContext = DefaultValuesObject;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ShowFontScale(DefaultValuesObject.UIScale);
            Resources["UIScale"] = DefaultValuesObject.UIScale;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // When isCanClose is false, the first click only resets the flag and the next click
            // saves.
            if (DefaultValuesObject.isCanClose)
                SaveAndClose();
            else DefaultValuesObject.isCanClose = true;
        }

        private void SaveAndClose()
        {
            // Saving comes first, so the values are in ConfigBus before the window closes.
            DefaultValuesObject.SaveDefaultValues();
            DialogResult = true;
            Close();
            // FONT_SIZE_CHANGED is sent after the dialog has closed and the values have been saved.
            MessageBus.sendMessage((int)MessageCode.FONT_SIZE_CHANGED, null);
        }

        private void window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape skips SaveDefaultValues, so every edit in the dialog is lost.
            if (e.Key == Key.Escape)
                Close();
            else if (e.Key == Key.Return)
            {
                // Enter only moves focus to OK; it does not press the button.
                btnOK.Focus();
            }
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (sender is System.Windows.Controls.Slider slider)
            {
                ShowFontScale(slider.Value);
                // Only this window's resource changes here; the main window is told through
                // FONT_SIZE_CHANGED after saving.
                Resources["UIScale"] = slider.Value;
            }
        }

        /// <summary>
        /// A scale of 1.25 shows "125%". The cast truncates, so 1.999 shows 199%.
        /// </summary>
        private void ShowFontScale(double value) => lblScale.Content = $"Масштабирование интерфейса (Ctrl + колесо мыши): {(int)(value * 100)}%";

        private void Window_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                // Each wheel notch moves the slider 0.1, whatever the size of Delta, clamped to
                // 1–2: 1.5 goes to 1.6, and 2.0 stays 2.0. Setting Handled stops the wheel from
                // also scrolling content.
                sliderScale.Value = Math.Max(Math.Min(sliderScale.Value + Math.Sign(e.Delta) * 0.1, 2), 1);
                e.Handled = true;
            }
        }
    }
}

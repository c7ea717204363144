/*
 * Converts a WPF Color into a new SolidColorBrush for one-way bindings. Any other target type or
 * source value yields null, and converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace OpenSourceControls
{
    [ValueConversion(typeof(System.Windows.Media.Color), typeof(System.Windows.Media.Brush))]
    public class ColorToBrushConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Null is returned rather than an exception, so a mismatched binding just shows no
            // brush.
            if (targetType != typeof(System.Windows.Media.Brush)) return null;
            if (!(value is System.Windows.Media.Color)) return null;

            return new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)value);
            
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }       
    }
}

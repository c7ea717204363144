/*
 * Pairs a colour with a display name for binding.
 */
using System.Windows.Media;

namespace OpenSourceControls
{
    public class ColorViewModel
    {
        public Color Color { get;set;}

        /// <summary>
        /// A new SolidColorBrush is created on every read.
        /// </summary>
        public Brush Brush => new SolidColorBrush(Color);

        public string Name { get; set; }
    }
}

/*
 * Stacks property editors for one category and keeps NameWidth as wide as the widest display name
 * added so far, so the name column lines up across rows. Each addition measures the name with the
 * panel's current font settings and widens the column when needed; the width never shrinks.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace telrara.Controls
{
	using PropertyEditors;
	/// <summary>
	/// PropertiesCategoryPanel.xaml の相互作用ロジック
	/// </summary>
	public partial class PropertiesCategoryPanel : UserControl, ICategoryPanel
	{
		#region Dependency Properties

		/// <summary>
		/// Registered under the name NameWidth and backing the NameWidth property below. The
		/// constructor replaces the metadata default of 10 with 0.
		/// </summary>
		public static readonly DependencyProperty NameWidthProperty = DependencyProperty.Register("NameWidth", typeof(double), typeof(PropertiesCategoryPanel), new PropertyMetadata(10.0));

		#endregion Dependency Properties

		#region Properties

		public double NameWidth
		{
			get { return (double)GetValue(NameWidthProperty); }
			set { SetValue(NameWidthProperty, value); }
		}
		#endregion Properties

		public PropertiesCategoryPanel()
		{
			InitializeComponent();

			this.NameWidth = 0;
		}

		public void addPropertyEditor(UIElement propertyEditor)
		{
			this.stpProperties.Children.Add(propertyEditor);

			UserControl control = propertyEditor as UserControl;
			var iPropertyEditor = propertyEditor as IPropertyEditor;
			// Only UserControls that implement IPropertyEditor and have a linked property are
			// measured; other elements are added without affecting the width.
			if (control != null && iPropertyEditor != null && iPropertyEditor.LinkedProperty != null)
			{
				string displayName = iPropertyEditor.LinkedProperty.DisplayName;
				if (displayName != null)
				{
					FormattedText formattedText = new FormattedText(displayName,
						System.Globalization.CultureInfo.CurrentUICulture,
						FlowDirection.LeftToRight,
						new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch),
						this.FontSize, Brushes.Black);

					// Adds 10 units of padding to the measured name. For example, names measuring
					// 42 and then 30 leave NameWidth at 52.
					if (this.NameWidth < formattedText.Width + 10)
					{
						this.NameWidth = formattedText.Width + 10;
					}
				}
			}
		}

		public void clear()
		{
		}

	}
}

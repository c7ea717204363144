/*
 * Contract for a bar that hosts category panels and can be cleared.
 */
namespace telrara.Controls.PropertyEditors
{
	using System.Windows;

	public interface IPropertyBar
	{
		void addCategoryPanel(UIElement panel);
		void clear();
	}

}

/*
 * Contract for a panel that collects property editor elements and can be cleared.
 */
using System.Windows;

namespace telrara.Controls.PropertyEditors
{
	public interface ICategoryPanel
	{
		void addPropertyEditor(UIElement propertyEditor);
		void clear();
	}

}

/*
 * A module that shows a model through a linked control and refreshes through update.
 */
using telrara.Model;
using telrara.Modules;

namespace telrara.Views
{
	public interface IView : ITelraraModule
	{
		void linkWithControl(object control);
		string[] getComponentNames();
		void update();
		IModel Model { get; set; }
	}
}

/*
 * Contract for a tool bound to a control and a model: initialized, linked, selected, updated on
 * cursor change, and enabled or disabled.
 */
using telrara.Model;

namespace telrara.Instruments
{
	public interface IInstrument
	{
		void initialize();
		bool isCreatable();
		void linkWithControl(object control);
		string[] getComponentNames();
		void select();
		void onCursorChanged();
		void UpdateState();
		void setEnabled(bool isEnabled);
		IModel Model { get; set; }
	}
}

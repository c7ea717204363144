/*
 * Registers the tool that creates objects of class Building. It is bound to the btnAddBuilding
 * button and the mnuAddBuilding menu item, shows a Ctrl+B hint, and always reports that creation
 * is allowed.
 */
using telrara.Instruments;
using FireDistance.BaseClasses;
using telrara.Objects;

namespace FireDistance.Instruments
{
	/// <summary>Инструмент создания здания.</summary>
	public class AddBuildingInstrument : CCreateObjectInstrument
	{
		/// <summary>Инициализировать объект.</summary>
		public override void initialize()
		{
			base.initialize();
			addClassName("Building");
			addComponentName("btnAddBuilding");
			addComponentName("mnuAddBuilding");
			setToolTip("AddBuilding");
			setHotKeyToolTip("Ctrl+B");
			// Cursor checking is off here, unlike in the neighbour, copy and paste tools.
			setCheckCursor(false);
		}

		/// <summary>Можно создать объект в данном состоянии.</summary>
		public override bool isCreatable()
		{
			return true;
		}
	}
}

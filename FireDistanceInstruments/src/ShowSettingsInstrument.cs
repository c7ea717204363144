/*
 * Opens the settings dialog modally from the mnuSettings menu item. It has no hotkey hint and
 * always reports that it can be created.
 */
using telrara.Instruments;
using telrara.Objects;
using FireDistance.Controls;

namespace FireDistance.Instruments
{
	/// <summary>Инструмент вывода настроек.</summary>
	public class ShowSettingsInstrument : CPushButtonInstrument
	{
		/// <summary>Инициализировать.</summary>
		public override void initialize()
		{
			base.initialize();
			addComponentName("mnuSettings");
			setToolTip("Settings");
		}

		/// <summary>Можно создать объект в данном состоянии.</summary>
		public override bool isCreatable()
		{
			return true;
		}

		/// <summary>Выбрать объект.</summary>
		public override void select()
		{
			base.select();
			var dlg = new SettingsDialog();
			// ShowDialog blocks until the user closes the dialog, and its result is ignored here.
			dlg.ShowDialog();
		}
	}
}

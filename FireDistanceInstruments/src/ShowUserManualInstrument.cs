using telrara.Instruments;
using telrara.Objects;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.Reflection;
using telrara.Buses;

namespace FireDistance.Instruments
{
	/// <summary>Инструмент вывода руководства пользователя.</summary>
	public class ShowUserManualInstrument : CPushButtonInstrument
	{
		/// <summary>Инициализировать.</summary>
		public override void initialize()
		{
			base.initialize();
			addComponentName("mnuUserManual");
			setHotKeyToolTip("F1");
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
			//---------------Пытаемся установить документ для текущей локализации------------
			var _folder = System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
			// Any culture name containing "ru" picks the Russian manual; all others get English.
			// The default when unset is "ru-RU".
			var culture = ConfigBus.getParameter<string>("CultureName", "ru-RU");
			var Document = _folder + @"\Docs\FireDistance.pdf";
			if (culture.Contains("ru"))
			{
				Document = _folder + @"\Docs\FireDistance_RU.pdf";
			}
			else
			{
				Document = _folder + @"\Docs\FireDistance_EN.pdf";
			}
			// Если не смогли найти документ для текущей локализации, то пытаемся открыть стандартный
			if (!File.Exists(Document))
				Document = _folder + @"\Docs\FireDistance.pdf";
			try
			{
				// Opening the PDF uses the shell's associated viewer; a missing file or missing
				// viewer shows the error text instead of crashing.
				Process.Start(Document);
			}
			catch (System.Exception e)
			{
				System.Windows.MessageBox.Show(e.Message);
			}
		}
	}
}

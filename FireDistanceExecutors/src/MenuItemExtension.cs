using System.Windows.Controls;

namespace FireDistance.Executors;

/// <summary>
/// Расширения для работы с элементами меню.
/// </summary>
public static class MenuItemExtension
{
	/// <summary>
	/// Ищет пункт меню по заголовку.
	/// </summary>
	public static MenuItem FindByHeader(this ItemCollection items, string header)
	{
		// A null or empty header never matches and returns null. Only items whose Header is a
		// string equal to the given text are found.
		if (!string.IsNullOrEmpty(header))
		{
			foreach (object item in items)
			{
				if (item is MenuItem menuItem)
				{
					if (menuItem.Header is string itemHeader && itemHeader == header)
						return menuItem;
				}
			}
		}
		return null;
	}
}

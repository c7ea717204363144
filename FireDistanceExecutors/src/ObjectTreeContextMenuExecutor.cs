/*
 * Fills the object tree's context menu from the main window's Model menu each time
 * CREATE_OBJECT_TREE_CONTEXT_MENU arrives. initialize keeps a query over the readable and writable
 * MenuItem properties named in a fixed list. createObjectTreeContextMenu clears the menu passed in
 * the query's Menu parameter, recursively copies the items of mnuModel into it using those
 * properties, and then scales it by the configured UI scale. Nothing is built when the model
 * cursor has no selected object or the query carries no menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using telrara.Buses;
using telrara.Executors;
using telrara.Model;
using telrara.Info;

namespace FireDistance.Executors;

/// <summary>
/// Класс исполнителя формирования контекстного меню дерева объектов.
/// </summary>
public class ObjectTreeContextMenuExecutor : CExecutor
{
	#region Data members
	private IEnumerable<PropertyInfo> _enum_PropertyInfos;
	#endregion

	#region Private functions
	private void createObjectTreeContextMenu(IQuery query)
	{
		if (_model.Cursor.Object == null)
			return;
		var menu = query.getParameter<ContextMenu>("Menu");
		if (menu == null)
			return;
		menu.Items.Clear();
		bool isEmptyMenu = menu.Items.IsEmpty;

		void CopyItems(ItemCollection sourceItems, ItemCollection destItems)
		{
			foreach(var item in sourceItems)
			{
				if (item is Separator)
				{
					if (isEmptyMenu)
						destItems.Add(new Separator());
				}
				else
				{
					MenuItem mainmenu_item = item as MenuItem;
					MenuItem menu_item = isEmptyMenu ? null : destItems.FindByHeader(mainmenu_item.Header.ToString());
					if (menu_item != null)
					{
						PropertyInfo p_isenabled = _enum_PropertyInfos.First(p => p.Name == "IsEnabled");
						if (p_isenabled != null)
						{
							var val = p_isenabled.GetValue(mainmenu_item);
							p_isenabled.SetValue(menu_item, val);
						}
					}
					else
					{
						menu_item = new MenuItem();
						foreach(PropertyInfo p in _enum_PropertyInfos)
						{
							var val = p.GetValue(mainmenu_item);
							// Cloneable values are cloned, and Image icons are rebuilt around a
							// cloned source, because a WPF element can have only one logical
							// parent and cannot appear in both menus.
							if (val is ICloneable cloneable)
								val = cloneable.Clone();
							else if (val is Image img)
								val = new Image { Source = img.Source.Clone() };
							p.SetValue(menu_item, val);
						}
						// The copy runs no command itself: clicking it raises Click on the
						// original main-menu item, so both menus share the same handlers.
						menu_item.Click += (sender, args) => mainmenu_item.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
						destItems.Add(menu_item);
					}
					// Recursing into the submenu copies nested items to any depth.
					CopyItems(mainmenu_item.Items, menu_item.Items);
				}
			}
		}

		Window mainWnd = ParameterBus.getParameter<Window>("MainWindow");
		MenuItem mainMenu_Model = mainWnd.FindName("mnuModel") as MenuItem;
		CopyItems(mainMenu_Model.Items, menu.Items);

		double uiScale = ConfigBus.UIScale;
		// The transform is replaced on every build, so the menu follows the current UIScale; for
		// example, 1.25 enlarges it by 25% on both axes.
		menu.LayoutTransform = new ScaleTransform(uiScale, uiScale);
	}
	#endregion

	#region Base class realization
	public override void initialize()
	{
		base.initialize();

		// Добавление поддержки команд.
		addOperationCode((int)QueryCode.CREATE_OBJECT_TREE_CONTEXT_MENU);

		string[] properties = new string[] { "Header", "IsEnabled", "Tag", "Icon", "InputGestureText", "Visibility" };
		// Keeping only properties with CanRead and CanWrite means GetValue and SetValue work on
		// each one. The result is a lazy query that is evaluated again on every enumeration.
		_enum_PropertyInfos = typeof(MenuItem).GetProperties()
			.Where(p => p.CanRead && p.CanWrite && ( !string.IsNullOrEmpty(Array.Find(properties, item => item == p.Name))));
	}

	public override bool isCreatable()
	{
		return true;
	}

	public override void execute(IQuery query)
	{
		if (query == null)
			return;
		if (query.OperationCode == (int)QueryCode.CREATE_OBJECT_TREE_CONTEXT_MENU)
			createObjectTreeContextMenu(query);
	}
	#endregion
};

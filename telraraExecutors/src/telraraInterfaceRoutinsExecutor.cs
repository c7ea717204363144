/*
 * Handles two interface queries against WPF windows: finding a named element in the main window,
 * and replacing localizable texts in a given window. Localization walks the element tree
 * recursively. It turns titles, headers, content strings and TextBlock text that start with the L_
 * prefix into the matching resource string. The main window is read lazily from ParameterBus and
 * cached for later lookups.
 */
using telrara.Executors;
using telrara.Info;
using System.Text;
using System.Windows;
using System.Windows.Controls;
namespace telrara.Executors
{
    public class telraraInterfaceRoutinsExecutor : CExecutor
    {
        /// <summary>
        /// Filled on the first GET_COMPONENT_BY_NAME and reused afterwards.
        /// </summary>
        private Window _mainWindow;
		public override void initialize()
		{
			base.initialize();
			addOperationCode((int)QueryCode.GET_COMPONENT_BY_NAME);
			addOperationCode((int)QueryCode.LOCALIZE_WINDOW);
		}

		public override bool isCreatable()
		{
			return true;
		}
		public override void execute(IQuery query)
		{
			if (query == null)
				return;
			switch (query.OperationCode)
			{
				case (int)QueryCode.GET_COMPONENT_BY_NAME:
					getComponentByName(query);
					break;
				case (int)QueryCode.LOCALIZE_WINDOW:
					localizeWindow(query);
					break;
			}
		}

        void getComponentByName(IQuery query)
        {
            if (_mainWindow == null)
                _mainWindow = telrara.Buses.ParameterBus.getParameter<Window>("MainWindow");

            string compName = query.getParameter<string>("ComponentName");
            // FindName searches the window's name scope, and FindLogicalNode is the fallback that
            // walks the logical tree by name. Component is set to null when both fail.
            object comp = _mainWindow.FindName(compName);
            if (comp == null)
                comp = LogicalTreeHelper.FindLogicalNode(_mainWindow, compName);
            query.setParameter("Component", comp);
        }

        void localizeWindow(IQuery query)
        {
            Window window = query.getParameter<Window>("Window", null);

            if (window == null)
                return;

            window.Title = localizeElementString(window.Title);
            setWPFControlLocalization(window);
        }

        /// <summary>
        /// An element can match several of the branches below, and the loop over logical children
        /// at the end reaches nested elements.
        /// </summary>
        public void setWPFControlLocalization(DependencyObject uiElement)
        {
            Grid gridInfo = uiElement as Grid;
            if (gridInfo != null)
            {
                foreach (UIElement elem in gridInfo.Children)
                    setWPFControlLocalization(elem);
            }

            DataGrid dataGrid = uiElement as DataGrid;
            if (dataGrid != null)
            {
                // Columns are not logical children of the DataGrid, so they are visited explicitly
                // to reach their headers.
                foreach (DataGridColumn column in dataGrid.Columns)
                    setWPFControlLocalization(column);
            }

            DataGridColumn dataGridColumn = uiElement as DataGridColumn;
            if (dataGridColumn != null && dataGridColumn.Header is string)
            {
                dataGridColumn.Header = localizeElementString(dataGridColumn.Header as string);
            }

            Control control = uiElement as Control;
            // A TextBox is left out of this branch so its text is not treated as a localization
            // key.
            if (control != null && !(control is TextBox))
            {
                HeaderedItemsControl headerie = uiElement as HeaderedItemsControl;
                if (headerie != null && headerie.Header is string)
                    headerie.Header = localizeElementString(headerie.Header as string);
                
                ContentControl content = uiElement as ContentControl;
                // TabItem content is skipped, but its string header is still handled by the
                // HeaderedContentControl branch below.
                if (content != null && !(content is TabItem))
                {
                    var contentValue = content.Content;
                    if (contentValue != null)
                    {
                        if (contentValue is string)
                        {
                            content.Content = localizeElementString(content.Content as string);
                        }
                        else if (contentValue is TextBlock)
                        {
                            TextBlock tb = contentValue as TextBlock;
                            tb.Text = localizeElementString(tb.Text);
                        }
                    }
                }
                HeaderedContentControl headered = uiElement as HeaderedContentControl;
                if (headered != null && headered.Header is string)
                {
                    headered.Header = localizeElementString(headered.Header as string);
                }
            }

            foreach (var element in LogicalTreeHelper.GetChildren(uiElement))
            {
                DependencyObject child = element as DependencyObject;
                if (child != null)
                    setWPFControlLocalization(child);
            }
        }

        string localizeElementString(string str)
        {
            // Null, empty or whitespace-only text is returned as it is.
            if(string.IsNullOrWhiteSpace(str))
                return str;

            // Only strings carrying this prefix are keys. Example: L_Save looks up the resource
            // Save, and if that lookup yields null or empty, L_Save is returned unchanged.
            string localizePrefix = "L_";
            if (!str.StartsWith(localizePrefix))
                return str;

            string localizedStr = telrara.Properties.Resources.ResourceManager.GetString(str.Substring(localizePrefix.Length));
            if (!string.IsNullOrEmpty(localizedStr))
                return localizedStr;
            return str;
        }
    }
}

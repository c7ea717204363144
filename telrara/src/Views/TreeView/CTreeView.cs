/*
 * Shows model objects as a WPF tree and keeps its selection in step with the view's current
 * object. initialize must run before linkWithControl and addClassName, since the handlers and
 * class list use what it creates. update rebuilds the tree: objects matching the registered class
 * names go through CTreeBuilder, become TreeViewItems that keep earlier expanded states, and the
 * current object is reselected. A user selection flows through MultiSelector and the highlight
 * brushes to setCurrentObject, while onCursorChanged sends changes back through selectNode.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using telrara.Common;
using telrara.Info;
using telrara.Executors;
using telrara.Objects;
using telrara.Buses;
using telrara.Utils.Tree;
using telrara.Views.TreeView;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace telrara.Views.TreeView
{
    public abstract class CTreeView : CCursorView
    {
        /// <summary>
        /// The WPF control given to linkWithControl; stays null until then, and the bus handlers
        /// and tree rebuild return early while it is.
        /// </summary>
        protected System.Windows.Controls.TreeView _trv;

        /// <summary>
        /// Class names whose objects appear in the tree; subclasses add them with addClassName,
        /// which skips duplicates.
        /// </summary>
        protected List<string> _classNames;
        private Utils.Tree.CTreeBuilder _treeBuilder;
        /// <summary>
        /// Background color for highlighted items; the highlight is painted by ChangeSelectedState,
        /// not by the control's own selection style.
        /// </summary>
        private Color selectionBackgroundColor = (Color)ColorConverter.ConvertFromString("#74848C");

        /// <summary>
        /// Set while the tree is rebuilt so SelectedItemChanged events raised by replacing
        /// ItemsSource do not change the current object.
        /// </summary>
        private bool _isChangeCursorLocked;
        /// <summary>
        /// Items currently painted as selected; it mirrors the highlight brushes and is what
        /// onSelectionChanged turns into the current object.
        /// </summary>
        private List<TreeViewItem> _selectedItems = null;
        private MultiSelector<TreeViewItem> _multiSelector = null;
        private ContextMenu _contextMenu = new ContextMenu();

        //for drag and drop
        private Point _startPoint;
        protected bool _isDragDropEnabled = true;

        /// <summary>
        /// Query sent when a context menu opens; zero or below disables it, and -1 holds until
        /// initialize sets the default.
        /// </summary>
        private int _createContextMenuQueryCode = -1;

        public override void initialize()
        {
            base.initialize();

            _classNames = new List<string>();
            _treeBuilder = new Utils.Tree.CTreeBuilder();
            _selectedItems = new List<TreeViewItem>();
            _multiSelector = new MultiSelector<TreeViewItem>();

            MessageBus.subscribeToMessage((int)MessageCode.OBJECT_PROPERTY_CHANGED, onObjectPropertyChanged);

            MessageBus.subscribeToMessage((int)MessageCode.EXPAND_ALL_TREE_VIEW_ITEMS, onExpandItems);

            MessageBus.subscribeToMessage((int)MessageCode.COLLAPSE_ALL_TREE_VIEW_ITEMS, onCollapseItems);

            setCreateContextMenuQueryCode((int)QueryCode.CREATE_OBJECT_TREE_CONTEXT_MENU);
        }

        public override void linkWithControl(object control)
        {
            if (control is System.Windows.Controls.TreeView)
            {
                _trv = control as System.Windows.Controls.TreeView;

                if (_trv == null)
                    return;

                _trv.SelectedItemChanged += trvSelectedItemChanged;
                _trv.PreviewKeyDown += _trvPreviewKeyDown;

                //for drag and drop support
                _trv.PreviewMouseLeftButtonDown += trv_PreviewMouseLeftButtonDown;
                _trv.PreviewMouseMove += trv_PreviewMouseMove;
                _trv.AllowDrop = _isDragDropEnabled;
                _trv.Drop += trv_Drop;
            }
        }

        private void trv_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!_isDragDropEnabled)
                return;

            lock (_trv)
            {
                _trv.AllowDrop = _isDragDropEnabled;
                _startPoint = e.GetPosition(null);
            }
        }

        private void trv_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!_isDragDropEnabled)
                return;

            Point mousePos = e.GetPosition(null);

            Vector diff = _startPoint - mousePos;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // A drag starts only while the left button is held and the pointer has moved past
                // the system drag threshold on either axis, so ordinary clicks never start one.
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    // Only a press over a tree item starts a drag; presses on blank space find no
                    // TreeViewItem and return.
                    TreeViewItem treeViewItem = FindAnchestor<TreeViewItem>((DependencyObject)e.OriginalSource);

                    if (treeViewItem == null)
                        return;

                    // The payload is the view's current object rather than the tag of the item
                    // under the pointer.
                    IObject obj = this.getCurrentObject();
                    if (obj != null)
                    {
                        // Wrapped under a custom format name, which a drop target must pass to
                        // GetData to read the object back.
                        DataObject dragData = new DataObject("telraraObjectFormat", obj);

                        var dragEffect = DragDropEffects.Move;

                        // When CanDragObject refuses, the drag still runs but with no allowed
                        // effect.
                        if (!CanDragObject(obj))
                        {
                            dragEffect = DragDropEffects.None;
                        }

                        DragDrop.DoDragDrop(treeViewItem, dragData, dragEffect);
                    }
                }
            }
        }

        private void trv_Drop(object sender, DragEventArgs e)
        {
            if (!_isDragDropEnabled)
                return;

            onTrvDrop(sender, e);

            // Root items and the TreeView both attach this handler; marking the bubbling Drop
            // handled keeps onTrvDrop from running twice.
            e.Handled = true;
        }

        protected virtual bool CanDragObject(object drag_object)
        {
            return true;
        }

        protected virtual void onTrvDrop(object sender, DragEventArgs e)
        {
        }

        protected static T FindAnchestor<T>(DependencyObject current) where T : DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }

                // VisualTreeHelper.GetParent throws for elements that are not visuals, such as
                // text content; that case returns null so no drag starts.
                try
                {
                    current = VisualTreeHelper.GetParent(current);
                }
                catch
                {
                    return null;
                }
            }
            while (current != null);

            return null;
        }

        private void _trvPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                IObject obj = getCurrentObject();

                if (obj == null)
                    return;

                // Objects that refuse user deletion leave the key unhandled.
                if (!obj.isCanBeDeletedByUser())
                    return;

                // Deletion is requested over the bus rather than done here; every view is then
                // asked to update, and focus returns to the tree so further keys reach it.
                CQuery query = new CQuery((int)QueryCode.DELETE_OBJECT, "Object", obj);
                query.setParameter("IsShowQueryDialog", true);
                query.setParameter("IsChangeCursorAfterDeleting", true);

                MessageBus.sendQuery(query);

                MessageBus.sendMessage((int)MessageCode.UPDATE_ALL_VIEWS, null);

                _trv.Focus();

                // Handled stops the TreeView from processing Delete itself.
                e.Handled = true;
            }
        }

        private void trvSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Ignores selection changes caused by a rebuild in updateTree.
            if (_isChangeCursorLocked)
                return;

            lock (this)
            {
                TreeViewItem item = _trv.SelectedItem as TreeViewItem;

                if (item == null)
                    return;

                // Selection changes arriving while keyboard focus is not on a tree item are undone
                // here; the highlight brushes, not IsSelected, show what is selected.
                if (!(Keyboard.FocusedElement is TreeViewItem))
                {
                    item.IsSelected = false;
                    return;
                }

                item.Focus();
                ChangeSelection(item);
            }
        }

        private void ChangeSelection(TreeViewItem treeViewItem)
        {
            // Copied because ChangeSelectedState edits _selectedItems while the changes are
            // applied.
            List<TreeViewItem> oldselected = new List<TreeViewItem>(_selectedItems);

            // Each changed item is toggled: since MultiSelector keeps a single selection, the
            // clicked item is highlighted if it was not, and every other highlighted item is
            // cleared.
            foreach (TreeViewItem item in _multiSelector.GetSelectionChanges(oldselected, treeViewItem).ChangedItems)
            {
                ChangeSelectedState(item);
            }

            onSelectionChanged();
        }

        private void onSelectionChanged()
        {
            lock (_trv)
            {
                List<TreeViewItem> selectedItems = _selectedItems;

                if (selectedItems == null || selectedItems.Count == 0)
                    return;

                List<IObject> objects = new List<IObject>();

                IObject currentObject = getCurrentObject();

                // Distinct IObject tags of highlighted items; other tags are skipped, and if none
                // remain the current object stays as it is.
                foreach (TreeViewItem item in selectedItems)
                {
                    if (item.Tag != null && item.Tag is IObject)
                    {
                        if (!objects.Contains(item.Tag as IObject))
                            objects.Add(item.Tag as IObject);
                    }
                }

                if (objects.Count == 0)
                    return;

                IObject selectedObject = null;
                // One object becomes the current object itself; two or more are wrapped together
                // in a CGroupObject.
                if (objects.Count == 1)
                {
                    selectedObject = objects[0];
                }
                else
                {
                    selectedObject = new CGroupObject(objects);
                }

                if (selectedObject != null)
                    SelectObject(selectedObject);
            }
        }

        private void SelectObject(IObject selectedObject)
        {
            if (selectedObject == null)
                return;

            // Subclasses react in DoSelectObject before the current object changes.
            DoSelectObject(selectedObject);

            setCurrentObject(selectedObject);
        }

        protected virtual void DoSelectObject(IObject selectedObject)
        {
        }

        /// <summary>
        /// Toggles one item between highlighted and plain, keeping _selectedItems in step with the
        /// brushes.
        /// </summary>
        private void ChangeSelectedState(TreeViewItem treeViewItem)
        {
            if (!_selectedItems.Contains(treeViewItem))
            {
                treeViewItem.Background = new SolidColorBrush(selectionBackgroundColor);
                treeViewItem.Foreground = Brushes.White;
                _selectedItems.Add(treeViewItem);

                // IsSelected is set only for items that have children; leaf items are marked by
                // the brushes alone.
                if (treeViewItem.Items.Count > 0)
                {
                    treeViewItem.IsSelected = true;
                }
            }
            else
            {
                Deselect(treeViewItem);
            }
        }

        private void Deselect(TreeViewItem treeViewItem)
        {
            treeViewItem.Background = Brushes.White;
            treeViewItem.Foreground = Brushes.Black;
            _selectedItems.Remove(treeViewItem);
            treeViewItem.IsSelected = false;
        }


        public override void update()
        {
            updateTree();
        }

        public override void onCursorChanged()
        {
            base.onCursorChanged();

            selectNode(getCurrentObject());
        }

        private void updateTree()
        {
            // The lock keeps SelectedItemChanged from rewriting the current object while
            // ItemsSource is replaced; the current object's node is reselected only after it is
            // released.
            _isChangeCursorLocked = true;

            List<string> classNames = this.getClassNamesList();

            List<IObject> objects = _model.getObjectsByClassNames(classNames);
            List<CTreeItem> treeItems = _treeBuilder.createTree(objects);

            this.updateTreeItems(treeItems);

            _isChangeCursorLocked = false;
            this.selectNode(this.getCurrentObject());
        }

        protected virtual List<string> getClassNamesList()
        {
            return this._classNames;
        }

        /// <summary>
        /// Records, depth first, every expanded item whose tag is an IObject, keyed by that object;
        /// collapsed items are not recorded but their children are still visited.
        /// </summary>
        protected void saveItemExpandedState(TreeViewItem item, Dictionary<object, bool> isExpandedTable)
        {
            if (item == null)
                return;

            if (item.Tag is IObject && item.IsExpanded)
            {
                if (isExpandedTable.ContainsKey(item.Tag))
                {
                    isExpandedTable[item.Tag] = true;
                }
                else
                {
                    isExpandedTable.Add(item.Tag, true);
                }
            }

            foreach (TreeViewItem childItem in item.Items)
                saveItemExpandedState(childItem, isExpandedTable);
        }

        protected virtual void updateTreeItems(List<CTreeItem> items)
        {
            if (_trv == null)
                return;

            // Calls from other threads are queued on the control's dispatcher and run later, so
            // for them the rebuild is asynchronous.
            if (!_trv.Dispatcher.CheckAccess())
            {
                _trv.Dispatcher.BeginInvoke(new Action<List<CTreeItem>>(updateTreeItems), items);
                return;
            }

            // Expanded states are keyed by linked objects, not TreeViewItems, because every item
            // is replaced: a node whose object was open reopens after the rebuild.
            Dictionary<object, bool> isExpandedTable = new Dictionary<object, bool>();

            foreach (TreeViewItem item in _trv.Items)
            {
                saveItemExpandedState(item, isExpandedTable);
            }

            _trv.ItemsSource = createTreeItems(items, isExpandedTable);
        }

        protected List<TreeViewItem> createTreeItems(List<CTreeItem> items, Dictionary<object, bool> isExpandedTable)
        {
            List<TreeViewItem> treeViewItems = new List<TreeViewItem>();

            for (int i = 0; i < items.Count; i++)
            {
                Utils.Tree.CTreeItem item = items[i];
                TreeViewItem treeViewItem = new TreeViewItem();
                treeViewItem.Header = item.Header;
                treeViewItem.Tag = item.LinkedObject;
                // One ContextMenu instance is shared by all root items; its entries are filled on
                // each opening by the context menu query.
                treeViewItem.ContextMenu = _contextMenu;
                treeViewItem.ContextMenuOpening += treeViewItem_ContextMenuOpening;
                treeViewItem.PreviewMouseRightButtonDown += treeViewItem_PreviewMouseRightButtonDown;
                //for drag and drop support
                treeViewItem.AllowDrop = true;
                treeViewItem.Drop += trv_Drop;

                if (isExpandedTable != null && item.LinkedObject != null && isExpandedTable.ContainsKey(item.LinkedObject))
                {
                    treeViewItem.IsExpanded = isExpandedTable[item.LinkedObject];
                }

                treeViewItems.Add(treeViewItem);
                createTreeViewItems(item, treeViewItem, isExpandedTable);
            }

            return treeViewItems;
        }

        /// <summary>
        /// Focuses the item under the right-click; a TreeViewItem selects itself on focus, so the
        /// current object follows before the context menu opens.
        /// </summary>
        private void treeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem = VisualUpwardSearch(e.OriginalSource as DependencyObject);
            if (treeViewItem != null)
            {
                treeViewItem.Focus();
                e.Handled = true;
            }
        }

        static TreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            while (source != null && !(source is TreeViewItem))
                source = VisualTreeHelper.GetParent(source);

            return source as TreeViewItem;
        }

        private void treeViewItem_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Only a positive query code triggers the query, which receives the shared menu and
            // the item that raised the event.
            if (_createContextMenuQueryCode > 0)
            {
                var query = new CQuery(_createContextMenuQueryCode);
                query.setParameter("Menu", _contextMenu);
                query.setParameter("TreeViewItem", sender);

                MessageBus.sendQuery(query);

                // A menu still empty after the query is kept from opening by handling the event.
                if (!_contextMenu.HasItems)
                    e.Handled = true;
            }
        }

        /// <summary>
        /// Recursively adds child items sorted by SortItems, which reorders the CTreeItem child
        /// list in place; unlike root items they get no context menu or drop handlers of their own.
        /// </summary>
        protected virtual void createTreeViewItems(Utils.Tree.CTreeItem parentItem, TreeViewItem parentViewItem, Dictionary<object, bool> isExpandedTable)
        {
            List<CTreeItem> items = parentItem.getItems();
            SortItems(items);
            for (int i = 0; i < items.Count; i++)
            {
                Utils.Tree.CTreeItem item = items[i];
                TreeViewItem treeViewItem = new TreeViewItem();
                treeViewItem.Header = item.Header;
                treeViewItem.Tag = item.LinkedObject;

                if (isExpandedTable != null && item.LinkedObject != null && isExpandedTable.ContainsKey(item.LinkedObject))
                {
                    treeViewItem.IsExpanded = isExpandedTable[item.LinkedObject];
                }

                parentViewItem.Items.Add(treeViewItem);
                createTreeViewItems(item, treeViewItem, isExpandedTable);
            }
        }

        protected virtual void SortItems(List<CTreeItem> items)
        {
            try
            {
                // A comparison failure, such as a child whose linked object is not an IObject, is
                // shown in a message box and leaves the children unsorted or partly sorted.
                items.Sort(new DefaultTreeNodeObjectComparer());
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        protected void addClassName(string className)
        {
            if (_classNames.Contains(className))
                return;

            _classNames.Add(className);
        }

        /// <summary>
        /// Highlights and reveals the node holding obj, moving to the control's dispatcher when
        /// needed; if no node holds it, the selection is left as it is.
        /// </summary>
        protected virtual void selectNode(IObject obj)
        {
            if (_trv == null)
                return;

            if (!_trv.Dispatcher.CheckAccess())
            {
                _trv.Dispatcher.BeginInvoke(new Action<IObject>(selectNode), obj);
                return;
            }


            TreeViewItem item = getNodeByObject(obj);
            if (item != null)
            {
                // Applies the same single-item toggling as a user click, so the previous highlight
                // is cleared.
                List<TreeViewItem> oldselected = new List<TreeViewItem>(_selectedItems);

                foreach (TreeViewItem selecteditem in _multiSelector.GetSelectionChanges(oldselected, item).ChangedItems)
                {
                    ChangeSelectedState(selecteditem); 
                }

                try
                {
                    item.IsSelected = true;
                    item.BringIntoView();
                    _trv.Focus();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Depth-first search over every root, returning the first node whose tag is the same
        /// object reference, or null.
        /// </summary>
        protected TreeViewItem getNodeByObject(IObject obj)
        {
            if (_trv == null)
                return null;


            TreeViewItem res = null;
            foreach (TreeViewItem node in _trv.Items)
            {
                res = getNodeByObject(node, obj);
                if (res != null)
                    break;
            }

            return res;
        }

        private TreeViewItem getNodeByObject(TreeViewItem startNode, IObject obj)
        {
            TreeViewItem res = null;
            if (startNode.Tag == obj)
                return startNode;

            foreach (TreeViewItem node in startNode.Items)
            {
                res = getNodeByObject(node, obj);
                if (res != null)
                    break;
            }

            return res;
        }

        private void onObjectPropertyChanged(object args)
        {
            if (_trv == null)
                return;

            // Only changes of the Name property matter; other properties and non-IProperty
            // arguments are ignored, and Invoke below blocks the caller until the UI thread is
            // done.
            IProperty prop = args as IProperty;

            if (prop == null)
                return;

            if (prop.Name != "Name")
                return;

            if (!_trv.Dispatcher.CheckAccess())
            {
                _trv.Dispatcher.Invoke(new Action<object>(onObjectPropertyChanged), args);
                return;
            }

            IObject obj = prop.LinkedObject;

            if (obj == null)
                return;

            TreeViewItem item = getNodeByObject(obj);

            if (item == null)
                return;

            // A header built as a StackPanel gets its first Label updated; a plain header is
            // replaced with the new name.
            if (item.Header is StackPanel)
            {
                foreach (UIElement element in (item.Header as StackPanel).Children)
                {
                    if (element is Label)
                    {
                        (element as Label).Content = obj.getName();
                        break;
                    }
                }
            }
            else
            {
                item.Header = obj.getName();
            }

            // The tree is then rebuilt as well, which also re-sorts siblings by their new names.
            updateTree();
        }

        private void onCollapseItems(object args)
        {
            if (_trv == null)
                return;

            if (!_trv.Dispatcher.CheckAccess())
            {
                _trv.Dispatcher.Invoke(new Action<object>(onCollapseItems), args);
                return;
            }

            foreach (TreeViewItem item in _trv.Items)
                expandItem(item, false);
        }

        private void onExpandItems(object args)
        {
            if (_trv == null)
                return;

            if (!_trv.Dispatcher.CheckAccess())
            {
                _trv.Dispatcher.Invoke(new Action<object>(onExpandItems), args);
                return;
            }


            foreach (TreeViewItem item in _trv.Items)
                expandItem(item, true);
        }

        private void expandItem(TreeViewItem item, bool isExpanded)
        {
            item.IsExpanded = isExpanded;

            foreach (TreeViewItem childItem in item.Items)
                expandItem(childItem, isExpanded);
        }

        #region Predefined queries handling
        /// <summary>
        /// Subclasses can switch the context menu query or pass a non-positive code to disable it.
        /// </summary>
        protected void setCreateContextMenuQueryCode(int queryCode)
        {
            _createContextMenuQueryCode = queryCode;
            if (_contextMenu == null)
                _contextMenu = new ContextMenu();
        }


        #endregion
    }
}

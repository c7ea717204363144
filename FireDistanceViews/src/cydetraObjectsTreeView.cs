/*
 * Object tree view registered for the class names "Building" and "Neighbour", with dragging turned
 * off. Rebuilds sort items by object name and keep the expanded state of existing nodes. Selecting
 * an object that has no node of its own moves the current object to its nearest ancestor that has
 * one. Updates and selection are both marshalled onto the tree's dispatcher.
 */
using telrara.Objects;
using telrara.Utils.Tree;
using telrara.Views;
using telrara.Views.TreeView;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using telrara.Buses;
using FireDistance.BaseClasses;

namespace FireDistance.Views
{
    /// <summary>
    /// Дерево объектов ОУ
    /// </summary>
    public class cydetraObjectsTreeView : CTreeView
    {
        #region public methods

        // initialize
        public override void initialize()
        {
            base.initialize();

            addComponentName("trvObjects");

            addClassName("Building");
            addClassName("Neighbour");
        }

        // isCreatable
        public override bool isCreatable()
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Dragging is refused for every object.
        /// </summary>
        protected override bool CanDragObject(object drag_object)
        {
            return false;
        }

        /// <summary>
        /// Обновим дерево по заданному списку элементов дерева
        /// </summary>
        /// <param name="items"></param>
        protected override void updateTreeItems(List<CTreeItem> items)
        {
            if(_trv == null)
                return;

            // Calls from other threads re-post themselves to the tree's dispatcher with the same
            // list and return. The real work therefore always runs on the UI thread.
            if(!_trv.Dispatcher.CheckAccess())
            {
                _trv.Dispatcher.BeginInvoke(new Action<List<CTreeItem>>(updateTreeItems), items);
                return;
            }

            // список текущих развернутых элементов
            Dictionary<Object, bool> cur_items = new Dictionary<object, bool>();
            // Expanded flags are collected by object before ItemsSource is replaced, so
            // createTreeItems can reopen the same nodes in the new tree.
            foreach(TreeViewItem tvi in _trv.Items)
            {
                saveItemExpandedState(tvi, cur_items);
            }

            // сортируем по алфавиту
            SortItems(items);

            // создаем визуальныые нетворкнод, раскрывая сохранённые в списке cur_items
            _trv.ItemsSource = createTreeItems(items, cur_items);
        }

        protected override void SortItems(List<CTreeItem> items)
        {
            try
            {
                items.Sort(new FireDistanceTreeNodeObjectComparer());
            }
            catch(Exception ex)
            {
                // A sort failure, such as a linked object that is not an IObject, is only shown to
                // the user. updateTreeItems still rebuilds the tree from the list.
                MessageBox.Show(ex.Message);
            }
        }

        protected override void selectNode(IObject obj)
        {
            if(_trv == null)
                return;
            if(!_trv.Dispatcher.CheckAccess())
            {
                _trv.Dispatcher.BeginInvoke(new Action<IObject>(selectNode), obj);
                return;
            }

            var tvi = getNodeByObject(obj);
            var target_obj = obj;
            // Walks up parents until some ancestor has a node. If none does, target_obj ends as
            // null.
            while(tvi == null && target_obj != null)
            {
                target_obj = target_obj.getParent();
                tvi = getNodeByObject(target_obj);
            }

            // True when an ancestor or null was used instead of obj. Only that object is made
            // current, and base.selectNode is skipped. A null obj goes straight to
            // base.selectNode.
            if (!ReferenceEquals(target_obj, obj))
            {
                setCurrentObject(target_obj);
                return;
            }

            base.selectNode(obj);
        }
    }
}

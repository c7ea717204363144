/*
 * Works out which tree items change selection state when a node is clicked. GetSelectionChanges
 * builds the new selection and SelectionChanges diffs it against the old one; the caller toggles
 * every item in ChangedItems. As ShiftPressed and CtrlPressed return false, the new selection is
 * just the clicked node: old {A, B} with B clicked gives added {} and removed {A}, so only A
 * toggles off.
 */
using System.Collections.Generic;
using System.Linq;

namespace telrara.Views.TreeView
{
    internal class MultiSelector<T>
    {
        private bool ShiftPressed => false;

        private bool CtrlPressed => false;

        private T LastSelectedNode { get; set; }

        public SelectionChanges<T> GetSelectionChanges(List<T> oldSelection, T currentNode)
        {
            List<T> newSelection = new List<T>();

            if (!ShiftPressed)
                LastSelectedNode = currentNode;

            if (!CtrlPressed && !ShiftPressed)
            {
                newSelection.Add(currentNode);
            }
            else if (CtrlPressed)
            {
                newSelection.AddRange(oldSelection);

                if (newSelection.Contains(currentNode))
                    newSelection.Remove(currentNode);
                else
                    newSelection.Add(currentNode);
            }

            return SelectionChanges<T>.FromOldNewSelection(oldSelection, newSelection);
        }
    }

    internal class SelectionChanges<T>
    {
        private SelectionChanges()
        {
        }

        public SelectionChanges(List<T> addedItems, List<T> removedItems)
        {
            AddedItems = addedItems;
            RemovedItems = removedItems;
        }

        /// <summary>
        /// Both lists are compared with Contains, so order is ignored; a null list throws
        /// ArgumentNullException.
        /// </summary>
        public static SelectionChanges<T> FromOldNewSelection(List<T> oldSelection, List<T> newSelection)
        {
            if (oldSelection == null || newSelection == null)
                throw new System.ArgumentNullException();

            return new SelectionChanges<T>()
            {
                AddedItems = newSelection.Where(c => !oldSelection.Contains(c)).ToList(),
                RemovedItems = oldSelection.Where(c => !newSelection.Contains(c)).ToList()
            };
        }

        public List<T> AddedItems { get; set; }

        public List<T> RemovedItems { get; set; }

        /// <summary>
        /// Builds a fresh list on each read, added items before removed ones.
        /// </summary>
        public List<T> ChangedItems
        {
            get
            {
                List<T> ret = new List<T>();

                ret.AddRange(AddedItems);

                ret.AddRange(RemovedItems);

                return ret;
            }
        }
    }
}

/*
 * Holds one tree node: a header text, an arbitrary linked object and an ordered list of child
 * nodes that CTreeBuilder fills.
 */
using System.Collections.Generic;

namespace telrara.Utils.Tree
{
    public class CTreeItem
    {
        private string _header;
        private object _linkedObject;
        private List<CTreeItem> _childItems = new List<CTreeItem>();

        public CTreeItem()
        {
        }

        public CTreeItem(string header, object linkedObject)
        {
            _header = header;
            _linkedObject = linkedObject;
        }

        /// <summary>
        /// Skips null, the node itself and a child already present, so no node appears twice under
        /// one parent.
        /// </summary>
        public void addItem(CTreeItem item)
        {
            if (item == null)
                return;

            if (item == this)
                return;

            if (_childItems.Contains(item))
                return;

            this._childItems.Add(item);
        }

        /// <summary>
        /// Returns the live list, so callers that sort or change it alter this node's children.
        /// </summary>
        public List<CTreeItem> getItems()
        {
            return _childItems;
        }

        public string Header
        {
            get { return _header; }
            set { _header = value; }
        }

        public object LinkedObject
        {
            get { return _linkedObject; }
            set { _linkedObject = value; }
        }
    }
}

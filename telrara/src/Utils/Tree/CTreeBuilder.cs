/*
 * Turns a flat object list into a forest of CTreeItem nodes, linking each visible object under its
 * parent's node. The first pass makes every node so the second can find a parent anywhere in the
 * list.
 */
using System.Collections.Generic;

namespace telrara.Utils.Tree
{
    public class CTreeBuilder
    {
        public List<CTreeItem> createTree(List<telrara.Objects.IObject> objects)
        {
            List<CTreeItem> rootItems = new List<CTreeItem>();

            if (objects == null || objects.Count == 0)
                return rootItems;

            Dictionary<telrara.Objects.IObject, CTreeItem> treeItems = new Dictionary<telrara.Objects.IObject, CTreeItem>();

            for (int i = 0; i < objects.Count; i++)
            {
                telrara.Objects.IObject obj = objects[i];

                if (obj == null || !obj.isVisible())
                    continue;

                CTreeItem item = new CTreeItem(obj.getName(), obj);

                // A visible object listed twice makes Add throw.
                treeItems.Add(obj, item);
            }

            for (int i = 0; i < objects.Count; i++)
            {
                telrara.Objects.IObject obj = objects[i];

                if (obj == null || !obj.isVisible())
                    continue;

                CTreeItem item = treeItems[obj];

                if (item == null)
                    continue;

                telrara.Objects.IObject parent = obj.getParent();

                // Parents that are null, invisible or unlisted make roots: A (no parent), B
                // (parent A) and C (unlisted parent) give roots A and C in list order, with B
                // under A.
                if (parent == null || !treeItems.ContainsKey(parent))
                    rootItems.Add(item);
                else
                {
                    CTreeItem parentItem = treeItems[parent];

                    if (parentItem != null)
                    {
                        parentItem.addItem(item);
                    }
                }
            }

            return rootItems;
        }
    }
}

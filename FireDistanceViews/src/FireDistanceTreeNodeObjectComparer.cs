/*
 * Orders tree items by the names of their linked objects using string CompareTo. The same
 * reference compares equal, and a null item sorts before any non-null one.
 */
using System;
using System.Collections.Generic;
using telrara.Objects;
using telrara.Utils.Tree;

namespace FireDistance.Views
{
    /// <summary>
    /// Компарер узлов - сравнение по имени объекта
    /// </summary>
    public class FireDistanceTreeNodeObjectComparer : IComparer<CTreeItem>
    {
        public int Compare(CTreeItem x, CTreeItem y)
        {
            if (ReferenceEquals(x, y))
                return 0;

            if (x == null)
                return -1;

            if (y == null)
                return 1;

            // LinkedObject must be an IObject, or the cast throws.
            return ((IObject)x.LinkedObject).getName().CompareTo(((IObject)y.LinkedObject).getName());
        }
    }
}

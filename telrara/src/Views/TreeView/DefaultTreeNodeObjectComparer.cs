/*
 * Orders CTreeItem nodes by their linked objects' names via AlphanumericStringComparer, null nodes
 * first; each non-null node must link an IObject, or the cast throws.
 */
using System.Collections.Generic;
using telrara.Common;
using telrara.Objects;
using telrara.Utils.Tree;
namespace telrara.Views.TreeView
{
	public class DefaultTreeNodeObjectComparer :IComparer<CTreeItem>
	{
        readonly AlphanumericStringComparer alphanumericStringComparer = new AlphanumericStringComparer();
		public int Compare(CTreeItem x, CTreeItem y)
		{
			if(x == y)
				return 0;
				
			if (x == null)
				return -1;
			
			if (y == null)
				return 1;
			
            return alphanumericStringComparer.Compare(((IObject)x.LinkedObject).getName(), ((IObject)y.LinkedObject).getName());
			
		}
	}
}

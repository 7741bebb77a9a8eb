using Syncfusion.Maui.TreeView;
using Syncfusion.TreeView.Engine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syncfusion.TreeView.Engine
{
#pragma warning disable 0612
    /// <summary>
    /// Represents the helper for sorting.
    /// </summary>
    internal static class SortingHelper
    {
        /// <summary>
        /// Perform sort considering a System.Collections.Generic.IComparer`1 for the treeViewNode.
        /// </summary>
        /// <param name="collection">The value of collection.</param>
        /// <param name="comparer">The value of comparer.</param>
        /// <param name="recursive">if set to <c>true</c> sorting should be performed recursively for childnodes.</param>
        internal static void Sort(this TreeViewNodeCollection collection, IComparer<TreeViewNode> comparer, bool recursive = false)
        {
            if (collection == null || collection.Count == 0 || comparer == null)
                return;

            var list = collection.ToList();
            list.Sort(comparer);
            collection.Suspend();
            collection.Clear();
            foreach (var item in list)
            {
                collection.Add(item);
                if (recursive && item.ChildNodes != null && item.ChildNodes.Count > 0)
                    Sort(item.ChildNodes, comparer, recursive);
            }
            collection.Resume();
        }


        /// <summary>
        /// Clears the sort.
        /// </summary>
        /// <param name="collection">The value of collection.</param>
        /// <param name="sortOrder">The value of sortOrder.</param>
        /// <param name="recursive">if set to <c>true</c> ClearSort should be performed recursively for childnodes.</param>
        /// <remarks>
        /// This method will apply to collection based on which order it should be appiled. If it's recursive then it will apply to child nodes also.
        /// </remarks>
        internal static void ClearSort(this TreeViewNodeCollection collection, TreeViewSortDirection sortOrder = TreeViewSortDirection.Ascending, bool recursive = true)
        {
            if (collection == null || collection.Count == 0)
                return;
            // Restores the original order by sorting on the nodes' "Order" property.
            SortDescriptor sortDescriptor = new SortDescriptor
            {
                PropertyName = "Order",
                Direction = sortOrder
            };
            collection.Sort(new TreeViewNodeComparerBase(sortDescriptor, null), recursive);
        }

        /// <summary>
        /// Sorts a TreeViewNodeCollection based on the provided collection of sort descriptors.
        /// </summary>
        /// <param name="collection">The value of collection.</param>
        /// <param name="sortDescriptors">The value of SortDescriptor.</param>
        /// <param name="nodeCollection">The value of nodeCollection.</param>
        /// <param name="recursive">if set to <c>true</c> if Sort should be performed recursively for childnodes.</param>
        /// <remarks>
        /// This method calls the Sort method for each SortDescritor in <see cref="SortDescriptor" /> collection.
        /// </remarks>
        internal static void Sort(this TreeViewNodeCollection collection, ObservableCollection<SortDescriptor> sortDescriptors, TreeCollectionView nodeCollection, bool recursive = false)
        {
            if (collection == null || collection.Count <= 0)
                return;
#pragma warning disable 0612
            // Each descriptor performs a full re-sort, so the last descriptor decides the final
            // order.
            foreach (SortDescriptor desc in sortDescriptors)
#pragma warning restore 0612
            {
                // The flag passed to the comparer differs only in whether the view is unbound.
                if (nodeCollection is TreeUnboundCollectionView)
                    collection.Sort(new TreeViewNodeComparerBase(desc, false), recursive);
                else
                    collection.Sort(new TreeViewNodeComparerBase(desc, true), recursive);
            }
        }
    }
}
#pragma warning restore 0612

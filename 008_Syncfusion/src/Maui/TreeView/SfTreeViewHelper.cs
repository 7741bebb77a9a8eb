using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Syncfusion.TreeView.Engine;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Extension helpers for row lookup, hierarchy descriptors, removing nodes from bound data and
    /// deciding when to show the empty view.
    /// </summary>
    internal static class SfTreeViewHelper
    {
        #region NodeAt
        /// <summary>
        /// Gets the node at the specified row position.
        /// </summary>
        /// <param name="treeView">The SfTreeView instance representing the tree view control.</param>
        /// <param name="rowIndex">The integer value representing the row index in the tree view.</param>
        /// <returns>The <see cref="TreeViewNode"/> object if rowIndex is valid, otherwise null.</returns>
        internal static TreeViewNode? GetNodeAtRowIndex(this SfTreeView treeView, int rowIndex)
        {
            if (treeView != null)
            {
                if (treeView.View != null && treeView.View.RootNode != null)
                {
                    // Indexes the root node's list by row; a negative or past-the-end index gives
                    // null instead of throwing.
                    if (rowIndex >= 0 && treeView.View.RootNode.Count > rowIndex)
                        return treeView.View.RootNode[rowIndex];
                }
            }

            return null;
        }
        #endregion

        #region Get Hierarchy Property Descriptor
        /// <summary>
        /// Gets the <see cref="HierarchyPropertyDescriptor"/> associated with the specified <see cref="TreeViewNode"/>.
        /// </summary>
        /// <param name="treeView">The <see cref="SfTreeView"/> instance containing the hierarchy property descriptors.</param>
        /// <param name="node">The <see cref="TreeViewNode"/> for which the hierarchy property descriptor is sought.</param>
        /// <returns>The <see cref="HierarchyPropertyDescriptor"/> associated with the specified <see cref="TreeViewNode"/>,
        /// or null if not found.</returns>
        internal static HierarchyPropertyDescriptor? GetHierarchyPropertyDescriptor(this SfTreeView treeView, TreeViewNode node)
        {
            if (treeView.HierarchyPropertyDescriptors != null && treeView.HierarchyPropertyDescriptors.Count > 0)
            {
                foreach (var item in treeView.HierarchyPropertyDescriptors)
                {
                    // Matching uses the exact runtime type of the content, so a derived type will
                    // not match a descriptor for its base type.
                    if (node != null && node.Content != null && item.TargetType == node.Content.GetType())
                        return item;
                }
            }

            return null;
        }
        #endregion
        #region GetSourceListCollection
        /// <summary>
        /// Retrieves a list collection from a source collection.
        /// </summary>
        /// <param name="collection">The source collection.</param>
        /// <returns>A collection that implements list, which can be null.</returns>
        internal static IList? GetSourceListCollection(IEnumerable collection)
        {
            // Accepts IList directly or unwraps an IListSource; any other enumerable gives null,
            // and callers then skip removing from the source.
            if (collection == null)
                return null;

            IList? listCollection = null;
            var list = collection as IList;
            if (list != null)
                listCollection = list;
            else
            {
                var listSource = collection as IListSource;
                if (listSource != null)
                    listCollection = listSource.GetList();
            }

            return listCollection;
        }
        #endregion

        #region Internal Method

        /// <summary>
        /// Removes a node from the bound view, handling both queryable and nested collection views.
        /// </summary>
        /// <param name="treeView">The <see cref="SfTreeView"/> instance containing the node.</param>
        /// <param name="node">The <see cref="TreeViewNode"/> to be removed.</param>
        internal static void RemoveNodeOnBoundView(this SfTreeView treeView, TreeViewNode node)
        {
            var view = treeView.View;
            // Only nested collection views are handled; any other view leaves both the source and
            // the nodes unchanged.
            if (view is not TreeNestedCollectionView)
                return;

            var parentNode = node.ParentNode;
            // With sort descriptors present, the bound source is left alone and only the node is
            // removed from the view.
            if (treeView.SortDescriptors.Count == 0)
            {
                // Top-level nodes are removed from the queryable view; this does nothing when the
                // view is not a TreeQueryableCollectionView.
                if (parentNode == null)
                {
                    var treeQueryableCollectionView = treeView.View as TreeQueryableCollectionView;
                    treeQueryableCollectionView?.Remove(node.Content);
                }
                else
                {
                    System.Collections.IEnumerable? collection = null;
                    // Per-type hierarchy descriptors take priority over the single
                    // ChildPropertyName for finding the parent's child collection.
                    if (treeView.HierarchyPropertyDescriptors != null && treeView.HierarchyPropertyDescriptors.Count > 0)
                    {
                        var hierarchyDescriptor = GetHierarchyPropertyDescriptor(treeView, parentNode);
                        if (hierarchyDescriptor != null)
                        {
                            var nestedView = treeView.View as TreeNestedCollectionView;
                            if (nestedView != null && parentNode != null)
                                collection = nestedView.GetChildSource(parentNode.Content, hierarchyDescriptor.ChildPropertyName, node, true);
                        }
                    }
                    else
                    {
                        var nestedView = treeView.View as TreeNestedCollectionView;
                        if (nestedView != null && parentNode != null)
                            collection = nestedView.GetChildSource(parentNode.Content, treeView.ChildPropertyName, node, true);
                    }

                    // The Contains check keeps Remove away from content that is not in the list,
                    // such as when the child source could not be resolved.
                    var listCollection = GetSourceListCollection(collection!);
                    if (listCollection != null && listCollection.Contains(node.Content))
                        listCollection.Remove(node.Content);
                }
            }

            // The node is removed from the view's node tree after the source, whether or not the
            // source was updated.
            treeView.View?.RootNode?.Remove(node);

            // Collapses a parent left with no children so it does not stay expanded with nothing
            // under it.
            if (parentNode != null && !parentNode.HasChildNodes)
                parentNode.IsExpanded = false;
        }

        /// <summary>
        /// Determines whether the tree view has an empty view assigned.
        /// </summary>
        /// <param name="treeView">The <see cref="SfTreeView"/> instance.</param>
        /// <returns>True if an empty view is set; otherwise, false.</returns>
        internal static bool HasEmptyView(this SfTreeView treeView)
        {
            return treeView != null && treeView.EmptyView != null;
        }

        /// <summary>
        /// Determines whether the tree view has an empty view template assigned.
        /// </summary>
        /// <param name="treeView">The <see cref="SfTreeView"/> instance.</param>
        /// <returns>True if an empty view template is set; otherwise, false.</returns>
        internal static bool HasEmptyViewTemplate(this SfTreeView treeView)
        {
            return treeView != null && treeView.EmptyViewTemplate != null;
        }

        /// <summary>
        /// Determines whether the empty view should be shown, that is when an empty view is set and there are no nodes.
        /// </summary>
        /// <param name="treeView">The <see cref="SfTreeView"/> instance.</param>
        /// <returns>True if the empty view should be shown; otherwise, false.</returns>
        internal static bool ShowEmptyView(this SfTreeView treeView)
        {
            if (HasEmptyView(treeView))
            {
                // A null node collection counts as empty, the same as zero nodes.
                if (treeView.Nodes == null || (treeView.Nodes != null && treeView.Nodes.Count == 0))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the empty view template should be used to display the empty view.
        /// </summary>
        /// <param name="treeView">The <see cref="SfTreeView"/> instance.</param>
        /// <returns>True if the empty view is neither a view nor a string and a template is set; otherwise, false.</returns>
        internal static bool ShowEmptyViewTemplate(this SfTreeView treeView)
        {
            // A template is used only when the empty view is plain data; a View or a string is
            // shown directly, even if a template is set.
            if (HasEmptyView(treeView) && HasEmptyViewTemplate(treeView) && !(treeView.EmptyView is View) && !(treeView.EmptyView is string))
                return true;

            return false;
        }

        #endregion
    }
}

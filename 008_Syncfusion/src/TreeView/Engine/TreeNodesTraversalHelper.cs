/*
 * Finds neighbours and positions of nodes in the tree's display order without building a flat
 * list. GetNext and GetPrevious move one shown node at a time by climbing through ParentNode and
 * scanning siblings. GetNode finds a row by index and uses each node's cached row count to skip
 * whole subtrees. Dispose drops the root collection, after which any walk that reaches root level
 * returns null.
 */
using System;

namespace Syncfusion.TreeView.Engine
{
    /// <summary>
    /// Walks the nodes in display order: a node, then (while it is expanded) its children, then its
    /// next sibling. Filtered-out nodes take no row, but their expanded children still do.
    /// </summary>
    internal sealed class TreeNodesTraversalHelper : IDisposable
    {
        private TreeViewNodeCollection rootNodes;

        public TreeNodesTraversalHelper(TreeViewNodeCollection rootNodes)
        {
            this.rootNodes = rootNodes;
        }

        /// <summary>
        /// Gets the node shown after the given node, or null at the end.
        /// </summary>
        public TreeViewNode GetNext(TreeViewNode node)
        {
            if (node == null)
                return null;

            // An expanded node with no shown children falls through to its siblings. With roots A
            // (expanded: A1, A2) and B, GetNext(A) is A1, and GetNext(A2) finds no sibling after
            // A2, climbs to A and returns B.
            if (node.IsExpanded)
            {
                var first = this.FirstVisible(node.ChildNodes, 0);
                if (first != null)
                    return first;
            }

            var current = node;
            while (current != null)
            {
                var siblings = this.GetSiblings(current);
                if (siblings == null)
                    return null;
                var next = this.FirstVisible(siblings, siblings.IndexOf(current) + 1);
                if (next != null)
                    return next;
                // A parent is never returned here, since it comes before its children.
                current = current.ParentNode;
            }

            return null;
        }

        /// <summary>
        /// Gets the node shown before the given node, or null at the start.
        /// </summary>
        public TreeViewNode GetPrevious(TreeViewNode node)
        {
            var current = node;
            while (current != null)
            {
                var siblings = this.GetSiblings(current);
                if (siblings == null)
                    return null;
                // Earlier siblings are tried nearest first, and each gives its last shown
                // descendant. With A (expanded: A1, A2) followed by B, GetPrevious(B) is A2.
                for (int i = siblings.IndexOf(current) - 1; i >= 0; i--)
                {
                    var last = this.LastVisible(siblings[i]);
                    if (last != null)
                        return last;
                }

                current = current.ParentNode;
                // With no earlier sibling the parent comes just before, unless it is filtered out;
                // then the climb continues from the parent.
                if (current != null && !current.IsFilteredOut)
                    return current;
            }

            return null;
        }

        /// <summary>
        /// Gets the node shown at the given row of the given collection's rows.
        /// </summary>
        public TreeViewNode GetNode(TreeViewNodeCollection nodes, int index)
        {
            if (nodes == null || index < 0)
                return null;

            foreach (var node in nodes)
            {
                // The cached count is treated as the rows of the node and its shown descendants,
                // so whole subtrees are skipped. With A counting 3 rows (A, A1, A2), index 2
                // passes A, drops to 1 for A's own row, and finds A2 among A's children.
                int rows = node.GetYAmountCache();
                if (index >= rows)
                {
                    index -= rows;
                    continue;
                }

                // A filtered-out node takes no row, so the index goes straight to its children.
                if (!node.IsFilteredOut)
                {
                    if (index == 0)
                        return node;
                    index--;
                }

                return this.GetNode(node.ChildNodes, index);
            }

            return null;
        }

        public void Dispose()
        {
            this.rootNodes = null;
        }

        private TreeViewNodeCollection GetSiblings(TreeViewNode node)
        {
            return node.ParentNode != null ? node.ParentNode.ChildNodes : this.rootNodes;
        }

        private TreeViewNode FirstVisible(TreeViewNodeCollection nodes, int start)
        {
            for (int i = start; i < nodes.Count; i++)
            {
                var node = nodes[i];
                if (!node.IsFilteredOut)
                    return node;
                if (node.IsExpanded)
                {
                    var child = this.FirstVisible(node.ChildNodes, 0);
                    if (child != null)
                        return child;
                }
            }

            return null;
        }

        private TreeViewNode LastVisible(TreeViewNode node)
        {
            // Children are searched last to first, recursing, before the node itself; a collapsed
            // node returns itself unless it is filtered out.
            if (node.IsExpanded)
            {
                for (int i = node.ChildNodes.Count - 1; i >= 0; i--)
                {
                    var last = this.LastVisible(node.ChildNodes[i]);
                    if (last != null)
                        return last;
                }
            }

            return node.IsFilteredOut ? null : node;
        }
    }
}

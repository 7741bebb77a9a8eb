using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Syncfusion.TreeView.Engine
{
    /// <summary>
    /// Represents a base node for all the treeview nodes.
    /// </summary>
    internal sealed class TopLevelNode : IList<TreeViewNode>, IDisposable
    {
        /// <summary>
        /// Cached count of visible rows; -1 until the first count is taken.
        /// </summary>
        private int yAmountCache = -1;
        private TreeNodesTraversalHelper helper;
        private int maxLevel;
        private TreeViewNode currentnode;
        private int currentIndex = -1;
        private TreeViewNodeCollection rootNodes;
        /// <summary>
        /// Starts dirty so the first Count read walks the tree.
        /// </summary>
        private bool isDirty = true;

        #region constructor

        public TopLevelNode(TreeViewNodeCollection treeViewNodeCollection)
        {
            this.RootNodes = treeViewNodeCollection;
        }

        #endregion


        #region properties

        /// <summary>
        /// Gets or sets the boolean to reset the node cache.
        /// </summary>
        public bool ResetCache
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the root nodes.
        /// </summary>
        public TreeViewNodeCollection RootNodes
        {
            get { return this.rootNodes; }
            set
            {
                this.rootNodes = value;
                this.Initialize();
            }
        }

        #endregion

        #region IList Implementation

        /// <summary>
        /// Gets the Boolean value indicates whether the underlying list should be read only. 
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the number of elements contained in the list.
        /// </summary>
        public int Count
        {
            get
            {
                // GetMaxLevel clears the flag too, but GetCount still runs here so the cache gets
                // filled.
                if (isDirty)
                {
                    GetMaxLevel();
                    return GetCount();
                }

                return this.yAmountCache;
            }
        }

        /// <summary>
        /// Accesses a particaular item from the list.
        /// </summary>
        /// <param name="index">The zero based index of the item to get or set</param>
        /// <returns>A TreeViewNode instance at the particular index..</returns>
        public TreeViewNode this[int index]
        {
            get
            {
                return this.GetNodeAt(index);
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        #endregion
        
        /// <summary>
        /// To Refresh UI
        /// </summary>
        public void SetDirty()
        {
            if (!isDirty)
                isDirty = true;   
        }

        /// <summary>
        /// Check the node exist or not.
        /// </summary>
        /// <param name="node">The node to check.</param>
        public bool IsNodeInView(TreeViewNode node)
        {
            return IsNodeInViewInternal(node);
        }

        /// <summary>
        /// This method inserts the node to parent at specified location.
        /// This method is used to the bound or unbound model addition.
        /// </summary>
        public void Insert(int index, TreeViewNode item)
        {
            if (item.ParentNode == null && this.RootNodes != null)
            {
                this.RootNodes.Insert(index, item);
            }
            else if (item.ParentNode != null && item.ParentNode.ChildNodes != null)
            {
                item.ParentNode.ChildNodes.Insert(index, item);
            }
        }
        
        /// <summary>
        /// Removing by index is not supported.
        /// </summary>
        /// <param name="index">The zero based index.</param>
        public void RemoveAt(int index)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An IEnumerator&lt;TreeNode&gt; object that can be used to iterate through the collection.</returns>
        public IEnumerator<TreeViewNode> GetEnumerator()
        {
            return new TreeNodesEnumerator(this.RootNodes);
        }

        /// <summary>
        /// Removes the specific node in the list.
        /// </summary>
        /// <param name="item">TreeNode instance that needs to be removed in the collection.</param>
        /// <returns>True it is removed else false.</returns>
        public bool Remove(TreeViewNode item)
        {
            if (item == null)
            {
                throw new InvalidOperationException("There is no node to remove");
            }

            // The result is discarded; the lookup runs only for its side effects, if any.
            IndexOf(item);
            bool removed = RemoveNode(item);

            // A parent left with no children is collapsed so it does not show an empty expanded
            // state.
            if (item.ParentNode != null && !item.ParentNode.HasChildNodes)
            {
                item.ParentNode.IsExpanded = false;
            }

            return removed;
        }

        /// <summary>
        /// This method adds the instance of TreeNode class in the end of the list.
        /// </summary>
        /// <param name="item">A TreeViewNode that gets added to the list.</param>
        public void Add(TreeViewNode item)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Removes all the elements of the list.
        /// </summary>
        public void Clear()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Determines whether the list contains a particular TreeViewNode.
        /// </summary>
        /// <param name="item">TreeViewNode object that needs to be checked upon.</param>
        /// <returns>Returns true if the node exists else false.</returns>
        public bool Contains(TreeViewNode item)
        {
            if (item.ParentNode == null)
            {
                return RootNodes.Contains(item);
            }

            return FindNode(item, RootNodes);
        }

        /// <summary>
        /// Copies the elements of the collection to the specific array.
        /// </summary>
        /// <param name="array">The target array that the objects should be copied</param>
        /// <param name="arrayIndex">The index in the target array to start copying from</param>
        public void CopyTo(TreeViewNode[] array, int arrayIndex)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Determines the index of a specific item in the list
        /// </summary>
        /// <param name="item">Item which we are finding its index in the list</param>
        /// <returns>The index of the item, -1 if the item is not found.</returns>
        public int IndexOf(TreeViewNode item)
        {
            if (!IsNodeInView(item))
            {
                return -1;
            }

            // Worked example: roots A (expanded, 2 visible children) and B; B's view index is 1 +
            // 2 = 3.
            int itemIndex = 0;

            // TreeViewNode doesn't have the parent node
            // That is, root node / level 0
            if (item.ParentNode == null)
            {
                if (this.RootNodes == null)
                {
                    return -1;
                }

                if (!this.RootNodes.Contains(item))
                {
                    return -1;
                }

                // Count visible rows before current node, ignoring filtered out nodes (their
                // expanded children are included)
                return this.GetRowsBefore(item);
            }

            // Return -1 if parentNode.ChildNodes is null.
            if (item.ParentNode.ChildNodes == null)
                return -1;

            // Find the index of the requested item
            var list = item.ParentNode.ChildNodes.ToList();
            int index = list.IndexOf(item);

            // The item sits index+1 rows below its parent's row, plus the extra rows of every
            // earlier sibling.
            itemIndex += index + 1;
            if (index != 0)
            {
                for (int i = 0; i < index; i++)
                {
                    // The Y amount of a sibling includes its own row, so 1 is subtracted to count
                    // only its descendants.
                    itemIndex += list[i].GetYAmountCache() - 1;
                }
            }

            // Recursion up to the root turns the offset within the parent into an absolute view
            // index.
            return item.ParentNode.IsFilteredOut ? itemIndex - 1 + this.GetRowsBefore(item.ParentNode) : itemIndex + this.IndexOf(item.ParentNode);
        }

        /// <summary>
        /// Determines the index of the specific record in the list.
        /// </summary>
        /// <param name="record">Record that is being stored in the node of the list.</param>
        /// <returns>The index of the record, -1 if the record is not found.</returns>
        public int IndexOf(object record)
        {
            int index = -1;
            var node = record as TreeViewNode;
            if (node == null)
            {
                node = this.GetNode(record);
            }

            if (node != null)
            {
                index = this.IndexOf(node);
            }

            return index;
        }

        /// <summary>
        /// This method retrieves the actual node object for the given record. 
        /// </summary>
        /// <return>return Node object</return>
        public TreeViewNode GetNode(object node, bool isChild = false)
        {
            return this.GetVisibleNode(this.RootNodes, node, isChild);
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An IEnumerator object that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new TreeNodesEnumerator(this.RootNodes);
        }

        /// <summary>
        /// Disposes the instance of TopLevelNode class.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets the Y amount cache of the root nodes.
        /// </summary>
        internal int GetCount()
        {
            var cacheAmount = 0;

            if (this.RootNodes != null)
            {
                cacheAmount = this.CountVisibleNodes(this.RootNodes);
            }

            this.yAmountCache = cacheAmount;
            this.isDirty = false;
            return cacheAmount;
        }

        /// <summary>
        /// Gets the maxlevel of the root nodes
        /// </summary>
        internal int GetMaxLevel()
        {
            int count = 0;
            if (RootNodes != null)
            {
                // The max level stays 0 while no root node is expanded.
                if (RootNodes.Any(n => n.IsExpanded))
                {
                    if (RootNodes != null)
                    {
                        foreach (var node in RootNodes)
                        {
                            int level = node.GetMaxLevel();

                            if (level > count)
                            {
                                count = level;
                            }
                        }
                    }
                }
            }

            this.maxLevel = count;

            this.isDirty = false;

            return count;
        }

        /// <summary>
        /// Gets the visible node for the given record.
        /// </summary>
        internal TreeViewNode GetVisibleNode(TreeViewNodeCollection collection, object node, bool isChild = false)
        {
            var visibleNode = node as TreeViewNode;

            if (visibleNode != null)
            {
                return visibleNode;
            }

            foreach (var childNode in collection)
            {
                if (childNode.Content == node)
                {
                    visibleNode = childNode;
                    break;
                }
                else
                {
                    // Collapsed branches are searched only when isChild asks for hidden
                    // descendants too.
                    if (isChild || childNode.IsExpanded)
                    {
                        visibleNode = this.GetVisibleNode(childNode.ChildNodes, node, isChild);
                    }
                }

                if (visibleNode != null)
                {
                    break;
                }
            }

            return visibleNode;
        }

        /// <summary>
        /// To get the node at specified index.
        /// </summary>
        internal TreeViewNode GetNodeAt(int viewIndex)
        {
            TreeViewNode nodeAt = null;

            // Reading Count here also refreshes a dirty cache before the bounds check.
            if (viewIndex < 0 || viewIndex >= this.Count)
            {
                return nodeAt;
            }

            if (ResetCache)
            {
                // -2 keeps the next index from matching currentIndex or its neighbours, forcing a
                // full lookup.
                this.currentIndex = -2;
                this.currentnode = null;
                ResetCache = false;
            }

            // Sequential scrolling reuses the last node and steps one neighbour, avoiding a walk
            // from the roots.
            if (currentnode != null)
            {
                if (viewIndex == this.currentIndex)
                {
                    nodeAt = currentnode;
                }
                else if (viewIndex == (currentIndex - 1))
                {
                    // Getting previous visible node.
                    nodeAt = helper?.GetPrevious(currentnode);
                }
                else if (viewIndex == (currentIndex + 1))
                {
                    // Getting next visible node.
                    nodeAt = helper?.GetNext(currentnode);
                }
            }

            // Falls back to a full search when there is no cached node or the index is not
            // adjacent.
            if (nodeAt == null)
            {
                nodeAt = helper?.GetNode(this.RootNodes, viewIndex);
            }

            // The result is cached even when null, so the next adjacent request falls back to a
            // full search.
            currentnode = nodeAt;
            currentIndex = viewIndex;
            return nodeAt;
        }

        /// <summary>
        /// Used to clear the node implementation.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.currentnode != null)
                {
                    this.currentnode.Dispose();
                    this.currentnode = null;
                }

                if (this.helper != null)
                {
                    this.helper.Dispose();
                    this.helper = null;
                }

                if (this.RootNodes != null)
                {
                    foreach (var node in this.RootNodes)
                    {
                        node.Dispose();
                    }

                    this.RootNodes.Clear();
                    this.RootNodes = null;
                }
            }
        }

        /// <summary>
        /// This method finds the node that is to be removed in the given node collection and removes when found.
        /// </summary>
        /// <param name="node">TreeViewNode to be removed from the list.</param>
        /// <returns>True if removed else false.</returns>
        private bool RemoveNode(TreeViewNode node)
        {
            if (node.ParentNode == null && this.RootNodes != null)
            {
                return RootNodes.Remove(node);
            }

            return node.ParentNode != null && (node.ParentNode.ChildNodes != null && node.ParentNode.ChildNodes.Remove(node));
        }

        /// <summary>
        /// To initialize collection
        /// </summary>
        private void Initialize()
        {
            // The old helper is disposed before a new one is built over the new root collection.
            if (helper != null)
            {
                helper.Dispose();
            }

            helper = new TreeNodesTraversalHelper(this.RootNodes);
        }

        /// <summary>
        /// Determines whether the node exists in the given nodeCollection or its expanded descendants.
        /// </summary>
        /// <param name="node">TreeViewNode instance to be found.</param>
        /// <param name="nodeCollection">Node collection to search the node in.</param>
        /// <returns>True when node is found.</returns>
        private bool FindNode(TreeViewNode node, TreeViewNodeCollection nodeCollection)
        {
            foreach (var obj in nodeCollection)
            {
                if (obj.Equals(node))
                {
                    return true;
                }
                else
                {
                    // Only expanded branches are searched, so nodes inside collapsed parents are
                    // reported as absent.
                    if (obj.IsExpanded && FindNode(node, obj.ChildNodes))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool IsNodeInViewInternal(TreeViewNode node)
        {
            if (node == null)
                return false;

            // Filtered-out nodes must never appear in the view
            if (node.IsFilteredOut)
                return false;

            // Root-level nodes are in view, expanded or not (children are hidden separately)
            // But verify the node is actually in RootNodes collection
            if (node.ParentNode == null)
            {
                // Verify node is in the root nodes collection
                if (RootNodes == null || !RootNodes.Contains(node))
                {
                    return false;
                }
                return true;
            }

            // If the immediate parent is not expanded, child is out of view
            if (!node.ParentNode.IsExpanded)
            {
                return false;
            }

            // Walk up the chain to verify every ancestor is expanded.
            return IsParentChainVisible(node);
        }

        /// <summary>
        /// Determines whether a node's parent chain is fully expanded and visible.
        /// Optimized to traverse only the parent chain instead of all root nodes.
        /// </summary>
        /// <param name="node">The node to check.</param>
        /// <returns>True if all parent nodes are expanded and visible; otherwise false.</returns>
        private bool IsParentChainVisible(TreeViewNode node)
        {
            // Root nodes are always visible if they're in the RootNodes collection
            if (node.ParentNode == null)
            {
                return RootNodes != null && RootNodes.Contains(node);
            }

            var current = node;

            // Walk up the parent chain directly instead of traversing all root nodes
            while (current.ParentNode != null)
            {
                // If any parent is not expanded, the node is not visible
                if (!current.ParentNode.IsExpanded)
                {
                    return false;
                }

                var parent = current.ParentNode;

                // If parent is not filtered out, recursively check if parent is in view
                if (!parent.IsFilteredOut)
                {
                    // Recursively verify parent's entire chain
                    return IsNodeInView(parent);
                }

                // If parent is filtered out, continue checking up the chain
                current = parent;
            }

            // Reached root without finding any non-expanded parent, node is visible
            return true;
        }
        
        /// <summary>
        ///  Recursively counts all visible nodes starting from the specified collection.
        ///  Filtered-out nodes are not counted, but their children are evaluated.
        /// </summary>
        private int CountVisibleNodes(TreeViewNodeCollection nodes)
        {
            int count = 0;
            foreach (var node in nodes)
            {
                // A filtered-out node takes no row, but its expanded children still count.
                if (node.IsFilteredOut)
                {
                    // Don't count the filtered node itself, but count its visible children
                    if (node.IsExpanded && node.ChildNodes != null && node.ChildNodes.Count > 0)
                    {
                        count += CountVisibleNodes(node.ChildNodes);
                    }
                }
                else
                {
                    // Count this node
                    count++;
                    
                    // Count its visible children if expanded
                    if (node.IsExpanded && node.ChildNodes != null && node.ChildNodes.Count > 0)
                    {
                        count += CountVisibleNodes(node.ChildNodes);
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Counts the visible rows that come before the given filtered-out node.
        /// </summary>
        private int GetRowsBefore(TreeViewNode node)
        {
            var siblings = node.ParentNode == null ? this.RootNodes : node.ParentNode.ChildNodes;
            int rows = 0;
            if (node.ParentNode != null)
            {
                rows = node.ParentNode.IsFilteredOut ? this.GetRowsBefore(node.ParentNode) : this.IndexOf(node.ParentNode) + 1;
            }

            foreach (var sibling in siblings)
            {
                if (sibling == node)
                {
                    break;
                }

                if (!sibling.IsFilteredOut)
                {
                    rows++;
                }

                if (sibling.IsExpanded && sibling.ChildNodes != null && sibling.ChildNodes.Count > 0)
                {
                    rows += this.CountVisibleNodes(sibling.ChildNodes);
                }
            }

            return rows;
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using Syncfusion.Maui.TreeView;

namespace Syncfusion.TreeView.Engine
{
    /// <summary>
    /// Represent the TreeCollectionView.
    /// </summary>
    internal class TreeCollectionView : IDisposable
    {
        #region Fields
        /// <summary>
        /// Gets or sets a value indicating whether the checked item change process should be suspended.
        /// </summary>
        internal bool SuspendCheckedItemsChangeProcess;

        /// <summary>
        /// Gets or sets a value indicating whether the Property change process should be suspended.
        /// </summary>
        internal bool SuspendPropertyChangeProcess;

        /// <summary>
        /// Gets or sets the NodeCollection.
        /// </summary>
        internal TreeViewNodeCollection NodeCollection;

        /// <summary>
        /// The treeview
        /// </summary>
        protected ITreeCollectionView treeView;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TreeCollectionView"/> class.
        /// </summary>
        public TreeCollectionView()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="TreeCollectionView"/> class.
        /// </summary>
        /// <param name="owner">owner view</param>
        public TreeCollectionView(ITreeCollectionView owner)
        {
            this.treeView = owner;
        }
        #endregion

        #region Events
        /// <summary>
        /// Gets the view nodes collection.
        /// </summary>
        public TreeViewNodeCollection Nodes
        {
            get { return this.GetNodes(); }
            internal set
            {
                this.NodeCollection = value;
            }
        }

        private TopLevelNode rootNode;

        /// <summary>
        /// Gets or sets the view root node.
        /// </summary>
        internal TopLevelNode RootNode
        {
            get { return rootNode; }
            set { rootNode = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Detaches treeview instance.
        /// </summary>
        public void DetachTreeView()
        {
            treeView = null;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal virtual  void SetCheckedItems(ObservableCollection<object> items, bool isExpand = false)
        {
        }

        internal virtual void UpdateIsCheckedBasedOnCheckedItems(TreeViewNode node, TreeViewNodeCollection nodeCollection, bool isChecked)
        {
        }

        /// <summary>
        /// IsChecked changes update the checked-items list, then in Recursive mode push the state
        /// down to descendants and up to ancestors before the checked event is raised. Other
        /// property changes are forwarded to the tree view unchanged.
        /// </summary>
        internal virtual void Nodes_PropertyChanged(TreeViewNode node, PropertyChangeNotificationSource notificationSource, PropertyChangedEventArgs e)
        {
            // Set while this class writes IsChecked itself, so those programmatic writes are not
            // treated as user changes and do not recurse.
            if (SuspendPropertyChangeProcess)
            {
                return;
            }
            if (e.PropertyName == "IsChecked")
            {
                if (treeView?.CheckBoxMode != TreeNodeCheckBoxMode.None)
                    UpdateCheckedItems(node);
                if (treeView?.CheckBoxMode == TreeNodeCheckBoxMode.Recursive)
                {
                    if (node.HasChildNodes)
                        UpdateChildNodes(node, node.IsChecked, true);
                    if (node.ParentNode != null)
                        UpdateParentNodesBasedonChildIsCheckedChanged(node, node.IsChecked, true);
                }
                treeView?.RaiseNodeCheckedEvent(node);
            }
            else
            {
                treeView?.Node_PropertyChanged(node, notificationSource, e);
            }
        }

        /// <summary>
        /// Called when node need to insert or remove from checkeditems collection.
        /// </summary>
        /// <param name="node">Tree view node.</param>
        internal virtual void UpdateCheckedItems(TreeViewNode node)
        {
        }
        /// <summary>
        /// Depth-first: grandchildren are set before each child, and the child's own IsChecked
        /// change is applied with property processing suspended so it does not re-enter
        /// Nodes_PropertyChanged and cascade again.
        /// </summary>
        internal void UpdateChildNodes(TreeViewNode parentNode, bool? isChecked, bool isNeedToUpdateCheckedItems = true)
        {
            for (int i = 0; i < parentNode?.ChildNodes?.Count; i++)
            {
                var node = parentNode.ChildNodes[i];
                if (node.HasChildNodes)
                    UpdateChildNodes(node, isChecked, isNeedToUpdateCheckedItems);
                this.SuspendPropertyChangeProcess = true;
                node.SetIsChecked(isChecked, true);
                this.SuspendPropertyChangeProcess = false;
                if (isNeedToUpdateCheckedItems)
                    UpdateCheckedItems(node);
            }
        }

        /// <summary>
        /// Walks up from a changed node, recomputing each ancestor as true, false or null
        /// (indeterminate) from its children, and stops at the first ancestor whose state does not
        /// change.
        /// </summary>
        internal void UpdateParentNodesBasedonChildIsCheckedChanged(TreeViewNode node, bool? isChecked, bool isNeedToUpdateCheckedItems = true)
        {
            if (node.ParentNode == null)
                return;

            var parentNode = node.ParentNode;
            if (parentNode != null && parentNode.HasChildNodes)
            {
                var newParentIsChecked = parentNode.IsChecked;

                // Checking a child makes the parent true only when every sibling is true; any
                // false or null sibling leaves it indeterminate (null).
                if (isChecked == true)
                {
                    if (parentNode.ChildNodes.Any(childNode => childNode.IsChecked == false || childNode.IsChecked == null))
                    {
                        newParentIsChecked = null;
                    }
                    else
                    {
                        newParentIsChecked = true;
                    }
                }
                else if (isChecked == false)
                {
                    if (parentNode.ChildNodes.Any(childNode => childNode.IsChecked == true || childNode.IsChecked == null))
                    {
                        newParentIsChecked = null;
                    }
                    else
                    {
                        newParentIsChecked = false;
                    }
                }
                else
                {
                    newParentIsChecked = null;
                }

                if (parentNode.IsChecked != newParentIsChecked)
                {
                    this.SuspendPropertyChangeProcess = true;
                    parentNode.SetIsChecked(newParentIsChecked, true);
                    this.SuspendPropertyChangeProcess = false;
                    if (isNeedToUpdateCheckedItems)
                        UpdateCheckedItems(parentNode);
                    // Recursion passes the parent's new state upward; it ends at a root node or
                    // when an ancestor already holds the computed value.
                    UpdateParentNodesBasedonChildIsCheckedChanged(parentNode, parentNode.IsChecked, isNeedToUpdateCheckedItems);
                }
            }
        }

        /// <summary>
        /// Recomputes a node's state from all its children, used after children are added, removed
        /// or replaced. With no children, hasFalse and hasTrue are both false, so the node becomes
        /// true.
        /// </summary>
        internal void UpdateIsCheckedBasedOnChildNodes(TreeViewNode node)
        {
            if (node == null)
                return;

            var isChecked = node.IsChecked;

            // A null (indeterminate) child counts as not-true here, so children {true, null} make
            // the parent null, and {null, null} make it false.
            bool hasFalse = node.ChildNodes.Any(nod => (nod.IsChecked != true));
            bool hasTrue = node.ChildNodes.Any(nod => (nod.IsChecked == true));

            if (hasFalse && hasTrue)
                isChecked = null;
            else if (hasFalse)
                isChecked = false;
            else
                isChecked = true;

            if (node.IsChecked != isChecked)
            {
                this.SuspendPropertyChangeProcess = true;
                node.SetIsChecked(isChecked, true);
                this.SuspendPropertyChangeProcess = false;
                UpdateCheckedItems(node);
            }
        }

        /// <summary>
        /// Updates the node.ischecked property based on collection changes.
        /// </summary>
        internal virtual void ProcessIsCheckedOnNodeCollectionChanged(NotifyCollectionChangedAction action, TreeViewNode addedNode, TreeViewNode removedNode)
        {
            if (treeView?.CheckBoxMode == TreeNodeCheckBoxMode.None)
                return;

            // Only Recursive mode recomputes the parent; other modes leave parent state alone on
            // structural changes.
            if (action == NotifyCollectionChangedAction.Add)
            {
                if (addedNode.ParentNode != null)
                {
                    if (treeView?.CheckBoxMode == TreeNodeCheckBoxMode.Recursive)
                        UpdateIsCheckedBasedOnChildNodes(addedNode.ParentNode);
                }
            }
            else if (action == NotifyCollectionChangedAction.Remove)
            {
                if (removedNode.ParentNode != null)
                {
                    if (treeView?.CheckBoxMode == TreeNodeCheckBoxMode.Recursive)
                        UpdateIsCheckedBasedOnChildNodes(removedNode.ParentNode);
                }
            }
            else if (action == NotifyCollectionChangedAction.Replace)
            {
                // A replacement only affects the parent when the new node's check state differs
                // from the old one's.
                if (addedNode.IsChecked != removedNode.IsChecked && addedNode.ParentNode != null)
                {
                    if (treeView?.CheckBoxMode == TreeNodeCheckBoxMode.Recursive)
                        UpdateIsCheckedBasedOnChildNodes(addedNode.ParentNode);
                }
            }
        }

        /// <summary>
        /// Occurs when childitems source changed.
        /// </summary>
        /// <param name="node">Tree view node.</param>
        /// <param name="oldStartingIndex">Starting index of the old.</param>
        /// <param name="newStartingIndex">Starting index of the new.</param>
        /// <param name="e">Event arguments.</param>
        internal void ChildItemsSourceChanged(TreeViewNode node, int oldStartingIndex, int newStartingIndex, PropertyChangedEventArgs e)
        {
            this.treeView?.ChildItemsSourceChanged(node, oldStartingIndex, newStartingIndex, e);
        }

        /// <summary>
        /// Called when [collection changed] each node boundcollection.
        /// </summary>
        /// <param name="parentNode">The parent.</param>
        /// <param name="count">The count.</param>
        /// <param name="e">The [NotifyCollectionChangedEventArgs] object passing source.</param>
        internal void Nodes_CollectionChanged(TreeViewNode parentNode, int count, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var newNode = e.NewItems != null ? e.NewItems[0] as TreeViewNode : null;
                if (newNode != null)
                {
                    // The new node takes its source index as Order, and descendants without an
                    // order (-1) are numbered by position.
                    newNode.Order = e.NewStartingIndex;
                    AssignChildNodeOrder(newNode);

                    var nodes = newNode.ParentNode != null ? newNode.ParentNode.ChildNodes : this.Nodes;
                    // Appending at the end needs no renumbering; an insert in the middle shifts
                    // the later siblings' Order up by one.
                    if (nodes != null && e.NewStartingIndex != (nodes.Count - 1))
                    {
                        var tree = this.treeView as SfTreeView;
                        if (tree != null)
                        {
                            // With no sort, only siblings after the insert position can hold a
                            // later order, so the scan starts there. With sorting, positions no
                            // longer follow Order, so the whole collection is scanned.
                            var startIndex = tree.SortDescriptors.Count == 0 ? e.NewStartingIndex + 1 : 0;
                            ResetNodeOrderOnAdd(nodes, startIndex, e.NewStartingIndex, newNode);
                        }
                    }
                }

                if (this.treeView?.NotificationSubscriptionMode.HasFlag(TreeViewNotificationSubscriptionMode.PropertyChange) == true)
                    newNode?.SubscribeContentPropertyChange();

                ProcessIsCheckedOnNodeCollectionChanged(e.Action, newNode, null);

                // Flat display rows exist only for nodes whose ancestors are all expanded; hidden
                // nodes just get their order and check state updated.
                if (IsNodeVisible(newNode))
                {
                    RootNode.ResetCache = true;
                    RootNode.SetDirty();
                    this.RequestTreeItems(newNode);
                    // Flat row index = parent's row + child index + 1. Example: parent at row 4,
                    // inserted as child 2, gives row 7. This assumes the earlier siblings have no
                    // expanded descendants, and a root-level add (parentNode null) relies on
                    // IndexOf returning -1.
                    int newStartIndex = this.RootNode.IndexOf(parentNode) + e.NewStartingIndex + 1;
                    treeView?.Node_CollectionChanged(parentNode, count, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newNode, newStartIndex));

                    // While drag and drop any node from parent node and dropping in below or above the other node no need to sorting action.
                    var tree = this.treeView as SfTreeView;
                    // Sorting is skipped while a drag is in progress so a dropped node stays where
                    // it was dropped.
                    if (tree != null && tree.DragAndDropController != null && !tree.DragAndDropController.IsInDragging)
                        tree.ApplySortingFoVisibleNodes(RootNode);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Move)
            {
                var newNode = e.NewItems != null ? e.NewItems[0] as TreeViewNode : null;

                if (IsNodeVisible(newNode))
                {
                    RootNode.ResetCache = true;
                    int parentStartIndex = RootNode.IndexOf(parentNode);
                    int oldStartIndex = parentStartIndex + e.OldStartingIndex + 1;
                    int newStartIndex = parentStartIndex + e.NewStartingIndex + 1;
                    treeView?.Node_CollectionChanged(parentNode, count, new NotifyCollectionChangedEventArgs(e.Action, newNode, newStartIndex, oldStartIndex));
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var removedNode = e.OldItems != null ? e.OldItems[0] as TreeViewNode : null;
                if (this.treeView?.NotificationSubscriptionMode.HasFlag(TreeViewNotificationSubscriptionMode.PropertyChange) == true)
                    removedNode?.UnSubscribeContentPropertyChange();

                if (removedNode != null)
                {
                    var nodes = removedNode.ParentNode != null ? removedNode.ParentNode.ChildNodes : this.Nodes;
                    if (nodes != null)
                    {
                        var tree = this.treeView as SfTreeView;
                        if (tree != null)
                        {
                            // Siblings whose Order is greater than the removed node's Order shift
                            // down by one; with sorting the whole collection is scanned because
                            // positions do not match Order.
                            var startIndex = tree.SortDescriptors.Count == 0 ? e.OldStartingIndex : 0;
                            ResetNodeOrderOnRemove(nodes, startIndex, removedNode.Order);
                        }
                    }
                }

                ProcessIsCheckedOnNodeCollectionChanged(e.Action, null, removedNode);

                if (IsNodeVisible(removedNode))
                {
                    RootNode.ResetCache = true;
                    RootNode.SetDirty();
                    int startIndex = 0;

                    // Root-level removals use the source index directly as the row; child removals
                    // offset it by the parent's row plus one.
                    if (parentNode != null)
                    {
                        startIndex = this.RootNode.IndexOf(parentNode);
                        startIndex = startIndex + e.OldStartingIndex + 1;
                    }
                    else
                    {
                        startIndex = e.OldStartingIndex;
                    }
                    treeView?.Node_CollectionChanged(parentNode, count, new NotifyCollectionChangedEventArgs(e.Action, removedNode, startIndex));
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                var oldNode = e.OldItems != null ? e.OldItems[0] as TreeViewNode : null;
                var newNode = e.NewItems != null ? e.NewItems[0] as TreeViewNode : null;

                ProcessIsCheckedOnNodeCollectionChanged(e.Action, newNode, oldNode);

                if (this.treeView?.NotificationSubscriptionMode.HasFlag(TreeViewNotificationSubscriptionMode.PropertyChange) == true)
                {
                    oldNode.UnSubscribeContentPropertyChange();
                    newNode.SubscribeContentPropertyChange();
                }

                if (IsNodeVisible(oldNode))
                {
                    RootNode.ResetCache = true;
                    RootNode.SetDirty();
                    this.RequestTreeItems(newNode);
                    treeView?.Node_CollectionChanged(parentNode, count, e);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // A Reset at root level always refreshes the view; under a parent it refreshes
                // only when that parent's branch is visible.
                if ((parentNode != null && IsNodeVisible(parentNode)) || parentNode == null)
                {
                    RootNode.ResetCache = true;
                    RootNode.SetDirty();
                    treeView?.Node_CollectionChanged(parentNode, count, e);
                }
            }
        }

        /// <summary>
        /// Checks the node is visible to draw.
        /// </summary>
        /// <param name="node">Tree view node.</param>
        internal bool IsNodeVisible(TreeViewNode node)
        {
            // A node is visible only when every ancestor is expanded; the node's own IsExpanded is
            // not checked.
            var parent = node;
            while (parent.ParentNode != null)
            {
                if (!parent.ParentNode.IsExpanded)
                    return false;
                parent = parent.ParentNode;
            }
            return true;
        }

        /// <summary>
        /// Expand's all the node when treeview IsExpanded true in propert changed.
        /// </summary>
        /// <param name="maxLevel">1 to 3 means MaxLevel will expand, -1 or 0 means no limit.</param>
        internal void ExpandNodes(int maxLevel)
        {
            this.ExpandNodes(this.Nodes, maxLevel);
        }

        /// <summary>
        /// Expand's all the node when treeview IsExpanded true in propert changed.
        /// </summary>
        /// <param name="nodes">The nodes.</param>
        /// <param name="maxLevel">1 to 3 means MaxLevel will expand, -1 or 0 means no limit.</param>
        internal void ExpandNodes(TreeViewNodeCollection nodes, int maxLevel)
        {
            if (nodes == null)
                return;

            foreach (TreeViewNode node in nodes)
            {
                // Stops at the first node deeper than maxLevel, which assumes every node in a
                // sibling collection shares the same Level. Only -1 means no limit here; 0 limits
                // expansion to root level.
                if (maxLevel != -1 && node.Level > maxLevel)
                {
                    break;
                }

                this.ExpandNode(node, maxLevel);
            }
        }

        /// <summary>
        /// Expand's the node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="maxLevel">1 to 3 means MaxLevel will expand, -1 or 0 means no limit.</param>
        internal int ExpandNode(TreeViewNode node, int maxLevel)
        {
            if (!node.IsExpanded)
            {
                // Load-on-demand runs before RequestTreeItems so any children it adds are
                // populated when the node expands.
                if (treeView?.LoadOnDemandCommand != null && treeView.LoadOnDemandCommand.CanExecute(node))
                {
                    treeView.LoadOnDemandCommand.Execute(node);
                }
            }

            this.RequestTreeItems(node);

            if (maxLevel == -1 || node.Level <= maxLevel)
            {
                // A node with no children after loading stays collapsed rather than showing as
                // expanded but empty.
                node.IsExpanded = node.ChildNodes.Any();

                // At the deepest allowed level the children are populated but not expanded, so
                // their expanders can still show.
                if (node.Level == maxLevel)
                {
                    this.RequestTreeItems(node.ChildNodes);
                }
                else
                {
                    this.ExpandNodes(node.ChildNodes, maxLevel);
                }
            }
            // Returns the number of rows below the node: the cached row span minus the node's own
            // row.
            return node.GetYAmountCache() - 1;
        }

        /// <summary>
        /// Collapse's all the node when treeview IsExpanded false in propert changed.
        /// </summary>
        /// <param name="maxLevel">1 to 3 means MaxLevel will collapse, -1 or 0 means no limit.</param>
        internal void CollapseNodes(int maxLevel)
        {
            this.CollapseNodes(this.Nodes, maxLevel);
        }

        /// <summary>
        /// Called when treeview IsExpanded is false in property changed.
        /// Collapse's all the node.
        /// </summary>
        /// <param name="nodes">The nodes.</param>
        /// <param name="maxLevel">1 to 3 means MaxLevel will collapse, -1 or 0 means no limit.</param>
        internal void CollapseNodes(TreeViewNodeCollection nodes, int maxLevel)
        {
            if (nodes == null)
                return;

            foreach (TreeViewNode node in nodes)
            {
                if (maxLevel != -1 && node.Level > maxLevel)
                {
                    break;
                }

                this.CollapseNode(node, maxLevel);
            }
        }

        /// <summary>
        /// Called when collapse the node individually.
        /// </summary>
        /// <param name="node">The tree view node.</param>
        /// <param name="maxLevel">1 to maxlevel will collapse, -1 or 0 means no limit.</param>
        /// <returns>node count.</returns>
        internal int CollapseNode(TreeViewNode node, int maxLevel)
        {
            // The row span is read before collapsing, so the count returned is the number of rows
            // hidden by the collapse.
            int nodesCount = node.GetYAmountCache() - 1;

            // With a level limit, only nodes at exactly maxLevel are collapsed; shallower
            // ancestors stay expanded.
            if (maxLevel == -1 || node.Level == maxLevel)
            {
                node.IsExpanded = false;
            }
            this.CollapseNodes(node.ChildNodes, maxLevel);
            if (nodesCount >= 0)
                return nodesCount;
            throw new InvalidOperationException("nodesCount should be zero or less than zero");
        }

        /// <summary>
        /// Requests the tree items.
        /// </summary>
        /// <param name="nodes">The nodes.</param>
        internal void RequestTreeItems(TreeViewNodeCollection nodes)
        {
            foreach (TreeViewNode node in nodes)
            {
                this.RequestTreeItems(node);
            }
        }
        /// <summary>
        /// Called when Request the tree items.
        /// </summary>
        /// <param name="node">The tree view node.</param>
        internal void RequestTreeItems(TreeViewNode node)
        {
            var args = new TreeViewRequestTreeItemsEventArgs(node, node.Content, true);
            this.RequestTreeItems(args);
        }

        /// <summary>
        /// Populates the tree.
        /// </summary>
        internal void PopulateTree()
        {
            var args = new TreeViewRequestTreeItemsEventArgs(null);
            args.CanAddChildNode = true;
            this.RequestTreeItems(args);
        }

        /// <summary>
        /// Called when Request the tree items.
        /// </summary>
        /// <param name="e">The TreeViewRequestTreeItemsEventArgs.</param>
        internal virtual void RequestTreeItems(TreeViewRequestTreeItemsEventArgs e)
        {
        }
        /// <summary>
        /// Gets the root nodes.
        /// </summary>
        /// <returns>TreeviewNodes.</returns>
        protected internal virtual TreeViewNodeCollection GetNodes()
        {
            return this.NodeCollection;
        }

        /// <summary>
        /// Initializes the view.
        /// </summary>
        protected internal virtual void EnsureInitialized()
        {
        }

        /// <summary>
        /// Called when create tree nodes.
        /// </summary>
        /// <param name="items">Source</param>
        /// <param name="collection">TreeViewNodeCollection</param>
        /// <param name="isChildItemsSet">while initialize Childs we are not requesting tree item so pass false</param>
        /// <param name="parentNode">The parent node.</param>
        protected internal void CreateTreeNodes(IEnumerable items, TreeViewNodeCollection collection, bool isChildItemsSet, TreeViewNode parentNode = null)
        {
            if (items == null)
            {
                collection.ChildItems = null;
                return;
            }

            // Once any node's subscription returns false, the remaining nodes in this batch are
            // not subscribed.
            var subscribeSource = this.treeView?.NotificationSubscriptionMode.HasFlag(TreeViewNotificationSubscriptionMode.PropertyChange) == true;
            int level = parentNode == null ? 0 : parentNode.Level + 1;
            int index = -1;
            foreach (var item in items)
            {
                // Each node's index is its position in the source enumeration, counting from 0.
                var node = this.CreateTreeNode(item, level, isChildItemsSet, parentNode, ++index);
                collection.Add(node);
                if (subscribeSource)
                {
                    subscribeSource = node.SubscribeContentPropertyChange();
                }
            }

            // The source is kept only in CollectionChange mode, where it is needed for later
            // change notifications; otherwise it is cleared.
            if (this.treeView?.NotificationSubscriptionMode.HasFlag(TreeViewNotificationSubscriptionMode.CollectionChange) == true)
                collection.ChildItems = items;
            else
                collection.ChildItems = null;
        }

        /// <summary>
        /// Called when create tree node.
        /// </summary>
        /// <param name="item">The items.</param>
        /// <param name="level">The level.</param>
        /// <param name="hasChildItemsSet">while initialize Childs we are not requesting tree item so pass false</param>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="index">The index.</param>
        protected internal virtual TreeViewNode CreateTreeNode(object item, int level, bool hasChildItemsSet, TreeViewNode parentNode, int index)
        {
            var node = new TreeViewNode(item, level, hasChildItemsSet, parentNode, index);

            // Node.IsChecked Property must be initialized based on Recursive settings
            if (treeView?.CheckBoxMode == TreeNodeCheckBoxMode.Recursive && parentNode != null && parentNode.ShouldUpdateChildNodes)
            {
                this.SuspendPropertyChangeProcess = true;
                node.SetIsChecked(parentNode.IsChecked, true);
                this.SuspendPropertyChangeProcess = false;
                UpdateCheckedItems(node);
            }
            return node;
        }

        /// <summary>
        /// Called when dispose the tree collection view. When disposing TreeView instance,
        /// will call Dispose method to release the unmanaged resources.
        /// </summary>
        /// <param name="disposing">If true, managed and unmanaged resources are disposed; otherwise,   only unmanaged resources are disposed.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (this.NodeCollection != null)
            {
                this.NodeCollection.Dispose();
                this.NodeCollection = null;
            }

            if (this.RootNode != null)
            {
                this.RootNode = null;
            }

            this.DetachTreeView();
        }
        /// <summary>
        /// Assigning childnode order based on source collection order.
        /// OrderBy not provided default ordering from TreeView we have only order property to make our default ordering.
        /// </summary>
        /// <param name="parentNode"></param>
        private void AssignChildNodeOrder(TreeViewNode parentNode)
        {
            if (parentNode.ChildNodes != null && parentNode.ChildNodes.Count > 0)
            {
                for (int i = 0; i < parentNode.ChildNodes.Count; i++)
                {
                    var childNode = parentNode.ChildNodes[i];
                    // Only unordered (-1) children are numbered, and the recursion stops at
                    // already-ordered children, so existing orders are preserved.
                    if (childNode != null && childNode.Order == -1)
                    {
                        childNode.Order = i;
                        AssignChildNodeOrder(childNode);
                    }
                }
            }
        }
        /// <summary>
        /// Resetting nodeorder when adding new node on any node or rootnode.
        /// Node order follow source collection order.
        /// </summary>
        /// <param name="nodesCollection"></param>
        /// <param name="startIndex"></param>
        /// <param name="addedIndex"></param>
        private void ResetNodeOrderOnAdd(TreeViewNodeCollection nodesCollection, int startIndex, int addedIndex, TreeViewNode addedNode)
        {
            for (int i = startIndex; i < nodesCollection.Count; i++)
            {
                var treeViewNode = nodesCollection[i];
                // The added node already holds addedIndex, so it is excluded to keep it from being
                // shifted with its siblings.
                if (treeViewNode != null && addedIndex <= treeViewNode.Order && treeViewNode != addedNode)
                {
                    treeViewNode.Order = treeViewNode.Order + 1;
                }
            }
        }

        /// <summary>
        /// When removing nodeorder rest for all node under that collection.
        /// Node order follow source collection order.
        /// </summary>
        /// <param name="nodesCollection"></param>
        /// <param name="startIndex"></param>
        /// <param name="removedIndex"></param>
        private void ResetNodeOrderOnRemove(TreeViewNodeCollection nodesCollection, int startIndex, int removedIndex)
        {
            for (int i = startIndex; i < nodesCollection.Count; i++)
            {
                var treeViewNode = nodesCollection[i];
                if (treeViewNode != null && removedIndex < treeViewNode.Order)
                {
                    treeViewNode.Order = treeViewNode.Order - 1;
                }
            }
        }
    }
    #endregion
}

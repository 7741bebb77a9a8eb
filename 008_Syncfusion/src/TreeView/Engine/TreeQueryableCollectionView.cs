/*
 * Keeps a tree of nodes for a data source in step with property changes and checkbox state.
 * EnsureInitialized, called lazily from GetNodes, rebuilds the root collection, attaches the node
 * event handlers, populates the tree and then expands or requests children according to
 * AutoExpandMode. A content change to a child property clears that node's children and requests
 * them again. A CheckedItems collection attached in SetCheckedItems is mirrored onto node
 * IsChecked states in both directions. Edits made by this class raise
 * SuspendCheckedItemsChangeProcess, which makes CheckedItems_CollectionChanged ignore them.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Syncfusion.Maui.TreeView;

namespace Syncfusion.TreeView.Engine
{
    internal class TreeQueryableCollectionView : TreeCollectionView
    {
        #region Properties
        /// <summary>
        /// Holds the source given to the constructor. Remove deletes items from the list behind it,
        /// and Dispose clears it.
        /// </summary>
        internal IEnumerable Source;

        /// <summary>
        /// Set to None by each EnsureInitialized. GetNodes rebuilds the tree while it is
        /// DeferRefresh.
        /// </summary>
        private TreeViewRefreshMode refreshMode;
        #endregion

        #region Virtual Methods
        internal sealed override void Nodes_PropertyChanged(TreeViewNode sender, PropertyChangeNotificationSource source, PropertyChangedEventArgs e)
        {
            // Assigning a node's ChildItemSource rebuilds its children from that source and marks
            // the node and each ancestor dirty. The backing field is then cleared so the source is
            // not kept.
            if (source == PropertyChangeNotificationSource.TreeViewNodeProperty && e.PropertyName == "ChildItemSource")
            {
                this.PopulateNodes(sender, sender.ChildItemSource);
                sender.SetDirty();
                var parent = sender.ParentNode;
                while (parent != null)
                {
                    parent.SetDirty();
                    parent = parent.ParentNode;
                }
                sender.childItemSource = null;
            }
            else if (source == PropertyChangeNotificationSource.Content)
            {
                // A content change is handled here only when the property is a hierarchy child
                // property or ChildPropertyName. Other content changes are ignored.
                if ((treeView?.HierarchyPropertyDescriptors != null && this.treeView.HierarchyPropertyDescriptors.Any(hd => hd.ChildPropertyName == e.PropertyName)) || e.PropertyName == treeView?.ChildPropertyName)
                {
				    // The cached Y amount is read before and after the children are requested
				    // again, and both values, each minus one, are passed to
				    // ChildItemsSourceChanged.
				    var startYPosition = sender.GetYAmountCache() - 1;
				    sender?.ChildNodes?.Suspend();
                    sender?.ChildNodes?.Clear();
				    // HasChildNodes is cleared so that RequestTreeItems treats the node as
				    // unloaded and reads its child property again.
				    sender.HasChildNodes = false;
                    sender?.ChildNodes?.Resume();
                    this.RootNode?.SetDirty();
                    this.RequestTreeItems(sender);
				    var endYPosition = sender.GetYAmountCache() - 1;
                    // Only a visible, expanded node reports the change.
                    if (this.IsNodeVisible(sender) && sender.IsExpanded)
                        this.ChildItemsSourceChanged(sender, startYPosition, endYPosition, e);
                }
            }
            else
            {
                base.Nodes_PropertyChanged(sender, source, e);
            }
        }
        #endregion

        public TreeQueryableCollectionView(IEnumerable source, ITreeCollectionView treeView)
        {
            this.SetSource(source);
            this.treeView = treeView;
        }

        #region Method

        /// <summary>
        /// Populates the root nodes.
        /// </summary>
        internal void PopulateRootNodes(IEnumerable items)
        {
            // Root items go straight into Nodes with no parent node.
            this.CreateTreeNodes(items, this.Nodes, false, null);
        }

        /// <summary>
        /// Populates the child nodes.
        /// </summary>
        /// <param name="e">The request arguments.</param>
        internal void PopulateTreeNodes(TreeViewRequestTreeItemsEventArgs e)
        {
            // A null ParentItem marks a root request. Child items are added only to a parent that
            // has no child nodes yet.
            if (e.ParentItem == null)
            {
                if (e.ChildItems != null)
                {
                    Nodes?.Suspend();
                    this.PopulateRootNodes(e.ChildItems);
                    Nodes?.Resume();
                }
            }
            else if (e?.ParentNode?.ChildNodes?.Count == 0)
            {
                this.PopulateNodes(e.ParentNode, e.ChildItems);
            }
        }

        /// <summary>
        /// Generates the child nodes for the given parent node.
        /// </summary>
        /// <param name="parentNode">Node.</param>
        internal void PopulateNodes(TreeViewNode parentNode, IEnumerable childItems)
        {
            // Existing children are cleared first, so repeated calls replace the nodes instead of
            // appending. Suspend and Resume wrap the rebuild.
            parentNode?.ChildNodes?.Suspend();
            if (parentNode.ChildNodes.Any())
            {
                parentNode.ChildNodes.Clear();
            }

            this.CreateTreeNodes(childItems, parentNode.ChildNodes, false, parentNode);
            parentNode.ChildNodes.Resume();
            // HasChildNodes follows whether any nodes were created. Sorting is applied to the new
            // children only when the view belongs to an SfTreeView.
            if (parentNode.ChildNodes.Any())
            {
                parentNode.HasChildNodes = true;
                if (this.treeView is SfTreeView treeView)
                    treeView.ApplySortingForChildNodes(parentNode);
            }
            else
            {
                parentNode.HasChildNodes = false;
            }
        }
        #endregion

        #region Checked

        /// <summary>
        /// Sets the checked items.
        /// </summary>
        /// <param name="checkedItems">Value.</param>
        /// <param name="updated">If set to <c>true</c> updated.</param>
        internal sealed override void SetCheckedItems(ObservableCollection<object> checkedItems, bool updated = false)
        {
            // In None mode the method returns before the new collection is assigned, so
            // CheckedItems stays as it was.
            if (treeView?.CheckBoxMode == TreeNodeCheckBoxMode.None)
                return;

            // The handler moves from the old collection to the new one, so later edits to the old
            // collection no longer change node states.
            if (this.CheckedItems != null)
                this.CheckedItems.CollectionChanged -= this.CheckedItems_CollectionChanged;
            var oldCheckedItems = this.CheckedItems;
            this.CheckedItems = checkedItems;

            // Recursive propagation during a swap is done only in Instant population mode.
            bool isRecursiveMode = (treeView?.CheckBoxMode == TreeNodeCheckBoxMode.Recursive) && treeView.NodePopulationMode == TreeNodePopulationMode.Instant;
            // With updated set, nodes for the old items are unchecked first and nodes for the new
            // items are checked afterwards, so an item in both collections ends up checked.
            if (updated)
            {
                if (oldCheckedItems != null && oldCheckedItems.Count > 0)
                {
                    this.UpdatedNodesIsChecked(oldCheckedItems, false);
                    if (isRecursiveMode)
                        this.UpdateIsCheckedBasedOnCheckedItems(null, this.Nodes, false);
                }

                if (this.CheckedItems != null)
                {
                    this.UpdatedNodesIsChecked(this.CheckedItems, true);
                    if (isRecursiveMode)
                        UpdateIsCheckedBasedOnCheckedItems(null, Nodes, true);
                }
            }

            if (this.CheckedItems != null)
                this.CheckedItems.CollectionChanged += this.CheckedItems_CollectionChanged;
        }

        /// <summary>
        /// Updates the checked state of all the items in the collection.
        /// </summary>
        /// <param name="nodes">Nodes.</param>
        internal sealed override void UpdateIsCheckedBasedOnCheckedItems(TreeViewNode ParentNode, TreeViewNodeCollection nodes, bool isChecked)
        {

            if (nodes == null)
                return;
            // When the parent already has the target state, its children are set through
            // UpdateChildNodes and the loop is skipped.
            if (ParentNode != null && ParentNode.IsChecked == isChecked)
            {
                this.UpdateChildNodes(ParentNode, isChecked, isChecked);
                return;
            }
            // A node already in the target state pushes that state down to its children, and any
            // other node with children is searched recursively. After the last sibling, the
            // ancestors are recalculated from that node.
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].IsChecked == isChecked)
                    this.UpdateChildNodes(nodes[i], isChecked, isChecked);
                else if (nodes[i].ChildNodes.Any())
                    UpdateIsCheckedBasedOnCheckedItems(nodes[i], nodes[i].ChildNodes, isChecked);
                if (i == nodes.Count - 1 && nodes[i].ParentNode != null)
                {
                    UpdateParentNodesBasedonChildIsCheckedChanged(nodes[i], nodes[i].IsChecked, isChecked);
                }
            }
        }

        /// <summary>
        /// Update the nodes with IsChecked property when CheckedItems updated.
        /// </summary>
        /// <param name="collection">Collection.</param>
        /// <param name="isChecked">If set to <c>true</c> is checked.</param>
        internal void UpdatedNodesIsChecked(ObservableCollection<object> collection, bool isChecked)
        {
            if (collection != null)
            {
                this.SuspendPropertyChangeProcess = true;
                // Content that has no node yet is skipped. SuspendPropertyChangeProcess stays
                // raised for the whole batch.
                for (int i = 0; i < collection.ToList().Count; i++)
                {
                    var currentNode = this.RootNode?.GetNode(collection[i], true);
                    if (currentNode != null)
                    {
                        currentNode.SetIsChecked(isChecked, false);
                    }
                }

                this.SuspendPropertyChangeProcess = false;
            }
        }

        /// <summary>
        /// Handles the node actions on checked.
        /// </summary>
        internal sealed override void ProcessIsCheckedOnNodeCollectionChanged(NotifyCollectionChangedAction action, TreeViewNode newNode, TreeViewNode oldNode)
        {
            if (treeView?.CheckBoxMode == TreeNodeCheckBoxMode.None)
                return;
            if (action == NotifyCollectionChangedAction.Add)
            {
                // An added node whose content is already in CheckedItems starts checked. In
                // Recursive mode its parent is then recalculated from its children.
                if (this.CheckedItems != null && this.CheckedItems.Contains(newNode.Content))
                {
                    this.SuspendPropertyChangeProcess = true;
                    newNode.SetIsChecked(true, false);
                    this.SuspendPropertyChangeProcess = false;
                }

                if (newNode.ParentNode != null)
                {
                    if (treeView?.CheckBoxMode == TreeNodeCheckBoxMode.Recursive)
                        this.UpdateIsCheckedBasedOnChildNodes(newNode.ParentNode);
                }
            }
            else if (action == NotifyCollectionChangedAction.Remove)
            {
                // On removal the parent is recalculated in Recursive mode, and then the content of
                // the node and of all its descendants leaves CheckedItems.
                if (oldNode.ParentNode != null)
                {
                    if (treeView?.CheckBoxMode == TreeNodeCheckBoxMode.Recursive)
                        this.UpdateIsCheckedBasedOnChildNodes(oldNode.ParentNode);
                }

                this.RemoveCheckedItemsRecursivly(oldNode);
            }
            else if (action == NotifyCollectionChangedAction.Replace)
            {
                // Replace does both. The new node takes its checked state from CheckedItems, the
                // parent is recalculated only when the old and new checked states differ, and the
                // old subtree's content leaves CheckedItems.
                if (this.CheckedItems != null && this.CheckedItems.Contains(newNode.Content))
                {
                    this.SuspendPropertyChangeProcess = true;
                    newNode.SetIsChecked(true, false);
                    this.SuspendPropertyChangeProcess = false;
                }

                if (oldNode.IsChecked != newNode.IsChecked)
                {
                    if (newNode.ParentNode != null)
                    {
                        if (treeView?.CheckBoxMode == TreeNodeCheckBoxMode.Recursive)
                            this.UpdateIsCheckedBasedOnChildNodes(newNode.ParentNode);
                    }
                }

                this.RemoveCheckedItemsRecursivly(oldNode);
            }
        }

        /// <summary>
        /// Updates the checked items.
        /// </summary>
        internal sealed override void UpdateCheckedItems(TreeViewNode node)
        {
            if (this.CheckedItems == null)
                return;

            this.SuspendCheckedItemsChangeProcess = true;
            // A null IsChecked counts as unchecked, so the content of an indeterminate node is
            // removed.
            if (node.IsChecked.GetValueOrDefault())
            {
                if (!this.CheckedItems.Contains(node.Content))
                    this.CheckedItems.Add(node.Content);
            }
            else
                this.CheckedItems.Remove(node.Content);
            this.SuspendCheckedItemsChangeProcess = false;
        }

        /// <summary>
        /// Removes the item from the CheckedItem Collection.
        /// </summary>
        /// <param name="node">Node.</param>
        internal void RemoveCheckedItemsRecursivly(TreeViewNode node)
        {
            if (this.CheckedItems == null)
                return;            

            // Content is removed from this node first and then from each descendant, depth first.
            this.SuspendCheckedItemsChangeProcess = true;
            this.CheckedItems.Remove(node.Content);
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                this.RemoveCheckedItemsRecursivly(node.ChildNodes[i]);
            }

            this.SuspendCheckedItemsChangeProcess = false;
        }

        #endregion

        #region Public Methods

        internal void Remove(object item)
        {
            // Removes the item only when GetSourceListCollection returns a list that contains it.
            // Otherwise nothing changes.
            IList collection = SfTreeViewHelper.GetSourceListCollection(this.Source);
            if (collection != null && collection.Contains(item))
            {
                collection.Remove(item);
            }
        }
		#endregion
		#region overridemethods

		protected internal sealed override void EnsureInitialized()
		{
			this.refreshMode = TreeViewRefreshMode.None;
			if (this.NodeCollection != null)
			{
				// Any previous root collection is disposed and replaced, so each call starts from
				// an empty tree.
				this.NodeCollection.Dispose();
				this.NodeCollection = null;
			}
			this.NodeCollection = new TreeViewNodeCollection(null);
			this.NodeCollection.NodePropertyChanged += this.Nodes_PropertyChanged;
			this.NodeCollection.NodeCollectionChanged += Nodes_CollectionChanged;
			this.PopulateTree();
			if (this.treeView is not null)
			{
				// AllNodesExpanded passes -1 and RootNodesExpanded passes 0 to ExpandNodes. Any
				// other mode only requests children for the root nodes.
				if (this.treeView.AutoExpandMode == TreeViewAutoExpandMode.AllNodesExpanded)
				{
					this.ExpandNodes(-1);
				}
				else if (this.treeView.AutoExpandMode == TreeViewAutoExpandMode.RootNodesExpanded)
				{
					this.ExpandNodes(0);
				}
				else
				{
					this.RequestTreeItems(Nodes);
				}
			}
		}
	protected internal sealed override TreeViewNodeCollection GetNodes()
		{
			// Initializes on first access and rebuilds while the refresh mode is DeferRefresh.
			if (this.NodeCollection == null || this.refreshMode == TreeViewRefreshMode.DeferRefresh)
				EnsureInitialized();
			return base.GetNodes();
		}

		protected internal sealed override TreeViewNode CreateTreeNode(object content, int insertIndex, bool expanded, TreeViewNode parentNode, int level)
		{
			TreeViewNode node = new TreeViewNode(content, insertIndex, expanded, parentNode, level);
			// In Recursive mode, a child created under a parent with ShouldUpdateChildNodes takes
			// the parent's checked state, if it is not null, and is added to CheckedItems.
			// Otherwise the node starts checked only when its content is in CheckedItems.
			if (treeView?.CheckBoxMode == TreeNodeCheckBoxMode.Recursive && parentNode != null && parentNode.ShouldUpdateChildNodes)
			{
				if (parentNode.IsChecked.HasValue)
				{
					this.SuspendPropertyChangeProcess = true;
					node.SetIsChecked(parentNode.IsChecked, true);
					this.SuspendPropertyChangeProcess = false;
					this.UpdateCheckedItems(node);
				}
			}
			else if (this.CheckedItems != null && this.CheckedItems.Contains(content))
			{
				this.SuspendPropertyChangeProcess = true;
				node.SetIsChecked(true, false);
				this.SuspendPropertyChangeProcess = false;
			}

			return node;
		}

		protected void SetSource(IEnumerable source)
		{
			this.Source = source;
		}

		protected sealed override void Dispose(bool disposing)
		{
			// Detaches the CheckedItems and node handlers before base disposal, then drops the
			// source and detaches the tree view.
			if (this.CheckedItems != null)
			{
				CheckedItems.CollectionChanged -= this.CheckedItems_CollectionChanged;
				CheckedItems = null;
			}
			if (this.NodeCollection != null)
			{
				NodeCollection.NodePropertyChanged -= Nodes_PropertyChanged;
				NodeCollection.NodeCollectionChanged -= Nodes_CollectionChanged;
				this.Nodes.ChildItems = null;
			}

			base.Dispose(disposing);
			this.Source = null;
			this.DetachTreeView();
		}
		#endregion
		#region private Methods

		internal ObservableCollection<object> CheckedItems { get; set; }

		/// <summary>
		/// CheckedItemsCollection updated.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		private void CheckedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Changes made by this class under SuspendCheckedItemsChangeProcess are ignored here.
			if (SuspendCheckedItemsChangeProcess)
			{
				return;
			}

			this.SuspendPropertyChangeProcess = true;
			switch (e.Action)
			{
				// Each action reads only index 0 of NewItems or OldItems.
				case NotifyCollectionChangedAction.Add:
					if (e.NewItems != null)
					{
						UpdateCheckedState(e.NewItems[0], true);
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					if (e.OldItems != null)
					{
						UpdateCheckedState(e.OldItems[0], false);
					}
					break;
				case NotifyCollectionChangedAction.Replace:
					if (e.OldItems != null)
					{
						UpdateCheckedState(e.OldItems[0], false);
					}
					if (e.NewItems != null)
					{
						UpdateCheckedState(e.NewItems[0], true);
					}
					break;
				// A reset, such as CheckedItems.Clear(), unchecks each node enumerated from
				// RootNode and passes that state to its children.
				case NotifyCollectionChangedAction.Reset:
					if (this.RootNode != null)
					{
						foreach (var node in this.RootNode)
						{
							node.SetIsChecked(false, false);
							if (node.HasChildNodes)
							{
								this.UpdateChildNodes(node, node.IsChecked, true);
							}
						}
					}
					break;
			}

			this.SuspendPropertyChangeProcess = false;
		}

		/// <summary>
		/// Update the treenode IsChecked property.
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="checkState">If set to <c>true</c> check state.</param>
		private void UpdateCheckedState(object item, bool checkState)
		{
			var node = this.GetTreeNode(item);
			if (node != null)
			{
				node.SetIsChecked(checkState, false);
				UpdateTreeViewNodesForRecursiveChecking(node);
			}
		}

		/// <summary>
		/// Gets the tree node.
		/// </summary>
		/// <returns>The tree node.</returns>
		/// <param name="content">Content.</param>
		private TreeViewNode GetTreeNode(object content)
		{
			if (treeView == null || RootNode == null)
				return null;
			// The second argument to GetNode is true only in Instant population mode.
			var hasExpandedNodes = treeView.NodePopulationMode == TreeNodePopulationMode.Instant;
			return RootNode.GetNode(content, hasExpandedNodes);
		}

		/// <summary>
		/// Update the isChecked state of nodes when collectionChanged if treeview mode set as recursive.
		/// </summary>
		/// <param name="node">TreeViewNode.</param>
		private void UpdateTreeViewNodesForRecursiveChecking(TreeViewNode node)
		{
			// In Recursive mode a changed node passes its state down to its children and up
			// through its ancestors.
			if (treeView != null && treeView.CheckBoxMode == TreeNodeCheckBoxMode.Recursive)
			{
				if (node.HasChildNodes)
				{
					this.UpdateChildNodes(node, node.IsChecked, true);
				}

				if (node.ParentNode != null)
				{
					this.UpdateParentNodesBasedonChildIsCheckedChanged(node, node.IsChecked, true);
				}
			}
		}
		#endregion
	}
}

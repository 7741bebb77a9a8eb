using System;
using Syncfusion.TreeView.Engine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Syncfusion.TreeView.Engine
{
    /// <summary>
    /// Represents the nodes that are present in the node level. 
    /// </summary>
    public sealed class TreeViewNodeCollection : Collection<TreeViewNode>, IDisposable
    {
        /// <summary>
        /// ParentNode to which the collection is associated.
        /// </summary>
        protected internal TreeViewNode ParentNode;
        private bool isInSuspend;
        private object childItems;

        #region constructors

        /// <summary>
        /// Initializes a new instance of TreeViewNodeCollection class.
        /// </summary>
        public TreeViewNodeCollection()
        {
        }

        /// <summary>
        /// Initializes a new instance of the TreeViewNodeCollection class
        /// </summary>
        /// <param name="parentNode">ParentNode to which the collection is associated.</param>
        public TreeViewNodeCollection(TreeViewNode parentNode)
        {
            this.ParentNode = parentNode;
        }

        /// <summary>
        /// Occurs when child node collection changed for any of the corresponding
        /// node.
        /// </summary>
        internal event TreeViewNodeChildNodesCollectionChangedEventHandler NodeCollectionChanged;

        /// <summary>
        /// Occurs when node property changed for any of the corresponding node.
        /// </summary>
        internal event TreeViewNodePropertyChangedEventHandler NodePropertyChanged;

        #endregion

        #region Internal Properties

        internal object ChildItems
        {
            get
            {
                return this.childItems;
            }

            set
            {
                // The old source is unhooked first so it never raises into this collection again.
                if (childItems != null)
                {
                    var collection = childItems as INotifyCollectionChanged;
                    if (collection != null)
                    {
                        collection.CollectionChanged -= ChildItems_CollectionChanged;
                    }
                }

                // A value that does not raise change notifications, or null, is not stored and the
                // previous reference is kept.
                if (value != null)
                {
                    INotifyCollectionChanged collection = value as INotifyCollectionChanged;
                    if (collection != null)
                    {
                        this.childItems = value;
                        collection.CollectionChanged += new NotifyCollectionChangedEventHandler(ChildItems_CollectionChanged);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Moves the nodes based on the specified index.
        /// </summary>
        /// <param name="current">Current index</param>
        /// <param name="new">New index</param>
        public void Move(int current, int @new)
        {
            TreeViewNode node = this[current];
            if (node == null)
            {
                throw new InvalidOperationException("There is no node in the given index to move");
            }

            // Suspending stops the remove and insert from raising Remove and Add, so only one Move
            // event goes out.
            this.Suspend();
            this.RemoveAt(current);
            InsertItem(@new, node);

            this.Resume();
            RaiseCollectionChanged(this.ParentNode, -1, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, node, @new, current));
        }

        /// <summary>
        /// Returns the TreeViewNode of the passed record object.
        /// </summary>
        /// <param name="record">The record whose node is requested.</param>
        /// <returns>The node holding the record, or null if none does.</returns>
        public TreeViewNode GetNode(object record)
        {
            return this.FirstOrDefault(tnode => tnode.Content == record);
        }

        #region methods

        /// <summary>
        /// Disposes the list of nodes.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Suspends collection changed.
        /// </summary>
        internal void Suspend()
        {
            isInSuspend = true;
        }

        /// <summary>
        /// Resume collection changed.
        /// </summary>
        internal void Resume()
        {
            isInSuspend = false;
        }

        /// <summary>
        /// Notifies the collection changed.
        /// </summary>
        /// <param name="treeViewNode">Gets or sets treeview node.</param>
        /// <param name="count">Gets or sets item count.</param>
        /// <param name="args">Gets or sets notify collection changed event args.</param>
        internal void RaiseCollectionChanged(TreeViewNode treeViewNode, int count, NotifyCollectionChangedEventArgs args)
        {
            if (!isInSuspend)
            {
                if (this.ParentNode != null)
                {
                    // Marks the parent as having children only when this add brought the
                    // collection from empty to the added items.
                    if (args.Action == NotifyCollectionChangedAction.Add && ((args.NewItems as ICollection)?.Count == this.Count))
                    {
                        this.ParentNode.HasChildNodes = true;
                    }
                    else if (args.Action == NotifyCollectionChangedAction.Remove && this.Count == 0)
                    {
                        this.ParentNode.HasChildNodes = false;
                    }
                    else if (args.Action == NotifyCollectionChangedAction.Reset)
                    {
                        this.ParentNode.HasChildNodes = false;
                    }

                    // Changes in child collections are passed up to the root node so it can update
                    // its row counts.
                    NotifyCollectionChangedToRootNode(treeViewNode, count, args);
                }

                if (this.NodeCollectionChanged != null)
                {
                    this.NodeCollectionChanged(treeViewNode, count, args);
                }
            }
        }

        /// <summary>
        /// Notifie the collection changed to root node.
        /// </summary>
        /// <param name="node">Gets or sets treeview node.</param>
        /// <param name="count">Gets or sets item count.</param>
        /// <param name="args">Gets or sets notify collection changed event args.</param>
        internal void NotifyCollectionChangedToRootNode(TreeViewNode node, int count, NotifyCollectionChangedEventArgs args)
        {
            var rootNode = node;
            while (rootNode.ParentNode != null)
            {
                rootNode = rootNode.ParentNode;
            }

            rootNode.NotifyCollectionChangedToRootNode(node, count, args);
        }

        /// <summary>
        /// Inserts node into collection at specified index (0 based).
        /// </summary>
        /// <param name="index">The zero-based index at which node should be inserted.</param>
        /// <param name="item">The node to insert.</param>
        protected override sealed void InsertItem(int index, TreeViewNode item)
        {
            if (item != null)
            {
                // The parent is set before the base insert so the node sees its owner when
                // dirty-marking runs.
                item.ParentNode = this.ParentNode;
                base.InsertItem(index, item);
                item.SetDirtyOnExpandOrCollapse();

                // Only root-level collections subscribe to node events; nested changes arrive
                // through the root node.
                if (this.ParentNode == null)
                {
                    WireEvents(item);
                }

                this.RaiseCollectionChanged(this.ParentNode, -1, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
            }
        }

        /// <summary>
        /// Removes all nodes from the collection.
        /// </summary>
        protected override sealed void ClearItems()
        {
            if (this.Any())
            {
                // count carries the number of rows being removed, so listeners can shift the view
                // by that many.
                int count = 0;
                TreeViewNode currentItem = null;
                if (this.ParentNode == null)
                {
                    for (int i = 0; i < this.Count; i++)
                    {
                        currentItem = this[i];
                        count += currentItem.GetYAmountCache();
                        UnWireEvents(currentItem);
                        currentItem.UnSubscribeContentPropertyChange();
                        currentItem = null;
                    }
                }
                else
                {
                    // To exclude the parent node increment.
                    count = this.ParentNode.GetYAmountCache() - 1;
                    this.ParentNode.SetDirtyOnExpandOrCollapse();
                }

                base.ClearItems();
                this.RaiseCollectionChanged(this.ParentNode, count, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Removes the node at the specified index of the collection.
        /// </summary>
        /// <param name="index">The index.</param>
        protected override sealed void RemoveItem(int index)
        {
            TreeViewNode node = this[index];
            // The node is taken before removal so the event can carry it and its index.
            base.RemoveItem(index);

            if (this.ParentNode == null)
            {
                this.UnWireEvents(node);
            }
            else
            {
                this.ParentNode.SetDirtyOnExpandOrCollapse();
            }

            this.RaiseCollectionChanged(this.ParentNode, -1, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, node, index));
        }

        /// <summary>
        /// Replaces the node at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of node to replace.</param>
        /// <param name="item">The new value the node.</param>
        protected override sealed void SetItem(int index, TreeViewNode item)
        {
            TreeViewNode old = this[index];
            if (item == null)
            {
                throw new InvalidOperationException("Replace node should not be null");
            }

            // Remove and Insert on the base class go through RemoveItem and InsertItem, so those
            // events and re-wiring also run.
            base.Remove(old);
            base.Insert(index, item);

            this[index].ParentNode = this.ParentNode;

            this[index].SetDirtyOnExpandOrCollapse();
            // The base SetItem then stores the same item again at the same index.
            base.SetItem(index, item);
        }

        /// <summary>
        /// Disposes the nodes explicitly
        /// </summary>
        /// <param name="disposing">True when disposing.</param>
        protected void Dispose(bool disposing)
        {
            if (ChildItems != null)
            {
                var collection = childItems as INotifyCollectionChanged;
                if (collection != null)
                {
                    collection.CollectionChanged -= ChildItems_CollectionChanged;
                }
            }

            // Root-level nodes are unhooked before being disposed, matching the wiring done on
            // insert.
            foreach (var node in this)
            {
                if (this.ParentNode == null)
                {
                    this.UnWireEvents(node);
                }

                node.Dispose();
            }

            // Clear runs ClearItems, which may still raise a Reset event to any remaining
            // listeners.
            this.Clear();
            this.ParentNode = null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Called when node property changed.
        /// </summary>
        /// <param name="node">Gets or sets treeview node.</param>
        /// <param name="notificationSource">Gets or sets notification source type.</param>
        /// <param name="e">Gets or sets property changed event args.</param>
        private void RaiseNodePropertyChanged(TreeViewNode node, PropertyChangeNotificationSource notificationSource, PropertyChangedEventArgs e)
        {
            if (this.NodePropertyChanged != null)
            {
                this.NodePropertyChanged(node, notificationSource, e);
            }
        }

        /// <summary>
        /// Called when node collection changed.
        /// </summary>
        /// <param name="treeViewNode">Gets or sets treeview node.</param>
        /// <param name="count">Gets or sets item count.</param>
        /// <param name="e">Gets or sets notify collection changed event args.</param>
        private void Node_TreeViewNodeChildNodesCollectionChanged(TreeViewNode treeViewNode, int count, NotifyCollectionChangedEventArgs e)
        {
            RaiseCollectionChanged(treeViewNode, count, e);
        }

        /// <summary>
        /// Called when node property changed
        /// </summary>
        /// <param name="node">Gets or sets treeview node.</param>
        /// <param name="notificationSource">Gets or sets notification source type.</param>
        /// <param name="e">Gets or sets property changed event args.</param>
        private void Node_PropertyChanged(TreeViewNode node, PropertyChangeNotificationSource notificationSource, PropertyChangedEventArgs e)
        {
            RaiseNodePropertyChanged(node, notificationSource, e);
        }


        /// <summary>
        /// Called when child item changed.
        /// </summary>
        /// <param name="sender">Gets or sets sender object.</param>
        /// <param name="e">Gets or sets notify collection changed event args.</param>
        private void ChildItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Changes made by Move while suspended are not turned back into node edits.
            if (isInSuspend)
            {
                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                {
                    var insertIndex = e.NewStartingIndex;
                    foreach (var item in e.NewItems)
                    {
                        // Root items get level 0; children sit one level below their parent.
                        var level = (ParentNode == null) ? 0 : ParentNode.Level + 1;
                        TreeViewNode node = new TreeViewNode(item, level, false, ParentNode, insertIndex);
                        // Each new item is inserted after the previous one, keeping the source order.
                        this.Insert(insertIndex, node);
                        insertIndex++;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                {
                    foreach (var item in e.OldItems)
                    {
                        // GetNode searches only this level, matching by reference to the content.
                        var treeViewNode = this.GetNode(item);
                        this.Remove(treeViewNode);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                var level = (ParentNode == null) ? 0 : ParentNode.Level + 1;
                // Only the first new item is used; a multi-item replace adds a single node.
                TreeViewNode node = new TreeViewNode(e.NewItems != null ? e.NewItems[0] : null, level, false, ParentNode, e.NewStartingIndex);
                this[e.NewStartingIndex] = node;
            }
            else if (e.Action == NotifyCollectionChangedAction.Move)
            {
                this.Move(e.OldStartingIndex, e.NewStartingIndex);
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                this.Clear();
            }
        }

        /// <summary>
        /// Register the events
        /// </summary>
        /// <param name="node">Gets or sets treeview node.</param>
        private void WireEvents(TreeViewNode node)
        {
            node.TreeViewNodePropertyChanged += new TreeViewNodePropertyChangedEventHandler(Node_PropertyChanged);
            node.TreeViewNodeChildNodesCollectionChanged += new TreeViewNodeChildNodesCollectionChangedEventHandler(Node_TreeViewNodeChildNodesCollectionChanged);
        }

        /// <summary>
        /// Unregister the events
        /// </summary>
        /// <param name="node">Gets or sets treeview node.</param>
        private void UnWireEvents(TreeViewNode node)
        {
            node.TreeViewNodePropertyChanged -= new TreeViewNodePropertyChangedEventHandler(Node_PropertyChanged);
            node.TreeViewNodeChildNodesCollectionChanged -= new TreeViewNodeChildNodesCollectionChangedEventHandler(Node_TreeViewNodeChildNodesCollectionChanged);
        }
        #endregion
    }
}

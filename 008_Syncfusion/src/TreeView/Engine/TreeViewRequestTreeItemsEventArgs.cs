using System;
using System.Collections;

namespace Syncfusion.TreeView.Engine
{
    /// <summary>
    /// Represents the request tree items event args
    /// </summary>
    internal sealed class TreeViewRequestTreeItemsEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewRequestTreeItemsEventArgs"/> class.
        /// </summary>
        /// <param name="parentItem">The parent item.</param>
        public TreeViewRequestTreeItemsEventArgs(object parentItem)
        {
            // Used when populating the root; the parent node is null and CanAddChildNode defaults
            // to false until the caller sets it.
            this.parentItem = parentItem;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewRequestTreeItemsEventArgs"/> class.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="parentItem">The parent item.</param>
        /// <param name="canAddChildNode">if set to <c>true</c> [can add child node].</param>
        public TreeViewRequestTreeItemsEventArgs(TreeViewNode parentNode, object parentItem, bool canAddChildNode)
        {
            this.parentItem = parentItem;
            this.parentNode = parentNode;
            // Set to true when child items are requested for an existing node, as RequestTreeItems
            // does.
            this.canAddChildNode = canAddChildNode;
        }

        TreeViewNode parentNode;
        bool canAddChildNode;
        object parentItem;
        IEnumerable childItems;

        /// <summary>
        /// Gets the parent node.
        /// </summary>
        /// <value>The parent node.</value>
        public TreeViewNode ParentNode
        {
            get { return this.parentNode; }
        }

        /// <summary>
        /// Gets the parent item.
        /// </summary>
        /// <value>The parent item.</value>
        public object ParentItem
        {
            get { return this.parentItem; }
        }

        /// <summary>
        /// Gets or sets the child items.
        /// </summary>
        /// <value>The child items.</value>
        public IEnumerable ChildItems
        {
            get { return this.childItems; }
            set { this.childItems = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [can add child node].
        /// </summary>
        /// <value><c>true</c> if [can add child node]; otherwise, <c>false</c>.</value>
        internal bool CanAddChildNode
        {
            get { return this.canAddChildNode; }
            set { this.canAddChildNode = value; }
        }
    }
}

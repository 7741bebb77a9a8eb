using Microsoft.Maui.Controls;

namespace Syncfusion.TreeView.Engine
{
    /// <summary>
    /// Represents the unbound collection view.
    /// </summary>
    internal sealed class TreeUnboundCollectionView : TreeCollectionView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TreeUnboundCollectionView"/> class.
        /// </summary>
        /// <param name="nodes">The unbound nodes.</param>
        /// <param name="owner">The owner.</param>
        public TreeUnboundCollectionView(TreeViewNodeCollection nodes, ITreeCollectionView owner)
            : base(owner)
        {
            // The collection view subscribes to the node collection's events so it can keep check
            // state, order and display rows in sync.
            this.Nodes = nodes;
            if (nodes != null)
            {
                nodes.NodePropertyChanged += this.Nodes_PropertyChanged;
                nodes.NodeCollectionChanged += this.Nodes_CollectionChanged;
            }
        }

        #region Methods
        /// <summary>
        /// Raises the RequestTreeItems event.
        /// </summary>
        /// <param name="e">The TreeViewRequestTreeItemsEventArgs.</param>
        internal sealed override void RequestTreeItems(TreeViewRequestTreeItemsEventArgs e)
        {
            base.RequestTreeItems(e);
        }

        /// <summary>
        /// Called when [dispose] is called.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected sealed override void Dispose(bool disposing)
        {
            // Nothing is released when disposing is false, including the base cleanup.
            if (disposing)
            {
                // Handlers are removed before the base disposes and nulls the collection, because
                // after that the Nodes reference is gone.
                if (this.Nodes != null)
                {
                    this.Nodes.NodePropertyChanged -= this.Nodes_PropertyChanged;
                    this.Nodes.NodeCollectionChanged -= this.Nodes_CollectionChanged;
                }
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}

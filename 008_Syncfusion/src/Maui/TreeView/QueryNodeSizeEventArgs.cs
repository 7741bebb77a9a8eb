using Syncfusion.TreeView.Engine;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Specifies event arguments that provide data for <see cref="SfTreeView.QueryNodeSize"/> event.
    /// </summary>
    public sealed class QueryNodeSizeEventArgs : EventArgs
    {
        /// <summary>
        /// Height is the value a handler supplies
        /// for the queried node.
        /// </summary>
        private TreeViewNode node;
        private bool handled;
        private ITreeItemView treeNodeInfo;

        /// <summary>
        /// Creates a query node size event args.
        /// </summary>
        public QueryNodeSizeEventArgs()
        {
        }

        /// <summary>
        /// Gets the tree view node for related event.
        /// </summary>
        public TreeViewNode Node
        {
            get
            {
                return this.node;
            }
            internal set
            { 
                this.node = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of the node.
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// Gets a value indicating whether the query node size is to be handled. 
        /// </summary>
        public bool Handled
        {
            // Handlers set this flag to mark the query as handled.
            get
            {
                return this.handled;
            }
            set
            {
                this.handled = value;
            }
        }

        /// <summary>
        /// Gets the tree item view information
        /// </summary>
        internal ITreeItemView TreeNodeInfo
        {
            // Item view info for the node being measured, assigned only inside the assembly.
            set
            {
                this.treeNodeInfo = value;
            }
        }
    }
}

using Syncfusion.TreeView.Engine;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Represents event data for the <see cref="SfTreeView.NodeExpanded"/> or <see cref="SfTreeView.NodeCollapsed"/> event from <see cref="SfTreeView"/> control.
    /// </summary>
    public sealed class NodeExpandedCollapsedEventArgs : EventArgs
    {
        /// <summary>
        /// Raised after the state change, so this type has no Cancel flag, unlike the
        /// expanding/collapsing args.
        /// </summary>
        private TreeViewNode node;

        /// <summary>
        /// Creates a node expanded or collapsed event args.
        /// </summary>
        public NodeExpandedCollapsedEventArgs()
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

            // Only code inside the assembly can assign the node.
            internal set
            {
                this.node = value;
            } 
        }
    }
}

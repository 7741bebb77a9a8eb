using System.ComponentModel;
using Syncfusion.TreeView.Engine;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Specifies event arguments that provide data for <see cref="SfTreeView.NodeExpanding"/> or <see cref="SfTreeView.NodeCollapsing"/> events.
    /// </summary>
    public sealed class NodeExpandingCollapsingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Inherits Cancel from CancelEventArgs, so a handler can veto the expand or collapse
        /// before it happens.
        /// </summary>
        private TreeViewNode node;

        /// <summary>
        /// Creates a node expanding or collapsing event args.
        /// </summary>
        public NodeExpandingCollapsingEventArgs()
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

            // Only code inside the assembly can assign the node, so handlers cannot swap the node
            // in the event.
            internal set
            {
                this.node = value;
            } 
        }
    }
}

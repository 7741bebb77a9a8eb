using Syncfusion.TreeView.Engine;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Represents event to be trigger after <see cref="SfTreeView"/> node is checked.
    /// </summary>
    public sealed class NodeCheckedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a node checked event args.
        /// </summary>
        public NodeCheckedEventArgs()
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

            // Only code inside the assembly can assign the node. The backing field is declared
            // below the property.
            internal set
            {
                this.node = value;
            } 
        }

        /// <summary>
        /// Raised after the check state changes, so it carries no Cancel flag.
        /// </summary>
        private TreeViewNode node;
    }
}

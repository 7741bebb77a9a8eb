using Microsoft.Maui.Graphics;
using Syncfusion.TreeView.Engine;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Specifies event arguments that provide data for <see cref="SfTreeView.ItemRightTapped"/> event.
    /// </summary>
    public sealed class ItemRightTappedEventArgs : EventArgs
    {
        /// <summary>
        /// Carries no Handled flag, unlike the tap, double-tap and long-press args.
        /// </summary>
        private TreeViewNode node;
        private Point position;

        /// <summary>
        /// Creates an item right tapped event args.
        /// </summary>
        public ItemRightTappedEventArgs()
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

        /// <summary>
        /// Gets the position of tapped node from touch location.
        /// </summary>
        public Point Position 
        {
            get
            {
                return this.position;
            }

            // Touch location of the right tap, assigned only inside the assembly.
            internal set
            {
                this.position = value;
            }
        }
    }
}

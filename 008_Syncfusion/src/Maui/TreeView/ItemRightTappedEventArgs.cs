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
        internal TreeViewNode Node
        { 
            // Only code inside the assembly can assign the node.
            set
            {
                this.node = value;
            }
        }

        /// <summary>
        /// Gets the position of tapped node from touch location.
        /// </summary>
        internal Point Position 
        {
            // Touch location of the right tap, assigned only inside the assembly.
            set
            {
                this.position = value;
            }
        }
    }
}

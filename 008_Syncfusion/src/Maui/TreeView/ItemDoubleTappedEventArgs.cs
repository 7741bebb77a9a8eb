using Microsoft.Maui.Graphics;
using Syncfusion.TreeView.Engine;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Specifies event arguments that provide data for <see cref="SfTreeView.ItemDoubleTapped"/> event.
    /// </summary>
    public sealed class ItemDoubleTappedEventArgs : EventArgs
    {
        /// <summary>
        /// Mirrors ItemTappedEventArgs with the same node, position and handled fields for the
        /// double-tap gesture.
        /// </summary>
        private TreeViewNode node;
        private Point position;
        private bool handled;

        /// <summary>
        /// Creates an item double tapped event args.
        /// </summary>
        public ItemDoubleTappedEventArgs()
        {
        }

        /// <summary>
        /// Gets the tree view node for related event.
        /// </summary>
        public TreeViewNode Node
        { 
            // Only code inside the assembly can assign the node.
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
        /// Gets the position of tapped node from touch location.
        /// </summary>
        public Point Position
        {
            // Touch location of the double tap, assigned only inside the assembly.
            get
            {
                return this.position;
            }

            internal set
            {
                this.position = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the double-tap event is handled . 
        /// </summary>
        public bool Handled
        {
            // Handlers can read and set this flag.
            get
            {
                return this.handled;
            }

            set
            {
                this.handled = value;
            }
        }
    }
}

using Microsoft.Maui.Graphics;
using Syncfusion.TreeView.Engine;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Specifies event arguments that provide data for <see cref="SfTreeView.ItemLongPress"/> event.
    /// </summary>
    public sealed class ItemLongPressEventArgs : EventArgs
    {
        /// <summary>
        /// Mirrors ItemTappedEventArgs with the same node, position and handled fields for the
        /// long-press gesture.
        /// </summary>
        private TreeViewNode node;
        private Point position;
        private bool handled;

        /// <summary>
        /// Creates an item long press event args.
        /// </summary>
        public ItemLongPressEventArgs()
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

            // Touch location where the press was held, assigned only inside the assembly.
            internal set
            {
                this.position = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the long press event is handled . 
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

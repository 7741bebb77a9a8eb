using Microsoft.Maui.Graphics;
using Syncfusion.TreeView.Engine;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Specifies event arguments that provide data for <see cref="SfTreeView.ItemTapped"/> event.
    /// </summary>
    public sealed class ItemTappedEventArgs : EventArgs
    {
        /// <summary>
        /// Node, position and handled state live in private fields. Only the assembly assigns the
        /// node and position.
        /// </summary>
        private TreeViewNode node;
        private Point position;
        private bool handled;

        /// <summary>
        /// Creates an item tapped event args.
        /// </summary>
        public ItemTappedEventArgs()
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

            // Only code inside the assembly can assign the tapped node.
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

            // Position of the touch that produced the tap, in the control's coordinate space.
            internal set
            {
                this.position = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tap event is handled . 
        /// </summary>
        public bool Handled 
        {
            // Handlers can set this flag to keep the tap from expanding or selecting the node.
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

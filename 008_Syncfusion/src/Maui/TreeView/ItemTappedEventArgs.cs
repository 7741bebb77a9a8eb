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
        internal TreeViewNode Node
        { 
            // Only code inside the assembly can assign the tapped node.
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
            // Position of the touch that produced the tap, in the control's coordinate space.
            set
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

using Microsoft.Maui.Graphics;
using System.Collections.Generic;
using System.ComponentModel;
using Syncfusion.TreeView.Engine;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Provides data for the  <see cref="SfTreeView.ItemDragging"/> event.
    /// </summary>
    public sealed class ItemDraggingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// One type serves every drag phase, so the fields set depend on the phase in Action.
        /// </summary>
        private DragAction action;
        private Point position;
        /// <summary>
        /// Drop position is nullable, so a phase can report no drop position at all.
        /// </summary>
        private DropPosition? dropPosition;
        private List<TreeViewNode> treeDraggingNodes;
        private TreeViewNode treeTargetNode;

        /// <summary>
        /// Creates an item dragging event args.
        /// </summary>
        public ItemDraggingEventArgs()
        {
        }

        /// <summary>
        /// Gets the info about the dragging action.
        /// </summary>
        /// <value>Action of the dragging, which is indicated by <see cref="DragAction"/> enum. There are three types of dragAction.<see cref="DragAction"/>. <see cref="DragAction"/> enum can have 3 different <see cref="DragAction"/> values.<code>Started</code>.Dragging is started and occurs when an item is about to be dragged from the TreeView. <code>Dragging </code>.Dragging is going on. <code>Dropped</code>.Dragging is completed.</value>
        public DragAction Action
        {
            get
            {
                return this.action;
            }

            // Phase of the drag, such as started, dragging or dropped, assigned only inside the
            // assembly.
            internal set
            {
                this.action = value;
            }
        }

        /// <summary>
        /// Gets the position of the <see cref = "DraggingNodes" /> at the time of dragging.
        /// </summary>
        public Point Position
        {
            get
            {
                return this.position;
            }

            // Pointer position of the dragged nodes at the time the event is raised.
            internal set
            {
                this.position = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the event is handled in <see cref="ItemDraggingEventArgs"/>.
        /// </summary>
        public bool Handled { get; set; }

        /// <summary>
        /// Gets a value indicating the drop position of the tree view node.
        /// </summary>
        public DropPosition? DropPosition
        {
            get
            {
                return this.dropPosition;
            }

            // Stays null until a value is assigned.
            internal set
            {
                this.dropPosition = value;
            }
        }

        /// <summary>
        /// Gets the collection of dragging node details of the <see cref="SfTreeView"/>
        /// </summary>
        public List<TreeViewNode> DraggingNodes
        {
            get
            {
                return this.treeDraggingNodes;
            }

            // All nodes being dragged, so one drag can carry several items.
            internal set
            {
                this.treeDraggingNodes = value;
            }
        }

        /// <summary>
        /// Gets current target node for dragging event.
        /// </summary>
        public TreeViewNode TargetNode
        {
            get
            {
                return this.treeTargetNode;
            }

            // Node currently under the drag, assigned only inside the assembly.
            internal set
            {
                this.treeTargetNode = value;
            }
        }
    }
}

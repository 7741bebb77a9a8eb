/*
 * Moves a tree node by a drag gesture. HandleTouchInteraction must be fed the gesture stages in
 * order. Started records the dragged row and shows a copy of it in a floating DragView inside the
 * rows panel. Running finds the target row and drop position under the pointer and moves that
 * copy. Completed or Canceled raises the drop event, moves the node on Completed only, removes the
 * copy and clears the drag state. Each stage raises ItemDragging through the tree view, and a
 * cancel at Start or Drop stops the drag or the move.
 */
using System.Collections;
using System.Collections.Generic;
using Syncfusion.TreeView.Engine;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Moves nodes by dragging: the row under the pointer is the target, and the pointer's place on
    /// it tells whether the dragged node goes above, below or into it.
    /// </summary>
    internal sealed class DragAndDropController
    {
        private readonly SfTreeView treeView;
        /// <summary>
        /// Last pointer position seen in Started or Running; the Drop event reports this one, since
        /// the point passed with the Completed stage is not used.
        /// </summary>
        private Point lastPoint;
        /// <summary>
        /// The floating copy of the dragged row; it exists only between an accepted Started stage
        /// and the end of the drag.
        /// </summary>
        private DragView dragView;

        internal DragAndDropController(SfTreeView treeView)
        {
            this.treeView = treeView;
        }

        /// <summary>
        /// Gets a value indicating whether a node is being dragged.
        /// </summary>
        public bool IsInDragging { get; private set; }

        internal TreeViewItemInfoBase DraggedNode { get; private set; }

        internal TreeViewItemInfoBase TargetNode { get; private set; }

        /// <summary>
        /// Starts at None and returns to None on every Reset and on every UpdateTarget that finds
        /// no valid row, so Drop does nothing unless the last Running step found one.
        /// </summary>
        internal DropPosition ItemDropPosition { get; private set; } = DropPosition.None;

        /// <summary>
        /// Handles one step of a drag; localPoint is the pointer in the tree's row coordinates.
        /// </summary>
        internal void HandleTouchInteraction(TreeViewItemInfoBase itemInfo, GestureStatus status, Point localPoint, Point rawPoint)
        {
            if (status == GestureStatus.Started)
            {
                // A second Started while a drag runs is ignored, so only one node is dragged at a
                // time.
                if (itemInfo?.Node == null || this.IsInDragging)
                    return;
                // DraggedNode and lastPoint are set before the event, so a start cancelled by a
                // handler is undone by Reset.
                this.DraggedNode = itemInfo;
                this.lastPoint = localPoint;
                if (this.treeView.RaiseItemDragging(DragAction.Start, localPoint, null, itemInfo.Node, null))
                {
                    this.Reset();
                    return;
                }

                this.IsInDragging = true;
                // The popup grid goes into the drag view, the row copy into the grid, and the drag
                // view into the rows panel, so the copy is laid out in the same coordinates as the
                // rows.
                this.dragView = new DragView(this.treeView);
                this.dragView.Children.Add(this.dragView.DragPopupGrid);
                this.dragView.DragPopupGrid.Children.Add(new TreeNodeView(itemInfo));
                this.treeView.TreeNodeContainer.Children.Add(this.dragView);
                this.MoveDragView(localPoint);
            }
            else if (status == GestureStatus.Running)
            {
                if (!this.IsInDragging)
                    return;
                this.lastPoint = localPoint;
                // The target is recomputed on every move; the result of the Dragging event is
                // ignored, so a handler cannot stop the drag at this stage.
                this.UpdateTarget(localPoint);
                this.MoveDragView(localPoint);
                this.treeView.RaiseItemDragging(DragAction.Dragging, localPoint, this.ItemDropPosition, this.DraggedNode.Node, this.TargetNode?.Node);
            }
            else if (status == GestureStatus.Completed || status == GestureStatus.Canceled)
            {
                if (!this.IsInDragging)
                    return;
                // Captured here because Reset clears these properties further down.
                var dragged = this.DraggedNode.Node;
                var target = this.TargetNode?.Node;
                var position = this.ItemDropPosition;
                // A Canceled gesture still raises the Drop event but never moves the node.
                bool cancelled = this.treeView.RaiseItemDragging(DragAction.Drop, this.lastPoint, position, dragged, target);
                if (!cancelled && status == GestureStatus.Completed)
                    this.Drop(dragged, target, position);
                this.treeView.TreeNodeContainer.Children.Remove(this.dragView);
                this.dragView = null;
                this.Reset();
                // The rows are refreshed after the move so moved nodes show in their new places.
                this.treeView.LayoutManager?.RefreshTreeViewItems();
            }
        }

        /// <summary>
        /// Finds the row under the point: its top quarter drops above, its bottom quarter below,
        /// the middle into the node.
        /// </summary>
        private void UpdateTarget(Point point)
        {
            var lines = this.treeView.LayoutManager?.GetVisibleLines();
            this.TargetNode = null;
            this.ItemDropPosition = DropPosition.None;
            if (lines == null)
                return;

            foreach (var line in lines)
            {
                // origin is the row's top within all rows; a point exactly at origin + size
                // belongs to the next row.
                double origin = this.treeView.TreeNodeContainer.ScrollRows.LineSizes.GetOrigin(line.LineIndex);
                if (point.Y < origin || point.Y >= origin + line.Size)
                    continue;
                var target = this.treeView.LayoutManager.GetItemInfo(this.treeView.GetNodeAtRowIndex(line.LineIndex));
                // If the row is the dragged node or any of its descendants, the search ends with
                // no target, so a node is never dropped into its own branch.
                if (target?.Node == null || this.IsInBranch(target.Node, this.DraggedNode.Node))
                    return;
                this.TargetNode = target;
                double offset = point.Y - origin;
                // Example: for a 40-high row, offset 5 is under 10 and gives DropAbove, offset 35
                // is over 30 and gives DropBelow, and offsets 10 to 30 inclusive give DropAsChild.
                this.ItemDropPosition = offset < line.Size / 4 ? DropPosition.DropAbove : (offset > line.Size * 3 / 4 ? DropPosition.DropBelow : DropPosition.DropAsChild);
                return;
            }
        }

        /// <summary>
        /// Lays the drag view out at its own size, centred on the pointer's row position.
        /// </summary>
        private void MoveDragView(Point point)
        {
            // Measured against the tree's available width and unlimited height; x follows the
            // pointer and y is the pointer minus half the copy's height.
            var size = ((IView)this.dragView).Measure(this.treeView.AvailableWidth, double.PositiveInfinity);
            ((IView)this.dragView).Arrange(new Rect(point.X, point.Y - (size.Height / 2), size.Width, size.Height));
        }

        private bool IsInBranch(TreeViewNode node, TreeViewNode branch)
        {
            // True when branch is node itself or any of its ancestors.
            for (var current = node; current != null; current = current.ParentNode)
            {
                if (current == branch)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Moves the node. Bound trees move the data item between the child collections of the data
        /// (the nodes follow through collection changes); unbound trees move the node itself.
        /// </summary>
        private void Drop(TreeViewNode dragged, TreeViewNode target, DropPosition position)
        {
            if (dragged == null || target == null || position == DropPosition.None)
                return;

            // DropAsChild makes the target the parent; above or below use the target's parent,
            // which is null for a root node and selects the root collection.
            var newParent = position == DropPosition.DropAsChild ? target : target.ParentNode;
            if (this.treeView.ItemsSource == null)
            {
                var source = dragged.ParentNode?.ChildNodes ?? this.treeView.Nodes;
                var destination = newParent?.ChildNodes ?? this.treeView.Nodes;
                // Removal comes before the index lookup, so in a single collection the index
                // already accounts for the gap: in [A, B, C], dropping A below C leaves [B, C],
                // IndexOf(C) is 1 and A goes in at 2, giving [B, C, A].
                source.Remove(dragged);
                // DropAsChild appends after the target's last child.
                int index = position == DropPosition.DropAsChild ? destination.Count : destination.IndexOf(target) + (position == DropPosition.DropBelow ? 1 : 0);
                destination.Insert(index, dragged);
            }
            else
            {
                var source = this.GetChildList(dragged.ParentNode);
                var destination = this.GetChildList(newParent);
                // If either child list cannot be obtained, the drop does nothing.
                if (source == null || destination == null)
                    return;
                source.Remove(dragged.Content);
                int index = position == DropPosition.DropAsChild ? destination.Count : destination.IndexOf(target.Content) + (position == DropPosition.DropBelow ? 1 : 0);
                destination.Insert(index, dragged.Content);
            }

            // The new parent is expanded through ExpandNode, so its expanding events are raised
            // and the dropped node becomes visible.
            if (newParent != null && !newParent.IsExpanded)
                this.treeView.ExpandNode(newParent);
        }

        private IList GetChildList(TreeViewNode parent)
        {
            // A null parent means the root level, whose list comes from ItemsSource.
            if (parent == null)
                return SfTreeViewHelper.GetSourceListCollection(this.treeView.ItemsSource as IEnumerable);
            var descriptor = this.treeView.GetHierarchyPropertyDescriptor(parent);
            // A hierarchy descriptor for the parent wins over the tree-wide ChildPropertyName.
            var propertyName = descriptor != null ? descriptor.ChildPropertyName : this.treeView.ChildPropertyName;
            return SfTreeViewHelper.GetSourceListCollection(TreeViewCollectionHelper.GetValue(parent.Content, propertyName) as IEnumerable);
        }

        private void Reset()
        {
            // dragView is left as it is; the Completed branch removes it before calling this.
            this.IsInDragging = false;
            this.DraggedNode = null;
            this.TargetNode = null;
            this.ItemDropPosition = DropPosition.None;
        }
    }
}

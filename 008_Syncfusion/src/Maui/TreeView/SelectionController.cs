/*
 * Routes row gestures from the tree view to its events, node expansion and selection.
 * HandleTouchInteraction first raises the tap, double tap or long press event. Unless a handler
 * marks that event handled, it toggles the node and calls ProcessSelection. ProcessSelection works
 * out the added and removed items for the current SelectionMode, lets SelectionChanging cancel
 * them, and then has the tree apply them and raise SelectionChanged.
 */
using System.Collections.Generic;
using System.Linq;
using Syncfusion.TreeView.Engine;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Turns taps on rows into the tap events, node expansion and selection of the tree view.
    /// </summary>
    internal sealed class SelectionController
    {
        private readonly SfTreeView treeView;

        internal SelectionController(SfTreeView treeView)
        {
            this.treeView = treeView;
        }

        /// <summary>
        /// Gets a value indicating whether the keyboard moves the selection (never, without keyboard handling).
        /// </summary>
        internal bool IsInKeyFocus => false;

        internal void HandleTouchInteraction(TreeViewTouchGesture gesture, TreeViewItemInfoBase itemInfo, Point position, bool isExpanderTouched)
        {
            var node = itemInfo?.Node;
            // Gestures on the empty-view row, or on rows without a node, do nothing.
            if (node == null || itemInfo.ItemType == TreeViewItemType.EmptyView)
                return;

            switch (gesture)
            {
                case TreeViewTouchGesture.Tap:
                    // A handled ItemTapped stops both the toggle and the selection.
                    if (this.treeView.RaiseItemTapped(node, position))
                        return;
                    // A tap on the row body toggles only when ExpandActionTarget is Node; taps on
                    // the expander are excluded here.
                    if (!isExpanderTouched && this.treeView.ExpandActionTarget == ExpandActionTarget.Node && (node.HasChildNodes || node.ChildNodes.Count > 0))
                        this.treeView.ToggleNode(node);
                    this.ProcessSelection(node);
                    break;
                // A double tap only raises its event; it never selects or toggles.
                case TreeViewTouchGesture.DoubleTap:
                    this.treeView.RaiseItemDoubleTapped(node, position);
                    break;
                case TreeViewTouchGesture.LongPress:
                    // A long press selects like a tap unless it is handled, but it never toggles.
                    if (!this.treeView.RaiseItemLongPress(node, position))
                        this.ProcessSelection(node);
                    break;
            }
        }

        /// <summary>
        /// Selects (or, by mode, deselects) the node's item as a user action: SelectionChanging may
        /// cancel it, SelectionChanged reports it.
        /// </summary>
        internal void ProcessSelection(TreeViewNode node)
        {
            var mode = this.treeView.SelectionMode;
            if (mode == TreeViewSelectionMode.None)
                return;

            var item = this.treeView.GetSelectionItem(node);
            var selected = this.treeView.SelectedItems;
            var added = new List<object>();
            var removed = new List<object>();
            bool isSelected = selected.Contains(item);
            switch (mode)
            {
                case TreeViewSelectionMode.Single:
                    // Tapping the only selected item changes nothing and raises no events.
                    if (isSelected && selected.Count == 1)
                        return;
                    // Example: with [A, B] selected, tapping B removes A and adds nothing; tapping
                    // C removes A and B and adds C.
                    removed.AddRange(selected.Where(i => !Equals(i, item)));
                    if (!isSelected)
                        added.Add(item);
                    break;
                case TreeViewSelectionMode.SingleDeselect:
                    // Tapping a selected item deselects only that item.
                    if (isSelected)
                    {
                        removed.Add(item);
                    }
                    else
                    {
                        removed.AddRange(selected);
                        added.Add(item);
                    }

                    break;
                default:
                    // The other modes toggle the tapped item and keep the rest of the selection.
                    if (isSelected)
                        removed.Add(item);
                    else
                        added.Add(item);
                    break;
            }

            var changing = new ItemSelectionChangingEventArgs { AddedItems = added, RemovedItems = removed };
            // A cancel leaves SelectedItems untouched and SelectionChanged is not raised;
            // otherwise the same lists are applied and reported.
            if (this.treeView.RaiseSelectionChanging(changing))
                return;

            this.treeView.ApplySelection(added, removed);
            this.treeView.RaiseSelectionChanged(new ItemSelectionChangedEventArgs { AddedItems = added, RemovedItems = removed });
        }
    }
}

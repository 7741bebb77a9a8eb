namespace Syncfusion.Maui.TreeView
{
    /// <summary>Kind of row a tree view item shows.</summary>
    public enum TreeViewItemType
    {
        /// <summary>A node.</summary>
        Item,
        /// <summary>The empty view, shown when there are no nodes.</summary>
        EmptyView,
    }

    /// <summary>Where a dragged node goes relative to the node under it.</summary>
    public enum DropPosition
    {
        /// <summary>Nowhere.</summary>
        None,
        /// <summary>Before the target, as its sibling.</summary>
        DropAbove,
        /// <summary>After the target, as its sibling.</summary>
        DropBelow,
        /// <summary>Into the target, as its last child.</summary>
        DropAsChild,
    }

    /// <summary>Stage of a drag.</summary>
    public enum DragAction
    {
        /// <summary>The drag starts.</summary>
        Start,
        /// <summary>The node moves.</summary>
        Dragging,
        /// <summary>The node is dropped.</summary>
        Drop,
    }

    /// <summary>Gesture on a row.</summary>
    internal enum TreeViewTouchGesture
    {
        Tap,
        DoubleTap,
        LongPress,
    }

    /// <summary>Animation running on a row.</summary>
    internal enum AnimationType
    {
        None,
        Expand,
        Collapse,
    }

    /// <summary>How a filter treats the branch of a matching node.</summary>
    public enum TreeViewFilterMode
    {
        /// <summary>Matching nodes and their ancestors.</summary>
        Default,
        /// <summary>Matching nodes with their whole branch.</summary>
        IncludeDescendants,
    }

    /// <summary>How row heights are found.</summary>
    public enum TreeViewNodeSizeMode
    {
        /// <summary>Every row takes <see cref="SfTreeView.ItemHeight"/> (or the QueryNodeSize answer).</summary>
        Fixed,
        /// <summary>Each row is measured from its content.</summary>
        Dynamic,
    }

    /// <summary>Side of the row the expander is on.</summary>
    public enum TreeViewExpanderPosition
    {
        /// <summary>Before the content.</summary>
        Start,
        /// <summary>After the content.</summary>
        End,
    }

    /// <summary>How taps select nodes.</summary>
    public enum TreeViewSelectionMode
    {
        /// <summary>No selection.</summary>
        None,
        /// <summary>One node; tapping it again keeps it selected.</summary>
        Single,
        /// <summary>One node; tapping it again deselects it.</summary>
        SingleDeselect,
        /// <summary>Each tap toggles the node.</summary>
        Multiple,
        /// <summary>Like Multiple.</summary>
        Extended,
    }

    /// <summary>
    /// What the item template lays out. Either way the template's binding context is the row's
    /// <see cref="Syncfusion.TreeView.Engine.TreeViewNode"/>, whose data item is its Content.
    /// </summary>
    public enum ItemTemplateContextType
    {
        /// <summary>The content of the item; the tree view draws indentation, expander and check box.</summary>
        Item,
        /// <summary>The same, for templates written against the node.</summary>
        Node,
    }
}

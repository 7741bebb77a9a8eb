namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// Specifies the direction in which the toolbar lays out its items.
    /// </summary>
    public enum ToolbarOrientation
    {
        /// <summary>Items are placed in a row.</summary>
        Horizontal,

        /// <summary>Items are placed in a column.</summary>
        Vertical,
    }

    /// <summary>
    /// Specifies where an item sits along the toolbar.
    /// </summary>
    public enum ToolbarItemAlignment
    {
        /// <summary>At the leading edge.</summary>
        Start,

        /// <summary>In the middle.</summary>
        Center,

        /// <summary>At the trailing edge.</summary>
        End,
    }

    /// <summary>
    /// Specifies how many items the toolbar keeps selected.
    /// </summary>
    public enum ToolbarSelectionMode
    {
        /// <summary>One item at a time.</summary>
        Single,

        /// <summary>Any number of items.</summary>
        Multiple,
    }

    /// <summary>
    /// Specifies what the toolbar does with items that do not fit.
    /// </summary>
    public enum ToolbarItemOverflowMode
    {
        /// <summary>The items scroll.</summary>
        Scroll,

        /// <summary>The items scroll through backward and forward buttons.</summary>
        NavigationButtons,

        /// <summary>The items that do not fit go to a more button.</summary>
        MoreButton,
    }

    /// <summary>
    /// Specifies where the text of an item sits relative to its icon.
    /// </summary>
    public enum ToolbarItemTextPosition
    {
        /// <summary>Below the icon.</summary>
        Bottom,

        /// <summary>Above the icon.</summary>
        Top,

        /// <summary>Left of the icon.</summary>
        Left,

        /// <summary>Right of the icon.</summary>
        Right,
    }

    /// <summary>
    /// Specifies the side of the overlay toolbar that holds its back icon.
    /// </summary>
    public enum OverlayToolbarBackIconPosition
    {
        /// <summary>At the leading edge.</summary>
        Start,

        /// <summary>At the trailing edge.</summary>
        End,
    }

    /// <summary>
    /// Specifies where a tooltip is shown relative to its item.
    /// </summary>
    public enum ToolbarRelativePosition
    {
        /// <summary>Chosen from the toolbar orientation.</summary>
        Auto,

        /// <summary>Above the item.</summary>
        Top,

        /// <summary>Below the item.</summary>
        Bottom,

        /// <summary>Left of the item.</summary>
        Left,

        /// <summary>Right of the item.</summary>
        Right,
    }

    /// <summary>
    /// Specifies the pointer action reported for a toolbar item.
    /// </summary>
    public enum ToolbarItemPointerActions
    {
        /// <summary>The pointer was pressed on the item.</summary>
        Pressed,

        /// <summary>The pressed pointer moved.</summary>
        Moved,

        /// <summary>The pointer was released.</summary>
        Released,

        /// <summary>The pointer action was cancelled.</summary>
        Cancelled,

        /// <summary>The pointer entered the item.</summary>
        Entered,

        /// <summary>The pointer left the item.</summary>
        Exited,

        /// <summary>The pointer moved over the item without a press.</summary>
        PointerMoved,
    }
}

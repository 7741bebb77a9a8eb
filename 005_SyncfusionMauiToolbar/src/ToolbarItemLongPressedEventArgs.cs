using System;

namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// Class ToolbarItem Long Pressed Event Args.
    /// </summary>
    public sealed class ToolbarItemLongPressedEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the item for the long-press event; it can only be set internally.
        /// </summary>
        SfToolbarItem? toolbarItem;

        /// <summary>
        /// Sets Tool bar item.
        /// </summary>
        internal SfToolbarItem? ToolbarItem { set => toolbarItem = value; }
    }
}

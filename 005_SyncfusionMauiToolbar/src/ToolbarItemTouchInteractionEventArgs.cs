using System;

namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// Toolbar Item Touch Interaction Event Args.
    /// </summary>
    public sealed class ToolbarItemTouchInteractionEventArgs : EventArgs
    {
        /// <summary>
        /// Gets toolbar Item.
        /// </summary>
        public SfToolbarItem? ToolbarItem { get; internal set; }

        /// <summary>
        /// Gets the touch action.
        /// </summary>
        public ToolbarItemPointerActions PointerActions { get; internal set; }
    }
}

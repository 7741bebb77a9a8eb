using Microsoft.Maui.Controls;
using System;

namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// Specifies details about the toolbar item and its tapping details.
    /// </summary>
    public sealed class ToolbarTappedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the newly tapped toolbar item.
        /// </summary>
        public SfToolbarItem? NewToolbarItem { get; internal set; }

        /// <summary>
        /// Gets the previously tapped toolbar item.
        /// </summary>
        public SfToolbarItem? PreviousToolbarItem { get; internal set; }
    }
}

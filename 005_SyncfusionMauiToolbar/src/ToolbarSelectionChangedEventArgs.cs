using System;
using System.Collections.Generic;

namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// Specifies details about toolbar items and its selection behavior.
    /// </summary>
    public sealed class ToolbarSelectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Despite its name, this field holds the previous selection assigned through
        /// OldToolbarItems.
        /// </summary>
        List<SfToolbarItem>? selectedToolbarItems;

        /// <summary>
        /// Gets the old toolbar item collection.
        /// </summary>
        public List<SfToolbarItem>? OldToolbarItems { get => selectedToolbarItems; internal set => selectedToolbarItems = value; }

        /// <summary>
        /// Gets the new toolbar item collection.
        /// </summary>
        public List<SfToolbarItem> NewToolbarItems { get; internal set; }
    }
}

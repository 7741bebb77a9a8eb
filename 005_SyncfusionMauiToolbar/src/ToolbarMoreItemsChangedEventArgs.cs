using System;
using System.Collections.Generic;

namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// Toolbar More Item Event Args.
    /// </summary>
    public sealed class ToolbarMoreItemsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the overflow items; the list is only assigned internally.
        /// </summary>
        List<BaseToolbarItem>? toolbarItems;

        /// <summary>
        /// Gets the items behind the more button.
        /// </summary>
        public List<BaseToolbarItem>? ToolbarItems { get => toolbarItems; internal set => toolbarItems = value; }
    }
}

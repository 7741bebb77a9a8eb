using System.Collections.Generic;
using System.ComponentModel;

namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// Specifies details about MoreButton and MoreItems Tapped.
    /// </summary>
    public sealed class ToolbarMoreButtonTappedEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Cancelable through CancelEventArgs; the item list is assigned internally.
        /// </summary>
        List<BaseToolbarItem>? toolbarItems;
        /// <summary>
        /// Sets the value for Toolbar items collection.
        /// </summary>
        internal List<BaseToolbarItem>? ToolbarItems { set => toolbarItems = value; }
    }
}

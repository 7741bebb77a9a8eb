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
        /// Gets the items behind the more button.
        /// </summary>
        public List<BaseToolbarItem>? ToolbarItems { get => toolbarItems; internal set => toolbarItems = value; }
    }
}

using System.Collections.Generic;
using Syncfusion.TreeView.Engine;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Specifies event arguments that provide data for <see cref="SfTreeView.SelectionChanged"/> event.
    /// </summary>
    public sealed class ItemSelectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a selection changed event args.
        /// </summary>
        public ItemSelectionChangedEventArgs()
        {
        }

        /// <summary>
        /// Gets the added items that are currently selected in the tree view
        /// </summary>
        /// <value>The added selected items.</value>
        public IList<object> AddedItems { get; internal set; }

        /// <summary>
        /// Gets the removed items that are currently selected in the tree view
        /// </summary>
        /// <value>The removed selected items.</value>
        public IList<object> RemovedItems { get; internal set; }
    }
}

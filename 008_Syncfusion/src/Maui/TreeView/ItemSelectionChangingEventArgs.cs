using System.Collections.Generic;
using System.ComponentModel;
using Syncfusion.TreeView.Engine;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Specifies event arguments that provide data for <see cref="SfTreeView.SelectionChanging"/> event.
    /// </summary>
    public sealed class ItemSelectionChangingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Derives from CancelEventArgs, so setting Cancel lets a handler reject the whole pending
        /// selection change.
        /// </summary>
        private IList<object> addedItems;
        private IList<object> removedItems;

        /// <summary>
        /// Creates a selection changing event args
        /// </summary>
        public ItemSelectionChangingEventArgs()
        {
        }

        /// <summary>
        /// Gets added selected items to be selected.
        /// </summary>
        public IList<object> AddedItems
        {
            // Added and removed lists can only be set inside the assembly, so handlers see the
            // proposed change but cannot replace it.
            get
            {
                return this.addedItems;
            }

            internal set
            {
                this.addedItems = value;
            }
        }

        /// <summary>
        /// Gets removed selected items from selected items in the tree view.
        /// </summary>
        public IList<object> RemovedItems
        {
            get
            {
                return this.removedItems;
            }

            internal set
            {
                this.removedItems = value;
            }
        }
    }
}

namespace Syncfusion.Maui.PdfViewer
{
    using System;

    /// <summary>
    /// Class that represents a item in the <see cref="Toolbar" />
    /// </summary>
    public sealed class ToolbarItem
    {
        /// <summary>
        /// Only ever written through the Index setter; nothing in this type reads it.
        /// </summary>
        private int? index;

        /// <summary>
        /// Gets or sets a value indicating whether, the toolbar item is visible or not.
        /// </summary>
        private bool isVisible = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolbarItem" /> class.
        /// </summary>
        /// <param name="item">The view of an item.</param>
        /// <param name="itemName">The name of an item.</param>
        public ToolbarItem(Microsoft.Maui.Controls.View item, string itemName)
        {
            // The view and name are stored as given; null values are not rejected.
            this.View = item;
            this.Name = itemName;
        }

        /// <summary>
        /// Write-only; ToolbarItemCollection assigns 0, 1, 2, and so on in the order items are
        /// added.
        /// </summary>
        internal int? Index { set => this.index = value; }


        /// <summary>
        /// Gets a value indicating whether, the item is visible or not.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }
        }

        /// <summary>
        /// Gets or sets the name of an item.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the view of an item.
        /// </summary>
        internal Microsoft.Maui.Controls.View View { get; set; }

    }
}

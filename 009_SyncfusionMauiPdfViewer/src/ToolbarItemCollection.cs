namespace Syncfusion.Maui.PdfViewer
{
    using System.Collections.Generic;
    using System;
    using System.Linq;

    /// <summary>
    /// Class that defines the collection of the <see cref="ToolbarItem" />.
    /// </summary>
    public sealed class ToolbarItemCollection
    {
        #region Fields

        /// <summary>
        /// The list is exposed as toolbarItems so toolbar disposal can clear it directly; clearing
        /// it does not reset Count or index.
        /// </summary>
        List<ToolbarItem> items = new List<ToolbarItem>();
        /// <summary>
        /// Next index to hand out; it keeps increasing, so indexes are never reused, even after the
        /// list is cleared.
        /// </summary>
        private int index = 0;

        #endregion

        #region Constructor
        private Toolbar Toolbar;
        internal ToolbarItemCollection(Toolbar toolbar)
        {
            Toolbar = toolbar;
        }
        #endregion

        #region Indexer

        /// <summary>
        /// Gets the <see cref="ToolbarItem" /> instance at the specified index.
        /// </summary>
        public ToolbarItem this[int index]
        {
            // Throws ArgumentOutOfRangeException when the index is negative or at least the list
            // length.
            get { return this.toolbarItems[index]; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of views added in the <see cref="ToolbarItemCollection" />.
        /// </summary>
        public int Count { get; internal set; }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the <see cref="ToolbarItem" /> with the specified view name added in the <see cref="ToolbarItemCollection" />.
        /// </summary>
        /// <param name="name">
        /// The name of the view to get.
        /// </param>
        /// <returns>
        /// Matched <see cref="ToolbarItem" /> for the specified name; otherwise, <see langword="null"/>.
        /// </returns>
        public ToolbarItem GetByName(string name)
        {
            string itemName = name;
            // Returns the first item with a matching name, or null; names are compared
            // case-sensitively.
            return this.toolbarItems?.FirstOrDefault(toolbar => toolbar?.Name == itemName);
        }

        internal List<ToolbarItem> toolbarItems { get => this.items;}

        /// <summary>
        /// For three items added in turn, Count becomes 3 and they receive indexes 0, 1 and 2.
        /// </summary>
        internal void AddExistingItem(ToolbarItem view)
        {
            this.Count++;
            view.Index = this.index++;
            this.toolbarItems.Add(view);
        }

        #endregion
    }
}

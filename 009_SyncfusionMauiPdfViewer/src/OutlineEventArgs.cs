namespace Syncfusion.Maui.PdfViewer
{
    using System;

    /// <summary>
    /// Class for the outline EventArgs.
    /// </summary>
    internal sealed class OutlineEventArgs : EventArgs
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="OutlineEventArgs"/> class.
        /// </summary>
        /// <param name="renamedmaterialllabel">The renamed material label.</param>
        /// <param name="deletedmaterialabel">The deleted material label.</param>
        internal OutlineEventArgs(string renamedmaterialllabel, string deletedmaterialabel)
        {
            // Both names are stored as given through the write-only properties below. The
            // constructor makes no check on either value.
            RenamedBookmark = renamedmaterialllabel;
            DeletedBookmark = deletedmaterialabel;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Sets the renamedBookmarkItem.
        /// </summary>
        /// <value>The renamedBookmark Item.</value>
        internal string RenamedBookmark
        {
            set
            {
                renamedBookmarkItem = value;
            }
        }

        /// <summary>
        /// Sets the deletedOutlineItem.
        /// </summary>
        /// <value>The delete Outline Item.</value>
        internal string DeletedBookmark
        {
            set
            {
                deletedOutlineItem = value;
            }
        }
        #endregion

        #region Fields

        /// <summary>
        /// The renamed bookmark item.
        /// </summary>
        private string? renamedBookmarkItem;

        /// <summary>
        /// The deleted bookmark item.
        /// </summary>
        private string? deletedOutlineItem;

        #endregion
    }
}

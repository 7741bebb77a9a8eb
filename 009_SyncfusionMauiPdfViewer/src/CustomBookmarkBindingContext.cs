namespace Syncfusion.Maui.PdfViewer
{
    using System.ComponentModel;

    /// <summary>
    /// Represents the binding context of a custom bookmark node.
    /// </summary>
    internal sealed class CustomBookmarkBindingContext : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Store the custom bookmark.
        /// </summary>
        private Bookmark? customBookmark;

        /// <summary>
        /// Store the bookmark name.
        /// </summary>
        private string? bookmarkName;

        /// <summary>
        /// Defines allow edit for custom controls.
        /// </summary>
        private bool isAllowEdit;

        #endregion

        #region Events

        /// <summary>
        /// Property changed event to intimate the to the binded id.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the custom bookmark.
        /// </summary>
        /// <value>The <see cref="Bookmark"/>.</value>
        public Bookmark? Bookmark
        {
            get
            {
                return customBookmark;
            }
        }

        /// <summary>
        /// Gets or sets the bookmark name.
        /// </summary>
        /// <value>
        /// String.
        /// </value>
        public string? BookmarkName
        {
            get { return bookmarkName; }
            set
            {
                if (bookmarkName != value)
                {
                    bookmarkName = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BookmarkName)));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether allow edit is enable or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if allow edit; otherwise, <c>false</c>.
        /// </value>
        public bool IsAllowEdit
        {
            get
            {
                return isAllowEdit;
            }

            set
            {
                // The event is raised only on a real change. Setting the same value again does not
                // make CustomBookmarkEditEntry refocus or reload its text.
                if (isAllowEdit != value)
                {
                    isAllowEdit = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.IsAllowEdit)));
                }
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomBookmarkBindingContext" /> class.
        /// </summary>
        /// <param name="e"> The custom bookmark.</param>
        public CustomBookmarkBindingContext(Bookmark e)
        {
            // The bookmark is kept for the lifetime of this context and its name is copied once
            // here. Later renames arrive through the handler subscribed below.
            customBookmark = e;
            bookmarkName = e.Name;
            if (Bookmark is not null)
            {
                // This subscription keeps BookmarkName in step with the bookmark's Name after
                // construction.
                Bookmark.PropertyChanged += this.Bookmark_PropertyChanged;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Handles PropertyChanged for the custom bookmark.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void Bookmark_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            Bookmark? bookmark = sender as Bookmark;
            // Only Name changes are forwarded, because nameof yields "Name". Other property
            // changes on the bookmark are ignored.
            if (bookmark is not null && e.PropertyName == nameof(bookmark.Name))
            {
                this.BookmarkName = bookmark.Name;
            }
        }

        #endregion
    }
}

using Syncfusion.Pdf.Interactive;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// One row of the outline pane: a document outline entry with its title, target, children and the
    /// indentation and expanded state the pane shows it with.
    /// </summary>
    internal sealed class BookmarkPaneBindingContext : INotifyPropertyChanged
    {
        private bool isExpanded;

        private double leftMargin;

        private List<BookmarkPaneBindingContext>? children;

        internal BookmarkPaneBindingContext(PdfBookmark bookmark)
        {
            this.Bookmark = bookmark;
            this.Title = bookmark.Title;
            this.isExpanded = false;
            PdfDestination? destination = bookmark.Destination ?? bookmark.NamedDestination?.Destination;
            this.PageIndex = destination?.PageIndex ?? 0;
            this.Destination = destination?.Location ?? new Syncfusion.Drawing.PointF(0, 0);
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        internal PdfBookmark Bookmark { get; }

        public string Title { get; }

        /// <summary>
        /// Zero-based index of the page the entry leads to.
        /// </summary>
        internal int PageIndex { get; }

        /// <summary>
        /// Point on the target page, in PDF page units.
        /// </summary>
        internal Syncfusion.Drawing.PointF Destination { get; }

        public bool HasChildren => this.Bookmark.Count > 0;

        /// <summary>
        /// The entry's children, made once when first asked for.
        /// </summary>
        internal List<BookmarkPaneBindingContext> Children
        {
            get
            {
                if (this.children == null)
                {
                    this.children = new List<BookmarkPaneBindingContext>();
                    for (int i = 0; i < this.Bookmark.Count; i++)
                    {
                        this.children.Add(new BookmarkPaneBindingContext(this.Bookmark[i]));
                    }
                }

                return this.children;
            }
        }

        public bool IsExpanded
        {
            get => this.isExpanded;
            set
            {
                if (this.isExpanded != value)
                {
                    this.isExpanded = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.IsExpanded)));
                }
            }
        }

        public double LeftMargin
        {
            get => this.leftMargin;
            set
            {
                if (this.leftMargin != value)
                {
                    this.leftMargin = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.LeftMargin)));
                }
            }
        }
    }
}

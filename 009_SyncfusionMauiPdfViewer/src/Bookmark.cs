namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// A bookmark the user added: a name and the page it leads to.
    /// </summary>
    public sealed class Bookmark : INotifyPropertyChanged
    {
        private string name;

        private int pageNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="Bookmark"/> class.
        /// </summary>
        /// <param name="name">The name shown in the bookmark list.</param>
        /// <param name="pageNumber">The one-based number of the page the bookmark leads to.</param>
        public Bookmark(string name, int pageNumber)
        {
            this.name = name;
            this.pageNumber = pageNumber;
        }

        /// <summary>
        /// Occurs when the name or the page number changes.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Gets or sets the name shown in the bookmark list.
        /// </summary>
        public string Name
        {
            get => this.name;
            set
            {
                if (this.name != value)
                {
                    this.name = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Name)));
                }
            }
        }

        /// <summary>
        /// Gets or sets the one-based number of the page the bookmark leads to.
        /// </summary>
        public int PageNumber
        {
            get => this.pageNumber;
            set
            {
                if (this.pageNumber != value)
                {
                    this.pageNumber = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.PageNumber)));
                }
            }
        }
    }
}

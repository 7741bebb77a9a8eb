namespace Syncfusion.Maui.PdfViewer
{
    /// <summary> 
    /// Represents the SearchProgress event arguments.
    /// </summary>
    public sealed class TextSearchProgressEventArgs : EventArgs
    {
        /// <summary>
        /// The same instance is kept for a whole search and updated as each page is parsed.
        /// </summary>
        internal TextSearchProgressEventArgs(TextSearchResult searchResult)
        {
            SearchResult = searchResult;
        }  
        
        /// <summary>
        /// Gets the search result.
        /// </summary>
        public TextSearchResult SearchResult { get; internal set; }

        /// <summary>
        /// Gets the total number of pages that have been parsed.
        /// </summary>
        public int TotalPagesSearched { get; internal set; }
    }
}

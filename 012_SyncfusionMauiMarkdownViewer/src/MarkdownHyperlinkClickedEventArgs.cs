using System;

namespace Syncfusion.Maui.MarkdownViewer
{
    /// <summary>
    /// Provides data for the hyperlink clicked event.
    /// </summary>
    public class MarkdownHyperlinkClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the URL of the clicked hyperlink.
        /// </summary>
        /// <value>The source URL of the clicked link.</value>
        public string? Url { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether the event should be canceled.
        /// </summary>
        /// <value>True to cancel the default action; otherwise, false.</value>
        public bool Cancel { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MarkdownHyperlinkClickedEventArgs"/> class.
        /// </summary>
        /// <param name="url">The URL of the clicked hyperlink.</param>
        /// <param name="cancel">Indicates whether to cancel the default action.</param>
        public MarkdownHyperlinkClickedEventArgs(string url, bool cancel)
        {
            // Url has an internal setter, so outside this assembly it can only be supplied here.
            // The parameter is non-nullable while the property is declared nullable.
            Url = url;            
            // A handler sets Cancel to true to suppress the default action; the constructor value
            // is only the starting state.
            Cancel = cancel;
        }
    }
}

using System;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// A reply written on an annotation: its author, text and the time it was last changed.
    /// </summary>
    public sealed class Comment
    {
        /// <summary>
        /// Gets or sets the author of the comment.
        /// </summary>
        public string Author { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the text of the comment.
        /// </summary>
        public string Text { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the time the comment was last changed.
        /// </summary>
        public DateTime ModifiedDate { get; set; } = DateTime.Now;
    }
}

using System;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Provides data for the <see cref="CalvaRo.HyperlinkClicked"/> event.
    /// </summary>
    public sealed class HyperlinkClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the value indicating whether the event is handled or not.
        /// </summary>
        private bool handled;

        /// <summary>
        /// Gets or sets the target Uri.
        /// </summary>
        public string Uri { get; internal set; }

        /// <summary>
        /// Gets or sets value indicating whether the event is handled or not.
        /// </summary>
        public bool Handled { get => handled; set => handled = value; }

        /// <summary>
        /// Initializes a new instance of the <see cref="HyperlinkClickedEventArgs"/> class.
        /// </summary>
        /// <param name="uri">URI value.</param>
        internal HyperlinkClickedEventArgs(string uri)
        {
            // The Uri is passed through as a plain string; no parsing or validation happens here.
            Uri = uri;
        }
    }
}

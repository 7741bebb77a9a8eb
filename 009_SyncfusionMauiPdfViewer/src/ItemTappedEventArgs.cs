namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the event data for the ItemTapped event.
    /// </summary>
    internal sealed class ItemTappedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Gets or sets the name of the item that was tapped.
        /// </summary>
        internal string Item;

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemTappedEventArgs"/> class.
        /// </summary>
        /// <param name="e">The name of the item that was tapped.</param>
        internal ItemTappedEventArgs(string e)
        {
            // The tapped label's text is passed through unchanged and serves as the item's
            // identifier.
            this.Item = e;
        }
    }
}

using System;
using System.Linq;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Event arguments for JavaScript messages from WebView.
    /// </summary>
    internal class JavaScriptMessageEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JavaScriptMessageEventArgs"/> class.
        /// </summary>
        /// <param name="message">The message received from JavaScript.</param>
        public JavaScriptMessageEventArgs(string message)
        {
            // A null message is stored as an empty string, so Message is never null for handlers.
            Message = message ?? string.Empty;
        }

        /// <summary>
        /// Gets the message string sent from JavaScript.
        /// </summary>
        internal string Message { get; }
    }
}

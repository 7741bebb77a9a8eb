using System;
using System.Collections.Generic;
using Syncfusion.Drawing;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The arguments that are used when the text selection is changed in the <see cref="CalvaRo"/> view.
    /// </summary>
    public sealed class TextSelectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value that indicates whether the <see cref="TextSelectionChangedEventArgs"/> event has been handled.
        /// </summary>
        public bool Handled { get; set; }

        /// <summary>
        /// Gets the line bounds of the selected text. 
        /// </summary>
        public List<RectangleF> SelectedTextLineBounds { get { return selectedLineBounds; } }

        /// <summary>
        /// The selected text and page number are kept only in these private fields; no member shown
        /// here exposes them.
        /// </summary>
        private readonly string text;
        private readonly int selectionPageNumber;
        /// <summary>
        /// Starts empty, so SelectedTextLineBounds never returns null even when no bounds have been
        /// added.
        /// </summary>
        private List<RectangleF> selectedLineBounds = new List<RectangleF>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TextSelectionChangedEventArgs"/> class.
        /// </summary>
        /// <param name="e">Selected text.</param>
        /// <param name="i">Text page index.</param>
        internal TextSelectionChangedEventArgs(string e, int i)
        {
            text = e;
            selectionPageNumber = i;
        }
    }
}

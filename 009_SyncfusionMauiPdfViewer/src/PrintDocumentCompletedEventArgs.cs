using System;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Provides data for the event raised when printing the document is completed.
    /// </summary>
    public sealed class PrintDocumentCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the status of the PDF print.
        /// </summary>
        private readonly PrintStatus status;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintDocumentCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="e">The status of the PDF print.</param>
        internal PrintDocumentCompletedEventArgs(PrintStatus e) 
        { 
            // The print outcome is fixed when the event is raised and cannot be changed by
            // handlers.
            status = e;
        }

    }
}

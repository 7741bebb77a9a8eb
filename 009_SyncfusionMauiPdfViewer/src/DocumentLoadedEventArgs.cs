using System;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Provides the data for the <see cref="CalvaRo.DocumentLoaded"/>
    /// </summary>
    internal sealed class DocumentLoadedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets a value indicating the Document height.
        /// </summary>
        internal double DocumentHeight { get;private set; }

        /// <summary>
        /// Gets a value indicating the Document width.
        /// </summary>
        internal double DocumentWidth { get;private set; }

        /// <summary>
        /// Gets a value indicating the total pages count.
        /// </summary>
        internal int TotalPagesParsed { get;private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentLoadedEventArgs" /> class.
        /// </summary>
        /// <param name="width">Document width.</param>
        /// <param name="height">Document height.</param>
        /// <param name="totalPages">Document pages count.</param>
        internal DocumentLoadedEventArgs(double width, double height, int totalPages)
        {
            // Routes through SetData so construction and later reuse of the instance fill the same
            // three properties the same way.
            SetData(width, height, totalPages);
        }

        /// <summary>
        /// Sets the data for Document width, height and pages count.
        /// </summary>
        /// <param name="width">Document width.</param>
        /// <param name="height">Document height.</param>
        /// <param name="totalPages">Document pages count.</param>
        internal void SetData(double width, double height, int totalPages)
        {
            // Width, height and page count are set together so a reader never sees values from two
            // different documents mixed.
            DocumentWidth = width;
            DocumentHeight = height;
            TotalPagesParsed = totalPages;
        }
    }
}

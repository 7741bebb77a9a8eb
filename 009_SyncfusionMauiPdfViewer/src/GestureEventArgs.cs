using Syncfusion.Drawing;
using System;
using PointF = Syncfusion.Drawing.PointF;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Provides data for the <see cref="CalvaRo.Tapped"/> or <see cref="CalvaRo.DoubleTapped"/> event.
    /// </summary>
    public sealed class GestureEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the tapped position.
        /// </summary>
        private Microsoft.Maui.Graphics.Point position;

        /// <summary>
        /// Sets the Tapped position.
        /// Position (X, Y value) indicating location of tap/ double tap.
        /// </summary>
        internal Microsoft.Maui.Graphics.Point Position
        {
            // Write-only: the raw tap point is kept privately, while handlers read PagePosition
            // and PageNumber instead.
            set
            {
                position = value;
            }
        }

        /// <summary>
        /// Gets a value indicating the absolute page position of given point on the document.
        /// </summary>
        public PointF PagePosition { get; internal set; } = new PointF(-1, -1);

        /// <summary>
        /// Gets a value indicating the current page number of the pdfviewer.
        /// </summary>
        public int PageNumber { get; internal set; } = -1;
    }

}

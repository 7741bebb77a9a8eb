using System;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Specifies the <see cref="Syncfusion.Maui.PdfViewer.CalvaRo"/> class PDF page layout.
    /// </summary>
    public enum PageLayoutMode
    {
        /// <summary>
        /// Displays the PDF pages continuously and vertically.
        /// </summary>
        Continuous,

        /// <summary>
        /// Displays the PDF pages one at a time.
        /// </summary>
        Single
    }
}

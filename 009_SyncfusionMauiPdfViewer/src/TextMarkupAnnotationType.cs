using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Specifies the type of the <see cref="Syncfusion.Maui.PdfViewer.PdfTextMarkupAnnotation"/>
    /// </summary>
    internal enum TextMarkupAnnotationType
    {
        /// <summary>
        /// Specifies the text markup annotation type  as <see cref="Syncfusion.Maui.PdfViewer.Highlight"/>.
        /// </summary>
        Highlight,

        /// <summary>
        /// Specifies the text markup annotation type as <see cref="Syncfusion.Maui.PdfViewer.Underline"/>.
        /// </summary>
        Underline,

        /// <summary>
        /// Specifies the text markup annotation type as <see cref="Syncfusion.Maui.PdfViewer.Squiggly"/>.
        /// </summary>
        Squiggly,

        /// <summary>
        /// Specifies the text markup annotation type as <see cref="Syncfusion.Maui.PdfViewer.StrikeOut"/>.
        /// </summary>
        StrikeOut
    }
}

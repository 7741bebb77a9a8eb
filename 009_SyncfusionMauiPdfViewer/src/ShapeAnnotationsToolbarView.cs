namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents Shape annotation toolbar in <see cref="CalvaRo"/>.
    /// </summary>
    internal sealed class ShapeAnnotationsToolbarView : Toolbar
    {
        /// <summary>
        /// Neither indicator is assigned in this class, so check both for null before use.
        /// </summary>
        internal Grid? ScrollableIndicatorEnd;
        internal Grid? ScrollableIndicatorStart;
    }
}

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents Shape annotation toolbar in <see cref="CalvaRo"/>.
    /// </summary>
    internal sealed class ShapeAnnotationsToolbarView : Toolbar
    {
        /// <summary>
        /// Visibility toggles are ignored; the base class still records the new IsVisible value.
        /// </summary>
        internal sealed override void ChangeVisibility(bool e)
        {
        }
        /// <summary>
        /// Neither indicator is assigned in this class, so check both for null before use.
        /// </summary>
        internal Grid? ScrollableIndicatorEnd;
        internal Grid? ScrollableIndicatorStart;
    }
}

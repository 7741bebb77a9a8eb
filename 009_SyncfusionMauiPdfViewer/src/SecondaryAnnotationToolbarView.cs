namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Defines behavior and visual elements of quick toolbar shown in the <see cref="CalvaRo"/> control.
    /// </summary>
    internal class SecondaryAnnotationToolbarView : Toolbar
    {
        /// <summary>
        /// Names the quick toolbar; the derived views pick items of <see cref="Toolbar.ScrollableToolbar"/> by name.
        /// </summary>
        internal SecondaryAnnotationToolbarView(CalvaRo pdfViewer, string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Visibility toggles are ignored; the base class still records the new IsVisible value.
        /// </summary>
        internal override void ChangeVisibility(bool e)
        {
        }
    }
}

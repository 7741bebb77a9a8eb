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
            this.pdfViewer = pdfViewer;
        }

        private CalvaRo? pdfViewer;

        /// <summary>
        /// Turns the quick toolbar's back icon to point against the viewer's flow direction.
        /// </summary>
        internal void UpdateToolbarBackIcon()
        {
            if (this.pdfViewer != null && this.OverlayToolbar != null && this.OverlayToolbar.BackIcon != null)
            {
                this.OverlayToolbar.BackIcon.Rotation = this.pdfViewer.FlowDirection == FlowDirection.RightToLeft ? 180 : 0;
            }
        }


        /// <summary>
        /// Visibility toggles are ignored; the base class still records the new IsVisible value.
        /// </summary>
        internal override void ChangeVisibility(bool e)
        {
        }
    }
}

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Defines the color toolbar shown in the <see cref="CalvaRo" /> control.
    /// </summary>
    internal sealed partial class ColorToolbarView : Toolbar
    {
        /// <summary>
        /// Overridden with an empty body, so visibility requests have no effect on this toolbar.
        /// </summary>
        internal override void ChangeVisibility(bool e)
        {
        }
    }
}

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Defines behavior and visual elements of search toolbar shown in the  <see cref="CalvaRo" />  control.
    /// </summary>
    internal sealed partial class SearchToolbar : Toolbar
    {
        /// <summary>
        /// Visibility toggles are ignored; the base class still records the new IsVisible value.
        /// </summary>
        internal sealed override void ChangeVisibility(bool e)
        {
        }
    }
}

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Defines behavior and visual elements of page layout mode toolbar shown in the <see cref="CalvaRo"/> control.
    /// </summary>
    internal sealed class PageLayoutModeToolbar : Toolbar
    {
        #region Methods
        /// <summary>
        /// Overridden with an empty body, so visibility requests have no effect here.
        /// </summary>
        internal override void ChangeVisibility(bool e)
        {

        }
        #endregion
    }
}

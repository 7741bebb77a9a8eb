namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// An internal interface that defines the methods for the annotation layout.
    /// </summary>
    internal interface IAnnotationLayout
    {
        /// <summary>
        /// Resets selection on all along annotation.
        /// </summary>
        void ResetPathSelection();

        /// <summary>
        /// Returns the Current Z-Index for the given view.
        /// </summary>
        /// <param name="view">The view to get the Z-Index for.</param>

         int GetCurrentZIndex(Microsoft.Maui.Controls.View view);
    }
}

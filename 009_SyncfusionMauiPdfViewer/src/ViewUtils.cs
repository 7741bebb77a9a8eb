namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Provides utilities for UI View handling.
    /// </summary>
    internal sealed class ViewUtils
    {
        /// <summary>
        /// Prevents quality loss when zooming on view.
        /// </summary>
        /// <param name="view">The view to update.</param>
        /// <param name="ZoomFactor">The zoom factor.</param>
        internal static void PreserveQualityOnZoom(Microsoft.Maui.Controls.View view, double ZoomFactor)
        {
            // A zoom factor of exactly 1 leaves the existing scale untouched; otherwise the native
            // view renders at the zoom factor as its scale so zoomed content stays sharp.
#if IOS || MACCATALYST
            if (ZoomFactor != 1.0 && view?.Handler != null &&
                view?.Handler?.PlatformView is UIKit.UIView platformView)
            {
                platformView.ContentScaleFactor = (nfloat)ZoomFactor;
            }
#endif
        }
    }
}

using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Core.Internals;
using UIKit;
using Microsoft.Maui.Graphics;


namespace Syncfusion.Maui.TreeView
{
    internal static class TreeViewItemExtensions
    {
        /// <summary>
        /// Sets the Clip property of the TreeViewItem to a rounded rectangle geometry
        /// if the TreeView has EnableLiquidGlassEffect set to true and the platform supports liquid glass effect.
        /// </summary>
        /// <param name="treeViewItem">The TreeViewItem whose clip will be set.</param>
        /// <param name="width">The width of the bounds.</param>
        /// <param name="height">The height of the bounds.</param>
        /// <param name="sfTreeView">The parent SfTreeView containing configuration flags.</param>
        internal static void ApplyClip(this TreeViewItem treeViewItem, double width, double height , SfTreeView sfTreeView)
        {
            // Rounded clipping is applied only when glass is on and the OS version is 26 or later;
            // otherwise the clip is cleared with null.
            treeViewItem.Clip = sfTreeView.EnableLiquidGlassEffect && UIDevice.CurrentDevice.CheckSystemVersion(26, 0)
                ? new RoundRectangleGeometry { Rect = new Rect(0, 0, width, height), CornerRadius = sfTreeView.LiquidGlassCornerRadius } : null;
            
        }

        /// <summary>
        /// Gets the raw points of the element for liquid glass effect view.
        /// </summary>
        /// <param name="point">The point to translate to overlay window coordinates.</param>
        /// <param name="area">The area object that provides access to its native UIView for coordinate conversion.</param>
        /// <returns>The translated point in overlay window coordinates. If the native UIView or overlay root view is unavailable, returns the original point.</returns>
        /// <remarks>This method converts the given point from the native view’s local coordinate system
        /// into the overlay window’s coordinate system by adding the element’s position within the window to it.</remarks>
        internal static Point GetRawPoints(this TreeViewItem _, Point point, object area)
        {
            // Get the native UIView (for iOS / MacCatalyst)
            if (area is UIView nativeElementView
                && WindowOverlayHelper.PlatformRootView is not null)
            {
                // Convert the view's origin to the overlay root view's coordinates
                var result = nativeElementView.ConvertPointToView(
                    new CoreGraphics.CGPoint(0, 0),
                    WindowOverlayHelper.PlatformRootView
                );

                // The view's origin in root-view coordinates is added to the local point. For
                // example, an origin at (10, 40) and a local point (5, 5) gives (15, 45).
                return new Point(result.X + point.X, result.Y + point.Y);
            }
            
            // When the area is not a UIView or no overlay root view exists, the point is returned
            // unchanged in local coordinates.
            return point;
        }
    }
}

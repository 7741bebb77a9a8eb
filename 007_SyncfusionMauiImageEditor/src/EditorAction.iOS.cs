using UIKit;
using CoreGraphics;



namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Class for image navigator item.
    /// </summary>
    internal sealed partial class EditorAction
    {
        /// <summary>
        /// To cache the image located in the current index.
        /// </summary>
        internal UIImage? CachedImage { get; set; }
    }
}

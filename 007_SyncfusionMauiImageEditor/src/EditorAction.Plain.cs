// Plain (non-iOS) part of EditorAction (see EditorAction.iOS.cs): the cached image is a SkiaSharp bitmap.
using SkiaSharp;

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
        internal SKBitmap? CachedImage { get; set; }
    }
}

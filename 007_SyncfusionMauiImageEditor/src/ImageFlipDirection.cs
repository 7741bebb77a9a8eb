#region using

#endregion

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// An enumeration that defines the image flip direction.
    /// </summary>
    public enum ImageFlipDirection
    {
        /// <summary>
        ///  Indicates the flip direction as horizontal.
        /// </summary>
        Horizontal = 0,

        /// <summary>
        /// Indicates the flip direction as vertical.
        /// </summary>
        Vertical = 1
    }
}

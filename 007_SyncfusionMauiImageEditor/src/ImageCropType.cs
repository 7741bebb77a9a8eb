#region using

#endregion

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// An enumeration that defines the crop types to be applied to the image in the ImageEditor.
    /// </summary>
    [System.Flags]
    public enum ImageCropType
    {
        /// <summary>
        /// Indicates the free crop type.
        /// </summary>
        Free        = 0x0001,

        /// <summary>
        /// Indicates the original crop type.
        /// </summary>
        Original    = 0x0002,

        /// <summary>
        /// Indicates the square crop type.
        /// </summary>
        Square      = 0x0004,

        /// <summary>
        /// Indicates the ratio crop type.
        /// </summary>
        Ratio       = 0x0008,

        /// <summary>
        /// Indicates the circle crop type.
        /// </summary>
        Circle      = 0x0010,

        /// <summary>
        /// Indicates the ellipse crop type.
        /// </summary>        
        Ellipse     = 0x0020
    }
}

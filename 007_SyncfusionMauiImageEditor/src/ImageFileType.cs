#region using

#endregion

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// An enumeration that defines the image file types.
    /// </summary>
    public enum ImageFileType
    {
        /// <summary>
        /// Indicates the PNG file type.
        /// </summary>
        Png = 0,

        /// <summary>
        /// Indicates the Jpeg file type.
        /// </summary>
        Jpeg = 1,

        /// <summary>
        /// Indicates the Jpg file type.
        /// </summary>
        Jpg = 2,

        /// <summary>
        /// Indicates the Bitmap file type.
        /// </summary>
        Bmp = 3       
    }
}

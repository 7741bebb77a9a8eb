namespace Syncfusion.Maui.ImageEditor
{
    #region Enums

    /// <summary>
    /// Specifies the image effect.
    /// </summary>
    [System.Flags]
    public enum ImageEffect
    {
        /// <summary>
        ///  Specifies the none effect.
        /// </summary>
        None       = 0x0000,

        /// <summary>
        /// Specifies the brightness effect.
        /// </summary>
        Brightness = 0x0001,

        /// <summary>
        /// Specifies the blur effect.
        /// </summary>
        Blur       = 0x0002,

        /// <summary>
        /// Specifies the saturation effec.t
        /// </summary>
        Saturation = 0x0004,

        /// <summary>
        /// Specifies the hue effect.
        /// </summary>
        Hue        = 0x0008,

        /// <summary>
        /// Specifies the opacity effect.
        /// </summary>
        Opacity    = 0x0010,

        /// <summary>
        /// Specifies the sharpen effect.
        /// </summary>
        Sharpen    = 0x0020,

        /// <summary>
        /// Specifies the exposure effect.
        /// </summary>
        Exposure   = 0x0040,

        /// <summary>
        /// Specifies the contrast effect.
        /// </summary>
        Contrast   = 0x0080
    }

    #endregion
}

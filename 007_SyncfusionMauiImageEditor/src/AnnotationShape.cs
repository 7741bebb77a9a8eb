namespace Syncfusion.Maui.ImageEditor
{
    #region Enum
    /// <summary>
    /// An enumeration that defines the shape necessary for adding shapes to the image in the ImageEditor.
    /// </summary>
    [System.Flags]
    public enum AnnotationShape
    {
        /// <summary>
        /// Indicates the shape as rectangle.
        /// </summary>
        Rectangle = 0x0001,

        /// <summary>
        /// Indicates the shape as circle.
        /// </summary>
        Circle = 0x0002,

        /// <summary>
        /// Indicates the shape as line.
        /// </summary>
        Line = 0x0004,

        /// <summary>
        /// Indicates the shape as arrow.
        /// </summary>
        Arrow = 0x0008,

        /// <summary>
        /// Indicates the shape as double arrow.
        /// </summary>
        DoubleArrow = 0X0010,

        /// <summary>
        /// Indicates the shape as dotted.
        /// </summary>
        Dotted = 0x0020,

        /// <summary>
        /// Indicates the shape as dotted arrow.
        /// </summary>
        DottedArrow = 0x0040,

        /// <summary>
        /// Indicates the shape as dotted double arrow.
        /// </summary>
        DottedDoubleArrow = 0x0080,

        /// <summary>
        /// Indicates the shape as polygon.
        /// </summary>
        Polygon = 0x0100,

        /// <summary>
        /// Indicates the shape as polyline.
        /// </summary>
        Polyline = 0x0200,

        /// <summary>
        /// Indicates the shape as pen.
        /// </summary>
        Pen = 0x0400,

    }
    #endregion
}

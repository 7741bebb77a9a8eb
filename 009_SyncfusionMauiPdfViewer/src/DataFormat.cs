namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Formats in which form field data is imported and exported.
    /// </summary>
    public enum DataFormat
    {
        /// <summary>Forms Data Format.</summary>
        Fdf,

        /// <summary>XML Forms Data Format.</summary>
        XFdf,

        /// <summary>JSON.</summary>
        Json,

        /// <summary>XML.</summary>
        Xml,
    }

    /// <summary>
    /// Formats in which annotations are imported and exported.
    /// </summary>
    public enum AnnotationDataFormat
    {
        /// <summary>Forms Data Format.</summary>
        Fdf,

        /// <summary>XML Forms Data Format.</summary>
        XFdf,

        /// <summary>JSON.</summary>
        Json,
    }
}

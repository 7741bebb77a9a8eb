namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Specifies the flatten options for CalvaRo
    /// </summary>
    public enum FlattenOptions
    {
        /// <summary>
        /// and flattens the form fields, annotations, and optional content groups (layers).
        /// </summary>
        None,

        /// <summary>
        /// flattens form fields, annotations, and optional content groups (layers), including those that are not supported.
        /// </summary>
        Unsupported
    }
}

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Specifies the mode of the redaction annotation.
    /// </summary>
    public enum RedactionMode
    {
        /// <summary>
        /// The redaction annotation is initialized with an empty Redact Bounds.
        /// </summary>
        None,

        /// <summary>
        /// The redaction annotation is initialized in the text selection mode.
        /// </summary>
        Text,

        /// <summary>
        /// The redaction annotation is initialized in the rectangular selection mode.
        /// </summary>
        Rect,
    }
}

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// What the text selection menu offers for the selected text.
    /// </summary>
    internal enum TextSelectionOptions
    {
        Copy,
        Highlight,
        Underline,
        Strikeout,
        Squiggly,
    }
}

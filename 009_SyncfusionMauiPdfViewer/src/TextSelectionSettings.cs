namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the text selection settings.
    /// </summary>
    public sealed class TextSelectionSettings
    {
        /// <summary>
        /// Gets the text selection highlight color.
        /// </summary>
        public Color HighlightColor => _highlightColor;

        private Color _highlightColor = Color.FromRgba(24, 80, 194, 89);
    }
}

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the text search settings.
    /// </summary>
    public sealed class TextSearchSettings
    {
        /// <summary>
        /// Gets the text search current match highlight color.
        /// </summary>
        public Color CurrentMatchHighlightColor => _currentMatchHighlightColor;

        /// <summary>
        /// The alpha argument is a byte, so 80 of 255 makes the current match about 31% opaque.
        /// </summary>
        private Color _currentMatchHighlightColor = Color.FromRgba(249, 125, 0, 80);

        /// <summary>
        /// Gets the other matches highlight color.
        /// </summary>
        public Color OtherMatchesHighlightColor => _otherMatchesHighlightColor;
        
        /// <summary>
        /// An alpha of 50 of 255, about 20%, keeps the other matches fainter than the current one.
        /// </summary>
        private Color _otherMatchesHighlightColor = Color.FromRgba(255, 255, 0, 50);
    }
}

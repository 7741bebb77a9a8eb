namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Contains settings to customize the annotation selector.
    /// </summary>
    public sealed class AnnotationSelectorSettings
    {
        #region Fields
        #endregion

        #region Constructor
        #endregion

        #region Properties
        /// <summary>
        /// Private backing values. They start from the AnnotationConstants defaults and are changed
        /// through Color and LockedColor.
        /// </summary>
        private Color color { get; set; } = AnnotationConstants.DefaultSelectorColor;

        private Color lockedColor { get; set; } = AnnotationConstants.DefaultLockedSelectorColor;

        /// <summary>
        /// Gets or sets an annotation selector color.
        /// </summary>
        public Color Color { get => color; set => color = value; }

        /// <summary>
        /// Gets or sets an annotation selector lock color.
        /// </summary>
        public Color LockedColor { get => lockedColor; set => lockedColor = value; }
        #endregion
    }
}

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
        /// Private backing values. Nothing in this class changes them, so Color and LockedColor
        /// always return the AnnotationConstants defaults.
        /// </summary>
        private Color color { get; set; } = AnnotationConstants.DefaultSelectorColor;

        private Color lockedColor { get; set; } = AnnotationConstants.DefaultLockedSelectorColor;

        /// <summary>
        /// Gets an annotation selector color.
        /// </summary>
        public Color Color => color;

        /// <summary>
        /// Gets an annotation selector lock color.
        /// </summary>
        public Color LockedColor => lockedColor;
        #endregion
    }
}

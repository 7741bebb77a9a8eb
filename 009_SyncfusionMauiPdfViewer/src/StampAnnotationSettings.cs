namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Contains settings to customize the stamp annotation.
    /// </summary>
    public sealed class StampAnnotationSettings : BaseAnnotationSettings
    {
        #region Properties

        /// <summary>
        /// This class does not derive from AnnotationAppearanceSettings, so its Opacity is a plain
        /// property that raises no change notification.
        /// </summary>
        private Size minimumSize = AnnotationConstants.DefaultMinimumSize;

        /// <summary>
        /// Gets the minimum size of the annotation.
        /// </summary>
        public Size MinimumSize
        {
            get
            {
                return minimumSize;
            }
        }

        /// <summary>
        /// Gets or sets the opacity level of the annotation.
        /// </summary>
        public float Opacity { get; set; } = AnnotationConstants.DefaultOpacity;
        #endregion
    }
}

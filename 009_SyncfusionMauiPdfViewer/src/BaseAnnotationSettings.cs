namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The class containing base settings for the annotations.
    /// </summary>
    public class BaseAnnotationSettings
    {
        #region Fields
        private bool isLocked;
        #endregion

        #region Testing purpose

        /// <summary>
        /// Indicates the multiplier factor used to adjust the size of rendered PDF pages.
        /// </summary>
        /// <remarks>
        /// A value of <c>1.0</c> means no scaling is applied and pages are rendered at their intrinsic size.
        /// Values greater than <c>1.0</c> cause pages to be rendered larger than their original size.
        /// Values less than <c>1.0</c> shrink the page rendering.
        /// </remarks>
        internal double PageSizeMultiplier { get; set; } = 1.0d;

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether the annotations settings is enabled.
        /// </summary>
        public bool IsLocked
        {
            // CanEdit treats true here, on the root settings, as locking every annotation type.
            get
            {
                return isLocked;
            }
            set
            {
                isLocked = value;
            }
        }
        #endregion
    }
}

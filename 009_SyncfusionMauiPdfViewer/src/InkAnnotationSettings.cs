namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Contains settings to customize the ink annotation.
    /// </summary>
    public sealed class InkAnnotationSettings : AnnotationAppearanceSettings
    {
        #region Fields
        /// <summary>
        /// Rewritten by the ink canvas on every touch. It is true only while TouchScreenInputMode
        /// is Stylus and the pointer is a stylus.
        /// </summary>
        private bool isStylusModeWithStylusTouch;
        /// <summary>
        /// Width in page units. The ink canvas multiplies it by PageSizeMultiplier for drawing.
        /// </summary>
        private float borderWidth = AnnotationConstants.DefaultStrokeThickness;
        private Size minimumSize = AnnotationConstants.DefaultMinimumSize;
        /// <summary>
        /// When true, strokes join one wet InkAnnotation until the canvas resets. When false, each
        /// stroke becomes its own dry annotation.
        /// </summary>
        private bool aggregateInkStrokes = true;
        private TouchScreenInputMode touchMode;
        #endregion

        #region Constructors
        #endregion

        #region Properties
        /// <summary>
        /// Gets the minimum size of the ink annotation.
        /// </summary>
        public Size MinimumSize
        {
            get
            {
                return minimumSize;
            }
        }

        /// <summary>
        /// Gets or sets the thickness of the outline of the ink.
        /// </summary>
        public float BorderWidth
        {
            get
            {
                return borderWidth;
            }
            set
            {
                if (borderWidth != value)
                {
                    borderWidth = value;
                    OnPropertyChanged(nameof(BorderWidth));
                }
            }
        }
        /// <summary>
        /// Gets a value indicating whether the ink strokes should be aggregated and saved as single annotation.
        /// </summary>
        /// <remarks>
        /// The default value is true.
        /// </remarks>
        public bool AggregateInkStrokes
        {
            get
            {
                return aggregateInkStrokes;
            }
        }

        /// <summary>
        /// Gets a value that defines how user interaction with touch is interpreted.
        /// </summary>
        public TouchScreenInputMode TouchScreenInputMode
        {
            get
            {
                return this.touchMode;
            }
        }
        #endregion

        #region Internal Properties
        internal bool IsStylusModeWithStylusTouch
        {
            get
            {
                return this.isStylusModeWithStylusTouch;
            }

            set
            {

                // Repeated touches from the same kind of device raise no PropertyChanged.
                if (isStylusModeWithStylusTouch != value)
                {
                    isStylusModeWithStylusTouch = value;
                    OnPropertyChanged(nameof(IsStylusModeWithStylusTouch));
                }
            }
        }
        #endregion
    }
}

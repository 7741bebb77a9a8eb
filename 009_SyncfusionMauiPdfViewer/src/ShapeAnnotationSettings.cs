namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Contains settings to customize the shape annotation.
    /// </summary>
    public sealed class ShapeAnnotationSettings : AnnotationAppearanceSettings
    {
        #region Fields
        /// <summary>
        /// Page-unit width. ShapeCanvasExt multiplies it for drawing and divides it back when
        /// building the annotation.
        /// </summary>
        private float borderWidth = AnnotationConstants.DefaultStrokeThickness;
        /// <summary>
        /// Read by ShapeCanvasExt.FillColor and applied to every shape it creates.
        /// </summary>
        private Color fillColor = AnnotationConstants.DefaultFillColor;
        private Size minimumSize = AnnotationConstants.DefaultMinimumSize;
        #endregion

        #region Constructors
        #endregion

        #region Public Properties

        /// <summary>
        /// Defaults to the enum's zero value. The shape canvas applies it only to square and
        /// polygon annotations.
        /// </summary>
        private BorderStyle borderStyle;

        /// <summary>
        /// Gets or sets the fill color of the annotation.
        /// </summary>
        public Color FillColor
        {
            get
            {
                return fillColor;
            }
            set
            {
                if (fillColor != value)
                {
                    fillColor = value;
                    OnPropertyChanged(nameof(FillColor));
                }
            }
        }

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
        /// Gets or sets the border width of shape annotation.
        /// </summary>
        public float BorderWidth
        {
            get
            {
                return borderWidth;
            }
            set
            {
                // Assigning an equal value raises no PropertyChanged.
                if (borderWidth != value)
                {
                    borderWidth = value;
                    OnPropertyChanged(nameof(BorderWidth));
                }
            }
        }

        /// <summary>
        /// Gets or sets the border style of shape annotation Which Determines how the border appears when rendering the annotation.
        /// </summary>
        public BorderStyle BorderStyle
        {
            get
            {
                return borderStyle;
            }
            set
            {
                if (borderStyle != value)
                {
                    borderStyle = value;
                    OnPropertyChanged(nameof(BorderStyle));
                }
            }
        }
        #endregion
    }
}

using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the properties of free text annotation.
    /// It depends upon the base class <see cref="AnnotationAppearanceSettings"/>.
    /// </summary>    
    public sealed class FreeTextAnnotationSettings : AnnotationAppearanceSettings
    {
        #region Fields        


        /// <summary>
        /// Default look for new free text notes: red border, size 12 font, border width 1, white
        /// fill.
        /// </summary>
        private Color borderColor = Colors.Red;
        private double fontSize = 12;
        private float borderThickness = 1;
        private Color fillColor = Colors.White;

        #endregion

        #region Properties
        
        /// <summary>
        /// Gets or sets the font size of the free text annotation.
        /// </summary>
        public double FontSize
        {
            get
            { 
                return fontSize; 
            }

            set
            {
                // Change is raised only when the value really differs, so setting the same size
                // again sends no notice.
                if (fontSize != value)
                {
                    fontSize = value;
                    OnPropertyChanged(nameof(FontSize));
                }
            }
        }

        /// <summary>
        /// Gets or sets the fill color.
        /// </summary>
        public Color FillColor
        {
            get => fillColor;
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
        /// Gets or sets the border color of the annotation.
        /// </summary>
        public Color BorderColor 
        { 
            get => borderColor; 
            set 
            {
                // Reference or value inequality of Color decides whether a change is raised.
                if (borderColor != value)
                {
                    borderColor = value;
                    OnPropertyChanged(nameof(BorderColor));
                }
            }
        }

        /// <summary>
        /// Gets or sets the border thickness of the free text annotation.
        /// </summary>
        public float BorderWidth 
        {
            get => borderThickness; 
            set 
            {
                if (borderThickness != value)
                {
                    borderThickness = value;
                    OnPropertyChanged(nameof(BorderWidth));
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeTextAnnotationSettings"/> class.
        /// </summary>       
        public FreeTextAnnotationSettings()
        {            
        }

        #endregion
    }
}

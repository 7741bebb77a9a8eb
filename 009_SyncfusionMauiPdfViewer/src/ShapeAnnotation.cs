using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Shape annotation class used to create a shape annotation.
    /// </summary>
    public abstract class ShapeAnnotation : Annotation
    {
        /// <summary>
        /// -1 marks a width that has never been set; the polyline override tests for the previous
        /// value 0 and the polygon override for any width set before, neither of which this
        /// sentinel matches.
        /// </summary>
        private float borderWidth = -1;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeAnnotation"/> class.
        /// </summary>
        internal ShapeAnnotation()
            : base()
        {
        }

        /// <summary>
        /// Sets the stroke thickness of the shape.
        /// </summary>
        /// <param name="thickness"> Stroke thickness value of the shape.</param>
        internal virtual void SetThickness(float thickness)
        {
            this.borderWidth = thickness;
        }

        #endregion Constructor

        #region public property

        /// <summary>
        /// Sets the bounds of the shape annotation.
        /// </summary>
        public RectF Bounds
        {
            set
            {
                // The Bounds setter writes the bounding box directly, so shapes that derive their
                // bounds from points can drift from those points after it is set.
                if (this.BoundingBox != value)
                {
                    // A true result from OnPropertyChanging cancels the change.
                    if (!this.OnPropertyChanging("Bounds"))
                    {
                        var oldValue = this.BoundingBox;
                        this.BoundingBox = value;
                        this.OnPropertyChanged("Bounds", oldValue, this.BoundingBox);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the stroke thickness of the shape annotation.
        /// </summary>
        public float BorderWidth
        {
            get
            {
                return this.borderWidth;
            }

            set
            {
                if (this.borderWidth != value)
                {
                    // A true result from OnPropertyChanging cancels the change.
                    if (!this.OnPropertyChanging("BorderWidth"))
                    {
                        var oldValue = this.borderWidth;
                        this.SetThickness(value);
                        this.OnPropertyChanged("BorderWidth", oldValue, this.borderWidth);
                    }
                }
            }
        }

        #endregion public property
    }
}

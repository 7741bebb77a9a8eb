using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    ///  Class for PolylineAnnotation.
    /// </summary>
    #region PolylineAnnotation Class

    public sealed class PolylineAnnotation : ShapeAnnotation
    {
        /// <summary>
        /// Gets or sets the polyline points.
        /// </summary>
        List<PointF> polylinePoints;

        /// <summary>
        /// Holds the initial points of the polyline.
        /// </summary>
        List<PointF> initialPoints;

        /// <summary>
        /// Gets or sets the initial bounds.
        /// </summary>
        internal RectF? InitialBounds { get; set; }

        /// <summary>
        /// Gets or sets the changing points.
        /// </summary>
        internal List<PointF> ChangingPoints { get; set; }

        /// <summary>
        /// Gets or sets the changing bounds.
        /// </summary>
        internal RectF? ChangingBounds { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PolylineAnnotation"/> class.
        /// </summary>
        /// <param name="points">The points of the polyline.</param>
        /// <param name="thickness">The stroke thickness.</param>
        internal PolylineAnnotation(List<PointF> points, float thickness)
        {
            // The same list instance backs the points, the initial points and the changing points.
            this.polylinePoints = points;
            this.InitialPoints = points;
            this.ChangingPoints = points;
            // Thickness is set before the bounds, since the bounds are padded by the border width.
            this.SetThickness(thickness);
            this.UpdateBounds();
            this.InitialBounds = this.BoundingBox;
            this.ChangingBounds = this.BoundingBox;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PolylineAnnotation"/> class.
        /// </summary>
        /// <param name="points">The points of the polyline.</param>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="thickness">The stroke thickness.</param>
        internal PolylineAnnotation(List<PointF> points, int pageNumber, float thickness)
        {
            this.polylinePoints = points;
            this.InitialPoints = points;
            this.ChangingPoints = points;
            this.SetThickness(thickness);
            this.UpdateBounds();
            this.InitialBounds = this.BoundingBox;
            this.ChangingBounds = this.BoundingBox;
            this.PageNumber = pageNumber;
        }


        /// <summary>
        /// The border width starts at -1, so this branch runs only when the previous width was
        /// exactly 0; the changing bounds follow only while they still equal the initial bounds.
        /// </summary>
        internal override void SetThickness(float value)
        {
            float previousBorderWidth = this.BorderWidth;
            base.SetThickness(value);
            if (previousBorderWidth == 0)
            {
                this.UpdateBounds();
                if (this.InitialBounds == this.ChangingBounds)
                {
                    this.ChangingBounds = this.BoundingBox;
                }
            }
        }

        internal List<PointF> InitialPoints
        {
            set { this.initialPoints = value; }
        }

        /// <summary>
        /// An empty point list makes Min and Max throw. For example, points (0,0) and (10,5) with a
        /// border width of 1 give the box (-1,-1,12,7). Unlike the polygon, there is no cloudy
        /// padding here.
        /// </summary>
        internal void UpdateBounds()
        {
            float left = polylinePoints.Min(point => point.X);
            float right = polylinePoints.Max(point => point.X);
            float top = polylinePoints.Min(point => point.Y);
            float bottom = polylinePoints.Max(point => point.Y);

            left -= this.BorderWidth;
            top -= this.BorderWidth;
            right += this.BorderWidth;
            bottom += this.BorderWidth;

            this.SetBounds(new RectF(left, top, (right - left), (bottom - top)));
        }

        /// <summary>
        /// Gets or sets the points of the polyline.
        /// </summary>
        public List<PointF> Points
        {
            get { return this.polylinePoints; }
            set
            {
                // Reference comparison means an in-place edit of the list raises no notification
                // and leaves the bounds stale.
                if (this.polylinePoints != value)
                {
                    if (!this.OnPropertyChanging("Points"))
                    {
                        var oldPoint = this.polylinePoints;
                        this.polylinePoints = value;
                        this.UpdateBounds();
                        this.OnPropertyChanged("Points", oldPoint, this.polylinePoints);
                    }
                }
            }
        }
    }

    #endregion PolylineAnnotation Class
}

using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    ///  Class for PolygonAnnotation.
    /// </summary>
    public sealed class PolygonAnnotation : ShapeAnnotation
    {
        /// <summary>
        /// Gets or sets the polygon points.
        /// </summary>
        List<PointF> polygonPoints;

        /// <summary>
        /// Holds the initial points of the polygon.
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
        /// Initializes a new instance of the <see cref="PolygonAnnotation"/> class.
        /// </summary>
        /// <param name="points">The points of the polygon.</param>
        /// <param name="thickness">The stroke thickness.</param>
        internal PolygonAnnotation(List<PointF> points, float thickness)
        {
            // The same list instance is shared by the points, the initial points and the changing
            // points, so an in-place edit of one shows in all three.
            this.polygonPoints = points;
            this.InitialPoints = points;
            this.ChangingPoints = points;
            // Thickness must be set before the bounds are computed, because the bounds are padded
            // by the border width.
            this.SetThickness(thickness);
            this.UpdateBounds();
            // Initial and changing bounds start equal; SetThickness relies on this equality to
            // tell whether the changing bounds were ever moved.
            this.InitialBounds = this.BoundingBox;
            this.ChangingBounds = this.BoundingBox;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="PolygonAnnotation"/> class.
        /// </summary>
        /// <param name="polyPoints">The points of the polygon.</param>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="polyThickness">The stroke thickness.</param>
        internal PolygonAnnotation(List<PointF> polyPoints, int pageNumber, float polyThickness)
        {
            this.polygonPoints = polyPoints;
            this.InitialPoints = polyPoints;
            this.ChangingPoints = polyPoints;
            this.SetThickness(polyThickness);
            this.UpdateBounds();
            this.InitialBounds = this.BoundingBox;
            this.ChangingBounds = this.BoundingBox;
            this.PageNumber = pageNumber;
        }

        /// <summary>
        /// The border width starts at -1, so the first call never takes the branch below; the
        /// bounds are recomputed here whenever a width was set before.
        /// </summary>
        internal override void SetThickness(float value)
        {
            float previousBorderWidth = this.BorderWidth;
            base.SetThickness(value);
            if (previousBorderWidth >= 0)
            {
                this.UpdateBounds();
                // The changing bounds follow the new bounds only while they still match the
                // initial bounds.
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
        /// Min and Max throw on an empty point list, so the polygon needs at least one point. For
        /// example, points (10,20) and (30,50) with a border width of 2 give left 8, top 18, width
        /// 24 and height 34.
        /// </summary>
        internal void UpdateBounds()
        {
            float left = polygonPoints.Min(point => point.X);
            float right = polygonPoints.Max(point => point.X);
            float top = polygonPoints.Min(point => point.Y);
            float bottom = polygonPoints.Max(point => point.Y);

            left -= this.BorderWidth;
            top -= this.BorderWidth;
            right += this.BorderWidth;
            bottom += this.BorderWidth;

            // A cloudy border draws arcs outside the outline, so the box grows by one more arc
            // size on each side.
            if (this.BorderStyle == BorderStyle.Cloudy)
            {
                left -= AnnotationConstants.ArcSizeOfCloud;
                top -= AnnotationConstants.ArcSizeOfCloud;
                right += AnnotationConstants.ArcSizeOfCloud;
                bottom += AnnotationConstants.ArcSizeOfCloud;
            }

            this.SetBounds(new RectF(left, top, (right - left), (bottom - top)));
        }

        /// <summary>
        /// Gets or sets the points of the polygon.
        /// </summary>
        public List<PointF> Points
        {
            get { return this.polygonPoints; }
            set
            {
                // The comparison is by reference, so editing the same list in place raises no
                // notification and leaves the bounds stale.
                if (this.polygonPoints != value)
                {
                    // A true result from OnPropertyChanging cancels the change, leaving the points
                    // and bounds untouched.
                    if (!this.OnPropertyChanging("Points"))
                    {
                        var oldPoint = this.polygonPoints;
                        this.polygonPoints = value;
                        this.UpdateBounds();
                        this.OnPropertyChanged("Points", oldPoint, this.polygonPoints);
                    }
                }
            }
        }

        #region Internal Property

        private BorderStyle borderStyle;

        /// <summary>
        /// The bounds are recomputed because a cloudy style widens them.
        /// </summary>
        internal void SetBorderStyleWithoutNotification(BorderStyle value)
        {
            borderStyle = value;
            this.UpdateBounds();
        }

        #endregion Internal Property

        #region Public Property

        /// <summary>
        /// Gets or sets the style used to paint the border of a polygon annotation.
        /// </summary>
        public BorderStyle BorderStyle
        {
            get { return borderStyle; }
        }

        #endregion Public Property
    }
}

using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Graphics;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the line annotation in the PDF document.
    /// </summary>
    public sealed class LineAnnotation : ShapeAnnotation
    {
        #region Field

        /// <summary>
        /// Stores the initial points of the line annotation.
        /// </summary>
        float[]? initialPoints;

        /// <summary>
        /// Flat x1, y1, x2, y2. The constructors and UpdateBounds read indices 0 to 3, so at least
        /// four values are needed.
        /// </summary>
        float[]? points;

        /// <summary>
        /// Stores the starting point of line.
        /// </summary>
        internal PointF StartingPoint;

        /// <summary>
        /// Stores the ending point of line.
        /// </summary>
        internal PointF EndingPoint;

        /// <summary>
        /// Indicates the line ending style of the line annotation.
        /// </summary>
        LineEndingStyle lineEndingStyle;

        #endregion

        #region Internals

        /// <summary>
        /// Initial bounding rectangle of the annotation as determined during creation.
        /// </summary>
        internal RectF? InitialBounds { get; set; }   

        /// <summary>
        /// Stores the initial points of the line annotation.
        /// </summary>
        internal float[]? InitialPoints
        {
            set
            {
                this.initialPoints = value as float[];
            }
        }

        /// <summary>
        /// Stores the temporary points of the line annotation during editing.
        /// </summary>
        internal float[]? ChangingPoints { get; set; }


        /// <summary>
        /// Temporary bounding box used during active editing (resize/move) of the annotation.
        /// </summary>
        /// <remarks>
        /// Intended for in-flight gesture handling; not a persisted layout source. Rely on <see cref="InitialBounds"/>
        /// or the object's <see cref="Annotation.BoundingBox"/> for geometric calculations after the editing session ends.
        /// </remarks>
        internal RectF? ChangingBounds { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LineAnnotation"/> class.
        /// </summary>
        /// <param name="points">Indicates the start and end points to draw line.</param>
        /// <param name="pageNumber">Indicates the page number to be drawn.</param>
        /// <param name="bounds">Bounds of the annotation.</param>
        /// <param name="lineEndingStyle">Specifies the line ending style for the annotation.</param>
        internal LineAnnotation(float[] points, int pageNumber, RectF bounds, LineEndingStyle lineEndingStyle = LineEndingStyle.None)
        {
            this.lineEndingStyle = lineEndingStyle;
            // One array backs points, initialPoints and ChangingPoints, so writing into it changes
            // all three.
            this.points = points;
            InitialPoints = points;
            ChangingPoints = points;
            // StartingPoint and EndingPoint hold the top-left and bottom-right corners of the
            // points' box, not necessarily the first and second points.
            float x1 = Math.Min(points![0], points![2]);
            float y1 = Math.Min(points![1], points![3]);
            float x2 = Math.Max(points![0], points![2]);
            float y2 = Math.Max(points![1], points![3]);
            StartingPoint.X = x1;
            StartingPoint.Y = y1;
            EndingPoint.X = x2;
            EndingPoint.Y = y2;
            PageNumber = pageNumber;
            // The passed bounds are used as given; this constructor does not call UpdateBounds.
            SetBounds(bounds);
            InitialBounds = BoundingBox;
            ChangingBounds = BoundingBox;
        }

        internal LineAnnotation(float[] points, float thickness, LineEndingStyle lineEndingStyle)
        {
            this.lineEndingStyle = lineEndingStyle;
            // points must be set before SetThickness, which may call UpdateBounds.
            this.points = points;
            this.SetThickness(thickness);
            InitialPoints = points;
            ChangingPoints = points;
            float x1 = Math.Min(points![0], points![2]);
            float y1 = Math.Min(points![1], points![3]);
            float x2 = Math.Max(points![0], points![2]);
            float y2 = Math.Max(points![1], points![3]);
            StartingPoint.X = x1;
            StartingPoint.Y = y1;
            EndingPoint.X = x2;
            EndingPoint.Y = y2;
            // Bounds come from the points here, arrowhead and thickness included.
            this.UpdateBounds();
            InitialBounds = BoundingBox;
            ChangingBounds = BoundingBox;
        }
        #endregion
      
        #region Properties

        /// <summary>
        /// Gets or sets the points of the line annotation.
        /// </summary>
        public float[]? Points
        {
            get
            {
                return points;
            }
            set
            {
                // Compared by reference. Changing values inside the current array is not a change
                // and does not update the bounds.
                if (this.points != value && !this.OnPropertyChanging("Points"))
                {
                    var oldValue = points;
                    this.points = value;
                    // Listeners are notified before UpdateBounds, so handlers still see the old
                    // BoundingBox.
                    OnPropertyChanged("Points", oldValue, points);
                    this.UpdateBounds();
                }
            }
        }

        /// <summary>
        /// Gets the line ending style of the line annotation.
        /// </summary>
        public LineEndingStyle LineEndingStyle
        {
            get => this.lineEndingStyle;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sets thcikness for line annotation.
        /// </summary>
        /// <param name="thickness">thickness.</param>
        internal override void SetThickness(float thickness)
        {
            var oldValue = this.BorderWidth;
            base.SetThickness(thickness);
            // Bounds are recomputed only when the previous width was 0. ChangingBounds follows
            // only if it still equals InitialBounds, which leaves an edit in progress alone.
            if(oldValue == 0)
            {
                this.UpdateBounds();
                if(InitialBounds == ChangingBounds)
                {
                    ChangingBounds = BoundingBox;
                }
            }
        }

        /// <summary>
        /// Updates bounds.
        /// </summary>
        internal void UpdateBounds()
        {
                float minX = Math.Min(points![0], points[2]);
                float minY = Math.Min(points![1], points[3]);
                float maxX = Math.Max(points![0], points[2]);
                float maxY = Math.Max(points[1], points[3]);

                // Only the end at points[2], points[3] carries an arrowhead; the start adds
                // nothing.
                if (this.LineEndingStyle == LineEndingStyle.Open)
                {
                    float angle = (float)Math.Atan2(points[3] - points[1], points[2] - points[0]);

                    // Calculate the angle adjustment for the arrow heads
                    const float angleAdjustment = (float)(Math.PI / 6); // 30 degrees

                    // Arrow heads are ten times as long as the line width
                    const float arrowLengthFactor = 10f; 
                  
                    // Take a line from (0,0) to (100,0) with width 2. Arrows 20 long at 30 degrees
                    // either side end near (82.68, -10) and (82.68, 10). After padding by 2, the
                    // bounds are (-2, -12, 104, 24).
                    float arrowLength = (float)(BorderWidth * arrowLengthFactor);

                    // Arrowhead end coordinates 
                    float arrowXEnd1 = (float)(points[2] - arrowLength * Math.Cos(angle + angleAdjustment));
                    float arrowYEnd1 = (float)(points[3] - arrowLength * Math.Sin(angle + angleAdjustment));
                    float arrowXEnd2 = (float)(points[2] - arrowLength * Math.Cos(angle - angleAdjustment));
                    float arrowYEnd2 = (float)(points[3] - arrowLength * Math.Sin(angle - angleAdjustment));

                    float minArrowX = Math.Min(arrowXEnd1, arrowXEnd2);
                    float minArrowY = Math.Min(arrowYEnd1, arrowYEnd2);
                    float maxArrowX = Math.Max(arrowXEnd1, arrowXEnd2);
                    float maxArrowY = Math.Max(arrowYEnd1, arrowYEnd2);

                // Update bounds considering arrowhead
                minX = Math.Min(minX, minArrowX);
                minY = Math.Min(minY, minArrowY);
                maxX = Math.Max(maxX, maxArrowX);

                // Account for arrowhead Y position
                maxY = Math.Max(maxY,maxArrowY); 
            }

                // Adjust bounds for line thickness
                minX -= BorderWidth;
                minY -= BorderWidth;
                maxX += BorderWidth;
                maxY += BorderWidth;

                this.SetBounds(new RectF(minX, minY, maxX - minX, maxY - minY));
        }
        #endregion
    }
}

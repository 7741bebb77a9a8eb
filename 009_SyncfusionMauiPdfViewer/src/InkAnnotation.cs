using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Annotations;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Primitives;
using Color = Microsoft.Maui.Graphics.Color;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents Ink annotation in the PDF document.
    /// </summary>
    public sealed class InkAnnotation : Annotation
    {
        #region Fields
        /// <summary>
        /// Stores the list of points to draw while rendering.
        /// </summary>
        private List<List<float>>? pointsCollection;

        /// <summary>
        /// Indicates whether the initial aspect ratio for signature ink annotations has been assigned.
        /// The signature which is used to add in the pdf document is maintained as single PDFTemplate 
        /// while importing the annotation list. To increase the thickness of the signature which is 
        /// imported from other pdf referrer application(Indesign and Word to pdf), each stroke of the 
        /// signature is taken and that cannot be re arranged as a single PDF template. So the ink annotations 
        /// which are physically added in separate application are taken in separate pages during importing.
        /// Adding so many single ink signature in single page will cause lagging in rendering performance.
        /// So we are taking those physical signature as a single signature field annotation whose size will
        /// be increased with the thickness of the first PDF template. 
        /// </summary>
        private bool isInitialAspectRatioAssigned;

        /// <summary>
        /// Stores the initial points used to transform the ink path.
        /// </summary>
        private List<List<float>>? initialPoints;
        #endregion

        #region Internal Properties
        internal bool IsFormFieldSignature { get; set; }

        internal bool IsOnReadOnlySignatureField { get; set; }

        /// <summary>
        /// Gets or sets the aspect ratio of the annotation which would be stored only for InkSignature Annotations.
        ///  Aspect ratio needed to scale the result while loading the document. 
        /// </summary>
        internal float AspectRatio { get; set; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the ink signature.
        /// </summary>
        public bool IsSignature { get; set; }

        /// <summary>
        /// Gets or sets the bounds of the Ink annotation.
        /// </summary>
        public RectF Bounds
        {
            get
            {
                return BoundingBox;
            }
            set
            {
                // There is no equality check, so assigning the same rectangle still raises the
                // change events unless cancelled.
                if (!OnPropertyChanging("Bounds"))
                {
                    var oldValue = BoundingBox;
                    BoundingBox = value;
                    OnPropertyChanged("Bounds", oldValue, BoundingBox);
                }
            }
        }

        /// <summary>
        /// Gets or sets the border thickness of the ink annotation.
        /// </summary>
        public float BorderWidth
        {
            get
            {
                return borderWidth;
            }
            set 
            {
                // The comparison uses the raw value, but SetThickness raises anything below 1 to
                // 1. Setting 0.5 on a width of 1 still raises an event whose old and new values
                // are both 1.
                if (borderWidth != value && !OnPropertyChanging("BorderWidth"))
                {
                    float oldValue = borderWidth;
                    //// The minimum border width for Ink annotation is 1.
                    SetThickness(value);
                    OnPropertyChanged("BorderWidth", oldValue, borderWidth);
                }
            }
        }

        /// <summary>
        /// Gets or sets the collection of points to draw ink in the bitmap.
        /// </summary>
        public List<List<float>> PointsCollection
        {
            get
            {
                return pointsCollection;
            }
            set
            {
                if (pointsCollection != value && !OnPropertyChanging("PointsCollection"))
                {
                    var oldValue = pointsCollection;
                    pointsCollection = value;
                    // A new collection is taken as drawn: CanTransformPoints is cleared, and
                    // bounds, InitialBounds and initialPoints are rebuilt from it, so later
                    // resizes scale from this state.
                    CanTransformPoints = false;
                    this.BoundingBox = this.CalculateBoundsFromPoints();
                    InitialBounds = BoundingBox;
                    //Setting initial points
                    this.initialPoints = new List<List<float>>(pointsCollection);
                    // No change event is raised when the previous collection held no strokes.
                    if (oldValue.Count > 0)
                    {
                        OnPropertyChanged("PointsCollection", oldValue, pointsCollection);
                    }
                }
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Contains thickness value of ink points.
        /// </summary>
        float borderWidth = -1f;

        /// <summary>
        /// Holds border width collection .
        /// </summary>
        float initialBorderWidth = -1f;

        #endregion

      

        #region Internal properties

        /// <summary>
        /// Gets or sets the collection of points to draw ink in the bitmap.
        /// </summary>
        internal bool CanTransformPoints { get; set; } = true;

        /// <summary>
        /// Gets or sets the initial rect  to draw ink path inside the bitmap.
        /// </summary>
        internal RectF InitialBounds { get; set; }

        /// <summary>
        /// Gets or sets the state of the ink annotation.
        /// </summary>
        internal InkState State { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="InkAnnotation"/> class.
        /// </summary>
        /// <param name="borderWidth">Indicates the thickness of the annotation to be drawn.</param>
        /// <param name="points">Indicates the points collection to be drawn.</param>
        /// <param name="pageNumber">Indicates the page number to be drawn.</param>
        /// <param name="pageHeight">Indicates the page height of the document.</param>
        internal InkAnnotation(int borderWidth, List<List<float>> points, int pageNumber, float pageHeight)
        {
            // Incoming y is measured from the page bottom. SetPointsCollection flips it while
            // filling this collection.
            this.pointsCollection = new List<List<float>>();
            PageNumber = pageNumber;
            SetPointsCollection(points, pageHeight);
            // Thickness is set before the bounds are computed, because CalculateBoundsFromPoints
            // pads by BorderWidth. The SetBounds that follows replaces whatever SetThickness did
            // to the bounds.
            SetThickness(borderWidth);
            
            RectF bounds = this.CalculateBoundsFromPoints();
            SetBounds(bounds);
            InitialBounds = bounds;
            // A new outer list, but it shares the stroke lists with pointsCollection.
            this.initialPoints = new List<List<float>>(this.pointsCollection);
        }

        internal InkAnnotation(List<List<float>> points, float thickness, InkState state = InkState.Dry)
        {
            this.State = state;
            pointsCollection = points;
            SetThickness(thickness);
            RectF bounds = this.CalculateBoundsFromPoints();
            SetBounds(bounds);
            InitialBounds = bounds;
            this.initialPoints = new List<List<float>>(this.pointsCollection);
        }

        public InkAnnotation(List<List<float>> points, int pageNumber) 
        {
            // No thickness is set here, so BorderWidth keeps its starting -1 until assigned. The
            // first SetThickness then runs its one-time bounds update.
            PageNumber = pageNumber;
            pointsCollection = points;
            RectF bounds = this.CalculateBoundsFromPoints();
            SetBounds(bounds);
            InitialBounds = bounds;
            this.initialPoints = new List<List<float>>(points);
        }

        internal InkAnnotation(List<List<float>> pointsCollection)
        {
            this.pointsCollection = pointsCollection;
            RectF bounds = this.CalculateBoundsFromPoints();
            this.SetBounds(bounds);
            InitialBounds = bounds;
            this.initialPoints = new List<List<float>>(pointsCollection);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Update bounds of the ink annotation based on boder thickness.
        /// </summary>
        /// <param name="initialThickness">Indicates the initial thickness.</param>
        /// <param name="currentThickness">Indicates the current thickness.</param>
        internal void UpdateBoundsWithThickness(float initialThickness, float currentThickness)
        {
            // Grows every side by the difference. For example, going from 2 to 5 moves X and Y
            // back by 3 and adds 6 to width and height. A smaller current thickness shrinks the
            // box.
            float thicknessDifference = currentThickness - initialThickness;
            this.BoundingBox = new RectF(
                   this.BoundingBox.X - thicknessDifference,
                   this.BoundingBox.Y - thicknessDifference,
                   this.BoundingBox.Width + 2 * thicknessDifference,
                   this.BoundingBox.Height + 2 * thicknessDifference);
        }

        /// <summary>
        /// Calculates the bounds of the <see cref="InkAnnotation"/> object based on its points collection.
        /// </summary>
        /// <returns>
        /// The calculated <see cref="RectF"/> bounds encompassing all points in the point collection.
        /// </returns>
        /// <remarks>
        /// The method filters out null or empty point lists and calculates bounds only if valid points exist.
        /// Returns the object's existing <see cref="BoundingBox"/> if no valid points are available.
        /// </remarks>
        private RectF CalculateBoundsFromPoints()
        {
            // Each stroke is a flat list of alternating x and y: even indices are x, odd are y.
            var validPointsCollection = this.pointsCollection!.Where(list => list != null && list.Count >= 2);

            // With no points, the current BoundingBox is returned unchanged.
            if (this.pointsCollection!.Count > 0 && validPointsCollection.Any())
            {
                float minX = (float)validPointsCollection.SelectMany(list => list.Where((x, index) => index % 2 == 0)).Min();

                float minY = (float)validPointsCollection.SelectMany(list => list.Where((y, index) => index % 2 != 0)).Min();

                float maxX = (float)validPointsCollection.SelectMany(list => list.Where((x, index) => index % 2 == 0)).Max();

                float maxY = (float)validPointsCollection.SelectMany(list => list.Where((y, index) => index % 2 != 0)).Max();

                //// Calculate width and height relative to the initial position
                float bWidth = maxX - minX;
                float bHeight = maxY - minY;

                // Set a minimum width and height
                float minDimension = Math.Max(this.BorderWidth * 0.1f, 0.5f);
                bWidth = Math.Max(bWidth, minDimension);
                bHeight = Math.Max(bHeight, minDimension);

                // Create the bounding rectangle
                return new RectF(minX - this.BorderWidth, minY - this.BorderWidth, bWidth + 2 * this.BorderWidth, bHeight + 2 * this.BorderWidth);
            }

            return this.BoundingBox;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Transforms the ink path inside the bitmap to match the current bounds.
        /// </summary>
        /// <param name="bounds">Indicates the current bounds of the bitmap.</param>
        /// <param name="currentScale">Indicates the current scale of the bitmap.</param>
        internal void TransformInkPointsOnBoundsChange(RectF bounds, double currentScale)
        {
            // Points are mapped from the area inside the initial border to the area inside the new
            // one. For example, initial width 100 with border 2 gives 96 inside; new width 200
            // with border 2 gives 196, so scaleX is about 2.04.
            double scale = currentScale;
            var rectBetweenBorder = new RectF(
                bounds.X + this.BorderWidth,
                bounds.Y + this.BorderWidth,
                bounds.Width - 2 * this.BorderWidth,
                bounds.Height - 2 * this.BorderWidth);
            RectF originalRect;

            // Above 1, the initial size is scaled but its origin is not.
            if (scale > 1)
            {
                originalRect = new RectF(
                InitialBounds.X + this.initialBorderWidth,
                InitialBounds.Y + this.initialBorderWidth,
                (float)(InitialBounds.Width * scale - 2 * this.initialBorderWidth),
                (float)(InitialBounds.Height * scale - 2 * this.initialBorderWidth));
            }
            else
            {
                // Use the original InitialBounds for scale <= 1
                originalRect = new RectF(
                    InitialBounds.X + this.initialBorderWidth,
                    InitialBounds.Y + this.initialBorderWidth,
                    InitialBounds.Width - 2 * this.initialBorderWidth,
                    InitialBounds.Height - 2 * this.initialBorderWidth);
            }
            const float MinDimension = 0.01f;
            // An inner box of 0.01 or less on either side would give a scale of zero or infinity,
            // so the points are left as they are.
            if(originalRect.Width <= MinDimension ||  originalRect.Height <= MinDimension || rectBetweenBorder.Width <= MinDimension || rectBetweenBorder.Height <= MinDimension)
            {
                return;
            }
            float scaleX = rectBetweenBorder.Width / originalRect.Width;
            float scaleY = rectBetweenBorder.Height / originalRect.Height;
            if(!float.IsFinite(scaleX)||!float.IsFinite(scaleY))
            {
                return;
            }
            var newPointsCollection = new List<List<float>>();
            // Always starts from initialPoints rather than the current points, so repeated resizes
            // do not build up rounding error.
            if (this.initialPoints is not null)
            {
                for (int i = 0; i < this.initialPoints.Count; i++)
                {
                    var xyPointsList = this.initialPoints[i];
                    var updatedList = new List<float>();
                    for (int j = 0; j < xyPointsList.Count - 1; j += 2)
                    {
                        float newX = (xyPointsList[j] - originalRect.X) * scaleX + rectBetweenBorder.X;
                        float newY = (xyPointsList[j + 1] - originalRect.Y) * scaleY + rectBetweenBorder.Y;
                        // A point that works out as NaN is dropped, so a stroke may come back
                        // shorter. A stroke left with no points stays as an empty list.
                        if (!float.IsNaN(newX) && !float.IsNaN(newY))
                        {
                            updatedList.Add(newX);
                            updatedList.Add(newY);
                        }
                    }

                    newPointsCollection.Add(updatedList);
                }
            }

            // Only the points change here. BoundingBox and InitialBounds are left to the caller.
            this.pointsCollection = newPointsCollection;
        }


        /// <summary>
        /// Sets the aspect ratio associated with the object, based on specified conditions.
        /// </summary>
        /// <param name="aspectRatio">
        /// The aspect ratio value to set, typically representing a ratio between width and height dimensions.
        /// </param>
        /// <remarks>
        /// This method updates the <see cref="AspectRatio"/> property with the provided value,
        /// but only if the initial aspect ratio has not been assigned previously (as indicated by <see cref="isInitialAspectRatioAssigned"/>).
        /// Ensure that this method is only invoked when setting the aspect ratio for the first time to prevent unintended updates.
        /// </remarks>
        internal void SetAspectRatio(float aspectRatio)
        {
            // Only the first call sets AspectRatio; later values are ignored.
            if (!isInitialAspectRatioAssigned)
            {
                this.AspectRatio = aspectRatio;
                this.isInitialAspectRatioAssigned = true; // Mark as assigned
            }

        }

        /// <summary>
        /// Sets the border thickness for the ink annotation.
        /// </summary>
        /// <param name="thickness">Indicates the new thickness of the ink annotation.</param>
        internal void SetThickness(float thickness)
        {
            // Values below 1 become 1. The starting -1 marks the first assignment: only then are
            // the bounds grown and InitialBounds reset. initialBorderWidth is fixed at the first
            // thickness for TransformInkPointsOnBoundsChange.
            thickness = thickness < 1 ? 1 : thickness;
            var oldValue = this.BorderWidth;
            this.borderWidth = thickness;
            if (oldValue == -1)
            {
                this.UpdateBoundsWithThickness(oldValue, thickness);
                InitialBounds = this.BoundingBox;
            }
            if (this.initialBorderWidth == -1)
            {
                this.initialBorderWidth = thickness;
            }
        }

        /// <summary>
        /// Adjusts the points collection for signature annotations.
        /// </summary>
        /// <param name="points">Collections of points to adjust.</param>
        /// <param name="pageHeight">pageHeight of pages associated with points.</param>
        private void SetPointsCollection(List<List<float>> points, float pageHeight)
        {
            foreach (var path in points)
            {
                var adjustedPointsPath = new List<float>();
                // Adjust the y-coordinate of each point in the list
                for (int i = 0; i < path.Count - 1; i += 2)
                {
                    var x = path[i];
                    var y = pageHeight - path[i + 1];
                    adjustedPointsPath.Add(x);
                    adjustedPointsPath.Add(y);
                }

                // Add the list with adjusted points to the adjusted list
                this.pointsCollection!.Add(adjustedPointsPath);
            }
        }

        /// <summary>
        /// Sets the pointsCollection of the  Ink annotations based on Rotation in the document.
        /// </summary>
        /// <param name="points">Collection of points to adjust.</param>
        internal void SetRotatedPointsCollection(List<List<float>> points)
        {
            // Replaces the points and resets bounds, InitialBounds and initialPoints, so later
            // resizes scale from the rotated shape.
            this.pointsCollection = points;
            this.initialPoints = points;
            RectF bounds = this.CalculateBoundsFromPoints();
            this.SetBounds(bounds);
            InitialBounds = bounds;
            this.initialPoints = new List<List<float>>(this.pointsCollection);
        }
        #endregion
    }

    
}

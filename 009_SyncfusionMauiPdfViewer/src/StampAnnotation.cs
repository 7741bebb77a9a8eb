using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Pdf.Interactive;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Class for StampAnnotation.
    /// </summary>
    public sealed class StampAnnotation : Annotation
    {
        Size stampSize = new Size();

        private string strokeColorUTF = string.Empty;

        private string backGroundColorUTF = string.Empty;

        /// <summary>
        /// This flag lets SetAspectRatio record only the first ratio it is given.
        /// </summary>
        private bool isInitialAspectRatioAssigned = false;

        /// <summary>
        /// This guard stops AdjustLabelFontSize from re-entering while it changes the font size,
        /// since that change can raise SizeChanged again.
        /// </summary>
        private bool isFontValueChanging;

        /// <summary>
        /// Supports the backing store for the CustomStampView property.
        /// </summary>
        private View? _customStampView;

        /// <summary>
        /// Stores the image bytes of the custom stamp view.
        /// </summary>
        private byte[]? _imageBytes;

        /// <summary>
        /// Gets or sets a value indicating whether gets true, when the custom stamp view property changes.
        /// </summary>
        internal bool IsCustomStampViewChanged;

        /// <summary>
        /// Gets or sets the type of the stamp annotation.
        /// </summary>
        public StampType StampType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the stamp annotation is a custom stamp.
        /// </summary>
        internal bool IsCustomStamp { get; set; }

        internal bool IsOnReadOnlySignatureField { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the AspectRation of the existing stamp annotation.
        /// </summary>
        internal float AspectRatio { get; set; }

        /// <summary>
        /// Gets or sets the whether the annotation is signature.
        /// </summary>
        public bool IsSignature { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the stamp annotation is a form field signature.
        /// </summary>
        internal bool IsFormFieldSignature { get; set; }

        /// <summary>
        /// Gets or sets the loaded page rotation.
        /// </summary>
        internal int LoadedPageRotation { get; set; }

        /// <summary>
        /// Gets or sets the annotation rotation.
        /// </summary>
        internal int AnnotationRotation { get; set; }

        /// <summary>
        /// Gets or sets the custom stamp view of the  stamp annotation.
        /// </summary>
        public View? CustomStampView
        {
            get
            {
                return this._customStampView;
            }

            set
            {
                if (this._customStampView != value)
                {
                    // A true result from OnPropertyChanging cancels the change, so the flag below
                    // stays unset.
                    if (this.OnPropertyChanging("CustomStampView"))
                    {
                        return;
                    }

                    View? oldValue = this._customStampView;
                    this._customStampView = value;
                    // The displayed view is replaced by the custom view.
                    this.View = value;
                    this.OnPropertyChanged("CustomStampView", oldValue, this._customStampView);

                    this.IsCustomStampViewChanged = true;
                }
            }
        }

        /// <summary>
        /// The text of the signature.
        /// </summary>
        private string text = string.Empty;

        /// <summary>
        /// The foreground color of the signature.
        /// </summary>
        private Microsoft.Maui.Graphics.Color textColor = Colors.Transparent;

        /// <summary>
        /// The font family name used for the signature.
        /// </summary>
        private string fontFamily = string.Empty;

        /// <summary>
        /// The factor used to scale the font size of the label.
        /// </summary>
        private double fontToWidthFactor = -1;

        /// <summary>
        /// The initial width of the signature label.
        /// </summary>
        private double widthRatio = 1;

        /// <summary>
        /// The initial height of the signature label.
        /// </summary>
        private double heightRatio = 1;

        /// <summary>
        /// Gets or sets the position of the signature.
        /// </summary>
        internal Point Position { get; set; } = Point.Zero;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="StampAnnotation"/> class.
        /// </summary>
        /// <param name="type">The type of the stamp.</param>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="position">The position of the stamp to be rendered.</param>
        public StampAnnotation(StampType type, int pageNumber, PointF position)
        {
            this.StampType = type;
            // The stamp size must be known before the bounds are built; an unknown type gives an
            // empty size.
            this.StampSizeFromStampType(this.StampType);
            RectF bounds = new RectF(position.X, position.Y, (float)this.stampSize.Width, (float)this.stampSize.Height);
            this.SetBounds(bounds);
            this.PageNumber = pageNumber;
            // The colours must be set before SetView, which parses them into the label and the
            // border.
            this.SetStampColors(type);
            this.SetView();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StampAnnotation"/> class.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="position">The signature position.</param>
        /// <param name="signature">The created signature.</param>
        /// <param name="fontFamily">The font family name used for drawn signature.</param>
        /// <param name="color">The foreground color of the signature.</param>
        /// <param name="isFormFieldSignature">Indicates whether the stamp annotation is a form field signature.</param>
        internal StampAnnotation(int pageNumber, Point position, string signature, string fontFamily, Microsoft.Maui.Graphics.Color color, bool isFormFieldSignature = false)
        {
            this.IsSignature = true;
            this.IsCustomStamp = true;
            this.PageNumber = pageNumber;
            this.Position = position;
            this.text = signature;
            this.fontFamily = fontFamily;
            this.textColor = color;
            // No bounds are set here, so the initial font size comes from the signature constant
            // rather than from the bounds.
            this.SetView(isFormFieldSignature);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StampAnnotation"/> class.
        /// </summary>
        /// <param name="position">The signature position.</param>
        /// <param name="signature">The created signature.</param>
        /// <param name="fontFamily">The font family name used for drawn signature.</param>
        /// <param name="color">The foreground color of the signature.</param>
        internal StampAnnotation(Point position, string signature, string fontFamily, Microsoft.Maui.Graphics.Color color)
        {
            this.IsSignature = true;
            this.IsCustomStamp = true;
            this.Position = position;
            this.text = signature;
            this.fontFamily = fontFamily;
            this.textColor = color;
            this.SetView();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StampAnnotation"/> class.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="pageIndex">The page index.</param>
        /// <param name="bounds">The bounds of the signature to be rendered.</param>
        public StampAnnotation(Stream stream, int pageIndex, RectF bounds)
        {
            // The bounds are set before SetView, although the image view does not read them.
            this.SetBounds(bounds);
            this.PageNumber = pageIndex;
            this.Stream = stream;
            this.SetView(stream);

            this.IsCustomStamp = true;
            // SetView(stream) assigns CustomStampView, which sets this flag; it is cleared so that
            // the initial image does not count as a user change.
            this.IsCustomStampViewChanged = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StampAnnotation"/> class.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="bounds">The bounds of the signature to be rendered.</param>
        internal StampAnnotation(Stream stream, RectF bounds)
        {
            this.SetBounds(bounds);
            this.Stream = stream;
            this.SetView(stream);

            this.IsCustomStamp = true;
            this.IsCustomStampViewChanged = false;
        }


        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the bounds of the stamp annotation.
        /// </summary>
        public RectF Bounds
        {
            get
            {
                return this.BoundingBox;
            }

            set
            {
                if (this.BoundingBox != value)
                {
                    if (!this.OnPropertyChanging("Bounds"))
                    {
                        var oldValue = this.BoundingBox;
                        this.BoundingBox = value;
                        this.OnPropertyChanged("Bounds", oldValue, this.BoundingBox);
                    }
                }
            }
        }

        internal RectF SignatureBounds
        {
            set
            {
                this.SetBounds(value);
                // Both the old and new values are reported as null; only the property name is
                // reported.
                this.OnPropertyChanged("SignatureBounds", null, null);
            }
        }
        #endregion

        #region Internal Constructors

        internal StampAnnotation(Microsoft.Maui.Graphics.RectF bounds, int pageIndex, PdfLoadedRubberStampAnnotation editedStamp)
        {
            //initialize the bounds.
            this.SetBounds(bounds);
            this.PageNumber = pageIndex;
            // An icon with no match falls back to Draft.
            this.StampType = this.GetStampType(editedStamp.Icon);
            SetStampColors(this.StampType);
            this.SetView();
        }

        #endregion

        #region  Private Methods
        /// <summary>
        /// Method to convert PdfRubberStampAnnotationIcon to StampType.
        /// </summary>
        /// <param name="icon"> PdfRubberStampAnnotationIcon. </param>
        /// <returns> A StampType. </returns>
        private StampType GetStampType(PdfRubberStampAnnotationIcon icon)
        {
            switch (icon)
            {
                case PdfRubberStampAnnotationIcon.Approved:
                    return StampType.Approved;

                case PdfRubberStampAnnotationIcon.AsIs:
                    return StampType.AsIs;

                case PdfRubberStampAnnotationIcon.Departmental:
                    return StampType.Departmental;

                case PdfRubberStampAnnotationIcon.Expired:
                    return StampType.Expired;

                case PdfRubberStampAnnotationIcon.Draft:
                    return StampType.Draft;

                case PdfRubberStampAnnotationIcon.Confidential:
                    return StampType.Confidential;

                case PdfRubberStampAnnotationIcon.Void:
                    return StampType.Void;

                case PdfRubberStampAnnotationIcon.Final:
                    return StampType.Final;

                case PdfRubberStampAnnotationIcon.NotApproved:
                    return StampType.NotApproved;

                case PdfRubberStampAnnotationIcon.Completed:
                    return StampType.Completed;

                case PdfRubberStampAnnotationIcon.ForPublicRelease:
                    return StampType.ForPublicRelease;

                case PdfRubberStampAnnotationIcon.NotForPublicRelease:
                    return StampType.NotForPublicRelease;

                case PdfRubberStampAnnotationIcon.ForComment:
                    return StampType.ForComment;

                case PdfRubberStampAnnotationIcon.PreliminaryResults:
                    return StampType.PreliminaryResults;

                case PdfRubberStampAnnotationIcon.InformationOnly:
                    return StampType.InformationOnly;

                default:
                    return StampType.Draft;
            }
        }

        #endregion

        void SetStampColors(StampType stampType)
        {
            switch (stampType)
            {
                case StampType.Approved:
                case StampType.Final:
                case StampType.Completed:
                    this.strokeColorUTF = "#416a1c";
                    this.backGroundColorUTF = "#ecf3e5";
                    break;
                case StampType.AsIs:
                case StampType.Confidential:
                case StampType.Departmental:
                case StampType.Draft:
                case StampType.Expired:
                case StampType.ForComment:
                case StampType.ForPublicRelease:
                case StampType.NotForPublicRelease:
                case StampType.InformationOnly:
                case StampType.PreliminaryResults:
                    this.strokeColorUTF = "#182564";
                    this.backGroundColorUTF = "#dde5f2";
                    break;
                case StampType.NotApproved:
                case StampType.Void:
                    this.strokeColorUTF = "#910f05";
                    this.backGroundColorUTF = "#fce2e0";
                    break;
                // Any stamp type not listed here gets the default blue colours.
                default:
                    this.strokeColorUTF = "#116DF9";
                    this.backGroundColorUTF = "#D9E5F6";
                    break;
            }
        }

        /// <summary>
        /// Method to set view for stamp annotations.
        /// </summary>
        /// <param name="isFormFieldSignature">Whether the stamp is a form field signature.</param>
        void SetView(bool isFormFieldSignature = false)
        {
            var label = new Label
            {
                Text = this.IsSignature ? text : StampTextFromStampType(this.StampType),
                TextColor = this.IsSignature ? textColor : Microsoft.Maui.Graphics.Color.FromArgb(strokeColorUTF),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
            };
            float multiplier = (float)AnnotationConstants.PageSizeMultiplier;
            // The selection margin is taken off each side of the area before the font is sized. An
            // empty bounds makes this area negative, and then the square root gives NaN.
            var annotationArea = (float)((this.BoundingBox.Width - AnnotationConstants.SelectionBorderMargin) * (this.BoundingBox.Height - AnnotationConstants.SelectionBorderMargin));
            if (this.IsSignature)
            {
                label.LineBreakMode = LineBreakMode.NoWrap;
                if (!string.IsNullOrEmpty(this.fontFamily))
                {
                    label.FontFamily = this.fontFamily;
                }

                label.FontSize = AnnotationConstants.SignatureFontSize * multiplier;
            }
            else if (!string.IsNullOrEmpty(label.Text))
            {
                // The font is sized so that the characters roughly fill the area. For example, an
                // area of 1600 with 4 characters gives sqrt(400) = 20 before the multiplier.
                var fontsize = Math.Sqrt(annotationArea / label.Text.Length);
                label.FontSize = (float)fontsize * multiplier;
            }

            // Signatures rescale the font from their first measured size; other stamps keep the
            // font-to-width ratio they started with.
            label.SizeChanged += (s, e) => AdjustLabelFontSize(label, isFormFieldSignature);
            var border = new Border
            {
                Stroke = this.IsSignature ? Colors.Transparent : Microsoft.Maui.Graphics.Color.FromArgb(strokeColorUTF),
                BackgroundColor = this.IsSignature ? Colors.Transparent : Microsoft.Maui.Graphics.Color.FromArgb(backGroundColorUTF),
                StrokeShape = new RoundRectangle()
                {
                    CornerRadius = new CornerRadius(0)
                },
                Padding = 0,
                Content = label,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };
            this.View = border;
        }

        /// <summary>
        /// Method to set AspectRatio for existing stamp annotation.
        /// </summary>
        /// <param name="aspectRatio"> AspectRatio of the stamp. </param>
        internal void SetAspectRatio(float aspectRatio)
        {
            if (!this.isInitialAspectRatioAssigned)
            {
                this.AspectRatio = aspectRatio;
                this.isInitialAspectRatioAssigned = true;
            }
        }

        private void SetImageBytes(byte[] images)
        {
            this._imageBytes = images;
            // publiclyVisible lets GetBuffer reach the bytes without a copy; the stream is not
            // writable.
            this.Stream = new MemoryStream(this._imageBytes, 0, this._imageBytes.Length, false, publiclyVisible: true);
            this.Stream.Position = 0;
        }

        private void SetView(Stream imageStream)
        {
            // A stream that cannot seek is read from its current position, so anything already
            // read before it is lost.
            if (imageStream.CanSeek)
            {
                imageStream.Position = 0;
            }

            using (var memoryStream = new MemoryStream())
            {
                imageStream.CopyTo(memoryStream);
                SetImageBytes(memoryStream.ToArray());
                // The factory makes a new stream on every call, because the image source may read
                // it more than once and each read consumes a stream.
                var img = new Image { Source = ImageSource.FromStream(() => new MemoryStream(this._imageBytes)) };
                if (!this.IsSignature)
                {
                    img.Aspect = Aspect.Fill;
                }

                this.View = img;
                // Assigning CustomStampView goes through its setter, which can be cancelled and
                // which sets IsCustomStampViewChanged.
                this.CustomStampView = img;
            }
        }

        private void AdjustLabelFontSize(Label label, bool isFormFieldSignature)
        {
            // A form field signature skips the re-entry guard and the size check.
            if (!isFormFieldSignature && this.isFontValueChanging)
            {
                return;
            }

            if (!isFormFieldSignature)
            {
                if (label.Width <= 0 || label.Height <= 0)
                {
                    return;
                }
            }

            if (this.IsSignature)
            {
                // The first SizeChanged only records the reference font size and label size;
                // scaling starts from the next one, except for form field signatures.
                if (this.fontToWidthFactor == -1)
                {
                    this.fontToWidthFactor = label.FontSize;
                    this.widthRatio = label.Width;
                    this.heightRatio = label.Height;
                    if (!isFormFieldSignature)
                    {
                        return;
                    }
                }

                if (this.widthRatio > 0 && this.heightRatio > 0)
                {
                    // Taking the smaller of the two ratios keeps the text inside the label. For
                    // example, a label growing from 100x20 to 200x30 scales the font by 1.5.
                    var scaleFactor = Math.Min(label.Width / this.widthRatio, label.Height / this.heightRatio);

                    if (scaleFactor > 0)
                    {
                        if (!isFormFieldSignature)
                        {
                            this.isFontValueChanging = true;
                        }

                        label.FontSize = scaleFactor * this.fontToWidthFactor;
                        if (!isFormFieldSignature)
                        {
                            this.isFontValueChanging = false;
                        }
                    }
                }
            }
            else
            {
                if (this.fontToWidthFactor == -1)
                {
                    // A label width of 0 here makes the ratio infinite, so every later font size
                    // is invalid.
                    this.fontToWidthFactor = label.FontSize / label.Width;
                }

                label.FontSize = label.Width * this.fontToWidthFactor;
            }
        }


        private string StampTextFromStampType(StampType type)
        {
            switch (type)
            {
                case StampType.Approved:
                    return "APPROVED";

                case StampType.AsIs:
                    return "AS IS";

                case StampType.Departmental:
                    return "DEPARTMENTAL";

                case StampType.Expired:
                    return "EXPIRED";

                case StampType.Draft:
                    return "DRAFT";

                case StampType.Confidential:
                    return "CONFIDENTIAL";

                case StampType.Void:
                    return "VOID";

                case StampType.Final:
                    return "FINAL";

                case StampType.NotApproved:
                    return "NOT APPROVED";

                case StampType.Completed:
                    return "COMPLETED";

                case StampType.ForPublicRelease:
                    return "FOR PUBLIC RELEASE";

                case StampType.NotForPublicRelease:
                    return "NOT FOR PUBLIC RELEASE";

                case StampType.ForComment:
                    return "FOR COMMENT";

                case StampType.PreliminaryResults:
                    return "PRELIMINARY RESULTS";

                case StampType.InformationOnly:
                    return "INFORMATION ONLY";

                // An unknown type yields empty text, so SetView skips font sizing for it.
                default:
                    return "";
            }
        }

        private void StampSizeFromStampType(StampType type)
        {
            switch (type)
            {
                case StampType.Approved:
                    this.stampSize = AnnotationConstants.ApprovedStampSize;
                    break;

                case StampType.AsIs:
                    this.stampSize = AnnotationConstants.AsIsStampSize;
                    break;

                case StampType.Departmental:
                    this.stampSize = AnnotationConstants.DepartmentalStampSize;
                    break;

                case StampType.Expired:
                    this.stampSize = AnnotationConstants.ExpiredStampSize;
                    break;

                case StampType.Draft:
                    this.stampSize = AnnotationConstants.DraftStampSize;
                    break;

                case StampType.Confidential:
                    this.stampSize = AnnotationConstants.ConfidentialStampSize;
                    break;

                case StampType.Void:
                    this.stampSize = AnnotationConstants.VoidStampSize;
                    break;

                case StampType.Final:
                    this.stampSize = AnnotationConstants.FinalStampSize;
                    break;

                case StampType.NotApproved:
                    this.stampSize = AnnotationConstants.NotApprovedStampSize;
                    break;

                case StampType.Completed:
                    this.stampSize = AnnotationConstants.CompletedStamSize;
                    break;

                case StampType.ForPublicRelease:
                    this.stampSize = AnnotationConstants.ForPublicReleaseStampSize;
                    break;

                case StampType.NotForPublicRelease:
                    this.stampSize = AnnotationConstants.NotForPublicReleaseStamSize;
                    break;

                case StampType.ForComment:
                    this.stampSize = AnnotationConstants.ForCommentStampSize;
                    break;

                case StampType.PreliminaryResults:
                    this.stampSize = AnnotationConstants.PreliminaryResultsStampSize;
                    break;

                case StampType.InformationOnly:
                    this.stampSize = AnnotationConstants.InformationOnlyStampSize;
                    break;

                default:
                    this.stampSize = new Size();
                    break;
            }
        }
    }
}

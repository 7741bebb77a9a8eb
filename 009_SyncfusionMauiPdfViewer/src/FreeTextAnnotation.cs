using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Drawing;
using Syncfusion.Maui.PdfToImageConverter;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Primitives;
using SizeF = Syncfusion.Drawing.SizeF;
using PointF = Syncfusion.Drawing.PointF;
using Image = Microsoft.Maui.Controls.Image;
using Color = Microsoft.Maui.Graphics.Color;
using PdfDocument = Syncfusion.Pdf.PdfDocument;
using Aspect = Microsoft.Maui.Aspect;
using PdfPage = Syncfusion.Pdf.PdfPage;
using View = Microsoft.Maui.Controls.View;
using PdfPageRotateAngle = Syncfusion.Pdf.PdfPageRotateAngle;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a free text annotation in the PDF document.
    /// </summary>
    public sealed partial class FreeTextAnnotation : Annotation
    {
        #region Fields

        /// <summary>
        /// Holds font size for the free text annotation.
        /// </summary>
        double fontSize;

        /// <summary>
        /// Holds text for the Free text annotation.
        /// </summary>
        string text = string.Empty;

        /// <summary>
        /// Border color of the free text annotation.
        /// </summary>
        Color borderColor = Colors.Transparent;

        /// <summary>
        /// Border thickness of the free text annotation.
        /// </summary>
        float borderThickness = -1f;

        /// <summary>
        /// Indicates whether the free text annotation needs to be resized automatically.
        /// </summary>
        bool isAutoResizeRequired;
        #endregion

        #region Internal Properties
        internal bool IsNewlyAdded { get; set; }

        internal bool IsChangedToLabel { get; set; }

        internal PdfDictionary pdfDictionary;

        internal PdfLoadedFreeTextAnnotation loadedAnnotation;

        /// <summary>
        /// Holds the rendered view for the saved annotation.
        /// </summary>
        internal View RenderedView;

        internal bool IsAutoResizeRequired
        {
            set
            {
                isAutoResizeRequired = value;
            }
        }

        /// <summary>
        /// Stores the free text rotation.
        /// </summary>
        internal double FreeTextRotation { get; set; }

        /// <summary>
        /// Stores the free text edited from appearance.
        /// </summary>
        internal bool IsEditedFromAppearance { get; set; }

        /// <summary>
        /// Gets the existing Free text annotation image.
        /// </summary>
        internal Stream? AppearanceImageStream { get; private set; }

        internal object AppearanceObject { get; private set; }

        internal void SetAppearanceObject(object stream)
        {
            this.AppearanceObject = stream;
        }

        internal void SetAppearanceImage(Stream? stream, bool isImageStream)
        {
            this.AppearanceImageStream = stream;
        }

        /// <summary>
        /// Builds RenderedView from AppearanceImageStream. With no stream set it does nothing, and
        /// any earlier view stays.
        /// </summary>
        internal void SetView()
        {
            if (this.AppearanceImageStream is not null)
            {
                // Only a fully transparent fill has its image passed through
                // RemoveWhiteBackgroundFromPng. A null result keeps the original stream.
                if (this.FillColor.Alpha == 0)
                {
                    // Rewinds first, since an earlier copy or read may have left the stream at its
                    // end.
                    this.AppearanceImageStream.Position = 0;
                    Stream? result = this.RemoveWhiteBackgroundFromPng(this.AppearanceImageStream);
                    if (result != null)
                    {
                        // The result is always a new stream, so the old one is released.
                        this.AppearanceImageStream.Dispose();
                        this.AppearanceImageStream = result;
                    }
                }

                Stream? stream = this.AppearanceImageStream;
                stream.Position = 0;

                // The view reads from its own copy, so DisposeExistingAnnotationView can dispose
                // AppearanceImageStream without taking the shown image with it.
                MemoryStream streamImage = new MemoryStream();
                stream.CopyTo(streamImage);
                streamImage.Position = 0;

                this.RenderedView = new Image
                {
                    Source = ImageSource.FromStream(() => streamImage),
                    Aspect = Aspect.AspectFit
                };

            }
        }

        /// <summary>
        /// Rasterises a PdfTemplate appearance. The template is drawn at the origin on a one-page
        /// document of exactly its size with no margins, so the picture holds the template alone.
        /// Any other AppearanceObject leaves everything unchanged.
        /// </summary>
        internal void GetExistingAnnotationImage()
        {
            if (this.AppearanceObject is PdfTemplate template)
            {
                PdfDocument document = new PdfDocument();
                document.SetLicenseStateAndClaimURL(string.Empty);
                document.PageSettings.Size = new SizeF(template.Width, template.Height);
                document.PageSettings.Margins.All = 0;
                PdfPage page = document.Pages.Add();
                page.Graphics.DrawPdfTemplate(template, new PointF());
                MemoryStream magnifiedPageImageStream = new MemoryStream();
                document.Save(magnifiedPageImageStream);
                magnifiedPageImageStream.Position = 0;

                Stream[] imageStreams;
                PdfToImageConverter.PdfToImageConverter imageConverter = new PdfToImageConverter.PdfToImageConverter(magnifiedPageImageStream);
                imageStreams = imageConverter.Convert(2);
                imageConverter.Dispose();
                magnifiedPageImageStream.Dispose();
                document.Close(true);

                // When conversion yields no first image, the previous stream is kept and SetView
                // still runs on it.
                if (imageStreams != null && imageStreams.Length > 0 && imageStreams[0] != null)
                {
                    MemoryStream annotationImage = new MemoryStream();
                    imageStreams[0].Position = 0;
                    imageStreams[0].CopyTo(annotationImage);
                    annotationImage.Position = 0;
                    this.SetAppearanceImage(annotationImage, true);
                }

                this.SetView();
            }
        }

        /// <summary>
        /// Disposes the stream, and the appearance object only when it is disposable. Both
        /// references are cleared either way.
        /// </summary>
        internal void DisposeExistingAnnotationView()
        {
            if (this.AppearanceImageStream != null)
            {
                this.AppearanceImageStream.Dispose();
                this.AppearanceImageStream = null!;
            }

            if (this.AppearanceObject is IDisposable disposable)
            {
                disposable.Dispose();
            }

            this.AppearanceObject = null!;
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets or sets fontSize for the free text annotation
        /// </summary>

        public double FontSize
        {
            get
            {
                return fontSize;
            }
            set
            {
                // A true result from OnPropertyChanging cancels the change: nothing is stored and
                // no change event is raised. The other public setters here follow the same rule.
                if (fontSize != value && !this.OnPropertyChanging("FontSize"))
                {
                    var oldValue = fontSize;
                    fontSize = value;
                    this.OnPropertyChanged("FontSize", oldValue, fontSize);
                }
            }
        }

        /// <summary>
        /// Gets or set the border color of the free text annotation.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                if (borderColor != value && !this.OnPropertyChanging("BorderColor"))
                {
                    var oldValue = borderColor;
                    borderColor = value;
                    this.OnPropertyChanged("BorderColor", oldValue, borderColor);
                }
            }
        }

        /// <summary>
        /// Gets or set the border thickness of the free text annotation.
        /// </summary>
        public float BorderWidth
        {
            get
            {
                return borderThickness;
            }
            set
            {
                if (borderThickness != value && !this.OnPropertyChanging("BorderWidth"))
                {
                    var oldValue = borderThickness;
                    borderThickness = value;
                    this.OnPropertyChanged("BorderWidth", oldValue, borderThickness);
                }
            }
        }

        /// <summary>
        /// Gets or sets the text for the free text annotation.
        /// </summary>
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                if (text != value && !this.OnPropertyChanging("Text"))
                {
                    var oldValue = text;
                    text = value;

                    // The PDF text is updated before listeners are told, so handlers already see
                    // it.
                    SetPdfText(text);
                    this.OnPropertyChanged("Text", oldValue, text);
                }
            }
        }

        /// <summary>
        /// Gets or sets the bounds of the free text annotation.
        /// </summary>
        public RectF Bounds
        {
            get
            {
                return this.BoundingBox;
            }
            set
            {
                if (this.Bounds != value && !this.OnPropertyChanging("Bounds"))
                {
                    var oldValue = Bounds;
                    this.BoundingBox = value;
                    this.OnPropertyChanged("Bounds", oldValue, BoundingBox);
                }
            }
        }
        /// <summary>
        /// Starts true, so SetText goes through the Text property unless this has been cleared
        /// first.
        /// </summary>
        internal bool IsConfirmed { get; set; } = true;

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeTextAnnotation"/> class.
        /// </summary>
        /// <param name="text">Indicates the text to be drawn while rendering.</param>
        /// <param name="pageNumber">Indicates the page number to be rendered.</param>
        /// <param name="bounds">Bounds of the annotation.</param>
        public FreeTextAnnotation(string text, int pageNumber, RectF bounds)
        {
            SetBounds(bounds);
            PageNumber = pageNumber;
            // Goes through the public setter, so OnPropertyChanging and SetPdfText apply. An empty
            // argument matches the initial value and does nothing.
            this.Text = text;
        }
        #endregion

        /// <summary>
        /// Sets text size for the free text annotation.
        /// </summary>
        /// <param name="size">text size</param>

        internal void SetTextSize(float size)
        {
            // These internal setters write fields directly, with no OnPropertyChanging check and
            // no change events.
            fontSize = size;
        }

        /// <summary>
        /// Sets border thickness for the free text annotation.
        /// </summary>
        /// <param name="size">thickness</param>
        internal void SetBorderThickness(float size)
        {
            borderThickness = size;
        }

        /// <summary>
        /// Sets the border color for the free text annotation.
        /// </summary>
        /// <param name="borderColor">Indicates border color.</param>
        internal void SetBorderColor(Color borderColor)
        {
            this.borderColor = borderColor;
        }

        internal void SetFreeTextRotation(PdfPageRotateAngle rotation)
        {
            // Any value other than the three handled rotations, including no rotation, gives 0.
            if (rotation == PdfPageRotateAngle.RotateAngle90)
                this.FreeTextRotation = 90;
            else if (rotation == PdfPageRotateAngle.RotateAngle270)
                this.FreeTextRotation = 270;
            else if (rotation == PdfPageRotateAngle.RotateAngle180)
                this.FreeTextRotation = 180;
            else
                this.FreeTextRotation = 0;
        }
        /// <summary>
        /// Sets text for the free text annotation.
        /// </summary>
        /// <param name="text">Text to be set.</param>
        internal void SetText(string text)
        {
            // While unconfirmed, the field is written directly, with no events and no SetPdfText.
            // The annotation is then always marked confirmed, so later calls take the full setter
            // path.
            if (!IsConfirmed)
            {
                this.text = text;
            }
            else
            {
                this.Text = text;
            }
            IsConfirmed = true;
        }
    }
}

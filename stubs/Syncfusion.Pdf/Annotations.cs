// Stand-in for the vendor's PDF annotation model (new and loaded annotations); the loaded ones are read from
// PdfPig's annotation dictionaries and all of them are written back by PdfWriter.
using Syncfusion.Drawing;
using Color = Syncfusion.Drawing.Color;
using PointF = Syncfusion.Drawing.PointF;
using SizeF = Syncfusion.Drawing.SizeF;
using RectangleF = Syncfusion.Drawing.RectangleF;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Primitives;

namespace Syncfusion.Pdf.Interactive
{
    public partial class PdfAnnotationBorder
    {
        public PdfAnnotationBorder() { }
        public PdfAnnotationBorder(float width) { Width = width; }
        public float Width { get; set; } = 1;
        public int BorderWidth { get => (int)Width; set => Width = value; }
        public float BorderLineWidth { get => Width; set => Width = value; }
        public float HorizontalRadius { get; set; }
        public float VerticalRadius { get; set; }
    }

    public partial class PdfLineBorder
    {
        public int BorderWidth { get; set; } = 1;
        public float BorderLineWidth { get => BorderWidth; set => BorderWidth = (int)Math.Round(value); }
    }

    /// <summary>The style an annotation's border effect takes: 0 solid, 1 cloudy (viewer enums convert to it).</summary>
    public readonly partial struct PdfBorderEffectStyle
    {
        private PdfBorderEffectStyle(int value) { Value = value; }
        internal int Value { get; }
        public static PdfBorderEffectStyle Solid => new(0);
        public static PdfBorderEffectStyle Cloudy => new(1);
        /// <summary>
        /// In Syncfusion, PdfBorderEffectStyle is an enum with Solid and Cloudy. Here it is a
        /// struct that any enum converts to implicitly by its integer value, so any enum's value
        /// passes through unchecked, with 0 read as Solid and 1 as Cloudy.
        /// </summary>
        public static implicit operator PdfBorderEffectStyle(Enum style) => new(Convert.ToInt32(style));
        public static implicit operator int(PdfBorderEffectStyle style) => style.Value;
    }

    public partial class PdfBorderEffect
    {
        public PdfBorderEffectStyle Style { get; set; }
        public float Intensity { get; set; }
    }

    public partial class PdfAppearance
    {
        internal PdfAppearance(PdfAnnotation annotation) { }
        /// <summary>
        /// Normal stays null here until something assigns it, whereas Syncfusion creates a template
        /// the size of the annotation the first time Normal is read; code that draws on
        /// Appearance.Normal.Graphics without setting Normal first gets a NullReferenceException in
        /// this stub.
        /// </summary>
        public PdfTemplate Normal { get; set; }
    }

    public partial class PdfPopupAnnotationCollection : List<PdfPopupAnnotation>
    {
    }

    public partial class PdfLoadedPopupAnnotationCollection : PdfPopupAnnotationCollection
    {
    }

    /// <summary>Any annotation on a page. Bounds are in points from the page's top-left corner.</summary>
    public abstract partial class PdfAnnotation
    {
        protected PdfAnnotation() { }
        protected PdfAnnotation(RectangleF bounds) { Bounds = bounds; }

        /// <summary>The annotation's PDF subtype (Square, Circle, Ink ...).</summary>
        internal abstract string SubType { get; }

        public RectangleF Bounds { get; set; }
        public string Author { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
        public string Subject { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public DateTime ModifiedDate { get; set; } = DateTime.Now;
        public PdfColor Color { get; set; }
        public PdfColor InnerColor { get; set; }
        public float Opacity { get; set; } = 1f;
        public bool Flatten { get; set; }
        public PdfAnnotationFlags AnnotationFlags { get; set; } = PdfAnnotationFlags.Print;
        public PdfAnnotationBorder Border { get; set; } = new PdfAnnotationBorder();
        public PdfLineBorder LineBorder { get; set; } = new PdfLineBorder();
        public PdfBorderEffect BorderEffect { get; set; } = new PdfBorderEffect();
        public PdfAnnotationRotateAngle Rotate { get; set; }
        public PdfDictionary Dictionary { get; } = new PdfDictionary();
        public PdfPageBase Page { get; internal set; }

        private PdfAppearance appearance;
        public PdfAppearance Appearance { get => appearance ??= new PdfAppearance(this); set => appearance = value; }

        private PdfPopupAnnotationCollection comments;
        public PdfPopupAnnotationCollection Comments => comments ??= CreateComments();
        internal virtual PdfPopupAnnotationCollection CreateComments() => new PdfPopupAnnotationCollection();

        /// <summary>Whether an appearance stream is to be generated when saving.</summary>
        internal bool AppearanceRequested { get; private set; }
        public void SetAppearance(bool value) { AppearanceRequested = value; }

        /// <summary>Custom key/value pairs stored in the annotation dictionary.</summary>
        internal Dictionary<string, string> CustomValues { get; } = new();
        public void SetValues(string key, string value) { CustomValues[key] = value; }

        /// <summary>The object number this annotation was read from, or 0 when it is new.</summary>
        internal int ObjectNumber { get; set; }
        internal int Generation { get; set; }
    }

    public partial class PdfSquareAnnotation : PdfAnnotation
    {
        public PdfSquareAnnotation(RectangleF bounds) : base(bounds) { }
        internal override string SubType => "Square";
    }

    public partial class PdfRectangleAnnotation : PdfSquareAnnotation
    {
        public PdfRectangleAnnotation(RectangleF bounds) : base(bounds) { }
    }

    public partial class PdfCircleAnnotation : PdfAnnotation
    {
        public PdfCircleAnnotation(RectangleF bounds) : base(bounds) { }
        internal override string SubType => "Circle";
    }

    public partial class PdfEllipseAnnotation : PdfCircleAnnotation
    {
        public PdfEllipseAnnotation(RectangleF bounds) : base(bounds) { }
    }

    public partial class PdfLineAnnotation : PdfAnnotation
    {
        public PdfLineAnnotation(RectangleF bounds) : base(bounds) { }
        public PdfLineAnnotation(int[] linePoints) { LinePoints = linePoints; }
        internal override string SubType => "Line";
        /// <summary>x1, y1, x2, y2 in PDF page space (bottom-left origin).</summary>
        public int[] LinePoints { get; set; } = Array.Empty<int>();
        public PdfLineEndingStyle BeginLineStyle { get; set; }
        public PdfLineEndingStyle EndLineStyle { get; set; }
        public PdfLineBorder lineBorder { get => LineBorder; set => LineBorder = value; }
    }

    public partial class PdfPolygonAnnotation : PdfAnnotation
    {
        public PdfPolygonAnnotation(int[] points, string text) { PolygonPoints = points; Text = text; }
        internal override string SubType => "Polygon";
        /// <summary>x, y pairs in PDF page space (bottom-left origin).</summary>
        public int[] PolygonPoints { get; set; }
    }

    public partial class PdfPolyLineAnnotation : PdfAnnotation
    {
        public PdfPolyLineAnnotation(int[] points, string text) { PolylinePoints = points; Text = text; }
        internal override string SubType => "PolyLine";
        /// <summary>x, y pairs in PDF page space (bottom-left origin).</summary>
        public int[] PolylinePoints { get; set; }
    }

    public partial class PdfInkAnnotation : PdfAnnotation
    {
        public PdfInkAnnotation() { }
        public PdfInkAnnotation(RectangleF bounds, List<float> points) : base(bounds) { InkPointsCollection.Add(points); }
        internal override string SubType => "Ink";
        /// <summary>Each stroke as x, y pairs in PDF page space (bottom-left origin).</summary>
        public List<List<float>> InkPointsCollection { get; set; } = new();
        public int BorderWidth { get => Border.BorderWidth; set => Border.BorderWidth = value; }
        public float BorderLineWidth { get => Border.Width; set => Border.Width = value; }
    }

    public partial class PdfRubberStampAnnotation : PdfAnnotation
    {
        public PdfRubberStampAnnotation() { }
        public PdfRubberStampAnnotation(RectangleF bounds) : base(bounds) { }
        internal override string SubType => "Stamp";
        public PdfRubberStampAnnotationIcon Icon { get; set; } = PdfRubberStampAnnotationIcon.Draft;
    }

    public partial class PdfTextMarkupAnnotation : PdfAnnotation
    {
        public PdfTextMarkupAnnotation() { }
        public PdfTextMarkupAnnotation(RectangleF bounds) : base(bounds) { }
        internal override string SubType => TextMarkupAnnotationType.ToString();
        public PdfTextMarkupAnnotationType TextMarkupAnnotationType { get; set; }
        public PdfColor TextMarkupColor { get => Color; set => Color = value; }
        /// <summary>One rectangle per marked line, in points from the page's top-left corner.</summary>
        public List<RectangleF> BoundsCollection { get; set; } = new();
    }

    public partial class PdfPopupAnnotation : PdfAnnotation
    {
        public PdfPopupAnnotation() { }
        public PdfPopupAnnotation(RectangleF bounds) : base(bounds) { }
        public PdfPopupAnnotation(RectangleF bounds, string text) : base(bounds) { Text = text; }
        internal override string SubType => "Text";
        public PdfPopupIcon Icon { get; set; } = PdfPopupIcon.Note;
        public bool Open { get; set; }
    }

    public partial class PdfFreeTextAnnotation : PdfAnnotation
    {
        public PdfFreeTextAnnotation(RectangleF bounds) : base(bounds) { }
        internal override string SubType => "FreeText";
        public string MarkupText { get => Text; set => Text = value; }
        public PdfFont Font { get; set; } = new PdfStandardFont(PdfFontFamily.Helvetica, 10);
        public PdfColor BorderColor { get; set; }
        public PdfColor TextMarkupColor { get; set; }
        public float BorderWidth { get => Border.Width; set => Border.Width = value; }
    }

    /// <summary>An annotation of a kind the viewer does not edit (kept as it is when saving).</summary>
    public partial class PdfLoadedAnnotation : PdfAnnotation
    {
        internal PdfLoadedAnnotation(string subType) { this.subType = subType; }
        private readonly string subType;
        internal override string SubType => subType;
        internal override PdfPopupAnnotationCollection CreateComments() => new PdfLoadedPopupAnnotationCollection();
        public new PdfLoadedPopupAnnotationCollection Comments => (PdfLoadedPopupAnnotationCollection)base.Comments;
        /// <summary>The dictionary read from the file; an annotation of a kind not modelled here is written back as it was.</summary>
        internal UglyToad.PdfPig.Tokens.DictionaryToken Original { get; set; }
    }

    public partial class PdfLoadedStyledAnnotation : PdfLoadedAnnotation
    {
        internal PdfLoadedStyledAnnotation(string subType) : base(subType) { }
    }

    public partial class PdfLoadedSquareAnnotation : PdfLoadedStyledAnnotation { internal PdfLoadedSquareAnnotation() : base("Square") { } }
    public partial class PdfLoadedRectangleAnnotation : PdfLoadedStyledAnnotation { internal PdfLoadedRectangleAnnotation() : base("Square") { } }
    public partial class PdfLoadedCircleAnnotation : PdfLoadedStyledAnnotation { internal PdfLoadedCircleAnnotation() : base("Circle") { } }
    public partial class PdfLoadedEllipseAnnotation : PdfLoadedStyledAnnotation { internal PdfLoadedEllipseAnnotation() : base("Circle") { } }

    public partial class PdfLoadedLineAnnotation : PdfLoadedStyledAnnotation
    {
        internal PdfLoadedLineAnnotation() : base("Line") { }
        public int[] LinePoints { get; set; } = Array.Empty<int>();
        public PdfLineEndingStyle BeginLineStyle { get; set; }
        public PdfLineEndingStyle EndLineStyle { get; set; }
    }

    public partial class PdfLoadedPolygonAnnotation : PdfLoadedStyledAnnotation
    {
        internal PdfLoadedPolygonAnnotation() : base("Polygon") { }
        public int[] PolygonPoints { get; set; } = Array.Empty<int>();
    }

    public partial class PdfLoadedPolyLineAnnotation : PdfLoadedStyledAnnotation
    {
        internal PdfLoadedPolyLineAnnotation() : base("PolyLine") { }
        public int[] PolylinePoints { get; set; } = Array.Empty<int>();
    }

    public partial class PdfLoadedInkAnnotation : PdfLoadedStyledAnnotation
    {
        internal PdfLoadedInkAnnotation() : base("Ink") { }
        public List<List<float>> InkPointsCollection { get; set; } = new();
        public int BorderWidth { get => Border.BorderWidth; set => Border.BorderWidth = value; }
        public float BorderLineWidth { get => Border.Width; set => Border.Width = value; }
    }

    public partial class PdfLoadedRubberStampAnnotation : PdfLoadedStyledAnnotation
    {
        internal PdfLoadedRubberStampAnnotation() : base("Stamp") { }
        public PdfRubberStampAnnotationIcon Icon { get; set; } = PdfRubberStampAnnotationIcon.Draft;
    }

    public partial class PdfLoadedTextMarkupAnnotation : PdfLoadedStyledAnnotation
    {
        internal PdfLoadedTextMarkupAnnotation(string subType) : base(subType)
        {
            TextMarkupAnnotationType = Enum.TryParse(subType, true, out PdfTextMarkupAnnotationType t) ? t : PdfTextMarkupAnnotationType.Highlight;
        }
        internal override string SubType => TextMarkupAnnotationType.ToString();
        public PdfTextMarkupAnnotationType TextMarkupAnnotationType { get; set; }
        public PdfColor TextMarkupColor { get => Color; set => Color = value; }
        public List<RectangleF> BoundsCollection { get; set; } = new();
    }

    public partial class PdfLoadedPopupAnnotation : PdfLoadedStyledAnnotation
    {
        internal PdfLoadedPopupAnnotation() : base("Text") { }
        public PdfPopupIcon Icon { get; set; } = PdfPopupIcon.Note;
        public bool Open { get; set; }
    }

    public partial class PdfLoadedFreeTextAnnotation : PdfLoadedStyledAnnotation
    {
        internal PdfLoadedFreeTextAnnotation() : base("FreeText") { }
        public string MarkupText { get => Text; set => Text = value; }
        public PdfFont Font { get; set; } = new PdfStandardFont(PdfFontFamily.Helvetica, 10);
        public PdfColor BorderColor { get; set; }
        public PdfColor TextMarkupColor { get; set; }
        public float BorderWidth { get => Border.Width; set => Border.Width = value; }
    }

    /// <summary>The annotations of one page, in page order.</summary>
    public partial class PdfAnnotationCollection : List<PdfAnnotation>
    {
        internal PdfAnnotationCollection(PdfPageBase page) { this.page = page; }
        private readonly PdfPageBase page;
        /// <summary>Set when an annotation was added, removed or reordered since the page was read.</summary>
        internal bool Changed { get; set; }
        /// <summary>Adds an annotation the page does not hold yet (saving again passes the same one back).</summary>
        public new void Add(PdfAnnotation annotation) { if (Contains(annotation)) return; annotation.Page = page; base.Add(annotation); Changed = true; }
        public new void Insert(int index, PdfAnnotation annotation) { annotation.Page = page; base.Insert(index, annotation); Changed = true; }
        public new bool Remove(PdfAnnotation annotation) { Changed = true; return base.Remove(annotation); }
        public new void RemoveAt(int index) { Changed = true; base.RemoveAt(index); }
        public new void Clear() { Changed = true; base.Clear(); }
        internal void AddLoaded(PdfAnnotation annotation) { annotation.Page = page; base.Add(annotation); }
    }

    /// <summary>A link that opens a web address.</summary>
    public partial class PdfLoadedUriAnnotation : PdfLoadedAnnotation
    {
        public PdfLoadedUriAnnotation() : base("Link") { }
        public string Uri { get; set; }
    }

    /// <summary>A link that goes to a place in the document.</summary>
    public partial class PdfLoadedDocumentLinkAnnotation : PdfLoadedAnnotation
    {
        public PdfLoadedDocumentLinkAnnotation() : base("Link") { }
        public PdfDestination Destination { get; set; }
    }

    public partial class PdfDestination
    {
        public PdfDestination(PdfPageBase page) { Page = page; }
        public PdfDestination(PdfPageBase page, PointF location) { Page = page; Location = location; }
        public PdfPageBase Page { get; set; }
        public int PageIndex { get; internal set; }
        public PointF Location { get; set; }
        public float Zoom { get; set; }
    }

    public partial class PdfNamedDestination
    {
        public PdfNamedDestination(string title) { Title = title; }
        public string Title { get; set; }
        public PdfDestination Destination { get; set; }
    }

    public abstract partial class PdfAction { }

    public partial class PdfGoToAction : PdfAction
    {
        public PdfGoToAction(PdfDestination destination) { Destination = destination; }
        public PdfDestination Destination { get; set; }
    }

    public partial class PdfUriAction : PdfAction
    {
        public PdfUriAction(string uri) { Uri = uri; }
        public string Uri { get; set; }
    }

    /// <summary>A node of the document outline; the root holds the top-level bookmarks.</summary>
    public partial class PdfBookmarkBase : IEnumerable<PdfBookmark>
    {
        internal List<PdfBookmark> Items { get; } = new();
        public int Count => Items.Count;
        public PdfBookmark this[int index] => Items[index];
        public IEnumerator<PdfBookmark> GetEnumerator() => Items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class PdfBookmark : PdfBookmarkBase
    {
        internal PdfBookmark(string title) { Title = title; }
        public string Title { get; set; }
        public PdfDestination Destination { get; set; }
        public PdfNamedDestination NamedDestination { get; set; }
        public PdfColor Color { get; set; }
        public bool IsExpanded { get; set; }
    }
}

namespace Syncfusion.Pdf.Primitives
{
    /// <summary>Extra keys written into an annotation dictionary.</summary>
    public partial class PdfDictionary
    {
        internal Dictionary<string, object> Items { get; } = new();
        public bool ContainsKey(string key) => Items.ContainsKey(key);
        public void SetBoolean(string key, bool value) { Items[key] = value; }
        public void SetNumber(string key, float value) { Items[key] = value; }
        public void SetString(string key, string value) { Items[key] = value; }
        public void SetName(string key, string value) { Items[key] = new PdfName(value); }
        public object this[string key] { get => Items.TryGetValue(key, out var v) ? v : null; set => Items[key] = value; }
    }

    public partial class PdfName
    {
        public PdfName(string value) { Value = value; }
        public string Value { get; }
        public override string ToString() => Value;
    }
}

// Stand-in for the vendor's PDF object model: type declarations (members in the other files of this folder).
namespace Syncfusion.Pdf
{
    public enum PdfPageRotateAngle { RotateAngle0 = 0, RotateAngle90 = 1, RotateAngle180 = 2, RotateAngle270 = 3 }
    public partial class PdfDocument { }
    public abstract partial class PdfPageBase { }
    public partial class PdfPage : PdfPageBase { }
    public partial class PdfLoadedPage : PdfPageBase { }
}
namespace Syncfusion.Pdf.Parsing
{
    [Flags] public enum TextSearchOptions { None = 0, MatchCase = 1, WholeWords = 2 }
    public partial class PdfLoadedDocument { }
    public partial class PdfLoadedField { }
    public partial class PdfLoadedTextBoxField : PdfLoadedField { }
    public partial class PdfLoadedCheckBoxField : PdfLoadedField { }
    public partial class PdfLoadedRadioButtonListField : PdfLoadedField { }
    public partial class PdfLoadedComboBoxField : PdfLoadedField { }
    public partial class PdfLoadedListBoxField : PdfLoadedField { }
    public partial class PdfLoadedButtonField : PdfLoadedField { }
    public partial class PdfLoadedSignatureField : PdfLoadedField { }
    public partial class PdfLoadedFieldItem { }
    public partial class PdfLoadedTexBoxItem : PdfLoadedFieldItem { }
    public partial class PdfLoadedCheckBoxItem : PdfLoadedFieldItem { }
    public partial class PdfLoadedRadioButtonItem : PdfLoadedFieldItem { }
    public partial class PdfLoadedComboBoxItem : PdfLoadedFieldItem { }
    public partial class PdfLoadedButtonItem : PdfLoadedFieldItem { }
    public partial class PdfLoadedSignatureItem : PdfLoadedFieldItem { }
    public partial class PdfLoadedListFieldItem { }
}
namespace Syncfusion.Pdf.Interactive
{
    [Flags] public enum PdfAnnotationFlags { Default = 0, Invisible = 1, Hidden = 2, Print = 4, NoZoom = 8, NoRotate = 16, NoView = 32, ReadOnly = 64, Locked = 128, ToggleNoView = 256 }
    public enum PdfFormFieldVisibility { Visible, Hidden, VisibleNotPrintable, HiddenPrintable }
    public enum PdfRubberStampAnnotationIcon { Approved, AsIs, Confidential, Departmental, Draft, Experimental, Expired, Final, ForComment, ForPublicRelease, InformationOnly, NotApproved, NotForPublicRelease, Sold, TopSecret, Completed, Void, PreliminaryResults }
    public enum PdfAnnotationRotateAngle { RotateAngle0 = 0, RotateAngle90 = 1, RotateAngle180 = 2, RotateAngle270 = 3 }
    public enum PdfTextMarkupAnnotationType { Highlight, Underline, StrikeOut, Squiggly }
    public enum PdfLineEndingStyle { None, Square, Circle, Diamond, OpenArrow, ClosedArrow, Butt, ROpenArrow, RClosedArrow, Slash }
    public enum PdfPopupIcon { Note, Comment, Help, Insert, Key, NewParagraph, Paragraph }
    public enum PdfBorderStyle { Solid, Dashed, Beveled, Inset, Underline, Dot }
    public abstract partial class PdfAnnotation { }
    public partial class PdfSquareAnnotation : PdfAnnotation { }
    public partial class PdfCircleAnnotation : PdfAnnotation { }
    public partial class PdfLineAnnotation : PdfAnnotation { }
    public partial class PdfPolygonAnnotation : PdfAnnotation { }
    public partial class PdfPolyLineAnnotation : PdfAnnotation { }
    public partial class PdfInkAnnotation : PdfAnnotation { }
    public partial class PdfRubberStampAnnotation : PdfAnnotation { }
    public partial class PdfTextMarkupAnnotation : PdfAnnotation { }
    public partial class PdfPopupAnnotation : PdfAnnotation { }
    public partial class PdfFreeTextAnnotation : PdfAnnotation { }
    public partial class PdfLoadedAnnotation : PdfAnnotation { }
    public partial class PdfLoadedStyledAnnotation : PdfLoadedAnnotation { }
    public partial class PdfLoadedSquareAnnotation : PdfLoadedStyledAnnotation { }
    public partial class PdfLoadedRectangleAnnotation : PdfLoadedStyledAnnotation { }
    public partial class PdfLoadedCircleAnnotation : PdfLoadedStyledAnnotation { }
    public partial class PdfLoadedEllipseAnnotation : PdfLoadedStyledAnnotation { }
    public partial class PdfLoadedLineAnnotation : PdfLoadedStyledAnnotation { }
    public partial class PdfLoadedPolygonAnnotation : PdfLoadedStyledAnnotation { }
    public partial class PdfLoadedPolyLineAnnotation : PdfLoadedStyledAnnotation { }
    public partial class PdfLoadedInkAnnotation : PdfLoadedStyledAnnotation { }
    public partial class PdfLoadedRubberStampAnnotation : PdfLoadedStyledAnnotation { }
    public partial class PdfLoadedTextMarkupAnnotation : PdfLoadedStyledAnnotation { }
    public partial class PdfLoadedPopupAnnotation : PdfLoadedStyledAnnotation { }
    public partial class PdfLoadedFreeTextAnnotation : PdfLoadedStyledAnnotation { }
    public partial class PdfPopupAnnotationCollection { }
    public partial class PdfLoadedPopupAnnotationCollection { }
    public partial class PdfBorderEffect { }
    public partial class PdfBookmarkBase { }
    public partial class PdfBookmark : PdfBookmarkBase { }
    public partial class PdfDestination { }
    public partial class PdfAction { }
    public partial class PdfGoToAction : PdfAction { }
}
namespace Syncfusion.Pdf.Graphics
{
    public enum PdfFontFamily { Helvetica, Courier, TimesRoman, Symbol, ZapfDingbats }
    [Flags] public enum PdfFontStyle { Regular = 0, Bold = 1, Italic = 2, Underline = 4, Strikeout = 8 }
    public enum PdfTextAlignment { Left, Center, Right, Justify }
    public partial struct PdfColor { }
    public abstract partial class PdfBrush { }
    public partial class PdfSolidBrush : PdfBrush { }
    public abstract partial class PdfFont { }
    public partial class PdfStandardFont : PdfFont { }
    public partial class PdfGraphics { }
    public partial class PdfTemplate { }
    public partial class PdfBitmap { }
}
namespace Syncfusion.Pdf.Primitives
{
    public partial class PdfDictionary { }
}
namespace Syncfusion.Pdf.Redaction
{
    public partial class PdfRedaction { }
    public partial class PdfRedactionResult { }
}
namespace Syncfusion.Pdf.Navigation { internal static class NavigationNamespace { } }
namespace Syncfusion.Pdf.Annotations { internal static class AnnotationsNamespace { } }
namespace Syncfusion.Pdf.Security { internal static class SecurityNamespace { } }
namespace Syncfusion.Compression { internal static class CompressionNamespace { } }
namespace Syncfusion.PdfViewerCore
{
    public partial class AnnotationModel { }
    public partial class SearchResult { }
    public enum ColorSpace { RGB, CMYK, GrayScale }
}

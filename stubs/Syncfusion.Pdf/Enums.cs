// Stand-in for the vendor's PDF library: enumerations named by the viewer's callers.
namespace Syncfusion.Pdf
{
    public enum PdfPageRotateAngle { RotateAngle0 = 0, RotateAngle90 = 1, RotateAngle180 = 2, RotateAngle270 = 3 }
}

namespace Syncfusion.Pdf.Parsing
{
    [Flags]
    public enum TextSearchOptions { None = 0, MatchCase = 1, WholeWords = 2 }
}

namespace Syncfusion.Pdf.Interactive
{
    [Flags]
    public enum PdfAnnotationFlags { Default = 0, Invisible = 1, Hidden = 2, Print = 4, NoZoom = 8, NoRotate = 16, NoView = 32, ReadOnly = 64, Locked = 128, ToggleNoView = 256 }
    public enum PdfFormFieldVisibility { Visible, Hidden, VisibleNotPrintable, HiddenPrintable }
    public enum PdfRubberStampAnnotationIcon { Approved, AsIs, Confidential, Departmental, Draft, Experimental, Expired, Final, ForComment, ForPublicRelease, NotApproved, NotForPublicRelease, Sold, TopSecret, Completed, Void, InformationOnly, PreliminaryResults }
    public enum PdfAnnotationRotateAngle { RotateAngle0 = 0, RotateAngle90 = 1, RotateAngle180 = 2, RotateAngle270 = 3 }
    public enum PdfTextMarkupAnnotationType { Highlight, Underline, StrikeOut, Squiggly }
    public enum PdfLineEndingStyle { None, Square, Circle, Diamond, OpenArrow, ClosedArrow, Butt, ROpenArrow, RClosedArrow, Slash }
    public enum PdfPopupIcon { Note, Comment, Help, Insert, Key, NewParagraph, Paragraph }
    public enum PdfBorderStyle { Solid, Dashed, Beveled, Inset, Underline, Dot }
    public enum PdfCheckBoxStyle { Check, Circle, Cross, Diamond, Square, Star }
}

namespace Syncfusion.Pdf.Graphics
{
    public enum PdfFontFamily { Helvetica, Courier, TimesRoman, Symbol, ZapfDingbats }
    [Flags]
    public enum PdfFontStyle { Regular = 0, Bold = 1, Italic = 2, Underline = 4, Strikeout = 8 }
    public enum PdfTextAlignment { Left, Center, Right, Justify }
}

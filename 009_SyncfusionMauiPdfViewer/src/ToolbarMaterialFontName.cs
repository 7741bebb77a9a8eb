/*
 * Holds static strings, each holding an icon-font glyph, so toolbar code can set a label's text to
 * a glyph by name. Most values are single private-use characters written as escapes. The fields
 * are static but not readonly, and some are private to the class.
 */
namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Defines the name of the Material font icons
    /// </summary>
    internal sealed class ToolbarMaterialFontName
    {
        /// <summary>
        /// Holds the same character as Brush further down, so both names yield the same glyph.
        /// </summary>
        private static string ViewCurrent = "\ue754";
        internal static string ColorPicker = "\ue767";
        /// <summary>
        /// Shares its value with Notes.
        /// </summary>
        internal static string StickyNoteIcons = "\ue775";
        internal static string Delete = "\ue70f";
        internal static string TextMarkup = "\ue72e";
        internal static string Highlight = "\ue760";
        internal static string Underline = "\ue762";
        internal static string StrikeThrough = "\ue763";
        internal static string Squiggly = "\ue765";
        internal static string FreeText = "\ue788";
        internal static string Ink = "\ue766";
        internal static string Shape = "\ue73b";
        internal static string Line = "\ue73d";
        internal static string Arrow = "\ue73c";
        internal static string Rectangle = "\ue73e";
        internal static string Square = "\ue731";
        /// <summary>
        /// Shares its value with FreeTextSquare.
        /// </summary>
        internal static string Circle = "\ue73f";
        internal static string Polygon = "\ue789";
        internal static string Polyline = "\ue786";
        internal static string Cloud = "\ue783";
        internal static string Eraser = "\ue764";
        internal static string Signature = "\ue737";
        internal static string Stamp = "\ue761";
        private static string StampPalette = "\ue72d";
        internal static string Close = "\ue70b";
        internal static string Undo = "\ue744";
        internal static string Redo = "\ue745";
        private static string Edit = "\ue75f";
        /// <summary>
        /// Shares its value with Fill.
        /// </summary>
        internal static string Annotation = "\ue710";
        internal static string Search = "\ue715";
        internal static string Bookmark = "\ue72c";
        internal static string Print = "\ue77f";
        private static string Download = "\ue713";
        private static string CloudDownload = "\ue714";
        /// <summary>
        /// Unlike the others, this value is a plain word rather than a single escaped character.
        /// </summary>
        private static string PageSize = "Size";
        private static string ViewPdfText = "\ue77d";
        private static string PdfResource = "\ue738";
        internal static string PreviousPage = "\ue708";
        internal static string NextPage = "\ue705";
        internal static string RightArrow = "\ue706";
        private static string LeftArrow = "\ue707";
        internal static string Plus = "\ue70d";
        private static string ZoomOut = "\ue76d";
        /// <summary>
        /// ContinuousPage and SinglePage correspond by name to the PageLayoutMode members
        /// Continuous and Single.
        /// </summary>
        internal static string ContinuousPage = "\ue796";
        internal static string SinglePage = "\ue798";
        private static string TwoPageView = "\ue799";
        internal static string MoreOption = "\ue759";
        private static string Brush = "\ue754";
        private static string Draw = "\ue755";
        private static string Fill = "\ue710";
        private static string OpacityValue = "\ue73a";
        internal static string Thickness = "\ue74e";
        private static string FreeTextSquare = "\ue73f";
        /// <summary>
        /// Insert, Comment, Key, Help, Paragraph and NewParagraph match StickyNoteIcon member
        /// names; Notes reuses the value of StickyNoteIcons.
        /// </summary>
        internal static string Notes = "\ue775";
        internal static string Insert = "\ue779";
        internal static string Comment = "\ue711";
        internal static string Key = "\ue777";
        internal static string Help = "\ue778";
        internal static string Paragraph = "\ue776";
        internal static string NewParagraph = "\ue77a";
        internal static string PageSettings = "\ue795";
        private static string Documentsettings = "\ue77b";
        private static string PageOrientation = "\ue77c";
        private static string FullScreen = "\ue79f";
        /// <summary>
        /// FitToPage and FitToWidth match the names of ZoomMode members.
        /// </summary>
        internal static string FitToPage = "\ue79d";
        internal static string FitToWidth = "\ue79b";
        private static string More = "\ue7d2";
        internal static string CircleCheck = "\ue78b";
        internal static string PageRedact = "\ue7d3";
        internal static string EditProperties = "\ue7d4";
        internal static string PageEdit = "\ue7d5";
        internal static string AreaRedact = "\ue7d8";
        internal static string TextRedact = "\ue7d9";
    }
}

/*
 * Holds fixed layout numbers for the viewer's toolbars, menus, list views, dialogs and panels.
 * They are heights, widths, margins and an icon size, kept as static fields that other code reads
 * by name. The values are MAUI device-independent sizes, not pixels.
 */
namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The fields are static but neither const nor readonly. Any code in the assembly can assign
    /// them at runtime, and every later reader sees the new value.
    /// </summary>
    internal static class ToolbarConstants
    {
        internal static double BottomToolbarHeight = 64;
        internal static double MoreOptionToolbarWidth = 177;
        internal static double MoreOptionToolbarTopMargin = 52;
        internal static double StampListViewToolbarWidth = 196;
        internal static double StampListViewLabelWidth = 168;
        internal static double ListViewToolbarTopMargin = 105;
        /// <summary>
        /// Height and top margin have a separate value for each device form named in the field: 349
        /// and 21 for mobile, 398 and 30 for tablet.
        /// </summary>
        internal static double StampTabViewHeightMobile = 349;
        internal static double StampTabViewHeightTablet = 398;
        internal static double StampTabViewTopMarginMobile = 21;
        internal static double StampTabViewTopMarginTablet = 30;
        internal static double StampTabBarHeight = 48;
        internal static double MatchCaseMenuWidth = 155;
        internal static double MatchCaseMenuHeight = 56;
        internal static double SearchDialogWidth = 437;
        internal static double TopToolbarDesktopHeight = 57;
        internal static double StampListViewHeightDesktop = 196;
        internal static double StampListViewItemHeightDesktop = 196;
        internal static double SignatureViewWidthDesktop = 230;
        internal static double ListViewWidthDesktop = 176;
        internal static double ListViewWidthMobile = 184;
        internal static double ColorPickerDesktop = 316;
        internal static double FontSizeListView = 88;
        internal static double StampListViewHeightMobilePortrait = 260;
        internal static double StickyNoteIconListView = 177;
        internal static double OutlineLabelWidthRequest = 284;
        internal static double SearchDialogLabelWidthRequest = 304;
        internal static double SignaturePadDialogWidthRequest = 280;
        internal static double IntegratedSignatureViewlabelWidthRequest = 270;
        internal static double SignatureSwipeViewLabelWidthRequest = 230;
        internal static double PageListViewLabelItemsWidthRequest = 126;
        internal static double StickyNoteIconListViewLabelItemsWidthRequest = 127;
        internal static double ViewModeOptionsLabelItemsWidthRequest = 147;
        internal static double ViewModeOptionsListViewWidth = 205;
        internal static double ShapeAnnotationListViewLabelItemsWidthRequest = 120;
        internal static double TextMarkupAnnotationListViewLabelItemsWidthRequest = 120;
        internal static double ToolBarButtonIconLabelWidthRequest=143;
        /// <summary>
        /// IconSize is an int, unlike the doubles around it. It converts implicitly when used where
        /// a double is expected.
        /// </summary>
        internal static int IconSize = 40;
        /// <summary>
        /// The default width of 324 lies between the minimum 200 and maximum 500 given next.
        /// Changing any one of the three should keep that order.
        /// </summary>
        internal static double CommentsPanelWidth = 324;
        internal static double CommentsPanelMinWidth = 200;
        internal static double CommentsPanelMaxWidth = 500;


    }
}

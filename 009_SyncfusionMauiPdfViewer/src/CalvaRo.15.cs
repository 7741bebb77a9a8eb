using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Text;
using Microsoft.Maui.Primitives;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core.Carousel;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.SignaturePad;
using Syncfusion.Maui.PdfViewer.Licensing;
using Syncfusion.Maui.PdfViewer.Resources;
using Syncfusion.Maui.Themes;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.PdfViewer.Helpers;
using Syncfusion.Maui.PdfViewer.ContextMenu;

#if ANDROID
using Android.Runtime;
using System.Runtime.Versioning;
#elif IOS || MACCATALYST
using Syncfusion.Maui.PdfViewer.Internal;
#else
using Syncfusion.Maui.PdfViewer.Platform;
#endif

#if IOS || MACCATALYST
using CustomKeyboardNav;
#endif

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// A control to display/view and edit PDF documents.
    /// </summary>
    public sealed partial class CalvaRo : SfView, ITouchListener, IThemeElement
    {
        /// <summary>
        /// Identifies the <see cref="AllowEditFormFields"/> property of the <see cref="CalvaRo"/>.
        /// </summary>
        internal static readonly BindableProperty AllowEditFormFieldsProperty = BindableProperty.Create(nameof(AllowEditFormFields), typeof(bool), typeof(CalvaRo), true, BindingMode.OneWay, propertyChanged: OnAllowEditFormFieldsChanged);

        /// <summary>
        /// Identifies the <see cref="AllowDoubleTapZoom"/> property for Desktop.
        /// </summary>
        public static readonly BindableProperty AllowDoubleTapZoomProperty =
             BindableProperty.Create(nameof(AllowDoubleTapZoom), typeof(bool), typeof(CalvaRo), true, BindingMode.OneWay, propertyChanged: OnAllowDoubleTapZoomChanged);

        /// <summary>
        /// Identifies the <see cref="AnnotationMode"/> property for Desktop.
        /// </summary>
        [SuppressMessage("AOT", "IL3050:RequiresDynamicCode", Justification = "BindableProperty.Create is safe and has a RequiresDynamicCode attribute")]
        [UnconditionalSuppressMessage("AssemblyLoadTrimming", "IL2026:RequiresUnreferencedCode", Justification = "BindableProperty.Create is safe and has a RequiresUnreferencedCode attribute")]
        public static readonly BindableProperty AnnotationModeProperty =
             BindableProperty.Create(nameof(AnnotationMode), typeof(AnnotationMode), typeof(CalvaRo), AnnotationMode.None, BindingMode.OneWay, propertyChanged: OnAnnotationModeChanged);

        /// <summary>
        /// Identifies the <see cref="DocumentSource"/> property of the PDF Viewer for Desktop.
        /// </summary>
        public static readonly BindableProperty DocumentSourceProperty =
             BindableProperty.Create(nameof(DocumentSource), typeof(object), typeof(CalvaRo), null, BindingMode.OneWay, propertyChanged: OnDocumentSourceChanged);

        /// <summary>
        /// Identifies the <see cref="ExtentHeight"/> property of the PDF Viewer for Desktop.
        /// </summary>
        public static readonly BindableProperty ExtentHeightProperty =
             BindableProperty.Create(nameof(ExtentHeight), typeof(double), typeof(CalvaRo), 0.0, BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="ExtentWidth"/> property of the PDF Viewer for Desktop.
        /// </summary>
        public static readonly BindableProperty ExtentWidthProperty =
             BindableProperty.Create(nameof(ExtentWidth), typeof(double), typeof(CalvaRo), 0.0, BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="HorizontalOffset"/> property of the PDF Viewer for Desktop.
        /// </summary>
        public static readonly BindableProperty HorizontalOffsetProperty =
             BindableProperty.Create(nameof(HorizontalOffset), typeof(double?), typeof(CalvaRo), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="VerticalOffset"/> property of the PDF Viewer for Desktop.
        /// </summary>
        public static readonly BindableProperty VerticalOffsetProperty =
             BindableProperty.Create(nameof(VerticalOffset), typeof(double?), typeof(CalvaRo), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="EnableDocumentLinkNavigation"/> property of the PDF Viewer for Desktop.
        /// </summary>
        public static readonly BindableProperty EnableDocumentLinkNavigationProperty =
             BindableProperty.Create(nameof(EnableDocumentLinkNavigation), typeof(bool), typeof(CalvaRo), true, BindingMode.OneWay, propertyChanged: OnEnableDocumentLinkAnnotationPropertyChanged);

        /// <summary>
        /// Identifies the <see cref="EnableHyperlinkNavigation"/> property of the PDF Viewer for Desktop.
        /// </summary>
        public static readonly BindableProperty EnableHyperlinkNavigationProperty =
             BindableProperty.Create(nameof(EnableHyperlinkNavigation), typeof(bool), typeof(CalvaRo), true, BindingMode.OneWay, propertyChanged: OnEnableHyperlinkNavigationPropertyChanged);

        /// <summary>
        /// Identifies the <see cref="EnableTextSelection"/> property of the PDF Viewer for Desktop.
        /// </summary>
        public static readonly BindableProperty EnableTextSelectionProperty =
             BindableProperty.Create(nameof(EnableTextSelection), typeof(bool), typeof(CalvaRo), true, BindingMode.OneWay, propertyChanged: OnEnableTextSelectionPropertyChanged);

        /// <summary>
        ///  Identify the <see cref="TextSearchSettings"/> property of the PDF Viewer for Desktop.
        /// </summary>
        public static readonly BindableProperty TextSearchSettingsProperty =
             BindableProperty.Create(nameof(TextSearchSettings), typeof(TextSearchSettings), typeof(CalvaRo), new TextSearchSettings(), BindingMode.OneWay);

        /// <summary>
        /// Identify the <see cref="TextSelectionSettings"/> property of the PDF Viewer for Desktop.
        /// </summary>
        public static readonly BindableProperty TextSelectionSettingsProperty =
             BindableProperty.Create(nameof(TextSelectionSettings), typeof(TextSelectionSettings), typeof(CalvaRo), new TextSelectionSettings(), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="OverscanCount"/> property for Desktop.
        /// </summary>
        public static readonly BindableProperty OverscanCountProperty =
             BindableProperty.Create(nameof(OverscanCount), typeof(int), typeof(CalvaRo), 1, BindingMode.OneWay, propertyChanged: OnOverscanCountChanged);

        /// <summary>
        /// Identifies the <see cref="PageCount"/> property for Desktop.
        /// </summary>
        public static readonly BindableProperty PageCountProperty =
     BindableProperty.Create(nameof(PageCount), typeof(int), typeof(CalvaRo), 0, BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="PageLayoutMode"/> property for Desktop.
        /// </summary>
        public static readonly BindableProperty PageLayoutModeProperty = BindableProperty.Create(
                nameof(PageLayoutMode), typeof(PageLayoutMode), typeof(CalvaRo), PageLayoutMode.Continuous, BindingMode.OneWay, propertyChanged: OnPageLayoutModeChanged);

        /// <summary>
        /// Identifies the <see cref="PageNumber"/> property for Desktop.
        /// </summary>
        public static readonly BindableProperty PageNumberProperty =
     BindableProperty.Create(nameof(PageNumber), typeof(int), typeof(CalvaRo), 0, BindingMode.OneWay, propertyChanged: OnPageNumberChanged);

        /// <summary>
        /// Identifies the <see cref="PersistZoomOnPageChange"/> property for Desktop.
        /// </summary>
        public static readonly BindableProperty PersistZoomOnPageChangeProperty =
     BindableProperty.Create(nameof(PersistZoomOnPageChange), typeof(bool), typeof(CalvaRo), false, BindingMode.OneWay, propertyChanged: OnPersistZoomOnPageChanged);

        [Obsolete]
        public static readonly BindableProperty PrintSettingsProperty =
             BindableProperty.Create(nameof(PrintSettings), typeof(PrintSettings), typeof(CalvaRo), new PrintSettings() { PrintQuality = PrintQuality.Default }, BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="RedactionMode"/> property for Desktop.
        /// </summary>
        [SuppressMessage("AOT", "IL3050:RequiresDynamicCode", Justification = "BindableProperty.Create is safe and has a RequiresDynamicCode attribute")]
        [UnconditionalSuppressMessage("AssemblyLoadTrimming", "IL2026:RequiresUnreferencedCode", Justification = "BindableProperty.Create is safe and has a RequiresUnreferencedCode attribute")]
        public static readonly BindableProperty RedactionModeProperty =
             BindableProperty.Create(nameof(RedactionMode), typeof(RedactionMode), typeof(CalvaRo), RedactionMode.None, BindingMode.OneWay, propertyChanged: OnRedactionModeChanged);

        /// <summary>
        /// Identifies the <see cref="ShowScrollHead"/> property of the PDF Viewer for Desktop.
        /// </summary>
        public static readonly BindableProperty ShowScrollHeadProperty =
             BindableProperty.Create(nameof(ShowScrollHead), typeof(bool), typeof(CalvaRo), true, BindingMode.OneWay, propertyChanged: OnShowScrollHeadPropertyChanged);

        /// <summary>
        /// Identifies the <see cref="ShowToolbars"/> property of the PDF Viewer for Desktop.
        /// </summary>
        [SuppressMessage("AOT", "IL3050:RequiresDynamicCode", Justification = "BindableProperty.Create is safe and has a RequiresDynamicCode attribute")]
        [UnconditionalSuppressMessage("AssemblyLoadTrimming", "IL2026:RequiresUnreferencedCode", Justification = "BindableProperty.Create is safe and has a RequiresUnreferencedCode attribute")]
        public static readonly BindableProperty ShowToolbarsProperty =
             BindableProperty.Create(nameof(ShowToolbars), typeof(bool), typeof(CalvaRo), true, BindingMode.TwoWay, propertyChanged: ShowToolbarsPropertyChanged);

        /// <summary>
        /// Identifies the <see cref="ZoomFactor"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ZoomFactorProperty = BindableProperty.Create(nameof(ZoomFactor), typeof(double), typeof(CalvaRo), 1.0, BindingMode.OneWay, coerceValue: CoerceZoom, propertyChanged: OnZoomChanged);

        /// <summary>
        /// Identifies the <see cref="MinZoomFactor"/> bindable property.
        /// </summary>
        public static readonly BindableProperty MinZoomFactorProperty = BindableProperty.Create(nameof(MinZoomFactor), typeof(double), typeof(CalvaRo), 0.25, BindingMode.OneWay, coerceValue: CoerceMinZoom, propertyChanged: OnMinZoomChanged);

        /// <summary>
        /// Identifies the <see cref="MaxZoomFactor"/> bindable property.
        /// </summary>
        public static readonly BindableProperty MaxZoomFactorProperty = BindableProperty.Create(nameof(MaxZoomFactor), typeof(double?), typeof(CalvaRo), 4.0, BindingMode.OneWay, coerceValue: CoerceMaxZoom, propertyChanged: OnMaxZoomChanged);

        /// <summary>
        /// Identifies the <see cref="ZoomMode"/> property for Desktop.
        /// </summary>
        public static readonly BindableProperty ZoomModeProperty =
             BindableProperty.Create(nameof(ZoomMode), typeof(ZoomMode), typeof(CalvaRo), ZoomMode.Default, BindingMode.OneWay, propertyChanged: OnZoomModeChanged);

        /// <summary>
        /// Identifies the <see cref="EnableLiquidGlassEffect"/> property of the PDF Viewer.
        /// </summary>
        internal static readonly BindableProperty EnableLiquidGlassEffectProperty =
             BindableProperty.Create(nameof(EnableLiquidGlassEffect), typeof(bool), typeof(CalvaRo), false, BindingMode.TwoWay, propertyChanged: OnIsLiquidGlassEffectEnabledChanged);

        /// <summary>
        /// Identifies the <see cref="IsOutlineViewVisible"/> property of the PDF Viewer for Mobile platform.
        /// </summary>
        internal static readonly BindableProperty IsOutlineViewVisibleProperty =
             BindableProperty.Create(nameof(IsOutlineViewVisible), typeof(bool), typeof(CalvaRo), false, BindingMode.TwoWay, propertyChanged: OnIsOutlineViewVisibleChanged);

        /// <summary>
        /// Identifies the <see cref="IsCommentsPanelVisible"/> property for Mobile platform.
        /// </summary>
        internal static readonly BindableProperty IsCommentsPanelVisibleProperty =
             BindableProperty.Create(nameof(IsCommentsPanelVisible), typeof(bool), typeof(CalvaRo), false, BindingMode.TwoWay, propertyChanged: OnIsCommentsPanelVisibleChanged);

        /// <summary>
        /// Identifies the <see cref="ToastBackgroundColor"/> property for Desktop.
        /// </summary>
        public static readonly BindableProperty ToastBackgroundColorProperty =
             BindableProperty.Create(nameof(ToastBackgroundColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#313033"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="ToastTextColor"/> property for Desktop.
        /// </summary>
        public static readonly BindableProperty ToastTextColorProperty =
             BindableProperty.Create(nameof(ToastTextColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#F4EFF4"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="MobileToolbarBackgroundColor"/> property for Mobile platform.
        /// </summary>
        public static readonly BindableProperty MobileToolbarBackgroundColorProperty =
             BindableProperty.Create(nameof(MobileToolbarBackgroundColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#F7F2FB"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="MobileToolbarIconIsPressedColor"/> property for Mobile platform.
        /// </summary>
        public static readonly BindableProperty MobileToolbarIconIsPressedColorProperty =
             BindableProperty.Create(nameof(MobileToolbarIconIsPressedColor), typeof(Color), typeof(CalvaRo), Color.FromRgba(73, 69, 79, 31), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="MobileToolbarIconIsHoveredColor"/> property for Mobile platform.
        /// </summary>
        public static readonly BindableProperty MobileToolbarIconIsHoveredColorProperty =
             BindableProperty.Create(nameof(MobileToolbarIconIsHoveredColor), typeof(Color), typeof(CalvaRo), Color.FromRgba(73, 69, 79, 20), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="ControlBackgroundColor"/> property for Desktop.
        /// </summary>
        public static readonly BindableProperty ControlBackgroundColorProperty =
             BindableProperty.Create(nameof(ControlBackgroundColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#FFE7E0EC"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="ToolbarDesktopBackgroundColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty ToolbarDesktopBackgroundColorProperty =
             BindableProperty.Create(nameof(ToolbarDesktopBackgroundColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#F7F2FB"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="ToolbarDesktopTextColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty ToolbarDesktopTextColorProperty =
             BindableProperty.Create(nameof(ToolbarDesktopTextColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="ToolbarBorderColor"/> property.
        /// </summary>
        public static readonly BindableProperty ToolbarBorderColorProperty =
             BindableProperty.Create(nameof(ToolbarBorderColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#CAC4D0"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="MobileSearchBusyIndicatorColor"/> property for Mobile platform.
        /// </summary>
        public static readonly BindableProperty MobileSearchBusyIndicatorColorProperty =
             BindableProperty.Create(nameof(MobileSearchBusyIndicatorColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#6750A4"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="MobileSeparatorColor"/> property for Mobile platform.
        /// </summary>
        public static readonly BindableProperty MobileSeparatorColorProperty =
             BindableProperty.Create(nameof(MobileSeparatorColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#CAC4D0"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="MobileToolbarTextColor"/> property for Mobile platform.
        /// </summary>
        public static readonly BindableProperty MobileToolbarTextColorProperty =
             BindableProperty.Create(nameof(MobileToolbarTextColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="MobileToolbarSliderActiveFillColor"/> property for Mobile platform.
        /// </summary>
        public static readonly BindableProperty MobileToolbarSliderActiveFillColorProperty =
             BindableProperty.Create(nameof(MobileToolbarSliderActiveFillColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#6750A4"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="MobileToolbarSliderInActiveFillColor"/> property for Mobile platform.
        /// </summary>
        public static readonly BindableProperty MobileToolbarSliderInActiveFillColorProperty =
             BindableProperty.Create(nameof(MobileToolbarSliderInActiveFillColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#1F000000"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="MobileToolbarSliderThumbStyleColor"/> property for Mobile platform.
        /// </summary>
        public static readonly BindableProperty MobileToolbarSliderThumbStyleColorProperty =
             BindableProperty.Create(nameof(MobileToolbarSliderThumbStyleColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#6750A4"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="PageLayoutModeSelectionColor"/> property of the PDF Viewer for Mobile platform.
        /// </summary>
        public static readonly BindableProperty PageLayoutModeSelectionColorProperty =
             BindableProperty.Create(nameof(PageLayoutModeSelectionColor), typeof(Color), typeof(CalvaRo), Color.FromRgba(73, 69, 79, 31), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="ScrollableIndicatorColor"/> property for Mobile platform.
        /// </summary>
        public static readonly BindableProperty ScrollableIndicatorColorProperty =
             BindableProperty.Create(nameof(ScrollableIndicatorColor), typeof(Color), typeof(CalvaRo), Color.FromRgba(247, 242, 251, 255), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="CalvaRo.DesktopToolbarStrokeSliderInActiveFillColor"/> property for
        /// Desktop platform.
        /// </summary>
        public static readonly BindableProperty DesktopToolbarStrokeSliderInActiveFillColorProperty =
             BindableProperty.Create(nameof(DesktopToolbarStrokeSliderInActiveFillColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#1F000000"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="CalvaRo.DesktopToolbarStrokeSliderActiveFillColor"/> property for
        /// Desktop platform.
        /// </summary>
        public static readonly BindableProperty DesktopToolbarStrokeSliderActiveFillColorProperty =
             BindableProperty.Create(nameof(DesktopToolbarStrokeSliderActiveFillColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#6750A4"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="CalvaRo.DesktopToolbarStrokeSliderThumbStyleColor"/> property for
        /// Desktop platform.
        /// </summary>
        public static readonly BindableProperty DesktopToolbarStrokeSliderThumbStyleColorProperty =
             BindableProperty.Create(nameof(DesktopToolbarStrokeSliderThumbStyleColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#6750A4"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="CalvaRo.DesktopToolbarStrokeSliderThumbOverlayStyleColor"/> property for
        /// Desktop platform.
        /// </summary>
        public static readonly BindableProperty DesktopToolbarStrokeSliderThumbOverlayStyleColorProperty =
             BindableProperty.Create(nameof(DesktopToolbarStrokeSliderThumbOverlayStyleColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#DFD8F7"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="DesktopToolbarIconIsPressedColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty DesktopToolbarIconIsPressedColorProperty =
             BindableProperty.Create(nameof(DesktopToolbarIconIsPressedColor), typeof(Color), typeof(CalvaRo), Color.FromRgba(73, 69, 79, 31), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="DesktopToolbarIconIsHoveredColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty DesktopToolbarIconIsHoveredColorProperty =
             BindableProperty.Create(nameof(DesktopToolbarIconIsHoveredColor), typeof(Color), typeof(CalvaRo), Color.FromRgba(73, 69, 79, 20), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="PrimaryToolbarViewDesktopEntryViewBackgroundColor"/> property for
        /// Desktop platform.
        /// </summary>
        public static readonly BindableProperty PrimaryToolbarViewDesktopEntryViewBackgroundColorProperty =
             BindableProperty.Create(nameof(PrimaryToolbarViewDesktopEntryViewBackgroundColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#F7F2FB"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="PrimaryToolbarViewDesktopEntryViewTextColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty PrimaryToolbarViewDesktopEntryViewTextColorProperty =
             BindableProperty.Create(nameof(PrimaryToolbarViewDesktopEntryViewTextColor), typeof(Color), typeof(CalvaRo), Color.FromArgb(PrimaryForegroundColor), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="PrimaryToolbarViewDesktopEntryViewFocusedColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty PrimaryToolbarViewDesktopEntryViewFocusedColorProperty =
             BindableProperty.Create(nameof(PrimaryToolbarViewDesktopEntryViewFocusedColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#6750A4"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="PrimaryToolbarViewDesktopEntryViewUnFocusedColor"/> property for
        /// Desktop platform.
        /// </summary>
        public static readonly BindableProperty PrimaryToolbarViewDesktopEntryViewUnFocusedColorProperty =
             BindableProperty.Create(nameof(PrimaryToolbarViewDesktopEntryViewUnFocusedColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="PrimaryToolbarViewDesktopSeparatorColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty PrimaryToolbarViewDesktopSeparatorColorProperty =
             BindableProperty.Create(nameof(PrimaryToolbarViewDesktopSeparatorColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#CAC4D0"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="StampContextMenuSeparatorColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty StampContextMenuSeparatorColorProperty =
             BindableProperty.Create(nameof(StampContextMenuSeparatorColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#CAC4D0"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="PrimaryToolbarViewEntryViewStrokeColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty PrimaryToolbarViewEntryViewStrokeColorProperty =
             BindableProperty.Create(nameof(PrimaryToolbarViewEntryViewStrokeColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="ViewModeOptionBackgroundColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty ViewModeOptionBackgroundColorProperty =
             BindableProperty.Create(nameof(ViewModeOptionBackgroundColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#EEE8F4"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="ViewModeOptionTextColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty ViewModeOptionTextColorProperty =
             BindableProperty.Create(nameof(ViewModeOptionTextColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="ViewModeOptionHoverColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty ViewModeOptionHoverColorProperty =
             BindableProperty.Create(nameof(ViewModeOptionHoverColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#141C1B1F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="ViewModeOptionPressedColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty ViewModeOptionPressedColorProperty =
             BindableProperty.Create(nameof(ViewModeOptionPressedColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#1C1B1F1F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="TextMarkupAnnotationListViewBackgroundColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty TextMarkupAnnotationListViewBackgroundColorProperty =
             BindableProperty.Create(nameof(TextMarkupAnnotationListViewBackgroundColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#EEE8F4"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="TextMarkupAnnotationListViewTextColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty TextMarkupAnnotationListViewTextColorProperty =
             BindableProperty.Create(nameof(TextMarkupAnnotationListViewTextColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="TextMarkupAnnotationListViewHoverColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty TextMarkupAnnotationListViewHoverColorProperty =
             BindableProperty.Create(nameof(TextMarkupAnnotationListViewHoverColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#141C1B1F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="TextMarkupAnnotationListViewPressedColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty TextMarkupAnnotationListViewPressedColorProperty =
             BindableProperty.Create(nameof(TextMarkupAnnotationListViewPressedColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#EADDFF"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="ShapeAnnotationListViewBackgroundColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty ShapeAnnotationListViewBackgroundColorProperty =
             BindableProperty.Create(nameof(ShapeAnnotationListViewBackgroundColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#EEE8F4"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="ShapeAnnotationListViewTextColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty ShapeAnnotationListViewTextColorProperty =
             BindableProperty.Create(nameof(ShapeAnnotationListViewTextColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="ShapeAnnotationListViewHoverColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty ShapeAnnotationListViewHoverColorProperty =
             BindableProperty.Create(nameof(ShapeAnnotationListViewHoverColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#141C1B1F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="ShapeAnnotationListViewPressedColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty ShapeAnnotationListViewPressedColorProperty =
             BindableProperty.Create(nameof(ShapeAnnotationListViewPressedColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#EADDFF"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="PageSizeListViewBackgroundColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty PageSizeListViewBackgroundColorProperty =
             BindableProperty.Create(nameof(PageSizeListViewBackgroundColor), typeof(Color), typeof(PageSizeListView), Color.FromArgb("#EEE8F4"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="PageSizeListViewTextColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty PageSizeListViewTextColorProperty =
             BindableProperty.Create(nameof(PageSizeListViewTextColor), typeof(Color), typeof(PageSizeListView), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="PageSizeListViewHoverColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty PageSizeListViewHoverColorProperty =
             BindableProperty.Create(nameof(PageSizeListViewHoverColor), typeof(Color), typeof(PageSizeListView), Color.FromArgb("#141C1B1F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="PageSizeListViewPressedColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty PageSizeListViewPressedColorProperty =
             BindableProperty.Create(nameof(PageSizeListViewPressedColor), typeof(Color), typeof(PageSizeListView), Color.FromArgb("#EADDFF"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="StickyNoteIconListViewBackgroundColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty StickyNoteIconListViewBackgroundColorProperty =
             BindableProperty.Create(nameof(StickyNoteIconListViewBackgroundColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#EEE8F4"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="StickyNoteIconListViewTextColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty StickyNoteIconListViewTextColorProperty =
             BindableProperty.Create(nameof(StickyNoteIconListViewTextColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="StickyNoteIconListViewHoverColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty StickyNoteIconListViewHoverColorProperty =
             BindableProperty.Create(nameof(StickyNoteIconListViewHoverColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#141C1B1F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="StickyNoteIconListViewPressedColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty StickyNoteIconListViewPressedColorProperty =
             BindableProperty.Create(nameof(StickyNoteIconListViewPressedColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#EADDFF"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="StampContextMenuIsHoveredColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty StampContextMenuIsHoveredColorProperty =
             BindableProperty.Create(nameof(StampContextMenuIsHoveredColor), typeof(Color), typeof(CalvaRo), Color.FromRgba(73, 69, 79, 20), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="StampContextMenuBackgroundColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty StampContextMenuBackgroundColorProperty =
             BindableProperty.Create(nameof(StampContextMenuBackgroundColor), typeof(Color), typeof(CalvaRo), Color.FromArgb("#EEE8F4"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="StampContextMenuIsPressedColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty StampContextMenuIsPressedColorProperty =
             BindableProperty.Create(nameof(StampContextMenuIsPressedColor), typeof(Color), typeof(CalvaRo), Color.FromRgba(73, 69, 79, 31), BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="TooltipBackground"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty TooltipBackgroundProperty =
             BindableProperty.Create(nameof(TooltipBackground), typeof(Color), typeof(CalvaRo), Colors.Black, BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="TooltipTextColor"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty TooltipTextColorProperty =
             BindableProperty.Create(nameof(TooltipTextColor), typeof(Color), typeof(CalvaRo), Colors.White, BindingMode.OneWay);

        /// <summary>
        /// Identifies the <see cref="TooltipTextSize"/> property for Desktop platform.
        /// </summary>
        public static readonly BindableProperty TooltipTextSizeProperty =
             BindableProperty.Create(nameof(TooltipTextSize), typeof(double), typeof(CalvaRo), 12d, BindingMode.OneWay);
    }
}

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
        public static readonly BindableProperty MaxZoomFactorProperty = BindableProperty.Create(nameof(MaxZoomFactor), typeof(double), typeof(CalvaRo), 4.0, BindingMode.OneWay, coerceValue: CoerceMaxZoom, propertyChanged: OnMaxZoomChanged);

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

        // The theme colour properties stand once, in CalvaRo.cs.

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

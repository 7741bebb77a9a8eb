/*
 * Holds the state and start-up of the PDF viewer control: private theme color bindable properties,
 * internal handles to the document, scroll, toolbar, dialog, palette and redaction views for the
 * mobile and desktop layouts, and private fields for managers, pending requests and UI flags. The
 * constructor builds the component tree, validates the license, initializes the default
 * localization resource, registers the control as its own touch listener and creates the
 * annotations loader. When the control loses its platform handler, the HandlerChanged subscription
 * dispatches CleanupResources, which calls a fixed sequence of cleanup steps, starting with the
 * annotations loader. The loader's events are detached before it is disposed, and its
 * initialization flag is cleared together with the reference so the two stay in step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Threading;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Annotations;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Themes;
using Syncfusion.Maui.Toolbar;
using Syncfusion.Pdf.Primitives;
using Syncfusion.Maui.Buttons;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a control that is used to display a PDF document.
    /// </summary>
    /// <remarks>
    /// Configurations are defined in the CalvaRo as properties and events. All the properties in CalvaRo are dependency properties that supports binding and styling.
    /// </remarks>
    public sealed partial class CalvaRo : SfView, ITouchListener, IThemeElement
    {
        #region Bindable properties

        /// <summary>
        /// Every color property in this region is registered as a Color owned by CalvaRo with a
        /// Transparent default. All but the last one pass a null change callback, so assigning them
        /// runs no code of their own; a new value only matters where some code reads the property.
        /// </summary>
        private static readonly BindableProperty ControlBackgroundColorProperty = BindableProperty.Create(
            nameof(ControlBackgroundColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        /// <summary>
        /// Because the default is Transparent, a view that reads this color before a theme or style
        /// assigns one draws nothing visible with it.
        /// </summary>
        private static readonly BindableProperty ToolbarDesktopBackgroundColorProperty = BindableProperty.Create(
            nameof(ToolbarDesktopBackgroundColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty ToolbarDesktopTextColorProperty = BindableProperty.Create(
            nameof(ToolbarDesktopTextColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty ToolbarBorderColorProperty = BindableProperty.Create(
            nameof(ToolbarBorderColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty PrimaryToolbarViewDesktopEntryViewBackgroundColorProperty = BindableProperty.Create(
            nameof(PrimaryToolbarViewDesktopEntryViewBackgroundColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty PrimaryToolbarViewDesktopEntryViewTextColorProperty = BindableProperty.Create(
            nameof(PrimaryToolbarViewDesktopEntryViewTextColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty PrimaryToolbarViewDesktopEntryViewFocusedColorProperty = BindableProperty.Create(
            nameof(PrimaryToolbarViewDesktopEntryViewFocusedColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty PrimaryToolbarViewDesktopEntryViewUnFocusedColorProperty = BindableProperty.Create(
            nameof(PrimaryToolbarViewDesktopEntryViewUnFocusedColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty PrimaryToolbarViewDesktopSeparatorColorProperty = BindableProperty.Create(
            nameof(PrimaryToolbarViewDesktopSeparatorColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        /// <summary>
        /// The stamp context menu colors are split across this separator entry and the background,
        /// pressed and hovered entries further down; all four share the same Transparent default
        /// and have no change callback.
        /// </summary>
        private static readonly BindableProperty StampContextMenuSeparatorColorProperty = BindableProperty.Create(
            nameof(StampContextMenuSeparatorColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty PrimaryToolbarViewEntryViewStrokeColorProperty = BindableProperty.Create(
            nameof(PrimaryToolbarViewEntryViewStrokeColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        /// <summary>
        /// The view-mode option, text-markup list, shape list, page-size list and sticky-note icon
        /// list entries each come as a set of background, text, hover and pressed colors, all
        /// starting Transparent.
        /// </summary>
        private static readonly BindableProperty ViewModeOptionBackgroundColorProperty = BindableProperty.Create(
            nameof(ViewModeOptionBackgroundColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty ViewModeOptionTextColorProperty = BindableProperty.Create(
            nameof(ViewModeOptionTextColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty ViewModeOptionHoverColorProperty = BindableProperty.Create(
            nameof(ViewModeOptionHoverColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty ViewModeOptionPressedColorProperty = BindableProperty.Create(
            nameof(ViewModeOptionPressedColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty TextMarkupAnnotationListViewBackgroundColorProperty = BindableProperty.Create(
            nameof(TextMarkupAnnotationListViewBackgroundColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty TextMarkupAnnotationListViewTextColorProperty = BindableProperty.Create(
            nameof(TextMarkupAnnotationListViewTextColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty TextMarkupAnnotationListViewHoverColorProperty = BindableProperty.Create(
            nameof(TextMarkupAnnotationListViewHoverColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty TextMarkupAnnotationListViewPressedColorProperty = BindableProperty.Create(
            nameof(TextMarkupAnnotationListViewPressedColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty ShapeAnnotationListViewBackgroundColorProperty = BindableProperty.Create(
            nameof(ShapeAnnotationListViewBackgroundColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty ShapeAnnotationListViewTextColorProperty = BindableProperty.Create(
            nameof(ShapeAnnotationListViewTextColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty ShapeAnnotationListViewHoverColorProperty = BindableProperty.Create(
            nameof(ShapeAnnotationListViewHoverColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty ShapeAnnotationListViewPressedColorProperty = BindableProperty.Create(
            nameof(ShapeAnnotationListViewPressedColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        /// <summary>
        /// The desktop stroke slider colors cover the active and inactive fill and the thumb and
        /// thumb overlay; as with the rest, nothing here reacts when they change.
        /// </summary>
        private static readonly BindableProperty DesktopToolbarStrokeSliderActiveFillColorProperty = BindableProperty.Create(
            nameof(DesktopToolbarStrokeSliderActiveFillColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty DesktopToolbarStrokeSliderInActiveFillColorProperty = BindableProperty.Create(
            nameof(DesktopToolbarStrokeSliderInActiveFillColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty DesktopToolbarStrokeSliderThumbStyleColorProperty = BindableProperty.Create(
            nameof(DesktopToolbarStrokeSliderThumbStyleColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty DesktopToolbarStrokeSliderThumbOverlayStyleColorProperty = BindableProperty.Create(
            nameof(DesktopToolbarStrokeSliderThumbOverlayStyleColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty DesktopToolbarIconIsPressedColorProperty = BindableProperty.Create(
            nameof(DesktopToolbarIconIsPressedColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty DesktopToolbarIconIsHoveredColorProperty = BindableProperty.Create(
            nameof(DesktopToolbarIconIsHoveredColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty StampContextMenuBackgroundColorProperty = BindableProperty.Create(
            nameof(StampContextMenuBackgroundColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty StampContextMenuIsPressedColorProperty = BindableProperty.Create(
            nameof(StampContextMenuIsPressedColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty StampContextMenuIsHoveredColorProperty = BindableProperty.Create(
            nameof(StampContextMenuIsHoveredColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty PageSizeListViewBackgroundColorProperty = BindableProperty.Create(
            nameof(PageSizeListViewBackgroundColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty PageSizeListViewTextColorProperty = BindableProperty.Create(
            nameof(PageSizeListViewTextColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty PageSizeListViewHoverColorProperty = BindableProperty.Create(
            nameof(PageSizeListViewHoverColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty PageSizeListViewPressedColorProperty = BindableProperty.Create(
            nameof(PageSizeListViewPressedColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty StickyNoteIconListViewBackgroundColorProperty = BindableProperty.Create(
            nameof(StickyNoteIconListViewBackgroundColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty StickyNoteIconListViewTextColorProperty = BindableProperty.Create(
            nameof(StickyNoteIconListViewTextColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty StickyNoteIconListViewHoverColorProperty = BindableProperty.Create(
            nameof(StickyNoteIconListViewHoverColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty StickyNoteIconListViewPressedColorProperty = BindableProperty.Create(
            nameof(StickyNoteIconListViewPressedColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        /// <summary>
        /// The mobile toolbar colors mirror several desktop ones, pressed and hovered icon states
        /// among them, but are registered as separate properties, so setting one layout's color
        /// leaves the other layout's color at its own value.
        /// </summary>
        private static readonly BindableProperty MobileToolbarIconIsPressedColorProperty = BindableProperty.Create(
            nameof(MobileToolbarIconIsPressedColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty MobileToolbarIconIsHoveredColorProperty = BindableProperty.Create(
            nameof(MobileToolbarIconIsHoveredColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty MobileToolbarBackgroundColorProperty = BindableProperty.Create(
            nameof(MobileToolbarBackgroundColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty MobileSearchBusyIndicatorColorProperty = BindableProperty.Create(
            nameof(MobileSearchBusyIndicatorColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty MobileSeparatorColorProperty = BindableProperty.Create(
            nameof(MobileSeparatorColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);      

        private static readonly BindableProperty ToastBackgroundColorProperty = BindableProperty.Create(
            nameof(ToastBackgroundColorProperty), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty ToastTextColorProperty = BindableProperty.Create(
            nameof(ToastTextColorProperty), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty MobileToolbarTextColorProperty = BindableProperty.Create(
            nameof(MobileToolbarTextColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty MobileToolbarSliderActiveFillColorProperty = BindableProperty.Create(
            nameof(MobileToolbarSliderActiveFillColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty MobileToolbarSliderInActiveFillColorProperty = BindableProperty.Create(
            nameof(MobileToolbarSliderInActiveFillColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty MobileToolbarSliderThumbStyleColorProperty = BindableProperty.Create(
            nameof(MobileToolbarSliderThumbStyleColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        private static readonly BindableProperty PageLayoutModeSelectionColorProperty = BindableProperty.Create(
            nameof(PageLayoutModeSelectionColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: null);

        /// <summary>
        /// This is the only registration here that supplies a change callback, so each change of
        /// the scrollable indicator color runs ScrollableIndicatorColor_PropertyChanged.
        /// BindableProperty calls it only when the new value differs from the stored one, so
        /// assigning Transparent to a fresh control does not run it.
        /// </summary>
        private static readonly BindableProperty ScrollableIndicatorColorProperty = BindableProperty.Create(
            nameof(ScrollableIndicatorColor), typeof(Color), typeof(CalvaRo), Colors.Transparent, propertyChanged: ScrollableIndicatorColor_PropertyChanged);

        // The viewer's public bindable properties stand once, in CalvaRo.BindableProperties.cs (their callbacks are in CalvaRo.PropertyHandlers.cs).

        #endregion Bindable properties

        #region properties
        internal SfInteractiveScrollViewExt? ScrollView { get; set; }

		/// <summary>
		/// Nullable handles like this one start null and are only filled once the matching view is
		/// built, so every reader has to allow for null.
		/// </summary>
		internal BusyIndicator? LoadingIndicator { get; set; }
        internal PdfDocumentView? DocumentView
        {
            get; set;
        }
        internal OutlineView? OutlineView
        {
            get; set;
        }
        internal CommentsPanel? CommentsPanel
        {
            get; set;
        }

        internal Grid? ToolbarGridView { get; set; }
        /// <summary>
        /// Read by ScrollViewGridDesktop_SizeChanged, which passes it the desktop scroll
        /// container's new width and height; while it is null, those size changes are dropped.
        /// </summary>
        internal SinglePageViewContainer? SinglePageViewContainer { get; set; }

        internal StandardStamps? CreatedCustomStamp { get; set; }

        /// <summary>
        /// Starts false, so until some code sets it no zoom mode change is treated as in progress.
        /// </summary>
        internal bool IsZoomModeChanging { get; set; } = false;
        /// <summary>
        /// This hides a base member of the same name. It must be read through an CalvaRo
        /// reference to get this value.
        /// </summary>
        internal new bool IsSinglePageScrollViewInitializing { get; set; } = false;

        /// <summary>
        /// Gets or sets the end indicator of the scrollable view.
        /// </summary>
        internal Grid? ScrollableIndicatorEnd { get; set; }

        /// <summary>
        /// Gets or sets the start indicator of the scrollable view.
        /// </summary>
        internal Grid? ScrollableIndicatorStart { get; set; }

        /// <summary>
        /// The mobile layout has its own top and bottom toolbars, scroll container and grids, kept
        /// apart from the desktop ones declared further down.
        /// </summary>
        internal TopToolbarView? TopToolbarMobile { get; set; }

        internal BottomToolbarView? BottomToolbarViewMobile { get; set; }

        internal ScrollableViewContainer? ScrollViewGridMobile { get; set; }

        internal Grid? TopToolbarGridViewMobile { get; set; }

        internal Grid? BottomToolbarGridViewMobile { get; set; }
        #endregion

        #region Vriables

        /// <summary>
        /// Declared nullable but starts as FlattenOptions.None rather than null, so readers see
        /// None until something assigns another value or null.
        /// </summary>
        private FlattenOptions? flattenOptions = FlattenOptions.None;
        /// <summary>
        /// Starts at 1, the unscaled zoom factor.
        /// </summary>
        private double preserveZoom = 1;
        /// <summary>
        /// Starts true, so before any page navigation has run the flag already reads as completed.
        /// </summary>
        private bool isDispatcherCompletedInGotoPage = true;
        /// <summary>
        /// These three request fields start null; the nullable types let them hold no value at all,
        /// which stays distinct from a zoom of 0, the point (0, 0) or page 0.
        /// </summary>
        private double? m_zoomToRequest = null;
        private Point? m_scrollToRequest = null;
        private int? m_goToPageRequest = null;
        /// <summary>
        /// The managers below start null and are not created in the constructor, so any use before
        /// they are assigned must check for null.
        /// </summary>
        private ViewportManager? m_viewportManager;
        private PdfDocumentManager? m_documentManager;
        private TextSearchManager? m_textSearchManager;
        private TextInfoManager? m_textInfoManager;
        /// <summary>
        /// Created at the end of the constructor and set back to null by CleanupAnnotationsLoader
        /// after it is disposed; isAnnotationLoaderInitialized is cleared at the same time.
        /// </summary>
        private AnnotationsLoader? annotationsLoader;
		/// <summary>
		/// Starts false through default, the zero value for bool.
		/// </summary>
		private bool m_isDocumentLoaded = default;
		private StickyNoteAnnotation? focusedStickyNote;
        private bool m_isControlLoaded;
        /// <summary>
        /// A nullable bool that starts true, so it can hold true, false or null as three distinct
        /// states.
        /// </summary>
        private bool? m_allowDoubleTapZoomRequest = true;
        private ChangeTracker? changeTracker;
        /// <summary>
        /// Initialized to an empty list at declaration, so adding or counting needs no null check.
        /// </summary>
        private List<InkAnnotation> BackUpAnnotations = new();

        private PasswordRequestedEventArgs? m_passwordRequestedEventArgs = null;
        private KeyboardGestureManager? m_keyboardGestureManager = null;
        /// <summary>
        /// Starts null rather than 0, leaving room for a density value that has not yet been read.
        /// </summary>
        private double? m_density = null;
        private string m_password;
        /// <summary>
        /// Null until a source is created; nothing in the constructor creates one.
        /// </summary>
        private CancellationTokenSource? m_cancellationTokenSource;
        private ObservableCollection<OutlineElement> documentOutline;
        /// <summary>
        /// This view model and the selected-annotations list are created with the control, so both
        /// exist from construction onward.
        /// </summary>
        private SecondaryAnnotationToolbarViewModel SecondaryAnnotationToolbarViewModel = new SecondaryAnnotationToolbarViewModel();
        private List<Annotation> SelectedAnnotationsList = new();
        /// <summary>
        /// Three-state flag that starts null, so it can tell an unset value apart from an explicit
        /// true or false.
        /// </summary>
        private bool? m_isAsynchronousLoadRequest = null;

        private InkEraserView? eraserPointer;
        private bool eraserPressed;
        /// <summary>
        /// Seeded in the constructor from DeviceDisplay.MainDisplayInfo.Orientation, so the first
        /// later reading of the orientation has a value to compare against.
        /// </summary>
        private DisplayOrientation previousDeviceOrientation;
        private FreeTextAnnotation? freeText;
        private Border? toast;
        private Label? toastText;
        /// <summary>
        /// Unlike the fields around it this one is internal, so other code in the assembly can read
        /// or replace the previous toolbar directly.
        /// </summary>
        internal SfToolbar? previousToolbar;
        private bool modificationMade;
        private PrintService? printService;
        private SignatureViewOverlay? signatureViewOverlay;
        /// <summary>
        /// A non-nullable enum with no initializer, so it starts at the enum's zero member.
        /// </summary>
        private PageLayoutMode m_pageLayoutModeRequest;
        /// <summary>
        /// Also an internal field rather than a property, open to direct assignment from within the
        /// assembly.
        /// </summary>
        internal ToolbarToolTipSettings? TooltipSettings;
        private bool m_newDocumentLoad;
        /// <summary>
        /// Stays false after construction even though the loader is created there;
        /// CleanupAnnotationsLoader sets it back to false when it releases the loader.
        /// </summary>
        private bool isAnnotationLoaderInitialized;
        /// <summary>
        /// Nullable like the other request fields, so null means no count has been recorded.
        /// </summary>
        private int? m_overscanCountRequest;
        private bool pageBufferPerSideModifiedInternal;
        /// <summary>
        /// Six-digit hex color strings; being const, their values are copied into each referencing
        /// call site at compile time.
        /// </summary>
        internal const string PrimaryBackgroundColor = "#F3EDF7";
        internal const string PrimaryForegroundColor = "#1C1B1F";
        private bool toolbarInitialized;
        /// <summary>
        /// The private mobile and desktop view fields from here down back read-only properties
        /// below, so other code reads these views but cannot replace them through those properties.
        /// </summary>
        private MoreOptionToolbarLayout? moreOptionToolbarLayoutViewMobile;
        private Toolbar? moreOptionToolbarViewMobile;
        private MatchCaseToolbar? matchCaseToolbarMobile;
        private MoreOptionToolbarLayout? matchCaseToolbarLayoutMobile;
        private CustomStampDialogMobile? customStampViewDialogMobile;
        private SearchToolbar? searchToolbarViewMobile;
        private SliderToolbarView? sliderToolbarViewMobile;
        private ColorToolbarView? colorToolbarViewMobile;
        private PageCountLabelView? pageCountLabelViewMobile;
        private PageSettingsLayoutView? pageSettingsLayoutViewMobile;
        private ZoomModeView? zoomModeViewMobile;
        private PageLayoutModeToolbar? pageLayoutModeToolbarMobile;
        private ZoomToolbar? zoomToolbarMobile;
        private Border? moreOptionToolbarLayoutViewDesktop;
        private Toolbar? moreOptionToolbarDesktop;
        private FileOperationListView? fileOperationListView;
        private PasswordDialog? passwordDialog;
        private MessageDialog? messageDialog;
        private PageNavigationErrorDialog? pageNavigationErrorMessage;
        private HyperlinkDialog? hyperlinkDialog;
        private ListBoxFormFieldListDialog? listBoxFormFieldListDialog;
        private ComboBoxFormFieldListDialog? comboBoxFormFieldListDialog;
        private FreeTextDialog? freeTextDialog;
        #endregion
       
        /// <summary>
        /// Gets the collection of annotations present in the CalvaRo toolbar.
        /// </summary>
        /// <remarks>
        /// The <see cref="Toolbars"/> property represents the collection of annotations defined within the CalvaRo toolbar.
        /// </remarks>
        public ToolbarCollection Toolbars { get; } = new ToolbarCollection();

        /// <summary>
        /// Gets or sets a value indicating whether to enable the Navigation Dialog.
        /// </summary>        
        public bool EnablePageNavigationDialog { get; set; } = true;

        /// <summary>
        /// Gets or Sets the Annotation settings of PdfViewer.
        /// </summary>
        public AnnotationSettings AnnotationSettings { get; private set; } = new AnnotationSettings();

        internal ViewModeOptions ViewModeOptionsDesktop { get; set; }

        #region MoreOptionToolbarLayout
        /// <summary>
        /// Expression-bodied accessor that returns the backing field on each read, including null
        /// before the field is assigned, even though the declared type is not nullable.
        /// </summary>
        internal MoreOptionToolbarLayout MoreOptionToolbarLayoutViewMobile => this.moreOptionToolbarLayoutViewMobile;
        internal MoreOptionToolbarLayout StampMoreOptionLayoutViewDesktop { get; set; }

        internal ShapeAnnotationsToolbarView? ShapeAnnotationsToolbarViewMobile { get; set; }

        internal StickyNoteIconsToolbarView? StickyNoteIconsViewMobile { get; set; }

        internal RedactionIconsToolbarView? RedactionIconsViewMobile { get; set; }

        internal SecondaryAnnotationToolbarView? FreeTextEditToolbarViewMobile { get; set; }

        internal SecondaryAnnotationToolbarView? InkEditToolbarViewMobile { get; set; }

        internal SecondaryAnnotationToolbarView? EraserEditToolbarViewMobile { get; set; }

        internal SecondaryAnnotationToolbarView? LineEditToolbarViewMobile { get; set; }

        internal SecondaryAnnotationToolbarView? ArrowEditToolbarViewMobile { get; set; }

        internal SecondaryAnnotationToolbarView? RectangleEditToolbarViewMobile { get; set; }

        internal SecondaryAnnotationToolbarView? CircleEditToolbarViewMobile { get; set; }

        internal SecondaryAnnotationToolbarView? PolygonEditToolbarViewMobile { get; set; }

        internal SecondaryAnnotationToolbarView? PolylineEditToolbarViewMobile { get; set; }

        internal SecondaryAnnotationToolbarView? HighlightEditToolbarViewMobile { get; set; }

        internal SecondaryAnnotationToolbarView? StrikeOutEditToolbarViewMobile { get; set; }

        internal SecondaryAnnotationToolbarView? UnderlineEditToolbarViewMobile { get; set; }

        internal SecondaryAnnotationToolbarView? SquigglyEditToolbarViewMobile { get; set; }

        internal SecondaryAnnotationToolbarView? StickyNoteEditToolbarViewMobile { get; set; }

        internal SecondaryAnnotationToolbarView? StampEditToolbarViewMobile { get; set; }

        internal TextMarkupToolbarView? TextMarkupToolbarViewMobile { get; set; }

        /// <summary>
        /// Same pass-through pattern as above; nothing in these accessors creates the view on
        /// demand.
        /// </summary>
        internal Toolbar MoreOptionToolbarViewMobile => this.moreOptionToolbarViewMobile;

        internal MoreOptionToolbarLayout MatchCaseToolbarLayoutMobile => this.matchCaseToolbarLayoutMobile;

        internal StampViewDialog? StampViewDialogMobile { get; set; }

        internal CustomStampDialog? CustomStampViewDialog { get; set; }

        internal CustomStampDialogMobile CustomStampViewDialogMobile => this.customStampViewDialogMobile;

        internal SearchToolbar SearchToolbarViewMobile => this.searchToolbarViewMobile;

        internal SliderToolbarView SliderToolbarViewMobile => this.sliderToolbarViewMobile;

        internal ColorToolbarView ColorToolbarViewMobile => this.colorToolbarViewMobile;

        internal PageSettingsLayoutView PageSettingsLayoutViewMobile => this.pageSettingsLayoutViewMobile;

        internal ZoomModeView ZoomModeViewMobile => this.zoomModeViewMobile;

        /// <summary>
        /// The view-mode and page-size layouts are non-nullable auto-properties with no
        /// initializer, so they hold null until assigned.
        /// </summary>
        internal MoreOptionToolbarLayout ViewModeOptionsLayout { get; set; }
        internal MoreOptionToolbarLayout PageSizeListViewLayout { get; set; }
        internal Grid? PrimaryToolbarGridViewDesktop { get; set; }

        internal PrimaryToolbarViewDesktop? TopToolbarDesktop { get; set; }

        internal Grid? SecondaryToolbarGridViewDesktop { get; set; }

        internal AnnotationsToolbarViewDesktop? AnnotationsToolbarViewDesktop { get; set; }

        internal RedactionToolbarViewDesktop? RedactionToolbarViewDesktop { get; set; }

		internal ScrollableViewContainer? ScrollViewGridDesktop { get; set; }
        /// <summary>
        /// Setter-only property: it writes the private backing field, and since there is no getter,
        /// reads have to use the field itself.
        /// </summary>
        internal Border MoreOptionToolbarLayoutViewDesktop
        {
            set
            {
                this.moreOptionToolbarLayoutViewDesktop = value;
            }
        }
        /// <summary>
        /// The desktop annotation toolbars are all typed as AnnotationsToolbarViewDesktop, one
        /// property for each annotation kind, and each stays null until assigned.
        /// </summary>
        internal AnnotationsToolbarViewDesktop? ShapeAnnotationsToolbarViewDesktop { get; set; }

        internal AnnotationsToolbarViewDesktop? FreeTextSecondaryAnnotationToolbarViewDesktop { get; set; }

        internal AnnotationsToolbarViewDesktop? InkSecondaryAnnotationToolbarViewDesktop { get; set; }

        internal AnnotationsToolbarViewDesktop? EraserSecondaryAnnotationToolbarViewDesktop { get; set; }

        internal AnnotationsToolbarViewDesktop? LineSecondaryAnnotationToolbarViewDesktop { get; set; }

        internal AnnotationsToolbarViewDesktop? ArrowSecondaryAnnotationToolbarViewDesktop { get; set; }

        internal AnnotationsToolbarViewDesktop? RectangleSecondaryAnnotationToolbarViewDesktop { get; set; }

        internal AnnotationsToolbarViewDesktop? CircleSecondaryAnnotationToolbarViewDesktop { get; set; }

        internal AnnotationsToolbarViewDesktop? PolygonSecondaryAnnotationToolbarViewDesktop { get; set; }

        internal AnnotationsToolbarViewDesktop? PolylineSecondaryAnnotationToolbarViewDesktop { get; set; }

        internal AnnotationsToolbarViewDesktop? HighlightAnnotationToolbarViewDesktop { get; set; }

        internal AnnotationsToolbarViewDesktop? StrikeOutAnnotationToolbarViewDesktop { get; set; }

        internal AnnotationsToolbarViewDesktop? UnderlineAnnotationToolbarViewDesktop { get; set; }

        internal AnnotationsToolbarViewDesktop? SquigglyAnnotationToolbarViewDesktop { get; set; }

        internal AnnotationsToolbarViewDesktop? StickyNoteSecondaryAnnotationToolbarViewDesktop { get; set; }

        internal AnnotationsToolbarViewDesktop? StampAnnotationToolbarViewDesktop { get; set; }

        internal AnnotationsToolbarViewDesktop? TextMarkupToolbarViewDesktop { get; set; }
        /// <summary>
        /// Stamp list, context menu and shape list views for the desktop layout; each is null until
        /// built.
        /// </summary>
        internal StampListView? StandardStampListView { get; set; }

        internal CustomStampListView? CustomStampListView { get; set; }

        internal StampContextMenu? StampContextMenu { get; set; }

        internal ShapeAnnotationListView? ShapeAnnotationListView { get; set; }
        internal MoreOptionToolbarLayout? ShapeAnnotationListViewLayout { get; set; }
        internal SearchDialog? SearchDialog { get; set; }

        /// <summary>
        /// The palettes are separate nullable views, so a missing palette shows up as null rather
        /// than as an empty view.
        /// </summary>
        internal ColorPalette? ColorPalette { get; set; }

        internal OpacityPalette? OpacityPalette { get; set; }

        internal FreeTextColorPalette? FreeTextColorPalette { get; set; }

        internal ThicknessPalette? ThicknessPalette { get; set; }

        internal StrokeAndFillColorPalette? StrokeAndFillColorPalette { get; set; }

        #endregion
        #region PullDownViews
        /// <summary>
        /// Pass-through accessor over the private file operation list field, following the same
        /// pattern as the mobile accessors.
        /// </summary>
        internal FileOperationListView FileOperationListView => this.fileOperationListView;
        internal MoreOptionToolbarLayout? StickyNoteIconListViewLayout { get; set; }
        internal StickyNoteIconListView? StickyNoteIconListView { get; set; }

        internal TextMarkupAnnotationListView? TextMarkupAnnotationListView { get; set; }

        internal MoreOptionToolbarLayout? TextMarkupListViewLayout { get; set; }
        internal MoreOptionToolbarLayout? FontSizeListViewLayout { get; set; }
        internal PageSizeListView? PageSizeListView { get; set; }
        internal FontSizeListView? FontSizeListView { get; set; }

        #endregion

        #region Redaction

        /// <summary>
        /// Redaction uses both overlay grids and dialogs, with a separate mobile dialog and layout;
        /// each starts null.
        /// </summary>
        internal MoreOptionToolbarLayout? RedactionLayout { get; set; }

        internal Grid? RedactionOverlay { get; set; }

        internal Grid? RedactionPageDialogOverlay { get; set; }

        internal RedactionDialog? RedactionDialog { get; set; }

        internal RedactionPageDialog? RedactionPageDialog { get; set; }

        internal MoreOptionToolbarLayout? RedactionPageDialogLayout { get; set; }

        internal RedactionDialogMobile? RedactionDialogMobile { get; set; }

        internal Border? RedactionDialogMobileLayout { get; set; }

        #endregion

        #region StickyNote
        /// <summary>
        /// Null until a sticky note dialog is created.
        /// </summary>
        internal StickyNoteDialog? StickyNoteDialog { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CalvaRo"/> class.
        /// </summary>
        public CalvaRo()
        {
            
            // Runs first so the views the rest of the constructor relies on, such as
            // ScrollViewGridDesktop, are built before they are used.
            this.InitializeComponent();
            // Captures the current display orientation so a later orientation reading has a
            // starting value to compare against.
            previousDeviceOrientation = DeviceDisplay.MainDisplayInfo.Orientation;
            // License validation is done once per instance, passing this control, false and the
            // FileFormats platform.
            LicenseHelper.ValidateLicense(this, false, new LicensingPlatform[] { LicensingPlatform.FileFormats });
            // Sets the default localization resource from its base name before any localized text
            // is requested by this control.
            Syncfusion.Maui.Core.Localization.LocalizationResourceAccessor.InitializeDefaultResource("Syncfusion.Maui.PdfViewer.Resources.CalvaRo");
            // Registers the control as its own ITouchListener, so touch input on it reaches its
            // own touch handling.
            this.AddTouchListener(this);
        
            // Subscribe to resizing event
            if (ScrollViewGridDesktop != null)
            {
                // Subscribed only when InitializeComponent left the desktop scroll container
                // non-null; otherwise no resize handling is attached here.
                ScrollViewGridDesktop.SizeChanged += ScrollViewGridDesktop_SizeChanged;
            }
            // Watching HandlerChanged lets the control start cleanup once its platform handler is
            // removed.
            this.HandlerChanged += CalvaRo_HandlerChanged;
            // Created last, after the event hookups; no handlers are attached to the loader here,
            // and isAnnotationLoaderInitialized stays false.
            annotationsLoader = new AnnotationsLoader();
             }

        /// <summary>
        /// Forwards each resize of the desktop scroll container to the single-page container so
        /// that view can use the new width and height.
        /// </summary>
        private void ScrollViewGridDesktop_SizeChanged(object sender, EventArgs e)
        {
            // A null sender is skipped, so no cast or size forwarding happens for it.
            if (sender != null)
            {
                // Direct cast, so a sender that is not a ScrollableViewContainer throws
                // InvalidCastException instead of being ignored.
                var scrollView = (ScrollableViewContainer)sender;
                // The null-conditional call makes this a no-op while SinglePageViewContainer is
                // unset; for a 1024 by 768 container it receives 1024 and 768.
                this.SinglePageViewContainer?.PdfViewerSizeAllocated(scrollView.Width, scrollView.Height);
            }
        }

		/// <summary>
		/// HandlerChanged fires both when a handler is attached and when it is removed; only
		/// removal leads to cleanup.
		/// </summary>
		private void CalvaRo_HandlerChanged(object sender, EventArgs e)
        {
            // A null Handler means the control is no longer connected to a platform view, which is
            // the only case handled here.
            if (this.Handler == null)
            {
                // Cleanup is passed to DispatcherUtils.Dispatch with this control instead of being
                // called directly inside the handler-change callback.
                DispatcherUtils.Dispatch(this, CleanupResources);
            }
        }
       
        /// <summary>
        /// Fixed order: the annotations loader is released first, then managers, views, the scroll
        /// view, toolbars, the mobile and desktop components, list views, the signature overlay,
        /// stamp and outline components, and finally children and variables.
        /// </summary>
        private void CleanupResources()
        {
            // Runs first, so the loader's event handlers are detached before any other part is
            // released.
            CleanupAnnotationsLoader();
            CleanupManagers();
            CleanupViews();
            CleanupScrollView();
            CleanupToolbars();
            CleanupMobileSpecificComponents();
            CleanupDesktopComponents();
            CleanupListViews();
            CleanupSignatureOverlay();
            CleanupStampAndOutlineComponents();
            // Runs last, after every other step has had the chance to work with the components it
            // releases.
            CleanupChildrenAndVariables();
        }

        /// <summary>
        /// Running it a second time does nothing, because the first run sets the loader to null.
        /// </summary>
        private void CleanupAnnotationsLoader()
        {
            if (annotationsLoader != null)
            {
                // Handlers are detached before Dispose so that no event raised during or after
                // disposal reaches this control.
                UnsubscribeAnnotationsLoaderEvents();
                annotationsLoader.Dispose();
                // Clearing the reference makes any later cleanup skip this block and lets the
                // disposed loader be collected.
                annotationsLoader = null;
                // Reset together with the reference so the flag never reports a loader that has
                // been released.
                isAnnotationLoaderInitialized = false;
            }
        }

        /// <summary>
        /// Removes each handler this control may have attached to the loader; removing a handler
        /// that was never added does nothing, so this is harmless for a fresh loader.
        /// </summary>
        private void UnsubscribeAnnotationsLoaderEvents()
        {
            // Guards against a loader that has already been released, which makes the method safe
            // to call on its own.
            if (this.annotationsLoader != null)
            {
                // These handlers are removed whenever the loader exists, whatever the document
                // state.
                annotationsLoader.PanModeChangeRequested -= AnnotationsLoader_PanModeChangeRequested;
                annotationsLoader.AnnotationSelected -= AnnotationsLoader_AnnotationSelected;
                annotationsLoader.AnnotationAdded -= AnnotationsLoader_AnnotationAdded;
                annotationsLoader.AnnotationPropertyChanged -= AnnotationsLoader_AnnotationPropertyChanged;
                annotationsLoader.FormFieldPropertyChanged -= AnnotationsLoader_FormFieldPropertyChanged;
                annotationsLoader.InkErased -= AnnotationsLoader_InkErased;
                annotationsLoader.AnnotationPropertyChanging -= AnnotationsLoader_AnnotationPropertyChanging;
                annotationsLoader.FormFieldFocusChanged -= AnnotationsLoader_FormFieldFocusChanged;
                annotationsLoader.TextFormFieldTapped -= AnnotationsLoader_TextFormFieldTapped;
                annotationsLoader.AnnotationDeselected -= AnnotationsLoader_AnnotationDeselected;
                annotationsLoader.PageTapped -= AnnotationsLoader_PageTapped;
                annotationsLoader.PageTappedToAddSignature -= AnnotationsLoader_PageTappedToAddSignature;
                annotationsLoader.InkSessionEnded -= AnnotationsLoader_InkSessionEnded;
                // The link, form field, sticky note, container-tap and free-text editor handlers
                // are removed only while a document manager exists; with no document manager they
                // stay attached.
                if (m_documentManager != null)
                {
                    this.annotationsLoader.LinkTapped -= AnnotationsLoader_LinkTapped;
                    annotationsLoader.FormFieldTapped -= AnnotationsLoader_FormFieldTapped;
                    annotationsLoader.StickyNoteDoubleTapped -= AnnotationsLoader_StickyNoteDoubleTapped;
                    annotationsLoader.StickyNoteSelected -= AnnotationsLoader_StickyNoteSelected;
                    annotationsLoader.StickyNotePointerEntered -= AnnotationsLoader_StickyNotePointerEntered;
                    annotationsLoader.StickyNotePointerExited -= AnnotationsLoader_StickyNotePointerExited;
                    annotationsLoader.AnnotationContainerTapped -= AnnotationsLoader_AnnotationContainerTapped;
                    annotationsLoader.FreeTextEditorClosed -= AnnotationsLoader_FreeTextEditorClosed;
                }
            }
        }
        #endregion
    }
}

/*
 * Builds the comments panel: a 56-unit header row with the title and close button sits above a
 * scrolling list of page sections, and the empty-message label is laid over that list. Everything
 * sits in an absolute layout, which also hosts the edit menus placed over the list. On Android or
 * iOS phones the panel fills the area below a 64-unit top margin. Elsewhere it has a fixed width,
 * aligns to the end, and has a 1-unit drag handle on its left edge for resizing. The close button
 * and the resize handle reach the viewer by walking three parents up.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Globalization;
using System.Diagnostics.Metrics;
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Custom comments panel for CalvaRo that displays annotation comments and replies in a styled panel.
    /// </summary>
    internal sealed partial class CommentsPanel : ContentView, IThemeElement
    {
        #region Fields

        /// <summary>
        /// Main layout grid containing all comments panel elements.
        /// </summary>
        internal CustomGrid mainLayout = null!;

        /// <summary>
        /// Label displaying the comments title text.
        /// </summary>
        Label titleLabel = null!;

        /// <summary>
        /// Close icon button for closing the comments panel.
        /// </summary>
        ToolbarButtonIcon closeIcon = null!;

        /// <summary>
        /// Stack layout containing all page sections with comments.
        /// </summary>
        StackLayout contentLayout = null!;

        /// <summary>
        /// Empty state message label displayed when no comments are available.
        /// </summary>
        Label emptyMessage = null!;

        /// <summary>
        /// Scroll view containing the content layout.
        /// </summary>
        internal ScrollView scrollView = null!;

        /// <summary>
        /// Top separator for Desktop
        /// </summary>
        BoxView topSeparator = null!;

        /// <summary>
        /// Vertical resizer handle for Desktop comments panel resizing
        /// </summary>
        BoxView resizeHandler = null!;

        /// <summary>
        /// Internal flag for Desktop comments panel resizing
        /// </summary>
        bool isResizing = false;

        /// <summary>
        /// Start point of pan gesture for resizing the comments panel
        /// </summary>
        Point resizeStartPoint;

        /// <summary>
        /// Holds the dictionary from the last update by reference, not a copy.
        /// </summary>
        private SortedDictionary<int, List<Annotation>>? pageAnnotations;
        private AnnotationItem? selectedAnnotationItem;
        internal Border? _activeEditMenu;
        internal MaterialIconButton? _activeEditMenuAnchorButton;
        /// <summary>
        /// Edit menus are added here beside the main layout and positioned in panel coordinates.
        /// </summary>
        private AbsoluteLayout _rootAbsoluteLayout = null!;
        /// <summary>
        /// Read and cleared by the next selection of this annotation, so it applies only once.
        /// </summary>
        internal Annotation? SuppressMoreForAnnotation;
        internal string? Author;
        internal string dateTimeFormat = null!;
        /// <summary>
        /// Captured once at construction, so later culture changes do not affect date text.
        /// </summary>
        internal CultureInfo cultureInfo = null!;
        private bool hasAnnotations;
        /// <summary>
        /// Cleared and refilled on every rebuild.
        /// </summary>
        private List<CommentPageSection> preparedPageSections = new List<CommentPageSection>();
        #endregion

        #region Constructor

        internal CommentsPanel()
        {
            // The color properties are read once when the controls below are built, so later
            // changes to them do not reach those controls.
            ApplyDynamicStyles();
            cultureInfo = CultureInfo.CurrentCulture;
            // For example, en-US gives "M/d/yyyy h:mm tt", though English dates use a fixed
            // pattern instead.
            dateTimeFormat = cultureInfo.DateTimeFormat.ShortDatePattern + " " + cultureInfo.DateTimeFormat.ShortTimePattern;
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the components for the comments panel.
        /// </summary>
        void InitializeComponent()
        {
            _rootAbsoluteLayout = new AbsoluteLayout();
            AbsoluteLayout.SetLayoutFlags(_rootAbsoluteLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(_rootAbsoluteLayout, new Rect(0, 0, 1, 1));

            // Main layout
            mainLayout = new CustomGrid
            {
                RowDefinitions = {
                    new RowDefinition { Height = 56 },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            mainLayout.IsLiquidGlassEffectEnabledChanged +=OnLiquidGlassEffectChanged;
            mainLayout.SetAccessibility("Comments Panel", "", SemanticHeadingLevel.None);
            SemanticProperties.SetDescription(mainLayout, "Panel displaying comments and replies for the PDF document.");
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rect(0, 0, 1, 1));

            // Title bar 
            Grid titleStackLayout = new Grid
            {
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(56) }
                },
                Padding = new Thickness(16, 0, 20, 0)
            };

            titleLabel = new Label
            {
                Text = (CalvaRoResources.GetLocalizedString("Comments") ) + CommentsPanelCountString,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 16,
                TextColor = CommentsPanelTitleTextColor,
                FontAutoScalingEnabled = false
            };
            titleLabel.SetAccessibility("Comments", "", SemanticHeadingLevel.None);
            SemanticProperties.SetHeadingLevel(titleLabel, SemanticHeadingLevel.Level1);

            closeIcon = new ToolbarButtonIcon(ToolbarMaterialFontName.Close)
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, -20, 0)
            };
            closeIcon.SetAccessibility("Close comments panel", "", SemanticHeadingLevel.None);
            var closeTapGestureRecognizer = new TapGestureRecognizer();
            closeTapGestureRecognizer.Tapped += CloseIcon_Tapped;
            closeIcon.GestureRecognizers.Add(closeTapGestureRecognizer);

            titleStackLayout.Children.Add(closeIcon);
            Grid.SetColumn(closeIcon, 1);
            titleStackLayout.Children.Add(titleLabel);
            Grid.SetColumn(titleLabel, 0);

            // Bottom separator
            var mainSeparator = new BoxView
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End,
                Color = CommentsPanelHeaderSeparatorColor
            };

            // Top separator
            topSeparator = new BoxView
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Color = CommentsPanelHeaderSeparatorColor
            };

            var headerPanel = new Grid();
            headerPanel.Children.Add(topSeparator);
            headerPanel.Children.Add(titleStackLayout);
            headerPanel.Children.Add(mainSeparator);

            mainLayout.Children.Add(headerPanel);
            Grid.SetRow(headerPanel, 0);

            // Content
            contentLayout = new StackLayout
            {
                Spacing = 0
            };

            emptyMessage = new Label
            {
                Text = CalvaRoResources.GetLocalizedString("NoComments") ?? "No Comments available",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 20),
                TextColor = CommentsPanelBodyTextColor,
                IsVisible = true,
                FontAutoScalingEnabled = false
            };
            emptyMessage.SetAccessibility("", "", SemanticHeadingLevel.None);
            SemanticProperties.SetDescription(emptyMessage, "No comments are currently available.");

            scrollView = new ScrollView
            {
                Content = contentLayout,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };
            scrollView.SetAccessibility("Comments list", "", SemanticHeadingLevel.None);
            SemanticProperties.SetDescription(scrollView, "Scroll to view all comments and replies.");
            scrollView.Scrolled += OnScrollViewScrolled;

            // Main content grid
          
            var mainContentGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };
            mainContentGrid.Children.Add(scrollView);
            mainContentGrid.Children.Add(emptyMessage);

            mainLayout.Children.Add(mainContentGrid);
            Grid.SetRow(mainContentGrid, 1);

            // For phones, always fill the available area
            if (DeviceInfo.Current.Idiom == DeviceIdiom.Phone && (DeviceInfo.Current.Platform == DevicePlatform.Android || DeviceInfo.Current.Platform == DevicePlatform.iOS))
            {
                WidthRequest = -1;
                HorizontalOptions = LayoutOptions.Fill;
                VerticalOptions = LayoutOptions.Fill;
                Margin = new Thickness(0, 64, 0, 0);
                _rootAbsoluteLayout.Children.Add(mainLayout);
                Content = _rootAbsoluteLayout;
            }
            else
            {
                // For other devices, use panel width
                WidthRequest = panelWidth;
                HorizontalOptions = LayoutOptions.End;

                // Resize handler
                 resizeHandler = new BoxView
                {
                    WidthRequest=1,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Fill,
                    Color = CommentsPanelHeaderSeparatorColor
                };
                var resizePanGesture = new PanGestureRecognizer();
                resizePanGesture.PanUpdated += ResizeHandler_PanUpdated;
                resizeHandler.GestureRecognizers.Add(resizePanGesture);

                var markupContentGrid = new Grid();
                markupContentGrid.Children.Add(mainLayout);
                markupContentGrid.Children.Add(resizeHandler);
                AbsoluteLayout.SetLayoutFlags(markupContentGrid, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(markupContentGrid, new Rect(0, 0, 1, 1));
                _rootAbsoluteLayout.Children.Add(markupContentGrid);

                Content = _rootAbsoluteLayout;

            }

            ApplyPanelStyle();
        }

        #endregion

        #region Event Handlers

        private void CloseIcon_Tapped(object? sender, TappedEventArgs e)
        {
            var pdfViewer = this.Parent?.Parent?.Parent as CalvaRo;
            if (pdfViewer != null)
            {
                // The panel is hidden through the viewer's property rather than removed directly.
                pdfViewer.SetValue(CalvaRo.IsCommentsPanelVisibleProperty, false);
            }
        }

        private void ResizeHandler_PanUpdated(object? sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    isResizing = true;
                    // The start point is stored, but width is computed from TotalX against the
                    // last committed panelWidth.
                    resizeStartPoint = new Point(e.TotalX, e.TotalY);
                    break;
                case GestureStatus.Running:
                    if (isResizing)
                    {
                        // Dragging left decreases TotalX: new width increases
                        var newWidth = this.panelWidth - e.TotalX;
                        // Example: with a committed width of 300, dragging 50 left gives TotalX
                        // -50 and a width of 350; only a minimum is enforced, with no maximum.
                        if (newWidth < ToolbarConstants.CommentsPanelMinWidth)
                        {
                            newWidth = ToolbarConstants.CommentsPanelMinWidth;
                        }
                        WidthRequest = newWidth;
                    }
                    break;
                case GestureStatus.Canceled:
                case GestureStatus.Completed:
                    if (isResizing)
                    {
                        // The width is committed only when the drag ends, so each new drag starts
                        // from it.
                        panelWidth = WidthRequest;

                        isResizing = false;
                    }
                    break;
            }
        }

        #endregion

    }
}

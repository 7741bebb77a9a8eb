/*
 * Tears down and builds the internal parts of the PDF viewer control. The cleanup helpers each
 * handle one group: managers, document views, the scroll view, mobile and desktop toolbars, list
 * views and palettes, the signature overlay, stamp and outline views, and finally the control's
 * own children. Most helpers first detach this viewer's event handlers, then dispose the object,
 * then drop the reference. `InitializeComponent` applies the theme and adds the scroll view. It
 * then builds a three-row toolbar grid whose middle row starts collapsed, starts the desktop
 * toolbar layout on a background task, and wires the size and annotation-setting handlers.
 * `RenderToolbarView` and `EnsureSecondaryToolbarVisible` keep a single secondary annotation
 * toolbar visible at a time by remembering the last one shown in `previousToolbar`.
 */
#region NameSpace

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.ListView.Helpers;
using Syncfusion.Maui.PdfViewer.PageSize;
using Syncfusion.Maui.Sliders;
using Syncfusion.Maui.TabView;
using Syncfusion.Maui.Toolbar;
using Syncfusion.Maui.Themes;
using MicrosoftMaui = Microsoft.Maui;
using DrawingSize = Microsoft.Maui.Graphics.Size;
using DrawingColor = Microsoft.Maui.Graphics.Color;
using DrawingRectF = Microsoft.Maui.Graphics.RectF;
#endregion
namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a view used to view the PDF file in the application.
    /// <para><b>CalvaRo</b> (<b>Syncfusion Pdf Viewer</b>) allows PDF documents to be displayed from various data sources.
    /// It can also be used as a base control for interactive PDF form filling that allows filling out PDF forms and also for
    /// interactive PDF annotations that allows editing or commenting PDF text contents.</para>
    /// <para>You can load the PDF document to the Pdf viewer control by setting the <see cref="CalvaRo.LoadDocumentAsync(Stream, string?, string?)"/> method with the
    /// stream value.</para>
    /// </summary>
    /// <example>
    /// This example demonstrates how to render a PDF document.
    /// <para>You can load the PDF document to the Pdf viewer control by setting the <see cref="CalvaRo.LoadDocumentAsync(Stream, string?, string?)"/> method with the
    /// stream value.</para>
    /// <code>
    /// Stream documentStream = assembly.GetManifestResourceStream("GettingStarted.Resources.Files.Essential_PDF_Succinctly.pdf")!;
    /// this.pdfViewer.LoadDocumentAsync(documentStream);
    /// </code>
    /// </example>
    public sealed partial class CalvaRo : SfView, ITouchListener, IThemeElement
    {
        #region Cleanup Methods

        /// <summary>
        /// Cleans up the manager objects and their event subscriptions.
        /// </summary>
        private void CleanupManagers()
        {
            // Clean up viewport manager
            this.m_viewportManager = null;

            // Dispose DocumentManager, unsubscribe from its events and unload TextInfoManager
            if (this.m_documentManager != null)
            {
                // The document manager is disposed and its page-cache handler removed only when it
                // exists. The field itself is set to null either way.
                this.m_documentManager.Dispose();
                this.m_documentManager.PdfPageCacheMangerAssigned -= this.M_documentManager_PdfPageCacheMangerAssigned;
            }
            this.m_documentManager = null;

            // The text info manager is unloaded before its reference is dropped. When none was
            // created, this step is skipped.
            if (this.m_textInfoManager != null)
            {
                this.m_textInfoManager.Unload();
                this.m_textInfoManager = null;
            }

            // Unsubscribe from RedactionManager events and clear keyboard manager
            if (this.RedactionManager != null)
            {
                // All five redaction handlers are removed before the property is cleared. Once it
                // is null, there is no longer a reference to the manager through which to
                // unsubscribe.
                this.RedactionManager.RedactionMarkAdded -= this.OnRedactionMarkAdded;
                this.RedactionManager.RedactionMarkRemoved -= this.OnRedactionMarkRemoved;
                this.RedactionManager.RedactionMarkSelected -= this.OnRedactionMarkSelected;
                this.RedactionManager.RedactionMarkDeselected -= this.OnRedactionMarkDeselected;
                this.RedactionManager.RedactionApplied -= this.OnRedactionApplied;
                this.RedactionManager = null;
            }
            // The keyboard gesture manager is built with this viewer in `InitializeComponent`.
            // Here its reference is only dropped.
            this.m_keyboardGestureManager = null;
        }

        /// <summary>
        /// Cleans up the document view and related child collections.
        /// </summary>
        private void CleanupViews()
        {
            // Dispose DocumentView
            this.DocumentView?.Dispose();
            // Each view is disposed through a null-conditional call and then nulled. A second pass
            // through `CleanupViews` therefore does nothing.
            this.DocumentView = null;

            // Dispose SinglePageViewContainer
            this.SinglePageViewContainer?.Dispose();
            this.SinglePageViewContainer = null;

            // Remove LoadingIndicator
            if (LoadingIndicator != null)
            {
                // The loading indicator is a direct child of the viewer, so it is taken out of
                // `Children` before the reference is released.
                this.Children.Remove(LoadingIndicator);
                LoadingIndicator = null;
            }
        }

        /// <summary>
        /// Cleans up the scroll view and its event subscriptions.
        /// </summary>
        private void CleanupScrollView()
        {
            // Every handler this viewer attached to the scroll view is detached before `Unload`
            // and `Dispose` run. After that, teardown of the scroll view no longer calls back into
            // this viewer's methods.
            if (ScrollView != null)
            {
                ScrollView.Loaded -= this.OnScrollViewLoaded;
                // The presented content and the pan-zoom listener are checked separately because
                // either can be absent while the scroll view itself exists.
                if (ScrollView.PresentedContent != null)
                {
                    ScrollView.PresentedContent.Tapped -= this.OnScrollViewTapped;
                }
                ScrollView.ZoomChangingCompleted -= this.OnZoomChangingCompleted;
                ScrollView.PropertyChanged -= this.OnScrollViewPropertyChanged;
                if (ScrollView.m_panZoomListener != null)
                {
                    ScrollView.m_panZoomListener.OnTouch -= this.M_panZoomListener_OnTouch;
                }
                ScrollView?.Unload();
                ScrollView?.Dispose();
            }
        }

        /// <summary>
        /// Cleans up mobile-specific components.
        /// </summary>
        private void CleanupMobileSpecificComponents()
        {
            // No mobile-specific components to clean up in this method
        }

        /// <summary>
        /// Cleans up toolbars and toolbar-related variables.
        /// </summary>
        private void CleanupToolbars()
        {
            // The dispose calls come before `ResetMobileToolbarVariables` because the reset nulls
            // the very references the dispose calls go through. Reversing the order would leave
            // the mobile toolbars undisposed.
            this.DisposeMobileToolbars();

            this.DisposeDesktopToolbars();

            this.CleanupToolbarGrids();

            this.ResetMobileToolbarVariables();

            // Slots are set to null instead of removed, so `Count` stays fixed and the index walk
            // visits every entry. Entries that are already null are simply overwritten.
            if (this.Toolbars != null)
            {
                for (int i = 0; i < this.Toolbars.Count; i++)
                {
                    var toolbar = this.Toolbars[i];
                    if (toolbar != null)
                    {
                        var scrollableToolbar = toolbar.ScrollableToolbar;
                        if (scrollableToolbar != null)
                        {
                            scrollableToolbar.DisconnectHandlers();
                        }
                    }

                    this.Toolbars[i] = null;
                }
            }

            // `previousToolbar` holds the last secondary toolbar shown by `RenderToolbarView`.
            // Releasing it here means a later render does not try to hide a torn-down toolbar.
            if (this.previousToolbar != null)
            {
                this.previousToolbar.Dispose();
                this.previousToolbar.DisconnectHandlers();
                this.previousToolbar = null;
            }
        }

        /// <summary>
        /// Disposes all mobile toolbar components.
        /// </summary>
        private void DisposeMobileToolbars()
        {
            // Each mobile toolbar view is disposed through a null-conditional call, so views that
            // were never created are skipped.
            TopToolbarMobile?.DisposeItem();
            BottomToolbarViewMobile?.DisposeItem();

            HighlightEditToolbarViewMobile?.DisposeItem();
            UnderlineEditToolbarViewMobile?.DisposeItem();
            StrikeOutEditToolbarViewMobile?.DisposeItem();
            SquigglyEditToolbarViewMobile?.DisposeItem();
            ShapeAnnotationsToolbarViewMobile?.DisposeItem();
            StickyNoteIconsViewMobile?.DisposeItem();
            RedactionIconsViewMobile?.DisposeItem();

            TextMarkupToolbarViewMobile?.DisposeItem();

            LineEditToolbarViewMobile?.DisposeItem();
            ArrowEditToolbarViewMobile?.DisposeItem();
            RectangleEditToolbarViewMobile?.DisposeItem();
            CircleEditToolbarViewMobile?.DisposeItem();
            PolygonEditToolbarViewMobile?.DisposeItem();
            PolylineEditToolbarViewMobile?.DisposeItem();

            FreeTextEditToolbarViewMobile?.DisposeItem();
            InkEditToolbarViewMobile?.DisposeItem();
            EraserEditToolbarViewMobile?.DisposeItem();
            StickyNoteEditToolbarViewMobile?.DisposeItem();

            StampViewDialogMobile?.DisposeItem();
            StampEditToolbarViewMobile?.DisposeItem();

            // `DisposeRedactionMobileLayout` detaches the layout, removes the dialog's close and
            // create handlers, disposes the dialog, and nulls `RedactionDialogMobile`.
            this.DisposeRedactionMobileLayout();
            this.RedactionDialogMobile?.Dispose();
        }

        /// <summary>
        /// Disposes all desktop toolbar components.
        /// </summary>
        private void DisposeDesktopToolbars()
        {
            // The desktop toolbars are disposed here. Their references are cleared separately in
            // `CleanupDesktopComponents`.
            TopToolbarDesktop?.DisposeItem();

            AnnotationsToolbarViewDesktop?.DisposeItem();
            RedactionToolbarViewDesktop?.DisposeItem();
            ShapeAnnotationsToolbarViewDesktop?.DisposeItem();
            FreeTextSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
            InkSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
            EraserSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
            LineSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
            ArrowSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
            RectangleSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
            CircleSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
            PolygonSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
            PolylineSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
            HighlightAnnotationToolbarViewDesktop?.DisposeItem();
            StrikeOutAnnotationToolbarViewDesktop?.DisposeItem();
            UnderlineAnnotationToolbarViewDesktop?.DisposeItem();
            SquigglyAnnotationToolbarViewDesktop?.DisposeItem();
            StickyNoteSecondaryAnnotationToolbarViewDesktop?.DisposeItem();
            StampAnnotationToolbarViewDesktop?.DisposeItem();
            TextMarkupToolbarViewDesktop?.DisposeItem();
        }

        /// <summary>
        /// Disposes the redaction mobile dialog layout.
        /// </summary>
        private void DisposeRedactionMobileLayout()
        {
            // Cleanup RedactionDialogMobileLayout and its content
            if (RedactionDialogMobileLayout != null)
            {
                // Remove from parent layout before disposing to prevent memory leak
                if (RedactionDialogMobileLayout.Parent is MicrosoftMaui.Controls.Layout parentLayout)
                {
                    // The layout is removed from whatever `Layout` parent currently holds it,
                    // whichever container that is.
                    _ = parentLayout.Children.Remove(RedactionDialogMobileLayout);
                }

                // The `Contains` guard means removal from `ToolbarGridView` is attempted only when
                // the layout is actually one of its children.
                if (ToolbarGridView != null && ToolbarGridView.Contains(RedactionDialogMobileLayout))
                {
                    _ = ToolbarGridView.Remove(RedactionDialogMobileLayout);
                }

                // Clearing `Content` separates the dialog view from the layout before the dialog
                // is disposed below.
                RedactionDialogMobileLayout.Content = null;
            }

            // Dispose RedactionDialogMobile and its event handlers
            if (this.RedactionDialogMobile != null)
            {
                // The close and create handlers are removed before `Dispose`, then the field is
                // nulled so later cleanup steps see no dialog.
                this.RedactionDialogMobile.CloseRequested -= this.RedactionDialogMobile_CloseRequested;
                this.RedactionDialogMobile.CreateRequested -= this.RedactionDialogMobile_CreateRequested;
                this.RedactionDialogMobile.Dispose();
                this.RedactionDialogMobile = null;
            }
        }

        /// <summary>
        /// Cleans up toolbar grid containers.
        /// </summary>
        private void CleanupToolbarGrids()
        {
            // The top grid is removed from `ToolbarGridView` and its handlers disconnected only
            // when it is currently attached.
            if (TopToolbarGridViewMobile != null && ToolbarGridView != null && ToolbarGridView.Contains(TopToolbarGridViewMobile))
            {
                _ = ToolbarGridView.Remove(TopToolbarGridViewMobile);
                TopToolbarGridViewMobile.DisconnectHandlers();
            }
            // Whether or not the grid was attached, its children are cleared so the toolbar views
            // inside it are detached from it.
            TopToolbarGridViewMobile?.Children.Clear();
            TopToolbarGridViewMobile?.Clear();

            ScrollViewGridMobile?.Children?.Clear();
            ScrollViewGridMobile?.Clear();

            // The bottom grid follows the same pattern as the top grid: remove and disconnect only
            // when attached, then clear its children in every case.
            if (BottomToolbarGridViewMobile != null && ToolbarGridView != null && ToolbarGridView.Contains(BottomToolbarGridViewMobile))
            {
                _ = ToolbarGridView.Remove(BottomToolbarGridViewMobile);
                BottomToolbarGridViewMobile.DisconnectHandlers();
            }
            BottomToolbarGridViewMobile?.Children.Clear();
            BottomToolbarGridViewMobile?.Clear();

            ScrollableIndicatorEnd?.Children.Clear();
            ScrollableIndicatorEnd?.Clear();
            ScrollableIndicatorStart?.Children.Clear();
            ScrollableIndicatorStart?.Clear();

            // Cleanup ToolbarGridView and its contents last
            if (ToolbarGridView != null)
            {
                // Children are removed from the last index down, so each `RemoveAt` never shifts
                // an index the loop has yet to visit.
                for (int i = ToolbarGridView.Children.Count - 1; i >= 0; i--)
                {
                    ToolbarGridView.Children.RemoveAt(i);
                }
                ToolbarGridView.Children.Clear();
                ToolbarGridView.Clear();
            }
        }

        /// <summary>
        /// Resets mobile toolbar instance variables.
        /// </summary>
        private void ResetMobileToolbarVariables()
        {
            // Only references are cleared here. Disposal already happened in
            // `DisposeMobileToolbars`, earlier in `CleanupToolbars`.
            HighlightEditToolbarViewMobile = null;
            UnderlineEditToolbarViewMobile = null;
            StrikeOutEditToolbarViewMobile = null;
            SquigglyEditToolbarViewMobile = null;
            ShapeAnnotationsToolbarViewMobile = null;
            StickyNoteIconsViewMobile = null;
            RedactionIconsViewMobile = null;
            this.RedactionDialogMobile = null;
            TextMarkupToolbarViewMobile = null;
            LineEditToolbarViewMobile = null;
            ArrowEditToolbarViewMobile = null;
            RectangleEditToolbarViewMobile = null;
            CircleEditToolbarViewMobile = null;
            PolygonEditToolbarViewMobile = null;
            PolylineEditToolbarViewMobile = null;
            FreeTextEditToolbarViewMobile = null;
            InkEditToolbarViewMobile = null;
            EraserEditToolbarViewMobile = null;
            StickyNoteEditToolbarViewMobile = null;
            StampEditToolbarViewMobile = null;
            StampViewDialogMobile = null;

            // The redaction layout was already detached and emptied by
            // `DisposeRedactionMobileLayout`. Only its reference remains to drop.
            RedactionDialogMobileLayout = null;
            this.RedactionDialogMobile = null;
            RedactionIconsViewMobile = null;
        }

        /// <summary>
        /// Cleans up list view components.
        /// </summary>
        private void CleanupListViews()
        {
            // Cleanup color palettes and list views
            this.DisposeAndNullifyColorPalettes();

            // Each list view is disposed through a null-conditional call and then nulled, so list
            // views that were never created cost nothing.
            this.ShapeAnnotationListView?.DisposeItem();
            this.ShapeAnnotationListView = null;
            this.FontSizeListView?.DisposeItem();
            this.FontSizeListView = null;
            this.PageSizeListView?.DisposeItem();
            this.PageSizeListView = null;
            this.TextMarkupAnnotationListView?.DisposeItem();
            this.TextMarkupAnnotationListView = null;
            ViewModeOptionsDesktop?.DisposeItem();
            ViewModeOptionsDesktop = null;
            this.StickyNoteIconListView?.DisposeItem();
            this.StickyNoteIconListView = null;
        }

        /// <summary>
        /// Disposes and nullifies all color palette components.
        /// </summary>
        private void DisposeAndNullifyColorPalettes()
        {
            // The color, stroke-and-fill, thickness, opacity and free-text palettes are each
            // disposed and then nulled, following the same pattern as the list views.
            this.ColorPalette?.DisposeItem();
            this.ColorPalette = null;
            this.StrokeAndFillColorPalette?.DisposeItem();
            this.StrokeAndFillColorPalette = null;
            this.ThicknessPalette?.DisposeItem();
            this.ThicknessPalette = null;
            this.OpacityPalette?.DisposeItem();
            this.OpacityPalette = null;
            FreeTextColorPalette?.DisposeItem();
            FreeTextColorPalette = null;
        }

        /// <summary>
        /// Cleans up the signature overlay.
        /// </summary>
        private void CleanupSignatureOverlay()
        {
            if (signatureViewOverlay != null)
            {
                // The three overlay handlers are removed first, then the platform handler is
                // cleared. After that the overlay is disposed, removed from `Children`, and the
                // field is nulled.
                signatureViewOverlay.CloseRequested -= this.SignatureViewOverlay_CloseRequested;
                signatureViewOverlay.SignatureCreated -= this.SignatureViewOverlay_SignatureCreated;
                signatureViewOverlay.IntegratedSignatureViewAppearning -= this.SignatureViewOverlay_SignatureDialogModalViewAppearning;
                signatureViewOverlay.Handler = null;
                signatureViewOverlay.DisposeItem();
                Children.Remove(signatureViewOverlay);
                signatureViewOverlay = null;
            }
        }

        /// <summary>
        /// Cleans up stamp and outline components.
        /// </summary>
        private void CleanupStampAndOutlineComponents()
        {
            // The standard and custom stamp lists, the stamp context menu and the outline view are
            // each disposed if present and then released.
            StandardStampListView?.DisposeItem();
            StandardStampListView = null;
            CustomStampListView?.DisposeItem();
            CustomStampListView = null;
            StampContextMenu?.DisposeItem();
            StampContextMenu = null;
            OutlineView?.DisposeItem();
            OutlineView = null;
        }

        /// <summary>
        /// Cleans up desktop-specific components.
        /// </summary>
        private void CleanupDesktopComponents()
        {
            // Release references to desktop toolbar components
            this.PrimaryToolbarGridViewDesktop = null;
            // Only references are dropped here. The toolbar views among them were disposed earlier
            // by `DisposeDesktopToolbars`.
            TopToolbarDesktop = null;
            this.SecondaryToolbarGridViewDesktop = null;
            this.AnnotationsToolbarViewDesktop = null;
            RedactionToolbarViewDesktop = null;
            this.RedactionDialog = null;
            this.ScrollViewGridDesktop = null;
            this.MoreOptionToolbarLayoutViewDesktop = null;
            this.ShapeAnnotationsToolbarViewDesktop = null;
            this.FreeTextSecondaryAnnotationToolbarViewDesktop = null;
            this.InkSecondaryAnnotationToolbarViewDesktop = null;
            this.EraserSecondaryAnnotationToolbarViewDesktop = null;
            this.LineSecondaryAnnotationToolbarViewDesktop = null;
            this.ArrowSecondaryAnnotationToolbarViewDesktop = null;
            this.RectangleSecondaryAnnotationToolbarViewDesktop = null;
            this.CircleSecondaryAnnotationToolbarViewDesktop = null;
            this.PolygonSecondaryAnnotationToolbarViewDesktop = null;
            this.PolylineSecondaryAnnotationToolbarViewDesktop = null;
            this.HighlightAnnotationToolbarViewDesktop = null;
            this.StrikeOutAnnotationToolbarViewDesktop = null;
            this.UnderlineAnnotationToolbarViewDesktop = null;
            this.SquigglyAnnotationToolbarViewDesktop = null;
            this.StickyNoteSecondaryAnnotationToolbarViewDesktop = null;
            this.StampAnnotationToolbarViewDesktop = null;
            TextMarkupToolbarViewDesktop = null;
        }

        /// <summary>
        /// Cleans up child collections and variables.
        /// </summary>
        private void CleanupChildrenAndVariables()
        {
            // Clear all child containers and references
            ScrollViewGridMobile = null;
            // These grids and mobile toolbars were emptied or disposed in `CleanupToolbarGrids`
            // and `DisposeMobileToolbars`. What remains is to release their references.
            BottomToolbarGridViewMobile = null;
            TopToolbarGridViewMobile = null;
            ScrollableIndicatorEnd = null;
            ScrollableIndicatorStart = null;
            TopToolbarMobile = null;
            BottomToolbarViewMobile = null;
            ToolbarGridView = null;
            m_documentManager = null;

            // Remove all child controls from the view
            for (var i = this.Children.Count - 1; i >= 0; i--)
            {
                // The viewer's own children are removed from the last index down, so the loop's
                // indexes stay valid as the list shrinks.
                this.Children.RemoveAt(i);
            }
            this.Children.Clear();
            this.Clear();
        }

        #endregion Cleanup Methods

        #region Element Initializer
        /// <summary>
        /// Initializes the components of the Pdf viewer.
        /// </summary>
        void InitializeComponent()
        {
            this.ApplyDynamicStyles();
            this.BackgroundColor = this.ControlBackgroundColor;
            this.AddScrollView();
            AnnotationConstants.ZoomFactor = this.ZoomFactor;
            this.PropertyChanged += this.OnPdfViewerPropertyChanged;
            this.SizeChanged += this.CalvaRo_SizeChanged;
            this.m_keyboardGestureManager = new KeyboardGestureManager(this);
            // Initialize the toolbar grid
            this.ToolbarGridView = new Grid();
            this.ToolbarGridView.RowDefinitions.Add(new RowDefinition() { Height = new MicrosoftMaui.GridLength(56) });
            this.ToolbarGridView.RowDefinitions.Add(new RowDefinition() { Height = new MicrosoftMaui.GridLength(0) });
            this.ToolbarGridView.RowDefinitions.Add(new RowDefinition() { Height = new MicrosoftMaui.GridLength(1, MicrosoftMaui.GridUnitType.Star) });
            this.InitializeDesktopToolbarLayout();
            this.InitializeAnnotationToolbarViewDesktop();
            this.AddLoadingIndicator();
            this.InitializeCommands();
            this.AnnotationSettings.Ink.PropertyChanged += this.InkSettings_PropertyChanged;
            this.AnnotationSettings.InkEraser.PropertyChanged += this.InkEraserSettings_PropertyChanged;
            this.CreateToast();
        }

        /// <summary>
        /// Handles the SizeChanged event of the control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void CalvaRo_SizeChanged(object? sender, EventArgs e)
        {
            // The custom stamp list height is reset to two thirds of the viewer height when it is
            // shorter than that, or when its content is taller than that. Example: viewer height
            // 900 gives a limit of 600. A `HeightRequest` of 400 becomes 600. A request of 700
            // with content 500 stays 700.
            if (this.CustomStampListView != null && this.CustomStampListView.IsVisible)
            {
                if (this.CustomStampListView.HeightRequest < this.Bounds.Height / 1.5 || (this.CustomStampListView.Content as SfListView)?.GetVisualContainer().Bounds.Height > this.Bounds.Height / 1.5)
                {
                    this.CustomStampListView.HeightRequest = this.Bounds.Height / 1.5;
                }
            }

            // If StandardStampListView is visible, set its height to two thirds of the PdfViewer's height
            if (StandardStampListView != null && StandardStampListView.IsVisible)
            {
                // Unlike the custom list, the standard stamp list is always set to two thirds of
                // the viewer height while visible. Example: a height of 750 gives 500.
                StandardStampListView.HeightRequest = this.Bounds.Height / 1.5;
            }

            // Update RedactionOverlay size on window resize
            if (RedactionOverlay != null)
            {
                // Both redaction overlays are resized to the viewer's full width and height on
                // every size change while they exist.
                UpdateRedactionOverlay(Bounds.Width, Bounds.Height);
            }

            // Update RedactionPageDialogOverlay size on window resize
            if (RedactionPageDialogOverlay != null)
            {
                UpdateRedactionPageDialogOverlay(Bounds.Width, Bounds.Height);
            }
        }

        /// <summary>
        /// Applies the dynamic theme to the Pdf viewer.
        /// </summary>
        private void ApplyDynamicStyles()
        {
            // Theme resources are registered for this viewer under the key `"CalvaRoTheme"`.
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        /// <summary>
        /// Initializes the toolbar layout for desktop platforms.
        /// </summary>
        private async void InitializeDesktopToolbarLayout()
        {
            // `InitializeToolbarLayoutView` runs on the thread pool. Because this method is `async
            // void`, `InitializeComponent` moves on to the next step without waiting for it to
            // finish.
            await Task.Run(() =>
            {
                this.InitializeToolbarLayoutView();
            });
        }

        /// <summary>
        /// Builds the toolbar tooltip settings from the current tooltip background, text color and
        /// text size. The settings object holds those values as they were at the time of this call.
        /// </summary>
        internal void InitializeTooltip()
        {
            this.TooltipSettings = new ToolbarToolTipSettings()
            {
                Background = this.TooltipBackground,
                TextStyle = new ToolbarTextStyle
                {
                    TextColor = this.TooltipTextColor,
                    FontSize = this.TooltipTextSize
                }
            };
        }

        /// <summary>
        /// The method returns at once when toolbars are turned off, or when a non-null toolbar
        /// passed in is hidden. A null toolbar passes this check, so the call then only hides the
        /// previous toolbar and shows the secondary area when its grids exist.
        /// </summary>
        internal void RenderToolbarView(Toolbar? annotationToolbar, bool isTextMarkup)
        {
            if ((annotationToolbar != null && !annotationToolbar.IsVisible) || !this.ShowToolbars)
            {
                return;
            }

            // The previously shown secondary toolbar is hidden first, so no more than one remains
            // visible after the new one is shown.
            if (this.previousToolbar != null)
            {
                this.previousToolbar.IsVisible = false;
            }

            // Add the toolbar to the view if it has not been added yet, otherwise update its visibility
            if (annotationToolbar != null && this.SecondaryToolbarGridViewDesktop != null && this.AnnotationsToolbarViewDesktop != null && this.RedactionToolbarViewDesktop != null && !annotationToolbar.IsAddedInView)
            {
                // `IsAddedInView` marks the toolbar as placed, so its scrollable toolbar is added
                // to the secondary grid only once. Later calls take the branch below instead.
                annotationToolbar.IsAddedInView = true;
                this.EnsureSecondaryToolbarVisible();
                this.SecondaryToolbarGridViewDesktop?.Children.Add(annotationToolbar.ScrollableToolbar);
            }
            else if (annotationToolbar != null && this.SecondaryToolbarGridViewDesktop != null && this.AnnotationsToolbarViewDesktop != null && this.RedactionToolbarViewDesktop != null)
            {
                // The toolbar is already in the view, so only its visibility is updated.
                this.EnsureSecondaryToolbarVisible();
                if (annotationToolbar.ScrollableToolbar != null)
                {
                    // On repeat calls the scrollable toolbar's visibility follows `isTextMarkup`.
                    // Passing false leaves it hidden even though the secondary area itself is
                    // shown.
                    annotationToolbar.ScrollableToolbar.IsVisible = isTextMarkup;
                }
            }

            // With an annotation selected, the delete item is shown. A stamp selection also
            // reveals the color separator and the color picker item. Items are matched by `Name`,
            // using either a fixed name or the texts held on `AnnotationsToolbarViewDesktop`.
            if (this.SelectedAnnotation != null)
            {
                if (this.SelectedAnnotation is StampAnnotation)
                {
                    View? colorIndicator = annotationToolbar?.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(item => item.Name == "ColorPickerSeparator")?.View;
                    if (colorIndicator != null)
                    {
                        colorIndicator.IsVisible = true;
                    }
                    if (this.AnnotationsToolbarViewDesktop != null)
                    {
                        View? colorChanger = annotationToolbar?.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(item => item.Name == this.AnnotationsToolbarViewDesktop.ColorPickerText)?.View;
                        if (colorChanger != null)
                        {
                            colorChanger.IsVisible = true;
                        }
                    }
                }

                if (this.AnnotationsToolbarViewDesktop != null)
                {
                    View? deleteOption = annotationToolbar?.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(item => item.Name == this.AnnotationsToolbarViewDesktop.DeleteText)?.View;
                    if (deleteOption != null)
                    {
                        deleteOption.IsVisible = true;
                    }
                }
            }
            else if (this.AnnotationsToolbarViewDesktop != null)
            {
                // With nothing selected, the delete item on this toolbar is hidden.
                View? deleteOption = annotationToolbar?.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(item => item.Name == this.AnnotationsToolbarViewDesktop.DeleteText)?.View;
                if (deleteOption != null)
                {
                    deleteOption.IsVisible = false;
                }
            }

            // The toolbar is remembered only when it has a scrollable toolbar and no overlay
            // toolbar. Toolbars that have an overlay are therefore not hidden by the next call.
            if (annotationToolbar?.OverlayToolbar == null)
            {
                if (annotationToolbar?.ScrollableToolbar != null)
                {
                    this.previousToolbar = annotationToolbar?.ScrollableToolbar;
                }
            }
        }

        /// <summary>
        /// Makes the desktop secondary toolbar area visible and opens its grid row. It is used by
        /// `RenderToolbarView` before a toolbar is added or re-shown.
        /// </summary>
        private void EnsureSecondaryToolbarVisible()
        {
            // The secondary grid and the annotations toolbar are each switched on only when they
            // exist and are currently hidden.
            if (SecondaryToolbarGridViewDesktop != null && !SecondaryToolbarGridViewDesktop.IsVisible)
            {
                SecondaryToolbarGridViewDesktop.IsVisible = true;
            }
            if (this.AnnotationsToolbarViewDesktop?.ScrollableToolbar != null && !this.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible)
            {
                this.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible = true;
            }
            if (this.RedactionToolbarViewDesktop?.ScrollableToolbar != null && !this.RedactionToolbarViewDesktop.ScrollableToolbar.IsVisible && this.AnnotationsToolbarViewDesktop?.ScrollableToolbar != null && !this.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible)
            {
                this.RedactionToolbarViewDesktop.ScrollableToolbar.IsVisible = true;
            }
            // Row 1 of `ToolbarGridView` is created with height 0 in `InitializeComponent`. It is
            // opened to 56 here, the same height as row 0, only while it is still collapsed.
            if (ToolbarGridView?.RowDefinitions?.Count > 1 && ToolbarGridView.RowDefinitions[1].Height.Value == 0)
            {
                ToolbarGridView.RowDefinitions[1].Height = new MicrosoftMaui.GridLength(56);
            }
        }
        #endregion Element Initializer
        /// <summary>
        /// Invoked when the InkEraserSettings property is changed.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">PropertyChangedEventArgs object.</param>
        private void InkEraserSettings_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // In continuous layout, `DocumentView` is told about the new eraser thickness. In any
            // other layout mode, the single-page container is told instead. Both receive the
            // current page number.
            if (this.PageLayoutMode == PageLayoutMode.Continuous)
            {
                this.DocumentView?.InkEraserThicknessChanged(this.PageNumber);
            }
            else
            {
                this.SinglePageViewContainer?.InkEraserThicknessChanged(this.PageNumber);
            }

            // The eraser pointer keeps its top-left corner, while its width and height both become
            // the eraser thickness. Example: a pointer at (100, 50) with thickness 20 gets bounds
            // (100, 50, 20, 20).
            if (this.eraserPointer != null)
            {
                var left = (float)this.eraserPointer.Bounds.X;
                var top = (float)this.eraserPointer.Bounds.Y;

                var right = this.AnnotationSettings.InkEraser.Thickness;
                var bottom = this.AnnotationSettings.InkEraser.Thickness;

                AbsoluteLayout.SetLayoutBounds(this.eraserPointer, new DrawingRectF(left, top, right, bottom));

                // The pointer's own thickness is updated to match, and the drawable is invalidated
                // so it repaints at the new size.
                this.eraserPointer.Thickness = this.AnnotationSettings.InkEraser.Thickness;
                this.eraserPointer.InvalidateDrawable();
            }
        }
    }
}

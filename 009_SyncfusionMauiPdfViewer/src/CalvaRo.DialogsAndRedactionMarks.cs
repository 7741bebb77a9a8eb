/*
 * Manages the viewer's pop-up surfaces and the state around them: color and thickness palettes,
 * the search dialog, stamp and annotation list views, message, sticky-note and form-field dialogs.
 * It also handles document-load callbacks (password request, load completion, load failure), keeps
 * the selected redaction mark and the desktop redaction toolbar in step, and binds theme resource
 * keys. Most modal dialogs open by being added to ScrollViewGridDesktop and close by removal on
 * the UI thread through Dispatch, and OnDialogVisibilityChange records the open state on each open
 * and close. Load completion sets the page count and bounds on the viewport manager before the
 * dispatched layout work that reads them. SwitchToContinousPageViewMode moves the viewer from the
 * single-page container back to the continuous scroll view.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Timers;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Storage;
using Syncfusion.Compression;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Core.StateManagement;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.PdfToImageConverter;
using Syncfusion.Maui.PdfViewer.ScrollViewCore;
using Syncfusion.Maui.Themes;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;
using Syncfusion.PdfViewerCore;
using Syncfusion.UI.Xaml.Viewer.Platform;
using AnnotationModel = Syncfusion.PdfViewerCore.AnnotationModel;
using ColorSpace = Syncfusion.PdfViewerCore.ColorSpace;
using Rectangle = Microsoft.Maui.Graphics.Rect;
using SearchResult = Syncfusion.PdfViewerCore.SearchResult;
using Stream = System.IO.Stream;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Syncfusion .NET MAUI PDF Viewer (CalvaRo) displays an Adobe PDF document or a portable document format (PDF) file.
    /// </summary>
    /// <example>
    /// <para>Please refer the following steps to render PDF file</para>
    /// <para>Add the PDF viewer control.</para>
    ///         <code>
    /// &lt;pdfviewer:CalvaRo x:Name="pdfViewer"/&gt;
    ///         </code>
    /// <para>The below code sample explains how to bind PDF stream using CalvaRo.</para>
    ///         <code>
    /// string resourceName = "pdfium.pdf";
    /// var assembly = GetType().GetTypeInfo().Assembly;
    /// var stream = assembly.GetManifestResourceStream("PdfViewer.Samples.BindingPDFLocation.pdfium.pdf");
    /// pdfViewer.LoadDocument(stream);
    ///         </code>
    /// <para>Instead stream, you can also use PDF location.</para>
    ///         <code>
    /// string path = @"C:\Users\PDFSuccinctly.pdf"
    /// pdfViewer.LoadDocument(path);
    ///         </code>
    /// <para>Also, binding the PDF using document stream.</para>
    ///         <code>
    /// using System.IO;
    /// using var stream = new MemoryStream();
    /// string resourcePath = "PdfViewer.Samples.BindingPDFLocation.pdfium.pdf";
    /// Assembly assembly = this.GetType().GetTypeInfo().Assembly;
    ///             Stream inputStream = assembly.GetManifestResourceStream(resourcePath);
    ///             byte[] bytes = new byte[4096];
    ///             int byteRead = 0;
    ///             while((byteRead = inputStream.Read(bytes, 0, bytes.Length))> 0)
    ///             {
    ///                 stream.Write(bytes, 0, byteRead);
    ///             }
    ///             pdfViewer.LoadDocument(stream);
    ///         </code>
    /// </example>
    public sealed partial class CalvaRo : SfView, ITouchListener, IThemeElement
    {
        /// <summary>
        /// Hides the thickness palette rather than removing it, so it stays a child of the viewer
        /// and can be shown again; does nothing if the palette was never created.
        /// </summary>
        internal void CloseThicknessPalette()
        {
            if (this.ThicknessPalette != null)
            {
                this.ThicknessPalette.IsVisible = false;
            }
        }

        /// <summary>
        /// Each call builds a new palette, adds it as another child of the viewer and starts it
        /// hidden. The liquid glass setting is passed whether true or false, unlike the search and
        /// message dialogs, which only receive it when it is true.
        /// </summary>
        internal void CreateStrokeAndFillColorPalette()
        {
            this.StrokeAndFillColorPalette = new StrokeAndFillColorPalette(this);
            this.StrokeAndFillColorPalette.SetLiquidGlassEffect(this.EnableLiquidGlassEffect);
            this.Children.Add(this.StrokeAndFillColorPalette);
            this.StrokeAndFillColorPalette.IsVisible = false;
        }

        /// <summary>
        /// Only toggles visibility, so the palette keeps its state between openings; a null palette
        /// means it was never created and nothing happens.
        /// </summary>
        internal void CloseStrokeAndFillColorPalette()
        {
            if (this.StrokeAndFillColorPalette != null)
            {
                this.StrokeAndFillColorPalette.IsVisible = false;
            }
        }

        /// <summary>
        /// This and the shape dialog method below hide the list layouts without destroying them,
        /// and are safe to call before the layouts exist.
        /// </summary>
        internal void HideTextMarkupAnnotationDialog()
        {
            if (this.TextMarkupListViewLayout != null)
            {
                this.TextMarkupListViewLayout.IsVisible = false;
            }
        }

        internal void HideShapeAnnotationDialog()
        {
            if (this.ShapeAnnotationListViewLayout != null)
            {
                this.ShapeAnnotationListViewLayout.IsVisible = false;
            }
        }

        /// <summary>
        /// The dialog is added as a child of the viewer first and then hidden, so it is part of the
        /// layout but not shown until opened. Its NoMatchesFound event is routed back through
        /// SearchDialog_NoMatchesFound, and the viewer itself is handed over as the dialog's search
        /// helper.
        /// </summary>
        internal void CreateSearchDialog()
        {
            this.SearchDialog = new SearchDialog();
            if (this.EnableLiquidGlassEffect)
            {
                this.SearchDialog.SetLiquidGlassEffect(this.EnableLiquidGlassEffect);
            }

            this.Children.Add(this.SearchDialog);
            // The search entry and the match count are pinned to left-to-right layout, so they
            // keep that direction even when the viewer is laid out right to left; both must exist
            // for either to be changed.
            if (this.SearchDialog.SearchCount != null && this.SearchDialog.SearchView != null)
            {
                this.SearchDialog.SearchView.FlowDirection = FlowDirection.LeftToRight;
                this.SearchDialog.SearchCount.FlowDirection = FlowDirection.LeftToRight;
            }

            this.SearchDialog.IsVisible = false;
            this.SearchDialog.NoMatchesFound += this.SearchDialog_NoMatchesFound;
            this.SearchDialog.SearchHelper = this;
        }

        /// <summary>
        /// With keepWhileSearching set, the dialog closes only when annotationsLoader exists and
        /// reports that no search has started; if annotationsLoader is null the dialog stays open.
        /// Without the flag, the dialog closes whenever it exists.
        /// </summary>
        internal void CloseSearchDialog(bool keepWhileSearching = false)
        {
            if (keepWhileSearching)
            {
                if (this.annotationsLoader != null && !this.annotationsLoader.IsSearchStarted)
                {
                    this.SearchDialog?.Close();
                }
            }
            else
            {
                this.SearchDialog?.Close();
            }
        }

        /// <summary>
        /// Hides all five stamp-related views; each is checked separately because any of them may
        /// not have been created yet.
        /// </summary>
        internal void CloseStampDialogs()
        {
            if (this.CustomStampViewDialog != null)
            {
                this.CustomStampViewDialog.IsVisible = false;
            }

            if (this.StampContextMenu != null)
            {
                this.StampContextMenu.IsVisible = false;
            }

            if (this.StandardStampListView != null)
            {
                this.StandardStampListView.IsVisible = false;
            }

            if (this.CustomStampListView != null)
            {
                this.CustomStampListView.IsVisible = false;
            }

            if (this.StampMoreOptionLayoutViewDesktop != null)
            {
                this.StampMoreOptionLayoutViewDesktop.IsVisible = false;
            }
        }

        /// <summary>
        /// Forwards the dialog's own NoMatchesFound event back to the dialog, so it can show its
        /// no-match state.
        /// </summary>
        private void SearchDialog_NoMatchesFound(object sender, EventArgs e)
        {
            this.SearchDialog?.NotifyNoMatchesFound();
        }

        /// <summary>
        /// The current document is unloaded and the busy indicator stopped before the public
        /// PasswordRequested event is raised, so a handler sees an idle viewer. The arguments are
        /// stored for later use by the password flow.
        /// </summary>
        private void OnPasswordRequested(object sender, PasswordRequestedEventArgs e)
        {
            this.Unload();
            this.LoadingIndicator?.CanShowBusy(false);
            this.PasswordRequested?.Invoke(this, e);
            this.m_passwordRequestedEventArgs = e;

            // The loading flag is cleared before either branch, so the document manager no longer
            // reports a load in progress while the password is pending.
            if (e != null)
            {
                if (this.m_documentManager != null)
                {
                    this.m_documentManager.IsLoadingInProgress = false;
                }

                // An unhandled request shows the built-in password dialog on the UI thread. A
                // handled request with a non-empty password reloads the same source with that
                // password and the stored flatten options; a handled request with an empty
                // password ends here and nothing is reloaded.
                if (!e.Handled)
                {
                    this.Dispatch(this.ShowPasswordDialog);
                }
                else if (!string.IsNullOrEmpty(e.Password))
                {
                    this.LoadDocumentSource(e.DocumentSource, e.Password, this.flattenOptions);
                }
            }
        }

        private void OnDocumentLoadingCompleted(object sender, DocumentLoadedEventArgs e)
        {
            // Without load results there is nothing to size or count, so the method exits before
            // touching zoom or the new-document flag.
            if (e == null)
            {
                return;
            }

            if (this.m_viewportManager != null && this.m_documentManager != null)
            {
                // Page count and page bounds must be set on the viewport manager before the
                // dispatched layout work runs, because sizing and rendering read them.
                this.m_viewportManager.PageCount = e.TotalPagesParsed;
                this.m_viewportManager.PagesBoundsInfo = this.m_documentManager.PagesBoundsInfo;
                // The dispatched block sizes the document view and the scroll content to the
                // parsed document size, refreshes the extents, marks the document as loaded and
                // only then runs the preload requests queued before loading finished, followed by
                // bookmarks, the DocumentLoaded notification and the outline.
                this.Dispatch(() =>
                {
                    this.DocumentView?.SizeTo(e.DocumentWidth, e.DocumentHeight);
                    this.ScrollView?.UpdateContentSize(e.DocumentWidth, e.DocumentHeight);
                    this.UpdateExtentDimensions();
                    this.m_isDocumentLoaded = true;
                    this.ExecutePreloadRequests();
                    annotationsLoader?.GetLoadedCustomBookmarks();
                    this.OnDocumentLoaded(e);
                    if (this.m_documentManager.LoadedDocument != null && this.OutlineView != null)
                    {
                        this.OutlineView.PopulateInitialBookmarks(this.m_documentManager.LoadedDocument.Bookmarks);
                        this.OutlineView.PopulateCustomBookmarks();
                    }

                    // Backup load inputs are cleared last, after every other step in the block has
                    // run.
                    this.ClearBackupLoadInputs();
                });

                // A pending overscan request is only applied when it asks for more than one page
                // per side; the page cache manager is initialized first, since buffered pages are
                // kept in it.
                if (this.m_overscanCountRequest.HasValue && this.m_overscanCountRequest.Value > 1)
                {
                    if (this.m_documentManager != null)
                    {
                        this.m_documentManager.InitializePdfPageCacheManager();
                    }

                    if (this.pageBufferPerSideModifiedInternal)
                    {
                        // If the OverscanCount is modified before load the document,
                        // to avoid multiple refresh.
                        this.OverscanCount = m_overscanCountRequest.Value;
                        this.pageBufferPerSideModifiedInternal = false;
                    }
                    else
                    {
                        // When the request came from outside the property setter, the document
                        // view gets the value directly and pages are requested again so the extra
                        // buffered pages are rendered.
                        if (this.DocumentView != null && this.m_viewportManager != null)
                        {
                            DocumentView.OverscanCount = m_overscanCountRequest.Value;
                            this.m_viewportManager.InvokePagesRequest();
                        }
                    }

                    if (this.PageLayoutMode == PageLayoutMode.Single)
                    {
                        // If page layout mode is single then no need to render next or previous page simultaneously.
                        m_documentManager?.PdfPageCacheManager?.CancelQueueProcess();
                    }
                    // The request is cleared so it is applied once per load and not reapplied on
                    // the next document.
                    m_overscanCountRequest = null;
                }
            }

            // Zoom is fitted to the zoom mode even when no viewport manager exists, and only then
            // is the new-document flag reset, on the UI thread: a load's thread comes here before
            // the views' unload (whose zoom to 1 keeps the zoom mode) and the work queued above run.
            this.AdjustZoomForZoomMode(this.ZoomMode);
            this.Dispatch(() => this.m_newDocumentLoad = false);
        }

        /// <summary>
        /// Runs only when the page number entry does not have focus, so typing in it is not
        /// interrupted. The entry is disabled for the duration of the Focus call and re-enabled
        /// right after, so it stays usable afterwards.
        /// </summary>
        internal void FocusPDFViewer()
        {
            if (this.TopToolbarDesktop != null && this.TopToolbarDesktop.PageEntry != null && !this.TopToolbarDesktop.PageEntry.IsFocused)
            {
                this.TopToolbarDesktop.PageEntry.IsEnabled = false;
                this.Focus();
                this.TopToolbarDesktop.PageEntry.IsEnabled = true;
            }
        }

        /// <summary>
        /// Each color property is bound with SetDynamicResource to a theme key, so the value
        /// follows the key whenever the resource dictionary changes instead of being copied once.
        /// Several properties share a key: the separator key feeds four properties, and the page
        /// size list reuses the shape list keys.
        /// </summary>
        void IThemeElement.OnControlThemeChanged(string e, string i)
        {
            this.SetDynamicResource(ControlBackgroundColorProperty, "CalvaRoControlBackgroundColor");
            this.SetDynamicResource(ToolbarDesktopBackgroundColorProperty, "CalvaRoToolbarBackgroundColor");
            this.SetDynamicResource(ToolbarDesktopTextColorProperty, "CalvaRoToolbarTextColor");
            this.SetDynamicResource(PrimaryToolbarViewDesktopEntryViewBackgroundColorProperty, "CalvaRoPageNumberEntryViewBackgroundColor");
            this.SetDynamicResource(PrimaryToolbarViewDesktopEntryViewTextColorProperty, "CalvaRoPageNumberEntryViewTextColor");
            this.SetDynamicResource(PrimaryToolbarViewDesktopEntryViewFocusedColorProperty, "CalvaRoPageNumberEntryViewFocusedStrokeColor");
            this.SetDynamicResource(PrimaryToolbarViewDesktopEntryViewUnFocusedColorProperty, "CalvaRoPageNumberEntryViewUnFocusedStrokeColor");
            this.SetDynamicResource(PrimaryToolbarViewDesktopSeparatorColorProperty, "CalvaRoSeparatorColor");
            this.SetDynamicResource(StampContextMenuSeparatorColorProperty, "CalvaRoSeparatorColor");
            this.SetDynamicResource(PrimaryToolbarViewEntryViewStrokeColorProperty, "CalvaRoPageNumberEntryViewUnFocusedStrokeColor");
            this.SetDynamicResource(DesktopToolbarStrokeSliderActiveFillColorProperty, "CalvaRoSliderTrackStyleActiveFillColor");
            this.SetDynamicResource(DesktopToolbarStrokeSliderInActiveFillColorProperty, "CalvaRoSliderTrackStyleInActiveFillColor");
            this.SetDynamicResource(DesktopToolbarStrokeSliderThumbStyleColorProperty, "CalvaRoSliderThumbStyleColor");
            this.SetDynamicResource(DesktopToolbarStrokeSliderThumbOverlayStyleColorProperty, "CalvaRoSliderThumbOverlayStyleColor");
            this.SetDynamicResource(DesktopToolbarIconIsPressedColorProperty, "CalvaRoToolbarIconIsPressedColor");
            this.SetDynamicResource(DesktopToolbarIconIsHoveredColorProperty, "CalvaRoToolbarIconIsHoveredColor");
            this.SetDynamicResource(StampContextMenuBackgroundColorProperty, "CalvaRoStampContextMenuBackgroundColor");
            this.SetDynamicResource(StampContextMenuIsPressedColorProperty, "CalvaRoStampContextMenuItemIsPressedColor");
            this.SetDynamicResource(StampContextMenuIsHoveredColorProperty, "CalvaRoStampContextMenuItemIsHoveredColor");
            this.SetDynamicResource(MobileToolbarIconIsPressedColorProperty, "CalvaRoToolbarIconIsPressedColor");
            this.SetDynamicResource(MobileToolbarIconIsHoveredColorProperty, "CalvaRoToolbarIconIsHoveredColor");
            this.SetDynamicResource(MobileToolbarBackgroundColorProperty, "CalvaRoToolbarBackgroundColor");
            this.SetDynamicResource(MobileToolbarTextColorProperty, "CalvaRoToolbarTextColor");
            this.SetDynamicResource(MobileToolbarSliderActiveFillColorProperty, "CalvaRoSliderTrackStyleActiveFillColor");
            this.SetDynamicResource(MobileToolbarSliderInActiveFillColorProperty, "CalvaRoSliderTrackStyleInActiveFillColor");
            this.SetDynamicResource(MobileToolbarSliderThumbStyleColorProperty, "CalvaRoSliderThumbStyleColor");
            this.SetDynamicResource(PageLayoutModeSelectionColorProperty, "CalvaRoPageLayoutModeSelectionColor");
            this.SetDynamicResource(MobileSearchBusyIndicatorColorProperty, "CalvaRoSearchDialogSearchBusyIndicatorColor");
            this.SetDynamicResource(MobileSeparatorColorProperty, "CalvaRoSeparatorColor");
            this.SetDynamicResource(ToastBackgroundColorProperty, "CalvaRoToastBackgroundColor");
            this.SetDynamicResource(ToastTextColorProperty, "CalvaRoToastTextColor");
            this.SetDynamicResource(ScrollableIndicatorColorProperty, "CalvaRoScrollableIndicatorColor");
            this.SetDynamicResource(ToolbarBorderColorProperty, "CalvaRoSeparatorColor");
            this.SetDynamicResource(ShapeAnnotationListViewBackgroundColorProperty, "CalvaRoShapeListViewBackgroundColor");
            this.SetDynamicResource(ShapeAnnotationListViewTextColorProperty, "CalvaRoShapeListViewTextColor");
            this.SetDynamicResource(ShapeAnnotationListViewHoverColorProperty, "CalvaRoShapeListViewItemMouseHoverColor");
            this.SetDynamicResource(ShapeAnnotationListViewPressedColorProperty, "CalvaRoShapeListViewItemPressedColor");
            this.SetDynamicResource(TextMarkupAnnotationListViewBackgroundColorProperty, "CalvaRoTextMarkupListViewBackgroundColor");
            this.SetDynamicResource(TextMarkupAnnotationListViewTextColorProperty, "CalvaRoTextMarkupListViewTextColor");
            this.SetDynamicResource(TextMarkupAnnotationListViewHoverColorProperty, "CalvaRoTextMarkupListViewItemMouseHoverColor");
            this.SetDynamicResource(TextMarkupAnnotationListViewPressedColorProperty, "CalvaRoTextMarkupListViewItemPressedColor");
            this.SetDynamicResource(ViewModeOptionBackgroundColorProperty, "CalvaRoViewModeOptionsListViewBackgroundColor");
            this.SetDynamicResource(ViewModeOptionTextColorProperty, "CalvaRoViewModeOptionsListViewTextColor");
            this.SetDynamicResource(ViewModeOptionHoverColorProperty, "CalvaRoViewModeOptionsListViewItemMouseHoverColor");
            this.SetDynamicResource(ViewModeOptionPressedColorProperty, "CalvaRoViewModeOptionsListViewItemPressedColor");
            this.SetDynamicResource(StickyNoteIconListViewBackgroundColorProperty, "CalvaRoStickyNoteIconListViewBackgroundColor");
            this.SetDynamicResource(StickyNoteIconListViewTextColorProperty, "CalvaRoStickyNoteIconListViewTextColor");
            this.SetDynamicResource(StickyNoteIconListViewHoverColorProperty, "CalvaRoStickyNoteIconListViewHoverColor");
            this.SetDynamicResource(StickyNoteIconListViewPressedColorProperty, "CalvaRoStickyNoteIconListViewPressedColor");
            this.SetDynamicResource(PageSizeListViewBackgroundColorProperty, "CalvaRoShapeListViewBackgroundColor");
            this.SetDynamicResource(PageSizeListViewTextColorProperty, "CalvaRoShapeListViewTextColor");
            this.SetDynamicResource(PageSizeListViewHoverColorProperty, "CalvaRoShapeListViewItemMouseHoverColor");
            this.SetDynamicResource(PageSizeListViewPressedColorProperty, "CalvaRoShapeListViewItemPressedColor");
        }

        void IThemeElement.OnCommonThemeChanged(string e, string i)
        {
        }

        /// <summary>
        /// Exits when toolbars are hidden or the top toolbar has no item named "Redaction". The
        /// Apply button is enabled only while at least one redaction mark remains, for example
        /// disabled once the count drops from 1 to 0.
        /// </summary>
        private void UpdateRedactionToolbarIconsOnRemoved()
        {
            if (!this.ShowToolbars)
            {
                return;
            }

            if (TopToolbarDesktop?.Items?.GetByName("Redaction") == null)
            {
                return;
            }

            if (this.RedactionToolbarViewDesktop != null && this.RedactionToolbarViewDesktop.ApplyButton != null)
            {
                if (this.RedactionMarks != null && this.RedactionMarks.Count > 0)
                {
                    this.RedactionToolbarViewDesktop.ApplyButton.IsEnabled = true;
                }
                else
                {
                    this.RedactionToolbarViewDesktop.ApplyButton.IsEnabled = false;
                }
            }

            // Annotation mode is reset to None whenever these toolbar parts exist. While marks
            // remain, the secondary toolbar and the redaction toolbar are shown and the annotation
            // toolbar is hidden so only one toolbar occupies the secondary row; with no marks
            // left, their visibility is left as it is.
            if (this.RedactionToolbarViewDesktop != null && this.SecondaryToolbarGridViewDesktop != null && this.RedactionToolbarViewDesktop.ScrollableToolbar != null)
            {
                this.AnnotationMode = AnnotationMode.None;
                if (this.RedactionMarks != null && this.RedactionMarks.Count > 0)
                {
                    this.SecondaryToolbarGridViewDesktop.IsVisible = true;
                    this.RedactionToolbarViewDesktop.ScrollableToolbar.IsVisible = true;
                    // If ToolbarGridView is null the null-conditional yields no value, the
                    // comparison with 0 is false and the row is left untouched; a collapsed row is
                    // expanded to 56 units.
                    if (this.ToolbarGridView?.RowDefinitions[1].Height.Value == 0)
                    {
                        this.ToolbarGridView.RowDefinitions[1].Height = new GridLength(56);
                    }

                    if (this.AnnotationsToolbarViewDesktop != null && this.AnnotationsToolbarViewDesktop.ScrollableToolbar != null && this.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible)
                    {
                        this.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Called after a mark is added; applies the same rules as the removal update, so after the
        /// first mark is added the Apply button is enabled and the redaction toolbar row is shown.
        /// </summary>
        private void UpdateRedactionToolbarIconsOnAdded()
        {
            if (!this.ShowToolbars)
            {
                return;
            }

            if (TopToolbarDesktop?.Items?.GetByName("Redaction") == null)
            {
                return;
            }

            if (this.RedactionToolbarViewDesktop != null && this.RedactionToolbarViewDesktop.ApplyButton != null)
            {
                if (this.RedactionMarks != null && this.RedactionMarks.Count > 0)
                {
                    this.RedactionToolbarViewDesktop.ApplyButton.IsEnabled = true;
                }
                else
                {
                    this.RedactionToolbarViewDesktop.ApplyButton.IsEnabled = false;
                }
            }

            if (this.RedactionToolbarViewDesktop != null && this.SecondaryToolbarGridViewDesktop != null && this.RedactionToolbarViewDesktop.ScrollableToolbar != null)
            {
                this.AnnotationMode = AnnotationMode.None;
                if (this.RedactionMarks != null && this.RedactionMarks.Count > 0)
                {
                    this.SecondaryToolbarGridViewDesktop.IsVisible = true;
                    this.RedactionToolbarViewDesktop.ScrollableToolbar.IsVisible = true;
                    // The row is expanded only when the grid and its row definitions exist and row
                    // 1 is collapsed to height 0.
                    if (this.ToolbarGridView != null && this.ToolbarGridView.RowDefinitions != null)
                    {
                        if (this.ToolbarGridView.RowDefinitions[1].Height.Value == 0)
                        {
                            this.ToolbarGridView.RowDefinitions[1].Height = new GridLength(56);
                        }
                    }

                    if (this.AnnotationsToolbarViewDesktop != null && this.AnnotationsToolbarViewDesktop.ScrollableToolbar != null && this.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible)
                    {
                        this.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// A change tracker must be ready before the change can be registered, so
        /// CheckChangeTrackerReady runs first.
        /// </summary>
        private void OnRedactionMarkAdded(object sender, RedactionEventArgs e)
        {
            if (e.RedactionMark == null)
            {
                return;
            }

            this.CheckChangeTrackerReady();

            // The command keeps the mark together with a remove callback and an
            // add-without-notification callback, so the change tracker can take the mark out and
            // put it back.
            IChangeCommand action = new RedactionAddRemoveCommand(
                 e.RedactionMark,
                 this.RemoveRedactionMark,
                 this.AddRedactionWithoutNotification);

            this.changeTracker?.RegisterChange(action);
            // The document is marked as modified, and the undo and redo buttons are refreshed
            // before the toolbar so they reflect the newly registered change.
            this.modificationMade = true;
            this.UpdateUndoRedoButtons();
            this.UpdateRedactionToolbarIconsOnAdded();
        }

        /// <summary>
        /// No change is registered on removal; the handler only refreshes the toolbar, and it exits
        /// if the mark, the redaction manager or its mark list is missing.
        /// </summary>
        private void OnRedactionMarkRemoved(object sender, RedactionEventArgs e)
        {
            if (e.RedactionMark == null || this.RedactionManager == null || this.RedactionManager.RedactionMarks == null)
            {
                return;
            }

            this.UpdateRedactionToolbarIconsOnRemoved();
        }

        /// <summary>
        /// Selecting the mark that is already selected does nothing. A different previously
        /// selected mark is deselected first, so at most one mark is selected at a time.
        /// </summary>
        private void OnRedactionMarkSelected(object sender, RedactionEventArgs e)
        {
            if (e.RedactionMark == null || this.SelectedRedactionMark == e.RedactionMark)
            {
                return;
            }

            if (this.SelectedRedactionMark != null && this.SelectedRedactionMark != e.RedactionMark)
            {
                this.DeselectRedactionMark(this.SelectedRedactionMark);
            }

            // After selection, redaction mode is reset to None and single-page panning is turned
            // off with the false argument.
            this.SelectedRedactionMark = e.RedactionMark;
            this.RedactionMode = RedactionMode.None;
            this.DisableOrEnableSinglePagePanMode(false);

            // Double-tap zoom is turned off on the continuous scroll view and on each single-page
            // view; the single-page change is skipped when the main scroll view or its listener is
            // missing.
            if (ScrollView != null && ScrollView.m_panZoomListener != null)
            {
                ScrollView.m_panZoomListener.AllowDoubleTapZoom = false;
                this.SetSinglePageDoubleTapZoom(false);
            }

            // The Delete button follows the selection; a mark has just been assigned, so it ends
            // up enabled.
            if (this.RedactionToolbarViewDesktop != null && this.RedactionToolbarViewDesktop.DeleteButton != null)
            {
                if (this.SelectedRedactionMark != null)
                {
                    this.RedactionToolbarViewDesktop.DeleteButton.IsEnabled = true;
                }
                else
                {
                    this.RedactionToolbarViewDesktop.DeleteButton.IsEnabled = false;
                }
            }

            // With redaction mode now None, the area and text marking buttons lose their
            // highlighted background.
            if (this.RedactionMode == RedactionMode.None)
            {
                if (this.RedactionToolbarViewDesktop != null && this.RedactionToolbarViewDesktop.AreaMarkButton != null)
                {
                    this.RedactionToolbarViewDesktop.AreaMarkButton.Background = Colors.Transparent;
                }

                if (this.RedactionToolbarViewDesktop != null && this.RedactionToolbarViewDesktop.TextMarkButton != null)
                {
                    this.RedactionToolbarViewDesktop.TextMarkButton.Background = Colors.Transparent;
                }
            }
        }

        /// <summary>
        /// The page layout mode decides which view holds the mark: the continuous document view or
        /// the single-page container.
        /// </summary>
        internal void DeselectRedactionMark(RedactionMark redactionMark)
        {
            if (this.PageLayoutMode == PageLayoutMode.Continuous)
            {
                DocumentView?.DeselectRedactionMark(redactionMark);
            }
            else
            {
                this.SinglePageViewContainer?.DeselectRedactionMark(redactionMark);
            }

            // The selection is cleared only when the passed mark is the selected one, so
            // deselecting some other mark leaves the current selection unchanged.
            if (redactionMark == this.SelectedRedactionMark)
            {
                this.SelectedRedactionMark = null;
            }
        }

        /// <summary>
        /// Reverses the selection handler: the selected mark is cleared, double-tap zoom is
        /// restored, single-page panning is re-enabled and the Delete button is disabled.
        /// </summary>
        private void OnRedactionMarkDeselected(object sender, RedactionEventArgs e)
        {
            if (e.RedactionMark == null)
            {
                return;
            }

            this.SelectedRedactionMark = null;

            // The continuous scroll view always gets double-tap zoom back as true, while the
            // single pages get the viewer's AllowDoubleTapZoom value; both are skipped when the
            // main scroll view or its listener is missing.
            if (ScrollView != null && ScrollView.m_panZoomListener != null)
            {
                if (!ScrollView.m_panZoomListener.AllowDoubleTapZoom)
                {
                    ScrollView.m_panZoomListener.AllowDoubleTapZoom = true;
                }

                this.SetSinglePageDoubleTapZoom(this.AllowDoubleTapZoom);
            }

            this.DisableOrEnableSinglePagePanMode(true);
            if (this.RedactionToolbarViewDesktop != null && this.RedactionToolbarViewDesktop.DeleteButton != null)
            {
                if (this.SelectedRedactionMark != null)
                {
                    this.RedactionToolbarViewDesktop.DeleteButton.IsEnabled = true;
                }
                else
                {
                    this.RedactionToolbarViewDesktop.DeleteButton.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Turns double-tap zoom on or off on each single-page scroll view.
        /// </summary>
        private void SetSinglePageDoubleTapZoom(bool allow)
        {
            // When the container is null, the bound is a null int and i < null is false, so the
            // loop runs zero times instead of throwing.
            for (int i = 0; i < this.SinglePageViewContainer?.Pages.Length; i++)
            {
                SinglePageScrollView singlePage = this.SinglePageViewContainer.Pages[i];
                if (singlePage != null && singlePage.m_panZoomListener != null)
                {
                    singlePage.m_panZoomListener.AllowDoubleTapZoom = allow;
                }
            }
        }

        /// <summary>
        /// Extents are floored to whole units, for example a width of 812.7 becomes 812. When no
        /// extent size is available, the previous values are kept.
        /// </summary>
        private void UpdateExtentDimensions()
        {
            if (this.ScrollView != null)
            {
                if (this.ScrollView.ExtentSize != null)
                {
                    this.ExtentWidth = Math.Floor(this.ScrollView.ExtentSize.Value.Width);
                    this.ExtentHeight = Math.Floor(this.ScrollView.ExtentSize.Value.Height);
                }
            }
        }

        /// <summary>
        /// The public event is raised first; only if no handler set Handled is a message dialog
        /// shown, on the UI thread, titled with the localized "Error" string or the literal "Error"
        /// when no translation exists. An empty message shows nothing.
        /// </summary>
        private void InvokeDocumentLoadFailed(DocumentLoadFailedEventArgs e)
        {
            this.DocumentLoadFailed?.Invoke(this, e);
            if (e != null && !e.Handled)
            {
                this.Dispatch(() =>
                {
                    if (!string.IsNullOrEmpty(e.Message))
                    {
                        ShowMessageDialog(CalvaRoResources.GetLocalizedString("Error") ?? "Error", e.Message);
                    }
                });
            }
        }

        /// <summary>
        /// Each call replaces documentOutline with a new empty collection, then adds one
        /// OutlineElement per entry of the given collection in index order.
        /// </summary>
        internal void PopulateDocumentOutline(PdfBookmarkBase bookmarks)
        {
            documentOutline = [];
            for (int i = 0; i < bookmarks.Count; i++)
            {
                OutlineElement outlineElement = new OutlineElement(bookmarks[i]);
                this.documentOutline?.Add(outlineElement);
            }
        }

        /// <summary>
        /// While a dialog is open the document view is taken out of the accessibility tree, so
        /// assistive technology does not reach page content behind the dialog; closing puts it
        /// back.
        /// </summary>
        private void OnDialogVisibilityChange(bool isDialogOpen)
        {
            DialogBase.IsAnyDialogOpen = isDialogOpen;
            if (this.DocumentView != null)
            {
                AutomationProperties.SetIsInAccessibleTree(this.DocumentView, !isDialogOpen);
            }
        }

        /// <summary>
        /// Opening means adding the dialog as a child of ScrollViewGridDesktop; a dialog that
        /// already reports IsOpen is not added a second time.
        /// </summary>
        internal void ShowDialog(DialogBase dialog)
        {
            if (dialog != null && dialog.IsOpen == false)
            {
                this.OnDialogVisibilityChange(true);
                this.ScrollViewGridDesktop?.Children.Add(dialog);
            }
        }

        /// <summary>
        /// Opens a sticky note dialog with the same steps: the open state is recorded and the
        /// dialog is added to the grid only if it is not already open.
        /// </summary>
        private void ShowDialog(StickyNoteDialog dialog)
        {
            if (dialog != null && dialog.IsOpen == false)
            {
                this.OnDialogVisibilityChange(true);
                this.ScrollViewGridDesktop?.Children.Add(dialog);
            }
        }

        /// <summary>
        /// The close runs on the UI thread, and IsOpen is checked inside the dispatched action, so
        /// the dialog's state when that action runs decides. A sticky note dialog also drops the
        /// focus of its note first.
        /// </summary>
        internal void CloseDialog(DialogBase dialog)
        {
            this.Dispatch(
                ()
                    =>
                {
                    if (dialog != null && dialog.IsOpen)
                    {
                        if (dialog is StickyNoteDialog)
                        {
                            if (this.FocusedStickyNote != null)
                            {
                                this.FocusedStickyNote.Unfocus();
                                this.FocusedStickyNote = null;
                            }
                        }

                        this.OnPropertyChanged(nameof(this.DialogBase));
                        this.OnDialogVisibilityChange(false);
                        this.ScrollViewGridDesktop?.Children.Remove(dialog);
                    }
                });
        }

        /// <summary>
        /// List dialogs for form fields are dismissed rather than removed from the grid; the
        /// property change and the visibility flags are still updated when the dialog is null.
        /// </summary>
        private void CloseDialog(ComboBoxFormFieldListDialog dialog)
        {
            this.Dispatch(
                ()
                    =>
                {
                    dialog?.Dismiss();
                    this.OnPropertyChanged(nameof(this.DialogBase));
                    this.OnDialogVisibilityChange(false);
                });
        }

        /// <summary>
        /// Same steps as the combo box overload, applied to the list box dialog.
        /// </summary>
        private void CloseDialog(ListBoxFormFieldListDialog dialog)
        {
            this.Dispatch(
                () =>
                {
                    dialog?.Dismiss();
                    this.OnPropertyChanged(nameof(this.DialogBase));
                    this.OnDialogVisibilityChange(false);
                });
        }

        /// <summary>
        /// Closes both form-field list dialogs, then any open combo box lists in the continuous
        /// view and on each single page whose content is a PdfPageView.
        /// </summary>
        internal void CloseOpenFormFieldDialogs()
        {
            this.CloseDialog(this.comboBoxFormFieldListDialog);
            this.CloseDialog(this.listBoxFormFieldListDialog);
            DocumentView?.CloseComboBoxListView();
            if (this.SinglePageViewContainer != null)
            {
                for (int i = 0; i < this.SinglePageViewContainer.Pages.Length; i++)
                {
                    SinglePageScrollView? scrollView = this.SinglePageViewContainer.Pages[i];
                    if (scrollView != null)
                    {
                        PdfPageView? page = scrollView.Content as PdfPageView;
                        if (page != null)
                        {
                            page.CloseAllComboBoxListView();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the DialogBase overload, the focused sticky note loses focus immediately rather
        /// than in the dispatched action. The selected annotation is deselected unless the close
        /// came from a back tap, which leaves the selection in place.
        /// </summary>
        private void CloseDialog(StickyNoteDialog dialog, bool isBackTapped = false)
        {
            if (this.focusedStickyNote != null)
            {
                this.focusedStickyNote.Unfocus();
                this.focusedStickyNote = null;
            }

            if (!isBackTapped && this.SelectedAnnotation != null)
            {
                this.DeselectAnnotation(this.SelectedAnnotation);
            }

            // Removal is dispatched, and StickyNoteModalViewDisappearing is raised only if the
            // dialog was still open when the action ran.
            this.Dispatch(
                ()
                    =>
                {
                    if (dialog != null && dialog.IsOpen)
                    {
                        this.OnDialogVisibilityChange(false);
                        this.ScrollViewGridDesktop?.Children.Remove(dialog);
                        this.StickyNoteModalViewDisappearing?.Invoke(this, EventArgs.Empty);
                    }
                });
        }

        /// <summary>
        /// The flag is written only when the view is currently visible, so closing an already
        /// hidden outline does not set the property again.
        /// </summary>
        private void CloseOutlineView()
        {
            if (this.IsOutlineViewVisible)
            {
                this.IsOutlineViewVisible = false;
            }
        }

        /// <summary>
        /// Same rule as for the outline: the property is set only when the panel is showing.
        /// </summary>
        internal void CloseCommentsPanel()
        {
            if (this.IsCommentsPanelVisible)
            {
                this.IsCommentsPanelVisible = false;
            }
        }

        /// <summary>
        /// Each call creates a new message dialog with fresh theme settings and button styles and
        /// subscribes its CloseRequested event.
        /// </summary>
        private void CreateMessageDialog()
        {
            this.messageDialog = new MessageDialog();
            this.messageDialog.MessageDialogSettings = new MessageDialogThemeSettings();
            this.messageDialog.ApplyStyleForButtons();
            if (this.EnableLiquidGlassEffect)
            {
                this.messageDialog.SetLiquidGlassEffect(this.EnableLiquidGlassEffect);
            }

            this.messageDialog.CloseRequested += this.MessageDialog_CloseRequested;
        }

        /// <summary>
        /// Created lazily and only once; later calls reuse the existing dialog, so the close
        /// handler is subscribed a single time.
        /// </summary>
        private void CreatePageNavigationErrorDialog()
        {
            if (this.pageNavigationErrorMessage is null)
            {
                this.pageNavigationErrorMessage = new PageNavigationErrorDialog();
                this.pageNavigationErrorMessage.MessageDialogSettings = new MessageDialogThemeSettings();
                this.pageNavigationErrorMessage.ApplyStyleForButtons();
                if (this.EnableLiquidGlassEffect)
                {
                    this.pageNavigationErrorMessage.SetLiquidGlassEffect(this.EnableLiquidGlassEffect);
                }

                this.pageNavigationErrorMessage.CloseRequested += this.PageNavigationErrorMessageDialog_CloseRequested;
            }
        }

        /// <summary>
        /// Nothing happens unless both the viewport manager and the document view exist.
        /// </summary>
        internal void SwitchToContinousPageViewMode()
        {
            if (this.m_viewportManager != null && this.DocumentView != null)
            {
                this.m_viewportManager.IsSinglePageView = false;
                // A zoom mode other than Default is saved here, because the zoom is reset to
                // factor 1 below and the mode is assigned again at the end.
                var zoomModetemp = ZoomMode.Default;
                if (this.ZoomMode != ZoomMode.Default)
                {
                    zoomModetemp = this.ZoomMode;
                }

                // The viewport manager's zoom is reset to 1 and its resulting factor copied to the
                // viewer; the scroll view is zoomed only when its own factor differs, which avoids
                // a redundant zoom.
                this.m_viewportManager.UpdateZoomData(1);
                this.ZoomFactor = this.m_viewportManager.ZoomFactor;
                this.m_viewportManager.CurrentPageNumber = this.PageNumber;
                if (this.ScrollView != null && this.ScrollView.ZoomFactor != this.ZoomFactor)
                {
                    this.ZoomTo(this.ZoomFactor);
                }

                // Text selection from the single-page view is cleared before the continuous scroll
                // view is put back, so no stale selection carries over.
                this.m_textInfoManager?.ClearSelectionInfo();
                this.DocumentView.RemoveTextSelection();
                this.AddExistingScrollView();
                this.RenderCurrentPage();
                // When the viewer asks for more than one buffered page per side but the document
                // view still holds 1, the larger value is restored and pages are requested again;
                // the layout mode change is signaled in both cases.
                if (this.OverscanCount > 1)
                {
                    if (this.DocumentView.OverscanCount == 1)
                    {
                        this.DocumentView.OverscanCount = this.OverscanCount;
                        this.m_viewportManager.InvokePagesRequest();
                    }

                    this.DocumentView.OnPageLayoutModeChanged();
                }

                // Assigning the saved mode after the current page is rendered reapplies it to the
                // continuous layout, for example a fit mode saved before the zoom was reset to 1.
                if (zoomModetemp != ZoomMode.Default)
                {
                    this.ZoomMode = zoomModetemp;
                }

                // Selection events move from the single-page container to the continuous view, so
                // only one of them reacts to text selection and search.
                this.DocumentView?.WireSelectionEvents();
                this.SinglePageViewContainer?.UnwireSelectionAndTextSearchEvents();
                this.PreserveSearchedTextInContinousLayout();
            }
        }

        /// <summary>
        /// Swaps the single-page container for the continuous scroll view in the grid, then unloads
        /// and reloads the scroll view; nothing happens unless the container, the scroll view and
        /// the document view all exist.
        /// </summary>
        private void AddExistingScrollView()
        {
            if (this.SinglePageViewContainer != null && ScrollView != null && this.DocumentView != null)
            {
                this.ScrollViewGridDesktop?.Remove(this.SinglePageViewContainer);
                this.ScrollViewGridDesktop?.Children.Add(ScrollView);
                this.UnLoadAndReloadScrollView();
            }
        }
    }
}

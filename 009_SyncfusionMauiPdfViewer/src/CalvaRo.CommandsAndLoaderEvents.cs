/*
 * Maps points in the scroll view to page indices and page-relative coordinates, and wires the
 * viewer's bindable commands. It creates the viewport, document and redaction managers and hooks
 * up the annotations loader on first use, subscribing to each one's events once. Annotation and
 * form-field events are routed from there into the viewer's public events, undo/redo change
 * tracking and edit-permission checks. Shared state includes m_viewportManager, m_documentManager,
 * RedactionManager, annotationsLoader, changeTracker and focusedStickyNote. The managers must
 * exist before annotation hookup, so CheckAnnotationsLoaderReady calls CheckDocumentManagerReady
 * itself before handing the document manager to the loader.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Maui.Core.Internals;
using Microsoft.Maui.Graphics;
using Syncfusion.Pdf.Navigation;
using Syncfusion.Pdf.Parsing;
using Paint = Microsoft.Maui.Graphics.Paint;
using Syncfusion.Drawing;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Graphics.Platform;
using Syncfusion.Maui.Themes;
using Syncfusion.Pdf.Redaction;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a class for the CalvaRo.
    /// </summary>
    public sealed partial class CalvaRo : SfView, ITouchListener, IThemeElement
    {
        #region Override Method

        /// <summary>
        /// Returns the zero-based index of the page under a point in scroll-content coordinates,
        /// and sets pagePoint to that point in unzoomed page units; a miss returns -1 with
        /// pagePoint at (-1,-1). In single-page layout it always returns PageNumber - 1, and
        /// pagePoint comes from the single-page view, so a tap beside the page still yields that
        /// page index with pagePoint (-1,-1).
        /// </summary>
        private int GetPageIndexFromScrollPoint(Microsoft.Maui.Graphics.Point scrollPoint, out Microsoft.Maui.Graphics.Point pagePoint)
        {
            // (-1,-1) is the miss value, kept when no page bounds or viewport info are available.
            pagePoint = new Microsoft.Maui.Graphics.Point(-1, -1);
            if (m_viewportManager != null)
            {
                Microsoft.Maui.Graphics.Point tappedPoint = scrollPoint;
                if (m_viewportManager.PagesBoundsInfo != null && m_viewportManager.CurrentViewportInfo != null && m_viewportManager.CurrentViewportInfo.Count > 0)
                {
                    if (this.PageLayoutMode == PageLayoutMode.Single)
                    {
                        pagePoint = GetTappedPointForCurrentSinglePageView(scrollPoint, pagePoint);
                        return this.PageNumber-1;
                    }
                    else if (m_viewportManager.StartingPageNumber > 0)
                    {
                        // StartingPageNumber is one-based, and only the CurrentViewportInfo.Count
                        // pages starting there are hit-tested, so pages outside the viewport are
                        // never matched.
                        var startPageIndex = m_viewportManager.StartingPageNumber - 1;
                        for (int index = startPageIndex; index < startPageIndex + m_viewportManager.CurrentViewportInfo.Count; index++)
                        {
                            // PagesBoundsInfo is indexed by zero-based page index and holds
                            // unzoomed bounds; Rect is a value type, so the scaling below changes
                            // only this local copy.
                            Rect bounds = m_viewportManager.PagesBoundsInfo[index];
                            var extentSize = ScrollView?.ContentSize;
                            if (extentSize != null)
                            {
                                // Example: a 600x800 page at Y = 1000 with ZoomFactor 1.5 becomes
                                // 900x1200 at Y = 1500.
                                bounds.Width *= this.ZoomFactor;
                                bounds.Height *= this.ZoomFactor;
                                // The stored page offset is in unzoomed units and scales along with
                                // the width and height.
                                bounds.Y *= this.ZoomFactor;

                                // Pages are centered horizontally in the content width, e.g.
                                // content width 1200 and page width 900 gives X = (1200 - 900) / 2
                                // = 150.
                                bounds.X = (extentSize.Value.Width - bounds.Width) / 2;
                                // When the whole zoomed document is shorter than the scroll view,
                                // it is centered vertically: the scaled Y is shifted by the gap.
                                if (DocumentView is not null && ScrollView is not null && DocumentView.Height * this.ZoomFactor < ScrollView.Height)
                                {
                                    // Example: scroll view height 1000 and document height 400 at
                                    // zoom 1.5 (600 tall) give a gap of (1000 - 600) / 2 = 200
                                    // added to Y.
                                    var scrollViewHeight = ScrollView.Height;
                                    var actualHeight = DocumentView.Height * this.ZoomFactor;
                                    var gap = (scrollViewHeight - actualHeight) / 2;
                                    bounds.Y += gap;
                                }

                                // On a hit the offset inside the zoomed page is divided by the
                                // zoom, e.g. tap (300,1800) on bounds at (150,1500) with zoom 1.5
                                // gives page point (100,200).
                                if (bounds.Contains(tappedPoint))
                                {
                                    pagePoint.Y = (scrollPoint.Y - bounds.Y) / this.ZoomFactor;
                                    pagePoint.X = (scrollPoint.X - bounds.X) / this.ZoomFactor;
                                    return index;
                                }
                            }
                        }
                    }
                }
            }
            // Reached when no viewport manager exists, no page in the viewport contains the point,
            // or StartingPageNumber is not positive.
            return -1;
        }

        /// <summary>
        /// Hit-tests the current page in single-page layout, where the page's own scroll view holds
        /// one page, so its Y starts at 0 rather than at a document offset. Returns the unzoomed
        /// page point on a hit, or (-1,-1) on a miss, when no page view or content size is
        /// available, or when bounds info is missing.
        /// </summary>
        private Microsoft.Maui.Graphics.Point GetTappedPointForCurrentSinglePageView(Microsoft.Maui.Graphics.Point scrollPoint, Microsoft.Maui.Graphics.Point pagePoint)
        {
            if (m_viewportManager?.PagesBoundsInfo != null && m_viewportManager.CurrentViewportInfo != null && m_viewportManager.CurrentViewportInfo.Count > 0)
            {
                Microsoft.Maui.Graphics.Point tappedPoint = scrollPoint;
                Rect bounds = m_viewportManager.PagesBoundsInfo[this.PageNumber - 1];
                var singlePageScrollView = GetCurrentSinglePageView(this.PageNumber);
                var extentSize = singlePageScrollView?.ContentSize;
                bounds.Y = 0;
                if (extentSize != null)
                {
                    bounds.Width *= this.ZoomFactor;
                    bounds.Height *= this.ZoomFactor;
                    // The zoomed page is centered horizontally in the single-page view's content
                    // width, as in continuous layout.
                    bounds.X = (extentSize.Value.Width - bounds.Width) / 2;
                    if (singlePageScrollView != null && bounds.Height < singlePageScrollView.Height)
                    {
                        // Vertically center the page when smaller than SfScrollView
                        var vertGap = singlePageScrollView.Height - bounds.Height;
                        // Example: view height 1000 and zoomed page height 600 put the page top at
                        // 200; a page taller than the view keeps Y = 0.
                        bounds.Y = vertGap / 2;
                    }
                    // Same conversion as continuous layout: subtract the page origin, then divide
                    // by the zoom to get unzoomed page units.
                    if (bounds.Contains(tappedPoint))
                    {
                        pagePoint.Y = (scrollPoint.Y - bounds.Y) / this.ZoomFactor;
                        pagePoint.X = (scrollPoint.X - bounds.X) / this.ZoomFactor;
                        return pagePoint;
                    }
                }
            }
            return new Microsoft.Maui.Graphics.Point(-1, -1);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Creates the bindable commands; the CanExecute predicates read live state, but bound
        /// controls only see a new result after ChangeCanExecute is raised on the command.
        /// </summary>
        private void InitializeCommands()
        {
            GoToPageCommand = new Command(OnGoToPageCommand);
            // Previous and first page are unavailable before a document loads and on page 1; next
            // and last mirror this against PageCount.
            GoToPreviousPageCommand = new Command(GoToPreviousPage,
                () => m_isDocumentLoaded && PageNumber > 1);
            GoToNextPageCommand = new Command(GoToNextPage,
                () => m_isDocumentLoaded && PageNumber < PageCount);
            GoToFirstPageCommand = new Command(GoToFirstPage,
                () => m_isDocumentLoaded && PageNumber > 1);
            GoToLastPageCommand = new Command(GoToLastPage,
                () => m_isDocumentLoaded && PageNumber < PageCount);
            // Print, scroll, load, save and search have no CanExecute predicate, so they always
            // report executable and their handlers ignore parameters of the wrong shape.
            PrintDocumentCommand = new Command(PrintDocument);
            ScrollToOffsetCommand = new Command(OnScrollToOffsetCommand);
            LoadDocumentCommand = new Command(OnLoadDocumentCommand);
            SaveDocumentCommand = new Command(OnSaveDocumentCommand);
            SearchTextCommand = new Command(OnSearchTextCommand);
            // Undo and redo stay disabled until the change tracker exists, because it is only
            // created when the first change is recorded.
            UndoCommand = new Command(Undo, () => changeTracker != null && changeTracker.CanUndo);
            RedoCommand = new Command(Redo, () => changeTracker != null && changeTracker.CanRedo);
            // Remove-all is enabled only while the Annotations collection is non-empty.
            RemoveAllAnnotationsCommand = new Command(RemoveAllAnnotations, () => Annotations.Count > 0);
        }

        /// <summary>
        /// Unloads and drops the stored password-request args; the null check makes repeated calls
        /// harmless.
        /// </summary>
        private void UnloadPasswordEventArgs()
        {
            if (m_passwordRequestedEventArgs != null)
            {
                m_passwordRequestedEventArgs.Unload();
                m_passwordRequestedEventArgs = null;
            }
        }

        /// <summary>
        /// Raises DocumentLoadFailed synchronously with the exception and description; the other
        /// two data values passed to SetData are null.
        /// </summary>
        private void NotifyDocumentLoadingFailed(Exception? e, string description)
        {
            DocumentLoadFailedEventArgs args = new()
            {
            };
            args.SetData(e, description, null, null);
            DocumentLoadFailed?.Invoke(this, args);
        }

        /// <summary>
        /// The parameter is parsed from its string form, so both an int 5 and the string "5" go to
        /// page 5; null or non-numeric values do nothing.
        /// </summary>
        void OnGoToPageCommand(object destinationPage)
        {
            if (int.TryParse(destinationPage?.ToString(), out int index))
            {
                GoToPage(index);
            }
        }

        /// <summary>
        /// Expects exactly two doubles in the order vertical then horizontal, e.g. {300, 40}
        /// scrolls 300 vertically and 40 horizontally; any other shape is ignored.
        /// </summary>
        void OnScrollToOffsetCommand(object parameter)
        {
            if (parameter is double[] dimensions)
            {
                if (dimensions.Length == 2)
                {
                    double verticalOffset = dimensions[0];
                    double horizontalOffset = dimensions[1];
                    ScrollToOffset(verticalOffset, horizontalOffset);
                }
            }
        }

        /// <summary>
        /// Only a Stream parameter triggers a save; null or other types are ignored without error.
        /// </summary>
        void OnSaveDocumentCommand(object parameter)
        {
            if (parameter != null)
            {
                var stream = parameter as Stream;
                if (stream is not null)
                {
                    SaveDocument(stream);
                }
            }
        }

        /// <summary>
        /// Accepts either a bare Stream or an object[] holding a Stream, a string password and
        /// FlattenOptions in any order; a later item of the same type overwrites an earlier one.
        /// </summary>
        void OnLoadDocumentCommand(object parameter)
        {
            Stream? stream = null;
            string? password = null;
            FlattenOptions? flattenOptions = default;
            if (parameter != null && parameter is object[] parameters)
            {
                foreach (object param in parameters)
                {
                    if (param is Stream)
                        stream = (Stream)param;
                    else if (param is string)
                        password = (string)param;
                    else if (param is FlattenOptions)
                        flattenOptions = (FlattenOptions)param;
                }
            }
            else if (parameter is Stream)
                stream = (Stream)parameter;
            // The four branches pick the LoadDocument overload for each combination of password
            // and flatten options; without a stream nothing is loaded and no failure is reported.
            if (stream != null && password is null && flattenOptions is null)
            {
                LoadDocument(stream, null);
            }
            else if (stream != null && password != null && flattenOptions is not null)
            {
                LoadDocument(stream, password, flattenOptions);
            }
            else if (stream != null && password != null && flattenOptions is null)
            {
                LoadDocument(stream, password);
            }
            else if (stream != null && password is null && flattenOptions is not null)
            {
                LoadDocument(stream,  null,flattenOptions);
            }
        }

        /// <summary>
        /// Searches only for a non-empty string, always with TextSearchOptions.None; other
        /// parameter types and empty text are ignored.
        /// </summary>
        async void OnSearchTextCommand(object text)
        {
            if (text is string searchText && !string.IsNullOrEmpty(searchText))
            {
                await SearchTextAsync(searchText, TextSearchOptions.None);
            }
        }

        /// <summary>
        /// Releases viewport state, annotation views and the loaded document, then resets redaction
        /// state; each step is skipped if its manager was never created.
        /// </summary>
        private void UnloadDocumentResources()
        {
            m_viewportManager?.Unload();
            annotationsLoader?.Unload();
            m_documentManager?.UnloadCurrentDocument();
            ResetRedactionManager();
        }

        /// <summary>
        /// Creates the viewport manager once, so its event handlers are subscribed only once; if
        /// ScrollView is still null at that moment, this method does not attach the manager to it.
        /// </summary>
        private void CheckViewportManagerReady()
        {
            if (m_viewportManager == null)
            {
                m_viewportManager = new ViewportManager();
                m_viewportManager.PropertyChanged += OnViewportPropertyChanged;
                m_viewportManager.ScrollChanged += M_viewportManager_ScrollChanged;
                ScrollView?.AssignViewportManager(m_viewportManager);
            }
        }

        private void M_viewportManager_ScrollChanged(object? sender, EventArgs e)
        {

        }

        /// <summary>
        /// Creates the document manager on first call and subscribes its load, password, annotation
        /// and cache events; later calls do nothing, so handlers are never added twice.
        /// </summary>
        internal void CheckDocumentManagerReady()
        {
            if (m_documentManager == null)
            {
                m_documentManager = new PdfDocumentManager();
                m_documentManager.PropertyChanged += OnDocumentPropertyChanged;
                m_documentManager.DocumentLoadingCompleted += OnDocumentLoadingCompleted;
                m_documentManager.DocumentLoadingFailed += OnDocumentLoadingFailed;
                m_documentManager.PasswordRequested += OnPasswordRequested;
                m_documentManager.AnnotationsLoadingCompleted += OnAnnotationsLoadingCompleted;
                m_documentManager.PdfPageCacheMangerAssigned += M_documentManager_PdfPageCacheMangerAssigned;
            }
        }

        /// <summary>
        /// Hands the document manager's page cache manager to the document view once it is
        /// assigned; nothing happens while either is null.
        /// </summary>
        private void M_documentManager_PdfPageCacheMangerAssigned(object? sender, string e)
        {
            if (DocumentView !=null && m_documentManager != null)
            {
                DocumentView.AssignPdfPageCacheManager(m_documentManager.PdfPageCacheManager);
            }
        }

        /// <summary>
        /// Creates the redaction manager and subscribes its mark and apply events once, copying
        /// RedactionSettings only at creation. The document manager is reattached on every call, so
        /// a manager created later still gets linked.
        /// </summary>
        internal void CheckRedactionManagerReady()
        {
            if (this.RedactionManager == null)
            {
                this.RedactionManager = new RedactionManager();
                this.RedactionManager.RedactionMarkAdded += OnRedactionMarkAdded;
                this.RedactionManager.RedactionMarkRemoved += OnRedactionMarkRemoved;
                this.RedactionManager.RedactionMarkSelected += OnRedactionMarkSelected;
                this.RedactionManager.RedactionMarkDeselected += OnRedactionMarkDeselected;
                this.RedactionManager.RedactionApplied += OnRedactionApplied;
                if (this.RedactionSettings != null)
                {
                    this.RedactionManager.RedactionSettings = this.RedactionSettings;
                }
            }
            if (this.RedactionManager != null && m_documentManager != null)
            {
                this.RedactionManager.AttachDocumentManager(m_documentManager);
            }
        }

        /// <summary>
        /// Configures the existing annotations loader once, guarded by
        /// isAnnotationLoaderInitialized; if the loader is null nothing happens and a later call
        /// can still initialize it. Navigation flags, settings and BackupAnnotations are copied at
        /// this point only.
        /// </summary>
        internal void CheckAnnotationsLoaderReady()
        {
            if (!isAnnotationLoaderInitialized && annotationsLoader != null)
            {
                annotationsLoader.EnableDocumentLinkNavigation = this.EnableDocumentLinkNavigation;
                annotationsLoader.EnableHyperlinkNavigation = this.EnableHyperlinkNavigation;
                annotationsLoader.PanModeChangeRequested += AnnotationsLoader_PanModeChangeRequested;
                annotationsLoader.AnnotationSelected += AnnotationsLoader_AnnotationSelected;
                annotationsLoader.AnnotationAdded += AnnotationsLoader_AnnotationAdded;
                annotationsLoader.AnnotationPropertyChanged += AnnotationsLoader_AnnotationPropertyChanged;
                annotationsLoader.FormFieldPropertyChanged += AnnotationsLoader_FormFieldPropertyChanged;
                // Field and widget property changes share one handler, which tells them apart by
                // the sender's type.
                annotationsLoader.FormWidgetPropertyChanged += AnnotationsLoader_FormFieldPropertyChanged;
                annotationsLoader.InkErased += AnnotationsLoader_InkErased;
                annotationsLoader.AnnotationPropertyChanging += AnnotationsLoader_AnnotationPropertyChanging;
                annotationsLoader.FormFieldFocusChanged += AnnotationsLoader_FormFieldFocusChanged;
                annotationsLoader.TextFormFieldTapped += AnnotationsLoader_TextFormFieldTapped;
                annotationsLoader.AnnotationDeselected += AnnotationsLoader_AnnotationDeselected;
                annotationsLoader.PageTapped += AnnotationsLoader_PageTapped;
                annotationsLoader.PageTappedToAddSignature += AnnotationsLoader_PageTappedToAddSignature;
                annotationsLoader.InkSessionEnded += AnnotationsLoader_InkSessionEnded;
                annotationsLoader.Settings = this.AnnotationSettings;
                // Ensures the document manager exists so the loader receives a non-null manager.
                CheckDocumentManagerReady();
                annotationsLoader.SetDocumentManager(m_documentManager);
                annotationsLoader.LinkTapped += AnnotationsLoader_LinkTapped;
                annotationsLoader.FormFieldTapped += AnnotationsLoader_FormFieldTapped;
                annotationsLoader.StickyNoteDoubleTapped += AnnotationsLoader_StickyNoteDoubleTapped;
                annotationsLoader.StickyNoteSelected += AnnotationsLoader_StickyNoteSelected;
                annotationsLoader.StickyNotePointerEntered += AnnotationsLoader_StickyNotePointerEntered;
                annotationsLoader.StickyNotePointerExited += AnnotationsLoader_StickyNotePointerExited;
                annotationsLoader.AnnotationContainerTapped += AnnotationsLoader_AnnotationContainerTapped;
                annotationsLoader.FreeTextEditorClosed += AnnotationsLoader_FreeTextEditorClosed;
                annotationsLoader.BackupAnnotation = this.BackupAnnotations;
                isAnnotationLoaderInitialized = true;
            }
        }

        /// <summary>
        /// Raises Tapped for a tap on a text form field. Position is the tap minus the current
        /// scroll offsets, and is left unset unless both HorizontalOffset and VerticalOffset have
        /// values. PagePosition and PageNumber are filled only when the tap lands on a page.
        /// </summary>
        private void AnnotationsLoader_TextFormFieldTapped(object? sender, TapEventArgs e)
        {
            var gestureEventArgs = new GestureEventArgs();
            double horizontalOffset, verticalOffset;
            if (this.HorizontalOffset.HasValue)
            {
                if (this.VerticalOffset.HasValue)
                {
                    horizontalOffset = this.HorizontalOffset.Value;
                    verticalOffset = this.VerticalOffset.Value;
                    Microsoft.Maui.Graphics.Size scrollContentSize = new Microsoft.Maui.Graphics.Size();
                    // In single-page layout the offsets come from the current page's own viewport
                    // manager instead of the viewer's offsets.
                    if (this.PageLayoutMode == PageLayoutMode.Single)
                    {
                        SinglePageScrollView? singlePageScrollView = GetCurrentSinglePageView(this.PageNumber);
                        if (singlePageScrollView != null)
                        {
                            if (singlePageScrollView.ExtentSize.HasValue)
                            {
                                if (singlePageScrollView.ViewportManager != null && m_documentManager != null)
                                {
                                    scrollContentSize = singlePageScrollView.ExtentSize.Value;
                                    horizontalOffset = singlePageScrollView.ViewportManager.HorizontalOffset;
                                    verticalOffset = singlePageScrollView.ViewportManager.VerticalOffset;
                                }
                            }
                        }
                        // If no single-page view or extent was found, scrollContentSize stays 0x0,
                        // so any positive vertical offset is reset to 0.
                        if (verticalOffset > scrollContentSize.Height)
                        {
                            verticalOffset = 0;
                        }
                    }
                    Microsoft.Maui.Graphics.Point offset = new Microsoft.Maui.Graphics.Point(e.TapPoint.X - horizontalOffset, e.TapPoint.Y - verticalOffset);
                    gestureEventArgs.Position = offset;
                }
            }
            Microsoft.Maui.Graphics.Point point;
            var pageIndex = this.GetPageIndexFromScrollPoint(e.TapPoint, out point);
            if (pageIndex != -1 && m_documentManager != null)
            {
                // The page point is divided by PageSizeMultiplier to convert viewer page units to
                // document units, e.g. (150,300) with multiplier 1.5 gives (100,200); PageNumber
                // is one-based.
                var location = new Syncfusion.Drawing.PointF((float)(point.X / m_documentManager.PageSizeMultiplier), (float)(point.Y / m_documentManager.PageSizeMultiplier));
                gestureEventArgs.PagePosition = location;
                gestureEventArgs.PageNumber = pageIndex + 1;
            }
            Tapped?.Invoke(this, gestureEventArgs);
        }

        /// <summary>
        /// Forwards the free-text editor closing as FreeTextModalViewDisappearing with empty args.
        /// </summary>
        private void AnnotationsLoader_FreeTextEditorClosed(object? sender, EventArgs e)
        {
            FreeTextModalViewDisappearing?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A tap on the annotation container dismisses the overlay toolbar and signature dialog and
        /// clears desktop toolbar highlights.
        /// </summary>
        private void AnnotationsLoader_AnnotationContainerTapped(object sender, EventArgs e)
        {
            CloseOverlayToolbar(true);
            CloseSignatureDialog();

            //To reset the AnnotationMode to None after adding another stamp annotation after completing the signature annotation.
            if (this.AnnotationMode == AnnotationMode.Signature)
            {
                this.AnnotationMode = AnnotationMode.None;
            }

            if (AnnotationsToolbarViewDesktop != null)
            {
                AnnotationsToolbarViewDesktop.ClearButtonHighlights();
            }
        }

        /// <summary>
        /// Adds the signature annotation produced by a page tap in signature mode through the
        /// normal add path.
        /// </summary>
        private void AnnotationsLoader_PageTappedToAddSignature(object? sender, AnnotationEventArgs e)
        {
            if (e.Annotation != null)
            {
                AddAnnotation(e.Annotation);
            }
        }

        /// <summary>
        /// Opens the sticky note dialog for editing only when the settings allow editing this
        /// annotation; AnnotationSettings is assumed non-null here.
        /// </summary>
        private void AnnotationsLoader_StickyNoteSelected(object sender, AnnotationEventArgs e)
        {
            if (e.Annotation != null && this.AnnotationSettings!.CanEdit(e.Annotation))
            {
                ShowStickyNoteDialog(e.Annotation, false, true);
            }
        }


        /// <summary>
        /// Closes the hover preview only when the dialog is not being edited, that is, when the
        /// editor is absent or disabled and the edit label is absent or hidden.
        /// </summary>
        private void AnnotationsLoader_StickyNotePointerExited(object sender, AnnotationEventArgs e)
        {
            if (StickyNoteDialog is not null && (StickyNoteDialog.StickyNoteEditor is null || StickyNoteDialog.StickyNoteEditor.IsEnabled != true) && (StickyNoteDialog.EditLabel is null || StickyNoteDialog.EditLabel.IsVisible != true))
            {
                CloseDialog(StickyNoteDialog, false);
                if (e.Annotation is StickyNoteAnnotation stickyNote)
                {
                    stickyNote.Unfocus();
                }
            }
        }

        /// <summary>
        /// Shows a read-only preview on hover only for notes with text and only when no note is
        /// already focused; recording focusedStickyNote stops another hover from opening a second
        /// preview.
        /// </summary>
        private void AnnotationsLoader_StickyNotePointerEntered(object sender, AnnotationEventArgs e)
        {
            if (e.Annotation != null && focusedStickyNote == null)
            {
                if (e.Annotation is StickyNoteAnnotation stickyNote && !string.IsNullOrEmpty(stickyNote.Text))
                {
                    ShowStickyNoteDialog(e.Annotation, true, false);
                    stickyNote.Focus();
                    focusedStickyNote = stickyNote;
                }
            }
        }

        /// <summary>
        /// Focusing a text field closes any open combo box list before FormFieldFocusChanged is
        /// raised.
        /// </summary>
        private void AnnotationsLoader_FormFieldFocusChanged(object? sender, FormFieldFocusChangedEvenArgs e)
        {
            if (e.FormField is TextFormField)
            {
                CloseComboBoxListView();
            }
            FormFieldFocusChanged?.Invoke(this, e);
            
        }

        /// <summary>
        /// Double-tapping a hidden sticky note does nothing.
        /// </summary>
        private void AnnotationsLoader_StickyNoteDoubleTapped(object sender, AnnotationEventArgs e)
        {
            if (e.Annotation != null)
            {
                if (!e.Annotation.Hidden)
                {
                    ShowStickyNoteDialog(e.Annotation, false, false);
                }
            }
        }

        private void AnnotationsLoader_InkErased(object? sender, Syncfusion.Maui.Core.Annotations.InkErasedEventArgs e)
        {
            InkErased(sender, e);
        }

        private void AnnotationsLoader_AnnotationPropertyChanging(object? sender, AnnotationPropertyChangingEventArgs e)
        {
            OnAnnotationPropertyChanging(sender, e);
        }

        void AnnotationsLoader_AnnotationPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            OnAnnotationPropertyChanged(sender, e);
        }

        /// <summary>
        /// Handles field and widget property changes in one place. It keeps signature annotations
        /// in sync with signature fields and closes dialogs when their field is hidden. It then
        /// records undoable edits, raises FormFieldValueChanged, and marks the document modified.
        /// </summary>
        void AnnotationsLoader_FormFieldPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (sender is SignatureFormField signatureField)
            {
                if (e.PropertyName == "Signature")
                {
                    // When a signature is set and not yet in Annotations it is added; when
                    // cleared, the associated signature is removed only if it overlaps the field's
                    // first widget and is still in the collection.
                    if (signatureField.Signature != null)
                    {
                        if (signatureField.Signature is Annotation signature && !Annotations.Contains(signature))
                        {
                            AddAnnotation(signature);
                        }
                    }
                    else if (signatureField.AssociatedSignature != null)
                    {
                        if (signatureField.AssociatedSignature is Annotation associatedSignature)
                        {
                            // Widgets[0] is read directly, so this path expects the signature
                            // field to have at least one widget.
                            if (signatureField.Widgets[0].Bounds.IntersectsWith(associatedSignature.BoundingBox) && Annotations.Contains(associatedSignature))
                            {
                                RemoveAnnotation(associatedSignature);
                            }
                        }
                    }
                }
                else if (e.PropertyName == "IsHidden")
                {
                    if (signatureField.IsHidden)
                    {
                        CloseSignatureDialog();
                    }
                }
            }
            else if (sender is ComboBoxFormField comboBoxFormField)
            {
                if (e.PropertyName == "IsHidden")
                {
                    if (comboBoxFormField.IsHidden)
                    {
                        CloseComboBoxListView();
                    }
                }
            }
            else if (sender is ListBoxFormField listFormField)
            {
                if (e.PropertyName == "IsHidden")
                {
                    if (listFormField.IsHidden)
                    {
                        CloseAllDialogs();
                    }
                }
            }

            if (e is FormFieldPropertyChangedEventArgs formFieldPropertyChangedEventArgs)
            {
                var formField = sender as FormField;
                if (formField != null)
                {
                    var oldValue = formFieldPropertyChangedEventArgs.OldValue;
                    var newValue = formFieldPropertyChangedEventArgs.NewValue;
                    // Field edits are not recorded while a bulk form change is in progress, and
                    // Signature changes are never recorded here because the signature itself is
                    // tracked as an annotation.
                    if (changeTracker == null || !changeTracker.IsBulkFormChangeInProgress)
                    {
                        if (formFieldPropertyChangedEventArgs.PropertyName != "Signature")
                        {
                            CheckChangeTrackerReady();
                            var change = new FormFieldEditCommand(new FormFieldChangeRecord(formField, oldValue, newValue, formFieldPropertyChangedEventArgs.PropertyName));
                            changeTracker?.RegisterChange(change);
                        }
                    }
                    // FormFieldValueChanged is raised for every field change, including those
                    // skipped during a bulk change.
                    var args = new FormFieldValueChangedEventArgs(formField, oldValue, newValue);
                    FormFieldValueChanged?.Invoke(this, args);
                }
            }

            // Widget edits are recorded for any non-empty property name other than Signature,
            // whether or not the tracker already existed; unlike field edits, the bulk-change flag
            // is not checked.
            if (e is FormFieldPropertyChangedEventArgs childArgs)
            {
                if (sender is Widget childField)
                {
                    var oldValue = childArgs.OldValue;
                    var newValue = childArgs.NewValue;
                    if (changeTracker == null && childArgs.PropertyName != "Signature")
                    {
                        CheckChangeTrackerReady();
                        if (!string.IsNullOrEmpty(childArgs.PropertyName))
                        {
                            var change = new FormWidgetEditCommand(new FormWidgetChangeRecord(childField, oldValue, newValue, childArgs.PropertyName));
                            changeTracker?.RegisterChange(change);
                        }
                    }
                    else if (changeTracker != null && childArgs.PropertyName != "Signature")
                    {
                        CheckChangeTrackerReady();
                        if (!string.IsNullOrEmpty(childArgs.PropertyName))
                        {
                            var change = new FormWidgetEditCommand(new FormWidgetChangeRecord(childField, oldValue, newValue, childArgs.PropertyName));
                            changeTracker?.RegisterChange(change);
                        }
                    }
                }
            }
            // Any field or widget property change marks the document modified, even when no undo
            // entry was recorded.
            modificationMade = true;
            UpdateUndoRedoButtons();
        }

        /// <summary>
        /// Vetoes property changes on annotations the settings do not allow editing. Common style
        /// and geometry properties are checked for every annotation type, while type-specific ones
        /// such as Points or Text are checked only for their types. Every property of a stamp is
        /// checked. Example: changing FontSize on a locked free-text annotation sets CancelChange
        /// to true.
        /// </summary>
        private void OnAnnotationPropertyChanging(object? sender, AnnotationPropertyChangingEventArgs e)
        {
            if (sender is Annotation annotation)
            {
                if( e.PropertyName == "Color" ||
                    e.PropertyName == "FillColor" ||
                    e.PropertyName == "Opacity" ||
                    e.PropertyName == "BorderWidth" ||
                    e.PropertyName == "BorderWidth" ||
                    e.PropertyName == "Name" ||
                    e.PropertyName == "BoundingBox" ||
                    e.PropertyName == "IntermediateBounds" ||
                    e.PropertyName == "Hidden" ||
                   (annotation is LineAnnotation && e.PropertyName == "Points") ||
                   (annotation is InkAnnotation && e.PropertyName == "PointsCollection") ||
                   (annotation is StampAnnotation) ||
                   (annotation is StickyNoteAnnotation && e.PropertyName == "Position") ||
                   (annotation is PolylineAnnotation && e.PropertyName == "Points") ||
                   (annotation is PolygonAnnotation && e.PropertyName == "Points") ||
                   (annotation is FreeTextAnnotation && e.PropertyName == "BorderColor") ||
                   (annotation is FreeTextAnnotation && e.PropertyName == "BorderWidth") ||
                   (annotation is FreeTextAnnotation && e.PropertyName == "FontSize") ||
                   (annotation is FreeTextAnnotation && e.PropertyName == "Text") ||
                   (annotation is StickyNoteAnnotation && e.PropertyName == "Icon") ||
                   (annotation is StickyNoteAnnotation && e.PropertyName == "Text")
                    )
                {
                    // With no AnnotationSettings every listed change is cancelled.
                    e.CancelChange = !(this.AnnotationSettings != null && this.AnnotationSettings.CanEdit(annotation));
                }
            }
        }

        /// <summary>
        /// Records one undoable command per erase gesture covering all affected ink annotations;
        /// ink with no points left is removed, while partly erased ink raises AnnotationEdited. The
        /// add and remove callbacks let the command restore or remove the ink on undo and redo.
        /// </summary>
        void InkErased(object? sender, Syncfusion.Maui.Core.Annotations.InkErasedEventArgs e)
        {
            CheckChangeTrackerReady();
            List<InkAnnotation> inkAnnotations = new List<InkAnnotation>();
            foreach (var inkDrawableView in e.ErasedInkViews)
            {
                if (inkDrawableView is IAnnotationView viewAnnot)
                {
                    if (viewAnnot.Annotation is InkAnnotation inkAnnotation)
                    {
                        inkAnnotations.Add(inkAnnotation);
                        // An ink whose PointsCollection is now empty has been erased completely,
                        // so it is removed rather than reported as edited.
                        if (inkAnnotation.PointsCollection.Count == 0)
                        {
                            RemoveErasedInkAnnotation(inkAnnotation);
                        }
                        else
                        {
                            AnnotationEventArgs args = new(inkAnnotation);
                            AnnotationEdited?.Invoke(this, args);
                        }
                    }
                }
            }
            var annotationEraseCommand = new InkErasedCommand(inkAnnotations, e.OldValue, e.NewValue, AddEraseredInkAnnotion, RemoveErasedInkAnnotation);
            changeTracker?.RegisterChange(annotationEraseCommand);
        }

        /// <summary>
        /// Reacts to a changed annotation by syncing signature fields and updating its view. It
        /// records wet ink strokes, raises the edited event for visible property changes, and
        /// refreshes the comments panel time.
        /// </summary>
        private void OnAnnotationPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (sender is Annotation annotation)
            {
                // When a form-field stamp signature moves, its signature field keeps it as
                // Signature only while it overlaps the field's first widget; otherwise Signature
                // is cleared.
                if (annotation is StampAnnotation stampSignature && e.PropertyName == "Bounds" && stampSignature.IsFormFieldSignature)
                {
                    if (FormFields
                        .Where(field => field is SignatureFormField signatureField && signatureField.AssociatedSignature == stampSignature)
                        .FirstOrDefault() is SignatureFormField signatureField)
                    {

                        if (signatureField.Widgets[0].Bounds.IntersectsWith(stampSignature.Bounds))
                        {
                            signatureField.Signature = stampSignature;
                        }
                        else
                        {
                            signatureField.Signature = null;
                        }
                    }
                }

                // Ink signatures follow the same overlap rule as stamp signatures.
                if (annotation is InkAnnotation inkSignature && e.PropertyName == "Bounds" && inkSignature.IsFormFieldSignature)
                {
                    if (FormFields.Where(field => field is SignatureFormField signatureField && signatureField.AssociatedSignature == inkSignature).FirstOrDefault() is SignatureFormField signatureField)
                    {
                        if (signatureField.Widgets[0].Bounds.IntersectsWith(inkSignature.Bounds))
                        {
                            signatureField.Signature = inkSignature;
                        }
                        else
                        {
                            signatureField.Signature = null;
                        }
                    }
                }
                // Ink bounds are recomputed from the old and new stroke thickness, with a null
                // value treated as 0, e.g. 2 to 4 widens the bounds by the thickness difference.
                if (e.PropertyName == "BorderWidth")
                {
                    if (annotation is InkAnnotation inkAnnotation)
                    {
                        if (e is AnnotationPropertyChangedEventArgs eventArgs)
                        {
                            float oldThickness = 0;
                            float newThickness = 0;
                            if (eventArgs.OldValue != null)
                                oldThickness = (float)eventArgs.OldValue;
                            if (eventArgs.NewValue != null)
                                newThickness = (float)eventArgs.NewValue;
                            inkAnnotation.UpdateBoundsWithThickness(oldThickness, newThickness);
                        }
                    }
                }
                // The view refresh goes to the document view in continuous layout and to the
                // single-page container otherwise.
                if (this.PageLayoutMode == PageLayoutMode.Continuous)
                {
                    DocumentView?.UpdateAnnotationView(annotation, e.PropertyName);
                }
                else
                {
                    this.SinglePageViewContainer?.UpdateAnnotationView(annotation, e.PropertyName);
                }
                // While drawing wet ink, point changes are recorded directly, and the method
                // returns before the edited event and comments update, since wet ink is not yet
                // part of a page.
                if (this.AnnotationMode == AnnotationMode.Ink && annotation is InkAnnotation currentEditingInkAnnotation &&
                    currentEditingInkAnnotation.State == InkState.Wet)
                {
                    var args = e as AnnotationPropertyChangedEventArgs;
                    if (args != null && args.PropertyName == "PointsCollection")
                    {
                        CheckChangeTrackerReady();
                        // When a wet ink is modifed, the Annotation Edited event will not trigger from this condition as a wet annotation will not be in any of the page stack and will not be saved
                        var change = new AnnotationEditCommand(annotation, args.PropertyName!, args.OldValue!, args.NewValue!);
                        changeTracker?.RegisterChange(change);
                    }
                    return;
                }
                // Internal or geometry-only notifications such as MarkAnnotationViewDirty,
                // BoundingBox and SignatureBounds do not raise the edited event.
                if (e.PropertyName != "MarkAnnotationViewDirty" && e.PropertyName != "BoundingBox" && e.PropertyName != "SignatureBounds")
                {
                    OnAnnotationEdited(annotation, e as AnnotationPropertyChangedEventArgs);
                }
                // The comments panel time is refreshed for every change except ModifiedDate itself
                // and MarkAnnotationViewDirty.
                if (e.PropertyName != "ModifiedDate" && e.PropertyName != "MarkAnnotationViewDirty")
                {
                    CommentsPanel?.UpdateTime(annotation);
                }
            }
        }

        #endregion
    }
}

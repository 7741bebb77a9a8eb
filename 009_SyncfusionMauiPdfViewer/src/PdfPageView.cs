using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using System.ComponentModel;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Core.Annotations;
#if IOS || MACCATALYST
using ObjCRuntime;
using UIKit;
#endif
#if ANDROID
using AndroidX.DynamicAnimation;
#endif
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;
namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a class that contains the logic for rendering pdf page image along with its annotations.
    /// </summary>
    internal sealed class PdfPageView : SfView, ILongPressGestureListener, IGestureListener
    {
        #region Fields

        private Rect m_currentViewportBounds;
        private double m_currentRenderedZoomfactor = -1;
        private CancellationTokenSource m_pageRenderingCancellation;
        private List<Annotation> pendingAnnotations = new List<Annotation>();
        private List<Widget> pendingFieldWidgets = new List<Widget>();
        private PdfPageContentManager m_pageContentManager;
        private ViewportManager m_viewportManager;
        private PdfDocumentManager m_documentManager;
        private TextInfoManager m_textInfoManager;
        private AnnotationsLoader annotationsLoader;
        private RedactionManager m_redactionManager;

        ///<summary>
        /// Count of image views added(for first renders).
        /// </summary>
        private int m_numberOfParts;
        private ObservableCollection<TextSelectionOptions> selectionOptions = new ObservableCollection<TextSelectionOptions>();
        private List<Microsoft.Maui.Controls.Shapes.Rectangle> m_searchRectangles;
        private AnnotationContainerExt annotationContainer;
        private double minGapForSelectionContextMenu = 10;
        private Microsoft.Maui.Graphics.Rect contextMenuBounds = Microsoft.Maui.Graphics.Rect.Zero;
        private double contextMenuWidth;
        private double contextMenuHeight;
        internal Rect boundingBox;
        internal Rect viewPortRect;
        internal List<Microsoft.Maui.Controls.Shapes.Rectangle>? m_selectionRectangles;
        private SelectionEndHelper? SelectionEndHelper;
        private bool isBoundingBoxIntersectsViewport;
        private List<string> contextMenuItems;
        private PdfPageCacheManager m_pdfPageCacheManager;
        internal bool isDoubleTapInProgress;
        private Point longPressedPoint = Point.Zero;
        private List<RedactionMark> pendingRedactionMarks = new List<RedactionMark>();

        #endregion

        #region Properties

        private TextSelectionContextMenu TextSelectionContextMenu { get; set; }
        private BusyIndicator BusyIndicator { get; set; }

        private PdfPageContentView CurrentViewportContent { get; set; }

        internal bool IsContentRendered { get; private set; }

        internal int PageNumber { get; set; }

        internal bool IsViewportRenderingRequired { get; private set; }

        internal bool IsSelectionStartBubblePressed { get; set; }

        internal bool IsSelectionEndBubblePressed { get; set; }

        internal bool IsZoomStarted { get; set; }

        internal Point? PointerPressedPosition { get; set; }

        internal Syncfusion.Pdf.PdfPageRotateAngle PdfPageRotateAngle { get; set; }

        internal bool IsSinglePageSwipeStarted { get; set; }

        internal bool IsRenderingRequiredAfterApplyingRedaction { get; set; }

        #endregion

        #region Events

        internal event EventHandler<EventArgs> ContentRendered;

        #endregion

        #region Constructor

        internal PdfPageView()
        {
            InitializeComponent();
            FlowDirection = FlowDirection.LeftToRight;
            GestureListenerExtension.AddGestureListener(this, this);
        }

        private void InitializeComponent()
        {
            this.BackgroundColor = Colors.White;
            this.BusyIndicator = new BusyIndicator();
            this.Children.Add(this.BusyIndicator);
        }

        #endregion

        internal void AssignRedactionManager(RedactionManager e)
        {
            m_redactionManager = e;
            if(m_redactionManager.RedactionMode == RedactionMode.Rect)
            {
                InitializeAreaSelection();
            }
        }

        internal void OnRedactionModeChanged(object e)
        {
            if(e is RedactionManager redactionManager)
            {
                if (redactionManager.RedactionMode == RedactionMode.Rect)
                {
                    this.InitializeAreaSelection();
                }
                else
                {
                    this.EndAreaSelection();
                }
            }
        }
        
        internal void EndAreaSelection()
        {
            this.annotationContainer?.EndDrawingAnnotation();
        }

        #region Methods

        /// <summary>
        /// Used to start show busy if not rendered to viewport.
        /// </summary>
        internal void StartShowBusy()
        {
            if (this.BusyIndicator != null)
            {
                this.BusyIndicator.ZIndex = this.Children.Count;
                this.BusyIndicator.CanShowBusy(true);
            }
        }

        /// <summary>
        /// Remove view.
        /// </summary>
        private void RemoveImage(PdfPageContentView view)
        {
            if (view != null && this.Children.Contains(view))
            {
                this.Children.Remove(view);
                view.DisposeSource();
                view.Handler = null;
                view = null;
            }
        }

        /// <summary>
        /// Get cropped image.
        /// </summary>
        /// <param name="bounds">size of the view.</param>
        /// <param name="zoomFactor">Zoom factor.</param>
        /// <param name="isViewport">Whether to render viewport.</param>
        /// <returns>Cropped view.</returns>
        private PdfPageContentView? GetContentView(Rect bounds, double zoomFactor, bool isViewport = false)
        {
            var pageStream = this.GetContent(bounds, zoomFactor, isViewport);

            if (pageStream == null)
            {
                return null;
            }

            return this.CreateContentView(pageStream, bounds);
        }

        /// <summary>
        /// Get cropped image async.
        /// </summary>
        /// <param name="bounds">size of the view.</param>
        /// <param name="zoomFactor">Zoom factor.</param>
        /// <returns>Cropped view.</returns>
        private async Task<PdfPageContentView?> GetContentViewAsync(Rect bounds, double zoomFactor)
        {
            var pageStream = await this.GetContentAsync(bounds, zoomFactor);

            if (pageStream == null)
            {
                return null;
            }

            return this.CreateContentView(pageStream, bounds);
        }

        /// <summary>
        /// Creates content view from the page stream.
        /// </summary>
        /// <param name="pageStream">The page stream.</param>
        /// <param name="bounds">The bounds of the view.</param>
        /// <returns>The content view.</returns>
        private PdfPageContentView CreateContentView(Stream pageStream, Rect bounds)
        {
            var image = new PdfPageContentView();

            AutomationProperties.SetIsInAccessibleTree(image, false);
            AbsoluteLayout.SetLayoutBounds(image, bounds);
            image.Aspect = Aspect.Fill;
            DispatcherUtils.Dispatch(this, () => { image.SetSource(pageStream); });

            return image;
        }

        /// <summary>
        /// Get cropped image.
        /// </summary>
        /// <param name="bounds">size of the view.</param>
        /// <param name="zoomFactor">Zoom factor.</param>
        /// <param name="isViewport">Whether to render viewport.</param>
        /// <returns>Cropped view.</returns>
        private async Task<PdfPageContentView?> GetContentWithRegionAsync(Rect bounds, double zoomFactor, bool isViewport = false)
        {
            var pageStream = await this.GetContentRegionAsync(bounds, zoomFactor, isViewport);
            return pageStream == null ? null : this.CreateContentView(pageStream, bounds);
        }

        /// <summary>
        /// Gets the content region async.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        /// <param name="isViewport">Whether to render viewport.</param>
        /// <returns>The content stream.</returns>
        internal Task<Stream?> GetContentRegionAsync(Rect bounds, double zoomFactor, bool isViewport = false)
        {
            if (m_pageContentManager == null)
            {
                return Task.FromResult<Stream?>(null);
            }

            this.RestorePageRenderingCancellation();

            if (isViewport)
            {
                Rect boundsInPdf = bounds;
                if (m_documentManager != null)
                {
                    boundsInPdf.X /= m_documentManager.PageSizeMultiplier;
                    boundsInPdf.Y /= m_documentManager.PageSizeMultiplier;
                    boundsInPdf.Width /= m_documentManager.PageSizeMultiplier;
                    boundsInPdf.Height /= m_documentManager.PageSizeMultiplier;

                    double zoomFactorInPDF = zoomFactor;
                    if (zoomFactor != 1)
                    {
                        zoomFactorInPDF = zoomFactor * m_documentManager.PageSizeMultiplier;
                    }

                    if (boundsInPdf.Width < 1 || boundsInPdf.Height < 1)
                    {
                        return Task.FromResult<Stream?>(null);
                    }

                    return m_pageRenderingCancellation != null
                        ? m_pageContentManager.GetPageRegionAsync(PageNumber - 1, boundsInPdf, zoomFactorInPDF, m_pageRenderingCancellation.Token)
                        : m_pageContentManager.GetPageRegionAsync(PageNumber - 1, boundsInPdf, zoomFactorInPDF);
                }

                return Task.FromResult<Stream?>(null);
            }

            if (bounds.Width < 1 || bounds.Height < 1)
            {
                return Task.FromResult<Stream?>(null);
            }

            return m_pageRenderingCancellation != null
            ? m_pageContentManager.GetPageAsync(PageNumber - 1, bounds.Size, zoomFactor, m_pageRenderingCancellation.Token)
            : m_pageContentManager.GetPageAsync(PageNumber - 1, bounds.Size, zoomFactor);
        }

        /// <summary>
        /// Get cropped image.
        /// </summary>
        /// <param name="bounds">size of the view.</param>
        /// <param name="zoomFactor">Zoom factor.</param>
        /// <returns>Cropped view.</returns>
        private Task<Stream?> GetContentAsync(Rect bounds, double zoomFactor)
        {
            if (m_pageContentManager == null)
            {
                return Task.FromResult<Stream?>(null);
            }

            this.RestorePageRenderingCancellation();
            return m_pageRenderingCancellation != null
                ? m_pageContentManager.GetPageAsync(PageNumber - 1, bounds.Size, zoomFactor, m_pageRenderingCancellation.Token)
                : m_pageContentManager.GetPageAsync(PageNumber - 1, bounds.Size, zoomFactor);
        }

        private void RestorePageRenderingCancellation()
        {
            // In Evaluation mode load() can be called in quick succession
            // making the cancellation requested flag stay, so if it's requested
            // restore the flag  to make sure the request at present thread is honoured
            if (m_pageRenderingCancellation == null || m_pageRenderingCancellation.IsCancellationRequested)
            {
                m_pageRenderingCancellation?.Dispose();
                m_pageRenderingCancellation = new CancellationTokenSource();
            }
        }

        /// <summary>
        /// Get cropped image.
        /// </summary>
        /// <param name="bounds">size of the view.</param>
        /// <param name="zoomFactor">Zoom factor.</param>
        /// <param name="isViewport">Whether to render viewport.</param>
        /// <returns>Cropped stream.</returns>
        private Stream? GetContent(Rect bounds, double zoomFactor, bool isViewport = false)
        {
            if (m_pageContentManager == null)
            {
                return null;
            }

            Stream? pageStream;
            if (isViewport)
            {
                Rect boundsInPdf = bounds;
                if (m_documentManager != null)
                {
                    boundsInPdf.X /= m_documentManager.PageSizeMultiplier;
                    boundsInPdf.Y /= m_documentManager.PageSizeMultiplier;
                    boundsInPdf.Width /= m_documentManager.PageSizeMultiplier;
                    boundsInPdf.Height /= m_documentManager.PageSizeMultiplier;
                }

                pageStream = m_pageContentManager.GetPageRegion(PageNumber - 1, boundsInPdf, zoomFactor);
            }
            else
            {
                pageStream = m_pageContentManager.GetPage(PageNumber - 1, bounds.Size, zoomFactor);
            }

            return pageStream;
        }
        /// <summary>
        /// Uses cached page if available; otherwise renders the page directly,
        /// based on GetPage(...) path. Offline cache is off unless user assigns one to PageCacheManager.
        /// </summary>
        /// <param name="cacheManager">The page cache manager.</param>
        /// <param name="zoomFactor">The current zoom factor.</param>
        /// <returns><c>true</c> if cached content was attached; otherwise <c>false</c>.</returns>
        internal bool TryAttachCachedContent(PdfPageCacheManager cacheManager, double zoomFactor)
        {
            if (cacheManager == null || m_viewportManager == null)
            {
                return false;
            }

            if (m_numberOfParts > 0 && this.Children.Count > m_numberOfParts && this.Children[m_numberOfParts] is PdfPageContentView)
            {
                return true;
            }

            if (!cacheManager.TryGetCachedPage(PageNumber - 1, out MemoryStream? memoryStream) || memoryStream == null)
            {
                RenderContent();
                return false;
            }

            var bounds = AbsoluteLayout.GetLayoutBounds(this);
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return false;
            }

            bool needsViewportRendering = m_viewportManager.IsViewportRenderingRequired(PageNumber - 1);

            var fullSizeImage = new PdfPageContentView();
            AutomationProperties.SetIsInAccessibleTree(fullSizeImage, false);
            AbsoluteLayout.SetLayoutBounds(fullSizeImage, new Rect(Point.Zero, bounds.Size));
            fullSizeImage.Aspect = Aspect.Fill;

            DispatcherUtils.Dispatch(this, () =>
            {
                fullSizeImage.SetSource(memoryStream);

                m_currentRenderedZoomfactor = Math.Max(1, zoomFactor);

                // Keep offset reserved for the base raster even if parts were skipped earlier
                m_numberOfParts = Math.Max(m_numberOfParts, 1);

                if (this.Children.Count >= m_numberOfParts)
                {
                    this.Children.Insert(m_numberOfParts, fullSizeImage);
                }
                else
                {
                    this.Children.Add(fullSizeImage);
                }

                this.BusyIndicator?.CanShowBusy(false);

                if (needsViewportRendering)
                {
                    this.IsViewportRenderingRequired = true;
                    this.RenderViewportRegion();
                }

                this.IsContentRendered = true;
            });

            if (this.IsContentRendered)
            {
                if (annotationsLoader != null)
                {
                    annotationsLoader.RenderLinkAnnotations(this);
                }

                this.InitializeAnnotationContainer();
                this.ContentRendered?.Invoke(this, EventArgs.Empty);
            }

            return true;
        }


        internal void AssignPdfPageCacheManager(PdfPageCacheManager pdfPageCacheManager)
        {
            if(pdfPageCacheManager != null)
            {
                m_pdfPageCacheManager = pdfPageCacheManager;
            }
        }
        /// <summary>
        /// Assigns viewport manager.
        /// </summary>
        /// <param name="viewportManager">The viewport manager.</param>
        internal void AssignViewportManager(ViewportManager viewportManager)
        {
            m_viewportManager = viewportManager;
        }

        internal void AddOrQueueFormWidget(Widget fieldWidget)
        {
            if (this.annotationContainer != null)
            {
                this.annotationContainer?.AddFormWidget(fieldWidget);
            }
            else
            {
                this.pendingFieldWidgets?.Add(fieldWidget);
            }
        }

        internal void AddRedactionMark(RedactionMark redactionMark)
        {
            if(this.annotationContainer != null)
            {
                var redactionView = this.annotationContainer.GetRedactionMarkView(redactionMark);

                if (redactionView == null)
                {
                    this.annotationContainer.AddRedactionMark(redactionMark);
                }
            }
            else
            {
                pendingRedactionMarks.Add(redactionMark);
            }
        }

        private void AddPendingRedactionMarks()
        {
            if (this.pendingRedactionMarks?.Count > 0)
            {
                foreach (var redactionMark in pendingRedactionMarks)
                {
                    this.annotationContainer?.AddRedactionMark(redactionMark);
                }

                this.pendingRedactionMarks.Clear();
            }
        }

        internal void AddOrQueueAnnotation(Annotation annotation)
        {
            if (this.annotationContainer != null)
            {
                this.annotationContainer?.AddAnnotation(annotation);
            }
            else
            {
                this.pendingAnnotations?.Add(annotation);
            }

            if (annotation is HighlightAnnotation || annotation is StrikeOutAnnotation || annotation is UnderlineAnnotation || annotation is SquigglyAnnotation)
            {
                this.ClearTextSelectionTraces();
            }
        }

        internal void UpdateInkEraserThickness()
        {
            if (this.annotationContainer != null)
            {
                this.annotationContainer?.InkEraserThicknessChanged();
            }
        }

        internal void EraseInkPoints(Annotation annotation, PointF penPosition, float eraserThickness)
        {
            if (this.annotationContainer != null)
            {
                this.annotationContainer?.EraseInk(annotation, penPosition, eraserThickness);
            }
        }

        internal void CheckPolylineOrPolygonTappedOnSamePage(int pageNumber)
        {
            if (annotationsLoader != null)
            {
                if (!annotationsLoader.IsPolylineOrPolygonStarted)
                {
                    annotationsLoader.IsPolylineOrPolygonStarted = true;
                    annotationsLoader.PreviouslyTappedPageNumber = pageNumber;
                    annotationsLoader.TappedOnSamePage = true;
                }
                else
                {
                    annotationsLoader.TappedOnSamePage = annotationsLoader.PreviouslyTappedPageNumber == pageNumber;
                }
            }
        }

        internal void ResetPolylineAndPolygonStatus()
        {
            if (annotationsLoader != null)
            {
                annotationsLoader.IsPolylineOrPolygonStarted = false;
                annotationsLoader.TappedOnSamePage = false;
                annotationsLoader.PreviouslyTappedPageNumber = 0;
            }
        }

        internal bool GetPolylineOrPolygonTappedStatus()
        {
            return annotationsLoader != null && annotationsLoader.TappedOnSamePage;
        }

        internal void RemoveRedactionMark(RedactionMark redactionMark)
        {
            this.annotationContainer?.RemoveRedactionMark(redactionMark);
        }

        internal void RemoveAnnotation(Annotation annotation)
        {
            this.annotationContainer?.RemoveAnnotation(annotation);
            this.pendingAnnotations?.Remove(annotation);
        }

        internal void RemoveFormWidget(Widget fieldWidget)
        {
            this.annotationContainer?.RemoveFormWidget(fieldWidget);
        }

        internal void SetAllowEditFormFields(bool editFormFields)
        {
            this.annotationContainer?.SetAllowEditFormFields(editFormFields);
        }

        internal void SelectAnnotation(Annotation annotation)
        {
            this.annotationContainer?.SelectAnnotation(annotation);

            if (this.annotationContainer == null)
            {
                AnnotationEventArgs args = new AnnotationEventArgs(annotation);
                this.annotationsLoader?.OnAnnotationSelected(args);
            }
        }

        internal void DeselectAnnotation(Annotation annotation)
        {
            this.annotationContainer?.DeselectAnnotation(annotation);

            if (this.annotationContainer == null)
            {
                this.annotationsLoader?.OnAnnotationDeselected(new AnnotationEventArgs(annotation));
            }
        }

        internal void DeselectRedactionMark(RedactionMark redactionMark)
        {
            this.annotationContainer?.DeselectRedactionMark(redactionMark);
        }

        internal void CloseAllComboBoxListView()
        {
            this.annotationContainer?.CloseAllComboBoxListView();
        }

        internal void UnfocusFormFields()
        {
            this.annotationContainer?.UnfocusFormFields();
        }

        /// <summary>
        /// Assigns annotations loader to the current class.
        /// </summary>
        /// <param name="loader">The annotations loader.</param>
        internal void AssignAnnotationsLoader(AnnotationsLoader loader)
        {
            if (loader != null)
            {
                this.annotationsLoader = loader;
                this.annotationsLoader.PropertyChanged += AnnotationsLoader_PropertyChanged;
            }
        }

        private void AnnotationsLoader_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (annotationsLoader != null && annotationContainer != null)
            {
                if (e.PropertyName == nameof(annotationsLoader.AnnotationMode))
                {
                    annotationContainer.SetAnnotationMode(annotationsLoader.AnnotationMode, null);
                }
                else if (e.PropertyName == nameof(annotationsLoader.PageLayoutMode))
                {
                    annotationContainer.PageLayoutMode = annotationsLoader.PageLayoutMode;
                }
            }
        }

        /// <summary>
        /// Indicates whether a search operation is currently in progress.
        /// </summary>
        /// <returns>
        /// <c>true</c> if search is in progress; otherwise, <c>false</c>.
        /// </returns>
        internal bool IsSearchInProgress()
        {
            return m_documentManager != null && m_documentManager.annotationsLoader != null && m_documentManager.annotationsLoader.IsSearchStarted;
        }
        /// <summary>
        /// Restricts the search process by setting the search state flag.
        /// </summary>
        /// <param name="isSearchStarted">
        /// A value indicating whether the search process is to be started or stopped.
        /// <c>true</c> to start the search; <c>false</c> to stop the search.
        /// </param>
        internal void RestrictSearchProcess(bool isSearchStarted)
        {
            if (m_documentManager != null && m_documentManager.annotationsLoader != null)
            {
                m_documentManager.annotationsLoader.IsSearchStarted = isSearchStarted;
            }
        }

        /// <summary>
        /// Assigns text info manager to the current class.
        /// </summary>
        /// <param name="loader">The text Info manager.</param>
        internal void AssignTextInfoManager(TextInfoManager loader)
        {
            m_textInfoManager = loader;
        }

        /// <summary>
        /// Assigns document manager.
        /// </summary>
        /// <param name="documentManager">The document manager.</param>
        internal void AssignDocumentManager(PdfDocumentManager documentManager)
        {
            if (documentManager != null)
            {
                m_documentManager = documentManager;
                m_pageContentManager = documentManager.PageContentManager;
            }
        }

        /// <summary>
        /// Intializes page view.
        /// </summary>
        internal async void RenderContent()
        {
            
            if (m_viewportManager == null)
            {
                return;
            }

            var bounds = AbsoluteLayout.GetLayoutBounds(this);
            double nextImageZoomFactor;

            if (m_viewportManager.IsViewportRenderingRequired(PageNumber - 1))
            {
                this.IsViewportRenderingRequired = true;
                this.RenderViewportRegion();
                this.BusyIndicator?.CanShowBusy(false);

                nextImageZoomFactor = 1f;
                var croppedImage = this.GetContentView(new Rect(Point.Zero, bounds.Size), nextImageZoomFactor);

                if (croppedImage != null)
                {
                    m_currentRenderedZoomfactor = nextImageZoomFactor;
                    m_numberOfParts += 1;
                    this.Children.Insert(m_numberOfParts, croppedImage);
                }
            }
            else
            {
                if (m_viewportManager == null)
                {
                    return;
                }

                nextImageZoomFactor = m_viewportManager.ZoomFactor;
                nextImageZoomFactor = Math.Max(1, nextImageZoomFactor);
                var croppedImage = await this.GetContentViewAsync(new Rect(Point.Zero, bounds.Size), nextImageZoomFactor);

                if (croppedImage != null)
                {
                    m_currentRenderedZoomfactor = nextImageZoomFactor;
                    m_numberOfParts += 1;
                    if (this.Children.Count >= m_numberOfParts)
                    {
                        this.Children.Insert(m_numberOfParts, croppedImage);                        
                    }
                    else
                        croppedImage.DisposeSource();

                }

                this.BusyIndicator?.CanShowBusy(false);
            }

            this.IsContentRendered = true;

            if (this.annotationsLoader != null)
            {
                this.annotationsLoader.RenderLinkAnnotations(this);
            }

            this.InitializeAnnotationContainer();
            this.ContentRendered?.Invoke(this, EventArgs.Empty);
            this.SetTextInfoManager();
        }

        private void InitializeAnnotationContainer()
        {
            if (this.annotationContainer == null && annotationsLoader != null && annotationsLoader.Settings != null && m_redactionManager != null)
            {
                this.annotationContainer = new AnnotationContainerExt(this.PageNumber, annotationsLoader.Settings);
                this.annotationContainer.RedactionSettings = m_redactionManager.RedactionSettings;

                if (m_viewportManager != null)
                {
                    this.annotationContainer.AssignViewportManager(m_viewportManager);
                    m_viewportManager.ZoomStarted += this.OnZoomStarted;
                    m_viewportManager.ZoomEnded += this.OnZoomEnded;
                    m_viewportManager.ZoomChanged += this.OnZoomChanged;
                }
                this.annotationContainer.RedactionMarkAdded += AnnotationContainer_RedactionMarkAdded;
                this.annotationContainer.RedactionMarkRemoved += AnnotationContainer_RedactionMarkRemoved;
                this.annotationContainer.AnnotationViewAdded += this.AnnotationContainer_AnnotationAdded;
                this.annotationContainer.AnnotationViewSelected += this.AnnotationContainer_AnnotationSelected;
                this.annotationContainer.AnnotationViewDeselected += this.AnnotationContainer_AnnotationDeselected;
                this.annotationContainer.AnnotationViewEdited += this.AnnotationContainer_AnnotationEdited;
                this.annotationContainer.InkErased += this.AnnotationContainer_InkErased;
                this.annotationContainer.AnnotationDragBegan += this.AnnotationContainer_AnnotationDragBegan;
                this.annotationContainer.AnnotationDragEnded += this.AnnotationContainer_AnnotationDragEnded;
                this.annotationContainer.Tapped += this.AnnotationContainer_Tapped;
                this.annotationContainer.Touched += this.AnnotationContainer_Touched;
                this.annotationContainer.OnTapToAddSignature += this.AnnotationContainer_OnTapToAddSignature;
                this.annotationContainer.TextFormFieldTapped += this.AnnotationContainer_TextFormFieldTapped;
                this.annotationContainer.SetAllowEditFormFields(annotationsLoader.AllowEditFormFields);
                this.Children.Add(annotationContainer);

                if (annotationsLoader.AnnotationMode != AnnotationMode.Ink)
                {
                    annotationContainer.SetAnnotationMode(annotationsLoader.AnnotationMode, null);
                }
                else
                {
                    InkAnnotation? unConfirmedInk = annotationsLoader.UnconfirmedInks?.Where(ink => ink.PageNumber == this.PageNumber).FirstOrDefault();
                    annotationContainer.SetAnnotationMode(annotationsLoader.AnnotationMode, unConfirmedInk);
                }
                AddPendingFormWidgets();
                AddPendingAnnotations();
                AddPendingRedactionMarks();

                if(m_redactionManager != null && m_redactionManager.RedactionMode == RedactionMode.Rect)
                {
                    this.annotationContainer?.StartDrawingRedaction();
                }

                if(m_redactionManager != null && m_redactionManager.RedactionMarks != null)
                {
                    foreach (var item in m_redactionManager.RedactionMarks)
                    {
                        if(item.PageNumber == PageNumber)
                        {
                            this.AddRedactionMark(item);
                        }
                    }
                }
            }
        }

        private void AnnotationContainer_RedactionMarkRemoved(object? sender, RedactionEventArgs e)
        {
            if (e.RedactionMark == null || m_redactionManager == null)
            {
                return;
            }

            m_redactionManager.OnRedactionMarkRemoved(e);
        }

        private void AnnotationContainer_RedactionMarkAdded(object? sender, RedactionEventArgs e)
        {
            if (e.RedactionMark == null || m_redactionManager == null)
            {
                return;
            }

            m_redactionManager.OnRedactionMarkAdded(e);
        }

        private void AnnotationContainer_TextFormFieldTapped(object? sender, TapEventArgs e)
        {
            this.annotationsLoader?.OnTextFormFieldTapped(this, e);
        }

        private void AddPendingFormWidgets()
        {
            if (this.pendingFieldWidgets?.Count > 0)
            {
                foreach (var fieldWidget in this.pendingFieldWidgets)
                {
                    this.annotationContainer?.AddFormWidget(fieldWidget);
                }

                this.pendingFieldWidgets.Clear();
            }
        }

        private void AddPendingAnnotations()
        {
            if (this.pendingAnnotations?.Count > 0)
            {
                foreach (var annotation in this.pendingAnnotations)
                {
                    this.annotationContainer?.AddAnnotation(annotation);
                }

                this.pendingAnnotations.Clear();
            }
        }

        private void AnnotationContainer_OnTapToAddSignature(object? sender, TapEventArgs e)
        {
            var position = e.TapPoint;
            double pageSizeMultiplier = m_documentManager != null ? m_documentManager.PageSizeMultiplier : AnnotationConstants.PageSizeMultiplier;

            double zoomFactor = m_viewportManager != null ? m_viewportManager.ZoomFactor : AnnotationConstants.ZoomFactor;
            float x = (float)(position.X / (zoomFactor * pageSizeMultiplier));
            float y = (float)(position.Y / (zoomFactor * pageSizeMultiplier));
            Syncfusion.Drawing.PointF newPos = new Syncfusion.Drawing.PointF(x, y);

            this.annotationsLoader?.OnTapToAddSignature(this.PageNumber, newPos, zoomFactor);
        }

        internal void InvokeContentRendered()
        {
            this.ContentRendered?.Invoke(this, EventArgs.Empty);
        }

        internal void SetTextInfoManager()
        {
            if (m_textInfoManager != null && m_textInfoManager.EnableTextSelection == true)
            {
                 m_textInfoManager.StoreTextAsync(PageNumber);
                 m_textInfoManager.SelectionInfoChanged -= this.OnTextSelectionInfoChanged;
                 m_textInfoManager.SelectionInfoChanged += this.OnTextSelectionInfoChanged;
            }
        }

        private void AnnotationContainer_Touched(object? sender, PointerEventArgs e)
        {
            this.OnTouch(e);
        }

        private void AnnotationContainer_Tapped(object? sender, TapEventArgs e)
        {
            this.OnTap(e);
        }

        internal bool OnTapped(TapEventArgs e)
        {
            this.annotationsLoader?.OnPageTapped(this);

            if (this.annotationsLoader != null && this.annotationsLoader.AnnotationMode == AnnotationMode.None && m_redactionManager != null && m_redactionManager.RedactionMode == RedactionMode.None)
            {
                var scaledPoint = e.TapPoint;
                IEnumerable<IView>? linkViews = this.Children.Where(child => child is LinkView link && link.Bounds.Contains(scaledPoint));
                List<LinkView> linkViewsList = new List<LinkView>();

                foreach (var child in linkViews)
                {
                    if (child is LinkView linkView)
                    {
                        linkViewsList.Add(linkView);
                    }
                }

                if (linkViewsList != null && linkViewsList.Count() > 0)
                {
                    var linkView = linkViewsList.LastOrDefault();
                    if (linkView != null)
                    {
                        this.annotationsLoader.OnLinkTapped(linkView);
                        return true;
                    }
                }
            }

            return false;
        }

        internal void AreaRedactionCompleted()
        {
            this.m_viewportManager?.RequestToResumeScroll();
        }

        internal void OnFormFieldTapped(Widget widget)
        {
            this.annotationsLoader?.OnFormFieldTapped(widget);
        }

        private void AnnotationContainer_AnnotationDeselected(object? sender, Syncfusion.Maui.Core.Annotations.AnnotationViewEventArgs e)
        {
            if (e != null)
            {
                if (e.AnnotationView is IAnnotationView annotationView)
                {
                    if (annotationView.Annotation != null && !annotationView.Annotation.Hidden)
                    {
                        annotationView.Annotation.IsSelected = false;

                        if (annotationView.Annotation is StickyNoteAnnotation stickyNote)
                        {
                            stickyNote.Unfocus();
                        }

                        AnnotationEventArgs args = new AnnotationEventArgs(annotationView.Annotation);
                        this.annotationsLoader?.OnAnnotationDeselected(args);
                    }
                }
                else if(e.AnnotationView is RedactionMarkView redactionMarkView)
                {
                    var args = new RedactionEventArgs(redactionMarkView.RedactionMark);
                    m_redactionManager?.OnRedactionMarkDeselected(args);
                }
            }
        }

        private void AnnotationContainer_InkErased(object? sender, Syncfusion.Maui.Core.Annotations.InkErasedEventArgs e)
        {
            int i = 0;
            foreach (var inkView in e.ErasedInkViews)
            {
                if (inkView is IAnnotationView annotView && annotView.Annotation is InkAnnotation ink)
                {
                    ink.PointsCollection = e.NewValue[i];
                }
                i++;
            }

            this.annotationsLoader?.OnInkErased(e);
        }

        private void AnnotationContainer_AnnotationEdited(object? sender, Syncfusion.Maui.Core.Annotations.AnnotationViewEditedEventArgs e)
        {
            if (m_documentManager == null)
            {
                return;
            }

            float multiplier = (float)m_documentManager.PageSizeMultiplier;
            double zoomFactor = m_viewportManager != null ? m_viewportManager.ZoomFactor : AnnotationConstants.ZoomFactor;

            if (e.AnnotationView is IAnnotationView annotationView)
            {
                Rect oldBounds = (Rect)e.OldValue;
                Rect newBounds = (Rect)e.NewValue;

                double totalMargin = CalculateTotalMargin(annotationView, multiplier);

                var x = (oldBounds.X - totalMargin) / multiplier;
                var y = (oldBounds.Y - totalMargin) / multiplier;
                var width = (oldBounds.Width + (totalMargin * 2)) / multiplier;
                var height = (oldBounds.Height + (totalMargin * 2)) / multiplier;
                oldBounds = new Rect(x, y, width, height);

                x = (newBounds.X - totalMargin) / multiplier;
                y = (newBounds.Y - totalMargin) / multiplier;

                if (zoomFactor >= 1 && !(annotationView.Annotation is StampAnnotation) && !(annotationView.Annotation is StickyNoteAnnotation))
                {
                    width = ((newBounds.Width / zoomFactor) + (totalMargin * 2)) / multiplier;
                    height = ((newBounds.Height / zoomFactor) + (totalMargin * 2)) / multiplier;
                }
                else
                {
                    width = (newBounds.Width + (totalMargin * 2)) / multiplier;
                    height = (newBounds.Height + (totalMargin * 2)) / multiplier;
                }

                newBounds = new Rect(x, y, width, height);

                this.UpdateAnnotationBounds(annotationView, oldBounds, newBounds, multiplier);
            }
        }

        internal void InitializeAreaSelection()
        {
            this.annotationContainer?.StartDrawingRedaction(); 
        }

        private double CalculateTotalMargin(IAnnotationView annotationView, float multiplier)
        {
            int selectionBorderMargin = AnnotationConstants.SelectionBorderMargin;
            double borderWidth = 0;

            if (annotationView.Annotation is ShapeAnnotation shapeAnnotation)
            {
                borderWidth = shapeAnnotation.BorderWidth;
            }
            else if (annotationView.Annotation is InkAnnotation inkAnnotation)
            {
                borderWidth = inkAnnotation.BorderWidth;
            }

            return (borderWidth / 2) * multiplier - selectionBorderMargin;
        }

        private void UpdateAnnotationBounds(IAnnotationView annotationView, Rect oldBounds, Rect newBounds, float multiplier)
        {
            const int polylinePointsCount = 4;

            if (annotationView.Annotation is LineAnnotation lineAnnotation &&
                annotationView is Syncfusion.Maui.Core.Annotations.ShapeDrawableView lineView &&
                (oldBounds.Width != newBounds.Width || oldBounds.Height != newBounds.Height))
            {
                var points = new float[polylinePointsCount]
                {
                    lineView.LinePoints[0] / multiplier,
                    lineView.LinePoints[1] / multiplier,
                    lineView.LinePoints[2] / multiplier,
                    lineView.LinePoints[3] / multiplier
                };
                lineAnnotation.Points = points;
            }
            else if (annotationView is Syncfusion.Maui.Core.Annotations.ShapeDrawableView shapeView &&
                     (annotationView.Annotation is PolylineAnnotation || annotationView.Annotation is PolygonAnnotation))
            {
                this.UpdatePolylineOrPolygonAnnotationBounds(annotationView, shapeView, multiplier);
            }
            else
            {
                this.UpdateOtherAnnotationBounds(annotationView, newBounds);
            }
        }

        private void UpdatePolylineOrPolygonAnnotationBounds(IAnnotationView annotationView, Syncfusion.Maui.Core.Annotations.ShapeDrawableView shapeView, float multiplier)
        {
            List<PointF> polyLinePoints = new List<PointF>();

            if(shapeView.PolylinePoints != null)
            {
                for (int i = 0; i < shapeView.PolylinePoints.Count; i++)
                {
                    polyLinePoints.Add(new PointF(shapeView.PolylinePoints[i].X / multiplier, shapeView.PolylinePoints[i].Y / multiplier));
                }
            }

            if (annotationView.Annotation is PolylineAnnotation polyline)
            {
                polyline.Points = polyLinePoints;
            }
            else if (annotationView.Annotation is PolygonAnnotation polygon)
            {
                polygon.Points = polyLinePoints;
            }
        }

        private void UpdateOtherAnnotationBounds(IAnnotationView annotationView, Microsoft.Maui.Graphics.Rect newBounds)
        {
            if (annotationView.Annotation is InkAnnotation inkAnnotation)
            {
                inkAnnotation.Bounds = newBounds;
            }
            else if (annotationView.Annotation is ShapeAnnotation shapeAnnotation)
            {
                shapeAnnotation.Bounds = newBounds;
            }
            else if (annotationView.Annotation is StampAnnotation stampAnnotation)
            {
                stampAnnotation.Bounds = newBounds;
            }
            else if (annotationView.Annotation is StickyNoteAnnotation stickyAnnotation)
            {
                stickyAnnotation.Bounds = newBounds;
            }
            else if (annotationView.Annotation is FreeTextAnnotation freeTextAnnotation)
            {
                freeTextAnnotation.Bounds = newBounds;
            }
        }

        private void AnnotationContainer_AnnotationSelected(object? sender, Syncfusion.Maui.Core.Annotations.AnnotationViewEventArgs e)
        {
            var annotationView = e.AnnotationView as IAnnotationView;

            if (annotationView != null && annotationView.Annotation != null && !annotationView.Annotation.Hidden)
            {
                AnnotationEventArgs args = new AnnotationEventArgs(annotationView.Annotation);
                annotationView.Annotation.IsSelected = true;
                this.annotationsLoader?.OnAnnotationSelected(args);
            }
            else if (e.AnnotationView is RedactionMarkView redactionMarkView && redactionMarkView.RedactionMark != null)
            {
                var args = new RedactionEventArgs(redactionMarkView.RedactionMark);
                m_redactionManager?.OnRedactionMarkSelected(args);
            }
        }

        private void AnnotationContainer_AnnotationDragEnded(object? sender, PointerEventArgs e)
        {
            this.annotationsLoader?.RequestPanModeChange(true, e.PointerDeviceType);

            if (this.annotationContainer != null)
            {
                this.annotationContainer.IsDrawingInProgress = false;
            }
        }

        private void AnnotationContainer_AnnotationDragBegan(object? sender, PointerEventArgs e)
        {
            if (this.annotationsLoader != null)
            {
                if (this.annotationsLoader.AnnotationMode == AnnotationMode.Ink)
                {
                    this.annotationsLoader.EndInkSession(this.PageNumber);
                }

                this.annotationsLoader.RequestPanModeChange(false, e.PointerDeviceType);
            }

            if (this.annotationContainer != null)
            {
                this.annotationContainer.IsDrawingInProgress = true;
            }
        }

        internal void UpdateAnnotationView(Annotation annotation, string key)
        {
            if (this.annotationContainer != null)
            {
                this.annotationContainer?.UpdateAnnotationView(annotation, key);
            }
            else
            {
                annotation?.SetMarkAnnotationViewDirty(false);
            }
        }

        internal void ResetInkCanvas()
        {
            this.annotationContainer?.ResetInkCanvas();
        }

        internal void ClearUnConfirmedInk()
        {
            this.annotationContainer?.ClearUnConfirmedInk();
        }

        private void AnnotationContainer_AnnotationAdded(object? sender, Syncfusion.Maui.Core.Annotations.AnnotationViewEventArgs e)
        {
            if (e.AnnotationView is IAnnotationView annotationView)
            {
                annotationView.Annotation.PageNumber = this.PageNumber;
                this.annotationsLoader?.OnAnnotationAdded(annotationView.Annotation);
            }
        }

        internal void RefreshContent()
        {
            if (m_viewportManager == null)
            {
                return;
            }

            if (this.m_viewportManager.IsViewportRenderingRequired(this.PageNumber - 1))
            {
                this.RefreshViewportContent();
            }
            else
            {
                this.RefreshFullPageContent();
            }

            DispatcherUtils.Dispatch(this, () =>
            {
                this.PreserveSquigglyQualityOnZoom();
            });
        }
        internal void ReloadText(int pageNumber)
        {
            if(this.m_textInfoManager != null)
            {
                this.m_textInfoManager.ClearTextCache(pageNumber);
                this.m_textInfoManager.StoreTextAsync(pageNumber);
            }
        }
        internal void RefreshLinkViews()
        {
            if (this.annotationsLoader != null)
            {
                this.RemoveLinkAnnotations();
                this.annotationsLoader.RenderLinkAnnotations(this);
            }
        }

        private void RefreshViewportContent()
        {
            if (!m_currentViewportBounds.IsEmpty)
            {
                m_currentViewportBounds = Rect.Zero;
            }
            this.IsViewportRenderingRequired = true;
        }

        private void RefreshFullPageContent()
        {
            if (m_pageContentManager == null || m_viewportManager == null)
            {
                return;
            }

            this.IsViewportRenderingRequired = false;

            DispatcherUtils.Dispatch(this, () =>
            {
                this.RemoveImage(CurrentViewportContent);
            });

            var nextImageZoomFactor = Math.Max(1, m_viewportManager.ZoomFactor);
            
            if (!this.IsRenderingRequiredAfterApplyingRedaction && nextImageZoomFactor == m_currentRenderedZoomfactor)
            {
                return;
            }

            var bounds = AbsoluteLayout.GetLayoutBounds(this);
            var pageStream = m_pageContentManager.GetPage(PageNumber - 1, bounds.Size, nextImageZoomFactor);

            if (pageStream != null && this.Children.Count > m_numberOfParts)
            {
                var imageTest = this.Children[m_numberOfParts];

                if (imageTest is PdfPageContentView fullSizeImage)
                {
                    m_currentRenderedZoomfactor = nextImageZoomFactor;
                    AbsoluteLayout.SetLayoutBounds(fullSizeImage, new Rect(Point.Zero, bounds.Size));

                    DispatcherUtils.Dispatch(this, () =>
                    {
                        fullSizeImage.SetSource(pageStream);
                    });
                }
            }
        }

        /// <summary>
        /// Intializes viewport region.
        /// </summary>
        internal async void RenderViewportRegion()
        {
            if (m_viewportManager == null || m_viewportManager.CurrentViewportInfo == null || !m_viewportManager.CurrentViewportInfo.ContainsKey(PageNumber - 1))
            {
                return;
            }

            var newImageBounds = m_viewportManager.CurrentViewportInfo[PageNumber - 1];

            if (m_currentViewportBounds != newImageBounds)
            {
                m_currentViewportBounds = newImageBounds;
            }
            else
            {
                return;
            }

            var offsetx = 0d;

            if (this.m_documentManager != null)
            {
                if (m_viewportManager.PagesBoundsInfo != null && m_viewportManager.PagesBoundsInfo.ContainsKey(PageNumber - 1))
                {
                    offsetx = (this.m_documentManager.MaxPageWidth - m_viewportManager.PagesBoundsInfo[PageNumber - 1].Width) / 2;
                }
            }

            newImageBounds.X -= offsetx;
            var pageContent = await this.GetContentWithRegionAsync(newImageBounds, m_viewportManager.ZoomFactor, true);

            var contentView = pageContent;
            DispatcherUtils.Dispatch(this, () =>
            {
                this.RemoveImage(CurrentViewportContent);

                if (contentView != null && (m_numberOfParts + 1) >= 0 && (m_numberOfParts + 1) <= Children.Count)
                {
                    Children.Insert(m_numberOfParts + 1, contentView);
                }
                CurrentViewportContent = contentView!;
            });
        }

        internal void ClearAnnotationContainerInstance()
        {
            if (this.annotationContainer != null)
            {
                this.annotationContainer = null;
            }
        }

        internal void ClearAnnotationContainer()
        {
            this.pendingAnnotations?.Clear();
            if (this.annotationContainer != null && this.Children.Contains(this.annotationContainer))
            {
                DispatcherUtils.Dispatch(this, () =>
                {
                    if (this.annotationContainer.Children.Count > 0)
                    {
                        for (int i = 0; i < this.annotationContainer.Children.Count; i++)
                        {
                            var annotationView = this.annotationContainer.Children[i];

                            if (annotationView is StampAnnotationView stampAnnotation)
                            {
                                stampAnnotation.RemoveChildren();
                            }
                            else if (annotationView is TextBoxWidgetView textBoxWidget)
                            {
                                textBoxWidget.Dispose();
                            }
                        }

                        this.annotationContainer.Children.Clear();
                    }
                });
            }
        }

        internal void RemoveContent()
        {
            this.IsViewportRenderingRequired = false;
            m_currentViewportBounds = Rect.Zero;

            if (this.Children.Count > m_numberOfParts)
            {
                DispatcherUtils.Dispatch(this, () =>
                {
                    for (int i = m_numberOfParts; i >= 1; i--)
                    {
                        if (Children[i] is PdfPageContentView image)
                        {
                            this.RemoveImage(image);
                        }
                    }

                    m_currentRenderedZoomfactor = -1;
                });

                m_numberOfParts = 0;
            }

            m_pageRenderingCancellation?.Cancel();

            DispatcherUtils.Dispatch(this, () =>
            {
                this.RemoveImage(CurrentViewportContent);

                if (annotationContainer != null && this.Children.Contains(this.annotationContainer))
                {
                    this.ClearAnnotationContainer();
                    this.Children.Remove(this.annotationContainer);
                }
            });

            this.RemoveLinkAnnotations();
            this.RemoveSelectionEnds();
        }

        private void RemoveLinkAnnotations()
        {
            if (this.Children.Count > 0)
            {
                DispatcherUtils.Dispatch(this, () =>
                {
                    for (int i = this.Children.Count - 1; i >= 1; i--)
                    {
                        if (Children[i] is LinkView linkView)
                        {
                            this.Children.Remove(linkView);
                        }
                    }
                });
            }
        }

        internal void Unload()
        {
            RemoveContent();
            m_pageRenderingCancellation?.Dispose();
            m_pageRenderingCancellation = null;
            RemoveBusyIndicator();
            ClearAllTraces();
            ClearPendingItems();
            this.Children.Clear();
            this.UnsubscribeAnnotationContainerEvents();
            this.UnsubscribeViewportManagerEvents();
            this.UnsubscribeTextInfoManagerEvents();
            m_viewportManager = null;
            m_documentManager = null;
            m_pdfPageCacheManager = null;
            this.UnsubscribeAnnotationsLoaderEvents();
        }

        private void UnsubscribeAnnotationsLoaderEvents()
        {
            if (annotationsLoader != null)
            {
                annotationsLoader.PropertyChanged -= AnnotationsLoader_PropertyChanged;
                annotationsLoader = null;
            }
        }

        private void RemoveBusyIndicator()
        {
            if (this.BusyIndicator != null)
            {
                this.Children.Remove(this.BusyIndicator);
                this.BusyIndicator.Handler = null;
                this.BusyIndicator = null;
            }
        }

        private void ClearAllTraces()
        {
            ClearSearchRectangles();
            ClearTextSelectionTraces();
            ClearContextMenu();
            IsContentRendered = false;
        }

        private void ClearPendingItems()
        {
            this.pendingAnnotations?.Clear();
            this.pendingFieldWidgets?.Clear();
        }

        private void UnsubscribeTextInfoManagerEvents()
        {
            if (m_textInfoManager != null)
            {
                this.m_textInfoManager.SelectionInfoChanged -= this.OnTextSelectionInfoChanged;
                this.m_textInfoManager = null;
            }
        }

        private void UnsubscribeViewportManagerEvents()
        {
            if (m_viewportManager != null)
            {
                m_viewportManager.ZoomStarted -= this.OnZoomStarted;
                m_viewportManager.ZoomEnded -= this.OnZoomEnded;
                m_viewportManager.ZoomChanged -= this.OnZoomChanged;
            }
        }

        private void UnsubscribeAnnotationContainerEvents()
        {
            if (this.annotationContainer != null)
            {
                for (int i = 0; i < this.annotationContainer.Children.Count; i++)
                {
                    if (this.annotationContainer.Children[i] != null && this.annotationContainer.Children[i] is TextBoxWidgetView textBoxView)
                    {
                        textBoxView.Dispose();
                    }
                    else if (this.annotationContainer.Children[i] is ComboBoxWidgetView comboBoxView)
                    {
                        comboBoxView.Dispose();
                    }
                    else if (this.annotationContainer.Children[i] is CheckboxWidgetView checkBoxView)
                    {
                        checkBoxView.Dispose();
                    }
                    else if (this.annotationContainer.Children[i] is RadioButtonWidgetView radioButtonView)
                    {
                        radioButtonView.Dispose();
                    }
                    else if (this.annotationContainer.Children[i] is ButtonItemView itemView)
                    {
                        itemView.Dispose();
                    }
                }

                this.annotationContainer.Children.Clear();
                this.annotationContainer.RedactionMarkAdded -= AnnotationContainer_RedactionMarkAdded;
                this.annotationContainer.RedactionMarkRemoved -= AnnotationContainer_RedactionMarkRemoved;
                this.annotationContainer.AnnotationViewAdded -= this.AnnotationContainer_AnnotationAdded;
                this.annotationContainer.AnnotationViewSelected -= this.AnnotationContainer_AnnotationSelected;
                this.annotationContainer.AnnotationViewDeselected -= this.AnnotationContainer_AnnotationDeselected;
                this.annotationContainer.AnnotationViewEdited -= this.AnnotationContainer_AnnotationEdited;
                this.annotationContainer.InkErased -= this.AnnotationContainer_InkErased;
                this.annotationContainer.AnnotationDragBegan -= this.AnnotationContainer_AnnotationDragBegan;
                this.annotationContainer.AnnotationDragEnded -= this.AnnotationContainer_AnnotationDragEnded;
                this.annotationContainer.Tapped -= this.AnnotationContainer_Tapped;
                this.annotationContainer.Touched -= this.AnnotationContainer_Touched;
                this.annotationContainer.OnTapToAddSignature -= this.AnnotationContainer_OnTapToAddSignature;
                this.annotationContainer.TextFormFieldTapped -= this.AnnotationContainer_TextFormFieldTapped;
                this.annotationContainer.Handler = null;
                this.annotationContainer = null;
            }
        }

        internal void UnloadForCurrentPage()
        {
            RemoveContent();

            if (this.BusyIndicator != null)
            {
                this.Children.Remove(this.BusyIndicator);
                this.BusyIndicator.Handler = null;
                this.BusyIndicator = null;
            }

            if (m_viewportManager != null)
            {
                m_viewportManager.ZoomStarted -= this.OnZoomStarted;
                m_viewportManager.ZoomEnded -= this.OnZoomEnded;
                m_viewportManager.ZoomChanged -= this.OnZoomChanged;
                m_viewportManager = null;
            }

            if(m_redactionManager != null)
            {
                m_redactionManager = null;
            }

            if (m_textInfoManager != null)
            {
                m_textInfoManager.SelectionInfoChanged -= this.OnTextSelectionInfoChanged;
                m_textInfoManager = null;
            }

            if (annotationsLoader != null)
            {
                annotationsLoader.PropertyChanged -= AnnotationsLoader_PropertyChanged;
                annotationsLoader = null;
            }
        }

        internal void AddSearchHighlights(List<Rect> lineBounds, Color highlightedOccurrenceColor)
        {
            if (lineBounds == null || lineBounds.Count == 0 || (m_searchRectangles != null && m_searchRectangles.Count > 0))
            {
                return;
            }

            m_searchRectangles = new List<Microsoft.Maui.Controls.Shapes.Rectangle>();
            for (int i = 0; i < lineBounds.Count; i++)
            {
                var rectangle = new Microsoft.Maui.Controls.Shapes.Rectangle() { BackgroundColor = highlightedOccurrenceColor };
                AbsoluteLayout.SetLayoutBounds(rectangle, lineBounds[i]);
                Children.Add(rectangle);
                m_searchRectangles.Add(rectangle);
            }
        }

        /// <summary>
        /// Removes all the search rectangles.
        /// </summary>
        internal void ClearSearchRectangles()
        {
            if (m_searchRectangles == null)
            {
                return;
            }

            for (int i = 0; i < m_searchRectangles.Count; i++)
            {
                Children.Remove(m_searchRectangles[i]);
            }

            m_searchRectangles?.Clear();
            m_searchRectangles = null;
        }

        /// <summary>
        /// Updates the text selection highlights through drag.
        /// </summary>
        internal void AddSelectionHighlights(List<Rect> boundsList)
        {
            if (boundsList == null || boundsList.Count == 0 || (m_selectionRectangles != null && m_selectionRectangles.Count > 0))
            {
                return;
            }

            m_selectionRectangles = new List<Microsoft.Maui.Controls.Shapes.Rectangle>();
            for (int i = 0; i < boundsList.Count; i++)
            {
                if (boundsList[i].IsEmpty)
                {
                    return;
                }

                var rectangle = new Microsoft.Maui.Controls.Shapes.Rectangle() { BackgroundColor = m_textInfoManager?.Settings?.HighlightColor };
                AbsoluteLayout.SetLayoutBounds(rectangle, boundsList[i]);
                Children.Add(rectangle);
                m_selectionRectangles.Add(rectangle);
            }
        }

        /// <summary>
        /// Removes all the selection highlights.
        /// </summary>
        internal void ClearSelectionRectangles()
        {
            if (m_selectionRectangles == null)
            {
                return;
            }

            foreach (var rectangle in m_selectionRectangles)
            {
                Children.Remove(rectangle);
            }

            m_selectionRectangles.Clear();
            m_selectionRectangles = null;
        }

        /// <summary>
        /// Updates the search highlight color.
        /// </summary>
        /// <param name="highlightOccurenceIndex">Index of the occurrence.</param>
        /// <param name="highlightedOccurrenceColor">New color.</param>
        internal void ChangeMatchColor(int highlightOccurenceIndex, Color highlightedOccurrenceColor)
        {
            if (m_searchRectangles != null && m_searchRectangles.Count > highlightOccurenceIndex)
            {
                m_searchRectangles[highlightOccurenceIndex].Fill = highlightedOccurrenceColor;
            }
        }

        #endregion
        /// <summary>
        /// Handles the long press event for the page view.
        /// </summary>
        /// <param name="e">An object which handles the long press event.</param>
        public void OnLongPress(LongPressEventArgs e)
        {
            HandleAnnotationContainerLongPress(e);
        }

        private void HandleAnnotationContainerLongPress(LongPressEventArgs e)
        {
            if (this.annotationContainer != null)
            {
                var longPointPoint = e.TouchPoint;
                if (this.annotationsLoader != null)
                {
                    if (this.annotationContainer.SelectedAnnotationView is IAnnotationView &&
                        (this.annotationContainer.SelectedAnnotationView as VisualElement)?.Bounds.Contains(longPointPoint) == false ||
                        this.annotationContainer.SelectedAnnotationView == null)
                    {
                        this.annotationsLoader.OnPageTapped(this);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the tapping in PdfPageView.
        /// </summary>
        /// <param name="e">The touch arguments.</param>
        public void OnTap(TapEventArgs e)
        {
            var tapPoint = e.TapPoint;

            if (longPressedPoint == tapPoint)
            {
                longPressedPoint = Point.Zero;
                return;
            }

            IEnumerable<IView>? linkViews = this.Children.Where(child => child is LinkView link && link.Bounds.Contains(tapPoint) &&
            (link.Uri != null || link.DestinationPageNumber > 0));

            if (linkViews != null && linkViews.Count() > 0 && this.annotationsLoader != null && (this.annotationsLoader.AnnotationMode is AnnotationMode.None))
            {
                var linkView = linkViews.LastOrDefault();
                if (linkView != null && linkView is LinkView linkObj)
                {
                    this.annotationsLoader?.OnLinkTapped(linkObj);
                }
            }

            if (ShouldResumeScroll())
            {
                this.m_viewportManager?.RequestToResumeScroll();
            }

            var grid = this.TextSelectionContextMenu?.Content as Microsoft.Maui.Controls.Grid;

            if ((grid != null && grid.Bounds.Contains(tapPoint)) || IsZoomStarted)
            {
                return;
            }

            this.ClearTextSelectionTraces();
            this.ClearContextMenu();
            this.ClearSelectionRectangles();
        }

        /// <summary>
        /// Handles the touch event in PdfPageView.
        /// </summary>
        /// <param name="e">The touch arguments.</param>
        public void OnTouch(PointerEventArgs e)
        {
            double zoomFactor = m_viewportManager != null ? m_viewportManager.ZoomFactor : AnnotationConstants.ZoomFactor;

            if (m_textInfoManager?.EnableTextSelection == false)
            {
                return;
            }

            var position = e.TouchPoint;

            if ((m_textInfoManager != null && ((annotationsLoader != null && (annotationsLoader.IsTextMarkupAnnotationMode || this.annotationsLoader.AnnotationMode == AnnotationMode.None)) ||
                (m_redactionManager != null && m_redactionManager.RedactionMode == RedactionMode.Text))))
            {
                this.HandleReleasedAction(e);
                this.HandlePressAndMoveAction(e, position);
            }
        }

        private void HandleReleasedAction(PointerEventArgs e)
        {
            if (e.Action == PointerActions.Released)
            {
                this.PointerPressedPosition = null;
                this.IsSelectionStartBubblePressed = false;
                this.IsSelectionEndBubblePressed = false;

                if (this.m_textInfoManager != null && this.m_textInfoManager.CurrentSelectionPageNumber == this.PageNumber)
                {
                    this.m_textInfoManager.InformSelectionChanged();
                }

                this.m_viewportManager?.RequestToResumeScroll();
            }
        }

        private void HandlePressAndMoveAction(PointerEventArgs e, Point position)
        {
            if (e.PointerDeviceType == PointerDeviceType.Touch && e.Action == PointerActions.Pressed)
            {
                this.CheckBubblesPressed(position);
            }

            if (e.PointerDeviceType == PointerDeviceType.Mouse || (this.annotationsLoader != null && this.annotationsLoader.IsTextMarkupAnnotationMode || (m_redactionManager != null && m_redactionManager.RedactionMode == RedactionMode.Text)))
            {
                this.HandleTextSelection(e.Action, position);
            }
            else if (this.SelectionEndHelper != null && this.SelectionEndHelper.IsSelectionBubblesAdded)
            {
                if (this.IsSelectionStartBubblePressed || this.IsSelectionEndBubblePressed)
                {
                    if (e.PointerDeviceType == PointerDeviceType.Touch)
                    {
                        this.HandleTextSelection(e.Action, position);
                    }
                }
            }
        }

        private void CheckBubblesPressed(Point position)
        {
            if (this.SelectionEndHelper != null)
            {
                this.IsSelectionStartBubblePressed = this.SelectionEndHelper.IsPathSelected(position, false);
                this.IsSelectionEndBubblePressed = this.SelectionEndHelper.IsPathSelected(position, true);
            }
        }

        private void HandleTextSelection(PointerActions action, Point position)
        {
            if (action == PointerActions.Pressed)
            {
                this.HandlePointerPressedAction(position);
            }
            if (action == PointerActions.Moved && !this.IsSinglePageSwipeStarted)
            {
                this.HandlePointerMovedAction(position);
            }
        }

        private void HandlePointerPressedAction(Point position)
        {
            var pressedPosition = position;

            if (m_textInfoManager == null)
            {
                return;
            }

            if (this.annotationContainer != null)
            {
                IEnumerable<IView>? nonTextMarkupView = (this.annotationContainer as Layout)?.Children.Where(view => view is IAnnotationView && !(view is TextMarkupView));

                if (nonTextMarkupView != null)
                {
                    IEnumerable<IView>? tappedAnnotViews = nonTextMarkupView.Where(annotView => (annotView as Microsoft.Maui.Controls.View)?.Bounds.Contains(pressedPosition) == true && this.annotationContainer.CanSelectAnnotationOnTap(annotView, pressedPosition));

                    if (tappedAnnotViews != null && tappedAnnotViews.Count() > 0)
                    {
                        return;
                    }

                }

                if (this.annotationsLoader != null)
                {
                    var selAnnot = (this.annotationContainer.SelectedAnnotationView as IAnnotationView);
                    if ((selAnnot != null &&
                        (selAnnot as VisualElement)?.Bounds != null &&
                        this.annotationContainer.GetAnnotationBounds((Syncfusion.Maui.Core.Annotations.InteractiveGraphicsView)selAnnot).Contains(pressedPosition) == false)
                        || this.annotationContainer.SelectedAnnotationView == null)
                    {
                        this.annotationsLoader.OnPageTapped(this);
                    }
                }

            }

            if (this.contextMenuBounds.Contains(position))
            {
                return;
            }

            this.CheckBubblesPressed(position);

            if (this.IsSelectionStartBubblePressed || this.IsSelectionEndBubblePressed)
            {
                this.m_viewportManager?.RequestToPauseScroll();
            }
            else
            {
                this.ClearTextSelectionTraces();
            }

            this.m_textInfoManager.AsssignPageColumnsInfo(position, PageNumber);
            this.PointerPressedPosition = position;
        }

        private void HandlePointerMovedAction(Point position)
        {
            if (this.PointerPressedPosition != null)
            {
                bool canSelectText = this.PointerPressedPosition.Value.Distance(position) != 0;

                if (this.annotationContainer != null && this.annotationContainer.PageLayoutMode == PageLayoutMode.Single)
                {
                    canSelectText = this.PointerPressedPosition.Value.Distance(position) >= 1;
                }

                if (canSelectText)
                {
                    if (this.IsZoomStarted)
                    {
                        this.ClearTextSelectionTraces();
                        return;
                    }

                    if (this.m_textInfoManager != null)
                    {
                        if (m_textInfoManager.StartCharacterBounds != null)
                        {
                            this.PerformTextSelection(position);
                            return;
                        }
                    }

                    this.InitiateSelectText(position);
                }
            }
        }

        private void PerformTextSelection(Point position)
        {
            if (this.SelectionEndHelper != null && this.SelectionEndHelper.IsSelectionBubblesAdded)
            {
                this.HandleTextSelectionWithBubbles(position);
            }
            else
            {
                this.HandleTextSelectionWithoutBubbles(position);
            }
        }

        private void HandleTextSelectionWithBubbles(Point position)
        {
            if (this.SelectionEndHelper == null)
            {
                return;
            }
            Point newPoint = position;
            double clip = 0.5;
            if (this.SelectionEndHelper.Rotation == 0)
            {
                newPoint.Y = newPoint.Y - (this.SelectionEndHelper.PathSize * clip);
            }
            else if (this.SelectionEndHelper.Rotation == 90)
            {
                newPoint.X = newPoint.X + (this.SelectionEndHelper.PathSize * clip);
            }
            else if (this.SelectionEndHelper.Rotation == 180)
            {
                newPoint.Y = newPoint.Y + (this.SelectionEndHelper.PathSize * clip);
            }
            else if (this.SelectionEndHelper.Rotation == 270)
            {
                newPoint.X = newPoint.X - (this.SelectionEndHelper.PathSize * clip);
            }

            if (this.IsSelectionStartBubblePressed)
            {
                this.m_textInfoManager?.SelectText(PageNumber, newPoint, SelectionEnd.Start);
            }
            else if (this.IsSelectionEndBubblePressed)
            {
                this.m_textInfoManager?.SelectText(PageNumber, newPoint, SelectionEnd.End);
            }
        }

        private void HandleTextSelectionWithoutBubbles(Point position)
        {
            if (this.m_textInfoManager != null)
            {
                if (m_textInfoManager.StartCharacterBounds != null)
                {
                    if (IsGreater(position, (Rect)m_textInfoManager.StartCharacterBounds))
                    {
                        this.m_textInfoManager?.SwapSelectionInfo(SelectionEnd.End);
                        this.m_textInfoManager?.SelectText(PageNumber, position, SelectionEnd.End);
                    }
                    else
                    {
                        this.m_textInfoManager?.SwapSelectionInfo(SelectionEnd.Start);
                        this.m_textInfoManager?.SelectText(PageNumber, position, SelectionEnd.Start);
                    }
                }
            }
        }

        private void OnTextSelectionInfoChanged(object? sender, EventArgs e)
        {
            if (this.m_textInfoManager == null)
            {
                return;
            }

            if (this.m_textInfoManager.CurrentSelectionPageNumber == this.PageNumber)
            {
                this.ClearSelectionRectangles();
                this.ClearContextMenu();

                this.SelectionEndHelper?.SetSelectionEndPosition(m_textInfoManager.SelectedTextLineBoundsInPixels);
                List<Rect> selectionBounds = m_textInfoManager.SelectedTextLineBoundsInPixels;
                this.AddSelectionHighlights(selectionBounds);
            }
        }

        internal void AddSelectionEnds(SelectionEndHelper selectionEndHelper)
        {
            if (this.m_textInfoManager?.SelectedTextLineBoundsInPixels.Count == 0 || this.m_documentManager == null || this.m_textInfoManager == null)
            {
                return;
            }

            this.SelectionEndHelper = selectionEndHelper;
            if (!this.Children.Contains(selectionEndHelper.StartSelectionBubble))
            {
                this.Children.Add(this.SelectionEndHelper.StartSelectionBubble);
            }

            if (!this.Children.Contains(selectionEndHelper.EndSelectionBubble))
            {
                this.Children.Add(this.SelectionEndHelper.EndSelectionBubble);
            }

            this.SelectionEndHelper.IsSelectionBubblesAdded = true;

            if(this.m_viewportManager != null)
            {
                this.SelectionEndHelper?.SetRotateAndScale(this.PdfPageRotateAngle, this.m_viewportManager.ZoomFactor);
            }

            this.SelectionEndHelper?.SetSelectionEndPosition(m_textInfoManager.SelectedTextLineBoundsInPixels);
        }

        internal void RemoveSelectionEnds()
        {
            if (this.SelectionEndHelper == null)
            {
                return;
            }

            if (m_textInfoManager != null && m_textInfoManager.IsSelectionBubbleBased)
            {
                this.Children.Remove(this.SelectionEndHelper.StartSelectionBubble);
                this.Children.Remove(this.SelectionEndHelper.EndSelectionBubble);
                this.SelectionEndHelper.IsSelectionBubblesAdded = false;
                this.SelectionEndHelper = null;
            }
        }

        internal void ShowContextMenu(bool isLiquidGlassEffect)
        {
            if (m_documentManager == null || m_textInfoManager == null || m_viewportManager == null)
            {
                return;
            }

            this.CreateContextMenuButton();
            this.TextSelectionContextMenu?.SetLiquidGlassEffect(isLiquidGlassEffect);
            this.SetContextMenuSize();

            if (this.TextSelectionContextMenu != null)
            {
                if ((this.TextSelectionContextMenu.Parent) is PdfPageView page)
                {
                    page.Children.Remove(this.TextSelectionContextMenu);
                }

                this.Children.Add(TextSelectionContextMenu);
                this.TextSelectionContextMenu.Measure(double.PositiveInfinity, double.PositiveInfinity);
                var contextMenuRequiredSize = this.TextSelectionContextMenu.DesiredSize;

                this.contextMenuWidth = (contextMenuRequiredSize.Width / m_viewportManager.ZoomFactor);
                this.contextMenuHeight = (contextMenuRequiredSize.Height / m_viewportManager.ZoomFactor);
                this.UpdateContextMenuPosition();

                if (!this.isBoundingBoxIntersectsViewport && this.Children.Contains(this.TextSelectionContextMenu))
                {
                    this.Children.Remove(this.TextSelectionContextMenu);
                }

                ViewUtils.PreserveQualityOnZoom(this.TextSelectionContextMenu, m_viewportManager.ZoomFactor);
            }
        }

        private void CreateContextMenuButton()
        {
            if (m_viewportManager == null)
            {
                return;
            }

            if (this.TextSelectionContextMenu == null)
            {
                this.contextMenuItems = new List<string>()
                {
                    CalvaRoResources.GetLocalizedString("Copy"),
                    CalvaRoResources.GetLocalizedString("Highlight"),
                    CalvaRoResources.GetLocalizedString("Underline"),
                    CalvaRoResources.GetLocalizedString("Strikeout"),
                    CalvaRoResources.GetLocalizedString("Squiggly")
                };

                this.TextSelectionContextMenu = new TextSelectionContextMenu();
                if(m_textInfoManager?.Direction == FlowDirection.RightToLeft)
                {
                    this.TextSelectionContextMenu.FlowDirection = FlowDirection.RightToLeft;
                }
                this.TextSelectionContextMenu.BackgroundColor = Colors.Transparent;
                this.TextSelectionContextMenu.AnchorX = 0;
                this.TextSelectionContextMenu.AnchorY = 0;
                this.TextSelectionContextMenu.ItemTapped += TextSelectionContextMenu_ItemTapped!;
                this.TextSelectionContextMenu.AddItems(contextMenuItems);
            }
        }

        private void TextSelectionContextMenu_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (sender == null)
            {
                return;
            }

            if (m_textInfoManager == null)
            {
                return;
            }

            List<Rect> lineBounds = new List<Rect>(m_textInfoManager.SelectedTextLineBoundsInPixels);
            string text = e.Item;
            if (text != null)
            {
                if (text == CalvaRoResources.GetLocalizedString("Copy"))
                {
                    this.CopySelectedText();
                }
                else
                {
                    m_textInfoManager?.RequestTextMarkup(text);
                }
                
                if (text == CalvaRoResources.GetLocalizedString("Underline") ||  text == CalvaRoResources.GetLocalizedString("Strikeout") ||  text == CalvaRoResources.GetLocalizedString("Squiggly"))
                {
                    this.TextSelectionContextMenu?.CollapseMoreOptions();
                }
            }
        }

        private void SetContextMenuSize()
        {
            if (m_viewportManager != null && this.TextSelectionContextMenu != null)
            {
                this.TextSelectionContextMenu.WidthRequest = 130;
                this.TextSelectionContextMenu.HeightRequest = 202;
                this.contextMenuWidth = (this.TextSelectionContextMenu.WidthRequest / m_viewportManager.ZoomFactor);
                this.contextMenuHeight = (this.TextSelectionContextMenu.HeightRequest / m_viewportManager.ZoomFactor);
                this.TextSelectionContextMenu.Scale = (1 / m_viewportManager.ZoomFactor);
            }

            if (m_documentManager != null && m_textInfoManager != null)
            {
                boundingBox = this.m_textInfoManager.GetBoundingBox();
            }
        }

        private void UpdateContextMenuPosition()
        {
            int index = this.FindDistanceFromSelection();

            if (m_documentManager != null && m_viewportManager != null && m_textInfoManager != null)
            {
                double gapBetweenTop = minGapForSelectionContextMenu;
                double gapBetweenLeft = minGapForSelectionContextMenu;
                double gapBetweenRight = minGapForSelectionContextMenu;
                double gapBetweenBottom = minGapForSelectionContextMenu;

                if (m_textInfoManager.IsSelectionBubbleBased && SelectionEndHelper != null)
                {
                    var selectionEndRotation = SelectionEndHelper.Rotation;
                    if (selectionEndRotation == 0)
                    {
                        gapBetweenRight += this.SelectionEndHelper.PathSize;
                        gapBetweenTop += this.SelectionEndHelper.PathSize;
                        gapBetweenLeft += this.SelectionEndHelper.PathSize;
                    }
                    else if (selectionEndRotation == 90)
                    {
                        gapBetweenTop += this.SelectionEndHelper.PathSize;
                        gapBetweenBottom += this.SelectionEndHelper.PathSize;
                        gapBetweenRight += this.SelectionEndHelper.PathSize;

                    }
                    else if (selectionEndRotation == 180)
                    {
                        gapBetweenLeft += this.SelectionEndHelper.PathSize;
                        gapBetweenBottom += this.SelectionEndHelper.PathSize;
                        gapBetweenTop += this.SelectionEndHelper.PathSize;
                    }
                    else if (selectionEndRotation == 270)
                    {
                        gapBetweenLeft += this.SelectionEndHelper.PathSize;
                        gapBetweenBottom += this.SelectionEndHelper.PathSize;
                        gapBetweenRight += this.SelectionEndHelper.PathSize;
                    }
                }

                switch (index)
                {
                    case 0://left
                        this.contextMenuBounds = new Microsoft.Maui.Graphics.Rect(
                            boundingBox.X - contextMenuWidth - (gapBetweenTop / m_viewportManager.ZoomFactor),
                            boundingBox.Y + ((boundingBox.Bottom - boundingBox.Y - contextMenuHeight) / 2),
                            contextMenuWidth,
                            contextMenuHeight);
                        break;
                    case 1://right
                        this.contextMenuBounds = new Microsoft.Maui.Graphics.Rect(
                            boundingBox.Right + (gapBetweenLeft / m_viewportManager.ZoomFactor),
                            boundingBox.Y + ((boundingBox.Bottom - boundingBox.Y - contextMenuHeight) / 2),
                            contextMenuWidth,
                            contextMenuHeight);
                        break;
                    case 2://top
                        this.contextMenuBounds = new Microsoft.Maui.Graphics.Rect(
                            boundingBox.X + ((boundingBox.Right - boundingBox.X - contextMenuWidth) / 2),
                            boundingBox.Y - contextMenuHeight - (gapBetweenBottom / m_viewportManager.ZoomFactor),
                            contextMenuWidth,
                            contextMenuHeight);
                        break;
                    case 3://bottom
                        this.contextMenuBounds = new Microsoft.Maui.Graphics.Rect(
                            boundingBox.X + ((boundingBox.Right - boundingBox.X - contextMenuWidth) / 2),
                            boundingBox.Bottom + (gapBetweenRight / m_viewportManager.ZoomFactor),
                            contextMenuWidth,
                            contextMenuHeight);
                        break;
                    case -1:
                        this.contextMenuBounds = new Microsoft.Maui.Graphics.Rect(viewPortRect.X + (viewPortRect.Width / 2),
                                                 viewPortRect.Y + (viewPortRect.Height / 2),
                                                 contextMenuWidth,
                                                 contextMenuHeight);

                        break;
                }

                if (this.viewPortRect.Contains(this.contextMenuBounds))
                {
                    AbsoluteLayout.SetLayoutBounds(this.TextSelectionContextMenu, new Microsoft.Maui.Graphics.Rect(this.contextMenuBounds.X, this.contextMenuBounds.Y, this.contextMenuWidth * m_viewportManager.ZoomFactor, this.contextMenuHeight * m_viewportManager.ZoomFactor));
                }
                else
                {
                    double maxX = viewPortRect.Right - contextMenuWidth;
                    double maxY = viewPortRect.Bottom - contextMenuHeight;

                    double newX = Math.Max(viewPortRect.Left, Math.Min(this.contextMenuBounds.X, maxX));
                    double newY = Math.Max(viewPortRect.Top, Math.Min(this.contextMenuBounds.Y, maxY));

                    this.contextMenuBounds = new Microsoft.Maui.Graphics.Rect(newX, newY, this.contextMenuWidth * m_viewportManager.ZoomFactor, this.contextMenuHeight * m_viewportManager.ZoomFactor);

                    AbsoluteLayout.SetLayoutBounds(this.TextSelectionContextMenu, this.contextMenuBounds);
                    this.contextMenuBounds = new Microsoft.Maui.Graphics.Rect(this.contextMenuBounds.X, this.contextMenuBounds.Y, this.contextMenuWidth, this.contextMenuHeight);
                }
            }
        }

        internal async void CopySelectedText()
        {
            if (this.m_textInfoManager == null)
            {
                return;
            }

            var highlightedText = this.m_textInfoManager.SelectedText?.ToString();

            if (highlightedText != null)
            {
                await Clipboard.SetTextAsync(highlightedText);
                this.ClearTextSelectionTraces();
            }
        }

        internal void ClearContextMenu()
        {
            if (((this.TextSelectionContextMenu?.Parent) as PdfPageView) is PdfPageView page)
            {
                this.contextMenuBounds = Rect.Zero;
                this.TextSelectionContextMenu.Clear();
                page.Children.Remove(TextSelectionContextMenu);
            }
        }

        internal AnnotationMode GetAnnotationMode()
        {
            return this.annotationsLoader != null ? this.annotationsLoader.AnnotationMode : AnnotationMode.None;
        }

        internal int FindDistanceFromSelection()
        {
            if (m_viewportManager != null)
            {
                Dictionary<int, Rect> viewPortInfo = m_viewportManager.GetViewPortInfo();

                if (viewPortInfo.ContainsKey(PageNumber - 1))
                {
                    this.viewPortRect = viewPortInfo[PageNumber - 1];
                    this.isBoundingBoxIntersectsViewport = this.boundingBox.IntersectsWith(viewPortRect);
                }
            }

            double gapBetweenSelectionBoundTop = this.boundingBox.Top - this.viewPortRect.Top;
            double gapBetweenSelectionBoundBottom = this.viewPortRect.Bottom - this.boundingBox.Bottom;
            double gapBetweenSelectionBoundLeft = this.boundingBox.Left - this.viewPortRect.Left;
            double gapBetweenSelectionBoundRight = this.viewPortRect.Right - this.boundingBox.Right;

            double gapBetween = Math.Max(Math.Max(gapBetweenSelectionBoundTop, gapBetweenSelectionBoundLeft), Math.Max(gapBetweenSelectionBoundBottom, gapBetweenSelectionBoundRight));
            var smallGap = this.minGapForSelectionContextMenu;

            if (m_documentManager != null && m_textInfoManager != null)
            {
                if (m_textInfoManager.IsSelectionBubbleBased && this.SelectionEndHelper != null)
                {
                    smallGap += this.SelectionEndHelper.PathSize;
                }
            }

            if (gapBetween == gapBetweenSelectionBoundTop && this.contextMenuHeight + smallGap <= gapBetweenSelectionBoundTop)
            {
                return 2;
            }
            else if (gapBetween == gapBetweenSelectionBoundLeft && this.contextMenuWidth + smallGap <= gapBetweenSelectionBoundLeft)
            {
                return 0;
            }
            else if (gapBetween == gapBetweenSelectionBoundBottom && this.contextMenuHeight + smallGap <= gapBetweenSelectionBoundBottom)
            {
                return 3;
            }
            else if (gapBetween == gapBetweenSelectionBoundRight && this.contextMenuWidth + smallGap <= gapBetweenSelectionBoundRight)
            {
                return 1;
            }

            return -1;
        }

        private bool IsGreater(Point position, Rect startCharacterBounds)
        {
            if (this.PdfPageRotateAngle == Syncfusion.Pdf.PdfPageRotateAngle.RotateAngle180)
            {
                if (startCharacterBounds.Contains(position))
                {
                    return true;
                }

                if (position.Y > startCharacterBounds.Bottom)
                {
                    return false;
                }

                if (position.Y < startCharacterBounds.Top)
                {
                    return true;
                }

                if (position.X < startCharacterBounds.Left)
                {
                    return true;
                }

                var xval = position.X;
                if (xval > startCharacterBounds.Right)
                {
                    return false;
                }
            }
            else if (this.PdfPageRotateAngle == Syncfusion.Pdf.PdfPageRotateAngle.RotateAngle270)
            {
                if (startCharacterBounds.Contains(position))
                {
                    return true;
                }

                if (position.X < startCharacterBounds.Left)
                {
                    return false;
                }

                if (position.X > startCharacterBounds.Right)
                {
                    return true;
                }

                if (position.Y > startCharacterBounds.Bottom)
                {
                    return false;
                }

                if (position.Y < startCharacterBounds.Top)
                {
                    return true;
                }

                return false;
            }
            else if (this.PdfPageRotateAngle == Syncfusion.Pdf.PdfPageRotateAngle.RotateAngle90)
            {
                if (startCharacterBounds.Contains(position))
                {
                    return true;
                }

                if (position.X > startCharacterBounds.Right)
                {
                    return false;
                }

                if (position.X < startCharacterBounds.Left)
                {
                    return true;
                }

                if (position.Y > startCharacterBounds.Bottom)
                {
                    return true;
                }

                var yval = position.Y;
                if (yval < startCharacterBounds.Top)
                {
                    return false;
                }
            }
            else
            {
                if (startCharacterBounds.Contains(position))
                {
                    return true;
                }

                if (position.Y > startCharacterBounds.Bottom)
                {
                    return true;
                }

                if (position.Y < startCharacterBounds.Top)
                {
                    return false;
                }

                if (position.X < startCharacterBounds.Left)
                {
                    return false;
                }

                if (position.X > startCharacterBounds.Right)
                {
                    return true;
                }
            }

            return false;
        }

        private void InitiateSelectText(Point position, bool selectWord = false)
        {
            bool hasSelectedText = false;
            if (this.m_textInfoManager == null)
            {
                return;
            }
            if (this.m_textInfoManager.CurrentSelectionPageNumber == 0)
            {
                hasSelectedText = true;
            }
            if (selectWord)
            {
                this.m_textInfoManager.SelectWord(PageNumber, position);
            }
            else
            {
                this.m_textInfoManager.SelectText(PageNumber, position, SelectionEnd.Both);
            }

            if (hasSelectedText && this.m_textInfoManager.CurrentSelectionPageNumber != 0)
            {
                if (this.ShouldResumeScroll())
                {
                    this.m_viewportManager?.RequestToPauseScroll();
                }

                var selectedTextLineBounds = this.m_textInfoManager.SelectedTextLineBoundsInPixels.Count;
                if (selectedTextLineBounds > 0)
                {
                    this.m_textInfoManager.StartCharacterBounds = this.m_textInfoManager.SelectedTextLineBoundsInPixels[selectedTextLineBounds - 1];
                }
            }
        }

        private void ClearTextSelectionTraces()
        {
            this.m_textInfoManager?.ClearSelectionInfo();
            this.SelectionEndHelper?.Reset();
            if (this.ShouldResumeScroll())
            {
                this.m_viewportManager?.RequestToResumeScroll();
            }
        }

        internal bool ShouldResumeScroll()
        {
            if (this.annotationsLoader?.AnnotationMode == AnnotationMode.Ink)
            {
                if (this.annotationContainer?.Settings?.Ink.TouchScreenInputMode == TouchScreenInputMode.Stylus)
                {
                    return !this.annotationContainer.Settings.Ink.IsStylusModeWithStylusTouch;
                }
            }

            return true;
        }

        private void PreserveSquigglyQualityOnZoom()
        {
            if (this.annotationContainer == null)
            {
                return;
            }

            if (this.annotationContainer.Children.Count > 0)
            {
                for (int i = 0; i < this.annotationContainer.Children.Count; i++)
                {
                    if (this.annotationContainer.Children[i] is TextMarkupAnnotationView textMarkupAnnotationView)
                    {
                        textMarkupAnnotationView.PreserveSquigglyQualityOnZoom();
                    }
                }
            }
        }

        internal void OnAnnotationContainerTapped()
        {
            this.annotationsLoader?.OnAnnotationContainerTapped();
        }

        internal void OnFreeTextEditorClosed()
        {
            this.annotationsLoader?.OnFreeTextEditorClosed();
        }

        internal void OnStickyNoteDoubleTapped(Annotation annotation)
        {
            if (annotation is StickyNoteAnnotation stickyNoteAnnotation)
            {
                this.annotationsLoader?.OnStickyNoteDoubleTapped(stickyNoteAnnotation);
            }
        }

        internal void OnStickyNotePointerEntered(Annotation annotation)
        {
            if (annotation is StickyNoteAnnotation stickyNoteAnnotation)
            {
                this.annotationsLoader?.OnStickyNotePointerEntered(stickyNoteAnnotation);
            }
        }

        internal void OnStickyNotePointerExited()
        {
            this.annotationsLoader?.OnStickyNotePointerExited();
        }
        /// <summary>
        /// Handles the zoom start event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnZoomStarted(object? sender, EventArgs e)
        {
            if (annotationsLoader != null && annotationContainer != null && annotationsLoader.Annotations != null)
            {
                List<Annotation> annotations = annotationsLoader.Annotations.ToList();

                foreach (Annotation annotation in annotations)
                {
                    if (annotation is StickyNoteAnnotation stickyNoteAnnotation)
                    {
                        var view = annotationContainer.GetAnnotationView(stickyNoteAnnotation) as StickyNoteAnnotationView;
                        if (view != null)
                        {
                            view.IsVisible = false;
                        }
                    }
                }

                annotations.Clear();
            }
        }

        /// <summary>
        /// Handles the zoom end event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnZoomEnded(object? sender, EventArgs e)
        {
            if (annotationContainer != null)
            {
                if (annotationsLoader != null && m_viewportManager != null && annotationsLoader.Annotations != null)
                {
                    List<Annotation> annotations = annotationsLoader.Annotations.ToList();
                    double inverseScale = 1 / m_viewportManager.ZoomFactor;

                    foreach (Annotation annotation in annotations)
                    {
                        if (annotation is StickyNoteAnnotation stickyNoteAnnotation && !stickyNoteAnnotation.Hidden && annotation.PageNumber == PageNumber)
                        {
                            var view = annotationContainer.GetAnnotationView(stickyNoteAnnotation) as StickyNoteAnnotationView;
                            if (view != null)
                            {
                                view.IsVisible = true;
                                view.Scale = inverseScale;
                            }
                        }
                    }

                    annotations.Clear();
                }
            }

            if (annotationContainer != null && m_redactionManager != null && m_redactionManager.RedactionMarks != null && m_viewportManager != null )
            {
                foreach (var item in m_redactionManager.RedactionMarks)
                {
                    if (item.PageNumber == this.PageNumber)
                    {
                        this.annotationContainer.UpdateRedactionBounds(item);
                    }
                }
            }
        }

        private void OnZoomChanged(object? sender, EventArgs e)
        {
            if (annotationContainer != null && annotationsLoader != null && m_viewportManager != null && annotationsLoader.Annotations != null)
            {
                if (annotationsLoader.IsTextMarkupAnnotationMode && annotationsLoader.PageLayoutMode == PageLayoutMode.Continuous)
                {
                    this.ClearSelectionRectangles();
                    this.ClearTextSelectionTraces();
                }

                foreach (Annotation annotation in annotationsLoader.Annotations)
                {
                    if (annotation is FreeTextAnnotation freeTextAnnotation && annotation.PageNumber == PageNumber)
                    {
                        var view = annotationContainer.GetAnnotationView(freeTextAnnotation) as Syncfusion.Maui.Core.Annotations.InteractiveGraphicsView;
                        if (view != null)
                        {
                            view.InvalidateDrawable();
                        }
                    }
                }
            }

            if (annotationContainer != null && m_redactionManager != null && m_redactionManager.RedactionMarks != null && m_viewportManager != null)
            {
                foreach (var item in m_redactionManager.RedactionMarks)
                {
                    if (item.PageNumber == this.PageNumber)
                    {
                        this.annotationContainer.UpdateRedactionBounds(item);
                    }
                }
            }
        }

        internal bool CanInvokeHyperlinkEvent()
        {
            return this.annotationContainer != null && !this.annotationContainer.IsHyperlinkClickHandled;
        }

        internal void Dispose()
        {
            annotationContainer?.Unload();
        }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Pdf;

namespace Syncfusion.Maui.PdfViewer
{
#pragma warning disable CS0108,CS8625,CS8618,SA1636,SA1011,SA1010 // Ignore the warnings raised due to new keyword and nullable annotation usage.
    /// <summary>
    /// Represents a container that displays a pdf document in single page view.
    /// </summary>
    internal sealed class SinglePageViewContainer : HorizontalStackLayout
    {
        /// <summary>
        /// Manages the lifecycle and operations of the currently loaded PDF document within the viewer.
        /// </summary>
        private PdfDocumentManager m_documentManager;

        /// <summary>
        /// Manages the redaction state, marks, and operations within the PDF viewer.
        /// </summary>
        private RedactionManager m_redactionManager;

        /// <summary>
        /// Gets or sets the viewport manager.
        /// </summary>
        internal ViewportManager m_viewportManager { get; set; }

        /// <summary>
        /// Manages the loading and display of PDF annotations such as markups, shapes, signatures, and stamps.
        /// </summary>
        private AnnotationsLoader m_annotationLoader;

        /// <summary>
        /// Holds the previous width of the first child.
        /// </summary>
        private double m_previousWidth = -1;

        /// <summary>
        /// Current rendered pages in layout.
        /// </summary>
        private List<int> m_currentPagesInLayout;

        /// <summary>
        /// Holds the text selection changed event arguments.
        /// </summary>
        private TextSelectionChangedEventArgs m_selectionChangedEventArgs;

        /// <summary>
        /// Holds the selection ends helper for text selection in PDF.
        /// </summary>
        private SelectionEndHelper m_selectionEndHelper;

        /// <summary>
        /// Holds the text info manager.
        /// </summary>
        private TextInfoManager m_textInfoManager;

        /// <summary>
        /// Holds the text search manager.
        /// </summary>
        private TextSearchManager m_textSearchManager;

        /// <summary>
        /// Holds the confition indicates the async method running or not.
        /// </summary>
        private bool m_isAsyncOperationRunning;

        /// <summary>
        /// Holds the pdf viewer reference.
        /// </summary>
        private CalvaRo pdfViewer;

        /// <summary>
        /// Indicates whether the liquid glass effect is enabled for the context menu.
        /// </summary>
        internal bool isLiquidGlassEnabled;

        /// <summary>
        /// Holds the page count.
        /// </summary>
        private int m_pageCount;

        /// <summary>
        /// Indicates whether the rerendering is required or not.
        /// </summary>
        internal bool IsRerenderingRequired { get; set; }

        /// <summary>
        /// Sets the page count.
        /// </summary>
        internal int PageCount { set => m_pageCount = value; }

        /// <summary>
        /// Gets the page scroll views hosted by the container.
        /// </summary>
        internal SinglePageScrollView[] Pages { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the page is moved by the scroll head.
        /// </summary>
        internal bool IsMovedByScrollHead { get; set; }

        /// <summary>
        /// Gets or sets the current page number.
        /// </summary>
        internal int CurrentPageNumber { get; set; } = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="SinglePageViewContainer"/> class.
        /// </summary>
        /// <param name="viewportWidth">The viewport width.</param>
        /// <param name="viewportHeight">The viewport height.</param>
        /// <param name="minZoom">The minimum zoom value.</param>
        /// <param name="maxZoom">The maximum zoom value.</param>
        /// <param name="viewer">The <see cref="CalvaRo"/>.</param>
        internal SinglePageViewContainer(double viewportWidth, double viewportHeight, double minZoom, double maxZoom, CalvaRo viewer)
        {
            // Three scroll views are created once and recycled as page slots; their order in
            // Children decides which page is left, centre and right.
            this.pdfViewer = viewer;
            this.Pages = new SinglePageScrollView[3];
            for (int i = 0; i < this.Pages.Length; i++)
            {
                this.Pages[i] = new SinglePageScrollView(viewportWidth, viewportHeight);
                this.Pages[i].MinZoomFactor = minZoom;
                this.Pages[i].MaxZoomFactor = maxZoom;
                // Zoom changes of the slot shown and viewport size changes of any slot are pushed up
                // to the viewer, so every slot must keep this handler for its whole life.
                this.Pages[i].PropertyChanged += new PropertyChangedEventHandler(this.SinglePage_PropertyChanged);
                this.Pages[i].ZoomEnded += new EventHandler<ZoomEventArgs>(this.SinglePageViewContainer_ZoomEnded);
                // Each slot takes the viewer's flow direction so its content reads correctly,
                // while the container itself is forced left-to-right below.
                this.Pages[i].FlowDirection = viewer.FlowDirection;
                this.Children.Add(this.Pages[i]);
            }

            // The strip of three slots always lays out left-to-right so the TranslationX
            // arithmetic for swiping stays the same whatever the content direction.
            this.FlowDirection = Microsoft.Maui.FlowDirection.LeftToRight;
            // The container is three slots wide; for a 400 wide slot the request is 1200, and
            // TranslationX picks which 400 wide window is seen.
            this.WidthRequest = this.Pages.Length * this.Pages[0].WidthRequest;
            this.SizeChanged += this.OnSizeChanged;
        }

        /// <summary>
        /// Handles the redaction mode changed event and notifies all rendered page views.
        /// </summary>
        /// <param name="sender">The sender object triggering the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnRedactionModeChanged(object sender, EventArgs e)
        {
            // Only slots holding a PdfPageView are told about the mode change; empty slots are
            // skipped.
            if (this.Children.Count > 0)
            {
                foreach (var page in this.Pages)
                {
                    if (page != null && page.Content is PdfPageView pdfPageView)
                    {
                        pdfPageView.OnRedactionModeChanged(sender);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the zoom ended event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event arguments.</param>
        private void SinglePageViewContainer_ZoomEnded(object sender, ZoomEventArgs e)
        {
            if (this.m_viewportManager != null && (sender as SinglePageScrollView)?.Content is PdfPageView page && page.PageNumber == this.CurrentPageNumber)
            {
                // The viewport manager keeps the zoom of the page shown when its slot finished zooming, so later
                // viewport rendering uses it; a slot left (zoomed back to 1) does not set it.
                this.m_viewportManager.ZoomFactor = e.ZoomFactor;
            }

            this.m_annotationLoader?.RefreshAnnotations();
        }

        /// <summary>
        /// Raises the event when the <see cref="SinglePageScrollView"/> property has value changed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="PropertyChangedEventHandler"/> that contains the event data.</param>
        private void SinglePage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var singlePageScrollView = sender as SinglePageScrollView;
            if (singlePageScrollView is not null)
            {
                // The zoom of the page shown (not of a page left behind) goes straight to the viewer;
                // a viewport size change instead makes the viewer recompute zoom for its current zoom mode.
                if (e.PropertyName == "ZoomFactor" && singlePageScrollView.Content is PdfPageView pageView && pageView.PageNumber == this.CurrentPageNumber)
                {
                    this.pdfViewer.ZoomFactor = singlePageScrollView.ZoomFactor;
                }
                else if (e.PropertyName == "ViewportWidth" || e.PropertyName == "ViewportHeight")
                {
                    this.pdfViewer.AdjustZoomForZoomMode(this.pdfViewer.ZoomMode);
                }
            }
        }

        private void OnSizeChanged(object sender, EventArgs e)
        {
            // Children are resized before positioning because PositionChildren reads the width of
            // the first child.
            this.ResizeChildren();
            this.PositionChildren();
            // The width is recorded after positioning so the next size change can compute a scale
            // from old and new width.
            this.m_previousWidth = this.Children[0].Width;
        }

        /// <summary>
        /// Updates the size of the child contents based on the size allocated to <see cref="CalvaRo"/>.
        /// </summary>
        internal void PdfViewerSizeAllocated(double width, double height)
        {
            // Every slot gets the full viewer size, so one slot fills the screen and the container
            // holds three of them side by side.
            foreach (var page in this.Pages)
            {
                VisualElement pageView = page;
                pageView.WidthRequest = width;
                pageView.HeightRequest = height;
            }

            // Three equals the number of slots in Pages; the two must change together.
            this.WidthRequest = 3 * width;
            this.HeightRequest = height;
        }

        internal void Activate()
        {
            foreach (var page in this.Pages)
            {
                page.Activate();
            }
        }

        /// <summary>
        /// Assigns the text info manager.
        /// </summary>
        internal void AssignTextInfoManager(TextInfoManager textInfoManager)
        {
            this.m_textInfoManager = textInfoManager;
        }

        /// <summary>
        /// Handles the word selected event.
        /// </summary>
        private void OnWordSelected(object sender, EventArgs e)
        {
            if (sender is not TextInfoManager textInfoManager)
            {
                return;
            }

            // The selection end helper is built lazily on the first word selection and then reused
            // for later selections and re-rendered pages.
            if (this.m_selectionEndHelper == null)
            {
                this.m_selectionEndHelper = new SelectionEndHelper();
                if (this.m_textInfoManager != null)
                {
                    this.m_selectionEndHelper.AssignTextInfoManager(this.m_textInfoManager);
                }
            }

            // Selection handles only go on the page on screen; if that page has no view yet,
            // IsSelectionBubbleBased stays unchanged.
            var page = this.GetPage(this.CurrentPageNumber);
            if (page != null)
            {
                page?.AddSelectionEnds(this.m_selectionEndHelper);
                textInfoManager.IsSelectionBubbleBased = true;
            }
        }

        /// <summary>
        /// Handles the selection clear requested event.
        /// </summary>
        private void OnSelectionClearRequested(object sender, EventArgs e)
        {
            if (sender is not TextInfoManager textInfoManager)
            {
                return;
            }

            // Clearing only touches the current page, and the bubble flag is reset only when that
            // page is loaded.
            var page = this.GetPage(this.CurrentPageNumber);
            if (page != null)
            {
                page.ClearSelectionRectangles();
                page.ClearContextMenu();
                page.RemoveSelectionEnds();
                textInfoManager.IsSelectionBubbleBased = false;
            }
        }

        /// <summary>
        /// Removes current page’s text selection highlights, context menu, and selection end handles.
        /// </summary>
        internal void RemoveTextSelection()
        {
            var page = this.GetPage(this.CurrentPageNumber);
            if (page != null)
            {
                page.ClearSelectionRectangles();
                page.ClearContextMenu();
                page.RemoveSelectionEnds();
            }
        }

        internal void ShowContextMenu(TextSelectionChangedEventArgs args)
        {
            // The arguments are kept even when no text info manager exists, so
            // HighlightSelectedText can later decide whether to show the menu after a page
            // re-renders.
            this.m_selectionChangedEventArgs = args;
            if (this.m_textInfoManager == null)
            {
                return;
            }

            var page = this.GetPage(this.CurrentPageNumber);
            // A handled selection event means the menu is suppressed.
            if (page != null && !args.Handled)
            {
                page.ShowContextMenu(isLiquidGlassEnabled);
            }
        }

        /// <summary>
        /// These are the same handlers added in WireSelectionEvents, AssignTextSearchManager and on
        /// search start; each must be removed once per add or the handlers fire repeatedly.
        /// </summary>
        internal void UnwireSelectionAndTextSearchEvents()
        {
            if (this.m_textInfoManager != null)
            {
                this.m_textInfoManager.SelectionClearRequested -= this.OnSelectionClearRequested;
                this.m_textInfoManager.WordSelected -= this.OnWordSelected;
            }

            if (this.m_textSearchManager != null)
            {
                this.m_textSearchManager.SearchEnded -= this.OnSearchEnded;
                this.m_textSearchManager.CurrentMatchChanged -= this.OnCurrentMatchChanged;
                this.m_textSearchManager.SearchStarted -= this.OnSearchStarted;
            }
        }

        internal void WireSelectionEvents()
        {
            if (this.m_textInfoManager != null)
            {
                // Calling this twice without unwiring subscribes the handlers twice.
                this.m_textInfoManager.SelectionClearRequested += this.OnSelectionClearRequested;
                this.m_textInfoManager.WordSelected += this.OnWordSelected;
            }
        }

        /// <summary>
        /// Gets the page based on the page number.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        /// <returns>The <see cref="PdfPageView"/>.</returns>
        private PdfPageView GetPage(int pageNumber)
        {
            // Returns null when the page number is not in any of the three slots, so callers treat
            // an off-screen page as absent and usually skip the work.
            foreach (var page in this.Pages)
            {
                if (page.Content is PdfPageView pageView && pageView.PageNumber == pageNumber)
                {
                    return pageView;
                }
            }

            return null;
        }

        private void ResizeChildren()
        {
            if (this.Children.Count > 0)
            {
                // All children are made as wide as the first one, so the three slots stay equal
                // and a swipe moves exactly one slot width.
                for (int i = 0, count = this.Children.Count; i < count; i++)
                {
                    View child = this.Children[i] as View;
                    if (child is not null)
                    {
                        child.WidthRequest = this.Children[0].Width;
                    }
                }
            }
        }

        private void PositionChildren()
        {
            // TranslationX is zeroed before scaling, so the scale step always yields 0 and the
            // branches below set the final offset.
            this.TranslationX = 0;

            // On the first call the previous width is -1, giving a negative scale; it is harmless
            // only because TranslationX is 0 here.
            double scale = this.Width / this.m_previousWidth;
            this.TranslationX *= scale;

            // On page 1 the first slot holds page 1, so the strip is shifted right by one slot
            // width to show it in the window.
            if (this.CurrentPageNumber == 1)
            {
                this.WidthRequest = this.Pages.Length * this.Children[0].Width;
                this.TranslationX = this.Children[0].Width;
            }
            else if (this.CurrentPageNumber != 1 && this.CurrentPageNumber != this.m_viewportManager?.PageCount)
            {
                this.TranslationX = 0;
            }
            else if (this.CurrentPageNumber == this.m_viewportManager?.PageCount)
            {
                this.TranslationX = -this.Pages[0].WidthRequest;
            }
        }

        internal void AssignViewportManager(ViewportManager viewportManager)
        {
            this.m_viewportManager = viewportManager;
            if (this.m_viewportManager != null)
            {
                // The viewport manager must know it is in single page mode before each slot gets
                // it, since the slots read its viewport from it.
                this.m_viewportManager.IsSinglePageView = true;
                foreach (var page in this.Pages)
                {
                    page.AssignViewportManager(this.m_viewportManager);
                    page.AssignSinglePageViewPort(this.m_viewportManager);
                }

                if (this.m_viewportManager != null)
                {
                    // The handlers are added each time a manager is assigned and are never removed
                    // here, so reassigning the same manager subscribes twice.
                    this.m_viewportManager.PageContentsRequested += new EventHandler<EventArgs>(this.OnPageContentsRequested);
                    this.m_viewportManager.ViewportChanged += new EventHandler<EventArgs>(this.OnViewportChanged);
                }
            }
        }

        /// <summary>
        /// Event triggered when the viewport changed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        private void OnViewportChanged(object sender, EventArgs e)
        {
            // Nothing is drawn until the page list has been built by RequestPage.
            if (this.m_currentPagesInLayout == null)
            {
                return;
            }

            for (int i = 0; i < this.m_currentPagesInLayout.Count; i++)
            {
                int index = this.GetChildIndex(this.m_currentPagesInLayout[i]);
                if (index != -1 && this.Children.Count > index)
                {
                    if (this.Children[index] is SinglePageScrollView page && page.Content is PdfPageView pdfPageView)
                    {
                        // Only the page on screen gets a viewport region render; neighbours keep
                        // their plain render.
                        if (pdfPageView is not null && pdfPageView != null && this.CurrentPageNumber == pdfPageView.PageNumber && pdfPageView.IsViewportRenderingRequired)
                        {
                            pdfPageView?.RenderViewportRegion();
                        }
                    }
                }
            }
        }

        internal void Unload()
        {
            // The page list is cleared at once so that events arriving before the dispatched
            // unload no longer find the old pages.
            this.m_currentPagesInLayout?.Clear();
            // Every slot goes back to zoom 1, so the next document opens unzoomed, as in the
            // continuous layout.
            foreach (var page in this.Pages)
            {
                if (page.ZoomFactor != 1)
                {
                    page.ZoomTo(1, new Microsoft.Maui.Graphics.Point(page.ScrollX, page.ScrollY));
                }
            }

            DispatcherUtils.Dispatch(this, this.UnloadChildren);
        }

        private void UnloadChildren()
        {
            // Walks backwards so the order of children does not matter while views are unloaded.
            for (var i = this.Children.Count - 1; i >= 0; i--)
            {
                if (this.Children[i] is SinglePageScrollView page && page.Content is PdfPageView pdfView)
                {
                    pdfView.Unload();
                    // Zero size stops the unloaded view from taking layout space until new content
                    // arrives.
                    page.Content.HeightRequest = 0;
                    page.Content.WidthRequest = 0;
                }
            }
        }

        /// <summary>
        /// Clears the annotation views.
        /// </summary>
        internal void ClearAnnotationViews()
        {
            var pageView = this.GetPage(this.CurrentPageNumber);
            if (pageView != null)
            {
                pageView.ClearAnnotationContainer();
            }
        }

        /// <summary>
        /// Assigns the redaction manager.
        /// </summary>
        internal void AssignRedactionManager(RedactionManager redactionManager)
        {
            this.m_redactionManager = redactionManager;
            if (this.m_redactionManager != null)
            {
                this.m_redactionManager.RedactionModeChanged += this.OnRedactionModeChanged;
            }
        }

        /// <summary>
        /// Assigns the document manager.
        /// </summary>
        internal void AssignDocumentManager(PdfDocumentManager documentManager)
        {
            this.m_documentManager = documentManager;
            // The annotation loader comes from the document manager, so a null manager leaves
            // annotations unavailable.
            this.m_annotationLoader = this.m_documentManager?.annotationsLoader;
        }

        /// <summary>
        /// Assigns the text search manager.
        /// </summary>
        /// <param name="textSearchManager">Text search manager.</param>
        internal void AssignTextSearchManager(TextSearchManager textSearchManager)
        {
            this.m_textSearchManager = textSearchManager;
            if (this.m_textSearchManager != null)
            {
                this.m_textSearchManager.SearchStarted += this.OnSearchStarted;
                this.m_textSearchManager.SearchEnded += this.OnSearchEnded;
            }
        }

        /// <summary>
        /// Go to next page's content.
        /// </summary>
        /// <returns>A task object indicates async operation.</returns>
        internal async Task GoToNextPage(float previousX)
        {
            // Moves only when a later page exists, a viewport manager is set and no other swipe is
            // in progress; otherwise the call does nothing.
            if (this.CurrentPageNumber < this.m_documentManager?.PageCount && this.m_viewportManager != null && !this.m_isAsyncOperationRunning)
            {
                // Target offset is one slot width to the left of where the strip was when the
                // gesture began.
                float translationX = previousX - (float)this.Children[0].Width;
                // The flag blocks a second swipe during the animation; it is cleared only after
                // the await, so a failed animation would leave it set.
                this.m_isAsyncOperationRunning = true;
                // A jump from the scroll head or persisted zoom moves at once; otherwise the strip
                // animates for 100 ms.
                if (this.IsMovedByScrollHead || pdfViewer.PersistZoomOnPageChange)
                {
                    this.TranslationX = (double)translationX;
                }
                else
                {
                    await (Microsoft.Maui.Controls.ViewExtensions.TranslateToAsync(this, translationX, this.Y != 0 ? 0 : this.Y, 100, Microsoft.Maui.Easing.Default));
                }

                // Only away from both ends are slots recycled: the leftmost slot moves to the
                // right and is filled with page current + 2, then the strip moves back one slot so
                // the same page stays visible.
                if (this.CurrentPageNumber > 1 && this.CurrentPageNumber < this.m_documentManager.PageCount - 1)
                {
                    this.ArrangeChildren(true);
                    // Both values are rounded so repeated swipes do not build up fractional drift
                    // in the offset.
                    double translateX = Math.Round((double)this.TranslationX) + Math.Round((double)this.Children[0].Width);
                    this.TranslationX = translateX;
                }

                this.m_isAsyncOperationRunning = false;
                // The page number changes only after recycling, because GetUpdateContent works out
                // the new page from the old current number.
                this.CurrentPageNumber += 1;
                this.ChangeCurrentPagesInLayout(CurrentPageNumber);
                this.m_viewportManager.SetCurrentPageNumber(this.CurrentPageNumber, true);
                if (pdfViewer.ZoomMode == ZoomMode.Default && !pdfViewer.PersistZoomOnPageChange)
                {
                    // The page left behind is reset to zoom 1 so it opens unzoomed when swiped
                    // back to.
                    this.ResetZoomState(this.CurrentPageNumber - 1);
                }

                // Every slot scrolls back to the top so the new page starts at its top edge.
                this.ResetScrollData();
            }
        }

        /// <summary>
        /// Go to previous page's content.
        /// </summary>
        /// <returns>A task object indicates async operation.</returns>
        internal async Task GoToPreviousPage(float previousX)
        {
            if (this.CurrentPageNumber > 1 && this.m_viewportManager != null && !this.m_isAsyncOperationRunning)
            {
                // Mirror of GoToNextPage: the strip moves one slot width to the right.
                float translationX = previousX + (float)this.Children[0].Width;
                this.m_isAsyncOperationRunning = true;
                if (this.IsMovedByScrollHead || pdfViewer.PersistZoomOnPageChange)
                {
                    this.TranslationX = (double)translationX;
                }
                else
                {
                    await (Microsoft.Maui.Controls.ViewExtensions.TranslateToAsync(this, translationX, this.Y != 0 ? 0 : this.Y, 100, Microsoft.Maui.Easing.Default));
                }

                // Recycling only happens when the page two before the current one exists and the
                // current page is not the last; then the rightmost slot moves to the left, gets
                // page current - 2, and the strip shifts back one slot.
                if (this.CurrentPageNumber > 2 && this.CurrentPageNumber < this.m_documentManager?.PageCount)
                {
                    this.ArrangeChildren(false);
                    double translateX = Math.Round((double)this.TranslationX) - Math.Round((double)this.Children[0].Width);
                    this.TranslationX = translateX;
                }

                this.m_isAsyncOperationRunning = false;
                this.CurrentPageNumber -= 1;
                // Here the viewport manager is updated before the page list, the reverse of the
                // order in GoToNextPage.
                this.m_viewportManager.SetCurrentPageNumber(this.CurrentPageNumber, true);
                this.ChangeCurrentPagesInLayout(CurrentPageNumber);
                if (pdfViewer.ZoomMode == ZoomMode.Default && !pdfViewer.PersistZoomOnPageChange)
                {
                    this.ResetZoomState(this.CurrentPageNumber + 1);
                }

                this.ResetScrollData();
            }
        }

        /// <summary>
        /// Resets to top-left on content present.
        /// </summary>
        internal void ResetScrollData()
        {
            foreach (var page in this.Pages)
            {
                if (page.ScrollX > 0 || page.ScrollY > 0)
                {
                    page.ScrollToAsync(0, 0, false);
                }
            }
        }

        /// <summary>
        /// Changes the pages to draw.
        /// </summary>
        private void ChangeCurrentPagesInLayout(int pageNumber)
        {
            // The list is rebuilt only when the page is past the first and before the last; at
            // the ends the layout keeps the pages already in the slots.
            if (this.m_currentPagesInLayout != null && pageNumber > 1 && pageNumber < this.m_viewportManager?.PageCount)
            {
                this.m_currentPagesInLayout.Clear();
                // The list holds zero-based page indexes, so for page 5 it becomes 3, 4, 5, which
                // are pages 4, 5 and 6.
                this.m_currentPagesInLayout.Add(pageNumber - 2);
                this.m_currentPagesInLayout.Add(pageNumber - 1);
                this.m_currentPagesInLayout.Add(pageNumber);
            }
        }

        internal void ResetZoomState(int pageNumber)
        {
            for (var i = 0; i < this.Pages.Length; i++)
            {
                if (this.Pages[i] != null)
                {
                    SinglePageScrollView child = this.Pages[i];
                    // Only the named page is zoomed back to 1, but every slot receives focus.
                    if (child.Content is PdfPageView currentPage && currentPage.PageNumber == pageNumber && child.ZoomFactor != 1)
                    {
                        child.ZoomTo(1, new Microsoft.Maui.Graphics.Point(child.ScrollX, child.ScrollY));
                    }

                    child.Focus();
                }
            }
        }

        /// <summary>
        /// To update page content while scrolling changed
        /// </summary>
        private void ArrangeChildren(bool swipedLeft)
        {
            if (this.Children.Count > 0 && m_viewportManager != null)
            {
                // Swiping left sends the first child to the end; swiping right sends the last
                // child to the front.
                if (swipedLeft)
                {
                    SinglePageScrollView view = this.GetUpdateContent(0);
                    this.Children.Add(view);
                }
                else
                {
                    SinglePageScrollView view = this.GetUpdateContent(this.Children.Count - 1);
                    this.Children.Insert(0, view);
                }
            }
        }

        /// <summary>
        /// Sets default value for page layout mode.
        /// </summary>
        private void SetAnnotationContainerPageLayoutMode(PdfPageView pdfPageView)
        {
            // Annotation containers on a recycled view are set back to single page layout after
            // rendering.
            for (int i = 0; i < pdfPageView.Children.Count; i++)
            {
                if (pdfPageView.Children[i] is AnnotationContainerExt annotContainer)
                {
                    annotContainer.PageLayoutMode = PageLayoutMode.Single;
                }
            }
        }

        internal void SetFlowDirection(Microsoft.Maui.FlowDirection direction)
        {
            this.m_textInfoManager?.UpdateDirection(direction);
        }

        /// <summary>
        /// Updates the content of the scroll view at the specified index with a new PDF page view and page content.
        /// </summary>
        /// <param name="index">The index of the child scroll view whose content is to be updated.</param>
        /// <remarks>This method removes the existing view at the specified index, prepares a new page view for reuse,
        /// and synchronizes its state with the current document and viewport. The method ensures that all related
        /// managers (viewport, document, annotations) are updated so that the displayed page and its annotations are
        /// correct after the update. This method is intended for dynamic refresh
        /// scenarios such as view recycling or page navigation in a document viewer.</remarks>
        /// <returns>Returns the <see cref="SinglePageScrollView"/> whose content was updated with a new PDF page view and page
        /// content. Returns null if the view at the specified index is not a valid scroll view.</returns>
        internal SinglePageScrollView GetUpdateContent(int index)
        {
            // The slot is taken out of Children here and the caller puts it back at the other end.
            SinglePageScrollView page = this.Children[index] as SinglePageScrollView;
            this.Children.Remove(page);
            PdfPageView pdfPageView = page?.Content as PdfPageView;
            // The old page's render, annotations, selection and menu are cleared before the view
            // takes a new page number, so nothing from the old page shows on the new one.
            pdfPageView?.RemoveContent();
            pdfPageView?.StartShowBusy();
            pdfPageView?.ClearAnnotationContainerInstance();
            pdfPageView?.ClearSelectionRectangles();
            pdfPageView?.ClearContextMenu();
            pdfPageView?.RemoveSelectionEnds();
            if (pdfPageView != null && this.m_viewportManager != null)
            {
                // Index 0 is the slot moving to the right, so it gets the page two after the
                // current one; the other end gets the page two before.
                if (index == 0)
                {
                    pdfPageView.PageNumber = this.m_viewportManager.CurrentPageNumber + 2;
                }
                else if (index != 0 && this.m_viewportManager.CurrentPageNumber > 2)
                {
                    pdfPageView.PageNumber = this.m_viewportManager.CurrentPageNumber - 2;
                }

                if (page != null)
                {
                    // PageIndex is zero-based, one less than PageNumber.
                    page.PageIndex = pdfPageView.PageNumber - 1;
                }

                // Size is set before rendering so the content is drawn at the right bounds.
                this.UpdateContentSize(pdfPageView, page);
                pdfPageView.RenderContent();
                if (m_annotationLoader != null)
                {
                    m_annotationLoader.RenderFormFields(pdfPageView);
                    m_annotationLoader.RenderAnnotations(pdfPageView);
                }

                this.SetAnnotationContainerPageLayoutMode(pdfPageView);
            }

            return page;
        }

        private void UpdateContentSize(PdfPageView pdfPageView, SinglePageScrollView scrollView)
        {
            var rect = pdfPageView.Bounds;
            if (this.m_viewportManager != null && this.m_viewportManager.PagesBoundsInfo != null)
            {
                // The page bounds table is zero-based, hence PageNumber - 1.
                rect = this.m_viewportManager.PagesBoundsInfo[pdfPageView.PageNumber - 1];
            }

            scrollView?.UpdateContentSize(rect.Width, rect.Height);
            this.LayoutView(pdfPageView, rect);
        }

        /// <summary>
        /// Initializes the initial page.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        internal void Intialize(int pageNumber, bool isProgrammatical = false)
        {
            List<int> indexes = new List<int>();
            // Page 0 is treated as page 1; the first three pages, or fewer, are loaded.
            if (pageNumber == 1 || pageNumber == 0)
            {
                indexes.Add(0);
                if (this.m_viewportManager?.PageCount > 1)
                {
                    indexes.Add(1);
                }

                if (this.m_viewportManager?.PageCount > 2)
                {
                    indexes.Add(2);
                }
            }
            else if (pageNumber == this.m_viewportManager?.PageCount)
            {
                // For a one or two page document this index is negative and AddChild ignores it.
                indexes.Add(pageNumber - 3);
                if (this.m_viewportManager?.PageCount > 1)
                {
                    indexes.Add(pageNumber - 2);
                    indexes.Add(pageNumber - 1);
                }
            }
            else
            {
                indexes.Add(pageNumber - 2);
                if (this.m_viewportManager?.PageCount > 1)
                {
                    indexes.Add(pageNumber - 1);
                }

                if (this.m_viewportManager?.PageCount > 2)
                {
                    indexes.Add(pageNumber);
                }
            }

            if (pageNumber == 0)
            {
                pageNumber += 1;
            }

            this.CurrentPageNumber = pageNumber;
            if (this.m_viewportManager != null)
            {
                // The page count is stored from the viewport manager so it matches what the slots
                // are built from.
                this.PageCount = (int)this.m_viewportManager.PageCount;
                this.m_viewportManager.IsSinglePageView = true;
                this.m_viewportManager.CurrentPageNumber = pageNumber;
            }

            // Old content is dropped only when there are more than two pages, since smaller
            // documents never recycle slots.
            if (this.m_viewportManager != null && this.m_viewportManager.PageCount > 2)
            {
                this.RemoveContent();
            }

            // Slots are put back in order and the strip repositioned on the dispatcher, after any
            // pending layout work.
            DispatcherUtils.Dispatch(this, () =>
            {
                this.ResetChildrenPosition();
                this.PositionChildren();
            });
            if (this.m_currentPagesInLayout != null)
            {
                // The page list is emptied before requesting so the new indexes fill slots 0, 1
                // and 2 in order.
                this.m_currentPagesInLayout.Clear();
            }

            this.RequestPages(indexes);
            this.m_viewportManager?.SetCurrentPageNumber(this.CurrentPageNumber, isProgrammatical);
        }

        /// <summary>
        /// Changes the zoommode in single page viewer
        /// </summary>
        private void AdjustZoomModeInSinglePage(int pageNumber)
        {
            pdfViewer.AdjustZoomForZoomMode(pdfViewer.ZoomMode);
            foreach (var page in this.Pages)
            {
                if (page.Content is PdfPageView pdfPageView)
                {
                    // In the default zoom mode the viewer zoom is not applied to the page.
                    if (pdfPageView.PageNumber == pageNumber && this.pdfViewer.ZoomMode != ZoomMode.Default)
                    {
                        page.ZoomTo(this.pdfViewer.ZoomFactor, new Microsoft.Maui.Graphics.Point(page.ScrollX, page.ScrollY));
                    }
                }
            }
        }

        /// <summary>
        /// Persists the current zoom level when navigating between pages.
        /// </summary>
        /// <param name="pageNumber">The target page number to which the viewer is navigating.</param>
        private void PersistOnZoomChange(int pageNumber)
        {
            foreach (var page in this.Pages)
            {
                // A page already at the zoom is left as it is; one that is not (its view new) is zoomed about its top left, not
                // about the scroll point its slot kept from the page it held before.
                if (page.Content is PdfPageView pdfPageView && pdfPageView.PageNumber == pageNumber && pdfPageView.Scale != this.pdfViewer.ZoomFactor)
                {
                    page.ZoomTo(this.pdfViewer.ZoomFactor, new Microsoft.Maui.Graphics.Point());
                }
            }
        }

        private void RequestPages(List<int> indexes)
        {
            for (int i = 0; i < indexes.Count; i++)
            {
                // The i-th index goes to the i-th slot; no more than three indexes may be passed.
                this.Pages[i].PageIndex = indexes[i];
                int index = indexes[i];
                if (index < 0)
                {
                    // A negative index gets no view, so the slot's view of an earlier page is
                    // dropped; kept, it would be found before the view showing that page.
                    this.Pages[i].Content = null;
                }

                this.RequestPage(index);
            }

            // The list is emptied after use, so callers must not reuse it.
            indexes.Clear();
        }

        /// <summary>
        /// Request page trigger.
        /// </summary>
        /// <param name="pageIndex">The page index.</param>
        private void RequestPage(int pageIndex)
        {
            if (this.m_currentPagesInLayout == null)
            {
                this.m_currentPagesInLayout = new List<int>();
            }

            // The index is recorded at once, while the view itself is built later on the
            // dispatcher.
            this.m_currentPagesInLayout?.Add(pageIndex);
            DispatcherUtils.Dispatch(this, () =>
            {
                this.AddChild(pageIndex);
            });
        }

        internal void AddChild(int pageIndex)
        {
            // Out of range indexes, such as the negative one from a short document, create no
            // view.
            if (this.m_viewportManager == null || this.m_viewportManager.PagesBoundsInfo == null || pageIndex < 0 || pageIndex >= this.m_viewportManager.PagesBoundsInfo.Count)
            {
                return;
            }

            var rect = this.m_viewportManager.PagesBoundsInfo[pageIndex];

            // The viewer is told a slot is being set up so it can ignore changes raised during
            // setup; the flag is cleared at the end.
            this.pdfViewer.IsSinglePageScrollViewInitializing = true;
            PdfPageView pdfPageView = new PdfPageView() { PageNumber = pageIndex + 1 };
            pdfPageView.StartShowBusy();
            pdfPageView.AssignViewportManager(this.m_viewportManager);
            pdfPageView.AssignDocumentManager(this.m_documentManager);
            pdfPageView.AssignTextInfoManager(this.m_textInfoManager);
            pdfPageView.AssignAnnotationsLoader(m_annotationLoader);
            if (this.m_redactionManager != null)
            {
                pdfPageView.AssignRedactionManager(this.m_redactionManager);
            }

            if (this.m_currentPagesInLayout != null)
            {
                // The slot is the position of this index in the page list, so the list order must
                // match the slot order.
                var index = this.m_currentPagesInLayout.IndexOf(pageIndex);
                this.Pages[index].Content = pdfPageView;
                this.Pages[index]?.UpdateContentSize(rect.Width, rect.Height);
                if (pdfPageView is not null)
                {
                    this.LayoutView(pdfPageView, rect);
                    // Zoom and layout mode are applied when the content and annotation container
                    // are added, not here.
                    pdfPageView.ChildAdded += Page_ChildAdded;
                }
            }

            if (this.m_documentManager != null && this.m_documentManager.LoadedDocument != null && pdfPageView != null)
            {
                // The page rotation is taken from the loaded document so the view draws the page
                // turned the same way.
                PdfPageBase pdfPage = this.m_documentManager.LoadedDocument.Pages[pageIndex];
                pdfPageView.PdfPageRotateAngle = pdfPage.Rotation;
            }

            this.pdfViewer.IsSinglePageScrollViewInitializing = false;
        }

        private void Page_ChildAdded(object sender, ElementEventArgs e)
        {
            var page = sender as PdfPageView;
            if (page != null)
            {
                if (e.Element is AnnotationContainerExt container)
                {
                    container.PageLayoutMode = PageLayoutMode.Single;
                }
                else if (e.Element is PdfPageContentView && this.pdfViewer.ZoomMode != ZoomMode.Default)
                {
                    this.AdjustZoomModeInSinglePage(page.PageNumber);
                }
                else if (e.Element is PdfPageContentView && this.pdfViewer.PersistZoomOnPageChange)
                {
                    this.PersistOnZoomChange(page.PageNumber);
                }
            }
        }

        internal void LayoutView(View view, Rect rect)
        {
            // The page is centred in its absolute layout: 0.5, 0.5 is a proportional position and
            // the size comes from the page bounds.
            AbsoluteLayout.SetLayoutBounds(view, new Rect(0.5, 0.5, rect.Width, rect.Height));
        }

        private void UpdateViewPortZoomFactor()
        {
            foreach (SinglePageScrollView page in this.Pages)
            {
                // Only the slot of the current page sets the zoom factor.
                if (page != null && page.PageIndex + 1 == this.CurrentPageNumber && this.m_viewportManager != null)
                {
                    this.m_viewportManager.ZoomFactor = page.ZoomFactor;
                }
            }
        }

        /// <summary>
        /// Erases the ink points.
        /// </summary>
        /// <param name="annotation">Annotation instance</param>
        /// <param name="point">The point of the eraser.</param>
        /// <param name="thickness">Eracer thickness.</param>
        internal void EraseInkPoints(Annotation annotation, PointF point, float thickness)
        {
            this.GetPage(this.CurrentPageNumber)?.EraseInkPoints(annotation, point, thickness);
        }

        /// <summary>
        /// Clears the existing collection of points when the eraser thickness changed.
        /// </summary>
        internal void InkEraserThicknessChanged(int pageNumber)
        {
            this.GetPage(this.CurrentPageNumber)?.UpdateInkEraserThickness();
        }

        /// <summary>
        /// Use to Clear the Previous Page Ink's Collection.
        /// </summary>
        internal void ClearUnconfirmedInkAnnotation()
        {
            foreach (SinglePageScrollView page in this.Pages)
            {
                if (page.Content is PdfPageView pageView)
                {
                    pageView.ClearUnConfirmedInk();
                }
            }
        }

        private void OnSearchStarted(object sender, EventArgs e)
        {
            if (this.m_annotationLoader != null)
            {
                this.m_annotationLoader.IsSearchStarted = true;
            }

            // Match change handling is subscribed per search and removed in OnSearchEnded.
            if (sender is TextSearchManager textSearchManager)
            {
                textSearchManager.CurrentMatchChanged += this.OnCurrentMatchChanged;
                int instancePageIndex = textSearchManager.CurrentInstancePageIndex;
                // If the first match is on another page, the view jumps there before the match is
                // shown.
                if (this.CurrentPageNumber - 1 != textSearchManager.CurrentInstancePageIndex)
                {
                    this.Intialize(instancePageIndex + 1, false);
                    this.m_viewportManager?.SetCurrentPageNumber(this.CurrentPageNumber, false);
                    this.UpdateViewPortZoomFactor();
                }

                // The first match is brought to the start of the viewport.
                this.ShowCurrentInstance(instancePageIndex, DisplayPosition.Start);
            }
        }

        /// <summary>
        /// Invoke the Matching Text Changed.
        /// </summary>
        internal void InvokeMatchingTextChanged()
        {
            if (this.m_textSearchManager != null)
            {
                this.m_textSearchManager.CurrentMatchChanged += this.OnCurrentMatchChanged;
            }
        }

        /// <summary>
        /// Handles the search swipped event when the search is end
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        private void OnSearchEnded(object sender, EventArgs e)
        {
            if (this.m_annotationLoader != null)
            {
                this.m_annotationLoader.IsSearchStarted = false;
            }

            if (sender is TextSearchManager textSearchManager)
            {
                if (this.m_currentPagesInLayout != null && this.m_currentPagesInLayout.Count > 0)
                {
                    // Highlights are cleared on the dispatcher over the loaded pages; pages
                    // without a view are skipped.
                    DispatcherUtils.Dispatch(this, () =>
                    {
                        for (var i = 0; i < this.m_currentPagesInLayout.Count; i++)
                        {
                            var pdfPageView = this.GetPage(this.m_currentPagesInLayout[i] + 1);
                            pdfPageView?.ClearSearchRectangles();
                            if (pdfPageView == null)
                            {
                                continue;
                            }

                            pdfPageView.SetTextInfoManager();
                        }
                    });
                }

                textSearchManager.CurrentMatchChanged -= this.OnCurrentMatchChanged;
            }
        }

        /// <summary>
        /// Emphasize the Current Match.
        /// </summary>
        /// <param name="instancePageIndex">Current Instance Page Index</param>
        private void ShowCurrentInstance(int instancePageIndex, DisplayPosition displayPosition)
        {
            // Returns without action when there are no matches on that page.
            if (this.m_textSearchManager == null || this.m_textSearchManager.MatchCollection == null)
            {
                return;
            }

            Rect bounds;
            // Read under the collection's lock, as a search cleared on another thread empties its lists.
            lock (this.m_textSearchManager.MatchCollection)
            {
                if (!this.m_textSearchManager.MatchCollection.TryGetValue(instancePageIndex, out List<Rect>? rectangles) || rectangles == null)
                {
                    return;
                }

                // CurrentInstanceItemIndex must be in range for the rectangles of this page.
                bounds = rectangles[this.m_textSearchManager.CurrentInstanceItemIndex];
            }

            bool result = this.m_viewportManager?.IsRectInsideViewport(bounds, instancePageIndex) ?? false;
            // The view moves only when the match is not already visible.
            if (result == false)
            {
                this.m_viewportManager?.GoToPageAndBounds(instancePageIndex, bounds, displayPosition);
            }
        }

        /// <summary>
        /// Updates the progress in pdf viewer.
        /// </summary>
        /// <param name="args">TextSearchProgressEventArgs parameter.</param>
        internal void OnSearchProgress(TextSearchProgressEventArgs args)
        {
            var searchResults = this.m_textSearchManager?.SearchResults;
            if (searchResults == null || searchResults.TotalMatchesCount == 0)
            {
                return;
            }

            // Only the page just parsed is highlighted, and only if it is in the layout and
            // already rendered; other pages get their highlights when they render.
            var pageIndex = searchResults.CurrentParsedPageIndex;
            DispatcherUtils.Dispatch(this, () =>
            {
                if (this.m_currentPagesInLayout != null && this.m_currentPagesInLayout.Contains(pageIndex) && this.m_textSearchManager.MatchCollection.TryGetValue(pageIndex, out var matches) && matches != null)
                {
                    var pageView = this.GetPage(pageIndex + 1);
                    if (pageView != null && pageView.IsContentRendered)
                    {
                        this.HighlightMatches(pageView);
                        this.EmphasizeCurrentInstance(pageView);
                    }
                }
            });
        }

        /// <summary>
        /// Add Search Highlights.
        /// </summary>
        /// <param name="view">The PDF page view.</param>
        private void HighlightMatches(PdfPageView view)
        {
            List<Rect> rectangles = new List<Rect>();
            if (this.m_textSearchManager != null && this.m_textSearchManager.MatchCollection.TryGetValue(view.PageNumber - 1, out rectangles) && rectangles is not null)
            {
                var textSearchSettings = this.m_textSearchManager.Settings;
                if (textSearchSettings != null)
                {
                    // Under the search's lock: a document replaced meanwhile (its unload) empties this list on another thread.
                    lock (this.m_textSearchManager.MatchCollection)
                    {
                        view.AddSearchHighlights(rectangles, textSearchSettings.OtherMatchesHighlightColor);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the current match changed event to emphasize or de-emphasize based on search.
        /// </summary>
        private void OnCurrentMatchChanged(object sender, EventArgs e)
        {
            if (sender is TextSearchManager textSearchManager)
            {
                var instancePageIndex = textSearchManager.CurrentInstancePageIndex;
                // A match on another page rebuilds the three slots around it first.
                if (this.CurrentPageNumber != textSearchManager.CurrentInstancePageIndex + 1)
                {
                    this.Intialize(instancePageIndex + 1, false);
                    this.m_viewportManager?.SetCurrentPageNumber(instancePageIndex + 1, false);
                    this.UpdateViewPortZoomFactor();
                    if (this.pdfViewer.ZoomMode != ZoomMode.Default)
                    {
                        this.AdjustZoomModeInSinglePage(instancePageIndex + 1);
                    }
                }

                // While the search is still running the match is shown wherever it fits; once it
                // is done the match is centred.
                if (textSearchManager.IsSearchProgressing)
                {
                    this.ShowCurrentInstance(instancePageIndex, DisplayPosition.Auto);
                }
                else
                {
                    this.ShowCurrentInstance(instancePageIndex, DisplayPosition.Center);
                }

                var page = this.GetPage(instancePageIndex + 1);
                if (page != null)
                {
                    this.EmphasizeCurrentInstance(page);
                }

                // The earlier match gets the normal colour again, if its page is loaded.
                var previousInstancePage = this.GetPage(textSearchManager.PreviousInstancePageIndex + 1);
                if (previousInstancePage != null)
                {
                    this.DeEmphasizePreviousInstance(previousInstancePage);
                }
            }
        }

        /// <summary>
        /// Emphasize the Current Match.
        /// </summary>
        /// <param name="view">The PDF page view.</param>
        private void EmphasizeCurrentInstance(PdfPageView view)
        {
            if (this.m_textSearchManager == null || this.m_textSearchManager.Settings == null)
            {
                return;
            }

            // Only the view of the page with the current match changes colour.
            if (this.m_textSearchManager.CurrentInstancePageIndex == view.PageNumber - 1)
            {
                view.ChangeMatchColor(this.m_textSearchManager.CurrentInstanceItemIndex, this.m_textSearchManager.Settings.CurrentMatchHighlightColor);
            }
        }

        /// <summary>
        /// Deemphasize the previous match.
        /// </summary>
        /// <param name="view">The PDF page view.</param>
        private void DeEmphasizePreviousInstance(PdfPageView view)
        {
            if (this.m_textSearchManager == null || this.m_textSearchManager.Settings == null)
            {
                return;
            }

            if (this.m_textSearchManager.PreviousInstancePageIndex == view.PageNumber - 1)
            {
                view.ChangeMatchColor(this.m_textSearchManager.PreviousInstanceItemIndex, this.m_textSearchManager.Settings.OtherMatchesHighlightColor);
            }
        }

        /// <summary>
        /// Event triggered when pages contents requested.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        private void OnPageContentsRequested(object sender, EventArgs e)
        {
            // Render requests are ignored unless the viewer is in single page layout and pages are
            // loaded.
            if (this.pdfViewer.PageLayoutMode == PageLayoutMode.Single && this.m_currentPagesInLayout != null && this.m_currentPagesInLayout.Count > 0)
            {
                this.RenderPagesContent(this.m_currentPagesInLayout);
            }
        }

        /// <summary>
        /// Request the content render.
        /// </summary>
        /// <param name="indices">The indices.</param>
        private void RenderPagesContent(List<int> indices)
        {
            for (int i = 0; i < indices.Count; i++)
            {
                this.RenderPage(indices[i]);
            }

            // The flag is cleared right after queueing, before the dispatched renders run, so
            // those renders see false and also render annotations and form fields.
            this.IsRerenderingRequired = false;
        }

        /// <summary>
        /// Render content.
        /// </summary>
        private void RenderPage(int index)
        {
            DispatcherUtils.Dispatch(this, () =>
            {
                var childIndex = this.GetChildIndex(index);
                if (childIndex != -1)
                {
                    if (this.Children[childIndex] is SinglePageScrollView page && page.Content is PdfPageView pdfPageView)
                    {
                        // The handler is removed in OnContentRendered, so each render request
                        // subscribes it once.
                        pdfPageView.ContentRendered += this.OnContentRendered;
                        pdfPageView?.RenderContent();
                        if (this.IsRerenderingRequired == false && pdfPageView != null)
                        {
                            this.m_annotationLoader?.RenderFormFields(pdfPageView);
                            this.m_annotationLoader?.RenderAnnotations(pdfPageView);
                            this.SetAnnotationContainerPageLayoutMode(pdfPageView);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Event triggered when content rendered.
        /// </summary>
        private void OnContentRendered(object sender, EventArgs e)
        {
            DispatcherUtils.Dispatch(this, () =>
            {
                PdfPageView pdfPageView = sender as PdfPageView;
                if (pdfPageView is not null && pdfPageView is not null)
                {
                    pdfPageView.ContentRendered -= this.OnContentRendered;
                    // After rendering, search highlights and text selection are drawn again, since
                    // new content has none.
                    if (this.m_textSearchManager != null && this.m_textSearchManager.MatchCollection.Count > 0)
                    {
                        this.HighlightMatches(pdfPageView);
                        this.EmphasizeCurrentInstance(pdfPageView);
                    }

                    // The selection is drawn only on the page that holds it.
                    if (this.m_textInfoManager != null && this.m_textInfoManager.CurrentSelectionPageNumber == pdfPageView.PageNumber)
                    {
                        this.HighlightSelectedText(pdfPageView);
                    }
                }
            });
        }

        internal void HighlightSelectedText(PdfPageView pdfPageView)
        {
            if (this.m_textInfoManager != null)
            {
                var selectionRectangles = this.m_textInfoManager.SelectedTextLineBoundsInPixels;
                pdfPageView?.AddSelectionHighlights(selectionRectangles);
                if (this.m_textInfoManager.IsSelectionBubbleBased && this.m_selectionEndHelper != null)
                {
                    pdfPageView?.AddSelectionEnds(this.m_selectionEndHelper);
                }

                if (this.m_selectionChangedEventArgs != null && !this.m_selectionChangedEventArgs.Handled)
                {
                    pdfPageView?.ShowContextMenu(isLiquidGlassEnabled);
                }
            }
        }

        /// <summary>
        /// Removes the all contents.
        /// </summary>
        internal void RemoveContent()
        {
            for (var i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is SinglePageScrollView page && page.Content is PdfPageView pdfPageView)
                {
                    pdfPageView.RemoveContent();
                }
            }
        }

        /// <summary>
        /// Resets children position.
        /// </summary>
        private void ResetChildrenPosition()
        {
            // All slots are removed and added back in Pages order so recycled slots return to
            // left, centre, right.
            foreach (var page in this.Pages)
            {
                this.Children.Remove(page);
            }

            this.WidthRequest = this.Pages.Length * this.Pages[0].WidthRequest;
            foreach (var page in this.Pages)
            {
                this.Children.Add(page);
            }
        }

        /// <summary>
        /// Get child index based on pagenumber.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        /// <returns>The page index.</returns>
        private int GetChildIndex(int pageNumber)
        {
            if (this.m_currentPagesInLayout != null)
            {
                // Returns the slot position of a zero-based page index, or -1 when it is not
                // loaded.
                return this.m_currentPagesInLayout.IndexOf(pageNumber);
            }

            return -1;
        }

        /// <summary>
        /// Reloads the pages.
        /// </summary>
        internal void ReloadPages()
        {
            if (this.m_currentPagesInLayout == null)
            {
                return;
            }

            for (int i = 0; i < this.m_currentPagesInLayout.Count; i++)
            {
                int index = this.GetChildIndex(this.m_currentPagesInLayout[i]);
                if (index != -1 && this.Children.Count >= index + 1)
                {
                    if (this.Children[index] is SinglePageScrollView page && page.Content is PdfPageView pdfPageView)
                    {
                        pdfPageView.RefreshContent();
                        pdfPageView.ReloadText(pdfPageView.PageNumber);
                        pdfPageView.RefreshLinkViews();
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the pages.
        /// </summary>
        internal void RefreshPages()
        {
            if (this.m_currentPagesInLayout == null)
            {
                return;
            }

            for (int i = 0; i < this.m_currentPagesInLayout.Count; i++)
            {
                this.RefreshContent(this.m_currentPagesInLayout[i]);
            }
        }

        /// <summary>
        /// Refreshes the content.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        private void RefreshContent(int pageNumber)
        {
            if (this.m_currentPagesInLayout == null)
            {
                return;
            }

            if (this.m_currentPagesInLayout.Contains(pageNumber))
            {
                int index = this.GetChildIndex(pageNumber);
                if (index != -1 && this.Children.Count >= index + 1)
                {
                    if (this.Children[index] is SinglePageScrollView pageView && pageView.Content is PdfPageView page)
                    {
                        page.RefreshContent();
                    }
                }
            }
        }

        internal void UnfocusFormFields()
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is SinglePageScrollView page && page.Content is PdfPageView pdfPageView)
                {
                    pdfPageView.RefreshContent();
                }
            }
        }

        /// <summary>
        /// Adds the redaction mark.
        /// </summary>
        internal void AddRedactionMark(RedactionMark redactionMark)
        {
            if (this.m_redactionManager != null && this.m_redactionManager.RedactionMarks != null)
            {
                this.m_redactionManager.RedactionMarks.Add(redactionMark);
                // The mark is always stored in the manager but shown only if its page is loaded.
                this.GetPage(redactionMark.PageNumber)?.AddRedactionMark(redactionMark);
            }
        }

        /// <summary>
        /// Add the annotation.
        /// </summary>
        /// <param name="annotation">Annotation instance.</param>
        internal void AddAnnotation(Annotation annotation)
        {
            if (this.m_annotationLoader != null && this.m_annotationLoader.Annotations != null)
            {
                var pageAnnotations = this.m_annotationLoader.Annotations.Where(x => x.PageNumber == annotation.PageNumber);
                // ZOrder -1 means unset; the annotation goes on top of the others on its page, or
                // gets 0 on an empty page.
                if (annotation.ZOrder == -1)
                {
                    annotation.ZOrder = pageAnnotations.Count() > 0 ? pageAnnotations.Max(x => x.ZOrder) + 1 : 0;
                }

                DispatcherUtils.Dispatch(this, () =>
                {
                    // The collections and the page view are updated together on the dispatcher.
                    this.m_annotationLoader?.Annotations?.Add(annotation);
                    this.m_annotationLoader?.AddToAnnotationsList(annotation);
                    this.m_annotationLoader?.UpdateCommentsPanelAnnotationsCollection(annotation, true);
                    this.m_annotationLoader?.CommentsPanel?.InsertAnnotation(annotation);
                    // A page that is not loaded skips the view; the annotation appears when that
                    // page is next rendered.
                    this.GetPage(annotation.PageNumber)?.AddOrQueueAnnotation(annotation);
                    this.m_annotationLoader?.UpdateRemovedAnnotationCollection(annotation, false);
                });
            }
        }

        internal void RemoveRedactionMark(RedactionMark redactionMark)
        {
            if (this.m_redactionManager != null)
            {
                this.m_redactionManager?.RedactionMarks?.Remove(redactionMark);
                var page = this.GetPage(redactionMark.PageNumber);
                if (page == null)
                {
                    return;
                }

                page.RemoveRedactionMark(redactionMark);
            }
        }

        /// <summary>
        /// Removes the annotation.
        /// </summary>
        /// <param name="annotation">Annotation instance.</param>
        internal void RemoveAnnotation(Annotation annotation)
        {
            if (annotation is not null)
            {
                this.m_annotationLoader?.Annotations?.Remove(annotation);
                this.m_annotationLoader?.RemoveFromAnnotationsList(annotation);
                this.m_annotationLoader?.UpdateCommentsPanelAnnotationsCollection(annotation, false);
                this.GetPage(annotation.PageNumber)?.RemoveAnnotation(annotation);
                this.m_annotationLoader?.UpdateRemovedAnnotationCollection(annotation, true);
            }
        }

        /// <summary>
        /// Removes the form widget.
        /// </summary>
        /// <param name="widget">The widget.</param>
        internal void RemoveFormWidget(Widget widget)
        {
            if (widget != null)
            {
                // Widgets use zero-based PageIndex, unlike annotations.
                this.GetPage(widget.PageIndex + 1)?.RemoveFormWidget(widget);
                this.m_annotationLoader?.FormWidgets?.Remove(widget);
            }
        }

        /// <summary>
        /// Select an annotation.
        /// </summary>
        /// <param name="annotation">Annotation instance.</param>
        internal void SelectAnnotation(Annotation annotation)
        {
            annotation.IsSelected = true;
            var pageView = this.GetPage(annotation.PageNumber);
            if (pageView == null)
            {
                // When the page is not loaded the selection event is still raised through the loader.
                this.m_annotationLoader?.OnAnnotationSelected(new AnnotationEventArgs(annotation));
            }
            else
            {
                pageView.SelectAnnotation(annotation);
            }
        }

        /// <summary>
        /// Deselect an annotation.
        /// </summary>
        /// <param name="annotation">Annotation instance</param>
        internal void DeselectAnnotation(Annotation annotation)
        {
            if (annotation != null)
            {
                annotation.IsSelected = false;
                var pageView = this.GetPage(annotation.PageNumber);
                if (pageView != null)
                {
                    if (pageView is not null)
                    {
                        pageView.DeselectAnnotation(annotation);
                    }
                }
                else
                {
                    // When the page is not loaded the deselection event is still raised through
                    // the loader.
                    this.m_annotationLoader?.OnAnnotationDeselected(new AnnotationEventArgs(annotation));
                }
            }
        }

        /// <summary>
        /// Deselect a redaction mark.
        /// </summary>
        /// <param name="redactionMark">RedactionMark instance.</param>
        internal void DeselectRedactionMark(RedactionMark redactionMark)
        {
            if (redactionMark != null)
            {
                var pageView = this.GetPage(redactionMark.PageNumber);
                if (pageView != null)
                {
                    if (pageView is not null)
                    {
                        pageView.DeselectRedactionMark(redactionMark);
                    }
                }
                else
                {
                    // When the page is not loaded the deselection event is still raised through
                    // the manager.
                    this.m_redactionManager?.OnRedactionMarkDeselected(new RedactionEventArgs(redactionMark));
                }
            }
        }

        /// <summary>
        /// Update the annotation view
        /// </summary>
        /// <param name="annotation">Annotation instance</param>
        /// <param name="propertyName">Annotation changed property name</param>
        internal void UpdateAnnotationView(Annotation? annotation, string propertyName)
        {
            PdfPageView pageView = null;
            if (this.m_documentManager != null && annotation is not null)
            {
                pageView = this.GetPage(annotation.PageNumber);
            }

            if (pageView is not null)
            {
                pageView.UpdateAnnotationView(annotation, propertyName);
            }
            else
            {
                // Without a loaded page the view update is dropped and the annotation is no longer
                // marked dirty.
                annotation?.SetMarkAnnotationViewDirty(false);
            }
        }

        /// <summary>
        /// Determines whether the PDF viewer should allow panning gestures based on the current annotation and redaction modes.
        /// </summary>
        /// <remarks>Panning is permitted when both annotation and redaction modes are set to their default
        /// states. When annotation mode is set to Ink, panning is allowed only if the touch screen input mode is
        /// Stylus. In all other cases, panning is disabled.</remarks>
        /// <returns>true if panning is allowed under the current mode settings; otherwise, false.</returns>
        internal bool ShouldAllowPanGesture()
        {
            if (this.pdfViewer == null)
            {
                return false;
            }

            // Panning is always allowed when no annotation or redaction mode is active.
            if (this.pdfViewer.AnnotationMode == AnnotationMode.None && this.pdfViewer.RedactionMode == RedactionMode.None)
            {
                return true;
            }

            if (this.pdfViewer.AnnotationMode == AnnotationMode.Ink)
            {
                var inkSettings = this.pdfViewer.AnnotationSettings.Ink;
                // In ink mode a finger pans only when ink is drawn with a stylus.
                return inkSettings != null && inkSettings.TouchScreenInputMode == TouchScreenInputMode.Stylus;
            }

            return false;
        }

        /// <summary>
        /// Disposes the single page container.
        /// </summary>
        internal void Dispose()
        {
            // Page views are unloaded and disposed before the manager references are cleared.
            for (var i = this.Children.Count - 1; i >= 0; i--)
            {
                if (this.Children[i] is SinglePageScrollView page && page.Content is PdfPageView pdfView)
                {
                    pdfView.Unload();
                    pdfView.Dispose();
                    page.Content.HeightRequest = 0;
                    page.Content.WidthRequest = 0;
                }
            }

            if (this.m_viewportManager != null)
            {
                this.m_viewportManager.PageContentsRequested -= this.OnPageContentsRequested;
                this.m_viewportManager.ViewportChanged -= this.OnViewportChanged;
                this.m_viewportManager = null;
            }

            if (this.m_documentManager != null)
            {
                this.m_documentManager = null;
            }

            if (this.m_annotationLoader != null)
            {
                this.m_annotationLoader = null;
            }

            if (this.m_redactionManager != null)
            {
                // The redaction handler is removed before the reference is cleared.
                this.m_redactionManager.RedactionModeChanged -= this.OnRedactionModeChanged;
                this.m_redactionManager = null;
            }
        }
    }
#pragma warning restore
}

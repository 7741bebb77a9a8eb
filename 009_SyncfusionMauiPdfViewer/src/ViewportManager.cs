using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Tracks scroll offsets, viewport size and zoom, and works out which pages intersect the
    /// viewport. Offsets and viewport size are zoomed units, while PagesBoundsInfo holds unzoomed
    /// page bounds keyed by zero-based page index, so the code scales by ZoomFactor whenever it
    /// mixes the two.
    /// </summary>
    internal sealed class ViewportManager : INotifyPropertyChanged
    {
        /// <summary>
        /// One-based page number; 0 means no page is current, and Unload resets to it.
        /// </summary>
        private int m_currentPageNumber = 0;
        
        private double m_zoomFactor = 1;
        
        private double m_viewportHeight;

        private double m_viewportWidth;

        /// <summary>
        /// The page size multiplier for high quality page contents.
        /// </summary>
        internal double PageSizeMultiplier { get; set; } = 1;

        private PagesChangedEventArgs m_pagesChangedEventArgs;

        /// <summary>
        /// Gets the horizontal offset.
        /// </summary>
        internal double HorizontalOffset { get; private set; }
        
        /// <summary>
        /// Gets the vertical offset.
        /// </summary>
        internal double VerticalOffset { get; private set; }

        /// <summary>
        /// Gets the pages bounds information.
        /// </summary>
        internal Dictionary<int, Rect> PagesBoundsInfo { get; set; }
        
        /// <summary>
        /// Gets or sets the page count.
        /// </summary>
        internal double PageCount { get; set; }
        
        /// <summary>
        /// Gets the current viewport info.
        /// </summary>
        internal Dictionary<int, Rect> CurrentViewportInfo { get; private set; }
        
        /// <summary>
        /// Gets the starting page number.
        /// </summary>
        internal int StartingPageNumber { get; private set; }

        /// <summary>
        /// Gets or sets the value whether to restrict page swiping.
        /// </summary>
        internal bool IsSinglePageView { get; set; }

        /// <summary>
        /// Gets or sets the scrolling velocity in pixels per millisecond.
        /// </summary>
        internal double ScrollVelocityPixelsPerMs { get; set; }

        /// <summary>
        /// Gets or sets the zoom factor.
        /// </summary>
        internal double ZoomFactor
        {
            get
            {
                return m_zoomFactor;
            }
            set
            {
                m_zoomFactor = value;
                NotifyPropertyChanged(nameof(ZoomFactor));
            }
        }

        /// <summary>
        /// Gets or sets the current page number.
        /// </summary>
        internal int CurrentPageNumber
        {
            get
            {
                return m_currentPageNumber;
            }
            set
            {
                if (m_currentPageNumber != value)
                {
                    m_currentPageNumber = value;
                    NotifyPropertyChanged(nameof(CurrentPageNumber));
                }
            }
        }

        /// <summary>
        /// Event raised when a scroll to the current offsets is requested.
        /// </summary>
        internal event EventHandler<EventArgs> ScrollRequested;

        /// <summary>
        /// Gets or sets the PropertyChanged event handler.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Event raised when a scroll is requested in single page view.
        /// </summary>
        internal event EventHandler<EventArgs> SinglePageScrollRequested;

        /// <summary>
        /// Event raised when the zoom state of the PdfViewer control has changed.
        /// </summary>
        internal event EventHandler<EventArgs> ZoomStarted;

        /// <summary>
        /// Event raised when the zoom state of the PdfViewer control has changed.
        /// </summary>
        internal event EventHandler<EventArgs> ZoomEnded;

        /// <summary>
        /// Event raised when the zoom factor is changed.
        /// </summary>
        internal event EventHandler<EventArgs> ZoomChanged;

        /// <summary>
        /// Event raised when the scroll offset is changed.
        /// </summary>
        internal event EventHandler<EventArgs> ScrollChanged;

        /// <summary>
        /// Event raised when the load page request for current page.
        /// </summary>
        internal event EventHandler<EventArgs> PageContentsRequested;

        /// <summary>
        /// Event raised when the load page request.
        /// </summary>
        internal event EventHandler<PagesChangedEventArgs> PagesRequested;

        /// <summary>
        /// Event raised when the viewport is changed.
        /// </summary>
        internal event EventHandler<EventArgs> ViewportChanged;

        /// <summary>
        /// Event raised when the scroll needs to be suspended.
        /// </summary>
        internal event EventHandler<EventArgs> PauseScrollRequested;

        /// <summary>
        /// Event raised when the scroll is ready to resume
        /// after the scroll was suspended.
        /// </summary>
        internal event EventHandler<EventArgs> ResumeScrollRequested;

        internal void RequestToPauseScroll()
        {
            PauseScrollRequested?.Invoke(this, null);
        }

        internal void RequestToResumeScroll()
        {
            ResumeScrollRequested?.Invoke(this, null);
        }

        /// <summary>
        /// Raises the property changed event.
        /// </summary>
        /// <param name="e">The property name.</param>
        private void NotifyPropertyChanged(string e = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(e));
            }
        }

        /// <summary>
        /// Gets the view port info.
        /// </summary>
        /// <returns> view port info.</returns>
        internal Dictionary<int, Rect> GetViewPortInfo()
        {
            // Converts the viewport into unzoomed page space so it can be intersected with
            // PagesBoundsInfo. Example: offsets 1000 and 2000 at zoom 2 with an 800x600 viewport
            // give the rectangle (500, 1000, 400, 300).
            Rect viewport = new Rect(HorizontalOffset / ZoomFactor, VerticalOffset / ZoomFactor, m_viewportWidth / ZoomFactor, m_viewportHeight / ZoomFactor);
            // 0 means no visible page has been found yet; the checks below keep the lowest one.
            StartingPageNumber = 0;
            Dictionary<int, Rect> dict = new();
            if (IsSinglePageView)
            {
                CheckSinglePageBackward(viewport, dict);
            }
            else
            {
                // CurrentPageNumber is one-based, so the forward walk starts at the page after the
                // current one and the backward walk starts at the current page itself.
                CheckForward(viewport, dict);
                CheckBackward(viewport, dict);
            }
            return dict;
        }

        /// <summary>
        /// Checks the backward.
        /// </summary>
        /// <param name="viewport">view port value</param>
        /// <param name="dict">current page info</param>
        private void CheckBackward(Rect viewport, Dictionary<int, Rect> dict)
        {
            if (CurrentPageNumber < 1)
            {
                return;
            }

            var pagesBoundsInfo = PagesBoundsInfo;
            // Starts at the current page's zero-based index and walks toward the first page.
            for (int i = CurrentPageNumber - 1; i >= 0; i--)
            {
                // Stops at the first page without bounds, since no page beyond it can be located.
                if (pagesBoundsInfo == null || !pagesBoundsInfo.ContainsKey(i))
                {
                    break;
                }
                Rect pageBounds = pagesBoundsInfo[i];
                Rect intersect = viewport.Intersect(pageBounds);
                if (!intersect.IsEmpty)
                {
                    // Makes Y relative to the page's top; X stays in document space.
                    intersect.Y -= pageBounds.Y;
                    dict.Add(i, intersect);
                    // Keeps the lowest one-based visible page number, treating 0 as unset.
                    StartingPageNumber = StartingPageNumber == 0 ? i + 1 : Math.Min(StartingPageNumber, i + 1);
                }
                else if (dict.Count > 0)
                {
                    // Pages are stacked in order, so once a visible run has begun, the first page
                    // that misses the viewport ends it. Pages that miss before the run starts are
                    // skipped.
                    break;
                }
            }
        }

        /// <summary>
        /// Checks the single page backward.
        /// </summary>
        /// <param name="viewport">view port value</param>
        /// <param name="dict">current page info</param>
        private void CheckSinglePageBackward(Rect viewport, Dictionary<int, Rect> dict)
        {
            if (CurrentPageNumber < 1)
            {
                return;
            }
            int i = CurrentPageNumber - 1;
            var pagesBoundsInfo = PagesBoundsInfo;
            if (pagesBoundsInfo == null || !pagesBoundsInfo.ContainsKey(i))
            {
                return;
            }
            Rect pageBounds = pagesBoundsInfo[i];
            // Single page view shows the page alone in its own scroll view, whose offsets run from
            // the page's top left: its stacked Y position is ignored, and the viewport is moved to
            // the page's X, so X stays in document space as in the continuous layout.
            pageBounds.Y = 0;
            viewport.X += pageBounds.X;
            Rect intersect = viewport.Intersect(pageBounds);
            if (!intersect.IsEmpty && i == (CurrentPageNumber - 1))
            {
                intersect.Y -= pageBounds.Y;
                dict.Add(i, intersect);
                StartingPageNumber = StartingPageNumber == 0 ? i + 1 : Math.Min(StartingPageNumber, i + 1);
            }
        }

        /// <summary>
        /// Checks the forward.
        /// </summary>
        /// <param name="viewport">view port value</param>
        /// <param name="dict">current page info</param>
        private void CheckForward(Rect viewport, Dictionary<int, Rect> dict)
        {
            var pagesBoundsInfo = PagesBoundsInfo;
            // Starts at the page after the current one; PageCount bounds the walk.
            for (int i = CurrentPageNumber; i < PageCount; i++)
            {
                if (pagesBoundsInfo == null || !pagesBoundsInfo.ContainsKey(i))
                {
                    break;
                }
                Rect pageBounds = pagesBoundsInfo[i];
                Rect intersect = viewport.Intersect(pageBounds);
                if (!intersect.IsEmpty)
                {
                    intersect.Y -= pageBounds.Y;
                    dict.Add(i, intersect);
                    StartingPageNumber = StartingPageNumber == 0 ? i + 1 : Math.Min(StartingPageNumber, i + 1);
                }
                else if (dict.Count > 0)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Gets the current page index.
        /// </summary>
        /// <param name="isForward">value indicates whether it is forward scroll.</param>
        /// <returns>the page number.</returns>
        private int GetCurrentPageIndex(bool isForward)
        {
            // Zero-based index of the current page, clamped to 0 when no page is current.
            int index = Math.Max(0, CurrentPageNumber - 1);
            var pagesBoundsInfo = PagesBoundsInfo;
            // -1 tells UpdateScrollData to leave the current page alone.
            if (pagesBoundsInfo == null || pagesBoundsInfo.Count == 0)
            {
                return -1;
            }
            if (VerticalOffset <= 0)
            {
                return 0;
            }
            // Takes the key Count - 1 as the last page, so keys are expected to run from 0 without
            // gaps. Once the viewport bottom reaches that page's zoomed bottom, the last page
            // becomes current even if the viewport center lies on an earlier page.
            Rect lastPageBounds = pagesBoundsInfo[pagesBoundsInfo.Count - 1];
            double pageHeight = lastPageBounds.Bottom * ZoomFactor;
            if (VerticalOffset + m_viewportHeight >= pageHeight)
            {
                return pagesBoundsInfo.Count - 1;
            }
            // Searches only in the scroll direction for the page whose zoomed span contains the
            // viewport's center line. Example: offset 1200 with an 800-high viewport puts the
            // center at 1600.
            if (isForward)
            {
                for (var i = index; i < pagesBoundsInfo.Count; i++)
                {
                    var currentViewBounds = pagesBoundsInfo[i];
                    // Get page index at the center of the viewport.
                    if (RectContainsY(currentViewBounds, VerticalOffset + m_viewportHeight / 2))
                    {
                        return i;
                    }
                }
            }
            else
            {
                for (var i = index; i >= 0; i--)
                {
                    if (pagesBoundsInfo.ContainsKey(i))
                    {
                        var currentViewBounds = pagesBoundsInfo[i];
                        // Get page index at the center of the viewport.
                        if (RectContainsY(currentViewBounds, VerticalOffset + (m_viewportHeight / 2)))
                        {
                            return i;
                        }
                    }
                }
            }
            // When no page contains the center, for example when it falls in a gap between pages,
            // the current page is kept.
            return index;
        }

        /// <summary>
        /// Checks the rectangle contains the specific y-coordinate point or not.
        /// </summary>
        /// <param name="viewRect">The rectangle to be checked.</param>
        /// <param name="offsetY">The y-offset of the viewport.</param>
        /// <returns>True if the rectangle contains the specific y-coordinate otherwise false.</returns>
        private bool RectContainsY(Rect viewRect, double offsetY)
        {
            // Bounds are unzoomed and offsetY is zoomed. Both ends are inclusive, so a Y on a
            // shared edge matches whichever page is checked first.
            if ((viewRect.Top * ZoomFactor <= offsetY) && (viewRect.Bottom * ZoomFactor >= offsetY))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates the page changed event arguments.
        /// </summary>
        /// <param name="keys">The pages list.</param>
        private void CreatePageChangedEventArgs(List<int> keys = null)
        {
            // One args instance is reused; InvokePagesRequest clears its data after raising the
            // event.
            PagesChangedEventArgs args = m_pagesChangedEventArgs ??= new PagesChangedEventArgs();
            args.SetData(keys);
        }

        /// <summary>
        /// Determines whether the rectangle is inside the viewport or not.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <param name="pageIndex">The page index.</param>
        /// <returns>True if the rectangle is inside the viewport otherwise false.</returns>
        internal bool IsRectInsideViewport(Rect rect, int pageIndex)
        {
            // Read once: the search thread calls this while an unload drops the bounds on another thread.
            var pagesBoundsInfo = PagesBoundsInfo;
            if (pagesBoundsInfo != null && pagesBoundsInfo.ContainsKey(pageIndex))
            {
                Rect viewport = new Rect(HorizontalOffset / ZoomFactor, VerticalOffset / ZoomFactor, m_viewportWidth / ZoomFactor, m_viewportHeight / ZoomFactor);
                // rect is relative to its page. It is shifted into document space except in single
                // page view, where the page sits at the origin. The whole rectangle must lie
                // inside the viewport.
                if (!IsSinglePageView)
                {
                    rect.X += pagesBoundsInfo[pageIndex].X;
                    rect.Y += pagesBoundsInfo[pageIndex].Y;
                }
                if (viewport.Contains(rect))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Initializes the data for the specified page number.
        /// </summary>
        /// <param name="offsetX">Scroll horizontal offset.</param>
        /// <param name="offsetY">Scroll vertical offset.</param>
        internal void SetScrollDataForSinglePageView(double offsetX = 0, double offsetY = 0)
        {
            // Moves only the offsets and keeps the current viewport size; no event is raised.
            SetScrollData(offsetX, offsetY, m_viewportWidth, m_viewportHeight);
        }

        /// <summary>
        /// Navigate to the page at the specified page number.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        internal void GoToPage(int pageNumber)
        {
            // pageNumber is a zero-based index here; the stored current page number is one higher.
            if (PagesBoundsInfo == null || !PagesBoundsInfo.ContainsKey(pageNumber))
            {
                return;
            }
            var offsetY = PagesBoundsInfo[pageNumber].Y;
            // In single page view the page is drawn at the top left of its own view, so Y and X are 0.
            if (IsSinglePageView)
            {
                offsetY = 0;
            }
            // Offsets are stored zoomed; the viewport size stays the same.
            SetScrollData((IsSinglePageView ? 0 : PagesBoundsInfo[pageNumber].X) * ZoomFactor, offsetY * ZoomFactor, m_viewportWidth, m_viewportHeight);
            (IsSinglePageView ? SinglePageScrollRequested : ScrollRequested)?.Invoke(this, null);
            if (IsSinglePageView)
            {
                SetCurrentPageNumber(pageNumber + 1, true);
            }
            else
            {
                SetCurrentPageNumber(pageNumber + 1);
            }
            InvokeScrollChanged();
        }

        /// <summary>
        /// Navigate to the page at the specified page number.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="bounds">The bounds.</param>
        /// <param name="position">The display position.</param>
        internal void GoToPageAndBounds(int pageNumber, Rect bounds, DisplayPosition position = DisplayPosition.Auto)
        {
            // Read once, as in IsRectInsideViewport.
            var pagesBoundsInfo = PagesBoundsInfo;
            if (pagesBoundsInfo == null || !pagesBoundsInfo.ContainsKey(pageNumber))
            {
                return;
            }
            // bounds are page-relative and unzoomed. The result is the zoomed offset that puts the
            // top-left of bounds at the top-left of the viewport.
            var offsetX = (pagesBoundsInfo[pageNumber].X + bounds.X) * ZoomFactor;
            var offsetY = (pagesBoundsInfo[pageNumber].Y + bounds.Y) * ZoomFactor;
            if (IsSinglePageView)
            {
                // In single page view the page sits at the origin, so only the offset of bounds
                // counts.
                offsetX = bounds.X * ZoomFactor;
                offsetY = bounds.Y * ZoomFactor;
            }
            if (position == DisplayPosition.Center)
            {
                // Example: an 800-wide viewport and a 100-wide bounds at zoom 2 move the offset
                // left by (800 - 200) / 2 = 300.
                offsetX -= (m_viewportWidth - (bounds.Width * ZoomFactor)) / 2;
                offsetY -= (m_viewportHeight - (bounds.Height * ZoomFactor)) / 2;
            }
            else if (position == DisplayPosition.End)
            {
                // Aligns the right and bottom edges of bounds with those of the viewport.
                offsetX -= m_viewportWidth - (bounds.Width * ZoomFactor);
                offsetY -= m_viewportHeight - (bounds.Height * ZoomFactor);
            }
            else if (position == DisplayPosition.Auto)
            {
                // When the target lies before the current offset, it is aligned to the far edge;
                // otherwise it is aligned to the near edge. Offsets are not clamped here and can
                // go negative.
                if (offsetX < HorizontalOffset)
                {
                    offsetX -= m_viewportWidth - (bounds.Width * ZoomFactor);
                }
                if (offsetY < VerticalOffset)
                {
                    offsetY -= m_viewportHeight - (bounds.Height * ZoomFactor);
                }
            }
            SetScrollData(offsetX, offsetY, m_viewportWidth, m_viewportHeight);
            if (IsSinglePageView)
            {
                SinglePageScrollRequested?.Invoke(this, null);
            }
            else
            {
                ScrollRequested?.Invoke(this, null);
            }
            SetCurrentPageNumber(pageNumber + 1, IsSinglePageView);
        }

        /// <summary>
        /// Raises the zoom start event.
        /// </summary>
        internal void InvokeZoomStarted()
        {
            ZoomStarted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Invokes the zoom ended event.
        /// </summary>
        internal void InvokeZoomEnded()
        {
            ZoomEnded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the zoom changed event.
        /// </summary>
        internal void InvokeZoomChanged()
        {
            ZoomChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the scroll changed event.
        /// </summary>
        internal void InvokeScrollChanged()
        {
            ScrollChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the pages request event.
        /// </summary>
        internal void InvokePagesRequest()
        {
            // Visible pages are recomputed from the stored offsets and kept in CurrentViewportInfo
            // before the event is raised.
            var pagesInfo = GetViewPortInfo();
            var keys = pagesInfo?.Keys.ToList();
            CurrentViewportInfo = pagesInfo;
            CreatePageChangedEventArgs(keys);
            if (!IsSinglePageView)
            {
                PagesRequested?.Invoke(this, m_pagesChangedEventArgs);
            }
            // The shared args are cleared as soon as handlers return, so handlers must copy any
            // keys they need later.
            m_pagesChangedEventArgs?.ClearData();
        }

        /// <summary>
        /// Requests for the page contents.
        /// </summary>
        internal void InvokePageContentsRequest()
        {
            PageContentsRequested?.Invoke(this, EventArgs.Empty);
            ViewportChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Initializes the data for the specified page number.
        /// </summary>
        /// <param name="offsetX">Scroll horizontal offset.</param>
        /// <param name="offsetY">Scroll vertical offset.</param>
        /// <param name="viewportWidth">Viewport width.</param>
        /// <param name="viewportHeight">Viewport height.</param>
        internal void SetScrollData(double offsetX, double offsetY, double viewportWidth, double viewportHeight)
        {
            HorizontalOffset = offsetX;
            VerticalOffset = offsetY;
            m_viewportWidth = viewportWidth;
            m_viewportHeight = viewportHeight;
        }

        /// <summary>
        /// Updates the current page number.
        /// </summary>
        /// <remarks>
        /// Invokes <see cref="PageContentsRequested"/> and <see cref="PagesRequested"/> event if
        /// the current page number is updated.
        /// </remarks>
        /// <param name="pageNumber">The current page number.</param>
        /// <param name="isSinglePageView">value indicates whether it is single page view.</param>
        internal void SetCurrentPageNumber(int pageNumber, bool isSinglePageView = false)
        {
            // Pages are requested even when the number is unchanged, because the offsets may have
            // moved.
            if (pageNumber != CurrentPageNumber)
            {
                CurrentPageNumber = pageNumber;
            }
            InvokePagesRequest();
            if (!isSinglePageView)
            {
                InvokePageContentsRequest();
            }
        }

        /// <summary>
        /// Updates the scroll data.
        /// </summary>
        /// <param name="offsetX">Scroll horizontal offset.</param>
        /// <param name="offsetY">Scroll vertical offset.</param>
        /// <param name="viewportWidth">Viewport width.</param>
        /// <param name="viewportHeight">Viewport height.</param>
        /// <param name="ignoreLoadMorePages">
        /// Flag to indicate whether <see cref="InvokePageContentsRequest()"/> is ignored or not.
        /// </param>
        /// <param name="isForward">Is it a forward scrolling.</param>
        internal void UpdateScrollData(double offsetX, double offsetY, double viewportWidth, double viewportHeight, bool ignoreLoadMorePages, bool isForward = false)
        {
            // Offsets must be stored first, because the page index lookup reads them.
            SetScrollData(offsetX, offsetY, viewportWidth, viewportHeight);
            var pageIndex = GetCurrentPageIndex(isForward);
            if (pageIndex >= 0)
            {
                if (IsSinglePageView)
                {
                    // Scrolling in single page view never changes the page; it only refreshes the
                    // visible region.
                    SetCurrentPageNumber(CurrentPageNumber, true);
                    if (!ignoreLoadMorePages)
                    {
                        ViewportChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
                else
                {
                    // A true ignoreLoadMorePages takes the single-page path, which skips
                    // PageContentsRequested and ViewportChanged.
                    SetCurrentPageNumber(pageIndex + 1, ignoreLoadMorePages);
                }
            }
        }

        /// <summary>
        /// Determines whether we need to load the viewport image.
        /// </summary>
        /// <param name="pageIndex">The page index.</param>
        /// <returns>Returns whether we need to render viewport or not.</returns>
        internal bool IsViewportRenderingRequired(int pageIndex)
        {
            if (PagesBoundsInfo == null || !PagesBoundsInfo.ContainsKey(pageIndex))
            {
                return false;
            }
            Rect currentPageRect = PagesBoundsInfo[pageIndex];
            // Compares the zoomed page area with the viewport area; the square root turns this
            // into a linear ratio. Example: a 600x800 page at zoom 3 against an 800x600 viewport
            // gives a ratio of 9, and its root of 3 is greater than 2. A zero-area viewport gives
            // Infinity, which is true, or NaN, which is false.
            double currentPageRectArea = currentPageRect.Width * currentPageRect.Height * Math.Pow(ZoomFactor, 2);
            double viewportArea = m_viewportWidth * m_viewportHeight;

            if (Math.Sqrt(currentPageRectArea / viewportArea) > 2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates the zoom data.
        /// </summary>
        /// <param name="zoomFactor">Zoom factor.</param>
        internal void UpdateZoomData(double zoomFactor)
        {
            // The setter always raises PropertyChanged, so it is called only on a real change.
            if (ZoomFactor != zoomFactor)
            {
                ZoomFactor = zoomFactor;
            }
        }

        /// <summary>
        /// Resets all the values to default.
        /// </summary>
        internal void Unload()
        {
            // Offsets and viewport size are left as they are. PagesBoundsInfo is dropped, so no
            // page is asked for from the unloaded document's table. ZoomFactor raises
            // PropertyChanged even when it is already 1.
            PageCount = 0;
            PagesBoundsInfo = null;
            ZoomFactor = 1;
            CurrentPageNumber = 0;
            CurrentViewportInfo?.Clear();
            if (m_pagesChangedEventArgs != null)
            {
                m_pagesChangedEventArgs.ClearData();
                m_pagesChangedEventArgs = null;
            }
            StartingPageNumber = 0;
        }
    }
}

using Syncfusion.Maui.Core.Internals;
using System.Timers;
using System.Diagnostics;
using Timer = System.Timers.Timer;
using Microsoft.Maui.Controls.Shapes;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// <see cref="SfInteractiveScrollViewExt"/> is a ScrollView with zooming and viewport tracking support.
    /// </summary>
    internal class SfInteractiveScrollViewExt : SfInteractiveScrollView
    {
        #region Fields

        private bool m_isZoomChangeRequested = false;

        /// <summary>
        /// A timer to detect when scrolling has stopped.
        /// </summary>
        private Timer? m_dataRequestTimer;

        /// <summary>
        /// Holds the horizontal alignment proportion of content.
        /// </summary>
        private double m_contentHorizontalAlignmentProportion = 0.5;

        /// <summary>
        /// Holds the vertical alignment proportion of content.
        /// </summary>
        private double m_contentVerticalAlignmentProportion = 0.5;

        /// <summary>
        /// Holds the current Viewport.
        /// </summary>
        private ViewportManager? m_viewportManager;

        /// <summary>
        /// Holds the original size of the content view without any scaling or transformations applied.
        /// </summary>
        private Size m_originalContentSize = Size.Zero;

        /// <summary>
        /// Holds the starting zoomfactor of the zooming action.
        /// </summary>
        private double m_startZoomFactorX = 1d;

        /// <summary>
        /// Holds the Vertical starting zoomfactor of the zooming action.
        /// </summary>
        private double m_startZoomFactorY = 1d;

        /// <summary>
        /// Holds the starting zoom position of the zooming action.
        /// </summary>
        private Point m_startZoomOrigin = Point.Zero;

        /// <summary>
        /// Holds ZoomChangingCompleted event arguments.
        /// </summary>
        private EventArgs? m_zoomChangingCompletedEventArgs;

        /// <summary>
        /// Holds a value indicating the previous horizontal scroll offset.
        /// </summary>
        private double m_previousScrollX = -1d;

        /// <summary>
        /// Holds a value indicating the previous vertical scroll offset.
        /// </summary>
        private double m_previousScrollY = -1d;

        /// <summary>
        /// Track the start time and position for calculating the velocity.
        /// </summary>
        private Stopwatch? m_scrollVelocityStopwatch;
        #endregion

        #region Events

        /// <summary>
        /// Event triggered when the zooming operation is completed.
        /// </summary>
        internal event EventHandler<EventArgs>? ZoomChangingCompleted;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SfInteractiveScrollViewExt"/> class.
        /// </summary>
        internal SfInteractiveScrollViewExt()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializing the <see cref="SfInteractiveScrollViewExt"/> class.
        /// </summary>
        private void InitializeComponent()
        {
            FlowDirection = FlowDirection.LeftToRight;
            AllowZoom = true;
            Orientation = ScrollOrientation.Both;
            m_dataRequestTimer = new Timer();
            m_dataRequestTimer.Interval = 100; // 100 milliseconds
            m_dataRequestTimer.Elapsed += OnDataRequestTimerElapsed;
            ScrollChanged += OnScrollChanged;
        }

        /// <summary>
        /// Updates the viewport manager data with the specified change flags.
        /// </summary>
        /// <param name="e">Indicates whether any property has changed, requiring a data refresh.</param>
        private void UpdateViewportManagerData(bool e, bool i = false)
        {
            m_viewportManager?.UpdateScrollData(ScrollX, ScrollY, ViewportWidth, ViewportHeight, e, i);
        }

        /// <summary>
        /// Handles the start of the zoom operation.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The zoom event arguments.</param>
        private void OnZoomStarted(object? sender, ZoomEventArgs e)
        {
            if (Content == null)
            {
                return;
            }
            Content.AnchorX = GetDesiredAnchorX(e.ZoomFactor, e.ZoomOrigin.X);
            Content.TranslationX = GetDesiredTranslationX(Content.AnchorX, Content.Scale);
            Content.AnchorY = GetDesiredAnchorY(e.ZoomFactor, e.ZoomOrigin.Y);
            Content.TranslationY = GetDesiredTranslationY(Content.AnchorY, Content.Scale);
            m_viewportManager?.InvokeZoomStarted();
        }

        /// <summary>
        /// Handles the zoom change operation.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The zoom event arguments.</param>
        private void OnZoomChanged(object? sender, ZoomEventArgs e)
        {
            if (Content == null)
            {
                return;
            }
            // If the content with is greater than the viewport width, we can set the anchor point to the zooming origin point
            if (Content.AnchorX == m_contentHorizontalAlignmentProportion && m_originalContentSize.Width > 0 && m_originalContentSize.Width * e.ZoomFactor > Width)
            {
                Content.AnchorX = GetDesiredAnchorX(e.ZoomFactor, e.ZoomOrigin.X + ((m_originalContentSize.Width * Content.Scale) - Width) * m_contentHorizontalAlignmentProportion * 2);
                Content.TranslationX = GetDesiredTranslationX(Content.AnchorX, Content.Scale);
            }
            // If the content height is greater than the viewport height, we can set the anchor point to the zooming origin point
            if (Content.AnchorY == m_contentVerticalAlignmentProportion && m_originalContentSize.Height > 0 && m_originalContentSize.Height * e.ZoomFactor > Height)
            {
                Content.AnchorY = GetDesiredAnchorY(e.ZoomFactor, e.ZoomOrigin.Y + ((m_originalContentSize.Height * Content.Scale) - Height) * m_contentVerticalAlignmentProportion * 2);
                Content.TranslationY = GetDesiredTranslationY(Content.AnchorY, Content.Scale);
            }
            Content.Scale = e.ZoomFactor;
            m_viewportManager?.InvokeZoomChanged();
        }

        /// <summary>
        /// Handles the end of the zoom operation.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The zoom event arguments.</param>
        private async void OnZoomEnded(object? sender, ZoomEventArgs e)
        {
            // Page by page only the slot of the page shown sets the viewport manager's zoom, not a slot left (zoomed back to 1).
            if (this is not SinglePageScrollView { Content: PdfPageView page } || page.PageNumber == m_viewportManager?.CurrentPageNumber)
            {
                m_viewportManager?.UpdateZoomData(e.ZoomFactor);
            }
            if (Content == null)
            {
                return;
            }
            // The ratio of the final zoom to the scale captured at the start of the gesture. For
            // example, with a start scale of 2 and an end zoom of 3, the ratio is 1.5.
            double zoomFactorX = e.ZoomFactor / m_startZoomFactorX;
            double zoomFactorY = e.ZoomFactor / m_startZoomFactorY;
            // The below calculation is for keeping the zoom at the center of previous zoom spot.
            double x = Math.Max(0, m_startZoomOrigin.X * (zoomFactorX - 1) + ScrollX);
            double y = Math.Max(0, m_startZoomOrigin.Y * (zoomFactorY - 1) + ScrollY);

            // The extent is rebuilt from the unscaled size, so repeated gestures do not compound
            // the scale. A 600 x 800 page at zoom 2 gives a 1200 x 1600 extent.
            ExtentSize = new Size(m_originalContentSize.Width * e.ZoomFactor, m_originalContentSize.Height * e.ZoomFactor);

            // The translation is recomputed against the final scale so the content lines up with
            // the new extent before scrolling.
            Content.TranslationX = GetDesiredTranslationX(Content.AnchorX, Content.Scale);
            Content.TranslationY = GetDesiredTranslationY(Content.AnchorY, Content.Scale);
            if (x != ScrollX || y != ScrollY)
            {
                // Check if the y position with the viewport height exceeds the content height
                if (m_originalContentSize.Height > 0)
                {
                    // The height uses the ZoomFactor property, not e.ZoomFactor, so the clamp
                    // depends on that property already holding the final zoom.
                    double contentHeight = m_originalContentSize.Height * ZoomFactor;
                    double viewportBottom = y + ViewportHeight;

                    // If the viewport extends beyond the content height, adjust the scroll position
                    if (viewportBottom > contentHeight)
                    {
                        // This pulls the offset back by the overflow so the viewport bottom meets
                        // the content bottom. For example, y 900, viewport 400 and content 1200
                        // give 100 overflow, so the view scrolls to 800. Only Y is corrected here;
                        // X uses the computed x.
                        double overflow = viewportBottom - contentHeight;
                        double adjustedY = y - overflow;

                        await ScrollToAsync(x, adjustedY, false);
                    }
                    else
                    {
                        await ScrollToAsync(x, y, false);
                    }
                }

                // This is set after the scroll, so the settle check on the timer raises
                // ZoomChangingCompleted once scrolling has stopped.
                m_isZoomChangeRequested = true;
            }
            else if (ExtentSize.Value != Size.Zero)
            {
                UpdateViewportManagerData(true, false);
                if (m_dataRequestTimer != null && !m_dataRequestTimer.Enabled)
                {
                    m_dataRequestTimer?.Start();
                    m_isZoomChangeRequested = true;
                }
            }
            m_viewportManager?.InvokeZoomEnded();
        }

        /// <summary>
        /// Handles the DataRequestTimer tick.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnDataRequestTimerElapsed(object? sender, ElapsedEventArgs e)
        {
            // The check runs on the UI thread because the timer elapses on a pool thread.
            DispatcherUtils.Dispatch(this, () =>
            {
            // The scroll is treated as settled when the offsets have not changed across one 100 ms
            // tick. Otherwise the current offsets are stored and the next tick checks again.
            if (m_previousScrollX == ScrollX && m_previousScrollY == ScrollY)
            {
                StopDataRequestTimer();
                if (m_isZoomChangeRequested)
                {
                    if (ZoomChangingCompleted != null)
                    {
                        // One EventArgs instance is reused for every completion. It is cleared on
                        // Unload.
                        m_zoomChangingCompletedEventArgs ??= new EventArgs();
                        ZoomChangingCompleted?.Invoke(this, m_zoomChangingCompletedEventArgs);
                    }
                    m_isZoomChangeRequested = false;
                }
                // Dropping the stopwatch means the next scroll starts a fresh velocity measurement
                // instead of using the idle gap.
                m_scrollVelocityStopwatch?.Stop();
                m_scrollVelocityStopwatch = null;
                if (m_viewportManager != null)
                {
                    // The velocity is reset to 0 so the tracker sees the view as idle once
                    // scrolling has settled.
                    m_viewportManager.ScrollVelocityPixelsPerMs = 0;
                }
                UpdateViewportManagerData(false);
                return;
            }
            m_previousScrollX = ScrollX;
            m_previousScrollY = ScrollY;
            });
        }

        /// <summary>
        /// Handles the scroll changed event of the scroll view.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The scroll changed event arguments.</param>
        /// <remarks>
        /// This method checks if there is a change in the vertical or horizontal scroll position.
        /// If there is a change, it restarts the data request timer and updates the viewport manager data.
        /// </remarks>
        internal void OnScrollChanged(object? sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange != 0 || e.HorizontalChange != 0)
            {
                if (m_scrollVelocityStopwatch == null)
                {
                    // The first change only starts timing, because no earlier sample exists to
                    // measure a velocity from.
                    m_scrollVelocityStopwatch = Stopwatch.StartNew();
                }
                else
                {
                    // The distance is the change reported by this event, measured against the
                    // previous event. For example, a move of (30,
                    // 40) over 10 ms gives 5 px/ms.
                    double distance = Math.Sqrt(Math.Pow(e.HorizontalChange, 2) + Math.Pow(e.VerticalChange, 2));

                    long elapsedMilliseconds = m_scrollVelocityStopwatch.ElapsedMilliseconds;
                    // A zero elapsed time is skipped to avoid dividing by zero.
                    if (elapsedMilliseconds > 0 && m_viewportManager != null)
                    {
                        m_viewportManager.ScrollVelocityPixelsPerMs = distance / elapsedMilliseconds;
                    }

                    m_scrollVelocityStopwatch.Restart();
                }
                // The second flag is true only for downward vertical movement.
                UpdateViewportManagerData(true, e.VerticalChange > 0);
                if (m_dataRequestTimer != null && !m_dataRequestTimer.Enabled)
                {
                    // The baseline offsets are stored only when the timer is idle, so the settle
                    // check compares against the position at the start of the burst.
                    m_previousScrollX = ScrollX;
                    m_previousScrollY = ScrollY;
                    m_dataRequestTimer.Start();
                }
            }
            m_viewportManager?.InvokeScrollChanged();
        }

        /// <summary>
        /// Assign viewport manager.
        /// </summary>
        /// <param name="viewportManager">Viewport manager for scroll view.</param>
        internal void AssignViewportManager(ViewportManager viewportManager)
        {
            m_viewportManager = viewportManager;
            // For SinglePageScrollView, the OnSinglePageScrollRequested is called, which is essential for smooth scrolling.
            if (this is SinglePageScrollView)
            {
                // This type removes the general scroll handler and follows only single-page
                // requests.
                m_viewportManager.ScrollRequested -= OnViewportManagerScrollRequested;
                m_viewportManager.SinglePageScrollRequested += OnSinglePageScrollRequested;
            }
            else
            {
                m_viewportManager.ScrollRequested += OnViewportManagerScrollRequested;
            }
            m_viewportManager.PauseScrollRequested += OnPauseScrollRequested;
            m_viewportManager.ResumeScrollRequested += OnResumeScrollRequested;
        }

        /// <summary>
        /// Handles the SinglePageScrollRequested event of the ViewportManager.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnSinglePageScrollRequested(object? sender, EventArgs e)
        {
            if (sender is ViewportManager viewportManager)
            {
                // SinglePage Scrolling is taken into account only for the current page.
                if (this is SinglePageScrollView singlePageScrollView && singlePageScrollView.PageIndex + 1 == viewportManager.CurrentPageNumber)
                {
                    // The scroll is marshalled to the UI thread because the request may arrive
                    // from another thread.
                    DispatcherUtils.Dispatch(this, () =>
                    {
                        ScrollToWithoutEvent(viewportManager.HorizontalOffset, viewportManager.VerticalOffset);
                    });
                }
            }
        }

        /// <summary>
        /// Handles the ResumeScrollRequested event of the ViewportManager.
        /// </summary>.
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnResumeScrollRequested(object? sender, EventArgs e)
        {
            Orientation = ScrollOrientation.Both;
        }

        /// <summary>
        /// Handles the PauseScrollRequested event of the ViewportManager.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnPauseScrollRequested(object? sender, EventArgs e)
        {
            // Setting the orientation to Neither blocks scrolling in both directions until a
            // resume request restores Both.
            Orientation = ScrollOrientation.Neither;
        }

        /// <summary>
        /// Scrolls to the specified offset without triggering the scroll event.
        /// </summary>
        /// <param name="x">The horizontal offset.</param>
        /// <param name="y">The vertical offset.</param>
        internal void ScrollToWithoutEvent(double x, double y)
        {
            // The handler is detached so a programmatic move does not start the timer or report a
            // velocity.
            ScrollChanged -= OnScrollChanged;
            // The offset is clamped to the range [0, extent - viewport] for the tracker. ScrollTo
            // itself still receives the raw values.
            var desiredScrollX = (ExtentSize == null) ? x : Math.Max(0, Math.Min(x, ExtentSize.Value.Width - ViewportWidth));
            var desiredScrollY = (ExtentSize == null) ? y : Math.Max(0, Math.Min(y, ExtentSize.Value.Height - ViewportHeight));
            m_viewportManager?.SetScrollData(desiredScrollX, desiredScrollY, ViewportWidth, ViewportHeight);
            ScrollTo(x, y, false);
            ScrollChanged += OnScrollChanged;
        }

        /// <summary>
        /// Updates the content size based on the provided width and height.
        /// </summary>
        /// <param name="width">The width of the content.</param>
        /// <param name="height">The height of the content.</param>
        internal void UpdateContentSize(double width, double height)
        {
            m_originalContentSize.Width = width;
            m_originalContentSize.Height = height;
            ExtentSize = m_originalContentSize;
        }

        /// <summary>
        /// Activates the view by wiring zoom events and allowing user interaction.
        /// </summary>
        internal void Activate()
        {
            WireZoomEvents();
            AllowUserInteraction();
        }

        /// <summary>
        /// Unloads the view by resetting zoom factors, resetting scroll proportions, 
        /// restoring user interaction, and unwiring zoom events.
        /// </summary>
        internal void Unload()
        {
            // The handler is detached while Unload resets state, so the reset does not count as a
            // user scroll.
            ScrollChanged -= OnScrollChanged;
            m_startZoomFactorX = 1;
            m_startZoomFactorY = 1;
            m_startZoomOrigin = Point.Zero;
            ScrollXProportion = ScrollYProportion = 0;
            m_scrollVelocityStopwatch?.Stop();
            m_scrollVelocityStopwatch = null;
            UpdateContentSize(0, 0);
            //No need to reset zoom, if it is already at 1.
            if (ZoomFactor != 1)
            {
                // ZoomTo is called only when the zoom is not already 1.
                ZoomTo(1);
            }
            RestrictUserInteraction();
            UnWireZoomEvents();
            ScrollChanged += OnScrollChanged;
            m_zoomChangingCompletedEventArgs = null;
        }

        /// <summary>
        /// Wires the zoom events by attaching the event handlers for zoom start, 
        /// zoom change, and zoom end events.
        /// </summary>
        internal void WireZoomEvents()
        {
            ZoomStarted += OnZoomStarted;
            ZoomChanged += OnZoomChanged;
            ZoomEnded += OnZoomEnded;
        }

        /// <summary>
        /// Activates touch input on the scroll view.
        /// </summary>
        internal void AllowUserInteraction()
        {
            InputTransparent = false;
        }

        /// <summary>
        /// Adjusts the MinZoom value if it exceeds the current MaxZoom value.
        /// </summary>
        internal object? GetCoercedMinZoom(object? value)
        {
            // The value is parsed from its text so any numeric boxed type is accepted. A value
            // that cannot be parsed is returned unchanged.
            if (value != null && double.TryParse(value.ToString(), out double min))
            {
                if (min > MaxZoomFactor)
                {
                    value = MaxZoomFactor;
                }
            }
            return value;
        }

        /// <summary>
        /// Adjusts the MaxZoom value if it is lower than the current MinZoom value.
        /// </summary>
        internal object? GetCoercedMaxZoom(object? value)
        {
            if (value != null && double.TryParse(value.ToString(), out double max))
            {
                if (max < MinZoomFactor)
                {
                    value = MinZoomFactor;
                }
            }
            return value;
        }

        /// <summary>
        /// Adjusts the Zoom value within the valid MinZoom and MaxZoom range.
        /// </summary>
        internal object? GetCoercedZoom(object? value)
        {
            if (value != null && double.TryParse(value.ToString(), out double parsedValue))
            {
                if (parsedValue > MaxZoomFactor)
                {
                    value = MaxZoomFactor;
                }
                else if (parsedValue < MinZoomFactor)
                {
                    value = MinZoomFactor;
                }
            }
            return value;
        }

        /// <summary>
        /// Handles the scroll requested event.
        /// </summary>
        /// <param name="sender">The sender of the event, expected to be a ViewportManager.</param>
        /// <param name="e">The event arguments.</param>
        private void OnViewportManagerScrollRequested(object? sender, EventArgs e)
        {
            if (sender is ViewportManager viewportManager)
            {
                DispatcherUtils.Dispatch(this, () =>
                {
                    ScrollToWithoutEvent(viewportManager.HorizontalOffset, viewportManager.VerticalOffset);
                });
            }
        }

        /// <summary>
        /// Unwires the zoom events by detaching the event handlers for zoom start, 
        /// zoom change, and zoom end events.
        /// </summary>
        private void UnWireZoomEvents()
        {
            ZoomStarted -= OnZoomStarted;
            ZoomChanged -= OnZoomChanged;
            ZoomEnded -= OnZoomEnded;
        }

        /// <summary>
        /// Deactivates touch input on the scroll view.
        /// </summary>
        private void RestrictUserInteraction()
        {
            InputTransparent = true;
        }

        /// <summary>
        /// Calculates the desired anchor X position based on the zoom factor and origin.
        /// </summary>
        /// <param name="zoomFactor">Factor which scales the view during zooming.</param>
        /// <param name="originX">The x position of the zoom-origin.</param>
        /// <returns>Desired anchor x position.</returns>
        private double GetDesiredAnchorX(double zoomFactor, double originX)
        {
            if (Content == null)
            {
                return m_contentHorizontalAlignmentProportion;
            }
            // This stores the origin and start scale that OnZoomEnded later uses to keep the zoom
            // spot in place.
            m_startZoomOrigin.X = originX;
            var desiredAnchorX = GetDesiredOriginX(zoomFactor, originX);
            m_startZoomFactorX = Content.Scale;
            return desiredAnchorX;
        }

        /// <summary>
        /// Calculates the desired anchor Y position based on the zoom factor and origin.
        /// </summary>
        /// <param name="zoomFactor">Factor which scales the view during zooming.</param>
        /// <param name="originY">The y position of the zoom-origin.</param>
        /// <returns>Desired anchor y position.</returns>
        private double GetDesiredAnchorY(double zoomFactor, double originY)
        {
            if (Content == null)
            {
                return m_contentVerticalAlignmentProportion;
            }
            m_startZoomOrigin.Y = originY;
            var desiredAnchorY = GetDesiredOriginY(zoomFactor, originY);
            m_startZoomFactorY = Content.Scale;
            return desiredAnchorY;
        }

        /// <summary>
        /// Calculates the desired x position of the content based on the specified zoom factor and origin.
        /// </summary>
        /// <param name="zoomFactor">The zoom factor to use when calculating the desired x position.</param>
        /// <param name="x">The x position of the content.</param>
        /// <returns>Returns the desired x position of the content based on the specified zoom factor and origin.</returns>
        private double GetDesiredOriginX(double zoomFactor, double x)
        {
            if (Content != null && m_originalContentSize.Width > 0 && m_originalContentSize.Width * zoomFactor > ViewportWidth)
            {
                // This converts the origin into a 0-1 fraction of the scaled content width. For
                // example, x 300 with scale 1 and width 600 gives 0.5.
                x /= Content.Scale * m_originalContentSize.Width;
            }
            else
            {
                // Content that fits the viewport keeps the centre alignment anchor.
                x = m_contentHorizontalAlignmentProportion;
            }

            return x;
        }

        /// <summary>
        /// Calculates the desired y position of the content based on the specified zoom factor and origin.
        /// </summary>
        /// <param name="zoomFactor">The zoom factor to use when calculating the desired y position.</param>
        /// <param name="y">The y position of the content.</param>
        /// <returns>
        /// Returns the desired y position of the content based on the specified zoom factor and origin.
        /// </returns>
        private double GetDesiredOriginY(double zoomFactor, double y)
        {
            if (Content != null && m_originalContentSize.Height > 0 && m_originalContentSize.Height * zoomFactor > ViewportHeight)
            {
                y /= Content.Scale * m_originalContentSize.Height;
            }
            else
            {
                y = m_contentVerticalAlignmentProportion;
            }

            return y;
        }

        /// <summary>
        /// Calculates the desired translation along the x-axis.
        /// </summary>
        /// <param name="anchorX">The x position of the anchor.</param>
        /// <param name="scale">The scale factor.</param>
        /// <returns>Desired horizontal translation.</returns>
        private double GetDesiredTranslationX(double anchorX, double scale)
        {
            // This offsets the shift that a non-centre anchor causes when scaling. For example,
            // anchor 0.75, width 600 and scale 2 give 0.25 * 600 = 150.
            return (anchorX - m_contentHorizontalAlignmentProportion) * (m_originalContentSize.Width * (scale - 1));
        }

        /// <summary>
        /// Calculates the desired translation along the y-axis.
        /// </summary>
        /// <param name="anchorY">The y position of the anchor.</param>
        /// <param name="scale">The scale factor.</param>
        /// <returns>Returns the desired vertical translation.</returns>
        private double GetDesiredTranslationY(double anchorY, double scale)
        {
            return (anchorY - m_contentVerticalAlignmentProportion) * (m_originalContentSize.Height * (scale - 1));
        }

        /// <summary>
        /// Stops the data request timer if it is not null.
        /// </summary>
        private void StopDataRequestTimer()
        {
            if (m_dataRequestTimer != null)
            {
                m_dataRequestTimer.Enabled = false;
                m_dataRequestTimer.Stop();
            }
        }

        /// <summary>
        /// Releases all used resources by the this.
        /// </summary>
        internal void Dispose()
        {
            if (m_viewportManager != null)
            {
                m_viewportManager.ScrollRequested -= OnViewportManagerScrollRequested;
                m_viewportManager.SinglePageScrollRequested -= OnSinglePageScrollRequested;
                m_viewportManager.PauseScrollRequested -= OnPauseScrollRequested;
                m_viewportManager.ResumeScrollRequested -= OnResumeScrollRequested;
                m_viewportManager = null;
            }
            if (m_dataRequestTimer != null)
            {
                m_dataRequestTimer.Elapsed -= OnDataRequestTimerElapsed;
                m_dataRequestTimer.Stop();
                m_dataRequestTimer.Dispose();
                m_dataRequestTimer = null;
            }

            // Unregister from the events
            if (ZoomChangingCompleted != null)
            {
                ZoomChangingCompleted = null;
            }
            if (m_panZoomListener != null)
            {
                m_panZoomListener = null;
            }
        }

        #endregion
    }
}

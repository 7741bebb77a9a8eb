using System;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Internals;

using Syncfusion.Pdf;
namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the scroll view used for displaying a single PDF page in the PDF Viewer.
    /// </summary>
    internal sealed class SinglePageScrollView : SfInteractiveScrollViewExt
    {
        /// <summary>
        /// The threshold value for slow pan gestures.
        /// </summary>
        private double slowPanThreshold = 500;

        /// <summary>
        /// Indicates whether a pan gesture has started.
        /// </summary>
        private bool isPanStarted;

        /// <summary>
        /// Indicates whether the viewport has been moved during pan.
        /// </summary>
        private bool isPanMove;

        /// <summary>
        /// The starting point of a pan gesture.
        /// </summary>
        private PointF panStartPoint;

        /// <summary>
        /// The previous point of the pan gesture.
        /// </summary>
        private PointF previousPoint;

        /// <summary>
        /// The previous translation offset along X.
        /// </summary>
        private float previousTranslateX;

        /// <summary>
        /// The time when the pan gesture started.
        /// </summary>
        private DateTime panStartTime;

        /// <summary>
        /// Indicates whether the pan gesture is slow.
        /// </summary>
        private bool isSlowPan;

        /// <summary>
        /// Indicates whether the page was partially moved forward during pan.
        /// </summary>
        private bool isPartiallyMovedForward;

        /// <summary>
        /// Indicates whether the page was partially moved backward during pan.
        /// </summary>
        private bool isPartiallyMovedBackward;

        /// <summary>
        /// Gets or sets the viewport manager.
        /// </summary>
        internal ViewportManager ViewportManager { get; set; }

        /// <summary>
        /// Gets or sets the page index displayed by this scroll view.
        /// </summary>
        internal int PageIndex { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SinglePageScrollView"/> class.
        /// </summary>
        /// <param name="width">Width of the scroll view.</param>
        /// <param name="height">Height of the scroll view.</param>
        internal SinglePageScrollView(double width, double height)
        {
            WidthRequest = width;
            HeightRequest = height;
            // A zoom factor of 1 is the floor, so the page cannot be zoomed out below its base
            // size.
            MinZoomFactor = 1;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never;

            // Both the listener and OnPan feed OnPanUpdated, so the isPanStarted and isPanMove
            // checks there decide what each event does.
            if (m_panZoomListener != null)
            {
                m_panZoomListener.PanMode = PanMode.Vertical | PanMode.Horizontal;
                m_panZoomListener.PanUpdated += OnPanUpdated;
                m_panZoomListener.OnDoubleTap += OnDoubleTapOccurred;
            }

            ZoomChangingCompleted += SinglePageView_ZoomChangingCompleted;
            OnPan += OnPanUpdated;
            SizeChanged += SinglePageScrollView_SizeChanged;
        }

        /// <summary>
        /// Handles double tap to prevent content shifting during zoom.
        /// </summary>
        private void OnDoubleTapOccurred(object sender, TapEventArgs e)
        {
            // Set flag to prevent ClampPageTranslation corrections during zoom animation
            if (Content != null && Content is PdfPageView pageView)
            {
                pageView.isDoubleTapInProgress = true;
            }
            
            // The flag stays set for 300 ms whatever the zoom does, and the delayed task's result
            // is discarded.
            _ = System.Threading.Tasks.Task.Delay(300).ContinueWith(_ =>
            {
                Dispatcher.Dispatch(() =>
                {
                    // Clear flag after zoom animation completes
                    if (Content != null && Content is PdfPageView pageView2)
                    {
                        pageView2.isDoubleTapInProgress = false;
                    }
                });
            });
        }
        
        /// <summary>
        /// Handles size changes to update content size.
        /// </summary>
        private void SinglePageScrollView_SizeChanged(object sender, EventArgs e)
        {
            if (ExtentSize != null)
            {
                // The content is never smaller than the view. A 400×800 view with a 300×1000
                // extent gives 400×1000. With no extent the content size is left as it is.
                var width = Math.Max(Width, ExtentSize.Value.Width);
                var height = Math.Max(Height, ExtentSize.Value.Height);
                ContentSize = new Size(width, height);
            }
        }

        /// <summary>
        /// Updates the viewport for the single page scroll view.
        /// </summary>
        /// <param name="viewport">The viewport manager.</param>
        internal void AssignSinglePageViewPort(ViewportManager viewport)
        {
            ViewportManager = viewport;
        }
      
        /// <summary>
        /// Invoked when the zoom change procedure is completed.
        /// </summary>
        private void SinglePageView_ZoomChangingCompleted(object sender, EventArgs e)
        {
            if (Parent is SinglePageViewContainer scrollContent)
            {
                scrollContent.RefreshPages();
            }
        }

        /// <summary>
        /// Occurs when the pan recognizer pans.
        /// </summary>
        private void OnPanUpdated(object sender, PanEventArgs e)
        {
            // When the container refuses, nothing runs for this event, including the reset below.
            if (!ShouldAllowPanGesture())
            {
                return;
            }

            switch (e.Status)
            {
                case GestureStatus.Started:
                    OnPanStarted(e.TouchPoint);
                    break;

                // Running events that arrive without a Started event are ignored.
                case GestureStatus.Running when isPanStarted:
                    OnPanRunning(e.TouchPoint);
                    break;

                case GestureStatus.Completed:
                case GestureStatus.Canceled:
                    // A gesture that never moved, such as a tap, only resets.
                    if (isPanStarted && isPanMove)
                    {
                        OnPanCompleted(e.TouchPoint);
                    }

                    // Every completed or cancelled gesture clears the flags, so the next one
                    // starts clean.
                    ResetPanState();
                    break;
            }
        }

        /// <summary>
        /// Invoked when the panning is started.
        /// </summary>
        private void OnPanStarted(Point currentPoint)
        {
            if (Content != null && Content is PdfPageView pdfPageView)
            {
                pdfPageView.IsSinglePageSwipeStarted = true;
            }

            AssignPanStartedInfo(currentPoint);

            if (Parent is SinglePageViewContainer pageView)
            {
                // This starting translation is where a snap-back returns to, and it is passed to
                // GoToNextPage and GoToPreviousPage.
                previousTranslateX = (float)pageView.TranslationX;
            }
        }

        /// <summary>
        /// Invoked when panning is running.
        /// </summary>
        private void OnPanRunning(Point e)
        {
            isPanMove = true;
            UpdatePageTranslationWithPan(e);
            previousPoint = e;
        }

        /// <summary>
        /// Invoked when panning is completed.
        /// </summary>
        private void OnPanCompleted(Point currentPoint)
        {
            TimeSpan timespan = DateTime.Now - panStartTime;
            // This is the average speed since the start, positive when moving right. 150 px to the
            // right in 0.2 s gives 750, which is over the 500 threshold.
            double velocity = (currentPoint.X - panStartPoint.X) / timespan.TotalSeconds;
            double diff = 0;

            if (Parent is SinglePageViewContainer pageView)
            {
                // This is how far the container slid. Going from 0 to -250 gives 250.
                diff = Math.Abs(Math.Abs(previousTranslateX) - Math.Abs(pageView.TranslationX));
            }

            // isSlowPan is set only when a slow drag actually slid the container; otherwise the
            // gesture is judged as a swipe.
            if (isSlowPan && Content != null)
            {
                NavigatePageOrRestoreTranslationX(diff);
            }
            else
            {
                NavigatePageBySwipe(velocity);
            }
        }

        /// <summary>
        /// Resets the pan gesture state.
        /// </summary>
        private void ResetPanState()
        {
            // Clearing both partial-move flags lets the next gesture slide in either direction.
            isPanStarted = isPanMove = isSlowPan = isPartiallyMovedForward = isPartiallyMovedBackward = false;
            previousPoint = Point.Zero;

            if (Content != null && Content is PdfPageView pdfPageView)
            {
                pdfPageView.IsSinglePageSwipeStarted = false;
            }
        }

        /// <summary>
        /// Navigates to the next or previous page or restores the translation of x coordinate.
        /// </summary>
        /// <param name="difference">Difference value to compare with the viewport width.</param>
        /// <param name="divideValue">It is replaced by half of the ScrollView Width property.</param>
        private void NavigatePageOrRestoreTranslationX(double difference, double divideValue = 0)
        {
            // The threshold is always half the current width. With a 400 px width, a slide of 200
            // or more turns the page and less snaps back.
            divideValue = Width / 2;
            if (difference >= divideValue)
            {
                NavigatePageByPan();
            }
            else
            {
                RestorePageTranslationIfNeeded();
            }
        }

        /// <summary>
        /// Saves the pan action details.
        /// </summary>
        private void AssignPanStartedInfo(PointF point)
        {
            isPanStarted = true;
            panStartPoint = point;
            panStartTime = DateTime.Now;
            previousPoint = point;
        }

        /// <summary>
        /// Moves pages container forward relative to the page swipe provided.
        /// </summary>
        /// <param name="pan">The pan value to calculate page translation.</param>
        internal void TranslatePagesForward(float pan)
        {
            if (Parent is SinglePageViewContainer pageView)
            {
                // Forward slides stop on the last page and once this gesture has slid backward, so
                // one gesture slides one way only. With no ViewportManager the page-count check
                // never blocks.
                if (pageView.CurrentPageNumber != ViewportManager?.PageCount && !isPartiallyMovedBackward)
                {
                    // A negative translation moves the container left, toward the next page.
                    pageView.TranslationX -= pan;
                    isPartiallyMovedForward = true;
                }
            }
        }

        /// <summary>
        /// Moves pages container backward relative to the page swipe provided.
        /// </summary>
        /// <param name="pan">The pan value to calculate page translation.</param>
        internal void TranslatePagesBackward(float pan)
        {
            if (Parent is SinglePageViewContainer pageView)
            {
                // Backward slides stop on page 1 and once this gesture has slid forward.
                if (pageView.CurrentPageNumber != 1 && !isPartiallyMovedForward)
                {
                    pageView.TranslationX += pan;
                    isPartiallyMovedBackward = true;
                }
            }
        }

        /// <summary>
        /// Invoked when navigate page using the pan gestures.
        /// </summary>
        private async void NavigatePageByPan()
        {
            if (Parent is SinglePageViewContainer pageContent)
            {
                pageContent.IsMovedByScrollHead = false;
                // The direction comes from the partial-move flags, so nothing navigates unless the
                // container was slid.
                if (isPartiallyMovedForward)
                {
                    await pageContent.GoToNextPage(previousTranslateX);
                }
                else if (isPartiallyMovedBackward)
                {
                    await pageContent.GoToPreviousPage(previousTranslateX);
                }
            }
        }

        /// <summary>
        /// Invoked when navigate page using the swipe action.
        /// </summary>
        private async void NavigatePageBySwipe(double velocity)
        {
            // A right swipe goes back only when the page is scrolled fully left. A left swipe goes
            // forward only when the right edge is reached. The int casts drop fractions, so 599.6
            // + 400 against an extent of 999.9 counts as the edge.
            if (velocity > slowPanThreshold && ScrollX == 0)
            {
                if (Parent is SinglePageViewContainer pageContent && pageContent.CurrentPageNumber != 1)
                {
                    pageContent.IsMovedByScrollHead = false;
                    await pageContent.GoToPreviousPage(previousTranslateX);
                }
            }
            else if (ExtentSize != null && velocity < -slowPanThreshold && (int)(ScrollX + WidthRequest) >= (int)ExtentSize.Value.Width)
            {
                if (Parent is SinglePageViewContainer pageContent)
                {
                    pageContent.IsMovedByScrollHead = false;
                    await pageContent.GoToNextPage(previousTranslateX);
                }
            }
        }

        /// <summary>
        /// Restores the page translation.
        /// </summary>
        private void RestorePageTranslationIfNeeded()
        {
            // The container is put back only if this gesture slid it.
            if (isPartiallyMovedForward || isPartiallyMovedBackward)
            {
                if (Parent is SinglePageViewContainer pageContainer)
                {
                    pageContainer.IsMovedByScrollHead = false;
                    pageContainer.TranslationX = previousTranslateX;
                }
            }
        }

        /// <summary>
        /// Update the page translation during panning.
        /// </summary>
        private void UpdatePageTranslationWithPan(PointF e)
        {
            // This is the viewport's right edge in content coordinates, based on the requested
            // width.
            double xPosition = ScrollX + WidthRequest;
            TimeSpan timeSpan = DateTime.Now - panStartTime;
            // The first 100 ms are ignored, so early jitter neither slides the page nor yields a
            // speed taken over a tiny interval.
            if (timeSpan.TotalMilliseconds <= 100) // To avoid earlier pan action.
            {
                return;
            }

            // Only drags averaging 500 px/s or less slide the page. 40 px in 0.2 s is 200 and
            // qualifies.
            if (Math.Abs(((e.X - panStartPoint.X) / timeSpan.TotalSeconds)) <= slowPanThreshold)
            {
                // This is the step since the last event; a positive value means the finger moved
                // right, toward the previous page.
                double sideDifference = e.X - previousPoint.X;
                if (sideDifference > 0)
                {
                    // We need to take the double for comparison.
                    // ReSharper disable once CompareOfFloatsByEqualityOperator
                    if (ScrollX == 0)
                    {
                        // Sliding happens only at the left edge, so a zoomed page scrolls before
                        // it slides.
                        TranslatePagesBackward(Math.Abs((float)sideDifference));
                        isSlowPan = true;
                    }
                }
                else if (sideDifference < 0)
                {
                    if (ExtentSize != null)
                    {
                        // Forward sliding starts only once the viewport reaches the content's
                        // right edge.
                        if (xPosition >= ExtentSize.Value.Width)
                        {
                            TranslatePagesForward(Math.Abs((float)sideDifference));
                            isSlowPan = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether pan gestures should be allowed based on the current viewport state.
        /// </summary>
        /// <returns>True if pan gestures should be processed; otherwise, false.</returns>
        internal bool ShouldAllowPanGesture()
        {
            if (Parent is SinglePageViewContainer container)
            {
                return container.ShouldAllowPanGesture();
            }
            // Without a container parent, pans are ignored.
            return false;
        }
    }
}

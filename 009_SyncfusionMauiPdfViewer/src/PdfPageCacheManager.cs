using System.Collections.Concurrent;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Provides caching and background warmup for PDF page images to optimize rendering performance.
    /// Manages three priority queues (high, medium, low) for intelligent page pre-loading based on user navigation patterns.
    /// Uses MemoryStream caching to avoid repeated PDF page conversion operations.
    /// </summary>
    internal sealed class PdfPageCacheManager
    {
        #region Fields

        /// <summary>
        /// Dictionary for cache storage, keyed by page index.
        /// </summary>
        private readonly ConcurrentDictionary<int, MemoryStream> _cache = new ConcurrentDictionary<int, MemoryStream>();

        /// <summary>
        /// Concurrent dictionary of enqueued page indices, used to avoid redundant enqueuing.
        /// </summary>
        private readonly ConcurrentDictionary<int, byte> _enqueued = new ConcurrentDictionary<int, byte>();

        /// <summary>
        /// Queue for high priority warmup requests.
        /// </summary>
        private readonly ConcurrentQueue<WarmupRequest> _highPriorityQueue = new ConcurrentQueue<WarmupRequest>();

        /// <summary>
        /// Queue for medium priority warmup requests.
        /// </summary>
        private readonly ConcurrentQueue<WarmupRequest> _mediumPriorityQueue = new ConcurrentQueue<WarmupRequest>();

        /// <summary>
        /// Queue for low priority warmup requests.
        /// </summary>
        private readonly ConcurrentQueue<WarmupRequest> _lowPriorityQueue = new ConcurrentQueue<WarmupRequest>();

        /// <summary>
        /// Semaphore to limit concurrent page warmup operations.
        /// </summary>
        private readonly SemaphoreSlim _concurrencyLimiter = new SemaphoreSlim(2);

        /// <summary>
        /// Cancellation token source for warmup operations.
        /// </summary>
        private CancellationTokenSource _warmupCancellationSource = new CancellationTokenSource();

        /// <summary>
        /// Cancellation token source for worker processing.
        /// </summary>
        private CancellationTokenSource _workerCancellationSource = new CancellationTokenSource();

        /// <summary>
        /// Background worker task for processing warmup queues.
        /// </summary>
        private Task? _worker;

        #endregion

        #region Internal Props

        /// <summary>
        /// Gets or sets the content manager used to render pages.
        /// </summary>
        internal PdfPageContentManager? PdfPageContentManager { get; set; }

        /// <summary>
        /// Gets or sets the page size multiplier.
        /// </summary>
        internal double PageSizeMultiplier { get; set; } = 1.0;

        /// <summary>
        /// Represents a request to warm up a specific page at a given size and zoom factor.
        /// </summary>
        private readonly struct WarmupRequest
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="WarmupRequest"/> struct.
            /// </summary>
            /// <param name="index">Page index to warm up.</param>
            /// <param name="priority">Priority of the warmup request.</param>
            /// <param name="size">Size of the page to warm up.</param>
            /// <param name="zoomFactor">Zoom factor to use for rendering.</param>
            internal WarmupRequest(int index, int priority, Size size, double zoomFactor)
            {
                PageIndex = index;
                Priority = priority;
                Size = size;
                ZoomFactor = zoomFactor;
            }

            /// <summary>
            /// Gets the page index to warm up.
            /// </summary>
            internal int PageIndex { get; }

            /// <summary>
            /// Gets the priority of the warmup request.
            /// </summary>
            internal int Priority { get; }

            /// <summary>
            /// Gets the size of the page to warm up.
            /// </summary>
            internal Size Size { get; }

            /// <summary>
            /// Gets the zoom factor to use for rendering.
            /// </summary>
            internal double ZoomFactor { get; }
        }

        #endregion

        #region Event

        /// <summary>
        /// Occurs when a page is cached.
        /// </summary>
        internal event EventHandler<int>? PageCached;
        #endregion

        #region Internal Methods

        /// <summary>
        /// Sets the content manager and starts background processing if not already started.
        /// </summary>
        /// <param name="e">Content manager instance.</param>
        internal void SetContentManager(PdfPageContentManager e)
        {
            // Only the first content manager is accepted. Later calls are ignored until Unload or
            // Dispose sets the property back to null.
            if (PdfPageContentManager == null)
            {
                PdfPageContentManager = e;
                EnsureWorker();
            }
        }

        /// <summary>
        /// Ensures that the background worker system is running to process warmup requests.
        /// Creates a new worker task if none exists or if the existing worker has completed.
        /// </summary>
        /// <remarks>
        /// This method implements a lazy initialization pattern for the background worker.
        /// It also handles cancellation token source cleanup when restarting a worker process.
        /// </remarks>
        private void EnsureWorker()
        {
            // A worker is started when none exists or the previous one has ended, whether it
            // finished, was cancelled or faulted.
            if (_worker == null || _worker.IsCompleted || _worker.IsCanceled || _worker.IsFaulted)
            {
                // A cancelled source cannot be reset, so a new one is created. Otherwise the new
                // worker would start with a token that is already cancelled and stop at once.
                if (_workerCancellationSource.IsCancellationRequested)
                {
                    _workerCancellationSource = new CancellationTokenSource();
                }

                // The token is read once, when the worker starts. Replacing the source later does
                // not affect a worker that is already running.
                _worker = Task.Run(() => ProcessQueuesAsync(_workerCancellationSource.Token));
            }
        }

        /// <summary>
        /// Tries to get a cached page image stream.
        /// </summary>
        /// <param name="pageIndex">Page index to retrieve.</param>
        /// <param name="imageStream">Output stream if found.</param>
        /// <returns>True if cached page is found; otherwise, false.</returns>
        internal bool TryGetCachedPage(int pageIndex, out MemoryStream? imageStream)
        {
            if (_cache.TryGetValue(pageIndex, out var cached))
            {
                // Each hit copies the whole cached image into a new stream. The caller owns that
                // copy, so disposing it leaves the cached stream usable.
                imageStream = new MemoryStream(cached.ToArray());
                imageStream.Position = 0;
                return true;
            }

            imageStream = null;
            return false;
        }

        /// <summary>
        /// Schedules a deferred warmup operation by delegating to <see cref="ScheduleWarmup"/>.
        /// </summary>
        /// <param name="visiblePages">Currently visible pages that need immediate warmup.</param>
        /// <param name="warmupStart">Start index for warmup range.</param>
        /// <param name="warmupEnd">End index for warmup range.</param>
        /// <param name="getPageSizeCallback">Callback function to get page size for a given page index.</param>
        /// <param name="zoom">Current zoom factor.</param>
        /// <param name="warmupRadius">Number of pages before and after each visible page to warm up.</param>
        /// <param name="isLargeFileOptimized">Callback function to determine if optimization is needed for a specific page.</param>
        /// <param name="deferm">Deferment multiplier for non-visible pages; not applied.</param>
        /// <param name="priorityDelayMs">Priority delay in milliseconds between different priority groups; not applied.</param>
        internal void ScheduleWarmupDeferred(
            IReadOnlyList<int> visiblePages,
            int warmupStart,
            int warmupEnd,
            Func<int, Size> getPageSizeCallback,
            double zoom,
            int warmupRadius = 2,
            Func<int, bool>? isLargeFileOptimized = null,
            double deferm = 0.0,
            double priorityDelayMs = 2.0)
        {
            ScheduleWarmup(visiblePages, warmupStart, warmupEnd, getPageSizeCallback, zoom, warmupRadius, isLargeFileOptimized);
        }

        /// <summary>
        /// Schedules a warmup operation to pre-render pages within the specified range.
        /// Enqueues visible pages and nearby pages with different priorities for efficient background processing.
        /// </summary>
        /// <param name="visiblePages">Currently visible pages that need immediate warmup.</param>
        /// <param name="warmupStart">Start index for warmup range.</param>
        /// <param name="warmupEnd">End index for warmup range.</param>
        /// <param name="getPageSizeCallback">Callback function to get page size for a given page index.</param>
        /// <param name="zoom">Current zoom factor.</param>
        /// <param name="warmupRadius">Number of pages before and after each visible page to warm up (default: 2).</param>
        /// <param name="isLargeFileOptimized">Callback function to determine if optimization is needed for a specific page.</param>
        /// <remarks>
        /// The warmup operation creates a new CancellationTokenSource when the current one is cancelled, enqueues requests with priority order
        /// (high: visible pages, medium: nearby pages, low: surrounding pages), and ensures the background worker is running.
        /// </remarks>
        internal void ScheduleWarmup(
            IReadOnlyList<int> visiblePages,
            int warmupStart,
            int warmupEnd,
            Func<int, Size> getPageSizeCallback,
            double zoom,
            int warmupRadius = 2,
            Func<int, bool>? isLargeFileOptimized = null)
        {
            // With no visible pages nothing is scheduled, not even neighbouring pages in the
            // warmup range.
            if (visiblePages == null || visiblePages.Count == 0)
            {
                return;
            }

            // Start a new warmup token source only if the current one has been cancelled
            if (_warmupCancellationSource.IsCancellationRequested)
            {
                _warmupCancellationSource = new CancellationTokenSource();
            }

            // Apply page size multiplier only if zoom > 1.0
            double pageSizefactor = zoom;
            // A multiplier of 1.5 at zoom 2.0 gives a factor of 3.0. At zoom 0.8 the factor stays
            // 0.8 and is later raised to 1.0 by EnqueueIfNeeded.
            if (zoom > 1.0)
            {
                pageSizefactor = zoom * PageSizeMultiplier;
            }

            // HIGH PRIORITY: Visible pages (full resolution)
            foreach (int pageIndex in visiblePages)
            {
                // Use lower zoom for optimized pages
                var pageResolution = isLargeFileOptimized?.Invoke(pageIndex) == true ? 0.25 : pageSizefactor;
                // The size callback is called once for each page that is considered, whether or
                // not that page is already cached or queued.
                var size = getPageSizeCallback(pageIndex);
                // The 0.25 factor for optimized pages is raised to 1.0 by the clamp in
                // EnqueueIfNeeded, so those pages render at factor 1.0.
                EnqueueIfNeeded(pageIndex, priority: 1, size, pageResolution);
            }

            // MEDIUM PRIORITY: Pages near visible pages (within warmupRadius)
            var visiblePageSet = new HashSet<int>(visiblePages);
            // Both range bounds are inclusive. Visible pages outside the range still get high
            // priority from the loop above.
            for (int i = warmupStart; i <= warmupEnd; i++)
            {
                if (visiblePageSet.Contains(i))
                {
                    continue; // Already queued as high priority
                }

                // Check if this page is within warmupRadius of any visible page
                bool isNearVisible = false;
                foreach (int visiblePage in visiblePages)
                {
                    // With visible page 10 and a radius of 2, pages 8 to 12 count as near. Page 7
                    // falls through to the low-priority pass.
                    if (Math.Abs(i - visiblePage) <= warmupRadius)
                    {
                        isNearVisible = true;
                        break;
                    }
                }

                if (isNearVisible)
                {
                    // Use lower zoom for optimized pages
                    var pageResolution = isLargeFileOptimized?.Invoke(i) == true ? 0.25 : pageSizefactor;
                    var size = getPageSizeCallback(i);
                    EnqueueIfNeeded(i, priority: 2, size, pageResolution);
                }
            }

            // LOW PRIORITY: Remaining pages in warmup range (not near visible pages)
            for (int i = warmupStart; i <= warmupEnd; i++)
            {
                if (visiblePageSet.Contains(i))
                {
                    continue; // Already queued as high priority
                }

                // Check if this page is NOT within warmupRadius of any visible page
                bool isNearVisible = false;
                foreach (int visiblePage in visiblePages)
                {
                    if (Math.Abs(i - visiblePage) <= warmupRadius)
                    {
                        isNearVisible = true;
                        break;
                    }
                }

                // This test is the exact complement of the medium pass, so each non-visible page
                // in the range lands in exactly one of the two queues.
                if (!isNearVisible)
                {
                    // Use lower zoom for optimized pages
                    var pageResolution = isLargeFileOptimized?.Invoke(i) == true ? 0.25 : pageSizefactor;
                    var size = getPageSizeCallback(i);
                    EnqueueIfNeeded(i, priority: 3, size, pageResolution);
                }
            }

            // The worker is restarted here in case CancelQueueProcess stopped it since the last
            // schedule.
            EnsureWorker();
        }

        /// <summary>
        /// Trims cached pages outside the specified range to save memory.
        /// </summary>
        /// <param name="currentStart">Start index of pages to keep in cache.</param>
        /// <param name="currentEnd">End index of pages to keep in cache.</param>
        internal void TrimOutsideRange(int currentStart, int currentEnd)
        {
            // A ConcurrentDictionary can be enumerated while items are removed. Pages cached
            // during the loop may or may not be seen.
            foreach (var kvp in _cache)
            {
                int idx = kvp.Key;
                // The kept range is inclusive, so pages at currentStart and currentEnd stay
                // cached.
                if (idx < currentStart || idx > currentEnd)
                {
                    // TryRemove guards against another caller that has already removed and
                    // disposed the same entry.
                    if (_cache.TryRemove(idx, out var stream))
                    {
                        stream.Dispose();
                    }
                }
            }
        }

        #endregion

        #region Warmup Implementation Methods

        /// <summary>
        /// Enqueues a warmup request if the page is not already cached or enqueued.
        /// </summary>
        /// <param name="pageIndex">Page index to process.</param>
        /// <param name="priority">Priority level.</param>
        /// <param name="size">Page size.</param>
        /// <param name="zoomFactor">Zoom factor to use for this request; clamped to a minimum of 1.</param>
        private void EnqueueIfNeeded(int pageIndex, int priority, Size size, double zoomFactor)
        {
            // Cached pages are never queued again. A trimmed page becomes eligible once it has
            // been removed from the cache.
            if (_cache.ContainsKey(pageIndex))
            {
                return;
            }

            // A page that is already queued keeps its original queue, size and zoom, even if a
            // later call would give it a higher priority or another size.
            if (!_enqueued.TryAdd(pageIndex, 0))
            {
                return;
            }

            // Ensure zoom factor is at least 1 to prevent native crashes from invalid bitmap creation
            var clampedZoomFactor = Math.Max(1.0, zoomFactor);

            // The clamped value is stored, so every request renders at a zoom factor of at least
            // 1.0.
            var request = new WarmupRequest(pageIndex, priority, size, clampedZoomFactor);

            // Any priority other than 1 or 2 goes to the low queue.
            switch (priority)
            {
                case 1:
                    _highPriorityQueue.Enqueue(request);
                    break;
                case 2:
                    _mediumPriorityQueue.Enqueue(request);
                    break;
                default:
                    _lowPriorityQueue.Enqueue(request);
                    break;
            }
        }

        /// <summary>
        /// Background worker that processes queued warmup requests, requests dequeued in priority order (high→medium→low) and processed when not already cached, limited by concurrency semaphore.
        /// </summary>
        /// <param name="token">Cancellation token for processing.</param>
        private async Task ProcessQueuesAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                // Dequeue priority order and honor concurrency semaphore before processing.
                if (!TryDequeue(out var req))
                {
                    // Empty queues are polled every 50 ms. Cancelling the token makes the delay
                    // throw, which ends the worker task as cancelled.
                    await Task.Delay(50, token);
                    continue;
                }

                // Skip if already cached; always clean up enqueued flag on skip.
                if (_cache.ContainsKey(req.PageIndex))
                {
                    // The flag is cleared so the page can be queued again after it is trimmed from
                    // the cache.
                    _enqueued.TryRemove(req.PageIndex, out _);
                    continue;
                }

                // At most two warmups run at once. The worker waits here, so no further request is
                // dequeued until a slot is free.
                await _concurrencyLimiter.WaitAsync(token);

                // Keep worker throughput: run each warmup task on thread pool and release semaphore when done.
                _ = Task.Run(async () =>
                {
                    try
                    {
                        // The warmup token is read when the task starts. Cancelling that source in
                        // Unload stops renders that are still in flight.
                        await WarmupOneAsync(req, _warmupCancellationSource.Token).ConfigureAwait(false);
                    }
                    finally
                    {
                        // The flag is cleared even when rendering throws or is cancelled, so the
                        // page can be scheduled again.
                        _enqueued.TryRemove(req.PageIndex, out _);
                        _concurrencyLimiter.Release();
                    }
                }, CancellationToken.None);
            }
        }

        /// <summary>
        /// Tries to dequeue a request from the queues with priority order.
        /// </summary>
        /// <param name="request">Dequeued request.</param>
        /// <returns>True if a request was dequeued; otherwise, false.</returns>
        private bool TryDequeue(out WarmupRequest request)
        {
            // The order is strict: a medium request runs only when the high queue is empty, and a
            // low request only when both others are empty.
            if (_highPriorityQueue.TryDequeue(out request))
            {
                return true;
            }

            if (_mediumPriorityQueue.TryDequeue(out request))
            {
                return true;
            }

            if (_lowPriorityQueue.TryDequeue(out request))
            {
                return true;
            }

            // On a miss, the default request is never used by the caller.
            request = default;
            return false;
        }

        /// <summary>
        /// Warms up a single page by rendering and caching its image stream
        /// </summary>
        /// <param name="req">Request containing page size.</param>
        /// <param name="ct">Cancellation token.</param>
        private async Task WarmupOneAsync(WarmupRequest req, CancellationToken ct)
        {
            // The cache is checked again because another warmup for the same page may have
            // finished after this request was dequeued.
            if (_cache.ContainsKey(req.PageIndex) || PdfPageContentManager == null)
            {
                return;
            }

            var streamObj = await PdfPageContentManager
                .GetPageAsync(req.PageIndex, req.Size, req.ZoomFactor, ct)
                .ConfigureAwait(false);

            // Results that are not a MemoryStream, including null, are not cached. The page can
            // then be requested again on a later schedule.
            if (streamObj is MemoryStream ms)
            {
                if (((Stream)ms).CanSeek)
                {
                    ((Stream)ms).Position = 0;
                }

                // The indexer overwrites an existing entry without disposing the stream it
                // replaces.
                _cache[req.PageIndex] = ms;
                // The event is raised on a thread-pool thread, not on the UI thread.
                PageCached?.Invoke(this, req.PageIndex);
            }
        }

        #endregion

        #region Unload and Dispose
        /// <summary>
        /// Cancels the current warmup operation if any.
        /// </summary>
        internal void CancelQueueProcess()
        {
            // Cancelling only once keeps a repeated call from touching a source that is already
            // cancelled.
            if (!_workerCancellationSource.IsCancellationRequested)
            {
                _workerCancellationSource.Cancel();
            }
            // Clearing the task lets EnsureWorker start a fresh worker on the next schedule.
            _worker = null;
        }

        /// <summary>
        /// Unloads all cached resources and queued requests without disposing event handlers.
        /// </summary>
        internal void Unload()
        {
            CancelQueueProcess();
            // Cancelling the warmup source stops in-flight renders, and a fresh source is ready
            // for the next document.
            _warmupCancellationSource.Cancel();
            _warmupCancellationSource.Dispose();
            _warmupCancellationSource = new CancellationTokenSource();

            // Only the cached streams are disposed. Copies already handed out by TryGetCachedPage
            // remain the caller's.
            foreach (var kvp in _cache)
            {
                kvp.Value.Dispose();
            }
            _cache.Clear();
            // Clearing the flags lets every page be queued again for the next document.
            _enqueued.Clear();

            while (_highPriorityQueue.TryDequeue(out _))
            {
            }

            while (_mediumPriorityQueue.TryDequeue(out _))
            {
            }

            while (_lowPriorityQueue.TryDequeue(out _))
            {
            }

            // Clearing the manager lets SetContentManager accept a new one and restart the worker.
            this.PdfPageContentManager = null;
        }

        /// <summary>
        /// Releases all resources used by the <see cref="PdfPageCacheManager"/> instance.
        /// </summary>
        internal void Dispose()
        {
            CancelQueueProcess();
            _workerCancellationSource.Dispose();
            _warmupCancellationSource.Cancel();
            _warmupCancellationSource.Dispose();

            foreach (var kvp in _cache)
            {
                kvp.Value.Dispose();
            }
            _cache.Clear();
            _enqueued.Clear();

            while (_highPriorityQueue.TryDequeue(out _))
            {
            }

            while (_mediumPriorityQueue.TryDequeue(out _))
            {
            }

            while (_lowPriorityQueue.TryDequeue(out _))
            {
            }

            // The limiter is disposed last. After this the manager must not be used again.
            _concurrencyLimiter.Dispose();
            // Clearing the event drops every subscriber, which Unload deliberately keeps.
            PageCached = null;
            this.PdfPageContentManager = null;
            _worker = null;
        }
        #endregion Unloaded
    }
}

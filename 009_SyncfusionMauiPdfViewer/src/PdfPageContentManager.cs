using ISPdfToImageConverter = Syncfusion.Maui.PdfToImageConverter.PdfToImageConverter;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Manages the loading and disposal of PDF page contents efficiently.
    /// Provides methods to access full pages and partial regions as image streams.
    /// </summary>
    internal sealed class PdfPageContentManager
    {
        /// <summary>
        /// Device density factor used to scale bitmaps appropriately for different screen densities.
        /// </summary>
        internal double DeviceDensity = 1.0;

        #region Field
        /// <summary>
        /// Backing field for page content provider instance.
        /// </summary>
        private ISPdfToImageConverter? m_pageContentProvider;

        /// <summary>
        /// Backing field for stream containing PDF data.
        /// </summary>
        private Stream? m_stream;

        /// <summary>
        /// Indicates whether the content manager has been disposed.
        /// </summary>
        private bool m_isDisposed;
        #endregion

        #region Internal Methods
        /// <summary>
        /// Creates a new PDF to image converter from a stream and optional password.
        /// </summary>
        /// <param name="document">PDF document manager instance.</param>
        /// <param name="documentStream">PDF file content stream.</param>
        /// <param name="password">Optional password for password-protected PDFs.</param>
        internal void CreateNewPageContentProvider(PdfDocumentManager document, Stream documentStream, string? password = null)
        {
            // The document stream is owned from here on and is disposed in
            // DestroyCurrentPageContentProvider.
            m_stream = documentStream;
            // A new provider clears the disposed state, so page requests work again after a
            // destroy.
            m_isDisposed = false;

            // An empty password is treated the same as no password.
            if (string.IsNullOrEmpty(password))
            {
                m_pageContentProvider = new ISPdfToImageConverter(documentStream);
            }
            else
            {
                m_pageContentProvider = new ISPdfToImageConverter(documentStream, password);
            }
        }

        /// <summary>
        /// Reloads the PDF content from a new stream (used for atomic retry).
        /// </summary>
        /// <param name="stream">New PDF file content stream.</param>
        /// <param name="password">Optional password for password-protected PDFs.</param>
        internal void Reload(Stream stream, string? password = null)
        {
            // Nothing happens when no provider exists. The existing converter loads the new
            // stream.
            m_pageContentProvider?.Load(stream);

        }

        /// <summary>
        /// Destroys the current PDF to image converter instance.
        /// </summary>
        internal void DestroyCurrentPageContentProvider()
        {
            // The flag is set before anything is released, so async conversions that resume
            // afterwards discard their results.
            m_isDisposed = true;

            if (m_pageContentProvider != null)
            {
                m_pageContentProvider.Dispose();
            }
            if (m_stream != null)
            {
                m_stream.Dispose();
                // The stream is cleared so a second destroy does not dispose it twice.
                m_stream = null;
            }
            m_pageContentProvider = null;
        }

        /// <summary>
        /// Gets a PDF page as an image stream.
        /// </summary>
        /// <param name="pageIndex">Zero-based page index.</param>
        /// <param name="pageSize">Desired output size in device pixels.</param>
        /// <param name="zoomFactor">Zoom factor to apply during conversion.</param>
        /// <returns>A stream containing the page image, or null if provider is unavailable.</returns>
        internal Stream? GetPage(int pageIndex, Size pageSize, double zoomFactor)
        {
            // Prevent access after disposal
            if (m_pageContentProvider == null || m_isDisposed)
            {
                return null;
            }

            // Double-check after assignment
            if (m_pageContentProvider == null || m_isDisposed)
            {
                return null;
            }
            // Zoom and density are multiplied together. For example, zoom 1.5 on a density-2
            // screen converts at scale 3.0.
            System.IO.Stream? pageImageStream = m_pageContentProvider.Convert(pageIndex, pageSize, (float)(zoomFactor * DeviceDensity));
            ValidateResult(pageImageStream);
            return pageImageStream;
        }

        /// <summary>
        /// Asynchronously gets a PDF page as an image stream.
        /// </summary>
        /// <param name="pageIndex">Zero-based page index.</param>
        /// <param name="pageSize">Desired output size in device pixels.</param>
        /// <param name="zoomFactor">Zoom factor to apply during conversion.</param>
        /// <param name="cancellationToken">Cancellation token to cancel the operation.</param>
        /// <returns>A task containing the stream, or null if provider is unavailable.</returns>
        internal async Task<Stream?> GetPageAsync(int pageIndex, Size pageSize, double zoomFactor, CancellationToken cancellationToken = default)
        {
            // Prevent access after disposal
            if (m_pageContentProvider == null || m_isDisposed)
            {
                return null;
            }

            // The converter is captured before the await, so destroying it while the conversion
            // runs is detected only by the check below.
            var stream = await m_pageContentProvider.ConvertAsync(pageIndex, pageSize, (float)(zoomFactor * DeviceDensity), cancellationToken);

            // Double-check disposal after awaiting conversion
            if (m_isDisposed || m_pageContentProvider == null)
            {
                // The result of a conversion that finished after the provider was destroyed is
                // disposed rather than returned.
                stream?.Dispose();
                return null;
            }

            // Validate the result (resets position; a cancelled result is disposed and null)
            return ValidateResult(stream, cancellationToken);
        }

        /// <summary>
        /// Asynchronously gets a PDF page region as an image stream.
        /// </summary>
        /// <param name="pageIndex">Zero-based page index.</param>
        /// <param name="region">Region rectangle for the page (not necessarily full page).</param>
        /// <param name="zoomFactor">Zoom factor to apply during conversion.</param>
        /// <param name="cancellationToken">Cancellation token to cancel the operation.</param>
        /// <returns>A task containing the stream for the specified region, or null if provider is unavailable.</returns>
        internal async Task<Stream?> GetPageRegionAsync(int pageIndex, Rect region, double zoomFactor, CancellationToken cancellationToken = default)
        {
            // Prevent access after disposal
            if (m_pageContentProvider == null || m_isDisposed)
            {
                return null;
            }

            // The region is passed in page coordinates and scaled by zoom times device density, as
            // for full pages.
            var stream = await m_pageContentProvider.ConvertAsync(pageIndex, region, (float)(zoomFactor * DeviceDensity), cancellationToken);

            // Double-check disposal after awaiting conversion
            if (m_isDisposed || m_pageContentProvider == null)
            {
                stream?.Dispose();
                return null;
            }

            // Validate the result (resets position; a cancelled result is disposed and null)
            return ValidateResult(stream, cancellationToken);
        }

        /// <summary>
        /// Gets a PDF page region as an image stream.
        /// </summary>
        /// <param name="pageIndex">Zero-based page index.</param>
        /// <param name="region">Region rectangle for the page (not necessarily full page).</param>
        /// <param name="zoomFactor">Zoom factor to apply during conversion.</param>
        /// <returns>A stream containing the image of the specified region, or null if provider is unavailable.</returns>
        internal Stream? GetPageRegion(int pageIndex, Rect region, double zoomFactor)
        {
            // Prevent access after disposal
            if (m_pageContentProvider == null || m_isDisposed)
            {
                return null;
            }

            // Double-check after assignment
            if (m_pageContentProvider == null || m_isDisposed)
            {
                return null;
            }

            System.IO.Stream? regionStream = m_pageContentProvider.Convert(pageIndex, region, (float)(zoomFactor * DeviceDensity));
            ValidateResult(regionStream);
            return regionStream;
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Validates the conversion result: resets the stream position and disposes the stream if cancellation was requested.
        /// </summary>
        /// <param name="stream">Stream to validate.</param>
        /// <param name="cancellationToken">Optional cancellation token for async operations. When default (no async) or IsCancellationRequested is false, the stream is kept.</param>
        /// <returns>The stream, or null when it was disposed for a cancellation.</returns>
        private Stream? ValidateResult(Stream? stream, CancellationToken cancellationToken = default)
        {
            // Setting Position requires a seekable stream. Null results are passed through
            // unchanged.
            if (stream != null)
            {
                // Reset stream position for consistency
                stream.Position = 0;

                // For sync operations, cancellationToken will be default (no token, not cancelled)
                if (cancellationToken.IsCancellationRequested)
                {
                    // If cancelled, dispose stream
                    stream.Dispose();
                    stream = null;
                }
            }

            return stream;
        }
        #endregion
    }
}

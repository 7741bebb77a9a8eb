/*
 * Shows a page image read from a stream by copying its bytes into memory and building the image
 * source from that copy. The caller's stream is kept and disposed when a later call replaces it or
 * when the source is cleared.
 */
using System.IO;

using Microsoft.Maui.Controls;
namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class PdfPageContentView : Image
    {
        /// <summary>
        /// Caller's stream from the last accepted SetSource call; disposed by the next accepted
        /// call or by DisposeSource.
        /// </summary>
        private Stream m_currentContentStream;

        internal void SetSource(Stream e)
        {           
            // Null or unreadable input leaves the current image and stream unchanged.
            if (e != null && !IsStreamClosed(e))
            {
                MemoryStream copiedStream = new MemoryStream();
                e.CopyTo(copiedStream);
                Source = ImageSource.FromStream(() =>
                {
                    // Rewinding lets the factory return the same copy each time it runs.
                    copiedStream.Position = 0;
                    return copiedStream;
                });
                // The old stream is disposed only after the new source is set.
                DisposeCurrentStream();
                m_currentContentStream = e;
            }
        }

        private bool IsStreamClosed(Stream e)
        {
            // A stream that cannot read is treated as closed, so it is skipped.
            return !e.CanRead;
        }

        internal void DisposeSource()
        {
            if (Source is StreamImageSource streamImageSource)
            {
                // Drops the factory so it no longer holds the copied stream.
                streamImageSource.Stream = null;
            }
            Source = null;
            DisposeCurrentStream();
        }

        private void DisposeCurrentStream()
        {
            if (m_currentContentStream != null)
            {
                m_currentContentStream.Dispose();
                m_currentContentStream = null;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Syncfusion.Pdf.Parsing;
using RectangleF = Syncfusion.Drawing.RectangleF;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Opens a PDF document for the viewer and holds what every view reads from it: the loaded
    /// document, the page count and the unzoomed bounds of each page in the continuous layout, and
    /// the page images through the page content manager.
    /// </summary>
    internal sealed class PdfDocumentManager : INotifyPropertyChanged, IDisposable
    {
        #region Fields

        /// <summary>
        /// Space left between two pages in the continuous layout, in unzoomed units.
        /// </summary>
        internal const double PageGap = 8;

        private const string InvalidPasswordMessage = "Can't open an encrypted document. The password is invalid.";
        private const string CancelledMessage = "Document loading has been cancelled";

        private int m_pageCount;
        private double m_pageSizeMultiplier = 1;
        private double m_deviceDensity = 1;
        private byte[]? m_documentBytes;
        private string? m_password;
        private FlattenOptions? m_flattenOptions;
        private Task? m_annotationsLoadingTask;
        private Task? m_formFieldLoadingTask;
        private CancellationTokenSource? m_annotationsCancellation;

        #endregion

        #region Events

        public event PropertyChangedEventHandler? PropertyChanged;

        internal event EventHandler<DocumentLoadedEventArgs>? DocumentLoadingCompleted;

        internal event EventHandler<DocumentLoadFailedEventArgs>? DocumentLoadingFailed;

        internal event EventHandler<PasswordRequestedEventArgs>? PasswordRequested;

        internal event EventHandler? PasswordVerified;

        internal event EventHandler? AnnotationsLoadingCompleted;

        /// <summary>
        /// Raised with the reason when a page cache manager is created for the document.
        /// </summary>
        internal event EventHandler<string>? PdfPageCacheMangerAssigned;

        #endregion

        #region Properties

        internal PdfLoadedDocument? LoadedDocument { get; private set; }

        /// <summary>
        /// Held while the loaded document is swapped for another and while it is written, so a save never writes a
        /// document that a reload has just closed.
        /// </summary>
        internal object DocumentLock { get; } = new object();

        internal int PageCount
        {
            get => m_pageCount;
            private set
            {
                if (m_pageCount != value)
                {
                    m_pageCount = value;
                    OnPropertyChanged(nameof(PageCount));
                }
            }
        }

        /// <summary>
        /// Factor from PDF points to unzoomed view units (the device density on a device).
        /// </summary>
        internal double PageSizeMultiplier
        {
            get => m_pageSizeMultiplier;
            set
            {
                if (m_pageSizeMultiplier != value && value > 0)
                {
                    m_pageSizeMultiplier = value;
                    if (LoadedDocument != null)
                    {
                        UpdatePagesBounds();
                    }
                    OnPropertyChanged(nameof(PageSizeMultiplier));
                }
            }
        }

        internal double DeviceDensity
        {
            get => m_deviceDensity;
            set
            {
                m_deviceDensity = value;
                PageContentManager.DeviceDensity = value;
            }
        }

        /// <summary>
        /// Unzoomed bounds of each page (by page index) in the continuous layout.
        /// </summary>
        internal Dictionary<int, Rect>? PagesBoundsInfo { get; private set; }

        internal double MaxPageWidth { get; private set; }

        internal int CurrentPageNumber { get; set; } = 1;

        internal PdfPageContentManager PageContentManager { get; } = new PdfPageContentManager();

        internal PdfPageCacheManager? PdfPageCacheManager { get; private set; }

        internal AnnotationsLoader? annotationsLoader;

        internal bool IsLoadingInProgress { get; set; }

        internal CancellationTokenSource? CancellationTokenSource { get; set; }

        #endregion

        #region Loading

        /// <summary>
        /// Opens the document at a file path or file URI.
        /// </summary>
        internal bool Load(string? path, out bool incorrectPassword, CancellationTokenSource? cancellationTokenSource, string? password = null, FlattenOptions? flattenOptions = FlattenOptions.None)
        {
            incorrectPassword = false;
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            if (Uri.TryCreate(path, UriKind.Absolute, out Uri? uri) && uri.IsFile)
            {
                path = uri.LocalPath;
            }

            if (!File.Exists(path))
            {
                RaiseLoadFailed(new FileNotFoundException("The file was not found.", path), "The file was not found.");
                return false;
            }

            using FileStream stream = File.OpenRead(path);
            return Load(stream, out incorrectPassword, cancellationTokenSource, password, flattenOptions);
        }

        /// <summary>
        /// Opens the document in a stream. Returns false and raises DocumentLoadingFailed when the
        /// stream is not a readable PDF; a missing or wrong password raises PasswordRequested or
        /// DocumentLoadingFailed and sets incorrectPassword.
        /// </summary>
        internal bool Load(Stream? stream, out bool incorrectPassword, CancellationTokenSource? cancellationTokenSource, string? password = null, FlattenOptions? flattenOptions = FlattenOptions.None)
        {
            incorrectPassword = false;
            if (stream == null)
            {
                return false;
            }

            IsLoadingInProgress = true;
            try
            {
                byte[] bytes = ReadAll(stream);
                lock (DocumentLock)
                {
                    return Open(bytes, stream, password, flattenOptions, cancellationTokenSource ?? CancellationTokenSource, out incorrectPassword);
                }
            }
            finally
            {
                IsLoadingInProgress = false;
            }
        }

        internal void LoadNewDocument(Stream documentStream, string? password, FlattenOptions? flattenOptions)
        {
            Load(documentStream, out _, CancellationTokenSource, password, flattenOptions);
        }

        internal void LoadNewDocument(byte[] documentBytes, string? password, FlattenOptions? flattenOptions)
        {
            Load(new MemoryStream(documentBytes), out _, CancellationTokenSource, password, flattenOptions);
        }

        /// <summary>
        /// Opens the document again as it now stands: the live document, with its annotations, form values and
        /// redactions, is written and read back.
        /// </summary>
        internal void ReloadDocument()
        {
            lock (DocumentLock)
            {
                if (LoadedDocument != null && annotationsLoader != null)
                {
                    using var live = new MemoryStream();
                    annotationsLoader.Save(live);
                    m_documentBytes = live.ToArray();
                }

                if (m_documentBytes != null)
                {
                    byte[] bytes = m_documentBytes;
                    Load(new MemoryStream(bytes), out _, CancellationTokenSource, m_password, m_flattenOptions);
                }
            }
        }

        private bool Open(byte[] bytes, Stream source, string? password, FlattenOptions? flattenOptions, CancellationTokenSource? cancellationTokenSource, out bool incorrectPassword)
        {
            incorrectPassword = false;
            UnloadCurrentDocument();
            PdfLoadedDocument document;
            try
            {
                document = new PdfLoadedDocument(bytes, password);
            }
            catch (Syncfusion.Pdf.PdfInvalidPasswordException e)
            {
                incorrectPassword = true;
                if (string.IsNullOrEmpty(password))
                {
                    var args = new PasswordRequestedEventArgs { DocumentSource = source, Exception = e };
                    PasswordRequested?.Invoke(this, args);
                }
                else
                {
                    RaiseLoadFailed(e, InvalidPasswordMessage);
                }

                return false;
            }
            catch (Exception e)
            {
                RaiseLoadFailed(e, e.Message);
                return false;
            }

            if (cancellationTokenSource != null && cancellationTokenSource.IsCancellationRequested)
            {
                document.Dispose();
                RaiseLoadFailed(new OperationCanceledException(CancelledMessage), CancelledMessage);
                return false;
            }

            if (!string.IsNullOrEmpty(password))
            {
                PasswordVerified?.Invoke(this, EventArgs.Empty);
            }

            // Made before the document is set: a page view added as soon as the document is set draws it.
            PageContentManager.CreateNewPageContentProvider(this, new MemoryStream(bytes), password);
            LoadedDocument = document;
            m_documentBytes = bytes;
            m_password = password;
            m_flattenOptions = flattenOptions;
            CurrentPageNumber = 1;
            UpdatePagesBounds();
            PageCount = document.PageCount;

            Size size = GetDocumentSize();
            // Started before the views hear of the load: a page view laid out at once (inline, on the UI thread) waits for them.
            StartAnnotationsLoading(document);
            DocumentLoadingCompleted?.Invoke(this, new DocumentLoadedEventArgs(size.Width, size.Height, document.PageCount));
            return true;
        }

        private void StartAnnotationsLoading(PdfLoadedDocument document)
        {
            m_annotationsCancellation = new CancellationTokenSource();
            CancellationToken token = m_annotationsCancellation.Token;
            AnnotationsLoader? loader = annotationsLoader;
            m_formFieldLoadingTask = Task.Run(() =>
            {
                // Reading the form here keeps the fields ready before the views ask for them.
                loader?.LoadFormFields(document, PageSizeMultiplier, token);
            }, token);
            m_annotationsLoadingTask = Task.Run(() =>
            {
                // Annotations are read after the form fields: reading the viewer's annotations cancels the token.
                WaitForFormFieldLoading();
                for (int i = 0; i < document.PageCount && !token.IsCancellationRequested; i++)
                {
                    _ = document.Pages[i].Annotations;
                }

                if (!token.IsCancellationRequested)
                {
                    loader?.LoadDocumentAnnotations(document, PageSizeMultiplier, token);
                    AnnotationsLoadingCompleted?.Invoke(this, EventArgs.Empty);
                }
            }, token);
        }

        private void RaiseLoadFailed(Exception e, string message)
        {
            var args = new DocumentLoadFailedEventArgs();
            args.SetData(e, message);
            DocumentLoadingFailed?.Invoke(this, args);
        }

        private static byte[] ReadAll(Stream stream)
        {
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }

            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }

        #endregion

        #region Pages

        /// <summary>
        /// Lays the pages out one below the other, centred on the widest page, with PageGap between
        /// them; bounds are page points times PageSizeMultiplier.
        /// </summary>
        private void UpdatePagesBounds()
        {
            if (LoadedDocument == null)
            {
                return;
            }

            var bounds = new Dictionary<int, Rect>();
            double maxWidth = 0;
            var sizes = new List<Size>();
            for (int i = 0; i < LoadedDocument.PageCount; i++)
            {
                var pageSize = LoadedDocument.Pages[i].Size;
                var size = new Size(pageSize.Width * PageSizeMultiplier, pageSize.Height * PageSizeMultiplier);
                sizes.Add(size);
                maxWidth = Math.Max(maxWidth, size.Width);
            }

            double top = 0;
            for (int i = 0; i < sizes.Count; i++)
            {
                bounds[i] = new Rect((maxWidth - sizes[i].Width) / 2, top, sizes[i].Width, sizes[i].Height);
                top += sizes[i].Height + PageGap;
            }

            MaxPageWidth = maxWidth;
            PagesBoundsInfo = bounds;
        }

        /// <summary>
        /// The unzoomed size of the whole continuous layout.
        /// </summary>
        internal Size GetDocumentSize()
        {
            if (PagesBoundsInfo == null || PagesBoundsInfo.Count == 0)
            {
                return Size.Zero;
            }

            Rect last = PagesBoundsInfo[PagesBoundsInfo.Count - 1];
            return new Size(MaxPageWidth, last.Bottom);
        }

        /// <summary>
        /// Converts a rectangle in view units back to PDF page points.
        /// </summary>
        /// <summary>
        /// Scales a rectangle by the given factor, for example 1 / PageSizeMultiplier to get PDF page points.
        /// </summary>
        internal RectangleF GetFactoredRectangle(RectangleF rectangle, float factor)
        {
            return new RectangleF(rectangle.X * factor, rectangle.Y * factor, rectangle.Width * factor, rectangle.Height * factor);
        }

        internal RectangleF GetFactoredRectangle(RectangleF rectangle)
        {
            float factor = (float)PageSizeMultiplier;
            return new RectangleF(rectangle.X / factor, rectangle.Y / factor, rectangle.Width / factor, rectangle.Height / factor);
        }

        /// <summary>
        /// Converts a rectangle in PDF page points (from the page's top-left corner) to unzoomed
        /// client units on that page.
        /// </summary>
        internal Rect ConvertPdfPageRectToClientPageRect(RectangleF bound, int pageIndex)
        {
            double factor = PageSizeMultiplier;
            return new Rect(bound.X * factor, bound.Y * factor, bound.Width * factor, bound.Height * factor);
        }

        internal void InitializePdfPageCacheManager()
        {
            if (PdfPageCacheManager == null)
            {
                PdfPageCacheManager = new PdfPageCacheManager();
                PdfPageCacheManager.SetContentManager(PageContentManager);
                PdfPageCacheMangerAssigned?.Invoke(this, nameof(InitializePdfPageCacheManager));
            }
        }

        #endregion

        #region Annotations

        /// <summary>
        /// Waits until the annotations are read; a cancelled or failed load leaves them as far as they were read.
        /// </summary>
        internal void WaitForAnnotationLoading()
        {
            WaitFor(m_annotationsLoadingTask);
        }

        /// <summary>
        /// Waits until the form is read; a cancelled or failed read leaves the form unread until it is asked for.
        /// </summary>
        internal void WaitForFormFieldLoading()
        {
            WaitFor(m_formFieldLoadingTask);
        }

        /// <summary>
        /// Waits for a loading task without running it on this thread: its end raises events that read the
        /// annotations on the UI thread, which would then wait for the task running beneath them.
        /// </summary>
        private static void WaitFor(Task? task)
        {
            ((IAsyncResult?)task)?.AsyncWaitHandle.WaitOne();
        }

        internal void CancelAnnotationsLoadingTask(bool wait)
        {
            m_annotationsCancellation?.Cancel();
            if (wait)
            {
                WaitForAnnotationLoading();
            }
        }

        #endregion

        #region Unloading

        internal void UnloadCurrentDocument()
        {
            lock (DocumentLock)
            {
                CancelAnnotationsLoadingTask(true);
                PdfPageCacheManager?.Unload();
                PageContentManager.DestroyCurrentPageContentProvider();
                LoadedDocument?.Dispose();
                LoadedDocument = null;
                PagesBoundsInfo = null;
                MaxPageWidth = 0;
                PageCount = 0;
            }
        }

        public void Dispose()
        {
            UnloadCurrentDocument();
            PdfPageCacheManager?.Dispose();
            PdfPageCacheManager = null;
            m_documentBytes = null;
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}

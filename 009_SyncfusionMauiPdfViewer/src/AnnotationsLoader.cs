/*
 * Converts a loaded PDF's annotations into the viewer's annotation objects and keeps the shared
 * list the viewer shows. LoadDocumentAnnotations walks every page, lets CreateAnnotation build a
 * viewer annotation for each kind it knows, copies shared values through ApplyCommonValues, and
 * then swaps the whole list in one locked step while recording which document annotation each came
 * from. SetDocumentManager links the loader and the document manager both ways, and
 * AddToAnnotationsList waits on that manager before adding. Every change to the list and the
 * bookkeeping collections happens under one lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;
using PdfColor = Syncfusion.Pdf.Graphics.PdfColor;
using PdfRectangle = Syncfusion.Drawing.RectangleF;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Holds the viewer's annotations: reads the ones a document already has into the viewer's
    /// annotation types, keeps the list as annotations are added and removed, and writes them back
    /// into the document when it is saved.
    /// </summary>
    internal sealed partial class AnnotationsLoader : IDisposable
    {
        #region Fields

        /// <summary>
        /// Taken by loading, adding, removing and disposing before any of them touch the list or
        /// the bookkeeping collections.
        /// </summary>
        private readonly object m_annotationsLock = new object();
        /// <summary>
        /// Null until SetDocumentManager runs; while null, AddToAnnotationsList adds without
        /// waiting.
        /// </summary>
        private PdfDocumentManager? m_documentManager;

        /// <summary>
        /// The document annotation each viewer annotation was read from, so saving edits it in place.
        /// </summary>
        private readonly Dictionary<Annotation, PdfAnnotation> m_loadedAnnotations = new Dictionary<Annotation, PdfAnnotation>();

        /// <summary>
        /// Document annotations whose viewer annotation was removed; they are taken off their pages on save.
        /// </summary>
        private readonly List<PdfAnnotation> m_removedAnnotations = new List<PdfAnnotation>();

        #endregion

        #region Properties

        /// <summary>
        /// The annotations of the loaded document, in page order.
        /// </summary>
        internal ObservableCollection<Annotation> Annotations { get; } = new ObservableCollection<Annotation>();

        internal AnnotationSettings? Settings { get; set; }

        #endregion

        #region Document

        internal void SetDocumentManager(PdfDocumentManager documentManager)
        {
            m_documentManager = documentManager;
            // The manager keeps a back reference to this loader.
            documentManager.annotationsLoader = this;
        }

        /// <summary>
        /// Reads every page's annotations into viewer annotations. Kinds the viewer has no type for
        /// stay in the document untouched.
        /// </summary>
        internal void LoadDocumentAnnotations(PdfLoadedDocument document, double pageSizeMultiplier, CancellationToken token)
        {
            // Pairs are gathered locally so the shared list is touched only once, under the lock,
            // after every page is read.
            var loaded = new List<(Annotation annotation, PdfAnnotation source)>();
            for (int pageIndex = 0; pageIndex < document.PageCount; pageIndex++)
            {
                // Checked once per page, so a cancel takes effect at the next page boundary.
                if (token.IsCancellationRequested)
                {
                    // Returning here leaves Annotations and the bookkeeping exactly as they were
                    // before the call; the partly built list is dropped.
                    return;
                }

                foreach (PdfAnnotation pdfAnnotation in document.Pages[pageIndex].Annotations)
                {
                    // Null means the kind has no viewer type; such an annotation is neither listed
                    // nor recorded.
                    Annotation? annotation = CreateAnnotation(pdfAnnotation, pageIndex);
                    if (annotation != null)
                    {
                        ApplyCommonValues(annotation, pdfAnnotation);
                        loaded.Add((annotation, pdfAnnotation));
                    }
                }
            }

            lock (m_annotationsLock)
            {
                // Clearing first makes loading a full replacement: annotations added earlier and
                // removals pending from a previous document are forgotten.
                Annotations.Clear();
                m_loadedAnnotations.Clear();
                m_removedAnnotations.Clear();
                m_removedSources.Clear();
                foreach (var (annotation, source) in loaded)
                {
                    // The indexer overwrites a repeated key instead of throwing as Add would.
                    m_loadedAnnotations[annotation] = source;
                    Annotations.Add(annotation);
                    // Each annotation's change events are forwarded through the loader's own
                    // events, so listeners subscribe once to the loader rather than to every
                    // annotation.
                    annotation.PropertyChanging += (sender, e) => AnnotationPropertyChanging?.Invoke(sender, e);
                    annotation.PropertyChanged += (sender, e) => AnnotationPropertyChanged?.Invoke(sender, e);
                }
            }
        }

        /// <summary>
        /// Copies X, Y, width and height unchanged; unlike the point conversions, no y flip happens
        /// here.
        /// </summary>
        private static RectF ToRectF(PdfRectangle r) => new RectF(r.X, r.Y, r.Width, r.Height);

        private static Annotation? CreateAnnotation(PdfAnnotation source, int pageIndex)
        {
            // Viewer annotations use one-based page numbers: page index 0 becomes page 1.
            int pageNumber = pageIndex + 1;
            RectF bounds = ToRectF(source.Bounds);
            switch (source)
            {
                // Square and rectangle both map to SquareAnnotation, as circle and ellipse map to
                // CircleAnnotation; only the border width is carried over besides bounds and page.
                case PdfLoadedSquareAnnotation or PdfLoadedRectangleAnnotation:
                    var square = new SquareAnnotation(bounds, pageNumber);
                    square.BorderWidth = source.Border.Width;
                    return square;
                case PdfLoadedCircleAnnotation or PdfLoadedEllipseAnnotation:
                    var circle = new CircleAnnotation(bounds, pageNumber);
                    circle.BorderWidth = source.Border.Width;
                    return circle;
                // Only a line with exactly four values (x1, y1, x2, y2) is read; any other length
                // falls through to default and yields null.
                case PdfLoadedLineAnnotation line when line.LinePoints.Length == 4:
                    float pageHeight = source.Page.Size.Height;
                    // Each y is flipped against the page height: on a 792-high page, y 100 becomes
                    // 692.
                    float[] points = { line.LinePoints[0], pageHeight - line.LinePoints[1], line.LinePoints[2], pageHeight - line.LinePoints[3] };
                    // Only an open-arrow end survives; every other end style becomes None.
                    var ending = line.EndLineStyle == PdfLineEndingStyle.OpenArrow ? LineEndingStyle.Open : LineEndingStyle.None;
                    return new LineAnnotation(points, pageNumber, bounds, ending) { BorderWidth = source.Border.Width };
                case PdfLoadedInkAnnotation ink:
                    // The border width is truncated to int, so 2.7 becomes 2.
                    return new InkAnnotation((int)ink.Border.Width, ink.InkPointsCollection, pageNumber, source.Page.Size.Height);
                case PdfLoadedPolygonAnnotation polygon:
                    return new PolygonAnnotation(ToPoints(polygon.PolygonPoints, source.Page.Size.Height), pageNumber, source.Border.Width);
                case PdfLoadedPolyLineAnnotation polyline:
                    return new PolylineAnnotation(ToPoints(polyline.PolylinePoints, source.Page.Size.Height), pageNumber, source.Border.Width);
                // Markups are split by type; a markup type other than these four matches no case
                // and yields null.
                case PdfLoadedTextMarkupAnnotation markup when markup.TextMarkupAnnotationType == PdfTextMarkupAnnotationType.Highlight:
                    return new HighlightAnnotation(pageNumber, markup.BoundsCollection.Select(ToRectF).ToList(), bounds);
                case PdfLoadedTextMarkupAnnotation markup when markup.TextMarkupAnnotationType == PdfTextMarkupAnnotationType.Squiggly:
                    return new SquigglyAnnotation(pageNumber, markup.BoundsCollection.Select(ToRectF).ToList(), bounds);
                case PdfLoadedTextMarkupAnnotation markup when markup.TextMarkupAnnotationType == PdfTextMarkupAnnotationType.Underline:
                    return new UnderlineAnnotation(pageNumber, markup.BoundsCollection.Select(ToRectF).ToList(), bounds);
                case PdfLoadedTextMarkupAnnotation markup when markup.TextMarkupAnnotationType == PdfTextMarkupAnnotationType.StrikeOut:
                    return new StrikeOutAnnotation(pageNumber, markup.BoundsCollection.Select(ToRectF).ToList(), bounds);
                case PdfLoadedPopupAnnotation note:
                    // The icon value is cast straight across, and the note is placed at the
                    // bounds' X, Y point.
                    return new StickyNoteAnnotation((StickyNoteIcon)note.Icon, note.Text, pageNumber, new Point(bounds.X, bounds.Y));
                case PdfLoadedRubberStampAnnotation stamp:
                    return new StampAnnotation(bounds, pageNumber, stamp);
                case PdfLoadedFreeTextAnnotation freeText:
                    var text = new FreeTextAnnotation(freeText.Text, pageNumber, bounds);
                    text.SetTextSize(freeText.Font.Size);
                    text.SetBorderThickness(freeText.BorderWidth);
                    text.SetBorderColor(ToColor(freeText.BorderColor));
                    return text;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Turns PDF x, y pairs (bottom-left origin) into points from the page's top-left corner.
        /// </summary>
        private static List<PointF> ToPoints(int[] values, float pageHeight)
        {
            var points = new List<PointF>();
            // The i + 1 bound drops a trailing odd value: {10, 20, 30} on a 792-high page gives
            // one point (10, 772).
            for (int i = 0; i + 1 < values.Length; i += 2)
            {
                points.Add(new PointF(values[i], pageHeight - values[i + 1]));
            }
            return points;
        }

        /// <summary>
        /// Channels, alpha included, are copied one to one.
        /// </summary>
        private static Color ToColor(PdfColor color) => Color.FromRgba(color.R, color.G, color.B, color.A);

        private static void ApplyCommonValues(Annotation annotation, PdfAnnotation source)
        {
            // A free text's text colour is its markup colour; its /C colour is the fill.
            var freeText = source as PdfLoadedFreeTextAnnotation;
            PdfColor color = freeText?.TextMarkupColor ?? source.Color;
            PdfColor fill = freeText?.Color ?? source.InnerColor;
            // An empty colour leaves the annotation's own default in place rather than overwriting
            // it.
            if (!color.IsEmpty)
            {
                annotation.SetColor(ToColor(color));
            }

            if (!fill.IsEmpty)
            {
                annotation.SetFillColor(ToColor(fill));
            }

            annotation.SetOpacity(source.Opacity);
            annotation.SetName(source.Name);
            annotation.SetPdfText(source.Text);
            annotation.Author = source.Author;
            annotation.SetModifiedDate(source.ModifiedDate);
            // Locked and hidden are the only flags read; other annotation flags are ignored.
            annotation.SetIsLocked(source.AnnotationFlags.HasFlag(PdfAnnotationFlags.Locked));
            annotation.Hidden = source.AnnotationFlags.HasFlag(PdfAnnotationFlags.Hidden);
            // Comments are appended, not replaced, so this must run only once per newly built
            // annotation.
            foreach (var comment in source.Comments)
            {
                annotation.Comments.Add(new Comment { Author = comment.Author, Text = comment.Text, ModifiedDate = comment.ModifiedDate });
            }
        }

        #endregion

        #region Annotation list

        internal void AddToAnnotationsList(Annotation annotation)
        {
            // The document's own annotations are read first: reading them replaces the list.
            m_documentManager?.WaitForAnnotationLoading();
            // The Contains check makes adding the same annotation twice a no-op.
            lock (m_annotationsLock)
            {
                if (!Annotations.Contains(annotation))
                {
                    Annotations.Add(annotation);
                }
            }
        }

        internal void RemoveFromAnnotationsList(Annotation annotation)
        {
            lock (m_annotationsLock)
            {
                // Removing an annotation that is not in the list changes nothing here, yet the
                // bookkeeping call below still runs.
                Annotations.Remove(annotation);
            }

            // Runs outside the lock, after the list no longer holds the annotation.
            UpdateRemovedAnnotationCollection(annotation, true);
        }

        #endregion


        /// <summary>
        /// Empties the list and both bookkeeping collections under the lock; the document manager
        /// reference is kept.
        /// </summary>
        public void Dispose()
        {
            lock (m_annotationsLock)
            {
                Annotations.Clear();
                m_loadedAnnotations.Clear();
                m_removedAnnotations.Clear();
            }
        }
    }
}

/*
 * Keeps the list of pending redaction marks for the loaded document and burns them into it on
 * request. Canvases and commands report marks through the OnRedactionMark methods, which update
 * the list where needed and re-raise the events. ApplyRedactionAsync walks the marks in order and
 * builds one library redaction per text rectangle or, when a mark has none, one for its bounds,
 * each with optional overlay text. It finishes with a single Redact call over the document.
 * AttachDocumentManager must be called first, or applying does nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using Microsoft.Maui.Graphics;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Redaction;
using PdfRectangle = Syncfusion.Drawing.RectangleF;
using PdfColor = Syncfusion.Pdf.Graphics.PdfColor;

namespace Syncfusion.Maui.PdfViewer
{
    #region RedactionManager

    internal sealed class RedactionManager
    {
        #region Redaction parameters
        private RedactionMode redactionMode;

        /// <summary>
        /// Set by AttachDocumentManager; ApplyRedactionAsync reads the loaded document through it.
        /// </summary>
        internal PdfDocumentManager m_documentManager;

        internal ObservableCollection<RedactionMark> RedactionMarks
        {
            get => redactionMarks;
        }

        private ObservableCollection<RedactionMark> redactionMarks = new();

        internal RedactionSettings RedactionSettings = new RedactionSettings();

        internal event EventHandler RedactionModeChanged;

        internal event EventHandler<RedactionEventArgs> RedactionMarkAdded;

        internal event EventHandler<RedactionEventArgs> RedactionMarkRemoved;

        internal event EventHandler<RedactionEventArgs> RedactionMarkSelected;

        internal event EventHandler<RedactionEventArgs> RedactionMarkDeselected;

        internal event EventHandler<RedactionAppliedEventArgs> RedactionApplied;

        internal RedactionMode RedactionMode
        {
            get => redactionMode;
            set
            {
                // Assigning the current mode again is ignored, so RedactionModeChanged fires only
                // on a real change.
                if (value == redactionMode)
                {
                    return;
                }

                redactionMode = value;
                RedactionModeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal void OnRedactionMarkAdded(RedactionEventArgs args)
        {
            if (RedactionMarks is null || args.RedactionMark is null)
            {
                return;
            }

            // A mark counts as a duplicate when it is the same instance, or when an existing mark
            // is on the same page with equal bounds; such a mark is not added a second time.
            bool IsAlreadyAdded = false;
            for (int i = 0; i < RedactionMarks.Count; i++)
            {
                if ((RedactionMarks[i].PageNumber == args.RedactionMark.PageNumber && RedactionMarks[i].Bounds == args.RedactionMark.Bounds) || RedactionMarks[i] == args.RedactionMark)
                {
                    IsAlreadyAdded = true;
                }
            }

            if (!IsAlreadyAdded)
            {
                RedactionMarks.Add(args.RedactionMark);
            }
            // Raised even for a duplicate, so listeners hear every add request, not only changes
            // to the list.
            RedactionMarkAdded?.Invoke(this, args);
        }

        internal void OnRedactionMarkRemoved(RedactionEventArgs args)
        {
            if (RedactionMarks is null || args.RedactionMark is null)
            {
                return;
            }
            // Only notifies listeners; this method does not take the mark out of RedactionMarks.
            RedactionMarkRemoved?.Invoke(this, args);
        }

        internal void OnRedactionMarkDeselected(RedactionEventArgs args)
        {
            RedactionMarkDeselected?.Invoke(this, args);
        }

        internal void OnRedactionMarkSelected(RedactionEventArgs args)
        {
            RedactionMarkSelected?.Invoke(this, args);
        }

        /// <summary>
        /// Tiles the text from the top-left corner across a width by height area, row by row, with
        /// spacingX between copies and no gap between rows; the last row and column may run past
        /// the area.
        /// </summary>
        private void DrawRepeatedOverlayText(
  Syncfusion.Pdf.Graphics.PdfGraphics graphics,
  string text,
  Syncfusion.Pdf.Graphics.PdfFont font,
  Syncfusion.Pdf.Graphics.PdfBrush brush,
  float width,
  float height,
  float spacingX = 6f) // default small gap
        {
            if (string.IsNullOrEmpty(text) || graphics == null || font == null || brush == null)
                return;

            // Measure text size
            var size = font.MeasureString(text);
            float textWidth = (float)size.Width;
            float textHeight = (float)size.Height;

            // Example: text measuring 30 by 12 with the default gap of 6, in a 100 by 30 area,
            // gives x of 0, 36 and 72 and y of 0, 12 and 24, for nine copies.
            float stepX = textWidth + spacingX;
            float stepY = textHeight;

            for (float y = 0f; y < height; y += stepY)
            {
                for (float x = 0f; x < width; x += stepX)
                {
                    graphics.DrawString(text, font, brush, new Syncfusion.Drawing.PointF(x, y));
                }
            }
        }

        internal void ApplyRedactionAsync(System.Threading.CancellationToken cancellationToken)
        {
            // Without marks or a loaded document nothing happens, and RedactionApplied is not
            // raised.
            if (RedactionMarks.Count == 0 || m_documentManager is null || m_documentManager?.LoadedDocument is null)
            {
                return;
            }
            var document = m_documentManager.LoadedDocument;
            foreach (var redactionMark in RedactionMarks)
            {
                // Cancellation stops before Redact is called, so RedactionApplied is not raised
                // for this run.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                // Page numbers are 1-based, so page 3 maps to index 2 of the document's pages.
                int pageIndex = redactionMark.PageNumber - 1;
                // Get the page

                if (document.Pages[pageIndex] is PdfLoadedPage loadedDocumentPage)
                {
                    PdfRedaction? redaction;
                    Syncfusion.Pdf.Graphics.PdfFont? overlayFont = null;
                    Syncfusion.Pdf.Graphics.PdfBrush? overlayBrush = null;

                    // The brush and font are built once per mark and shared by all its rectangles;
                    // without overlay text both stay null and no text is drawn.
                    if (redactionMark.IsOverlay && !string.IsNullOrEmpty(redactionMark.OverlayText))
                    {
                        overlayBrush = new Syncfusion.Pdf.Graphics.PdfSolidBrush(ConversionUtil.ToSfColor(redactionMark.FontColor));
                        overlayFont = new Syncfusion.Pdf.Graphics.PdfStandardFont(redactionMark.PdfFontFamily, (float)redactionMark.FontSize);
                    }

                    // Text selections redact each of their line rectangles separately, and the
                    // mark's Bounds are not used on this path.
                    if (redactionMark.TextBoundsCollection is not null && redactionMark.TextBoundsCollection.Count > 0)
                    {
                        foreach (var textmark in redactionMark.TextBoundsCollection)
                        {
                            // Empty rectangles are skipped and produce no redaction.
                            if (textmark.IsEmpty)
                            {
                                continue;
                            }
                            PdfRectangle redactionRect = new PdfRectangle(textmark.X, textmark.Y, textmark.Width, textmark.Height);

                            redaction = new PdfRedaction(redactionRect) { FillColor = ConversionUtil.ToSfColor(redactionMark.FillColor) };

                            if (redactionMark.IsOverlay && overlayFont != null && overlayBrush != null && !string.IsNullOrEmpty(redactionMark.OverlayText))
                            {
                                if (redactionMark.IsRepeat)
                                {
                                    DrawRepeatedOverlayText(redaction.Appearance.Graphics, redactionMark.OverlayText, overlayFont, overlayBrush, redactionRect.Width, redactionRect.Height);
                                }
                                else
                                {
                                    // On this path, single overlay text is placed at the top-left
                                    // point; the bounds path below draws it into a rectangle the
                                    // size of the area instead.
                                    redaction.Appearance.Graphics.DrawString(redactionMark.OverlayText, overlayFont!, overlayBrush!, new Syncfusion.Drawing.PointF(0, 0));

                                }
                            }
                            PdfRedactionExtension.AddRedaction(loadedDocumentPage, redaction);
                        }
                        redaction = null;
                        overlayFont = null;
                        overlayBrush = null;
                        // Skips the bounds-based redaction for this mark.
                        continue;
                    }

                    // Area marks are redacted by their whole Bounds, using the same fill and
                    // overlay rules as text rectangles.
                    PdfRectangle redactionBounds = new PdfRectangle(redactionMark.Bounds.X, redactionMark.Bounds.Y, redactionMark.Bounds.Width, redactionMark.Bounds.Height);

                    redaction = new PdfRedaction(redactionBounds) { FillColor = ConversionUtil.ToSfColor(redactionMark.FillColor) };

                    if (redactionMark.IsOverlay && overlayFont != null && overlayBrush != null && !string.IsNullOrEmpty(redactionMark.OverlayText))
                    {
                        if (redactionMark.IsRepeat)
                        {
                            DrawRepeatedOverlayText(redaction.Appearance.Graphics, redactionMark.OverlayText, overlayFont, overlayBrush, redactionBounds.Width, redactionBounds.Height);
                        }
                        else
                        {
                            redaction.Appearance.Graphics.DrawString(redactionMark.OverlayText, overlayFont!, overlayBrush!, new PdfRectangle(0, 0, redactionBounds.Width, redactionBounds.Height));
                        }
                    }
                    PdfRedactionExtension.AddRedaction(loadedDocumentPage, redaction);
                    redaction = null;
                    overlayFont = null;
                    overlayBrush = null;
                }
            }

            // Runs once, after all marks are queued on their pages; the results go out through
            // RedactionApplied.
            var redactionResults = PdfRedactionExtension.Redact(document);

            RedactionApplied?.Invoke(this, new RedactionAppliedEventArgs(redactionResults));
        }


        /// <summary>
        /// Attaches the document manager instance to the redaction manager.
        /// This allows the redaction manager to access and manipulate the document loaded in the manager.
        /// </summary>
        /// <param name="pm">An instance of <see cref="PdfDocumentManager"/> containing the loaded document.</param>
        internal void AttachDocumentManager(PdfDocumentManager pm)
        {
            m_documentManager = pm;
        }

        #endregion
    }

    #endregion
}

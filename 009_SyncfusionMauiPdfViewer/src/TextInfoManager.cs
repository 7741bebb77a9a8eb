using System.Collections.Concurrent;
using System.Text;
using Syncfusion.Pdf.Parsing;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Holds the text of the pages (each character with its bounds) and the current text selection. Bounds
    /// "in pixels" are page points times the document's page size multiplier, the space the page views lay out in.
    /// A selection runs from an anchor character (where the pointer went down) to the character nearest the
    /// pointer, on one page at a time.
    /// </summary>
    internal sealed class TextInfoManager
    {
        #region Fields

        private PdfDocumentManager? m_documentManager;

        private readonly ConcurrentDictionary<int, IReadOnlyList<TextGlyph>> m_textCache = new ConcurrentDictionary<int, IReadOnlyList<TextGlyph>>();

        private readonly ConcurrentDictionary<int, CancellationTokenSource> m_extractTasks = new ConcurrentDictionary<int, CancellationTokenSource>();

        private int m_anchorPageNumber;

        private int m_anchorIndex = -1;

        private int m_startIndex = -1;

        private int m_endIndex = -1;

        #endregion

        #region Events

        /// <summary>
        /// Raised when a selection gesture ends with text selected.
        /// </summary>
        internal event EventHandler? SelectionChanged;

        /// <summary>
        /// Raised each time the selected range changes, so the page shows the new highlights.
        /// </summary>
        internal event EventHandler? SelectionInfoChanged;

        /// <summary>
        /// Raised when a selection is cleared.
        /// </summary>
        internal event EventHandler? SelectionClearRequested;

        /// <summary>
        /// Raised when a word is selected by a long press or double tap.
        /// </summary>
        internal event EventHandler? WordSelected;

        /// <summary>
        /// Raised when the selection menu asks to mark the selected text.
        /// </summary>
        internal event EventHandler<TextMarkupRequestedEventArgs>? TextMarkupRequested;

        #endregion

        #region Properties

        internal TextSelectionSettings? Settings { get; set; }

        internal bool EnableTextSelection { get; set; } = true;

        /// <summary>
        /// One-based number of the page holding the selection; 0 when nothing is selected.
        /// </summary>
        internal int CurrentSelectionPageNumber { get; private set; }

        internal StringBuilder SelectedText { get; } = new StringBuilder();

        /// <summary>
        /// One rectangle per selected line, in pixels.
        /// </summary>
        internal List<Rect> SelectedTextLineBoundsInPixels { get; } = new List<Rect>();

        /// <summary>
        /// One rectangle per selected line, in page points.
        /// </summary>
        internal List<RectF> SelectionBounds { get; } = new List<RectF>();

        /// <summary>
        /// Bounds, in pixels, of the end of the selection that stays put while the pointer drags.
        /// </summary>
        internal Rect? StartCharacterBounds { get; set; }

        /// <summary>
        /// Whether the selection was made by touch and is adjusted with the two bubbles.
        /// </summary>
        internal bool IsSelectionBubbleBased { get; set; }

        internal FlowDirection Direction { get; private set; } = FlowDirection.LeftToRight;

        private double PageSizeMultiplier => this.m_documentManager != null ? this.m_documentManager.PageSizeMultiplier : AnnotationConstants.PageSizeMultiplier;

        #endregion

        #region Methods

        internal void AssignDocumentManager(PdfDocumentManager? documentManager)
        {
            this.m_documentManager = documentManager;
        }

        internal void UpdateDirection(FlowDirection direction)
        {
            this.Direction = direction;
        }

        /// <summary>
        /// Reads the page's characters in the background and keeps them until the page's cache is cleared.
        /// </summary>
        internal Task StoreTextAsync(int pageNumber)
        {
            if (this.m_textCache.ContainsKey(pageNumber))
            {
                return Task.CompletedTask;
            }

            var cancellation = new CancellationTokenSource();
            this.m_extractTasks[pageNumber] = cancellation;
            return Task.Run(
                () =>
                {
                    try
                    {
                        var glyphs = this.ExtractGlyphs(pageNumber);
                        if (glyphs != null && !cancellation.IsCancellationRequested)
                        {
                            this.m_textCache[pageNumber] = glyphs;
                        }
                    }
                    catch (Exception)
                    {
                        // A page whose text cannot be read offers nothing to select.
                    }
                    finally
                    {
                        this.m_extractTasks.TryRemove(new KeyValuePair<int, CancellationTokenSource>(pageNumber, cancellation));
                    }
                },
                cancellation.Token);
        }

        internal void CancelExtractTextProcess(int pageNumber)
        {
            if (this.m_extractTasks.TryRemove(pageNumber, out var cancellation))
            {
                cancellation.Cancel();
            }
        }

        internal void ClearTextCache(int pageNumber)
        {
            this.CancelExtractTextProcess(pageNumber);
            this.m_textCache.TryRemove(pageNumber, out _);
        }

        /// <summary>
        /// Records where the pointer went down: the character nearest to it anchors the next selection.
        /// </summary>
        internal void AsssignPageColumnsInfo(Point position, int pageNumber)
        {
            this.m_anchorPageNumber = pageNumber;
            this.m_anchorIndex = this.GetNearestGlyphIndex(pageNumber, position);
        }

        /// <summary>
        /// Moves one end of the selection (or, for <see cref="SelectionEnd.Both"/>, selects from the anchor)
        /// to the character nearest the position.
        /// </summary>
        internal void SelectText(int pageNumber, Point position, SelectionEnd selectionEnd)
        {
            int index = this.GetNearestGlyphIndex(pageNumber, position);
            if (index < 0)
            {
                return;
            }

            if (selectionEnd == SelectionEnd.Both || this.CurrentSelectionPageNumber != pageNumber)
            {
                int anchor = this.m_anchorPageNumber == pageNumber && this.m_anchorIndex >= 0 ? this.m_anchorIndex : index;
                this.m_startIndex = Math.Min(anchor, index);
                this.m_endIndex = Math.Max(anchor, index);
            }
            else if (selectionEnd == SelectionEnd.Start)
            {
                this.m_startIndex = index;
            }
            else
            {
                this.m_endIndex = index;
            }

            if (this.m_startIndex > this.m_endIndex)
            {
                (this.m_startIndex, this.m_endIndex) = (this.m_endIndex, this.m_startIndex);
            }

            this.UpdateSelection(pageNumber);
        }

        /// <summary>
        /// Makes the anchor the fixed end before the other end is dragged: for <see cref="SelectionEnd.End"/>
        /// the selection starts at the anchor, for <see cref="SelectionEnd.Start"/> it ends there.
        /// </summary>
        internal void SwapSelectionInfo(SelectionEnd selectionEnd)
        {
            if (this.m_anchorIndex < 0 || this.m_anchorPageNumber != this.CurrentSelectionPageNumber)
            {
                return;
            }

            if (selectionEnd == SelectionEnd.End)
            {
                this.m_startIndex = this.m_anchorIndex;
            }
            else if (selectionEnd == SelectionEnd.Start)
            {
                this.m_endIndex = this.m_anchorIndex;
            }
        }

        /// <summary>
        /// Selects the word under the position.
        /// </summary>
        internal void SelectWord(int pageNumber, Point position)
        {
            int index = this.GetNearestGlyphIndex(pageNumber, position);
            var glyphs = this.GetGlyphs(pageNumber);
            if (index < 0 || glyphs == null || string.IsNullOrWhiteSpace(glyphs[index].Text))
            {
                return;
            }

            int start = index;
            int end = index;
            while (start > 0 && glyphs[start - 1].LineIndex == glyphs[index].LineIndex && !string.IsNullOrWhiteSpace(glyphs[start - 1].Text))
            {
                start--;
            }

            while (end < glyphs.Count - 1 && glyphs[end + 1].LineIndex == glyphs[index].LineIndex && !string.IsNullOrWhiteSpace(glyphs[end + 1].Text))
            {
                end++;
            }

            this.m_anchorPageNumber = pageNumber;
            this.m_anchorIndex = start;
            this.m_startIndex = start;
            this.m_endIndex = end;
            this.UpdateSelection(pageNumber);
            this.WordSelected?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Tells listeners that a selection gesture ended with text selected.
        /// </summary>
        internal void InformSelectionChanged()
        {
            if (this.CurrentSelectionPageNumber != 0 && this.SelectedText.Length > 0)
            {
                this.SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal void RequestTextMarkup(string textMarkupType)
        {
            this.TextMarkupRequested?.Invoke(this, new TextMarkupRequestedEventArgs(textMarkupType));
        }

        /// <summary>
        /// The rectangle, in pixels, around all selected lines.
        /// </summary>
        internal Rect GetBoundingBox()
        {
            if (this.SelectedTextLineBoundsInPixels.Count == 0)
            {
                return Rect.Zero;
            }

            Rect box = this.SelectedTextLineBoundsInPixels[0];
            foreach (Rect line in this.SelectedTextLineBoundsInPixels)
            {
                box = box.Union(line);
            }

            return box;
        }

        internal void ClearSelectionInfo()
        {
            bool hadSelection = this.CurrentSelectionPageNumber != 0;
            this.CurrentSelectionPageNumber = 0;
            this.m_startIndex = -1;
            this.m_endIndex = -1;
            this.StartCharacterBounds = null;
            this.SelectedText.Clear();
            this.SelectedTextLineBoundsInPixels.Clear();
            this.SelectionBounds.Clear();
            if (hadSelection)
            {
                this.SelectionClearRequested?.Invoke(this, EventArgs.Empty);
            }
        }

        internal void Unload()
        {
            foreach (var cancellation in this.m_extractTasks.Values)
            {
                cancellation.Cancel();
            }

            this.m_extractTasks.Clear();
            this.m_textCache.Clear();
            this.ClearSelectionInfo();
            this.m_documentManager = null;
        }

        private IReadOnlyList<TextGlyph>? GetGlyphs(int pageNumber)
        {
            if (this.m_textCache.TryGetValue(pageNumber, out var glyphs))
            {
                return glyphs;
            }

            glyphs = this.ExtractGlyphs(pageNumber);
            if (glyphs != null)
            {
                this.m_textCache[pageNumber] = glyphs;
            }

            return glyphs;
        }

        private IReadOnlyList<TextGlyph>? ExtractGlyphs(int pageNumber)
        {
            var document = this.m_documentManager?.LoadedDocument;
            if (document == null || pageNumber < 1 || pageNumber > document.PageCount)
            {
                return null;
            }

            return (document.Pages[pageNumber - 1] as Syncfusion.Pdf.PdfLoadedPage)?.ExtractGlyphs();
        }

        private Rect ToPixels(Syncfusion.Drawing.RectangleF bounds)
        {
            double m = this.PageSizeMultiplier;
            return new Rect(bounds.X * m, bounds.Y * m, bounds.Width * m, bounds.Height * m);
        }

        /// <summary>
        /// Index of the character under the position, else of the nearest one on the nearest line; -1 for a page without text.
        /// </summary>
        private int GetNearestGlyphIndex(int pageNumber, Point position)
        {
            var glyphs = this.GetGlyphs(pageNumber);
            if (glyphs == null || glyphs.Count == 0)
            {
                return -1;
            }

            int nearest = -1;
            double nearestLineDistance = double.MaxValue;
            double nearestDistance = double.MaxValue;
            for (int i = 0; i < glyphs.Count; i++)
            {
                Rect bounds = this.ToPixels(glyphs[i].Bounds);
                if (bounds.Contains(position))
                {
                    return i;
                }

                double lineDistance = position.Y < bounds.Top ? bounds.Top - position.Y : position.Y > bounds.Bottom ? position.Y - bounds.Bottom : 0;
                double distance = position.X < bounds.Left ? bounds.Left - position.X : position.X > bounds.Right ? position.X - bounds.Right : 0;
                if (lineDistance < nearestLineDistance || (lineDistance == nearestLineDistance && distance < nearestDistance))
                {
                    nearest = i;
                    nearestLineDistance = lineDistance;
                    nearestDistance = distance;
                }
            }

            return nearest;
        }

        private void UpdateSelection(int pageNumber)
        {
            var glyphs = this.GetGlyphs(pageNumber);
            this.SelectedText.Clear();
            this.SelectedTextLineBoundsInPixels.Clear();
            this.SelectionBounds.Clear();
            if (glyphs == null || this.m_startIndex < 0 || this.m_endIndex >= glyphs.Count)
            {
                return;
            }

            this.CurrentSelectionPageNumber = pageNumber;
            int line = glyphs[this.m_startIndex].LineIndex;
            RectF? lineBounds = null;
            for (int i = this.m_startIndex; i <= this.m_endIndex; i++)
            {
                TextGlyph glyph = glyphs[i];
                if (glyph.LineIndex != line)
                {
                    this.AddLine(lineBounds);
                    lineBounds = null;
                    line = glyph.LineIndex;
                    this.SelectedText.Append(Environment.NewLine);
                }

                this.SelectedText.Append(glyph.Text);
                var b = new RectF(glyph.Bounds.X, glyph.Bounds.Y, glyph.Bounds.Width, glyph.Bounds.Height);
                lineBounds = lineBounds == null ? b : lineBounds.Value.Union(b);
            }

            this.AddLine(lineBounds);
            this.SelectionInfoChanged?.Invoke(this, EventArgs.Empty);
        }

        private void AddLine(RectF? lineBounds)
        {
            if (lineBounds == null)
            {
                return;
            }

            RectF b = lineBounds.Value;
            this.SelectionBounds.Add(b);
            this.SelectedTextLineBoundsInPixels.Add(this.ToPixels(new Syncfusion.Drawing.RectangleF(b.X, b.Y, b.Width, b.Height)));
        }

        #endregion
    }
}

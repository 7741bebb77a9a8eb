// Stands for the vendor's grid-common scroll axis: rows of known sizes, a scroll offset and a view size give the lines in view.
using System;
using System.Collections.Generic;

namespace Syncfusion.Maui.GridCommon.ScrollAxis
{
    /// <summary>One line (row) shown in the view.</summary>
    public partial class VisibleLineInfo
    {
        public VisibleLineInfo(int visibleIndex, int lineIndex, double size, double clippedOrigin, double scrollOffset)
        {
            this.VisibleIndex = visibleIndex;
            this.LineIndex = lineIndex;
            this.Size = size;
            this.ClippedOrigin = clippedOrigin;
            this.ScrollOffset = scrollOffset;
        }

        public int VisibleIndex { get; }

        public int LineIndex { get; }

        public double Size { get; }

        /// <summary>Start of the line in view coordinates (may be negative when scrolled partly out).</summary>
        public double ClippedOrigin { get; }

        public double ScrollOffset { get; }

        public double Origin => this.ClippedOrigin;

        public double Corner => this.ClippedOrigin + this.Size;

        /// <summary>Part of the line that lies past the end of the view.</summary>
        public double ClippedCornerExtent { get; internal set; }
    }

    /// <summary>The lines in view, in order.</summary>
    public partial class VisibleLinesCollection : List<VisibleLineInfo>
    {
        public int FirstBodyVisibleIndex => 0;

        public int LastBodyVisibleIndex => this.Count - 1;

        public VisibleLineInfo GetVisibleLineAtLineIndex(int lineIndex)
        {
            return this.Find(l => l.LineIndex == lineIndex);
        }
    }

    /// <summary>Sizes of a number of lines: a default size and any lines sized otherwise.</summary>
    public partial class LineSizeCollection
    {
        private readonly Dictionary<int, double> sizes = new Dictionary<int, double>();

        public int LineCount { get; set; }

        public double DefaultLineSize { get; set; } = 40;

        public double this[int index]
        {
            get { return this.sizes.TryGetValue(index, out var size) ? size : this.DefaultLineSize; }
            set { this.sizes[index] = value; }
        }

        public void ResetSizes()
        {
            this.sizes.Clear();
        }

        public double TotalExtent
        {
            get
            {
                double total = 0;
                for (int i = 0; i < this.LineCount; i++)
                    total += this[i];
                return total;
            }
        }

        public double GetOrigin(int lineIndex)
        {
            double origin = 0;
            for (int i = 0; i < lineIndex && i < this.LineCount; i++)
                origin += this[i];
            return origin;
        }
    }

    /// <summary>A scroll axis measured in pixels over a <see cref="LineSizeCollection"/>.</summary>
    public partial class PixelScrollAxis
    {
        public PixelScrollAxis(LineSizeCollection lineSizes)
        {
            this.LineSizes = lineSizes;
        }

        public LineSizeCollection LineSizes { get; }

        public int LineCount
        {
            get { return this.LineSizes.LineCount; }
            set { this.LineSizes.LineCount = value; }
        }

        /// <summary>Pixels scrolled from the top.</summary>
        public double ScrollOffset { get; set; }

        /// <summary>Height of the view; a non-positive or infinite size shows every line.</summary>
        public double ViewSize { get; set; }

        public double TotalExtent => this.LineSizes.TotalExtent;

        public VisibleLineInfo LastBodyVisibleLine
        {
            get
            {
                var lines = this.GetVisibleLines();
                return lines.Count > 0 ? lines[lines.Count - 1] : null;
            }
        }

        public VisibleLinesCollection GetVisibleLines()
        {
            var lines = new VisibleLinesCollection();
            bool all = this.ViewSize <= 0 || double.IsInfinity(this.ViewSize) || double.IsNaN(this.ViewSize);
            double end = this.ScrollOffset + this.ViewSize;
            double origin = 0;
            for (int i = 0; i < this.LineCount; i++)
            {
                double size = this.LineSizes[i];
                if (all || (origin + size > this.ScrollOffset && origin < end))
                {
                    var line = new VisibleLineInfo(lines.Count, i, size, origin - (all ? 0 : this.ScrollOffset), this.ScrollOffset);
                    if (!all)
                        line.ClippedCornerExtent = Math.Max(0, origin + size - end);
                    lines.Add(line);
                }
                else if (!all && origin >= end)
                {
                    break;
                }

                origin += size;
            }

            return lines;
        }

        public VisibleLineInfo GetVisibleLineAtLineIndex(int lineIndex)
        {
            return this.GetVisibleLines().GetVisibleLineAtLineIndex(lineIndex);
        }

        /// <summary>Scroll offset that brings the line into view.</summary>
        public double GetScrollOffsetToShow(int lineIndex)
        {
            double origin = this.LineSizes.GetOrigin(lineIndex);
            double size = this.LineSizes[lineIndex];
            if (origin < this.ScrollOffset)
                return origin;
            if (this.ViewSize > 0 && origin + size > this.ScrollOffset + this.ViewSize)
                return origin + size - this.ViewSize;
            return this.ScrollOffset;
        }
    }
}

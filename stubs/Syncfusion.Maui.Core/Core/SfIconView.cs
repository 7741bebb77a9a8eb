// Stand-in for the control vendor's icon view (SfIconView, SfIcon), written from its callers in this repo.
using Syncfusion.Maui.Graphics.Internals;

namespace Syncfusion.Maui.Core
{
    public enum SfIcon
    {
        Close,
        Calendar,
        Forward,
        Backward,
        Upward,
        Downward,
    }

    /// <summary>A view that draws a simple icon, optionally followed by a text.</summary>
    public partial class SfIconView : SfView
    {
        readonly bool isRtl;
        readonly bool isRtlIcon;
        readonly Func<double, string, string> trimText;
        readonly bool isCellHighlightRequired;
        SemanticsNode semanticsNode;

        public SfIconView(SfIcon icon, ITextElement textStyle, string text, Color borderColor, Color highlightColor,
            bool isRtl = false, bool isRTLIcon = false, Func<double, string, string> trimText = null,
            bool isCellHighlightRequired = true, SemanticsNode semanticsNode = null)
        {
            this.Icon = icon;
            this.TextStyle = textStyle;
            this.Text = text;
            this.BorderColor = borderColor;
            this.HighlightColor = highlightColor;
            this.isRtl = isRtl;
            this.isRtlIcon = isRTLIcon;
            this.trimText = trimText;
            this.isCellHighlightRequired = isCellHighlightRequired;
            this.semanticsNode = semanticsNode;
            this.DrawingOrder = DrawingOrder.BelowContent;
        }

        public SfIcon Icon { get; set; }

        public ITextElement TextStyle { get; set; }

        public string Text { get; set; }

        public Color BorderColor { get; set; }

        public Color HighlightColor { get; set; }

        public double SelectionCornerRadius { get; set; }

        public bool IsLiquidGlassEffectEnabled { get; set; }

        public bool IsLiquidGlassInteractionEnabled { get; set; }

        public double LiquidGlassCornerRadius { get; set; }

        /// <summary>Takes a new text style and redraws.</summary>
        public void UpdateStyle(ITextElement textStyle)
        {
            this.TextStyle = textStyle;
            this.InvalidateDrawable();
        }

        /// <summary>Updates the accessibility text.</summary>
        public void UpdateSemantics(string text)
        {
            if (this.semanticsNode != null)
            {
                this.semanticsNode.Text = text;
            }

            this.InvalidateSemantics();
        }

        protected override List<SemanticsNode> GetSemanticsNodesCore(double width, double height)
        {
            if (this.semanticsNode == null)
            {
                return null;
            }

            this.semanticsNode.Bounds = new Rect(0, 0, width, height);
            return new List<SemanticsNode> { this.semanticsNode };
        }

        double IconSize => this.TextStyle?.FontSize > 0 ? this.TextStyle.FontSize : 14;

        protected override Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            Size text = string.IsNullOrEmpty(this.Text) || this.TextStyle == null ? Size.Zero : this.Text.Measure(this.TextStyle);
            double width = this.IconSize + (text.Width > 0 ? text.Width + 4 : 0);
            double height = Math.Max(this.IconSize, text.Height);
            return new Size(
                double.IsFinite(widthConstraint) && this.WidthRequest < 0 ? Math.Min(width, widthConstraint) : width,
                double.IsFinite(heightConstraint) && this.HeightRequest < 0 ? Math.Min(height, heightConstraint) : height);
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            float size = (float)this.IconSize;
            bool iconAtRight = this.isRtl;
            float iconX = iconAtRight ? dirtyRect.Right - size : dirtyRect.Left;
            var iconRect = new RectF(iconX, dirtyRect.Center.Y - (size / 2), size, size);
            Color color = this.TextStyle?.TextColor ?? this.BorderColor ?? Colors.Black;

            canvas.SaveState();
            canvas.StrokeColor = color;
            canvas.StrokeSize = Math.Max(1, size / 12);
            DrawIcon(canvas, this.Icon, iconRect, this.isRtlIcon);

            if (!string.IsNullOrEmpty(this.Text) && this.TextStyle != null)
            {
                float textWidth = dirtyRect.Width - size - 4;
                string text = this.trimText != null ? this.trimText(textWidth, this.Text) : this.Text;
                float textX = iconAtRight ? dirtyRect.Left : iconRect.Right + 4;
                canvas.DrawText(text, new Rect(textX, dirtyRect.Top, Math.Max(0, textWidth), dirtyRect.Height),
                    iconAtRight ? HorizontalAlignment.Right : HorizontalAlignment.Left, VerticalAlignment.Center, this.TextStyle);
            }

            canvas.RestoreState();
        }

        static void DrawIcon(ICanvas canvas, SfIcon icon, RectF r, bool mirrored)
        {
            float inset = r.Width / 5;
            RectF g = r.Inflate(-inset, -inset);
            switch (icon)
            {
                case SfIcon.Close:
                    canvas.DrawLine(g.Left, g.Top, g.Right, g.Bottom);
                    canvas.DrawLine(g.Right, g.Top, g.Left, g.Bottom);
                    break;
                case SfIcon.Calendar:
                    canvas.DrawRoundedRectangle(g, 1);
                    canvas.DrawLine(g.Left, g.Top + (g.Height / 3), g.Right, g.Top + (g.Height / 3));
                    break;
                case SfIcon.Upward:
                    DrawChevron(canvas, new PointF(g.Left, g.Center.Y + (g.Height / 4)), new PointF(g.Center.X, g.Center.Y - (g.Height / 4)), new PointF(g.Right, g.Center.Y + (g.Height / 4)));
                    break;
                case SfIcon.Downward:
                    DrawChevron(canvas, new PointF(g.Left, g.Center.Y - (g.Height / 4)), new PointF(g.Center.X, g.Center.Y + (g.Height / 4)), new PointF(g.Right, g.Center.Y - (g.Height / 4)));
                    break;
                default:
                    bool pointsRight = (icon == SfIcon.Forward) != mirrored;
                    float tipX = pointsRight ? g.Center.X + (g.Width / 4) : g.Center.X - (g.Width / 4);
                    float tailX = pointsRight ? g.Center.X - (g.Width / 4) : g.Center.X + (g.Width / 4);
                    DrawChevron(canvas, new PointF(tailX, g.Top), new PointF(tipX, g.Center.Y), new PointF(tailX, g.Bottom));
                    break;
            }
        }

        static void DrawChevron(ICanvas canvas, PointF a, PointF b, PointF c)
        {
            canvas.DrawLine(a, b);
            canvas.DrawLine(b, c);
        }
    }
}

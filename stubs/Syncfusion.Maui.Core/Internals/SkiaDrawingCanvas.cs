// Stand-in for the control vendor's native drawing surface of the image editor: MAUI drawing calls handed on to a SkiaSharp canvas.
using System.Numerics;
using SkiaSharp;

namespace Syncfusion.Maui.Core.Internals
{
    /// <summary>
    /// Draws the MAUI graphics calls of a drawable (shapes, pen paths, texts) on a SkiaSharp canvas,
    /// so that views drawn on screen can be burnt into an image.
    /// </summary>
    internal sealed class SkiaDrawingCanvas : ICanvas
    {
        sealed class State
        {
            internal Color StrokeColor = Colors.Black;
            internal Color FillColor = Colors.White;
            internal Color FontColor = Colors.Black;
            internal float StrokeSize = 1;
            internal float FontSize = 12;
            internal float Alpha = 1;
            internal float[] DashPattern;
            internal LineCap LineCap = LineCap.Butt;
            internal LineJoin LineJoin = LineJoin.Miter;
            internal IFont Font;

            internal State Clone() => (State)this.MemberwiseClone();
        }

        readonly SKCanvas canvas;
        readonly Stack<State> states = new Stack<State>();
        State state = new State();

        internal SkiaDrawingCanvas(SKCanvas canvas)
        {
            this.canvas = canvas;
        }

        public float DisplayScale { get; set; } = 1;
        public float StrokeSize { set => this.state.StrokeSize = value; }
        /// <summary>
        /// The miter limit is dropped in this stub, so miter joins keep SkiaSharp's default limit,
        /// whereas an ICanvas such as MAUI's SkiaCanvas passes the value on to its stroke paint.
        /// </summary>
        public float MiterLimit { set { } }
        public Color StrokeColor { set => this.state.StrokeColor = value ?? Colors.Black; }
        public LineCap StrokeLineCap { set => this.state.LineCap = value; }
        public LineJoin StrokeLineJoin { set => this.state.LineJoin = value; }
        public float[] StrokeDashPattern { set => this.state.DashPattern = value; }
        /// <summary>
        /// The dash offset is ignored here: every dash pattern built in StrokePaint starts at phase
        /// 0 whatever offset is set.
        /// </summary>
        public float StrokeDashOffset { set { } }
        public Color FillColor { set => this.state.FillColor = value ?? Colors.White; }
        public Color FontColor { set => this.state.FontColor = value ?? Colors.Black; }
        public IFont Font { set => this.state.Font = value; }
        public float FontSize { set => this.state.FontSize = value; }
        public float Alpha { set => this.state.Alpha = value; }
        /// <summary>
        /// Antialiasing cannot be turned off in this stub; every paint it builds sets IsAntialias
        /// to true.
        /// </summary>
        public bool Antialias { set { } }
        /// <summary>
        /// The blend mode is ignored, so all drawing uses SkiaSharp's default source-over blending
        /// rather than the mode requested through ICanvas.
        /// </summary>
        public BlendMode BlendMode { set { } }

        SKColor ToSk(Color color)
        {
            return new SKColor((byte)(color.Red * 255), (byte)(color.Green * 255), (byte)(color.Blue * 255), (byte)(color.Alpha * this.state.Alpha * 255));
        }

        SKPaint StrokePaint()
        {
            var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, Color = this.ToSk(this.state.StrokeColor), StrokeWidth = this.state.StrokeSize };
            paint.StrokeCap = this.state.LineCap == LineCap.Round ? SKStrokeCap.Round : this.state.LineCap == LineCap.Square ? SKStrokeCap.Square : SKStrokeCap.Butt;
            paint.StrokeJoin = this.state.LineJoin == LineJoin.Round ? SKStrokeJoin.Round : this.state.LineJoin == LineJoin.Bevel ? SKStrokeJoin.Bevel : SKStrokeJoin.Miter;
            if (this.state.DashPattern != null && this.state.DashPattern.Length > 1)
            {
                paint.PathEffect = SKPathEffect.CreateDash(this.state.DashPattern.Select(d => d * this.state.StrokeSize).ToArray(), 0);
            }

            return paint;
        }

        SKPaint FillPaint(Color color = null)
        {
            return new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill, Color = this.ToSk(color ?? this.state.FillColor) };
        }

        SKFont TextFont(float? size = null)
        {
            var weight = this.state.Font != null && this.state.Font.Weight >= 600 ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal;
            var slant = this.state.Font != null && this.state.Font.StyleType != FontStyleType.Normal ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright;
            string family = string.IsNullOrEmpty(this.state.Font?.Name) ? SKTypeface.Default.FamilyName : this.state.Font.Name;
            var typeface = SKTypeface.FromFamilyName(family, weight, SKFontStyleWidth.Normal, slant) ?? SKTypeface.Default;
            return new SKFont(typeface, size ?? this.state.FontSize);
        }

        internal static SKPath ToSkPath(PathF path)
        {
            var skPath = new SKPath();
            int point = 0, arc = 0;
            for (int i = 0; i < path.OperationCount; i++)
            {
                switch (path.GetSegmentType(i))
                {
                    case PathOperation.Move:
                        var m = path[point++];
                        skPath.MoveTo(m.X, m.Y);
                        break;
                    case PathOperation.Line:
                        var l = path[point++];
                        skPath.LineTo(l.X, l.Y);
                        break;
                    case PathOperation.Quad:
                        var q1 = path[point++];
                        var q2 = path[point++];
                        skPath.QuadTo(q1.X, q1.Y, q2.X, q2.Y);
                        break;
                    case PathOperation.Cubic:
                        var c1 = path[point++];
                        var c2 = path[point++];
                        var c3 = path[point++];
                        skPath.CubicTo(c1.X, c1.Y, c2.X, c2.Y, c3.X, c3.Y);
                        break;
                    case PathOperation.Arc:
                        var topLeft = path[point++];
                        var bottomRight = path[point++];
                        float start = path.GetArcAngle(arc++);
                        float end = path.GetArcAngle(arc++);
                        bool clockwise = path.GetArcClockwise(arc / 2 - 1);
                        float sweep = clockwise ? (start - end) : (end - start);
                        skPath.ArcTo(new SKRect(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y), -start, -sweep, false);
                        break;
                    case PathOperation.Close:
                        skPath.Close();
                        break;
                }
            }

            return skPath;
        }

        public void DrawLine(float x1, float y1, float x2, float y2)
        {
            using var paint = this.StrokePaint();
            this.canvas.DrawLine(x1, y1, x2, y2, paint);
        }

        public void DrawArc(float x, float y, float width, float height, float startAngle, float endAngle, bool clockwise, bool closed)
        {
            var path = new PathF();
            path.AddArc(x, y, x + width, y + height, startAngle, endAngle, clockwise);
            if (closed)
            {
                path.Close();
            }

            this.DrawPath(path);
        }

        public void FillArc(float x, float y, float width, float height, float startAngle, float endAngle, bool clockwise)
        {
            var path = new PathF();
            path.AddArc(x, y, x + width, y + height, startAngle, endAngle, clockwise);
            path.Close();
            this.FillPath(path, WindingMode.NonZero);
        }

        public void DrawRectangle(float x, float y, float width, float height)
        {
            using var paint = this.StrokePaint();
            this.canvas.DrawRect(x, y, width, height, paint);
        }

        public void FillRectangle(float x, float y, float width, float height)
        {
            using var paint = this.FillPaint();
            this.canvas.DrawRect(x, y, width, height, paint);
        }

        public void DrawRoundedRectangle(float x, float y, float width, float height, float cornerRadius)
        {
            using var paint = this.StrokePaint();
            this.canvas.DrawRoundRect(x, y, width, height, cornerRadius, cornerRadius, paint);
        }

        public void FillRoundedRectangle(float x, float y, float width, float height, float cornerRadius)
        {
            using var paint = this.FillPaint();
            this.canvas.DrawRoundRect(x, y, width, height, cornerRadius, cornerRadius, paint);
        }

        public void DrawEllipse(float x, float y, float width, float height)
        {
            using var paint = this.StrokePaint();
            this.canvas.DrawOval(new SKRect(x, y, x + width, y + height), paint);
        }

        public void FillEllipse(float x, float y, float width, float height)
        {
            using var paint = this.FillPaint();
            this.canvas.DrawOval(new SKRect(x, y, x + width, y + height), paint);
        }

        public void DrawPath(PathF path)
        {
            using var paint = this.StrokePaint();
            using var skPath = ToSkPath(path);
            this.canvas.DrawPath(skPath, paint);
        }

        public void FillPath(PathF path, WindingMode windingMode)
        {
            using var paint = this.FillPaint();
            using var skPath = ToSkPath(path);
            skPath.FillType = windingMode == WindingMode.EvenOdd ? SKPathFillType.EvenOdd : SKPathFillType.Winding;
            this.canvas.DrawPath(skPath, paint);
        }

        public void DrawString(string value, float x, float y, HorizontalAlignment horizontalAlignment)
        {
            using var font = this.TextFont();
            using var paint = this.FillPaint(this.state.FontColor);
            var align = horizontalAlignment == HorizontalAlignment.Center ? SKTextAlign.Center : horizontalAlignment == HorizontalAlignment.Right ? SKTextAlign.Right : SKTextAlign.Left;
            this.canvas.DrawText(value ?? string.Empty, x, y, align, font, paint);
        }

        /// <summary>
        /// Here textFlow is ignored: the text is split only at '\n', is never wrapped to the width
        /// and is not clipped to the box, while ICanvas's ClipBounds flow keeps the text inside it.
        /// </summary>
        public void DrawString(string value, float x, float y, float width, float height, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, TextFlow textFlow = TextFlow.ClipBounds, float lineSpacingAdjustment = 0)
        {
            using var font = this.TextFont();
            using var paint = this.FillPaint(this.state.FontColor);
            var lines = (value ?? string.Empty).Split('\n');
            float lineHeight = font.Spacing + lineSpacingAdjustment;
            float top = verticalAlignment == VerticalAlignment.Center ? y + ((height - (lineHeight * lines.Length)) / 2) : verticalAlignment == VerticalAlignment.Bottom ? y + height - (lineHeight * lines.Length) : y;
            for (int i = 0; i < lines.Length; i++)
            {
                float lineWidth = font.MeasureText(lines[i]);
                float left = horizontalAlignment == HorizontalAlignment.Center ? x + ((width - lineWidth) / 2) : horizontalAlignment == HorizontalAlignment.Right ? x + width - lineWidth : x;
                this.canvas.DrawText(lines[i], left, top + (lineHeight * i) - font.Metrics.Ascent, SKTextAlign.Left, font, paint);
            }
        }

        /// <summary>
        /// Only the plain text of the attributed text is drawn, left and top aligned in the box;
        /// the styles of its runs are dropped.
        /// </summary>
        public void DrawText(Microsoft.Maui.Graphics.Text.IAttributedText value, float x, float y, float width, float height)
        {
            this.DrawString(value?.Text, x, y, width, height, HorizontalAlignment.Left, VerticalAlignment.Top);
        }

        /// <summary>
        /// The font argument is ignored in this stub: the text is measured with the canvas's
        /// current font state at the given size, not with the font passed in.
        /// </summary>
        public SizeF GetStringSize(string value, IFont font, float fontSize)
        {
            using var skFont = this.TextFont(fontSize);
            var lines = (value ?? string.Empty).Split('\n');
            return new SizeF(lines.Max(l => skFont.MeasureText(l)), skFont.Spacing * lines.Length);
        }

        public SizeF GetStringSize(string value, IFont font, float fontSize, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            return this.GetStringSize(value, font, fontSize);
        }

        public void DrawImage(Microsoft.Maui.Graphics.IImage image, float x, float y, float width, float height)
        {
            if (image == null)
            {
                return;
            }

            using var stream = new MemoryStream();
            image.Save(stream);
            stream.Position = 0;
            using var bitmap = SKBitmap.Decode(stream);
            if (bitmap != null)
            {
                this.canvas.DrawBitmap(bitmap, new SKRect(x, y, x + width, y + height));
            }
        }

        public void SubtractFromClip(float x, float y, float width, float height)
        {
            this.canvas.ClipRect(new SKRect(x, y, x + width, y + height), SKClipOperation.Difference);
        }

        public void ClipPath(PathF path, WindingMode windingMode = WindingMode.NonZero)
        {
            using var skPath = ToSkPath(path);
            skPath.FillType = windingMode == WindingMode.EvenOdd ? SKPathFillType.EvenOdd : SKPathFillType.Winding;
            this.canvas.ClipPath(skPath, SKClipOperation.Intersect, true);
        }

        public void ClipRectangle(float x, float y, float width, float height)
        {
            this.canvas.ClipRect(new SKRect(x, y, x + width, y + height));
        }

        public void Rotate(float degrees, float x, float y)
        {
            this.canvas.RotateDegrees(degrees, x, y);
        }

        public void Rotate(float degrees)
        {
            this.canvas.RotateDegrees(degrees);
        }

        public void Scale(float sx, float sy)
        {
            this.canvas.Scale(sx, sy);
        }

        public void Translate(float tx, float ty)
        {
            this.canvas.Translate(tx, ty);
        }

        public void ConcatenateTransform(Matrix3x2 transform)
        {
            var matrix = new SKMatrix(transform.M11, transform.M21, transform.M31, transform.M12, transform.M22, transform.M32, 0, 0, 1);
            this.canvas.Concat(in matrix);
        }

        /// <summary>
        /// Empty in this stub, so no shadow is drawn, while MAUI's SkiaCanvas draws a drop shadow
        /// under later shapes until the shadow is cleared.
        /// </summary>
        public void SetShadow(SizeF offset, float blur, Color color)
        {
        }

        /// <summary>
        /// Any paint is reduced to one colour through ToColor and the rectangle is ignored, so a
        /// gradient fills as a flat colour here, unlike MAUI's SkiaCanvas, which builds a gradient
        /// shader over the rectangle.
        /// </summary>
        public void SetFillPaint(Paint paint, RectF rectangle)
        {
            this.state.FillColor = paint?.ToColor() ?? Colors.Transparent;
        }

        public void SaveState()
        {
            this.states.Push(this.state.Clone());
            this.canvas.Save();
        }

        public bool RestoreState()
        {
            if (this.states.Count == 0)
            {
                return false;
            }

            this.state = this.states.Pop();
            this.canvas.Restore();
            return true;
        }

        public void ResetState()
        {
            this.state = new State();
            this.states.Clear();
            this.canvas.RestoreToCount(1);
        }
    }
}

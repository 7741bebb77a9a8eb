// Stand-in for the vendor's Syncfusion.Drawing value types (points, sizes, rectangles, colours in PDF units).
namespace Syncfusion.Drawing
{
    public partial struct PointF
    {
        public PointF(float x, float y) { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }
        public static readonly PointF Empty = new PointF();
        public bool IsEmpty => X == 0 && Y == 0;
        public override string ToString() => $"{{X={X}, Y={Y}}}";
    }

    public partial struct SizeF
    {
        public SizeF(float width, float height) { Width = width; Height = height; }
        public float Width { get; set; }
        public float Height { get; set; }
        public static readonly SizeF Empty = new SizeF();
        public bool IsEmpty => Width == 0 && Height == 0;
    }

    public partial struct RectangleF : IEquatable<RectangleF>
    {
        public RectangleF(float x, float y, float width, float height) { X = x; Y = y; Width = width; Height = height; }
        public RectangleF(PointF location, SizeF size) : this(location.X, location.Y, size.Width, size.Height) { }
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public float Left => X;
        public float Top => Y;
        public float Right => X + Width;
        public float Bottom => Y + Height;
        public PointF Location { get => new PointF(X, Y); set { X = value.X; Y = value.Y; } }
        public SizeF Size { get => new SizeF(Width, Height); set { Width = value.Width; Height = value.Height; } }
        public static readonly RectangleF Empty = new RectangleF();
        public bool IsEmpty => Width <= 0 || Height <= 0;
        public bool Contains(float x, float y) => x >= X && x < Right && y >= Y && y < Bottom;
        public bool Contains(PointF p) => Contains(p.X, p.Y);
        public bool IntersectsWith(RectangleF r) => r.X < Right && X < r.Right && r.Y < Bottom && Y < r.Bottom;
        public bool Equals(RectangleF o) => X == o.X && Y == o.Y && Width == o.Width && Height == o.Height;
        public override bool Equals(object obj) => obj is RectangleF r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(X, Y, Width, Height);
        public static bool operator ==(RectangleF a, RectangleF b) => a.Equals(b);
        public static bool operator !=(RectangleF a, RectangleF b) => !a.Equals(b);
        public static RectangleF FromLTRB(float l, float t, float r, float b) => new RectangleF(l, t, r - l, b - t);
        public override string ToString() => $"{{X={X}, Y={Y}, Width={Width}, Height={Height}}}";
    }

    public partial struct Color : IEquatable<Color>
    {
        private Color(byte a, byte r, byte g, byte b) { A = a; R = r; G = g; B = b; }
        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public static Color FromArgb(int a, int r, int g, int b) => new Color((byte)a, (byte)r, (byte)g, (byte)b);
        public static Color FromArgb(int r, int g, int b) => FromArgb(255, r, g, b);
        public static Color Transparent => FromArgb(0, 255, 255, 255);
        public static Color Black => FromArgb(0, 0, 0);
        public static Color White => FromArgb(255, 255, 255);
        public static Color Red => FromArgb(255, 0, 0);
        public static Color Empty => default;
        public bool IsEmpty => A == 0 && R == 0 && G == 0 && B == 0;
        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;
        public bool Equals(Color o) => ToArgb() == o.ToArgb();
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => ToArgb();
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
    }
}

// Stand-in for small types of the control vendor's core (pen, orientation), written from their callers in this repo.
namespace Syncfusion.Maui.Core
{
    /// <summary>Stroke settings for drawn lines.</summary>
    public partial class Pen
    {
        public Brush Brush { get; set; }

        public double Width { get; set; } = 1;
    }

    public enum BaseOrientation
    {
        Horizontal,
        Vertical,
    }
}

// Stand-in for the control vendor's core annotation shapes (Syncfusion.Maui.Core.Annotations), as the PDF viewer names them.
namespace Syncfusion.Maui.Core.Annotations
{
    /// <summary>
    /// The kinds of shape an annotation view draws.
    /// </summary>
    public enum ShapeType
    {
        Square,
        Rectangle,
        Circle,
        Ellipse,
        Line,
        Arrow,
        Distance,
        Polygon,
        Polyline,
        PolyLine = Polyline,
    }
}

// Stand-in for CommunityToolkit.Maui.Core's IDrawingLine: one stroke of a DrawingView.
using System.Collections.ObjectModel;

namespace CommunityToolkit.Maui.Core;

public partial interface IDrawingLine
{
    ObservableCollection<PointF> Points { get; set; }
    Color LineColor { get; set; }
    float LineWidth { get; set; }
    bool ShouldSmoothPathWhenDrawn { get; set; }
}

// Stand-in for CommunityToolkit.Maui.Core's SnackbarOptions (how a snackbar looks).
namespace CommunityToolkit.Maui.Core;

public partial class SnackbarOptions
{
    public double CharacterSpacing { get; set; }
    public Microsoft.Maui.Font Font { get; set; } = Microsoft.Maui.Font.SystemFontOfSize(14);
    public Color TextColor { get; set; } = Colors.Black;
    public Microsoft.Maui.Font ActionButtonFont { get; set; } = Microsoft.Maui.Font.SystemFontOfSize(14);
    public Color ActionButtonTextColor { get; set; } = Colors.Black;
    public Color BackgroundColor { get; set; } = Colors.LightGray;
    public CornerRadius CornerRadius { get; set; } = new(4);
}

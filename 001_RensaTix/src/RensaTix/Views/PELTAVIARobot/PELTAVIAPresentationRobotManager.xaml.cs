/*
 * Code-behind for a XAML content page whose constructor only builds the markup-defined layout.
 */
namespace RensaTix.Views.PELTAVIARobot;

public partial class PELTAVIAPresentationRobotManager : ContentPage
{
    public PELTAVIAPresentationRobotManager()
    {
        InitializeComponent();
    }
}

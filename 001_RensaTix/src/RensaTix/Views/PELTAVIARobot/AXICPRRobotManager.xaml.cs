/*
 * Code-behind for a XAML content page; constructing it only builds the UI its markup defines.
 */
namespace RensaTix.Views.PELTAVIARobot;

public partial class AXICPRRobotManager : ContentPage
{
	public AXICPRRobotManager()
	{
		InitializeComponent();
	}
}

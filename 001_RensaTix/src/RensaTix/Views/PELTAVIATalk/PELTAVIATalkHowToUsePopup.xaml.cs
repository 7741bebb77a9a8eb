/*
 * A page whose content and layout come entirely from its XAML markup.
 */
namespace RensaTix.Views.PELTAVIATalk;

public partial class PELTAVIATalkHowToUsePopup : ContentPage
{
	public PELTAVIATalkHowToUsePopup()
	{
		InitializeComponent();
	}
}

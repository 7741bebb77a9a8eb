using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexObjetSocialContentEditorPopup : Popup<bool>
{
	/// <summary>
	/// Loads the XAML layout; named elements stay null until this runs.
	/// </summary>
//	public SelviMexObjetSocialContentEditorPopup()
//	{
//		InitializeComponent();
//	}
}

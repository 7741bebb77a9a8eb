using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;

namespace RensaTix.Views.Common;

public partial class MyRensaTixFriendsManagerPopup : Popup<bool>
{
	
	/// <summary>
	/// The XAML creates its own RensaTixObjetFriendsManagerViewModel and sets it as this popup's
	/// BindingContext.
	/// </summary>
	public MyRensaTixFriendsManagerPopup()
	{
		InitializeComponent();

    }

    // The constructor taking the view model is built from MyRensaTixFriendsManagerPopup.xaml.cs.
}

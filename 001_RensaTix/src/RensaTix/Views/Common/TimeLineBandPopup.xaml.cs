/*
 * A popup with a bool result that only loads its XAML and binds to the supplied
 * TimeLineBandViewModel.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using Syncfusion.Maui.Calendar;

namespace RensaTix.Views.Common;

public partial class TimeLineBandPopup : Popup<bool>
{

	public TimeLineBandPopup(TimeLineBandViewModel viewmodel)
	{
		InitializeComponent();

		BindingContext = viewmodel;
    }

}

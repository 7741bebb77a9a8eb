/*
 * Builds a popup that yields a bool result, loading its markup and giving it a fresh view model;
 * the open and close overrides just defer to the base popup.
 */
using RensaTix.ViewModel;

namespace RensaTix.Views.Common;

public partial class RensaTixObjetFriendsManager : CommunityToolkit.Maui.Views.Popup<bool>
{
    public RensaTixObjetFriendsManager()
    {
        InitializeComponent();
        // Set after InitializeComponent, so every instance gets its own new view model.
        BindingContext = new RensaTixObjetFriendsManagerViewModel();
    }

	protected override Task OnOpened(CancellationToken token)
	{

		return base.OnOpened(token);
	}

	protected override Task OnClosed(bool? result, bool wasDismissedByTappingOutsideOfPopup, CancellationToken token)
	{

		return base.OnClosed(result, wasDismissedByTappingOutsideOfPopup, token);
	}
}

/*
 * Shows a modal item selector and reports through ResultTask whether the user saved (true) or
 * exited (false). While loaded it listens for view-action messages on a channel keyed by the
 * binding context's hash code, so it receives only commands sent for its own view model. Each
 * recognised command completes the task and then closes the modal page.
 */
using CommunityToolkit.Mvvm.Messaging;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixItemSelector
{
	public ObroLixItemSelector(ViewModel.ObroLixItemSelectorViewModel viewmodel)
	{
		InitializeComponent();
		BindingContext = viewmodel;
        this.Loaded += _Loaded;
        this.Unloaded += _Unloaded;
    }
	// Code-behind helper: avoid shadowing an inherited Task member
	private readonly TaskCompletionSource<bool> _resultTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);
	public Task<bool> ResultTask => _resultTcs.Task;


private void _Unloaded(object sender, EventArgs e)
{
    WeakReferenceMessenger.Default.UnregisterAll(this);
}


private void _Loaded(object sender, EventArgs e)
{
   // Clearing earlier registrations first keeps a repeated Loaded event from registering this page
   // twice on the same token.
   WeakReferenceMessenger.Default.UnregisterAll(this);
    WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(
            this,
            ($"{BindingContext.GetHashCode().ToString()}"),
            OnViewAction
        );
    }
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "Save":
                try
                {
                    // TrySetResult ignores later calls, so whichever command arrives first decides
                    // the result.
                    _resultTcs.TrySetResult(true);  // Keep true
                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {

                }

                break;

            case "ExitPage":
                try
                {
                    _resultTcs.TrySetResult(false);  // THIS MUST BE false
                    await Navigation.PopModalAsync();
                }
                catch (Exception) { }
                break;
        }

    }

}

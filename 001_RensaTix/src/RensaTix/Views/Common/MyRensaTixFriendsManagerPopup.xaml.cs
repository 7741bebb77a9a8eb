/*
 * Shows a friends-manager popup bound to the given view model and returns a yes/no outcome. While
 * the popup is open, it listens for view-action messages tagged with the view model's hash code. A
 * Select command gives true and ExitPage gives false. The outcome is set on ResultTask before
 * CloseAsync is called, and closing removes the listener.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.ViewModel;

namespace RensaTix.Views.Common;

public partial class MyRensaTixFriendsManagerPopup : Popup<bool>
{
    /// <summary>
    /// Continuations of ResultTask run asynchronously, so code awaiting it does not run inside
    /// TrySetResult before CloseAsync starts.
    /// </summary>
    private readonly TaskCompletionSource<bool> _resultTcs =
        new(TaskCreationOptions.RunContinuationsAsynchronously);


    public Task<bool> ResultTask => _resultTcs.Task;

    public MyRensaTixFriendsManagerPopup(RensaTixObjetFriendsManagerViewModel viewmodel)
    {
        InitializeComponent();

    

        BindingContext = viewmodel;
        Closed += Popup_Closed;
        Opened += Popup_Opened;
    }

    // Fermeture popup
    private void Popup_Closed(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    // Ouverture popup
    private void Popup_Opened(object? sender, EventArgs e)
    {
        // Clearing first means a repeated Opened does not register the same recipient and token
        // twice.
        WeakReferenceMessenger.Default.UnregisterAll(this);

        // The token is the view model's hash code as text, so only messages sent on that channel
        // reach this popup.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(
            this,
            BindingContext.GetHashCode().ToString() ?? "",
            OnViewAction);
    }

    // Réception des commandes
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        var data = message.Value;

        System.Diagnostics.Trace.WriteLine(
            $"{GetType().Name} - OnViewAction " +
            $"CommandParam={data.CommandParam}, " +
            $"CommandSubParam={data.CommandSubParam}, " +
            $"CommandParamOption={data.CommandParamOption}");

        switch (data.CommandParam)
        {
            case "Select":
            {
                try
                {
                    // TrySetResult keeps only the first outcome, so a later ExitPage leaves
                    // ResultTask true.
                    _resultTcs.TrySetResult(true);
                    // Closing gets five seconds before its token cancels.
                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(result: true, token: cts.Token);
                }
                catch (Exception)
                {
                    
                }

            }
            break;

            case "ExitPage":
            {
                try
                {
                    _resultTcs.TrySetResult(false);
                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(result: false, token: cts.Token);
                }
                catch (Exception)
                {
                    
                }

            }
            break;
        }
    }
}

/*
 * A popup that hands back a bool: true when its view model sends a "Select" action, false on
 * "ExitPage" or on any other close. On open it subscribes to the weak-reference messenger with the
 * binding context's hash code, as a string, for a token, so only messages sent with that token
 * reach it; on close it unsubscribes. ResultTask completes once, with whichever outcome comes
 * first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.ViewModel;



#nullable disable
namespace RensaTix.Views.Common;

public partial class RensaTixObjetFriendsManager : Popup<bool>
{
    /// <summary>
    /// RunContinuationsAsynchronously keeps code awaiting ResultTask from running inline inside the
    /// handler that sets the result.
    /// </summary>
    private readonly TaskCompletionSource<bool> _resultTcs
       = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);


    public RensaTixObjetFriendsManager(RensaTixObjetFriendsManagerViewModel viewmodel)
	{
	    InitializeComponent();
		BindingContext = viewmodel;
        this.Closed += Popup_Closed;
        this.Opened += Popup_Opened;

    }

	public Task<bool> ResultTask => _resultTcs.Task;


    private void Popup_Closed(object sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // TrySetResult does nothing if an action already set a value, so Select followed by this
        // close still yields true.
        _resultTcs.TrySetResult(false);
    }

    private void Popup_Opened(object sender, EventArgs e)
    {
        // Clearing first means a second Opened does not register this recipient twice.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(
                    this, ((object)BindingContext).GetHashCode().ToString() ?? "", OnViewAction);
    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        CommandParamData co = message.Value;
        System.Diagnostics.Trace.WriteLine($"{this.GetType().Name} - OnViewAction CommandParam={co.CommandParam}, CommandSubParam={co.CommandSubParam}, CommandParamOption={co.CommandParamOption}");
        switch (co.CommandParam)
        {
            case "Select":
                try
                {
                    _resultTcs.TrySetResult(true);
                    // Closing gets five seconds; any exception here, cancellation included, is
                    // swallowed because the result is already set.
                    CancellationTokenSource ctCancel = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await this.CloseAsync(true, ctCancel.Token);
                }
                catch (Exception)
                {

                }    
                break;
            case "ExitPage":
                try
                {
                    _resultTcs.TrySetResult(false);
                    CancellationTokenSource ctCancel = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await this.CloseAsync(false, ctCancel.Token);
                }
                catch (Exception)
                {

                }
                break;
        };

    }

}

/*
 * Shows a popup whose view model comes from the app's service container and which closes itself in
 * response to messenger messages rather than direct calls. While open, it listens for view actions
 * sent under a token built from the view model's hash code. "Save" closes it with true and
 * "ExitPage" with false. On close it stops listening and completes ResultTask with whether a save
 * was requested, so callers can await that task.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using Microsoft.Extensions.DependencyInjection;
using System.Diagnostics;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexItemSelector : Popup<bool>
{

    public Task<bool> ResultTask => _resultTcs.Task;

    private readonly TaskCompletionSource<bool> _resultTcs;

    private bool _saveRequested;

    public SelviMexItemSelector()
    {
        // Continuations run asynchronously, so code awaiting ResultTask does not run inline inside
        // the Closed handler.
        _resultTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        InitializeComponent();

        BindingContext = IPlatformApplication.Current.Services.GetService<SelviMexSelectorViewModel>();

        this.Closed += Popup_Closed;
        this.Opened += Popup_Opened;

    }

    void Popup_Opened(object? sender, EventArgs e)
    {
        // Clearing earlier registrations first stops a reopened popup from registering twice for
        // the same message type and token, which the messenger rejects.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString() ?? "", OnViewAction);

    }

    void Popup_Closed(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
        _resultTcs.TrySetResult(_saveRequested);
    }

    async void OnViewAction(object recipient, ViewActionMessage message)
    {

        switch (message.Value.CommandParam)
        {
            case "Save":
                try
                {
                    var timeoutCts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    // This is set before closing because Popup_Closed reads it to complete
                    // ResultTask, and it is reset to false if the close throws.
                    _saveRequested = true;
                    await this.CloseAsync(true, timeoutCts.Token);
                }
                catch (Exception ex)
                {
                    _saveRequested = false;
                    Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }

                break;

            case "ExitPage":

                try
                {
                    var timeoutCts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    _saveRequested = false;
                    await this.CloseAsync(false, timeoutCts.Token);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }
                break;
            default:
                break;

        }

    }

    private void selvimexCollection_SizeChanged(object sender, EventArgs e)
    {
        try
        {
            if (this.BindingContext is SelviMexSelectorViewModel viewmodel)
            {
                viewmodel.CollectionViewWidth = this.selvimexCollection.Width;
            }
        }
        catch (Exception)
        {

        }


    }
}

/*
 * A popup that edits a posting item through its view model and returns a bool result. While it is
 * open, it listens for view-action messages on a channel keyed by the view model's hash code. A
 * "Save" command closes it with true and "ExitPage" closes it with false. It registers on every
 * open and unregisters on close.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Maui.Views;

namespace RensaTix.Views.ObroLix;

/// <summary>
/// ObroLix 项目发布页面
/// </summary>
public partial class ObroLixItemPostingPopup : Popup<bool>
{
    public ObroLixItemPostingPopup(ObroLixItemPostingViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;
        Closed += Popup_Closed;
        Opened += Popup_Opened;
    }

    private void Popup_Opened(object? sender, EventArgs e)
    {
        // Clearing first keeps a reopened popup from holding two registrations for the same
        // recipient.
        WeakReferenceMessenger.Default.UnregisterAll(this);

        // Only messages sent with this exact token string reach the handler.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(
            this,
            BindingContext.GetHashCode().ToString() ?? "",
            OnViewAction
        );
    }

    private void Popup_Closed(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        string commandParam = message.Value.CommandParam;
        switch (commandParam)
        {
            case "Save":
                try
                {
                    // The close is bounded to five seconds. A cancellation or other failure is
                    // caught and written to trace, so it does not escape this async void handler.
                    CancellationTokenSource cancellationTokenSource = new(TimeSpan.FromSeconds(5));
                    await CloseAsync(true, cancellationTokenSource.Token);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }
                break;
            case "ExitPage":
                try
                {
                    CancellationTokenSource cancellationTokenSource = new(TimeSpan.FromSeconds(5));
                    await CloseAsync(false, cancellationTokenSource.Token);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }
                break;
            // Any other command value leaves the popup open.
            default:
                break;
        }
    }
}

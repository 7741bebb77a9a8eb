/*
 * Shows a popup that closes with a true or false result when a view-action message tagged with its
 * view model's hash code arrives. "SelectionComplete" gives true and "ExitPage" gives false. It
 * subscribes when opened and drops its subscriptions when closed.
 */
using RensaTix.Model;
using RensaTix.Services;
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Maui.Views;
using System.Diagnostics;

namespace RensaTix.Views.Common;

public partial class AIRLinkManagerPopup : Popup<bool>
{
    public AIRLinkManagerPopup()
    {
        InitializeComponent();
    }

    public AIRLinkManagerPopup(AIRLinkManagerViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;

        Closed += Popup_Closed;
        Opened += Popup_Opened;
    }

    private void Popup_Opened(object? sender, EventArgs e)
    {
        // Clearing first stops a second subscription if Opened fires again; only messages sent
        // with the binding context's hash code as token reach this popup.
        WeakReferenceMessenger.Default.UnregisterAll(this);

        // 메시지 수신 및 수신처리
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, $"{this.BindingContext?.GetHashCode()}" ?? "", OnViewAction);
    }

    private void Popup_Closed(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        // Any other command value is ignored and leaves the popup open.
        switch (message.Value.CommandParam)
        {
            case "SelectionComplete":
                try
                {
                    // Closing may take at most five seconds; a cancellation or other failure is
                    // only traced, so the popup may stay open.
                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(true, cts.Token);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine($"{ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
                }
                break;

            case "ExitPage":
                try
                {
                    var cts2 = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(false, cts2.Token);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine($"{ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
                }
                break;
        }
    }

    private void obroLixCollectionView_SizeChanged(object sender, EventArgs e)
    {
        if (this.BindingContext is AIRLinkManagerViewModel viewmodel)
        {
        }
    }
}

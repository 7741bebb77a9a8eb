/*
 * Shows a popup bound to the given view model and closes it with a bool result when a matching
 * view-action message arrives: true for "Save", false for "ExitPage". The subscription is made on
 * open and dropped on close. Its token is the binding context's hash code as text, so only
 * messages sent with that token reach this popup.
 */
using CommunityToolkit.Maui.Core.Views;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.ViewModel;
using System.Diagnostics;

namespace RensaTix.Views.Common;

public partial class RensaTixFuelManagerPopup : Popup<bool>
{
    public RensaTixFuelManagerPopup(RensaTixFuelManagerViewModel viewmodel)
	{
		InitializeComponent();
        BindingContext = viewmodel;
        Closed += Popup_Closed;
        Opened += Popup_Opened;
    }

    private void Popup_Opened(object? sender, EventArgs e)
    {
        // Clearing first stops a second Opened from registering twice, which
        // WeakReferenceMessenger would reject with an exception.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);
    }

    private void Popup_Closed(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        // Any other CommandParam value is ignored and the popup stays open.
        switch (message.Value.CommandParam)
        {
            case "Save":
                {
                    try
                    {
                        // The token gives the close five seconds; a timeout or other failure is
                        // only traced.
                        var ctstoken = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                        await CloseAsync(true, ctstoken.Token);//저장될때 종료
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine($"{ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
                    }
                }
                break;
            case "ExitPage":
                {
                    try
                    {
                        var ctstoken = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                        await CloseAsync(false, ctstoken.Token);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine($"{ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
                    }
                }
                break;
        }
    }
}

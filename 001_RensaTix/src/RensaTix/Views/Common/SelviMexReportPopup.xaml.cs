/*
 * A popup that returns a bool result is closed by messenger messages rather than by its own
 * handlers. When it is built with a view model, opening it subscribes to ViewActionMessage on a
 * channel keyed by that view model's hash code, and closing it unsubscribes. "PostAction" closes
 * with true and "ExitPage" closes with false, each with a five-second cancellation limit. Close
 * failures are traced, not rethrown.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using System.Diagnostics;

namespace RensaTix.Views.Common;

public partial class SelviMexReportPopup : Popup<bool>
{
    public SelviMexReportPopup()
    {
        InitializeComponent();
    }
    public SelviMexReportPopup(ObroLixSocialPostReportViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;
        Closed += Popup_Closed;
        Opened += Popup_Opened;
    }

    void Popup_Opened(System.Object? sender, System.EventArgs e)
    {
        // Clearing earlier registrations first prevents the messenger from throwing on a duplicate
        // registration if Opened fires again.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // Senders must use the view model's hash code, as a string, as the token to reach this
        // popup.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);
    }
    void Popup_Closed(System.Object? sender, System.EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    /// <summary>
    /// Any other command value is ignored, and the popup stays open.
    /// </summary>
    async void OnViewAction(object? recipient, ViewActionMessage message)
    {

        switch (message.Value.CommandParam)
        {
            case "PostAction":
                try
                {
                    //close maui popup
                    using CancellationTokenSource source = new(TimeSpan.FromSeconds(5));
                    await CloseAsync(true, source.Token);
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.Message + e.InnerException?.Message + " " + e.StackTrace);
                }
                break;
            case "ExitPage":

                //close maui popup
                try
                {
                    using CancellationTokenSource source = new(TimeSpan.FromSeconds(5));
                    await CloseAsync(false, source.Token);
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.Message + e.InnerException?.Message + " " + e.StackTrace);
                }
                break;
            default:
                break;
        }
    }
}

/*
 * Closes with a bool result for its caller: true on a "PostAction" view-action message, false on
 * "ExitPage". Messages come through the default weak-reference messenger, keyed by the binding
 * context's hash code, so only senders using that token reach this popup; it registers on open and
 * unregisters on close.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.ViewModel;
using Syncfusion.Maui.Inputs;
using System.Resources;
using System.Diagnostics;

namespace RensaTix.Views.Common;

public partial class ObroLixSocialPostReportPopup : Popup<bool>
{
    public ObroLixSocialPostReportPopup()
    {
        InitializeComponent();
    }

    public ObroLixSocialPostReportPopup(ObroLixSocialPostReportViewModel viewmodel)
        : this()
    {
        BindingContext = viewmodel;
        Closed += Popup_Closed;
        Opened += Popup_Opened;
    }


    private void Popup_Opened(object? sender, EventArgs e)
    {
        // Clearing first stops a reopened popup from registering twice for the same message type
        // and token, which the messenger rejects with an exception.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);

    }

    private void Popup_Closed(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    async private void OnViewAction(object recipient, ViewActionMessage message)
    {
        // Any other command parameter is ignored and leaves the popup open.
        switch (message.Value.CommandParam)
        {
            case "PostAction":
                try
                {
                    // Closing must finish within five seconds; a timeout or other failure is only
                    // traced and the popup stays open.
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
        }
    }
}

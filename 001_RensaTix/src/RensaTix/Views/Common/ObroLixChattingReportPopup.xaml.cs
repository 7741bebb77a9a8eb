/*
 * A popup that yields a bool result: true when a "PostAction" view message arrives, false on
 * "ExitPage". While open, it listens on the default weak-reference messenger, using the binding
 * context's hash code as the channel token, so only messages sent with that token reach it.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;


namespace RensaTix.Views.Common;

public partial class ObroLixChattingReportPopup : Popup<bool>
{
    public ObroLixChattingReportPopup()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Only this constructor hooks the Opened and Closed handlers, so a popup built with the
    /// parameterless one never registers for messages.
    /// </summary>
    public ObroLixChattingReportPopup(ObroLixSocialPostReportViewModel viewmodel)
    {
        InitializeComponent();
        this.BindingContext = viewmodel;
        this.Closed += Popup_Closed;
        this.Opened += Popup_Opened;
    }

    void Popup_Opened(object? sender, EventArgs e)
    {
        // Clearing first avoids a duplicate registration for the same recipient and token if
        // Opened fires again.
        WeakReferenceMessenger.Default.UnregisterAll(this);

        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);
    }
    void Popup_Closed(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }
    /// <summary>
    /// Other command parameters are ignored.
    /// </summary>
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {

            case "PostAction":
                try
                {
                    // Closing gets five seconds; a timeout or any failure is only written to the
                    // trace, never rethrown from this async void handler.
                    CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(true, cts.Token);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }
                break;

            case "ExitPage":
                try
                {
                    CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(false, cts.Token);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }
                break;

        }
    }

}

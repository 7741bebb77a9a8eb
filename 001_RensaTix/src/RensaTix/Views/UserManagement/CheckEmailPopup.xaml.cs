/*
 * Shows a popup that hands its caller true or false depending on a message from its view model. On
 * each open it registers for ViewActionMessage under a token made from the binding context's hash
 * code, so only messages sent with that token reach it; "Save" closes with true and "ExitPage"
 * with false.
 */
using System.Diagnostics;

using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;

using RensaTix.ViewModel;

namespace RensaTix.Views.UserManagement;

public partial class CheckEmailPopup : Popup<bool>
{
    public CheckEmailPopup()
    {
        InitializeComponent();
        this.Closed += Popup_Closed;
        this.Opened += Popup_Opened;
    }

    public CheckEmailPopup(CheckEmailPopupViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;

        this.Closed += Popup_Closed;
        this.Opened += Popup_Opened;

    }

    private void Popup_Opened(object? sender, EventArgs e)
    {
        // Clearing first stops a repeated open from registering the same recipient and token
        // twice, which the messenger would reject.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // BindingContext must be set before the popup opens, since the token is read from it here.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString() ?? "", OnViewAction);
    }

    private void Popup_Closed(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private async void OnViewAction(object? recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "Save":

                try
                {
                    // The five-second token bounds the close; any failure is traced instead of
                    // escaping this async void handler.
                    var ct = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await this.CloseAsync(true, ct.Token);

                }
                catch (Exception _ex)
                {
                    Trace.WriteLine(_ex.Message + _ex.InnerException?.Message + " " + _ex.StackTrace);
                };

                break;

            case "ExitPage":

                try
                {
                    var ct = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await this.CloseAsync(false, ct.Token);

                }
                catch (Exception _ex)
                {
                    Trace.WriteLine(_ex.Message + _ex.InnerException?.Message + " " + _ex.StackTrace);
                };

                break;
        }

        return;
    }
}

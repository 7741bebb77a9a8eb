/*
 * Turns view-model messages into the popup's bool result. The constructor wires Opened and Closed
 * so that the messenger registration exists only while the popup is shown, and OnViewAction maps
 * the command parameter to CloseAsync. Command parameters other than the two closing ones are
 * ignored.
 */
using RensaTix.Helpers;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Storage;
using System.Text.Json;
using Microsoft.Maui.Controls.Shapes;
using CommunityToolkit.Mvvm.Messaging;
using System.Diagnostics;

namespace RensaTix.Views.Common;

public partial class ImageCollectionEditorPopup : Popup<bool>
{
    /// <summary>
    /// The popup on an image collection: the view model's "Save" closes it with true, "ExitPage"
    /// with false (messages keyed by the view model's hash code, listened to while open).
    /// </summary>
    public ImageCollectionEditorPopup(ImageCollectionEditManagerViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;
        Opened += Popup_Opened;
        Closed += Popup_Closed;
    }

    private void Popup_Opened(object? sender, EventArgs e)
    {
        // Clearing any earlier registration first means a repeated Opened does not register this
        // recipient twice.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // The token is the view model's hash code as text, so the view model must send with that
        // same token; a null BindingContext gives an empty token.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);
    }

    private void Popup_Closed(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "Save":
            case "ExitPage":
                try
                {
                    // If closing takes longer than five seconds, the token cancels it, and the
                    // exception is only traced below.
                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(message.Value.CommandParam == "Save", cts.Token);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine($"{ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
                }
                break;
        }
    }
}

/*
 * Settings page that closes itself when its view model asks it to. On load it subscribes to
 * ViewActionMessage, keyed to its current BindingContext, and unsubscribes on unload; both "Save"
 * and "ExitPage" pop the modal.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;

namespace RensaTix;

public partial class RensaTixSettingPage : ContentPage
{

    public RensaTixSettingPage()
    {
        InitializeComponent();

        this.Loaded += _Loaded;
        this.Unloaded += _Unloaded;
    }

    private void _Unloaded(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }
    private void _Loaded(object? sender, EventArgs e)
    {

        // Clearing first keeps a repeated Loaded from registering the same recipient and token
        // twice, which the messenger rejects.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // Senders must use the view model's hash code as text for the token, so only that view
        // model's messages reach this page.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);

    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch(message.Value.CommandParam)

        {
            case "Save":
                // Any exception from popping is discarded, so it never escapes this async void
                // handler.
                try
                {
                    await this.Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                }
                break;
            case "ExitPage":
                try
                {
                    await this.Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                }
                break;
               
        }



    }
}

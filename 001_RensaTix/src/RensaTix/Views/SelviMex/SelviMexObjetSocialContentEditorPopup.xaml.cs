/*
 * A popup that returns a bool and closes itself when a matching ViewActionMessage arrives through
 * the WeakReferenceMessenger. On opening, it registers under a token made from the binding
 * context's hash code, so only senders using that same token reach it; closing the popup removes
 * the registration. "Save" closes it with true and "ExitPage" with false.
 */
using System.Diagnostics;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexObjetSocialContentEditorPopup : Popup<bool>
{
    /// <summary>
    /// With this constructor, no binding context or open/close handlers are set, so the popup never
    /// receives messages.
    /// </summary>
    public SelviMexObjetSocialContentEditorPopup()
    {
        InitializeComponent();
    }

    public SelviMexObjetSocialContentEditorPopup(SelviMexContentEditorViewModel vm)
    {
        InitializeComponent();
        this.BindingContext = vm;
        this.Closed += Popup_Closed;
        this.Opened += Popup_Opened;
    }
    private void Popup_Opened(object? sender, System.EventArgs e)
    {
        // Clears any earlier registration first, because registering the same recipient twice for
        // this message type and token throws.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, (this.BindingContext).GetHashCode().ToString() ?? "", OnViewAction);
    }
    private void Popup_Closed(object? sender, System.EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        // Any other command value is ignored.
        switch (message.Value.CommandParam)
        {
            case "Save":
                try
                {
                    // Gives the close call five seconds before its token is cancelled.
                    var source = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await this.CloseAsync(true, source.Token);
                }
                catch (Exception ex)
                {
                    // Close failures, including that cancellation, are only traced, since an async
                    // void handler has no caller to pass them to.
                    Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }
                break;

            case "ExitPage":
                try
                {
                    var source = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await this.CloseAsync(false, source.Token);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }
                break;
        }
    }
    private void collectionView_SizeChanged(object sender, EventArgs e)
    {
        var vm = this.BindingContext as SelviMexContentEditorViewModel;
    }
}

/*
 * Shows a popup bound to the given view model and returns a bool result when it closes: true on
 * "Save", false on "ExitPage". While open, it listens for ViewActionMessage on a token built from
 * the view model's hash code. Only senders using that same token reach it. It registers when
 * opened and unregisters when closed.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;

namespace RensaTix.Views.PELTAVIATalk;

public partial class PELTAVIATalkVoiceContentEditorPopup : Popup<bool>
{
    public PELTAVIATalkVoiceContentEditorPopup(PELTAVIATalkVoiceContentEditorPopupViewModel viewmodel)
    {
        InitializeComponent();

        BindingContext = viewmodel;
        Closed += Popup_Closed;
        Opened += Popup_Opened;
    }

    private void Popup_Opened(object sender, EventArgs e)
    {
        // Clearing first means reopening the popup does not register the same recipient, message
        // type and token twice, which the messenger rejects.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString(), OnViewAction);

    }

    private void Popup_Closed(object sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "ScrollTo":
                // The messenger calls handlers on the sender's thread, so the scroll is moved onto
                // the UI thread.
                MainThread.BeginInvokeOnMainThread(
                    () =>
                    {
                        PELTAVIATalkVoiceContentEditorPopupViewModel vm = BindingContext as PELTAVIATalkVoiceContentEditorPopupViewModel;
                        // Count - 1 is the last item: with 4 items it scrolls to index 3, aligned
                        // to the end, without animation.
                        audioPanel.ScrollTo(vm.AudioDataList.Count - 1, position: Microsoft.Maui.Controls.ScrollToPosition.End, animate: false);
                    });
                break;
            case "Save":
                try
                {
                    // The token cancels the close after five seconds, and a timeout or any other
                    // failure is only traced, not rethrown.
                    CancellationTokenSource checkCount = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(true, checkCount.Token);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }
                break;
            case "ExitPage":
                try
                {
                    CancellationTokenSource checkCount = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(false, checkCount.Token);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }
                break;
        }
    }
}

/*
 * Shows a popup with a bool result over a comment view model, driven by messages instead of direct
 * calls. While it is open, it listens on the default weak messenger for view actions: one focuses
 * the editor, one closes with true for save, and one closes with false for exit. It also listens
 * on the "GlobalMessage" channel. Listeners are added on open and removed on close, so messages
 * sent outside that window are not handled.
 */
using System.Diagnostics;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Core.Behaviors;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Layouts;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexCommentManagerPopup : CommunityToolkit.Maui.Views.Popup<bool>
{
    public SelviMexCommentManagerPopup(SelviMexCommentViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;

        // Tying registration to these events limits listening to each open-to-close span rather
        // than to the object's lifetime.
        base.Closed += Popup_Closed;
        base.Opened += Popup_Opened;

    }

    private void Popup_Opened(object sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.Register<ViewActionMessage>(this, OnViewAction);

        WeakReferenceMessenger.Default.Register<MessageData, string>(this, "GlobalMessage", SelviMexPageMessageListener);
    }

    private void Popup_Closed(object sender, EventArgs e)
    {
        // UnregisterAll already removes every registration for this recipient, including the
        // tokened one the next line targets.
        WeakReferenceMessenger.Default.UnregisterAll(this);

        WeakReferenceMessenger.Default.Unregister<MessageData, string>(this, "GlobalMessage");
    }



    /// <summary>
    /// Any other CommandParam value matches no case and does nothing.
    /// </summary>
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "SetFocus":
                editMessage.Focus();
                break;

            case "Save":
                try
                {
                    // If closing takes longer than five seconds, the token cancels it; the
                    // resulting exception is traced below rather than thrown out of this async
                    // void handler.
                    CancellationTokenSource source = new CancellationTokenSource(TimeSpan.FromSeconds(5));



                    await this.CloseAsync(true, source.Token);
                }
                catch (Exception objEx)
                {
                    Trace.WriteLine(objEx.Message + objEx.InnerException?.Message + " " + objEx.StackTrace);
                }
                break;

            case "ExitPage":
                try
                {
                    // The same five-second limit applies here, with false as the popup's result.
                    CancellationTokenSource source = new CancellationTokenSource(TimeSpan.FromSeconds(5));



                    await this.CloseAsync(false, source.Token);
                }
                catch (Exception objEx)
                {
                    Trace.WriteLine(objEx.Message + objEx.InnerException?.Message + " " + objEx.StackTrace);
                }
                break;






        }

    }



    private void treeView_SelectionChanged(object sender, Syncfusion.Maui.TreeView.ItemSelectionChangedEventArgs e)
    {

    }
}

/*
 * A modal page that edits a property view model and reports a result to any caller awaiting
 * ResultTask. On load it subscribes to ViewActionMessage under a token built from the view model's
 * hash code, and on unload it drops every subscription. Both "Save" and "ExitPage" complete the
 * task with Status "OK" and Command "SaveComplete" before popping the modal.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Text.Json;
using CommunityToolkit.Mvvm.Messaging;
using ZXing;
using System.Text.Json.Serialization;
using ZXing.Common;
using RensaTix.ViewModel;
using Syncfusion.Maui.Toolkit.Popup;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;

namespace RensaTix;

public partial class ObroLixCollabUserPropertyEditManager : ContentPage
{
    public Task<CommonReturnResult> ResultTask => _resultTcs.Task;
    /// <summary>
    /// Running continuations asynchronously keeps the awaiting caller's code from running inline
    /// inside TrySetResult, ahead of PopModalAsync.
    /// </summary>
    private readonly TaskCompletionSource<CommonReturnResult> _resultTcs =
    new(TaskCreationOptions.RunContinuationsAsynchronously);
    public ObroLixCollabUserPropertyEditManager(ObroLixPropertyEditViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;
        Loaded += ObroLixCollabUserPropertyEditManager_Loaded;
        Unloaded += ObroLixCollabUserPropertyEditManager_Unloaded;
    }
    void ObroLixCollabUserPropertyEditManager_Unloaded(object? sender, System.EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this); // 모든 토큰에 대해 구독 취소
    }
    void ObroLixCollabUserPropertyEditManager_Loaded(object? sender, System.EventArgs e)
    {
        // Clearing first means repeated Loaded events do not register the same recipient and token
        // twice.
        WeakReferenceMessenger.Default.UnregisterAll(this); // 모든 토큰에 대해 구독 취소
        // Senders must use the same token, the view model's hash code as a string, or an empty
        // string when there is no binding context.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, (BindingContext?.GetHashCode().ToString() ?? ""), OnViewAction);
    }
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch(message.Value.CommandParam)
        {
            case "Save":
                 try
                {

                    CommonReturnResult result = new ()
                    {
                        Status ="OK",
                        Command = "SaveComplete",
                    };
                    // TrySetResult keeps the first result; any later message leaves it unchanged
                    // and does not throw.
                    _resultTcs.TrySetResult(result);
                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                }
                break;
            case "ExitPage":
                try
                {

                    CommonReturnResult result = new()
                    {
                        Status = "OK",
                        Command = "SaveComplete",
                    };
                    _resultTcs.TrySetResult(result);
                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                }
                break;

        }
    }
}

/*
 * Shows a modal photo page that takes commands from its view model through WeakReferenceMessenger,
 * registered only while the page is loaded. "SavePhoto" renders photoGrid to an image and hands
 * the file name to the view model. "Save" and "ExitPage" complete ResultTask with OK or Cancel,
 * then close the modal.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using RensaTix.ViewModel;
using DravaRen.Helpers;

namespace RensaTix.Views.Common;

public partial class ObroLixPhotoManager : ContentPage
{
    // 모달 결과
    private readonly TaskCompletionSource<CommonReturnResult> _resultTcs =
        new(TaskCreationOptions.RunContinuationsAsynchronously);
    /// <summary>
    /// Completes once, because TrySetResult ignores later calls. RunContinuationsAsynchronously
    /// keeps awaiting code from running inline inside TrySetResult, before PopModalAsync.
    /// </summary>
    public Task<CommonReturnResult> ResultTask => _resultTcs.Task;

    public ObroLixPhotoManager(ObroLixPhotoManagerViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;

        this.Loaded += _Loaded;
        this.Unloaded += _Unloaded;
    }

    // Notes: https://learn.microsoft.com/ko-kr/dotnet/maui/fundamentals/messaging?view=net-maui-9.0
    // Recommended: Register only when visible
    private void _Loaded(object sender, EventArgs e)
    {
        // Clearing first stops a repeated Loaded from registering the same recipient and token
        // twice, which Register would reject.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // The token is the view model's hash code as a string, so senders must use the same token.
        // A null BindingContext gives an empty token.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this,
            BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);
    }

    // Notes: https://learn.microsoft.com/ko-kr/dotnet/maui/fundamentals/messaging?view=net-maui-9.0
    // Recommended: Unregister when not visible
    private void _Unloaded(object sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    async void OnViewAction(object recipient, ViewActionMessage message)
    {
        var arg = message.Value.CommandParam;
        switch (arg)
        {
            case "SavePhoto":
                try
                {
                    var filename = await Utility.SaveContentViewAsImageAsync(photoGrid);
                    // 앨범에 저장된 파일 경로를 ObroLixPhotoManagerViewModel.PhotoFilePath에 반영
                    if (BindingContext is ObroLixPhotoManagerViewModel vm)
                    {
                        vm.SetPhotoFilePath(filename);
                    }
                }
                catch (Exception ex)
                {
                    // An error from the image save shows an alert, and the view model's path stays
                    // unchanged.
                    await DisplayAlert("Error", ex.Message, "OK");
                }
                break;
            case "Save":
                try {
                    var mr = new CommonReturnResult { Status = "OK", Command = "Save" };
                    // The result is set before the pop, so a failing pop, which is silently
                    // caught, still leaves the result delivered.
                    _resultTcs.TrySetResult(mr);
                    await Navigation.PopModalAsync();

                } catch (Exception ex)
                {
                }
                break;
            case "ExitPage":
                try {
                    var mr = new CommonReturnResult { Status = "Cancel", Command = "ExitPage" };
                    _resultTcs.TrySetResult(mr);
                    await Navigation.PopModalAsync();

                } catch (Exception ex)
                {
                }
                break;
        }
    }
}

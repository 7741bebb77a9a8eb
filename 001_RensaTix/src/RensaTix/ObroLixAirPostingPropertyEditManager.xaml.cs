/*
 * A modal edit page that reports how it was closed through an awaitable result task. The
 * constructor binds the given view model and hooks Loaded and Unloaded. Loaded subscribes to
 * view-action messages on a token built from the view model's hash code, so only messages sent
 * with that token reach this page. Unloaded drops the subscription again. A "Save" or "ExitPage"
 * command completes the result task and then pops the modal page.
 */
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.Helpers;
using RensaTix.Models;
using RensaTix.Services;
using RensaTix.ViewModel;
using System;
using System.Threading.Tasks;
using Syncfusion.Maui.Toolkit.BottomSheet;
using Syncfusion.Maui.Toolkit.Carousel;
using YoutubeExplode.Videos;
using Newtonsoft.Json;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using static Microsoft.Maui.ApplicationModel.Permissions;
using CommunityToolkit.Maui.Views;
using System.Text.Json.Serialization;
using SkiaSharp;
using Syncfusion.Maui.ProgressBar;
using System.Reflection.Metadata.Ecma335;

namespace RensaTix;

public partial class ObroLixAirPostingPropertyEditManager : ContentPage
{
    /// <summary>
    /// RunContinuationsAsynchronously keeps the caller awaiting ResultTask from resuming inside
    /// TrySetResult, so that code does not run before PopModalAsync has started.
    /// </summary>
    private readonly TaskCompletionSource<CommonReturnResult> _resultTcs =
    new(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <summary>
    /// Completes once, when the view model sends "Save" (Status "OK", Command "SaveComplete") or
    /// "ExitPage" (Status "Cancel", Command "ExitPage").
    /// </summary>
    public Task<CommonReturnResult> ResultTask => _resultTcs.Task;
    public ObroLixAirPostingPropertyEditManager(ObroLixPropertyEditViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;

        this.Loaded += ObroLixAirPostingPropertyEditManager_Loaded;
        this.Unloaded += ObroLixAirPostingPropertyEditManager_Unloaded;

    }

    private void ObroLixAirPostingPropertyEditManager_Unloaded(object sender, EventArgs e)
    {
        // Removes every registration this page holds, so the messenger stops delivering to it once
        // it leaves the screen.
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private void ObroLixAirPostingPropertyEditManager_Loaded(object sender, EventArgs e)
    {
        // Extra safeguard: ensure no old token subscriber when re-opened
        WeakReferenceMessenger.Default.UnregisterAll(this);

        // Register ONCE
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(
            recipient: this,
            token: BindingContext?.GetHashCode().ToString() ?? "",
            handler: OnViewAction
        );
    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        // Any other CommandParam value matches no case and is ignored.
        switch (message.Value.CommandParam)
        {
            case "Save":
                try
                {

                    var result = new CommonReturnResult { Status = "OK", Command = "SaveComplete" };
                  
                    // TrySetResult returns false rather than throwing if the task is already
                    // completed, so only the first Save or ExitPage sets the result.
                    _resultTcs.TrySetResult(result);
                    await Navigation.PopModalAsync();
                }
                catch (Exception ee)
                { }
                break;
            case "ExitPage":
                try
                {
                   
                    var result = new CommonReturnResult { Status = "Cancel", Command = "ExitPage" };
                    
                    _resultTcs.TrySetResult(result);
                    await Navigation.PopModalAsync();
                }
                catch (Exception ee)
                { }
                break;
        }
    }
}

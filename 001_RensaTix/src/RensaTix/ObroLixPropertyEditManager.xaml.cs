using System;
using System.Threading.Tasks;

#if IOS || MACCATALYST
using Metal;
using MetalKit;
using CoreGraphics;
#endif
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json;
using RensaTix.ViewModel;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Toolkit.BottomSheet;
using static System.Net.Mime.MediaTypeNames;
using Color = Microsoft.Maui.Graphics.Color;
using CommunityToolkit.Maui.Storage;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.ApplicationModel;


#if ANDROID
using Android.Views;
using Android.Widget;
using Microsoft.Maui.Platform;
using System.Runtime.InteropServices.JavaScript;
using RensaTix.Contract;
using RensaTix.GlobalResources.Helper;
using SkiaSharp.Extended.Svg;
using Rect = Microsoft.Maui.Graphics.Rect;
using MetadataExtractor.Formats.Jpeg;


#elif IOS || MACCATALYST
using UIKit;
#endif


namespace RensaTix;

public partial class ObroLixPropertyEditManager : ContentPage
{
    // A TaskCompletionSource is used to communicate the result. 
    private readonly TaskCompletionSource<CommonReturnResult> _resultTcs = new TaskCompletionSource<CommonReturnResult>(TaskCreationOptions.RunContinuationsAsynchronously);

    // Expose the result as a Task.
    public Task<CommonReturnResult> ResultTask => _resultTcs.Task;
    public ObroLixPropertyEditManager(ObroLixPropertyEditViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;
        this.Loaded += ObroLixPropertyEditManager_Loaded;
        this.Unloaded += ObroLixPropertyEditManager_Unloaded;


    }

    private void ObroLixPropertyEditManager_Unloaded(object sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private void ObroLixPropertyEditManager_Loaded(object sender, EventArgs e)
    { 
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(
     this, BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);
    }
    // Handle the view action message
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "Save":
                try
                {
                    CommonReturnResult result = new CommonReturnResult()
                    {
                        Status = "OK",
                        Command = "SaveComplete"
                    };
                    _resultTcs.TrySetResult(result);
                    await this.Navigation.PopModalAsync();
                }
                catch (Exception ex)
                { }
                break;
            case "ExitPage":
                try
                {
                    CommonReturnResult result = new CommonReturnResult()
                    {
                        Status = "Cancel",
                        Command = "ExitPage"
                    };
                    _resultTcs.TrySetResult(result);
                    await this.Navigation.PopModalAsync();
                }
                catch (Exception ex)
                { }
                break;

        }


    }
}

namespace RensaTix;

using System;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Licensing;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.Toolkit.BottomSheet;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Views;
using Plugin.Maui.Audio;
using FFImageLoading;
using Syncfusion.Maui.ProgressBar;
using LocalizationResourceManager.Maui;
using RensaTix.Models;
using RensaTix.Helpers;

#if IOS || MACCATALYST
using RensaTix.Platforms.iOS;
using RensaTix.Platforms.MacCatalyst;
#endif

public partial class MyRensaTixObjetManager : ContentPage
{
    public MyRensaTixObjetManager()
    {
        try
        {
            InitializeComponent();
        }
        catch (Exception ex)
        {
            LogHelper.CreateLogWithException("Error", GetType().Name, ex);
        }
    }
}

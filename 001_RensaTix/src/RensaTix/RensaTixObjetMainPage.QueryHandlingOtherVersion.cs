namespace RensaTix;

using System.Collections;
using System.Net.NetworkInformation;
using System.Net.WebSockets;
using System.Web;
using Azure.Communication.PhoneNumbers;
using Azure.Identity;
using Azure.Messaging;
using Azure.Storage;
using Azure.Storage.Blobs;
using CommunityToolkit.Maui.Camera;
using CommunityToolkit.Mvvm.Input;
using Microsoft.CognitiveServices.Speech;
using Microsoft.CognitiveServices.Speech.Audio;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using MauiIcons.Material.Outlined;
using MauiIcons.Fluent;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.Maui.DataSource;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.Popup;
using ZXing.Net.Maui;
#if ANDROID
using Android.Provider;
using Android.Webkit;
using AndroidX.Core.Content;
using Microsoft.Maui.Platform;
using Java.Lang;
#elif IOS || MACCATALYST
using AVFoundation;
using CoreVideo;
using Speech;
using EventKit;
using UIKit;
#elif WINDOWS
#endif
using MauiApp = Microsoft.Maui.Controls.Application;
using System.Text.Json;
using LocalizationResourceManager.Maui;

public partial class RensaTixObjetMainPage : ContentPage, IQueryAttributable
{
    private sealed partial class ux
    {
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("objectivesPrompt"))
        {
            if ((query["objectivesPrompt"] != null) && ((string)query["objectivesPrompt"] != ""))
            {
                objectivesPrompt = HttpUtility.UrlDecode((string)(query["objectivesPrompt"]!));
                objectivesPromptIsGenerated = true;
            }
        }
    }
}

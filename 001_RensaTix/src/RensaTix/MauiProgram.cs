using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Views;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.LifecycleEvents;
using Microsoft.Extensions.Logging;
using SkiaSharp.Views.Maui.Controls.Hosting;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core.Hosting;
using Syncfusion.Maui.Inputs;
using Plugin.LocalNotification;
using Maui.FFImageLoading;
using Plugin.Maui.ShellTabBarBadge;
using System.Globalization;
using Plugin.Maui.Audio;
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.Handlers;
#if IOS || MACCATALYST
using WebKit;
#endif
using Microsoft.Maui.Platform;
#if IOS || MACCATALYST
using UIKit;
using CoreGraphics;
#endif

namespace RensaTix;
public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseSkiaSharp()
            .UseMauiCommunityToolkit((options) =>
            {
                options.SetPopupDefaults(new DefaultPopupSettings()
                {
                    CanBeDismissedByTappingOutsideOfPopup = true,
                    BackgroundColor = Colors.White,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(0,0,0,0),
                    Padding = new Thickness(0)
                });
                options.SetPopupOptionsDefaults(new DefaultPopupOptionsSettings
                {
                    CanBeDismissedByTappingOutsideOfPopup = true,
                    Shadow= null,
                    Shape = null
                });
            })
            .UseLocalNotification(config =>
            {
                config.AddAndroid(android => android.AddChannel(new Plugin.LocalNotification.Core.Models.AndroidOption.AndroidNotificationChannelRequest
                {
                    Id = "rensatix_local_channel",
                    Name = "RensaTix Local Notification  Service Channel",
                    Description = "RensaTix Notifications",
                    Importance = Plugin.LocalNotification.Core.Models.AndroidOption.AndroidImportance.High,
                    ShowBadge = true
                }));
            })
        #if IOS || MACCATALYST
            .ConfigureLifecycleEvents(events => events.AddiOS(ios => ios
                    .SceneWillConnect((scene, session, options) =>
                    {  
                         if (scene is UIWindowScene windowScene )
                         {  
                            if (windowScene.SizeRestrictions != null)                
                            {
                                var min = new CGSize(420, 720);                  
                                var max = new CGSize(420, 720);                
                                windowScene.SizeRestrictions.MinimumSize = min;
                                windowScene.SizeRestrictions.MaximumSize = max;
                            }
                         }
                    })))
                    #endif
            .ConfigureMauiHandlers(handlers =>
            {                
            })
            .ConfigureSyncfusionCore()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                fonts.AddFont("Pretendard-Black.ttf", "PretendardBlack");
                fonts.AddFont("Pretendard-Bold.ttf", "PretendardBold");
                fonts.AddFont("Pretendard-ExtraBold.ttf", "PretendardExtraBold");
                fonts.AddFont("Pretendard-ExtraLight.ttf", "PretendardExtraLight");
                fonts.AddFont("Pretendard-Light.ttf", "PretendardLight");
                fonts.AddFont("Pretendard-Medium.ttf", "PretendardMedium");
                fonts.AddFont("Pretendard-Regular.ttf", "PretendardRegular");
                fonts.AddFont("Pretendard-SemiBold.ttf", "PretendardSemiBold");
                fonts.AddFont("Pretendard-Thin.ttf", "PretendardThin");
                fonts.AddFont("digital-7.ttf", "digital7");
                fonts.AddFont("FluentSystemIcons-Regular.ttf", "FluentUI");
            });
            builder.UseLocalizationResourceManager(settings =>
            {
                settings.AddResource(RensaTix.Resources.Strings.AppResources.ResourceManager);
                settings.RestoreLatestCulture(true);
            });
            builder.UseFFImageLoading();
#if DEBUG
        builder.Logging.AddDebug();
#endif
        builder.Services.AddSingleton(FileSystem.Current);
        builder.Services.AddSingleton(FilePicker.Default);
        builder.Services.AddSingleton<IAudioManager>(AudioManager.Current);
        builder.Services.AddSingleton<Services.IRuntimeFontService>(sp =>
        {
            var fontRegistrar = sp.GetRequiredService<IFontRegistrar>();
            var fontManager = sp.GetRequiredService<IFontManager>();
            return new Services.RuntimeFontService(fontRegistrar, fontManager);
        });

        builder.Services.AddSingleton<Services.IPushRensaTixNotificationActionService, Services.PushRensaTixNotificationActionService>();
        builder.Services.AddSingleton<Services.ISoftKeyboardService, Services.SoftKeyboardService>();
        builder.Services.AddSingleton<ViewModel.SelviMexSelectorViewModel>(); // the story selector popup and its callers share this one instance (GetService)
        builder.Services.AddTransient<ViewModel.PELTAVIAMessageViewerViewModel>(); // the message viewer page is built with its view model
        Routing.RegisterRoute("PELTAVIAMessageViewer", typeof(Views.PELTAVIAMessage.PELTAVIAMessageViewer)); // the message list opens a message by this route
        // The story and media pages the app opens by these routes, each built with its view model.
        builder.Services.AddTransient<ViewModel.SelviMexContentViewModel>();
        builder.Services.AddTransient<ViewModel.MediaViewerManagerViewModel>();
        Routing.RegisterRoute("SelviMexViewrManager", typeof(Views.SelviMex.SelviMexContentManager));
        Routing.RegisterRoute("SelviMexShortStoryViewrManager", typeof(Views.SelviMex.SelviMexShortMediaContentManager));
        Routing.RegisterRoute("MediaViewerManager", typeof(Views.Common.MediaViewerManager));
        Routing.RegisterRoute("WebViewViewerManager", typeof(Views.Common.WebViewViewerManager));
        builder.Services.AddSingleton<Helpers.OpenAiImageHelper>(sp =>
        {
            var endpoint = "https://image-service.example/";
            return new Helpers.OpenAiImageHelper(new HttpClient(), endpoint);
        });
        string uiCulture = Preferences.Get("uiCulture", "");

        if (uiCulture.Length > 0)
        {
            CultureInfo cultureInfo = new CultureInfo(uiCulture);
            System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
        }
        else
            uiCulture = CultureInfo.CurrentUICulture.ToString().ToLower();
#if ANDROID || IOS || MACCATALYST
        ConfigureBundleTestResources();
#endif

#if IOS || MACCATALYST
        WebViewHandler.Mapper.AppendToMapping("DisableZoom", (handler, view) =>
        {
            WKWebView webView = handler.PlatformView;
            if (webView != null)
            {
                webView.ScrollView.MinimumZoomScale = 1;
                webView.ScrollView.MaximumZoomScale = 1;
                webView.ScrollView.BouncesZoom = false;
            }
        });
#endif
        return builder.Build();
    }


    private static void ConfigureBundleTestResources()
    {
        Plugin.Maui.ShellTabBarBadge.ShellTabBarBadgeCommunityToolkit.Init(
            options =>
            {
                options.FontSize = 10;
                options.Color = Colors.Red;
                options.TextColor = Colors.White;
            });
    }
}

#region Info
public static class MauiExceptions
{
    public static event UnhandledExceptionEventHandler UnhandledException;

    static MauiExceptions()
    {
        AppDomain.CurrentDomain.UnhandledException += (o, e) => UnhandledException?.Invoke(o, e);

#if IOS || MACCATALYST
        ObjCRuntime.Runtime.MarshalManagedException += (_, args) => args.ExceptionMode = ObjCRuntime.MarshalManagedExceptionMode.UnwindNativeCode;
#endif
    }
}
#endregion

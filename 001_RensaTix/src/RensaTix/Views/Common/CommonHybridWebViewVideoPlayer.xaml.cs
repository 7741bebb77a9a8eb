using RensaTix.Helpers;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Web;
using System.Windows.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Platform;
using Syncfusion.Maui.Buttons;
// Alias
using Colors = Microsoft.Maui.Graphics.Colors;
using System.Dynamic;
using CommunityToolkit.Maui.Behaviors;

namespace RensaTix.Views.Common;

public partial class CommonHybridWebViewVideoPlayer : ContentView
{
    private string _source        = "default";
    public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(double), typeof(CommonHybridWebViewVideoPlayer), default(double), BindingMode.TwoWay, propertyChanged: OnPositionChanged);

    private static void OnPositionChanged(BindableObject bindable, object oldValue, object newValue)
    {
        _ = (CommonHybridWebViewVideoPlayer)bindable;
    }

    public double Position
    {
        get => (double)GetValue(PositionProperty); 
        set => SetValue(PositionProperty, value);
    }
        
    public static readonly BindableProperty SourceProperty      = BindableProperty.Create(nameof(Source), typeof(string), typeof(CommonHybridWebViewVideoPlayer),string.Empty, BindingMode.TwoWay, propertyChanged: OnSourceChanged);

    private static void OnSourceChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ((CommonHybridWebViewVideoPlayer)bindable).SetSource();
    }

    private static void OnCoerceChanged(BindableObject bindable, object oldValue)
    {
        ((CommonHybridWebViewVideoPlayer)bindable).SetSource();
    }

    public string Source
    {
        get => (string)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }
        
    
    public static readonly BindableProperty IsPlayProperty = BindableProperty.Create("IsPlay", typeof(bool), typeof(CommonHybridWebViewVideoPlayer), false, BindingMode.OneWay, propertyChanged: OnIsPlayChanged);

    private static void OnIsPlayChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ((CommonHybridWebViewVideoPlayer)bindable).SetPayMode();
    }

    public bool IsPlay
    {
        get => (bool)GetValue(IsPlayProperty);
        set => SetValue(IsPlayProperty, value);
    }

    public void SetSource()
    {
        try
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                await Task.Delay(500);
                if (Source is null)
                    await HybridWebView.EvaluateJavaScriptAsync("stopVideo()");
                else
                {
                    if (Source == "default") return;
                    await HybridWebView.EvaluateJavaScriptAsync("setSource(\'" + HttpUtility.JavaScriptStringEncode(Source) + "\', true, '', true, true, 'cover')");
                }
                }
                catch (Exception)
                {
                    // ignored
                }
            });
        }
        catch (Exception)
        {
            // ignored
        }
    }

    public void SetPayMode()
    {
                
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                if (IsPlay==true)
                {
                    if(Source == "default") return;
                    if(String.IsNullOrEmpty(Source)) return;
                    if(_isVideoMediaLoaded)
                        await HybridWebView.EvaluateJavaScriptAsync("playVideo()");
                }
                else
                {
                    if(Source == "default") return;
                    if(String.IsNullOrEmpty(Source)) return;
                    if(_isVideoMediaLoaded)
                        await HybridWebView.EvaluateJavaScriptAsync("pauseVideo()");
                }
            }
            catch (Exception)
            {
                // ignored
            }
        });
    }

    
        
    private bool _wasPlayingBeforeSleep = false;

    public ImageSource PlayStopIcon { get; set; } = (ImageSource)"play_w_96.png";
    public CommonHybridWebViewVideoPlayer()
    {
        InitializeComponent();
        HybridWebView.SetInvokeJavaScriptTarget(this);
        InitPage();

            
            
        this.Loaded += (s, e) =>
        {
            if (this.Window != null)
            {
                this.Window.Stopped += Window_Stopped;
                this.Window.Resumed += Window_Resumed;
            }
        };

        this.Unloaded += (s, e) =>
        {
            if (this.Window != null)
            {
                this.Window.Stopped -= Window_Stopped;
                this.Window.Resumed -= Window_Resumed;
            }
        };

    }

    private void Window_Stopped(object sender, EventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                if (IsPlay==true)
                {
                    if(Source == "default") return;
                    if(String.IsNullOrEmpty(Source)) return;
                    if(_isVideoMediaLoaded)
                        await HybridWebView.EvaluateJavaScriptAsync("pauseVideo()");
                }
            }
            catch (Exception)
            {
            }
        });
    }

    private void Window_Resumed(object sender, EventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                if (IsPlay==true)
                {
                    if(Source == "default") return;
                    if(String.IsNullOrEmpty(Source)) return;
                    if(_isVideoMediaLoaded)
                        await HybridWebView.EvaluateJavaScriptAsync("playVideo()");
                }
            }
            catch (Exception)
            {
            }
        });
    }
    
    public ICommand NavigateCommand { get; set; }
    private void InitPage()
    {
        NavigateCommand = new Command<string>(delegate (string param)
        {
            switch (param)
            {
                case "MuteORPlay":
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            if(_isVideoLoade)
                            {
                                var result = await HybridWebView.EvaluateJavaScriptAsync("toggleMuted()");

                                switch (result)
                                {
                                    case "true":
                                        PlayStopIcon = "play_w_96.png";
                                        break;
                                    case "false":
                                        PlayStopIcon = "mute_w_96.png";
                                        break;
                                }
                                OnPropertyChanged("PlayStopIcon");
                            }
                        }
                        catch (Exception e)
                        {
                            // ignored
                        }
                    });
                    break;
                case "Replay":
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            if (IsPlay == true)
                            {
                                if (Source == "default") return;
                                if (String.IsNullOrEmpty(Source)) return;
                                await HybridWebView.EvaluateJavaScriptAsync("replayVideo()");
                            }
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                    });
                    break;

            }
        }, _ => true);
        
        controlGrid.BindingContext = this;
    }

    // Message struct class
    public class VideoPlayerMessage
    {
        public string eventName { get; set; } // for video event
        public string @event { get; set; }    // for JS postMessage format
        public string source    { get; set; }
        public int    width     { get; set; }
        public int    height    { get; set; }
        public double duration  { get; set; }
        public double currentTime { get; set; }
        //Error
        public int    code          { get; set; } // video error code
        public string message       { get; set; } // error message
    }

    /// <summary>
    /// Parses JSON safely; returns false when the text is empty or not valid JSON.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="text"></param>
    /// <param name="result"></param>
    /// <returns></returns>
    private bool TryParseJson<T>(string text, out T result)
    {
        result = default;
        if (string.IsNullOrWhiteSpace(text))
            return false;

        try
        {
            using var doc = JsonDocument.Parse(text); // ตรวจ valid JSON ก่อน
            result = JsonSerializer.Deserialize<T>(text);
            return result != null;
        }
        catch
        {
            return false;
        }
    }
        
    private bool _isVideoLoade = false;
    private bool _isVideoMediaLoaded = false;

    public async Task safePost(string message)
    {
        if(Source == "default") return;
        
        if (TryParseJson(message, out VideoPlayerMessage data))
        {
            string eventName = data?.@event ?? data?.eventName;

            switch (eventName)
            {
                case "loadedmetadata":
                    _isVideoMediaLoaded = true;
                    break;
                case "play":
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        try
                        {
                            overlayGrid.IsVisible = false;
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                    });
                    break;
                case "ended":
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        try
                        {
                            overlayGrid.IsVisible = true;
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                    });
                    break;
                case "error":

                    break;
            }
        }
        else
        {
            if (message == "loadvideo")
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        if (Source == "default") return;
                        if (_source == Source) return;
                        if (!_isVideoMediaLoaded)
                        {
                            _isVideoLoade = true;
                            _source = Source;
                            await HybridWebView.EvaluateJavaScriptAsync("setSource('" + HttpUtility.JavaScriptStringEncode(Source) + "', true, '', true, true, 'cover')");
                        }

                    }
                    catch (Exception)
                    {
                    }
                }); 
            }
        }
        
        
    }

    private void HybridWebView_WebViewInitialized(object sender, WebViewInitializedEventArgs e)
    {
        if (e.PlatformArgs == null)
            return;

#if ANDROID15_0_OR_GREATER
try
{
    var settings = e.PlatformArgs.WebView.Settings;
    settings.MixedContentMode = Android.Webkit.MixedContentHandling.AlwaysAllow;
    
    settings.AllowContentAccess = true;
    settings.AllowFileAccess = true;

    settings.UseWideViewPort = true;
    settings.LoadWithOverviewMode = true;

    settings.JavaScriptEnabled = true;
    settings.DomStorageEnabled = true;
    settings.MediaPlaybackRequiresUserGesture = false;
       
    
}
catch (Exception ex)
{
    // ignored
}
       
#endif
        
#if IOS18_0_OR_GREATER
try
{
    e.PlatformArgs.Configuration.IgnoresViewportScaleLimits = false;
}
catch (Exception ex)
{
    // ignored
}
#endif
      
    }

    private void HybridWebView_WebResourceRequested(object sender, WebViewWebResourceRequestedEventArgs e)
    {
    }
}

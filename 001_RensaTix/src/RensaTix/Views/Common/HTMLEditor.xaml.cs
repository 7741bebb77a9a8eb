using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using System.Diagnostics;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace RensaTix.Views.Common;

public partial class HTMLEditor : ContentView
{
    public static readonly BindableProperty HtmlTextProperty =
BindableProperty.Create(nameof(HtmlText), typeof(string), typeof(HTMLEditor), default(string), BindingMode.TwoWay, propertyChanged: OnHtmlTextChanged);

    public string HtmlText
    {
        get { return (string)GetValue(HtmlTextProperty); }
        set { SetValue(HtmlTextProperty, value); }
    }
    private bool _isLoaded = false;

    #region pubic property

    private static async void OnHtmlTextChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (HTMLEditor)bindable;
    }
    public HTMLEditor()
	{
		InitializeComponent();
		InitPage();
        HybridWebView.SetInvokeJavaScriptTarget(this);
    }

    public DataItem Data { get; set; }

    public ICommand NavigateCommand { get; set; }


    void WebView_Navigating(object? sender, WebNavigatingEventArgs e)
    {
        var s = Dispatcher.Dispatch(async () =>
        {
        });
    }

    private async void OnWebViewNavigated(object? sender, WebNavigatedEventArgs e)
    {
    }
    #endregion

    #region InitPage
    private void InitPage()
    {
        NavigateCommand = new Command<string>((param) => {
            switch (param)
            {
                case "GoBackward":
                    break;
                case "GoMenu":
                    break;
                default:
                    break;
            }

            Trace.WriteLine($"NavigateCommand = {param}");
        }, (arg) => true);

        BindingContext = this;
        // Registering under this instance's hash code as the token means only messages sent with
        // that token reach this editor.
        WeakReferenceMessenger.Default.Register<MessageData, string>(this, this.GetHashCode().ToString(), (r, m) =>
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                Trace.WriteLine($"{this.GetType().Name} = {m.Command}");
                switch (m.Command)
                {
                    case "SaveWepage":
                        break;
                }
                (NavigateCommand as Command)!.ChangeCanExecute();
            });
        });

        (NavigateCommand as Command)!.ChangeCanExecute();
    }
    #endregion
    public class BrowserParamData
    {
        public string? Command { get; set; }
        public string? Data { get; set; }
        public double Browser { get; set; }
    }

    /// <summary>
    /// Called from page script through the invoke target set in the constructor; the reply is
    /// always SetHTMLText with the Block.Source property, or null when Data is unset.
    /// </summary>
    public async Task<BrowserParamData> GetBrowserParamAsync(string command, string data)
    {
        var source = Data?.Properties.Get("Block.Source") as string;
        Trace.WriteLine($"GetBrowserParamAsync: command={command} data = {data} source ={source}");
        return new BrowserParamData { Command = "SetHTMLText", Data = source };
    }

    /// <summary>
    /// Despite the name, this escapes the input for JavaScript rather than decoding it; null or
    /// empty input gives null.
    /// </summary>
    public static string? DecodeUnicodeEscape(string input)
    {
        if (string.IsNullOrEmpty(input)) return null;
        return JavaScriptEncoder.Default.Encode(input);
    }

    public static string DecodeUnicodeEscapeByCustom(string input)
    {
        string pattern = @"\\u([0-9A-Fa-f]{4})";

        string result = Regex.Replace(input, pattern, match =>
        {
            var hex = match.Groups[1].Value;
            // Four hex digits always fit in one UTF-16 code unit, so the char cast never
            // truncates.
            int code = int.Parse(hex, System.Globalization.NumberStyles.HexNumber);
            return ((char)code).ToString();
        });

        result = Regex.Replace(result, @"\\(.)", m => m.Groups[1].Value switch { "n" => "\n", "r" => "\r", "t" => "\t", "b" => "\b", "f" => "\f", var c => c }, RegexOptions.Singleline);

        return result;
    }
    private async Task<string> GetHTMLText()
    {
        var result = await HybridWebView.EvaluateJavaScriptAsync("GetHTMLText()");
        Trace.WriteLine("GetHTMLText =" + DecodeUnicodeEscapeByCustom(result));
        return DecodeUnicodeEscapeByCustom(result);
    }

    private async Task SetHTMLText(string text)
    {
        // Serialize wraps the text in double quotes and escapes quotes, backslashes and control
        // characters, so the argument passes as one string.
        var source = JsonSerializer.Serialize(text);

        var result = await HybridWebView.EvaluateJavaScriptAsync("sethtml(" + source + ")");
    }

    #region HybridWebView
    private void HybridWebView_WebViewInitialized(object sender, WebViewInitializedEventArgs e)
    {

        if (e.PlatformArgs == null) return;
#if IOS || MACCATALYST
        e.PlatformArgs.Configuration.IgnoresViewportScaleLimits = false;
#endif
        // Pushing the content is deferred through the dispatcher so the script call runs after the
        // view is set up; _isLoaded is set only once that push completes.
        var s = Dispatcher.Dispatch(async () =>
        {
            await SetHTMLText(HtmlText);
            Trace.WriteLine("HtmlText =" + HtmlText);
            _isLoaded = true;
        });
    }

    private void HybridWebView_WebResourceRequested(object sender, WebViewWebResourceRequestedEventArgs e)
    {
    }
    #endregion
}

using RensaTix.ViewModel;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Inputs;
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Application = Microsoft.Maui.Controls.Application;
using Colors = Microsoft.Maui.Graphics.Colors;
using MenuItem = Microsoft.Maui.Controls.MenuItem;

namespace RensaTix.Views.Common;

public partial class HTMLInLineEditor : ContentView
{
    private bool _isColorPickerOpen = false;
    
    private int _textFontSize = 16;
    private Microsoft.Maui.Graphics.Color _textColor = Colors.Black;

    public HTMLInLineEditor()
    {
        InitializeComponent();
        // Makes this object's public methods callable from JavaScript, so the page can call
        // OnHTMLChanged and GetBrowserParamAsync by name.
        HybridWebView.SetInvokeJavaScriptTarget(this);
        // Point sizes offered by the size picker; TextFontSize is bound two-way to its selection.
        FontSizes = new ObservableCollection<int>
        {
            6,
            7,
            8,
            9,
            10,
            12,
            14,
            16,
            18,
            20,
            24,
            28,
            32,
            36,
            48,
            54,
            64,
            74,
        };
        InitPage();
    }

    public ObservableCollection<int> FontSizes { get; }
    public int TextFontSize
    {
        get => _textFontSize;
        set
        {
            _textFontSize = value;
            OnPropertyChanged(nameof(TextFontSize));
            // Every size change is pushed to the editor with a "pt" suffix. Example: 18 sends
            // ExecuteCommand('fontSize', '18pt').
            MainThread.BeginInvokeOnMainThread(async() => {await HybridWebView.EvaluateJavaScriptAsync($"ExecuteCommand('fontSize', '{_textFontSize}pt')");});
        }
    }

    public bool IsColorPickerOpen
    {
        get => _isColorPickerOpen;
        set
        {
            _isColorPickerOpen = value;
            OnPropertyChanged(nameof(IsColorPickerOpen));
        }
    }

    public ICommand NavigateCommand { get; set; }
    private void InitPage()
    {
        NavigateCommand = new Command<string>(async(param) =>
                                              {
                                                  // Parameter strings must match the CommandParameter
                                                  // values in the XAML exactly, including
                                                  // "SetItialic". An unknown value is only logged.
                                                  switch (param) {
                                                      case "ColorPickerOpen" :
                                                          // The font size button opens the picker; the
                                                          // picker's accept action sends no key handled here.
                                                          IsColorPickerOpen = true;
                                                          break;
                                                      case "SetBold" :
                                                          MainThread.BeginInvokeOnMainThread(async() => {await HybridWebView.EvaluateJavaScriptAsync("ExecuteCommand('bold')");});
                                                          break;
                                                      case "SetItialic" :
                                                          MainThread.BeginInvokeOnMainThread(async() => {await HybridWebView.EvaluateJavaScriptAsync("ExecuteCommand('italic')");});
                                                          break;
                                                      case "SetUnderline" :
                                                          MainThread.BeginInvokeOnMainThread(async() => {await HybridWebView.EvaluateJavaScriptAsync("ExecuteCommand('underline')");});
                                                          break;
                                                      case "IncFontSize":
                                                          var nextSize = FontSizes.FirstOrDefault(s => s > TextFontSize);
                                                          if (nextSize > 0)
                                                              TextFontSize = nextSize;
                                                          break;
                                                      case "AlignLeft":
                                                          MainThread.BeginInvokeOnMainThread(async() => {await HybridWebView.EvaluateJavaScriptAsync("ExecuteCommand('justifyLeft')");});
                                                          break;

                                                      case "AlignCenter":
                                                          MainThread.BeginInvokeOnMainThread(async() => {await HybridWebView.EvaluateJavaScriptAsync("ExecuteCommand('justifyCenter')");});
                                                          break;




                                                      case "AlignEnd":
                                                          MainThread.BeginInvokeOnMainThread(async() => {await HybridWebView.EvaluateJavaScriptAsync("ExecuteCommand('justifyRight')");});
                                                          break;



                                                      case "AlignJustify":
                                                          MainThread.BeginInvokeOnMainThread(async() => {await HybridWebView.EvaluateJavaScriptAsync("ExecuteCommand('justifyFull')");});
                                                          break;



                                                      case "ExitPage":
                                                          await Navigation.PopModalAsync();
                                                          break;
                                                  }
                                                  System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
                                              }, 
                                              (arg) =>
                                              {
                                                  return true;
                                              }
                                              );
    
        // Toolbar bindings point at this view, not at the page's view model.
        controlGrid.BindingContext = this;
    }

    public Microsoft.Maui.Graphics.Color TextColor
    {
        get => _textColor;
        set
        {
            _textColor = value;
            // Sends the colour as a hex string to the editor's fontColor command.
            MainThread.BeginInvokeOnMainThread(async() => {await HybridWebView.EvaluateJavaScriptAsync("ExecuteCommand('fontColor','" + _textColor.ToHex() + "')");});
            OnPropertyChanged(nameof(TextColor));
        }
    }

    /// <summary>
    /// Answers a page request by sending the view model's current HTML under the SetHTMLText
    /// command. Data is null when no matching view model is bound.
    /// </summary>
    public async Task<BrowserParamData> GetBrowserParamAsync(string command, string data)
    {
        var BindingContext = this.BindingContext as SelviMexContentEditorViewModel;

        return new BrowserParamData()
        {
            Command = "SetHTMLText",
            Data = BindingContext?.HTMLContentText
        };
    }

    //함수명도 계약임, 오탈자 방치하면 연결이 안됨.
    public async void OnHTMLChanged(string html)
    {
        var BindingContext = this.BindingContext as SelviMexContentEditorViewModel;
        // Needs a SelviMexContentEditorViewModel as BindingContext; any other context throws
        // here.
        BindingContext.HTMLContentText = UnescapeOrRaw(html);
    }

    /// <summary>
    /// The page's text with its escapes undone; text that holds no valid escape sequence (such
    /// as a Windows path) is kept as it came.
    /// </summary>
    public static string UnescapeOrRaw(string html)
    {
        try
        {
            return System.Text.RegularExpressions.Regex.Unescape(html);
        }
        catch (ArgumentException)
        {
            return html;
        }
    }

    public async void Init()
    {
        MainThread.BeginInvokeOnMainThread(async()=> 
                                          {
                                              // Yields and then waits 500 ms before loading stored
                                              // HTML, giving the web page time to define
                                              // updateHtml. The view model must be set by then, or
                                              // the next line throws.
                                              await Task.Yield();
                                              await Task.Delay(500);
                                              var BindingContext = this.BindingContext as SelviMexContentEditorViewModel;
                                              await SetHTMLText(BindingContext.HTMLContentText);
                                          });
    }
    

    public class BrowserParamData
    {
        public string Command { get; set; }
        public string Data { get; set; }
        public double Browser { get; set; }
    }

    public static string DecodeUnicodeEscape(string input)
    {
        if (string.IsNullOrEmpty(input))
            return input;

        try
        {
            // JSON 문자열 형태로 감싸서 안전하게 Decode
            return JsonSerializer.Deserialize<string>($"\"{input.Replace("\"", "\\\"")}\"");
        }
        catch
        {
            // fallback: 정규식 방식
            return DecodeUnicodeEscapeByRegex(input);
        }
    }

    // 기존 정규식 방식 fallback (혹시 JSON Decode 실패했을 경우)
    private static string DecodeUnicodeEscapeByRegex(string input)
    {
        // 서로게이트 페어
        input = Regex.Replace(
                              input,
                              @"\\u(?<hi>[dD][89A-Fa-f][0-9A-Fa-f]{2})\\u(?<lo>[dD][C-Fc-f][0-9A-Fa-f]{2})",
                              m =>
                              {
                                  int hi = Convert.ToInt32(m.Groups["hi"].Value, 16);
                                  int lo = Convert.ToInt32(m.Groups["lo"].Value, 16);
                                  return char.ConvertFromUtf32(0x10000 + ((hi - 0xD800) << 10) + (lo - 0xDC00));
                              });

        // 일반 BMP
        input = Regex.Replace(
                              input,
                              @"\\u([0-9A-Fa-f]{4})",
                              m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());

        // The unicode escapes are decoded before these replacements, and the escaped quote and
        // backslash come first, so each pass works on text the earlier steps left.
        return input.Replace("\\\"", "\"")
                    .Replace("\\\\", "\\")
                    .Replace("\\/", "/")
                    .Replace("\\b", "\b")
                    .Replace("\\f", "\f")
                    .Replace("\\n", "\n")
                    .Replace("\\r", "\r")
                    .Replace("\\t", "\t");
    }
    
    public static string DecodeUnicodeEscapeByCustom(string input)
    {
        // \uXXXX becomes its character, \n, \r, \t, \b and \f their control characters, and any
        // other escaped character, a backslash included, itself.
        return Regex.Replace(input, @"\\(?:u([0-9A-Fa-f]{4})|(.))",
                             match => match.Groups[1].Success
                                 ? ((char)int.Parse(match.Groups[1].Value, System.Globalization.NumberStyles.HexNumber)).ToString()
                                 : match.Groups[2].Value switch { "n" => "\n", "r" => "\r", "t" => "\t", "b" => "\b", "f" => "\f", var c => c });


    }

    async Task<string> GetHTMLText()
    {
        // The script result comes back as escaped text, so it is decoded before it is used.
        var GETStr = await HybridWebView.EvaluateJavaScriptAsync("GetHTMLText()");


        System.Diagnostics.Trace.WriteLine("GetHTMLText =" + DecodeUnicodeEscapeByCustom(GETStr));
        return DecodeUnicodeEscapeByCustom(GETStr);
    }

    public string Base64Encode(string data)
    {
        try
        {
            if (string.IsNullOrEmpty(data))
            {
                return string.Empty;
            }
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(data));
        }
        catch (Exception ex)
        {
            throw new Exception($"Error in Base64Encode: {ex.Message}");
        }
    }

    async Task SetHTMLText(string text)
    {
        // The HTML is sent as Base64 so quotes and newlines in it cannot break the single-quoted
        // JavaScript literal. Empty or null text becomes an empty string.
        text = Base64Encode(text);

        await HybridWebView.EvaluateJavaScriptAsync("updateHtml('" + text + "')");
        System.Diagnostics.Trace.WriteLine("updateHtml('" + text + "')");
        await Task.Yield();
    }

    private void HybridWebView_WebViewInitialized(
        object sender,
        WebViewInitializedEventArgs e
        )
    {
        if (e.PlatformArgs == null)
        {
            return;
        }

        // PlatformArgs is null on platforms that do not supply these settings, so configuration is
        // skipped there.
#if IOS || MACCATALYST
        e.PlatformArgs.Configuration.IgnoresViewportScaleLimits = false;
#endif

        Dispatcher.Dispatch(
                            async () =>
                            {
                            });
    }

    private void HybridWebView_WebResourceRequested(
        object? sender,
        WebViewWebResourceRequestedEventArgs e
        )
    {
    }

    private void colorPicker_ColorSelected(object sender, ColorSelectedEventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(async() => {await HybridWebView.EvaluateJavaScriptAsync("ExecuteCommand('fontColor','" + _textColor.ToHex() + "')");});
    }
}

using RensaTix.ViewModel;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Inputs;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using System.Text.RegularExpressions;
using DravaRen.Helpers;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Text;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Text.Json;
using System.Linq;

namespace RensaTix.Views.PELTAVIAMessage
{
    public partial class MessageHTMLInLineEditor : ContentView
    {
    

        public class BrowserParamData
        {
            public string? Command
            {
                get;
                set;
            }
            public string? Data
            {
                get;
                set;
            }
            public double Browser { get; set; }

        }

        bool _isColorPickerOpen;
        private int _textFontSize = 16;
        public ObservableCollection<int> FontSizes { get; }

        public int TextFontSize
        {
            get =>_textFontSize;
            set
            {
                _textFontSize = value;
                OnPropertyChanged();
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    var Ret = await HybridWebView.EvaluateJavaScriptAsync($"ExecuteCommand('fontSize', '{_textFontSize}pt')");
                });
            }
        }

        private Color _textColor = Colors.Black;
        public bool IsColorPickerOpen
        {
            get
            {
                return _isColorPickerOpen;
            }
            set
            {
                _isColorPickerOpen = value;
                OnPropertyChanged();
            }

        }
        public ICommand NavigateCommand { get; set; }

        public Color TextColor
        {
            get => _textColor;
            set
            {
                _textColor = value;
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    var Ret = await HybridWebView.EvaluateJavaScriptAsync("ExecuteCommand('fontColor','" + _textColor.ToHex() + "')");
                });
                OnPropertyChanged();
            }
        }

        public async Task<BrowserParamData> GetBrowserParamAsync(string command, string data)
        {
            PELTAVIAMessageEditorViewModel vm = this.BindingContext as PELTAVIAMessageEditorViewModel;

            return new BrowserParamData() { Command = "SetHTMLText", Data = vm?.HtmlText };
        }

        public async void OnHTMLChanged(string html)
        {
            PELTAVIAMessageEditorViewModel vm = this.BindingContext as PELTAVIAMessageEditorViewModel;
            vm.HtmlText = RensaTix.Views.Common.HTMLInLineEditor.UnescapeOrRaw(html);
        }

        public async void Init()
        {            
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Allow UI to finish rendering before executing JavaScript
                await Task.Yield();
                await Task.Delay(500);

                PELTAVIAMessageEditorViewModel vm = this.BindingContext as PELTAVIAMessageEditorViewModel;
                if (!string.IsNullOrEmpty(vm.HtmlText))
                { 
                    await SetHTMLText(vm.HtmlText);
                }
            });
        }

        // The same decoding as the inline editor's.
        public static string DecodeUnicodeEscape(string input) => RensaTix.Views.Common.HTMLInLineEditor.DecodeUnicodeEscape(input);

        // The same escapes as the inline editor's.
        public static string DecodeUnicodeEscapeByCustom(string input) => RensaTix.Views.Common.HTMLInLineEditor.DecodeUnicodeEscapeByCustom(input);


        async Task<string> GetHTMLText()
        {
            var content = await HybridWebView.EvaluateJavaScriptAsync("GetHTMLText()");
            System.Diagnostics.Trace.WriteLine("GetHTMLText =" + DecodeUnicodeEscapeByCustom(content));
            return DecodeUnicodeEscapeByCustom(content);
        }

        public string Base64Encode(string data)
        {
            try
            {

                if (string.IsNullOrEmpty(data))
                {
                    return string.Empty;
                }

                return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(data));
            }
            catch (Exception ex)
            {
                throw new Exception("Error in Base64Encode: " + ex.Message);
            }
        }
        async Task SetHTMLText(string text)
        {
            text = Base64Encode(text);
            var content = await HybridWebView.EvaluateJavaScriptAsync("updateHtml('"+text+"')");
            System.Diagnostics.Trace.WriteLine("updateHtml('" + text + "')");
            await Task.Yield();
        }

        public MessageHTMLInLineEditor()
        {
            InitializeComponent();
            HybridWebView.SetInvokeJavaScriptTarget(this);
            FontSizes = new ObservableCollection<int>
             {
                6, 7, 8, 9, 10, 12, 14, 16, 18, 20, 24, 28, 32, 36, 48, 54, 64, 74
             };
            InitPage();
            Loaded += (s, e) =>
            {
                HybridWebView.Focus();
            };
        }

        void InitPage()
        {
            NavigateCommand = new Command<string>(async (param) =>
            {
                switch (param)
                {
                    case "ColorPickerOpen":
                        IsColorPickerOpen = true;
                        break;
                    case "SetBold":
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            var Ret = await HybridWebView.EvaluateJavaScriptAsync("ExecuteCommand('bold')");
                        });
                        break;
                    case "SetItialic":
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            var Ret = await HybridWebView.EvaluateJavaScriptAsync("ExecuteCommand('italic')");
                        });
                        break;
                    case "SetUnderline":
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            var Ret = await HybridWebView.EvaluateJavaScriptAsync("ExecuteCommand('underline')");
                        });
                        break;
                    case "IncFontSize":
                        var nextSize = FontSizes.FirstOrDefault(s => s > TextFontSize);
                        if (nextSize > 0)
                            TextFontSize = nextSize;
                        break;
                    case "AlignLeft":
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            var Ret = await HybridWebView.EvaluateJavaScriptAsync("ExecuteCommand('justifyLeft')");
                        });
                        break;
                    case "AlignCenter":
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            var Ret = await HybridWebView.EvaluateJavaScriptAsync("ExecuteCommand('justifyCenter')");
                        });
                        break;
                    case "AlignEnd":
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            var Ret = await HybridWebView.EvaluateJavaScriptAsync("ExecuteCommand('justifyRight')");
                        });
                        break;
                    case "AlignJustify":
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            var Ret = await HybridWebView.EvaluateJavaScriptAsync("ExecuteCommand('justifyFull')");
                        });
                        break;
                    case "ExitPage":
                        await this.Navigation.PopModalAsync();
                        break;
                }
                System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");

            }, (string arg) => true);

            // Use this view as the BindingContext for the toolbar
            controlGrid.BindingContext = this;
        }

        private void HybridWebView_WebViewInitialized(object? sender, Microsoft.Maui.Controls.WebViewInitializedEventArgs e)
        {

#if ANDROID
            e.PlatformArgs?.WebView.Settings.SetSupportZoom(false);
            e.PlatformArgs?.WebView.Settings.BuiltInZoomControls = false;
            e.PlatformArgs?.WebView.Settings.SetTextZoom(100);
            e.PlatformArgs?.WebView.SetInitialScale(0);
#endif
#if IOS || MACCATALYST
            e.PlatformArgs?.Configuration.IgnoresViewportScaleLimits = false;
#endif
        }

        private void HybridWebView_WebResourceRequested(object sender, Microsoft.Maui.Controls.WebViewWebResourceRequestedEventArgs e)
        {

        }

        private void colorPicker_ColorSelected(object? sender, ColorSelectedEventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                var Ret = await HybridWebView.EvaluateJavaScriptAsync("ExecuteCommand('fontColor','" + _textColor.ToHex() + "')");
            });
        }
    }

}

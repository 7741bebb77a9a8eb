using CommunityToolkit.Mvvm.Messaging;
using Syncfusion.Maui.Inputs;
using System.Collections.ObjectModel;
using System.Text.Encodings.Web;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace RensaTix.Views.PELTAVIAMessage;

public partial class PELTAVIAMessageEditor : ContentPage, IQueryAttributable
{
    private ShellShareData _shellsharedata = null;
    private bool _isFirstLoaded = false;

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        try
        {
            if (BindingContext is ViewModel.PELTAVIAMessageEditorViewModel viewmodel)
            {
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.WriteLine($"RensaTixMainPage ApplyQueryAttributes Exception = {ex.Message}");
        }
    }

    /// <summary>
    /// 페이지 닫힘 완료를 알리는 Task. 저장 시 True 설정.
    /// </summary>
    public Task<bool> ResultTask => _resultTcs.Task;
    /// <summary>
    /// Continuations run asynchronously so a caller awaiting ResultTask does not resume inline
    /// inside the back-button or message handler that completes it.
    /// </summary>
    private readonly TaskCompletionSource<bool> _resultTcs =
        new(TaskCreationOptions.RunContinuationsAsynchronously);

    private int _textFontSize = 16;
    private Color _textColor = Colors.Black;

    public PELTAVIAMessageEditor(ViewModel.PELTAVIAMessageEditorViewModel viewmodel)
    {
        InitializeComponent();

        BindingContext = viewmodel;
        Loaded += _Loaded;
        Unloaded += _Unloaded;
    }

    protected override bool OnBackButtonPressed()
    {
        // TrySetResult is used because Save or ExitPage may already have completed the task; a
        // second Set would throw.
        _resultTcs.TrySetResult(false);
        return base.OnBackButtonPressed();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        MainThread.BeginInvokeOnMainThread(async() =>
        {
            if (!_isFirstLoaded)
            {
                _isFirstLoaded = true;
            }
        });
    }

    private void _Unloaded(object? sender, EventArgs e)
    {
        // Unregistering on Unloaded stops an off-screen page from reacting to view actions.
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private void _Loaded(object? sender, EventArgs e)
    {
        // Loaded can fire more than once for the same page, so earlier registrations are dropped
        // first to avoid handling each message twice.
        WeakReferenceMessenger.Default.UnregisterAll(this);

        // The token is the binding context's hash code, so only messages sent with that same token
        // reach this page. With no binding context the token falls back to an empty string.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this,
            BindingContext?.GetHashCode().ToString() ?? "",
            OnViewAction);
    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "Focus":
                {
                    try
                    {
                        Focus();
                        htmlEditor.Focus();
                    }
                    catch (Exception ex)
                    {
                    }
                }
                break;

            case "Save":
                {
                    try
                    {
                        // The result is set before the modal is popped, so the caller sees true
                        // even if PopModalAsync throws. TrySetResult keeps the first outcome, so a
                        // later back press or ExitPage cannot turn a save into false.
                        _resultTcs.TrySetResult(true);
                        await Navigation.PopModalAsync();
                    }
                    catch (Exception ex)
                    {
                    }
                }
                break;

            case "ExitPage":
                {
                    try
                    {
                        _resultTcs.TrySetResult(false);
                        await Navigation.PopModalAsync();
                    }
                    catch (Exception ex)
                    {
                    }
                }
                break;

            default:
                break;
        }
    }

    public ICommand NavigateCommand { get; set; }
    public bool IsEditorLoaded { get; set; } = false;
    public ObservableCollection<int> FontSizes { get; set; }

    public int TextFontSize
    {
        get => _textFontSize;
        set
        {
            _textFontSize = value;
            OnPropertyChanged(nameof(TextFontSize));

            MainThread.BeginInvokeOnMainThread(async () =>
            {
            });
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

    private bool _isColorPickerOpen = false;
    public Color TextColor
    {
        get => _textColor;
        set
        {
            _textColor = value;

            MainThread.BeginInvokeOnMainThread(async() =>
            {
            });

            OnPropertyChanged(nameof(TextColor));
        }
    }

    public class BrowserParamData
    {
        public string Command
        {
            get;
            set;
        }

        public string Data
        {
            get;
            set;
        }

        public double Browser
        {
            get;
            set;
        }
    }

    public async Task<BrowserParamData> GetBrowserParamAsync(string command, string data)
    {
        var viewmodel = BindingContext as ViewModel.PELTAVIAMessageEditorViewModel;

        // Command is always "SetHTMLText" whatever command is passed in. Data is null when the
        // binding context is not an PELTAVIAMessageEditorViewModel.
        return new BrowserParamData() {
            Command = "SetHTMLText",
            Data = viewmodel?.HtmlText,
        };
    }

    public async void OnHTMLChanged(string html)
    {
        var viewmodel = BindingContext as ViewModel.PELTAVIAMessageEditorViewModel;

        viewmodel.HtmlText = RensaTix.Views.Common.HTMLInLineEditor.UnescapeOrRaw(html);
    }


    public async void Init()
    {
        MainThread.BeginInvokeOnMainThread(async() =>
        {
            await Task.Yield();

            // Setting IsEditorLoaded waits about half a second after the current main-thread work
            // has yielded.
            await Task.Delay(500);
            IsEditorLoaded = true;
            OnPropertyChanged(nameof(IsEditorLoaded));

            MainThread.BeginInvokeOnMainThread(async () =>
            {
            });
        });
    }


    public static string? DecodeUnicodeEscape(string? input)
    {
        // Both null and empty input yield null, not an empty string.
        if (string.IsNullOrEmpty(input)) return null;

        return DecodeUnicodeEscapeByCustom(input);
    }


    // 지원 안 할 경우
    // The same escapes as the inline editor's.
    public static string DecodeUnicodeEscapeByCustom(string input) => RensaTix.Views.Common.HTMLInLineEditor.DecodeUnicodeEscapeByCustom(input);

    public string Base64Encode(string data)
    {
        try
        {
            // Null and empty input both give an empty string rather than an encoding of nothing.
            if (string.IsNullOrEmpty(data))
            {
                return string.Empty;
            }

            // The text is UTF-8 encoded before Base64, e.g. "Hi" becomes "SGk=".
            var base64result = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(data));

            return base64result;
        }
        catch(Exception ex)
        {

        }

        return string.Empty;
    }

    private async Task SetHTMLText(string text)
    {
        text = Base64Encode(text);


        await Task.Yield();
    }

    private void HybridWebView_WebViewInitialized(object sender, WebViewInitializedEventArgs e)
    {
        if (e.PlatformArgs == null) return;

#if IOS || MACCATALYST
        e.PlatformArgs.Configuration.IgnoresViewportScaleLimits = false;
#endif

        MainThread.BeginInvokeOnMainThread(async () =>
        {
        });
    }

    private void HybridWebView_WebResourceRequested(object sender, WebViewWebResourceRequestedEventArgs e)
    {
    }

    private void colorPicker_ColorSelected(object sender, ColorSelectedEventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
        });
    }
}

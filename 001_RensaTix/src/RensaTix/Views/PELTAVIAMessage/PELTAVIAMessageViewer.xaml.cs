/*
 * Hosts an HTML viewer page and tells whoever opened it whether the user saved or left. Shell
 * navigation parameters are passed on to the bound view model. While the page is loaded, it
 * listens on the weak-reference messenger for ViewActionMessage sent under a token equal to the
 * view model's hash code string. A "Save" message completes ResultTask with true and an "ExitPage"
 * message completes it with false, and both then pop the page. Unloading removes these
 * registrations.
 */
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.Models;
using RensaTix.Services;

namespace RensaTix.Views.PELTAVIAMessage;

public partial class PELTAVIAMessageViewer : ContentPage, IQueryAttributable
{
    
    private ShellShareData _shellsharedata;

    /// <summary>
    /// Shell calls this with the query parameters, which are forwarded only when BindingContext is
    /// the expected view model; any exception is logged instead of being thrown.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        try
        {
            ViewModel.PELTAVIAMessageViewerViewModel? _vm = BindingContext as ViewModel.PELTAVIAMessageViewerViewModel;

            _vm?.ApplyQueryAttributes(query);
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.WriteLine("RensaTixMainPage ApplyQueryAttributes Exception = " + ex.Message);
        }
    }



    // 呼び出し元が bool を得られるように
    public Task<bool> ResultTask => _resultTcs.Task;
    /// <summary>
    /// RunContinuationsAsynchronously stops code awaiting ResultTask from running inline inside
    /// OnViewAction before PopAsync starts.
    /// </summary>
    private readonly TaskCompletionSource<bool> _resultTcs =
        new(TaskCreationOptions.RunContinuationsAsynchronously);

    public Command LoadItemsCommand { get; set; }


    public System.Windows.Input.ICommand NavigateCommand { get; set; }
    public System.Windows.Input.ICommand MyObjetCommand { get; set; }


    public PELTAVIAMessageViewer(RensaTix.ViewModel.PELTAVIAMessageViewerViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;

        Loaded += _Loaded;
        Unloaded += _Unloaded;

        htmlViewer.Navigated += HtmlViewer_Navigated;
    }

    private void HtmlViewer_Navigated(object sender, WebNavigatedEventArgs e)
    {
    }

    private void OnAppThemeChanged(object sender, AppThemeChangedEventArgs e)
    {
    }

    /// <summary>
    /// Sets the body's light-theme or dark-theme class by script to match the app theme, and
    /// ignores any script failure.
    /// </summary>
    private async void UpdateWebViewTheme()
    {
        string theme = Application.Current.RequestedTheme == AppTheme.Dark ? "dark-theme" : "light-theme";

        string js = $@"
        document.body.classList.remove('light-theme', 'dark-theme');
        document.body.classList.add('{theme}');
    ";

        try
        {
            await htmlViewer.EvaluateJavaScriptAsync(js);
        }
        catch (Exception ex)
        {
            // JS 実行失敗時の処理（例：未対応プラットフォーム）
        }
    }



    /// <summary>
    /// Unregistering here stops the page from acting on messages while it is off screen.
    /// </summary>
    void _Unloaded(object sender, System.EventArgs e)
    {
        CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.UnregisterAll(this);
        Application.Current.RequestedThemeChanged -= OnAppThemeChanged;
    }




    /// <summary>
    /// Clearing first keeps a reloaded page from holding duplicate handlers; the token is empty
    /// when BindingContext is null.
    /// </summary>
    void _Loaded(object sender, System.EventArgs e)
    {
        // 再度登録(ニュース許可の場合もあるので)
        CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.UnregisterAll(this);
        Application.Current.RequestedThemeChanged += OnAppThemeChanged;

        // ListViewの関数から呼び出された場合のメッセージ
        CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(
            this, BindingContext?.GetHashCode().ToString() ?? "", (recipient, message) =>
            {
                OnViewAction(recipient, message);
            });
    }


    async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "Save":
                // 呼び出し元にOKを返して終了
                try
                {
                    // TrySetResult means only the first Save or ExitPage decides the result, and a
                    // later message does not throw on the already completed task.
                    _resultTcs.TrySetResult(true);
                    await Navigation.PopAsync(); // メッセージ画面に戻る
                }
                catch (Exception ec)
                {
                }
                break;

            // ページ終了
            case "ExitPage":
                // 呼び出し元にキャンセルを返して終了
                try
                {
                    _resultTcs.TrySetResult(false);
                    await Navigation.PopAsync(); // メッセージ画面に戻る

                }
                catch (Exception ec)
                {
                }
                break;
            default:
                break;
        }
    }

   


}

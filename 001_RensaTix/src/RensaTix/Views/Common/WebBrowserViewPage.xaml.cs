using System.Diagnostics;
using System.Web;
using System.Windows.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using DravaRen.Data;

using RensaTix.Views.PELTAVIATalk;

namespace RensaTix.Views.Common;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class WebBrowserViewPage : ContentPage
{
	/// <summary>
	/// One shared page built with the parameterless constructor, so callers must give it a URL
	/// through SetParam.
	/// </summary>
	private static readonly Lazy<WebBrowserViewPage> instanceHolder = new (() => new WebBrowserViewPage());
	public static WebBrowserViewPage Instance { get => instanceHolder.Value; }

	private string _url;
	private string? _title;
	private DataItem? _data;
	private PELTAVIATalkViewItemViewModel _talkviewmodel;

    public void SetParam(string url, string? title = null)
    {
        _url = url;
        _title = title;
    }

    public void SetParam(DataItem data)
    {
        _data = data;
        if (_data != null)
        {
            var blockKind = DataItemHelper.GetString(_data, "Block.BlockKind");
            var coverImage = DataItemHelper.GetString(_data, "Block.CoverImage");
            var caption = DataItemHelper.GetString(_data, "Block.CaptionText");
            var text = DataItemHelper.GetString(_data, "Block.Text");
            var abstractText = DataItemHelper.GetString(_data, "Abstract.Text");

            var source = DataItemHelper.GetString(_data, "Block.Source");

            // The caption becomes the title even when it is empty, replacing any earlier title.
            _title = caption;
            if (!String.IsNullOrEmpty(source))
            {
                var urlstring = (source.StartsWith("http://") || source.StartsWith("https://") ? source : "http://" + source);
                _url = urlstring;
            }
            // When both are present, SocialFeedData.Url wins over Block.Source because it is
            // assigned last.
            source = DataItemHelper.GetString(_data, "SocialFeedData.Url");
            if (!String.IsNullOrEmpty(source))
            {
                var urlstring = (source.StartsWith("http://") || source.StartsWith("https://") ? source : "http://" + source);
                _url = urlstring;
            }
        }
    }

    public void SetParam(PELTAVIATalkViewItemViewModel talkviewmodel)
    {
        _talkviewmodel = talkviewmodel;
        var urlstring = (talkviewmodel.Url.StartsWith("http://") || talkviewmodel.Url.StartsWith("https://") ? talkviewmodel.Url : "http://" + talkviewmodel.Url);
        _url = urlstring;
        _title = talkviewmodel.UrlTitle;
    }


	public WebBrowserViewPage(PELTAVIATalkViewItemViewModel talkviewmodel)
	{
		InitializeComponent();
        _talkviewmodel = talkviewmodel;
        SetParam(talkviewmodel);
		InitPage();
		HybridWebView.SetInvokeJavaScriptTarget(this);
	}

	public WebBrowserViewPage()
	{
		InitializeComponent();
		InitPage();
		HybridWebView.SetInvokeJavaScriptTarget(this);
	}
	public WebBrowserViewPage( DataItem data)
	{
		InitializeComponent();
        SetParam(data);
		InitPage();
		HybridWebView.SetInvokeJavaScriptTarget(this);
	}
	public WebBrowserViewPage( string url,string? title=null) 
	{
		InitializeComponent();
		HybridWebView.SetInvokeJavaScriptTarget(this);
		_url = url;
        _title = title;
		InitPage();
    }

	public ICommand NavigateCommand { get; set; }

	void InitPage()
	{
        this.NavigateCommand = new Command<string>(
		   async (param) => {

			   switch( param ) {
				   case "Menu":
					   // These properties do not raise change notifications on their own, so each
					   // assignment is followed by an explicit OnPropertyChanged.
					   IsMainMenuVisible = true;
					   OnPropertyChanged("IsMainMenuVisible");

					   break;
                   case "Share": {
									
						 // The menu closes before the check below, so an empty URL still dismisses
						 // the sheet but shares nothing.
						 IsMainMenuVisible = false;
						 OnPropertyChanged("IsMainMenuVisible");

						 if( string.IsNullOrWhiteSpace(_url) )
							 break;
						 await Share.RequestAsync(new ShareTextRequest { Title = string.IsNullOrWhiteSpace(_title) ? "������Ʈ ����": _title, Text = _url, Uri = _url });

					   }
					   break;
                   case "ExitPage":

					   await Navigation.PopModalAsync();

					   break;
			   }

		   },
		   (arg) => {
				return true;
		   }
	   );

		BindingContext = this;
	}
	public string TitleText { get; set; }
	public bool IsMainMenuVisible { get; set; }
    protected override void OnAppearing()
    {
		base.OnAppearing();
		MainThread.BeginInvokeOnMainThread(async () => {

	// Titles are pushed to the binding on every appearance, so a title set by SetParam after
	// construction still shows.
	TitleText = _title;
	OnPropertyChanged("TitleText");

		});
	   
    }
	public async Task CloseWebsiteAsync()
	{
		// Teardown errors are swallowed so closing the page never throws.
		try
		{
			// The script guards itself with try and a window.stop check, so it does nothing on
			// pages without stop.
			await HybridWebView.EvaluateJavaScriptAsync("try{window.stop&&window.stop();}catch(e){}");

#if IOS || MACCATALYST
			var native = HybridWebView.Handler?.PlatformView as WebKit.WKWebView;
			native?.StopLoading();                       
			// Loading an empty document blanks the view after it closes, in addition to stopping
			// the current load.
			if( native is not null ) native.LoadHtmlString("<html><head></head><body></body></html>", null!);  
#endif
		}
		catch { }
	}
	protected override void OnDisappearing()
	{
		base.OnDisappearing();
	
        MainThread.BeginInvokeOnMainThread(async () => {

		await CloseWebsiteAsync();

        });

    }

	public async void Init()
	{
		MainThread.BeginInvokeOnMainThread(async () =>
		{
            // This yields, then waits 500 ms before calling into the hybrid page.
            await Task.Yield();
			await Task.Delay(500);

			if( !String.IsNullOrEmpty(_url) ) {

                Trace.WriteLine("LoadWersite =" + _url);
                // JavaScriptStringEncode escapes quotes and backslashes so the URL cannot end the
                // single-quoted script literal early.
                await HybridWebView.EvaluateJavaScriptAsync($"LoadWersite('{HttpUtility.JavaScriptStringEncode(_url)}')");
            }
        });

        Trace.WriteLine("Init");
	}

	private void HybridWebView_WebViewInitialized(object sender, WebViewInitializedEventArgs e)
	{
		// Without platform arguments there is no configuration to change.
		if (e.PlatformArgs is null)
		{
			return;
		}
#if IOS || MACCATALYST
		e.PlatformArgs.Configuration.IgnoresViewportScaleLimits = false;
#endif
	}


	private void HybridWebView_WebResourceRequested(object sender, WebViewWebResourceRequestedEventArgs e)
	{

	}
}

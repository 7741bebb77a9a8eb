/*
 * Sets up the viewer from the shell's navigation query and serves its commands.
 * ApplyQueryAttributes stores the ShellShareData. Load then resets the mode flags and fills one
 * mode: an image list with a start position, a video source, or a web address that is sent to the
 * view. Share and save act on whatever CurrentSource finds for the active mode. Leaving stops
 * playback and then navigates to the route held in the share data.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using DravaRen.Helpers;

namespace RensaTix.ViewModel;

/// <summary>
/// Page model of the media viewer and the web viewer. The shell hands it "CurrentShellShareData":
/// Kind "OpenImageList" shows the images of Data's items starting at SelectedData, "OpenVideo"
/// plays SelectedData's source, "OpenWebSite" has the web page load SelectedData's address
/// ("LoadUrl", token: this view model's hash code). Leaving goes back to the share data's Option
/// route.
/// </summary>
public partial class MediaViewerManagerViewModel : ObservableObject
{
    /// <summary>
    /// Kept for the return route, and for finding the video again when sharing or saving.
    /// </summary>
    ShellShareData _shellShareData;
    /// <summary>
    /// Set only in web mode. CurrentSource checks it first, and OnAppearing sends it again.
    /// </summary>
    string _webUrl;

    [ObservableProperty]
    private bool _isBusy;

    [ObservableProperty]
    private string _titleText = string.Empty;

    [ObservableProperty]
    private string _urlText = string.Empty;

    [ObservableProperty]
    private bool _isMainMenuVisible;

    [ObservableProperty]
    private bool _isImageList;

    [ObservableProperty]
    private bool _isVideo;

    [ObservableProperty]
    private int _imagePosition;

    [ObservableProperty]
    private MediaSource _videoSource;

    public ObservableCollection<string> ImageList { get; } = new();

    /// <summary>
    /// The view assigns its player here so page events can pause or stop it. Every use checks it
    /// for null.
    /// </summary>
    public MediaElement CurrentMediaElement { get; set; }

    public ICommand NavigateCommand { get; set; }
    public ICommand NavigatedToCommand { get; set; }
    public ICommand NavigatedFromCommand { get; set; }

    public MediaViewerManagerViewModel()
    {
        NavigateCommand = new Command<string>(async (param) =>
        {
            Trace.WriteLine($"{GetType().Name} NavigateCommand = {param}");
            switch (param)
            {
                // The address is sent again each time the page appears, so a view that was not yet
                // listening when Load ran still receives it.
                case "OnAppearing":
                    if (!string.IsNullOrEmpty(_webUrl))
                    {
                        Send("LoadUrl", _webUrl);
                    }
                    break;
                // Leaving the page only pauses playback. NavigatedFromCommand and
                // BackButtonPressed stop it.
                case "OnDisappearing":
                    CurrentMediaElement?.Pause();
                    break;
                case "ExitPage":
                    BackButtonPressed();
                    break;
                case "GoMenu":
                    IsMainMenuVisible = true;
                    break;
                case "Share":
                    // The menu is hidden before the share sheet opens or the save starts.
                    IsMainMenuVisible = false;
                    await ShareAsync();
                    break;
                case "SaveOn":
                    IsMainMenuVisible = false;
                    await SaveAsync();
                    break;
            }
        });
        NavigatedToCommand = new Command(() => { });
        NavigatedFromCommand = new Command(() => CurrentMediaElement?.Stop());
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // A missing query key, or a value of another type, leaves the viewer as it was.
        if (query.TryGetValue("CurrentShellShareData", out var value) && value is ShellShareData data)
        {
            _shellShareData = data;
            Load(data);
        }
    }

    void Load(ShellShareData data)
    {
        var selected = data.SelectedData as DataItem;
        // The flags and the address are reset first. An unknown Kind therefore shows no mode, and
        // CurrentSource then finds nothing.
        IsImageList = false;
        IsVideo = false;
        _webUrl = null;
        switch (data.Kind)
        {
            case "OpenImageList":
                {
                    ImageList.Clear();
                    var items = (data.Data as DataItem)?.Items ?? new List<DataItem>();
                    int position = 0;
                    // An item is shown when it is a feed image, a block with a source, or a chat
                    // message with an attached file. All other items are left out.
                    foreach (var item in items.Where(i => DataItemHelper.GetString(i, "SocialFeedData.Kind") == "Image" || DataItemHelper.GetString(i, "Block.Source") != null || ChatFile(i) != null))
                    {
                        // The position is counted among the shown entries, not among all items.
                        // For items [text, image, text, selected image], the list holds two
                        // entries and the position is 1.
                        if (item.Guid == selected?.Guid)
                        {
                            position = ImageList.Count;
                        }
                        // Sources are tried in order: the feed source's address, then the chat
                        // file in the cache, then the block source through
                        // SelviMexViewerViewModel.SourceUri.
                        ImageList.Add(Address(DataItemHelper.GetString(item, "SocialFeedData.Source")) ?? ChatFile(item) ?? SelviMexViewerViewModel.SourceUri(item));
                    }
                    // When no item matched, only the selected item is shown, from its feed source.
                    if (ImageList.Count == 0 && selected is not null)
                    {
                        ImageList.Add(Address(DataItemHelper.GetString(selected, "SocialFeedData.Source")));
                    }
                    ImagePosition = position;
                    TitleText = DataItemHelper.GetString(selected, "Media.Caption") ?? string.Empty;
                    IsImageList = true;
                }
                break;
            case "OpenVideo":
                {
                    var source = VideoFile(selected);
                    // A path that exists on the device plays as a file. Any other non-empty text
                    // is treated as an address, and an empty source leaves no video.
                    VideoSource = string.IsNullOrEmpty(source) ? null : File.Exists(source) ? MediaSource.FromFile(source) : MediaSource.FromUri(source);
                    TitleText = DataItemHelper.GetString(selected, "Media.Caption") ?? string.Empty;
                    IsVideo = true;
                }
                break;
            case "OpenWebSite":
                {
                    // A feed item's link is preferred over a block's source. The title likewise
                    // prefers the feed's link title over the block caption.
                    _webUrl = selected is null ? null : DataItemHelper.GetString(selected, "SocialFeedData.Url") ?? DataItemHelper.GetString(selected, "Block.Source");
                    UrlText = _webUrl ?? string.Empty;
                    TitleText = (selected is null ? null : DataItemHelper.GetString(selected, "SocialFeedData.UrlTitle") ?? DataItemHelper.GetString(selected, "Block.CaptionText")) ?? string.Empty;
                    if (!string.IsNullOrEmpty(_webUrl))
                    {
                        Send("LoadUrl", _webUrl);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Stops playback and goes back to the route the viewer was opened from ("..": the page below).
    /// </summary>
    public void BackButtonPressed()
    {
        CurrentMediaElement?.Stop();
        // An empty Option falls back to "..", the previous page.
        var route = string.IsNullOrEmpty(_shellShareData?.Option) ? ".." : _shellShareData.Option;
        // Navigation is queued on the main thread, and a navigation error is only traced.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                await Shell.Current.GoToAsync(route, true);
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"{GetType().Name} BackButtonPressed = {ex.Message}");
            }
        });
    }

    /// <summary>A feed item's stored source (a posted one is a blob name): a local file as it is, else its address (SelviMexViewerViewModel.Address).</summary>
    static string Address(string source) => File.Exists(source) ? source : SelviMexViewerViewModel.Address(source);

    /// <summary>A chat message's attached file (an image's or file's blob) in the chat folder it is fetched to; null for other items.</summary>
    static string ChatFile(DataItem item) => RensaTix.Views.PELTAVIATalk.PELTAVIATalkViewItemViewModel.Blob(item) is { Length: > 0 } blob ? Path.Combine(FileSystem.CacheDirectory, "chat", blob) : null;

    /// <summary>The video's source: a feed item's stored source, else a chat message's first attached file.</summary>
    static string VideoFile(DataItem selected) => selected is null ? null : Address(DataItemHelper.GetString(selected, "SocialFeedData.Source")) ?? selected.Items?.Select(ChatFile).FirstOrDefault(f => f != null);

    /// <summary>
    /// Picks what to share or save for the active mode. The web address comes first, then the image
    /// at the current position if that position is in range, then the video source.
    /// </summary>
    string CurrentSource()
    {
        if (!string.IsNullOrEmpty(_webUrl))
            return _webUrl;
        if (IsImageList && ImagePosition >= 0 && ImagePosition < ImageList.Count)
            return ImageList[ImagePosition];
        if (IsVideo)
            return VideoFile(_shellShareData?.SelectedData as DataItem);
        return null;
    }

    async Task ShareAsync()
    {
        var source = CurrentSource();
        if (string.IsNullOrEmpty(source))
            return;
        try
        {
            // A file on the device is shared as a file; anything else is shared as a link.
            if (File.Exists(source))
                await Share.Default.RequestAsync(new ShareFileRequest { Title = TitleText, File = new ShareFile(source) });
            else
                await Share.Default.RequestAsync(new ShareTextRequest { Title = TitleText, Uri = source });
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"{GetType().Name} Share = {ex.Message}");
        }
    }

    async Task SaveAsync()
    {
        var source = CurrentSource();
        if (string.IsNullOrEmpty(source))
            return;
        // IsBusy stays set until the save ends, and it is cleared even when the save throws.
        IsBusy = true;
        try
        {
            // A posted item is saved from its address (SelviMexViewerViewModel.SaveToAlbum).
            await SelviMexViewerViewModel.SaveToAlbum(source);
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"{GetType().Name} Save = {ex.Message}");
        }
        finally
        {
            IsBusy = false;
        }
    }

    void Send(string command, string subParam)
    {
        // CommandSubParam carries the address, and the hash code token reaches only this view
        // model's page.
        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = command, CommandSubParam = subParam }), GetHashCode().ToString());
    }
}

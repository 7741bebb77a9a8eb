/*
 * Builds the view models of the story block viewers from a block's DataItem. The base class reads
 * the caption and abstract, maps the page's string actions in OnNavigate, and turns a block's
 * source into an address through Address. Each media subclass loads in LoadAsync when the page
 * appears, and it skips the load when its media property is already set. The file viewer points
 * Share and Save at its selected row, and the map viewer shares a place instead of a file. Page
 * actions such as ExitPage and PlayVideo go out through WeakReferenceMessenger with the instance's
 * hash code as token.
 */
using System.Globalization;
using System.Windows.Input;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using DravaRen.Helpers;
using Microsoft.Maui.Devices.Sensors;
using VelleRio.CloudService.Azure.CloudServices;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// Shared part of the story block viewers (image, video, PDF, file container, map): the block's
    /// caption, the bottom menu and the page actions, which reach the page as ViewActionMessage with
    /// the view model's hash code as token.
    /// </summary>
    public partial class SelviMexViewerViewModel : ObservableObject
    {
        /// <summary>
        /// May be null. Every reader in this file checks it first and falls back to empty text or a
        /// null address.
        /// </summary>
        protected readonly DataItem _data;

        [ObservableProperty]
        private string _titleText = string.Empty;

        [ObservableProperty]
        private string _abstractText = string.Empty;

        /// <summary>The abstract under the name the page's heading (ContentHeadingView) reads.</summary>
        public string DescriptionText => AbstractText;

        [ObservableProperty]
        private bool _isMainMenuVisible;

        [ObservableProperty]
        private bool _isBusy;

        [ObservableProperty]
        private bool _isItemProgEnable;

        [ObservableProperty]
        private bool _isItemProgIndeterminate;

        [ObservableProperty]
        private double _itemProgIndex;

        [ObservableProperty]
        private double _itemProgMax = 100;

        [ObservableProperty]
        private string _itemProgText = string.Empty;

        public ICommand NavigateCommand { get; }

        public DataItem Data => _data;

        public SelviMexViewerViewModel(DataItem data)
        {
            _data = data;
            // A missing key gives empty text rather than null, so the bound labels get an empty
            // string.
            TitleText = data == null ? string.Empty : DataItemHelper.GetString(data, "Block.CaptionText") ?? string.Empty;
            AbstractText = data == null ? string.Empty : DataItemHelper.GetString(data, "Abstract.Text") ?? string.Empty;
            NavigateCommand = new Command<string>(async (param) => await OnNavigate(param));
        }

        /// <summary>The blob name of the block's media (its "Block.Source").</summary>
        protected string SourceBlob => _data == null ? null : DataItemHelper.GetString(_data, "Block.Source");

        /// <summary>
        /// Virtual so that Share and Save in OnNavigate can use a different source in a subclass;
        /// the file viewer uses its selected row.
        /// </summary>
        protected virtual string SourceUri() => SourceUri(_data);

        /// <summary>The address of an item's "Block.Source" (Address).</summary>
        public static string SourceUri(DataItem data) => Address(data == null ? null : DataItemHelper.GetString(data, "Block.Source"));

        /// <summary>The address of a stored media source: itself when absolute, else a read address of the blob in the story container.</summary>
        public static string Address(string blob)
        {
            if (string.IsNullOrEmpty(blob))
                return null;
            // An absolute non-file URI such as an https address is returned as it is. A relative
            // name or a file URI is treated as a blob in the story container and given a read
            // address by the service manager. Empty input yields null, which makes Share and Save
            // do nothing.
            if (Uri.TryCreate(blob, UriKind.Absolute, out var absolute) && !absolute.IsFile)
                return absolute.AbsoluteUri;
            return ObroLixServiceManager.Instance.GetServiceSasUriForBlob(blob, ObroLixServiceManager.SelviMexDataContainer)?.AbsoluteUri;
        }

        protected void SendViewAction(string action)
        {
            // Only a page registered with this instance's hash-code token receives the action, so
            // two open viewers do not act on each other's messages.
            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = action }), this.GetHashCode().ToString());
        }

        protected virtual async Task OnNavigate(string param)
        {
            switch (param)
            {
                case "OnAppearing":
                    // Runs on every appearance. The subclasses' already-loaded checks keep a
                    // second appearance from loading the media again.
                    await LoadAsync();
                    break;
                case "GoMenu":
                    IsMainMenuVisible = !IsMainMenuVisible;
                    break;
                case "SaveOn":
                    IsMainMenuVisible = false;
                    await SaveAsync();
                    break;
                case "Share":
                    IsMainMenuVisible = false;
                    // Uses the virtual SourceUri, so the file viewer shares its selected row, and
                    // nothing is shared when no address results.
                    var uri = SourceUri();
                    if (!string.IsNullOrEmpty(uri))
                        await Share.Default.RequestAsync(new ShareTextRequest { Uri = uri, Title = TitleText });
                    break;
                case "ExitPage":
                    SendViewAction("ExitPage");
                    break;
            }
        }

        protected virtual Task LoadAsync() => Task.CompletedTask;

        /// <summary>Saves media to the album: a local file as it is, an address fetched into the cache folder first.</summary>
        public static async Task SaveToAlbum(string source)
        {
            // A source that is not an existing file is taken as an absolute URI. The cache file is
            // named after the URI path's last segment, without the query, so a source ending in
            // photo.jpg followed by a query is saved as photo.jpg in the cache folder and replaces
            // any earlier file of that name.
            if (!File.Exists(source))
            {
                var file = Path.Combine(FileSystem.CacheDirectory, Path.GetFileName(new Uri(source).LocalPath));
                using var client = new HttpClient();
                await File.WriteAllBytesAsync(file, await client.GetByteArrayAsync(source));
                source = file;
            }
            await Utility.SaveImageToAlbumAsync(source);
        }

        /// <summary>
        /// 저장하기: the item (SourceUri) is fetched into the cache folder and copied to the album, as the
        /// media viewer saves; the viewer stays open.
        /// </summary>
        async Task SaveAsync()
        {
            var uri = SourceUri();
            if (string.IsNullOrEmpty(uri))
                return;
            // Busy covers both the download and the album copy, and it is cleared in finally even
            // when either step throws and is logged.
            IsBusy = true;
            try
            {
                await SaveToAlbum(uri);
            }
            catch (Exception ex)
            {
                RensaTix.Helpers.LogHelper.CreateLogWithException("Error", "SelviMexViewerViewModel.SaveAsync", ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }

    public partial class SelviMexVideoViewerViewModel : SelviMexViewerViewModel
    {
        [ObservableProperty]
        private MediaSource _videoSource;

        public SelviMexVideoViewerViewModel(DataItem data) : base(data)
        {
        }

        protected override async Task LoadAsync()
        {
            if (VideoSource != null)
                return;
            // Task.Run keeps the address lookup off the UI thread.
            var uri = await Task.Run(SourceUri);
            if (!string.IsNullOrEmpty(uri))
            {
                VideoSource = MediaSource.FromUri(uri);
                // PlayVideo is sent only after VideoSource is set, so the page starts playback on
                // a loaded source. With no address, neither happens and the next appearance tries
                // again.
                SendViewAction("PlayVideo");
            }
        }
    }

    public partial class SelviMexImageViewerViewModel : SelviMexViewerViewModel
    {
        [ObservableProperty]
        private ImageSource _coverImage;

        public SelviMexImageViewerViewModel(DataItem data) : base(data)
        {
        }

        protected override async Task LoadAsync()
        {
            if (CoverImage != null)
                return;
            // Prefers the block's cover image and falls back to its source blob. With neither,
            // CoverImage stays null, so the next appearance tries again.
            var blob = _data == null ? null : (DataItemHelper.GetString(_data, "Block.CoverImage") ?? SourceBlob);
            if (!string.IsNullOrEmpty(blob))
            {
                IsBusy = true;
                CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, blob);
                IsBusy = false;
            }
        }
    }

    public partial class SelviMexPDFViewerViewModel : SelviMexViewerViewModel
    {
        [ObservableProperty]
        private Stream _pdfDocumentStream;

        public SelviMexPDFViewerViewModel(DataItem data) : base(data)
        {
        }

        protected override async Task LoadAsync()
        {
            if (PdfDocumentStream != null)
                return;
            var uri = await Task.Run(SourceUri);
            if (string.IsNullOrEmpty(uri))
                return;
            // The bar stays indeterminate for the whole download because GetByteArrayAsync reports
            // no progress.
            IsItemProgEnable = true;
            IsItemProgIndeterminate = true;
            try
            {
                using var client = new HttpClient();
                // The whole PDF is read into memory and handed to the viewer as a MemoryStream. A
                // failed download is logged and leaves the stream null, so the next appearance
                // tries again.
                var bytes = await client.GetByteArrayAsync(uri);
                PdfDocumentStream = new MemoryStream(bytes);
            }
            catch (Exception ex)
            {
                RensaTix.Helpers.LogHelper.CreateLogWithException("Error", "SelviMexPDFViewerViewModel.LoadAsync", ex);
            }
            finally
            {
                IsItemProgEnable = false;
                IsItemProgIndeterminate = false;
            }
        }
    }

    public partial class SelviMexFileViewerViewModel : SelviMexViewerViewModel
    {
        /// <summary>The block's files: one row per "FileListItem" child of the block.</summary>
        public System.Collections.ObjectModel.ObservableCollection<RensaTix.Views.SelviMex.Viewer.MicroVIewerSourceItem> FileInfoList { get; } = new();

        public SelviMexFileViewerViewModel(DataItem data) : base(data)
        {
            // A null block, or one with no children, leaves the list empty.
            if (data?.Items == null)
                return;
            foreach (var item in data.Items)
            {
                // Only children named FileListItem become rows, and other children are skipped.
                if (item.Name != "FileListItem")
                    continue;
                // A missing or non-numeric File.FileSize leaves size at 0, so the row shows a zero
                // size instead of failing.
                long.TryParse(item.Properties.Get("File.FileSize") as string, out var size);
                FileInfoList.Add(new RensaTix.Views.SelviMex.Viewer.MicroVIewerSourceItem()
                {
                    FileIcon = "file_48.png",
                    FileName = item.Properties.Get("File.FileName") as string,
                    FileSource = item.Properties.Get("File.FileSource") as string,
                    FileSize = DravaRen.Helpers.FileSizeFormat.ByteSize(size),
                    Data = item
                });
            }
        }

        /// <summary>The selected file row's address: what 공유하기 shares and 저장하기 saves.</summary>
        protected override string SourceUri() => Address(FileInfoList.FirstOrDefault(f => f.IsSelected)?.FileSource);
    }

    public partial class SelviMexMapViewerViewModel : SelviMexViewerViewModel
    {
        [ObservableProperty]
        private string _addressText = string.Empty;

        /// <summary>The block's place ("Block.MapGPSX" latitude, "Block.MapGPSY" longitude), or null.</summary>
        public Location LastLocation { get; }

        public SelviMexMapViewerViewModel(DataItem data) : base(data)
        {
            if (data == null)
                return;
            AddressText = DataItemHelper.GetString(data, "Block.MapAddress") ?? string.Empty;
            // Both coordinates are parsed with the invariant culture, so a stored 37.5 reads the
            // same on a device whose decimal separator is a comma. If either value fails to parse,
            // LastLocation stays null.
            if (double.TryParse(DataItemHelper.GetString(data, "Block.MapGPSX"), NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
                && double.TryParse(DataItemHelper.GetString(data, "Block.MapGPSY"), NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
                LastLocation = new Location(x, y);
        }

        /// <summary>공유하기 shares the place: its address, and its coordinates as a map link.</summary>
        protected override Task OnNavigate(string param)
        {
            // Only Share is handled here, and every other action keeps the base behaviour.
            if (param != "Share")
                return base.OnNavigate(param);
            IsMainMenuVisible = false;
            // The invariant culture keeps a dot in the coordinates of the map link. With no place
            // only the address is shared, and with neither nothing is shared.
            var link = LastLocation == null ? null : string.Format(CultureInfo.InvariantCulture, "https://maps.google.com/?q={0},{1}", LastLocation.Latitude, LastLocation.Longitude);
            if (string.IsNullOrEmpty(AddressText) && link == null)
                return Task.CompletedTask;
            return Share.Default.RequestAsync(new ShareTextRequest { Text = AddressText, Uri = link, Title = TitleText });
        }
    }
}

namespace RensaTix.Views.SelviMex.Viewer
{
    /// <summary>
    /// One file row of the file viewer: its icon, name, size and blob, whether it is selected and
    /// whether its row is expanded; a tap (Command, with the row as CommandParam) toggles its selection.
    /// </summary>
    public partial class MicroVIewerSourceItem : ObservableObject
    {
        /// <summary>
        /// Each row toggles only its own flag, so several rows can be selected at once. The file
        /// viewer's SourceUri takes the first selected row in list order.
        /// </summary>
        public MicroVIewerSourceItem() => Command = new Command(() => IsSelected = !IsSelected);

        public ICommand Command { get; }
        /// <summary>
        /// Returns the row itself so that the view can bind it as the tap command's parameter.
        /// </summary>
        public MicroVIewerSourceItem CommandParam => this;
        public DataItem Data { get; set; }
        public string FileIcon { get; set; }
        public string FileName { get; set; }
        public string FileSize { get; set; }
        public string FileSource { get; set; }

        [ObservableProperty]
        private bool _isSelected;

        [ObservableProperty]
        private bool _expandState;
    }
}

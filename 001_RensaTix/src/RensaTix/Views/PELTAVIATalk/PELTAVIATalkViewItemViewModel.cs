using System.ComponentModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DravaRen.Data;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using RensaTix.ViewModel;
using VelleRio.CloudService.Azure.CloudServices;

namespace RensaTix.Views.PELTAVIATalk
{
    /// <summary>
    /// One bubble of the chat list: a message DataItem (or a day header) with what its templates bind.
    /// The message's values live in Data.Properties ("DataKind", "DataExtKind", "ChatMessageText",
    /// "From", "TimeStamp", "Url", "UrlTitle", "ObroLixCode" ...); attached files are its Items named
    /// "ImageDataItem" (an image, "ImageData" the blob name in the Rensatix data container) or
    /// "FileDataItem" (any other file, "FileData" the blob name).
    /// </summary>
    public partial class PELTAVIATalkViewItemViewModel : ObservableObject
    {
        #region shared display settings (one value for every bubble; the resource dictionary listens)

        public static event PropertyChangedEventHandler? StaticPropertyChanged;

        static void OnStaticPropertyChanged(string name) => StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(name));

        static bool _isDebugTimeStamp;
        public static bool IsDebugTimeStamp { get => _isDebugTimeStamp; set { _isDebugTimeStamp = value; OnStaticPropertyChanged(nameof(IsDebugTimeStamp)); } }
        public static bool TimeStampDebug => _isDebugTimeStamp;

        static bool _isDebugTrn;
        public static bool IsDebugTrn { get => _isDebugTrn; set { _isDebugTrn = value; OnStaticPropertyChanged(nameof(IsDebugTrn)); } }
        public static bool TRNDebug => _isDebugTrn;

        static bool _isRandomIcon;
        public static bool IsRandomIcon { get => _isRandomIcon; set { _isRandomIcon = value; OnStaticPropertyChanged(nameof(IsRandomIcon)); } }
        public static string RensaTixInMenuIcon => _isRandomIcon ? "rensatix_random.png" : "rensatix_menu.png";

        static bool _isDebugIcon;
        public static bool IsDebugIcon { get => _isDebugIcon; set { _isDebugIcon = value; OnStaticPropertyChanged(nameof(IsDebugIcon)); } }
        public static bool IsPeerOrMasterPELTAVIADebug => _isDebugIcon;

        static bool _isCreative;
        public static bool IsCreative { get => _isCreative; set { _isCreative = value; OnStaticPropertyChanged(nameof(IsCreative)); } }
        public static double FontSize => _isCreative ? 17 : 14;

        #endregion

        /// <summary>
        /// A day header ("TimeStamp", named "TalkDataTimestamp" so a long press on it opens no item menu)
        /// placed before the first message of a day.
        /// </summary>
        public PELTAVIATalkViewItemViewModel(string dataKind, DateTimeOffset timeStamp, ICommand chatItemCommand)
        {
            Data = new DataItem() { Name = "TalkDataTimestamp" };
            Data.Properties.Set("DataKind", dataKind);
            Data.Properties.Set("TimeStamp", timeStamp.ToString("o"));
            ChatItemCommand = chatItemCommand;
            IsPeer = false;
            HorMode = LayoutOptions.Center;
            CurrentMargin = new Thickness(0, 8);
        }

        /// <summary>
        /// A message: isPeer is true for someone else's message (shown on the left).
        /// </summary>
        public PELTAVIATalkViewItemViewModel(DataItem data, ICommand chatItemCommand, UserInfo userInfo, bool isPeer, bool isSelected)
        {
            Data = data;
            ChatItemCommand = chatItemCommand;
            CurrentUserInfo = userInfo;
            IsPeer = isPeer;
            IsSelected = isSelected;
            HorMode = isPeer ? LayoutOptions.Start : LayoutOptions.End;
            CurrentMargin = isPeer ? new Thickness(8, 2, 48, 2) : new Thickness(48, 2, 8, 2);
        }

        public DataItem Data { get; set; }

        public UserInfo? CurrentUserInfo { get; set; }

        public ICommand ChatItemCommand { get; set; }

        public string Guid => Data?.Guid;

        string? Prop(string key) => Data?.Properties.Get(key) as string;

        public string? DataKind => Prop("DataKind");

        public string? Kind => DataKind;

        public string? DataExtKind => Prop("DataExtKind");

        public string? ChatMessageText => Prop("ChatMessageText");

        public string? Url => Prop("Url");

        public string? UrlTitle => Prop("UrlTitle");

        public string? ObroLixCode => Prop("ObroLixCode");

        public string? MapAddress => Prop("MapAddress");

        public string? MapTitle => Prop("MapTitle");

        /// <summary>The sender's Guid (the message's "From").</summary>
        public string? UserID => CurrentUserInfo?.Guid ?? Prop("From");

        [ObservableProperty]
        private string? _userName;

        [ObservableProperty]
        private ImageSource? _userTImage;

        [ObservableProperty]
        private int _unreadUserCount;

        public string? MessageID { get; set; }

        public DateTimeOffset TimeStamp =>
            DateTimeOffset.TryParse(Prop("TimeStamp"), out var t) ? t : DateTimeOffset.MinValue;

        public string EventTimeStamp => TimeStamp == DateTimeOffset.MinValue ? string.Empty
            : DataKind == "TimeStamp" ? TimeStamp.ToLocalTime().ToString("D") : TimeStamp.ToLocalTime().ToString("t");

        [ObservableProperty]
        private bool _isPeer;

        public bool PeerMode => IsPeer;

        public bool LeftSideViewEnable => IsPeer;

        public bool RightSideViewEnable => !IsPeer;

        public bool HasLeftShareButton => !IsPeer && IsShareable;

        public bool HasRightShareButton => IsPeer && IsShareable;

        bool IsShareable => DataKind is "Text" or "SelviMex" or "ObroLix";

        [ObservableProperty]
        private bool _isSelected;

        [ObservableProperty]
        private bool _makeVisible = true;

        [ObservableProperty]
        private Thickness _currentMargin;

        [ObservableProperty]
        private LayoutOptions _horMode;

        public Color TalkBackgroundColor => IsPeer ? Colors.WhiteSmoke : Color.FromArgb("#FFE8F0FE");

        [ObservableProperty]
        private ImageSource? _currentImageSource;

        public double MainViewWidth { get; set; }

        public double MainViewHeight { get; set; }

        public CommandParamData MenuCommandParamData => new() { Guid = Guid, CommandParam = "Select" };

        public CommandParamData LongPressMenuCommandParamData => new() { Guid = Guid, CommandParam = "LongPressSelect" };

        public CommandParamData ShareCommandParamData => new() { Guid = Guid, CommandParam = "Share" };

        /// <summary>The bubble's rendered size, kept for the layout of image lists.</summary>
        public Size RenderSize { get; private set; }

        [RelayCommand]
        private void SizeChanged(object? element)
        {
            if (element is VisualElement v)
                RenderSize = new Size(v.Width, v.Height);
        }

        [RelayCommand]
        private async Task Loaded()
        {
            if (CurrentImageSource is null && DataExtKind is "Images"
                && (LocalFiles().FirstOrDefault(File.Exists) ?? await LocalCover()) is string local)
                CurrentImageSource = ImageSource.FromFile(local);
        }

        /// <summary>The local copy of the first image's small copy ("CoverImageData"), fetched if missing, so a received image shows before any tap; null when there is none.</summary>
        async Task<string?> LocalCover()
        {
            if (FileItems().Select(i => i.Properties.Get("CoverImageData") as string).FirstOrDefault(c => !string.IsNullOrEmpty(c)) is not string cover)
                return null;
            var local = LocalPath(cover);
            if (!File.Exists(local))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(local)!);
                await ObroLixServiceManager.Instance.DownloadFileFromContainerAsync(local, cover, ObroLixServiceManager.RensatixDataContainer, null);
            }
            return File.Exists(local) ? local : null;
        }

        IEnumerable<DataItem> FileItems() =>
            Data?.Items?.Where(i => !string.IsNullOrEmpty(Blob(i)))
            ?? Enumerable.Empty<DataItem>();

        /// <summary>The blob name of an attached file: an "ImageDataItem"'s "ImageData", a "FileDataItem"'s "FileData".</summary>
        internal static string? Blob(DataItem item) => item.Properties.Get(item.Name switch { "ImageDataItem" => "ImageData", "FileDataItem" => "FileData", _ => "" }) as string;

        /// <summary>The attached file's own name ("ImageDataFileName" / "FileDataFileName").</summary>
        internal static string? FileNameOf(DataItem item) => item.Properties.Get(item.Name == "ImageDataItem" ? "ImageDataFileName" : "FileDataFileName") as string;

        /// <summary>The names of the message's files, shown in a file bubble.</summary>
        public string FileName => string.Join(", ", FileItems().Select(FileNameOf));

        static string LocalPath(string blob) => Path.Combine(FileSystem.CacheDirectory, "chat", blob);

        IEnumerable<string> LocalFiles() => FileItems().Select(i => LocalPath(Blob(i)!));

        /// <summary>
        /// True when a file of this message is not yet in the local chat folder.
        /// </summary>
        public bool MustDwoanloaded() => FileItems().Any() && LocalFiles().Any(f => !File.Exists(f));

        /// <summary>
        /// Fetches the message's missing files from the Rensatix data container into the local chat folder.
        /// </summary>
        public async void DownloadFileDataFromRemoteSite()
        {
            foreach (var local in LocalFiles().Where(f => !File.Exists(f)).ToList())
            {
                Directory.CreateDirectory(Path.GetDirectoryName(local)!);
                await ObroLixServiceManager.Instance.DownloadFileFromContainerAsync(local, Path.GetFileName(local),
                    ObroLixServiceManager.RensatixDataContainer, null);
            }
            await Loaded();
        }
    }
}

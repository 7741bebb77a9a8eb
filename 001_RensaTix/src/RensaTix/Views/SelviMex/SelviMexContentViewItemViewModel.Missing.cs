using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using DravaRen.Data;
using DravaRen.Helpers;
using RensaTix.ViewModel;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.Views.SelviMex
{
    /// <summary>
    /// What one story block is (its locale, section name, block kind, data, container) and the
    /// members its pieces use and none of them declares: the block's identity, the command
    /// parameters its menus send, and the loaders of the video, YouTube, web, HTML, image-list and
    /// social-feed blocks.
    /// </summary>
    public partial class SelviMexContentViewItemViewModel
    {
        /// <summary>
        /// A story block: <paramref name="name"/> is its section (TitleSection, BlockSection …),
        /// <paramref name="kind"/> the block kind inside a BlockSection, <paramref name="contentKind"/>
        /// "Editor" or "View"; the item loads when its view has loaded.
        /// </summary>
        public SelviMexContentViewItemViewModel(string locale, string name, string kind, DataItem data, ICommand command, string contentKind, string blobcontainer, string option = null, double widthLimit = double.NaN, double heightLimit = double.NaN)
        {
            Locale = string.IsNullOrEmpty(locale) ? "default" : locale;
            Name = name;
            Kind = kind ?? (data is null ? null : DataItemHelper.GetString(data, "Block.BlockKind"));
            Data = data;
            Guid = data?.Guid;
            MDXItemCommand = command;
            MenuCommand = command;
            EditingMode = data?.Properties.Get("Document.EditingMode") as string;
            // The loaders read it as the story's editing mode (their timeline/social branches).
            ContentKind = EditingMode ?? contentKind;
            BookKind = data?.Properties.Get("Document.BookKind") as string;
            Blobcontainer = blobcontainer;
            _option = option ?? string.Empty;
            CollectionViewWidth = widthLimit;
            CollectionViewHeight = heightLimit;
            ViewWidth = widthLimit;
            ItemViewWidth = widthLimit;
            SocialViewWidth = widthLimit;
        }

        /// <summary>The language the block's texts are read in ("default" = the untranslated keys).</summary>
        public string Locale { get; set; } = "default";

        /// <summary>The section the block is shown as (TitleSection, BlockSection, CollectionSection …).</summary>
        public string Name { get; set; }

        /// <summary>The block kind inside a BlockSection (Text, Image, Video …).</summary>
        public string Kind { get; set; }

        /// <summary>The story's editing mode the block loads by ("Editor" or "View" when the block has none).</summary>
        public string ContentKind { get; set; }

        /// <summary>The story's editing mode (Story, TimeLine, Social, ShortStory).</summary>
        public string EditingMode { get; set; }

        /// <summary>The book kind the title section is shown for.</summary>
        public string BookKind { get; set; }

        /// <summary>Whether this block is the story's selected one (both names are used).</summary>
        [ObservableProperty] private bool _isItemSelected;

        public bool IsSelected
        {
            get => IsItemSelected;
            set => IsItemSelected = value;
        }

        /// <summary>The stored item this block shows.</summary>
        public DataItem RefDataItem => Data;

        /// <summary>The blocks of a chapter shown inside this block.</summary>
        public ObservableCollection<SelviMexContentViewItemViewModel> SubItems { get; set; } = new();

        /// <summary>Starts the block's video (short-story blocks start playing once placed in the list).</summary>
        public void LoadVideoPlay()
        {
            IsVideoPlay = true;
            SetVideoPlayState();
        }

        public string Blobcontainer { get; set; }
        public string Guid { get; set; }
        public DataItem Data { get; set; }
        public SelviMexDataItemEntity CurrentSelviMexDataItemEntity { get; set; }

        /// <summary>The token link taps inside the block's text are sent under (none: taps are not sent).</summary>
        public string MessageID { get; set; }

        public ICommand MDXItemCommand { get; set; }
        public ICommand MenuCommand { get; set; }
        public ICommand GestureCommand { get; set; }

        public bool HasCommentSection
        {
            get => _hasCommentSection;
            set => SetProperty(ref _hasCommentSection, value);
        }

        public bool HasAudio
        {
            get => _hasAudio;
            set => SetProperty(ref _hasAudio, value);
        }

        public string CommentCount
        {
            get => _commentCount;
            set => SetProperty(ref _commentCount, value);
        }

        public string InterestUsersCount
        {
            get => _interestUsersCount;
            set => SetProperty(ref _interestUsersCount, value);
        }

        private CommandParamData _menuCommandParamData;
        public CommandParamData MenuCommandParamData
        {
            get => _menuCommandParamData;
            set => SetProperty(ref _menuCommandParamData, value);
        }

        private CommandParamData _viewTitleCommandParamData;
        public CommandParamData ViewTitleCommandParamData
        {
            get => _viewTitleCommandParamData;
            set => SetProperty(ref _viewTitleCommandParamData, value);
        }

        private CommandParamData _timeLineMenuCommandParamData;
        public CommandParamData TimeLineMenuCommandParamData
        {
            get => _timeLineMenuCommandParamData;
            set => SetProperty(ref _timeLineMenuCommandParamData, value);
        }

        private CommandParamData _timeLineBandMenuCommandParamData;
        public CommandParamData TimeLineBandMenuCommandParamData
        {
            get => _timeLineBandMenuCommandParamData;
            set => SetProperty(ref _timeLineBandMenuCommandParamData, value);
        }

        private CommandParamData _speechMenuCommandParamData;
        public CommandParamData SpeechMenuCommandParamData
        {
            get => _speechMenuCommandParamData;
            set => SetProperty(ref _speechMenuCommandParamData, value);
        }

        private CommandParamData _shareCommandParamData;
        public CommandParamData ShareCommandParamData
        {
            get => _shareCommandParamData;
            set => SetProperty(ref _shareCommandParamData, value);
        }

        private CommandParamData _interestCommandParamData;
        public CommandParamData InterestCommandParamData
        {
            get => _interestCommandParamData;
            set => SetProperty(ref _interestCommandParamData, value);
        }

        private CommandParamData _interestResultCommandParamData;
        public CommandParamData InterestResultCommandParamData
        {
            get => _interestResultCommandParamData;
            set => SetProperty(ref _interestResultCommandParamData, value);
        }

        private CommandParamData _commentCommandParamData;
        public CommandParamData CommentCommandParamData
        {
            get => _commentCommandParamData;
            set => SetProperty(ref _commentCommandParamData, value);
        }


        private async Task LoadVideoData(DataItem data, string editingmode, string blobcontainer, string option = null)
        {
            this.Blobcontainer = blobcontainer;
            UpdateVideoData(data, blobcontainer);
            LoadCommonData(data, editingmode, blobcontainer, option);
            await Task.CompletedTask;
        }

        private async Task LoadYoutubeData(DataItem data, string editingmode, string blobcontainer, string option = null)
        {
            this.Blobcontainer = blobcontainer;
            UpdateYoutubeData(data, blobcontainer);
            LoadCommonData(data, editingmode, blobcontainer, option);
            await Task.CompletedTask;
        }

        private async Task LoadWebpageData(DataItem data, string editingmode, string blobcontainer, string option = null)
        {
            this.Blobcontainer = blobcontainer;
            UpdateWebpageData(data, blobcontainer);
            LoadCommonData(data, editingmode, blobcontainer, option);
            await Task.CompletedTask;
        }

        private async Task LoadHTMLTextData(DataItem data, string editingmode, string blobcontainer, string option = null)
        {
            this.Blobcontainer = blobcontainer;
            UpdateHTMLTextData(data, blobcontainer);
            LoadCommonData(data, editingmode, blobcontainer, option);
            await Task.CompletedTask;
        }

        /// <summary>Shows the block's images (its child items) in the image list.</summary>
        private void UpdateImageListData(DataItem data, string container)
        {
            _ = LoadImageFiles(data, container);
        }

        /// <summary>Lists the block's files (its child items) again.</summary>
        private void UpdateFileContainerData(DataItem data, string container)
        {
            _ = LoadFileContainerData(data, EditingMode, container, _option);
        }

        /// <summary>
        /// Reads the images of an image-list block (child items, each with its blob "Block.Source")
        /// into the list the carousel shows.
        /// </summary>
        private async Task LoadImageFiles(DataItem data, string container)
        {
            var list = new ObservableCollection<SImageDetailsViewItem>();
            int count = 0;
            foreach (var subitem in data.Items)
            {
                var source = DataItemHelper.GetString(subitem, "Block.Source");
                var photoimage = string.IsNullOrEmpty(source) ? null : await SCUtility.Instance.GetImageFileAsync(container, source);
                list.Add(new SImageDetailsViewItem()
                {
                    PhotoImage = photoimage,
                    ImageAspect = AspectMode,
                    CountText = $"{count + 1}/{data.Items.Count}",
                    CaptionText = DataItemHelper.GetString(subitem, "Block.CaptionText"),
                    AbstractText = DataItemHelper.GetString(subitem, "Abstract.Text"),
                    RowIndex = count,
                    ColumnIndex = 0,
                    // The images share one cell: the first shows (its cell is hidden otherwise).
                    MakeVisible = count == 0
                });
                count++;
            }
            ImageListViewDetails = list;
            HasImageList = list.Count > 0;
            CurrentImageContent = list.FirstOrDefault();
        }

        /// <summary>
        /// Builds a social post's items from its child items (image, video, web link, story/objet
        /// reference): kind, stored source, cover, caption, date and place; and the post's text.
        /// </summary>
        private async Task LoadSocialFeedData(DataItem data, string editingmode, string blobcontainer, string option = null)
        {
            this.Blobcontainer = blobcontainer;
            var list = new ObservableCollection<PELTAVIASocialFeedDataItemViewModel>();
            foreach (var item in data.Items)
            {
                var vm = new PELTAVIASocialFeedDataItemViewModel(item)
                {
                    Command = this.MDXItemCommand,
                    Status = "None",
                    Kind = DataItemHelper.GetString(item, "SocialFeedData.Kind"),
                    Location = "Remote",
                    FilePath = DataItemHelper.GetString(item, "SocialFeedData.Source"),
                    ObroLixKind = DataItemHelper.GetString(item, "SocialFeedData.ObroLixKind"),
                    ObroLixGuid = DataItemHelper.GetString(item, "SocialFeedData.ObroLixGuid"),
                    TitleText = DataItemHelper.GetString(item, "Media.Caption"),
                    MediaDate = DataItemHelper.GetString(item, "Media.Date"),
                    MediaPlace = DataItemHelper.GetString(item, "Media.Place"),
                };
                if (vm.Kind == "WebUrl")
                {
                    vm.TitleText = DataItemHelper.GetString(item, "SocialFeedData.UrlTitle");
                    vm.DescriptionText = DataItemHelper.GetString(item, "SocialFeedData.UrlDescription");
                    vm.UrlText = DataItemHelper.GetString(item, "SocialFeedData.Url");
                }
                vm.IsVideoPlayMode = vm.Kind == "Video";
                vm.VideoSource = vm.IsVideoPlayMode ? vm.FilePath : null;
                vm.CommandParam = new CommandParamData { Guid = this.Guid, CommandParam = "FeedItemSelect", CommandSubParam = item.Guid, Data = item };
                var cover = DataItemHelper.GetString(item, "SocialFeedData.CoverImage");
                if (!string.IsNullOrEmpty(cover))
                    vm.Coverimage = await SCUtility.Instance.GetImageFileAsync(blobcontainer, cover, "coverimage");
                list.Add(vm);
            }
            PELTAVIASocialFeedDataItemList = list;
            RebuildFormattedString(DataItemHelper.GetString(data, "Block.Text"));
            // The post's own editing mode (Social), so its author and band load as a timeline entry's.
            LoadCommonData(data, EditingMode ?? editingmode, blobcontainer, option);
        }
    }

    /// <summary>One file of a file-container block: its name, size text, icon and stored item.</summary>
    public class FileInfo
    {
        public string FileName { get; set; }
        public string FileSize { get; set; }
        public string FileIcon { get; set; }
        public DataItem Data { get; set; }

    }
}

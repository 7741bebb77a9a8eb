using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DravaRen.Helpers;
using Microsoft.Maui.Devices.Sensors;
using Syncfusion.Maui.ImageEditor;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// State of the story editor's view model that its pieces and editor views use and none of the
    /// pieces declares: the editing step and kind, the shown editor, the fields of every block kind,
    /// the chip lists, the social feed items and the helpers the command pieces call.
    /// </summary>
    public partial class SelviMexContentEditorViewModel
    {
        CancellationTokenSource _source;
        bool _isLoaded;
        SelviMexKindEnum _kind;
        EditorModeEnum _editmode = EditorModeEnum.Add;
        string _coverImageFile;
        string _feedItemViewMode = "4:5";
        string _pdfFileName;
        readonly List<string> _updates = new List<string>();

        /// <summary>Editing step ("MediaSelector", "SelviMexComponentEditor", "EditOptions" ...).</summary>
        [ObservableProperty] private string _currentState;
        [ObservableProperty] private MediaEditingKind _currentEditingKind;
        [ObservableProperty] private View _editContent;
        [ObservableProperty] private string _editComponentTitle;
        [ObservableProperty] private string _editComponentDescription;
        [ObservableProperty] private string _editComponentIcon;

        [ObservableProperty] private string _titleText;
        [ObservableProperty] private string _descriptionText;
        [ObservableProperty] private string _contentText;
        [ObservableProperty] private string _captionText;
        [ObservableProperty] private string _url;
        [ObservableProperty] private string _hTMLContentText;
        [ObservableProperty] private string _imageDateText;
        [ObservableProperty] private string _imagePlaceText;
        [ObservableProperty] private string _loadingText = "잠시 기다리세요.";
        [ObservableProperty] private string _progressText;
        [ObservableProperty] private double _progress;
        [ObservableProperty] private ImageSource _coverImage;
        [ObservableProperty] private string _videoSource;
        [ObservableProperty] private string _editVideoSource;
        [ObservableProperty] private string _currentAddress;
        [ObservableProperty] private Location _lastLocation;
        [ObservableProperty] private bool _isLastLocationUpdated;
        [ObservableProperty] private Stream _pdfDocumentStream;

        [ObservableProperty] private bool _isLoading;
        [ObservableProperty] private bool _isBusy;
        [ObservableProperty] private bool _isProgressVisible;
        [ObservableProperty] private bool _isTransferModeIndeterminate;
        [ObservableProperty] private bool _isTextEditable = true;
        [ObservableProperty] private bool _isAdvancedEditComponetVisible;
        [ObservableProperty] private bool _isAdvancedEditComponetEnable;
        [ObservableProperty] private bool _canGoBackEnable;
        [ObservableProperty] private bool _isVideoAutoPlayMode;
        [ObservableProperty] private bool _isWebUrlEditMode;
        [ObservableProperty] private bool _isYoutubeVideoEditMode;
        [ObservableProperty] private bool _isDatePickerOpen;
        [ObservableProperty] private bool _isImageEditMode;
        [ObservableProperty] private bool _isImageInfoEditorVisible;
        [ObservableProperty] private bool _isVideoEditMode;
        [ObservableProperty] private bool _isVideoInfoEditorVisible;
        [ObservableProperty] private bool _isVideoPlay;
        [ObservableProperty] private bool _isPlaying;

        // Header and decorator text format.
        [ObservableProperty] private Color _textColor;
        [ObservableProperty] private int _textFontSize;
        [ObservableProperty] private FontAttributes _fontAttributes;
        [ObservableProperty] private TextAlignment _textAlignment;
        [ObservableProperty] private TextDecorations _textDecorations;
        [ObservableProperty] private string _textAlighnIcon = "alignleft_96.png";
        [ObservableProperty] private bool _enableBoldText;
        [ObservableProperty] private bool _enableItalicText;
        [ObservableProperty] private bool _enableUnderlineText;
        [ObservableProperty] private string _decoLineText;
        [ObservableProperty] private Color _decoLineColor;
        [ObservableProperty] private int _decoLineWidth;

        [ObservableProperty] private TextFormatViewModel _currentFormattedText;
        [ObservableProperty] private ImageCollectionEditingViewModel _currentImageCollectionEditor;
        [ObservableProperty] private SelviMexCoverViewModel _currentSelviMexCoverViewModel;
        [ObservableProperty] private CommonChipViewModel _selectedCommonChipViewModel;
        [ObservableProperty] private CommonChipViewModel _selectedViewTypeChipViewModel;
        [ObservableProperty] private CommonChipViewModel _selectedCollectionTypeChipViewModel;
        [ObservableProperty] private EditorModeItem _collectionEditorSelectedMode;
        [ObservableProperty] private ObservableCollection<FileEditInfo> _fileInfoList = new ObservableCollection<FileEditInfo>();

        /// <summary>Every file row of a file block, removed ones included (Status "Remove").</summary>
        public List<FileEditInfo> FileInfoListOperation { get; set; } = new List<FileEditInfo>();

        public SelviMexDataEntity CurrentSelviMexDataEntity { get; set; }

        /// <summary>The partition of the edited block's row: its collection's Guid, or the story's RowKey at the top level.</summary>
        public string CurrentPartitionKey { get; set; }

        /// <summary>The player of the video editor view, set by that view when it loads.</summary>
        public MediaElement CurrentMediaElement { get; set; }

        /// <summary>The image editor of the image edit view, set by that view when it loads.</summary>
        public SfImageEditor ImageEditor { get; set; }

        /// <summary>Feed items of a social post, removed ones included (Status "Remove").</summary>
        public ObservableCollection<PELTAVIASocialFeedDataItemViewModel> PELTAVIASocialFeedDataItemList { get; set; } = new ObservableCollection<PELTAVIASocialFeedDataItemViewModel>();

        /// <summary>The feed items shown: every item not marked "Remove".</summary>
        public ObservableCollection<PELTAVIASocialFeedDataItemViewModel> PELTAVIASocialFeedDataItemVisibleItemList { get; set; } = new ObservableCollection<PELTAVIASocialFeedDataItemViewModel>();

        /// <summary>Display modes of a block (aspect of its items); the stored key is "Block.ViewMode".</summary>
        public List<CommonChipViewModel> ViewModeList { get; } = new List<CommonChipViewModel>()
        {
            new CommonChipViewModel() { Key = "ViewMode45Chip", Text = "4:5" },
            new CommonChipViewModel() { Key = "ViewMode11Chip", Text = "1:1" },
            new CommonChipViewModel() { Key = "ViewMode43Chip", Text = "4:3" },
            new CommonChipViewModel() { Key = "ViewMode21Chip", Text = "2:1" },
            new CommonChipViewModel() { Key = "ViewModeStoryModeChip", Text = "9:16" },
        };

        /// <summary>Layouts of an image or video block; the stored key is "Block.ViewType".</summary>
        public List<CommonChipViewModel> ViewTypeList { get; } = new List<CommonChipViewModel>()
        {
            new CommonChipViewModel() { Key = "ViewTypeGrid", Text = "그리드" },
            new CommonChipViewModel() { Key = "ViewTypeSlide", Text = "슬라이드" },
            new CommonChipViewModel() { Key = "ViewTypeList", Text = "목록" },
        };

        /// <summary>Layouts of a collection; the stored key is "Block.ViewType".</summary>
        public List<CommonChipViewModel> CollectionTypeList { get; } = new List<CommonChipViewModel>()
        {
            new CommonChipViewModel() { Key = "CollectionTypeCompact", Text = "간단히" },
            new CommonChipViewModel() { Key = "CollectionTypeFull", Text = "전체" },
        };

        /// <summary>Editing modes of a collection document ("Document.EditingMode").</summary>
        public List<EditorModeItem> CollectionEditorModeList { get; } = new List<EditorModeItem>()
        {
            new EditorModeItem("Story", "스토리"),
            new EditorModeItem("TimeLine", "타임라인"),
            new EditorModeItem("ShortStory", "숏스토리"),
            new EditorModeItem("Social", "소셜"),
        };

        /// <summary>One editing mode of a collection: the stored code and its text.</summary>
        public class EditorModeItem
        {
            public EditorModeItem(string code, string text)
            {
                Code = code;
                Text = text;
            }

            public string Code { get; }
            public string Text { get; }
        }

        /// <summary>
        /// What a save reports: whether it worked, "Add" or "Edit", and the item added or edited.
        /// </summary>
        public class ContentUpdateResult
        {
            public bool result { get; set; }
            public string status { get; set; }
            public DravaRen.Data.DataItem newdataitem { get; set; }
        }

        // The header and decorator format toggles keep the text's weight, style and decoration.
        partial void OnEnableBoldTextChanged(bool value) => FontAttributes = (value ? FontAttributes.Bold : FontAttributes.None) | (EnableItalicText ? FontAttributes.Italic : FontAttributes.None);
        partial void OnEnableItalicTextChanged(bool value) => FontAttributes = (EnableBoldText ? FontAttributes.Bold : FontAttributes.None) | (value ? FontAttributes.Italic : FontAttributes.None);
        partial void OnEnableUnderlineTextChanged(bool value) => TextDecorations = value ? TextDecorations.Underline : TextDecorations.None;

        /// <summary>Stops a running upload and lets the open PDF stream go.</summary>
        public void Dispose()
        {
            _source?.Cancel();
            _source?.Dispose();
            _source = null;
            PdfDocumentStream?.Dispose();
            PdfDocumentStream = null;
        }

        /// <summary>
        /// Item actions of the feed items (their Command): "Remove" marks an item for removal (a
        /// local one is dropped at once), "Select" makes it the only selected item and opens the
        /// image or video editor for it.
        /// </summary>
        [RelayCommand]
        void Menu(object param)
        {
            var data = param as CommandParamData;
            var vm = PELTAVIASocialFeedDataItemList.FirstOrDefault(s => s.Data?.Guid == data?.Guid);
            if (vm == null)
                return;
            switch (data.CommandParam)
            {
                case "Remove":
                    {
                        if (vm.Location == "Local")
                        {
                            PELTAVIASocialFeedDataItemList.Remove(vm);
                        }
                        else
                        {
                            vm.Status = "Remove";
                        }
                        UpdatePELTAVIASocialFeedDataItemVisibleItemList();
                        break;
                    }
                case "Select":
                    {
                        foreach (var item in PELTAVIASocialFeedDataItemList)
                        {
                            item.IsSelected = item == vm;
                        }
                        if (vm.Kind == "Image")
                        {
                            IsImageEditMode = true;
                        }
                        else if (vm.Kind == "Video")
                        {
                            EditVideoSource = vm.FilePath;
                            IsVideoEditMode = true;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// File block toolbar: "AddFile" picks files and lists them to upload, "RemoveFile" drops
        /// the selected rows (files not uploaded yet at once, uploaded ones on save).
        /// </summary>
        [RelayCommand]
        async Task FileEdit(string param)
        {
            switch (param)
            {
                case "AddFile":
                    {
                        var results = await FilePicker.Default.PickMultipleAsync(new PickOptions() { PickerTitle = "파일을 선택하세요" });
                        if (results == null)
                            break;
                        foreach (var file in results)
                        {
                            var path = await LoadFileAsync(file);
                            if (string.IsNullOrEmpty(path))
                                continue;
                            FileInfoListOperation.Add(new FileEditInfo()
                            {
                                Status = "Add",
                                FileIcon = "file_48.png",
                                FileName = file.FileName,
                                FileLocation = "Local",
                                LocalFilePath = path,
                                FileSize = FileSizeFormat.ByteSize(new FileInfo(path).Length),
                            });
                        }
                        UpdateFileList();
                        break;
                    }
                case "RemoveFile":
                    {
                        foreach (var item in FileInfoListOperation.Where(s => s.IsSelected).ToList())
                        {
                            if (item.FileLocation == "Local")
                            {
                                FileInfoListOperation.Remove(item);
                            }
                            else
                            {
                                item.Status = "Remove";
                                item.IsSelected = false;
                            }
                        }
                        UpdateFileList();
                        break;
                    }
            }
        }

        /// <summary>Rebuilds the shown feed items from the full list, leaving out removed ones.</summary>
        void UpdatePELTAVIASocialFeedDataItemVisibleItemList()
        {
            PELTAVIASocialFeedDataItemVisibleItemList.Clear();
            foreach (var item in PELTAVIASocialFeedDataItemList.Where(s => s.Status != "Remove"))
            {
                PELTAVIASocialFeedDataItemVisibleItemList.Add(item);
            }
        }

        /// <summary>Gives a feed item the post's aspect ratio and its kind's icon and text.</summary>
        void UpdateSoicalMediaViewPosting(PELTAVIASocialFeedDataItemViewModel vm)
        {
            switch (_feedItemViewMode)
            {
                case "1:1": vm.AspectRatio = 1.0; break;
                case "4:3": vm.AspectRatio = 3.0 / 4.0; break;
                case "2:1": vm.AspectRatio = 2.0 / 1.0; break;
                case "ShortViewMode": vm.AspectRatio = 9.0 / 16.0; break;
                default: vm.AspectRatio = 4.0 / 5.0; break;
            }

            switch (vm.Kind)
            {
                case "Image":
                    vm.IconImage ??= "image_100.png";
                    vm.KindText ??= "사진";
                    break;
                case "Video":
                    vm.IconImage ??= "video_100.png";
                    vm.KindText ??= "동영상";
                    break;
                case "WebUrl":
                    vm.IconImage ??= "website_48.png";
                    vm.KindText ??= "웹페이지";
                    break;
            }
        }

        /// <summary>Shows the file rows not marked for removal.</summary>
        void UpdateFileList()
        {
            FileInfoList = new ObservableCollection<FileEditInfo>(FileInfoListOperation.Where(s => s.Status != "Remove"));
        }

        void OnEditTimeLineDate()
        {
            IsDatePickerOpen = true;
        }

        /// <summary>Adds recognised speech to the text being edited.</summary>
        void On_SpeechRecognition(bool result, string text)
        {
            if (!result || string.IsNullOrEmpty(text))
                return;
            switch (CurrentEditingKind)
            {
                case MediaEditingKind.Text:
                    if (CurrentFormattedText != null)
                    {
                        CurrentFormattedText.ContentText = CurrentFormattedText.ContentText + text + " ";
                    }
                    break;
                case MediaEditingKind.HtmlText:
                    HTMLContentText = HTMLContentText + text + " ";
                    break;
                case MediaEditingKind.HeaderText:
                    ContentText = ContentText + text + " ";
                    break;
                default:
                    DescriptionText = DescriptionText + text + " ";
                    break;
            }
        }

        /// <summary>Copies a picked file to the cache folder and returns the copy's path (null on failure).</summary>
        async Task<string> LoadFileAsync(FileResult file)
        {
            try
            {
                if (file == null)
                    return null;
                var targetFile = Path.Combine(FileSystem.CacheDirectory, file.FileName ?? Path.GetFileName(file.FullPath));
                using (var stream = await file.OpenReadAsync())
                using (var newStream = File.Open(targetFile, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    await stream.CopyToAsync(newStream);
                }
                return targetFile;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>Reads a YouTube or web page's title, description and cover image into the editor.</summary>
        async Task LoadSite(string url)
        {
            IsBusy = true;
            try
            {
                var info = await WebInfoUtility.Instance.GetWebInfo(url);
                if (info.Status == "OK")
                {
                    TitleText = info.Title;
                    DescriptionText = info.Description;
                    _coverImageFile = info.ImageFile;
                    CoverImage = string.IsNullOrEmpty(info.ImageFile) ? null : ImageSource.FromFile(info.ImageFile);
                    if (!_updates.Contains("CoverImage"))
                    {
                        _updates.Add("CoverImage");
                    }
                }
                else
                {
                    SystemMessageHelper.ToastMessage(info.Result);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>Downloads a PDF into memory for the PDF editor's viewer.</summary>
        async Task SetPdfDocumentStream(string uri)
        {
            try
            {
                using var client = new HttpClient();
                var bytes = await client.GetByteArrayAsync(uri);
                PdfDocumentStream = new MemoryStream(bytes);
            }
            catch (Exception ex)
            {
                RensaTix.Helpers.LogHelper.CreateLogWithException("Error", "SelviMexContentEditorViewModel.SetPdfDocumentStream", ex);
            }
        }

        /// <summary>
        /// Uploads a local file to a blob container with its MD5 as metadata, showing progress;
        /// false when the file is missing or the upload fails.
        /// </summary>
        async Task<bool> UploadFileOnSSAzureContainer(string path, string blob, string container)
        {
            if (!File.Exists(path))
                return false;
            long filesize = new FileInfo(path).Length;
            var metadata = new Dictionary<string, string>();
            metadata.Add("contentmd5", Utility.checkMD5(path));
            IsProgressVisible = true;
            ProgressText = "전송중입니다.";
            var result = await ObroLixServiceManager.Instance.UploadFileToContainerAsync(path, blob, container, new Progress<long>(finishedBytes =>
            {
                if (filesize <= 0)
                    return;
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    Progress = (double)(finishedBytes * 100 / filesize);
                    ProgressText = $"{finishedBytes * 100 / filesize} % 전송중...";
                });
            }), metadata, _source?.Token ?? CancellationToken.None);
            return result;
        }
    }
}

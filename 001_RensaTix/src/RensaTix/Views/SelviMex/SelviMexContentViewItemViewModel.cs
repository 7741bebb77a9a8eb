/*
 * Backs one content block of a document page: the generated observable properties feed the bound
 * view, and a block-kind string chooses which loader reads the block's DataItem into those
 * properties. UpdateItem works on shared state set before it runs (Data, Blobcontainer,
 * EditingMode, Locale). It dispatches to a per-kind loader, then always calls UpdatePreviewMode,
 * so the preview prompt is set for every kind, including kinds with no loader.
 * UpdateBottomBandStatus counts reactions and comments from table storage, and
 * UploadFileOnSSAzureContainer pushes a local file to a blob container while reporting percentage
 * progress. Dispose releases the item collections and drops the references the bindings hold.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Maui.Core;
using System.Linq.Expressions;
using System.Text;
using MetadataExtractor;
using YoutubeExplode;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using X.Web.MetaExtractor;
using HtmlAgilityPack;
using MetadataExtractor.Formats.Exif;
using System.Linq;
using Syncfusion.Maui.Buttons;
using Microsoft.Maui;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Storage;
using DravaRen.Data;
using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using FFImageLoading.Maui;
using Syncfusion.Maui.Core.Rotator;
using Microsoft.Maui.ApplicationModel;
using CommunityToolkit.Maui.Views;
using DravaRen.Helpers;
using Azure.Storage.Blobs;
using Azure.Search.Documents;
using RensaTix.ViewModel;
using Microsoft.VisualBasic;
using RensaTix.Views;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Layouts;
using RestSharp;

namespace RensaTix.Views.SelviMex
{
    public partial class SelviMexContentViewItemViewModel : ObservableObject, IDisposable
    {
        /// <summary>
        /// Each [ObservableProperty] field makes the CommunityToolkit source generator emit a
        /// public property (here IsUpdating) that raises PropertyChanged when its value changes;
        /// bindings use the generated names, not the fields.
        /// </summary>
        [ObservableProperty]
        private bool _isUpdating;
        [ObservableProperty]
        private bool _isVisibleOn;
        [ObservableProperty]
        private bool _isShortVideoStory;

        [ObservableProperty]
        private bool _isVideoPlay;
        [ObservableProperty]
        private bool _isPreviewMode;
        private CancellationTokenSource _source;
        private CancellationToken _token;

        [ObservableProperty]
        private double _progress;
        [ObservableProperty]
        private double _maximum;
        [ObservableProperty]
        private bool _isProgressVisible;
        [ObservableProperty]
        private bool _isIndeterminate;
        [ObservableProperty]
        private bool _isSeparatorVisible;
        [ObservableProperty]
        private bool _isTextSeparatorVisible;
        [ObservableProperty]
        private FontAttributes _fontAttributes;
        [ObservableProperty]
        private TextAlignment _textAlignment;
        [ObservableProperty]
        private TextDecorations _textDecorations;

        /// <summary>
        /// A plain public field, so setting it raises no change notification. UpdateItem resets it
        /// to false at the start of every load.
        /// </summary>
        public bool IsLoaded = false;

        [ObservableProperty]
        private bool _isSimpleViewMode;
        [ObservableProperty]
        private bool _isListViewMode;
        [ObservableProperty]
        private bool _hasImageList;
        private int _imagePositionIndex;
        [ObservableProperty]
        private SImageDetailsViewItem _currentImageContent;
        [ObservableProperty]
        private ObservableCollection<SImageDetailsViewItem> _imageListViewDetails = new();
        [ObservableProperty]
        private FontAttributes _textBlockFontAttributes;
        [ObservableProperty]
        private TextDecorations _textBlockDecorations;
        [ObservableProperty]
        private TextAlignment _textBlockAlignment;

        [ObservableProperty]
        private double _textBlockOuterBorderThickness;

        [ObservableProperty]
        private double _textBlockBorderThickness;

        private string _containername;
        private string _lastUpdateFlag;

        /// <summary>
        /// Guards Dispose against running more than once; it is set before any teardown, so a
        /// second call returns at once even if the first one threw partway.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Disposes each image item and feed item before clearing their collections, then nulls the
        /// bound references so the view drops media and commands. Any exception during teardown is
        /// swallowed, so whatever was already released stays released.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }
            IsDisposed = true;
            try
            {
                // FileInfoItems is only emptied here, not set to null like the other collections
                // below, so a binding to it still sees an empty collection.
                FileInfoItems?.Clear();
                if (ImageListViewDetails != null)
                {
                    foreach (var imageItem in ImageListViewDetails)
                    {
                        imageItem.Dispose();
                    }
                    ImageListViewDetails.Clear();
                }
                if (PELTAVIASocialFeedDataItemList != null)
                {
                    foreach (var feedItem in PELTAVIASocialFeedDataItemList)
                    {
                        feedItem.Dispose();
                    }
                    PELTAVIASocialFeedDataItemList.Clear();
                }
                // Nulling goes through the generated setters, so bound views are notified and let
                // go of the collections, images and commands.
                ImageListViewDetails = null;
                PELTAVIASocialFeedDataItemList = null;
                Data = null;
                VideoSource = null;
                CoverImage = null;
                UserTImage = null;
                GestureCommand = null;
                MenuCommand = MDXItemCommand = null;
                CurrentFormattedText = null;
                CurrentSelviMexDataItemEntity = null;
                CurrentBookChapterEntity = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs only when the block has a comment section. Both counts come from the same table,
        /// filtered by Kind, and are written as formatted strings for the bottom band.
        /// </summary>
        public async void UpdateBottomBandStatus()
        {
            if (HasCommentSection)
            {
                // The column selection asks only for ItemGuid, since only the number of matching
                // rows is used.
                string[] selct = { "ItemGuid" };
                // Reactions and comments share one table and are told apart by Kind. Both queries
                // filter on this block's Guid and the "SelviMex" objet kind.
                var commentItemList = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixCommentDataEntity>(c => c.ItemGuid == Guid && c.ObjetKind == "SelviMex" && c.Kind == "Reaction", selct).ToListAsync();
                if (commentItemList != null)
                {
                    // A null result from FormattedCount becomes an empty string; a null query
                    // result instead shows "0".
                    InterestUsersCount = DravaRen.Helpers.Utility.FormattedCount(commentItemList.Count()) ?? "";
                }
                else
                {
                    InterestUsersCount = "0";
                }
                // The second query runs after the first has finished, so the comment count is set
                // after the reaction count.
                var commentList = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixCommentDataEntity>(c => c.ItemGuid == Guid && c.ObjetKind == "SelviMex" && c.Kind == "Comment", selct).ToListAsync();
                if (commentList != null)
                {
                    CommentCount = DravaRen.Helpers.Utility.FormattedCount(commentList.Count()) ?? "";
                }
                else
                {
                    CommentCount = "0";
                }
            }

        }

        /// <summary>
        /// NotifyPropertyChangedFor makes a change of ImageListPosition also raise PropertyChanged
        /// for SelectedSImageDetailsViewItem, so bindings on the selected image re-read it when the
        /// position moves.
        /// </summary>
        [ObservableProperty, NotifyPropertyChangedFor(nameof(SelectedSImageDetailsViewItem))]
        private int _imageListPosition;
        [ObservableProperty]
        private SImageDetailsViewItem _selectedSImageDetailsViewItem;
        [ObservableProperty]
        private int _chapterIndex;
        [ObservableProperty]
        private FormattedString _currentFormattedText;

        [ObservableProperty]
        private bool _isFeedItemVideoVisible;
        [ObservableProperty]
        private bool _shouldLoopPlayback;
        [ObservableProperty]
        private int _feedPosition;
        [ObservableProperty]
        private PELTAVIASocialFeedDataItemViewModel _selectedSocialFeedItem;
        [ObservableProperty]
        private bool _isDeskTopMode;

        [ObservableProperty]
        private bool _isPrevButtonEnable;
        [ObservableProperty]
        private bool _isNextButtonEnable;
        [ObservableProperty]
        private bool _isFeedVideoPlayMode;
        [ObservableProperty]
        private bool _isVideoAutoPlay;
        [ObservableProperty]
        private bool _isTimeLineStoryMode;
        private bool _isLoaded;
        private bool _isselectedItem;
        [ObservableProperty]
        private bool _isEditorMode;

        [ObservableProperty]
        ImageSource _previewIcon;

        [ObservableProperty]
        ImageSource _actionImageIcon;

        [ObservableProperty]
        ImageSource _coverImageIcon;

        [ObservableProperty]
        ImageSource _coverImage;

        [ObservableProperty]
        bool _hasCoverImage;

        [ObservableProperty]
        bool _hasDescriptionSection;

        [ObservableProperty]
        bool _isTimeLineDocument;



        [ObservableProperty]
        ImageSource _userTImage;

        private bool _hasCommentSection;
        private bool _hasAudio;

        [ObservableProperty]
        private DateTimeOffset? _timestamp;
        [RelayCommand]
        private void VideoMediaEnded()
        {

        }
        [RelayCommand]
        void VideoMediaOpended()
        {

        }
        [RelayCommand]
        void StateChanged(MediaStateChangedEventArgs e)
        {

        }
        /// <summary>
        /// Reads the preview flag and picks the placeholder prompt shown for an empty block from
        /// Name and then Kind.
        /// </summary>
        private void UpdatePreviewMode(DataItem data)
        {
            // The flag is stored as a string under "Document.Preview"; a missing key means false,
            // and "True"/"False" in any letter case parse through bool.Parse.
            IsPreviewMode = data.Properties.Get("Document.Preview") != null ? bool.Parse(data.Properties.Get("Document.Preview") as string) : false;
            // Set before the switch as a default, so TitleSection, unknown sections and
            // BlockSection kinds not listed below keep this collection prompt.
            PreviewModeMessage = "여기를 클릭해서 모아보기 제목과 표지를 추가하세요";
            switch (Name)
            {

                case "CollectionSection":
                case "InnerDocSection":
                    PreviewModeMessage = "여기를 클릭해서 모아보기 제목과 표지를 추가하세요";
                    break;

                case "BlockSection":
                    switch (Kind)
                    {
                        case "FileContainer":
                            PreviewModeMessage = "여기를 클릭해서 파일(들)을 추가하세요";
                            break;
                        case "ImageList":
                            PreviewModeMessage = "여기를 클릭해서 사진(들)을 추가하세요";
                            break;
                        case "Video":
                            PreviewModeMessage = "여기를 클릭해서 영상을 추가하세요";
                            break;
                        // Both spellings of the YouTube kind get the same prompt, matching the two
                        // spellings UpdateItem accepts.
                        case "YouttubeVideo":
                        case "YoutubeVideo":
                            PreviewModeMessage = "여기를 클릭해서 유트브 영상을 추가하세요";
                            break;
                        case "Webpage":
                            PreviewModeMessage = "여기를 클릭해서 웹페이지 정보를 추가하세요";
                            break;
                        case "HTMLText":
                            PreviewModeMessage = "여기를 클릭해서 HTML 문장를 추가하세요";
                            break;
                        case "PDFDocument":
                            PreviewModeMessage = "여기를 클릭해서 PDF 파일을 추가하세요";
                            break;
                        case "Text":
                            PreviewModeMessage = "여기를 클릭해서 문자을 추가하세요";
                            break;
                        case "HeaderText":
                            PreviewModeMessage = "여기를 클릭해서 제목을 추가하세요";
                            break;
                        case "MapContainer":
                            PreviewModeMessage = "여기를 클릭해서 지도와 주소정보를  추가하세요";
                            break;

                        case "SelviMexLink":
                        case "MDXLinkDoc":
                            PreviewModeMessage = "여기를 클릭해서 새로운 엑시북 링크를 추가하세요";
                            break;
                    }
                    break;

                case "TitleSection":

                    break;
                default:
                    break;
            }

            // The string converts implicitly to a file ImageSource; the icon is the same for every
            // block.
            PreviewIcon = "objects_96.png";

        }
        /// <summary>
        /// Dispatches on blockkind, which callers pass separately from the Kind property. Only the
        /// awaited branches have finished when UpdatePreviewMode runs; UpdateGenericTitleData is
        /// async void, so its cover image may still be loading when this method returns.
        /// </summary>
        public async Task UpdateItem(string blockkind)
        {
            IsLoaded = false;
            // A kind with no case here loads nothing, but UpdatePreviewMode below still runs for
            // it.
            switch (blockkind)
            {
                case "TitleSection":

                    // Not awaited: the title and abstract text are set synchronously, and only the
                    // cover image load continues after this call returns.
                    UpdateGenericTitleData(Data, Blobcontainer);

                    break;
                case "CollectionSection":
                case "InnerDocSection":
                    UpdateCollectionTitleData(Data, Blobcontainer);

                    break;
                case "FileContainer":
                    UpdateFileContainerData(Data, Blobcontainer);

                    break;
                case "ImageList":
                    // _option is passed only to the image-list loader.
                    await LoadImageFilesData(Data, EditingMode, Blobcontainer, _option);

                    break;
                case "Video":
                    await LoadVideoData(Data, EditingMode, Blobcontainer);
                    break;
                case "YoutubeVideo":
                case "YouttubeVideo":
                    UpdateYoutubeData(Data, Blobcontainer);

                    break;
                case "Webpage":
                    UpdateWebpageData(Data, Blobcontainer);

                    break;
                case "HTMLText":
                    UpdateHTMLTextData(Data, Blobcontainer);

                    break;
                case "PDFDocument":
                    UpdatePDFFileData(Data, Blobcontainer);

                    break;
                case "Text":
                    UpdateTextData(Data, Blobcontainer);

                    break;
                case "Decorator":
                    UpdateDecoratorData(Data, Blobcontainer);

                    break;
                case "HeaderText":
                    UpdateHeaderTextData(Data, Blobcontainer);

                    break;
                case "MapContainer":
                    UpdateMapContainerData(Data, Blobcontainer);

                    break;
                case "SelviMexLink":
                case "MDXLinkDoc":
                    UpdateBookLinkData(Data, Blobcontainer);

                    break;
                case "SocialFeedData":
                    await LoadSocialFeedData(Data, EditingMode, Blobcontainer);

                    break;
            }
            // Runs after every branch, so the preview prompt and icon reflect the current Data
            // whatever the kind.
            UpdatePreviewMode(Data);
        }
        /// <summary>
        /// Reads the whole file through MD5 and returns the 16-byte hash as 32 lowercase hex digits
        /// with the dashes BitConverter inserts removed. Opening a missing file throws, so callers
        /// check existence first.
        /// </summary>
        private string checkMD5(string filename)
        {
            using (var md5 = MD5.Create())
            {
                using (var stream = System.IO.File.OpenRead(filename))
                {
                    return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
                }
            }
        }
        /// <summary>
        /// Uploads the file at path as blob into container and returns true only when the file
        /// exists and the upload reports success. On success it then removes blobtodelete, which
        /// lets a caller replace an old blob with a new name.
        /// </summary>
        private async Task<bool> UploadFileOnSSAzureContainer(string path, string blob, string container, string blobtodelete = null)
        {
            long fileSize;
            // A missing local file skips the upload entirely and returns false without touching
            // the container.
            if (System.IO.File.Exists(path))
            {
                fileSize = new System.IO.FileInfo(path).Length;

                // The hash is passed in the metadata dictionary under "contentmd5" alongside the
                // upload.
                string md5sum = checkMD5(path);

                Dictionary<string, string> box = new Dictionary<string, string>();
                box.Add("contentmd5", md5sum);

                // Progress<long> runs its callback on the synchronization context captured when it
                // is created, so Progress can be updated from here for the bound progress bar.
                var uploaded = await ObroLixServiceManager.Instance.UploadFileToContainerAsync(path, blob, container, new Progress<long>(finishedBytes =>
                {
                    // Integer division on long values yields whole percentages 0 to 100, e.g.
                    // 512000 of 2048000 bytes gives 25. A zero-length file reports 100.
                    Progress = fileSize > 0 ? finishedBytes * 100 / fileSize : 100;
                }), box);

                if (uploaded)
                {
                    // Any blob named in blobtodelete is removed only after the upload succeeds,
                    // so a failed upload leaves the old blob in place.
                    if (!string.IsNullOrEmpty(blobtodelete) && blobtodelete != blob)
                    {
                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(blobtodelete, container);
                    }
                    return true;
                }

            }
            // Reached both for a missing file and for an upload that reports failure; callers
            // cannot tell these apart from the result.
            return false;

        }
        /// <summary>
        /// These three are plain auto-properties, so changing them after binding raises no
        /// PropertyChanged.
        /// </summary>
        public bool HasCommericalTag { get; set; }

        public bool IsGLGoods { get; set; }
        public bool IsSoldOut { get; set; }
        /// <summary>
        /// Stores the count as display text, e.g. 7 becomes "7".
        /// </summary>
        public void UpdateReview(int reviewcount)
        {
            ReviewContent = $"{reviewcount}";
        }
        public async void UpdateComments(string mfxguid, string contentguid)
        {

        }

        private async Task LoadUserInfo(DataItem data)
        {
            try
            {
                // The owner guid is read as a string; a non-string value becomes null here and
                // takes the placeholder branch.
                string userguid = data.Properties.Get("CopyrightData.OwnerUserGuid") as string;
                if (!String.IsNullOrEmpty(userguid))
                {
                    // UserGuid is set before the two lookups, so if either lookup throws, UserGuid
                    // keeps the new value while the image or name may keep older ones.
                    UserGuid = userguid;
                    UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(userguid);
                    CollabUserInfo = await DravaRen.Helpers.SCUtility.Instance.GetUserNameByGuidAsync(userguid);
                }
                else
                {
                    UserTImage = "user_b_128.png";
                    CollabUserInfo = "알수 없음";

                }
            }
            catch (Exception ex)
            {
                // Failures are only traced and not rethrown, so a lookup error leaves the block
                // showing whatever user info it already had.
                System.Diagnostics.Trace.WriteLine($"LoadUserInfo = {ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");

            }

        }
        /// <summary>
        /// The blob is fetched from the given container and the result replaces CoverImage; note
        /// that GetImageFileAsync takes the container first, then the blob.
        /// </summary>
        async Task LoadCoverImageAsyncData(string blob, string blobcontainer)
        {
            CoverImage = await SCUtility.Instance.GetImageFileAsync(blobcontainer, blob);
        }
        /// <summary>
        /// Sets title and abstract text from Data and starts the cover load if a cover blob is
        /// named.
        /// </summary>
        private async void UpdateGenericTitleData(DataItem data, string container)
        {
            var coverimageblob = data.Properties.Get("Title.CoverImage") as string;

            // Only the twelve listed locale codes read suffixed keys. For example, Locale "fr-FR"
            // reads "Title.Text.fr-FR"; a listed locale with no such key sets null text rather
            // than falling back to the unsuffixed key.
            switch (Locale)
            {
                case "ja-JP":
                case "zh-CN":
                case "zh-TW":
                case "th-TH":
                case "vi-VN":
                case "in-ID":
                case "it-IT":
                case "fr-FR":
                case "es-ES":
                case "ru-RU":
                case "de-DE":
                case "en-US":

                    {
                        var localetitle = data.Properties.Get("Title.Text." + Locale) as string;
                        var localedesc = data.Properties.Get("Abstract.Text." + Locale) as string;
                        TitleText = localetitle;
                        AbstractText = localedesc;
                    }
                    break;
                // The explicit "default" label and any other locale, including null, read the
                // unsuffixed "Title.Text" and "Abstract.Text".
                case "default":
                default:
                    {
                        var title = data.Properties.Get("Title.Text") as string;
                        var desc = data.Properties.Get("Abstract.Text") as string;
                        TitleText = title;
                        AbstractText = desc;
                    }
                    break;
            }

            var createtimestamp = data.Properties.Get("Data.CreateTimestamp");
            var updatetimestamp = data.Properties.Get("Data.UpdateTimestamp");

            // A missing or empty cover blob name skips the load, so CoverImage keeps its previous
            // value.
            if (!string.IsNullOrEmpty(coverimageblob))
            {
                await LoadCoverImageAsyncData(coverimageblob, container);
            }

        }
        /// <summary>
        /// Fills a decorator block: chooses localized text as the title block does, sets line width
        /// and color by decorator kind, then applies the text format and optional timeline date.
        /// </summary>
        public void UpdateDecoratorData(DataItem data, string container)
        {
            var decoratortype = data.Properties.Get("Block.DecoratorKind") as string;
            var linecolor = data.Properties.Get("Block.DecoratorLineColor") as string;
            var linewidth = data.Properties.Get("Block.DecoratorLineWidth") as string;
            string text = string.Empty;

            // Same locale rule as the title: the listed codes read "Block.DecoratorText." plus the
            // locale, and any other value reads the unsuffixed key.
            switch (Locale)
            {
                case "ja-JP":
                case "zh-CN":
                case "zh-TW":
                case "th-TH":
                case "vi-VN":
                case "in-ID":
                case "it-IT":
                case "fr-FR":
                case "es-ES":
                case "ru-RU":
                case "de-DE":
                case "en-US":
                    {
                        text = data.Properties.Get("Block.DecoratorText." + Locale) as string;
                        break;

                    }
                case "default":
                default:
                    {
                        text = data.Properties.Get("Block.DecoratorText") as string;
                        break;
                    }
            }
            // Only "Separator" and "TextSeparator" are handled here; any other kind skips this
            // switch and gets its line values only from the assignments at the end.
            switch (decoratortype)
            {
                case "Separator":
                    {
                        IsSeparatorVisible = true;
                        IsTextSeparatorVisible = false;
                        // double.Parse uses the current culture, so "1.5" reads as 1.5 under
                        // en-US. The color string goes to Color.FromArgb as a hex value such as
                        // "#FF808080".
                        LineWidth = double.Parse(linewidth);
                        LineColor = Microsoft.Maui.Graphics.Color.FromArgb(linecolor);
                        OnPropertyChanged("IsSeparatorVisible");

                        OnPropertyChanged("IsSeparatorVisible");
                    }
                    break;
                // The text separator shows the localized text as its label in addition to the
                // line.
                case "TextSeparator":
                    {


                        IsTextSeparatorVisible = true;
                        IsSeparatorVisible = false;
                        LineWidth = Double.Parse(linewidth);
                        LineColor = Microsoft.Maui.Graphics.Color.FromArgb(linecolor);
                        LabelText = text;
                        OnPropertyChanged("LabelText");
                        OnPropertyChanged("IsSeparatorVisible");
                        OnPropertyChanged("IsSeparatorVisible");

                    }
                    break;
            }
            // Raised explicitly for LineWidth and LineColor after the switch, so bindings pick up
            // values set in either branch.
            OnPropertyChanged("LineWidth");
            OnPropertyChanged("LineColor");

            // A missing or malformed update timestamp in a timeline document is swallowed, as in
            // the other blocks, and leaves TimeStamp as it was.
            if (IsTimeLineDocument)
            {
                try
                {
                    var updatetimestamp = data.Properties.Get("Data.UpdateTimestamp") as string;
                    var xdatetime = DateTimeOffset.Parse(updatetimestamp);
                    // The timestamp is converted to local time with its time of day kept, so the
                    // date shown is the local date.
                    var updateDate = xdatetime.LocalDateTime;

                    updateDate = updateDate.ToLocalTime();

                    var dateString = updateDate.ToLongDateString();
                    TimeStamp = $"{dateString}" ?? "";
                    OnPropertyChanged("TimeStamp");
                }
                catch
                {
                }
            }
            // DataItemHelper reads the text format, with 12 as the font size when none is stored.
            var textColor = DataItemHelper.GetColor(data, "Block.Text.Format.TextColor");
            var fontSize = DataItemHelper.GetInt(data, "Block.Text.Format.FontSize", 12);
            var fontAttributes = DataItemHelper.GetString(data, "Block.Text.Format.FontAttributes");
            var decoration = DataItemHelper.GetString(data, "Block.Text.Format.Decoration");

            TextColor = textColor;
            TextFontSize = fontSize;
            // Only the exact strings "Bold" and "Italic" map to attributes; anything else,
            // including null, gives None. Likewise only "Underline" gives a decoration.
            FontAttributes = fontAttributes == "Bold" ? FontAttributes.Bold : fontAttributes == "Italic" ? FontAttributes.Italic : FontAttributes.None;
            TextDecorations = decoration == "Underline" ? TextDecorations.Underline : TextDecorations.None;


            // Whatever the decorator kind, these lines leave IsTextSeparatorVisible true, parse
            // the line width and color again, and set both LabelText and Text to the localized
            // text.
            IsTextSeparatorVisible = true;
            LineWidth = double.Parse(linewidth);
            LineColor = Microsoft.Maui.Graphics.Color.FromArgb(linecolor);
            LabelText = text;
            Text = text;


        }
        /// <summary>
        /// Hand-written rather than generated: SetProperty raises PropertyChanged only when a
        /// different collection instance is assigned, not when items are added or removed.
        /// </summary>
        public ObservableCollection<FileInfo> FileInfoItems { get => _fileInfoItems; set => SetProperty(ref _fileInfoItems, value); }
        ObservableCollection<FileInfo> _fileInfoItems;
    }
}

/*
 * Fills one feed item view model from a DataItem and drives the feed's navigation and video
 * playback. Each loader (image blocks, book chapters, collections, collection titles, book links)
 * reads caption and abstract text for the current Locale and clears the Has… flags when text is
 * empty. It calls LoadCommonData and loads cover or gallery images from blob storage.
 * RebuildFormattedString splits raw text into plain and tappable URL spans; a tapped URL is sent
 * as a "UrlLink" message. The feed commands share PELTAVIASocialFeedDataItemList, FeedPosition,
 * _lastVisibleIndex and _isLoaded to decide which item is selected and which video plays.
 */
using Azure.Storage.Blobs;
using RensaTix.Controls;
using RensaTix.Services;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Media;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using FFImageLoading.Helpers;
using HtmlAgilityPack;
using MetadataExtractor;
using DravaRen.Data;
using DravaRen.Helpers;
using Newtonsoft.Json;
using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using RestSharp;
using SkiaSharp;
using Syncfusion.Maui.Core.Rotator;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using X.Web.MetaExtractor;
using YoutubeExplode;
using YoutubeExplode.Playlists;
using YoutubeExplode.Search;
using YoutubeExplode.Videos;
using Microsoft.Maui.Graphics.Platform;
using Syncfusion.Maui.Inputs;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexContentViewItemViewModel : ObservableObject, IDisposable
{
    private async Task LoadImageFilesData(DataItem data, string editingmode, string blobcontainer, string option)
    {
        // The try covers only the text lookup and LoadCommonData: an exception there is traced and
        // swallowed, and the image loading below still runs.
        try
        {

            var blockkind = data.Properties.Get("Block.BlockKind") as string;

            var coverimage = data.Properties.Get("Block.CoverImage") as string;

            var text = data.Properties.Get("Block.Text") as string;

            // Locales listed explicitly read keys with a ".<Locale>" suffix, such as
            // "Block.CaptionText.ja-JP". Any other value, including "default", reads the
            // unsuffixed keys. There is no fallback to the unsuffixed key when a localized one is
            // missing.
            switch (this.Locale)
            {
                case "default":
                default:
                    {
                        var captiontext = data.Properties.Get("Block.CaptionText") as string;

                        var abstracttext = data.Properties.Get("Abstract.Text") as string;

                        CaptionText = captiontext;
                        // This only ever clears the flag; nothing in this method sets it back to
                        // true for a non-empty caption.
                        if (string.IsNullOrEmpty(captiontext))
                        {
                            HasCaptionText = false;
                        }

                        AbstractText = abstracttext;
                        if (string.IsNullOrEmpty(abstracttext))
                        {
                            HasAbstractText = false;
                        }

                    }
                    break;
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
                        var captiontext = data.Properties.Get("Block.CaptionText" + "." + this.Locale) as string;

                        var abstracttext = data.Properties.Get("Abstract.Text" + "." + this.Locale) as string;

                        CaptionText = captiontext;
                        if (string.IsNullOrEmpty(captiontext))
                        {
                            HasCaptionText = false;
                        }

                        AbstractText = abstracttext;
                        if (string.IsNullOrEmpty(abstracttext))
                        {
                            HasAbstractText = false;
                        }
                    }
                    break;
            }





            // Runs after the caption and abstract are assigned, so anything LoadCommonData writes
            // to those properties replaces them.
            LoadCommonData(data, editingmode, blobcontainer, option);



        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.WriteLine("Error = " + ex.Message);
        }


        // Every mode except "ShortStory" shares one path; the named cases and default all reach
        // LoadImageFiles.
        switch (editingmode)
        {

            case "Story":
            case "MDXDoc":
            case "Social":
            case "TimeLine":
            case "CommMDXTimelineDoc":
            case "MDXTimelineDoc":
            default:
                // Passes the Blobcontainer property, not the blobcontainer argument received by
                // this method.
                await LoadImageFiles(data, Blobcontainer);

                // The position indicator is written only when there are two or more images.
                // Example: ImageListPosition 0 and 5 images gives "1/5"; a single image leaves the
                // text unchanged.
                if (ImageListViewDetails?.Count > 1)
                {
                    ImageListItemIndicatorText = $"{ImageListPosition + 1}/{ImageListViewDetails.Count}";
                }
                break;

            case "ShortStory":
                {
                    // An existing collection is kept and the new images are appended to it, not
                    // replacing earlier entries.
                    if (ImageListViewDetails == null)
                    {
                        ImageListViewDetails = new ObservableCollection<SImageDetailsViewItem>();
                    }

                    // count advances only for images that load, so it numbers loaded images while
                    // the total is data.Items.Count. Example: 3 items with the second failing
                    // gives "1/3" and "2/3".
                    int count = 0;
                    foreach (var subitem in data.Items)
                    {
                        var source = subitem.Properties.Get("Block.Source") as string;
                        try
                        {
                            // A failed lookup or download is caught by the empty catch below and
                            // the item is skipped without a trace.
                            var photoimage = await SCUtility.Instance.GetImageFileAsync(Blobcontainer, source);
                            if (photoimage != null)
                            {
                                ImageListViewDetails.Add(new SImageDetailsViewItem()
                                {
                                    PhotoImage = photoimage,
                                    ImageAspect = _aspectMode,
                                    CountText = $"{count + 1}/{data.Items.Count}",
                                    CaptionText = DataItemHelper.GetString(subitem, "Block.CaptionText"),
                                    AbstractText = DataItemHelper.GetString(subitem, "Abstract.Text"),
                                    RowIndex = count,
                                    ColumnIndex = 0
                                });
                                count++;
                                // Waits 80 ms after each added image before fetching the next one.
                                await Task.Delay(80);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                break;

        }

    }



    /// <summary>
    /// Set only when a matching table entity is found; otherwise it keeps its earlier value.
    /// </summary>
    public SelviMexDataEntity CurrentBookChapterEntity { get; set; }
    private async Task LoadBookChapterData(DataItem data, string editingmode, string blobcontainer, string option)
    {

        // String.Equals is ordinal and case-sensitive, so only the exact option "Root" hides the
        // detail menu.
        if (String.Equals("Root", option))
        {
            this.HasDetailViewMenu = false;
        }
        else
        {
            this.HasDetailViewMenu = true;
        }

        // Loads every row whose PartitionKey equals data.Guid into a list and keeps the first;
        // with no rows the text, kind label and cover steps are all skipped.
        var entity = (await ObroLixServiceManager
            .Instance
            .GetTableDataAsync<SelviMexDataEntity>(item => item.PartitionKey == data.Guid).ToListAsync()).FirstOrDefault();

        if (entity != null)
        {
            // In the default branch the title and abstract come from the stored entity, while the
            // localized branch reads them from data.Properties instead.
            switch (Locale)
            {
                case "default":
                default:
                    {
                        var titleText = entity.TitleText;
                        var abstractText = entity.AbstractText;

                        // For a "CollectionSection" the DataItem's Collection.Text and
                        // Abstract.Text replace the entity values; other names keep the entity's
                        // text.
                        switch (data.Name)
                        {
                            case "InnerDocSection":
                                break;
                            case "CollectionSection":
                                titleText = data.Properties.Get("Collection.Text") as string;
                                abstractText = data.Properties.Get("Abstract.Text") as string;
                                break;
                            default:
                                break;
                        }

                        CaptionText = titleText;
                        AbstractText = abstractText;

                        if(string.IsNullOrEmpty(titleText))
                        {
                            HasCaptionText = false;
                        }

                        if (string.IsNullOrEmpty(abstractText))
                        {
                            HasAbstractText = false;
                        }
                    }
                    break;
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

                        // Reads the "InnerDocument.Text" key with the Locale suffix, not the
                        // entity's TitleText, even when a matching entity exists.
                        var localizedTitleText = data.Properties.Get("InnerDocument.Text" + "." + Locale) as string;
                        var localizedAbstractText = data.Properties.Get("Abstract.Text" + "." + Locale) as string;

                        switch (data.Name)
                        {
                            case "InnerDocSection":
                                break;
                            case "CollectionSection":
                                localizedTitleText = data.Properties.Get("Collection.Text" + "." + Locale) as string;
                                localizedAbstractText = data.Properties.Get("Abstract.Text" + "." + Locale) as string;
                                break;
                            default:
                                break;
                        }

                        CaptionText = localizedTitleText;
                        AbstractText = localizedAbstractText;

                        if (string.IsNullOrEmpty(localizedTitleText))
                        {
                            HasCaptionText = false;
                        }

                        if (string.IsNullOrEmpty(localizedAbstractText))
                        {
                            HasAbstractText = false;
                        }
                       
                    }
                    break;
            }

            // The kind label comes from the entity's BookKind, not from editingmode; unknown kinds
            // get the same label as "Story".
            switch (entity.BookKind)

            {

                case "Story":
                case "MDXDoc":
                default:
                    SelviMexStoryKind = "스토리";
                    break;

                case "ShortStory":
                    SelviMexStoryKind = "Short 스토리";
                    break;

                // "Social" gets the same label as "ShortStory" here.
                case "Social":
                    SelviMexStoryKind = "Short 스토리";
                    break;
                case "TimeLine":
                case "CommMDXTimelineDoc":
                case "MDXTimelineDoc":
                    SelviMexStoryKind = "타임라인";
                    break;
            }

            CurrentBookChapterEntity = entity;



            // The cover is loaded only when the entity names an image and the social view already
            // has a positive width and height. Example: SocialViewWidth 400 gives ItemViewWidth
            // 376.
            if (!string.IsNullOrEmpty(entity.CoverImage) && this.SocialViewWidth > 0 && this.SocialViewHeight > 0)
            {
                this.ItemViewWidth = this.SocialViewWidth - 24;
                // The height is square while the image downloads, then set to NaN once it is
                // ready.
                this.ItemViewHeight = this.ItemViewWidth;
                var coverImage = await SCUtility.Instance.GetImageFileAsync(blobcontainer, entity.CoverImage);
                this.HasCoverImage = true;
                this.ItemViewWidth = this.SocialViewWidth - 24;
                this.ItemViewHeight = double.NaN;
                this.CoverImage = coverImage;
            }
        }

        // Runs even when no entity was found, so the container and common data are always set.
        this.Blobcontainer = blobcontainer;
        LoadCommonData(data, editingmode, blobcontainer, option);
    }

    public async Task UpdateBookChapterLayout()
    {

    }

    /// <summary>
    /// Builds the item from the DataItem's own properties, with no table lookup.
    /// </summary>
    private async Task LoadCollectionData(DataItem data, string editingmode, string blobcontainer, string option)
    {

        if (String.Equals("Root", option))
        {
            this.HasDetailViewMenu = false;
        }
        else
        {
            this.HasDetailViewMenu = true;
        }

        // InnerDocument.CoverImage is the default; only a "CollectionSection" reads
        // Collection.CoverImage instead.
        var coverImage = data.Properties.Get("InnerDocument.CoverImage") as string;

        switch (data.Name)
        {
            case "InnerDocSection":
                break;
            case "CollectionSection":
                coverImage = data.Properties.Get("Collection.CoverImage") as string;
                break;
            default:
                break;
        }

        this.Blobcontainer = blobcontainer;

        switch (Locale)
        {
            case "default":
            default:
                {
                    // A "CollectionSection" reads Collection.Text; every other name reads
                    // InnerDocument.Text. Abstract.Text is the same key in both branches.
                    var titleText = data.Properties.Get("InnerDocument.Text") as string;
                    var abstractText = data.Properties.Get("Abstract.Text") as string;

                    switch (data.Name)
                    {
                        case "InnerDocSection":
                            break;
                        case "CollectionSection":
                            titleText = data.Properties.Get("Collection.Text") as string;
                            abstractText = data.Properties.Get("Abstract.Text") as string;
                            break;
                        default:
                            break;
                    }

                    CaptionText = titleText;
                    AbstractText = abstractText;

                    if (string.IsNullOrEmpty(titleText))
                    {
                        HasCaptionText = false;
                    }

                    if (string.IsNullOrEmpty(abstractText))
                    {
                        HasAbstractText = false;
                    }
                }
                break;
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

                    var localizedTitleText = data.Properties.Get("InnerDocument.Text" + "." + Locale) as string;
                    var localizedAbstractText = data.Properties.Get("Abstract.Text" + "." + Locale) as string;

                    switch (data.Name)
                    {
                        case "InnerDocSection":
                            break;
                        case "CollectionSection":
                            localizedTitleText = data.Properties.Get("Collection.Text" + "." + Locale) as string;
                            localizedAbstractText = data.Properties.Get("Abstract.Text" + "." + Locale) as string;
                            break;
                        default:
                            break;
                    }

                    CaptionText = localizedTitleText;
                    AbstractText = localizedAbstractText;

                    if (string.IsNullOrEmpty(localizedTitleText))
                    {
                        HasCaptionText = false;
                    }

                    if (string.IsNullOrEmpty(localizedAbstractText))
                    {
                        HasAbstractText = false;
                    }

                }
                break;
        }



        // The label follows editingmode; "Social" shares the "ShortStory" label here, while
        // LoadCollectionTitleData gives it a label of its own.
        switch (editingmode)
        {

            case "Story":
            case "MDXDoc":
            default:
                SelviMexStoryKind = "스토리";
                break;

            case "ShortStory":
                SelviMexStoryKind = "Short 스토리";
                break;

            case "Social":
                SelviMexStoryKind = "Short 스토리";
                break;
            case "TimeLine":
            case "CommMDXTimelineDoc":
            case "MDXTimelineDoc":
                SelviMexStoryKind = "타임라인";
                break;
        }

        LoadCommonData(data, editingmode, blobcontainer, option);


        // The cover is loaded after LoadCommonData and needs no view size, unlike the cover path
        // in LoadCollectionTitleData.
        if (!string.IsNullOrEmpty(coverImage))
        {
            await LoadCoverImageAsyncData(coverImage
                , blobcontainer);

            // Set only after LoadCoverImageAsyncData completes; if that call throws, the flag is
            // not set.
            this.HasCoverImage = true;
        }









    }

    /// <summary>
    /// Reads the same keys as LoadCollectionData but sizes the cover to its aspect ratio, and gives
    /// "Social" a separate kind label.
    /// </summary>
    private async Task LoadCollectionTitleData(DataItem data, string editingmode, string blobcontainer, string option)
    {
        if (String.Equals("Root", option))
        {
            this.HasDetailViewMenu = false;
        }
        else
        {
            this.HasDetailViewMenu = true;
        }

        var coverImage = data.Properties.Get("InnerDocument.CoverImage") as string;

        switch (data.Name)
        {
            case "InnerDocSection":
                break;
            case "CollectionSection":
                coverImage = data.Properties.Get("Collection.CoverImage") as string;
                break;
            default:
                break;
        }

        this.Blobcontainer = blobcontainer;

        switch (Locale)
        {
            case "default":
            default:
                {
                    var titleText = data.Properties.Get("InnerDocument.Text") as string;
                    var abstractText = data.Properties.Get("Abstract.Text") as string;

                    switch (data.Name)
                    {
                        case "InnerDocSection":
                            break;
                        case "CollectionSection":
                            titleText = data.Properties.Get("Collection.Text") as string;
                            abstractText = data.Properties.Get("Abstract.Text") as string;
                            break;
                        default:
                            break;
                    }

                    CaptionText = titleText;
                    AbstractText = abstractText;


                    if (string.IsNullOrEmpty(titleText))
                    {
                        HasCaptionText = false;
                    }

                    if (string.IsNullOrEmpty(abstractText))
                    {
                        HasAbstractText = false;
                    }
                }
                break;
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

                    var localizedTitleText = data.Properties.Get("InnerDocument.Text" + "." + Locale) as string;
                    var localizedAbstractText = data.Properties.Get("Abstract.Text" + "." + Locale) as string;

                    switch (data.Name)
                    {
                        case "InnerDocSection":
                            break;
                        case "CollectionSection":
                            localizedTitleText = data.Properties.Get("Collection.Text" + "." + Locale) as string;
                            localizedAbstractText = data.Properties.Get("Abstract.Text" + "." + Locale) as string;
                            break;
                        default:
                            break;
                    }

                    CaptionText = localizedTitleText;
                    AbstractText = localizedAbstractText;

                    if (string.IsNullOrEmpty(localizedTitleText))
                    {
                        HasCaptionText = false;
                    }

                    if (string.IsNullOrEmpty(localizedAbstractText))
                    {
                        HasAbstractText = false;
                    }

                }
                break;
        }



        switch (editingmode)
        {

            case "Story":
            case "MDXDoc":
            default:
                SelviMexStoryKind = "스토리";
                break;

            case "ShortStory":
                SelviMexStoryKind = "Short 스토리";
                break;

            case "Social":
                SelviMexStoryKind = "소셜 스토리";
                break;
            case "TimeLine":
            case "CommMDXTimelineDoc":
            case "MDXTimelineDoc":
                SelviMexStoryKind = "타임라인";
                break;
        }

        LoadCommonData(data, editingmode, blobcontainer, option);

        // Requires a named cover and a positive social view size, as in LoadBookChapterData.
        if (!string.IsNullOrEmpty(coverImage) && this.SocialViewWidth > 0 && this.SocialViewHeight > 0)
        {
            this.ItemViewWidth = this.SocialViewWidth - 24;
            this.ItemViewHeight = this.ItemViewWidth;
            var coverimage = await SCUtility.Instance.GetImageFileAsync(blobcontainer, coverImage);
            // The flag is set before the image size is known, so it is true even when no size is
            // found and CoverImage is left as it was.
            this.HasCoverImage = true;

            var imagesize = await DravaRen.Helpers.Utility.GetImageSizeAsync(coverimage);
            if (imagesize.HasValue)
            {
                this.ItemViewWidth = this.SocialViewWidth - 24;
                // Height keeps the image's aspect ratio at the new width. Example: SocialViewWidth
                // 400 gives width 376, and a 1200×800 image gives 376 * 800 / 1200 ≈ 250.7.
                this.ItemViewHeight = imagesize.HasValue ? this.ItemViewWidth * imagesize.Value.Height / imagesize.Value.Width : double.NaN;
                this.CoverImage = coverimage;
            }
        }
    }

    /// <summary>
    /// Same caption and abstract lookup as LoadImageFilesData, but LoadCommonData runs first and
    /// only a cover image is loaded.
    /// </summary>
    private async Task LoadBookLinkData(DataItem data, string editingmode, string blobcontainer, string option)
    {
        var blockkind = data.Properties.Get("Block.BlockKind") as string;

        var coverimage = data.Properties.Get("Block.CoverImage") as string;

        var text = data.Properties.Get("Block.Text") as string;

        // Called before the text is assigned, so the caption and abstract below replace any values
        // LoadCommonData writes to them.
        LoadCommonData(data, editingmode, blobcontainer, option);

        switch (Locale)
        {
            case "default":
            default:
                {
                    var captiontext = data.Properties.Get("Block.CaptionText") as string;

                    var abstracttext = data.Properties.Get("Abstract.Text") as string;

                    CaptionText = captiontext;
                    if (string.IsNullOrEmpty(captiontext))
                    {
                        HasCaptionText = false;
                    }

                    AbstractText = abstracttext;
                    if (string.IsNullOrEmpty(abstracttext))
                    {
                        HasAbstractText = false;
                    }

                }
                break;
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
                    var captiontext = data.Properties.Get("Block.CaptionText" + "." + Locale) as string;

                    var abstracttext = data.Properties.Get("Abstract.Text" + "." + Locale) as string;

                    CaptionText = captiontext;
                    if (string.IsNullOrEmpty(captiontext))
                    {
                        HasCaptionText = false;
                    }

                    AbstractText = abstracttext;
                    if (string.IsNullOrEmpty(abstracttext))
                    {
                        HasAbstractText = false;
                    }
                }
                break;
        }




        // Uses the block's Block.CoverImage key; HasCoverImage is set only after the load
        // finishes.
        if (!string.IsNullOrEmpty(coverimage))
        {
            await LoadCoverImageAsyncData(coverimage
                , blobcontainer);

            this.HasCoverImage = true;
        }
    }


    #region

    /// <summary>
    /// Every span, links included, gets the same 14-point bold PretendardLight font.
    /// </summary>
    private void ApplyLabelStyle(Span span)
    {
       
        span.FontSize = 14;
        span.FontFamily = "PretendardLight";
        span.FontAttributes = FontAttributes.Bold;

    }


    /// <summary>
    /// An empty or null text returns at once and leaves CurrentFormattedText unchanged.
    /// </summary>
    private void RebuildFormattedString(string rawText)
    {
        if (string.IsNullOrEmpty(rawText)) return;

        var formattedText = new FormattedString();
        var spans = formattedText.Spans;
        spans.Clear(); // 기존 Span 초기화

        var matches = UrlRegex.Matches(rawText);

        // With no matches, the whole text becomes a single plain span.
        if (matches.Count == 0)
        {

            var normalSpan = new Span
            {
                Text = rawText,
                TextColor = Application.Current.RequestedTheme == AppTheme.Dark ? Colors.White : Colors.Black
            };
            ApplyLabelStyle(normalSpan);
            spans.Add(normalSpan);
            CurrentFormattedText = formattedText;
            return;
        }

        int lastIndex = 0;
        foreach (Match match in matches)
        {
            // Adds a plain span only for a gap before the match, so adjacent matches or a match at
            // index 0 add no empty span.
            if (match.Index > lastIndex)
            {

                var normalSpan = new Span
                {
                    Text = rawText.Substring(lastIndex, match.Index - lastIndex),
                    TextColor = Application.Current.RequestedTheme == AppTheme.Dark ? Colors.White : Colors.Black
                };
                ApplyLabelStyle(normalSpan);
                spans.Add(normalSpan);
            }

            // url is a fresh local in each iteration, so every tap handler sends its own link.
            var url = match.Value;
            var urlSpan = new Span
            {
                Text = url,
                TextColor = Application.Current.RequestedTheme == AppTheme.Dark ? Colors.Blue : Colors.Blue,
                TextDecorations = TextDecorations.Underline
            };
            ApplyLabelStyle(urlSpan);

            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += (_, __) =>
            {
                // No message is sent while MessageID is empty; otherwise the link goes out on the
                // MessageID channel as a "UrlLink" command.
                if (!string.IsNullOrEmpty(MessageID)) WeakReferenceMessenger.Default.Send(new MessageData()
                {
                    Command = "UrlLink",
                    CommandParam = url
                }, MessageID);
            };

            urlSpan.GestureRecognizers.Add(tapGesture);
            spans.Add(urlSpan);

            // Moves past the match so the next gap, or the trailing text, starts right after it.
            lastIndex = match.Index + match.Length;
        }

        // Text after the last match becomes a final plain span.
        if (lastIndex < rawText.Length)
        {

            var normalSpan = new Span
            {
                Text = rawText.Substring(lastIndex),
                TextColor = Application.Current.RequestedTheme == AppTheme.Dark ? Colors.White : Colors.Black
            };
            ApplyLabelStyle(normalSpan);
            spans.Add(normalSpan);
        }

        CurrentFormattedText = formattedText;
    }

    #endregion


    public void SetVideoPlayState()
    {
        // Runs on the main thread after yielding, so play flags change on the UI thread after
        // pending work.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            await Task.Yield();

            // A view model whose own Kind is "Video" leaves the feed's play flags unchanged.
            if (this.Kind == "Video")
                return;
            
            // Needs _lastVisibleIndex to be a valid position in PELTAVIASocialFeedDataItemList; -1
            // skips all changes.
            if (_lastVisibleIndex > -1 && PELTAVIASocialFeedDataItemList != null)
            {
                if (this.IsVideoPlay)
                {
                    // While playing, the item at _lastVisibleIndex becomes the only one with
                    // IsVideoPlay true; every other item is stopped.
                    var targetvideo = PELTAVIASocialFeedDataItemList[_lastVisibleIndex];

                    foreach (var item in PELTAVIASocialFeedDataItemList)
                    {
                        if (item != targetvideo)
                        {
                            item.IsVideoPlay = false;
                        }
                    }

                    if (!targetvideo.IsVideoPlay)
                    {
                        targetvideo.IsVideoPlay = true;
                    }
                }
                else
                {
                    // Not playing stops every item in the feed.
                    foreach (var item in PELTAVIASocialFeedDataItemList)
                    {
                        if (item.IsVideoPlay)
                        {
                            item.IsVideoPlay = false;
                        }
                    }
                }
            }
        });
    }

    [RelayCommand]
    private async Task Scrolled(ItemsViewScrolledEventArgs e)
    {        
        // The centre item index of the scroll event is handed to VideoIndex.
        var centervisibleitemindex = e.CenterItemIndex;      
        VideoIndex(centervisibleitemindex);
        

        if (e.FirstVisibleItemIndex > -1)
        {
            var feedposition = this.FeedPosition;
            var firstitemindex = e.FirstVisibleItemIndex;
        }
    }

    [RelayCommand]
    private async Task FeedSelectedIndexChanged(SelectedIndexChangedEventArgs e)
    {
        // Page changes before loading finishes are ignored.
        if (!_isLoaded)
        {
            return;
        }

        MainThread.BeginInvokeOnMainThread(async () =>
        {
            if (PELTAVIASocialFeedDataItemList != null)
            {
                // count numbers only video-mode items, so e.Index is matched against the video's
                // rank among videos. Example: [image, video, video] with e.Index 1 plays the third
                // item and stops the second.
                int count = 0;
                // 현재 페이징 중인 것이 비디오인지????
                foreach (var item in PELTAVIASocialFeedDataItemList)
                {
                    // Yields on each item so the UI thread can run between flag updates; non-video
                    // items are left untouched.
                    await Task.Yield();
                    if (item.IsVideoPlayMode)
                    {
                        if (count == e.Index)
                        {
                            if (!item.IsVideoPlay)
                            {
                                item.IsVideoPlay = true;

                                // _lastVisibleIndex is set only when a video is switched on, so it
                                // keeps its old value when the matched video was already playing.
                                // It holds the video's position in the list, as
                                // SetVideoPlayState reads it, not the count of videos.
                                _lastVisibleIndex = PELTAVIASocialFeedDataItemList.IndexOf(item);
                            }
                        }
                        else
                        {
                            item.IsVideoPlay = false;
                        }
                        // 인덱스 증가.
                        count++;
                    }
                }
            }
        });
    }

    [RelayCommand]
    private void RotatorItemTapped(EventArgs e)
    {
        // FeedPosition must be a valid position in the list; the selected item's command runs with
        // its CommandParam, and a null command is skipped.
        if (PELTAVIASocialFeedDataItemList != null && PELTAVIASocialFeedDataItemList.Count > 0)
        {
            var item = PELTAVIASocialFeedDataItemList[FeedPosition];

            item.Command?.Execute(item.CommandParam);
        }
    }

    /// <summary>
    /// Exposed as a settable property; nothing in these methods reads it.
    /// </summary>
    public CarouselView CurrentFeedItemCarouselView { set; get; }

    [RelayCommand(CanExecute = nameof(CanMouseGesture))]
    async Task MouseGesture(string direction)
    {
        // The switch runs on the main thread after a yield; any direction other than the two
        // swipes does nothing.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            await Task.Yield();
            switch (direction)
            {
                // SwipeLeft moves to the next item. At the last item it re-selects the current one
                // instead of wrapping.
                case "SwipeLeft":
                    if (this.FeedPosition < this.PELTAVIASocialFeedDataItemList.Count - 1)
                    {
                        this.FeedPosition++;
                        this.SelectedSocialFeedItem = this.PELTAVIASocialFeedDataItemList[FeedPosition];
                        // Copies the selected item's cover, video mode and source into this view
                        // model so the shown item matches FeedPosition.
                        this.CoverImage = this.SelectedSocialFeedItem.Coverimage;
                        this.IsFeedVideoPlayMode = this.SelectedSocialFeedItem.IsVideoPlayMode;
                        this.VideoSource = this.SelectedSocialFeedItem.VideoSource;
                    }
                    else
                    {
                        this.SelectedSocialFeedItem = this.PELTAVIASocialFeedDataItemList[FeedPosition];
                        this.FeedPosition = this.FeedPosition;
                        this.CoverImage = this.SelectedSocialFeedItem.Coverimage;
                        this.IsFeedVideoPlayMode = this.SelectedSocialFeedItem.IsVideoPlayMode;
                        this.VideoSource = this.SelectedSocialFeedItem.VideoSource;
                    }
                    break;
                // SwipeRight moves to the previous item and stops at position 0.
                case "SwipeRight":
                    if (this.FeedPosition > 0)
                    {
                        this.FeedPosition--;
                        this.SelectedSocialFeedItem = this.PELTAVIASocialFeedDataItemList[FeedPosition];
                        this.CoverImage = this.SelectedSocialFeedItem.Coverimage;
                        this.IsFeedVideoPlayMode = this.SelectedSocialFeedItem.IsVideoPlayMode;
                        this.VideoSource = this.SelectedSocialFeedItem.VideoSource;
                    }
                    else
                    {
                        this.SelectedSocialFeedItem = this.PELTAVIASocialFeedDataItemList[FeedPosition];
                        this.FeedPosition = this.FeedPosition;
                        this.CoverImage = this.SelectedSocialFeedItem.Coverimage;
                        this.IsFeedVideoPlayMode = this.SelectedSocialFeedItem.IsVideoPlayMode;
                        this.VideoSource = this.SelectedSocialFeedItem.VideoSource;
                    }
                    break;

            }
        });
    }
    /// <summary>
    /// The command is always enabled whatever the direction.
    /// </summary>
    bool CanMouseGesture(string direction)
    {
        return true;
    }

    /// <summary>
    /// Returns early until loading has finished.
    /// </summary>
    [RelayCommand]
    async Task GoPrevSlide()
    {
        if (!_isLoaded)
        {
            return;
        }

        // The move happens through the Shell dispatcher; at position 0 the current item is
        // re-selected at once instead.
        if (this.FeedPosition > 0)
        {
            Shell.Current.Dispatcher.Dispatch(() =>
            {

                this.FeedPosition--;
                // Unlike MouseGesture, this updates only the position and selected item, not
                // CoverImage, IsFeedVideoPlayMode or VideoSource.
                this.SelectedSocialFeedItem = this.PELTAVIASocialFeedDataItemList[FeedPosition];


            });
        }
        else
        {
            this.SelectedSocialFeedItem = this.PELTAVIASocialFeedDataItemList[FeedPosition];
            this.FeedPosition = this.FeedPosition;
        }

    }

    [RelayCommand]
    async Task GoNextSlide()
    {
        if (!_isLoaded)
        {
            return;
        }

        // Moves forward only when there is a next item; at the end it re-selects the current item
        // without dispatching.
        if (this.FeedPosition < this.PELTAVIASocialFeedDataItemList.Count - 1)
        {

            Shell.Current.Dispatcher.Dispatch(() =>
            {
                // Runs later on the dispatcher, so FeedPosition is read and advanced when the
                // queued work runs, not when the command starts.
                this.FeedPosition++;
                this.SelectedSocialFeedItem = this.PELTAVIASocialFeedDataItemList[FeedPosition];

            });

        }
        else
        {
            this.SelectedSocialFeedItem = this.PELTAVIASocialFeedDataItemList[FeedPosition];
            this.FeedPosition = this.FeedPosition;
        }

    }
}

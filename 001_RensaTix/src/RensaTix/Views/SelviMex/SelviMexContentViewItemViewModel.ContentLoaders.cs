using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DravaRen.Data;
using DravaRen.Helpers;
using RensaTix.Helpers;
using Syncfusion.Maui.Core.Carousel;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.Shapes;

namespace RensaTix.Views.SelviMex
{
    public partial class SelviMexContentViewItemViewModel : ObservableObject, IDisposable
    {
        public async void UpdateHeaderTextData(DataItem data, string container)
        {
            string? TextBlock_Padding = data.Properties.Get("Block.Format.Padding") as string;
            string? TextBlock_Text_DecoKind = data.Properties.Get("Block.Text.Format.DecoratorKind") as string;
            string? TextBlock_Text_DecoWidth = data.Properties.Get("Block.Text.Format.DecoratorWidth") as string;
            string? TextBlock_Text_DecoColor = data.Properties.Get("Block.Text.Format.DecoratorColor") as string;

            string? TextBlock_Text_Color = data.Properties.Get("Block.Text.Format.Color") as string;
            string? TextBlock_Text_Weight = data.Properties.Get("Block.Text.Format.Weight") as string;
            string? TextBlock_Text_Style = data.Properties.Get("Block.Text.Format.Style") as string;
            string? TextBlock_Text_Decoration = data.Properties.Get("Block.Text.Format.Decoration") as string;
            string? TextBlock_Text_Size = data.Properties.Get("Block.Text.Format.Size") as string;
            string? TextBlock_Text_Align = data.Properties.Get("Block.Text.Format.Align") as string;
            string? TextBlock_Text_Color_Bg = data.Properties.Get("Block.Text.Format.BlackgroundColor") as string;

            // Either branch sets the text and abstract, the locale branch from the locale's keys;
            // the Block.Text.Format styling after the switch applies to both.
            switch (Locale)
            {
                case "default":
                default:
                    string? textblock_Text = data.Properties.Get("Block.Text") as string;
                    string? textblock_AbstractText = data.Properties.Get("Abstract.Text") as string;
                    this.Text = textblock_Text;
                    // HasText is only ever cleared here, never set to true. A non-empty text keeps
                    // whatever flag the item already had.
                    if (string.IsNullOrEmpty(textblock_Text))
                    {
                        HasText = false;
                    }
                    this.AbstractText = textblock_AbstractText;
                    if (string.IsNullOrEmpty(textblock_AbstractText))
                    {
                        HasAbstractText = false;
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
                    string? textblock_Text_Locale = data.Properties.Get("Block.Text." + Locale) as string;
                    string? textblock_AbstractText_Locale = data.Properties.Get("Abstract.Text." + Locale) as string;
                    this.Text = textblock_Text_Locale;
                    if (string.IsNullOrEmpty(textblock_Text_Locale))
                    {
                        HasText = false;
                    }
                    this.AbstractText = textblock_AbstractText_Locale;
                    if (string.IsNullOrEmpty(textblock_AbstractText_Locale))
                    {
                        HasAbstractText = false;
                    }
                    break;
            }
            try
            {
                // Padding is one number applied to all four sides, and it defaults to 4
                // when the key is absent. It is parsed with the invariant culture, so text
                // that doesn't parse throws into the catch below. In that case none of the
                // later setters in this block run, which makes the order of these calls
                // matter.
                TextBlockPadding = new Microsoft.Maui.Thickness(TextBlock_Padding != null ? double.Parse(TextBlock_Padding, System.Globalization.CultureInfo.InvariantCulture) : 4);
                SetTextBlockAlign(TextBlock_Text_Align);
                SetTextBoarderDecoKind(TextBlock_Text_DecoKind, TextBlock_Text_DecoWidth, TextBlock_Text_DecoColor);
                SetTextBlockFontSize(TextBlock_Text_Size);
                SetTextBlockStyle(TextBlock_Text_Weight, TextBlock_Text_Style, TextBlock_Text_Decoration);
                SetTextBlockColor(TextBlock_Text_Color, TextBlock_Text_Color_Bg);
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"TextBlockMDXViewItem = {ex.Message}. {ex.StackTrace} {ex.InnerException?.StackTrace}");
            }
            // These change notifications are raised by name so bindings refresh values that the
            // Set… helpers assign. HasAbstractText is raised twice, which does no harm.
            this.OnPropertyChanged("Text");
            this.OnPropertyChanged("HasText");
            this.OnPropertyChanged("AbstractText");
            this.OnPropertyChanged("HasAbstractText");
            this.OnPropertyChanged("HasAbstractText");
            this.OnPropertyChanged("TextBlockTextColor");
            this.OnPropertyChanged("TextBlockFontSize");
            this.OnPropertyChanged("TextBlockTextBackgroundColor");
            this.OnPropertyChanged("TextBlockBorderColor");
            this.OnPropertyChanged("TextBlockPadding");
            this.OnPropertyChanged("TextBlockOuterBorderWidth");
            this.OnPropertyChanged("TextBlockBorderWidth");
            this.OnPropertyChanged("TextBlockAlignment");
            this.OnPropertyChanged("TextBlockDecorations");
            this.OnPropertyChanged("TextBlockFontAttributes");

            // This is a second styling pass read from different keys (TextColor, FontSize,
            // FontAttributes, TextAlignment). It runs for every locale. Font size falls back to
            // 12.
            Color textColor = DataItemHelper.GetColor(data, "Block.Text.Format.TextColor");
            int fontSize = DataItemHelper.GetInt(data, "Block.Text.Format.FontSize", 12);
            string fontAttributes = DataItemHelper.GetString(data, "Block.Text.Format.FontAttributes");
            string textDecorations = DataItemHelper.GetString(data, "Block.Text.Format.Decoration");
            string textAlignment = DataItemHelper.GetString(data, "Block.Text.Format.TextAlignment");

            this.TextColor = textColor;
            this.TextFontSize = fontSize;
            // Only the exact strings "Bold" and "Italic" are recognised. Anything else, including
            // a combined value, becomes None.
            this.FontAttributes = fontAttributes == "Bold" ?
                       Microsoft.Maui.Controls.FontAttributes.Bold :
                       (fontAttributes == "Italic" ? Microsoft.Maui.Controls.FontAttributes.Italic : Microsoft.Maui.Controls.FontAttributes.None);
            this.TextDecorations = textDecorations == "Underline" ? Microsoft.Maui.TextDecorations.Underline : Microsoft.Maui.TextDecorations.None;
            // An alignment string that isn't one of the four listed leaves TextAlignment
            // unchanged.
            switch (textAlignment)
            {
                case "Center":
                    this.TextAlignment = Microsoft.Maui.TextAlignment.Center;
                    break;
                case "Start":
                    this.TextAlignment = Microsoft.Maui.TextAlignment.Start;
                    break;
                case "Justify":
                    this.TextAlignment = Microsoft.Maui.TextAlignment.Justify;
                    break;
                case "End":
                    this.TextAlignment = Microsoft.Maui.TextAlignment.End;
                    break;
            }

            if (this.IsTimeLineDocument == true)
            {
                // As on the map path, a missing or malformed timestamp is swallowed and leaves
                // TimeStamp as it was.
                try
                {
                    string? timestamp = data.Properties.Get("Data.UpdateTimestamp") as string;
                    DateTimeOffset dateTimeOffset = DateTimeOffset.Parse(timestamp);
                    // The timestamp is converted to local time with its time of day kept, so the
                    // displayed day is the local one.
                    DateTime dateTime = dateTimeOffset.LocalDateTime;
                    dateTime = dateTime.ToLocalTime();
                    TimeStamp = (dateTime.ToLongDateString() ?? "");
                    this.OnPropertyChanged("TimeStamp");
                }
                catch
                {
                }
            }

        }

        [ObservableProperty]
        string? _addressText = string.Empty;

        public async void UpdateMapContainerData(DataItem data, string container)
        {
            // The cover image key is read first, but the image is loaded only at the end. That way
            // caption, abstract and timestamp are set before the awaited download.
            string? imageblob = data.Properties.Get("Block.CoverImage") as string;
            string latitude_x = data.Properties.Get("Block.MapGPSX") as string;
            string longitude_y = data.Properties.Get("Block.MapGPSY") as string;

            string? addresstext = data.Properties.Get("Block.MapAddress") as string;
            // The address is set for every locale. Only the caption and abstract differ per
            // locale.
            this.AddressText = addresstext;

            switch (Locale)
            {
                case "default":
                default:
                    string? text = data.Properties.Get("Block.CaptionText") as string;
                    string? textblock_AbstractText = data.Properties.Get("Abstract.Text") as string;
                    this.CaptionText = text;
                    if (string.IsNullOrEmpty(text))
                    {
                        HasCaptionText = false;
                    }
                    this.AbstractText = textblock_AbstractText;
                    if (string.IsNullOrEmpty(textblock_AbstractText))
                    {
                        HasAbstractText = false;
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
                    string? textblock_Text_Locale = data.Properties.Get("Block.CaptionText." + Locale) as string;
                    string? textblock_AbstractText_Locale = data.Properties.Get("Abstract.Text." + Locale) as string;
                    this.CaptionText = textblock_Text_Locale;
                    if (string.IsNullOrEmpty(textblock_Text_Locale))
                    {
                        HasCaptionText = false;
                    }
                    this.AbstractText = textblock_AbstractText_Locale;
                    if (string.IsNullOrEmpty(textblock_AbstractText_Locale))
                    {
                        HasAbstractText = false;
                    }
                    break;
            }

            if (this.IsTimeLineDocument == true)
            {
                // Timestamp errors are swallowed here, so a bad value leaves TimeStamp as it was.
                try
                {
                    string? timestamp = data.Properties.Get("Data.UpdateTimestamp") as string;
                    DateTimeOffset dateTimeOffset = DateTimeOffset.Parse(timestamp);
                    DateTime dateTime = dateTimeOffset.LocalDateTime;
                    dateTime = dateTime.ToLocalTime();
                    TimeStamp = (dateTime.ToLongDateString() ?? "");
                }
                catch
                {

                }

            }

            string? hasaudio = data.Properties.Get("Speech.HasSpeechData") as string;
            // Only the exact string "True" turns audio on. Any other value leaves HasAudio
            // unchanged, never false.
            if (hasaudio == "True")
            {
                HasAudio = true;
            }

            if (!string.IsNullOrEmpty(imageblob))
            {
                await LoadCoverImageAsyncData(imageblob, container);
            }
        }

        public void UpdateContent(DataItem data, string container)
        {

            // Dispatch runs first on the item Name, then on Kind for block sections. Names or
            // kinds not listed fall through without loading anything, but UpdatePreviewMode still
            // runs.
            switch (Name)
            {
                case "TitleSection":
                    // Every listed book kind and the default branch call the same loader.
                    switch (BookKind)
                    {
                        case "ReviewBook":
                        case "PostingNoteBook":
                        case "CommMDXTimelineDoc":
                        case "MDXTimelineDoc":
                        case "JournalBook":
                        case "MagazineBook":
                        case "MDXDoc":
                        case "ProductSellingBook":
                        case "MicroHomePageBook":
                            UpdateGenericTitleData(data, container);
                            break;
                        default:
                            UpdateGenericTitleData(data, container);
                            break;
                    }
                    break;
                case "InnerDocSection":
                    UpdateCollectionData(data, container);
                    break;
                case "CollectionSection":
                    UpdateCollectionData(data, container);
                    break;
                case "InnerDocSectionTitle":
                    UpdateCollectionTitleData(data, container);
                    break;
                case "CollectionSectionTitle":
                    UpdateCollectionTitleData(data, container);
                    break;
                case "BlockSection":
                    switch (Kind)
                    {
                        case "FileContainer":
                            UpdateFileContainerData(data, container);
                            break;
                        case "Image":
                            UpdateImageListData(data, container);
                            break;
                        case "ImageList":
                            UpdateImageListData(data, container);
                            break;
                        case "Video":
                            UpdateVideoData(data, container);
                            break;
                        // Both spellings of the kind are accepted, so stored data using either one
                        // is handled.
                        case "YouttubeVideo":
                        case "YoutubeVideo":
                            UpdateYoutubeData(data, container);
                            break;
                        case "Webpage":
                            UpdateWebpageData(data, container);
                            break;
                        case "HTMLText":
                            UpdateHTMLTextData(data, container);
                            break;
                        case "PDFDocument":
                            UpdatePDFFileData(data, container);
                            break;
                        case "Text":
                            UpdateTextData(data, container);
                            break;
                        case "Decorator":
                            UpdateDecoratorData(data, container);
                            break;
                        case "HeaderText":
                            UpdateHeaderTextData(data, container);
                            break;
                        case "MapContainer":
                            UpdateMapContainerData(data, container);
                            break;
                        case "SelviMexLink":
                        case "MDXLinkDoc":
                            UpdateBookLinkData(data, container);
                            break;
                        case "SocialFeedData":
                            // This branch passes the item's stored Data and Blobcontainer rather
                            // than the arguments given to UpdateContent.
                            UpdateSocialFeedData(this.Data, this.Blobcontainer);
                            break;
                    }
                    break;
                case "EndofDoc":
                    break;
            }
            UpdatePreviewMode(data);
        }

        public void UpdateContent()
        {
            DataItem data = Data;
            // Reads the update flag from the stored Data and takes no further action.
            string? DataItemName = Data.Properties.Get("Control.UpdateFlag") as string;
        }
        private async Task LoadGenericTitleData(DataItem data, string editingmode, string blobcontainer, string option)
        {
            object? datamodelname = data.Properties.Get("Data.Model");
            string? hasaudio = data.Properties.Get("Speech.HasSpeechData") as string;
            // The command parameters carry this item's Guid, so a shared handler can tell which
            // item raised the command.
            SpeechMenuCommandParamData = new CommandParamData() { Guid = this.Guid, CommandParam = "SpeechMenu" };
            if (hasaudio == "True")
            {
                HasAudio = true;
            }

            try
            {
                // A missing Comment.HasComment key means comments are shown. A value that
                // bool.Parse rejects is caught and leaves HasCommentSection unchanged.
                // LoadCommonData treats both cases as false instead.
                if (data.Properties.Get("Comment.HasComment") != null)
                {
                    if (bool.Parse(data.Properties.Get("Comment.HasComment") as string) == true)
                    {
                        HasCommentSection = true;
                    }
                    else
                    {
                        HasCommentSection = false;
                    }

                }
                else
                {
                    HasCommentSection = true;
                }
            }
            catch (Exception)
            {
            }

            try
            {
                string? imageblob = data.Properties.Get("Title.CoverImage") as string;
                if (!string.IsNullOrEmpty(imageblob))
                {
                    // The cover only loads once the social view has a positive size. The item is
                    // kept square while the image is fetched. Height then goes to NaN so the
                    // loaded image decides its own height.
                    if (SocialViewWidth > 0 && SocialViewHeight > 0)
                    {
                        ItemViewWidth = SocialViewWidth - 0;
                        ItemViewHeight = ItemViewWidth; ;
                        ImageSource? imagesource = await SCUtility.Instance.GetImageFileAsync(blobcontainer, imageblob, "fit", null, false);
                        this.HasCoverImage = true;
                        ItemViewWidth = SocialViewWidth - 0;
                        ItemViewHeight = double.NaN;
                        this.CoverImage = imagesource;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.CreateLogWithException("SelviMexContentViewItemViewModel", "LoadGenericTitleData", ex);
            }

            string? title_Text;
            string? title_Text_Locale;
            string? abstract_Text;
            string? abstract_Text_Locale;

            switch (Locale)
            {
                case "default":
                default:
                    title_Text = data.Properties.Get("Title.Text") as string;
                    abstract_Text = data.Properties.Get("Abstract.Text") as string;
                    TitleText = title_Text;
                    AbstractText = abstract_Text;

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
                    title_Text_Locale = data.Properties.Get("Title.Text." + Locale) as string;
                    abstract_Text_Locale = data.Properties.Get("Abstract.Text." + Locale) as string;
                    TitleText = title_Text_Locale;
                    AbstractText = abstract_Text_Locale;
                    break;
            }

            // Create and update timestamps are read once here and formatted below.
            string? createTimestamp = data.Properties.Get("Data.CreateTimestamp") as string;
            string? updateTimestamp = data.Properties.Get("Data.UpdateTimestamp") as string;


            try
            {
                // The header timestamp comes from Control.UpdateTimestamp, not
                // Data.UpdateTimestamp. Failures leave TimeStamp unchanged.
                string? timestamp = data.Properties.Get("Control.UpdateTimestamp") as string;
                Trace.WriteLine("timestamptext = " + timestamp);
                DateTimeOffset dateTimeOffset = DateTimeOffset.Parse(timestamp);
                DateTime dateTime = dateTimeOffset.Date;
                dateTime = dateTime.ToLocalTime();
                TimeStamp = (dateTime.ToLongDateString() ?? "");

            }
            catch (Exception)
            {

            }


            try
            {
                // The update date is shown only when a create date exists. With no create date,
                // both labels use today's local date.
                if (!string.IsNullOrEmpty(createTimestamp))
                {
                    DateTime dt = DateTime.Parse(createTimestamp);
                    dt = dt.ToLocalTime();
                    this.CreateDate = dt.ToLongDateString() + " 작성";

                    if (!string.IsNullOrEmpty(updateTimestamp))
                    {
                        dt = DateTime.Parse(updateTimestamp);
                        dt = dt.ToLocalTime();
                        this.UpdateDate = dt.ToLongDateString() + " 수정";
                    }
                }
                else
                {
                    DateTime dt = DateTime.Now;
                    dt = dt.ToLocalTime();
                    this.CreateDate = dt.ToLongDateString() + " 작성";
                    // This appends to UpdateDate instead of assigning, so repeated loads extend
                    // the string.
                    this.UpdateDate += DateTime.Now.ToLocalTime().ToLongDateString() + " 수정";
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message ?? "");
            }
            // The editing mode runs after the Comment.HasComment check, so Social and timeline
            // modes always hide comments whatever the data says.
            switch (editingmode)
            {
                case "Story":
                case "MDXDoc":
                default:
                    SelviMexStoryKind = "스토리";
                    break;
                case "ShortStory":
                    SelviMexStoryKind = "쇼츠 스토리";
                    break;
                case "Social":
                    SelviMexStoryKind = "소셜 스토리";
                    HasCommentSection = false;
                    break;
                case "TimeLine":
                case "MDXTimelineDoc":
                case "CommMDXTimelineDoc":
                    SelviMexStoryKind = "터임라인";
                    HasCommentSection = false;
                    break;
            }
            InterestCommandParamData = new CommandParamData() { Guid = this.Guid, CommandParam = "Interest" };
            InterestResultCommandParamData = new CommandParamData() { Guid = this.Guid, CommandParam = "InterestResult" };
            CommentCommandParamData = new CommandParamData() { Guid = this.Guid, CommandParam = "Comment" };
            ShareCommandParamData = new CommandParamData() { Guid = this.Guid, CommandParam = "Share" };
            MenuCommandParamData = new CommandParamData() { Guid = this.Guid, CommandParam = "Menu" };
            ViewTitleCommandParamData = new CommandParamData() { Guid = this.Guid, CommandParam = "ViewTitleContent" };

            // The option is checked last, so SimpleView and Editor override both the data flag and
            // the editing mode. Both options hide author info and comments.
            if (!string.IsNullOrEmpty(option))
            {
                if (option == "SimpleView")
                {
                    HasAuthorInfo = false;
                    HasCommentSection = false;
                }
                else if (option == "Editor")
                {
                    HasAuthorInfo = false;
                    HasCommentSection = false;
                }
            }

            DataItem datasection = data.GetDataItemByName("DataSection");
            // User info is awaited last, after every text and flag is set.
            await LoadUserInfo(data);

        }

        /// <summary>
        /// This is async void. Callers such as LoadFileContainerData continue without waiting for
        /// LoadUserInfo or the timestamp work.
        /// </summary>
        private async void LoadCommonData(DataItem data, string editingmode, string blobcontainer, string option)
        {
            string? hasaudio = data.Properties.Get("Speech.HasSpeechData") as string;
            if (hasaudio == "True")
            {
                HasAudio = true;
            }
            SpeechMenuCommandParamData = new CommandParamData() { Guid = this.Guid, CommandParam = "SpeechMenu" };



            // Here a missing or unparsable Comment.HasComment hides comments. This is the opposite
            // default to the title loader.
            if (data.Properties.Get("Comment.HasComment") != null)
            {
                try
                {
                    if (bool.Parse(data.Properties.Get("Comment.HasComment") as string) == true)
                    {
                        HasCommentSection = true;
                    }
                    else
                    {
                        HasCommentSection = false;
                    }
                }
                catch (Exception)
                {
                    HasCommentSection = false;
                }

            }
            else
            {
                HasCommentSection = false;
            }



            string? parenteditmode = data.Properties.Get("Document.ParentEditingMode") as string;

            // The pair of this item's editing mode and the parent's mode decides whether the item
            // is shown as a timeline entry. Only timeline entries load user info and a timestamp.
            switch (editingmode)
            {
                case "Story":
                case "MDXDoc":
                default:
                    IsTimeLineDocument = false;
                    break;
                case "ShortStory":
                    switch (parenteditmode)
                    {
                        case "Story":
                            IsTimeLineDocument = false;
                            break;
                        case "ShortStory":
                            IsTimeLineDocument = true;
                            await LoadUserInfo(data);
                            try
                            {
                                string? timestamp = data.Properties.Get("Data.UpdateTimestamp") as string;
                                // An already-set Timestamp takes priority. Data.UpdateTimestamp is
                                // parsed only as a fallback (DateTime.Parse turns its offset into
                                // local time, so it is formatted as Local), and any parse error
                                // keeps the previous text.
                                this.TimeStamp = Timestamp.HasValue ? DateTimeFormat.EasyFormat(this.Timestamp.Value, DateTimeKind.Utc) : DateTimeFormat.EasyFormat(DateTime.Parse(timestamp), DateTimeKind.Local);
                            }
                            catch
                            {

                            }
                            break;
                        case "Social":
                            // The Social parent sets the timestamp text but not IsTimeLineDocument
                            // and not user info.
                            try
                            {
                                string? timestamp = data.Properties.Get("Data.UpdateTimestamp") as string;
                                this.TimeStamp = Timestamp.HasValue ? DateTimeFormat.EasyFormat(this.Timestamp.Value, DateTimeKind.Utc) : DateTimeFormat.EasyFormat(DateTime.Parse(timestamp), DateTimeKind.Local);
                            }
                            catch
                            {

                            }
                            break;

                        case "TimeLine":
                            IsTimeLineDocument = true;
                            await LoadUserInfo(data);
                            try
                            {
                                string? timestamp = data.Properties.Get("Data.UpdateTimestamp") as string;
                                this.TimeStamp = Timestamp.HasValue ? DateTimeFormat.EasyFormat(this.Timestamp.Value, DateTimeKind.Utc) : DateTimeFormat.EasyFormat(DateTime.Parse(timestamp), DateTimeKind.Local);
                            }
                            catch
                            {

                            }
                            break;
                        default:
                            // Collection sections never become timeline entries, even under an
                            // unknown parent mode.
                            if (this.Name == "CollectionSection")
                            {
                                IsTimeLineDocument = false;
                            }
                            else
                            {
                                IsTimeLineDocument = true;
                                await LoadUserInfo(data);
                                try
                                {
                                    string? timestamp = data.Properties.Get("Data.UpdateTimestamp") as string;
                                    this.TimeStamp = Timestamp.HasValue ? DateTimeFormat.EasyFormat(this.Timestamp.Value, DateTimeKind.Utc) : DateTimeFormat.EasyFormat(DateTime.Parse(timestamp), DateTimeKind.Local);
                                }
                                catch
                                {

                                }
                            }
                            break;
                    }
                    break;
                case "Social":
                case "TimeLine":
                case "MDXTimelineDoc":
                case "CommMDXTimelineDoc":
                    switch (parenteditmode)
                    {
                        case "Story":
                            IsTimeLineDocument = false;
                            break;
                        case "ShortStory":
                            IsTimeLineDocument = true;
                            await LoadUserInfo(data);
                            try
                            {
                                // Under a ShortStory parent the creation time is shown, not the
                                // update time.
                                string? timestamp = data.Properties.Get("Data.CreateTimestamp") as string;
                                this.TimeStamp = Timestamp.HasValue ? DateTimeFormat.EasyFormat(this.Timestamp.Value, DateTimeKind.Utc) : DateTimeFormat.EasyFormat(DateTime.Parse(timestamp), DateTimeKind.Local);
                            }
                            catch
                            {

                            }
                            break;
                        case "Social":
                        case "TimeLine":
                            IsTimeLineDocument = true;
                            await LoadUserInfo(data);
                            try
                            {
                                string? timestamp = data.Properties.Get("Data.UpdateTimestamp") as string;
                                // This branch sets the Timestamp value rather than the TimeStamp
                                // text. An empty value falls back to the current UTC time.
                                this.Timestamp = string.IsNullOrEmpty(timestamp) ? DateTimeOffset.UtcNow : DateTimeOffset.Parse(timestamp);
                            }
                            catch
                            {
                            }
                            break;
                        default:
                            if (this.Name == "CollectionSection")
                            {
                                IsTimeLineDocument = false;
                            }
                            else
                            {
                                IsTimeLineDocument = true;
                                await LoadUserInfo(data);
                                try
                                {
                                    string? timestamp = data.Properties.Get("Data.UpdateTimestamp") as string;
                                    this.Timestamp = string.IsNullOrEmpty(timestamp) ?
                                                     DateTimeOffset.UtcNow : DateTimeOffset.Parse(timestamp);
                                }
                                catch (Exception ex)
                                {
                                    Trace.WriteLine("Error parsing timestamp: " + ex.Message);
                                }
                            }
                            break;
                    }
                    break;
            }


            InterestCommandParamData = new CommandParamData() { Guid = this.Guid, CommandParam = "Interest" };
            CommentCommandParamData = new CommandParamData() { Guid = this.Guid, CommandParam = "Comment" };
            ShareCommandParamData = new CommandParamData() { Guid = this.Guid, CommandParam = "Share" };
            MenuCommandParamData = new CommandParamData() { Guid = this.Guid, CommandParam = "Menu" };
            TimeLineMenuCommandParamData = new CommandParamData() { Guid = this.Guid, CommandParam = "TimeLineMenu" };
            TimeLineBandMenuCommandParamData = new CommandParamData() { Guid = this.Guid, CommandParam = "TimeLineBandMenu" };

            if (!string.IsNullOrEmpty(option))
            {
                // The Editor option hides comments after every other rule has run.
                if (option == "Editor")
                {
                    HasCommentSection = false;
                }
            }

        }


        private async Task LoadDecoratorData(DataItem data, string editingmode, string blobcontainer, string option)
        {
            string blockKind = data.Properties.Get("Block.BlockKind") as string;
            string imageblob = data.Properties.Get("Block.CoverImage") as string;
            string captionText = data.Properties.Get("Block.CaptionText") as string;
            string text = data.Properties.Get("Block.Text") as string;
            string abstract_Text = data.Properties.Get("Abstract.Text") as string;

            string decoratorkind = data.Properties.Get("Block.DecoratorKind") as string;
            string decoratorcolor = data.Properties.Get("Block.DecoratorLineColor") as string;
            string decoratorWidth = data.Properties.Get("Block.DecoratorLineWidth") as string;

            string? label_Text;
            switch (Locale)
            {
                case "default":
                default:
                    label_Text = data.Properties.Get("Block.DecoratorText") as string;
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
                    label_Text = data.Properties.Get("Block.DecoratorText." + Locale) as string;
                    break;
            }

            Color textColor = DataItemHelper.GetColor(data, "Block.Text.Format.TextColor");
            int fontSize = DataItemHelper.GetInt(data, "Block.Text.Format.FontSize", 12);
            string fontAttributes = DataItemHelper.GetString(data, "Block.Text.Format.FontAttributes");
            string textDecorations = DataItemHelper.GetString(data, "Block.Text.Format.Decoration");

            this.TextColor = textColor;
            this.TextFontSize = fontSize;
            this.FontAttributes = fontAttributes == "Bold" ?
                       Microsoft.Maui.Controls.FontAttributes.Bold :
                       (fontAttributes == "Italic" ? Microsoft.Maui.Controls.FontAttributes.Italic : Microsoft.Maui.Controls.FontAttributes.None);
            this.TextDecorations = textDecorations == "Underline" ? Microsoft.Maui.TextDecorations.Underline : Microsoft.Maui.TextDecorations.None;
            this.IsTextSeparatorVisible = true;

            // Width and colour are parsed without a guard. A missing or malformed value throws out
            // of the method before LabelText is set.
            this.LineWidth = double.Parse(decoratorWidth);
            // The colour string must be in the hex form that Color.FromArgb accepts.
            this.LineColor = Microsoft.Maui.Graphics.Color.FromArgb(decoratorcolor);
            this.LabelText = label_Text;
            this.Text = label_Text;

        }

        private async Task LoadFileContainerData(DataItem data, string editingmode, string blobcontainer, string option)
        {
            string blockKind = data.Properties.Get("Block.BlockKind") as string;
            string imageblob = data.Properties.Get("Block.CoverImage") as string;
            string text = data.Properties.Get("Block.Text") as string;

            switch (Locale)
            {
                case "default":
                default:
                    string? captionText = data.Properties.Get("Block.CaptionText") as string;
                    string? abstract_Text = data.Properties.Get("Abstract.Text") as string;
                    this.CaptionText = captionText;
                    if (string.IsNullOrEmpty(captionText))
                    {
                        HasCaptionText = false;
                    }
                    this.AbstractText = abstract_Text;
                    if (string.IsNullOrEmpty(abstract_Text))
                    {
                        HasAbstractText = false;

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
                    string? captionText_Locale = data.Properties.Get("Block.CaptionText." + Locale) as string;
                    string? abstract_Text_Locale = data.Properties.Get("Abstract.Text." + Locale) as string;
                    this.CaptionText = captionText_Locale;
                    if (string.IsNullOrEmpty(captionText_Locale))
                    {
                        HasCaptionText = false;
                    }
                    this.AbstractText = abstract_Text_Locale;
                    if (string.IsNullOrEmpty(abstract_Text_Locale))
                    {
                        HasAbstractText = false;
                    }
                    break;
            }

            // The list is rebuilt on every load, so earlier file entries are dropped rather than
            // merged.
            this.FileInfoItems = new ObservableCollection<FileInfo>();
            foreach (DataItem item in data.Items)
            {
                // Only children named FileListItem become file entries. Other children are
                // ignored.
                if (item.Name == "FileListItem")
                {
                    string filename = item.Properties.Get("File.FileName") as string;
                    // A missing size shows "0B". The size must parse as an int, so a value above
                    // int.MaxValue (about 2 GB) throws.
                    string filesizetext = item.Properties.Get("File.FileSize") != null ? FileSizeFormat.ByteSize(int.Parse(item.Properties.Get("File.FileSize") as string)) : "0B";
                    FileInfo fileinfo = new FileInfo() { FileName = filename, FileSize = filesizetext, Data = item };
                    // The extension is lower-cased so that ".PDF" and ".pdf" pick the same icon.
                    string extension = System.IO.Path.GetExtension(filename).ToLower();
                    switch (extension)
                    {
                        case ".avi":
                            fileinfo.FileIcon = "play_64.png";
                            break;
                        case ".doc":
                        case ".docx":
                            fileinfo.FileIcon = "file_doc_50.png";
                            break;
                        case ".exl":
                        case ".xls":
                        case ".exlx":
                        case ".xlsx":
                            fileinfo.FileIcon = "file_excel_50.png";
                            break;
                        case ".html":
                            fileinfo.FileIcon = "file_html_50.png";
                            break;
                        case ".mkv":
                            fileinfo.FileIcon = "play_64.png";
                            break;
                        case ".mov":
                            fileinfo.FileIcon = "play_64.png";
                            break;
                        case ".mp3":
                            fileinfo.FileIcon = "file_mp3_50.png";
                            break;
                        case ".mp4":
                            fileinfo.FileIcon = "play_64.png";
                            break;
                        case ".pdf":
                            fileinfo.FileIcon = "file_pdf_50.png";
                            break;
                        case ".ppt":
                        case ".pptx":
                            fileinfo.FileIcon = "file_ppt_50.png";
                            break;
                        case ".txt":
                            fileinfo.FileIcon = "file_txt_50.png";
                            break;
                        case ".wav":
                            fileinfo.FileIcon = "file_wav_50.png";
                            break;
                        case ".zip":
                            fileinfo.FileIcon = "file_zip_50.png";
                            break;
                        case ".png":
                        case ".jpg":
                        case ".bmp":
                        case ".jpeg":
                            fileinfo.FileIcon = "image_48.png";
                            break;
                        default:
                            fileinfo.FileIcon = "file_48.png";
                            break;
                    }
                    FileInfoItems.Add(fileinfo);
                }
            }

            if (!string.IsNullOrEmpty(imageblob))
            {

                await LoadCoverImageAsyncData(imageblob, blobcontainer);

            }
            // Common data is loaded after the file list and cover image, and it is not awaited.
            LoadCommonData(data, editingmode, blobcontainer, option);

        }

        [RelayCommand]
        private async Task ImageListSwipe(string direction)
        {
            // Position and selection are changed on the main thread because they drive the bound
            // carousel.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                int nextpos = int.MinValue;
                // A swipe ("SwipeLeft" forward, "SwipeRight" back) stops at either end, where the
                // current image is selected again.
                if (direction == "SwipeLeft" || direction == "SwipeRight")
                {
                    nextpos = direction == "SwipeLeft" ? Math.Min(ImageListPosition + 1, ImageListViewDetails.Count - 1) : Math.Max(ImageListPosition - 1, 0);
                }
                // Going back from the first image wraps to the last one, and going on from the
                // last wraps to the first. For example, with 5 images, Left at position 0 gives
                // position 4 and Right at position 4 gives position 0.
                else if (ImageListPosition == 0 && (direction == "Left" || direction == "Up"))
                {
                    nextpos = ImageListViewDetails.Count - 1;
                }
                else if (ImageListPosition == ImageListViewDetails.Count - 1 && (direction == "Right" || direction == "Down"))
                {
                    nextpos = 0;
                }
                else
                {
                    nextpos = (direction == "Left" || direction == "Up") ? ImageListPosition - 1 : ImageListPosition + 1;
                }
                if (nextpos > int.MinValue)
                {
                    ImageListPosition = nextpos;
                    SelectedSImageDetailsViewItem = ImageListViewDetails[ImageListPosition];
                }
            });
        }

        [RelayCommand]
        private async Task CarouselScrolled(ItemsViewScrolledEventArgs e)
        {
            VideoIndex(e.CenterItemIndex);

            // An index of -1 means no item is visible, so the selection is kept.
            if (e.FirstVisibleItemIndex > -1)
            {
                // The position is only updated when it actually changes. This avoids reassigning
                // the selection for every scroll event on the same item.
                if (ImageListPosition != e.FirstVisibleItemIndex)
                {
                    ImageListPosition = e.FirstVisibleItemIndex;
                    this.SelectedSImageDetailsViewItem = ImageListViewDetails[ImageListPosition];
                }
            }
        }

    }
}

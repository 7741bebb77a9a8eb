/*
 * Fills one content block's view-model properties from a DataItem whose Properties hold string
 * values under dotted keys, with one public Update method per block kind. Most methods combine
 * some of the same steps: pick a cover image key, read caption and abstract text under a
 * locale-suffixed or plain key, set the matching Has flags, format the update timestamp for
 * timeline documents and turn on HasAudio from a speech flag. UpdateCollectionData is the only
 * method here that sets IsTimeLineDocument, so every other method depends on the value left from
 * before its call. The text-block method passes raw format strings to private setters that run in
 * order inside one try block.
 */
using System;
using System.Text;

using CommunityToolkit.Mvvm.ComponentModel;
using RensaTix.Models;
using DravaRen.Helpers;
using DravaRen.Data;

using System.Diagnostics;
using RensaTix.Services;
using HtmlAgilityPack;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.SelviMex
{
    // MDXDoc 의 InnerMDXDocSection에 대한 Block의 View/ViewModel 

    /// <summary>
    /// UI 구성 Bootstrap 저장소 Class
    /// </summary>
    public partial class SelviMexContentViewItemViewModel : ObservableObject, IDisposable
    {
        #region Book Layout
        // MDXDoc InnerMDXDocSection 에 대한 BlockViewItem
        public async void UpdateCollectionData(DataItem data, string container)
        {

            // These methods are async void, so a caller cannot await them, and properties assigned
            // after an await, such as HasCoverImage here, are set only once the awaited load
            // finishes. The cover key depends on the block name: "CollectionSection" reads
            // "Collection.CoverImage", while "InnerDocSection" and every other name keep the
            // "InnerDocument.CoverImage" value read first.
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

            // A null or empty key clears both CoverImage and HasCoverImage, so no picture from an
            // earlier update stays on this instance.
            if (!string.IsNullOrEmpty(coverImage))
            {
                // The image is fetched from the given container by key, and HasCoverImage is set
                // true after the awaited fetch whatever it returned.
                CoverImage = await SCUtility.Instance.GetImageFileAsync(container, coverImage, "coverimage");
                HasCoverImage = true;
            }
            else
            {
                CoverImage = null;
                HasCoverImage = false;
            }



            // Only the twelve listed locale codes read keys with the locale appended; for example
            // "ja-JP" reads "InnerDocument.Text.ja-JP" and "Abstract.Text.ja-JP". The literal
            // "default" and any other value, including null or a code not in the list, fall to the
            // plain keys without a suffix.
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
                        var innercaption = data.Properties.Get("InnerDocument.Text." + Locale) as string;
                        var innerabstract = data.Properties.Get("Abstract.Text." + Locale) as string;

                        // For "CollectionSection" the caption comes from the Collection key
                        // instead. The abstract is read again from the same key, so its value does
                        // not depend on the block name.
                        switch (data.Name)
                        {
                            case "InnerDocSection":
                                break;
                            case "CollectionSection":
                                innercaption = data.Properties.Get("Collection.Text." + Locale) as string;
                                innerabstract = data.Properties.Get("Abstract.Text." + Locale) as string;
                                break;
                            default:
                                break;

                        }



                        // Both texts are assigned even when null, and each Has flag is false for
                        // null or "" and true otherwise. Because all four properties are
                        // reassigned on every call, text from a previous item does not linger.
                        CaptionText = innercaption;
                        AbstractText = innerabstract;
                        if (string.IsNullOrEmpty(innercaption))
                            HasCaptionText = false;
                        else
                            HasCaptionText = true;

                        if (string.IsNullOrEmpty(innerabstract))
                            HasAbstractText = false;
                        else
                            HasAbstractText = true;
                    }
                    break;
                case "default":
                default:
                    {
                        // Same selection as the localized branch but without a suffix: an
                        // "InnerDocSection" reads "InnerDocument.Text" and "Abstract.Text", a
                        // "CollectionSection" reads "Collection.Text".
                        var innercaption = data.Properties.Get("InnerDocument.Text") as string;
                        var innerabstract = data.Properties.Get("Abstract.Text") as string;

                        switch (data.Name)
                        {
                            case "InnerDocSection":
                                break;
                            case "CollectionSection":
                                innercaption = data.Properties.Get("Collection.Text") as string;
                                innerabstract = data.Properties.Get("Abstract.Text") as string;
                                break;
                            default:
                                break;

                        }

                        CaptionText = innercaption;
                        AbstractText = innerabstract;
                        if (string.IsNullOrEmpty(innercaption))
                            HasCaptionText = false;
                        else
                            HasCaptionText = true;

                        if (string.IsNullOrEmpty(innerabstract))
                            HasAbstractText = false;
                        else
                            HasAbstractText = true;
                    }
                    break;
            }



            // The editing mode decides both IsTimeLineDocument and the kind label. A null or
            // unrecognized mode takes the default branch, which gives the same result as "Story"
            // and "MDXDoc".
            var editingmode = data.Properties.Get("Document.EditingMode") as string;


            switch (editingmode)
            {
                case "Story":
                case "MDXDoc":
                    IsTimeLineDocument = false;
                    SelviMexStoryKind = "스토리";
                    break;
                // Timeline-style modes await LoadUserInfo before the timestamp is read, so the
                // user details are loaded first and the date is set after that await returns.
                case "ShortStory":
                    IsTimeLineDocument = true;
                    SelviMexStoryKind = "Short 스토리";

                    await LoadUserInfo(data);
                    try
                    {
                        // DateTime.Parse throws on a null or malformed string, and the empty catch
                        // then leaves TimeStamp unchanged. A string without an offset parses to an
                        // unspecified kind, which ToLocalTime treats as UTC.
                        string timestr = data.Properties.Get("Data.UpdateTimestamp") as string;
                        DateTime timestamp = DateTime.Parse(timestr);
                        timestamp = timestamp.ToLocalTime();

                        // ToLongDateString drops the time of day and uses the current culture's
                        // long date pattern, so the label follows the device language.
                        TimeStamp = timestamp.ToLongDateString();


                    }
                    catch
                    {
                    }


                    break;

                // Social mode runs the same steps as ShortStory; only the kind label differs.
                case "Social":
                    IsTimeLineDocument = true;
                    SelviMexStoryKind = "소셜 스토리";

                    await LoadUserInfo(data);

                    try
                    {
                        string timestr = data.Properties.Get("Data.UpdateTimestamp") as string;
                        DateTime timestamp = DateTime.Parse(timestr);
                        timestamp = timestamp.ToLocalTime();
                        TimeStamp = timestamp.ToLongDateString();


                    }
                    catch
                    {
                    }


                    break;

                // The three timeline mode names share one branch that repeats the ShortStory steps
                // with its own label.
                case "TimeLine":
                case "CommMDXTimelineDoc":
                case "MDXTimelineDoc":
                    IsTimeLineDocument = true;
                    SelviMexStoryKind = "타임라인";

                    await LoadUserInfo(data);
                    try
                    {
                        string timestr = data.Properties.Get("Data.UpdateTimestamp") as string;
                        DateTime timestamp = DateTime.Parse(timestr);
                        timestamp = timestamp.ToLocalTime();
                        TimeStamp = timestamp.ToLongDateString();


                    }
                    catch
                    {
                    }



                    break;


                default:
                    IsTimeLineDocument = false;
                    SelviMexStoryKind = "스토리";
                    break;


            }

            // The change notification for SelviMexStoryKind is raised by name after the switch,
            // whichever branch ran.
            OnPropertyChanged("SelviMexStoryKind");




            // This second pass overwrites the TimeStamp set inside the switch. A null or
            // unparsable value is swallowed, as in the switch, and leaves TimeStamp as it was.
            if (IsTimeLineDocument)
            {
                try
                {
                    var timestr = data.Properties.Get("Data.UpdateTimestamp") as string;
                    // The timestamp is converted to local time with its time of day kept, so the
                    // long date shown is the local date.
                    var timestamp = DateTimeOffset.Parse(timestr).LocalDateTime;
                    timestamp = timestamp.ToLocalTime();

                    TimeStamp = timestamp.ToLongDateString();
                }
                catch
                {
                }
            }


            // The speech flag is compared to the exact string "True", so "true" or a missing value
            // leaves HasAudio as it was. No method here sets HasAudio back to false.
            var hasspeechdata = data.Properties.Get("Speech.HasSpeechData") as string;

            if (hasspeechdata == "True")
            {
                HasAudio = true;
            }








        }




        // InnerMDXDocSection.Section 의 문서의 경우 대제목을 출력
        public async void UpdateCollectionTitleData(DataItem data, string container)
        {

            // Uses the same cover and text rules as UpdateCollectionData but never reads the
            // editing mode, so IsTimeLineDocument and the kind label keep the values they had. The
            // cover is loaded after the text, through LoadCoverImageAsyncData instead of a direct
            // fetch.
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


            //Text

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
                        var innercaption = data.Properties.Get("InnerDocument.Text." + Locale) as string;
                        var innerabstract = data.Properties.Get("Abstract.Text." + Locale) as string;

                        switch (data.Name)
                        {
                            case "InnerDocSection":
                                break;
                            case "CollectionSection":
                                innercaption = data.Properties.Get("Collection.Text." + Locale) as string;
                                innerabstract = data.Properties.Get("Abstract.Text." + Locale) as string;
                                break;
                            default:
                                break;

                        }



                        CaptionText = innercaption;
                        AbstractText = innerabstract;
                        if (string.IsNullOrEmpty(innercaption))
                            HasCaptionText = false;
                        else
                            HasCaptionText = true;

                        if (string.IsNullOrEmpty(innerabstract))
                            HasAbstractText = false;
                        else
                            HasAbstractText = true;
                    }
                    break;
                case "default":
                default:
                    {
                        var innercaption = data.Properties.Get("InnerDocument.Text") as string;
                        var innerabstract = data.Properties.Get("Abstract.Text") as string;

                        switch (data.Name)
                        {
                            case "InnerDocSection":
                                break;
                            case "CollectionSection":
                                innercaption = data.Properties.Get("Collection.Text") as string;
                                innerabstract = data.Properties.Get("Abstract.Text") as string;
                                break;
                            default:
                                break;

                        }

                        CaptionText = innercaption;
                        AbstractText = innerabstract;
                        if (string.IsNullOrEmpty(innercaption))
                            HasCaptionText = false;
                        else
                            HasCaptionText = true;

                        if (string.IsNullOrEmpty(innerabstract))
                            HasAbstractText = false;
                        else
                            HasAbstractText = true;
                    }
                    break;
            }




            // HasCoverImage turns true only after LoadCoverImageAsyncData completes. An empty key
            // clears the image and the flag here as well.
            if (!string.IsNullOrEmpty(coverImage))
            {
                await LoadCoverImageAsyncData(coverImage, container);
                HasCoverImage = true;
            }
            else
            {
                CoverImage = null;
                HasCoverImage = false;
            }





            // Same parse as in UpdateCollectionData. A missing timestamp on a timeline item is
            // swallowed and leaves TimeStamp as it was.
            if (IsTimeLineDocument)
            {
                try
                {
                    var timestr = data.Properties.Get("Data.UpdateTimestamp") as string;
                    var timestamp = DateTimeOffset.Parse(timestr).LocalDateTime;
                    timestamp = timestamp.ToLocalTime();
                    TimeStamp = timestamp.ToLongDateString();
                }
                catch
                {
                }
            }


            var hasspeechdata = data.Properties.Get("Speech.HasSpeechData") as string;

            if (hasspeechdata == "True")
            {
                HasAudio = true;
            }








        }






        #endregion



        #region FeedLayout

        // MDXDoc SocialFeed  에 대한 BlockViewItem
        public async void UpdateSocialFeedData(DataItem data, string container)
        {
            // The height is derived from SocialViewWidth, so the width must be set before this
            // call. With a width of 400, "1:1" gives 400, "4:3" gives 300, "2:1" gives 200 and
            // "ShortViewMode" gives 708. Null, "4:5" and any unknown mode take the default label
            // and give 500.
            var viewmode = DataItemHelper.GetString(data, "Block.PostViewMode");
            switch (viewmode)
            {
                case "4:5":
                default:
                    SocialViewHeight = SocialViewWidth * 1.25;
                    break;

                case "1:1":
                    SocialViewHeight = SocialViewWidth * 1;
                    break;

                case "4:3":
                    SocialViewHeight = SocialViewWidth * 0.75;
                    break;

                case "2:1":
                    SocialViewHeight = SocialViewWidth * 0.5;
                    break;
                case "ShortViewMode":
                    SocialViewHeight = SocialViewWidth * 1.77;
                    break;
            }

            // The feed content is loaded by LoadSocialFeedData from the raw editing mode and the
            // container. Unlike UpdateCollectionData, this method does not set IsTimeLineDocument
            // from that mode.
            var editingmode = data.Properties.Get("Document.EditingMode") as string;


            await LoadSocialFeedData(data, editingmode, container, null);



        }

        #endregion

        #region BookLinkBlockTypeLayout
        /// <summary>
        /// Book link blocks read "Block.CaptionText" for the caption and "Abstract.Text" for the
        /// abstract, with the locale suffix for the twelve listed codes. The cover image is loaded
        /// last, after the text, timestamp and audio flag are set.
        /// </summary>
        public async void UpdateBookLinkData(DataItem data, string container)
        {


            var coverimage = data.Properties.Get("Block.CoverImage") as string;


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
                        var text = data.Properties.Get("Block.CaptionText." + Locale) as string;
                        var innerabstract = data.Properties.Get("Abstract.Text." + Locale) as string;




                        CaptionText = text;
                        AbstractText = innerabstract;
                        if (string.IsNullOrEmpty(text))
                            HasCaptionText = false;
                        else
                            HasCaptionText = true;

                        if (string.IsNullOrEmpty(innerabstract))
                            HasAbstractText = false;
                        else
                            HasAbstractText = true;
                    }
                    break;
                case "default":
                default:
                    {
                        var text = data.Properties.Get("Block.CaptionText") as string;
                        var innerabstract = data.Properties.Get("Abstract.Text") as string;


                        CaptionText = text;
                        AbstractText = innerabstract;
                        if (string.IsNullOrEmpty(text))
                            HasCaptionText = false;
                        else
                            HasCaptionText = true;

                        if (string.IsNullOrEmpty(innerabstract))
                            HasAbstractText = false;
                        else
                            HasAbstractText = true;
                    }
                    break;
            }



            // Writes the chosen caption and abstract to the trace output; a null value appears as
            // empty text in the concatenation.
            Trace.WriteLine("UpdateVideoData: " + CaptionText + " : " + AbstractText);





            // IsTimeLineDocument is not set in this method, so the timestamp appears only when an
            // earlier update left it true.
            if (IsTimeLineDocument)
            {
                try
                {
                    string timestr = data.Properties.Get("Data.UpdateTimestamp") as string;

                    var timestamp = DateTimeOffset.Parse(timestr).LocalDateTime;
                    timestamp = timestamp.ToLocalTime();
                    TimeStamp = timestamp.ToLongDateString();



                }
                catch
                {
                }
            }


            var hasspeechdata = data.Properties.Get("Speech.HasSpeechData") as string;

            if (hasspeechdata == "True")
            {
                HasAudio = true;
            }


            // An empty cover key leaves CoverImage and HasCoverImage as they were, unlike the
            // collection methods, which clear both.
            if (!string.IsNullOrEmpty(coverimage))
            {
                await LoadCoverImageAsyncData(coverimage, container);
                HasCoverImage = true;
            }




        }







        #endregion



        #region VideoBlockTypeLayout
        /// <summary>
        /// Video blocks read the plain "Block.CaptionText" and "Abstract.Text" keys in both locale
        /// branches, so the text does not change with the locale. This method does not touch
        /// HasAudio or HasCoverImage.
        /// </summary>
        public async void UpdateVideoData(DataItem data, string container)
        {


            var coverimage = data.Properties.Get("Block.CoverImage") as string;
            var imageonly = data.Properties.Get("Block.ImageOnlyView") as string;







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
                        var text = data.Properties.Get("Block.CaptionText") as string;
                        var innerabstract = data.Properties.Get("Abstract.Text") as string;




                        CaptionText = text;
                        AbstractText = innerabstract;
                        if (string.IsNullOrEmpty(text))
                            HasCaptionText = false;
                        else
                            HasCaptionText = true;

                        if (string.IsNullOrEmpty(innerabstract))
                            HasAbstractText = false;
                        else
                            HasAbstractText = true;
                    }
                    break;
                case "default":
                default:
                    {
                        var text = data.Properties.Get("Block.CaptionText") as string;
                        var innerabstract = data.Properties.Get("Abstract.Text") as string;


                        CaptionText = text;
                        AbstractText = innerabstract;
                        if (string.IsNullOrEmpty(text))
                            HasCaptionText = false;
                        else
                            HasCaptionText = true;

                        if (string.IsNullOrEmpty(innerabstract))
                            HasAbstractText = false;
                        else
                            HasAbstractText = true;
                    }
                    break;
            }










            if (IsTimeLineDocument)
            {
                try
                {
                    string timestr = data.Properties.Get("Data.UpdateTimestamp") as string;

                    var timestamp = DateTimeOffset.Parse(timestr).LocalDateTime;
                    timestamp = timestamp.ToLocalTime();
                    TimeStamp = timestamp.ToLongDateString();



                }
                catch
                {
                }


            }


            if (!string.IsNullOrEmpty(coverimage))
            {
                await LoadCoverImageAsyncData(coverimage, Blobcontainer);
            }




        }

        #endregion

        #region WebpageBlockTypeLayout
        public async void UpdateWebpageData(DataItem data, string container)
        {
            var coverimage = data.Properties.Get("Block.CoverImage") as string;
            var text = data.Properties.Get("Block.Text") as string;
            var source = data.Properties.Get("Block.Source") as string;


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
                        var blockcaption = data.Properties.Get("Block.CaptionText") as string;
                        var innerabstract = data.Properties.Get("Abstract.Text") as string;




                        CaptionText = blockcaption;
                        AbstractText = innerabstract;
                        if (string.IsNullOrEmpty(blockcaption))
                            HasCaptionText = false;
                        else
                            HasCaptionText = true;

                        if (string.IsNullOrEmpty(innerabstract))
                            HasAbstractText = false;
                        else
                            HasAbstractText = true;
                    }
                    break;
                case "default":
                default:
                    {
                        var blockcaption = data.Properties.Get("Block.CaptionText") as string;
                        var innerabstract = data.Properties.Get("Abstract.Text") as string;


                        CaptionText = blockcaption;
                        AbstractText = innerabstract;
                        if (string.IsNullOrEmpty(blockcaption))
                            HasCaptionText = false;
                        else
                            HasCaptionText = true;

                        if (string.IsNullOrEmpty(innerabstract))
                            HasAbstractText = false;
                        else
                            HasAbstractText = true;
                    }
                    break;
            }





            // URL is set to what HttpToolUtility.GetHost returns for the source. A null or empty
            // source leaves URL as it was.
            if (!string.IsNullOrEmpty(source))
            {
                URL = HttpToolUtility.GetHost(source);
            }


            // The cover is awaited before the timestamp, so TimeStamp and HasAudio are set only
            // after the image load finishes.
            if (!string.IsNullOrEmpty(coverimage))
            {
                await LoadCoverImageAsyncData(coverimage, container);
            }


            if (IsTimeLineDocument)
            {
                try
                {
                    string timestr = data.Properties.Get("Data.UpdateTimestamp") as string;

                    var timestamp = DateTimeOffset.Parse(timestr).LocalDateTime;
                    timestamp = timestamp.ToLocalTime();
                    TimeStamp = timestamp.ToLongDateString();



                }
                catch
                {
                }


            }

            var hasspeechdata = data.Properties.Get("Speech.HasSpeechData") as string;

            if (hasspeechdata == "True")
            {
                HasAudio = true;
            }


        }


        #endregion





        #region YoutubeBlockTypeLayout
        /// <summary>
        /// YouTube blocks read locale-suffixed caption and abstract keys for the twelve listed
        /// codes and plain keys otherwise. HasAudio and the speech flag are not read here.
        /// </summary>
        public async void UpdateYoutubeData(DataItem data, string container)
        {
            var coverimage = data.Properties.Get("Block.CoverImage") as string;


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
                        var blockcaption = data.Properties.Get("Block.CaptionText." + Locale) as string;
                        var innerabstract = data.Properties.Get("Abstract.Text." + Locale) as string;




                        CaptionText = blockcaption;
                        if (string.IsNullOrEmpty(blockcaption))
                            HasCaptionText = false;

                        AbstractText = innerabstract;
                        if (string.IsNullOrEmpty(innerabstract))
                            HasAbstractText = false;

                    }
                    break;
                case "default":
                default:
                    {
                        var blockcaption = data.Properties.Get("Block.CaptionText") as string;
                        var innerabstract = data.Properties.Get("Abstract.Text") as string;


                        CaptionText = blockcaption;
                        if (string.IsNullOrEmpty(blockcaption))
                            HasCaptionText = false;


                        AbstractText = innerabstract;
                        if (string.IsNullOrEmpty(innerabstract))
                            HasAbstractText = false;


                    }
                    break;
            }

            // The cover is loaded before the timestamp, so TimeStamp is set only after the awaited
            // image load returns.
            if (!string.IsNullOrEmpty(coverimage))
            {
                await LoadCoverImageAsyncData(coverimage, container);
            }


            // A missing or malformed value on a timeline item is swallowed, as in the other
            // blocks, and leaves TimeStamp as it was.
            if (IsTimeLineDocument)
            {
                try
                {
                    string timestr = data.Properties.Get("Data.UpdateTimestamp") as string;

                    var timestamp = DateTimeOffset.Parse(timestr).LocalDateTime;
                    timestamp = timestamp.ToLocalTime();
                    TimeStamp = timestamp.ToLongDateString();
                }
                catch
                {
                }
            }
        }
        #endregion

        #region HTML
        /// <summary>
        /// The HTML source from "Block.Source" goes to both HtmlText and Text, with the text type
        /// set to Html.
        /// </summary>
        public async void UpdateHTMLTextData(DataItem data, string blobcontainer)
        {
            var padding = data.Properties.Get("Block.Format.Padding") as string;
            var text = data.Properties.Get("Block.Source") as string;


            var hmltextblockcolor = data.Properties.Get("Block.Text.Format.Color") as string;
            var textblockfontweight = data.Properties.Get("Block.Text.Format.Weight") as string;
            var textblockfontstyle = data.Properties.Get("Block.Text.Format.Style") as string;
            var textblockfontdecoration = data.Properties.Get("Block.Text.Format.Decoration") as string;
            var textblockfontsize = data.Properties.Get("Block.Text.Format.Size") as string;
            var textblockalign = data.Properties.Get("Block.Text.Format.Align") as string;




            // A null text is turned into an empty string, so HtmlText and Text are never null. HasText
            // is still set to true even when the text is empty.
            text = text ?? "";
            HtmlText = text;
            Text = text;


            // The height is always 400 for this block. The localized HTML branch of UpdateTextData
            // is the only place here where a stored content height is applied.
            ContentHeight = 400;

            HasText = true;
            CurrentTextType = TextType.Html;


            // These names are notified after all three values are assigned, so a binding reacting
            // to one of them already sees the other two.
            OnPropertyChanged("ContentHeight");
            OnPropertyChanged("HtmlText");
            OnPropertyChanged("CurrentTextType");




            if (IsTimeLineDocument)
            {
                try
                {
                    string timestr = data.Properties.Get("Data.UpdateTimestamp") as string;

                    var timestamp = DateTimeOffset.Parse(timestr).LocalDateTime;
                    timestamp = timestamp.ToLocalTime();
                    TimeStamp = timestamp.ToLongDateString();

                }
                catch
                {
                }
                // TimeStamp is notified even when parsing failed and the value did not change.
                OnPropertyChanged("TimeStamp");
            }

            var hasspeechdata = data.Properties.Get("Speech.HasSpeechData") as string;

            if (hasspeechdata == "True")
            {
                HasAudio = true;
                OnPropertyChanged("HasAudio");
            }





        }



        #endregion


        #region TextBlockTypeLayout

        /// <summary>
        /// Records whether the block shows plain or HTML text. As an auto-property, assigning it
        /// raises no change notification, so the update methods call
        /// OnPropertyChanged("CurrentTextType") themselves.
        /// </summary>
        public TextType CurrentTextType { get; set; }


        /// <summary>
        /// Every format value is read as a raw string up front and is only parsed inside the
        /// setters. Only the exact TextKind "Html" selects the HTML path; null or any other kind
        /// selects plain text.
        /// </summary>
        public async void UpdateTextData(DataItem data, string container)
        {
            var padding = data.Properties.Get("Block.Format.Padding") as string;
            var decoratekind = data.Properties.Get("Block.Text.Format.DecoratorKind") as string;
            var borderwidth = data.Properties.Get("Block.Text.Format.DecoratorWidth") as string;
            var bordercolor = data.Properties.Get("Block.Text.Format.DecoratorColor") as string;
            var textcolor = data.Properties.Get("Block.Text.Format.Color") as string;
            var textbold = data.Properties.Get("Block.Text.Format.Weight") as string;
            var textitalic = data.Properties.Get("Block.Text.Format.Style") as string;
            var textunderline = data.Properties.Get("Block.Text.Format.Decoration") as string;
            var textsize = data.Properties.Get("Block.Text.Format.Size") as string;
            var align = data.Properties.Get("Block.Text.Format.Align") as string;
            var textblackgroundColor = data.Properties.Get("Block.Text.Format.BlackgroundColor") as string;

            Trace.WriteLine($"Locale = {Locale}  textcolor={textcolor} textsize ={textsize}");

            switch (Locale)
            {
                // This branch, also taken for null or unlisted locales, reads the unsuffixed
                // "Block.Text" for both text types and never reads a content height, so
                // ContentHeight keeps its earlier value.
                case "default":
                default:
                    {
                        var text = data.Properties.Get("Block.Text") as string;
                        var texttype = data.Properties.Get("Block.Text.Format.TextKind") as string;


                        if (texttype != "Html")
                        {
                            Text = text;
                            if (string.IsNullOrEmpty(text))
                                HasText = false;

                            // CurrentTextType is set before the format setters, so it is Text even
                            // when one of them throws.
                            CurrentTextType = TextType.Text;
                            try
                            {
                                // The setters run in a fixed order inside one try block. If one
                                // throws, for example because padding or border width is not a
                                // number, every setter after it is skipped, and the properties
                                // those skipped setters would set keep their earlier values. The
                                // padding is parsed with the invariant culture and becomes a uniform
                                // thickness that defaults to 4.
                                TextBlockPadding = new Thickness(padding != null ? double.Parse(padding, System.Globalization.CultureInfo.InvariantCulture) : 4);
                                SetTextBlockAlign(align);
                                SetTextBoarderDecoKind(decoratekind, borderwidth, bordercolor);
                                SetTextBlockFontSize(textsize);
                                SetTextBlockStyle(textbold, textitalic, textunderline);
                                SetTextBlockColor(textcolor, textblackgroundColor);
                            }
                            catch (Exception e)
                            {
                                // A failed setter is only written to the trace output. The method
                                // carries on and still raises every notification below.
                                Trace.WriteLine($"TextBlockMDXViewItem = {e.Message}. {e.StackTrace} {e.InnerException?.StackTrace}");
                            }
                        }
                        else
                        {
                            // The HTML path skips every format setter, so padding, alignment,
                            // border, size, style and colors keep the values from the previous
                            // update.
                            HtmlText = text;
                            if (string.IsNullOrEmpty(text))
                                HasText = false;

                            CurrentTextType = TextType.Html;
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
                        // Both branches below replace this value with the locale-suffixed text,
                        // for example "Block.Text.de-DE", so a locale without its own text shows
                        // none even when the plain text exists.
                        var text = data.Properties.Get("Block.Text") as string;
                        var texttype = data.Properties.Get("Block.Text.Format.TextKind") as string;


                        if (texttype != "Html")
                        {

                            text = data.Properties.Get("Block.Text." + Locale) as string;
                            var captiontext = data.Properties.Get(
                                "Abstract.Text." + Locale) as string;

                            Text = text;
                            if (string.IsNullOrEmpty(text))
                                HasText = false;

                            CurrentTextType = TextType.Text;
                            try
                            {
                                TextBlockPadding = new Thickness(padding != null ? double.Parse(padding, System.Globalization.CultureInfo.InvariantCulture) : 4);
                                SetTextBlockAlign(align);
                                SetTextBoarderDecoKind(decoratekind, borderwidth, bordercolor);
                                SetTextBlockFontSize(textsize);
                                SetTextBlockStyle(textbold, textitalic, textunderline);
                                SetTextBlockColor(textcolor, textblackgroundColor);
                            }
                            catch (Exception e)
                            {
                                Trace.WriteLine($"TextBlockMDXViewItem = {e.Message}. {e.StackTrace} {e.InnerException?.StackTrace}");
                            }
                        }
                        else
                        {
                            text = data.Properties.Get("Block.Text." + Locale) as string;
                            var captiontext = data.Properties.Get("Abstract.Text." + Locale) as string;
                            HtmlText = text;
                            if (string.IsNullOrEmpty(text))
                                HasText = false;

                            CurrentTextType = TextType.Html;
                            // Only this branch applies a stored content height. It is parsed with
                            // the invariant culture, so "320.5" gives 320.5 whatever the device
                            // culture.
                            var contentheightstr = data.Properties.Get("Block.Text.Format.ContentHeight") as string;
                            if(!string.IsNullOrEmpty(contentheightstr))
                            {
                                ContentHeight = double.Parse(contentheightstr, System.Globalization.CultureInfo.InvariantCulture);
                            }

                        }

                    }
                    break;
            }




            // All text-block properties are notified by name after either branch, including those
            // the HTML path did not change, so the view re-reads the full set once per call.
            OnPropertyChanged("ContentHeight");
            OnPropertyChanged("HtmlText");
            OnPropertyChanged("CurrentTextType");
            OnPropertyChanged("Text");
            OnPropertyChanged("TextBlockTextColor");
            OnPropertyChanged("TextBlockFontSize");
            OnPropertyChanged("TextBlockTextBackgroundColor");
            OnPropertyChanged("TextBlockBorderColor");
            OnPropertyChanged("TextBlockPadding");
            OnPropertyChanged("TextBlockOuterBorderWidth");
            OnPropertyChanged("TextBlockBorderWidth");
            OnPropertyChanged("TextBlockAlignment");
            OnPropertyChanged("TextBlockDecorations");
            OnPropertyChanged("TextBlockFontAttributes");


            // As in the other blocks, the timestamp depends on IsTimeLineDocument being set before
            // this call, and TimeStamp is notified whether or not parsing succeeded.
            if (IsTimeLineDocument)
            {
                try
                {
                    string timestr = data.Properties.Get("Data.UpdateTimestamp") as string;

                    var timestamp = DateTimeOffset.Parse(timestr).LocalDateTime;
                    timestamp = timestamp.ToLocalTime();
                    TimeStamp = timestamp.ToLongDateString();

                }
                catch
                {
                }
                OnPropertyChanged("TimeStamp");
            }

            var hasspeechdata = data.Properties.Get("Speech.HasSpeechData") as string;

            if (hasspeechdata == "True")
            {
                HasAudio = true;
                OnPropertyChanged("HasAudio");
            }




        }
        #region TextblockSetting

        /// <summary>
        /// Parses the size with int.Parse and the current culture, so "14" gives 14 while "14.5" or
        /// "large" throws. In UpdateTextData that exception skips SetTextBlockStyle and
        /// SetTextBlockColor. A null or empty size keeps the earlier font size.
        /// </summary>
        private void SetTextBlockFontSize(string textsize)
        {
            if (!string.IsNullOrEmpty(textsize))
            {
                TextBlockFontSize = int.Parse(textsize);
            }

        }

        /// <summary>
        /// The width is parsed and the border color set before the kind is checked, so a
        /// non-numeric width throws even for "None", and the color changes for every kind. A null
        /// width becomes 4 and a null color becomes black. For example, "DualSolidBox" with "3"
        /// sets both thicknesses to 3, while "NormalSolidBox" sets the inner to 3 and the outer to
        /// 0.
        /// </summary>
        private void SetTextBoarderDecoKind(string decoratekind, string borderwidth, string bordercolor)
        {
            int _BorderWidth = borderwidth != null ? int.Parse(borderwidth) : 4;
            TextBlockBorderColor = bordercolor != null ? Color.FromHex(bordercolor) : Colors.Black;

            // An unlisted or null kind matches no case and leaves both thicknesses unchanged.
            // "DottedSolidBox" and "StartSolidLineMark" set the same thicknesses as
            // "NormalSolidBox", and "Quotation" sets the same as "None".
            switch (decoratekind)
            {
                case "None":
                    TextBlockBorderThickness = 0;
                    TextBlockOuterBorderThickness = 0;
                    break;
                case "NormalSolidBox":
                    TextBlockBorderThickness = _BorderWidth;
                    TextBlockOuterBorderThickness = 0;

                    break;
                case "DualSolidBox":
                    TextBlockBorderThickness = _BorderWidth;
                    TextBlockOuterBorderThickness = _BorderWidth;
                    break;

                case "DottedSolidBox":


                    TextBlockBorderThickness = _BorderWidth;
                    TextBlockOuterBorderThickness = 0;
                    break;
                case "StartSolidLineMark":
                    TextBlockBorderThickness = _BorderWidth;
                    TextBlockOuterBorderThickness = 0;
                    break;
                case "Quotation":
                    TextBlockBorderThickness = 0;
                    TextBlockOuterBorderThickness = 0;
                    break;
            }
        }


        /// <summary>
        /// Maps stored alignment names to TextAlignment: "Left" and "Justify" give Start, "Center"
        /// gives Center and "Right" gives End. Any other value, including null, leaves
        /// TextBlockAlignment as it was.
        /// </summary>
        private void SetTextBlockAlign(string align)
        {
            switch (align)
            {
                case "Left":
                    TextBlockAlignment = TextAlignment.Start;
                    break;
                case "Center":
                    TextBlockAlignment = TextAlignment.Center;
                    break;
                case "Right":
                    TextBlockAlignment = TextAlignment.End;
                    break;
                case "Justify":
                    TextBlockAlignment = TextAlignment.Start;
                    break;

            }
        }
        /// <summary>
        /// The bold check assigns rather than combines, so each call starts from None or Bold and
        /// an earlier italic never carries over. Italic is then OR-ed in: "Bold" with "Italic"
        /// gives Bold | Italic, and OR-ing None leaves the value unchanged. Underline is the only
        /// decoration handled, and any other value sets none.
        /// </summary>
        private void SetTextBlockStyle(string textbold, string textitalic, string textunderline)
        {
            if (textbold == "Bold")
                TextBlockFontAttributes = FontAttributes.Bold;
            else
                TextBlockFontAttributes = FontAttributes.None;

            if (textitalic == "Italic")
                TextBlockFontAttributes |= FontAttributes.Italic;
            else
                TextBlockFontAttributes |= FontAttributes.None;

            if (textunderline == "Underline")
            {
                TextBlockDecorations = TextDecorations.Underline;
            }
            else
            {
                TextBlockDecorations = TextDecorations.None;
            }

        }
        /// <summary>
        /// A null color gives black text on a transparent background. Non-null strings go to
        /// Color.FromArgb, and any exception it raises reaches the try block in UpdateTextData.
        /// Because this is the last setter there, no later setter is skipped.
        /// </summary>
        private void SetTextBlockColor(string textcolor, string textblackgroundColor)
        {
            if (textcolor != null)
            {
                TextBlockTextColor = Color.FromArgb(textcolor);
            }
            else
            {
                TextBlockTextColor = Colors.Black;
            }

            if (textblackgroundColor != null)
            {
                TextBlockTextBackgroundColor = Color.FromArgb(textblackgroundColor);
            }
            else
            {
                TextBlockTextBackgroundColor = Colors.Transparent;
            }
        }


        #endregion
        #endregion

        #region PDFFileBlockTypeLayout
        /// <summary>
        /// PDF blocks read locale-suffixed caption and abstract keys for the twelve listed codes
        /// and plain keys otherwise, then the timestamp and speech flag. The cover image is loaded
        /// last, and HasCoverImage is not set here.
        /// </summary>
        public async void UpdatePDFFileData(DataItem data, string container)
        {


            var coverimage = data.Properties.Get("Block.CoverImage") as string;
            var imageonly = data.Properties.Get("Block.ImageOnlyView") as string;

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
                        var text = data.Properties.Get("Block.CaptionText." + Locale) as string;
                        var innerabstract = data.Properties.Get("Abstract.Text." + Locale) as string;




                        CaptionText = text;
                        if (string.IsNullOrEmpty(text))
                            HasCaptionText = false;

                        AbstractText = innerabstract;
                        if (string.IsNullOrEmpty(innerabstract))
                            HasAbstractText = false;

                    }
                    break;
                case "default":
                default:
                    {
                        var text = data.Properties.Get("Block.CaptionText") as string;
                        var innerabstract = data.Properties.Get("Abstract.Text") as string;


                        CaptionText = text;
                        if (string.IsNullOrEmpty(text))
                            HasCaptionText = false;


                        AbstractText = innerabstract;
                        if (string.IsNullOrEmpty(innerabstract))
                            HasAbstractText = false;


                    }
                    break;
            }



            if (IsTimeLineDocument)
            {
                try
                {
                    string timestr = data.Properties.Get("Data.UpdateTimestamp") as string;

                    var timestamp = DateTimeOffset.Parse(timestr).LocalDateTime;
                    timestamp = timestamp.ToLocalTime();
                    TimeStamp = timestamp.ToLongDateString();



                }
                catch
                {
                }


            }


            var hasspeechdata = data.Properties.Get("Speech.HasSpeechData") as string;

            if (hasspeechdata == "True")
            {
                HasAudio = true;
            }


            if (!string.IsNullOrEmpty(coverimage))
            {
                await LoadCoverImageAsyncData(coverimage, Blobcontainer);
            }


        }
        #endregion
    }
}

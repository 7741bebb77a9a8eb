/*
 * Loads one content item's view-model state a single time per instance. It first sets the
 * timeline-story flag from the item's editing mode. It then picks a loader by `Name` and, for
 * block sections, by `Kind`, passing each loader the same `Data`, `ContentKind`, `Blobcontainer`
 * and `_option`. For some kinds it sets a cover icon, action icon and caption before the loader
 * runs. Any exception from a loader is traced and swallowed, and the preview mode and bottom band
 * are refreshed afterwards in every case. `LoadAsyncV3` instead fills state from a given item's
 * properties through `LoadDataProps`.
 */
using System.Diagnostics;
using System.Diagnostics.Metrics;
using System.Net.NetworkInformation;
using System.Text.Json;

using Azure;
using Azure.Data.Tables;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;


using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;

using HtmlAgilityPack;


using LocalizationResourceManager.Maui;


using DravaRen;
using DravaRen.Data;

using static System.Math;

namespace RensaTix.Views.SelviMex
{
    public partial class SelviMexContentViewItemViewModel
    {
        private async Task LoadAsync()
        {

            // The flag is set before the first await, so a second call made while loading is still
            // in progress also returns here. A load that failed is never retried on this instance.
            if (this._isLoaded)
            {
                return;
            }
            this._isLoaded = true;

            // When `Data` is null, `IsTimeLineStoryMode` keeps whatever value it already had. The
            // loaders below are still called, receiving the null `Data`.
            if (Data != null)
            {
                var editingMode = Data.Properties.Get("Document.EditingMode") as string;
                var parentEditingMode = Data.Properties.Get("Document.ParentEditingMode");
                // Only "TimeLine" turns the flag on. A missing or unrecognized mode leaves the
                // flag unchanged, and so does a non-string value, because the `as string` cast
                // turns it into null.
                switch (editingMode)
                {
                    case "Story":
                        this.IsTimeLineStoryMode = false;
                        break;
                    case "TimeLine":
                        this.IsTimeLineStoryMode = true;
                        break;
                    case "Social":
                        this.IsTimeLineStoryMode = false;
                        break;
                    case "ShortStory":
                        this.IsTimeLineStoryMode = false;
                        break;
                    default:
                        break;
                }
               
            }

            try
            {

                // `Name` selects the section category, and only `BlockSection` looks further at
                // `Kind`. Any name not listed falls to the default and loads nothing, though the
                // updates after the try block still run.
                switch (this.Name)
                {

                    case "TitleSection":
                        await LoadGenericTitleData(Data, this.ContentKind, this.Blobcontainer, this._option);
                        break;

                    case "BlockSection":
                        switch (this.Kind)
                        {
                            case "FileContainer":
                                await LoadFileContainerData(Data, this.ContentKind, this.Blobcontainer, this._option);
                                break;
                            // `Image` and `ImageList` go through the same loader and differ only
                            // in the `Data` they carry.
                            case "Image":
                                await LoadImageFilesData(Data, this.ContentKind, this.Blobcontainer, this._option);
                                break;
                            case "ImageList":
                                await LoadImageFilesData(Data, this.ContentKind, this.Blobcontainer, this._option);
                                break;
                            case "Video":
                                // The icon is assigned before the await, so it stays in place even
                                // if `LoadVideoData` throws and the exception is caught below.
                                this.CoverImageIcon = ImageSource.FromFile("video_wp_100.png");
                                await LoadVideoData(Data, this.ContentKind, this.Blobcontainer, this._option);
                                break;

                            // Both spellings of the kind reach the same YouTube setup and loader.
                            case "YouttubeVideo":
                            case "YoutubeVideo":
                                this.CoverImageIcon = ImageSource.FromFile("youtubeplay_w_100.png");
                                this.CaptionInfo = "YOUTUBE";
                                await LoadYoutubeData(Data, this.ContentKind, this.Blobcontainer, this._option);
                                break;
                            // The caption and icon set here are fixed labels. Only the data loaded
                            // afterwards depends on the item.
                            case "Webpage":
                                this.CoverImageIcon = ImageSource.FromFile("web_w_64.png");
                                this.CaptionInfo = "WEB";

                                await LoadWebpageData(Data, this.ContentKind, this.Blobcontainer, this._option);
                                break;

                            case "HTMLText":
                                await LoadHTMLTextData(Data, this.ContentKind, this.Blobcontainer, this._option);
                                break;
                            case "PDFDocument":
                                this.CoverImageIcon = ImageSource.FromFile("pdf_w_64.png");
                                this.CaptionInfo = "PDF";
                                await LoadPDFFileData(Data, this.ContentKind, this.Blobcontainer, this._option);
                                break;
                            case "Text":
                                await LoadTextData(Data, this.ContentKind, this.Blobcontainer, this._option);
                                break;

                            case "Decorator":
                                 await LoadDecoratorData(Data, this.ContentKind, this.Blobcontainer, this._option);
                                break;

                            case "HeaderText":
                                await LoadHeaderTextData(Data, this.ContentKind, this.Blobcontainer, this._option);
                                break;
                            case "MapContainer":
                                this.CoverImageIcon = ImageSource.FromFile("map_w_64.png");
                                this.CaptionInfo = "MAP";
                                await LoadMapContainerData(Data, this.ContentKind, this.Blobcontainer, this._option);
                                break;
                            case "SocialFeedData":
                                await this.LoadSocialFeedData(Data, this.ContentKind, this.Blobcontainer, this._option);
                                break;
                            default:
                                break;
                        }
                        break;

                    // Inner document sections and collection sections get identical icons, caption
                    // and loader. The only difference between them is the case label.
                    case "InnerDocSection":

                        this.CoverImageIcon = ImageSource.FromFile("collection_w_64.png");
                        this.ActionImageIcon = ImageSource.FromFile("rightarrow_w_64.png");
                        this.CaptionInfo = "COLLECTION";


                        await LoadCollectionData(Data, this.ContentKind, this.Blobcontainer, this._option);

                        break;



                    case "CollectionSection":

                        this.CoverImageIcon = ImageSource.FromFile("collection_w_64.png");
                        this.ActionImageIcon = ImageSource.FromFile("rightarrow_w_64.png");
                        this.CaptionInfo = "COLLECTION";


                        await LoadCollectionData(Data, this.ContentKind, this.Blobcontainer, this._option);

                        break;
                    case "BookChapterSection":

                        await LoadBookChapterData(Data, this.ContentKind, this.Blobcontainer, this._option);

                        break;

                    // Both title variants are loaded by `LoadCollectionTitleData` with no extra
                    // icon or caption setup.
                    case "InnerDocSectionTitle":

                        await LoadCollectionTitleData(Data, this.ContentKind, this.Blobcontainer, this._option);

                        break;
                    case "CollectionSectionTitle":

                        await LoadCollectionTitleData(Data, this.ContentKind, this.Blobcontainer, this._option);

                        break;
                    case "EndofDoc":

                        await LoadEndofBookData(Data, this.ContentKind, this.Blobcontainer, this._option);
                        break;
                    // Both link kinds share the link icon, arrow and fixed caption before their
                    // data is loaded.
                    case "SelviMexLink":
                    case "MDXLinkDoc":
                        this.CoverImageIcon = ImageSource.FromFile("link_w_64.png");
                        this.ActionImageIcon = ImageSource.FromFile("rightarrow_w_64.png");
                        this.CaptionInfo = "PELTAVIA Book LINK";
                         this.LoadBookLinkData(Data, this.ContentKind, this.Blobcontainer, this._option);

                         break;

                    default:
                        break;

                }



            }
            catch (Exception ex)
            {
                // The message joins the type name, the exception and inner-exception messages, and
                // the stack trace. The exception is not rethrown, so the caller never sees a
                // loader failure.
                Trace.WriteLine($"{this.GetType().Name}= {ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
            }
            // Runs after both success and a caught failure, and also when `Data` is null. A partly
            // loaded item is still given a preview mode and bottom band status.
            this.UpdatePreviewMode(Data);
            this.UpdateBottomBandStatus();
        }

        /// <summary>
        /// Takes its item as a parameter instead of reading the `Data` property. It does no
        /// dispatch by `Name` or `Kind`, and it does not check or set `_isLoaded`.
        /// </summary>
        private async Task LoadAsyncV3(DataItem data)
        {
            this.LoadDataProps(data);
            await Task.CompletedTask;

        }

    }

}

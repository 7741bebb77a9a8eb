using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using System.ComponentModel;
using System.Collections.ObjectModel;

using CommunityToolkit.Maui.Camera;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

using FFImageLoading;

using LocalizationResourceManager.Maui;

using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Animations;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;

using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

using YoutubeExplode.Search;

using Syncfusion.Maui.ImageEditor;

using DravaRen.Helpers;
using RensaTix.Helpers;
using RensaTix.Views;
using RensaTix.Views.Common;
using RensaTix.Views.SelviMex;
using RensaTix.Views.SelviMexEditor;
using RensaTix.Views.ObroLix;

namespace RensaTix.ViewModel
{
    public partial class SelviMexContentEditorViewModel : ObservableObject, IDisposable
    {
        /// <summary>
        /// The attribute makes the toolkit's source generator emit an asynchronous NavigateCommand
        /// that wraps this method, which is the name the trace at the end prints. Views bind to
        /// that command and pass one of the string keys handled below as its parameter. By the
        /// toolkit's default, the generated command does not start a second run while one is still
        /// pending.
        /// </summary>
        [RelayCommand]
        public async Task Navigate(string param)
        {
            switch (param)
            {
                case "Opened":
                    {
                        // The flag is set before the first await. A second "Opened" that arrives
                        // while this load is suspended therefore finds it true and leaves at once.
                        // The load runs at most once per view model instance, and reopening the
                        // page keeps the values already loaded.
                        if (_isLoaded) break;
                        _isLoaded = true;
                        // IsLoading is raised first, and the delay then yields for 100 ms, which
                        // lets the binding show the busy state before the work below starts. It is
                        // cleared again only at the end of this branch.
                        IsLoading = true;
                        await Task.Delay(100);
                        // _kind sets the editor's capabilities before any item data is read.
                        // ShortStoryBook turns text editing and the advanced component off, and
                        // StoryBook turns them on. TimelineBook and SocialStoryBook both select
                        // the social feed editing kind, and any other kind leaves these properties
                        // as they were. In edit mode the advanced component is enabled again
                        // further down, so an edited ShortStoryBook item ends with it enabled but
                        // not visible.
                        switch (_kind)
                        {
                            case SelviMexKindEnum.ShortStoryBook:
                                {
                                    IsTextEditable = false;
                                    IsAdvancedEditComponetVisible = false;
                                    IsAdvancedEditComponetEnable = false;
                                    break;
                                }
                            case SelviMexKindEnum.StoryBook:
                                {
                                    IsTextEditable = true;
                                    IsAdvancedEditComponetVisible = true;
                                    IsAdvancedEditComponetEnable = true;
                                    break;
                                }
                            case SelviMexKindEnum.TimelineBook:
                                {
                                    CurrentEditingKind = MediaEditingKind.SocialFeedData;
                                    break;
                                }
                            case SelviMexKindEnum.SocialStoryBook:
                                {
                                    CurrentEditingKind = MediaEditingKind.SocialFeedData;
                                    break;
                                }
                        }

                        // The stored font size is read with 14 as the default when the key has
                        // never been saved. The HeaderText and Decorator branches below overwrite
                        // it with the size stored on the item.
                        TextFontSize = Preferences.Default.Get("TextFontSize", 14);
                        // A selected item means an existing block is being edited and its stored
                        // values are loaded into the editor. Without one the page is in create
                        // mode: nothing is loaded, and going back stays allowed.
                        if (_selectedbookitemviewmodel != null)
                        {
                            // Edit mode disables going back and enables the advanced component
                            // whatever book kind was handled above.
                            _editmode = EditorModeEnum.Edit;
                            CanGoBackEnable = false;
                            IsAdvancedEditComponetEnable = true;

                            // All eight values are read up front whatever the item is, and each
                            // branch uses only its own subset. The title branch uses the Title
                            // keys, the collection branch the Collection keys, the text block uses
                            // Block.Text, and most other blocks use Block.CaptionText and
                            // Block.CoverImage. All of these take their description from
                            // Abstract.Text.
                            var cover_image = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Title.CoverImage");
                            var title_text = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Title.Text");
                            var abstract_text = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Abstract.Text");

                            var block_image = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.CoverImage");
                            var block_captiontext = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.CaptionText");
                            var block_text = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.Text");

                            var collection_image = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Collection.CoverImage");
                            var collection_text = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Collection.Text");

                            // The item's Name picks the section type. TitleSection,
                            // CollectionSection and InnerDocSection are handled directly, and
                            // BlockSection dispatches again on Kind. Any other name loads nothing
                            // beyond the edit-mode flags set above.
                            switch (_selectedbookitemviewmodel.Name)
                            {
                                case "TitleSection":
                                    {
                                        // Branches that open an editor set the same three things:
                                        // CurrentState switches the page to the component editor,
                                        // CurrentEditingKind records the active kind, and
                                        // EditContent supplies the kind-specific view. Later
                                        // branches such as "ReadFromOCR" decide what to do from
                                        // CurrentEditingKind.
                                        CurrentState = "SelviMexComponentEditor";
                                        CurrentEditingKind = MediaEditingKind.Title;
                                        TitleText = title_text;
                                        DescriptionText = abstract_text;
                                        // _coverImageFile keeps the stored blob name, not the
                                        // loaded image, so "EditCoverImage" can later hand the
                                        // current cover to the image editor as a remote file.
                                        // Unlike the block and collection branches, the image
                                        // fetch here is not guarded by an empty-name check.
                                        _coverImageFile = cover_image;
                                        CoverImage = await DravaRen.Helpers.SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, cover_image);
                                        EditComponentTitle = "표지";
                                        EditComponentDescription = "표지 정보를 편집합니다.";
                                        EditComponentIcon = "openbook_b_94.png";
                                        // The view is created with this view model as its
                                        // BindingContext, so it binds straight to TitleText,
                                        // DescriptionText and CoverImage set above. A new view
                                        // instance is made on each load.
                                        EditContent = new SELVIMEXGenericTitleBlockEditorView() { BindingContext = this };
                                        break;
                                    }

                                case "CollectionSection":
                                case "InnerDocSection":
                                    {
                                        CurrentState = "SelviMexComponentEditor";
                                        CurrentEditingKind = MediaEditingKind.Collection;

                                        // View type and view mode come from the item's Block keys
                                        // even though this is a collection section. The video and
                                        // image-list blocks read the same keys.
                                        var viewtype = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.ViewType");
                                        var viewmode = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.ViewMode");
                                        // A stored mode key with no matching chip, including a
                                        // missing key, falls back to the first chip, so
                                        // SelectedCommonChipViewModel is not left null here. This
                                        // needs ViewModeList to hold at least one entry, since
                                        // indexing an empty list throws.
                                        SelectedCommonChipViewModel = ViewModeList.FirstOrDefault(s => s.Key == viewmode);
                                        if (SelectedCommonChipViewModel == null)
                                        {
                                            SelectedCommonChipViewModel = ViewModeList[0];
                                        }

                                        // The collection type follows the same rule against
                                        // CollectionTypeList: an unknown or missing Block.ViewType
                                        // selects its first entry.
                                        SelectedCollectionTypeChipViewModel = CollectionTypeList.FirstOrDefault(s => s.Key == viewtype);
                                        if (SelectedCollectionTypeChipViewModel == null)
                                        {
                                            SelectedCollectionTypeChipViewModel = CollectionTypeList[0];
                                        }

                                        TitleText = collection_text;
                                        DescriptionText = abstract_text;
                                        this._coverImageFile = collection_image;
                                        // The cover is fetched only when a blob name is stored.
                                        // Otherwise CoverImage keeps whatever value it already
                                        // had.
                                        if (!string.IsNullOrEmpty(_coverImageFile))
                                        {
                                            CoverImage = await DravaRen.Helpers.SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, collection_image);
                                        }

                                        // The editing mode is matched on Code. Unlike the chips
                                        // above there is no fallback, so an unknown or missing
                                        // code leaves CollectionEditorSelectedMode at its previous
                                        // value.
                                        var editmode = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Document.EditingMode");

                                        var editormode = CollectionEditorModeList.FirstOrDefault(s => s.Code == editmode);
                                        if (editormode != null)
                                        {
                                            CollectionEditorSelectedMode = editormode;
                                        }

                                        EditContent = new SELVIMEXCollectionBlockEditorView() { BindingContext = this };
                                        EditComponentTitle = "모아보기";
                                        EditComponentDescription = "모아보기를 편집합니다.";
                                        EditComponentIcon = "collection_64.png";
                                        break;
                                    }


                                case "BlockSection":
                                    {
                                        switch (_selectedbookitemviewmodel.Kind)
                                        {
                                            // The video block keeps its caption, description,
                                            // autoplay flag, view chips and stored video blob.
                                            // Unlike the cover-image blocks, it loads no cover.
                                            case "Video":
                                                {
                                                    CurrentState = "SelviMexComponentEditor";
                                                    CurrentEditingKind = MediaEditingKind.Video;
                                                    TitleText = block_captiontext;
                                                    DescriptionText = abstract_text;
                                                    var autoplay = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "MediaOption.AutoPlay");
                                                    // Only the exact text "True" turns autoplay on.
                                                    // "true", "1" or a missing value all give false,
                                                    // because string == is an ordinal, case-sensitive
                                                    // comparison.
                                                    IsVideoAutoPlayMode = (autoplay == "True") ? true : false;

                                                    var viewtype = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.ViewType");
                                                    var viewmode = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.ViewMode");
                                                    SelectedCommonChipViewModel = ViewModeList.FirstOrDefault(s => s.Key == viewmode);
                                                    if (SelectedCommonChipViewModel == null)
                                                    {
                                                        SelectedCommonChipViewModel = ViewModeList[0];
                                                    }

                                                    // The view type is looked up in ViewTypeList here,
                                                    // not in CollectionTypeList as in the collection
                                                    // branch, with the same fallback to the first entry.
                                                    SelectedViewTypeChipViewModel = ViewTypeList.FirstOrDefault(s => s.Key == viewtype);
                                                    if (SelectedViewTypeChipViewModel == null)
                                                    {
                                                        SelectedViewTypeChipViewModel = ViewTypeList[0];
                                                    }


                                                    var video_source = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.Source");
                                                    // With no stored source, VideoSource is left
                                                    // unchanged. Otherwise GetServiceSasUriForBlob runs
                                                    // on a thread-pool thread through Task.Run, so the
                                                    // UI thread is not held while the URI is built. Its
                                                    // absolute form becomes the player source, so the
                                                    // stored video plays from the blob container and is
                                                    // not copied to a local file first.
                                                    if (!string.IsNullOrEmpty(video_source))
                                                    {
                                                        var path = await Task.Run(() =>
                                                        {
                                                           return ObroLixServiceManager.Instance.GetServiceSasUriForBlob(video_source, ObroLixServiceManager.SelviMexDataContainer).AbsoluteUri;
                                                        });

                                                        VideoSource = path;
                                                    }
                               
                                                    EditContent = new SELVIMEXVideoBlockEditorView() { BindingContext = this };
                                                    EditComponentTitle = "비디오";
                                                    EditComponentDescription = "비디오를 편집합니다.";
                                                    EditComponentIcon = "video_96.png";
                                                    break;
                                                }

                                            // The webpage block keeps its address in Block.Source,
                                            // the same key the video, YouTube and PDF blocks use
                                            // for their media. Its preview image comes from
                                            // Block.CoverImage and is loaded only when a name is
                                            // stored.
                                            case "Webpage":
                                                {
                                                    CurrentState = "SelviMexComponentEditor";
                                                    CurrentEditingKind = MediaEditingKind.Webpage;
                                                    TitleText = block_captiontext;
                                                    DescriptionText = abstract_text;
                                                    _coverImageFile = block_image;
                                                    var url = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.Source");

                                                    Url = url;
                                                    if (!string.IsNullOrEmpty(_coverImageFile))
                                                    {
                                                        CoverImage = await DravaRen.Helpers.SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, block_image);
                                                    }

                                                    EditContent = new SELVIMEXWebpageBlockEditorView() { BindingContext = this };
                                                    EditComponentTitle = "웹페이지";
                                                    EditComponentDescription = "웹페이지를 편집합니다.";
                                                    EditComponentIcon = "website_48.png";
                                                    break;
                                                }

                                            case "HTMLText":
                                                {
                                                    CurrentState = "SelviMexComponentEditor";
                                                    CurrentEditingKind = MediaEditingKind.HtmlText;
                                                    // The HTML block keeps its markup in Block.Source
                                                    // and loads it into HTMLContentText unchanged. No
                                                    // title, description or cover is read for this kind.
                                                    var htmltext = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.Source");
                                                    HTMLContentText = htmltext;
                                                    EditContent = new SELVIMEXHTMLBlockEditorView() { BindingContext = this };
                                                    EditComponentTitle = "HTML 문장";
                                                    EditComponentDescription = "HTML 문장을 편집합니다.";
                                                    EditComponentIcon = "text_100.png";
                                                    break;
                                                }

                                            case "Text":
                                                {
                                                    CurrentState = "SelviMexComponentEditor";
                                                    CurrentEditingKind = MediaEditingKind.Text;
                                                    // The text block uses its own keys:
                                                    // Block.Text.Title, Block.Text.Tag, and format keys
                                                    // named Color, Size, Weight and Style. The header
                                                    // and decorator blocks read TextColor, FontSize and
                                                    // FontAttributes instead, so values saved for one
                                                    // kind are not picked up by the other. The size
                                                    // defaults to 12 when none is stored.
                                                    var text_text = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.Text.Title");
                                                    var tag_text = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.Text.Tag");
                                                    var textcolor = DravaRen.Data.DataItemHelper.GetColor(_selectedbookitemviewmodel.Data, "Block.Text.Format.Color");
                                                    var fontsize = DravaRen.Data.DataItemHelper.GetInt(_selectedbookitemviewmodel.Data, "Block.Text.Format.Size", 12);
                                                    var fontattributs = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.Text.Format.Weight");
                                                    var fontstyle = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.Text.Format.Style");
                                                    var decoration = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.Text.Format.Decoration");
                                                    // Formatting for this kind lives on a fresh
                                                    // CurrentFormattedText built around the body text.
                                                    // The header and decorator branches use this view
                                                    // model's own TextColor and FontAttributes instead.
                                                    CurrentFormattedText = new TextFormatViewModel() { ContentText = block_text };

                                                    CurrentFormattedText.TextColor = textcolor;
                                                    CurrentFormattedText.TextFontSize = fontsize;
                                                    CurrentFormattedText.TitleText = text_text;
                                                    // The title and tag sections are switched on only
                                                    // when they have text. An item without a stored
                                                    // title therefore opens with EnableTitleText false
                                                    // even if the title was once switched on.
                                                    CurrentFormattedText.EnableTitleText = !string.IsNullOrEmpty(text_text);
                                                    CurrentFormattedText.EnableTagText = !string.IsNullOrEmpty(tag_text);
                                                    CurrentFormattedText.TagText = tag_text;

                                                    // Weight and style combine, because the second line
                                                    // ORs Italic into the result of the first. For
                                                    // example, Weight "Bold" with Style "Italic" gives
                                                    // Bold | Italic, and Weight "Normal" with Style
                                                    // "Italic" gives Italic alone. Anything other than
                                                    // the exact words gives None.
                                                    CurrentFormattedText.FontAttributes = (fontattributs == "Bold") ? FontAttributes.Bold : FontAttributes.None;
                                                    CurrentFormattedText.FontAttributes |= (fontstyle == "Italic") ? FontAttributes.Italic : FontAttributes.None;
                                                    CurrentFormattedText.TextDecorations = (decoration == "Underline") ? TextDecorations.Underline : TextDecorations.None;

                                                    // The toggle flags are derived from the final
                                                    // attribute values, so they show the outcome of the
                                                    // assignments above. Setting the bold flag recomputes
                                                    // FontAttributes, so the values are read first.
                                                    var fontattributes = CurrentFormattedText.FontAttributes;
                                                    CurrentFormattedText.EnableBoldText = fontattributes.HasFlag(FontAttributes.Bold);
                                                    CurrentFormattedText.EnableItalicText = fontattributes.HasFlag(FontAttributes.Italic);
                                                    CurrentFormattedText.EnableUnderlineText = (CurrentFormattedText.TextDecorations == TextDecorations.Underline);

                                                    EditContent = new SELVIMEXTextBlockEditorView() { BindingContext = this };
                                                    EditComponentTitle = "문장";
                                                    EditComponentDescription = "문장을 편집합니다.";
                                                    EditComponentIcon = "text_100.png";
                                                    break;
                                                }

                                            case "HeaderText":
                                                {
                                                    CurrentState = "SelviMexComponentEditor";
                                                    CurrentEditingKind = MediaEditingKind.HeaderText;
                                                    // The header block stores its text directly in
                                                    // Block.Text. It uses this view model's own
                                                    // ContentText and format fields, not a
                                                    // TextFormatViewModel.
                                                    var text = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.Text");
                                                    ContentText = text;

                                                    var textcolor = DravaRen.Data.DataItemHelper.GetColor(_selectedbookitemviewmodel.Data, "Block.Text.Format.TextColor");
                                                    // Header text defaults to size 24 when no size is
                                                    // stored, twice the default used by the text and
                                                    // decorator blocks.
                                                    var fontsize = DravaRen.Data.DataItemHelper.GetInt(_selectedbookitemviewmodel.Data, "Block.Text.Format.FontSize", 24);
                                                    var fontattributs = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.Text.Format.FontAttributes");
                                                    var decoration = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.Text.Format.Decoration");
                                                    var textalignment = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.Text.Format.TextAlignment");
                                                    // Each known alignment name sets both TextAlignment
                                                    // and the matching image in TextAlighnIcon. A
                                                    // missing or unknown value matches no case, so both
                                                    // keep their previous values.
                                                    switch (textalignment)
                                                    {
                                                        case "Start":
                                                            {
                                                                TextAlignment = TextAlignment.Start;
                                                                this.TextAlighnIcon = "alignleft_96.png";
                                                                break;
                                                            }

                                                        case "Center":
                                                            {
                                                                TextAlignment = TextAlignment.Center;
                                                                this.TextAlighnIcon = "aligncenter_96.png";
                                                                break;
                                                            }

                                                        case "End":
                                                            {
                                                                TextAlignment = TextAlignment.End;
                                                                this.TextAlighnIcon = "alignright_96.png";
                                                                break;
                                                            }
                                                        case "Justify":
                                                            {
                                                                TextAlignment = TextAlignment.Justify;
                                                                this.TextAlighnIcon = "alignjustify_96.png";
                                                                break;
                                                            }
                                                    }


                                                    this.TextColor = textcolor;
                                                    this.TextFontSize = fontsize;
                                                    // A header with no stored weight is treated as bold,
                                                    // so a header saved without a weight opens bold.
                                                    if (string.IsNullOrEmpty(fontattributs))
                                                    {
                                                        fontattributs = "Bold";
                                                    }
                                                    // Unlike the text block, bold and italic are
                                                    // exclusive here. "Bold" gives Bold, "Italic" gives
                                                    // Italic, and any other stored word, such as
                                                    // "Normal", gives None. A single stored string
                                                    // cannot express both at once.
                                                    FontAttributes = (fontattributs == "Bold") ? FontAttributes.Bold : (fontattributs == "Italic") ? FontAttributes.Italic : FontAttributes.None;
                                                    TextDecorations = (decoration == "Underline") ? TextDecorations.Underline : TextDecorations.None;

                                                    // The toggle flags test equality with a single
                                                    // value, matching the exclusive choice above, so at
                                                    // most one of bold and italic is switched on.
                                                    EnableBoldText = (FontAttributes == FontAttributes.Bold);
                                                    EnableItalicText = (FontAttributes == FontAttributes.Italic);
                                                    EnableUnderlineText = (TextDecorations == TextDecorations.Underline);


                                                    EditContent = new SELVIMEXHeaderBlockEditorView() { BindingContext = this };
                                                    EditComponentTitle = "문장제목";
                                                    EditComponentDescription = "문장제목를 편집합니다.";
                                                    EditComponentIcon = "header_48.png";

                                                    break;
                                                }


                                            case "ImageList":
                                                {
                                                    CurrentState = "SelviMexComponentEditor";
                                                    CurrentEditingKind = MediaEditingKind.Images;
                                                    TitleText = block_captiontext;
                                                    DescriptionText = abstract_text;
                                                    
                                                    // The image block gets a fresh collection editor on
                                                    // each load. It allows up to 20 selected images and
                                                    // asks for a title and abstract per image. Its list
                                                    // starts empty and is filled from the child items
                                                    // below.
                                                    CurrentImageCollectionEditor = new ImageCollectionEditingViewModel()
                                                    {
                                                        DefaultBlobContainer = ObroLixServiceManager.SelviMexDataContainer,
                                                        HasTitleAndAbstractInput = true,
                                                        ImageSelectionCount = 20,
                                                        ImageEditCollectionDataList = new List<ImageEditCollectionData>()
                                                    };

                                                    // View type and mode use the same first-entry
                                                    // fallback as the video block.
                                                    var viewtype = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.ViewType");
                                                    var viewmode = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.ViewMode");
                                                    SelectedCommonChipViewModel = ViewModeList.FirstOrDefault(s => s.Key == viewmode);
                                                    if (SelectedCommonChipViewModel == null)
                                                    {
                                                        SelectedCommonChipViewModel = ViewModeList[0];
                                                    }
                                                    SelectedViewTypeChipViewModel = ViewTypeList.FirstOrDefault(s => s.Key == viewtype);
                                                    if (SelectedViewTypeChipViewModel == null)
                                                    {
                                                        SelectedViewTypeChipViewModel = ViewTypeList[0];
                                                    }

                                                    // Every child item is treated as a remote image
                                                    // stored in the book container. The title is read from
                                                    // "Block.CaptionText", the description from "Abstract.Text".
                                                    foreach (var item in _selectedbookitemviewmodel.Data.Items)
                                                    {
                                                        var img_file = DravaRen.Data.DataItemHelper.GetString(item, $"Block.Source");
                                                        var decs_text = DravaRen.Data.DataItemHelper.GetString(item, $"Abstract.Text");

                                                        var capt_text = DravaRen.Data.DataItemHelper.GetString(item, $"Block.CaptionText");
                                                        // Each child becomes an entry marked Action "View"
                                                        // and location "Remote", the markers for an image
                                                        // that already exists in the container and is
                                                        // unchanged. The child's own Guid is kept, and the
                                                        // DataItem is attached as Data, so the entry stays
                                                        // tied to the stored child.
                                                        ImageEditCollectionData image_edit = new ImageEditCollectionData()
                                                        {
                                                            Guid = item.Guid,
                                                            BlobContainer = ObroLixServiceManager.SelviMexDataContainer,
                                                            Action = "View",
                                                            Localtion = "Remote",
                                                            File = img_file,
                                                            ContentType = "Image",
                                                            TitleText = capt_text,
                                                            DescriptionText = decs_text,
                                                            Data = item
                                                        };
                                                        CurrentImageCollectionEditor.ImageEditCollectionDataList.Add(image_edit);
                                                    }

                                                    EditContent = new SELVIMEXImageBlockEditorView() { BindingContext = this };
                                                    EditComponentTitle = "이미지";
                                                    EditComponentDescription = "이미지(들)를 편집합니다.";
                                                    EditComponentIcon = "editimage_80.png";
                                                    break;
                                                }

                                            case "FileContainer":
                                                {
                                                    CurrentState = "SelviMexComponentEditor";
                                                    CurrentEditingKind = MediaEditingKind.FileContainer;
                                                    TitleText = block_captiontext;
                                                    DescriptionText = abstract_text;
                                                    // Two lists are prepared. FileInfoListOperation
                                                    // collects each file entry read below, and a new,
                                                    // empty FileInfoList is created beside it.
                                                    // UpdateFileList is called only after the loop has
                                                    // finished filling the operation list.
                                                    FileInfoListOperation = new List<FileEditInfo>();
                                                    FileInfoList = new ObservableCollection<FileEditInfo>();

                                                    foreach (var item in _selectedbookitemviewmodel.Data.Items)
                                                    {
                                                        // Only children named "FileListItem" become file
                                                        // entries; any other child of the block is skipped.
                                                        if (item.Name == "FileListItem")
                                                        {
                                                            // Entries read from storage start with Status "View"
                                                            // and FileLocation "Remote". The file name and blob
                                                            // come straight from the child's properties. The
                                                            // stored size string is parsed as a long and turned
                                                            // into display text by ByteSize; a missing or
                                                            // non-numeric size makes long.Parse throw, which
                                                            // ends the load at that child.
                                                            FileEditInfo fileinfo = new FileEditInfo()
                                                            {
                                                                Status = "View",
                                                                FileIcon = "file_48.png",
                                                                FileName = item.Properties.Get("File.FileName") as string,
                                                                Blob = item.Properties.Get("File.FileSource") as string,
                                                                FileLocation = "Remote",
                                                                FileSize = DravaRen.Helpers.FileSizeFormat.ByteSize(long.Parse(item.Properties.Get("File.FileSize") as string)),
                                                                CurrentDataItem = item
                                                            };
                                                            FileInfoListOperation.Add(fileinfo);
                                                        }
                                                    }

                                                    UpdateFileList();
                                                    EditContent = new SELVIMEXFileContainerBlockEditorView() { BindingContext = this };
                                                    EditComponentTitle = "파일목록";
                                                    EditComponentDescription = "파일목록을 편집합니다.";
                                                    EditComponentIcon = "save_60.png";
                                                    break;
                                                }

                                            // Both spellings of the kind are accepted, so items
                                            // stored under either string open the YouTube editor.
                                            case "YoutubeVideo":
                                            case "YouttubeVideo":
                                                {
                                                    CurrentState = "SelviMexComponentEditor";
                                                    CurrentEditingKind = MediaEditingKind.YoutubeVideo;
                                                    TitleText = block_captiontext;
                                                    DescriptionText = abstract_text;
                                                    _coverImageFile = block_image;
                                                    // The YouTube block keeps the video address in
                                                    // Block.Source and its thumbnail in
                                                    // Block.CoverImage. The thumbnail is loaded only
                                                    // when a name is stored.
                                                    var url = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.Source");

                                                    Url = url;
                                                    if (!string.IsNullOrEmpty(_coverImageFile))
                                                    {
                                                        CoverImage = await DravaRen.Helpers.SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, block_image);
                                                    }
                                                    EditContent = new SELVIMEXYoutubeBlockEditorView() { BindingContext = this };
                                                    EditComponentTitle = "유트브 비디오";
                                                    EditComponentDescription = "유트브 비디오를 편집합니다.";
                                                    EditComponentIcon = "youtube_48.png";
                                                    break;
                                                }

                                            case "PDFDocument":
                                                {
                                                    CurrentState = "SelviMexComponentEditor";
                                                    CurrentEditingKind = MediaEditingKind.PDFDocument;
                                                    TitleText = block_captiontext;
                                                    DescriptionText = abstract_text;
                                                    _coverImageFile = block_image;
                                                    // For a PDF, Url is set to the stored blob name, not
                                                    // to a web address. When a name is present, the blob
                                                    // URI is requested. If one comes back,
                                                    // SetPdfDocumentStream is awaited with its absolute
                                                    // form, so the document loads before the editor view
                                                    // is created. The URI is also written to the trace
                                                    // output.
                                                    var pdf_file = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.Source");

                                                    Url = pdf_file;
                                                    if (!string.IsNullOrEmpty(_coverImageFile))
                                                    {
                                                        CoverImage = await DravaRen.Helpers.SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, block_image);
                                                    }

                                                    if (!string.IsNullOrEmpty(pdf_file))
                                                    {
                                                        System.Uri uri = ObroLixServiceManager.Instance.GetServiceSasUriForBlob(pdf_file, ObroLixServiceManager.SelviMexDataContainer);
                                                        if (uri != null)
                                                        {
                                                            await this.SetPdfDocumentStream(uri.AbsoluteUri);
                                                            System.Diagnostics.Trace.WriteLine($"AbsoluteUri = {uri.AbsoluteUri}");

                                                            uri = null;
                                                        }
                                                    }


                                                    EditContent = new SELVIMEXPDFBlockEditorView() { BindingContext = this };
                                                    EditComponentTitle = "PDF 파일";
                                                    EditComponentDescription = "PDF 파일를 편집합니다.";
                                                    EditComponentIcon = "pdf_100.png";

                                                    break;
                                                }

                                            case "Decorator":
                                                {
                                                    CurrentState = "SelviMexComponentEditor";
                                                    CurrentEditingKind = MediaEditingKind.Decorator;

                                                    // The decorator block stores a line text, a line
                                                    // width and a line colour under its own
                                                    // Block.Decorator keys. The width defaults to 1.
                                                    DecoLineText = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.DecoratorText");
                                                    int dleWidth = DravaRen.Data.DataItemHelper.GetInt(_selectedbookitemviewmodel.Data, "Block.DecoratorLineWidth", 1);
                                                    Color dleColor = DravaRen.Data.DataItemHelper.GetColor(_selectedbookitemviewmodel.Data, "Block.DecoratorLineColor");
                                                    this.DecoLineColor = dleColor;
                                                    this.DecoLineWidth = dleWidth;


                                                    // Its text format uses the same key names as the
                                                    // header block, with a default size of 12. There is
                                                    // no bold default here, so a missing weight gives
                                                    // None, and "Bold" and "Italic" are exclusive as in
                                                    // the header branch.
                                                    Color textcolor = DravaRen.Data.DataItemHelper.GetColor(_selectedbookitemviewmodel.Data, "Block.Text.Format.TextColor");
                                                    int fontsize = DravaRen.Data.DataItemHelper.GetInt(_selectedbookitemviewmodel.Data, "Block.Text.Format.FontSize", 12);
                                                    var attr = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.Text.Format.FontAttributes");
                                                    var decoration = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.Text.Format.Decoration");
                                                    this.TextColor = textcolor;
                                                    this.TextFontSize = fontsize;
                                                    FontAttributes = (attr == "Bold") ? FontAttributes.Bold : (attr == "Italic") ? FontAttributes.Italic : FontAttributes.None;
                                                    TextDecorations = (decoration == "Underline") ? TextDecorations.Underline : TextDecorations.None;

                                                    EnableBoldText = (FontAttributes == FontAttributes.Bold);
                                                    EnableItalicText = (FontAttributes == FontAttributes.Italic);
                                                    EnableUnderlineText = (TextDecorations == TextDecorations.Underline);


                                                    EditContent = new SELVIMEXDecoratorBlockEditorView() { BindingContext = this };
                                                    EditComponentTitle = "꾸미기";
                                                    EditComponentDescription = "꾸미기를 편집합니다.";
                                                    EditComponentIcon = "edit_text_50.png";
                                                    break;
                                                }

                                            case "MapContainer":
                                                {
                                                    CurrentState = "SelviMexComponentEditor";
                                                    CurrentEditingKind = MediaEditingKind.MapContainer;
                                                    TitleText = block_captiontext;
                                                    DescriptionText = abstract_text;
                                                    // The coordinates are stored as two strings, and
                                                    // both must be present for a location to be
                                                    // restored. Block.MapGPSX is passed as the latitude
                                                    // and Block.MapGPSY as the longitude. double.Parse
                                                    // reads them with the current culture and throws on
                                                    // text it cannot read.
                                                    var gpsx = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.MapGPSX");
                                                    var gpsy = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.MapGPSY");
                                                    CurrentAddress = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.MapAddress");

                                                    // The map view is assigned to EditContent before the
                                                    // location message below is sent, so the view
                                                    // already exists when SetCurrentLocation goes out.
                                                    EditContent = new SELVIMEXMapBlockEditorView() { BindingContext = this };
                                                    EditComponentTitle = "주소정보";
                                                    EditComponentDescription = "주소정보를 편집합니다.";
                                                    EditComponentIcon = "permission_location_100.png";

                                                    if (!string.IsNullOrEmpty(gpsx) && !string.IsNullOrEmpty(gpsy))
                                                    {
                                                        LastLocation = new Microsoft.Maui.Devices.Sensors.Location(double.Parse(gpsx), double.Parse(gpsy));

                                                        // LastLocation holds the restored point, and the
                                                        // SetCurrentLocation message asks the recipient
                                                        // registered under this instance's token to act on
                                                        // it. The token is this view model's hash code as a
                                                        // string. Each Send in this method uses the same
                                                        // token, so only a recipient registered with it
                                                        // receives these messages.
                                                        WeakReferenceMessenger.Default.Send<ViewActionMessage, string>(new ViewActionMessage(new CommandParamData() { CommandParam = "SetCurrentLocation" }), this.GetHashCode().ToString() ?? "");
                                                    }
                                                    break;
                                                }

                                            case "SelviMexLink":
                                                {
                                                    CurrentState = "SelviMexComponentEditor";
                                                    CurrentEditingKind = MediaEditingKind.SelviMexLink;

                                                    // The linked book is looked up in the table by
                                                    // MicroDocumentGuid. When none matches,
                                                    // CurrentSelviMexCoverViewModel is left as it was.
                                                    // When one matches, a new cover view model is built
                                                    // from the entity and its LoadedCommand is executed
                                                    // at once, so it runs its own load step.
                                                    string linkguid = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.LinkDocContentGuid");
                                                    string linkitemguid = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.LinkDocContentItemGuid");

                                                    SelviMexDataEntity entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.MicroDocumentGuid == linkguid);
                                                    if (entity != null)
                                                    {
                                                        CurrentSelviMexCoverViewModel = new SelviMexCoverViewModel(entity) { Entity = entity };
                                                        this.CurrentSelviMexCoverViewModel.LoadedCommand.Execute(null);
                                                    }

                                                    EditContent = new SELVIMEXLinkBlockEditorView() { BindingContext = this };
                                                    EditComponentTitle = "PELTAVIA Book 링크";
                                                    EditComponentDescription = "PELTAVIA Book 링크를 편집합니다.";
                                                    EditComponentIcon = "linkedit_96.png";
                                                    break;
                                                }


                                            // Unlike the other block kinds, the social feed branch
                                            // sets no CurrentState and no EditContent. It fills
                                            // the title, the body text and
                                            // PELTAVIASocialFeedDataItemList from the item and its
                                            // children.
                                            case "SocialFeedData":
                                                {
                                                    this.CurrentEditingKind = MediaEditingKind.SocialFeedData;
                                                    this.TitleText = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.TitleText");
                                                    this.ContentText = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.Text");

                                                    // The list is cleared first so that it holds only
                                                    // this item's children.
                                                    this.PELTAVIASocialFeedDataItemList.Clear();

                                                    // The first chip is only a starting value; the
                                                    // post-mode switch below replaces it for each child.
                                                    // With no children, the first chip stays selected.
                                                    this.SelectedCommonChipViewModel = ViewModeList[0];
                                                    var post_mode = DravaRen.Data.DataItemHelper.GetString(_selectedbookitemviewmodel.Data, "Block.PostViewMode");

                                                    // Children are walked with an explicit enumerator,
                                                    // and each becomes a
                                                    // PELTAVIASocialFeedDataItemViewModel. Caption, date
                                                    // and place come from the Media keys, and kind,
                                                    // source and cover come from the SocialFeedData
                                                    // keys. The kind and link keys are the same ones the
                                                    // add branches below write.
                                                    var s_fcd_items = _selectedbookitemviewmodel.Data.Items.GetEnumerator();
                                                    while (s_fcd_items.MoveNext())
                                                    {
                                                        var item = s_fcd_items.Current;
                                                        var cover_title = DravaRen.Data.DataItemHelper.GetString(item, "Media.Caption");
                                                        var media_datetime = DravaRen.Data.DataItemHelper.GetString(item, "Media.Date");
                                                        var media_place = DravaRen.Data.DataItemHelper.GetString(item, "Media.Place");

                                                        var field_ImageFile = DravaRen.Data.DataItemHelper.GetString(item, $"SocialFeedData.CoverImage");
                                                        // Loaded children are marked Status "None" and
                                                        // Location "Remote", unlike the "Add" and "Local"
                                                        // given to entries created in this session. Each
                                                        // gets MenuCommand so its menu actions run this view
                                                        // model's command.
                                                        PELTAVIASocialFeedDataItemViewModel vm = new PELTAVIASocialFeedDataItemViewModel(item);
                                                        vm.Command = this.MenuCommand;
                                                        vm.Status = "None";
                                                        vm.Kind = DravaRen.Data.DataItemHelper.GetString(item, $"SocialFeedData.Kind");
                                                        vm.Location = "Remote";
                                                        vm.FilePath = DravaRen.Data.DataItemHelper.GetString(item, $"SocialFeedData.Source");
                                                        // The cover is fetched from the story container with
                                                        // "coverimage" as the extra argument. For ObroLix
                                                        // entries it is fetched again further down, from the
                                                        // linked entity.
                                                        vm.Coverimage = await DravaRen.Helpers.SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, field_ImageFile, "coverimage");

                                                        vm.TitleText = cover_title;
                                                        vm.MediaDate = media_datetime;
                                                        vm.MediaPlace = media_place;
                                                        vm.ObroLixKind = DravaRen.Data.DataItemHelper.GetString(item, $"SocialFeedData.ObroLixKind");
                                                        vm.ObroLixGuid = DravaRen.Data.DataItemHelper.GetString(item, $"SocialFeedData.ObroLixGuid");


                                                        // The same stored post mode is applied to each
                                                        // child, setting its AspectRatio and, each time, the
                                                        // shared _feedItemViewMode and chip. For example,
                                                        // "ViewMode43Chip" gives an aspect ratio of 3.0 /
                                                        // 4.0 = 0.75 and mode "4:3", and "ViewMode21Chip"
                                                        // gives 2.0 and "2:1". A missing or unknown mode
                                                        // falls to the default case, which gives 4.0 / 5.0 =
                                                        // 0.8 and "4:5".
                                                        switch (post_mode)
                                                        {
                                                            case "ViewMode1Chip":
                                                                {
                                                                    vm.AspectRatio = 1.0;
                                                                    this._feedItemViewMode = "1:1";
                                                                    this.SelectedCommonChipViewModel = ViewModeList[1];
                                                                    break;
                                                                }

                                                            case "ViewMode43Chip":
                                                                {
                                                                    vm.AspectRatio = 3.0 / 4.0;
                                                                    this._feedItemViewMode = "4:3";
                                                                    this.SelectedCommonChipViewModel = ViewModeList[2];
                                                                    break;
                                                                }

                                                            case "ViewMode21Chip":
                                                                {
                                                                    vm.AspectRatio = 2.0 / 1.0;
                                                                    this._feedItemViewMode = "2:1";
                                                                    this.SelectedCommonChipViewModel = ViewModeList[3];
                                                                    break;
                                                                }
                                                            case "ViewModeStoryModeChip":
                                                                {
                                                                    vm.AspectRatio = 9.0 / 16.0;
                                                                    this._feedItemViewMode = "ShortViewMode";
                                                                    this.SelectedCommonChipViewModel = ViewModeList[3];
                                                                    break;
                                                                }

                                                            case "ViewMode45Chip":
                                                            default:
                                                                {
                                                                    vm.AspectRatio = 4.0 / 5.0;
                                                                    this._feedItemViewMode = "4:5";
                                                                    this.SelectedCommonChipViewModel = ViewModeList[0];
                                                                    break;
                                                                }
                                                        }

                                                        // UpdateSoicalMediaViewPosting is called after
                                                        // AspectRatio is set but before the kind-specific
                                                        // overrides below. It therefore sees the ratio and
                                                        // the Media caption, not the linked entity's title
                                                        // or the page title.
                                                        this.UpdateSoicalMediaViewPosting(vm);

                                                        // WebUrl children replace the caption with the
                                                        // stored page title, description and address.
                                                        // ObroLix children reload their linked item by
                                                        // RowKey. Any other kind, such as Image or Video,
                                                        // keeps the Media values read above.
                                                        switch (vm.Kind)
                                                        {
                                                            case "WebUrl":
                                                                {

                                                                    vm.TitleText = DravaRen.Data.DataItemHelper.GetString(item, "SocialFeedData.UrlTitle");
                                                                    vm.DescriptionText = DravaRen.Data.DataItemHelper.GetString(item, "SocialFeedData.UrlDescription");
                                                                    vm.UrlText = DravaRen.Data.DataItemHelper.GetString(item, "SocialFeedData.Url");
                                                                    break;
                                                                }

                                                            case "ObroLix":
                                                                {
                                                                    vm.ObroLixKind = DravaRen.Data.DataItemHelper.GetString(item, $"SocialFeedData.ObroLixKind");
                                                                    vm.ObroLixGuid = DravaRen.Data.DataItemHelper.GetString(item, $"SocialFeedData.ObroLixGuid");


                                                                    switch (vm.ObroLixKind)
                                                                    {
                                                                        case "SelviMex":
                                                                            {
                                                                                // A linked story is looked up by RowKey in the story
                                                                                // table. When found, it replaces the cover, title
                                                                                // and description, shows its creation time formatted
                                                                                // as UTC, and loads the owner's image and name by
                                                                                // PartitionKey. When missing, the child keeps the
                                                                                // values read from its own keys.
                                                                                var bentity  = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == vm.ObroLixGuid);
                                                                                SelviMexDataEntity entity = bentity;
                                                                                if (entity != null)
                                                                                {

                                                                                    vm.Coverimage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, entity.CoverImage, "coverimage");
                                                                                    vm.TitleText = entity.TitleText;
                                                                                    vm.DescriptionText = entity.AbstractText;
                                                                                    vm.MediaDate = DravaRen.Helpers.DateTimeFormat.EasyFormat(entity.DocumentCreationTimeStamp, DateTimeKind.Utc);

                                                                                    vm.UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(entity.PartitionKey);
                                                                                    vm.UserName = await SCUtility.Instance.GetUserNameByGuidAsync(entity.PartitionKey);
                                                                                }

                                                                                break;
                                                                            }

                                                                        case "ObroLix":
                                                                            {
                                                                                // A linked ObroLix item follows the same pattern but
                                                                                // reads its own table and container, using Title,
                                                                                // Description and RegitserationTimeStamp in place of
                                                                                // the story fields.
                                                                                var bentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == vm.ObroLixGuid);
                                                                                ObroLixDataEntity entity = bentity;
                                                                                if (entity != null)
                                                                                {
                                                                                    vm.Coverimage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, entity.CoverImage, "coverimage");

                                                                                    vm.TitleText = entity.Title;
                                                                                    vm.DescriptionText = entity.Description;
                                                                                    vm.MediaDate = DravaRen.Helpers.DateTimeFormat.EasyFormat(entity.RegitserationTimeStamp, DateTimeKind.Utc);

                                                                                    vm.UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(entity.PartitionKey);
                                                                                    vm.UserName = await SCUtility.Instance.GetUserNameByGuidAsync(entity.PartitionKey);
                                                                                }

                                                                                break;
                                                                            }
                                                                    }

                                                                    break;
                                                                }
                                                        }


                                                        // Each child is added only after all of its awaited
                                                        // lookups have finished, so the list keeps the
                                                        // children's stored order even though each child
                                                        // waits on network calls.
                                                        this.PELTAVIASocialFeedDataItemList.Add(vm);

                                                        media_datetime = null;
                                                        media_place = null;
                                                        cover_title = null;
                                                    }

                                                    // The visible list is refreshed once, after all
                                                    // children are in, not once per child as in most add
                                                    // branches.
                                                    UpdatePELTAVIASocialFeedDataItemVisibleItemList();
                                                    post_mode = null;

                                                    break;
                                                }

                                            // Any other block kind loads nothing, leaving only the
                                            // edit-mode flags set above and no editor view.
                                            default:
                                                {

                                                    break;
                                                }
                                        }

                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            // In create mode, going back stays allowed and no item data is loaded.
                            CanGoBackEnable = true;
                        }

                        // Reached only when the load above completes; an exception thrown earlier
                        // leaves IsLoading as it was.
                        IsLoading = false;
                        break;
                    }

                case "EditTimeLineDate":
                    {
                        // Dispatch only queues OnEditTimeLineDate on the UI dispatcher. Navigate
                        // does not wait for it and finishes straight away.
                        Shell.Current.Dispatcher.Dispatch(OnEditTimeLineDate);
                        break;
                    }


                case "AddSocialSelviMexData":
                    {
                        {
                            // The selector page is created without a view model. The picked books
                            // are read back from the SelviMexSelectorViewModel resolved from the
                            // service provider after the popup closes.
                            SelviMexSelectorViewModel viewmodel = IPlatformApplication.Current.Services.GetService<SelviMexSelectorViewModel>();
                            RensaTix.Views.SelviMex.SelviMexItemSelector selector = new RensaTix.Views.SelviMex.SelviMexItemSelector();
                            var popupresult = await Shell.Current.ShowPopupAsync<bool>(selector);
                            // A pick counts only when the popup closed with a true result; tapping
                            // outside, or a false result, adds nothing.
                            if (!popupresult.WasDismissedByTappingOutsideOfPopup && popupresult.Result)
                            {
                                List<SelviMexCoverViewModel> list = viewmodel.SelectedList;
                                foreach (var item in list)
                                {
                                    // Each pick is re-read from the story table by RowKey and
                                    // skipped if it no longer exists. The new DataItem stores Kind
                                    // "ObroLix", ObroLixKind "SelviMex" and the RowKey under the
                                    // SocialFeedData keys that the "Opened" branch reads back, so
                                    // a saved entry reloads through its ObroLix case.
                                    var entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == item.Entity.RowKey);
                                    if (entity != null)
                                    {
                                        var _item = DravaRen.Helpers.AXIUIUtility.NewDataItem("SocialFeedDataItem");
                                        _item.Properties.Set<string>("SocialFeedData.Kind", "ObroLix");
                                        _item.Properties.Set<string>("SocialFeedData.ObroLixKind", "SelviMex");
                                        _item.Properties.Set<string>("SocialFeedData.ObroLixGuid",entity.RowKey);
                                        var _vm = new PELTAVIASocialFeedDataItemViewModel(_item);
                                        _vm.Command = this.MenuCommand;
                                        // The entry is marked Status "Add" and Location "Local",
                                        // which sets it apart from children loaded from storage.
                                        // It gets the book icon and kind label directly, which the
                                        // loading path does not set.
                                        _vm.Status = "Add";
                                        _vm.Kind = "ObroLix";
                                        _vm.Location = "Local";
                                        _vm.Coverimage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, entity.CoverImage, "coverimage");
                                        _vm.TitleText = entity.TitleText;
                                        _vm.DescriptionText = entity.AbstractText;
                                        _vm.UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(entity.PartitionKey);
                                        _vm.UserName = await SCUtility.Instance.GetUserNameByGuidAsync(entity.PartitionKey);
                                        _vm.MediaDate = DravaRen.Helpers.DateTimeFormat.EasyFormat(entity.DocumentCreationTimeStamp, DateTimeKind.Utc);

                                        _vm.IconImage = "book_w_100.png";
                                        _vm.KindText = "스토리북";
                                        _vm.ObroLixKind = "SelviMex";
                                        _vm.ObroLixGuid = entity.RowKey;
                                        this.UpdateSoicalMediaViewPosting(_vm);
 
                                        this.PELTAVIASocialFeedDataItemList.Add(_vm);
                                        // The visible list is refreshed after every added entry,
                                        // not once after the loop.
                                        this.UpdatePELTAVIASocialFeedDataItemVisibleItemList();
                                    }
                                }

                            }
                        }

                        break;
                    }

                case "AddSocialObroLixData":
                    {
                        // Here the selector is pushed as a modal page with its view model passed
                        // in, and ResultTask is awaited until the page completes it. A false
                        // result adds nothing.
                        ObroLixItemSelectorViewModel viewmodel = new ObroLixItemSelectorViewModel("All");
                        ObroLixItemSelector selector = new RensaTix.Views.ObroLix.ObroLixItemSelector(viewmodel);
                        await Shell.Current.Navigation.PushModalAsync(selector);
                        bool result1 = await selector.ResultTask;
                        if (result1)
                        {
                            // The picks are read through the page's BindingContext. Each is
                            // re-read from the ObroLix table and stored with ObroLixKind
                            // "ObroLix", and its cover comes from the ObroLix container, not the
                            // story container.
                            var source = (selector.BindingContext as ObroLixItemSelectorViewModel)?.SelectedList;
                            foreach(var item in source)
                            {
                                var entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == item.Entity.RowKey);
                                if (entity != null)
                                {
                                    var _item = DravaRen.Helpers.AXIUIUtility.NewDataItem("SocialFeedDataItem");
                                    _item.Properties.Set<string>("SocialFeedData.Kind", "ObroLix");
                                    _item.Properties.Set<string>("SocialFeedData.ObroLixKind", "ObroLix");
                                    _item.Properties.Set<string>("SocialFeedData.ObroLixGuid", entity.RowKey);
                                    var _vm = new PELTAVIASocialFeedDataItemViewModel(_item);
                                    _vm.Command = this.MenuCommand;
                                    _vm.Status = "Add";
                                    _vm.Kind = "ObroLix";
                                    _vm.Location = "Local";
                                    _vm.Coverimage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, entity.CoverImage, "coverimage");
                                    _vm.TitleText = entity.Title;
                                    _vm.DescriptionText = entity.Description;
                                    _vm.UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(entity.PartitionKey);
                                    _vm.UserName = await SCUtility.Instance.GetUserNameByGuidAsync(entity.PartitionKey);
                                    _vm.MediaDate = DravaRen.Helpers.DateTimeFormat.EasyFormat(entity.RegitserationTimeStamp, DateTimeKind.Utc);

                                    _vm.IconImage = "objet_c_94.png";
                                    _vm.KindText = "오브제";
                                    _vm.ObroLixKind = "ObroLix";
                                    _vm.ObroLixGuid = entity.RowKey;
                                    this.UpdateSoicalMediaViewPosting(_vm);

                                    this.PELTAVIASocialFeedDataItemList.Add(_vm);
                                    this.UpdatePELTAVIASocialFeedDataItemVisibleItemList();
                                }
                            }
                        }
                        break;
                    }
                case "AddSocialYoutubeData":
                    {
                        // Both add-link commands open the same URL editor and clear its title,
                        // description and address. IsYoutubeVideoEditMode is the only difference:
                        // true here and false for a webpage.
                        IsWebUrlEditMode = true;
                        IsYoutubeVideoEditMode = true;
                        TitleText = string.Empty;
                        DescriptionText = string.Empty;
                        Url = string.Empty;
                        break;
                    }
                case "AddSocialWebpageData":
                    {
                        IsWebUrlEditMode = true;
                        IsYoutubeVideoEditMode = false;
                        TitleText = string.Empty;
                        DescriptionText = string.Empty;
                        Url = string.Empty;

                        break;
                    }
                // Leaving the URL editor clears the preview, title and description, but Url and
                // _coverImageFile keep their values.
                case "ExitWeubUrlEditor":
                    {
                        IsWebUrlEditMode = false;
                        CoverImage = null;
                        TitleText = string.Empty;
                        DescriptionText = string.Empty;
                        break;
                    }
               case "AddWebUrlImage":
                    {

                        // Picks one photo with rotation off and metadata kept.
                        Microsoft.Maui.Media.MediaPickerOptions options = new MediaPickerOptions();
                        options.SelectionLimit = 1;
                        options.RotateImage = false;
                        options.PreserveMetaData = true;

                        var results = await Microsoft.Maui.Media.MediaPicker.PickPhotosAsync(options);
                        if (results != null)
                        {
                            if (results.Count() > 0)
                            {
                                List<string> urllist = new List<string>();
                                IsLoading = true;

                                // Each returned file is copied through
                                // ImageThumbnailHelper.LoadFileAsync. A result path that exists on
                                // disk becomes both _coverImageFile and the preview, so with
                                // several files the last valid one wins. IsLoading is raised only
                                // when at least one file came back.
                                foreach (var item in results)
                                {
                                    string result = await ImageThumbnailHelper.LoadFileAsync(item);
                                    if (!string.IsNullOrEmpty(result))
                                    {
                                        if (System.IO.File.Exists(result))
                                        {
                                            _coverImageFile = result;
                                            CoverImage = Microsoft.Maui.Controls.ImageSource.FromFile(result);
                                        }
                                    }
                                }
                                IsLoading = false;
                            }
                        }
                        break;
                    }


                case "QueryYoutubeInfo":
                    {
                        // Opens the YouTube search page modally and awaits its result. On a pick,
                        // the page is disposed, Url takes the video address and the page metadata
                        // is fetched as in "QueryWebInfo". A null result leaves Url unchanged and
                        // does not dispose the page. Any exception, including one from the search
                        // page, is shown as a toast.
                        try
                        {
                            var viewmodel = new YoutubeVideoSelectorViewModel();
                            YoutubeVideoSelector selector = new RensaTix.Views.SelviMexEditor.YoutubeVideoSelector(viewmodel);
                            await Shell.Current.Navigation.PushModalAsync(selector);
                            VideoSearchResult result = await selector.ResultTask;
                            if (result is not null)
                            {
                                selector.Dispose();
                                this.Url = result.Url;
                                if (!string.IsNullOrEmpty(this.Url))
                                {
                                    this.IsBusy = true;
                                    if (string.IsNullOrEmpty(this.Url))
                                    {
                                        DravaRen.Helpers.SystemMessageHelper.ToastMessage("URL을 입력해주세요.");
                                        this.IsBusy = false;
                                        return;
                                    }

                                    if (!this.Url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !this.Url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                                    {
                                        this.Url = "http://" + this.Url;
                                    }

                                    DravaRen.Helpers.WebInfoResult webinforesult = await DravaRen.Helpers.WebInfoUtility.Instance.GetWebInfo(this.Url);
                                    // On "OK", the title, description and downloaded preview file
                                    // are taken over, and the preview path is stored in
                                    // _coverImageFile. The three failure statuses show the
                                    // helper's own message, and any other status changes nothing.
                                    switch (webinforesult.Status)
                                    {
                                        case "OK":
                                            {
                                                this.TitleText = webinforesult.Title;
                                                this.DescriptionText = webinforesult.Description;
                                                this._coverImageFile = webinforesult.ImageFile;
                                                this.CoverImage = Microsoft.Maui.Controls.ImageSource.FromFile(webinforesult.ImageFile);
                                                DravaRen.Helpers.SystemMessageHelper.ToastMessage("웹사이트 정보를 성공적으로 읽어왔습니다.");
                                                break;
                                            }

                                        case "WebPageFail":
                                        case "Error":
                                        case "UrlError":
                                            {
                                                DravaRen.Helpers.SystemMessageHelper.ToastMessage(webinforesult.Result);
                                                break;
                                            }
                                    }

                                    this.IsBusy = false;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            DravaRen.Helpers.SystemMessageHelper.ToastMessage("오류가 발생했습니다. " + ex.Message);
                        }

                        break;
                    }
                case "QueryWebInfo":
                    {
                        // Fetches page metadata for the address typed into Url. An empty Url shows
                        // a toast and returns at once, which also skips the trace line at the end.
                        this.IsBusy = true;
                        if (string.IsNullOrEmpty(this.Url))
                        {
                            DravaRen.Helpers.SystemMessageHelper.ToastMessage("URL을 입력해주세요.");
                            this.IsBusy = false;
                            return;
                        }

                        if (!this.Url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !this.Url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                        {
                            this.Url = "http://" + this.Url;
                        }

                        DravaRen.Helpers.WebInfoResult webinforesult = await DravaRen.Helpers.WebInfoUtility.Instance.GetWebInfo(this.Url);
                        // The result is handled as in "QueryYoutubeInfo": "OK" takes over title,
                        // description and preview, and each failure status shows the helper's
                        // message. IsBusy is cleared after the switch whatever the status was.
                        switch (webinforesult.Status)
                        {
                            case "OK":
                                {
                                    this.TitleText = webinforesult.Title;
                                    this.DescriptionText = webinforesult.Description;
                                    this._coverImageFile = webinforesult.ImageFile;
                                    this.CoverImage = Microsoft.Maui.Controls.ImageSource.FromFile(webinforesult.ImageFile);
                                    DravaRen.Helpers.SystemMessageHelper.ToastMessage("웹사이트 정보를 성공적으로 읽어왔습니다.");
                                    break;
                                }

                            case "WebPageFail":
                                {
                                    DravaRen.Helpers.SystemMessageHelper.ToastMessage(webinforesult.Result);
                                    break;
                                }
                            case "Error":
                                {
                                    DravaRen.Helpers.SystemMessageHelper.ToastMessage(webinforesult.Result);
                                    break;
                                }

                            case "UrlError":
                                {
                                    DravaRen.Helpers.SystemMessageHelper.ToastMessage(webinforesult.Result);
                                    break;
                                }
                        }
                        this.IsBusy = false;

                        break;
                    }
                case "EditWebpage":
                    {
                        this.IsBusy = true;
                        // Same fetch as "QueryWebInfo", but without the empty check or the http
                        // prefix. On success it also records "CoverImage" in _updates. _updates is
                        // a list of changed parts, and the Contains check keeps each name in it at
                        // most once.
                        DravaRen.Helpers.WebInfoResult webinforesult = await DravaRen.Helpers.WebInfoUtility.Instance.GetWebInfo(this.Url);
                        switch (webinforesult.Status)
                        {
                            case "OK":
                                {
                                    this.TitleText = webinforesult.Title;
                                    this.DescriptionText = webinforesult.Description;
                                    this._coverImageFile = webinforesult.ImageFile;
                                    this.CoverImage = Microsoft.Maui.Controls.ImageSource.FromFile(webinforesult.ImageFile);
                                    if (!this._updates.Contains("CoverImage"))
                                    {
                                        this._updates.Add("CoverImage");
                                    }
                                    DravaRen.Helpers.SystemMessageHelper.ToastMessage("웹사이트 정보를 성공적으로 읽어왔습니다.");
                                    break;
                                }

                            case "WebPageFail":
                                {
                                    DravaRen.Helpers.SystemMessageHelper.ToastMessage(webinforesult.Result);
                                    break;
                                }
                            case "Error":
                                {
                                    DravaRen.Helpers.SystemMessageHelper.ToastMessage(webinforesult.Result);
                                    break;
                                }

                            case "UrlError":
                                {
                                    DravaRen.Helpers.SystemMessageHelper.ToastMessage(webinforesult.Result);
                                    break;
                                }


                        }
                        this.IsBusy = false;

                        break;
                    }
                case "ExitPage":
                    {
                        // The page is not left here; the ExitPage request goes to the recipient
                        // registered under this instance's token.
                        WeakReferenceMessenger.Default.Send<ViewActionMessage, string>(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString() ?? "");
                        break;
                    }

                case "Save":
                    {
                        // Saving is likewise requested through the messenger. This method does not
                        // write the item itself.
                        WeakReferenceMessenger.Default.Send<ViewActionMessage, string>(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString() ?? "");
                        break;
                    }

                case "SaveWebUrl":
                    {
                        // Closes the URL editor, then adds a WebUrl entry only when
                        // _coverImageFile names a file that exists on disk, so a link with no
                        // downloaded preview is not added. The list preview is a copy made by
                        // Utility.ResizeImageAsync with 1024 as its size argument, while FilePath
                        // keeps the full file. Unlike the other add paths,
                        // UpdateSoicalMediaViewPosting is not called for this entry.
                        IsWebUrlEditMode = false;
                        if (!string.IsNullOrEmpty(this._coverImageFile))
                        {
                            if (System.IO.File.Exists(this._coverImageFile))
                            {
                                DravaRen.Data.DataItem vm_item = DravaRen.Helpers.AXIUIUtility.NewDataItem("SocialFeedDataItem");
                                vm_item.Properties.Set<string>("SocialFeedData.Kind", "WebUrl");
                                var vm = new PELTAVIASocialFeedDataItemViewModel(vm_item);
                                vm.Command = this.MenuCommand;
                                vm.Status = "Add";
                                vm.Kind = "WebUrl";
                                vm.Location = "Local";
                                vm.FilePath = this._coverImageFile;

                                vm.Coverimage = await Utility.ResizeImageAsync(this._coverImageFile, 1024);
                                vm.TitleText = this.TitleText;
                                vm.DescriptionText = this.DescriptionText;
                                vm.UrlText = this.Url;

                                this.PELTAVIASocialFeedDataItemList.Add(vm);
                                this.UpdatePELTAVIASocialFeedDataItemVisibleItemList();
                            }
                        }
                        break;
                    }
                case "SelectMediaPlace":
                    {
                        // Reads the device position and reverse-geocodes it with "ko" as the
                        // language, keeping the formatted address of the first result typed
                        // "street_address". If no result has that type, ImagePlaceText becomes
                        // null. Exceptions from location or geocoding are swallowed, so IsLoading
                        // is cleared either way.
                        this.IsLoading = true;
                        try
                        {
                            var result = await Helpers.LocationService.GetCurrentLocationAsync();
                            if (result != null)
                            {
                                Geocode query = await Helpers.LocationService.GetGeocode(result.Latitude, result.Longitude, "ko");
                                string address = query.results.Where((GeocodeResults s) => s.types.Contains("street_address"))?.FirstOrDefault()?.formatted_address;

                                this.ImagePlaceText = address;
                            }
                        }
                        catch (Exception)
                        {


                        }
                        this.IsLoading = false;
                        break;
                    }

                case "SelectMediaDate":
                    {
                        // Only sets IsDatePickerOpen; no date is read or written here.
                        this.IsDatePickerOpen = true;
                        break;
                    }

                case "ExitImageEditor":
                    {
                        // Back works in two steps on the selected entry. With the info panel open
                        // it returns to the image edit view; otherwise it leaves image editing.
                        // With no entry selected, nothing changes.
                        var vm = this.PELTAVIASocialFeedDataItemList.Where((PELTAVIASocialFeedDataItemViewModel s) => s.IsSelected).FirstOrDefault();
                        if (vm != null)
                        {
                            if (this.IsImageInfoEditorVisible)
                            {
                                this.IsImageEditMode = true;
                                this.IsImageInfoEditorVisible = false;
                            }
                            else
                            {
                                this.IsImageEditMode = false;
                                this.IsImageInfoEditorVisible = false;
                            }
                        }
                        break;
                    }

                case "ExitVideoEditor":
                    {
                        // Same two-step back as for images. Both steps also clear IsVideoPlay,
                        // stop the media element if one is set and clear EditVideoSource, so the
                        // source must be set again when the editor reopens.
                        var vm = this.PELTAVIASocialFeedDataItemList.Where((PELTAVIASocialFeedDataItemViewModel s) => s.IsSelected).FirstOrDefault();
                        if (vm != null)
                        {
                            if (this.IsVideoInfoEditorVisible)
                            {
                                this.IsVideoEditMode = true;
                                this.IsVideoPlay = false;
                                this.IsVideoInfoEditorVisible = false;
    
                                this.CurrentMediaElement?.Stop();
                                this.EditVideoSource = null;
                            }
                            else
                            {
                                this.IsVideoEditMode = false;
                                this.IsVideoInfoEditorVisible = false;
                                this.IsVideoPlay = false;
                                this.CurrentMediaElement?.Stop();
                                this.EditVideoSource = null;
                            }
                            
                        }
                        break;
                    }

                case "NextImageEditor":
                    {
                        // Moves from the image edit view to the info panel. It copies the selected
                        // entry's caption, date and place into the shared editing fields that
                        // "SaveImage" later writes back.
                        PELTAVIASocialFeedDataItemViewModel vm = this.PELTAVIASocialFeedDataItemList.Where((PELTAVIASocialFeedDataItemViewModel s) => s.IsSelected).FirstOrDefault();
                        if (vm != null)
                        {
                            this.IsImageInfoEditorVisible = true;
                            this.CaptionText = vm.TitleText;
                            this.ImageDateText = vm.MediaDate;
                            this.ImagePlaceText = vm.MediaPlace;
                            // When no date is stored, it is taken from the photo's EXIF original
                            // time, but only if FilePath names a file on disk. With no EXIF
                            // sub-IFD directory, or no original-time tag, the date stays empty.
                            if (string.IsNullOrEmpty(ImageDateText))
                            {
                                if (File.Exists(vm.FilePath))
                                {
                                    var dirs = ImageMetadataReader.ReadMetadata(vm.FilePath);
                                    var subIfdDir = dirs.OfType<ExifSubIfdDirectory>().FirstOrDefault();
                                    var photoTime = subIfdDir?.GetObject(ExifDirectoryBase.TagDateTimeOriginal);
                                    if (photoTime != null)
                                    {
                                        // EXIF stores local time as "yyyy:MM:dd HH:mm:ss" with no
                                        // zone. It is parsed as local time, so ToLocalTime leaves
                                        // it as taken.
                                        var timestamp = DateTime.ParseExact(photoTime.ToString(), "yyyy:MM:dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal);

                                        ImageDateText = timestamp.ToLocalTime().ToString("yyyy.MM.dd. HH:mm");
                                    }
                                }
                            }
                        }
                        break;
                    }

                case "NextVideoEditor":
                    {
                        // Same as the image step, but for video. Playback is paused and
                        // IsVideoPlay cleared before the info panel opens, and the EXIF lookup
                        // works the same way; a video file without an EXIF sub-IFD directory
                        // leaves the date empty.
                        PELTAVIASocialFeedDataItemViewModel vm = this.PELTAVIASocialFeedDataItemList.Where((PELTAVIASocialFeedDataItemViewModel s) => s.IsSelected).FirstOrDefault();
                        if (vm != null)
                        {
                            this.IsVideoPlay = false; 
                            this.IsVideoInfoEditorVisible = true;
                            this.CaptionText = vm.TitleText;
                            this.ImageDateText = vm.MediaDate;
                            this.ImagePlaceText = vm.MediaPlace;
                            this.CurrentMediaElement?.Pause();
                            if (string.IsNullOrEmpty(ImageDateText))
                            {
                                if (File.Exists(vm.FilePath))
                                {
                                    var dirs = ImageMetadataReader.ReadMetadata(vm.FilePath);
                                    var subIfdDir = dirs.OfType<ExifSubIfdDirectory>().FirstOrDefault();
                                    var photoTime = subIfdDir?.GetObject(ExifDirectoryBase.TagDateTimeOriginal);
                                    if (photoTime != null)
                                    {
                                        var timestamp = DateTime.ParseExact(photoTime.ToString(), "yyyy:MM:dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal);

                                        ImageDateText = timestamp.ToLocalTime().ToString("yyyy.MM.dd. HH:mm");
                                    }
                                }
                            }
                        }
                        break;
                    }

                case "SaveVideo":
                    {
                        // Writes caption, date and place back to the selected entry and leaves
                        // video editing. Status and IsContentModified are not changed here, unlike
                        // "SaveImage" when the image was edited.
                        PELTAVIASocialFeedDataItemViewModel vm = this.PELTAVIASocialFeedDataItemList.Where((PELTAVIASocialFeedDataItemViewModel s) => s.IsSelected).FirstOrDefault();
                        if (vm != null)
                        {
     
                            vm.TitleText = this.CaptionText;
                            vm.MediaDate = this.ImageDateText;
                            vm.MediaPlace = this.ImagePlaceText;
                            DravaRen.Helpers.SystemMessageHelper.ToastMessage("편집된 동영상 정보가 저장되었습니다.");
                            this.IsVideoEditMode = false;
                            this.IsVideoPlay = false;
                            this.EditVideoSource = null;
                        }
                        break;
                    }
                case "SaveImage":
                    {
                        // Metadata is written back whenever an entry is selected. The image file
                        // itself is rewritten only when the image editor reports edits; a null
                        // editor counts as unedited.
                        PELTAVIASocialFeedDataItemViewModel vm = this.PELTAVIASocialFeedDataItemList.Where((PELTAVIASocialFeedDataItemViewModel s) => s.IsSelected).FirstOrDefault();
                        if (vm != null)
                        {
  
                            vm.TitleText = this.CaptionText;
                            vm.MediaDate = this.ImageDateText;
                            vm.MediaPlace = this.ImagePlaceText;

                            if (this.ImageEditor?.IsImageEdited ?? false)
                            {
                                // A loaded entry with Status "None" becomes "Update". An entry
                                // already marked "Add" stays "Add", so a new image is not reported
                                // as an update.
                                if (vm.Status == "None")
                                {
                                    vm.Status = "Update";
                                }
                                vm.IsContentModified = true;

                                // SaveEdits applies the pending edits before Save writes the image
                                // into the same folder under the same base name as FilePath, with
                                // the file type chosen by extension.
                                this.ImageEditor?.SaveEdits();
                                // The extension is lower-cased so ".JPG" matches ".jpg". An
                                // extension that is not listed writes no file, while the status,
                                // the flag and the toast still apply.
                                var ext = Path.GetExtension(vm.FilePath).ToLower();
                                switch (ext)
                                {
                                    case ".jpg":
                                        this.ImageEditor?.Save(
                                            ImageFileType.Jpg,
                                            Path.GetDirectoryName(vm.FilePath),
                                            Path.GetFileNameWithoutExtension(vm.FilePath), null);
                                        break;

                                    case ".jpeg":
                                        this.ImageEditor?.Save(
                                            ImageFileType.Jpeg,
                                            Path.GetDirectoryName(vm.FilePath),
                                            Path.GetFileNameWithoutExtension(vm.FilePath), null);
                                        break;
                                    case ".png":
                                        this.ImageEditor?.Save(
                                            ImageFileType.Png,
                                            Path.GetDirectoryName(vm.FilePath),
                                            Path.GetFileNameWithoutExtension(vm.FilePath), null);
                                        break;
                                    case ".bmp":
                                        this.ImageEditor?.Save(
                                            ImageFileType.Bmp,
                                            Path.GetDirectoryName(vm.FilePath),
                                            Path.GetFileNameWithoutExtension(vm.FilePath), null);
                                        break;
                                    case ".gif":
                                        this.ImageEditor?.Save(
                                            ImageFileType.Bmp,
                                            Path.GetDirectoryName(vm.FilePath),
                                            Path.GetFileNameWithoutExtension(vm.FilePath), null);
                                        break;

                                    default:
                                        break;
                                }

                                DravaRen.Helpers.SystemMessageHelper.ToastMessage("편집된사진이 저장되었습니다.");
                            }
                            this.IsImageEditMode = false;
                        }

                        break;
                    }

                case "AddSocialImageData":
                    {
                        // A popup lets the user choose the image source, and its Command string
                        // picks camera capture, album selection or drawing. All three build the
                        // same kind of Image entry, with Status "Add", Location "Local", the file
                        // path, and a preview resized with 1024 as the size argument.
                        var selector = new RensaTix.Views.Common.ImageKindSelectorPopup();
                        var popupresult = await Shell.Current.ShowPopupAsync<bool>(selector);
                        if (!popupresult.WasDismissedByTappingOutsideOfPopup && popupresult.Result)
                        {
                            try
                            {
                                switch (selector.Command)
                                {
                                    case "CapturePhoto":
                                        {
                                            try
                                            {
                                                // Capture errors go only to the trace output.
                                                // IsLoading is raised after a photo is returned, so
                                                // a cancelled capture never shows the busy state.
                                                var _result = await Microsoft.Maui.Media.MediaPicker.CapturePhotoAsync(new MediaPickerOptions() { SelectionLimit = 1, RotateImage = false, PreserveMetaData = true });
                                                if (_result != null)
                                                {
                                                    this.IsLoading = true;
                                                    var fileresult = await ImageThumbnailHelper.LoadFileAsync(_result);
                                                    if (!string.IsNullOrEmpty(fileresult))
                                                    {
                                                        if (System.IO.File.Exists(fileresult))
                                                        {
                                                            DravaRen.Data.DataItem _item = DravaRen.Helpers.AXIUIUtility.NewDataItem("SocialFeedDataItem");
                                                            _item.Properties.Set<string>("SocialFeedData.Kind", "Image");

                                                            var vm = new PELTAVIASocialFeedDataItemViewModel(_item);
                                                            vm.Command = this.MenuCommand;
                                                            vm.Status = "Add";
                                                            vm.Kind = "Image";
                                                            vm.Location = "Local";
                                                            vm.FilePath = fileresult;

                                                            vm.Coverimage = await Utility.ResizeImageAsync(fileresult, 1024);

                                                            this.UpdateSoicalMediaViewPosting(vm);
                                                            this.PELTAVIASocialFeedDataItemList.Add(vm);
                                                            this.UpdatePELTAVIASocialFeedDataItemVisibleItemList();
                                                        }
                                                    }

                                                    this.IsLoading = false;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                System.Diagnostics.Trace.WriteLine($"CapturePhoto Exception = {ex.Message} {ex.InnerException?.Message} {ex.StackTrace}");
                                            }
                                            break;
                                        }

                                    case "SelectAlbumn":
                                        {
                                            try
                                            {
                                                // Up to 20 photos can be picked. The picker and the
                                                // copying loop both run on the main thread through
                                                // InvokeOnMainThreadAsync. Entries are added without
                                                // refreshing the visible list, which is updated once
                                                // after the loop, and files whose copy fails or is
                                                // missing are skipped.
                                                var results = await MainThread.InvokeOnMainThreadAsync(async () => await Microsoft.Maui.Media.MediaPicker.Default.PickPhotosAsync(new Microsoft.Maui.Media.MediaPickerOptions() { SelectionLimit = 20, RotateImage = false, PreserveMetaData = true }));
                                                if (results != null)
                                                {
                                                    if (results.Count() > 0)
                                                    {
                                                        List<string> urllist = new List<string>();
                                                        IsLoading = true;

                                                        await MainThread.InvokeOnMainThreadAsync(async() =>
                                                        {
                                                            foreach (var item in results)
                                                            {
                                                                string result = await ImageThumbnailHelper.LoadFileAsync(item);
                                                                if (!string.IsNullOrEmpty(result))
                                                                {
                                                                    if (System.IO.File.Exists(result))
                                                                    {
                                                                        DravaRen.Data.DataItem _item = DravaRen.Helpers.AXIUIUtility.NewDataItem("SocialFeedDataItem");
                                                                        _item.Properties.Set<string>("SocialFeedData.Kind", "Image");

                                                                        var vm = new PELTAVIASocialFeedDataItemViewModel(_item);
                                                                        vm.Command = this.MenuCommand;
                                                                        vm.Status = "Add";
                                                                        vm.Kind = "Image";
                                                                        vm.Location = "Local";
                                                                        vm.FilePath = result;

                                                                        vm.Coverimage = await Utility.ResizeImageAsync(result, 1024);

                                                                        this.UpdateSoicalMediaViewPosting(vm);
                                                                        this.PELTAVIASocialFeedDataItemList.Add(vm);

    
                                                                    }
                                                                }
                                                            }
                                                        });

                                                        this.UpdatePELTAVIASocialFeedDataItemVisibleItemList();
                                                        IsLoading = false;
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                RensaTix.Helpers.LogHelper.CreateLogWithException("Error", "AddSocialImageData", ex);
                                            }

                                            break;
                                        }

                                    case "CreateInkPhoto":
                                        {
                                            // The drawing page is pushed modally and its
                                            // ResultTask awaited. Only Status "OK" with a string
                                            // path to an existing file adds an entry.
                                            var designer = new RensaTix.Views.Common.InkDesigner();
                                            await Shell.Current.Navigation.PushModalAsync(designer, true);
                                            var result = await designer.ResultTask;
                                            if (result != null)
                                            {
                                                if (result.Status == "OK")
                                                {
                                                    IsLoading = true;
                                                    var fileresult = result.Data as string;
                                                    if (!string.IsNullOrEmpty(fileresult))
                                                    {
                                                        if (System.IO.File.Exists(fileresult))
                                                        {
                                                            DravaRen.Data.DataItem _item = DravaRen.Helpers.AXIUIUtility.NewDataItem("SocialFeedDataItem");
                                                            _item.Properties.Set<string>("SocialFeedData.Kind", "Image");

                                                            var vm = new PELTAVIASocialFeedDataItemViewModel(_item);
                                                            vm.Command = this.MenuCommand;
                                                            vm.Status = "Add";
                                                            vm.Kind = "Image";
                                                            vm.Location = "Local";
                                                            vm.FilePath = fileresult;

                                                            vm.Coverimage = await Utility.ResizeImageAsync(fileresult, 1024);

                                                            this.UpdateSoicalMediaViewPosting(vm);
                                                            this.PELTAVIASocialFeedDataItemList.Add(vm);
                                                            this.UpdatePELTAVIASocialFeedDataItemVisibleItemList();
                                                        }
                                                    }

                                                    IsLoading = false;
                                                }
                                            }
                                            break;
                                        }
                                }
                            }
                            catch(Exception ex)
                            {
                                // Errors outside the per-source try blocks, including from the
                                // drawing path, are logged with the "AddSocialImageData" tag.
                                RensaTix.Helpers.LogHelper.CreateLogWithException("Error", "AddSocialImageData", ex);

                            }
                        }

                        break;
                    }


                case "AddSocialVideoData":
                    {
                        try
                        {
                            // Picks one video, copies it with LoadFileAsync and adds a Video
                            // entry. Its preview is a thumbnail from LocalVideoThumbnailService
                            // with 600 as the size argument. IsBusy and LoadingText are reset on
                            // both the success path and the exception path.
                            this.IsBusy = true;
                            this.LoadingText = "영상을 가져오는 중입니다.";
                            var results = await Microsoft.Maui.Media.MediaPicker.Default.PickVideosAsync(new MediaPickerOptions { Title = "영상을 선택하세요", SelectionLimit = 1 });
                            if (results != null)
                            {
                                if (results.Count > 0)
                                {
                                    var result = await LoadFileAsync(results.FirstOrDefault());
                                    if (!string.IsNullOrEmpty(result))
                                    {
                                        if (System.IO.File.Exists(result))
                                        {
                                            DravaRen.Data.DataItem _item = DravaRen.Helpers.AXIUIUtility.NewDataItem("SocialFeedDataItem");
                                            _item.Properties.Set<string>("SocialFeedData.Kind", "Video");

                                            var vm = new PELTAVIASocialFeedDataItemViewModel(_item);
                                            vm.Command = this.MenuCommand;
                                            vm.Status = "Add";
                                            vm.Kind = "Video";
                                            vm.IconImage = "video_100.png";
                                            vm.Location = "Local";
                                            vm.FilePath = result;


                                            vm.Coverimage = await RensaTix.Helpers.LocalVideoThumbnailService.GetOrCreateThumbnailAsync(result, 600, CancellationToken.None);


                                            this.UpdateSoicalMediaViewPosting(vm);
                                            this.PELTAVIASocialFeedDataItemList.Add(vm);
                                            this.UpdatePELTAVIASocialFeedDataItemVisibleItemList();
                                        }
                                    }
                                }
                            }
                            this.IsBusy = false;
                            this.LoadingText = "잠시 기다리세요.";
                        }
                        catch (Exception ex)
                        {
                            RensaTix.Helpers.LogHelper.CreateLogWithException("Error", "AddSocialVideoData", ex);
                            this.IsBusy = false;
                            this.LoadingText = "잠시 기다리세요.";
                        }
                        break;
                    }
                case "EditCoverImage":
                    {
                        List<ImageEditCollectionData> editImageList = new List<ImageEditCollectionData>();
                        // The existing cover is handed to the editor as a remote file in the
                        // story container. Without a cover, the editor starts empty.
                        if (!string.IsNullOrEmpty(this._coverImageFile))
                        {
                            editImageList.Add(new ImageEditCollectionData()
                            {
                                Guid = Guid.NewGuid().ToString().ToUpper(),
                                File = _coverImageFile,
                                Localtion = "Remote",
                                Action = "View",
                                ContentType = "Image",
                                BlobContainer = ObroLixServiceManager.SelviMexDataContainer
                            });
                        }

                        // The editor popup works on the list passed in. After it is accepted, each
                        // entry's Action decides the result.
                        var viewmodel = new ImageCollectionEditManagerViewModel(editImageList, ObroLixServiceManager.SelviMexDataContainer);
                        var popup = new RensaTix.Views.Common.ImageCollectionEditorPopup(viewmodel);
                        var popupresult = await Shell.Current.ShowPopupAsync<bool>(popup);
                        if (!popupresult.WasDismissedByTappingOutsideOfPopup && popupresult.Result)
                        {
                            if (viewmodel.ImageEditCollectionDataList != null)
                            {
                                foreach (var item in viewmodel.ImageEditCollectionDataList)
                                {
                                    // View entries change nothing. A local Add sets
                                    // _coverImageFile to the new file, and a local Update sets it
                                    // to UpdatedFile; both mark "CoverImage" in _updates. Remote
                                    // adds or updates are ignored, and when several entries
                                    // qualify the last one in the list wins.
                                    switch (item.Action)
                                    {
                                        case "View":
                                            {
                                                break;
                                            }
                                        case "Add":
                                            {

                                                if (item.Localtion == "Local")
                                                {
                                                    _coverImageFile = item.File;

                                                    if (!_updates.Contains("CoverImage"))
                                                    {
                                                        _updates.Add("CoverImage");
                                                    }
                                                }
                                                break;
                                            }
                                        case "Update":
                                            {

                                                if (item.UpdateLocaltion == "Local")
                                                {
                                                    if (!_updates.Contains("CoverImage"))
                                                    {
                                                        _updates.Add("CoverImage");
                                                    }
                                                    _coverImageFile = item.UpdatedFile;
                                                }
                                                break;
                                            }
                                    }
                                }
                            }


                            // The preview is reloaded from _coverImageFile whether or not it
                            // changed, through the same helper and container used for stored
                            // covers. Dismissing the popup leaves the cover and _updates
                            // untouched.
                            CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, _coverImageFile);
                        }
                        break;
                    }
                case "EditHeaderPosting":
                    {
                        // The Edit…Posting commands open an editor for a new block: they set
                        // CurrentState, CurrentEditingKind and EditContent but read no item data.
                        // This one keeps whatever ContentText and header format values the view
                        // model already holds.
                        CurrentState = "SelviMexComponentEditor";
                        CurrentEditingKind = MediaEditingKind.HeaderText;
                        EditContent = new SELVIMEXHeaderBlockEditorView() { BindingContext = this };
                        EditComponentTitle = "문장제목";
                        EditComponentDescription = "문장제목를 편집합니다.";
                        EditComponentIcon = "header_48.png";
                        break;
                    }
                case "EditDecocatorPosting":
                    {
                        // The decorator editor also starts from the current line and text format
                        // values; none are reset here.
                        CurrentState = "SelviMexComponentEditor";
                        CurrentEditingKind = MediaEditingKind.Decorator;

                        EditContent = new SELVIMEXDecoratorBlockEditorView() { BindingContext = this };
                        EditComponentTitle = "꾸미기";
                        EditComponentDescription = "꾸미기를 편집합니다.";
                        EditComponentIcon = "edit_text_50.png";
                        break;
                    }


                case "EditCollectionPosting":
                    {
                        // Opens the collection editor without choosing chips or a mode, so the
                        // current selections stay.
                        CurrentState = "SelviMexComponentEditor";
                        CurrentEditingKind = MediaEditingKind.Collection;
                        EditContent = new SELVIMEXCollectionBlockEditorView() { BindingContext = this };
                        EditComponentTitle = "모아보기";
                        EditComponentDescription = "모아보기를 편집합니다.";
                        EditComponentIcon = "collection_64.png";
                        break;
                    }

                case "EditBookChapterPosting":
                    {
                        // BookChapter is opened only from here; the "Opened" branch has no chapter
                        // case.
                        CurrentState = "SelviMexComponentEditor";
                        CurrentEditingKind = MediaEditingKind.BookChapter;
                        EditContent = new SELVIMEXChapterBlockEditorView() { BindingContext = this };
                        EditComponentTitle = "북 챕터 만들기";
                        EditComponentDescription = "북 챕터를 편집합니다.";
                        EditComponentIcon = "book_s_96.png";
                        break;
                    }
                case "EditSelviMexLinkPosting":
                    {
                        // Opens the link editor; CurrentSelviMexCoverViewModel is kept until
                        // "AddSelviMex" replaces it.
                        CurrentState = "SelviMexComponentEditor";
                        CurrentEditingKind = MediaEditingKind.SelviMexLink;
                        EditContent = new SELVIMEXLinkBlockEditorView() { BindingContext = this };
                        EditComponentTitle = "PELTAVIA Book 링크";
                        EditComponentDescription = "PELTAVIA Book 링크를 편집합니다.";
                        EditComponentIcon = "linkedit_96.png";
                        break;
                    }

                case "EditWebSitePosting":
                    {
                        // Opens the webpage editor with the current Url, title, description and
                        // cover left in place.
                        CurrentState = "SelviMexComponentEditor";
                        CurrentEditingKind = MediaEditingKind.Webpage;
                        EditContent = new SELVIMEXWebpageBlockEditorView() { BindingContext = this };
                        EditComponentTitle = "웹페이지";
                        EditComponentDescription = "웹페이지를 편집합니다.";
                        EditComponentIcon = "website_48.png";
                        break;
                    }
                case "EditYoutubeVideoPosting":
                    {
                        // Opens the YouTube editor; the address is filled later by
                        // "SelectYoutubeInfo" or "GetYoutubeInfo".
                        CurrentState = "SelviMexComponentEditor";
                        CurrentEditingKind = MediaEditingKind.YoutubeVideo;
                        EditContent = new SELVIMEXYoutubeBlockEditorView() { BindingContext = this };
                        EditComponentTitle = "유트브 비디오";
                        EditComponentDescription = "유트브 비디오를 편집합니다.";
                        EditComponentIcon = "youtube_48.png";
                        break;
                    }
                case "EditPDFDocPosting":
                    {
                        // Opens the PDF editor; a file is chosen later with "AddPdfFile".
                        CurrentState = "SelviMexComponentEditor";
                        CurrentEditingKind = MediaEditingKind.PDFDocument;
                        EditContent = new SELVIMEXPDFBlockEditorView() { BindingContext = this };
                        EditComponentTitle = "PDF 파일";
                        EditComponentDescription = "PDF 파일를 편집합니다.";
                        EditComponentIcon = "pdf_100.png";
                        break;
                    }

                case "EditFileCollectionPosting":
                    {
                        // Both file lists are replaced by new, empty collections, so entries from
                        // an earlier load do not carry over into a new block.
                        CurrentState = "SelviMexComponentEditor";
                        CurrentEditingKind = MediaEditingKind.FileContainer;
                        FileInfoListOperation = new List<FileEditInfo>();
                        FileInfoList = new ObservableCollection<FileEditInfo>();
                        EditContent = new SELVIMEXFileContainerBlockEditorView() { BindingContext = this };
                        EditComponentTitle = "파일목록";
                        EditComponentDescription = "파일목록을 편집합니다.";
                        EditComponentIcon = "save_60.png";
                        break;
                    }

                case "EditLocationPosting":
                    {
                        // Opens the map editor; the address is read or set through the
                        // "GetAddress" and "SetAddress" messages.
                        CurrentState = "SelviMexComponentEditor";
                        CurrentEditingKind = MediaEditingKind.MapContainer;
                        EditContent = new SELVIMEXMapBlockEditorView() { BindingContext = this };
                        EditComponentTitle = "주소정보";
                        EditComponentDescription = "주소정보를 편집합니다.";
                        EditComponentIcon = "permission_location_100.png";
                        break;
                    }

                case "ReadFromVoide":
                    {
                        // Starts speech recognition and passes On_SpeechRecognition as the
                        // callback that receives the result; no text is handled in this branch.
                        await RensaTix.Helpers.PELTAVIAChatSpeechRecognizerHelper.Instance.PeformVoiceRecoginition(On_SpeechRecognition);
                        break;
                    }

                case "ReadFromOCR":
                    {
                        // The photo is captured with default options and copied by LoadFileAsync.
                        // A cancelled capture returns null and skips the OCR.
                        var cameraImage = await MediaPicker.Default.CapturePhotoAsync(new MediaPickerOptions());
                        var results = cameraImage;
                        if (results is not null)
                        {
                            var result = await this.LoadFileAsync(results);
                            // The image copy is sent to Azure OCR. An empty result, or the
                            // helper's "Error: " text for a failure, changes nothing.
                            var ocrresult = await AzureVisionOcrHelper.Instance.ReadTextFromImageFileAsync(result);
                            if (!string.IsNullOrEmpty(ocrresult) && !ocrresult.StartsWith("Error: "))
                            {
                                // OCR text is appended with a trailing space. It is only used in
                                // the text and HTML modes: the text mode writes into
                                // CurrentFormattedText, the HTML mode into HTMLContentText.
                                switch (CurrentEditingKind)
                                {
                                    case MediaEditingKind.Text:
                                        {
                                            // For example, ContentText "Hello" and OCR text
                                            // "World" give "HelloWorld ": nothing is put between
                                            // the old text and the new, only after it. Other
                                            // editing kinds ignore the result.
                                            var vm = this.CurrentFormattedText;
                                            var textresult = vm.ContentText;
                                            vm.ContentText = textresult + ocrresult + " ";
                                            break;
                                        }
                                    case MediaEditingKind.HtmlText:
                                        {
                                            var textresult = this.HTMLContentText;
                                            this.HTMLContentText = textresult + ocrresult + " ";
                                            break;
                                        }
                                }

                            }
                        }
                        break;
                    }

                case "EditHTMLTextPosting":
                    {
                        CurrentState = "SelviMexComponentEditor";
                        CurrentEditingKind = MediaEditingKind.HtmlText;
                        EditContent = new SELVIMEXHTMLBlockEditorView() { BindingContext = this };
                        EditComponentTitle = "HTML 문장";
                        EditComponentDescription = "HTML 문장을 편집합니다.";
                        EditComponentIcon = "text_100.png";
                        break;
                    }
                case "EditTextPosting":
                    {
                        CurrentState = "SelviMexComponentEditor";
                        CurrentEditingKind = MediaEditingKind.Text;
                        // The text editor starts from a fresh TextFormatViewModel, so no format
                        // from an earlier block carries over.
                        CurrentFormattedText = new TextFormatViewModel();
                        EditContent = new SELVIMEXTextBlockEditorView() { BindingContext = this };
                        EditComponentTitle = "문장";
                        EditComponentDescription = "문장을 편집합니다.";
                        EditComponentIcon = "text_100.png";
                        break;
                    }

                case "EditImagePosting":
                    {
                        CurrentState = "SelviMexComponentEditor";
                        CurrentEditingKind = MediaEditingKind.Images;
                        // A fresh image collection editor with the same settings as the loaded
                        // image block: a 20-image limit, title and abstract input, and an empty
                        // list.
                        CurrentImageCollectionEditor = new ImageCollectionEditingViewModel()
                        {
                            DefaultBlobContainer = ObroLixServiceManager.SelviMexDataContainer,
                            HasTitleAndAbstractInput = true,
                            ImageSelectionCount = 20,
                            ImageEditCollectionDataList = new List<ImageEditCollectionData>()
                        };
                        EditContent = new SELVIMEXImageBlockEditorView() { BindingContext = this };
                        EditComponentTitle = "이미지";
                        EditComponentDescription = "이미지(들)를 편집합니다.";
                        EditComponentIcon = "editimage_80.png";
                        break;
                    }
                case "EditVideoPosting":
                    {
                        CurrentState = "SelviMexComponentEditor";
                        CurrentEditingKind = MediaEditingKind.Video;
                        // Opens the video editor; a video is chosen later with "AddVideoFile" or
                        // "CaputreVideo".
                        EditContent = new SELVIMEXVideoBlockEditorView() { BindingContext = this };
                        EditComponentTitle = "비디오";
                        EditComponentDescription = "비디오를 편집합니다.";
                        EditComponentIcon = "video_96.png";
                        break;
                    }

                case "Cancel":
                    {
                        // Signals the cancellation source if one exists and shows the cancelling
                        // text. With no source, only the text changes.
                        this._source?.Cancel();
                        this.ProgressText = "취소중...";
                        break;
                    }

                case "SetAddress":
                    {
                        // Both address commands are passed on as messages under this instance's
                        // token; no address is read or stored in this branch.
                        WeakReferenceMessenger.Default.Send<ViewActionMessage, string>(new ViewActionMessage(new CommandParamData() { CommandParam = "SetAddress" }), this.GetHashCode().ToString() ?? "");

                        break;
                    }

                case "GetAddress":
                    {
                        WeakReferenceMessenger.Default.Send<ViewActionMessage, string>(new ViewActionMessage(new CommandParamData() { CommandParam = "GetAddress" }), this.GetHashCode().ToString() ?? "");

                        break;
                    }
                case "AddPdfFile":
                    {
                        // The picker is limited to PDF files, with a type entry for each platform.
                        var customFileType = new FilePickerFileType(
                                new Dictionary<DevicePlatform, IEnumerable<string>>
                                {
                                    { DevicePlatform.iOS, new[] { "public.pdf" } }, // UTType values
	                    { DevicePlatform.Android, new[] { "application/pdf" } },
                                    { DevicePlatform.WinUI, new[] { "pdf" } }, // file extension
                                    { DevicePlatform.MacCatalyst, new[] { "pdf" } } // UTType values
                                });


                        var pickOptions = new PickOptions
                        {
                            PickerTitle = "PDF 파일을 선택하세요",
                            FileTypes = customFileType,
                        };

                        var results = await Microsoft.Maui.Storage.FilePicker.Default.PickAsync(pickOptions);
                        // On a pick, "PDFFIle" is added to _updates with that exact spelling, and
                        // the opened stream becomes PdfDocumentStream for display. The file is
                        // then also copied through LoadFileAsync, and that path is stored in
                        // _pdfFileName. Cancelling the picker changes nothing.
                        if (results is not null)
                        {
                            if (!_updates.Contains("PDFFIle"))
                            {
                                _updates.Add("PDFFIle");
                            }

                            Stream fileStream = await results.OpenReadAsync();
                            this.PdfDocumentStream = fileStream;

                            var result = await this.LoadFileAsync(results);
                            this._pdfFileName = result;
                        }
                        break;
                    }

                case "GetYoutubeInfo":
                    {
                        // Loads the page for the typed Url through LoadSite; an empty Url does
                        // nothing.
                        if (!string.IsNullOrEmpty(this.Url))
                        {
                            await this.LoadSite(this.Url);
                        }

                        break;
                    }

                case "SelectYoutubeInfo":
                    {
                        // Same selector flow as "QueryYoutubeInfo", but the chosen address is
                        // loaded with LoadSite, and PropertyChanged is raised for Url explicitly
                        // afterwards. Errors are shown as a toast.
                        try
                        {
                            var viewmodel = new YoutubeVideoSelectorViewModel();
                            YoutubeVideoSelector selector = new RensaTix.Views.SelviMexEditor.YoutubeVideoSelector(viewmodel);
                            await Shell.Current.Navigation.PushModalAsync(selector);
                            VideoSearchResult result = await selector.ResultTask;
                            if (result is not null)
                            {
                                selector.Dispose();
                                this.Url = result.Url;
                                if (!string.IsNullOrEmpty(this.Url))
                                {
                                    await this.LoadSite(result.Url);
                                }

                                this.OnPropertyChanged("Url");
                            }
                        }
                        catch (Exception ex)
                        {
                            DravaRen.Helpers.SystemMessageHelper.ToastMessage("오류가 발생했습니다. " + ex.Message);
                        }

                        break;
                    }

                case "AddSelviMex":
                    {
                        {
                            // As in "AddSocialSelviMexData", the picks are read from the
                            // service-provider instance. Each is re-read with
                            // GetSelviMexDataEntityByRowKeyAsync, not with the table query used
                            // there.
                            SelviMexSelectorViewModel viewmodel = IPlatformApplication.Current.Services.GetService<SelviMexSelectorViewModel>();
                            RensaTix.Views.SelviMex.SelviMexItemSelector selector = new RensaTix.Views.SelviMex.SelviMexItemSelector();

                            var popupresult = await Shell.Current.ShowPopupAsync<bool>(selector);
                            if (!popupresult.WasDismissedByTappingOutsideOfPopup && popupresult.Result)
                            {
                                List<SelviMexCoverViewModel> list = viewmodel.SelectedList;
                                // Each selected book replaces CurrentSelviMexCoverViewModel,
                                // so only the last valid pick is kept.
                                foreach (var item in list)
                                {

                                    SelviMexDataEntity entity = await ObroLixServiceManager.Instance.GetSelviMexDataEntityByRowKeyAsync(item.Entity.RowKey);
                                    if (entity != null)
                                    {
                                        CurrentSelviMexCoverViewModel = new SelviMexCoverViewModel(entity) { Entity = entity };
                                        this.CurrentSelviMexCoverViewModel.LoadedCommand.Execute(null);
                                    }
                                }
                            }
                        }
                        break;
                    }

                case "EditTitleProperty":
                    {
                        // The popup edits copies of TitleText and DescriptionText held in its own
                        // view model. They are written back only when it closes with a true
                        // result, so dismissing it leaves both unchanged.
                        var viewmodel = new CommonTextContentEditorPopupViewModel()
                        {
                            PopupHeaderText = "주제와 설명 편집",
                            TitleText = this.TitleText,
                            DescriptionText = this.DescriptionText,
                            PopupDescriptionText = "주제와 설명을 입력하세요"
                        };
                        var popup = new RensaTix.Views.Common.CommonTextContentEditorPopup(viewmodel);
                        var popupresult = await Shell.Current.ShowPopupAsync<bool>(popup);
                        if (!popupresult.WasDismissedByTappingOutsideOfPopup && popupresult.Result)
                        {
                            this.TitleText = viewmodel.TitleText;
                            this.DescriptionText = viewmodel.DescriptionText;
                        }
                        break;
                    }

                case "AddVideoFile":
                    {
                        // Picks one video and, when the copied file exists, uses its local path as
                        // VideoSource. IsBusy covers only the copy step.
                        var results = await Microsoft.Maui.Media.MediaPicker.Default.PickVideosAsync(new MediaPickerOptions { Title = "영상을 선택하세요", SelectionLimit = 1 });
                        if (results != null && results.Count > 0)
                        {
                            this.IsBusy = true;
                            var result = await LoadFileAsync(results.FirstOrDefault());
                            if (!string.IsNullOrEmpty(result) && System.IO.File.Exists(result))
                            {
                                this.VideoSource = result;
                            }
                            this.IsBusy = false;
                        }
                        break;
                    }

                case "CaputreVideo":
                    {
                        // Same as "AddVideoFile", but the video is recorded with the camera.
                        var capture = await Microsoft.Maui.Media.MediaPicker.Default.CaptureVideoAsync(new MediaPickerOptions());
                        if (capture != null)
                        {
                            this.IsBusy = true;
                            var result = await LoadFileAsync(capture);
                            if (!string.IsNullOrEmpty(result) && System.IO.File.Exists(result))
                            {
                                this.VideoSource = result;
                            }
                            this.IsBusy = false;
                        }
                        break;
                    }


                case "GoBack":
                    {
                        // Backward steps of the page state machine. The component editor and the
                        // selection states return to "MediaSelector". "EditTileAndDescription"
                        // returns to "SelectMediaFile", including when it was reached from
                        // "SelectImageFile", and "EditOptions" returns to
                        // "EditTileAndDescription". Any other state stays as it is.
                        switch (this._currentState)
                        {
                            case "SelviMexComponentEditor":
                            case "SelectImageFile":
                            case "SelectMediaFile":
                            case "SelectEditText":
                            case "SelectEditHTMLText":
                                {
                                    CurrentState = "MediaSelector";
                                    break;
                                }

                            case "EditTileAndDescription":
                                {
                                    CurrentState = "SelectMediaFile";
                                    break;
                                }

                            case "EditOptions":
                                {
                                    CurrentState = "EditTileAndDescription";
                                    break;
                                }
                        }
                        break;
                    }


                case "GoMenu":
                    {
                        // Has no effect in this method.
                        break;
                    }


                case "GoNext":
                    {
                        // Forward steps, each checked before moving on. Media states advance to
                        // "EditTileAndDescription", while the text states and the final states
                        // request a save through the messenger and leave the state unchanged.
                        switch (this._currentState)
                        {
                            case "SelectImageFile":
                                {
                                    // With no collection editor, the null-conditional comparison
                                    // is false, so the state still moves on; only an editor with
                                    // zero ImageItems shows the toast.
                                    if (CurrentImageCollectionEditor?.ImageItems.Count == 0)
                                    {
                                        DravaRen.Helpers.SystemMessageHelper.ToastMessage("게시할 사진(들)을 선택하세요");
                                    }
                                    else
                                    {
                                        CurrentState = "EditTileAndDescription";
                                    }
                                    break;
                                }
                            case "SelectMediaFile":
                                {
                                    // A video must be set before moving on. Playback is stopped
                                    // first if it is running.
                                    if (!string.IsNullOrEmpty(this.VideoSource))
                                    {
                                        if (IsPlaying)
                                        {
                                            IsPlaying = false;
                                        }
                                        CurrentState = "EditTileAndDescription";
                                    }
                                    else
                                    {
                                        DravaRen.Helpers.SystemMessageHelper.ToastMessage("게시할 비디오를 선택하세요");
                                    }
                                    break;
                                }
                            case "SelectEditHTMLText":
                                {
                                    // A save is requested only when there is HTML content;
                                    // otherwise a toast asks for input.
                                    if (!string.IsNullOrEmpty(HTMLContentText))
                                    {
                                        WeakReferenceMessenger.Default.Send<ViewActionMessage, string>(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString() ?? "");
                                    }
                                    else
                                    {
                                        DravaRen.Helpers.SystemMessageHelper.ToastMessage("게시할 내용을 입력하세요");
                                    }

                                    break;
                                }
                            case "SelectEditText":
                                {
                                    // A null CurrentFormattedText counts as empty, so it shows the
                                    // toast instead of requesting a save.
                                    if (!string.IsNullOrEmpty(CurrentFormattedText?.ContentText))
                                    {
                                        WeakReferenceMessenger.Default.Send<ViewActionMessage, string>(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString() ?? "");
                                    }
                                    else
                                    {
                                        DravaRen.Helpers.SystemMessageHelper.ToastMessage("게시할 내용을 입력하세요");
                                    }

                                    break;
                                }


                            case "EditTileAndDescription":
                                {
                                    // The state moves to "EditOptions" and a save is requested in
                                    // the same step.
                                    CurrentState = "EditOptions";
                                    WeakReferenceMessenger.Default.Send<ViewActionMessage, string>(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString() ?? "");
                                    break;
                                }

                            case "SelviMexComponentEditor":
                            case "EditOptions":
                                {
                                    // From the component editor or the options state, GoNext is a
                                    // save request.
                                    WeakReferenceMessenger.Default.Send<ViewActionMessage, string>(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString() ?? "");
                                    break;
                                }

                        }
                        break;
                    }


                default:
                    {
                        // Unknown commands do nothing apart from the trace below.
                        break;
                    }

            }

            // Commands that reach the end are logged with the parameter, the resulting state and
            // the type name of the current editor view, which is empty when EditContent is null.
            System.Diagnostics.Trace.WriteLine($"NavigateCommand :  {param} CurrentState={CurrentState} EditContent = {EditContent?.GetType().Name}");
        }
    }
}

/*
 * Creates a new block or collection section from editor input, places it into the open document,
 * and tears the view model down when it is released. AddSelviMexContentItemUpperCurrent fills a
 * DataItem with shared metadata and then with properties for its kind. It wraps the item in an
 * item view model and inserts it into both SelviMexContentItems and the document's view section,
 * at a position chosen by the editing mode. It then saves the current entity and refreshes the
 * table of contents. Release unregisters the messenger channels keyed by the current entity's
 * RowKey, disposes the chat popups and every item and ToC view model, drops the collections and
 * commands, and forces garbage collection.
 */
using System.ComponentModel.Design.Serialization;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using DravaRen.Helpers;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// SelviMex content 관리
    /// </summary>
    public partial class SelviMexContentViewModel : ObservableObject, IDisposable
    {
        /// <summary>
        /// Works in three steps: common metadata, then properties chosen by kind, then placement
        /// chosen by the editing mode read from the current content. A kind string that matches no
        /// case below still yields a BlockSection, just without Block.BlockKind. Saving and the ToC
        /// refresh run only after placement has finished.
        /// </summary>
        private async Task AddSelviMexContentItemUpperCurrent(string coverimageblob, string titletext, string abstracttext, string kind, List<UploadContentData>? list, SelviMexContentEditorViewModel viewmodel, string contentblob)
        {
            IsAdvancedEditMenuOpen = false;
            IsBookItemEditMenuOpen = false;

            // The as-cast gives null when the property is missing or is not a string. The new
            // block copies this value, and a null mode falls through to the default placement
            // branch below.
            string? editingmode = CurrentSelviMexContent.Properties.Get("Document.EditingMode") as string;

            // Each call makes a distinct block, since the Guid is a fresh upper-case GUID string.
            DataItem data = new()
            {
                Name = "BlockSection",
                Guid = Guid.NewGuid().ToString().ToUpper(),
                Properties = new(),
                Items = []
            };

            // With no cover image the block starts flagged as a preview. The kind branches below
            // remove the flag once they have real content (uploaded images, formatted text, a
            // video source, HTML or a web page), while kinds that only set a block kind keep it.
            if (string.IsNullOrEmpty(coverimageblob) && string.IsNullOrEmpty(coverimageblob) )
            {
                data.Properties.Set("Document.Preview", "True");
            }
            data.Properties.Set("Document.EditingMode", editingmode);
            // Timestamps use the round-trip "O" format with offset; the create and update times
            // come from separate UtcNow reads, so they can differ by a few ticks.
            data.Properties.Set("Data.CreateTimestamp", DateTimeOffset.UtcNow.ToString("O"));
            data.Properties.Set("Data.UpdateTimestamp", DateTimeOffset.UtcNow.ToString("O"));

            data.Properties.Set("Comment.HasComment", "False");
            // Control.UpdateFlag gets its own new GUID, separate from the block's Guid.
            data.Properties.Set("Control.UpdateFlag", Guid.NewGuid().ToString().ToUpper());
            data.Properties.Set("Control.UpdateTimestamp", DateTimeOffset.UtcNow.ToString("O"));

            var entity = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
            if (entity != null)
            {
                data.Properties.Set("CopyrightData.OwnerUserGuid", entity.RowKey);
            }

            // A null or empty caption or abstract is not stored, so the key stays absent rather
            // than being set to an empty value.
            if (string.IsNullOrEmpty(titletext) == false)
            {
                data.Properties.Set("Block.CaptionText", titletext);
            }
            if (string.IsNullOrEmpty(abstracttext) == false)
            {
                data.Properties.Set("Abstract.Text", abstracttext);
            }

            switch (kind)
            {
                // The block defaults to SimpleMode. With a non-null list, three uploads give
                // ListViewMode and three ImageListItem children, while an empty list keeps
                // SimpleMode, adds no children and still clears the preview flag. A null list
                // leaves the block with no children and its preview flag untouched.
                case "ImageList":
                {
                    data.Properties.Set("Block.ViewMode", "SimpleMode");
                    data.Properties.Set("Block.Source.Aspect", "Fill");
                    data.Properties.Set("Block.BlockKind", "ImageList");

                    if (list != null)
                    {
                        if (list.Count > 0)
                        {
                            data.Properties.Set("Block.ViewMode", "ListViewMode");
                        }
                        else
                        {
                            data.Properties.Set("Block.ViewMode", "SimpleMode");
                        }

                        foreach (var item in list)
                        {
                            // Each upload becomes a child item with its own cover image, source
                            // blob, caption and description, in list order.
                            var imageitem = AXIUIUtility.NewDataItem("ImageListItem");
                            imageitem.Properties.Set("Block.CoverImage", item.CoverImageBlob);
                            imageitem.Properties.Set("Block.BlockKind", "ImageListItem");
                            imageitem.Properties.Set("Block.Source", item.ContentBlob);
                            imageitem.Properties.Set("Block.CaptionText", item.TitleText);
                            imageitem.Properties.Set("Abstract.Text", item.DescriptionText);

                            data.Items.Add(imageitem);
                        }
                        data.Properties.Remove("Document.Preview");
                    }
                }
                break;
                case "Decorator":
                {
                    // A decorator always starts as a separator with a fixed line color and a width
                    // of 1.
                    data.Properties.Set("Block.BlockKind", "Decorator");
                    data.Properties.Set("Block.DecoratorKind", "Separator");
                    data.Properties.Set("Block.DecoratorLineColor", "#050000");
                    data.Properties.Set("Block.DecoratorLineWidth", "1");
                }
                break;
                case "HeaderText":
                {
                    data.Properties.Set("Block.BlockKind", "HeaderText");
                    // Header and plain text blocks start with a fixed default text; the Text
                    // branch replaces it when formatted text is available.
                    data.Properties.Set("Block.Text", "새로운 제목을 입력하세요");
                }
                break;
                case "Text":
                {
                    data.Properties.Set("Block.BlockKind", "Text");
                    data.Properties.Set("Block.Text", "새로운 문장을 입력하세요");
                    // Formatting is copied only when both the editor view model and its formatted
                    // text exist; otherwise the block keeps the default text and the preview flag.
                    if (viewmodel != null && viewmodel.CurrentFormattedText != null)
                    {
                        // Title and tag are stored only when enabled in the editor, so a disabled
                        // title leaves Block.Text.Title unset.
                        if (viewmodel.CurrentFormattedText.EnableTitleText == true)
                        {
                            data.Properties.Set("Block.Text.Title", viewmodel.CurrentFormattedText.TitleText);
                        }
                        if (viewmodel.CurrentFormattedText.EnableTagText == true)
                        {
                            data.Properties.Set("Block.Text.Tag", viewmodel.CurrentFormattedText.TagText);
                        }
                        data.Properties.Set("Block.Text", viewmodel.CurrentFormattedText.ContentText);
                        // The color is stored as hex without the alpha component, and the font
                        // size in its ToString form.
                        data.SetString("Block.Text.Format.Color", viewmodel.CurrentFormattedText.TextColor.ToArgbHex(false));
                        data.SetString("Block.Text.Format.Size", viewmodel.CurrentFormattedText.TextFontSize.ToString());
                        // The switch matches exact values only: Bold writes a weight and Italic
                        // writes a style. A combined Bold|Italic value matches neither case, so
                        // neither key is written, and None writes nothing.
                        switch (viewmodel.CurrentFormattedText.FontAttributes)
                        {
                            case FontAttributes.Bold:
                            data.SetString("Block.Text.Format.Weight", "Bold");
                            break;
                            case FontAttributes.Italic:
                            data.SetString("Block.Text.Format.Style", "Italic");
                            break;
                        }

                        // Likewise, a decoration is recorded only when it equals Underline alone.
                        if (viewmodel.CurrentFormattedText.TextDecorations == TextDecorations.Underline)
                        {
                            data.SetString("Block.Text.Format.Decoration", "Underline");
                        }
                        data.Properties.Remove("Document.Preview");
                    }
                }
                break;
                case "Video":
                {
                    data.Properties.Set("Block.BlockKind", "Video");
                    if (string.IsNullOrEmpty(coverimageblob) == false)
                    {
                        data.Properties.Set("Block.CoverImage", coverimageblob);
                    }
                    // The cover image is kept even without a source; with no content blob the
                    // branch stops here, and the block stays a preview if it started as one.
                    if (string.IsNullOrEmpty(contentblob)) break;

                    data.Properties.Set("Block.Source", contentblob);
                    data.Properties.Remove("Document.Preview");
                }
                break;
                case "FileContainer":
                {
                    data.Properties.Set("Block.BlockKind", "FileContainer");
                }
                break;
                case "HTMLText":
                {
                    data.Properties.Set("Block.BlockKind", "HTMLText");
                    // Without an editor view model the HTML block keeps only its kind and any
                    // preview flag.
                    if (viewmodel == null) break;
                    data.Properties.Set("Block.Source", viewmodel.HTMLContentText);
                    data.Properties.Remove("Document.Preview");
                }
                break;
                case "Webpage":
                {
                    data.Properties.Set("Block.BlockKind", "Webpage");
                    if (viewmodel == null) break;
                    data.Properties.Set("Block.Caption", viewmodel.ContentText);
                    // This overwrites any abstract set from abstracttext; for example, TitleText
                    // "News" and DescriptionText "Daily" give "News - Daily".
                    data.Properties.Set("Abstract.Text", $"{viewmodel.TitleText} - {viewmodel.DescriptionText}");
                    if (string.IsNullOrEmpty(coverimageblob) == false)
                    {
                        data.Properties.Set("Block.CoverImage", coverimageblob);
                    }
                    data.Properties.Set("Block.Source", viewmodel.ExtractUrlText);
                    data.Properties.Remove("Document.Preview");
                }
                break;
                case "Collection":
                {
                    // A collection replaces the block built so far with a new CollectionSection,
                    // discarding the caption, abstract and preview state set above. It re-applies
                    // the shared metadata, always starts as a preview and gets a default
                    // collection title.
                    data = new DataItem()
                    {
                        Name = "CollectionSection",
                        Guid = Guid.NewGuid().ToString().ToUpper(),
                        Properties = new(),
                        Items = []
                    };

                    data.Properties.Set("Document.Preview", "True");
                    data.Properties.Set("Document.EditingMode", editingmode);
                    data.Properties.Set("Data.CreateTimestamp", DateTimeOffset.UtcNow.ToString("O"));
                    data.Properties.Set("Data.UpdateTimestamp", DateTimeOffset.UtcNow.ToString("O"));

                    data.Properties.Set("Comment.HasComment", "False");
                    data.Properties.Set("Control.UpdateFlag", Guid.NewGuid().ToString().ToUpper());
                    data.Properties.Set("Control.UpdateTimestamp", DateTimeOffset.UtcNow.ToString("O"));

                    var ownerentity = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
                    if (ownerentity != null)
                    {
                        data.Properties.Set("CopyrightData.OwnerUserGuid", ownerentity.RowKey);
                    }

                    data.Properties.Set("Document.EditingMode", editingmode);
                    data.Properties.Set("Collection.Text", "새로운 모아보기");
                }
                break;
                case "YoutubeVideo":
                {
                    // This kind and the other kinds that set only Block.BlockKind, such as
                    // FileContainer, keep any preview flag set above.
                    data.Properties.Set("Block.BlockKind", "YoutubeVideo");
                }
                break;
                case "MapContainer":
                {
                    data.Properties.Set("Block.BlockKind", "MapContainer");
                }
                break;
                case "PDFDocument":
                {
                    data.Properties.Set("Block.BlockKind", "PDFDocument");
                }
                break;
                case "SelviMexLink":
                {
                    data.Properties.Set("Block.BlockKind", "SelviMexLink");
                }
                break;
            }

            // MDXDoc, Story, a null mode and every unlisted mode share the default branch, which
            // inserts after the selected item. ShortStory and the timeline-style modes always
            // insert at index 1 and add the block at the top of the view section.
            switch(editingmode)
            {
                case "MDXDoc":
                case "Story":
                default:
                {
                    var currentviewitem = GetCurrentSelectedSelviMexIemViewModel();
                    if (currentviewitem != null)
                    {
                        // If the selected item sits at index 4, the new item goes to index 5 and
                        // the data is inserted into the view section relative to the selected
                        // item's Data. If the item is not found (index -1), nothing is inserted,
                        // yet the save below still runs.
                        var currentviewitemindex = SelviMexContentItems.IndexOf(currentviewitem);
                        if (currentviewitemindex > -1)
                        {
                            // When a view model already exists for this data item, the insert and
                            // the selection are both skipped.
                            if (FindSelviMexItemViewModel(data) is null)
                            {
                                var item = await GetSelviMexItemViewModel(data, editingmode);
                                SelviMexContentItems.Insert(currentviewitemindex + 1, item);
                                SelviMexUtility.InsertDocumentViewItem(GetViewSection(CurrentSelviMexContent), currentviewitem.Data, data);

                                SelectSelviMexContentItem(item);
                            }

                            currentviewitem = null;
                        }
                    }
                    else
                    {
                        // With nothing selected, the block goes to index 1 of the item list,
                        // leaving index 0 in place, and to the top of the document's view section.
                        if (FindSelviMexItemViewModel(data) is null)
                        {
                            var item = await GetSelviMexItemViewModel(data, editingmode);
                            SelviMexContentItems.Insert(1, item);
                            SelviMexUtility.AddDocumentViewItemOnTop(GetViewSection(CurrentSelviMexContent), data);

                            SelectSelviMexContentItem(item);
                        }
                    }
                }
                break;
                case "ShortStory":
                {
                    if (FindSelviMexItemViewModel(data) is null)
                    {
                        var item = await GetSelviMexItemViewModel(data, editingmode);
                        SelviMexContentItems.Insert(1, item);
                        // The short-story flag is set after insertion and before video loading, so
                        // LoadVideoPlay runs on an item already marked as a short video story.
                        item.IsShortVideoStory = true;
                        item.LoadVideoPlay();
                        SelviMexUtility.AddDocumentViewItemOnTop(GetViewSection(CurrentSelviMexContent), data);

                        SelectSelviMexContentItem(item);
                    }
                }
                break;
                case "TimeLine":
                case "Social":
                case "JournalBook":
                case "MDXTimelineDoc":
                case "CommMDXTimelineDoc":
                {
                    if (FindSelviMexItemViewModel(data) is null)
                    {
                        var item = await GetSelviMexItemViewModel(data, editingmode);
                        SelviMexContentItems.Insert(1, item);

                        SelviMexUtility.AddDocumentViewItemOnTop(GetViewSection(CurrentSelviMexContent), data);

                        SelectSelviMexContentItem(item);
                    }
                }
                break;
            };

            // The save runs once, whichever branch ran, so the current entity is written even when
            // no item was inserted; UpdateToCList runs only after the save completes.
            await SaveSelviMexContent(_currentSelviMexDataEntity);
            await UpdateToCList();
        }

        /// <summary>
        /// The toolkit generates a ReleaseCommand from this method.
        /// </summary>
        [RelayCommand]
        private async void Release()
        {
            // Any exception during teardown is caught and ignored, so the steps after a throwing
            // step do not run.
            try
            {
                // These calls must come before _currentSelviMexDataEntity is cleared below. The
                // tokens are built from its RowKey, so with the entity already null they would
                // become "RensaTix" and "RensaTix.Edit" and would not name the same channels.
                WeakReferenceMessenger.Default.Unregister<MessageData, string>(this, $"RensaTix{_currentSelviMexDataEntity?.RowKey}");
                WeakReferenceMessenger.Default.Unregister<MessageData, string>(this, $"RensaTix{_currentSelviMexDataEntity?.RowKey}.Edit");
                WeakReferenceMessenger.Default.Unregister<MessageData, string>(this, "SystemUIEvents");
                (_selviMexChatManagerPopupPopup?.BindingContext as RensaTixChatViewModel)?.Dispose();
                _selviMexChatManagerPopupPopup = null;
                (_selviMexEditChatManagerPopupPopup?.BindingContext as RensaTixChatViewModel)?.Dispose();
                _selviMexEditChatManagerPopupPopup = null;

                _currentSelviMexDataEntity = null;
                CurrentSelviMexContent = null;
                SavedSelviMexContent = null;
                if (SelviMexContentItems != null)
                {
                    // Items and ToC entries are disposed before the collections are cleared, since
                    // clearing first would lose the references needed to dispose them; null
                    // entries are skipped.
                    foreach (var item in SelviMexContentItems)
                    {
                        item?.Dispose();
                    }
                }

                if (ToCList != null)
                {
                    foreach (var item in ToCList)
                    {
                        item?.Dispose();
                    }
                }

                SelviMexContentItems?.Clear();
                SelviMexContentItems = null;
                ToCList?.Clear();
                ToCList = null;
                SelviMexItemCommand = null;
                NavigateCommand = null;
                GestureCommand = null;
                // Forces a blocking, compacting collection of all generations, then waits for
                // finalizers to finish so that objects they release can be reclaimed by the next
                // collection.
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced, true, true);
                GC.WaitForPendingFinalizers();
                GC.Collect(); // free the collected values
            }
            catch (Exception) {}

            return;
        }
    }
}

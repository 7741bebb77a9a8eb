/*
 * Turns document section data into item view models for a content list and deletes the stored
 * files a removed inner document points to. GetSelviMexItemViewModel picks a path by section name
 * and, for blocks, by block kind. Before building anything it looks up SelviMexContentItems by
 * data Guid, so a section already in the list is refreshed rather than added twice.
 * GetSelectedSelviMexItemItem walks the same list and sets or clears the selection flag on every
 * entry. RemoveInnerDocData walks a DataItem tree depth first, awaiting one RemoveFileAtContainer
 * call at a time against ObroLixServiceManager.SelviMexDataContainer, and calls itself again for
 * nested inner document and collection sections.
 */
using System.Collections.ObjectModel;
using RensaTix.Views.SelviMex;
using CommunityToolkit.Mvvm.ComponentModel;
using DravaRen.Data;
using VelleRio.CloudService.Azure.CloudServices;

namespace RensaTix.ViewModel
{
    public partial class SelviMexContentViewModel : ObservableObject
    {
        /// <summary>
        /// Returns a new item view model only when no existing entry in SelviMexContentItems
        /// has the same data Guid; when one exists it is refreshed in place with UpdateContent and
        /// null is returned, so callers must treat null as "already shown" as well as "unknown
        /// section". The editingmode argument is not read; the mode passed on comes from
        /// _isEditorMode.
        /// </summary>
        private async Task<SelviMexContentViewItemViewModel?> GetSelviMexItemViewModel(DataItem item, string editingmode)
        {
            // Stays null unless a new view model is built below, so an unknown section name, an
            // unlisted block kind or an item already in the list all return null.
            SelviMexContentViewItemViewModel? viewmodel = null;

            // The section kind comes from the data item's Name, for example "BlockSection" or
            // "InnerDocSection", and each case below matches that string exactly, with case
            // counted.
            string type = item.Name;
            switch (type)
            {
                case "BlockSection":
                    {
                        // The 'as string' cast turns a missing or non-string property into null. A
                        // null blockkind matches no case in the inner switch, so such a block
                        // yields null.
                        string blockkind = item.Properties.Get("Block.BlockKind") as string;
                        string cover = item.Properties.Get("Block.CoverImage") as string;
                        string caption = item.Properties.Get("Block.CaptionText") as string;
                        string text = item.Properties.Get("Block.Text") as string;
                        string abstext = item.Properties.Get("Abstract.Text") as string;
                        // Only FileContainer and the kinds listed in the second group lead to a
                        // view model. Any other kind falls out of this switch with viewmodel still
                        // null.
                        switch (blockkind)
                        {
                            case "FileContainer":
                                // The lookup runs before construction so that a block already in
                                // SelviMexContentItems is never added twice.
                                SelviMexContentViewItemViewModel item1 = GetContaintedViewItem(item);
                                    
                                if (item1 != null)
                                {
                                    item1.UpdateContent();
                                    // This break leaves the inner switch, not the method. The
                                    // outer break that follows then returns the null viewmodel.
                                    break;
                                }
                                // The display mode comes from _isEditorMode: true gives "Editor"
                                // and false gives "View". Width and height limits are read from
                                // the current collection view size at the moment of construction,
                                // and the shared GestureCommand is copied onto the new item.
                                viewmodel = new SelviMexContentViewItemViewModel(CurrentLocale,
                                                                                type,
                                                                                blockkind,
                                                                                item,
                                                                                SelviMexItemCommand,
                                                                                _isEditorMode?"Editor":"View",
                                                                                ObroLixServiceManager.SelviMexDataContainer,
                                                                                widthLimit: CollectionViewWidth,
                                                                                heightLimit: CollectionViewHeight)
                                { GestureCommand = GestureCommand };
                                break;

                            // Both "YouttubeVideo" and "YoutubeVideo" are accepted. Every kind in
                            // this group follows the same build-or-refresh path as FileContainer.
                            case "YouttubeVideo":
                            case "Image":
                            case "Video":
                            case "ImageList":
                            case "Decorator":
                            case "PresenationData":
                            case "YoutubeVideo":
                            case "MapContainer":
                            case "PDFDocument":
                            case "SelviMexLink":
                            case "Webpage":
                            case "Text":
                            case "HTMLText":
                            case "HeaderText":
                            case "MDXLinkDoc":
                            case "SocialFeedData":
                                SelviMexContentViewItemViewModel item2 = GetContaintedViewItem(item);

                                if (item2 != null)
                                {
                                    item2.UpdateContent();
                                    break;
                                }


                                viewmodel = new SelviMexContentViewItemViewModel(CurrentLocale,
                                                                                type,
                                                                                blockkind,
                                                                                item,
                                                                                SelviMexItemCommand,
                                                                                _isEditorMode ? "Editor" : "View",
                                                                                ObroLixServiceManager.SelviMexDataContainer,
                                                                                widthLimit: CollectionViewWidth,
                                                                                heightLimit: CollectionViewHeight)
                                { GestureCommand = GestureCommand };

                                break;
                        }

                        break;
                    }
                // Inner document, collection and book chapter sections share one pattern: refresh
                // an existing entry, or else build a new view model with a null block kind,
                // because those sections are not typed by Block.BlockKind.
                case "InnerDocSection":
                    {
                        // Same Guid check as for blocks. A match is refreshed and the method
                        // returns null.
                        SelviMexContentViewItemViewModel item1 = GetContaintedViewItem(item);

                        if (item1 != null)
                        {
                            item1.UpdateContent();
                            break;
                        }

                        // A null is passed where blocks pass their block kind. The item view model
                        // has to tell these sections apart by the type argument alone.
                        viewmodel = new SelviMexContentViewItemViewModel(CurrentLocale,
                                                                            type,
                                                                            null,
                                                                            item,
                                                                            SelviMexItemCommand,
                                                                            _isEditorMode ? "Editor" : "View",
                                                                            ObroLixServiceManager.SelviMexDataContainer,
                                                                            widthLimit: CollectionViewWidth,
                                                                            heightLimit: CollectionViewHeight)
                        { GestureCommand = GestureCommand };

                        string editingtmode = item.Properties.Get("Document.EditingMode") as string;

                        break;
                       
                    }
                // Follows the same refresh-or-create path as InnerDocSection, with
                // "CollectionSection" as the type string.
                case "CollectionSection":
                    {
                        SelviMexContentViewItemViewModel item1 = GetContaintedViewItem(item);

                        if (item1 != null)
                        {
                            item1.UpdateContent();
                            break;
                        }

                        viewmodel = new SelviMexContentViewItemViewModel(CurrentLocale,
                                                                        type,
                                                                        null,
                                                                        item,
                                                                        SelviMexItemCommand,
                                                                        _isEditorMode ? "Editor" : "View",
                                                                        ObroLixServiceManager.SelviMexDataContainer,
                                                                        widthLimit: CollectionViewWidth,
                                                                        heightLimit: CollectionViewHeight)
                        { GestureCommand = GestureCommand };

                        string editingtmode = item.Properties.Get("Document.EditingMode") as string;

                        break;
                    }

                // Follows the same refresh-or-create path again. No other section name has a case,
                // so names such as "TitleSection" or "FunctionSection" always return null here.
                case "BookChapterSection":
                    {
                        SelviMexContentViewItemViewModel item1 = GetContaintedViewItem(item);

                        if (item1 != null)
                        {
                            item1.UpdateContent();
                            break;
                        }

                        viewmodel = new SelviMexContentViewItemViewModel(CurrentLocale,
                                                                        type,
                                                                        null,
                                                                        item,
                                                                        SelviMexItemCommand,
                                                                        _isEditorMode ? "Editor" : "View",
                                                                        ObroLixServiceManager.SelviMexDataContainer,
                                                                        widthLimit: CollectionViewWidth,
                                                                        heightLimit: CollectionViewHeight)
                        { GestureCommand = GestureCommand };

                        string editingtmode = item.Properties.Get("Document.EditingMode") as string;

                        break;
                    }
            }

            // Example: with _isEditorMode true and a new "Image" block whose Guid is not in the
            // list, this returns a view model in "Editor" mode. Called again with the same
            // DataItem, it finds that entry, calls UpdateContent and returns null.
            return viewmodel;

        }

        /// <summary>
        /// Linear search by data Guid over the current content items; returns the first match or
        /// null when the list has no entry for this item. Cost grows with the number of items, and
        /// GetSelviMexItemViewModel calls it once per section.
        /// </summary>
        private SelviMexContentViewItemViewModel GetContaintedViewItem(DataItem data)
        {
            // The comparison uses the Guid of each entry's Data, not the view model's own Guid
            // property. GetSelectedSelviMexItemItem matches on that other property.
            foreach (SelviMexContentViewItemViewModel itemViewModel in SelviMexContentItems)
            {
                // string.Equals with two nulls is true, so an item with a null Guid matches the
                // first entry whose Data.Guid is also null.
                if (string.Equals(itemViewModel.Data.Guid, data.Guid))
                    return itemViewModel;
            }

            return null;
        }
        /// <summary>
        /// Marks the entry whose Guid equals the argument as selected and clears the flag on every
        /// other entry, so selection is exclusive across the list. It returns the matched entry, or
        /// null when none matches, and in that case every entry ends up deselected.
        /// </summary>
        private SelviMexContentViewItemViewModel GetSelectedSelviMexItemItem(string guid)
        {
            // The loop does not stop at the first match. If several entries share the Guid, all of
            // them are flagged and the last one is returned.
            SelviMexContentViewItemViewModel selected = null;

            foreach (SelviMexContentViewItemViewModel itemViewModel in SelviMexContentItems)
            {
                // Matching is ordinal and case-sensitive. A null guid matches entries whose Guid
                // is null.
                if (string.Equals(itemViewModel.Guid, guid))
                {
                    // Setting the flag on each entry, not only on the match, clears any earlier
                    // selection without keeping a separate "current" reference.
                    itemViewModel.IsItemSelected = true;
                    selected = itemViewModel;
                }
                else
                {
                    itemViewModel.IsItemSelected = false;
                }
            }

            // Null here means no entry matched and all flags are now false.
            return selected;
        }

     

        #region
        /// <summary>
        /// Deletes from the data container every file that the child sections of the given DataItem
        /// refer to, and descends into nested inner documents and collections. Only stored files
        /// are removed, the DataItem tree itself is left unchanged, and removals are awaited one by
        /// one in document order. If a removal throws, the exception leaves this method and the
        /// files after it stay in storage.
        /// </summary>
        private async Task RemoveInnerDocData(DataItem data)
        {
            // Only the direct children are handled here. Deeper levels are reached only through
            // the recursive calls in the InnerDocSection and CollectionSection cases.
            foreach (DataItem item in data.Items)
            {
                string itemname = item.Name;
                // Section names without a case, and block kinds without one such as Text,
                // HTMLText, HeaderText, Decorator or FileContainer, remove no files.
                switch (itemname)
                {
                    case "TitleSection":
                        {
                            // A title section refers to at most one file, its cover image. An
                            // empty or non-string value skips the removal.
                            string source = item.Properties.Get("Title.CoverImage") as string;
                            if (string.IsNullOrEmpty(source))
                                break;

                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);

                            break;
                        }
                    // Cover, source and original source are read once for every block kind, and
                    // each case then removes only the ones that kind uses.
                    case "BlockSection":
                        {
                            string blockkind = item.Properties.Get("Block.BlockKind") as string;
                            string cover = item.Properties.Get("Block.CoverImage") as string;
                            string source = item.Properties.Get("Block.Source") as string;
                            string orgsource = item.Properties.Get("Block.OriginalSource") as string;
                            switch (blockkind)
                            {
                                // An image block removes its cover first and then its source.
                                // Either one may be missing on its own.
                                case "Image":
                                    {
                                        if (!string.IsNullOrEmpty(cover))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(cover, ObroLixServiceManager.SelviMexDataContainer);
                                        }

                                        if (!string.IsNullOrEmpty(source))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                                        }

                                        break;
                                    }
                                // Example: a list with a cover, a source and three sub-images,
                                // each with a source and a cover, gives up to 2 + 6 = 8 removals.
                                case "ImageList":
                                    {
                                        if (!string.IsNullOrEmpty(cover))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(cover, ObroLixServiceManager.SelviMexDataContainer);
                                        }

                                        if (!string.IsNullOrEmpty(source))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                                        }

                                        // Each sub-item stores its own files under the same
                                        // Block.* keys as the parent. The source and cover
                                        // variables are reused, so their values from the parent
                                        // block are overwritten.
                                        foreach (var subitem in item.Items)
                                        {
                                            source = subitem.Properties.Get("Block.Source") as string;
                                            if (!string.IsNullOrEmpty(source))
                                            {
                                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                                            }

                                            cover = subitem.Properties.Get("Block.CoverImage") as string;
                                            if (!string.IsNullOrEmpty(cover))
                                            {
                                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(cover, ObroLixServiceManager.SelviMexDataContainer);
                                            }
                                        }
                                        break;
                                    }
                                // Social feed sub-items store their files under SocialFeedData.*
                                // keys, not Block.* keys, so the parent and its children are read
                                // with different names.
                                case "SocialFeedData":
                                    {
                                        if (!string.IsNullOrEmpty(cover))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(cover, ObroLixServiceManager.SelviMexDataContainer);
                                        }

                                        if (!string.IsNullOrEmpty(source))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                                        }

                                        foreach (var subitem in item.Items)
                                        {
                                            // Within each sub-item the cover is removed before the
                                            // source, which is the reverse of the order used for
                                            // the parent block.
                                            cover = subitem.Properties.Get("SocialFeedData.CoverImage") as string;
                                            if (!string.IsNullOrEmpty(cover))
                                            {
                                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(cover, ObroLixServiceManager.SelviMexDataContainer);
                                            }

                                            source = subitem.Properties.Get("SocialFeedData.Source") as string;
                                            if (!string.IsNullOrEmpty(source))
                                            {
                                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                                            }
                                        }

                                        break;
                                    }
                                // Presentation sub-items contribute only their Block.Source file.
                                // A cover set on a sub-item is not read.
                                case "PresenationData":
                                    {
                                        if (!string.IsNullOrEmpty(cover))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(cover, ObroLixServiceManager.SelviMexDataContainer);
                                        }

                                        if (!string.IsNullOrEmpty(source))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                                        }

                                        // Each sub-item's source is removed in list order after
                                        // the parent's cover and source.
                                        foreach (var imageItem in item.Items)
                                        {
                                            source = imageItem.Properties.Get("Block.Source") as string;
                                            if (!string.IsNullOrEmpty(source))
                                            {
                                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                                            }
                                        }
                                        break;
                                    }

                                // A video block can hold up to three files: a cover, a source and
                                // an original source. Each one is removed only if it is non-empty.
                                case "Video":
                                    {
                                        if (!string.IsNullOrEmpty(cover))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(cover, ObroLixServiceManager.SelviMexDataContainer);
                                        }

                                        if (!string.IsNullOrEmpty(source))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                                        }

                                        if (!string.IsNullOrEmpty(orgsource))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(orgsource, ObroLixServiceManager.SelviMexDataContainer);
                                        }
                                        break;
                                    }

                                // Both spellings lead here. Only the cover image is stored,
                                // because the video itself lives outside the data container.
                                case "YouttubeVideo":
                                case "YoutubeVideo":
                                    {
                                        if (string.IsNullOrEmpty(cover))
                                            break;

                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(cover, ObroLixServiceManager.SelviMexDataContainer);

                                        break;
                                    }

                                 
                                // Web page blocks keep only a preview cover in the container, so
                                // nothing else is removed for them.
                                case "Webpage":
                                    {
                                        if (string.IsNullOrEmpty(cover))
                                            break;

                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(cover, ObroLixServiceManager.SelviMexDataContainer);

                                        break;
                                    }
                                // A PDF block removes its cover and then the document file itself.
                                case "PDFDocument":
                                    {
                                        if (!string.IsNullOrEmpty(cover))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(cover, ObroLixServiceManager.SelviMexDataContainer);
                                        }

                                        if (!string.IsNullOrEmpty(source))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(source, ObroLixServiceManager.SelviMexDataContainer);
                                        }

                                        break;
                                    }

                                // Link blocks of both kinds remove only their cover image.
                                case "SelviMexLink":
                                case "MDXLinkDoc":
                                    {
                                        if (string.IsNullOrEmpty(cover))
                                            break;

                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(cover, ObroLixServiceManager.SelviMexDataContainer);
                                        break;
                                    }

                                // A map block removes only its cover image. An empty cover ends
                                // this case at once.
                                case "MapContainer":
                                    {
                                        if (string.IsNullOrEmpty(cover))
                                            break;

                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(cover, ObroLixServiceManager.SelviMexDataContainer);
                                        break;
                                    }
                            }
                            break;
                        }
                    // A nested inner document is handled depth first: its own cover goes, then the
                    // recursive call removes the files of every section inside it.
                    case "InnerDocSection":
                        {
                            string cover = item.Properties.Get("InnerDocument.CoverImage") as string;
                            if (!string.IsNullOrEmpty(cover))
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(cover, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            // The recursive call sits inside the loop's await, so the whole
                            // subtree is finished before the next sibling section is handled.
                            await RemoveInnerDocData(item);

                            break;
                        }
                    // Collections are handled like inner documents, with a cover read from
                    // Collection.CoverImage and a recursive call over their items.
                    case "CollectionSection":
                        {
                            string cover = item.Properties.Get("Collection.CoverImage") as string;
                            if (!string.IsNullOrEmpty(cover))
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(cover, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            // Sections nested in the collection are processed through the same
                            // name switch, so collections inside collections are reached too.
                            await RemoveInnerDocData(item);

                            break;
                        }

                    // A function section may hold generated speech audio. Only FunctionItem
                    // children of the text-to-speech kind carry a file reference.
                    case "FunctionSection":
                        {
                            foreach (var functionitem in item.Items)
                            {
                                // Child items with any other name are skipped, even when they
                                // carry function properties.
                                if (functionitem.Name == "FunctionItem")
                                {
                                    string functionkind = functionitem.Properties.Get("Function.FunctionKind") as string;
                                    // Function kinds other than "TTSServiceFunction" have no
                                    // stored media, so nothing is removed for them.
                                    if (functionkind == "TTSServiceFunction")
                                    {
                                        // The audio file path comes from
                                        // Function.TextToSpeechMediaSource. A missing or empty
                                        // value means no audio was generated and nothing is
                                        // removed.
                                        string pronunciationaudioSource = functionitem.Properties.Get("Function.TextToSpeechMediaSource") as string;
                                        if (!string.IsNullOrEmpty(pronunciationaudioSource))
                                        {
                                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(pronunciationaudioSource, ObroLixServiceManager.SelviMexDataContainer);
                                        }
                                    }
                                }
                            }

                            break;
                        }
                }


            }
        }
        #endregion
        

    }
}

/*
 * Stores, loads, deletes, copies and creates document trees of DataItem nodes, keeping each tree
 * as table rows plus blobs in a storage container. Saving writes a TitleSection row with Index 0
 * and one row per ViewSection child numbered from 1. It recurses into CollectionSection and
 * InnerDocSection nodes, so each level is partitioned by its parent row's RowKey, and loading
 * reverses this. Deletion reads each row back, removes the blobs its node names, then deletes the
 * row. Copying and creating build a new tree, save a book entity, then call SaveOnDBAsync; copy
 * progress uses counters on the one shared instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Storage;
using DravaRen;
using DravaRen.Data;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace DravaRen.Helpers
{
    public partial class SelviMexHelper
    {
        /// <summary>
        /// Lazy with its default thread-safety mode runs the factory once, on the first read of
        /// Instance, even if several threads read it at the same moment. Every caller then shares
        /// one object, including the copy progress counters declared further down.
        /// </summary>
        private static readonly Lazy<SelviMexHelper> instanceHolder = new Lazy<SelviMexHelper>(() => new SelviMexHelper());
        public static SelviMexHelper Instance => instanceHolder.Value;

        /// <summary>
        /// The constructor is private, so Instance is the only way to reach the helper. That is why
        /// the progress fields used by CopySelviMexAsync are shared by every caller.
        /// </summary>
        private SelviMexHelper()
        {

        }

        /// <summary>
        /// Returns the owner Guid stored on the node. The "as string" cast gives null both when the
        /// property is absent and when it holds a value that is not a string.
        /// </summary>
        public static string GetSelviMexAuthorGuid(DataItem data)
        {
            return data.Properties.Get("CopyrightData.OwnerUserGuid") as string;
        }
        /// <summary>
        /// Resolves the owner Guid to the sign-in entity through the service manager. When the
        /// property is absent or empty it returns null without making any service call, so callers
        /// must handle a null author.
        /// </summary>
        public static async Task<PELTAVIAPlatformUserSignInItemEntity> GetSelviMexAuthorEntityAsync(DataItem data)
        {
            var userguid = data.Properties.Get("CopyrightData.OwnerUserGuid") as string;
            if(string.IsNullOrEmpty(userguid))
            {
                return null;
            }
            return await ObroLixServiceManager.Instance.GetPELTAVIAPlatformUserSignInItemEntityAsync(userguid);
        }

        /// <summary>
        /// Turns the Document.EditingMode text into the enum, folding several stored spellings onto
        /// one mode. For example, "MDXTimelineDoc" and "CommMDXTimelineDoc" both give TimeLine,
        /// "Social" gives SocialStory, and "MDXDoc" gives Story. Any other text, including
        /// "Magazine" or a missing value, yields Story.
        /// </summary>
        public static  SelviMexEditingMode GetSelviMexEditingMode(DataItem data)
        {
            var editmode = SelviMexEditingMode.Story;
            // Story is set before the try block. If reading the property throws, for instance
            // because data or its Properties is null, the empty catch leaves the mode at Story
            // instead of letting the exception escape.
            try
            {
                string editingmode = data.Properties.Get("Document.EditingMode") as string;
                // A null string in a C# switch matches no case label, so an absent or non-string
                // property goes to the default branch.
                switch (editingmode)
                {
                    case "Story":
                        editmode = SelviMexEditingMode.Story;
                        break;
                    case "TimeLine":
                        editmode = SelviMexEditingMode.TimeLine;
                        break;
                    case "ShortStory":
                        editmode = SelviMexEditingMode.ShortStory;
                        break;
                    case "Social":
                        editmode = SelviMexEditingMode.SocialStory;
                        break;
                    case "MDXDoc":
                        editmode = SelviMexEditingMode.Story;
                        break;
                    case "MDXTimelineDoc":
                        editmode = SelviMexEditingMode.TimeLine;
                        break;
                    case "CommMDXTimelineDoc":
                        editmode = SelviMexEditingMode.TimeLine;
                        break;
                    default:
                        editmode = SelviMexEditingMode.Story;
                        break;
                }
            }
            catch (Exception)
            {
            }

            return editmode;
        }

        
        /// <summary>
        /// Walks the direct children of data and removes, for each child, the blobs named by that
        /// child's section-specific properties. It then hands the same child to
        /// RemoveSelviMexBlobDataAsync, which dispatches on the child's own Name. The two methods
        /// call each other for InnerDocSection and CollectionSection nodes, which is how deeper
        /// levels are reached. Calls are awaited one at a time, and an exception from a removal
        /// call leaves this method, so later children are not visited.
        /// </summary>
        public async Task RemoveSelviMexBlobDataNextAsync(DataItem data)
        {
            // Only data.Items is walked here; the properties of data itself are not read. The
            // caller is expected to have handled the parent node's own blobs.
            foreach (var subitem in data.Items)
            {
                switch (subitem.Name)
                {
                    // A title node names at most one blob, its cover image.
                    case "TitleSection":
                    {
                        var coverimage = subitem.Properties.Get("Title.CoverImage") as string;
                        if (string.IsNullOrEmpty(coverimage) == false)
                        {
                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(coverimage,
                                ObroLixServiceManager.SelviMexDataContainer);
                        }
                    }
                        break;
                    case "BlockSection":
                    {
                        // All four candidate blob names are read once, before the kind is known.
                        // Each kind below uses only the subset that applies to it, and null or
                        // empty names are skipped.
                        var kind = subitem.Properties.Get("Block.BlockKind") as string;
                        var timage = subitem.Properties.Get("Block.CoverImage") as string;
                        var source = subitem.Properties.Get("Block.Source") as string;
                        var orgsource = subitem.Properties.Get("Block.OriginalSource") as string;
                        switch (kind)
                        {
                            // A file container names a cover image and a source, and each of its
                            // child items names its own file and cover.
                            case "FileContainer":
                            {
                                if (string.IsNullOrEmpty(timage) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage,
                                        ObroLixServiceManager.SelviMexDataContainer);
                                }

                                if (string.IsNullOrEmpty(source) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(source,
                                        ObroLixServiceManager.SelviMexDataContainer);
                                }

                                // Child file items keep their file under File.FileSource rather
                                // than Block.Source. The loop reuses the source and timage
                                // variables, which is harmless because the block's own values were
                                // already removed above.
                                foreach (var subsubitem in subitem.Items)
                                {
                                    source = subsubitem.Properties.Get("File.FileSource") as string;
                                    timage = subsubitem.Properties.Get("Block.CoverImage") as string;
                                    if (string.IsNullOrEmpty(source) == false)
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(source,
                                            ObroLixServiceManager.SelviMexDataContainer);
                                    }

                                    if (string.IsNullOrEmpty(timage) == false)
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage,
                                            ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                }
                            }
                                break;
                            // An Image block has no children to walk, only its cover and its
                            // source.
                            case "Image":
                                if (string.IsNullOrEmpty(timage) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage,
                                        ObroLixServiceManager.SelviMexDataContainer);
                                }

                                if (string.IsNullOrEmpty(source) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(source,
                                        ObroLixServiceManager.SelviMexDataContainer);
                                }

                                break;
                            // ImageList children store their images under the same Block.Source
                            // and Block.CoverImage keys as the block itself.
                            case "ImageList":
                            {
                                if (string.IsNullOrEmpty(timage) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage,
                                        ObroLixServiceManager.SelviMexDataContainer);
                                }

                                if (string.IsNullOrEmpty(source) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(source,
                                        ObroLixServiceManager.SelviMexDataContainer);
                                }

                                foreach (var subsubitem in subitem.Items)
                                {
                                    source = subsubitem.Properties.Get("Block.Source") as string;
                                    timage = subsubitem.Properties.Get("Block.CoverImage") as string;
                                    if (string.IsNullOrEmpty(source) == false)
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(source,
                                            ObroLixServiceManager.SelviMexDataContainer);
                                    }

                                    if (string.IsNullOrEmpty(timage) == false)
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage,
                                            ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                }
                            }
                                break;
                            // Social feed entries use their own SocialFeedData key names rather
                            // than the Block keys, so both key families are read here.
                            case "SocialFeedData":
                            {
                                if (string.IsNullOrEmpty(timage) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage,
                                        ObroLixServiceManager.SelviMexDataContainer);
                                }

                                if (string.IsNullOrEmpty(source) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(source,
                                        ObroLixServiceManager.SelviMexDataContainer);
                                }

                                foreach (var socialitem in subitem.Items)
                                {
                                    // Each entry's cover is removed before its source, both from
                                    // the same container as the parent block.
                                    timage = socialitem.Properties.Get("SocialFeedData.CoverImage") as string;
                                    if (string.IsNullOrEmpty(timage) == false)
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage,
                                            ObroLixServiceManager.SelviMexDataContainer);
                                    }

                                    source = socialitem.Properties.Get("SocialFeedData.Source") as string;
                                    if (string.IsNullOrEmpty(source) == false)
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(source,
                                            ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                }
                            }
                                break;
                            // This kind label is matched exactly as written. Its children carry
                            // Block.Source and Block.CoverImage, like ImageList children.
                            case "PresenationData":
                            {
                                if (string.IsNullOrEmpty(timage) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage,
                                        ObroLixServiceManager.SelviMexDataContainer);
                                }

                                if (string.IsNullOrEmpty(source) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(source,
                                        ObroLixServiceManager.SelviMexDataContainer);
                                }

                                foreach (var subsubitem in subitem.Items)
                                {
                                    source = subsubitem.Properties.Get("Block.Source") as string;
                                    timage = subsubitem.Properties.Get("Block.CoverImage") as string;
                                    if (string.IsNullOrEmpty(source) == false)
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(source,
                                            ObroLixServiceManager.SelviMexDataContainer);
                                    }

                                    if (string.IsNullOrEmpty(timage) == false)
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage,
                                            ObroLixServiceManager.SelviMexDataContainer);
                                    }
                                }
                            }
                                break;
                            // Video is the only kind that also removes Block.OriginalSource, so
                            // three blobs can go for one video block.
                            case "Video":
                            {
                                if (string.IsNullOrEmpty(timage) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage,
                                        ObroLixServiceManager.SelviMexDataContainer);
                                }

                                if (string.IsNullOrEmpty(source) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(source,
                                        ObroLixServiceManager.SelviMexDataContainer);
                                }

                                if (string.IsNullOrEmpty(orgsource) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(orgsource,
                                        ObroLixServiceManager.SelviMexDataContainer);
                                }
                            }
                                break;
                            // Both spellings of the label share one branch. Only the cover image
                            // is a stored blob for these kinds; Block.Source is not removed.
                            case "YouttubeVideo":
                            case "YoutubeVideo":
                            {
                                if (string.IsNullOrEmpty(timage) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage,
                                        ObroLixServiceManager.SelviMexDataContainer);
                                }
                            }
                                break;
                            // For a web page block only the stored cover image is removed.
                            case "Webpage":
                            {
                                if (string.IsNullOrEmpty(timage) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage,
                                        ObroLixServiceManager.SelviMexDataContainer);
                                }
                            }
                                break;
                            // A PDF block removes its cover image and its source file.
                            case "PDFDocument":
                            {
                                if (string.IsNullOrEmpty(timage) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage,
                                        ObroLixServiceManager.SelviMexDataContainer);
                                }

                                if (string.IsNullOrEmpty(source) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(source,
                                        ObroLixServiceManager.SelviMexDataContainer);
                                }
                            }
                                break;
                            // For a map block only the stored cover image is removed.
                            case "MapContainer":
                            {
                                if (string.IsNullOrEmpty(timage) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage,
                                        ObroLixServiceManager.SelviMexDataContainer);
                                }
                            }
                                break;
                            // Link blocks remove only their own cover image. The document they
                            // point to, and its blobs, are left in place.
                            case "SelviMexLink":
                            case "MDXLinkDoc":
                            {
                                if (string.IsNullOrEmpty(timage) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(timage,
                                        ObroLixServiceManager.SelviMexDataContainer);
                                }
                            }
                                break;
                        }
                    }
                        break;

                    // The inner document's cover is removed here, then the node is passed on to
                    // the recursive call below. Because the call after the switch passes the same
                    // node on again, the node's subtree is walked once more.
                    case "InnerDocSection":
                    {
                        var cimage = subitem.Properties.Get("InnerDocument.CoverImage") as string;
                        if (string.IsNullOrEmpty(cimage) == false)
                        {
                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(cimage,
                                ObroLixServiceManager.SelviMexDataContainer);
                        }

                        // Nested collections and inner documents recurse through
                        // RemoveSelviMexBlobDataAsync, which calls back here for their children.
                        await RemoveSelviMexBlobDataAsync(subitem);
                    }
                        break;
                    // Handled the same way as InnerDocSection, except that the cover is read from
                    // Collection.CoverImage.
                    case "CollectionSection":
                    {
                        var cimage = subitem.Properties.Get("Collection.CoverImage") as string;
                        if (string.IsNullOrEmpty(cimage) == false)
                        {
                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(cimage,
                                ObroLixServiceManager.SelviMexDataContainer);
                        }

                        await RemoveSelviMexBlobDataAsync(subitem);
                    }
                        break;

                    // Function children name at most one blob each, the text-to-speech media under
                    // Function.TextToSpeechMediaSource.
                    case "FunctionSection":
                    {
                        foreach (var functionitem in subitem.Items)
                        {
                            var source = functionitem.Properties.Get("Function.TextToSpeechMediaSource") as string;
                            if (string.IsNullOrEmpty(source) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(source,
                                    ObroLixServiceManager.SelviMexDataContainer);
                            }
                        }
                    }
                        break;
                }

                // Each child is also passed to RemoveSelviMexBlobDataAsync after the switch, so the
                // same file names can be removed twice; removal is expected to tolerate a file
                // that no longer exists.
                await RemoveSelviMexBlobDataAsync(subitem);
            }
        }

        /// <summary>
        /// Removes the blobs named by one node, chosen by its Name. For InnerDocSection and
        /// CollectionSection it also hands the node to RemoveSelviMexBlobDataNextAsync, so their
        /// children are processed too. Nodes with any other Name, such as ViewSection or
        /// BookChapterSection, match no case: nothing is removed and their children are not
        /// visited.
        /// </summary>
        public async Task RemoveSelviMexBlobDataAsync(DataItem data)
        {
            switch (data.Name)
            {
                case "TitleSection":
                {
                    string coverImage = data.Properties.Get("Title.CoverImage") as string;
                    if (string.IsNullOrEmpty(coverImage) == false)
                    {
                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(coverImage,
                            ObroLixServiceManager.SelviMexDataContainer);
                    }

                    break;
                }
                case "BlockSection":
                {
                    // These keys and the per-kind rules below mirror
                    // RemoveSelviMexBlobDataNextAsync. A change to which blobs a block kind owns
                    // has to be made in both methods.
                    string blockKind = data.Properties.Get("Block.BlockKind") as string;
                    string coverImage = data.Properties.Get("Block.CoverImage") as string;
                    string source = data.Properties.Get("Block.Source") as string;
                    string originalSource = data.Properties.Get("Block.OriginalSource") as string;
                    switch (blockKind)
                    {
                        // FileContainer removes its own cover and source, then each child's
                        // File.FileSource and Block.CoverImage.
                        case "FileContainer":
                        {
                            if (string.IsNullOrEmpty(coverImage) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                    coverImage, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            if (string.IsNullOrEmpty(source) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                    source, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            // This loop reuses source and coverImage for each child, after the
                            // block's own values have already been used.
                            foreach (DataItem item in data.Items)
                            {
                                source = item.Properties.Get("File.FileSource") as string;
                                coverImage = item.Properties.Get("Block.CoverImage") as string;
                                if (string.IsNullOrEmpty(source) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                        source, ObroLixServiceManager.SelviMexDataContainer);
                                }

                                if (string.IsNullOrEmpty(coverImage) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                        coverImage, ObroLixServiceManager.SelviMexDataContainer);
                                }
                            }

                            break;
                        }
                        // Image removes only its cover and source; it has no child loop.
                        case "Image":
                            if (string.IsNullOrEmpty(coverImage) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                    coverImage, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            if (string.IsNullOrEmpty(source) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                    source, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            break;
                        // ImageList children are read with the Block keys, the same as the block
                        // itself.
                        case "ImageList":
                        {
                            if (string.IsNullOrEmpty(coverImage) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                    coverImage, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            if (string.IsNullOrEmpty(source) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                    source, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            foreach (DataItem item in data.Items)
                            {
                                source = item.Properties.Get("Block.Source") as string;
                                coverImage = item.Properties.Get("Block.CoverImage") as string;
                                if (string.IsNullOrEmpty(source) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                        source, ObroLixServiceManager.SelviMexDataContainer);
                                }

                                if (string.IsNullOrEmpty(coverImage) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                        coverImage, ObroLixServiceManager.SelviMexDataContainer);
                                }
                            }

                            break;
                        }
                        // Social feed children use the SocialFeedData key names for their cover
                        // and source.
                        case "SocialFeedData":
                        {
                            if (string.IsNullOrEmpty(coverImage) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                    coverImage, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            if (string.IsNullOrEmpty(source) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                    source, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            foreach (DataItem item in data.Items)
                            {
                                coverImage = item.Properties.Get("SocialFeedData.CoverImage") as string;
                                if (string.IsNullOrEmpty(coverImage) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                        coverImage, ObroLixServiceManager.SelviMexDataContainer);
                                }

                                source = item.Properties.Get("SocialFeedData.Source") as string;
                                if (string.IsNullOrEmpty(source) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                        source, ObroLixServiceManager.SelviMexDataContainer);
                                }
                            }

                            break;
                        }
                        // Children of this kind are read with the Block keys, as in ImageList.
                        case "PresenationData":
                        {
                            if (string.IsNullOrEmpty(coverImage) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                    coverImage, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            if (string.IsNullOrEmpty(source) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                    source, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            foreach (DataItem item in data.Items)
                            {
                                source = item.Properties.Get("Block.Source") as string;
                                coverImage = item.Properties.Get("Block.CoverImage") as string;
                                if (string.IsNullOrEmpty(source) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                        source, ObroLixServiceManager.SelviMexDataContainer);
                                }

                                if (string.IsNullOrEmpty(coverImage) == false)
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                        coverImage, ObroLixServiceManager.SelviMexDataContainer);
                                }
                            }

                            break;
                        }
                        // Video adds the original source to the cover and source removed by the
                        // other media kinds.
                        case "Video":
                            if (string.IsNullOrEmpty(coverImage) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                    coverImage, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            if (string.IsNullOrEmpty(source) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                    source, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            if (string.IsNullOrEmpty(originalSource) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                    originalSource, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            break;
                        // For either YouTube spelling only the cover image is removed.
                        case "YouttubeVideo":
                        case "YoutubeVideo":
                            if (string.IsNullOrEmpty(coverImage) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                    coverImage, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            break;
                        case "Webpage":
                            if (string.IsNullOrEmpty(coverImage) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                    coverImage, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            break;
                        // PDF removes its cover and its source.
                        case "PDFDocument":
                        {
                            if (string.IsNullOrEmpty(coverImage) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                    coverImage, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            if (string.IsNullOrEmpty(source) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                    source, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            break;
                        }
                        case "MapContainer":
                            if (string.IsNullOrEmpty(coverImage) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                    coverImage, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            break;
                        // Link blocks remove only their cover image here as well.
                        case "SelviMexLink":
                        case "MDXLinkDoc":
                            if (string.IsNullOrEmpty(coverImage) == false)
                            {
                                await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                    coverImage, ObroLixServiceManager.SelviMexDataContainer);
                            }

                            break;
                    }

                    break;
                }
                case "InnerDocSection":
                {
                    string coverImage = data.Properties.Get("InnerDocument.CoverImage") as string;
                    if (string.IsNullOrEmpty(coverImage) == false)
                    {
                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                            coverImage, ObroLixServiceManager.SelviMexDataContainer);
                    }

                    // Inner documents and collections recurse into their children through
                    // RemoveSelviMexBlobDataNextAsync, which calls back into this method for each
                    // child.
                    await RemoveSelviMexBlobDataNextAsync(data);
                    break;
                }
                case "CollectionSection":
                {
                    // Handled like InnerDocSection but with Collection.CoverImage. The child walk
                    // is then delegated to RemoveSelviMexBlobDataNextAsync.
                    string coverImage = data.Properties.Get("Collection.CoverImage") as string;
                    if (string.IsNullOrEmpty(coverImage) == false)
                    {
                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                            coverImage, ObroLixServiceManager.SelviMexDataContainer);
                    }

                    await RemoveSelviMexBlobDataNextAsync(data);
                    break;
                }
                // Only the text-to-speech media of each function child is removed.
                case "FunctionSection":
                {
                    foreach (DataItem item in data.Items)
                    {
                        string mediaSource = item.Properties.Get("Function.TextToSpeechMediaSource") as string;
                        if (string.IsNullOrEmpty(mediaSource) == false)
                        {
                            await ObroLixServiceManager.Instance.RemoveFileAtContainer(
                                mediaSource, ObroLixServiceManager.SelviMexDataContainer);
                        }
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// The parameter order is container then blob, while the service call takes blob then
        /// container. A null or empty blob returns false without any service call. Otherwise the
        /// service's own result is returned.
        /// </summary>
        public async Task<bool> RemoveFileOnContainerAsync(string container, string blob)
        {
            if (string.IsNullOrEmpty(blob))
            {
                return false;
            }

            return await ObroLixServiceManager.Instance.RemoveFileAtContainer(blob, container);
        }

        /// <summary>
        /// The blob's properties are fetched first and used as an existence check, so a missing
        /// source returns false without attempting the copy. Any exception from either call is
        /// caught and turned into false. The method returns true only when the copy itself reports
        /// success.
        /// </summary>
        public async Task<bool> CopyBlobAsync(string container, string src, string target)
        {
            try
            {
                var sourceProperties = await ObroLixServiceManager.Instance.GetBlobProperties(src, container);
                if (sourceProperties == null)
                {
                    return false;
                }

                if (!await ObroLixServiceManager.Instance.CopyBlobAsync(container, src, target))
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Two-container form of the copy, checking the source in srccontainer. The create methods
        /// use it to copy default cover images from the platformdata container into the book data
        /// container.
        /// </summary>
        public async Task<bool> CopyBlobAsync(string srccontainer, string desccontainer, string src, string target)
        {
            try
            {
                var sourceProperties = await ObroLixServiceManager.Instance.GetBlobProperties(src, srccontainer);
                if (sourceProperties == null)
                {
                    return false;
                }

                if (!await ObroLixServiceManager.Instance.CopyBlobAsync(srccontainer, desccontainer, src, target))
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a new node by writing dataorg to JSON and reading it back, then empties its
        /// Items. The copy keeps only the node's own Guid, Name and properties. It is used when
        /// saving container and title rows, whose children get rows of their own.
        /// </summary>
        public static DataItem SimpleDeepCopy(DataItem dataorg)
        {
            var datacpy = JsonDataController.LoadDataFromJSON<DataItem>(JsonDataController.GetJSONStringFromData(dataorg));
            datacpy.Items.Clear();
            return datacpy;
        }

        /// <summary>
        /// If the node has a child named ViewSection, that child's items are returned; otherwise
        /// the node's own items. The result is a new list, so a caller that iterates it can change
        /// the underlying Items without disturbing the loop.
        /// </summary>
        public static List<DataItem> GetSelviMexItemListV2(DataItem data)
        {
            var items = new List<DataItem>();
            var dataitems = data.GetDataItemByName("ViewSection") != null ? data.GetDataItemByName("ViewSection").Items : data.Items;
            foreach (var dataitem in dataitems)
            {
                items.Add(dataitem);
            }

            return items;
        }

        /// <summary>
        /// Unlike GetSelviMexItemListV2, this returns the live Items list itself, so changes made
        /// through it change the tree.
        /// </summary>
        public static List<DataItem> GetSelviMexNextItems(DataItem data)
        {
            return  data.GetDataItemByName("ViewSection") != null
                ? data.GetDataItemByName("ViewSection").Items
                : data.Items;
        }

        /// <summary>
        /// Saves each child of dataparent as a row whose PartitionKey is the parent row's RowKey
        /// and whose RowKey is the child's Guid. Index follows list order starting at 1. Collection
        /// and inner-document rows recurse so their children are partitioned under their own
        /// RowKey. userguid becomes Author on every row at this level and below.
        /// </summary>
        public async Task SaveOnDBNextAsync(SelviMexDataItemEntity entityparent, DataItem dataparent, string userguid)
        {
            int index = 1;
            var dataitems = GetSelviMexItemListV2(dataparent);
            foreach (var data in dataitems)
            {
                switch (data.Name)
                {
                    case "BlockSection":
                    {
                        var createtime = data.Properties.Get("Data.CreateTimestamp") as string;
                        var updatetime = data.Properties.Get("Data.UpdateTimestamp") as string;
                        // A missing UpdateTimestamp gives the current UTC time. A present one goes
                        // through DateTimeOffset.Parse, which throws FormatException on text it
                        // cannot read, and that stops the whole save.
                        DateTimeOffset? datetoupdate = string.IsNullOrEmpty(updatetime)
                            ? DateTimeOffset.UtcNow
                            : DateTimeOffset.Parse(updatetime);
                        var kind = data.Properties.Get("Block.BlockKind") as string;
                        // The existing row is looked up only to keep its RecordTimestamp. A block
                        // saved for the first time takes the node's update time instead, which is
                        // the value LoadFromDBNextAsync sorts by in timeline-like modes.
                        var entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataItemEntity>(e =>
                        e.RowKey == data.Guid && e.PartitionKey == entityparent.RowKey);
                        if (entity == null)
                        {
                            entity = new SelviMexDataItemEntity(data.Guid, entityparent.RowKey)
                            {
                                RecordTimestamp = datetoupdate.Value,
                                Section = data.Name,
                                Kind = kind,
                                Data = JsonDataController.GetJSONStringFromData(data),
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                            };
                        }
                        else
                        {
                            // A fresh entity replaces the fetched one. Of the stored row, only
                            // RecordTimestamp carries over into the object that is saved.
                            entity = new SelviMexDataItemEntity(data.Guid, entityparent.RowKey)
                            {
                                Section = data.Name,
                                Kind = kind,
                                Data = JsonDataController.GetJSONStringFromData(data),
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                                RecordTimestamp = entity.RecordTimestamp,
                            };
                        }

                        // Block rows hold the whole node JSON, children included. The items of an
                        // ImageList or FileContainer therefore live inside this row, not in rows
                        // of their own, and are read back whole on load.
                        entity.SetData(JsonDataController.GetJSONStringFromData(data));

                        // DataMode here follows the child's own Document.EditingMode and stays
                        // "Story" when that is absent or unmatched. Example: "MDXTimelineDoc"
                        // gives "Timeline", written with a lowercase l, unlike the "TimeLine"
                        // editing-mode text.
                        var editingmode = data.Properties.Get("Document.EditingMode") as string;
                        switch (editingmode)
                        {
                            case "ShortStory":
                                entity.DataMode = "ShortStory";
                                break;
                            case "TimeLine":
                            case "MDXTimelineDoc":
                            case "CommMDXTimelineDoc":
                                entity.DataMode = "Timeline";
                                break;
                            case "Social":
                                entity.DataMode = "Social";
                                break;
                        }

                        await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(entity);
                        break;
                    }
                    // Both section names are saved with Section "CollectionSection". The loaders
                    // only have a CollectionSection case, so inner documents come back through the
                    // same branch and are recursed into like collections.
                    case "CollectionSection":
                    case "InnerDocSection":
                    {
                        var createtime = data.Properties.Get("Data.CreateTimestamp") as string;
                        var updatetime = data.Properties.Get("Data.UpdateTimestamp") as string;
                        DateTimeOffset? datetoupdate = string.IsNullOrEmpty(updatetime)
                            ? DateTimeOffset.UtcNow
                            : DateTimeOffset.Parse(updatetime);

                        var entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataItemEntity>(e =>
                        e.RowKey == data.Guid && e.PartitionKey == entityparent.RowKey);
                        if (entity == null)
                        {
                            entity = new SelviMexDataItemEntity(data.Guid, entityparent.RowKey)
                            {
                                RecordTimestamp = datetoupdate.Value,
                                Section = "CollectionSection",
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                            };
                        }
                        else
                        {
                            entity = new SelviMexDataItemEntity(data.Guid, entityparent.RowKey)
                            {
                                Section = "CollectionSection",
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                                RecordTimestamp = entity.RecordTimestamp,
                            };
                        }

                        // The row holds the node without its children, via SimpleDeepCopy; the
                        // children are written as separate rows by the recursive call below.
                        entity.SetData(JsonDataController.GetJSONStringFromData(SimpleDeepCopy(data)));

                        var editingmode = data.Properties.Get("Document.EditingMode") as string;
                        switch (editingmode)
                        {
                            case "ShortStory":
                                entity.DataMode = "ShortStory";
                                break;
                            case "TimeLine":
                            case "MDXTimelineDoc":
                            case "CommMDXTimelineDoc":
                                entity.DataMode = "Timeline";
                                break;
                            case "Social":
                                entity.DataMode = "Social";
                                break;
                        }

                        await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(entity);
                        // The parent row is saved before its children, and the new entity's
                        // RowKey, which is data.Guid, becomes the partition key for the next
                        // level.
                        await SaveOnDBNextAsync(entity, data, userguid);
                        break;
                    }
                    // A chapter row stores only the chapter node's properties and has no recursion
                    // here. The books inside a chapter are separate book entities partitioned by
                    // the chapter's Guid, as CopySelviMexAsync reads them.
                    case "BookChapterSection":
                    {
                        var createtime = data.Properties.Get("Data.CreateTimestamp") as string;
                        var updatetime = data.Properties.Get("Data.UpdateTimestamp") as string;
                        DateTimeOffset? datetoupdate = string.IsNullOrEmpty(updatetime)
                            ? DateTimeOffset.UtcNow
                            : DateTimeOffset.Parse(updatetime);

                        var entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataItemEntity>(e =>
                        e.RowKey == data.Guid && e.PartitionKey == entityparent.RowKey);
                        if (entity == null)
                        {
                            entity = new SelviMexDataItemEntity(data.Guid, entityparent.RowKey)
                            {
                                RecordTimestamp = datetoupdate.Value,
                                Section = "BookChapterSection",
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                            };
                        }
                        else
                        {
                            entity = new SelviMexDataItemEntity(data.Guid, entityparent.RowKey)
                            {
                                Section = "BookChapterSection",
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                                RecordTimestamp = entity.RecordTimestamp,
                            };
                        }

                        entity.SetData(JsonDataController.GetJSONStringFromData(SimpleDeepCopy(data)));

                        var editingmode = data.Properties.Get("Document.EditingMode") as string;
                        switch (editingmode)
                        {
                            case "ShortStory":
                                entity.DataMode = "ShortStory";
                                break;
                            case "TimeLine":
                            case "MDXTimelineDoc":
                            case "CommMDXTimelineDoc":
                                entity.DataMode = "Timeline";
                                break;
                            case "Social":
                                entity.DataMode = "Social";
                                break;
                        }

                        await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(entity);

                        break;
                    }
                }

                // Index increases for every child, including children whose Name matches no case
                // and get no row. Example: children Block, FunctionSection, Collection are saved
                // with Index 1 and 3.
                index++;
            }
        }

        /// <summary>
        /// Saves a whole document under the book entity's RowKey. The title row is written with
        /// Index 0, then each item from GetSelviMexItemListV2 is written with Index 1, 2 and so on,
        /// recursing for containers. The owner Guid and editing mode are read once from the root
        /// and applied to every top-level row.
        /// </summary>
        public async Task SaveOnDBAsync(SelviMexDataEntity selvimexentity, DataItem dataroot)
        {
            var signedInUser = GlobalParameters.Instance.UserEntity;
            var editingmode = dataroot.Properties.Get("Document.EditingMode") as string;
            var userguid = dataroot.Properties.Get("CopyrightData.OwnerUserGuid") as string;

            var createtime = dataroot.Properties.Get("Data.CreateTimestamp") as string;
            var updatetime = dataroot.Properties.Get("Data.UpdateTimestamp") as string;
            // The root's update time is used only for a title row that does not exist yet. An
            // unreadable timestamp makes DateTimeOffset.Parse throw before anything is saved.
            DateTimeOffset? datetoupdate = string.IsNullOrEmpty(updatetime)
                ? DateTimeOffset.UtcNow
                : DateTimeOffset.Parse(updatetime);

            // Only a root named TitleSection produces a title row. For any other root the children
            // are still saved, but no Index 0 row is written.
            if (dataroot.Name == "TitleSection")
            {
                var entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataItemEntity>(e =>
                e.RowKey == dataroot.Guid && e.PartitionKey == selvimexentity.RowKey);
                if (entity == null)
                {
                    // Index 0 makes the title row sort ahead of every child, since children start
                    // at 1 in the Index ordering of LoadFromDBAsync.
                    entity = new SelviMexDataItemEntity(dataroot.Guid, selvimexentity.RowKey)
                    {
                        RecordTimestamp = datetoupdate.Value,
                        Section = dataroot.Name,
                        DataMode = "Story",
                        Author = userguid,
                        Index = 0,
                    };
                }
                else
                {
                    entity = new SelviMexDataItemEntity(dataroot.Guid, selvimexentity.RowKey)
                    {
                        Section = dataroot.Name,
                        DataMode = "Story",
                        Author = userguid,
                        Index = 0,
                        RecordTimestamp = entity.RecordTimestamp,
                    };
                }
                // The title row keeps the root without its children, so the ViewSection and its
                // contents are stored only as the child rows written below.
                entity.SetData(JsonDataController.GetJSONStringFromData(SimpleDeepCopy(dataroot)));

                // The mapping matches the one in SaveOnDBNextAsync; any other mode, including
                // "Magazine", stays "Story".
                switch (editingmode)
                {
                    case "ShortStory":
                        entity.DataMode = "ShortStory";
                        break;
                    case "TimeLine":
                    case "MDXTimelineDoc":
                    case "CommMDXTimelineDoc":
                        entity.DataMode = "Timeline";
                        break;
                    case "Social":
                        entity.DataMode = "Social";
                        break;
                }
                await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(entity);
            }

            // Numbering restarts at 1 for the root's items, right after the title's 0.
            int index = 1;
            var dataitems = GetSelviMexItemListV2(dataroot);
            foreach (var data in dataitems)
            {
                switch (data.Name)
                {
                    case "BlockSection":
                    {
                        var sectioncreatetime = data.Properties.Get("Data.CreateTimestamp") as string;
                        var sectionupdatetime = data.Properties.Get("Data.UpdateTimestamp") as string;
                        DateTimeOffset? sectiondatetoupdate = string.IsNullOrEmpty(sectionupdatetime)
                            ? DateTimeOffset.UtcNow
                            : DateTimeOffset.Parse(sectionupdatetime);

                        var kind = data.Properties.Get("Block.BlockKind") as string;
                        var entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataItemEntity>(e =>
                        e.RowKey == data.Guid && e.PartitionKey == selvimexentity.RowKey);
                        if (entity == null)
                        {
                            // A new block row takes the block's own update time, or the current
                            // UTC time when the block has none.
                            entity = new SelviMexDataItemEntity(data.Guid, selvimexentity.RowKey)
                            {
                                RecordTimestamp = sectiondatetoupdate.Value,
                                Section = data.Name,
                                Kind = kind,
                                Data = JsonDataController.GetJSONStringFromData(data),
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                            };
                        }
                        else
                        {
                            entity = new SelviMexDataItemEntity(data.Guid, selvimexentity.RowKey)
                            {
                                Section = data.Name,
                                Kind = kind,
                                Data = JsonDataController.GetJSONStringFromData(data),
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                                RecordTimestamp = entity.RecordTimestamp,
                            };
                        }

                        // As in SaveOnDBNextAsync, the block row stores the full node JSON
                        // including the block's nested items.
                        entity.SetData(JsonDataController.GetJSONStringFromData(data));

                        // Unlike SaveOnDBNextAsync, top-level rows take the root's editing mode,
                        // not each child's own.
                        switch (editingmode)
                        {
                            case "ShortStory":
                                entity.DataMode = "ShortStory";
                                break;
                            case "TimeLine":
                            case "MDXTimelineDoc":
                            case "CommMDXTimelineDoc":
                                entity.DataMode = "Timeline";
                                break;
                            case "Social":
                                entity.DataMode = "Social";
                                break;
                        }

                        await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(entity);
                        break;
                    }
                    // Inner documents are stored with Section "CollectionSection", so they load
                    // and delete through the collection branches.
                    case "CollectionSection":
                    case "InnerDocSection":
                    {
                        var sectioncreatetime = data.Properties.Get("Data.CreateTimestamp") as string;
                        var sectionupdatetime = data.Properties.Get("Data.UpdateTimestamp") as string;
                        DateTimeOffset? sectiondatetoupdate = string.IsNullOrEmpty(sectionupdatetime)
                            ? DateTimeOffset.UtcNow
                            : DateTimeOffset.Parse(sectionupdatetime);

                        var entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataItemEntity>(e =>
                        e.RowKey == data.Guid && e.PartitionKey == selvimexentity.RowKey);
                        if (entity == null)
                        {
                            entity = new SelviMexDataItemEntity(data.Guid, selvimexentity.RowKey)
                            {
                                RecordTimestamp = sectiondatetoupdate.Value,
                                Section = "CollectionSection",
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                            };
                        }
                        else
                        {
                            entity = new SelviMexDataItemEntity(data.Guid, selvimexentity.RowKey)
                            {
                                Section = "CollectionSection",
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                                RecordTimestamp = entity.RecordTimestamp,
                            };
                        }

                        // Only the container node's own properties are stored; its children are
                        // written by the recursive call below.
                        entity.SetData(JsonDataController.GetJSONStringFromData(SimpleDeepCopy(data)));

                        switch (editingmode)
                        {
                            case "ShortStory":
                                entity.DataMode = "ShortStory";
                                break;
                            case "TimeLine":
                            case "MDXTimelineDoc":
                            case "CommMDXTimelineDoc":
                                entity.DataMode = "Timeline";
                                break;
                            case "Social":
                                entity.DataMode = "Social";
                                break;
                        }

                        await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(entity);
                        // Nested rows are partitioned by this container's RowKey and authored by
                        // the root's owner.
                        await SaveOnDBNextAsync(entity, data, userguid);

                        break;
                    }
                    // Chapter rows hold only the chapter's properties. The chapter's books are
                    // separate book entities, not rows under this document.
                    case "BookChapterSection":
                    {
                        var sectioncreatetime = data.Properties.Get("Data.CreateTimestamp") as string;
                        var sectionupdatetime = data.Properties.Get("Data.UpdateTimestamp") as string;
                        DateTimeOffset? sectiondatetoupdate = string.IsNullOrEmpty(sectionupdatetime)
                            ? DateTimeOffset.UtcNow
                            : DateTimeOffset.Parse(sectionupdatetime);
                        var entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataItemEntity>(e =>
                        e.RowKey == data.Guid && e.PartitionKey == selvimexentity.RowKey);

                        if (entity == null)
                        {
                            entity = new SelviMexDataItemEntity(data.Guid, selvimexentity.RowKey)
                            {
                                RecordTimestamp = sectiondatetoupdate.Value,
                                Section = "BookChapterSection",
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                            };
                        }
                        else
                        {
                            entity = new SelviMexDataItemEntity(data.Guid, selvimexentity.RowKey)
                            {
                                Section = "BookChapterSection",
                                DataMode = "Story",
                                Author = userguid,
                                Index = index,
                                RecordTimestamp = entity.RecordTimestamp,
                            };
                        }

                        entity.SetData(JsonDataController.GetJSONStringFromData(SimpleDeepCopy(data)));

                        switch (editingmode)
                        {
                            case "ShortStory":
                                entity.DataMode = "ShortStory";
                                break;
                            case "TimeLine":
                            case "MDXTimelineDoc":
                            case "CommMDXTimelineDoc":
                                entity.DataMode = "Timeline";
                                break;
                            case "Social":
                                entity.DataMode = "Social";
                                break;
                        }

                        await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(entity);

                        break;
                    }
                }

                // Each item consumes an Index even when its Name has no case, so gaps appear in
                // the stored numbering.
                index++;
            }
        }

        /// <summary>
        /// Loads the rows partitioned under guid and appends the node each one holds to data.Items
        /// directly, with no ViewSection wrapper. The ordering is chosen from data's own
        /// Document.EditingMode. Social and timeline modes sort by RecordTimestamp, everything else
        /// by Index. ShortStory sorts by Index here but by RecordTimestamp in LoadFromDBAsync.
        /// </summary>
        public async Task LoadFromDBNextAsync(string guid, DataItem data)
        {
            var entities = await ObroLixServiceManager.Instance.GetSelviMexDataItemEntityAsync(guid);
            var editmode = data.Properties.Get("Document.EditingMode") as string;
            switch (editmode)
            {
                case "Social":
                case "TimeLine":
                case "MDXTimelineDoc":
                case "CommMDXTimelineDoc":
                    // OrderBy is a stable sort, so rows with equal timestamps keep the order the
                    // service returned them in.
                    entities = entities.OrderBy(s => s.RecordTimestamp).ToList();
                    break;
                default:
                    entities = entities.OrderBy(s => s.Index).ToList();
                    break;
            }

            foreach (var entity in entities)
            {
                switch (entity.Section)
                {
                    case "BlockSection":
                    {
                        // Each row's JSON text is the concatenation of its Data and DataMore
                        // columns, and both are needed to rebuild the node.
                        var loaddata = JsonDataController.LoadDataFromJSON<DataItem>(entity.Data + entity.DataMore);
                        data.Items.Add(loaddata);

                        break;
                    }
                    case "CollectionSection":
                    {
                        // The collection node is attached first, and the recursion then fills its
                        // Items from the rows partitioned by this row's RowKey.
                        var loaddata = JsonDataController.LoadDataFromJSON<DataItem>(entity.Data + entity.DataMore);
                        data.Items.Add(loaddata);
                        await LoadFromDBNextAsync(entity.RowKey, loaddata);
                        break;
                    }
                    // At this nested level chapter rows are added without recursion, whereas
                    // LoadFromDBAsync recurses for them at the top level.
                    case "BookChapterSection":
                    {
                        var loaddata = JsonDataController.LoadDataFromJSON<DataItem>(entity.Data + entity.DataMore);
                        data.Items.Add(loaddata);
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Rebuilds a document from its rows in two passes. The first finds the TitleSection row,
        /// creates the root from it and adds an empty ViewSection child. The second orders the rows
        /// by mode and adds block, collection and chapter nodes to that ViewSection. If several
        /// title rows exist, the last one read becomes the root.
        /// </summary>
        public async Task<DataItem> LoadFromDBAsync(SelviMexDataEntity entity)
        {
            var entities = await ObroLixServiceManager.Instance.GetSelviMexDataItemEntityAsync(entity.RowKey);
            entities = entities.OrderBy(s => s.Index).ToList();
            DataItem data = null;
            DataItem viewitem = null;

            foreach (var subentity in entities)
            {
                if (subentity.Section == "TitleSection")
                {
                    data = JsonDataController.LoadDataFromJSON<DataItem>(subentity.Data + subentity.DataMore);
                    // The ViewSection takes the root's Guid; SaveOnDBAsync never stores it as a
                    // row, so it is recreated on every load.
                    viewitem = new DataItem()
                    {
                        Guid = data.Guid,
                        Name = "ViewSection",
                        Properties = new Properties(),
                        Items = new List<DataItem>()
                    };
                    data.Items.Add(viewitem);
                }
            }

            // Without a title row nothing is attached, because every other node hangs off the
            // ViewSection created above.
            if (data != null)
            {
                var editmode = data.Properties.Get("Document.EditingMode") as string;
                // Here ShortStory also sorts by RecordTimestamp, along with the social and
                // timeline modes; other modes keep the Index order.
                switch (editmode)
                {
                    case "ShortStory":
                    case "Social":
                    case "TimeLine":
                    case "MDXTimelineDoc":
                    case "CommMDXTimelineDoc":
                        entities = entities.OrderBy(s => s.RecordTimestamp).ToList();
                        break;
                    default:
                        entities = entities.OrderBy(s => s.Index).ToList();
                        break;
                }

                foreach (var subentity in entities)
                {
                    // The title row matches no case in this switch, so it is skipped in the second
                    // pass.
                    switch (subentity.Section)
                    {
                        case "BlockSection":
                        {
                            var loaddata =
                                JsonDataController.LoadDataFromJSON<DataItem>(subentity.Data + subentity.DataMore);
                            if (viewitem != null)
                            {
                                viewitem.Items.Add(loaddata);
                            }

                            break;
                        }
                        case "CollectionSection":
                        {
                            var loaddata =
                                JsonDataController.LoadDataFromJSON<DataItem>(subentity.Data + subentity.DataMore);
                            if (viewitem != null)
                            {
                                viewitem.Items.Add(loaddata);
                            }

                            // Collection rows, which include stored inner documents, are filled
                            // from their own partition.
                            await LoadFromDBNextAsync(subentity.RowKey, loaddata);
                            break;
                        }
                        case "BookChapterSection":
                        {
                            var loaddata =
                                JsonDataController.LoadDataFromJSON<DataItem>(subentity.Data + subentity.DataMore);
                            if (viewitem != null)
                            {
                                viewitem.Items.Add(loaddata);
                            }

                            // Chapter rows are also filled from their RowKey partition, which
                            // holds rows only if some were saved under that key.
                            await LoadFromDBNextAsync(subentity.RowKey, loaddata);
                            break;
                        }
                    }

                }
            }

            // Returns null when no TitleSection row exists; CopySelviMexAsync relies on this to
            // abort the copy.
            return data;
        }

        /// <summary>
        /// Deletes every row partitioned under guid. For each row it first removes the blobs named
        /// by the row's node, and for collection rows it deletes the next level before the row
        /// itself. If the JSON reads back as null, the blob removal is skipped but the row is still
        /// deleted.
        /// </summary>
        public async Task RemoveFromDBNext(string guid)
        {
            var entities = await ObroLixServiceManager.Instance.GetSelviMexDataItemEntityAsync(guid);
            foreach (var entity in entities)
            {
                switch (entity.Section)
                {
                    case "CollectionSection":
                    {
                        var loaddata = JsonDataController.LoadDataFromJSON<DataItem>(entity.Data + entity.DataMore);
                        if (loaddata != null)
                        {
                            await RemoveSelviMexBlobDataAsync(loaddata);
                        }
                        // The trace writes the full node JSON for each deleted row, whatever its
                        // section.
                        Trace.WriteLine(
                            $"RemoveFromDBAsync CollectionSection {entity.Section} - {JsonDataController.GetJSONStringFromData(loaddata)} ");
                        // Children are deleted before their parent row, so the parent stays in
                        // place until its partition has been emptied.
                        await RemoveFromDBNext(entity.RowKey);
                        break;
                    }
                    default:
                    {
                        var loaddata = JsonDataController.LoadDataFromJSON<DataItem>(entity.Data + entity.DataMore);
                        if (loaddata != null)
                        {
                            await RemoveSelviMexBlobDataAsync(loaddata);
                        }
                        Trace.WriteLine(
                            $"RemoveFromDBAsync CollectionSection {entity.Section} - {JsonDataController.GetJSONStringFromData(loaddata)} ");
                        break;
                    }
                }

                await ObroLixServiceManager.Instance.DeleteSelviMexDataItemEntityAsync(entity);

            }
        }

        /// <summary>
        /// Deletes a document's item rows and their blobs. It returns false when the book has no
        /// rows and true after all rows are processed. The book entity passed in is not deleted by
        /// this method.
        /// </summary>
        public async Task<bool> RemoveFromDBAsync(SelviMexDataEntity entity)
        {
            var entities = await ObroLixServiceManager.Instance.GetSelviMexDataItemEntityAsync(entity.RowKey);
            if (entities == null || entities.Count == 0)
            {
                return false;
            }

            foreach (var subentity in entities)
            {
                switch (subentity.Section)
                {
                    // A block row's JSON includes its nested items, so RemoveSelviMexBlobDataAsync
                    // reaches the blobs of ImageList or FileContainer children without further row
                    // reads.
                    case "BlockSection":
                    {
                        var loaddata = JsonDataController.LoadDataFromJSON<DataItem>(subentity.Data + subentity.DataMore);
                        if (loaddata != null)
                        {
                            await RemoveSelviMexBlobDataAsync(loaddata);
                        }

                        Trace.WriteLine(
                            $"RemoveFromDBAsync BlockSection {subentity.Section} - {JsonDataController.GetJSONStringFromData(loaddata)} ");
                        break;
                    }
                    // A collection row was stored without children, so the blob walk here covers
                    // only the collection's own cover. The nested rows and their blobs are handled
                    // by RemoveFromDBNext.
                    case "CollectionSection":
                    {
                        var loaddata = JsonDataController.LoadDataFromJSON<DataItem>(subentity.Data + subentity.DataMore);
                        if (loaddata != null)
                        {
                            await RemoveSelviMexBlobDataAsync(loaddata);
                        }
                        Trace.WriteLine(
                            $"RemoveFromDBAsync CollectionSection {subentity.Section} - {JsonDataController.GetJSONStringFromData(loaddata)} ");
                        await RemoveFromDBNext(subentity.RowKey);
                        break;
                    }
                    // The title row lands here; RemoveSelviMexBlobDataAsync removes its cover
                    // through the TitleSection case. Chapter rows also land here, and the books
                    // stored for a chapter are not touched.
                    default:
                    {
                        var loaddata = JsonDataController.LoadDataFromJSON<DataItem>(subentity.Data + subentity.DataMore);
                        if (loaddata != null)
                        {
                            await RemoveSelviMexBlobDataAsync(loaddata);
                        }
                        Trace.WriteLine(
                            $"RemoveFromDBAsync BlockSection {subentity.Section} - {JsonDataController.GetJSONStringFromData(loaddata)} ");
                        break;
                    }
                }

                // Each row is deleted after its blobs, whatever happened in the switch.
                await ObroLixServiceManager.Instance.DeleteSelviMexDataItemEntityAsync(subentity);

            }

            return true;

        }
        #region Blobs관련

        /// <summary>
        /// The nine property keys whose values name blobs. The same nine keys appear as cases in
        /// the two count methods, which are what drive the progress total. IsBlobKey is the lookup
        /// into this set.
        /// </summary>
        private static readonly HashSet<string> BlobKeys = new()
        {
            "FunctionItem.FileFileSource",
            "FunctionItem.TextToSpeechMediaSource",
            "Block.Source",
            "File.FileSource",
            "InnerDocument.CoverImage",
            "Collection.CoverImage",
            "Title.CoverImage",
            "Block.CoverImage",
            "Speech.SpeechDataFile",
        };

        /// <summary>
        /// platformdata is the container the create methods copy default cover images from.
        /// </summary>
        private const string platformdata = "platformdata";
        private const string workloaddatacontainer = "workloaddatacontainer";
        /// <summary>
        /// GetBlobContainerUsingName returns this container for blob names that start with "CO_".
        /// </summary>
        private const string commondatcontainer = "commondatacontainer";
        

        /// <summary>
        /// Counts property entries whose key is one of the nine blob keys, in this node and in
        /// every descendant. Entries are counted by key alone, so null or non-file values count
        /// too. Example: a block with Block.Source and Block.CoverImage plus one child with
        /// File.FileSource gives 3.
        /// </summary>
        public int CountCopyableSelviMexItemNext(DataItem datasrc)
        {
            int copyablecount = 0;

            foreach (var keyValuePair in datasrc.Properties.properties)
            {
                switch (keyValuePair.Key)
                {
                    case "FunctionItem.FileFileSource":
                    case "FunctionItem.TextToSpeechMediaSource":
                    case "Block.Source":
                    case "File.FileSource":
                    case "InnerDocument.CoverImage":
                    case "Collection.CoverImage":
                    case "Speech.SpeechDataFile":
                    case "Title.CoverImage":
                    case "Block.CoverImage":
                    {
                        try
                        {
                            var srcblob = keyValuePair.Value as string;
                            copyablecount++;
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("error =" + ex.Message);
                        }
                    }
                        break;
                }
            }

            // Children are counted recursively; a node with no Items adds nothing.
            foreach (var item in datasrc.Items)
            {
                copyablecount += CountCopyableSelviMexItemNext(item);
            }

            return copyablecount;
        }

        /// <summary>
        /// Same count as CountCopyableSelviMexItemNext, used as the entry point for the root.
        /// </summary>
        public int CountCopyableSelviMexItem(DataItem datasrc)
        {
            // The count and traversal are the same as CountCopyableSelviMexItemNext: keys of the
            // root, then each child through the Next method.
            int copyablecount = 0;

            foreach (var keyValuePair in datasrc.Properties.properties)
            {
                switch (keyValuePair.Key)
                {
                    case "FunctionItem.FileFileSource":
                    case "FunctionItem.TextToSpeechMediaSource":
                    case "Block.Source":
                    case "File.FileSource":
                    case "InnerDocument.CoverImage":
                    case "Collection.CoverImage":
                    case "Speech.SpeechDataFile":
                    case "Title.CoverImage":
                    case "Block.CoverImage":
                    {
                        try
                        {
                            var srcblob = keyValuePair.Value as string;
                            copyablecount++;
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("error =" + ex.Message);
                        }
                    }
                        break;
                }
            }

            foreach (var item in datasrc.Items)
            {
                copyablecount += CountCopyableSelviMexItemNext(item);
            }

            return copyablecount;
        }

        /// <summary>
        /// Copies one node and its descendants with new Guids, but for a link block, whose Guid is the linked
        /// story's RowKey and is kept. Every property whose value is a
        /// valid file name that exists in the book data container is copied to a new blob, and the
        /// new name is stored; other values are copied as they are. Returns null when checking or
        /// copying a file of the node or of a descendant throws.
        /// </summary>
        private async Task<DataItem> CopySelviMexNextAsync(DataItem datasrc, PELTAVIAPlatformUserSignInItemEntity usernetity,
            Action<int, int> action)
        {
            // The `is "SelviMexLink" or "MDXLinkDoc"` pattern only matches when the property holds
            // one of those strings, so a missing or non-string kind gets a new Guid. New Guids are
            // the standard hyphenated form in upper case.
            var newdata = new DataItem()
            {
                Guid = datasrc.Properties.Get("Block.BlockKind") is "SelviMexLink" or "MDXLinkDoc" ? datasrc.Guid : Guid.NewGuid().ToString().ToUpper(),
                Name = datasrc.Name,
                Properties = new Properties(),
                Items = new List<DataItem>(),
            };

            // Every property is copied. Blob copying is decided by the value, not the key, so any
            // key whose value passes IsValidFileName and exists in the container is duplicated.
            foreach (var keyValuePair in datasrc.Properties.properties)
            {
                var key = keyValuePair.Key;
                try
                {
                    // A value that is not a string becomes null here and is then handled by the
                    // IsValidFileName check.
                    var srcblob = keyValuePair.Value as string;
                    Trace.WriteLine($"{keyValuePair.Key} srcblob ={srcblob} : {keyValuePair.Value}");
                    if (IsValidFileName(srcblob) == true)
                    {
                        var isexist = await ObroLixServiceManager.Instance.IsBolbExistsAsync(srcblob,
                            ObroLixServiceManager.SelviMexDataContainer);
                        if (isexist)
                        {
                            // The new blob name is a fresh Guid plus the source's extension. For
                            // example, "ABC.png" becomes "<new guid>.png", and a name without an
                            // extension gets only the Guid.
                            var newblob = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(srcblob);
                            var result = await ObroLixServiceManager.Instance.CopyBlobAsync(
                                ObroLixServiceManager.SelviMexDataContainer, srcblob, newblob);
                            // When the copy reports false, nothing is set for this key, so the new
                            // node has no value for that property.
                            if (result)
                            {
                                newdata.Properties.Set(keyValuePair.Key, newblob);
                                if (action != null)
                                {
                                    // Progress uses the instance fields set by CopySelviMexAsync,
                                    // so only one copy can run at a time on this shared instance.
                                    _copyablecountprog++;
                                    Trace.WriteLine(
                                        $"CopySelviMexNextAsync copyablecount = {_copyablecount}, copyablecountprog = {_copyablecountprog}");
                                    action?.Invoke(_copyablecount, _copyablecountprog);
                                }
                            }
                        }
                        else
                        {
                            // A valid file name that is not in the container is kept unchanged,
                            // still pointing at the original name.
                            newdata.Properties.Set(keyValuePair.Key, keyValuePair.Value);
                        }
                    }
                    else
                    {
                        newdata.Properties.Set(keyValuePair.Key, keyValuePair.Value);
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("error =" + ex.Message);
                    // Returning null here makes every caller up the tree return null as well, so
                    // one failing file aborts the copy.
                    return null;
                }
            }

            foreach (var item in datasrc.Items)
            {
                // Chapter nodes are not copied deeply. Their properties are copied as they are,
                // with no blob duplication, and each book partitioned under the old chapter Guid
                // is copied as a new book partitioned under the new chapter's Guid.
                if (item.Name == "BookChapterSection")
                {
                    DataItem newdataitem = new DataItem()
                    {
                        Guid = Guid.NewGuid().ToString().ToUpper(),
                        Name = item.Name,
                        Properties = new Properties(),
                        Items = new List<DataItem>(),
                    };

                    foreach (var keyValuePair in item.Properties.properties)
                    {
                        var key = keyValuePair.Key;
                        try
                        {
                            newdataitem.Properties.Set(keyValuePair.Key, keyValuePair.Value);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("error =" + ex.Message);
                        }
                    }

                    var books = await ObroLixServiceManager.Instance.GetTableDataAsync<SelviMexDataEntity>(e =>
                        e.PartitionKey == item.Guid).ToListAsync();

                    foreach (var book in books)
                    {
                        // Each nested CopySelviMexAsync resets and recounts the shared progress
                        // fields, so progress reported afterwards is measured against that book's
                        // total. The returned entity is not checked here.
                        await CopySelviMexAsync(book, usernetity, action, "BookChapterSection", newdataitem);
                    }

                    newdata.Items.Add(newdataitem);
                }
                else
                {
                    // Any other child recurses; a null result aborts the whole node.
                    var newsubdata = await CopySelviMexNextAsync(item, usernetity, action);
                    if (newsubdata == null)
                    {
                        return null;
                    }
                    newdata.Items.Add(newsubdata);
                }
            }

            return newdata;
        }

        private bool IsBlobKey(string key)
        {
            return BlobKeys.Contains(key);
        }

        /// <summary>
        /// _copyablecount is the total from CountCopyableSelviMexItem. _copyablecountprog counts
        /// blobs actually copied. The two need not end equal, because counted keys may hold no file
        /// and copied values need not use a counted key.
        /// </summary>
        private int _copyablecount = 0;
        private int _copyablecountprog = 0;

        /// <summary>
        /// Copies a whole book: loads its rows, copies its files to new blobs, gives every node but a
        /// link block a new Guid, sets the new owner, saves a new book entity and its rows. Returns null if the
        /// source has no title row, if usernetity is null, if checking or copying one of its files
        /// throws, or if the book entity cannot be saved; files copied before that point stay in
        /// storage.
        /// </summary>
        public async Task<SelviMexDataEntity> CopySelviMexAsync(SelviMexDataEntity entity,
            PELTAVIAPlatformUserSignInItemEntity usernetity, Action<int, int> action = null, string kind = null,
            DataItem databookchapter = null)
        {
            // LoadFromDBAsync returns a root that holds a ViewSection with the loaded rows, so the
            // copy below walks the same shape the loader builds.
            var datasrc = await LoadFromDBAsync(entity);
            Trace.WriteLine("LoadFromDBAsync =  " + datasrc?.Name);
            if (datasrc == null)
            {
                return null;
            }

            // The counters are reset and the total is computed before the first progress report,
            // so the callback first receives (total, 0).
            _copyablecountprog = 0;
            _copyablecount = 0;
            _copyablecount = CountCopyableSelviMexItem(datasrc);

            var newdata = new DataItem()
            {
                Guid = Guid.NewGuid().ToString().ToUpper(),
                Name = datasrc.Name,
                Properties = new Properties(),
                Items = new List<DataItem>(),
            };

            if (action != null)
            {
                if (action != null)
                {
                    Trace.WriteLine(
                        $"CopySelviMexAsync copyablecount = {_copyablecount}, copyablecountprog = {_copyablecountprog}");
                    action?.Invoke(_copyablecount, _copyablecountprog);
                }
            }

            foreach (var keyValuePair in datasrc.Properties.properties)
            {
                // Title.Text never goes through the blob check. A copy made for a chapter keeps
                // the title unchanged; any other copy stores the title followed by " - " and a
                // fixed suffix.
                if (keyValuePair.Key == "Title.Text")
                {
                    if (kind == "BookChapterSection")
                    {
                        newdata.Properties.Set(keyValuePair.Key, keyValuePair.Value);
                    }
                    else
                    {
                        newdata.Properties.Set("Title.Text", $"{keyValuePair.Value} - 복사본");
                    }
                }
                else
                {
                    var key = keyValuePair.Key;
                    try
                    {
                        var srcblob = keyValuePair.Value as string;
                        Trace.WriteLine($"{keyValuePair.Key} srcblob ={srcblob} : {keyValuePair.Value}");
                        // The root's properties get the same blob treatment as
                        // CopySelviMexNextAsync: existing files are copied under new names, and
                        // everything else is kept.
                        if (IsValidFileName(srcblob) == true)
                        {
                            var isexist = await ObroLixServiceManager.Instance.IsBolbExistsAsync(srcblob,
                                ObroLixServiceManager.SelviMexDataContainer);
                            if (isexist)
                            {
                                var newblob = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(srcblob);
                                var result = await ObroLixServiceManager.Instance.CopyBlobAsync(
                                    ObroLixServiceManager.SelviMexDataContainer, srcblob, newblob);
                                if (result)
                                {
                                    newdata.Properties.Set(keyValuePair.Key, newblob);
                                    if (action != null)
                                    {
                                        _copyablecountprog++;
                                        Trace.WriteLine(
                                            $"CopySelviMexAsync copyablecount = {_copyablecount}, copyablecountprog = {_copyablecountprog}");
                                        action?.Invoke(_copyablecount, _copyablecountprog);
                                    }
                                }
                            }
                            else
                            {
                                newdata.Properties.Set(keyValuePair.Key, keyValuePair.Value);
                            }
                        }
                        else
                        {
                            newdata.Properties.Set(keyValuePair.Key, keyValuePair.Value);
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("error =" + ex.Message);
                        // An exception while checking or copying a root property aborts the copy
                        // before any entity or row is written.
                        return null;
                    }
                }
            }

            // Fresh create and update timestamps, in the round-trip "O" format, replace the copied
            // ones, so the copy starts with its own history.
            var createtime = DateTimeOffset.UtcNow;
            var updatetime = DateTimeOffset.UtcNow;
            newdata.Properties.Set("Data.CreateTimestamp", createtime.ToString("O"));
            newdata.Properties.Set("Data.UpdateTimestamp", updatetime.ToString("O"));

            var useguid = datasrc.Properties.Get("CopyrightData.OwnerUserGuid") as string;
            newdata.Properties.Set("CopyrightData.OrgOwnerUserGuid", useguid);
            newdata.Properties.Set("CopyrightData.OwnerUserGuid", usernetity?.RowKey);

            // The blob name follows the pattern used by the create methods: the root Guid plus
            // ".JSON.MDOCX". It is stored in MicroDocumentBloBName.
            string id = newdata.Guid + ".JSON.MDOCX";

            foreach (var item in datasrc.Items)
            {
                // Chapters directly under the root are copied like in CopySelviMexNextAsync. Here
                // the language rows of each copied book are copied as well.
                if (item.Name == "BookChapterSection")
                {
                    DataItem newdataitem = new DataItem()
                    {
                        Guid = Guid.NewGuid().ToString().ToUpper(),
                        Name = item.Name,
                        Properties = new Properties(),
                        Items = new List<DataItem>(),
                    };

                    foreach (var keyValuePair in item.Properties.properties)
                    {
                        var key = keyValuePair.Key;
                        try
                        {
                            newdataitem.Properties.Set(keyValuePair.Key, keyValuePair.Value);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("error =" + ex.Message);
                        }
                    }

                    var books = await ObroLixServiceManager.Instance.GetTableDataAsync<SelviMexDataEntity>(e =>
                        e.PartitionKey == item.Guid).ToListAsync();

                    foreach (var book in books)
                    {
                        var newbook =
                            await CopySelviMexAsync(book, usernetity, action, "BookChapterSection", newdataitem);
                        // A chapter book that fails to copy is skipped, and the loop goes on with
                        // the next book.
                        if (newbook == null)
                        {
                            continue;
                        }

                        // Only language rows with Kind "SelviMex" under the old book's RowKey are
                        // taken.
                        var copylangs = await ObroLixServiceManager.Instance
                            .GetTableDataAsync<PELTAVIALangDataItemEntity>(e => e.PartitionKey == book.RowKey && e.Kind == "SelviMex").ToListAsync();
                        foreach (var copylang in copylangs)
                        {
                            // Each fetched row gets a new RowKey and the new book's partition
                            // before saving, so it is stored as an added row and the source book
                            // keeps its own rows.
                            copylang.RowKey = Guid.NewGuid().ToString().ToUpper();
                            copylang.PartitionKey = newbook.RowKey;
                            copylang.Kind = "SelviMex";
                            await ObroLixServiceManager.Instance.SaveTableDataAsync(copylang);
                        }
                    }

                    newdata.Items.Add(newdataitem);
                }
                else
                {
                    var newsubdata = await CopySelviMexNextAsync(item, usernetity, action);
                    if (newsubdata == null)
                    {
                        // A failed child aborts the copy. Chapter books already copied by this
                        // point stay saved.
                        return null;
                    }
                    newdata.Items.Add(newsubdata);
                }
            }

            if (usernetity != null)
            {
                SelviMexDataEntity selvimexentity;
                // A chapter copy is partitioned by the target chapter node's Guid, so
                // databookchapter must be non-null whenever kind is "BookChapterSection". Any
                // other copy is partitioned by the new owner's RowKey.
                if (kind == "BookChapterSection")
                {
                    selvimexentity = new SelviMexDataEntity(Guid.NewGuid().ToString().ToUpper(), databookchapter.Guid)
                    {
                        DocumentCreationTimeStamp = DateTimeOffset.UtcNow,
                        MicroDocumentGuid = newdata.Guid,
                        TitleText = newdata.Properties.Get("Title.Text") as string,
                        AbstractText = newdata.Properties.Get("Abstract.Text") as string,
                        ContentLength = newdata.Properties.Get("Control.TotalDataSize") as string,
                    };
                }
                else
                {
                    selvimexentity = new SelviMexDataEntity(Guid.NewGuid().ToString().ToUpper(), usernetity.RowKey)
                    {
                        DocumentCreationTimeStamp = DateTimeOffset.UtcNow,
                        MicroDocumentGuid = newdata.Guid,
                        TitleText = newdata.Properties.Get("Title.Text") as string,
                        AbstractText = newdata.Properties.Get("Abstract.Text") as string,
                        ContentLength = newdata.Properties.Get("Control.TotalDataSize") as string,
                    };
                }

                // Category, token, book kind and type come from the source entity, and
                // BookRootGuid is set to the source book's RowKey. AccessLevel always starts as
                // "PrivateAuth", whatever the source had.
                selvimexentity.CategoryGuid = entity.CategoryGuid;
                selvimexentity.TokenGuid = entity.TokenGuid;
                selvimexentity.BookRootGuid = entity.RowKey;

                selvimexentity.DocumentCreationTimeStamp = DateTimeOffset.UtcNow;
                selvimexentity.BookKind = entity.BookKind;
                selvimexentity.BookType = entity.BookType;
                selvimexentity.AccessLevel = "PrivateAuth";
                selvimexentity.MicroDocumentGuid = newdata.Guid;
                selvimexentity.MicroDocumentBloBName = id;
                selvimexentity.MDXKind = newdata.Properties.Get("Document.EditingMode") as string;
                selvimexentity.CoverImage = newdata.Properties.Get("Title.CoverImage") as string;
                selvimexentity.TitleText = newdata.Properties.Get("Title.Text") as string;
                selvimexentity.AbstractText = newdata.Properties.Get("Abstract.Text") as string;

                // Rows are written only after the book entity saves, using the new RowKey as
                // partition. Because newdata keeps the loaded root's Name and its ViewSection
                // copy, SaveOnDBAsync writes the title row plus one row per view item.
                var result =
                    await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(selvimexentity);
                if (result)
                {
                    await SaveOnDBAsync(selvimexentity, newdata);
                    return selvimexentity;
                }
            }

            return null;
        }

        /// <summary>
        /// Creates an empty book of one of five kinds. It picks a cover by either copying a default
        /// image or resizing and uploading the first given file, and sets the editing mode and
        /// comment flag. It then uploads the root JSON and, when a user is given, saves the book
        /// entity, the title row and language rows for the title and description. An unmatched
        /// bookkind produces a book with the generic title and abstract, no cover and no mode.
        /// </summary>
        public async Task<SelviMexDataEntity> CreateSelviMexAsync(PELTAVIAPlatformUserSignInItemEntity usernetity,
            string bookkind, string bookoption = null,
            string title = null, string description = null, List<string> files = null)
        {
            SelviMexDataEntity newentity = null;
            var newdata = new DataItem()
            {
                Guid = Guid.NewGuid().ToString().ToUpper(),
                Name = "TitleSection",
                Properties = new Properties(),
                Items = new List<DataItem>()
            };

            // The document blob is named by the root Guid plus ".JSON.MDOCX"; the same Guid
            // becomes the entity's RowKey.
            string selvimexguid = newdata.Guid + ".JSON.MDOCX";

            var createtime = DateTimeOffset.UtcNow;
            var updatetime = DateTimeOffset.UtcNow;
            // These are the generic defaults; each matched kind sets Title.Text and Abstract.Text
            // again with its own defaults below.
            newdata.Properties.Set("Title.Text", string.IsNullOrEmpty(title) ? "새로운 엑시북" : title);
            newdata.Properties.Set("Abstract.Text", string.IsNullOrEmpty(description) ? "엑시북 요약 설명" : description);

            newdata.Properties.Set("Data.CreateTimestamp", createtime.ToString("O"));
            newdata.Properties.Set("Data.UpdateTimestamp", updatetime.ToString("O"));
            newdata.Properties.Set("CopyrightData.OwnerUserGuid", usernetity?.RowKey);

            switch (bookkind)
            {
                case "EditAsPELTAVIAShortStoryBook":
                {
                    // The name assumes a .jpg default. When a file is given, it is replaced by a
                    // new Guid with that file's extension.
                    string cpaxishortstorybookfn = Guid.NewGuid().ToString().ToUpper() + ".jpg";
                    if (files == null || files.Count == 0)
                    {
                        // The bool result of the copy is not checked; Title.CoverImage is set to
                        // the new name either way.
                        await CopyBlobAsync(platformdata, ObroLixServiceManager.SelviMexDataContainer,
                            "selvimex_shortstory.jpg",
                            cpaxishortstorybookfn);
                    }
                    else
                    {
                        // Only the first file is used. FirstOrDefault returns null here only when
                        // that first list element is itself null, which leaves the cover name
                        // pointing at a blob that was never written.
                        var firstfile = files.FirstOrDefault();
                        if (firstfile != null)
                        {
                            cpaxishortstorybookfn = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(firstfile);
                            // The image is resized into the cache directory under the final blob
                            // name, with 1024 as the last argument, and that cached file is what
                            // gets uploaded.
                            await SelviMex.Helpers.ResizeImage.Convert(firstfile,
                                Path.Combine(FileSystem.CacheDirectory, cpaxishortstorybookfn), 1024);
                            // The progress callback is empty; upload progress is not reported.
                            await ObroLixServiceManager.Instance.UploadFileToContainerAsync(Path.Combine(FileSystem.CacheDirectory, cpaxishortstorybookfn),
                                cpaxishortstorybookfn, ObroLixServiceManager.SelviMexDataContainer,
                                new Progress<long>(finishedBytes =>
                                {
                                }));
                        }
                    }

                    newdata.Properties.Set("Title.CoverImage", cpaxishortstorybookfn);

                    // Short story books use mode "ShortStory", which the loaders order by
                    // RecordTimestamp at the top level.
                    newdata.Properties.Set("Document.EditingMode", "ShortStory");
                    newdata.Properties.Set("Comment.HasComment", "False");

                    var blockitem = new DataItem()
                    {
                        Guid = Guid.NewGuid().ToString().ToUpper(),
                        Name = "BlockSection",
                        Properties = new Properties(),
                        Items = new List<DataItem>(),
                    };

                    newdata.Properties.Set("Title.Text",
                        string.IsNullOrEmpty(title) ? "쇼츠 스토리북" : title);
                    newdata.Properties.Set("Abstract.Text",
                        string.IsNullOrEmpty(description)
                            ? "나의 쇼츠스토리북을 만듭니다. 새로운 스토리 북을 만들어 보세요."
                            : description);

                    break;
                }
                case "EditPELTAVIAStoryBook":
                {
                    string cpstorybookfn = Guid.NewGuid().ToString().ToUpper() + ".jpg";
                    if (files == null || files.Count == 0)
                    {
                        await CopyBlobAsync(platformdata, ObroLixServiceManager.SelviMexDataContainer,
                            "selvimex_story_1.jpg",
                            cpstorybookfn);
                    }
                    else
                    {
                        var firstfile = files.FirstOrDefault();
                        if (firstfile != null)
                        {
                            cpstorybookfn = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(firstfile);
                            await SelviMex.Helpers.ResizeImage.Convert(firstfile,
                                Path.Combine(FileSystem.CacheDirectory, cpstorybookfn), 1024);
                            await ObroLixServiceManager.Instance.UploadFileToContainerAsync(Path.Combine(FileSystem.CacheDirectory, cpstorybookfn), cpstorybookfn,
                                ObroLixServiceManager.SelviMexDataContainer,
                                new Progress<long>(finishedBytes =>
                                {
                                }));
                        }
                    }

                    newdata.Properties.Set("Title.CoverImage", cpstorybookfn);

                    // "Story" is the mode that falls into Index ordering when the book is loaded.
                    newdata.Properties.Set("Document.EditingMode", "Story");
                    newdata.Properties.Set("Comment.HasComment", "False");

                    var blockitem = new DataItem()
                    {
                        Guid = Guid.NewGuid().ToString().ToUpper(),
                        Name = "BlockSection",
                        Properties = new Properties(),
                        Items = new List<DataItem>(),
                    };

                    newdata.Properties.Set("Title.Text", string.IsNullOrEmpty(title) ? "스토리북" : title);
                    newdata.Properties.Set("Abstract.Text",
                        string.IsNullOrEmpty(description) ? "나의 스토리북을 만듭니다. 새로운 스토리 북을 만들어 보세요." : description);

                    break;
                }
                case "EditAsPELTAVIATimeLineBook":
                {
                    string cptimelinebookfn = Guid.NewGuid().ToString().ToUpper() + ".jpg";
                    if (files == null || files.Count == 0)
                    {
                        await CopyBlobAsync(platformdata, ObroLixServiceManager.SelviMexDataContainer,
                            "selvimex_timeline_1.jpg",
                            cptimelinebookfn);
                    }
                    else
                    {
                        var firstfile = files.FirstOrDefault();
                        if (firstfile != null)
                        {
                            cptimelinebookfn = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(firstfile);

                            await SelviMex.Helpers.ResizeImage.Convert(firstfile,
                                Path.Combine(FileSystem.CacheDirectory, cptimelinebookfn), 1024);
                            await ObroLixServiceManager.Instance.UploadFileToContainerAsync(Path.Combine(FileSystem.CacheDirectory, cptimelinebookfn), cptimelinebookfn,
                                ObroLixServiceManager.SelviMexDataContainer,
                                new Progress<long>(finishedBytes =>
                                {
                                }));
                        }
                    }

                    newdata.Properties.Set("Title.CoverImage", cptimelinebookfn);

                    // Timeline books sort by RecordTimestamp on load, and their rows are saved
                    // with DataMode "Timeline".
                    newdata.Properties.Set("Document.EditingMode", "TimeLine");
                    newdata.Properties.Set("Comment.HasComment", "False");

                    var blockitem = new DataItem()
                    {
                        Guid = Guid.NewGuid().ToString().ToUpper(),
                        Name = "BlockSection",
                        Properties = new Properties(),
                        Items = new List<DataItem>(),
                    };

                    newdata.Properties.Set("Title.Text",
                        string.IsNullOrEmpty(title) ? "타임라인 스토리북" : title);
                    newdata.Properties.Set("Abstract.Text",
                        string.IsNullOrEmpty(description)
                            ? "타임라인 스토리북으로 소셜미디어형 타임라인 컨텐츠를 만들어보세요"
                            : description);

                    break;
                }
                case "EditAsPELTAVIASoicalStoryBook":
                {
                    string cpsocialstorybookfn = Guid.NewGuid().ToString().ToUpper() + ".jpg";
                    if (files == null || files.Count == 0)
                    {
                        await CopyBlobAsync(platformdata, ObroLixServiceManager.SelviMexDataContainer,
                            "selvimex_socialstory_1.jpg",
                            cpsocialstorybookfn);
                    }
                    else
                    {
                        var firstfile = files.FirstOrDefault();
                        if (firstfile != null)
                        {
                            cpsocialstorybookfn = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(firstfile);

                            await SelviMex.Helpers.ResizeImage.Convert(firstfile,
                                Path.Combine(FileSystem.CacheDirectory, cpsocialstorybookfn), 1024);
                            await ObroLixServiceManager.Instance.UploadFileToContainerAsync(Path.Combine(FileSystem.CacheDirectory, cpsocialstorybookfn), cpsocialstorybookfn,
                                ObroLixServiceManager.SelviMexDataContainer,
                                new Progress<long>(finishedBytes =>
                                {
                                }));
                        }
                    }

                    newdata.Properties.Set("Title.CoverImage", cpsocialstorybookfn);

                    // Social books are the only kind here, apart from Magazine, that start with
                    // comments turned on.
                    newdata.Properties.Set("Document.EditingMode", "Social");
                    newdata.Properties.Set("Comment.HasComment", "True");

                    var blockitem = new DataItem()
                    {
                        Guid = Guid.NewGuid().ToString().ToUpper(),
                        Name = "BlockSection",
                        Properties = new Properties(),
                        Items = new List<DataItem>(),
                    };

                    newdata.Properties.Set("Title.Text", string.IsNullOrEmpty(title) ? "소셜 북" : title);
                    newdata.Properties.Set("Abstract.Text",
                        string.IsNullOrEmpty(description) ? "소셜 형식 공유 컨텐츠를 만들어보세요" : description);

                    break;
                }
                case "EditAsPELTAVIAMagazineBook":
                {
                    string cpsocialstorybookfn = Guid.NewGuid().ToString().ToUpper() + ".jpg";
                    if (files == null || files.Count == 0)
                    {
                        await CopyBlobAsync(platformdata, ObroLixServiceManager.SelviMexDataContainer,
                            "selvimex_magazine_1.jpg",
                            cpsocialstorybookfn);
                    }
                    else
                    {
                        var firstfile = files.FirstOrDefault();
                        if (firstfile != null)
                        {
                            cpsocialstorybookfn = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(firstfile);

                            await SelviMex.Helpers.ResizeImage.Convert(firstfile,
                                Path.Combine(FileSystem.CacheDirectory,cpsocialstorybookfn), 1024);
                            await ObroLixServiceManager.Instance.UploadFileToContainerAsync(Path.Combine(FileSystem.CacheDirectory,cpsocialstorybookfn), cpsocialstorybookfn,
                                ObroLixServiceManager.SelviMexDataContainer,
                                new Progress<long>(finishedBytes =>
                                {
                                }));
                        }
                    }

                    newdata.Properties.Set("Title.CoverImage", cpsocialstorybookfn);

                    // Magazine is not a mode handled by GetSelviMexEditingMode or the load
                    // ordering, so those treat it as a story.
                    newdata.Properties.Set("Document.EditingMode", "Magazine");
                    newdata.Properties.Set("Comment.HasComment", "True");

                    var blockitem = new DataItem()
                    {
                        Guid = Guid.NewGuid().ToString().ToUpper(),
                        Name = "BlockSection",
                        Properties = new Properties(),
                        Items = new List<DataItem>(),
                    };

                    newdata.Properties.Set("Title.Text", string.IsNullOrEmpty(title) ? "메커진 북" : title);
                    newdata.Properties.Set("Abstract.Text",
                        string.IsNullOrEmpty(description) ? "메커진 형식 메커진 컨텐츠를 만들어보세요" : description);

                    break;
                }
            }

            // The update flag is a new Guid on every create. This timestamp uses local
            // DateTime.Now, while the Data timestamps above are UTC.
            newdata.Properties.Set("Control.UpdateFlag", Guid.NewGuid().ToString().ToUpper());
            newdata.Properties.Set("Control.UpdateTimestamp", DateTime.Now.ToString("O"));

            var contentstring = JSONDataController.GetJSONStringFromData(newdata);
            // Everything else depends on this upload. If it fails, no entity is created and null
            // is returned.
            if (await ObroLixServiceManager.Instance.UploadStringToContainerAsync(contentstring,
                    selvimexguid, ObroLixServiceManager.SelviMexDataContainer))
            {
                if (usernetity != null)
                {
                    // The book is partitioned by the owner's RowKey. MicroDocumentGuid is first
                    // given the blob name, then replaced by the root Guid a few lines later.
                    newentity = new SelviMexDataEntity(newdata.Guid, usernetity.RowKey)
                    {
                        DocumentCreationTimeStamp = DateTimeOffset.UtcNow,
                        MicroDocumentGuid = selvimexguid,
                        MicroDocumentBloBName = selvimexguid,
                        TitleText = newdata.Properties.Get("Title.Text") as string,
                        AbstractText = newdata.Properties.Get("Abstract.Text") as string,
                        ContentLength = newdata.Properties.Get("Control.TotalDataSize") as string,
                    };

                    newentity.AccessLevel = "PrivateAuth";
                    newentity.MicroDocumentGuid = newdata.Guid;
                    newentity.MicroDocumentBloBName = selvimexguid;
                    // BookKind and MDXKind both take the editing mode text, for example "TimeLine"
                    // for a timeline book.
                    newentity.BookKind = newdata.Properties.Get("Document.EditingMode") as string;
                    newentity.MDXKind = newdata.Properties.Get("Document.EditingMode") as string;
                    newentity.CoverImage = newdata.Properties.Get("Title.CoverImage") as string;
                    newentity.TitleText = newdata.Properties.Get("Title.Text") as string;
                    newentity.AbstractText = newdata.Properties.Get("Abstract.Text") as string;

                    // newentity is returned even if this save reports failure, because the object
                    // was assigned before the result was checked.
                    var result = await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(newentity);
                    if (result)
                    {
                        // The root has no ViewSection or other children here, so SaveOnDBAsync
                        // writes only the title row with Index 0.
                        await SaveOnDBAsync(newentity, newdata);

                        // The title's language row is found by book partition, Kind "SelviMex" and
                        // Item "TitleText". A new row records the current culture name as its
                        // Locale.
                        var langtitle = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIALangDataItemEntity>(e => e.PartitionKey == newentity.RowKey && e.Kind == "SelviMex"
                        && e.Item == "TitleText");
                        if (langtitle == null)
                        {
                            langtitle = new PELTAVIALangDataItemEntity(Guid.NewGuid().ToString().ToUpper(), newentity.RowKey)
                            {
                                Kind = "SelviMex",
                                Item = "TitleText",
                                Data = newentity.TitleText,
                                Locale = System.Globalization.CultureInfo.CurrentCulture.Name,
                            };
                            var lr = await ObroLixServiceManager.Instance.SaveTableDataAsync(langtitle);
                        }
                        else
                        {
                            langtitle.Data = newentity.TitleText;
                            // For an existing row, the Locale text is read as a JSON list of
                            // strings and written back out, and only Data takes the new title.
                            var locales = JsonDataController.LoadDataFromJSON<List<string>>(langtitle.Locale);
                            langtitle.Locale = JsonDataController.GetJSONStringFromData(locales);
                            var lr = await ObroLixServiceManager.Instance.SaveTableDataAsync(langtitle);
                        }

                        // The description's language row is handled the same way under Item
                        // "DescriptionText". For an existing row, Locale is overwritten with the
                        // current culture name rather than read as a list.
                        var langdesc = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIALangDataItemEntity>(e => e.PartitionKey == newentity.RowKey && e.Kind == "SelviMex"
                        && e.Item == "DescriptionText");
                        if (langdesc == null)
                        {
                            langdesc = new PELTAVIALangDataItemEntity(Guid.NewGuid().ToString().ToUpper(), newentity.RowKey)
                            {
                                Kind = "SelviMex",
                                Item = "DescriptionText",
                                Data = newentity.AbstractText,
                                Locale = System.Globalization.CultureInfo.CurrentCulture.Name,
                            };
                            var lr = await ObroLixServiceManager.Instance.SaveTableDataAsync(langdesc);
                        }
                        else
                        {
                            langdesc.Data = newentity.AbstractText;
                            langdesc.Locale = System.Globalization.CultureInfo.CurrentCulture.Name;
                            await ObroLixServiceManager.Instance.SaveTableDataAsync(langdesc);
                        }
                    }
                }
            }

            return newentity;
        }

        /// <summary>
        /// Returns the common container for any blob name that starts with "CO_", such as
        /// "CO_cover.jpg", and the given container otherwise. A null name gives the given
        /// container, because the null-conditional result compares unequal to true.
        /// </summary>
        private string GetBlobContainerUsingName(string container, string blobname)
        {
            if (blobname?.StartsWith("CO_") == true)
            {
                return commondatcontainer;
            }

            return container;
        }

        /// <summary>
        /// Creates a preset book for one of six kinds, each with a ViewSection under the root. My*
        /// kinds use fixed "CO_" cover names with no copy. ObroLix* kinds take their cover from a
        /// local file, a given blob or a default image. The root JSON is uploaded, and with a user
        /// the entity and rows are saved. An unmatched kind saves a root with only timestamps and
        /// the owner.
        /// </summary>
        public async Task<SelviMexDataEntity> CreateDefaultSelviMexAsync(PELTAVIAPlatformUserSignInItemEntity usernetity,
            string bookkind, string title = null, string description = null, string file = null, string container = null, string blob = null)
        {
            SelviMexDataEntity newentity = null;
            var newdata = new DataItem()
            {
                Guid = Guid.NewGuid().ToString().ToUpper(),
                Name = "TitleSection",
                Properties = new Properties(),
                Items = new List<DataItem>()
            };

            string selvimexguid = newdata.Guid + ".JSON.MDOCX";

            var createtime = DateTimeOffset.UtcNow;
            var updatetime = DateTimeOffset.UtcNow;

            newdata.Properties.Set("Data.CreateTimestamp", createtime.ToString("O"));
            newdata.Properties.Set("Data.UpdateTimestamp", updatetime.ToString("O"));
            newdata.Properties.Set("CopyrightData.OwnerUserGuid", usernetity?.RowKey);


            switch (bookkind)
            {
                case "MyHomePageBook":
                {
                    // The cover is stored as the "CO_" name itself and no blob is copied, so the
                    // book refers to that shared name.
                    newdata.Properties.Set("Title.CoverImage", "CO_selvimexhp.jpg");

                    newdata.Properties.Set("Document.EditingMode", "Story");
                    newdata.Properties.Set("Comment.HasComment", "False");
                    newdata.Properties.Set("Title.Text", $"나의 홈피용 엑시북");
                    newdata.Properties.Set("Abstract.Text", $"홈페이지 역할을 하는  홈피용 엑시북입니다.");
                    var viewitem = new DataItem()
                    {
                        Guid = Guid.NewGuid().ToString().ToUpper(),
                        Name = "ViewSection",
                        Properties = new Properties(),
                        Items = new List<DataItem>()
                    };
                    newdata.Items.Add(viewitem);

                    // The condition is constant, so this block always runs. The braces only scope
                    // the local variable.
                    if (true)
                    {
                        var blockitem = new DataItem()
                        {
                            Guid = Guid.NewGuid().ToString().ToUpper(),
                            Name = "BlockSection",
                            Properties = new Properties(),
                            Items = new List<DataItem>(),
                        };
                        // The starter text block becomes row Index 1 when SaveOnDBAsync runs.
                        blockitem.Properties.Set("Block.BlockKind", "Text");
                        blockitem.Properties.Set("Block.Text", $"홈페이지 역할을 하는  홈피용 엑시북을 시작합니다.");

                        viewitem.Items.Add(blockitem);
                    }

                    if (true)
                    {
                        // The profile collection becomes row Index 2. It has no children, so its
                        // recursive save writes nothing under it.
                        var taskitem = new DataItem()
                        {
                            Guid = Guid.NewGuid().ToString().ToUpper(),
                            Name = "CollectionSection",
                            Properties = new Properties(),
                            Items = new List<DataItem>()
                        };
                        taskitem.Properties.Set("Collection.CoverImage", "CO_selvimexhp_profile.jpg");
                        taskitem.Properties.Set("Collection.Text", "나의 프로필");
                        taskitem.Properties.Set("Abstract.Text", "나의 프로필 소개 컬렉션입니다.");
                        viewitem.Items.Add(taskitem);
                    }

                    break;
                }
                case "MyStoryBook":
                {
                    newdata.Properties.Set("Title.CoverImage", "CO_selvimexstory.jpg");

                    newdata.Properties.Set("Document.EditingMode", "Story");
                    newdata.Properties.Set("Comment.HasComment", "False");
                    newdata.Properties.Set("Title.Text", $"나의 스토리 엑시북");
                    newdata.Properties.Set("Abstract.Text", $"나의 인생 스토리용  엑시북입니다.");
                    var viewitem = new DataItem()
                    {
                        Guid = Guid.NewGuid().ToString().ToUpper(),
                        Name = "ViewSection",
                        Properties = new Properties(),
                        Items = new List<DataItem>()
                    };
                    newdata.Items.Add(viewitem);

                    break;
                }
                case "MyMemoBook":
                {
                    newdata.Properties.Set("Title.CoverImage", "CO_selvimexmemo.jpg");

                    newdata.Properties.Set("Document.EditingMode", "TimeLine");
                    newdata.Properties.Set("Comment.HasComment", "False");
                    newdata.Properties.Set("Title.Text", $"나의 메모용 엑시북");
                    newdata.Properties.Set("Abstract.Text", $"나의 번뜩이는 아이디어를 위한 메모용 엑시북입니다.");
                    var viewitem = new DataItem()
                    {
                        Guid = Guid.NewGuid().ToString().ToUpper(),
                        Name = "ViewSection",
                        Properties = new Properties(),
                        Items = new List<DataItem>()
                    };
                    newdata.Items.Add(viewitem);
                    break;
                }
                case "ObroLixStoryBook":
                {
                    string fn;
                    // The cover source is chosen in order: a local file, then container plus blob,
                    // then the default timeline-free story image. Example: file null, container
                    // "x" and blob "CO_a.png" copies from the common container to "<new
                    // guid>.png".
                    if (file != null)
                    {
                        fn = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(file);
                        await ObroLixServiceManager.Instance.UploadFileToContainerAsync(file, fn, ObroLixServiceManager.SelviMexDataContainer,
                            new Progress<long>(finishedBytes =>
                            {
                            }));
                        newdata.Properties.Set("Title.CoverImage", fn);
                    }
                    else if (container != null && blob != null)
                    {
                        fn = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(blob);
                        // GetBlobContainerUsingName reroutes "CO_" blobs to the common container
                        // before copying, and the copy's result is not checked.
                        await CopyBlobAsync(GetBlobContainerUsingName(container,blob), ObroLixServiceManager.SelviMexDataContainer, blob,
                            fn);
                        newdata.Properties.Set("Title.CoverImage", fn);
                    }
                    else
                    {
                        fn = Guid.NewGuid().ToString().ToUpper() + ".jpg";
                        await CopyBlobAsync(platformdata, ObroLixServiceManager.SelviMexDataContainer,
                            "selvimex_story_1.jpg",
                            fn);
                        newdata.Properties.Set("Title.CoverImage", fn);
                    }

                    newdata.Properties.Set("Document.EditingMode", "Story");
                    newdata.Properties.Set("Comment.HasComment", "False");
                    newdata.Properties.Set("Title.Text", string.IsNullOrEmpty(title) ? $"나의 오브제 스토리북" : title);
                    newdata.Properties.Set("Abstract.Text",
                        string.IsNullOrEmpty(description) ? $"오브제 스토리용 스토리북입니다." : description);

                    var viewitem = new DataItem()
                    {
                        Guid = Guid.NewGuid().ToString().ToUpper(),
                        Name = "ViewSection",
                        Properties = new Properties(),
                        Items = new List<DataItem>()
                    };
                    newdata.Items.Add(viewitem);
                    break;
                }
                case "ObroLixTimelineBook":
                {
                    // The cover is chosen in the same order as for ObroLixStoryBook, but the
                    // default image is the timeline one.
                    string fn;
                    if (file != null)
                    {
                        fn = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(file);
                        await ObroLixServiceManager.Instance.UploadFileToContainerAsync(file, fn, ObroLixServiceManager.SelviMexDataContainer,
                            new Progress<long>(finishedBytes =>
                            {
                            }));
                        newdata.Properties.Set("Title.CoverImage", fn);
                    }
                    else if (container != null && blob != null)
                    {
                        fn = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(blob);
                        await CopyBlobAsync(GetBlobContainerUsingName(container, blob), ObroLixServiceManager.SelviMexDataContainer, blob,
                            fn);
                        newdata.Properties.Set("Title.CoverImage", fn);
                    }
                    else
                    {
                        fn = Guid.NewGuid().ToString().ToUpper() + ".jpg";
                        await CopyBlobAsync(platformdata, ObroLixServiceManager.SelviMexDataContainer,
                            "selvimex_timeline_1.jpg",
                            fn);
                        newdata.Properties.Set("Title.CoverImage", fn);
                    }

                    newdata.Properties.Set("Document.EditingMode", "TimeLine");
                    newdata.Properties.Set("Comment.HasComment", "False");
                    newdata.Properties.Set("Title.Text",
                        string.IsNullOrEmpty(title) ? $"나의오브제 타임라인 스토리북" : title);
                    newdata.Properties.Set("Abstract.Text",
                        string.IsNullOrEmpty(description) ? $"일지형식의 오브제 타임라인 스토리북입니다." : description);

                    var viewitem = new DataItem()
                    {
                        Guid = Guid.NewGuid().ToString().ToUpper(),
                        Name = "ViewSection",
                        Properties = new Properties(),
                        Items = new List<DataItem>()
                    };
                    newdata.Items.Add(viewitem);
                    break;
                }
                case "ObroLixSocialBook":
                {
                    // The cover is chosen in the same order again, but the default image is the
                    // social one.
                    string fn;
                    if (file != null)
                    {
                        fn = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(file);
                        await ObroLixServiceManager.Instance.UploadFileToContainerAsync(file, fn, ObroLixServiceManager.SelviMexDataContainer,
                            new Progress<long>(finishedBytes =>
                            {
                            }));
                        newdata.Properties.Set("Title.CoverImage", fn);
                    }
                    else if (container != null && blob != null)
                    {
                        fn = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(blob);
                        await CopyBlobAsync(GetBlobContainerUsingName(container, blob), ObroLixServiceManager.SelviMexDataContainer, blob,
                            fn);
                        newdata.Properties.Set("Title.CoverImage", fn);
                    }
                    else
                    {
                        fn = Guid.NewGuid().ToString().ToUpper() + ".jpg";
                        await CopyBlobAsync(platformdata, ObroLixServiceManager.SelviMexDataContainer,
                            "selvimex_socialstory_1.jpg",
                            fn);
                        newdata.Properties.Set("Title.CoverImage", fn);
                    }

                    newdata.Properties.Set("Document.EditingMode", "Social");
                    newdata.Properties.Set("Comment.HasComment", "True");
                    newdata.Properties.Set("Title.Text", string.IsNullOrEmpty(title) ? $"나의 오브제 소셜북" : title);
                    newdata.Properties.Set("Abstract.Text",
                        string.IsNullOrEmpty(description)
                            ? $"소셜 피드 형식의 나의 오브제 소셜북입니다."
                            : description);
                    var viewitem = new DataItem()
                    {
                        Guid = Guid.NewGuid().ToString().ToUpper(),
                        Name = "ViewSection",
                        Properties = new Properties(),
                        Items = new List<DataItem>()
                    };
                    newdata.Items.Add(viewitem);
                    break;
                }
            }

            newdata.Properties.Set("Control.UpdateFlag", Guid.NewGuid().ToString().ToUpper());
            newdata.Properties.Set("Control.UpdateTimestamp", DateTime.Now.ToString("O"));

            var contentstring = JSONDataController.GetJSONStringFromData(newdata);

            System.Diagnostics.Trace.WriteLine("contentstring =" + contentstring);

            if (await ObroLixServiceManager.Instance.UploadStringToContainerAsync(contentstring,
                    selvimexguid, ObroLixServiceManager.SelviMexDataContainer))
            {
                if (usernetity != null)
                {
                    // BookMode records the requested preset name, while BookKind below records the
                    // editing mode.
                    newentity = new SelviMexDataEntity(newdata.Guid, usernetity.RowKey)
                    {
                        BookMode = bookkind,
                        DocumentCreationTimeStamp = DateTimeOffset.UtcNow,
                        MicroDocumentGuid = selvimexguid,
                        TitleText = newdata.Properties.Get("Title.Text") as string,
                        AbstractText = newdata.Properties.Get("Abstract.Text") as string,
                        ContentLength = newdata.Properties.Get("Control.TotalDataSize") as string,
                    };

                    newentity.AccessLevel = "PrivateAuth";
                    // Only the home page preset is created with "PublicAuth"; every other kind
                    // stays "PrivateAuth".
                    if (bookkind == "MyHomePageBook")
                    {
                        newentity.AccessLevel = "PublicAuth";
                    }

                    newentity.MicroDocumentGuid = newdata.Guid;
                    newentity.MicroDocumentBloBName = selvimexguid;
                    newentity.BookKind = newdata.Properties.Get("Document.EditingMode") as string;
                    newentity.MDXKind = newdata.Properties.Get("Document.EditingMode") as string;
                    newentity.CoverImage = newdata.Properties.Get("Title.CoverImage") as string;
                    newentity.TitleText = newdata.Properties.Get("Title.Text") as string;
                    newentity.AbstractText = newdata.Properties.Get("Abstract.Text") as string;

                    var result = await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(newentity);
                    if (result)
                    {
                        // For the home page preset this writes the title row plus the text block
                        // and profile collection rows. The other presets have an empty
                        // ViewSection, so only the title row is written.
                        await SaveOnDBAsync(newentity, newdata);
                    }
                }
            }
            return newentity;
        }

        /// <summary>
        /// Creates a chapter book whose root Guid is datacontent.Guid, marked with Data.Model
        /// "BookChapterModel". Only bookkind "BookChapter" sets the cover, mode, title and
        /// abstract, all taken from the arguments. Unlike the other create methods, the entity is
        /// saved without a user check, and it inherits AccessLevel from entity and points
        /// BookRootGuid at entity's RowKey.
        /// </summary>
        public async Task<SelviMexDataEntity> CreatePELTAVIAChapterBookAsync(SelviMexDataEntity entity,
            PELTAVIAPlatformUserSignInItemEntity usernetity, DataItem datacontent, string bookkind, string editmode, string title = null, string description = null, string coverimagefile = null, string container = null, string blob = null)
        {
            SelviMexDataEntity newentity = null;
            var newdata = new DataItem()
            {
                Guid = datacontent.Guid,
                Name = "TitleSection",
                Properties = new Properties(),
                Items = new List<DataItem>()
            };

            // The blob and the entity are both keyed by datacontent.Guid, so creating twice for
            // the same datacontent targets the same names.
            string selvimexguid = newdata.Guid + ".JSON.MDOCX";

            newdata.Properties.Set("Data.Model", "BookChapterModel");
            var createtime = DateTimeOffset.UtcNow;
            var updatetime = DateTimeOffset.UtcNow;
            newdata.Properties.Set("Data.CreateTimestamp", createtime.ToString("O"));
            newdata.Properties.Set("Data.UpdateTimestamp", updatetime.ToString("O"));
            newdata.Properties.Set("CopyrightData.OwnerUserGuid", usernetity?.RowKey);

            switch (bookkind)
            {
                case "BookChapter":
                {
                    // The cover is stored as the given blob name with no copy; an empty or null
                    // blob gives a book without a cover name.
                    newdata.Properties.Set("Title.CoverImage", blob);

                    newdata.Properties.Set("Document.EditingMode", editmode);
                    newdata.Properties.Set("Comment.HasComment", "False");
                    newdata.Properties.Set("Title.Text", title);
                    newdata.Properties.Set("Abstract.Text", description);

                    var viewitem = new DataItem()
                    {
                        Guid = Guid.NewGuid().ToString().ToUpper(),
                        Name = "ViewSection",
                        Properties = new Properties(),
                        Items = new List<DataItem>()
                    };
                    newdata.Items.Add(viewitem);
                    break;
                }
            }

            newdata.Properties.Set("Control.UpdateFlag", Guid.NewGuid().ToString().ToUpper());
            newdata.Properties.Set("Control.UpdateTimestamp", DateTime.Now.ToString("O"));

            var contentstring = JSONDataController.GetJSONStringFromData(newdata);

            System.Diagnostics.Trace.WriteLine("contentstring =" + contentstring);

            if (await ObroLixServiceManager.Instance.UploadStringToContainerAsync(contentstring,
                    selvimexguid, ObroLixServiceManager.SelviMexDataContainer))
            {
                // RowKey and PartitionKey are both datacontent.Guid, because newdata.Guid was
                // taken from it. entity must be non-null for the lines that follow.
                newentity = new SelviMexDataEntity(newdata.Guid, datacontent.Guid)
                {
                    BookType = "ChapterBook",
                    BookMode = bookkind,
                    DocumentCreationTimeStamp = DateTimeOffset.UtcNow,
                    MicroDocumentGuid = selvimexguid,
                    TitleText = newdata.Properties.Get("Title.Text") as string,
                    AbstractText = newdata.Properties.Get("Abstract.Text") as string,
                    ContentLength = newdata.Properties.Get("Control.TotalDataSize") as string,
                };

                newentity.AccessLevel = entity.AccessLevel;
                newentity.BookRootGuid = entity.RowKey;
                newentity.MicroDocumentGuid = newdata.Guid;
                newentity.MicroDocumentBloBName = selvimexguid;
                newentity.BookKind = newdata.Properties.Get("Document.EditingMode") as string;
                newentity.MDXKind = newdata.Properties.Get("Document.EditingMode") as string;

                newentity.CoverImage = newdata.Properties.Get("Title.CoverImage") as string;
                newentity.TitleText = newdata.Properties.Get("Title.Text") as string;
                newentity.AbstractText = newdata.Properties.Get("Abstract.Text") as string;

                var result = await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(newentity);
                if (result)
                {
                    // The title row is written under the new entity's RowKey, followed by rows for
                    // an empty ViewSection, which writes none.
                    await SaveOnDBAsync(newentity, newdata);
                }
            }

            return newentity;
        }

        #endregion
    }
}

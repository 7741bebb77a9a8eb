/*
 * Classifies and labels document records held as DataItem trees and totals the stored bytes a
 * document refers to. The static helpers map stored strings to a BookKind, an access label or a
 * formatted size. GetMicroDocSize, reached through the lazily created Instance, walks the children
 * by section name and adds the byte count of each media reference. It writes every looked-up size
 * back onto its item as "Data.<key>.ContentLength". Because of that write-back, the first call on
 * a tree may query storage many times, later calls read the cached lengths, and the data passed in
 * is modified.
 */
using System;
using System.Threading.Tasks;
using DravaRen.Data;
using VelleRio.CloudService.Azure.CloudServices;

namespace DravaRen.Helpers;

public class SelviMexUtilityHelpers
{
    /// <summary>
    /// Result of GetMicroBookType; NotDefined stands for a missing or unrecognised editing mode.
    /// </summary>
    public enum BookKind
    {
        NotDefined,
        BlogTypeBook,
        SNSTypeBook,
        CommunityTypeBook,
        SellingBook,
        MicroHPBook,
        PostingNoteBook,
        ReviewBook,
        MagazineBook,
        JournalTypeBook
    }

    private SelviMexUtilityHelpers()
    {
        
    }

    /// <summary>
    /// Lazy&lt;T&gt; built from a factory uses its default thread-safe mode, so only one instance
    /// is created, on first access to Instance; the private constructor prevents other instances.
    /// </summary>
    private static readonly Lazy<SelviMexUtilityHelpers> instanceHolder
    = new Lazy<SelviMexUtilityHelpers>(() => { return new SelviMexUtilityHelpers(); });

    public static SelviMexUtilityHelpers Instance => instanceHolder.Value;

    /// <summary>
    /// Matches "Document.EditingMode" exactly and case-sensitively, so the value must read
    /// "MagszineBook" to give MagazineBook. A missing property or any other text leaves NotDefined.
    /// </summary>
    public static BookKind GetMicroBookType(DataItem data)
    {
        BookKind kind = BookKind.NotDefined;
        switch (data.Properties.Get("Document.EditingMode") as string)
        {
            case "MDXDoc":
                kind = BookKind.BlogTypeBook;
                break;
            case "MDXTimelineDoc":
                kind = BookKind.SNSTypeBook;
                break;
            case "CommMDXTimelineDoc":
                kind = BookKind.CommunityTypeBook;
                break;
            case "PostingNoteBook":
                kind = BookKind.PostingNoteBook;
                break;
            case "ReviewBook":
                kind = BookKind.ReviewBook;
                break;
            case "MicroHomePageBook":
                kind = BookKind.MicroHPBook;
                break;
            case "ProductSellingBook":
                kind = BookKind.SellingBook;
                break;
            case "MagszineBook":
                kind = BookKind.MagazineBook;
                break;
            case "JournalBook":
                kind = BookKind.JournalTypeBook;
                break;
        }
        return kind;
    }

    /// <summary>
    /// Maps a stored access level to a Korean display label; null or any unrecognised level gets
    /// the same label as "Private".
    /// </summary>
    public static string GetMicroBookAccessLevel(string level)
    {
        string curlevel = null;
        switch (level)
        {
            case "Public":
                curlevel = "모두보기";
                break;
            case "MembershipShare":
                curlevel = "친구만보기";
                break;
            case "Private":
                curlevel = "나만보기";
                break;
            default:
                curlevel = "나만보기";
                break;
        }
        return curlevel;
    }

    /// <summary>
    /// Parses the stored byte count and formats it with FileSizeFormat, so "1536" gives "1.5 KB".
    /// Null or empty returns "0B", and non-numeric text makes Int64.Parse throw.
    /// </summary>
    public static string GetMicroBookSize(string lengthstr)
    {
        if (!string.IsNullOrEmpty(lengthstr))
        {
            return FileSizeFormat.ByteSize(Int64.Parse(lengthstr));
        }
        else
        {
            return "0B";
        }
    }

    /// <summary>
    /// Reads a length cached by GetMicroDocSize; key "Source" reads "Data.Source.ContentLength". A
    /// missing or empty value returns null, which tells the caller to query storage, and a
    /// non-numeric value throws. A cached "0" is non-null, so it counts as known and is never
    /// looked up again.
    /// </summary>
    private Int64? GetContentLength(DataItem data, string key)
    {
        string strLen = data.Properties.Get("Data." + key + ".ContentLength") as string;
        if (!string.IsNullOrEmpty(strLen))
        {
            return Int64.Parse(strLen);
        }
        return null;
    }
    /// <summary>
    /// Walks only the direct children of data. Deeper levels are reached through sub-items of
    /// ImageList, FileContainer and FunctionSection and through recursive calls for InnerDocSection
    /// and CollectionSection. For each reference a cached length wins; otherwise
    /// ObroLixServiceManager supplies the size, which is stored on the item. Children whose Name
    /// matches no case add nothing. Nothing is caught, so a failed lookup or a bad cached value
    /// ends the call, and lengths written before that stay on the items.
    /// </summary>
    public async Task<Int64> GetMicroDocSize(DataItem data)
    {
        Int64 size = 0;

        foreach (var item in data.Items)
        {
            switch (item.Name)
            {
                // A cached cover length is added and the inner break leaves the switch at once.
                // Otherwise "Title.CoverImage" is looked up and cached when it is a non-empty
                // string.
                case "TitleSection":
                    {
                        Int64? len = GetContentLength(item, "CoverImage");
                        if (len != null)
                        {
                            size = size + (long)len;
                            break;
                        }
                        else
                        {
                            if (item.Properties.Get("Title.CoverImage") is string coverSource && !string.IsNullOrEmpty(coverSource))
                            {
                                // Stored as the decimal text of the size, which is what
                                // GetContentLength parses, so the next call adds it without a
                                // lookup.
                                Int64 contentSize = await ObroLixServiceManager.Instance.GetBlobFileSize(coverSource, ObroLixServiceManager.SelviMexDataContainer);
                                item.Properties.Set<string>("Data.CoverImage.ContentLength", contentSize.ToString());
                                size = size + contentSize;
                            }
                        }
                    }

                    break;

                // Reads the block's reference properties once, up front; each kind below uses only
                // the ones it needs, and an unlisted kind adds nothing.
                case "BlockSection":
                    var blockKind = item.Properties.Get("Block.BlockKind") as string;
                    var coverImg = item.Properties.Get("Block.CoverImage") as string;
                    var source = item.Properties.Get("Block.Source") as string;
                    var OrgignialSource = item.Properties.Get("Block.OriginalSource") as string;
                    var captionText = item.Properties.Get("Block.CaptionText");

                    switch (blockKind)
                    {
                        // Image blocks count their cover image and their source, each one cached
                        // or looked up on its own.
                        case "Image":
                            {
                                Int64? len = GetContentLength(item, "CoverImage");
                                if (len != null)
                                {
                                    size = size + (long)len;
                                }
                                else if (!string.IsNullOrEmpty(coverImg))
                                {
                                    Int64 contentSize = await ObroLixServiceManager.Instance.GetBlobFileSize(coverImg, ObroLixServiceManager.SelviMexDataContainer);
                                    item.Properties.Set<string>("Data.CoverImage.ContentLength", contentSize.ToString());
                                    size = size + contentSize;
                                }
                                len = GetContentLength(item, "Source");
                                if (len != null)
                                {
                                    size = size + (long)len;
                                }
                                else if (!string.IsNullOrEmpty(source))
                                {
                                    Int64 contentSize = await ObroLixServiceManager.Instance.GetBlobFileSize(source, ObroLixServiceManager.SelviMexDataContainer);
                                    item.Properties.Set<string>("Data.Source.ContentLength", contentSize.ToString());
                                    size = size + contentSize;
                                }
                            }
                            break;

                        // Counts the list's own cover, then the Source of each sub-item.
                        case "ImageList":
                            {
                                Int64? len = GetContentLength(item, "CoverImage");
                                if (len != null)
                                {
                                    size = size + (long)len;
                                }
                                else if (!string.IsNullOrEmpty(coverImg))
                                {
                                    Int64 contentSize = await ObroLixServiceManager.Instance.GetBlobFileSize(coverImg, ObroLixServiceManager.SelviMexDataContainer);
                                    item.Properties.Set<string>("Data.CoverImage.ContentLength", contentSize.ToString());
                                    size = size + contentSize;
                                }
                                // Each sub-item holds its own cached length, so a later call finds
                                // every image's size on that image's node.
                                foreach (var subitem in item.Items)
                                {
                                    coverImg = subitem.Properties.Get("Block.CoverImage") as string;
                                    source = subitem.Properties.Get("Block.Source") as string;
                                    len = GetContentLength(subitem, "Source");
                                    if (len != null)
                                    {
                                        size = size + (long)len;
                                    }
                                    else if (!string.IsNullOrEmpty(source))
                                    {
                                        Int64 contentSize = await ObroLixServiceManager.Instance.GetBlobFileSize(source, ObroLixServiceManager.SelviMexDataContainer);
                                        subitem.Properties.Set<string>("Data.Source.ContentLength", contentSize.ToString());
                                        size = size + contentSize;
                                    }
                                }
                            }
                            break;
                        case "Video":
                            {
                                Int64? len = GetContentLength(item, "CoverImage");
                                if (len != null)
                                {
                                    size = size + (long)len;
                                }
                                else if (!string.IsNullOrEmpty(coverImg))
                                {
                                    Int64 contentSize = await ObroLixServiceManager.Instance.GetBlobFileSize(coverImg, ObroLixServiceManager.SelviMexDataContainer);
                                    item.Properties.Set<string>("Data.CoverImage.ContentLength", contentSize.ToString());
                                    size = size + contentSize;
                                }
                                // A checksum of "ReadyToComplete" forces a refresh: the file
                                // metadata supplies "contentmd5", which replaces the checksum. The
                                // size is then looked up and cached even when a length was stored
                                // before. If the metadata or its md5 is missing, the source adds
                                // nothing this pass and the marker stays, so the next call tries
                                // again.
                                var checksum = item.Properties.Get("Block.Source.Checksum") as string;
                                if (checksum == "ReadyToComplete")
                                {
                                    var fileMetadata = await ObroLixServiceManager.Instance.GetFileMetaDataAsync(source, ObroLixServiceManager.SelviMexDataContainer);
                                    if (fileMetadata != null)
                                    {
                                        // TryGetValue sets checksum to null when the key is
                                        // absent, and the next check treats that as not ready.
                                        fileMetadata.TryGetValue("contentmd5", out checksum);
                                        if (!string.IsNullOrEmpty(checksum))
                                        {
                                            item.Properties.Set<string>("Block.Source.Checksum", checksum);
                                            Int64 contentSize = await ObroLixServiceManager.Instance.GetBlobFileSize(source, ObroLixServiceManager.SelviMexDataContainer);
                                            item.Properties.Set<string>("Data.Source.ContentLength", contentSize.ToString());
                                            size = size + contentSize;
                                        }
                                    }
                                }
                                else
                                {
                                    // Any other checksum lets the source follow the usual
                                    // cached-or-lookup rule.
                                    len = GetContentLength(item, "Source");
                                    if (len != null)
                                    {
                                        size = size + (long)len;
                                    }
                                    else if (!string.IsNullOrEmpty(source))
                                    {
                                        Int64 contentSize = await ObroLixServiceManager.Instance.GetBlobFileSize(source, ObroLixServiceManager.SelviMexDataContainer);
                                        item.Properties.Set<string>("Data.Source.ContentLength", contentSize.ToString());
                                        size = size + contentSize;
                                    }
                                }
                                // Every video block also counts its original source, separately
                                // from its source.
                                len = GetContentLength(item, "OriginalSource");
                                if (len != null)
                                {
                                    size = size + (long)len;
                                }
                                else if (!string.IsNullOrEmpty(OrgignialSource))
                                {
                                    Int64 contentSize = await ObroLixServiceManager.Instance.GetBlobFileSize(OrgignialSource, ObroLixServiceManager.SelviMexDataContainer);
                                    item.Properties.Set<string>("Data.OriginalSource.ContentLength", contentSize.ToString());
                                    size = size + contentSize;
                                }
                            }
                            break;
                        // Both spellings lead here; only the cover image is counted.
                        case "YouttubeVideo":
                        case "YoutubeVideo":
                            {
                                Int64? len = GetContentLength(item, "CoverImage");
                                if (len != null)
                                {
                                    size = size + (long)len;
                                }
                                else if (!string.IsNullOrEmpty(coverImg))
                                {
                                    Int64 contentSize = await ObroLixServiceManager.Instance.GetBlobFileSize(coverImg, ObroLixServiceManager.SelviMexDataContainer);
                                    item.Properties.Set<string>("Data.CoverImage.ContentLength", contentSize.ToString());
                                    size = size + contentSize;
                                }
                            }
                            break;

                        // PDF blocks count their cover and source the same way Image blocks do.
                        case "PDFDocument":
                            {
                                Int64? len = GetContentLength(item, "CoverImage");
                                if (len != null)
                                {
                                    size = size + (long)len;
                                }
                                else if (!string.IsNullOrEmpty(coverImg))
                                {
                                    Int64 contentSize = await ObroLixServiceManager.Instance.GetBlobFileSize(coverImg, ObroLixServiceManager.SelviMexDataContainer);
                                    item.Properties.Set<string>("Data.CoverImage.ContentLength", contentSize.ToString());
                                    size = size + contentSize;
                                }
                                len = GetContentLength(item, "Source");
                                if (len != null)
                                {
                                    size = size + (long)len;
                                }
                                else if (!string.IsNullOrEmpty(source))
                                {
                                    Int64 contentSize = await ObroLixServiceManager.Instance.GetBlobFileSize(source, ObroLixServiceManager.SelviMexDataContainer);
                                    item.Properties.Set<string>("Data.Source.ContentLength", contentSize.ToString());
                                    size = size + contentSize;
                                }
                            }
                            break;

                        // Link, web page, map and linked-document blocks count only their cover
                        // image.
                        case "SelviMexLink":
                            {
                                Int64? len = GetContentLength(item, "CoverImage");
                                if (len != null)
                                {
                                    size = size + (long)len;
                                }
                                else if (!string.IsNullOrEmpty(coverImg))
                                {
                                    Int64 contentSize = await ObroLixServiceManager.Instance.GetBlobFileSize(coverImg, ObroLixServiceManager.SelviMexDataContainer);
                                    item.Properties.Set<string>("Data.CoverImage.ContentLength", contentSize.ToString());
                                    size = size + contentSize;
                                }
                            }
                            break;

                        case "Webpage":
                            {
                                Int64? len = GetContentLength(item, "CoverImage");
                                if (len != null)
                                {
                                    size = size + (long)len;
                                }
                                else if (!string.IsNullOrEmpty(coverImg))
                                {
                                    Int64 contentSize = await ObroLixServiceManager.Instance.GetBlobFileSize(coverImg, ObroLixServiceManager.SelviMexDataContainer);
                                    item.Properties.Set<string>("Data.CoverImage.ContentLength", contentSize.ToString());
                                    size = size + contentSize;
                                }
                            }
                            break;

                        case "MapContainer":
                            {
                                Int64? len = GetContentLength(item, "CoverImage");
                                if (len != null)
                                {
                                    size = size + (long)len;
                                }
                                else if (!string.IsNullOrEmpty(coverImg))
                                {
                                    Int64 contentSize = await ObroLixServiceManager.Instance.GetBlobFileSize(coverImg, ObroLixServiceManager.SelviMexDataContainer);
                                    item.Properties.Set<string>("Data.CoverImage.ContentLength", contentSize.ToString());
                                    size = size + contentSize;
                                }
                            }
                            break;

                        case "MDXLinkDoc":
                            {
                                Int64? len = GetContentLength(item, "CoverImage");
                                if (len != null)
                                {
                                    size = size + (long)len;
                                }
                                else if (!string.IsNullOrEmpty(coverImg))
                                {
                                    Int64 contentSize = await ObroLixServiceManager.Instance.GetBlobFileSize(coverImg, ObroLixServiceManager.SelviMexDataContainer);
                                    item.Properties.Set<string>("Data.CoverImage.ContentLength", contentSize.ToString());
                                    size = size + contentSize;
                                }
                            }
                            break;

                        // Counts the container's cover, then each file sub-item's
                        // "File.FileSource", cached on that sub-item under
                        // "Data.File.ContentLength".
                        case "FileContainer":
                            {
                                Int64? len = GetContentLength(item, "CoverImage");
                                if (len != null)
                                {
                                    size = size + (long)len;
                                }
                                else if (!string.IsNullOrEmpty(coverImg))
                                {
                                    Int64 contentSize = await ObroLixServiceManager.Instance.GetBlobFileSize(coverImg, ObroLixServiceManager.SelviMexDataContainer);
                                    item.Properties.Set<string>("Data.CoverImage.ContentLength", contentSize.ToString());
                                    size = size + contentSize;
                                }
                                foreach (var subitem in item.Items)
                                {
                                    source = subitem.Properties.Get("File.FileSource") as string;
                                    len = GetContentLength(subitem, "File");
                                    if (len != null)
                                    {
                                        size = size + (long)len;
                                    }
                                    else if (!string.IsNullOrEmpty(source))
                                    {
                                        Int64 contentSize = await ObroLixServiceManager.Instance.GetBlobFileSize(source, ObroLixServiceManager.SelviMexDataContainer);
                                        subitem.Properties.Set<string>("Data.File.ContentLength", contentSize.ToString());
                                        size = size + contentSize;
                                    }
                                }
                            }
                            break;

                        default:
                            break;
                    }
                    break;
                // When "InnerDocument.CoverImage" is set, an uncached size is fetched and cached.
                // The section's own children are then sized by a recursive call and added.
                case "InnerDocSection":
                    {
                        if (item.Properties.Get("InnerDocument.CoverImage") is string coverSource && !string.IsNullOrEmpty(coverSource))
                        {
                            Int64? len = GetContentLength(item, "CoverImage");
                            if (len != null)
                            {
                                size = size + (long)len;
                            }
                            else
                            {
                                // This branch calls the synchronous GetBlobFileSizeNoAsync instead
                                // of awaiting GetBlobFileSize, so the calling thread waits for the
                                // result.
                                Int64 contentSize = ObroLixServiceManager.Instance.GetBlobFileSizeNoAsync(coverSource, ObroLixServiceManager.SelviMexDataContainer);
                                item.Properties.Set<string>("Data.CoverImage.ContentLength", contentSize.ToString());
                                size = size + contentSize;
                            }
                        }

                        else
                        {
                            // Without a cover path nothing is looked up, but a length cached
                            // earlier is still counted.
                            Int64? len = GetContentLength(item, "CoverImage");
                            if(len != null)
                            {
                                size = size + (long)len;
                            }
                        }
                        // The running total adds the recursive result; for example, 1200 so far
                        // and 800 from the children give 2000.
                        Int64 currSize = size;
                        Int64 childrenSize = await GetMicroDocSize(item);
                        size = currSize + childrenSize;
                    }
                    break;
                // Works like InnerDocSection but reads "Collection.CoverImage" before recursing
                // into the collection's children.
                case "CollectionSection":
                    {
                        if (item.Properties.Get("Collection.CoverImage") is string coverSource && !string.IsNullOrEmpty(coverSource))
                        {
                            Int64? len = GetContentLength(item, "CoverImage");
                            if (len != null)
                            {
                                size = size + (long)len;
                            }
                            else
                            {
                                Int64 contentSize = ObroLixServiceManager.Instance.GetBlobFileSizeNoAsync(coverSource, ObroLixServiceManager.SelviMexDataContainer);
                                item.Properties.Set<string>("Data.CoverImage.ContentLength", contentSize.ToString());
                                size = size + contentSize;
                            }

                        }
                        else
                        {
                            Int64? len = GetContentLength(item, "CoverImage");
                            if (len != null)
                            {
                                size = size + (long)len;
                            }
                        }
                        Int64 currSize = size;
                        Int64 childrenSize = await GetMicroDocSize(item);
                        size = currSize + childrenSize;
                    }
                    break;
                // Each function sub-item adds its text-to-speech media, cached on the sub-item
                // under "Data.TextToSpeechMediaSource.ContentLength".
                case "FunctionSection":
                    foreach (var subitem in item.Items)
                    {
                        string Meidasource = subitem.Properties.Get("Function.TextToSpeechMediaSource") as string;
                        Int64? len = GetContentLength(subitem, "TextToSpeechMediaSource");
                        if (len != null)
                        {
                            size = size + (long)len;
                        }
                        else if (!string.IsNullOrEmpty(Meidasource))
                        {
                            Int64 contentSize = await ObroLixServiceManager.Instance.GetBlobFileSize(Meidasource, ObroLixServiceManager.SelviMexDataContainer);
                            subitem.Properties.Set<string>("Data.TextToSpeechMediaSource.ContentLength", contentSize.ToString());
                            size = size + contentSize;
                        }
                    }
                    break;
            }
        }
        // Example: a TitleSection with a cached 5000, plus an Image block with a cached cover of
        // 2000 and a source looked up as 30000, returns 37000. That block now holds 30000 as its
        // cached source length.
        return size;
    }
}

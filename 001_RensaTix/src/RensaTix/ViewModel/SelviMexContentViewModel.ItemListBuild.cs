/*
 * Turns a document data item into the item view models shown by this view model, sized by
 * CollectionViewWidth and CollectionViewHeight. UpdateSelviMexNext first uses IsEditorMode and the
 * document's editing mode to decide whether items may be moved. It then walks the blocks from
 * GetSelviMexItemListV2 and picks a branch by block name and, for block sections, by block kind.
 * Each recognised branch builds its view model at once and stages it in a temporary list, where a
 * social feed post can be inserted ahead of an item already staged rather than appended. Only
 * after every block is handled are the staged items copied into the caller's collection. The
 * method contains no await, so it runs to completion synchronously and returns an already finished
 * task.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using RensaTix.Views.SelviMex;
using CommunityToolkit.Mvvm.ComponentModel;
using DravaRen.Data;
using VelleRio.CloudService.Azure.CloudServices;

namespace RensaTix.ViewModel;

public partial class SelviMexContentViewModel : ObservableObject, IDisposable
{
    /// <summary>
    /// Fills the given list with one item per recognised block of the document, in source order,
    /// except that social feed posts are placed by timestamp. It also sets
    /// EnableSelviMexItemMoveable and advances ChapterIndex as side effects.
    /// </summary>
    private async Task UpdateSelviMexNext(ObservableCollection<SelviMexContentViewItemViewModel> list, DataItem data)
    {
        // A missing or non-string value gives null here, and null falls to the default branch of
        // each switch that tests it.
        var editingMode = data.Properties.Get("Document.EditingMode") as string;
        // Moving is off outside editor mode. In editor mode it is off for the five editing modes
        // listed below and on for any other value, null included. For example, editor mode with
        // "Social" gives false.
        if (IsEditorMode)
        {
            switch (editingMode)
            {
                case "Social":
                case "ShortStory":
                case "TimeLine":
                case "MDXTimelineDoc":
                case "CommMDXTimelineDoc":
                    EnableSelviMexItemMoveable = false;
                    break;
                default:
                    EnableSelviMexItemMoveable = true;
                    break;
            }
        }
        else
        {
            EnableSelviMexItemMoveable = false;
        }

        // Each Lazy is given a lambda that returns a view model already built in the loop, so
        // reading Value later returns that same instance and builds nothing new. Staging lets
        // social feed posts go in at earlier positions before anything reaches the caller's list.
        var tempList = new ObservableCollection<Lazy<SelviMexContentViewItemViewModel>>();

        // The sequence is walked here and walked again inside the SocialFeedData branch, once per
        // social feed post, so it must yield the same blocks on each pass.
        var dataSource = GetSelviMexItemListV2(data);
        foreach (var block in dataSource)
        {
            // A name that is not a string becomes null and, like any unlisted name, reaches the
            // outer default, so that block stages nothing.
            var itemName = block.Name as string;
            switch (itemName)
            {
                case "BlockSection":
                    // The kind picks the branch below; a missing or unlisted kind reaches the
                    // inner default, and the section then stages nothing.
                    var blockKind = block.Properties.Get("Block.BlockKind") as string;
                    var displayPattern = block.Properties.Get("Block.CoverImage");
                    var caption = block.Properties.Get("Block.CaptionText");
                    var blockText = block.Properties.Get("Block.Text");
                    var abst = block.Properties.Get("Abstract.Text");

                    switch (blockKind)
                    {
                        case "FileContainer":
                            {
                                // Every branch passes the same arguments: locale, block name,
                                // kind, the block itself, the shared item command, "Editor" or
                                // "View" chosen by the _isEditorMode field, the data container
                                // from ObroLixServiceManager, and the current collection view
                                // size.
                                var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, blockKind, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                                {
                                    GestureCommand = GestureCommand
                                };
                                tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                // Comments are requested after the item is staged, keyed by the
                                // saved document's Guid and this block's Guid.
                                view.UpdateComments(SavedSelviMexContent.Guid, block.Guid);
                                break;
                            }

                        case "Image":                        
                            {
                                var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, blockKind, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                                {
                                    GestureCommand = GestureCommand
                                };
                                tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                view.UpdateComments(SavedSelviMexContent.Guid, block.Guid);
                                break;
                            }
                        case "ImageList":
                            {
                                // Every editing mode except "ShortStory", null included, takes
                                // this unflagged path; a "ShortStory" document gets the same item
                                // marked as a short video story.
                                if (editingMode != "ShortStory")
                                {
                                    var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, blockKind, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                                    {
                                        GestureCommand = GestureCommand
                                    };
                                    tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                    view.UpdateComments(SavedSelviMexContent.Guid, block.Guid);
                                }
                                else
                                {
                                    var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, blockKind, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                                    {
                                        GestureCommand = GestureCommand
                                    };
                                    tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                    // The flag is set after the Lazy is staged, and it still
                                    // reaches the staged item because the Lazy returns this same
                                    // instance.
                                    view.IsShortVideoStory = true;
                                    view.UpdateComments(SavedSelviMexContent.Guid, block.Guid);
                                }
                                break;
                            }

                        case "PresenationData":
                            {
                                var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, blockKind, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                                {
                                    GestureCommand = GestureCommand
                                };
                                tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                view.UpdateComments(SavedSelviMexContent.Guid, block.Guid);
                                break;
                            }
 
                        case "Video":
                            {
                                // Same split as for ImageList: only a "ShortStory" document marks
                                // the item as a short video story.
                                if (editingMode != "ShortStory")
                                {
                                    var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, blockKind, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                                    {
                                        GestureCommand = GestureCommand
                                    };
                                    tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                    view.UpdateComments(SavedSelviMexContent.Guid, block.Guid);
                                }
                                else
                                {
                                    var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, blockKind, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                                    {
                                        GestureCommand = GestureCommand
                                    };
                                    tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                    view.IsShortVideoStory = true;
                                    view.UpdateComments(SavedSelviMexContent.Guid, block.Guid);
                                }
                                break;
                            }
                        case "YoutubeVideo":
                        // Both kind spellings share one branch and build the same item.
                        case "YouttubeVideo":
                            {
                                var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, blockKind, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                                {
                                    GestureCommand = GestureCommand
                                };
                                tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                view.UpdateComments(SavedSelviMexContent.Guid, block.Guid);
                                break;
                            }

                        case "PDFDocument":
                            {
                                var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, blockKind, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                                {
                                    GestureCommand = GestureCommand
                                };
                                tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                view.UpdateComments(SavedSelviMexContent.Guid, block.Guid);
                                break;
                            }

                        case "Webpage":
                            {
                                var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, blockKind, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                                {
                                    GestureCommand = GestureCommand
                                };
                                tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                view.UpdateComments(SavedSelviMexContent.Guid, block.Guid);
                                break;
                            }

                        case "Text":
                            {
                                // Any exception from building the text item or from UpdateComments
                                // is swallowed, and the loop moves on to the next block. If the
                                // constructor throws, nothing is staged; if UpdateComments throws,
                                // the item stays staged.
                                try
                                {
                                    var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, blockKind, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                                    {
                                        GestureCommand = GestureCommand
                                    };
                                    tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                    view.UpdateComments(SavedSelviMexContent.Guid, block.Guid);
                                }
                                catch (Exception)
                                { }
                                break;
                            }

                        case "Decorator":
                            {
                                var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, blockKind, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                                {
                                    GestureCommand = GestureCommand
                                };
                                tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                view.UpdateComments(SavedSelviMexContent.Guid, block.Guid);
                                break;
                            }

                        case "HTMLText":
                            {
                                var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, blockKind, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                                {
                                    GestureCommand = GestureCommand
                                };
                                tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                view.UpdateComments(SavedSelviMexContent.Guid, block.Guid);
                                break;
                            }

                        case "HeaderText":
                            {
                                // This branch does not assign GestureCommand to the item. The
                                // MapContainer, SocialFeedData and InnerDocSection branches leave
                                // it unassigned as well.
                                var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, blockKind, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight);
                                tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                view.UpdateComments(SavedSelviMexContent.Guid, block.Guid);
                                break;
                            }

                        case "SelviMexLink":
                        case "MDXLinkDoc":
                            {
                                var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, blockKind, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                                {
                                    GestureCommand = GestureCommand
                                };
                                tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                view.UpdateComments(SavedSelviMexContent.Guid, block.Guid);

                                var linkDocMode = block.Properties.Get("Block.LinkDockMode") as string;
                                var linkDocContentGuid = block.Properties.Get("Block.LinkDocContentGuid");
                                var linkDocContentItemGuid = block.Properties.Get("Block.LinkDocContentItemGuid");
                                break;
                            }

                        case "MapContainer":
                            {
                                var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, blockKind, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight);
                                tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                view.UpdateComments(SavedSelviMexContent.Guid, block.Guid);
                                break;
                            }

                        case "SocialFeedData":
                            {
                                // The view model is built outside the try, so an exception from
                                // its constructor is not caught here and leaves the method. The
                                // catch below covers only reading the timestamp and placing the
                                // post.
                                var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, blockKind, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight);
                                try
                                {
                                    // DateTime.Parse throws for a missing (null) or unreadable
                                    // value, which sends control to the catch, where the post is
                                    // still appended.
                                    var timestamp = block.Properties.Get("Data.UpdateTimestamp") as string;
                                    var recordtime = DateTime.Parse(timestamp);
                                    view.Timestamp = recordtime;

                                    // Each block's "Data.UpdateTimestamp" is parsed inside the
                                    // query, and any block whose value is missing or unparsable
                                    // is skipped when looking for the preceding record.
                                    var beforeRecord = dataSource.Where(e => DateTimeOffset.TryParse(e.Properties.Get("Data.UpdateTimestamp") as string, out var blockTime) && blockTime < recordtime)
                                                                  .OrderByDescending(e => DateTimeOffset.Parse(e.Properties.Get("Data.UpdateTimestamp") as string))
                                                                  .FirstOrDefault();
                                    // The query keeps blocks of any name whose timestamp is
                                    // strictly earlier, with the DateTime converted implicitly to
                                    // DateTimeOffset for the comparison, and takes the latest of
                                    // them. For example, with blocks stamped 09:00, 10:00 and
                                    // 10:30 and a post stamped 10:15, the predecessor is the 10:00
                                    // block. A block stamped exactly 10:15 does not count. Null
                                    // means no block is earlier.
                                    if (beforeRecord != null)
                                    {
                                        // The position is the predecessor's among the items
                                        // built so far; -1 when it has no item yet, and the
                                        // post is then appended.
                                        var index = tempList.ToList().FindIndex(e => e.Value.Data == beforeRecord);
                                        if (index > -1)
                                        {
                                            // The post goes in at the predecessor's position,
                                            // just ahead of it, which shifts later items down. For
                                            // example, a predecessor at position 3 with five
                                            // items built puts the post at position 3, and the old
                                            // item 3 moves to 4.
                                            tempList.Insert(index, new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                        }
                                        else
                                        {
                                            // Reached when the predecessor exists but has no
                                            // staged item, for example a block of an unlisted kind
                                            // or one that appears later in the source.
                                            tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                        }
                                    }
                                    else
                                    {
                                        // No block has an earlier readable timestamp, so the post
                                        // goes to the end of the items staged so far.
                                        tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                    }
                                }
                                catch (Exception)
                                {
                                    // A post whose timestamp fails to parse is still kept,
                                    // appended at the end without its Timestamp being set. The log
                                    // message carries the raw value, which is empty when it was
                                    // missing.
                                    tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                                    RensaTix.Helpers.LogHelper.CreateLogWithException("Error", "SocialFeedData", new Exception("SocialFeedData Timestamp Error. " + (block.Properties.Get("Data.UpdateTimestamp") as string)));
                                }
                                break;
                            }

                        default: break;
                    }
                    // Ends the BlockSection case once the inner switch has run, whichever kind
                    // matched.
                    break;
                // Inner document, collection and chapter sections are chosen by block name alone,
                // without a kind lookup.
                case "InnerDocSection":
                    {
                        // The kind argument is null because this item's type comes from the block
                        // name only.
                        var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, null, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight);
                        tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                        view.UpdateComments(SavedSelviMexContent.Guid, block.Guid);

                        var docMode = block.Properties.Get("Document.EditingMode") as string;
                        var docText = block.Properties.Get("InnerDocument.Text");
                        var abstText = block.Properties.Get("Abstract.Text");
                    }
                    break;

                case "CollectionSection":
                    {
                        var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, null, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                        {
                            GestureCommand = GestureCommand
                        };
                        tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                        view.UpdateComments(SavedSelviMexContent.Guid, block.Guid);

                        var docMode = block.Properties.Get("Document.EditingMode") as string;
                        var docText = block.Properties.Get("Collection.Text");
                        var abstText = block.Properties.Get("Abstract.Text");
                    }
                    break;

                case "BookChapterSection":
                    {
                        // ChapterIndex goes up before the item is built, so chapters are numbered
                        // from one past the value held on entry, and this method never resets it.
                        // For example, starting from 0, three chapter sections get 1, 2 and 3, and
                        // a second call with no reset elsewhere would continue at 4.
                        ChapterIndex++;
                        var view = new SelviMexContentViewItemViewModel(CurrentLocale, itemName, null, block, SelviMexItemCommand, _isEditorMode ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                        {
                            GestureCommand = GestureCommand,
                            ChapterIndex = ChapterIndex,

                        };
                        tempList.Add(new Lazy<SelviMexContentViewItemViewModel>(() => view));
                        view.UpdateComments(SavedSelviMexContent.Guid, block.Guid);

                        var docMode = block.Properties.Get("Document.EditingMode") as string;
                        var docText = block.Properties.Get("Collection.Text");
                        var abstText = block.Properties.Get("Abstract.Text");
                    }
                    break;

                // Block names other than the four handled above stage nothing.
                default: break;
            }
        }
        // 取出lazy去生成真實的viewmodel
        foreach (var item in tempList.ToList())
        {

            // Value returns the instance built during the loop, so no view model is created at
            // this point.
            var vodelItemObj = item.Value;
            // Items are appended after whatever the caller's collection already holds, because it
            // is not cleared here. Each Add on the ObservableCollection raises its own change
            // notification.
            list.Add(vodelItemObj);
        }

        // The staging list is emptied and its reference dropped once every item has been handed to
        // the caller's list.
        tempList.Clear();
        tempList = null;
    }
}

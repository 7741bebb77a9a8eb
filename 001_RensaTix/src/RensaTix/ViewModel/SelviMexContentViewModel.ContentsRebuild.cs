/*
 * Rebuilds the item list a SelviMex document view shows, starting from an empty list and the root
 * data item loaded for the given entity. The root's "Document.EditingMode" value picks a carousel
 * or collection presenter and sets the toolbar, editing and document-kind state. The root's
 * section name picks which heading item goes first. UpdateSelviMexNext then appends the body, and
 * UpdateSelviMexTableOfContentsNext can fill the table of contents under its "Home" entry.
 * Afterwards it selects an item in editor mode or starts the story progress counter in view mode,
 * lets the first social feed item play video, and broadcasts "ExpandAll" to recipients registered
 * under this instance's hash code.
 */
using CommunityToolkit.Maui.Core.Platform;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Platform;
using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using DravaRen.Data;
using DravaRen.Helpers;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net.Mail;
using SkiaSharp;
using RensaTix.Views;
using RensaTix.Views.SelviMex;
using RensaTix.Services;

namespace RensaTix.ViewModel;

public partial class SelviMexContentViewModel : ObservableObject, IDisposable
{
    /// <summary>
    /// Clears the items and reloads them for entity. When updatetoctree is false, ToCList is
    /// neither reset nor extended, so any earlier table of contents stays as it was. Any exception
    /// is caught by the outer handler, so callers never see a failure; they only find the list
    /// partly filled or empty.
    /// </summary>
    public async Task UpdateProtoSelviMexContents(SelviMexDataEntity entity, bool updatetoctree)
    {
        try
        {
            // Resets the presenter and the chapter position before anything is loaded, so a failed
            // load leaves an empty view rather than the previous document's state.
            ClearCollectionAndCarouselView();
            ChapterIndex = 0;
            
            // In view mode, every old item is hidden before the list is cleared. The extra check
            // on "CollectionSectionTitle" assigns the same false value again.
            if (!IsEditorMode)
            {
                // 비에디터 모드: 모든 아이템의 Visibility를 false로 변경
                foreach (var item in SelviMexContentItems)
                {
                    item.IsVisibleOn = false;
                    
                    if (item.Name == "CollectionSectionTitle")
                    {
                        item.IsVisibleOn = false;
                    }
                }
            }
            
            // From here on the list is empty, so a null root item below leaves nothing to select,
            // count or play in the later steps.
            SelviMexContentItems.Clear();
            
            // Stays false unless view mode ends with at least one item, where it is set back to
            // true.
            IsSelviMexSortStory = false;
            
            // The second argument is passed as false. The whole rebuild below runs only when a
            // root item comes back.
            var peltaviaDataItem = await GetSelviMexDataItem(entity, false);
            
            if (peltaviaDataItem != null)
            {
                // The result is null if the property is missing or is not a string, and a null
                // docType falls to the default branch of both switches below, treated as a plain
                // story book.
                var docType = peltaviaDataItem.Properties.Get("Document.EditingMode") as string;
                // The first switch only chooses the presenter: "ShortStory" uses the carousel, and
                // every other value, null included, uses the collection view. Each branch then
                // waits 100 ms before the flags and items are set.
                switch (docType)
                {
                    case "ShortStory":
                        EnsureCarouselView();
                        
                        await Task.Delay(100);
                        break;
                        
                    case "TimeLine":
                    case "MDXTimelineDoc":
                    case "CommMDXTimelineDoc":
                        EnsureCollectionView();
                        
                        await Task.Delay(100);
                        break;
                        
                    case "Social":
                        EnsureCollectionView();
                        
                        await Task.Delay(100);
                        break;
                        
                    default:
                        EnsureCollectionView();
                        
                        await Task.Delay(100);
                        break;
                }
                
                // The list is created on first use and cleared afterwards. The count check before
                // the table-of-contents pass relies on short-circuit evaluation, so ToCList is
                // never read when this flag is false.
                if (updatetoctree)
                {
                    if (ToCList == null)
                    {
                        ToCList = new ObservableCollection<TableofContentItem>();
                    }
                    else
                    {
                        ToCList.Clear();
                    }
                }
                
                // The second switch sets the toolbar flags and _currentSelviMex. Every branch
                // raises the HasEditingTool change itself after each assignment.
                switch (docType)
                {
                    case "ShortStory":
                        HasToCButton = false;
                        CanEditable = false;
                        
                        HasEditingTool = false;
                        OnPropertyChanged(nameof(HasEditingTool));
                        
                        // For a short story the editing tool appears only when the signed-in
                        // user's RowKey equals the author Guid read from the root item. For
                        // example, a different user, or no user at all, ends with HasEditingTool
                        // false.
                        var UserEntity = DravaRen.Helpers.GlobalParameters.Instance.UserEntity as PELTAVIAPlatformUserSignInItemEntity;
                        if (UserEntity != null)
                        {
                            var userGuid = UserEntity.RowKey;
                            var authorGuid = DravaRen.Helpers.SelviMexUtility.GetSelviMexAuthorGuid(peltaviaDataItem);
                            
                            if(string.Equals(userGuid, authorGuid))
                            {
                                HasEditingTool = true;
                                OnPropertyChanged(nameof(HasEditingTool));
                            }
                            else
                            {
                                HasEditingTool = false;
                                OnPropertyChanged(nameof(HasEditingTool));
                            }
                        }
                        else
                        {
                            HasEditingTool = false;
                            OnPropertyChanged(nameof(HasEditingTool));
                        }
                        
                        _currentSelviMex = SelviMexKindEnum.ShortStoryBook;
                        break;
                        
                    case "TimeLine":
                    case "MDXTimelineDoc":
                    case "CommMDXTimelineDoc":
                        HasToCButton = false;
                        CanEditable = false;
                        
                        HasEditingTool = true;
                        OnPropertyChanged(nameof(HasEditingTool));
                        
                        // For timeline kinds the tool is set on first. The author test only sets
                        // it on again for a non-author, so a signed-in user keeps the tool either
                        // way, and only a missing user entity turns it off.
                        var UserEntity2 = DravaRen.Helpers.GlobalParameters.Instance.UserEntity as PELTAVIAPlatformUserSignInItemEntity;
                        if (UserEntity2 != null) 
                        {
                            var userGuid = UserEntity2.RowKey;
                            var authorGuid = DravaRen.Helpers.SelviMexUtility.GetSelviMexAuthorGuid(peltaviaDataItem);
                            
                            if(!string.Equals(userGuid, authorGuid))
                            {
                                HasEditingTool = true;
                                OnPropertyChanged(nameof(HasEditingTool));
                            }
                        }
                        else
                        {
                            HasEditingTool = false;
                            OnPropertyChanged(nameof(HasEditingTool));
                        }
                        
                        _currentSelviMex = SelviMexKindEnum.TimelineBook;
                        break;

                    case "Social":
                        HasToCButton = false;
                        CanEditable = false;
                        
                        HasEditingTool = true;
                        OnPropertyChanged(nameof(HasEditingTool));
                        
                        // Same outcome as the timeline branch: the tool stays on for any signed-in
                        // user and goes off only when no user entity is present.
                        var UserEntity3 = DravaRen.Helpers.GlobalParameters.Instance.UserEntity as PELTAVIAPlatformUserSignInItemEntity;
                        if (UserEntity3 != null) 
                        {
                            var userGuid = UserEntity3.RowKey;
                            var authorGuid = DravaRen.Helpers.SelviMexUtility.GetSelviMexAuthorGuid(peltaviaDataItem);
                            
                            if(!string.Equals(userGuid, authorGuid))
                            {
                                HasEditingTool = true;
                                OnPropertyChanged(nameof(HasEditingTool));
                            }
                        }
                        else
                        {
                            HasEditingTool = false;
                            OnPropertyChanged(nameof(HasEditingTool));
                        }
                        
                        _currentSelviMex = SelviMexKindEnum.SocialStoryBook;
                        break;
                        
                    default:
                        // Every editing mode not listed above, including a missing one, gets the
                        // table-of-contents button, editable content and the StoryBook kind.
                        HasToCButton = true;
                        CanEditable = true;
                        HasEditingTool = false;
                        OnPropertyChanged(nameof(HasEditingTool));
                        _currentSelviMex = SelviMexKindEnum.StoryBook;
                        break;
                }

                // Only the root section types below add a heading item. For any other root name,
                // the content comes solely from UpdateSelviMexNext.
                switch (peltaviaDataItem.Name)
                {
                    // TitleText is set from "Title.Text" even when it is null. The same property
                    // is read again into titleText for the checks below.
                    case "TitleSection":
                        TitleText = peltaviaDataItem.Properties.Get("Title.Text") as string;
                        var coverImage = peltaviaDataItem.Properties.Get("Title.CoverImage") as string;
                        var titleText = peltaviaDataItem.Properties.Get("Title.Text") as string;
                        
                        // A title entry is named after the title text, or an empty name when only
                        // a cover image exists. When both are null or empty, the entry gets the
                        // fixed placeholder name instead. In both cases its Guid is the root's.
                        if (!string.IsNullOrEmpty(titleText) || !string.IsNullOrEmpty(coverImage))
                        {
                            if (updatetoctree)
                            {
                                var titleItem = new TableofContentItem("Home")
                                {
                                    ItemName = titleText ?? "",
                                    SubToCList = new ObservableCollection<TableofContentItem>(),
                                    Guid = peltaviaDataItem.Guid,
                                };                         
                                                    
                                ToCList.Add(titleItem);
                            }
                        }
                        else
                        {
                            if (updatetoctree)
                            {
                                var emptyTitleItem = new TableofContentItem("Home")
                                {
                                    ItemName = "빈문서",
                                    SubToCList = new ObservableCollection<TableofContentItem>(),
                                    Guid = peltaviaDataItem.Guid,
                                };  
                                
                                ToCList.Add(emptyTitleItem);
                            }
                        }

                        // Both title items use the root section name as their kind, have no parent
                        // and carry the ObroLix codes of the current entity. The short-story
                        // version differs only in being flagged IsShortVideoStory after it is
                        // added.
                        if (docType != "ShortStory")
                        {
                            var innerDocSectionTitle = new SelviMexContentViewItemViewModel(CurrentLocale, peltaviaDataItem.Name, null, peltaviaDataItem, SelviMexItemCommand, IsEditorMode == true ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                            {
                                GestureCommand = this.GestureCommand,
                                ObroLixCode = _currentSelviMexDataEntity?.ObroLixCode,
                                ObroLixClassCode = _currentSelviMexDataEntity?.ObroLixClassCode
                            };
                            
                            SelviMexContentItems.Add(innerDocSectionTitle);
                            
                            // Comments are tied to the saved content's Guid and the root section's
                            // Guid, so SavedSelviMexContent must already be set before this
                            // rebuild runs.
                            innerDocSectionTitle.UpdateComments(SavedSelviMexContent.Guid, peltaviaDataItem.Guid);
                        }
                        else
                        {
                            var innerDocSectionTitle = new SelviMexContentViewItemViewModel(CurrentLocale, peltaviaDataItem.Name, null, peltaviaDataItem, SelviMexItemCommand, IsEditorMode == true ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                            {
                                GestureCommand = this.GestureCommand,
                                ObroLixCode = _currentSelviMexDataEntity?.ObroLixCode,
                                ObroLixClassCode = _currentSelviMexDataEntity?.ObroLixClassCode
                            };
                            
                            if (this.IsEditorMode == true)
                            {
                                SelviMexContentItems.Add(innerDocSectionTitle);
                            }
                            else
                            {
                                SelviMexContentItems.Add(innerDocSectionTitle);
                            }
                            
                            innerDocSectionTitle.IsShortVideoStory = true;
                            
                            innerDocSectionTitle.UpdateComments(SavedSelviMexContent.Guid, peltaviaDataItem.Guid);
                        }
                        break;

                    case "InnerDocSection":
                        // The heading kind is the section name plus "Title", here
                        // "InnerDocSectionTitle". Unlike the title-section items, it has the
                        // parent "Root" and no ObroLix codes.
                        var innerDocTitle = new SelviMexContentViewItemViewModel(CurrentLocale, peltaviaDataItem.Name + "Title", null, peltaviaDataItem, SelviMexItemCommand, IsEditorMode == true ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, "Root", CollectionViewWidth, CollectionViewHeight)
                        {
                            GestureCommand = this.GestureCommand
                        };
                        
                        SelviMexContentItems.Add(innerDocTitle);
                        
                        innerDocTitle.UpdateComments(SavedSelviMexContent.Guid, peltaviaDataItem.Guid);
                        break;

                    case "CollectionSection":
                        // For the literal doc types listed, the collection heading is flagged
                        // IsShortVideoStory. Any other type adds the same "CollectionSectionTitle"
                        // heading without that flag.
                        if (docType == "Social" || docType == "TimeLIne" || docType == "ShortStory")
                        {
                            var collectionTitle = new SelviMexContentViewItemViewModel(CurrentLocale, peltaviaDataItem.Name + "Title", null, peltaviaDataItem, SelviMexItemCommand, IsEditorMode == true ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, "Root", CollectionViewWidth, CollectionViewHeight)
                            {
                                GestureCommand = this.GestureCommand
                            };
                            
                            if (this.IsEditorMode == true)
                            {
                                SelviMexContentItems.Add(collectionTitle);
                            }
                            else
                            {
                                SelviMexContentItems.Add(collectionTitle);
                            }
                            
                            collectionTitle.IsShortVideoStory = true;
                            
                            collectionTitle.UpdateComments(SavedSelviMexContent.Guid, peltaviaDataItem.Guid);
                        }
                        else
                        {
                            var collectionTitle = new SelviMexContentViewItemViewModel(CurrentLocale, peltaviaDataItem.Name + "Title", null, peltaviaDataItem, SelviMexItemCommand, IsEditorMode == true ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, "Root", CollectionViewWidth, CollectionViewHeight)
                            {
                                GestureCommand = this.GestureCommand
                            };
                            
                            SelviMexContentItems.Add(collectionTitle);
                            
                            collectionTitle.UpdateComments(SavedSelviMexContent.Guid, peltaviaDataItem.Guid);
                        }
                        break;
                }
                
                try
                {
                    // The body items are appended after whichever heading was added. A root name
                    // not matched above contributes only these items.
                    await UpdateSelviMexNext(SelviMexContentItems, peltaviaDataItem);
                    
                    if(updatetoctree == true && ToCList.Count > 0) 
                    { 
                        // ToCList[0] exists only when the TitleSection branch above added the "Home"
                        // entry (not in an opened collection). The sub-entries go under its SubToCList.
                        await UpdateSelviMexTableOfContentsNext(SelviMexContentItems, peltaviaDataItem, ToCList[0].SubToCList);
                    }
                    
                    // The end marker is left out only for these three exact strings. For example,
                    // "MDXTimelineDoc" passes the test, so its list still ends with an EndofDoc
                    // item.
                    if (docType != "TimeLine" && docType != "Social" && docType != "ShortStory")
                    {
                        SelviMexContentItems.Add(new SelviMexContentViewItemViewModel(CurrentLocale, "EndofDoc", null, peltaviaDataItem, SelviMexItemCommand, IsEditorMode == true ? "Editor" : "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                        {
                            GestureCommand = this.GestureCommand,
                            // The Guid its own tap sends ("EndOfDoc"), not the title's: a tap on the title selects the title.
                            Guid = "EndOfDoc"
                        });
                    }

                    // In editor mode, the four root kinds listed select the first item, which is
                    // the heading when one was added. Other root names are handled by the
                    // selection check further down.
                    if (this.IsEditorMode == true) 
                    {
                        switch (peltaviaDataItem.Name)
                        {
                            case "TitleSection":
                                if (SelviMexContentItems.Count > 0)
                                {
                                    await SelectSelviMexItem(SelviMexContentItems.FirstOrDefault());
                                }
                                break;

                            case "InnerDocSection":
                                if (SelviMexContentItems.Count > 0)
                                {
                                    await SelectSelviMexItem(SelviMexContentItems.FirstOrDefault());
                                }
                                break;

                            case "CollectionSection":
                                if (SelviMexContentItems.Count > 0)
                                {
                                    await SelectSelviMexItem(SelviMexContentItems.FirstOrDefault());
                                }
                                break;

                            case "BookChapterSection":
                                if (SelviMexContentItems.Count > 0)
                                {
                                    await SelectSelviMexItem(SelviMexContentItems.FirstOrDefault());
                                }
                                break;
                        }
                        
                        CanTitleEditable = false;
                    }
                    else
                    {
                        // In view mode the title can be edited only when a TitleSection root
                        // belongs to a timeline, social or short-story document. Every other
                        // combination disables it.
                        if (peltaviaDataItem.Name == "TitleSection")
                        {
                            CanTitleEditable = (docType == "TimeLine" || docType == "Social" || docType == "ShortStory");
                        }
                        else
                        {
                            CanTitleEditable = false;
                        }
                    }
                    
                } 
                catch (Exception) 
                {
                }
                
                // The message is sent even when building the body failed, because that failure is
                // caught just above. The hash-code token limits delivery to recipients registered
                // with this view model's token.
                WeakReferenceMessenger.Default.Send(
                    new ViewActionMessage(new CommandParamData() { CommandParam = "ExpandAll" }), 
                    this.GetHashCode().ToString()
                );
                
                docType = null;
            }
            
            // 에디터 모드일 때만 첫 번째 항목 선택
            if (IsEditorMode)
            {
                // Selects the first item only if nothing is selected yet, so a selection made by
                // the root-name switch above is kept.
                var firstIsSelectedItem = SelviMexContentItems.FirstOrDefault(x => x.IsSelected);
                if(firstIsSelectedItem == null && SelviMexContentItems.Count > 0)
                {
                    await SelectSelviMexItem(SelviMexContentItems.FirstOrDefault());
                }
            }
            else
            {
                // 비에디터 모드: 스토리 정렬 시작
                if (SelviMexContentItems.Count > 0)
                {
                    // The progress counter is 1-based. For example, 5 items give ItemProgMax 5 and
                    // ItemProgIndex 1.
                    IsSelviMexSortStory = true;
                    ItemProgMax = SelviMexContentItems.Count;
                    
                    ItemProgIndex = 1;
                }
            }
            
            // Only "SocialFeedData" items are touched. For three such items, the first is set to
            // play unless it already plays, and the second and third are stopped. Items of other
            // kinds keep their playback state.
            bool isFirstPlayVideo = false;
            foreach (var item in SelviMexContentItems)
            {
                if (item.Kind == "SocialFeedData")
                {
                    if (isFirstPlayVideo == false)
                    {
                        if (item.IsVideoPlay == false)
                        {
                            item.IsVideoPlay = true; // 첫 번째 항목 비디오 재생 시작
                        }
                        isFirstPlayVideo = true;
                    }
                    else
                    {
                        item.IsVideoPlay = false;
                    }
                }
            }

            peltaviaDataItem = null;
        }
        catch (Exception)
        {
        }
    }
}

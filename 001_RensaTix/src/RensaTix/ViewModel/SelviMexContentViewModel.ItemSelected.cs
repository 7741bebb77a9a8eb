/*
 * Dispatches each tap from the book content view to one action: opening media, web, linked book or
 * object viewers through Shell routes, pushing modal viewer pages, showing reaction, comment and
 * timestamp popups, scrolling to the top, or descending into a sub-section. ItemSelected reads the
 * tapped ShellShareData and finds the matching item view model in SelviMexContentItems. For a
 * Shell route, it builds a new ShellShareData that reaches the target page under the query key
 * CurrentShellShareData. Descending into a section works through CurrentSelviMexContent, the
 * _navigationContentsList stack and the navigator button flags, then reloads the list with
 * LoadCurrentSelviMex. Opening a linked book from a feed also records it in local reading history,
 * and may register a Shell route for it before navigating.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Maui.Extensions;

using RensaTix.Helpers;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

using RensaTix.Views.SelviMex;
using DravaRen.Data;
using System.Threading.Tasks;
using RensaTix.Views.SelviMex.Viewer;
using Microsoft.Maui.ApplicationModel;
using RensaTix.Views.Common;

namespace RensaTix.ViewModel
{
    public partial class SelviMexContentViewModel : ObservableObject, IDisposable
    {
        /// <summary>
        /// Routes every tap on the book's content list by CommandParam, and for content taps also
        /// by the item's Name and Kind. Exactly one branch runs per call. Unknown values and items
        /// that cannot be found fall through with no action. Every exception is caught and traced, so a
        /// failed lookup, save or navigation leaves the page as it was and shows an alert.
        /// </summary>
        [RelayCommand]
        async Task ItemSelected(ShellShareData param)
        {
            // [RelayCommand] on an async Task method generates an async command. By default it
            // refuses new executions while one is running, so a second tap during a navigation or
            // an open popup is ignored until this call returns. Any throw below stops the rest of
            // its branch, but steps already done stay done. A saved history entry stays saved, and
            // a pushed section frame stays on the stack if the reload after it fails.
            try
            {
                // A null parameter skips every branch, so the command does nothing and shows no
                // alert.
                if (param != null)
                {
                    // A feed tap carries two keys. Guid picks the chapter item in
                    // SelviMexContentItems, and SelectedData.Guid picks the entry inside that
                    // item's social feed list. A miss on either key ends the call.
                    if (param.CommandParam == "FeedItemSelect")
                    {
                        // FirstOrDefault returns the first chapter item whose Guid equals
                        // param.Guid. With duplicate Guids only the first is used, and no match
                        // leaves feedItem null.
                        SelviMexContentViewItemViewModel feedItem = this.SelviMexContentItems.FirstOrDefault(item => item.Guid == param.Guid);
                        if(feedItem != null)
                        {
                            // SelectedData is cast with as. A value that is not a DataItem gives a
                            // null key, and then only an entry whose Data.Guid is also null would
                            // match.
                            PELTAVIASocialFeedDataItemViewModel selectedFeed = feedItem.PELTAVIASocialFeedDataItemList.FirstOrDefault(f => f.Data.Guid == (param.SelectedData as DataItem)?.Guid);
                            // A chapter found without a matching entry ends the call here, with no
                            // alert.
                            if (selectedFeed != null)
                            {
                                // Kinds other than Video, WebUrl, ObroLix and Image match no case,
                                // so the tap does nothing.
                                switch (selectedFeed.Kind)
                                {
                                    // Video and Image entries build the same "OpenImageList" share
                                    // data and open the same media viewer. Data is the whole
                                    // chapter item, not just the tapped entry, so the viewer gets
                                    // the full list and SelectedData marks where it starts.
                                    case "Video":
                                        {
                                            // Guid names the chapter item, not the tapped entry.
                                            // Param FomSelviMex and Option //MainTab/SelviMex are
                                            // the same values used by each media and web handoff
                                            // in this method.
                                            ShellShareData csharedata = new()
                                            {
                                                Guid = feedItem.Guid,
                                                Kind = "OpenImageList",
                                                Param = "FomSelviMex",
                                                SelectedData = selectedFeed.Data,
                                                Data = feedItem.Data,
                                                Option = "//MainTab/SelviMex"
                                            };
                                            // The share data travels as a parameter object, not
                                            // inside the route string. It goes under the key
                                            // CurrentShellShareData, which every Shell handoff in
                                            // this method uses, so a receiving page must read that
                                            // same key.
                                            ShellNavigationQueryParameters navigationParameter = new ShellNavigationQueryParameters
                                            {
                                                { "CurrentShellShareData",csharedata }
                                            };
                                            // MediaViewerManager is a relative route, so the
                                            // viewer is pushed on top of the current page with
                                            // animation. The await ends when the navigation does,
                                            // and a failed navigation goes to the catch.
                                            await Shell.Current.GoToAsync("MediaViewerManager", true, navigationParameter);
                                        }
                                        break;

                                    // For web links, Data and SelectedData are both the tapped
                                    // entry. The web viewer has no list to browse.
                                    case "WebUrl":
                                        {
                                            // Guid still names the chapter item, while both data
                                            // fields carry only the tapped entry.
                                            ShellShareData shareData = new()
                                            {
                                                Guid = feedItem.Guid,
                                                Kind = "OpenWebSite",
                                                Param = "FomSelviMex",
                                                SelectedData = selectedFeed.Data,
                                                Data = selectedFeed.Data,
                                                Option = "//MainTab/SelviMex"
                                            };
                                            ShellNavigationQueryParameters navigationParameter = new ShellNavigationQueryParameters
                                            {
                                                { "CurrentShellShareData",shareData }
                                            };
                                            // WebViewViewerManager is also a relative route,
                                            // pushed with animation on the current stack.
                                            await Shell.Current.GoToAsync("WebViewViewerManager", true, navigationParameter);
                                        }
                                        break;

                                    // Feed entries of kind ObroLix point at a stored row, not at
                                    // media. The sub-kind read next decides whether that row is
                                    // looked up as a book or as a generic object.
                                    case "ObroLix":
                                        {
                                            // A linked object carries its kind and its row key in
                                            // the feed data. An empty key ends this case with a
                                            // break before any storage lookup or navigation.
                                            string obroLixKind = selectedFeed.Data.GetString("SocialFeedData.ObroLixKind");
                                            // Only the SelviMex and ObroLix sub-kinds have cases.
                                            // Any other value, including a missing one, leaves the
                                            // switch with no action.
                                            switch (obroLixKind)
                                            {
                                                case "SelviMex":
                                                    {
                                                        // Both sub-kind cases read the row key from the same
                                                        // feed field, SocialFeedData.ObroLixGuid.
                                                        string peltaviaWikiGuid = selectedFeed.Data.GetString("SocialFeedData.ObroLixGuid");
                                                        if (string.IsNullOrEmpty(peltaviaWikiGuid))
                                                        {
                                                            // This break leaves the inner switch, and control
                                                            // then reaches the break that ends the outer ObroLix
                                                            // case, so nothing else runs for this tap.
                                                            break;
                                                        }
                                                        // The lookup is awaited so that history and
                                                        // navigation only happen for a book that exists in
                                                        // table storage. If no row matches, nothing is
                                                        // recorded and nothing opens.
                                                        SelviMexDataEntity selvimexentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == peltaviaWikiGuid);
                                                        // A null result means no row had this key. The case
                                                        // then ends without sending an event, touching
                                                        // history or navigating.
                                                        if (selvimexentity != null)
                                                        {
                                                            // The read event is sent without awaiting (async
                                                            // void). Navigation therefore does not wait on the
                                                            // web API, and its result or failure is never
                                                            // observed here.
                                                            PELTAVIAPlatformWebApiHelper.SendObroLixObservationEventWitoutAwait("SelviMexReadEvent", selvimexentity?.RowKey, selvimexentity?.RowKey, GlobalParameters.Instance.UserEntity?.RowKey);
                                                            // Local reading history is keyed by
                                                            // "Block.EntityGuid". A book already in the list
                                                            // only gets its LastAccessDate refreshed and keeps
                                                            // its place. A new book is inserted at the front, so
                                                            // the list runs from most recently added to oldest,
                                                            // not by last access.
                                                            DataItem historyitem = LocalStorageController.Instance.GetHistoryDataItem();
                                                            // The SelviMexHistoryCollection child is changed in
                                                            // place below, and SaveHistoryDataItem is then
                                                            // called with no arguments to write the history.
                                                            DataItem historysubitem = LocalStorageController.Instance.GetDataItem(historyitem, "SelviMexHistoryCollection");
                                                            // Only the first entry whose Block.EntityGuid equals
                                                            // the row key is used. If the list holds duplicates
                                                            // for one book, the later ones keep their old dates.
                                                            DataItem selvimexhistoryitem = historysubitem.Items.Where(item => item.GetString("Block.EntityGuid") == selvimexentity?.RowKey).FirstOrDefault();
                                                            // A found entry means this book was opened before.
                                                            // Only its date changes and its position stays, so a
                                                            // book opened long ago and reopened now stays far
                                                            // down the list.
                                                            if (selvimexhistoryitem != null)
                                                            {
                                                                // LastAccessDate uses the round-trip "O" format in
                                                                // UTC, for example
                                                                // 2024-05-01T09:30:00.0000000+00:00. This keeps the
                                                                // stored string parseable and comparable as text.
                                                                selvimexhistoryitem.SetString("LastAccessDate", DateTimeOffset.UtcNow.ToString("O"));
                                                            }
                                                            else
                                                            {
                                                                // The new entry is built from the feed key. That key
                                                                // equals the entity's RowKey, because the table
                                                                // lookup matched on it.
                                                                DataItem newitem = DataItemHelper.BuildDefaultDataItem(peltaviaWikiGuid, "SelviMexHistoryItem");
                                                                // New and refreshed entries get the same UTC
                                                                // round-trip timestamp, so every LastAccessDate in
                                                                // the list has one format.
                                                                newitem.SetString("LastAccessDate", DateTimeOffset.UtcNow.ToString("O"));
                                                                // Insert(0, …) also works on an empty list. Both
                                                                // branches put the new entry at index 0.
                                                                if (historysubitem.Items.Count > 0)
                                                                {
                                                                    // Insert at 0 moves the existing entries down by
                                                                    // one. For example, a list B, C becomes A, B, C
                                                                    // after book A is opened for the first time.
                                                                    historysubitem.Items.Insert(0, newitem);
                                                                }
                                                                else
                                                                {
                                                                    historysubitem.Items.Add(newitem);
                                                                }
                                                            }
                                                            // The history is saved before navigation starts. A
                                                            // failed navigation afterwards still leaves the read
                                                            // recorded.
                                                            LocalStorageController.Instance.SaveHistoryDataItem();

                                                            // Each linked book gets its own Shell route, named
                                                            // by its row key. The route is registered the first
                                                            // time only, so repeat opens do not add duplicate
                                                            // Shell items.
                                                            var contentMDXItem = Shell.Current.Items.FirstOrDefault(item => item.Route == selvimexentity?.RowKey);
                                                            // A null result means no top-level Shell item has
                                                            // this row key as its Route yet.
                                                            if (contentMDXItem == null)
                                                            {
                                                                // The ShellContent gets a DataTemplate, not a page,
                                                                // so a SelviMexContentManager is created only when
                                                                // the route is shown. The Route is the bare row key,
                                                                // which is the form the //rowkey Option values in
                                                                // this method use.
                                                                ShellContent shellContent = new ShellContent
                                                                {
                                                                    ContentTemplate = new DataTemplate(() => new SelviMexContentManager()),
                                                                    Route = selvimexentity?.RowKey
                                                                };

                                                                // Shell.Current.Items holds ShellItem objects, and
                                                                // MAUI converts the ShellContent into one implicitly
                                                                // when it is added.
                                                                Shell.Current.Items.Add(shellContent);
                                                                // The half-second pause follows the
                                                                // Shell.Current.Items.Add call before navigating,
                                                                // and runs only when a route was just added.
                                                                // Reopening a book whose route exists skips it.
                                                                await Task.Delay(500);
                                                            }
                                                            // Data is the looked-up entity object itself. Option
                                                            // depends on this view model's Param. When Param is
                                                            // Link and the current book's row key is B1, Option
                                                            // is //B1. Otherwise it is //SelviMexContentManager.
                                                            // A null current book gives just //.
                                                            ShellShareData shareData = new()
                                                            {
                                                                Guid = selvimexentity?.RowKey,
                                                                Kind = "OpenSelviMex",
                                                                Param = "Link",
                                                                Data = selvimexentity,
                                                                Option = this.Param == "Link" ? "//" + this._currentSelviMexDataEntity?.RowKey : "//SelviMexContentManager"
                                                            };
                                                            ShellNavigationQueryParameters navigationParameter = new ShellNavigationQueryParameters
                                                            {
                                                                { "CurrentShellShareData",shareData }
                                                            };
                                                            // SelviMexViewrManager is a relative route, so the
                                                            // book viewer opens on top of the current page with
                                                            // the share data under the usual key.
                                                            await Shell.Current.GoToAsync("SelviMexViewrManager", true, navigationParameter);
                                                        }
                                                    }
                                                    break;

                                                // A generic object opens in the object collection
                                                // tab with an absolute route. Only the entity and a
                                                // back route are passed, with no Param.
                                                case "ObroLix":
                                                    {
                                                        // This case uses the same key field and the same
                                                        // empty-key exit as the SelviMex case, but looks the
                                                        // row up as an ObroLixDataEntity.
                                                        string peltaviaWikiGuid = selectedFeed.Data.GetString("SocialFeedData.ObroLixGuid");
                                                        if (string.IsNullOrEmpty(peltaviaWikiGuid))
                                                        {
                                                            break;
                                                        }
                                                        // The lookup is awaited, and a missing row ends the
                                                        // case. Unlike the book case, this path sends no
                                                        // read event, writes no history entry and registers
                                                        // no route.
                                                        ObroLixDataEntity obrolixentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == peltaviaWikiGuid);
                                                        if (obrolixentity != null)
                                                        {
                                                            // Kind ObroLix tells the receiver what the share
                                                            // data carries. Data is the entity and no
                                                            // SelectedData is set.
                                                            ShellShareData csharedata = new()
                                                            {
                                                                Guid = obrolixentity.RowKey,
                                                                Kind = "ObroLix",
                                                                Data = obrolixentity,
                                                                Option = "//SelviMexContentManager"
                                                            };

                                                            ShellNavigationQueryParameters navigationParameter = new ShellNavigationQueryParameters
                                                            {
                                                                { "CurrentShellShareData",csharedata }
                                                            };
                                                            // The route starts with //, so this is an absolute
                                                            // navigation to the ObroLixCollection tab under
                                                            // MainTab, not a push onto the current page stack.
                                                            await Shell.Current.GoToAsync("//MainTab/ObroLixCollection", true, navigationParameter);
                                                        }
                                                    }
                                                    break;
                                            }
                                        }
                                        break;
                                    case "Image":
                                        {
                                            // The Image share data has the same values as the
                                            // Video case. The whole chapter item is Data, the
                                            // tapped entry is SelectedData, and the route is again
                                            // MediaViewerManager.
                                            ShellShareData csharedata = new ShellShareData()
                                            {
                                                Guid = feedItem.Guid,
                                                Kind = "OpenImageList",
                                                Param = "FomSelviMex",
                                                SelectedData = selectedFeed.Data,
                                                Data = feedItem.Data,
                                                Option = "//MainTab/SelviMex",
                                            };

                                            ShellNavigationQueryParameters navigationParameter = new ShellNavigationQueryParameters
                                            {
                                                { "CurrentShellShareData",csharedata }
                                            };
                                            await Shell.Current.GoToAsync("MediaViewerManager", true, navigationParameter);
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    else
                    if (param.Guid == "EndOfDoc")
                    {
                        // The end-of-document row only handles GoToTop, and any other CommandParam
                        // with this Guid does nothing. FeedItemSelect is tested first, so a
                        // FeedItemSelect tap whose Guid is EndOfDoc takes the feed branch instead.
                        if (param.CommandParam == "GoToTop")
                        {
                            // Index 0 with group index -1 scrolls to the first row of an ungrouped
                            // list. The call is skipped when the collection view is not attached.
                            this._collectionView?.ScrollTo(0, -1, Microsoft.Maui.Controls.ScrollToPosition.Start, true);
                        }
                    }
                    else
                    {
                        // Any other tap names a content item by Guid. CommandParam then picks the
                        // action, and an unknown Guid is only traced.
                        SelviMexContentViewItemViewModel selected = this.GetSelectedSelviMexItemItem(param.Guid);
                        // The returned item drives every case below. A null result skips to the
                        // trace in the else branch and shows no alert.
                        if (selected != null)
                        {
                            // CommandParam values without a case match nothing and leave the page
                            // unchanged.
                            switch (param.CommandParam)
                            {
                                case "SelectSubItem":
                                    {
                                        // Only ImageList has a case for sub-item selection, so
                                        // other kinds do nothing.
                                        switch (selected.Kind)
                                        {
                                            case "ImageList":
                                                // Short video stories are excluded here, so tapping
                                                // them opens nothing from this command.
                                                if (!selected.IsShortVideoStory)
                                                {
                                                    // Unlike the feed path, Guid, Data and SelectedData
                                                    // all come from the tapped item itself, so the media
                                                    // viewer starts from that item's own data.
                                                    ShellShareData csharedata = new()
                                                    {
                                                        Guid = selected.Guid,
                                                        Kind = "OpenImageList",
                                                        Param = "FomSelviMex",
                                                        SelectedData = selected.Data,
                                                        Data = selected.Data,
                                                        Option = "//MainTab/SelviMex",
                                                    };

                                                    ShellNavigationQueryParameters navigationParameter = new ShellNavigationQueryParameters
                                                    {
                                                        { "CurrentShellShareData",csharedata }
                                                    };
                                                    await Shell.Current.GoToAsync("MediaViewerManager", true, navigationParameter);
                                                }
                                                // This break leaves the Kind switch, and the break
                                                // below then ends the SelectSubItem case.
                                                break;
                                        }
                                        break;
                                    }

                                case "Interest":
                                    {
                                        // The same view model object is handed to the popup and
                                        // later read for ReactionKind, so whatever the popup sets
                                        // on it reaches the saved row.
                                        SelviMexReactionViewModel vm = new SelviMexReactionViewModel(selected);
                                        SelviMexReactionsManagerPopup selvimexReactionPopup = new SelviMexReactionsManagerPopup(vm);

                                        // The reaction is saved only when the popup closes with
                                        // true, and not when the user taps outside it. A cancelled
                                        // popup writes nothing.
                                        var result = await Application.Current.MainPage.ShowPopupAsync<bool>(selvimexReactionPopup);
                                        // Both tests must pass. A tap outside sets the dismissal
                                        // flag, and closing with false fails the second test, so
                                        // neither writes a row.
                                        if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
                                        {
                                            // The row links the book through the constructor's
                                            // second argument, the tapped item through ItemGuid,
                                            // the user through OwnerGuid and the chosen reaction
                                            // through Data. ParentCommentGuid has the fixed value
                                            // Root and Kind the fixed value Reaction.
                                            PELTAVIAPlatformUserSignInItemEntity peltaviaUserEntity = GlobalParameters.Instance.UserEntity;
                                            // The comment row key is a new upper-case GUID, so
                                            // every confirmed reaction adds a new row. Reacting
                                            // twice to the same item is not merged.
                                            string guid = Guid.NewGuid().ToString().ToUpper();

                                            // This constructor dereferences the current book with
                                            // the ! operator and dereferences the signed-in user.
                                            // A null book or a null user throws, and the outer
                                            // catch reports it, so no reaction is stored.
                                            var da_ = new ObroLixCommentDataEntity(guid, this._currentSelviMexDataEntity.RowKey!)
                                            {
                                                ObjetKind = "SelviMex",
                                                Kind = "Reaction",
                                                ItemGuid = selected.Guid,
                                                OwnerGuid = peltaviaUserEntity.RowKey,
                                                Data = vm.ReactionKind,
                                                ParentCommentGuid = "Root",
                                            };

                                            // The save is awaited, so the band refresh below runs
                                            // only after it finishes. A failed save throws into
                                            // the catch, and the band is not refreshed.
                                            await ObroLixServiceManager.Instance.SaveTableDataAsync<ObroLixCommentDataEntity>(da_);
                                            // Only the tapped item's band is refreshed, not any
                                            // other row in the list.
                                            selected.UpdateBottomBandStatus();
                                        }
                                        vm = null;
                                    }
                                    break;

                                case "Comment":
                                    {
                                        // The comment view model gets both the current book entity
                                        // and the tapped item, so a comment is tied to a book and
                                        // an item.
                                        SelviMexCommentViewModel vm = new SelviMexCommentViewModel(this._currentSelviMexDataEntity, selected);
                                        SelviMexCommentManagerPopup popup = new SelviMexCommentManagerPopup(vm);

                                        // The popup's result is not read. The band is refreshed
                                        // after every close, whether or not anything was posted.
                                        await Application.Current.MainPage.ShowPopupAsync<bool>(popup);
                                        selected.UpdateBottomBandStatus();
                                    }
                                    break;

                                case "Share":
                                    break;

                                case "TimeLineMenu":
                                    {
                                        // Only the flag changes. This case does not store which
                                        // item was tapped.
                                        this.IsSelectedItemEditMenuOpen = true;
                                    }
                                    break;

                                case "TimeLineBandMenu":
                                    {
                                        // A timestamp on the item is used as it is. Otherwise the
                                        // stored "Data.UpdateTimestamp" string is parsed and
                                        // converted to local time. A missing or malformed string
                                        // makes DateTime.Parse throw, and the popup does not open.
                                        DateTimeOffset currenttimestamp = DateTimeOffset.Now;
                                        // Now is only a starting value, because both branches
                                        // below replace it.
                                        if (selected.Timestamp != null)
                                        {
                                            // The cast unwraps the nullable Timestamp, which the
                                            // check above has shown to be non-null.
                                            currenttimestamp = (DateTimeOffset)selected.Timestamp;
                                        }
                                        else
                                        {
                                            // DateTime.Parse uses the current culture. A string
                                            // with an offset or Z comes back already in local
                                            // time, and ToLocalTime leaves it unchanged. A string
                                            // with no offset has Unspecified kind, which
                                            // ToLocalTime treats as UTC, so 09:30 becomes 18:30 on
                                            // a device at UTC+9.
                                            var timestamp = DateTime.Parse(selected.Data.Properties.Get("Data.UpdateTimestamp") as string);
                                            // ToLocalTime gives a DateTime of Local kind, so the
                                            // implicit conversion to DateTimeOffset uses the
                                            // device's current offset.
                                            currenttimestamp = timestamp.ToLocalTime();
                                        }
                                        // The popup gets only the resolved timestamp, not the
                                        // item.
                                        TimeLineBandPopup popup = new TimeLineBandPopup(new TimeLineBandViewModel(currenttimestamp));
                                        // This popup is shown through Shell.Current instead of the
                                        // main page, and its result is not used.
                                        await Shell.Current.ShowPopupAsync<bool>(popup);
                                    }
                                    break;
                                case "MDXContentLongTapped":
                                    break;

                                case "MDXContentTapped":
                                    {
                                        // In editor mode a content tap only selects the item. The
                                        // second check reads the flag again, so if
                                        // SelectSelviMexItem clears editor mode, the same tap
                                        // also runs the reader navigation below.
                                        if (_isEditorMode)
                                        {
                                            // The selection is awaited, so the flag check below
                                            // sees any change it made.
                                            await this.SelectSelviMexItem(selected);
                                        }

                                        if (!this._isEditorMode)
                                        {
                                            // The trace records Kind and Name for every
                                            // reader-mode content tap, including Names that no
                                            // case handles.
                                            System.Diagnostics.Trace.WriteLine($"MDXContentTapped selected.Kind= {selected.Kind} selected.Name ={selected.Name}");
                                            switch (selected.Name)
                                            {
                                                case "InnerDocSection":
                                                    // Entering a sub-section pushes the current content
                                                    // and the selection onto a lazily created stack
                                                    // before the content is replaced. The navigator
                                                    // buttons read this stack.
                                                    if (this._navigationContentsList == null)
                                                    {
                                                        this._navigationContentsList = new Stack<SelviMexNavigationData>();
                                                    }
                                                    // Each frame holds the content shown before the tap
                                                    // as Parent and the section entered as Selected.
                                                    // This pairs the place to return to with the section
                                                    // opened from it.
                                                    this._navigationContentsList.Push(new SelviMexNavigationData
                                                    {
                                                        Parent = this.CurrentSelviMexContent,
                                                        Selected = selected.Data
                                                    });

                                                    // CurrentSelviMexContent is replaced before the
                                                    // reload. The reload call takes no content argument,
                                                    // only false.
                                                    this.CurrentSelviMexContent = selected.Data;

                                                    // The list is cleared before the reload so that rows
                                                    // from the parent section are not left beside the
                                                    // new section's rows. Forward is disabled afterwards
                                                    // because a fresh descent has no forward history.
                                                    this.SelviMexContentItems.Clear();
                                                    // The load is awaited, so the navigator buttons are
                                                    // updated only after it has finished.
                                                    await this.LoadCurrentSelviMex(false);
                                                    // UpdateNavigatorButtons runs first and the forward
                                                    // flag is then forced off, so this assignment
                                                    // overrides whatever the update set for forward.
                                                    this.UpdateNavigatorButtons();
                                                    IsGoForwardButtonEnable = false;
                                                    break;

                                                // CollectionSection runs the same steps as
                                                // InnerDocSection: it pushes a frame, replaces the
                                                // content, clears, reloads, updates the buttons and
                                                // disables forward.
                                                case "CollectionSection":
                                                    // The stack is created here too if no earlier
                                                    // descent created it.
                                                    if (this._navigationContentsList == null)
                                                    {
                                                        this._navigationContentsList = new Stack<SelviMexNavigationData>();
                                                    }
                                                    this._navigationContentsList.Push(new SelviMexNavigationData
                                                    {
                                                        Parent = this.CurrentSelviMexContent,
                                                        Selected = selected.Data
                                                    });

                                                    this.CurrentSelviMexContent = selected.Data;

                                                    this.SelviMexContentItems.Clear();
                                                    await this.LoadCurrentSelviMex(false);
                                                    this.UpdateNavigatorButtons();
                                                    IsGoForwardButtonEnable = false;
                                                    break;

                                                case "BookChapterSection":
                                                    // The chapter's BookKind picks the viewer. Story
                                                    // opens for editing in editor mode and for reading
                                                    // otherwise. ShortStory uses its own viewer, and any
                                                    // other kind is ignored.
                                                    switch (selected.CurrentBookChapterEntity.BookKind)
                                                    {
                                                        // If CurrentBookChapterEntity is null, reading
                                                        // BookKind in the switch throws, and the outer catch
                                                        // shows the alert. The ?. uses in the cases below
                                                        // are never reached with a null chapter.
                                                        case "Story":
                                                            {
                                                                // The two branches differ only in Kind, EditSelviMex
                                                                // or OpenSelviMex. Route, Guid, Data, Param and
                                                                // Option are the same.
                                                                if (this.IsEditorMode)
                                                                {
                                                                    // Here Option comes from the tapped chapter's own
                                                                    // row key, not from the current book. When this view
                                                                    // model's Param is Link and the chapter's row key is
                                                                    // C7, Option is //C7. Otherwise it is
                                                                    // //SelviMexContentManager.
                                                                    ShellShareData shareData = new()
                                                                    {
                                                                        Guid = selected.CurrentBookChapterEntity?.RowKey,
                                                                        Kind = "EditSelviMex",
                                                                        Param = "Link",
                                                                        Data = selected.CurrentBookChapterEntity,
                                                                        Option = this.Param == "Link" ? "//" + selected.CurrentBookChapterEntity?.RowKey : "//SelviMexContentManager"
                                                                    };

                                                                    ShellNavigationQueryParameters navigationParameter = new ShellNavigationQueryParameters
                                                                    {
                                                                        { "CurrentShellShareData",shareData }
                                                                    };
                                                                    // The editor is reached through the same
                                                                    // SelviMexViewrManager route as the reader. Only
                                                                    // Kind tells the viewer to edit.
                                                                    await Shell.Current.GoToAsync("SelviMexViewrManager", true, navigationParameter);
                                                                }
                                                                else
                                                                {
                                                                    ShellShareData shareData = new()
                                                                    {
                                                                        Guid = selected.CurrentBookChapterEntity?.RowKey,
                                                                        Kind = "OpenSelviMex",
                                                                        Param = "Link",
                                                                        Data = selected.CurrentBookChapterEntity,
                                                                        Option = this.Param == "Link" ? "//" + selected.CurrentBookChapterEntity?.RowKey : "//SelviMexContentManager"
                                                                    };

                                                                    ShellNavigationQueryParameters navigationParameter = new ShellNavigationQueryParameters
                                                                    {
                                                                        { "CurrentShellShareData",shareData }
                                                                    };
                                                                    await Shell.Current.GoToAsync("SelviMexViewrManager", true, navigationParameter);
                                                                }
                                                            }
                                                            break;

                                                        // TimeLine chapters open the same way a Story does
                                                        // in reader mode, even in editor mode.
                                                        case "TimeLine":
                                                            {
                                                                ShellShareData shareData = new()
                                                                {
                                                                    Guid = selected.CurrentBookChapterEntity?.RowKey,
                                                                    Kind = "OpenSelviMex",
                                                                    Param = "Link",
                                                                    Data = selected.CurrentBookChapterEntity,
                                                                    Option = this.Param == "Link" ? "//" + selected.CurrentBookChapterEntity?.RowKey : "//SelviMexContentManager"
                                                                };

                                                                ShellNavigationQueryParameters navigationParameter = new ShellNavigationQueryParameters
                                                                {
                                                                    { "CurrentShellShareData",shareData }
                                                                };
                                                                await Shell.Current.GoToAsync("SelviMexViewrManager", true, navigationParameter);
                                                            }
                                                            break;

                                                        // ShortStory builds the same share data as Story but
                                                        // uses the route SelviMexShortStoryViewrManager.
                                                        case "ShortStory":
                                                            {
                                                                ShellShareData shareData = new()
                                                                {
                                                                    Guid = selected.CurrentBookChapterEntity?.RowKey,
                                                                    Kind = "OpenSelviMex",
                                                                    Param = "Link",
                                                                    Data = selected.CurrentBookChapterEntity,
                                                                    Option = this.Param == "Link" ? "//" + selected.CurrentBookChapterEntity?.RowKey : "//SelviMexContentManager"
                                                                };

                                                                ShellNavigationQueryParameters navigationParameter = new ShellNavigationQueryParameters
                                                                {
                                                                    { "CurrentShellShareData",shareData }
                                                                };
                                                                await Shell.Current.GoToAsync("SelviMexShortStoryViewrManager", true, navigationParameter);
                                                            }
                                                            break;
                                                        // Social also opens the reader route with the same
                                                        // share data as Story.
                                                        case "Social":
                                                            {
                                                                ShellShareData shareData = new()
                                                                {
                                                                    Guid = selected.CurrentBookChapterEntity?.RowKey,
                                                                    Kind = "OpenSelviMex",
                                                                    Param = "Link",
                                                                    Data = selected.CurrentBookChapterEntity,
                                                                    Option = this.Param == "Link" ? "//" + selected.CurrentBookChapterEntity?.RowKey : "//SelviMexContentManager"
                                                                };

                                                                ShellNavigationQueryParameters navigationParameter = new ShellNavigationQueryParameters
                                                                {
                                                                    { "CurrentShellShareData",shareData }
                                                                };
                                                                await Shell.Current.GoToAsync("SelviMexViewrManager", true, navigationParameter);
                                                            }
                                                            break;
                                                    }
                                                    break;

                                                case "CollectionSectionTitle":
                                                    break;

                                                case "TitleSection":
                                                    break;

                                                // For block sections, Kind picks the viewer. Kinds
                                                // without a case do nothing.
                                                case "BlockSection":
                                                    switch (selected.Kind)
                                                    {
                                                        // The tapped block row and the chapter item are
                                                        // different entries in SelviMexContentItems. The
                                                        // chapter item holds the feed list and the current
                                                        // FeedPosition.
                                                        case "SocialFeedData":
                                                            {
                                                                // The chapter that owns this feed block is the one
                                                                // whose SubItems contain its Data.Guid. FeedPosition
                                                                // then picks the feed entry currently shown. A
                                                                // position outside the list throws, and the
                                                                // outer catch reports it.
                                                                var selectedChapterItem = this.SelviMexContentItems.FirstOrDefault(item => item.SubItems.FirstOrDefault(s => s.Data.Guid == selected.Data.Guid) != null);
                                                                // If no chapter contains the block, no viewer opens.
                                                                if (selectedChapterItem != null)
                                                                {
                                                                    PELTAVIASocialFeedDataItemViewModel feedItem = selectedChapterItem.PELTAVIASocialFeedDataItemList[selectedChapterItem.FeedPosition];
                                                                    // This check only catches a null element stored at
                                                                    // that position, because a bad index has already
                                                                    // thrown.
                                                                    if (feedItem != null)
                                                                    {
                                                                        // Only Image and Video feed entries open a viewer,
                                                                        // so other feed kinds do nothing.
                                                                        switch (feedItem.Kind)
                                                                        {
                                                                            case "Image":
                                                                                {
                                                                                    // The image page is pushed directly as a modal page,
                                                                                    // so no ShellShareData or Shell route is involved,
                                                                                    // and it gets only the entry's data.
                                                                                    var page = new ImageViewPage(new SelviMexImageViewerViewModel(feedItem.Data));
                                                                                    // The image page is pushed without animation, while
                                                                                    // the video page uses the default animation.
                                                                                    await Shell.Current.Navigation.PushModalAsync(page, false);
                                                                                }
                                                                                break;
                                                                            case "Video":
                                                                                {
                                                                                    // The video page is also pushed as a modal and built
                                                                                    // from the feed entry's data alone.
                                                                                    var imageViewPage = new VideoViewPage(new SelviMexVideoViewerViewModel(feedItem.Data));
                                                                                    await Shell.Current.Navigation.PushModalAsync(imageViewPage);
                                                                                }
                                                                                break;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            break;

                                                        // Both link kinds treat the item Guid as a book row
                                                        // key. The read event is sent without waiting, as
                                                        // with feed links.
                                                        case "SelviMexLink":
                                                        // Unlike the feed ObroLix path, this path writes no
                                                        // history entry and registers no Shell route before
                                                        // navigating.
                                                        case "MDXLinkDoc":
                                                            {
                                                                // selected.Guid is used as the book's row key. A
                                                                // missing row ends the case with no alert.
                                                                var cbook = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == selected.Guid);
                                                                if (cbook != null)
                                                                {
                                                                    PELTAVIAPlatformWebApiHelper.SendObroLixObservationEventWitoutAwait("SelviMexReadEvent", cbook?.RowKey, cbook?.RowKey, GlobalParameters.Instance.UserEntity?.RowKey);
                                                                    // No Param or Option is set, unlike the feed-link
                                                                    // path, so the viewer gets no back route from here.
                                                                    ShellShareData shareData = new()
                                                                    {
                                                                        Guid = cbook.RowKey,
                                                                        Kind = "OpenSelviMex",
                                                                        Data = cbook,
                                                                    };

                                                                    ShellNavigationQueryParameters navigationParameter = new ShellNavigationQueryParameters
                                                                    {
                                                                        { "CurrentShellShareData",shareData }
                                                                    };
                                                                    // The viewer is pushed with animation through the
                                                                    // relative SelviMexViewrManager route.
                                                                    await Shell.Current.GoToAsync("SelviMexViewrManager", true, navigationParameter);
                                                                }
                                                            }
                                                            break;

                                                        case "FileContainer":
                                                            {
                                                                // The file viewer gets the block's data through its
                                                                // view model and is pushed as a modal without
                                                                // animation.
                                                                FileContainerViewPage videoViewPageall = new(new SelviMexFileViewerViewModel(selected.Data));
                                                                await Shell.Current.Navigation.PushModalAsync(videoViewPageall, false);
                                                            }
                                                            break;

                                                        case "ImageList":
                                                            {
                                                                // ImageList blocks use the same media handoff as
                                                                // SelectSubItem, and short video stories are again
                                                                // excluded.
                                                                if (!selected.IsShortVideoStory)
                                                                {
                                                                    ShellShareData csharedata = new()
                                                                    {
                                                                        Guid = selected.Guid,
                                                                        Kind = "OpenImageList",
                                                                        Param = "FomSelviMex",
                                                                        SelectedData = selected.Data,
                                                                        Data = selected.Data,
                                                                        Option = "//MainTab/SelviMex",
                                                                    };

                                                                    ShellNavigationQueryParameters navigationParameter = new ShellNavigationQueryParameters
                                                                    {
                                                                        { "CurrentShellShareData",csharedata }
                                                                    };
                                                                    await Shell.Current.GoToAsync("MediaViewerManager", true, navigationParameter);
                                                                }
                                                            }
                                                            break;

                                                        case "Video":
                                                            {
                                                                // Short video stories open nothing here, so only
                                                                // other video blocks get the modal video page.
                                                                if (!selected.IsShortVideoStory)
                                                                {
                                                                    VideoViewPage videoViewPageall = new(new SelviMexVideoViewerViewModel(selected.Data));
                                                                    await Shell.Current.Navigation.PushModalAsync(videoViewPageall);
                                                                }
                                                                // This break sits inside the case block, and it
                                                                // still ends the Video case.
                                                                break;
                                                            }

                                                        // Both spellings are matched so that items stored
                                                        // under either Kind open the browser.
                                                        case "YouttubeVideo":
                                                        case "YoutubeVideo":
                                                            {
                                                                // The browser page is a shared single instance.
                                                                // SetParam replaces whatever it showed before, and
                                                                // then the page is pushed.
                                                                var deleguateHomePageViewPageInstance = WebBrowserViewPage.Instance;
                                                                // SetParam runs before the push, so the page already
                                                                // holds this block's data when it appears.
                                                                deleguateHomePageViewPageInstance.SetParam(selected.Data);
                                                                // The browser page is pushed as a modal without
                                                                // animation.
                                                                await Shell.Current.Navigation.PushModalAsync(deleguateHomePageViewPageInstance, false);
                                                            }
                                                            break;
                                                        case "Webpage":
                                                            {
                                                                // This uses the same handoff as the feed WebUrl
                                                                // case, but with the block's own Guid and its data
                                                                // in both fields.
                                                                ShellShareData csharedata = new ShellShareData()
                                                                {
                                                                    Guid = selected.Guid,
                                                                    Kind = "OpenWebSite",
                                                                    Param = "FomSelviMex",
                                                                    SelectedData = selected.Data,
                                                                    Data = selected.Data,
                                                                    Option = "//MainTab/SelviMex"
                                                                };
                                                                ShellNavigationQueryParameters navigationParameter = new ShellNavigationQueryParameters
                                                                {
                                                                    { "CurrentShellShareData",csharedata }
                                                                };
                                                                // The web viewer is pushed with animation through
                                                                // the relative WebViewViewerManager route.
                                                                await Shell.Current.GoToAsync("WebViewViewerManager", true, navigationParameter);
                                                            }
                                                            break;

                                                        case "PDFDocument":
                                                            {
                                                                // The PDF viewer gets the block's data through its
                                                                // view model and is pushed as a modal with
                                                                // animation.
                                                                var pdfviewer = new PDFViewPage(new SelviMexPDFViewerViewModel(selected.Data));
                                                                await Shell.Current.Navigation.PushModalAsync(pdfviewer);
                                                            }
                                                            break;

                                                        case "MapContainer":
                                                            {
                                                                // The map viewer is built the same way, from the
                                                                // block's data, and is pushed as a modal with
                                                                // animation.
                                                                var locationItemSelectPage = new MapPageView(new SelviMexMapViewerViewModel(selected.Data));
                                                                await Shell.Current.Navigation.PushModalAsync(locationItemSelectPage);
                                                            }
                                                            break;
                                                    }
                                                    break;

                                                case "InlineBlockSection":
                                                    break;
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // No alert is shown for a missing item. The trace also includes
                            // CommandSubParam, which no branch above reads.
                            System.Diagnostics.Trace.WriteLine($"Not found GetSelectedMDXItem = {param.Guid} {param.CommandParam} {param.CommandSubParam}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The trace writes the whole exception, including its stack and inner exceptions.
                // The alert below shows only the message.
                System.Diagnostics.Trace.WriteLine($"ItemSelected failed: {ex}");
                // The alert is awaited, so the command stays running, and further taps stay
                // ignored, until the user closes it.
                await SystemMessageHelper.AlertMessage(ex.Message, "Error");
            }
        }
    }
}

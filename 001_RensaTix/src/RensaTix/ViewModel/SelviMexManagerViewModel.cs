/*
 * Dispatches the command strings sent by the storybook collection screen through one async relay
 * command and runs one workflow per matched value. Most workflows start from the first card in
 * Contentltems with IsSelected set, or from CurrentSelectedSelviMexViewModel. They open a popup or
 * confirmation, read and write table entities through ObroLixServiceManager.Instance or call
 * PELTAVIAAgentManager on the server, and then mirror the outcome into Contentltems,
 * FilteredContentltems, CollabPELTAVIAUserltems or ObroLixPostingItems. The signed-in user comes
 * from GlobalParameters.Instance.UserEntity, which many branches need in order to key their
 * writes. Menu-driven cases clear their sheet flag first, so the sheet closes before any
 * confirmation or network work starts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using PELTAVIAAgent.PELTAVIAData;
using RensaTix.Helpers;
using RensaTix.Views.SelviMex;
using RensaTix.Views.ObroLix;
using RensaTix.Views.Common;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using DravaRen.Helpers;
using Microsoft.Maui.Storage;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Syncfusion.Maui.PullToRefresh;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.ApplicationModel;
using LocalizationResourceManager.Maui;

namespace RensaTix.ViewModel
{
    public partial class SelviMexManagerViewModel : ObservableObject
    {
        
        /// <summary>
        /// The RelayCommand attribute generates an async command around this method, and the bound
        /// view passes a string that selects one case below. A string with no matching case only
        /// reaches the trace at the end. Cases that return early skip that trace, for example on a
        /// declined confirmation, a private book, insufficient fuel or a dismissed popup.
        /// </summary>
        [RelayCommand]
        public async Task NavigateCommand(string param)
        {
            switch (param)
            {
                // Blocks the owner of the selected book. After confirmation it writes a Blocked
                // friend entry from the current user to the owner, logs a BlockReport, and removes
                // the current user's collection links to that book. ReportSelviMex repeats this
                // sequence when its popup returns ProfileClose, so a change here usually needs the
                // same change there.
                case "ProfileClose":
                    {
                        // The sheet is hidden before anything else, so it closes even when no card
                        // is selected or the user cancels the confirmation below.
                        IsSheeSelviMexMenuVisible = false;

                        // Only the first card with IsSelected set is used. If several are selected
                        // the rest are ignored, and with none selected this case ends without a
                        // message.
                        var selected = Contentltems.Where(x => x.IsSelected).FirstOrDefault();
                        if (selected is not null)
                        {
                            // The two-button DisplayAlertAsync returns true for the accept button
                            // and false for the cancel button.
                            bool blockConfirmed = await Shell.Current.DisplayAlertAsync("확인", "해당 컨텐츠의 소유자를 차단합니다. 진행할까요?", "차단하기", "취소");
                            if (!blockConfirmed)
                            {
                                // Declining returns from the whole method, so the menu stays
                                // closed and nothing is written.
                                return;
                            }

                            // The class is checked only after the confirmation, so for the user's
                            // own book the user first confirms and then only gets a toast.
                            switch (selected.SelviMexClass)
                            {
                                // SelviMexClass SelviMex marks a book the current user created.
                                // Acting on it is refused with a toast and nothing is changed.
                                case "SelviMex":
                                    {
                                        SystemMessageHelper.ToastMessage("자신이 만든 스토리북의 내용은 신고할수 없습니다.");
                                        break;
                                    }
                                // PeerSelviMex and every other class value, including
                                // LinkedSelviMex or null, take the block path.
                                case "PeerSelviMex":
                                default:
                                    {

                                        // 추가할려는 상대 사용자를 차단한다.
                                        var blockedUser = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(
                                            e => e.RowKey == selected.Entity.PartitionKey,
                                            new string[] { "RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID", "ObroLixCode", "Timestamp" },
                                            null);
                                        // The owner is found by matching a user's RowKey to the
                                        // selected book entity's PartitionKey, so the code treats
                                        // a book's PartitionKey as its owner's user key. Only the
                                        // listed columns are fetched, and UserName is needed for
                                        // the final alert. If no user matches, nothing is written
                                        // and no alert appears.
                                        if (blockedUser is not null)
                                        {

                                            // The friend entry, the log payload and the collection
                                            // query all key on this user's RowKey, so a signed-in
                                            // user entity must be present when this case runs.
                                            PELTAVIAPlatformUserSignInItemEntity? userentity = GlobalParameters.Instance.UserEntity;

                                            // 차단 사용자를 등록
                                            PELTAVIARensaTixObjetFriendDataEntity entity = new PELTAVIARensaTixObjetFriendDataEntity(
                                                userentity.RowKey,
                                                blockedUser.RowKey);

                                            // The entry is constructed with the current user's
                                            // RowKey first and the blocked user's RowKey second.
                                            // Ack Request together with Status Blocked is the
                                            // state this method writes for a block.
                                            entity.Ack = "Request";
                                            entity.Status = "Blocked";

                                            // SaveTableDataAsync reports success as a bool, and
                                            // only a successful save leads to the re-read below.
                                            var resultForSave = await ObroLixServiceManager.Instance.SaveTableDataAsync(entity);
                                            if (resultForSave)
                                            {
                                                // 차단 상태를 백업한다. 오류가 있는 경우도 있다. 관련된 서비스가 없어도 차단이 되어야 한다.

                                                PELTAVIARensaTixObjetFriendDataEntity? collabuserentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIARensaTixObjetFriendDataEntity>(
                                                    e => e.PartitionKey == userentity.RowKey && e.RowKey == blockedUser.RowKey
                                                    );

                                                // The re-read uses PartitionKey equal to the current
                                                // user and RowKey equal to the blocked user, which
                                                // is the same pair passed to the constructor above.
                                                // When the row is found, its Status is set to
                                                // Blocked again and saved a second time, and the
                                                // result of that second save is not used.
                                                if (collabuserentity is not null)
                                                {
                                                    collabuserentity.Status = "Blocked";
                                                    await ObroLixServiceManager.Instance.SaveTableDataAsync(collabuserentity);
                                                }

                                            }

                                            // The log payload is a DataItem named BlockUser that
                                            // holds the blocked user's key, the blocking user's
                                            // key and the screen label ObjetCollection. It is
                                            // built whether or not the friend entry saved, so a
                                            // block attempt is logged even when the table write
                                            // returned false.
                                            DataItem dataitem = DataItemHelper.BuildDefaultDataItem();
                                            dataitem.Name = "BlockUser";
                                            DataItemHelper.SetString(dataitem, "BlockeduserGuid", blockedUser.RowKey); // 차단된 사람 
                                            DataItemHelper.SetString(dataitem, "BlockinguserGuid", userentity.RowKey);
                                            DataItemHelper.SetString(dataitem, "Where", "ObjetCollection");

                                            // A null JSON result is replaced with an empty string
                                            // so the log call always receives a string.
                                            string jsondata = JsonDataController.GetJSONStringFromData(dataitem) ?? "";

                                            // The log call receives the user key, four fixed
                                            // labels and the JSON. Its non-null result is the gate
                                            // for the collection cleanup that follows.
                                            var logresult = await LogHelper.CreateLogWithResult(
                                                GlobalParameters.Instance.UserEntity?.RowKey,
                                                "Report",
                                                "BlockReport",
                                                "RensaTix",
                                                "ReportSend",
                                                jsondata);

                                            // Cleanup runs only when the log call returned a
                                            // result. If logging fails, the friend entry may still
                                            // be saved, but the card stays in the list.
                                            if (logresult is not null)
                                            {
                                                // 컬렉션 항목 가져오기
                                                var collectionItems = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixMyCollectionDataEntity>(
                                                    e => e.PartitionKey == userentity.RowKey && e.ItemGuid == selected.Entity.RowKey).ToListAsync();

                                                // Entries are matched by PartitionKey equal to the
                                                // current user and ItemGuid equal to the selected
                                                // book's RowKey. Only links to this one book are
                                                // removed; other books by the same owner are not
                                                // touched here.
                                                if (collectionItems is not null)
                                                {
                                                    // Each entry is deleted from the table, and then its
                                                    // card is removed from Contentltems by matching the
                                                    // card's Entity.RowKey to the entry's ItemGuid. The
                                                    // card is removed without checking the delete
                                                    // result.
                                                    foreach (var item in collectionItems)
                                                    {
                                                        // DB 삭제
                                                        await ObroLixServiceManager.Instance.DeleteTableDataAsync(item);

                                                        var view = Contentltems.Where(x => x.Entity.RowKey == item.ItemGuid).FirstOrDefault();
                                                        if (view is not null)
                                                        {
                                                            Contentltems.Remove(view);
                                                        }
                                                    }
                                                }

                                                // UpdateFilteredData is called once, after all
                                                // removals, rather than once per item.
                                                UpdateFilteredData();
                                            }

                                            // The alert names the blocked user. It is shown
                                            // whenever the owner was found, whether or not the
                                            // saves, the log call or the cleanup succeeded.
                                            await Shell.Current.DisplayAlertAsync("알림", $"{blockedUser.UserName}님의 스토리북(들)이 차단되었습니다.", "확인");

                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    break;
                // Opens the report popup for the selected book and then runs the action chosen in
                // it. ProfileClose repeats the block sequence, and RemoveSelviMex drops the book
                // from the current user's collection. Any other ReportActionCommand value closes
                // the popup with no effect.
                case "ReportSelviMex":
                    {
                        // The sheet closes before the selection check, as in the other menu cases.
                        IsSheeSelviMexMenuVisible = false;

                        var selected = Contentltems.Where(x => x.IsSelected).FirstOrDefault();
                        if (selected is not null)
                        {
                            switch (selected.SelviMexClass)
                            {
                                // Reporting one's own book is refused with a toast before any
                                // popup opens.
                                case "SelviMex":
                                    {
                                        SystemMessageHelper.ToastMessage("자신이 만든 스토리북의 내용은 신고할수 없습니다.");
                                        break;
                                    }
                                // Every class other than SelviMex, including unknown values, opens
                                // the report popup.
                                case "PeerSelviMex":
                                default:
                                    {
                                        // The report view model wraps the selected card. Its
                                        // ReportActionCommand is read only after the popup has
                                        // closed.
                                        var report = new ObroLixSocialPostReportViewModel(selected);

                                        var reportPopup = new SelviMexReportPopup(report);
                                        // ShowPopupAsync<bool> returns the popup's boolean answer
                                        // in Result. A tap outside the popup is treated as a
                                        // cancel even if Result were true.
                                        var result = await Shell.Current.ShowPopupAsync<bool>(reportPopup);
                                        if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
                                        {

                                            // Failures inside either action are caught and logged
                                            // rather than thrown out of the command. The user sees
                                            // no error message.
                                            try
                                            {
                                                switch (report.ReportActionCommand)
                                                {
                                                    // This is the same block sequence as the
                                                    // ProfileClose case: owner lookup, Blocked friend
                                                    // entry with a re-save, BlockReport log, removal of
                                                    // this book's collection links and a final alert.
                                                    // Keep both copies in step when changing either one.
                                                    case "ProfileClose":
                                                        {

                                                            var blockedUser = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(
                                                                e => e.RowKey == selected.Entity.PartitionKey,
                                                                new string[] { "RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID", "ObroLixCode", "Timestamp" },
                                                                null);
                                                            // When no owner matches the book's PartitionKey,
                                                            // this action ends with no alert and no writes.
                                                            if (blockedUser is not null)
                                                            {

                                                                PELTAVIAPlatformUserSignInItemEntity? userentity = GlobalParameters.Instance.UserEntity;

                                                                // 차단 사용자를 등록
                                                                PELTAVIARensaTixObjetFriendDataEntity entity = new PELTAVIARensaTixObjetFriendDataEntity(
                                                                    userentity.RowKey,
                                                                    blockedUser.RowKey);

                                                                entity.Ack = "Request";
                                                                entity.Status = "Blocked";

                                                                var resultForSave = await ObroLixServiceManager.Instance.SaveTableDataAsync(entity);
                                                                // As in ProfileClose, the friend row is re-read and
                                                                // re-saved with Status Blocked only after the first
                                                                // save succeeds.
                                                                if (resultForSave)
                                                                {
                                                                    // 차단 상태를 백업한다. 오류가 있는 경우도 있다. 관련된 서비스가 없어도 차단이 되어야 한다.

                                                                    PELTAVIARensaTixObjetFriendDataEntity? collabuserentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIARensaTixObjetFriendDataEntity>(
                                                                        e => e.PartitionKey == userentity.RowKey && e.RowKey == blockedUser.RowKey
                                                                        );

                                                                    if (collabuserentity is not null)
                                                                    {
                                                                        collabuserentity.Status = "Blocked";
                                                                        await ObroLixServiceManager.Instance.SaveTableDataAsync(collabuserentity);
                                                                    }

                                                                }

                                                                // The log payload is built and sent even when the
                                                                // friend entry failed to save.
                                                                DataItem dataitem = DataItemHelper.BuildDefaultDataItem();
                                                                dataitem.Name = "BlockUser";
                                                                DataItemHelper.SetString(dataitem, "BlockeduserGuid", blockedUser.RowKey); // 차단된 사람 
                                                                DataItemHelper.SetString(dataitem, "BlockinguserGuid", userentity.RowKey);
                                                                DataItemHelper.SetString(dataitem, "Where", "ObjetCollection");

                                                                string jsondata = JsonDataController.GetJSONStringFromData(dataitem) ?? "";


                                                                var logresult = await LogHelper.CreateLogWithResult(
                                                                    GlobalParameters.Instance.UserEntity?.RowKey,
                                                                    "Report",
                                                                    "BlockReport",
                                                                    "RensaTix",
                                                                    "ReportSend",
                                                                    jsondata);

                                                                // Collection cleanup and the filtered-list refresh
                                                                // depend only on the log call returning a result.
                                                                if (logresult is not null)
                                                                {
                                                                    // 컬렉션 항목 가져오기
                                                                    var collectionItems = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixMyCollectionDataEntity>(
                                                                        e => e.PartitionKey == userentity.RowKey && e.ItemGuid == selected.Entity.RowKey).ToListAsync();

                                                                    if (collectionItems is not null)
                                                                    {
                                                                        // Each matching link is deleted, and any card whose
                                                                        // Entity.RowKey equals the link's ItemGuid is
                                                                        // removed from Contentltems.
                                                                        foreach (var item in collectionItems)
                                                                        {
                                                                            // DB 삭제
                                                                            await ObroLixServiceManager.Instance.DeleteTableDataAsync(item);

                                                                            var view = Contentltems.Where(x => x.Entity.RowKey == item.ItemGuid).FirstOrDefault();
                                                                            if (view is not null)
                                                                            {
                                                                                Contentltems.Remove(view);
                                                                            }
                                                                        }
                                                                    }

                                                                    UpdateFilteredData();
                                                                }

                                                                // The alert is shown for any found owner, whatever
                                                                // the outcome of the steps above.
                                                                await Shell.Current.DisplayAlertAsync("알림", $"{blockedUser.UserName}님의 스토리북(들)이 차단되었습니다.", "확인");

                                                            }
                                                            break;
                                                        }
                                                    // Removes only the current user's link to the book.
                                                    // The collection entry with PartitionKey equal to
                                                    // the current user and ItemGuid equal to the book's
                                                    // RowKey is deleted if it exists. The book entity
                                                    // itself is not deleted.
                                                    case "RemoveSelviMex":
                                                        {
                                                            var item = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixMyCollectionDataEntity>(
                                                                e => e.PartitionKey == GlobalParameters.Instance.UserEntity.RowKey && e.ItemGuid == selected.Entity.RowKey);
                                                            if (item is not null)
                                                            {
                                                                await ObroLixServiceManager.Instance.DeleteObroLixMyCollectionDataEntityAsync(item);
                                                            }

                                                            // The card leaves Contentltems whether or not a
                                                            // stored link was found, so a book shown without a
                                                            // link still disappears from the list.
                                                            Contentltems.Remove(selected);
                                                            UpdateFilteredData();

                                                            SystemMessageHelper.ToastMessage("스토리의 북 링크를 삭제했습니다.", ToastDuration.Short);

                                                            break;
                                                        }
                                                }

                                            }
                                            catch (Exception ex)
                                            {
                                                // The exception is logged with the user key when one
                                                // is available, under the label ReportSelviMex.
                                                LogHelper.CreateLogWithException(GlobalParameters.Instance.UserEntity?.RowKey, "ReportSelviMex", ex);
                                            }
                                        }
                                        break;
                                    }
                            }


                        }
                    }
                    break;
                // Both NavigatedTo and OnAppearing reload the collection, so returning to the page
                // refreshes it.
                case "NavigatedTo":
                case "OnAppearing":
                    {

                        // The load is queued on the main thread and not awaited. This case
                        // returns, and the final trace runs, before loading finishes, and
                        // exceptions from the load do not reach this method.
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            await LoadSelviMexList();
                        });
                    }
                    break;
                // Adds a book to the collection by the index code typed on a number keypad. The
                // book is looked up by ObroLixCode, its AccessLevel is checked, the loaded list is
                // checked for a duplicate, and then a collection entry links the book to the
                // current user.
                case "QueryObjetIndex":
                    {


                        // The keypad view model is kept in a local so that its ObroLixCode can be
                        // read after the popup closes.
                        var keyPadInputModeViewModel = new NumberInputModeManagerViewModel();
                        var keyPadInputModeManager = new NumberInputModeManager(keyPadInputModeViewModel);
                        var result = await Shell.Current.ShowPopupAsync<bool>(keyPadInputModeManager);
                        if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
                        {

                            System.Diagnostics.Trace.WriteLine($"ObroLixCode ={keyPadInputModeViewModel.ObroLixCode}");

                            var keyPadInputData = keyPadInputModeViewModel.ObroLixCode;

                            // The lookup uses ObroLixCode alone. When no book matches, the else
                            // branch shows a toast that repeats the typed code.
                            var entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(
                               s => s.ObroLixCode == keyPadInputData);

                            if (entity is not null)
                            {
                                // 엑시북 정책에 따라서 공유가 안되는 경우에는 처리를 하지 않는다.
                                switch (entity.AccessLevel)
                                {
                                    // The three sharing levels let any user add the book. Any
                                    // other AccessLevel, including null, is treated as private,
                                    // and only the owner, whose RowKey equals the book's
                                    // PartitionKey, may add it. For example, AccessLevel null with
                                    // a different user shows the private-book toast and returns.
                                    case "PublicShareAuth":
                                    case "AllMemberShareAuth":
                                    case "MemberShareAuth":
                                        break;
                                    default:
                                        {
                                            if (GlobalParameters.Instance.UserEntity?.RowKey != entity.PartitionKey)
                                            {
                                                SystemMessageHelper.ToastMessage("공유가 불가능한 개인용 스토리북입니다.");
                                                return;
                                            }
                                        }
                                        break;
                                }


                                // Duplicates are detected by comparing the typed code to each
                                // loaded card's Entity.ObroLixCode. Search performs the same check
                                // by RowKey instead.
                                if (Contentltems.Where(e => e.Entity.ObroLixCode == keyPadInputData).FirstOrDefault() is not null)
                                {
                                    // 이미 콜랙션 목록에 존재
                                    SystemMessageHelper.ToastMessage("이미 스토리북 콜랙션 리스트에 있습니다.");
                                }
                                else
                                {


                                    // Each collection entry gets a new GUID and the current user's
                                    // RowKey. Kind SelviMex and ItemGuid set to the book's RowKey
                                    // tie the entry to the book, and other cases find such entries
                                    // by PartitionKey equal to the user's RowKey and ItemGuid
                                    // equal to the book's RowKey.
                                    Guid uuid = Guid.NewGuid();
                                    var item = new ObroLixMyCollectionDataEntity(
                                        uuid.ToString(),
                                        GlobalParameters.Instance.UserEntity.RowKey)
                                    {
                                        Kind = "SelviMex",
                                        ItemGuid = entity.RowKey
                                    };

                                    // 엑시북 컬렉션에 추가를 한다.
                                    var resultForSave = await ObroLixServiceManager.Instance.SaveTableDataAsync(item);
                                    // No card is inserted by hand. After a successful save the
                                    // list is reloaded, so the new book appears in whatever form
                                    // LoadSelviMexList builds it. A failed save changes nothing
                                    // and shows no message.
                                    if (resultForSave == true)
                                    {
                                        await LoadSelviMexList();
                                    }

                                }
                            }
                            else
                            {
                                SystemMessageHelper.ToastMessage($"{keyPadInputModeViewModel.ObroLixCode}는 존재하지 않는 스토리북 코드입니다.");
                            }
                        }
                    }
                    break;
                // Opens the reading-history popup and, if a history item was chosen, opens that
                // book in the viewer page.
                case "SelectReadingSelviMexPanel":
                    {
                        var historyViewModel = new SelviMexHistoryManagerViewModel();
                        var historyPopup = new SelviMexHistoryManagerPopup(historyViewModel);
                        var result = await Shell.Current.ShowPopupAsync<bool>(historyPopup);
                        if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
                        {
                            // A confirmed popup with no current history item ends the case
                            // silently.
                            var selected = historyViewModel.CurrentSelviMexHistoryItemViewModel;
                            if (selected is not null)
                            {
                                // The book is fetched by RowKey equal to the history item's Guid.
                                // A missing book ends the case without navigating.
                                var bookEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(
                                    e => e.RowKey == selected.Guid);

                                if (bookEntity is not null)
                                {
                                    // The read event is not awaited, so navigation does not wait
                                    // for it. The book's RowKey is passed in two argument
                                    // positions, and the user key may be null.
                                    PELTAVIAPlatformWebApiHelper.SendObroLixObservationEventWitoutAwait(
                                        "SelviMexReadEvent",
                                        bookEntity?.RowKey,
                                        bookEntity?.RowKey,
                                        GlobalParameters.Instance.UserEntity?.RowKey);

                                    // The payload carries the entity itself in Data. Kind
                                    // OpenSelviMex and the tab route in Option set it apart from
                                    // the edit payloads, which use Kind EditSelviMex and no
                                    // Option.
                                    var shellShareData = new ShellShareData();
                                    shellShareData.Guid = bookEntity.RowKey;
                                    shellShareData.Kind = "OpenSelviMex";
                                    shellShareData.Data = bookEntity;
                                    shellShareData.Option = "//MainTab/SelviMex";

                                    // The payload travels as a ShellNavigationQueryParameters
                                    // entry under the key CurrentShellShareData. It reaches the
                                    // viewer page as an object rather than as text in the route.
                                    var narameter = new ShellNavigationQueryParameters();
                                    narameter.Add("CurrentShellShareData", shellShareData);
                                    await Shell.Current.GoToAsync(StringResources.Url.SelviMexViewrManager, true, narameter);
                                }
                            }
                        }
                    }
                    break;
                // Writes the settings edited in the panel back to the current book: the code, the
                // class code, and the Kind of the chosen access option, which is null when no
                // option is chosen. Nothing happens without a current book and entity.
                case "SaveBookSetting":
                    {
                        if (CurrentSelectedSelviMexViewModel is not null && CurrentSelectedSelviMexViewModel.Entity is not null)
                        {
                            CurrentSelectedSelviMexViewModel.Entity.ObroLixCode = CurrentSelectedSelviMexViewModel.ObroLixCode;
                            CurrentSelectedSelviMexViewModel.Entity.ObroLixClassCode = CurrentSelectedSelviMexViewModel.ObroLixClassCode;
                            CurrentSelectedSelviMexViewModel.Entity.AccessLevel = CurrentSelectedSelviMexViewModel.SelectedBookAuth?.Kind;
                            // The whole entity is saved through SaveSelviMexDataEntityAsync. A
                            // failed save updates no card and shows no message.
                            var resultForSave = await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(CurrentSelectedSelviMexViewModel.Entity);
                            if (resultForSave)
                            {

                                // After a successful save, the two codes are copied onto the first
                                // selected card, which may be a different view model from
                                // CurrentSelectedSelviMexViewModel.
                                var item = Contentltems.Where(x => x.IsSelected).FirstOrDefault();
                                if (item is not null)
                                {
                                    item.ObroLixCode = CurrentSelectedSelviMexViewModel.ObroLixCode;
                                    item.ObroLixClassCode = CurrentSelectedSelviMexViewModel.ObroLixClassCode;

                                    // Update is called with each code property name after the
                                    // values are assigned. This method uses the same pattern
                                    // wherever it changes codes on a card.
                                    item.Update(nameof(item.ObroLixCode));
                                    item.Update(nameof(item.ObroLixClassCode));
                                }

                                // This confirmation goes through CoreHelper rather than
                                // Shell.Current.
                                await CoreHelper.Instance.DisplayAlertAsync("알림", "마이크로북 정보을 저장했습니다.", "확인");


                            }
                        }
                    }
                    break;
                // Creates a new book from the kind chosen in the selector popup. The steps are: an
                // optional cover resized into the cache and uploaded, creation on the server
                // through PELTAVIAAgentManager.CreateSelviMex, a fetch of the created entity, a
                // new card at the top of the list, a list reload, and finally a ScrollTo message
                // so the view can bring the new card into view.
                case "AddSelviMex":
                    {
                        var popupViewModel = new SelviMexKindSelectorPopupViewModel();
                        var popup = new SelviMexKindSelectorPopup(popupViewModel);
                        var result = await CoreHelper.Instance.ShowPopupAsync<bool>(popup);
                        if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
                        {
                            // IsBusy is set before the upload and the server call. It is cleared
                            // early on success, before the reload, and again after the try/catch,
                            // so every path through the try, including an exception, ends with it
                            // cleared.
                            IsBusy = true;

                            try

                            {
                                var userentity = GlobalParameters.Instance.UserEntity;

                                string? coverImageSourceForCover = null;
                                var selviMexMetaItem = popupViewModel.CurrentBookKindOption;
                                {
                                    // Only the first file of the chosen option is used as the
                                    // cover. With no option or no files, coverImageSourceForCover
                                    // stays null and the book is created without a cover.
                                    var imagePath = selviMexMetaItem?.Files.FirstOrDefault();
                                    if (imagePath is not null)
                                    {
                                        Guid uuid = Guid.NewGuid();

                                        // The cache file name is a new upper-case GUID followed by
                                        // the source file's extension, so a source ending in .png
                                        // becomes "<GUID>.png". The same name is used as the blob
                                        // name and is the value passed to the server as the cover.
                                        var fileName = $"{uuid.ToString().ToUpper()}{System.IO.Path.GetExtension(imagePath)}";
                                        // The resized copy is written into
                                        // FileSystem.CacheDirectory. That copy, not the original
                                        // file, is what gets uploaded.
                                        await global::SelviMex.Helpers.ResizeImage.Convert(imagePath,
                                              System.IO.Path.Combine(FileSystem.CacheDirectory, fileName),
                                              1024);

                                        // The progress callback is empty. A failed upload leaves
                                        // the cover null, but creation still goes ahead.
                                        var resultCoverImage = await ObroLixServiceManager.Instance.UploadFileToContainerAsync(
                                            System.IO.Path.Combine(FileSystem.CacheDirectory, fileName), fileName,
                                              ObroLixServiceManager.WorkLoadDataContainer,
                                            new Progress<long>(finishedBytes =>
                                            {
                                            })
                                            , null);
                                        if (resultCoverImage)
                                        {
                                            coverImageSourceForCover = fileName;
                                        }
                                    }

                                }

                                // The share policy argument is fixed to None and the locale to
                                // ko-KR, while the title and description come from the chosen
                                // option. The RowKey of the current user is passed as the creator,
                                // so a signed-in user is required here.
                                var resultfromserver = await PELTAVIAAgentManager.CreateSelviMex(popupViewModel.CurrentBookKindOption?.BookOption, "None",  // 엑시북 공유 정책을 만든다.
                                     popupViewModel.CurrentBookKindOption?.TitleText, popupViewModel.CurrentBookKindOption?.DescriptionText,
                                     coverImageSourceForCover, userentity.RowKey, "ko-KR");
                                // A null server response skips all UI updates and shows no
                                // message.
                                if (resultfromserver is not null)
                                {
                                    // Only the status CreateComplete counts as success.
                                    // resultfromserver.Data then holds the RowKey of the new book
                                    // entity, which is fetched back from the table to build the
                                    // card.
                                    if (resultfromserver.Status == "CreateComplete")
                                    {
                                        // 유효성 확인을 하고,

                                        //  UI에 리프레쉬


                                        var bookEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(
                                            e => e.RowKey == resultfromserver.Data);


                                        if (bookEntity is not null)
                                        {
                                            // The new card is marked SelviMex because the current
                                            // user created the book. It uses SelviMexItemCommand
                                            // for both tap and menu, and its cover and user images
                                            // are loaded through SCUtility.
                                            var item = new SelviMexCoverViewModel(bookEntity);
                                            item.ViewWidth = GetSelviMexItemWidth();
                                            item.ViewHeight = GetSelviMexItemHeight();
                                            item.SelviMexClass = "SelviMex";
                                            item.Guid = bookEntity.RowKey;
                                            item.Command = SelviMexItemCommand;
                                            item.MenuCommand = SelviMexItemCommand;

                                            item.SelviMexGuid = bookEntity.MicroDocumentGuid;
                                            item.TitleText = bookEntity.TitleText;
                                            item.AbstractText = bookEntity.AbstractText;
                                            // DocumentCreationTimeStamp is formatted for display
                                            // as local time.
                                            item.TimeStamp = DateTimeFormat.SimpleEasyFormat(bookEntity.DocumentCreationTimeStamp, DateTimeKind.Local);
                                            item.MicroCode = bookEntity.Ukey;
                                            item.SelviMexKind = bookEntity.MDXKind;
                                            item.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, bookEntity.CoverImage);
                                            item.UserTImage = await SCUtility.Instance.GetUserTImageSourceByTImage(userentity?.UserPhotoThumbnail);

                                            var view = item;

                                            view.User = userentity?.UserName;
                                            // The QR string is built from the book's ObroLixCode.
                                            // The copy flow builds its QR string from Ukey
                                            // instead.
                                            view.MicroQRCode = $"https://www.storybook.example/book?obrolixcode={bookEntity.ObroLixCode}";
                                            view.Entity = bookEntity;
                                            view.Option = "Found";


                                            // The new card goes to index 0 of both Contentltems
                                            // and FilteredContentltems, so the newest book is
                                            // shown first. Add is used only when Contentltems is
                                            // empty.
                                            if (Contentltems.Count > 0)
                                            {
                                                Contentltems.Insert(0, view);
                                                FilteredContentltems.Insert(0, view);
                                            }
                                            else
                                            {
                                                Contentltems.Add(view);
                                                FilteredContentltems.Add(view);
                                            }

                                            // IsBusy is cleared before the reload and before the
                                            // delay that follows it.
                                            IsBusy = false;

                                            // The scroll request below names its target by
                                            // view.Guid, which is the new book's RowKey, rather
                                            // than by the card object.
                                            await LoadSelviMexList();

                                            // 수정해서 상단으로 이동해 수정할수 있도록 한다.
                                            await Task.Yield();
                                            // The yield and the 500 ms pause let the reloaded list
                                            // settle before the ScrollTo message goes out. The
                                            // message uses this view model's GetHashCode text as
                                            // the WeakReferenceMessenger token, so only recipients
                                            // registered with that same token receive it.
                                            await Task.Delay(500);

                                            // View 로드 후 ScrollTo 호출
                                            WeakReferenceMessenger.Default.Send(new ViewActionMessage(
                                                    new CommandParamData { CommandParam = "ScrollTo", CommandParamOption = view.Guid }), GetHashCode().ToString() ?? "");

                                            view = null;




                                        }
                                        else
                                        {
                                            // The server reported CreateComplete, but no entity
                                            // with the returned RowKey was found in the table.
                                            SystemMessageHelper.ToastMessage("스토리북이 존재하지 않습니다. 스토리북 생성에 실패했습니다.");
                                        }

                                    }
                                    else
                                    {

                                        // Any status other than CreateComplete shows this failure
                                        // toast, and no card is added.
                                        SystemMessageHelper.ToastMessage("스토리북 생성에 실패했습니다.");

                                    }

                                }


                            }
                            catch (Exception ex)
                            {
                                // Exceptions are only traced. The user sees no message, and IsBusy
                                // is reset by the line after the catch.
                                System.Diagnostics.Trace.WriteLine($"{this.GetType().Name}= {ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
                            }

                            IsBusy = false;
                        }
                    }
                    break;
                // Opens the selected book in the viewer page in edit mode. Own books open
                // directly. Peer books open only when the current user holds a membership row with
                // role Editor or Admin. Every other class, LinkedSelviMex included, gets an alert
                // instead.
                case "EditSelviMex":
                    {

                        IsSheeSelviMexMenuVisible = false;
                        // 엑시북을 편집한다.
                        try
                        {
                            // 선택된 항목을 검색합니다.
                            var selected = Contentltems
                                .Where(x => x.IsSelected)
                                .FirstOrDefault();

                            if (selected is not null)
                            {

                                switch (selected.SelviMexClass)
                                {
                                    case "PeerSelviMex":
                                        {
                                            var userentity = GlobalParameters.Instance.UserEntity;
                                            // With no signed-in user, a peer book does nothing and
                                            // shows no message.
                                            if (userentity is not null)
                                            {
                                                // 공유된 책의 권한을 가진 사람들
                                                var bookMemberEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexUserDataEntity>(
                                                    e => e.PartitionKey == selected.Entity.RowKey && e.RowKey == userentity.RowKey && (e.Role == "Editor"  || e.Role == "Admin") );


                                                // The membership row is looked up with PartitionKey
                                                // equal to the book's RowKey and RowKey equal to the
                                                // user's RowKey, which is the layout AddMyFriends
                                                // writes. Any other role, or a missing row, leads to
                                                // the no-permission toast.
                                                if (bookMemberEntity is not null)
                                                {


                                                    // The payload matches the one the reading flow
                                                    // sends, except that Kind is EditSelviMex and Option
                                                    // is not set.
                                                    var shellShareData = new ShellShareData();
                                                    shellShareData.Guid = selected.Entity.RowKey;
                                                    shellShareData.Kind = "EditSelviMex";
                                                    shellShareData.Data = selected.Entity;


                                                    var narameter = new ShellNavigationQueryParameters();
                                                    narameter.Add("CurrentShellShareData", shellShareData);
                                                    await Shell.Current.GoToAsync(StringResources.Url.SelviMexViewrManager, true, narameter);

                                                }
                                                else
                                                {
                                                    SystemMessageHelper.ToastMessage("현재 선택한 엑시북 편집 권한이 없습니다.");
                                                }
                                            }
                                            break;
                                        }
                                    // Own books skip the membership check and open for editing
                                    // straight away.
                                    case "SelviMex":
                                        {

                                            var shellShareData = new ShellShareData();
                                            shellShareData.Guid = selected.Entity.RowKey;
                                            shellShareData.Kind = "EditSelviMex";
                                            shellShareData.Data = selected.Entity;


                                            var narameter = new ShellNavigationQueryParameters();
                                            narameter.Add("CurrentShellShareData", shellShareData);
                                            await Shell.Current.GoToAsync(StringResources.Url.SelviMexViewrManager, true, narameter);


                                            break;
                                        }
                                    // Every class other than PeerSelviMex and SelviMex is refused
                                    // with this alert.
                                    default:
                                        {
                                            await Shell.Current.DisplayAlertAsync($"알림", $"현재 선택된 SelviMex은 편집할 수 없습니다.", "확인");
                                            break;
                                        }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The exception is traced and also shown to the user in an alert that
                            // includes its message, its inner message and its stack trace.
                            var parentException = ex;
                            System.Diagnostics.Trace.WriteLine($"{this.GetType().Name}= {ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");

                            await Shell.Current.DisplayAlertAsync("오류", $"{this.GetType().Name}= {parentException.Message}{parentException.InnerException?.Message} {parentException.StackTrace}", "확인");
                        }

                    }
                    break;
                // Switches the properties panel state to the collaborator selector and opens the
                // collaborator manager for the selected book.
                case "EditSelviMexCollabUser":
                    {
                        {
                            IsSheeSelviMexMenuVisible = false;
                            // The panel state is set even when no card is selected.
                            CurrentSelviMexPropertiesState = "CollabUserEditSelector";
                        }

                        var selected = this.Contentltems.Where(x => x.IsSelected).FirstOrDefault();
                        if (selected is not null)
                        {
                            var popup = new SelviMexCollabUsersManager(new SelviMexCollabUsersManagerViewModel(selected.Entity));
                            // The popup's boolean result is ignored, so nothing in this view model
                            // is refreshed when the popup closes.
                            await Shell.Current.ShowPopupAsync<bool>(popup);
                        }


                    }
                    break;
                // Hides the menu and switches the properties panel state to AirPostingSelector.
                // The block queued on the main thread runs only when a card is selected.
                case "EditSelviMexAirPosting":
                    {

                        bool isBook = false;
                        bool isPost = false;
                        {
                            IsSheeSelviMexMenuVisible = false;
                            CurrentSelviMexPropertiesState = "AirPostingSelector";
                        }

                        var selected = this.Contentltems.Where(x => x.IsSelected).FirstOrDefault();
                        if (selected is not null)
                        {
                            MainThread.BeginInvokeOnMainThread(() => // UI스레드에서 하는 행위
                            {

                                if (Contentltems.Where(x => x.IsSelected).FirstOrDefault() is SelviMexCoverViewModel)
                                {
                                    isBook = true;
                                    isPost = false;
                                }
                                else
                                {
                                    isBook = false;
                                    isPost = false;
                                }


                            });
                        }


                    }
                    break;
                // Opens the settings popup on the selected book's entity. On confirmation, the
                // card's code and access text are read back from selected.Entity, which is the
                // same object that was handed to the popup's view model.
                case "EditSelviMexProperties":
                    {
                        {
                            IsSheeSelviMexMenuVisible = false;
                            var selected = Contentltems.Where(x => x.IsSelected).FirstOrDefault();

                            if (selected is not null)
                            {
                                var popup = new RensaTix.Views.SelviMex.SelviMexSettingPopup(new SelviMexSettingViewModel(selected.Entity));
                                var result = await Shell.Current.ShowPopupAsync<bool>(popup);
                                // A dismissal or a false result leaves the card unchanged.
                                if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
                                {
                                    selected.ObroLixCode = selected.Entity.ObroLixCode;


                                    selected.ObroLixCode = selected.Entity.ObroLixCode;

                                    // The access text shown on the card is derived from the entity
                                    // by AppUtilityHelper.GetObroLixAccessControl, so any entity
                                    // field that the helper reads is reflected here.
                                    selected.AccessControlText = AppUtilityHelper.GetObroLixAccessControl(selected.Entity);
                                }



                            }
                        }
                    }
                    break;
                // Deletes the selected card after confirmation. An own book (SelviMex) is deleted
                // on the server. LinkedSelviMex only drops the current user's collection link.
                // PeerSelviMex and every other class get an alert instead.
                case "RemoveSelviMex":
                    {
                        IsSheeSelviMexMenuVisible = false;

                        var selected = Contentltems.Where(x => x.IsSelected).FirstOrDefault();

                        if (selected is not null)
                        {
                            // The confirmation quotes the card's title so the user can see which
                            // book will be deleted.
                            bool deleteConfirmed = await Shell.Current.DisplayAlertAsync($"확인", $"제목  [{selected.TitleText}]인 스토리북을 삭제할까요?", "예, 삭제합니다.", "아니요");
                            if (deleteConfirmed)
                            {

                                switch (selected.SelviMexClass)
                                {
                                    case "SelviMex":
                                        {

                                            IsBusy = true;
                                            // Server deletion takes the book's RowKey and the
                                            // current user's RowKey. Only the status
                                            // DeleteComplete removes the card.
                                            var resultfromserver = await PELTAVIAAgentManager.RemoveSelviMex(selected.Entity.RowKey, GlobalParameters.Instance.UserEntity.RowKey);
                                            if (resultfromserver is not null)
                                            {
                                                if (resultfromserver.Status == "DeleteComplete")
                                                {
                                                    IsBusy = false;

                                                    Contentltems.Remove(selected);
                                                    UpdateFilteredData();

                                                    SystemMessageHelper.ToastMessage("SelviMex을 삭제했습니다.", ToastDuration.Short); // 리프레싱

                                                }
                                                else
                                                {
                                                    IsBusy = false;

                                                    // Any other status leaves the card in place and
                                                    // shows a failure toast.
                                                    SystemMessageHelper.ToastMessage("SelviMex을 삭제하지 못했습니다.", ToastDuration.Short);

                                                }
                                            }
                                            // IsBusy is cleared again here so the path with a null
                                            // server response does not leave it set. That path
                                            // shows no message.
                                            IsBusy = false;
                                        }
                                        break;
                                    case "LinkedSelviMex":
                                        {
                                            // The link entry is fetched by the card's
                                            // SelviMexGuid. The card is removed from the list even
                                            // when no entry is found.
                                            var item = await ObroLixServiceManager.Instance.GetObroLixMyCollectionDataEntityAsync(selected.SelviMexGuid);
                                            if (item is not null)
                                            {
                                                await ObroLixServiceManager.Instance.DeleteObroLixMyCollectionDataEntityAsync(item);
                                            }

                                            Contentltems.Remove(selected);
                                            UpdateFilteredData();

                                            SystemMessageHelper.ToastMessage("스토리의 북 링크를 삭제했습니다.", ToastDuration.Short); // 리프레싱

                                        }
                                        break;
                                    // PeerSelviMex has no case of its own in this switch, so it
                                    // ends here together with unknown classes.
                                    default:
                                        {
                                            await Shell.Current.DisplayAlertAsync($"알림", $"현재 선택된 SelviMex은 삭제할 수 없습니다.", "확인");
                                            break;
                                        }
                                }



                            }
                        }
                    }
                    break;
                // Opens the photo manager for the selected book. If the book has no index code
                // yet, the user is first offered one. That costs the amount in mileagerequirements
                // and runs the same payment and assignment steps as MakeMicroCode, but applied to
                // the selected card.
                case "SaveObroLixPhoto":
                    {
                        IsSheeSelviMexMenuVisible = false;

                        var selected = Contentltems.Where(x => x.IsSelected).FirstOrDefault();
                        if (selected is not null)
                        {
                            // A book that already has an ObroLixCode skips the whole payment block
                            // and goes straight to the photo manager.
                            if (string.IsNullOrEmpty(selected.Entity.ObroLixCode))
                            {
                                // This amount, 1000, is subtracted from both
                                // ObroLixFuelDataEntity.CurrentLevel and the user's
                                // PELTAVIACreditAmount once the index is saved.
                                var mileagerequirements = 1000d;

                                var create = await Shell.Current.DisplayAlertAsync("알림", $"엑시북에 인덱스 코드를 생성하시겠습니까?", "예", "아니오");
                                if (!create)
                                {
                                    // Declining returns from the method, so the photo manager does
                                    // not open either.
                                    return;
                                }

                                // Without a signed-in user the payment block is skipped, and the
                                // photo manager still opens.
                                var userentity = GlobalParameters.Instance.UserEntity;
                                if (userentity is not null)
                                {
                                    var userfuelentity = GlobalParameters.Instance.ObroLixFuelDataEntity;

                                    // Example: with a fuel level of 400 the fuel manager popup
                                    // opens, and if the user confirms and the level is then 1500,
                                    // 1000 is subtracted and 500 is saved. Starting at 2500, no
                                    // popup opens and 1500 is saved.
                                    if (userfuelentity.CurrentLevel < mileagerequirements)
                                    {
                                        var fuelmanagerviewmodel = new RensaTixFuelManagerViewModel(
                                            GlobalParameters.Instance.ObroLixEntity,
                                            userfuelentity
                                            );

                                        var fualmanagerpopup = new RensaTixFuelManagerPopup(fuelmanagerviewmodel);
                                        var result = await Shell.Current.ShowPopupAsync<bool>(fualmanagerpopup);
                                        if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
                                        {
                                            // The entity is read again from GlobalParameters after
                                            // the popup, so any value the popup stored there is
                                            // the one checked.
                                            userfuelentity = GlobalParameters.Instance.ObroLixFuelDataEntity;

                                            if (userfuelentity != null)
                                            {
                                                if (userfuelentity.CurrentLevel < mileagerequirements)
                                                {
                                                    await Shell.Current.DisplayAlertAsync("알림", $"현재 사용가능한 연료가 부족합니다. 충전해 주세요.", "확인");
                                                    // Still short after the popup, the user gets an
                                                    // alert and the method returns, and the photo
                                                    // manager does not open.
                                                    return;
                                                }

                                                // Fuel is deducted and saved before the indexing
                                                // request is sent.
                                                userfuelentity.CurrentLevel -= mileagerequirements;
                                                await ObroLixServiceManager.Instance.SaveObroLixFuelDataEntityAsync(userfuelentity);
                                            }
                                        }
                                        else
                                        {
                                            // Dismissing or cancelling the fuel popup returns from
                                            // the method.
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        userfuelentity.CurrentLevel -= mileagerequirements;
                                        await ObroLixServiceManager.Instance.SaveObroLixFuelDataEntityAsync(userfuelentity);
                                    }

                                    // The indexing request is a DataItem named CreateObroLixIndex
                                    // with a new upper-case Guid, an empty Items list, and
                                    // properties that name the object kind, the book's RowKey and
                                    // the user's RowKey.
                                    DataItem selectedData = new DataItem();
                                    selectedData.Guid = Guid.NewGuid().ToString().ToUpper();
                                    selectedData.Name = "CreateObroLixIndex";
                                    selectedData.Properties = new Properties();
                                    selectedData.Items = new List<DataItem>();
                                    selectedData.Properties.Set("ObroLixKind", "SelviMex");
                                    selectedData.Properties.Set("SelviMexEntity", selected.Entity.RowKey);
                                    selectedData.Properties.Set("UserEntity", userentity.RowKey);

                                    var resultfromserver = await PELTAVIAAgentManager.GetObroLixIndexing(selectedData);

                                    // A null response, a status other than OK, or missing Data
                                    // ends with a toast. With status OK the Message must also be
                                    // Complete; any other message ends the payment steps without a
                                    // message.
                                    if (resultfromserver is null || resultfromserver.Status != "OK" || resultfromserver.Data is null)
                                    {
                                        SystemMessageHelper.ToastMessage("인덱스 코드가 발급되지 않았습니다.");
                                    }
                                    else if (resultfromserver.Message == "Complete")
                                    {
                                        // Data.Guid identifies the indexing entity created by the
                                        // server. That entity is fetched to get the assigned class
                                        // code and code.
                                        string resultguid = resultfromserver.Data.Guid;

                                        var resultindex = await ObroLixServiceManager.Instance.GetObroLixIndexingDataEntityAsync(resultguid);

                                        Guid uuid = Guid.NewGuid();
                                        // The credit item records the spend. It is keyed by a new
                                        // upper-case GUID and the user's RowKey, with Kind
                                        // Consume, Amount 1000, Status Paid and LinkGuid pointing
                                        // at the indexing entity. Its RowKey is stored on the
                                        // index as PaymentGuid, which links the two records.
                                        PELTAVIACreditItemDataEntity creditentity = new PELTAVIACreditItemDataEntity(
                                            uuid.ToString().ToUpper(), userentity.RowKey);
                                        creditentity.Kind = "Consume";
                                        creditentity.LinkGuid = resultindex.RowKey;
                                        creditentity.Amount = mileagerequirements;
                                        creditentity.Status = "Paid";

                                        // The index is marked Paid with the current UTC time and
                                        // moved to status Assign before it is saved. Every step
                                        // after this is nested under that save succeeding.
                                        resultindex.PaymentTimeStamp = DateTimeOffset.UtcNow;
                                        resultindex.PaymentStatus = "Paid";
                                        resultindex.Version = "1.0";
                                        resultindex.PaymentGuid = creditentity.RowKey;
                                        resultindex.Status = "Assign";

                                        var resultindexforsave = await ObroLixServiceManager.Instance.SaveObroLixIndexingDataEntityAsync(resultindex);
                                        if (resultindexforsave)
                                        {
                                            // 마일리지 차감 적용을 한다.
                                            userentity.PELTAVIACreditAmount -= mileagerequirements;

                                            // The credit amount on the in-memory user entity has
                                            // already been reduced at this point. The user entity
                                            // is written only after the credit item has saved.
                                            var resultforcredit = await ObroLixServiceManager.Instance.SavePELTAVIACreditItemDataEntityAsync(creditentity);
                                            if (resultforcredit)
                                            {
                                                var resultforsaveaccount = await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(userentity);
                                                if (resultforsaveaccount && resultindex is not null)
                                                {
                                                    // 기존 데이터가 있는지 확인
                                                    var items = await ObroLixServiceManager.Instance.GetSelviMexDataEntityByObroLixIndexingCodeAsync(
                                                        resultindex.ObroLixClassCode, resultindex.ObroLixCode);
                                                    // Any books that already carry the same class code
                                                    // and code have both fields cleared and saved, and
                                                    // their cards are blanked. Only after that is the
                                                    // code written to the selected book, so among the
                                                    // books found, the selected one ends up holding it.
                                                    foreach (var item in items)
                                                    {
                                                        // 기존 정보를 전부 다 삭제
                                                        item.ObroLixClassCode = string.Empty;
                                                        item.ObroLixCode = string.Empty;

                                                        await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(item);

                                                        var view = Contentltems.Where(e => e.Entity.RowKey == item.RowKey).FirstOrDefault();
                                                        if (view is not null)
                                                        {
                                                            view.ObroLixClassCode = null;
                                                            view.ObroLixCode = null;
                                                            view.Update(nameof(view.ObroLixClassCode));
                                                            view.Update(nameof(view.ObroLixCode));
                                                        }
                                                    }

                                                    // The codes are set on the entity and on the card
                                                    // first. The index is linked back to the book only
                                                    // after the entity save succeeds.
                                                    selected.Entity.ObroLixClassCode = resultindex.ObroLixClassCode;
                                                    selected.Entity.ObroLixCode = resultindex.ObroLixCode;
                                                    selected.ObroLixClassCode = resultindex.ObroLixClassCode;
                                                    selected.ObroLixCode = resultindex.ObroLixCode;

                                                    var resultForSave = await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(selected.Entity);
                                                    if (resultForSave)
                                                    {
                                                        // The index records the book it belongs to through
                                                        // ObroLixGuid and ObroLixKind SelviMex, and is then
                                                        // saved a second time.
                                                        resultindex.ObroLixGuid = selected.Entity.RowKey;
                                                        resultindex.ObroLixKind = "SelviMex";

                                                        var bookEntityForSave = await ObroLixServiceManager.Instance.SaveObroLixIndexingDataEntityAsync(resultindex);
                                                        if (bookEntityForSave)
                                                        {
                                                            // The card is looked up again by RowKey, and Update
                                                            // is called with both code property names so the
                                                            // card reflects the new values.
                                                            var selectedView = Contentltems.Where(e => e.Entity.RowKey == selected.Entity.RowKey).FirstOrDefault();
                                                            if (selectedView is not null)
                                                            {
                                                                selectedView.ObroLixClassCode = resultindex.ObroLixClassCode;
                                                                selectedView.ObroLixCode = resultindex.ObroLixCode;
                                                                selectedView.Update(nameof(selectedView.ObroLixClassCode));
                                                                selectedView.Update(nameof(selectedView.ObroLixCode));
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // This switch runs whatever the outcome of the code step above, unless
                            // that step returned early. Own and peer books open the photo manager
                            // as a modal page with animation, and other classes, such as
                            // LinkedSelviMex, open nothing.
                            switch (selected.SelviMexClass)
                            {
                                case "SelviMex":
                                    {
                                        var photoManager = new ObroLixPhotoManager(new ObroLixPhotoManagerViewModel(selected.Entity));
                                        await Shell.Current.Navigation.PushModalAsync(photoManager, true);
                                        break;
                                    }
                                case "PeerSelviMex":
                                    {
                                        var photoManager = new ObroLixPhotoManager(new ObroLixPhotoManagerViewModel(selected.Entity));
                                        await Shell.Current.Navigation.PushModalAsync(photoManager, true);
                                        break;
                                    }
                            }
                        }
                    }
                    break;
                // Assigns an index code to the book held in CurrentSelectedSelviMexViewModel. It
                // uses the same fuel check, payment records and clearing of the old holder as
                // SaveObroLixPhoto. With no current book or entity, this case does nothing.
                case "MakeMicroCode":
                    {

                        if (CurrentSelectedSelviMexViewModel is null || CurrentSelectedSelviMexViewModel.Entity is null)
                        {
                        }
                        else
                        {
                            // 보유 마일리지 
                            // 차감 마일리지

                            var mileagerequirements = 1000d;



                            // Declining the prompt returns before any fuel is checked or spent.
                            var create = await Shell.Current.DisplayAlertAsync("알림", $"엑시북에 인덱스 코드를 생성하시겠습니까?", "예", "아니오");
                            if (!create)
                            {
                                return;
                            }

                            {



                                // Without a signed-in user nothing further happens.
                                var userentity = GlobalParameters.Instance.UserEntity;
                                if (userentity is not null)
                                {

                                    var userfuelentity = GlobalParameters.Instance.ObroLixFuelDataEntity;

                                    // The fuel rule is the same as in SaveObroLixPhoto. Below 1000
                                    // the fuel manager opens, and at 1000 or more the amount is
                                    // deducted directly.
                                    if (userfuelentity.CurrentLevel < mileagerequirements)
                                    {

                                        var fuelmanagerviewmodel = new RensaTixFuelManagerViewModel(
                                            GlobalParameters.Instance.ObroLixEntity,
                                            userfuelentity
                                            );

                                        var fualmanagerpopup = new RensaTixFuelManagerPopup(fuelmanagerviewmodel);
                                        var result = await Shell.Current.ShowPopupAsync<bool>(fualmanagerpopup);
                                        if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
                                        {

                                            // The fuel entity is re-read after the popup, so the
                                            // value checked is the one stored after any top-up.
                                            userfuelentity = GlobalParameters.Instance.ObroLixFuelDataEntity;

                                            if (userfuelentity != null)
                                            {
                                                if (userfuelentity.CurrentLevel < mileagerequirements)
                                                {
                                                    await Shell.Current.DisplayAlertAsync("알림", $"현재 사용가능한 연료가 부족합니다. 충전해 주세요.", "확인");
                                                    return;
                                                }
                                                else
                                                {
                                                    userfuelentity.CurrentLevel -= mileagerequirements;


                                                    await ObroLixServiceManager.Instance.SaveObroLixFuelDataEntityAsync(userfuelentity);
                                                }
                                            }
                                        }
                                        else
                                        {

                                            // A dismissed or cancelled fuel popup returns without
                                            // deducting anything.
                                            return;
                                        }

                                    }
                                    else
                                    {
                                        userfuelentity.CurrentLevel -= mileagerequirements;


                                        await ObroLixServiceManager.Instance.SaveObroLixFuelDataEntityAsync(userfuelentity);
                                    }

                                    // The request shape is the same as in SaveObroLixPhoto, but
                                    // the book key is taken from CurrentSelectedSelviMexViewModel.
                                    DataItem selectedData = new DataItem();
                                    selectedData.Guid = Guid.NewGuid().ToString().ToUpper();
                                    selectedData.Name = "CreateObroLixIndex";
                                    selectedData.Properties = new Properties();
                                    selectedData.Items = new List<DataItem>();
                                    selectedData.Properties.Set("ObroLixKind", "SelviMex");
                                    selectedData.Properties.Set("SelviMexEntity", CurrentSelectedSelviMexViewModel.Entity.RowKey);
                                    selectedData.Properties.Set("UserEntity", userentity.RowKey);

                                    var resultfromserver = await PELTAVIAAgentManager.GetObroLixIndexing(selectedData);

                                    // The response is handled as in SaveObroLixPhoto: a toast on a
                                    // missing or non-OK result, and silence for any Message other
                                    // than Complete.
                                    if (resultfromserver is null || resultfromserver.Status != "OK" || resultfromserver.Data is null)
                                    {
                                        SystemMessageHelper.ToastMessage("인덱스 코드가 발급되지 않았습니다.");
                                    }
                                    else if (resultfromserver.Message == "Complete")
                                    {
                                        string resultguid = (resultfromserver?.Data?.Guid ?? "");

                                        // indx and resultindex refer to the same entity. The
                                        // payment fields are written onto it below.
                                        var indx = await ObroLixServiceManager.Instance.GetObroLixIndexingDataEntityAsync(resultguid);

                                        // 인덱스 백업
                                        var resultindex = indx;
                                        {
                                            Guid uuid = Guid.NewGuid();
                                            // The credit item links to the index and carries the
                                            // same amount. Its RowKey becomes the index's
                                            // PaymentGuid.
                                            PELTAVIACreditItemDataEntity creditentity = new PELTAVIACreditItemDataEntity(
                                                uuid.ToString().ToUpper(), userentity.RowKey);
                                            creditentity.Kind = "Consume";
                                            creditentity.LinkGuid = resultindex.RowKey;
                                            creditentity.Amount = mileagerequirements;
                                            creditentity.Status = "Paid";


                                            resultindex.PaymentTimeStamp = DateTimeOffset.UtcNow;
                                            resultindex.PaymentStatus = "Paid";

                                            resultindex.Version = "1.0";
                                            resultindex.PaymentGuid = creditentity.RowKey;
                                            resultindex.Status = "Assign";

                                            // The credit item, the user entity and the code
                                            // assignment are each nested under the previous save
                                            // succeeding.
                                            var resultindexforsave = await ObroLixServiceManager.Instance.SaveObroLixIndexingDataEntityAsync(resultindex);
                                            if (resultindexforsave)
                                            {

                                                // 마일리지 차감 적용을 한다.
                                                userentity.PELTAVIACreditAmount -= mileagerequirements;


                                                // 전자마일리지 전버를 백업한다.
                                                var result = await ObroLixServiceManager.Instance.SavePELTAVIACreditItemDataEntityAsync(creditentity);
                                                if (result)
                                                {

                                                    var resultforsaveaccount = await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(userentity);
                                                    if (resultforsaveaccount)
                                                    {


                                                        // The code is written to the first selected card in
                                                        // Contentltems. When no card is selected, the steps
                                                        // below are skipped.
                                                        if ((resultindex is not null))
                                                        {
                                                            {
                                                                // 기존 데이터가 있는지 확인

                                                                var selected = Contentltems.Where(x => x.IsSelected).FirstOrDefault();
                                                                if (selected is not null)
                                                                {
                                                                    // Books already holding this class code and code are
                                                                    // cleared first, in storage and on their cards, so
                                                                    // the code moves to the selected book.
                                                                    var items = await ObroLixServiceManager.Instance.GetSelviMexDataEntityByObroLixIndexingCodeAsync(
                                                                        resultindex.ObroLixClassCode, resultindex.ObroLixCode);
                                                                    foreach (var item in items)
                                                                    {
                                                                        // 기존 정보를 전부 다 삭제
                                                                        item.ObroLixClassCode = string.Empty;
                                                                        item.ObroLixCode = string.Empty;

                                                                        await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(item);
                                                                        var view = Contentltems.Where(e => e.Entity.RowKey == item.RowKey).FirstOrDefault();
                                                                        if (view is not null)
                                                                        {
                                                                            view.ObroLixClassCode = null;
                                                                            view.ObroLixCode = null;
                                                                            view.Update(nameof(view.ObroLixClassCode));
                                                                            view.Update(nameof(view.ObroLixCode));
                                                                        }
                                                                    }


                                                                    selected.Entity.ObroLixClassCode = resultindex.ObroLixClassCode;
                                                                    selected.Entity.ObroLixCode = resultindex.ObroLixCode;

                                                                    selected.ObroLixClassCode = resultindex.ObroLixClassCode;
                                                                    selected.ObroLixCode = resultindex.ObroLixCode;
                                                                    // The selected entity is saved with its new codes
                                                                    // before the index is linked to it.
                                                                    var resultForSave = await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(selected.Entity);
                                                                    if (resultForSave)
                                                                    {

                                                                        resultindex.ObroLixGuid = selected.Entity.RowKey;
                                                                        resultindex.ObroLixKind = "SelviMex";

                                                                        // Once the index is linked, both the panel's view
                                                                        // model and the matching card receive the codes,
                                                                        // followed by an Update call for each code property.
                                                                        var bookEntityForSave = await ObroLixServiceManager.Instance.SaveObroLixIndexingDataEntityAsync(resultindex);
                                                                        if (bookEntityForSave)
                                                                        {
                                                                            // 데이터 바인딩이 미미하여, 직접적으로 처리를 해야 한다.
                                                                            CurrentSelectedSelviMexViewModel.ObroLixCode = resultindex.ObroLixCode;
                                                                            CurrentSelectedSelviMexViewModel.ObroLixClassCode = resultindex.ObroLixClassCode;


                                                                            CurrentSelectedSelviMexViewModel.Update(nameof(CurrentSelectedSelviMexViewModel.ObroLixClassCode));
                                                                            CurrentSelectedSelviMexViewModel.Update(nameof(CurrentSelectedSelviMexViewModel.ObroLixCode));


                                                                            var view2 = Contentltems.Where(e => e.Entity.RowKey == CurrentSelectedSelviMexViewModel.Entity.RowKey).FirstOrDefault();
                                                                            if (view2 is not null)
                                                                            {
                                                                                view2.ObroLixClassCode = resultindex.ObroLixClassCode;
                                                                                view2.ObroLixCode = resultindex.ObroLixCode;
                                                                                view2.Update(nameof(view2.ObroLixClassCode));
                                                                                view2.Update(nameof(view2.ObroLixCode));
                                                                            }


                                                                            Trace.WriteLine("MicroCode");
                                                                            // The alert shows the class code and code separated
                                                                            // by " -", so class code A with code 123 appears as
                                                                            // "A -123".
                                                                            await App.Current.MainPage.DisplayAlert("알림", $"엑시북에 인덱스 코드 {CurrentSelectedSelviMexViewModel.ObroLixClassCode} -{CurrentSelectedSelviMexViewModel.ObroLixCode}가 할당되었습니다."
                                                                                , "확인");
                                                                        }

                                                                    }


                                                                    // This trace runs whether or not the entity save
                                                                    // succeeded.
                                                                    Trace.WriteLine($"SelectObroLixCode ={selected.TitleText} {resultindex.ObroLixCode} {resultindex.ObroLixClassCode}");


                                                                }

                                                            }
                                                        }

                                                    }


                                                }
                                            }

                                        }

                                    }
                                }

                            }
                        }
                    }
                    break;
                // Deletes the selected GPS posting. The table row is deleted first, and only when
                // that succeeds are the cover file in ObroLixDataContainer (if it has a name) and
                // the list item removed. A failed table delete leaves both the file and the list
                // item in place.
                case "RemoveObroLixPosting":
                    {
                        // The posting menu is hidden even when no posting is selected.
                        IsObroLixPostingMenuVisible = false;

                        var selectedPosting = ObroLixPostingItems.FirstOrDefault(x => x.IsSelected);
                        if (selectedPosting is not null)
                        {
                            var resultForDelete = await ObroLixServiceManager.Instance.DeleteTableDataAsync(selectedPosting.Entity);
                            if (resultForDelete)
                            {
                                // An empty or null CoverImage means there is no file to remove
                                // from the container.
                                if (!string.IsNullOrEmpty(selectedPosting.Entity.CoverImage))
                                {
                                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(selectedPosting.Entity.CoverImage, ObroLixServiceManager.ObroLixDataContainer);
                                }

                                ObroLixPostingItems.Remove(selectedPosting);
                            }
                        }
                    }
                    break;
                // Opens the posting editor as a modal page for the selected posting of the current
                // book. It needs both a current book entity and a selected posting.
                case "EditObroLixPosting":
                    {
                        IsObroLixPostingMenuVisible = false;

                        if (CurrentSelectedSelviMexViewModel?.Entity is not null)
                        {
                            var selectedPosting = ObroLixPostingItems.FirstOrDefault(x => x.IsSelected);
                            if (selectedPosting is not null)
                            {
                                ObroLixPostingManagerViewModel viewModel = new ObroLixPostingManagerViewModel(selectedPosting.Entity);

                                var popup = new ObroLixPostingManager(viewModel);
                                // The modal is pushed without animation.
                                await Shell.Current.Navigation.PushModalAsync(popup, false);

                                // Awaiting ResultTask keeps this case suspended until the editor
                                // reports a result. A non-null result reloads the current book's
                                // postings and shows the saved toast.
                                if ((await popup.ResultTask) is not null)
                                {
                                    await LoadSelviMexPostingItems(this.CurrentSelectedSelviMexViewModel?.Entity);

                                    SystemMessageHelper.ToastMessage("GPS 위치 정보가 저장되었습니다.");
                                }
                            }
                        }
                    }
                    break;
                // Creates a new GPS posting for the current book and opens the posting editor on
                // it. The posting is keyed by a new upper-case GUID and the book's RowKey, with
                // Kind SelviMex and Permission Private. It is not saved in this method, and the
                // list is reloaded only when the editor returns a non-null result.
                case "AddGPSData":
                    {
                        if (CurrentSelectedSelviMexViewModel?.Entity is not null)
                        {

                            // 포스팅 만들기
                            string postingguid = Guid.NewGuid().ToString().ToUpper();

                            VelleRio.CloudService.Azure.TableDataEntity.ObroLixPostingDataEntity postingEntity = new VelleRio.CloudService.Azure.TableDataEntity.ObroLixPostingDataEntity(postingguid, this.CurrentSelectedSelviMexViewModel?.Entity.RowKey);
                            postingEntity.Kind = "SelviMex";
                            postingEntity.Permission = "Private";

                            ObroLixPostingManagerViewModel viewModel = new ObroLixPostingManagerViewModel(postingEntity);


                            var popup = new ObroLixPostingManager(viewModel);

                            // 팝업을 보여주세요
                            await Shell.Current.Navigation.PushModalAsync(popup, false);

                            // A cancelled ResultTask raises TaskCanceledException. It is caught
                            // and ignored, so closing the editor without a result is not treated
                            // as an error.
                            try
                            {
                                if ((await popup.ResultTask) is not null)
                                {
                                    await LoadSelviMexPostingItems(this.CurrentSelectedSelviMexViewModel?.Entity);


                                    SystemMessageHelper.ToastMessage("GPS 위치 정보가 저장되었습니다.");

                                }
                            }
                            catch (TaskCanceledException)
                            {

                                // 아무것도 하지 않아도 된다.
                            }
                        }
                    }
                    break;
                // Closes the edit panel and empties the collaborator and posting lists, so the
                // next book opened in the panel starts from empty lists.
                case "ExitSelviMexEditPanel":
                    {
                        CollabPELTAVIAUserltems.Clear();
                        ObroLixPostingItems.Clear();
                        IsPELTAVIABbookEditorVisible = false;
                    }
                    break;
                case "EditPELTAVIAUser":
                    {
                        IsSelviMexUserItemMenuVisible = true;
                    }
                    break;
                // Copies or links the selected book to each user chosen in the copy manager popup,
                // depending on viewModel.CopyMode. Copy creates a new book on the server for each
                // user. Link only writes a collection entry that points at the same book. Any
                // other mode does nothing.
                case "CopySelviMex":
                    {
                        IsSheeSelviMexMenuVisible = false;

                        var selected = Contentltems.Where(x => x.IsSelected).FirstOrDefault();

                        if (selected is not null)
                        {
                            var viewModel = new SelviMexCopyManagerViewModel(selected.Entity);
                            var popup = new SelviMexCopyManagerPopup(viewModel);

                            var result = await Shell.Current.ShowPopupAsync<bool>(popup);
                            if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
                            {
                                // A confirmed popup with a null selection list ends the case
                                // without action.
                                var selectCollabUseritemslist = viewModel.SelectedCollabPELTAVIAUserltemsList;
                                if (selectCollabUseritemslist is not null)
                                {
                                    switch (viewModel.CopyMode)
                                    {
                                        case "Copy":
                                            {
                                                // Users are processed one at a time. IsBusy is set
                                                // at the start of each iteration and cleared at its
                                                // end, so it goes off briefly between users.
                                                foreach (var item in selectCollabUseritemslist)
                                                {
                                                    Trace.WriteLine($"CopySelviMex selectedlist={item.UserName} - {item.UserEntity.RowKey}");
                                                    IsBusy = true;
                                                    // The server copy takes the source book's RowKey and
                                                    // the target user's RowKey. On status CopyComplete,
                                                    // Data holds the RowKey of the new book.
                                                    var returnresult = await PELTAVIAAgentManager.CopySelviMex(selected.Entity.RowKey, item.UserEntity.RowKey);
                                                    if (returnresult is not null)
                                                    {
                                                        if (returnresult.Status == "CopyComplete")
                                                        {

                                                            // Copying to oneself adds the new book to the top of
                                                            // Contentltems and selects it. Copying to another
                                                            // user instead sends that user messages and an
                                                            // event.
                                                            if (GlobalParameters.Instance.UserEntity.RowKey == item.UserEntity.RowKey)
                                                            {

                                                                var bookEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(
                                                                    e => e.RowKey == returnresult.Data);

                                                                // When the new book cannot be fetched, the
                                                                // not-copied toast is shown even though the server
                                                                // reported CopyComplete.
                                                                if (bookEntity is not null)
                                                                {

                                                                    var userentity = GlobalParameters.Instance.UserEntity;

                                                                    // The card is built like the one in AddSelviMex,
                                                                    // marked SelviMex because the copy belongs to the
                                                                    // current user.
                                                                    var item2 = new SelviMexCoverViewModel(bookEntity);
                                                                    item2.ViewWidth = GetSelviMexItemWidth();
                                                                    item2.ViewHeight = GetSelviMexItemHeight();
                                                                    item2.SelviMexClass = "SelviMex";

                                                                    item2.Command = SelviMexItemCommand;
                                                                    item2.MenuCommand = SelviMexItemCommand;
                                                                    // 현재 복사된 결과. 
                                                                    item2.Option = "Found";
                                                                    item2.Guid = bookEntity.RowKey;
                                                                    item2.SelviMexGuid = bookEntity.MicroDocumentGuid;
                                                                    item2.TitleText = bookEntity.TitleText;
                                                                    item2.AbstractText = bookEntity.AbstractText;
                                                                    item2.TimeStamp = DateTimeFormat.SimpleEasyFormat(bookEntity.DocumentCreationTimeStamp, DateTimeKind.Local);
                                                                    item2.MicroCode = bookEntity.Ukey;
                                                                    item2.SelviMexKind = bookEntity.MDXKind;
                                                                    item2.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer,
                                                                        bookEntity.CoverImage, "coverimage");
                                                                    item2.UserTImage = await SCUtility.Instance.GetUserTImageSourceByTImage(userentity?.UserPhotoThumbnail);

                                                                    var view = item2;

                                                                    view.User = userentity?.UserName;
                                                                    // The QR string for a copy is built from Ukey, while
                                                                    // AddSelviMex builds its QR string from ObroLixCode.
                                                                    view.MicroQRCode = $"https://www.storybook.example/?mpath=q&qncode={bookEntity.Ukey}";
                                                                    view.Entity = bookEntity;


                                                                    // Only Contentltems receives the card directly, and
                                                                    // UpdateFilteredData is called afterwards.
                                                                    if (Contentltems.Count > 0)
                                                                    {
                                                                        Contentltems.Insert(0, view);
                                                                    }
                                                                    else
                                                                    {
                                                                        Contentltems.Add(view);
                                                                    }


                                                                    UpdateFilteredData();

                                                                    SelectSelviMex(view);

                                                                    SystemMessageHelper.ToastMessage("내 스토리 북 컬렉션에 복사되었습니다.");
                                                                }
                                                                else
                                                                {
                                                                    SystemMessageHelper.ToastMessage("복사되지 않았습니다.");
                                                                }

                                                            }
                                                            else
                                                            {
                                                                // For another user, the copied book is fetched only
                                                                // to read its title for the message text. A missing
                                                                // book shows the not-copied toast and sends nothing.
                                                                var bookEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(
                                                                   e => e.RowKey == returnresult.Data);

                                                                if (bookEntity is not null)
                                                                {
                                                                    var messageownerGuid = $"{item.UserEntity.RowKey}";

                                                                    // Text 만들기
                                                                    var userentity = GlobalParameters.Instance.UserEntity;
                                                                    if (userentity is not null)
                                                                    {
                                                                        string title = $"스토리북 복사 메세지";
                                                                        string text = $"{userentity.UserName}님이 {item.UserName}님에게 스토리북[{bookEntity.TitleText}]을 복사했습니다.";


                                                                        // Two message records are written. A Sent one goes
                                                                        // under the current user's RowKey and a Received one
                                                                        // under the target's Guid, both with the same title
                                                                        // and text and a reference to the new book's RowKey.
                                                                        // They are sent only when a signed-in user is
                                                                        // present.
                                                                        await RensaTix.Helpers.PELTAVIAMessagingHelper.Instance.SendSimpleMessageAsync(
                                                                                      "UserMessage",
                                                                                      "Sent",
                                                                                      "PELTAVIAUser",
                                                                                      userentity.RowKey,
                                                                                      title,
                                                                                      text,
                                                                                      "Text",
                                                                                      "SelviMex",
                                                                                      returnresult.Data);

                                                                        await RensaTix.Helpers.PELTAVIAMessagingHelper.Instance.SendSimpleMessageAsync(
                                                                                      "UserMessage",
                                                                                      "Received",
                                                                                      "PELTAVIAUser",
                                                                                      item.Guid,
                                                                                      title,
                                                                                      text,
                                                                                      "Text",
                                                                                      "SelviMex",
                                                                                      returnresult.Data);
                                                                    }


                                                                    // An ObroLixEvent DataItem with Command
                                                                    // PELTAVIAMessageSend and CommandParam CopySelviMex
                                                                    // is then sent to the target through
                                                                    // PELTAVIAAgentManager. It carries the new book's
                                                                    // key and the From and To user keys.
                                                                    var data = DataItemUtility.NewDataItem("ObroLixEvent");
                                                                    data.Properties.Set("Command", "PELTAVIAMessageSend");
                                                                    data.Properties.Set("CommandParam", "CopySelviMex");
                                                                    data.Properties.Set("Data", returnresult.Data);
                                                                    data.Properties.Set("Kind", "PELTAVIAMessageEvent");
                                                                    data.Properties.Set("To", item.Guid);
                                                                    data.Properties.Set("From", userentity.RowKey);

                                                                    await PELTAVIAAgentManager.SendPELTAVIAMessageTo(item.Guid, data);


                                                                    SystemMessageHelper.ToastMessage($"{item.UserName}님에게 복사되었습니다.");
                                                                }
                                                                else
                                                                {
                                                                    SystemMessageHelper.ToastMessage("복사되지 않았습니다.");
                                                                }
                                                            }

                                                        }
                                                        else
                                                        {
                                                            // A status other than CopyComplete shows the
                                                            // not-copied toast. A null response shows nothing
                                                            // for that user.
                                                            SystemMessageHelper.ToastMessage("복사되지 않았습니다.");
                                                        }
                                                    }


                                                    IsBusy = false;
                                                }

                                                break;
                                            }
                                        case "Link":
                                            {
                                                // Link shares the book by reference. For each user
                                                // without an existing collection entry for this
                                                // book, a new entry keyed by a new GUID and that
                                                // user's RowKey is saved, and then messages and a
                                                // LinkSelviMex event are sent.
                                                foreach (var item in selectCollabUseritemslist)
                                                {
                                                    // 책의 내용을 전부 다 복사하는 것이 아니고, 참조만 복사한다.

                                                    var selectedlist = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixMyCollectionDataEntity>
                                                        (r => r.PartitionKey == item.UserEntity.RowKey && r.ItemGuid == selected.Entity.RowKey);
                                                    // A user who already has an entry for this book gets
                                                    // a toast and is skipped, so repeated sharing never
                                                    // creates a second entry for the same user and book.
                                                    if (selectedlist is not null)
                                                    {
                                                        SystemMessageHelper.ToastMessage("이미 공유된 스토리북입니다.");
                                                        continue;
                                                    }

                                                    Guid uuid = Guid.NewGuid();
                                                    var recipientOfDataEntity = new ObroLixMyCollectionDataEntity(
                                                        uuid.ToString(),
                                                            item.UserEntity.RowKey);
                                                    recipientOfDataEntity.Kind = "SelviMex";
                                                    recipientOfDataEntity.ItemGuid = selected.Entity.RowKey;


                                                    // 발행된 참조 정보를 저장한다.
                                                    var saveResult = await ObroLixServiceManager.Instance.SaveTableDataAsync(recipientOfDataEntity);
                                                    // Messages and the event are sent only when the
                                                    // entry saved. A failed save skips that user without
                                                    // a message.
                                                    if (saveResult)
                                                    {

                                                        var userentity = GlobalParameters.Instance.UserEntity;
                                                        if (userentity is not null)
                                                        {
                                                            string title = $"스토리북 공유 메세지";

                                                            string text = $"{userentity.UserName}님이 {item.UserName}님에게 스토리북[{selected.Entity.TitleText}]을 공유했습니다.";


                                                            await RensaTix.Helpers.PELTAVIAMessagingHelper.Instance.SendSimpleMessageAsync(
                                                                          "UserMessage",
                                                                          "Sent",
                                                                          "PELTAVIAUser",
                                                                          userentity.RowKey,
                                                                          title,
                                                                          text,
                                                                          "Text",
                                                                          "SelviMex",
                                                                          selected.Entity.RowKey);

                                                            await RensaTix.Helpers.PELTAVIAMessagingHelper.Instance.SendSimpleMessageAsync(
                                                                          "UserMessage",
                                                                          "Received",
                                                                          "PELTAVIAUser",
                                                                          item.Guid,
                                                                          title,
                                                                          text,
                                                                          "Text",
                                                                          "SelviMex",
                                                                          selected.Entity.RowKey);
                                                        }

                                                        // The event has the same shape as in the copy flow,
                                                        // but CommandParam is LinkSelviMex and Data is the
                                                        // original book's RowKey.
                                                        var data = DataItemUtility.NewDataItem("ObroLixEvent");
                                                        data.Properties.Set("Command", "PELTAVIAMessageSend");
                                                        data.Properties.Set("CommandParam", "LinkSelviMex");
                                                        data.Properties.Set("Data", selected.Entity.RowKey);
                                                        data.Properties.Set("Kind", "PELTAVIAMessageEvent");
                                                        data.Properties.Set("To", item.Guid);
                                                        data.Properties.Set("From", userentity.RowKey);

                                                        await PELTAVIAAgentManager.SendPELTAVIAMessageTo(item.Guid, data);

                                                        SystemMessageHelper.ToastMessage($"{item.UserName}님에게 공유했습니다.");
                                                    }
                                                }

                                                break;
                                            }
                                    }
                                }

                            }
                        }
                    }
                    break;
                // Adds collaborators to the current book. Each user chosen in the friends popup
                // who is not already in CollabPELTAVIAUserltems gets a membership row with role
                // Editor and status Active, and on success a collaborator card.
                // CurrentSelectedSelviMexViewModel must be set, since its entity's RowKey is part
                // of the key.
                case "AddMyFriends":
                    {


                        var managerviewmodel = new RensaTixObjetFriendsManagerViewModel();
                        var addedUserManager = new RensaTixObjetFriendsManager(managerviewmodel);

                        // The popup is shown with default PopupOptions and the default
                        // cancellation token.
                        var result = await Shell.Current.ShowPopupAsync<bool>(addedUserManager, new PopupOptions(), default);
                        if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
                        {

                            var addedUserlist = managerviewmodel.SelectedCollabPELTAVIAUserltemsList;
                            // A null or empty selection ends the case without action.
                            if ((addedUserlist is not null) && addedUserlist.Count > 0)
                            {
                                var editoruserEntity = GlobalParameters.Instance.UserEntity;
                                // MicroDocument 참조 정보인 SelviMexUser를 추가해 준다.
                                foreach (var item in addedUserlist)
                                {
                                    // Duplicates are detected by Guid against the cards already in
                                    // the panel, not against storage.
                                    if (CollabPELTAVIAUserltems.FirstOrDefault(e => e.Guid == item.Guid) is not null)
                                    {
                                        SystemMessageHelper.ToastMessage($"{item.UserName}님은 이미 추가된 사용자입니다.");
                                        continue;
                                    }


                                    // The membership entity is built from the user's Guid and the
                                    // book's RowKey. EditSelviMex reads such rows with
                                    // PartitionKey equal to the book's RowKey and RowKey equal to
                                    // the user's RowKey, and the user lookup below treats this
                                    // entity's RowKey as a user key.
                                    var bookusermemberentity = new SelviMexUserDataEntity(
                                        item.Guid,
                                        this.CurrentSelectedSelviMexViewModel.Entity.RowKey)
                                    {
                                        UserKind = "PELTAVIAPlatformUser",

                                        Status = "Active",
                                        Role = "Editor",
                                        RootAuthroity = "SelviMexEdit",
                                    };


                                    var memberresult = await ObroLixServiceManager.Instance.SaveSelviMexUserDataEntityAsync(bookusermemberentity);

                                    // When the save fails, no card is added and the loop moves on
                                    // to the next user.
                                    if (memberresult)
                                    {
                                        Trace.WriteLine($"AddPELTAVIAUser : {item.UserName} - {item.UserName}");

                                        // Only the listed columns are fetched, and the user's name
                                        // goes onto the card. The photo is fetched separately by
                                        // the user's RowKey.
                                        var bookusername = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(
                                            e => e.RowKey == bookusermemberentity.RowKey,
                                            new string[] { "RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID" },
                                            null);
                                        if (bookusername is not null)
                                        {

                                            // The card keeps the membership entity both through
                                            // its constructor and through
                                            // CurrentSelviMexUserDataEntity. DeletePELTAVIAUser
                                            // deletes through the latter.
                                            var viewModelitem = new CollabAXIuserViewModel(bookusermemberentity);


                                            viewModelitem.Guid = bookusermemberentity.RowKey;
                                            viewModelitem.Command = CollabUserItemCommand;


                                            viewModelitem.UserName = bookusername.UserName;
                                            viewModelitem.UserImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(bookusername.RowKey);

                                            // RegisterationDate is formatted as local time for the
                                            // card.
                                            viewModelitem.Date = DateTimeFormat.EasyFormat(bookusermemberentity.RegisterationDate, DateTimeKind.Local);


                                            viewModelitem.CurrentSelviMexUserDataEntity = bookusermemberentity;
                                            CollabPELTAVIAUserltems.Add(viewModelitem);

                                        }

                                    }
                                }
                            }
                        }


                    }
                    break;
                // Deletes the first selected collaborator after confirmation by deleting its
                // membership entity. The card is removed only when the delete succeeds.
                case "DeletePELTAVIAUser":
                    {
                        // 사용자 목록에서 선택한 항목을 하나 찾아서 처리한다.
                        var selectCollabUseritem = CollabPELTAVIAUserltems.Where(s => s.IsSelected).FirstOrDefault();
                        if (selectCollabUseritem is not null)
                        {
                            bool deleteConfirmed = await Shell.Current.DisplayAlertAsync($"알림", $"{selectCollabUseritem.UserName} 사용자를 삭제하시겠습니까?", "예", "아니오");
                            if (deleteConfirmed)
                            {


                                var resultfordelete = await ObroLixServiceManager.Instance.DeleteSelviMexUserDataEntityAsync(
                                  selectCollabUseritem.CurrentSelviMexUserDataEntity);
                                if (resultfordelete)
                                {
                                    CollabPELTAVIAUserltems.Remove(selectCollabUseritem);
                                    Trace.WriteLine($"DeletePELTAVIAUser : {selectCollabUseritem.UserName} - {selectCollabUseritem.UserName}");



                                }
                            }
                        }
                    }
                    break;
                // Opens the system share sheet for the selected book. The link carries the book's
                // RowKey when it has no index code, or the code when it has one, plus the current
                // culture name from _resourceManager, such as ko-KR. Own and peer books are
                // handled the same way, and other classes share nothing.
                case "ShareSelviMex":
                    {
                        IsSheeSelviMexMenuVisible = false;

                        try
                        {
                            // select를 이용한 처리
                            var selected = Contentltems.Where(x => x.IsSelected).FirstOrDefault();

                            if (selected is not null)
                            {
                                switch (selected.SelviMexClass)
                                {
                                    case "SelviMex":
                                        {
                                            // A null or empty ObroLixCode selects the link form
                                            // that uses the RowKey.
                                            if (string.IsNullOrEmpty(selected.Entity.ObroLixCode))
                                            {

                                                await Share.Default.RequestAsync(new ShareTextRequest
                                                {

                                                    Uri = $"http://www.storybook.example/book?guid={selected.Entity.RowKey}&locale={_resourceManager.CurrentCulture.Name}",
                                                    Title = $"스토리북 공유하기"
                                                });

                                            }
                                            else
                                            {


                                                await Share.Default.RequestAsync(new ShareTextRequest
                                                {

                                                    Uri = $"http://www.storybook.example/book?selvimexcode={selected.Entity.ObroLixCode}&locale={_resourceManager.CurrentCulture.Name}",
                                                    Title = $"스토리북 공유하기"
                                                });

                                            }
                                            break;
                                        }
                                    case "PeerSelviMex":
                                        {
                                            if (string.IsNullOrEmpty(selected.Entity.ObroLixCode))
                                            {

                                                await Share.Default.RequestAsync(new ShareTextRequest
                                                {

                                                    Uri = $"http://www.storybook.example/book?guid={selected.Entity.RowKey}&locale={_resourceManager.CurrentCulture.Name}",
                                                    Title = $"스토리북 공유하기"
                                                });
                                            }
                                            else
                                            {

                                                await Share.Default.RequestAsync(new ShareTextRequest
                                                {

                                                    Uri = $"http://www.storybook.example/book?selvimexcode={selected.Entity.ObroLixCode}&locale={_resourceManager.CurrentCulture.Name}",
                                                    Title = $"스토리북 공유하기"
                                                });

                                            }
                                            break;
                                        }
                                    default:
                                        {

                                            break;
                                        }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Exceptions from the share request are only traced.
                            Trace.WriteLine($"{this.GetType().Name}= {ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
                        }
                    }
                    break;
                // Adds a book found through the search popup to the collection. It works like
                // QueryObjetIndex, but without the access-level check and with the duplicate check
                // done by RowKey.
                case "Search":
                    {
                        var searchViewModel = new ObroLixSearchManagerViewModel("SelviMex");
                        var searchPopup = new ObroLixSearchManagerPopup(searchViewModel);
                        var result = await Shell.Current.ShowPopupAsync<bool>(searchPopup);
                        if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
                        {
                            // The chosen result's SelviMexEntity is the book to add. A null entity
                            // ends the case silently.
                            var entity = searchViewModel.CurrentObroLixSearchResultItemViewModel.SelviMexEntity;
                            if (entity is not null)
                            {
                                if (Contentltems.FirstOrDefault(x => x.Entity.RowKey == entity.RowKey) is not null)
                                {
                                    SystemMessageHelper.ToastMessage("이미 스토리북 리스트에 있습니다.");
                                }
                                else
                                {
                                    // The entry uses the same layout as in QueryObjetIndex: a new
                                    // GUID, the current user's RowKey, Kind SelviMex and the
                                    // book's RowKey as ItemGuid.
                                    Guid uuid = Guid.NewGuid();
                                    var item = new ObroLixMyCollectionDataEntity(
                                        uuid.ToString(),
                                        GlobalParameters.Instance.UserEntity.RowKey)
                                    {
                                        Kind = "SelviMex",
                                        ItemGuid = entity.RowKey
                                    };

                                    // The list is reloaded only after a successful save, and a
                                    // failed save shows no message.
                                    var resultForSave = await ObroLixServiceManager.Instance.SaveTableDataAsync(item);
                                    if (resultForSave)
                                    {
                                        await LoadSelviMexList();
                                    }
                                }
                            }
                        }
                    }
                    break;
                case "GoMenu":
                    {
                        IsBookKindSelectionMenuVisible = true;
                    }
                    break;
                case "ExitSelviMex":
                    {
                        // The change notification for IsEnableSelviMex is raised explicitly right
                        // after the value is set to false.
                        IsEnableSelviMex = false;
                        OnPropertyChanged(nameof(IsEnableSelviMex));
                    }
                    break;
            }

            // Every path that reaches the end of the switch writes this trace, including
            // parameters that matched no case. Early returns skip it.
            Trace.WriteLine($"NavigateCommand = {param}");
        }
    }
}

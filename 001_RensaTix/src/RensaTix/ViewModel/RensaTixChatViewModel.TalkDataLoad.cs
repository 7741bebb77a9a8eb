/*
 * Merges the current conversation's chat rows from the cloud table into the locally stored item
 * group, then moves them into the on-screen list. The group's "LastUpdateDate" property decides
 * between a full fetch and an incremental fetch from that time; when a chat user entity is set,
 * the fetch also starts no earlier than the user's registration date. Rows whose Guid is already
 * stored are skipped, then the new sync time is stamped and local storage is saved. Afterwards the
 * preload runs, TalkDataItemViewList is filled or extended unless the conversation changed
 * meanwhile, the view scrolls to the end, and the read position may be saved. Two flags fold calls
 * made during a load into one extra pass at the end.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text.Json;
using System.Timers;
using RensaTix.Helpers;
using RensaTix.Models;
using RensaTix.Views.PELTAVIATalk;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using DravaRen.Data;
using DravaRen.Helpers;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json.Linq;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using YoutubeExplode.Common;
using Task = System.Threading.Tasks.Task;
using LocalStorageController = DravaRen.Helpers.LocalStorageController;

namespace RensaTix.ViewModel;

public partial class RensaTixChatViewModel : ObservableObject, IDisposable
{
    #region Controller Methods.

    /// <summary>
    /// Fetches new rows for the current conversation, stores them locally and shows them, without
    /// overlapping with another run of itself.
    /// </summary>
    private async Task LoadPELTAVIATalkData()
    {

        try
        {
            // Re-entry guard. A call made while a load is running returns at once; the running
            // load then loads once more, so its rows come in.
            if(_isTalkDataLoading)
            {
                _isTalkDataLoadAsked = true;
                return;
            }
            _isTalkDataLoading = true;
            // The flag is cleared only once this load owns the run, so only calls that arrive from
            // here on cause the extra pass.
            _isTalkDataLoadAsked = false;
            
            // With no signed-in user entity nothing is fetched, but the flags at the end are still
            // reset.
            if(GlobalParameters.Instance.UserEntity != null)
            {
                try
                {
                    // The group is taken once here, and the check after the preload compares
                    // against this same instance.
                    var model         = GetTargetObroLixChatDataItemGroup();
                    var lastupdatetimestamp = DateTimeOffset.MinValue;
                    // A missing or empty value means this group has never synced, which selects
                    // the full-fetch branches.
                    var lastupdate    = model.Properties.Get("LastUpdateDate") as string;
                    // The sync time is taken before the fetch, so a row written during the fetch
                    // comes in on the next one (the Guid check drops rows fetched twice).
                    var fetchtime     = DateTimeOffset.UtcNow.ToString("O");
                    // With a chat user entity, history is cut at the user's registration date, so
                    // messages older than that never load.
                    if (_axiuserentity != null)
                    {
                        if (string.IsNullOrEmpty(lastupdate))
                        {
                            //向数据库询问 上次更新时更新的数据
                            var alltable = await ObroLixServiceManager.Instance
                                .GetTableDataAsync<ObroLixChatItemDataEntity>(e =>
                                    e.PartitionKey == _axiobjchatentity.RowKey
                                    && e.RegitserationTimeStamp >= _axiuserentity.RegisterationDate)
                                .ToListAsync();
                            if (alltable != null)
                            {
                                // Rows are sorted by registration time here, so items are appended
                                // to the group in time order whatever order the table returns.
                                alltable = alltable.OrderBy(e => e.RegitserationTimeStamp).ToList();
                                foreach (var item in alltable)
                                {
                                    // The two data columns are joined into one string before
                                    // parsing, so the JSON text is rebuilt from both parts.
                                    var dataitem = JsonDataController.LoadDataFromJSON<DataItem>(item.JsonData + item.JsonExtData);
                                    if (dataitem != null)
                                    {
                                        // The Guid check is a linear scan of the stored items for
                                        // each row, so a row fetched again never becomes a second
                                        // item.
                                        var first = model.Items.Where(e => e.Guid == dataitem.Guid);
                                        if (first != null && first.Any())
                                            continue;

                                        // A row that parses to null is not added, so the
                                        // duplicate check never meets a null item.
                                        model.Items.Add(dataitem);
                                    }
                                }
                                // The sync time is set only when the fetch returned a list, so a
                                // null result leaves the property empty and the next call does a
                                // full fetch again.
                                model.Properties.Set("LastUpdateDate", fetchtime);
                                LocalStorageController.Instance.SaveObroLixDataItem();
                            }
                        }
                        else
                        {
                            // The stored round-trip "O" string is parsed back and clamped to the
                            // registration date. Example: last sync 10:00 and registration 09:00
                            // gives a bound of 10:00; registration 11:00 gives 11:00. The >=
                            // filter fetches rows at the bound again, and the Guid check drops
                            // them.
                            lastupdatetimestamp = DateTimeOffset.Parse(lastupdate).ToUniversalTime();
                            lastupdatetimestamp = lastupdatetimestamp > _axiuserentity.RegisterationDate
                                ? lastupdatetimestamp
                                : _axiuserentity.RegisterationDate;

                            // An empty local group (for example, after storage was cleared)
                            // fetches the whole history since registration, even though a sync
                            // time exists.
                            if (model.Items.Count == 0)
                            {
                                lastupdatetimestamp = _axiuserentity.RegisterationDate;
                            }

                            // Incremental fetch: only rows registered at or after the bound
                            // computed above.
                            var alltable = await ObroLixServiceManager.Instance
                                .GetTableDataAsync<ObroLixChatItemDataEntity>(e =>
                                    e.PartitionKey == _axiobjchatentity.RowKey
                                    && e.RegitserationTimeStamp >= lastupdatetimestamp)
                                .ToListAsync();
                            if (alltable != null)
                            {
                                
                                alltable = alltable.OrderBy(e => e.RegitserationTimeStamp).ToList();
                                foreach (var item in alltable)
                                {
                                    var dataitem = JsonDataController.LoadDataFromJSON<DataItem>(item.JsonData + item.JsonExtData);
                                    if (dataitem != null)
                                    {
                                        var first = model.Items.Where(e => e.Guid == dataitem.Guid);
                                        if (first != null && first.Any())
                                            continue;

                                        model.Items.Add(dataitem);
                                    }
                                }
                            }
                            // Unlike the first-sync branch, the sync time moves forward here even
                            // when the fetch returned null.
                            model.Properties.Set("LastUpdateDate", fetchtime);
                            LocalStorageController.Instance.SaveObroLixDataItem();
                        }
                    }
                    else
                    {
                        // Without a chat user entity there is no registration cut-off, so the
                        // first sync reads the whole partition.
                        if (string.IsNullOrEmpty(lastupdate))
                        {
                            var alltable = await ObroLixServiceManager.Instance
                                .GetTableDataAsync<ObroLixChatItemDataEntity>(e =>
                                    e.PartitionKey == _axiobjchatentity.RowKey)
                                .ToListAsync();
                            if (alltable != null)
                            {
                                alltable = alltable.OrderBy(e => e.RegitserationTimeStamp).ToList();
                                foreach (var item in alltable)
                                {
                                    var dataitem = JsonDataController.LoadDataFromJSON<DataItem>(item.JsonData + item.JsonExtData);
                                    if (dataitem != null)
                                    {
                                        var first = model.Items.Where(e => e.Guid == dataitem.Guid);
                                        if (first != null && first.Any())
                                            continue;

                                        model.Items.Add(dataitem);
                                    }
                                }
                                model.Properties.Set("LastUpdateDate", fetchtime);
                                LocalStorageController.Instance.SaveObroLixDataItem();
                            }
                        }
                        else
                        {
                            // The incremental bound here is the last sync time alone, with no
                            // clamp and no refetch when the group is empty.
                            lastupdatetimestamp = DateTimeOffset.Parse(lastupdate).ToUniversalTime();
                            var alltable = await ObroLixServiceManager.Instance
                                .GetTableDataAsync<ObroLixChatItemDataEntity>(e =>
                                    e.PartitionKey == _axiobjchatentity.RowKey
                                    && e.RegitserationTimeStamp >= lastupdatetimestamp)
                                .ToListAsync();
                            if (alltable != null)
                            {
                                alltable = alltable.OrderBy(e => e.RegitserationTimeStamp).ToList();
                                foreach (var item in alltable)
                                {
                                    var dataitem = JsonDataController.LoadDataFromJSON<DataItem>(item.JsonData + item.JsonExtData);
                                    if (dataitem != null)
                                    {
                                        var first = model.Items.Where(e => e.Guid == dataitem.Guid);
                                        if (first != null && first.Any())
                                            continue;

                                        model.Items.Add(dataitem);
                                    }
                                }
                                model.Properties.Set("LastUpdateDate", fetchtime);
                                LocalStorageController.Instance.SaveObroLixDataItem();
                            }
                        }
                    }

                    // Runs before the view list is built, so the items it prepares are ready when
                    // read. On an empty list it shows the room's texts itself.
                    var wasEmpty = TalkDataItemViewList.Count == 0;
                    // wasEmpty is captured before this call because the preload may fill the list,
                    // and the read-position check below still needs to know that it started empty.
                    await PreLoadPELTAVIATalkData();

                    // The chat switched to another conversation (another objet shown) during the
                    // fetch: its rows are not shown.
                    var switched = model != GetTargetObroLixChatDataItemGroup();
                    // This branch is the first fill of an empty view. When items already show, the
                    // else branch appends only unseen ones.
                    if (TalkDataItemViewList.Count == 0 && !switched)
                    {
                        // The returned sequence is used directly, not awaited.
                        var loaded_dataitems = LoadMorePELTAVIATalkViewItemsAsync(model);
                        // WinUI appends the items in order. Other platforms insert them reversed
                        // at index 0. On the empty list both end in the loaded order.
                        if (DeviceInfo.Current.Platform == DevicePlatform.WinUI)
                        {
                            foreach (var loaded_dataitem in loaded_dataitems)
                                TalkDataItemViewList.Add(loaded_dataitem);
                        }
                        else
                        {
                            //首次更新滚动条到最后
                            foreach (var loaded_dataitem in loaded_dataitems.Reverse())
                                TalkDataItemViewList.Insert(0,loaded_dataitem);
                        }
                        
                        // The scroll is issued only after a yield and a 1500 ms delay, so it runs
                        // after the added items have been handed to the view.
                        await Task.Yield();
                        await Task.Delay(1500);
                        if (DeviceInfo.Current.Platform == DevicePlatform.WinUI)
                            CurrentChatCollectionView?.ScrollTo(TalkDataItemViewList.LastOrDefault(),null,ScrollToPosition.End,true);
                        else
                            CurrentChatCollectionView?.ScrollTo(TalkDataItemViewList.LastOrDefault(),null,ScrollToPosition.End,true);
                    }
                    else if (!switched)
                    {
                        // Set when at least one new item is appended. It gates both the scroll and
                        // the read-position save.
                        var IsChatChanged = false;
                        foreach (var loaded_dataitem in LoadMorePELTAVIATalkViewItemsAsync(model))
                        {
                            try
                            {
                                // Items already shown, matched by Guid, are skipped, so repeated
                                // loads don't duplicate bubbles.
                                if (TalkDataItemViewList.Where(e => e.Guid == loaded_dataitem.Guid).FirstOrDefault() != null)
                                    continue;

                                TalkDataItemViewList.Add(loaded_dataitem);
                                IsChatChanged = true;
                            }
                            catch (Exception e)
                            {
                                
                            }
                        }

                        // The view scrolls only when something was appended, so a pass with
                        // nothing new leaves the scroll position where it is.
                        if (IsChatChanged)
                        {
                            if (DeviceInfo.Current.Platform == DevicePlatform.WinUI)
                            {
                                CurrentChatCollectionView?.ScrollTo(TalkDataItemViewList.LastOrDefault(), null, ScrollToPosition.End,
                                    true);
                            }
                            else
                            {
                                CurrentChatCollectionView?.ScrollTo(TalkDataItemViewList.LastOrDefault(), null, ScrollToPosition.End,
                                    true);
                            }
                        }

                        // Every shown item, old or new, gets the "UpdateTime" refresh on each pass
                        // through this branch.
                        foreach(var item in TalkDataItemViewList)
                            item.UpdateContent("UpdateTime");


                        // Read position is recorded only while a chat page is in front and
                        // something new arrived (or the preload showed the first texts). New
                        // messages on another page stay unread.
                        if ((Shell.Current.CurrentPage is RensaTixObjetMainPage
                             || Shell.Current.CurrentPage is ObroLixChatManagerPage) && (IsChatChanged || wasEmpty))
                        {
                            if (_axiuserentity != null)
                            {
                                // Both access timestamps get the same current UTC time.
                                // LastAccessGuid is the last shown item's Guid, or null when the
                                // list is empty.
                                _axiuserentity.LastAccessTimestamp = DateTimeOffset.UtcNow;
                                _axiuserentity.LastDesktopAccessTimestamp = DateTimeOffset.UtcNow;
                                _axiuserentity.LastAccessGuid = TalkDataItemViewList.LastOrDefault()?.Guid;
                                await ObroLixServiceManager.Instance.SaveObroLixChatUserDataEntityAsync(_axiuserentity);
                            }
                        }
                    }

                    // In guest and mobile access modes, xzg is started on the thread pool without
                    // awaiting, so this method does not wait for it and its exceptions never reach
                    // the catch blocks here.
                    if (_currentRensaTixChatViewMode == RensaTixChatViewMode.AccessGuestChatViewMode
                        || _currentRensaTixChatViewMode == RensaTixChatViewMode.AccessMobileChatViewMode)
                    {
                        Task.Run(xzg);
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed, so the flag reset below still runs.
                    LogHelper.CreateLogWithException(nameof( RensaTix),nameof(LoadPELTAVIATalkData),ex);
                }
            }

        }
        catch (Exception ex)
        {
            LogHelper.CreateLogWithException(nameof( RensaTix),nameof(LoadPELTAVIATalkData),ex);
        }

        // These run after both catch blocks, so a failed load never leaves the guard stuck.
        // _isFirstLoading is cleared after the first pass, whatever its outcome.
        _isTalkDataLoading = false;
        _isFirstLoading = false;
        // Because a bool records the request, any number of calls during this load collapse into
        // exactly one more awaited pass.
        if (_isTalkDataLoadAsked)
            await LoadPELTAVIATalkData();
    }

    #endregion

}

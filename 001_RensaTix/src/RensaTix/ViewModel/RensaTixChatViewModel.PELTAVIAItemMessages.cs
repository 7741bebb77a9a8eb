/*
 * Handles commands that chat item views send to the chat view model, choosing the action from the
 * message's Command and, in some branches, its CommandParam. Actions include removing an item from
 * the talk list, scrolling to the end, and saving finished uploads. Upload saving covers URL,
 * file, image and video items: each updates the matching remote table entity, refreshes the local
 * cache and notifies the peer. Other commands speak an item's text aloud, enqueue like, dislike or
 * love feedback events, and open a link in a modal browser page. All branches share one try/catch
 * that logs failures and swallows them.
 */
using System;
using System.Linq;
using System.Net.WebSockets;
using System.Text.Json;
using Azure.Messaging.WebPubSub.Clients;
using RensaTix.Helpers;
using RensaTix.Views.PELTAVIATalk;
using RensaTix.Views.Common;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DravaRen.Data;
using DravaRen.Helpers;
using Newtonsoft.Json;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel;

public partial class RensaTixChatViewModel : ObservableObject, IDisposable
{
   
    /// <summary>
    /// Being async void, callers cannot await this or observe its exceptions. A failure in any
    /// branch, including the awaited service calls, ends only in the log entry at the bottom.
    /// Branches that need an item view model cast m.Data with as and do nothing when it is not a
    /// PELTAVIATalkViewItemViewModel, except the remove branch, which passes the cast result on
    /// unchecked.
    /// </summary>
    async void OnPELTAVIAItemCommandAsync(RensaTixItemMessage m)
    {
        try
        {
            switch (m.Command)
            {
                case "RemoveRensaTixItem":
                    // If m.Data is not a PELTAVIATalkViewItemViewModel, model is null and null is
                    // what gets handed to Remove.
                    var model = (m.Data as PELTAVIATalkViewItemViewModel);
                    _moduleUserControl.TalkDataItemViewList.Remove(model);
                    break;
                case "UpdateRensaTixItem":
                    var tmpData = m.Data;
                    break;
                case "ScrollToRensaTixItem":
                    // Scrolls to the last item in the talk list, or to null when the list is
                    // empty, and does nothing when no collection view is set.
                    _moduleUserControl.CurrentChatCollectionView?.ScrollTo((_moduleUserControl.TalkDataItemViewList.LastOrDefault()), null, Microsoft.Maui.Controls.ScrollToPosition.End, animate: true);
                    break;
                case "UploadCompleteRensaTixItem":
                    var vm = m.Data as PELTAVIATalkViewItemViewModel;
                    // Uploads are only persisted when both a view model and a signed-in user
                    // entity exist; otherwise the message is ignored.
                    if (vm is not null && GlobalParameters.Instance.UserEntity is not null)
                    {
                        // The URL and video branches act on every upload-complete message. The
                        // file and image branches act only when CommandParam is
                        // TotalUploadComplete.
                        switch (vm.Kind)
                        {
                            case "UrlData":
                                // Looks up the remote chat entity whose RowKey equals the item's
                                // Guid; a null result means there is no remote record, so nothing
                                // is saved or sent.
                                var dateItemChatEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatItemDataEntity>(e=>e.RowKey == vm.Data.Guid);
                                if(dateItemChatEntity is not null)
                                {
                                    // The entity's JsonData is overwritten with the serialized
                                    // item data, so the remote record carries the post-upload
                                    // content.
                                    dateItemChatEntity.JsonData = JsonDataController.GetJSONStringFromData(vm.Data);
                                    // The local cache update and the peer notification happen only
                                    // after the remote save reports success, so a failed save
                                    // leaves local data and peers unchanged.
                                    if(await ObroLixServiceManager.Instance.SaveObroLixChatItemDataEntityAsync(dateItemChatEntity))
                                    {
                                        var tmpDataItem = LocalStorageController.Instance.GetObroLixDataItem();
                                        var itemEntity = tmpDataItem.Items.Where(e => e.Guid == dateItemChatEntity.RowKey);
                                        // When no cached item has this Guid, FirstOrDefault yields
                                        // no match and the index check below skips the
                                        // replacement; the peer is still notified.
                                        var itemIndex = tmpDataItem.Items.IndexOf(itemEntity.FirstOrDefault());
                                        if (itemIndex > -1)
                                        {
                                            // Replaces the cached entry in place with the uploaded
                                            // data and then writes the whole local data item back
                                            // to storage.
                                            tmpDataItem.Items[itemIndex] = vm.Data;
                                            LocalStorageController.Instance.SaveObroLixDataItem();
                                        }
                                        // The URL path notifies the peer without reloading the
                                        // talk data, unlike the file, image and video paths.
                                        _moduleUserControl.SendChatItemEventToPeer(dateItemChatEntity, "SendUrl");
                                    }
                                    dateItemChatEntity = null;

                                }
                                break;
                            case "FileData":
                                // The File, Images and VideoFile branches differ mainly in the
                                // event name sent to the peer. The video branch also differs in
                                // when it acts and in skipping the cache replacement.
                                if (vm.DataExtKind == "File")
                                {
                                    if (m.CommandParam == "TotalUploadComplete")
                                    {
                                        var dateItemChatEntity1 = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatItemDataEntity>(e => e.RowKey == vm.Data.Guid);
                                        if (dateItemChatEntity1 is not null)
                                        {
                                            dateItemChatEntity1.JsonData = JsonDataController.GetJSONStringFromData(vm.Data);
                                            if (await ObroLixServiceManager.Instance.SaveObroLixChatItemDataEntityAsync(dateItemChatEntity1))
                                            {
                                                var tmpDataItem = LocalStorageController.Instance.GetObroLixDataItem();
                                                var itemEntity = tmpDataItem.Items.Where(e => e.Guid == dateItemChatEntity1.RowKey);
                                                var itemIndex = tmpDataItem.Items.IndexOf(itemEntity.FirstOrDefault());
                                                if (itemIndex > -1)
                                                {
                                                    tmpDataItem.Items[itemIndex] = vm.Data;
                                                    LocalStorageController.Instance.SaveObroLixDataItem();
                                                }
                                                // The talk data is reloaded before the peer is told,
                                                // so the local list reflects the saved entity first.
                                                await _moduleUserControl.LoadPELTAVIATalkData();
                                                _moduleUserControl.SendChatItemEventToPeer(dateItemChatEntity1, "File");
                                            }
                                            dateItemChatEntity1 = null;

                                        }

                                    }
                                }
                                else if (vm.DataExtKind == "Images")
                                {
                                    if (m.CommandParam == "TotalUploadComplete")
                                    {
                                        
                                        var dateItemChatEntity1 = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatItemDataEntity>(e => e.RowKey == vm.Data.Guid);
                                        if (dateItemChatEntity1 is not null)
                                        {
                                            dateItemChatEntity1.JsonData = JsonDataController.GetJSONStringFromData(vm.Data);
                                            if (await ObroLixServiceManager.Instance.SaveObroLixChatItemDataEntityAsync(dateItemChatEntity1))
                                            {
                                                var tmpDataItem = LocalStorageController.Instance.GetObroLixDataItem();
                                                var itemEntity = tmpDataItem.Items.Where(e => e.Guid == dateItemChatEntity1.RowKey);
                                                var itemIndex = tmpDataItem.Items.IndexOf(itemEntity.FirstOrDefault());
                                                if (itemIndex > -1)
                                                {
                                                    tmpDataItem.Items[itemIndex] = vm.Data;
                                                    LocalStorageController.Instance.SaveObroLixDataItem();
                                                }
                                                await _moduleUserControl.LoadPELTAVIATalkData();
                                                // Same sequence as the File branch, but the peer
                                                // receives the SendImages event.
                                                _moduleUserControl.SendChatItemEventToPeer(dateItemChatEntity1, "SendImages");
                                            }
                                            dateItemChatEntity1 = null;

                                        }
                                    }
                                }
                                else if (vm.DataExtKind == "VideoFile")
                                {
                                    // Unlike File and Images, video is saved on every
                                    // UploadCompleteRensaTixItem message without checking
                                    // CommandParam, and no local entry is replaced; the current
                                    // local data item is simply written back.
                                    var videoData1 = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatItemDataEntity>(e => e.RowKey == vm.Data.Guid);
                                    if (videoData1 is not null)
                                    {
                                        videoData1.JsonData = JsonDataController.GetJSONStringFromData(vm.Data);
                                        if (await ObroLixServiceManager.Instance.SaveObroLixChatItemDataEntityAsync(videoData1))
                                        {
                                            LocalStorageController.Instance.SaveObroLixDataItem();
                                            await _moduleUserControl.LoadPELTAVIATalkData();
                                            // Peers receive the SendVideo event after the local
                                            // reload.
                                            _moduleUserControl.SendChatItemEventToPeer(videoData1, "SendVideo");
                                        }
                                        videoData1 = null;

                                    }

                                }
                                break;
                        }
                    }

                    break;
                case "RensaTixItemCommand":
                    // Each feedback sub-command is identified by CommandParam, and that same
                    // string is sent as the event's EventCommand value.
                    switch (m.CommandParam)
                    {
                        case "SpeakIt": 
                            var speakModel = m.Data as PELTAVIATalkViewItemViewModel;
                            if (speakModel is not null)
                            {
                                // The speaking flag is raised before synthesis starts, and the
                                // callback passed below lowers it again.
                                _moduleUserControl.IsSpeakingViewActive = true;
                                // Non-alphanumeric Unicode characters in the message are replaced
                                // with spaces before the text is spoken.
                                var text = StringSanitizers.ReplaceNonAlphanumericUnicode(speakModel.ChatMessageText," ");
                                // Any speech already playing is stopped first, so a new request
                                // does not overlap an earlier one.
                                await RensaTix.Helpers.TTSHelper.Instance.StopSpeaking();
                              await  RensaTix.Helpers.TTSHelper.Instance.SynthesisToSpeakerFromCSAsync(text, action:()=>_moduleUserControl.IsSpeakingViewActive = false);
                                text = null;
                            }
                            break;
                        case "LikeIt":
                            var likedModel = m.Data as PELTAVIATalkViewItemViewModel;
                            if (likedModel is not null)
                            {
                                // Builds a feedback event keyed by the item's Guid, with empty
                                // item and property collections ready for the command entry.
                                var itemEvent = new DataItem { Guid = likedModel.Guid, Name = "RensaTixEvent", Items = new(), Properties = new() };
                                itemEvent.Properties.Set("EventCommand", m.CommandParam);
                              // The event is serialized to JSON and enqueued on the axiagent
                              // queue. The toast below is shown only after the enqueue completes
                              // without throwing.
                              await  PELTAVIAQueueServiceManager.Instance.EnqueueAsync("axiagent", JsonDataController.GetJSONStringFromData(itemEvent));
                              SystemMessageHelper.ToastMessage("감사합니다! ", ToastDuration.Short,textSize: 14);
                                
                            }
                            break;
                        case "DislikeIt":
                            var dislikedModel = m.Data as PELTAVIATalkViewItemViewModel;
                            if (dislikedModel is not null)
                            {
                                // Identical to LikeIt except for the toast text; the event carries
                                // DislikeIt as its command.
                                var itemEvent = new DataItem { Guid = dislikedModel.Guid, Name = "RensaTixEvent", Items = new(), Properties = new() };
                                itemEvent.Properties.Set("EventCommand", m.CommandParam);
                                await PELTAVIAQueueServiceManager.Instance.EnqueueAsync("axiagent", JsonDataController.GetJSONStringFromData(itemEvent));
                                SystemMessageHelper.ToastMessage("넵 알겠습니다.!", ToastDuration.Short, textSize: 14);

                            }
                            break;
                        case "LoveIt":
                            var lovedModel = m.Data as PELTAVIATalkViewItemViewModel;
                            if (lovedModel is not null)
                            {
                                // Identical to LikeIt except for the toast text; the event carries
                                // LoveIt as its command.
                                var itemEvent = new DataItem { Guid = lovedModel.Guid, Name = "RensaTixEvent", Items = new(), Properties = new() };
                                itemEvent.Properties.Set("EventCommand", m.CommandParam);
                                await PELTAVIAQueueServiceManager.Instance.EnqueueAsync("axiagent", JsonDataController.GetJSONStringFromData(itemEvent));
                                SystemMessageHelper.ToastMessage("감사합니다! 사랑받는 챗엑시가 되도록 노력하겠습니다!", ToastDuration.Short, textSize: 14);

                            }
                            break;

                    }
                    break;

                case "UrlLink":
                    // For links, CommandParam holds the URL itself; a null or empty value opens
                    // nothing.
                    var urlStr = m.CommandParam;
                    if (!string.IsNullOrEmpty(urlStr))
                    {
                        // The browser page is a shared instance, so SetParam reconfigures the same
                        // page each time before it is shown.
                        var webBrowser = RensaTix.Views.Common.WebBrowserViewPage.Instance;
                        webBrowser.SetParam(urlStr, null);
                        // The page is wrapped in a new NavigationPage and pushed modally without
                        // animation on the current Shell.
                        await Shell.Current.Navigation.PushModalAsync(new NavigationPage(webBrowser), false);
                    }
                    break;
            }

        }
        catch (Exception exception)
        {
            // Any exception from the branches above is logged under the RensaTix source and not
            // rethrown, so the caller never sees it.
            LogHelper.CreateLogWithException("Error", "RensaTix", exception);
        }
    }



}

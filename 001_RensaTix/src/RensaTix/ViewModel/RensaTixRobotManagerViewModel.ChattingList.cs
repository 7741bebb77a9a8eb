using RensaTix.Helpers;
using CommunityToolkit.Mvvm.ComponentModel;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using System.Diagnostics;

namespace RensaTix.ViewModel;

/// <summary>
/// 챗엑시 권한있는 사용자의 로컬 시프트 업무별 단말기를 관리
/// </summary>
public partial class RensaTixRobotManagerViewModel : ObservableObject
{
    /// <summary>
    /// LoadChattingItemList는 사용자가 참여한 모든 쳇팅에 대해 로딩하여 준다.
    /// 
    /// 1. 사용자가 참여한 ObroLixChatUserTable에서 쳇팅에 참여한 ObroLix 목록을 가져옴.
    /// 2. 사용자가 참가한 ObroLix 목록 전체를 로드하여 ChattingItemViewModelList에 채운다.
    /// 3. 사용자의 참가날짜를 cache하여 화면에 표시한다.
    /// </summary>
    public async Task LoadChattingItemList()
    {
        // 1. 사용자가 참여한 모든 쳇팅에 대해 로딩하여 준다.
        var signedInUser = GlobalParameters.Instance.UserEntity;
        try
        {
            // Re-entry guard: a call made while a load is still running (one begun for the user signed
            // in before a log out too) shows the signed-in user's card and unread count, and returns.
            // The flag is only cleared after the try/catch, so it is reset even when the load throws.
            if (_isLoading)
            {
                await Update();
                await LoadPELTAVIAMessageCount();
                return;
            }
            _isLoading = true;

            // The busy indicator is raised only on the first load; later refreshes update the list
            // in place without blocking the screen.
            if (_isfirstloading)
            {
                IsBusy = true;
            }

            // With no signed-in user entity nothing is loaded, the list keeps its current items,
            // and the flags below are still reset.
            if (signedInUser != null)
            {
                DropRoomsListedForAnother(ChattingItemViewModelList, ref _listedFor);
                // ChattingManagerViewModel 를 로딩
                await Update();
                await LoadPELTAVIAMessageCount();

                // 사전 로딩 정보를 반영한다.
                await PreLoadingData();

                // The user's membership rows are partitioned by the user's RowKey, so this returns
                // one row per chat the user has joined. An empty result leaves the loop with
                // nothing to do.
                var began = LeftRooms.Count;
                var llusernentitylist = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatUserDataEntity>((e) =>
                        e.PartitionKey == signedInUser.RowKey).ToListAsync();
                List<ObroLixChatDataEntity> aviablelist = [];
                // Sorting by last access, newest first, sets the order in which rooms are visited.
                // Rooms of kind ObroLix, SelviMexEdit and SelviMex are appended, so
                // they keep this order; RensaTix rooms and the user's own objet are inserted
                // at index 0 instead.
                llusernentitylist = llusernentitylist.OrderByDescending(e => e.LastAccessTimestamp).ToList();

                foreach (var item in llusernentitylist)
                {
                    // The membership row's RowKey is the chat's RowKey. A chat row that no longer
                    // exists, or a room left since the memberships were read, is skipped, so its room never appears.
                    var obrolixchatentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatDataEntity>((e) => e.RowKey == item.RowKey);
                    if (obrolixchatentity == null || LeftSince(obrolixchatentity.RowKey, began))
                        continue;

                    // 사용 가능한 목록에 추가
                    aviablelist.Add(obrolixchatentity);

                    // Only these columns are requested for the owner lookup below, which keeps
                    // each per-row query small. Any other owner field read later will be unset.
                    var objectArray = new string[] { nameof(PELTAVIAPlatformUserSignInItemEntity.RowKey), nameof(PELTAVIAPlatformUserSignInItemEntity.PartitionKey),
                        nameof(PELTAVIAPlatformUserSignInItemEntity.UserName), nameof(PELTAVIAPlatformUserSignInItemEntity.UserPhotoThumbnail),
                        nameof(PELTAVIAPlatformUserSignInItemEntity.UserID), nameof(PELTAVIAPlatformUserSignInItemEntity.ObroLixCode) };

                    // The owner is looked up by the chat's creator guid. It may be null, and every
                    // later use goes through "?.", so an item with a missing owner still gets
                    // built, just without a name or photo.
                    var UserEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(
                        (e) => e.RowKey == obrolixchatentity.ObjetCreatorGuid, objectArray);

                    // A room that is already in the list is refreshed in place instead of being
                    // rebuilt. This keeps repeated calls from adding duplicates and keeps the
                    // existing view model instances alive.
                    var found = ChattingItemViewModelList.FirstOrDefault(e => e.CurrentObroLixChatDataEntity.RowKey == obrolixchatentity.RowKey);
                    if (found != null)
                    {
                        // The existing item is updated with the latest chat group and
                        // last-access time, and its owner's name is worked out for the signed-in
                        // user (the list may have been filled for a user signed in before). Its
                        // title and cover from the earlier load are left unchanged.
                        found.Update(GetObroLixChatDataItemGroup(GetKindRowKey(found)), item.LastAccessTimestamp);
                        found.UserName = signedInUser.RowKey == found.UserEntity?.RowKey ? "나" : found.UserEntity?.UserName;

                        // Thumbnails are downloaded fire-and-forget on the thread pool, so the
                        // loop never waits on them. Failures are only traced, because nothing
                        // observes the discarded task.
                        _ = Task.Run(async () =>
                        {
                            try
                            {
                                await found.CurrentObroLixDataEntity?.DownloadContainerThumbnailImageFiles();
                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                            }
                        });
                        // The kind-specific construction below applies only to rooms not yet in
                        // the list.
                        continue;
                    }


                    // The membership's ObjetKind selects both the entity table and the text shown.
                    // A kind not listed here adds nothing to the list.
                    switch (obrolixchatentity.ObjetKind)
                    {
                        // In all the cases, the chat row's PartitionKey is the RowKey of the objet
                        // or book the chat belongs to.
                        case "RensaTix":
                            // 오브제 Client Entity 설정하기.
                            var obrolixentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>((e) =>
                                        e.RowKey == obrolixchatentity.PartitionKey);

                            if (obrolixentity != null)
                            {
                                // For this kind, "mine" is decided by comparing the chat owner
                                // with the signed-in user. For ObroLix the current objet in
                                // GlobalParameters decides it instead.
                                var ChattingItemViewModel = new ChattingItemViewModel(obrolixentity);
                                ChattingItemViewModel.Kind = obrolixchatentity.ObjetKind;
                                ChattingItemViewModel.Command = ChattingItemCommandCommand;
                                ChattingItemViewModel.TitleText = obrolixentity.Title;
                                ChattingItemViewModel.DescriptionText = obrolixentity.Description;
                                ChattingItemViewModel.KindText =
                                    (UserEntity?.RowKey == signedInUser.RowKey) ? "나의 쳇엑시 오브제" : "쳇엑시 오브제";
                                ChattingItemViewModel.EntityKind = obrolixchatentity.ObjetKind;
                                ChattingItemViewModel.Date =
                                    DateTimeFormat.SimpleEasyFormat(item.RegisterationDate, DateTimeKind.Local);
                                ChattingItemViewModel.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer,
                                    obrolixentity.CoverImage, "coverimage", "RensaTixCoverImage", false);
                                ChattingItemViewModel.UserName = signedInUser.RowKey == UserEntity?.RowKey ? "나" : UserEntity?.UserName;
                                ChattingItemViewModel.UserImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(UserEntity?.RowKey);

                                ChattingItemViewModel.Guid = obrolixentity.RowKey;
                                ChattingItemViewModel.CurrentObroLixDataEntity = obrolixentity;
                                ChattingItemViewModel.CurrentObroLixChatDataEntity = obrolixchatentity;
                                ChattingItemViewModel.UserEntity = UserEntity;

                                // Every RensaTix item goes to the top. Inserting at 0 reverses
                                // their relative order, so the most recently accessed ends up
                                // lowest among them.
                                if (ChattingItemViewModelList.Count > 0)
                                {
                                    ChattingItemViewModelList.Insert(0, ChattingItemViewModel);
                                }
                                else
                                {
                                    ChattingItemViewModelList.Add(ChattingItemViewModel);
                                }

                                // The chat group is looked up by the objet's RowKey. The book-edit
                                // case further down uses RowKey + ".Edit" instead, so edit and
                                // read chats of the same book stay separate.
                                ChattingItemViewModel.Update(GetObroLixChatDataItemGroup(ChattingItemViewModel.CurrentObroLixDataEntity?.RowKey),
                                    item.LastAccessTimestamp);

                                _ = Task.Run(async () =>
                                {
                                    try
                                    {
                                        await ChattingItemViewModel.CurrentObroLixDataEntity?.DownloadContainerThumbnailImageFiles();
                                    }
                                    catch (Exception ex)
                                    {
                                        Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                                    }
                                });
                            }
                            break;
                        case "ObroLix":
                            // 오브제 Client Entity 설정하기.
                            var obrolixentity2 = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>((e) =>
                                       e.RowKey == obrolixchatentity.PartitionKey);

                            if (obrolixentity2 != null)
                            {
                                var ChattingItemViewModel = new ChattingItemViewModel(obrolixentity2);
                                ChattingItemViewModel.Kind = obrolixchatentity.ObjetKind;
                                ChattingItemViewModel.Command = ChattingItemCommandCommand;
                                ChattingItemViewModel.TitleText = obrolixentity2.Title;
                                ChattingItemViewModel.DescriptionText = obrolixentity2.Description;
                                ChattingItemViewModel.KindText = "오브제";
                                ChattingItemViewModel.EntityKind = obrolixchatentity.ObjetKind;
                                ChattingItemViewModel.Date = DateTimeFormat.SimpleEasyFormat(item.RegisterationDate, DateTimeKind.Local);
                                ChattingItemViewModel.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer,
                                        obrolixentity2.CoverImage, "coverimage", "ObroLixCoverImage", false);

                                ChattingItemViewModel.UserName = signedInUser.RowKey == UserEntity?.RowKey ? "나" : UserEntity?.UserName;
                                ChattingItemViewModel.UserImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(UserEntity?.RowKey);

                                ChattingItemViewModel.Guid = obrolixentity2.RowKey;
                                ChattingItemViewModel.CurrentObroLixDataEntity = obrolixentity2;
                                ChattingItemViewModel.CurrentObroLixChatDataEntity = obrolixchatentity;
                                ChattingItemViewModel.UserEntity = UserEntity;

                                // This can overwrite the KindText set above when the item is the
                                // user's own current objet. The CObjet branch further down sets it
                                // again.
                                if (GlobalParameters.Instance.ObroLixEntity?.RowKey == obrolixentity2.RowKey)
                                {
                                    ChattingItemViewModel.KindText = "나의 챗엑시 오브제";
                                }

                                // 채팅중 나의 오브제가 있는 경우, 해당 오브제를 인덱스 0번째에 넣어서 처리.
                                if (obrolixentity2.RowKey == GlobalParameters.Instance.ObroLixEntity?.RowKey)
                                {
                                    if (ChattingItemViewModelList.Count > 0)
                                    {
                                        ChattingItemViewModelList.Insert(0, ChattingItemViewModel);
                                    }
                                    else
                                    {
                                        ChattingItemViewModelList.Add(ChattingItemViewModel);
                                    }
                                }
                                else
                                {
                                    ChattingItemViewModelList.Add(ChattingItemViewModel);
                                }

                                ChattingItemViewModel.Update(GetObroLixChatDataItemGroup(ChattingItemViewModel.CurrentObroLixDataEntity?.RowKey), item.LastAccessTimestamp);

                                // 오브제 종류 texttview text 갱신
                                if (obrolixentity2.Kind == "CObjet")
                                {
                                    if (obrolixentity2.PartitionKey == "PELTAVIASignageRobot")
                                    {
                                        ChattingItemViewModel.KindText = "로봇 오브제";
                                        _ = Task.Run(async () =>
                                         {
                                             try
                                             {
                                                 await ChattingItemViewModel.CurrentObroLixDataEntity?.DownloadContainerThumbnailImageFiles();
                                             }
                                             catch (Exception ex)
                                             {
                                                 Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                                             }
                                         }); ;
                                    }
                                    else
                                    {
                                        ChattingItemViewModel.KindText = "로봇 오브제";
                                        _ = Task.Run(async () =>
                                        {
                                            try
                                            {
                                                await ChattingItemViewModel.CurrentObroLixDataEntity?.DownloadContainerThumbnailImageFiles();
                                            }
                                            catch (Exception ex)
                                            {
                                                Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                                            }
                                        }); ;
                                    }
                                }
                                else
                                {
                                    _ = Task.Run(async () =>
                                    {
                                        try
                                        {
                                            await ChattingItemViewModel.CurrentObroLixDataEntity?.DownloadContainerThumbnailImageFiles();
                                        }
                                        catch (Exception ex)
                                        {
                                            Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                                        }
                                    }); ;
                                }
                            }

                            break;
                        case "SelviMexEdit":
                            // 사이렌북 Client Entity 설정하기.
                            var storyKey = obrolixchatentity.PartitionKey.EndsWith(".Edit") ? obrolixchatentity.PartitionKey[..^5] : obrolixchatentity.PartitionKey;
                            var selvimexentity3 = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>((e) =>
                                                   e.RowKey == storyKey);

                            if (selvimexentity3 != null)
                            {
                                var ChattingItemViewModel = new ChattingItemViewModel(selvimexentity3);
                                ChattingItemViewModel.Kind = obrolixchatentity.ObjetKind;
                                ChattingItemViewModel.Command = ChattingItemCommandCommand;
                                ChattingItemViewModel.TitleText = selvimexentity3.TitleText;
                                ChattingItemViewModel.DescriptionText = selvimexentity3.AbstractText;
                                ChattingItemViewModel.KindText = "스토리북 편집";
                                ChattingItemViewModel.EntityKind = obrolixchatentity.ObjetKind;
                                ChattingItemViewModel.Date = DateTimeFormat.SimpleEasyFormat(item.RegisterationDate, DateTimeKind.Local);
                                ChattingItemViewModel.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer,
                                        selvimexentity3.CoverImage, "coverimage", null, false);

                                ChattingItemViewModel.UserName = signedInUser.RowKey == UserEntity?.RowKey ? "나" : UserEntity?.UserName;
                                ChattingItemViewModel.UserImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(UserEntity?.RowKey);

                                ChattingItemViewModel.Guid = selvimexentity3.RowKey;
                                ChattingItemViewModel.CurrentSelviMexDataEntity = selvimexentity3;
                                ChattingItemViewModel.CurrentObroLixChatDataEntity = obrolixchatentity;
                                ChattingItemViewModel.UserEntity = UserEntity;

                                ChattingItemViewModelList.Add(ChattingItemViewModel);

                                // The ".Edit" suffix keys the edit chat group apart from the plain
                                // book chat group fetched in the SelviMex case.
                                ChattingItemViewModel.Update(GetObroLixChatDataItemGroup(ChattingItemViewModel.CurrentSelviMexDataEntity?.RowKey + ".Edit"),
                                    item.LastAccessTimestamp);

                                _ = Task.Run(async () =>
                                {
                                    try
                                    {
                                        await ChattingItemViewModel.CurrentSelviMexDataEntity?.DownloadContainerThumbnailImageFiles();
                                    }
                                    catch (Exception ex)
                                    {
                                        Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                                    }
                                });
                            }
                            break;
                        case "SelviMex":
                            // 사이렌북 Client Entity 설정하기.
                            var selvimexentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>((e) =>
                                       e.RowKey == obrolixchatentity.PartitionKey);

                            if (selvimexentity != null)
                            {
                                var ChattingItemViewModel = new ChattingItemViewModel(selvimexentity);
                                ChattingItemViewModel.Kind = obrolixchatentity.ObjetKind;
                                ChattingItemViewModel.Command = ChattingItemCommandCommand;
                                ChattingItemViewModel.TitleText = selvimexentity.TitleText;
                                ChattingItemViewModel.DescriptionText = selvimexentity.AbstractText;
                                ChattingItemViewModel.KindText = "스토리북";
                                ChattingItemViewModel.EntityKind = obrolixchatentity.ObjetKind;
                                ChattingItemViewModel.Date = DateTimeFormat.SimpleEasyFormat(item.RegisterationDate, DateTimeKind.Local);
                                ChattingItemViewModel.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer,
                                        selvimexentity.CoverImage, "coverimage", null, false);

                                ChattingItemViewModel.UserName = signedInUser.RowKey == UserEntity?.RowKey ? "나" : UserEntity?.UserName;
                                ChattingItemViewModel.UserImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(UserEntity?.RowKey);

                                ChattingItemViewModel.Guid = selvimexentity.RowKey;
                                ChattingItemViewModel.CurrentSelviMexDataEntity = selvimexentity;
                                ChattingItemViewModel.CurrentObroLixChatDataEntity = obrolixchatentity;
                                ChattingItemViewModel.UserEntity = UserEntity;

                                ChattingItemViewModelList.Add(ChattingItemViewModel);

                                ChattingItemViewModel.Update(GetObroLixChatDataItemGroup(ChattingItemViewModel.CurrentSelviMexDataEntity?.RowKey), item.LastAccessTimestamp);

                                _ = Task.Run(async () =>
                                {
                                    try
                                    {
                                        await ChattingItemViewModel.CurrentSelviMexDataEntity?.DownloadContainerThumbnailImageFiles();
                                    }
                                    catch (Exception ex)
                                    {
                                        Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                                    }
                                });
                            }
                            break;
                    }

                    // Once its user is no longer signed in (another user signed in during its awaits) the load lists no more:
                    // the row just made for that user goes at once with the rest of that user's.
                    if (signedInUser.RowKey != GlobalParameters.Instance.UserEntity?.RowKey)
                    {
                        ChattingItemViewModelList.Clear();
                        break;
                    }
                }

                // 이전 오브제를 다시 리스트 화면에서 갱신 (rooms the signed-in user is not a member of go too, and rooms left since the read)
                var llitemList = ChattingItemViewModelList.Where((e) => e.Kind == "RensaTix"
                    || !aviablelist.Any(c => c.RowKey == e.CurrentObroLixChatDataEntity?.RowKey)
                    || LeftSince(e.CurrentObroLixChatDataEntity?.RowKey, began)).ToList();
                foreach (var item in llitemList)
                {
                    item.Dispose();
                    ChattingItemViewModelList.Remove(item);
                }

                // ChattingManagerViewModel 의 마지막 쳇팅 정보를 반영 (the listed rows' routes, before the preload's queries)
                await UpdateChattingRoomShellItem();

                // The preload above ran before the rows were built (on a fresh phone the list was
                // empty): the listed rooms' groups are filled now and each row shows its group.
                await PreLoadingData();
                foreach (var row in ChattingItemViewModelList)
                    row.Update(GetObroLixChatDataItemGroup(GetKindRowKey(row)), llusernentitylist.First(e => e.RowKey == row.CurrentObroLixChatDataEntity.RowKey).LastAccessTimestamp);

                // ChattingManagerViewModel 의 마지막 쳇팅 정보를 다시 저장한다.
                await SavePreLoadingData();
            }

        }
        catch (Exception ex)
        {
            // Any failure stops the load partway, so the list may be only partly updated. The
            // error is traced and logged, and the flags below are still reset.
            Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
            LogHelper.CreateLogWithException("ChattingManagerViewModel", "LoadChattingItemList", ex);
        }

        _isLoading = false;
        // From this point on, later calls no longer show the busy indicator, even if this first
        // attempt failed.
        _isfirstloading = false;
        IsBusy = false;
        // A load that went on after a log out and the next sign-in stopped listing the user it began for (that
        // user's own call returned at the guard): it runs again for the user signed in now.
        if (signedInUser?.RowKey != GlobalParameters.Instance.UserEntity?.RowKey)
            await LoadChattingItemList();
    }
}

/*
 * Reconciles the observable ObroLixItems card collection with the item rows stored under the
 * current ObroLix entity in table storage. LoadObroLixItems reads those rows newest first and
 * marks every card as not mine. For each row it then either refreshes the cards already showing
 * it, or fetches the referenced ObroLix or SelviMex entity and its owner's sign-in record to build
 * a new card. Inactive rows are hidden unless the signed-in user owns the referenced entity. After
 * the pass it awaits LoadFollowingObroLixItems and drops cards whose Option is "none mark". The
 * _isLoading flag keeps calls from overlapping, and errors are logged rather than rethrown.
 */
using RensaTix.Helpers;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Syncfusion.Maui.Data;
using Syncfusion.Maui.DataSource.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;


namespace RensaTix.ViewModel
{
    public partial class ObroLixManagerViewPanelViewModel : ObservableObject, IDisposable
    {
        /// <summary>
        /// Loads and merges the item cards of _currentObroLixDataEntity into ObroLixItems. It needs
        /// a signed-in user, and it returns without doing anything while an earlier call is still
        /// running.
        /// </summary>
        public async Task LoadObroLixItems()
        {
            // Without a user entity there is no RowKey for the owner checks below, so nothing is
            // loaded and the collection is left as it is.
            if (GlobalParameters.Instance.UserEntity == null)
            {
                return;
            }
            // A call made while another is in progress returns at once; it is not queued. The flag
            // is set before the first await, so a call that starts during any await below still
            // sees it.
            if (_isLoading != false)
            {
                return;
            }
            // From here on, the finally block clears the flag whether the load finishes, fails, or
            // leaves early through the pattern test below.
            _isLoading = true;
            try
            {
                // Item rows are partitioned by the RowKey of the current ObroLix entity. The type
                // pattern also fails when the awaited result is null, and in that case the whole
                // merge, including the follow-up load and the sweep, is skipped.
                if (await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixItemDataEntity>(e => e.PartitionKey == _currentObroLixDataEntity.RowKey).ToListAsync() is List<ObroLixItemDataEntity> itemEntities)
                {
                    // Newest rows come first, so new cards are appended to ObroLixItems in
                    // descending Timestamp order.
                    itemEntities = itemEntities.OrderByDescending(x => x.Timestamp).ToList();
                    // Every card starts as not mine, and only cards whose Guid matches a row below
                    // are set back to true. A card with no row in this partition therefore ends
                    // the pass with isMine false.
                    ObroLixItems.ForEach(x => x.isMine = false);
                    {
                        {

                            foreach (var item in itemEntities)
                            {
                                // This is a deferred query over ObroLixItems. It is evaluated
                                // again on each use, so every later enumeration sees the cards as
                                // they are at that moment, including any removals.
                                var localitemEntities = ObroLixItems.Where(x => x.Guid == item.SelviMexGuid);
                                // A match means the row already has a card on screen, so that card
                                // is updated in place and no new one is built. The continue at the
                                // end of this block skips the creation switch.
                                if (localitemEntities.Any())
                                {
                                    // One row can match several cards if they share a Guid, and
                                    // every one of them is flagged.
                                    localitemEntities.ForEach(x => x.isMine = true);
                                    switch (item.Kind)
                                    {
                                        case "ObroLix":
                                            {
                                                // Only key columns are fetched here, because the
                                                // owner check needs just PartitionKey. The full
                                                // entity is read later, and only when an untracked
                                                // card has to be filled.
                                                ObroLixDataEntity? obrolixentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == item.SelviMexGuid, ["RowKey", "PartitionKey", "Timestamp"]);
                                                // For an inactive row, each matching card is removed
                                                // unless the signed-in user's RowKey equals the
                                                // entity's PartitionKey. If the lookup returned
                                                // null, the comparison is against null and the cards
                                                // are removed. In every case the break leaves the
                                                // switch here, so an owner's kept card skips the
                                                // refresh below and keeps its earlier IsActive
                                                // value.
                                                if (item.ActiveStatus != "Active")
                                                {
                                                    try
                                                    {
                                                        // ToList takes a snapshot first, because the
                                                        // deferred query reads ObroLixItems while this loop
                                                        // removes from it.
                                                        foreach (ObroLixCoverViewModel itemEntity in localitemEntities.ToList())
                                                        {
                                                            if (GlobalParameters.Instance.UserEntity?.RowKey != obrolixentity?.PartitionKey)
                                                            {
                                                                ObroLixItems.Remove(itemEntity);
                                                            }
                                                        }
                                                        break;
                                                    }
                                                    catch (Exception)
                                                    {
                                                        break;
                                                    }
                                                }
                                                // Cards that are not tracked get a full refresh from
                                                // storage. Tracked cards only have their active
                                                // state updated, in the else branch.
                                                var track = localitemEntities.Where((e) => !e.IsTracked());
                                                if (track != null && track.Any())
                                                {
                                                    // This is a second read of the same row, this time
                                                    // with all columns, because the first read carried
                                                    // only keys. If the row is gone, the matching cards
                                                    // are left unchanged.
                                                    obrolixentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == item.SelviMexGuid);
                                                    if (obrolixentity == null)
                                                    {
                                                        break;
                                                    }
                                                    foreach (var trackedObroLix in track)
                                                    {
                                                        trackedObroLix.ViewWidth = GetSelviMexItemWidth();
                                                        trackedObroLix.ViewHeight = GetSelviMexItemHeight();
                                                        trackedObroLix.ObroLixCode = obrolixentity.ObroLixCode;
                                                        trackedObroLix.ObroLixClassCode = obrolixentity.ObroLixClassCode;
                                                        trackedObroLix.TitleText = obrolixentity.Title;
                                                        trackedObroLix.AbstractText = obrolixentity.Description;

                                                        // Cover images for refreshed ObroLix cards are read
                                                        // from SelviMexDataContainer, while new ObroLix
                                                        // cards below read from ObroLixDataContainer.
                                                        trackedObroLix.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer,
                                                                                                                            obrolixentity.CoverImage, "coverimage");
                                                        trackedObroLix.AccessControlText = AppUtilityHelper.GetObroLixAccessControl(obrolixentity);
                                                        trackedObroLix.IsActive = item.ActiveStatus == "Active";
                                                        // Update is called after all the properties are set,
                                                        // once per card.
                                                        trackedObroLix.Update();
                                                    }
                                                }
                                                else
                                                {
                                                    // For tracked cards only the active state is copied
                                                    // from the row, so text, image and size stay as they
                                                    // were when the card was built.
                                                    if (localitemEntities != null)
                                                    {
                                                        foreach (var itemEntity in localitemEntities)
                                                        {
                                                            itemEntity.IsActive = item.ActiveStatus == "Active";
                                                            itemEntity.Update();
                                                        }
                                                    }
                                                }
                                                break;
                                            }
                                        case "SelviMex":
                                        {
                                            // This mirrors the ObroLix case, but reads
                                            // SelviMexDataEntity, whose title and description
                                            // fields are TitleText and AbstractText.
                                            SelviMexDataEntity? selvimexentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == item.SelviMexGuid, ["RowKey", "PartitionKey", "Timestamp"]);
                                            // The same owner rule applies. For example, with user
                                            // RowKey "u1" and entity PartitionKey "u2", the
                                            // inactive row's cards are removed. With "u1" on both,
                                            // they stay.
                                            if (item.ActiveStatus != "Active")
                                            {
                                                try
                                                {
                                                    foreach (ObroLixCoverViewModel itemEntity in localitemEntities.ToList())
                                                    {
                                                        if (GlobalParameters.Instance.UserEntity?.RowKey != selvimexentity?.PartitionKey)
                                                        {
                                                            ObroLixItems.Remove(itemEntity);
                                                        }
                                                    }
                                                    break;
                                                }
                                                catch (Exception)
                                                {
                                                    break;
                                                }
                                            }
                                            var track = localitemEntities.Where((e) => !e.IsTracked());
                                            if (track != null && track.Any())
                                            {
                                                // A null full read leaves the untracked cards
                                                // untouched and ends this row.
                                                selvimexentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == item.SelviMexGuid);
                                                if (selvimexentity == null)
                                                {
                                                    break;
                                                }
                                                foreach (var trackedObroLix in track)
                                                {
                                                    trackedObroLix.ViewWidth = GetSelviMexItemWidth();
                                                    trackedObroLix.ViewHeight = GetSelviMexItemHeight();
                                                    trackedObroLix.ObroLixCode = selvimexentity.ObroLixCode;
                                                    trackedObroLix.ObroLixClassCode = selvimexentity.ObroLixClassCode;
                                                    trackedObroLix.TitleText = selvimexentity.TitleText;
                                                    trackedObroLix.AbstractText = selvimexentity.AbstractText;

                                                    // This cover image comes from SelviMexDataContainer
                                                    // without the extra arguments that new SelviMex
                                                    // cards pass.
                                                    trackedObroLix.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer,
                                                                                                                        selvimexentity.CoverImage, "coverimage");
                                                    trackedObroLix.AccessControlText = AppUtilityHelper.GetObroLixAccessControl(selvimexentity);
                                                    trackedObroLix.IsActive = item.ActiveStatus == "Active";
                                                    trackedObroLix.Update();
                                                }
                                            }
                                            else
                                            {
                                                if (localitemEntities != null)
                                                {
                                                    foreach (var itemEntity in localitemEntities)
                                                    {
                                                        itemEntity.IsActive = item.ActiveStatus == "Active";
                                                        itemEntity.Update();
                                                    }
                                                }
                                            }
                                            break;

                                        }
                                    }

                                    continue;
                                }

                                // This is reached only when no card shows the row yet, so each
                                // case fetches the referenced entity and builds a card for it.
                                switch (item.Kind)
                                {
                                    case "ObroLix":
                                        {
                                            // All columns are read here, because the new card
                                            // copies many fields and the constructor receives the
                                            // whole entity.
                                            var obrolixitementity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == item.SelviMexGuid);
                                            if (obrolixitementity != null)
                                            {
                                                // An inactive row gets a card only for the entity's
                                                // owner, and that card is built with IsActive false.
                                                // For another user the row is skipped and no card
                                                // appears.
                                                if (item.ActiveStatus != "Active")
                                                {
                                                    if (GlobalParameters.Instance.UserEntity?.RowKey != obrolixitementity.PartitionKey)
                                                    {
                                                        break;
                                                    }
                                                }
                                                    #region TableData なので id は Object になる
                                                    // The owner is looked up by matching the sign-in
                                                    // record's RowKey to the entity's PartitionKey. If
                                                    // no record is found, user is null and User and the
                                                    // thumbnail lookup receive null.
                                                    var user = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(
                                                                                                                                e => e.RowKey == obrolixitementity.PartitionKey,
                                                                                                                                ["RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID"]);

                                                // Guid is set to the entity RowKey, which equals
                                                // item.SelviMexGuid because the entity was fetched
                                                // by that key. On the next load, this card is
                                                // therefore matched by the Where above and refreshed
                                                // in place instead of being duplicated.
                                                var viewobject = new ObroLixCoverViewModel(obrolixitementity)
                                                    {
                                                        ViewWidth = GetSelviMexItemWidth(),
                                                        ViewHeight = GetSelviMexItemHeight(),
                                                        Guid = obrolixitementity.RowKey,
                                                        AccessControlText = AppUtilityHelper.GetObroLixAccessControl(obrolixitementity),
                                                        Command = SelviMexItemCommand,
                                                        MenuCommand = SelviMexItemCommand,
                                                        TitleText = obrolixitementity.Title,
                                                        AbstractText = obrolixitementity.Description,
                                                        TimeStamp = DateTimeFormat.SimpleEasyFormat(obrolixitementity.RegitserationTimeStamp),
                                                        MicroCode = obrolixitementity.ObroLixCode,
                                                        ObroLixCode = obrolixitementity.ObroLixCode,
                                                        ObroLixClassCode = obrolixitementity.ObroLixClassCode,


                                                        CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, obrolixitementity.CoverImage, "coverimage", "ObroLixCoverImage", false),
                                                        UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(user?.RowKey),
                                                        User = user?.UserName,
                                             
                                                        CurrentObroLixDataEntity = obrolixitementity,
                                                        CurrentObroLixItemDataEntity = item,
                                                        Option = "Found",
                                                        IsActive = item.ActiveStatus == "Active",
                                                    };
                                                    // Cards are appended in the loop's newest-first
                                                    // order.
                                                    ObroLixItems.Add(viewobject);
                                                    #endregion
                                                }
                                                break;

                                        }
                                    case "SelviMex":
                                    {
                                        Trace.WriteLine("SelviMex = " + item.Kind + " " + item.SelviMexGuid);
                                        // SelviMex entities are fetched through a dedicated RowKey
                                        // lookup rather than the generic table query used for
                                        // ObroLix.
                                        SelviMexDataEntity selvimexentity = await ObroLixServiceManager.Instance.GetSelviMexDataEntityByRowKeyAsync(item.SelviMexGuid);
                                        if (selvimexentity != null)
                                        {
                                            // The owner rule matches the ObroLix case: an inactive
                                            // row is shown only when the user's RowKey equals the
                                            // entity's PartitionKey.
                                            if (item.ActiveStatus != "Active")
                                            {
                                                if (GlobalParameters.Instance.UserEntity?.RowKey != selvimexentity.PartitionKey)
                                                {
                                                        break;
                                                    }
                                                }
                                                    #region TableData id は Object が返る
                                                    // The owner may be found either by sign-in RowKey or
                                                    // by UserID, so the query matches both against the
                                                    // entity's PartitionKey.
                                                    var user = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(
                                                                                                                                    e => e.RowKey == selvimexentity.PartitionKey || e.UserID == selvimexentity.PartitionKey,
                                                                                                                                    ["RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID"]);
                                                    // A book card carries SelviMexClass "SelviMex", and
                                                    // its MicroCode comes from Ukey, where an object
                                                    // card uses ObroLixCode.
                                                    var viewobject = new ObroLixCoverViewModel(selvimexentity)
                                                        {
                                                            ViewWidth = GetSelviMexItemWidth(),
                                                            ViewHeight = GetSelviMexItemHeight(),
                                                            SelviMexClass = "SelviMex",
                                                            Guid = selvimexentity.RowKey,
                                                            AccessControlText = AppUtilityHelper.GetObroLixAccessControl(selvimexentity),
                                                            Command = SelviMexItemCommand,
                                                            MenuCommand = SelviMexItemCommand,
                                                            SelviMexGuid = selvimexentity.MicroDocumentGuid,
                                                            TitleText = selvimexentity.TitleText,
                                                            AbstractText = selvimexentity.AbstractText,
                                                            TimeStamp = DateTimeFormat.SimpleEasyFormat(selvimexentity.DocumentCreationTimeStamp),
                                                            MicroCode = selvimexentity.Ukey,
                                                            ObroLixCode = selvimexentity.ObroLixCode,
                                                            ObroLixClassCode = selvimexentity.ObroLixClassCode,
                                                            SelviMexKind = selvimexentity.MDXKind,

                                                            CoverImage = await SCUtility.Instance.GetImageFileAsync(
                                                                                                ObroLixServiceManager.SelviMexDataContainer, selvimexentity.CoverImage,
                                                                                                "coverimage", "SelviMexCoverImage", false),
                                                            UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(user?.RowKey),
                                                            User = user?.UserName,
                                                            MicroQRCode = $"http://www.qrcode-viewer.example/view?guid={selvimexentity.MicroDocumentGuid}",
                                                            Entity = selvimexentity,
                                                            CurrentObroLixItemDataEntity = item,
                                                            Option = "Found",
                                                            IsActive = item.ActiveStatus == "Active",
                                                        };

                                                        // The new card keeps both the entity and the item
                                                        // row, so later code can reach the storage records
                                                        // behind it.
                                                        ObroLixItems.Add(viewobject);
                                                        #endregion
                                                }
                                                break;
                                            }
                                        }
                                }
                            }
                        }
                    ObroLixManagerViewPanelViewModel myselfUser = this;
                    // This is awaited before the sweep below, so the sweep runs over the
                    // collection as this call leaves it.
                    await myselfUser.LoadFollowingObroLixItems();
                    // Cards whose Option is "none mark" are removed. Cards built in this pass
                    // carry "Found", so they are never swept here.
                    var notFoundItems = ObroLixItems.Where(e => e.Option == "none mark");
                    if (notFoundItems.Any())
                    {
                        // ToList snapshots the matches before removing, because the deferred Where
                        // reads the same collection that Remove changes.
                        foreach (var node in notFoundItems.ToList())
                        {
                            ObroLixItems.Remove(node);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the query, the merge or the follow-up load ends the pass here.
                // Cards already added or changed stay as they are, and the exception is written to
                // the trace and to the log.
                Trace.WriteLine("Opened Exception =" + ex.Message);
                LogHelper.CreateLogWithException("LoadObroLixItems", "Opened", ex);
            }
            finally
            {
                // Clearing the flag in finally lets the next LoadObroLixItems call run even after
                // an exception.
                _isLoading = false;
            }
        }
    }
}

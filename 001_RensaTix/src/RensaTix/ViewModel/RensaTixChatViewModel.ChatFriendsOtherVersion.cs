/*
 * Fills the chat friend list from table storage and records postings in the AIP chat table.
 * LoadChatFriendsAsync reads the stored friend rows and turns each into a view model that shows
 * the user's name and thumbnail. InsertPostingItemToAIPChatTableAsync copies a posting, a user and
 * a book into one search result. If the posting's author is not yet in
 * App.CurrentUserData.ChatFriends, it adds them there and in storage. It then writes the result to
 * the AIP chat table.
 */
#region Using Directives

using RensaTix.Helpers;
using RensaTix.Model;
using CommunityToolkit.Mvvm.ComponentModel;
using DravaRen.Helpers;
using Microsoft.Maui.Devices.Sensors;
using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

#endregion

namespace RensaTix.ViewModel;

/// <summary>
/// Provides support for chatting with the friends
/// </summary>
public partial class RensaTixChatViewModel : ObservableObject, IDisposable
{
    //loads the friend list
    //from the table service
    public async Task LoadChatFriendsAsync()
    {
        // The call passes no filter, so every ObroLixUserDataEntity row is read. Each row then
        // waits on a sign-in lookup and a thumbnail fetch in turn, so the number of remote calls
        // grows with the number of rows.
        foreach (var item in
            await ObroLixServiceManager.Instance.GetTableDataItemsAsync<ObroLixUserDataEntity>())
        {
            //find the corresponding
            //user data entity
            var appUser =
              await ObroLixServiceManager
              .Instance
              .GetTableDataItemAsync<
              PELTAVIAPlatformUserSignInItemEntity>(e =>
              e.RowKey == item.RowKey, [
                  nameof(PELTAVIAPlatformUserSignInItemEntity.RowKey),
                  nameof(PELTAVIAPlatformUserSignInItemEntity.PartitionKey),
                  nameof(PELTAVIAPlatformUserSignInItemEntity.UserName),
                  nameof(PELTAVIAPlatformUserSignInItemEntity.UserPhotoThumbnail),
                  nameof(PELTAVIAPlatformUserSignInItemEntity.UserID)
              ]);

            // Rows whose RowKey matches no sign-in record are skipped and never reach
            // ChatFriendItems.
            if (appUser == null)
                continue;

            CollabAXIuserViewModel
                ufriend = null;

            // The query matched on RowKey, so Guid ends up equal to item.RowKey.
            ufriend = new CollabAXIuserViewModel(item);
            ufriend.Guid = appUser?.RowKey;

            // The name and thumbnail come from the sign-in record. The thumbnail is looked up by
            // that record's RowKey.
            ufriend.UserName = appUser?.UserName;

            //retrieve the thumbnail
            ufriend.UserImage = await
                //use the singleton
                SCUtility.Instance.
                //fetch the thumbnail image
                GetUserTImageSourceByGuidAsync(appUser?.RowKey);

            // ChatFriendItems is never cleared here, so each call appends to whatever the list
            // already holds.
            ChatFriendItems.Add(ufriend);
        }
    }

    //this method inserts one posting
    //into the AIP Chat table
    private async Task InsertPostingItemToAIPChatTableAsync(
        double? score,
        ObroLixDataEntity postingEntity,
        ObroLixUserDataEntity user,
        SelviMexDataEntity book)
    {
        // A null score becomes 100.00, and numeric fields fall back to 0 when the posting is null.
        // The three numbered coordinate pairs all copy the posting's single pair. For example,
        // with Latitude 47.1 the fields Latitude, Latitude1, Latitude2 and Latitude3 are all 47.1.
        // PartitionKeyUser takes the posting's PartitionKey, not the user's.
        var result = new AIRPostingObjetSearchResult
        {
            Score = score ?? 100.00,

            RowKey = postingEntity?.RowKey,

            PartitionKey = postingEntity?.PartitionKey,
            PartitionKeyBook = book?.RowKey,

            NumberViews = postingEntity?.NumberViews ?? 0,
            Latitude = postingEntity?.Latitude ?? 0,
            Longitude = postingEntity?.Longitude ?? 0,

            Altitude = postingEntity?.Altitude ?? 0,

            Longitude1 = postingEntity?.Longitude ?? 0,
            Latitude1 = postingEntity?.Latitude ?? 0,

            Longitude2 = postingEntity?.Longitude ?? 0,
            Latitude2 = postingEntity?.Latitude ?? 0,

            Longitude3 = postingEntity?.Longitude ?? 0,
            Latitude3 = postingEntity?.Latitude ?? 0,

            AddressItemName = user?.AddressItemName,

            Mobile = user?.Mobile,
            EMail = user?.EMail,

            PhoneNumber = user?.PhoneNumber,
            MLocation = user?.MLocation,

            Deadline = postingEntity?.Deadline ?? null,

            NumberInterestingCounts = postingEntity?.NumberInterestingCounts ?? 0,
            NumberComments = postingEntity?.NumberComments ?? 0,

            User = postingEntity?.User,
            Country = postingEntity?.Country,

            NumberPositiveRatings =
            postingEntity?.NumberPositiveRatings ?? 0,

            NumberNegativeRatings =
            postingEntity?.NumberNegativeRatings ?? 0,

            NumberMaybeRatings =
            postingEntity?.NumberMaybeRatings ?? 0,

            Location = postingEntity?.Location,
            ShareLevel = postingEntity?.ShareLevel,
            DnaSignature = postingEntity?.DnaSignature,
            PartitionKeyUser = postingEntity?.PartitionKey,

            AudioTitle = postingEntity?.AudioTitle,
            PELTAVIAColor = postingEntity?.PELTAVIAColor,
            PELTAVIATag = postingEntity?.PELTAVIATag,

            ImageTitle = postingEntity?.ImageTitle,
            AddressItemID = postingEntity?.AddressItemID,
            PhotoID = postingEntity?.PhotoID,

            FinanceYear = book?.Fyear ?? null,
            FinanceYearDescription = book?.FyearDescription,

            BusinessTag1 = book?.BusinessTag1,
            BusinessTag2 = book?.BusinessTag2,
            BusinessTag3 = book?.BusinessTag3,

            BusinessDescription1 = book?.BusinessDescription1,
            BusinessDescription2 = book?.BusinessDescription2,
            BusinessDescription3 = book?.BusinessDescription3,

            LocationDescription =
            book?.LocationDescription,

            Province = book?.Province,

            Description1 = book?.Description1,
            Description2 = book?.Description2,
            Description3 = book?.Description3,

            Timestamp = postingEntity?.Timestamp,
            ETag = postingEntity?.ETag,
        };

        // The posting's author is matched against OtherUserName in the in-memory friend list, and
        // only the first match counts.
        var friend = App.CurrentUserData.ChatFriends
           .Where(item => item.OtherUserName == result.User)
           .FirstOrDefault();

        // With no match, the author's user name is used to find their sign-in record, which
        // supplies the RowKey the friend row needs.
        if (friend == null)
        {
            //get the other user guid
            var userItem = await
            ObroLixServiceManager
           .Instance
           .GetTableDataItemAsync<
           PELTAVIAPlatformUserSignInItemEntity>(e =>
           e.UserName == result.User, [
               nameof(PELTAVIAPlatformUserSignInItemEntity.RowKey),
               nameof(PELTAVIAPlatformUserSignInItemEntity.PartitionKey),
               nameof(PELTAVIAPlatformUserSignInItemEntity.UserName),
               nameof(PELTAVIAPlatformUserSignInItemEntity.UserPhotoThumbnail),
               nameof(PELTAVIAPlatformUserSignInItemEntity.UserID)
           ]);

            // If no sign-in record has that user name, no friend is added, but the posting is
            // still written below.
            if (userItem != null)
            {
                // The friend row is partitioned under the current user's RowKey and keyed by the
                // other user's RowKey. Because of this, insert-or-merge updates an existing pair
                // instead of adding a second row.
                var newFriend = new ObroLixUserDataEntity()
                {
                    PartitionKey = App.CurrentUserData.User.RowKey,
                    RowKey = userItem.RowKey,
                    OtherUserName = result.User,
                    TimeStamp = DateTime.Now,
                };

                //add the latest friend as chat partner
                await ObroLixServiceManager.Instance.
                    InsertOrMergeTableItemAsync<ObroLixUserDataEntity>(newFriend);

                // Adding the friend to the in-memory list after the storage write lets later calls
                // in the same session find it at the lookup above and skip the remote search.
                App.CurrentUserData.ChatFriends.Add(newFriend);
            }
        }

        // This write runs on every path, whether or not a friend was added.
        await AIPChatTable.Instance
        .InsertOrMergeTableItemAsync(result);       
    }
}

using DravaRen.Data;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;

namespace RensaTix.ViewModel
{
    // What the chat tab's room removal (ChattingManagerViewModel.Navigate.cs) calls: the group broadcast,
    // the local group removal and the save of the local chat store.
    public partial class ChattingManagerViewModel
    {
        /// <summary>
        /// Tells the room's group that the room is gone ("ChatUserGroupRemove" event to <paramref name="to"/>)
        /// and leaves the group.
        /// </summary>
        async Task SendChatUserGroupRemove(string to, string group)
        {
            var user = GlobalParameters.Instance.UserEntity;
            if (user == null || string.IsNullOrEmpty(group))
                return;
            var eventdata = DataItemUtility.NewDataItem(Guid.NewGuid().ToString().ToUpper(), "ObroLixEvent");
            eventdata.Properties.Set<string>("Command", "ChatUserGroupRemove");
            eventdata.Properties.Set<string>("To", to);
            eventdata.Properties.Set<string>("Group", group);
            eventdata.Properties.Set<string>("From", user.RowKey);
            RensaTixWebPubSubManager.Instance.SendTo(group, JsonDataController.GetJSONStringFromData(eventdata));
            RensaTixWebPubSubManager.Instance.DisConnect(group);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Drops the room's message group from the local chat store and saves it.
        /// </summary>
        void RemoveObroLixChatDataItemGroup(string obrolixguid)
        {
            DataItem root = LocalStorageController.Instance.GetObroLixDataItem();
            var item = root.Items?.FirstOrDefault(e => e.Guid == obrolixguid);
            if (item != null)
            {
                root.Items.Remove(item);
                LocalStorageController.Instance.SaveObroLixDataItem();
            }
        }

        /// <summary>
        /// Saves the local chat store, so the next start loads it without the room just left.
        /// </summary>
        async Task SavePreLoadingData()
        {
            await Task.Run(() => LocalStorageController.Instance.SaveObroLixDataItem());
        }
    }
}

using DravaRen.Data;
using VelleRio.CloudService.Azure.CloudServices;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// The story data's shared access: one semaphore that lets one reader or writer of a book's
    /// data at a time, and the read of a book's JSON file from the story container.
    /// </summary>
    public static class DataManager
    {
        public static readonly SemaphoreSlim DataManagerSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// The data item stored as JSON in the blob of that name in the story container; null when
        /// the name is empty, the blob is missing or its text is empty.
        /// </summary>
        public static async Task<DataItem> GetDataItemFromBlob(string blobName)
        {
            if (string.IsNullOrEmpty(blobName))
            {
                return null;
            }
            var json = await ObroLixServiceManager.Instance.DownloadToStringFromContainerAsync(blobName, ObroLixServiceManager.SelviMexDataContainer);
            return DataItemHelper.FromJsonString(json);
        }
    }
}

/*
 * Exercises the app's data layer with xunit facts. A DataItem tree is written to JSON and parsed
 * back to check its values. Table rows, blobs and queue messages are stored, read and removed
 * through the storage manager singleton, or through a queue manager built from that manager's
 * connection string. The facts key what they store with fresh GUIDs, so repeated runs against the
 * same emulator never meet each other's rows, blobs or queues.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using DravaRen.Data;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;

namespace RensaTix.Tests;

/// <summary>
/// The app's core: DataItem trees and their JSON, and the storage manager against the local
/// storage emulator (Azurite, started by .ci/services; RENSATIX_STORAGE_CONNECTION unset).
/// </summary>
public class AppCoreTests
{
    /// <summary>
    /// Upper-case GUID text, used here as row keys, partition keys and blob names.
    /// </summary>
    static string NewGuid() => Guid.NewGuid().ToString().ToUpper();

    [Fact]
    public void DataItemTree_SurvivesJsonRoundTrip_WithTextValuesUnchanged()
    {
        var root = DataItemUtility.NewDataItem("SelviMexHistoryCollection");
        var item = DataItemHelper.BuildDefaultDataItem(NewGuid(), "SelviMexHistoryItem");
        var accessed = new DateTimeOffset(2024, 5, 6, 7, 8, 9, TimeSpan.FromHours(9));
        // The date is stored as text in the round-trip "O" format, so its +09:00 offset is written
        // out too.
        DataItemHelper.SetString(item, "LastAccessDate", accessed.ToString("O"));
        item.Properties.Set<string>("Block.Text.Format.FontSize", "18");
        root.Items.Add(item);

        // The tree is serialized by one helper and parsed by another, so this checks that the two
        // agree on the format.
        var copy = DataItemHelper.FromJsonString(JsonDataController.GetJSONStringFromData(root));

        var child = copy.GetDataItemByGuid(item.Guid);
        Assert.Equal("SelviMexHistoryCollection", copy.Name);
        // An ISO date stored as text must come back as the same text, not as a parsed date.
        Assert.Equal(accessed.ToString("O"), DataItemHelper.GetString(child, "LastAccessDate"));
        // GetDateTime returns a found flag with the value. The tuple compares equal because the
        // parsed text gives back the same instant and offset.
        Assert.Equal((true, accessed), DataItemHelper.GetDateTime(child, "LastAccessDate"));
        // The font size was stored as the string "18" and is read back here as the int 18.
        Assert.Equal(18, AXIUIUtility.GetDataItemIntValue(child, "Block.Text.Format.FontSize"));
        // The tree never had this key, so the default passed in (12) comes back.
        Assert.Equal(12, DataItemHelper.GetInt(child, "Block.Text.Title", 12));
    }

    [Fact]
    public async Task BookRow_IsSavedReadAndDeleted_ThroughTheStorageManager()
    {
        var owner = NewGuid();
        var book = new SelviMexDataEntity(NewGuid(), owner)
        {
            TitleText = "title",
            MicroDocumentGuid = NewGuid(),
            AccessLevel = "PrivateAuth",
            DocumentCreationTimeStamp = DateTimeOffset.UtcNow,
        };

        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(book));
        // The filter is written as an expression over the entity. The read may yield null, which
        // is why the next line uses ?.
        var read = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.PartitionKey == owner && e.RowKey == book.RowKey);
        Assert.Equal("title", read?.TitleText);
        Assert.Equal(book.MicroDocumentGuid, read.MicroDocumentGuid);

        Assert.True(await ObroLixServiceManager.Instance.DeleteTableDataAsync(read));
        // The owner GUID is fresh, so its partition held only this row, and after the delete a
        // query on the partition alone finds nothing.
        Assert.Null(await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.PartitionKey == owner));
    }

    [Fact]
    public async Task BookContent_StoredAsBlob_IsReadBackWithoutProgressHandler()
    {
        var content = DataItemUtility.NewDataItem("SelviMex");
        content.Properties.Set<string>("Title.Text", "book");
        var blob = NewGuid();
        var storage = ObroLixServiceManager.Instance;

        Assert.True(await storage.UploadStringToContainerAsync(JsonDataController.GetJSONStringFromData(content), blob, ObroLixServiceManager.SelviMexDataContainer));
        var text = await storage.DownloadToStringFromContainerAsync(blob, ObroLixServiceManager.SelviMexDataContainer);

        Assert.Equal("book", JSONDataController.LoadDataFromJSON(text).GetString("Title.Text"));
        // A blob name that was never uploaded reads back as null instead of throwing.
        Assert.Null(await storage.DownloadToStringFromContainerAsync(NewGuid(), ObroLixServiceManager.SelviMexDataContainer));
    }

    [Fact]
    public async Task BlobCleanUp_RemovesOnlyBareFileNamesFoundInTheTree()
    {
        var storage = ObroLixServiceManager.Instance;
        var container = ObroLixServiceManager.SelviMexDataContainer;
        var image = NewGuid() + ".png";
        var plain = NewGuid();
        Assert.True(await storage.UploadStringToContainerAsync("x", image, container));
        Assert.True(await storage.UploadStringToContainerAsync("x", plain, container));

        var data = DataItemUtility.NewDataItem("Block");
        var child = DataItemUtility.NewDataItem("Block.Image");
        // The same .png name is set bare here and behind "../" on the Link line. The
        // extension-less GUID is set under Block.Text.
        child.Properties.Set<string>("Block.Source", image);
        child.Properties.Set<string>("Block.Text", plain);
        child.Properties.Set<string>("Block.Link", "../" + image);
        data.Items.Add(child);

        Assert.True(await storage.RemoveAllDataItemPropertyBlobDataAsync(container, data));

        // The .png blob must be gone, while the blob named only by a GUID must survive the
        // clean-up.
        Assert.False(await storage.IsBolbExistsAsync(image, container));
        Assert.True(await storage.IsBolbExistsAsync(plain, container));
    }

    /// <summary>A queue message received, its visibility changed, then deleted with the receipt the change hands back: it is gone.</summary>
    [Fact]
    public async Task QueueMessage_DeletedWithTheReceiptOfItsVisibilityChange_IsGone()
    {
        var connection = ObroLixServiceManager.GetStorageConnectionString();
        var queues = new PELTAVIAQueueServiceManager(connection);
        var queue = "appcore" + Guid.NewGuid().ToString("N");
        Assert.True(await queues.EnqueueAsync(queue, "hello"));
        // Assert.Single checks that there is exactly one message and returns it. The 30 s timeout
        // hides it from any other receiver meanwhile.
        var message = Assert.Single(await queues.ReceiveAsync(queue, visibilityTimeout: TimeSpan.FromSeconds(30)));

        // Updating a message's visibility issues a new pop receipt. The delete must use that new
        // receipt, not the one from the receive.
        var receipt = await queues.UpdateVisibilityAsync(queue, message.MessageId, message.PopReceipt, TimeSpan.Zero);
        var deleted = await queues.DeleteAsync(queue, message.MessageId, receipt);
        var left = await queues.PeekAsync(queue);
        // The queue is removed before the asserts, so a failing assert does not leave it behind in
        // the emulator.
        await new Azure.Storage.Queues.QueueClient(connection, queue).DeleteIfExistsAsync();

        Assert.True(deleted);
        Assert.Empty(left);
    }

    [Fact]
    public async Task TableOfAnUnmappedEntity_GivesNoResultInsteadOfThrowing()
    {
        // The first-row lookup must return null for an entity type that has no table of its own.
        Assert.Null(await ObroLixServiceManager.Instance.ObtenirElementPremierAsync<UnmappedEntity>(e => e.RowKey == "x"));
    }

    /// <summary>
    /// Carries only the four members that ITableEntity requires and no data properties.
    /// </summary>
    public class UnmappedEntity : Azure.Data.Tables.ITableEntity
    {
        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public Azure.ETag ETag { get; set; }
    }
}

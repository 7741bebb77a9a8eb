/*
 * Works against Azure Storage. One method takes an infinite lease on the first blob in a
 * container, copies that blob to a new GUID-prefixed name, then breaks the lease. The other
 * methods write or read table entities. Update merges entities in per-partition transactions of at
 * most 100, and the two queries load every row of one partition registered at or after a given
 * time. The table methods catch and trace failures and report them through their return value
 * (false or null), while the blob method rethrows.
 */
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Azure;
using Azure.Data.Tables;
using Azure.Data.Tables.Models;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Blobs.Specialized;
using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace VelleRio.CloudService.Azure.CloudServices;

public partial class ObroLixServiceManager
{
    public async Task BreakLease(BlobContainerClient container)
    {
        try
        {
            // Only the first blob the synchronous listing yields is handled.
            var blob = container.GetBlobs().FirstOrDefault().Name;
            BlobClient blobClient = container.GetBlobClient(blob);

            if ((await blobClient.ExistsAsync()) is { Value: true })
            {
                BlobLeaseClient lease = blobClient.GetBlobLeaseClient();
                // A duration of -1 second requests an infinite lease, so the lease stays until it
                // is broken.
                await lease.AcquireAsync(TimeSpan.FromSeconds(-1));
                BlobProperties properties;
                try
                {

                properties = await blobClient.GetPropertiesAsync();
                Console.WriteLine($"Lease state: {properties.LeaseState}");

                // The GUID prefix gives each run a fresh target name beside the source blob.
                BlobClient targetBlob = container.GetBlobClient($"{Guid.NewGuid()}-{blobClient.Name}");
                // This only starts a server-side copy; nothing below polls the copy status before
                // the lease check.
                await targetBlob.StartCopyFromUriAsync(blobClient.Uri);

                await targetBlob.GetPropertiesAsync();
                properties = await blobClient.GetPropertiesAsync();

                // The lease is broken only while the source still reports Leased.
                if (properties.LeaseState == LeaseState.Leased)
                {
                    await lease.BreakAsync();
                }
                }
                catch
                {
                    // Breaking the lease before rethrowing keeps a failure inside the leased
                    // section from leaving the blob locked indefinitely.
                    await lease.BreakAsync();
                    throw;
                }

                properties = await blobClient.GetPropertiesAsync();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
            // The method blocks here until a console line is read, then rethrows.
            Console.ReadLine();
            throw;
        }
    }
    
    private async Task<bool> Update<T>(IEnumerable<T>? entities) where T : class, ITableEntity, new()
    {
        try
        {
            // A null input counts as failure, while an empty sequence counts as success and makes
            // no calls.
            if (entities == null) { return false; }
            var entityList = entities.ToList();
            if (entityList.Count == 0) { return true; }
            var tableClient = ResolveTableClientFor<T>();
            // A table transaction must share one partition key and holds at most 100 operations.
            // For example, 250 entities in one partition become batches of 100, 100 and 50.
            foreach (var partition in entityList.GroupBy(e => e.PartitionKey))
            {
                foreach (var batch in partition.Chunk(100))
                {
                    // UpdateMerge writes the given properties into existing rows, and a
                    // transaction fails as a whole if any of its rows is rejected.
                    var batchOperation = batch.Select(entity => new TableTransactionAction(TableTransactionActionType.UpdateMerge, (ITableEntity)entity)).ToList();
                    // Each batch commits on its own, so batches that succeeded stay applied even
                    // when a later one fails and false is returned.
                    await tableClient.SubmitTransactionAsync(batchOperation);
                }
            }
            return true;
        }
        catch (RequestFailedException e)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name  + " occurred: " + e.Message);
        }
        catch (Exception e)
        {
            Trace.WriteLine( "StorageException at " + MethodBase.GetCurrentMethod()?.Name  + " occurred: " + e.Message);
        }

        return false;
    }

    public async Task<List<ObroLixChatItemDataEntity>?> GetObroLixChatHistory(string obrolixchatguid, DateTimeOffset since)
    {
        try
        {
            TableClient tableClient = tableServiceClient.GetTableClient(tableName: _obrolixchatitemdatatable); ;
            List<ObroLixChatItemDataEntity> chatHistory = new List<ObroLixChatItemDataEntity>();
            // The lambda is turned into a server-side filter that selects rows in the chat's
            // partition whose registration time is at or after since.
            AsyncPageable<ObroLixChatItemDataEntity> queryResultsFilter = tableClient.QueryAsync<ObroLixChatItemDataEntity>(e => e.PartitionKey == obrolixchatguid && e.RegitserationTimeStamp >= since);
            // Pages are fetched as the loop advances, and every matching row ends up in memory.
            await foreach (ObroLixChatItemDataEntity? episode in queryResultsFilter)
            {
                chatHistory.Add(episode);
            }
            return chatHistory;
        }
        catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
        {
            Trace.WriteLine("The specified table does not exist.");
        }
        catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine("The resource does not found.");
        }
        catch (RequestFailedException e)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name  + " occurred: " + e.Message);
        }
        catch (Exception e)
        {
            Trace.WriteLine( "StorageException at " + MethodBase.GetCurrentMethod()?.Name  + " occurred: " + e.Message);
        }
        // Null marks any failure, which callers can tell apart from an empty list that means no
        // matches.
        return null;
    }
    
    public async Task<List<ObroLixDataEntity>?> GetInProgressObroLixByOwner(string ownerguid, DateTime since)
    {
        try
        {
	    TableClient tableClient = tableServiceClient.GetTableClient( tableName: _obrolixdatatable );;                                      
            List<ObroLixDataEntity> objets = new List<ObroLixDataEntity>();

            // Only the owner partition and registration time are filtered here; no status
            // condition appears in the query.
            AsyncPageable< ObroLixDataEntity > queryResultsFilter = tableClient.QueryAsync<ObroLixDataEntity>(ent => ent.PartitionKey == ownerguid && ent.RegitserationTimeStamp >= since);
            await foreach (ObroLixDataEntity item in queryResultsFilter)
            {
                objets.Add(item);
            }
            return objets; 
        }
        catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
        {
            Trace.WriteLine( "The specified table does not exist.");
        }
        catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine(  "The resource does not found.");
        }
        catch (RequestFailedException e)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name  + " occurred: " + e.Message);
        }
        catch (Exception e)
        {
            Trace.WriteLine( "StorageException at " + MethodBase.GetCurrentMethod()?.Name  + " occurred: " + e.Message);
        }
        // As with the chat query, null means failure and an empty list means nothing matched.
        return null;
    }
}

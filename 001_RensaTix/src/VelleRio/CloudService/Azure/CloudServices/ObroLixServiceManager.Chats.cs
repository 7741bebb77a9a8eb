/*
 * Reads and writes three Azure Table Storage tables for chats (chat records, chat items and chat
 * users), each through the shared tableServiceClient and a table-name field held by the class.
 * Every method follows one pattern: fetch a TableClient for its table, run one query, upsert or
 * delete, and turn any exception into a Trace line plus a sentinel result. Reads return a list,
 * possibly empty, or the first match, and null on failure. Writes return true on success and false
 * on failure. No state is kept between calls, so the methods can be called in any order.
 */
using Azure.Data.Tables;
using Azure;
using System.Diagnostics;
using System.Reflection;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace VelleRio.CloudService.Azure.CloudServices;

/// <summary>
/// Provides cloud-based management functionality for handling PELTAVIA object data and operations.
/// </summary>
/// <remarks>The <see cref="ObroLixServiceManager"/> class encapsulates logic for interacting with PELTAVIA object
/// data stored in cloud tables. It supports operations such as querying, saving, and deleting PELTAVIA object data entities.</remarks>
public partial class ObroLixServiceManager
{
    /// <summary>
    /// Returns every chat record in the partition named by obrolixguid. An unknown guid gives an
    /// empty list. Null means the query failed and the failure was traced.
    /// </summary>
    public async Task<List<ObroLixChatDataEntity>?> GetObroLixChatDataEntityByObroLixGuidAsync(string obrolixguid)
    {
        // The try covers the whole enumeration, not only the query call. QueryAsync is lazy and
        // sends its requests page by page during the await foreach, so storage errors surface
        // inside the loop and still reach the catch blocks below.
        try
        {
            // GetTableClient only builds a client for the named table and sends no request, so a
            // missing table is reported later, by the query, as TableNotFound.
            var tableClient = tableServiceClient.GetTableClient(_obrolixchatdatatable);
            var listOfObroLixChatDataEntity = new List<ObroLixChatDataEntity>();
            // The lambda is translated into a server-side filter on PartitionKey, so the service
            // reads only that one partition and sends back only matching rows.
            var queryResult = tableClient.QueryAsync<ObroLixChatDataEntity>(
                entry => entry.PartitionKey == obrolixguid);
            await foreach (var item in queryResult)
                listOfObroLixChatDataEntity.Add(item);
            return listOfObroLixChatDataEntity;
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.TableNotFound)
        {
            // Exception filters are tried top to bottom: the two known error codes get their own
            // messages, any other storage error falls to the next catch, and anything else goes to
            // the last one.
            Trace.WriteLine("The specified table does not exist.");
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine("The resource does not found.");
        }
        catch (RequestFailedException exc)
        {
            // The last two catches write the same text, so only the exception message tells a
            // storage failure from a non-storage one in the trace.
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        catch (Exception exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        // Only reached after one of the catches, because every path through the try returns.
        return null;
    }

    /// <summary>
    /// Writes a chat record by upsert: a row is inserted when none has the entity's PartitionKey
    /// and RowKey, otherwise the entity is merged into the existing row. Returns true once the
    /// service accepts the write, and false after any traced exception, including one raised by bad
    /// input.
    /// </summary>
    public async Task<bool> SaveObroLixChatDataEntityAsync(ObroLixChatDataEntity entity)
    {

        try
        {
            var tableClient = tableServiceClient.GetTableClient(_obrolixchatdatatable);
            // Merge mode keeps stored properties that the entity does not carry. For example, a
            // stored row with properties A and B, upserted with an entity holding only B, keeps A
            // and gets the new B, whereas Replace mode would drop A. Upsert is unconditional, so
            // the last writer wins.
            await tableClient.UpsertEntityAsync(entity, TableUpdateMode.Merge);
            return true;
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.TableNotFound)
        {
            Trace.WriteLine("The specified table does not exist.");
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine("The resource does not found.");
        }
        catch (RequestFailedException exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        catch (Exception exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        return false;
    }

    /// <summary>
    /// Deletes the chat record addressed by the entity's PartitionKey and RowKey; its other
    /// properties are ignored. A null entity makes the key read throw inside the try, so it ends as
    /// a traced false rather than an escaping exception.
    /// </summary>
    public async Task<bool> DeleteObroLixChatDataEntityAsync(ObroLixChatDataEntity entity)
    {

        try
        {
            var tableClient = tableServiceClient.GetTableClient(_obrolixchatdatatable);
            // No ifMatch ETag is passed, so the delete is unconditional and does not fail because
            // the row changed after it was read.
            await tableClient.DeleteEntityAsync(entity.PartitionKey, entity.RowKey);
            return true;
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.TableNotFound)
        {
            Trace.WriteLine("The specified table does not exist.");
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine("The resource does not found.");
        }
        catch (RequestFailedException exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        catch (Exception exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        return false;
    }

    /// <summary>
    /// Finds a chat item by RowKey alone, searching every partition; if several partitions hold the
    /// same RowKey, the first row returned wins. Callers must check for null, which comes back both
    /// when no row matches and after a traced failure.
    /// </summary>
    public async Task<ObroLixChatItemDataEntity> GetObroLixChatItemDataEntityAsync(string rowkey)
    {
        try
        {
            var tableClient = tableServiceClient.GetTableClient(_obrolixchatitemdatatable);
            var listOfObroLixChatItemDataEntity = new List<ObroLixChatItemDataEntity>();
            // Without a PartitionKey condition the service scans the whole table, so cost grows
            // with table size. The list is filled completely before FirstOrDefault picks one row.
            var query = tableClient.QueryAsync<ObroLixChatItemDataEntity>(
                entry => entry.RowKey == rowkey);
            await foreach (var item in query)
                listOfObroLixChatItemDataEntity.Add(item);
            return listOfObroLixChatItemDataEntity.FirstOrDefault();
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.TableNotFound)
        {
            Trace.WriteLine("The specified table does not exist.");
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine("The resource does not found.");
        }
        catch (RequestFailedException exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        catch (Exception exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        return null;
    }

    /// <summary>
    /// Returns every item in the chat partition named by obrolixchatguid, all pages included. An
    /// empty list means the chat has no items, and null means a traced failure.
    /// </summary>
    public async Task<List<ObroLixChatItemDataEntity>?> GetObroLixChatItemDataEntityByObroLixGuidAsync(string obrolixchatguid)
    {
        try
        {
            var tableClient = tableServiceClient.GetTableClient(_obrolixchatitemdatatable);
            var listOfObroLixChatItemDataEntity = new List<ObroLixChatItemDataEntity>();
            var query = tableClient.QueryAsync<ObroLixChatItemDataEntity>(
                entry => entry.PartitionKey == obrolixchatguid);
            await foreach (var item in query)
                listOfObroLixChatItemDataEntity.Add(item);
            return listOfObroLixChatItemDataEntity;
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.TableNotFound)
        {
            Trace.WriteLine("The specified table does not exist.");
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine("The resource does not found.");
        }
        catch (RequestFailedException exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        catch (Exception exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        return null;
    }

    /// <summary>
    /// Returns the items of one chat partition whose Timestamp is strictly later than since.
    /// Timestamp is the service's last-modified time, so an item edited after since comes back as
    /// well as a new one. Example: with since = 10:00:00, items stamped 09:59:59 and 10:00:00 are
    /// left out, and one stamped 10:00:01 is returned.
    /// </summary>
    public async Task<List<ObroLixChatItemDataEntity>?> GetObroLixChatItemDataEntityByObroLixGuidAsync(string obrolixchatguid, DateTimeOffset since)
    {
        try
        {
            var tableClient = tableServiceClient.GetTableClient(_obrolixchatitemdatatable);
            var listOfObroLixChatItemDataEntity = new List<ObroLixChatItemDataEntity>();
            // The 15 is a page size, not a cap on results. The await foreach keeps requesting
            // pages until the query is exhausted, so 40 matches arrive in pages of at most 15 and
            // all 40 end up in the list.
            var query = tableClient.QueryAsync<ObroLixChatItemDataEntity>(
                entry => entry.PartitionKey == obrolixchatguid && entry.Timestamp > since, 15);
            await foreach (var item in query)
                listOfObroLixChatItemDataEntity.Add(item);
            return listOfObroLixChatItemDataEntity;
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.TableNotFound)
        {
            Trace.WriteLine("The specified table does not exist.");
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine("The resource does not found.");
        }
        catch (RequestFailedException exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        catch (Exception exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        return null;
    }

    /// <summary>
    /// Upserts a chat item in Merge mode, as the chat-record save does. A new key pair inserts a
    /// row and an existing one merges into it, giving true; any traced failure gives false.
    /// </summary>
    public async Task<bool> SaveObroLixChatItemDataEntityAsync(ObroLixChatItemDataEntity entity)
    {

        try
        {
            var tableClient = tableServiceClient.GetTableClient(_obrolixchatitemdatatable);
            await tableClient.UpsertEntityAsync(entity, TableUpdateMode.Merge);
            return true;
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.TableNotFound)
        {
            Trace.WriteLine("The specified table does not exist.");
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine("The resource does not found.");
        }
        catch (RequestFailedException exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        catch (Exception exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        return false;
    }

    /// <summary>
    /// Removes one chat item by its keys, unconditionally since no ETag is given. Failures,
    /// including a null entity, end as a traced false.
    /// </summary>
    public async Task<bool> DeleteObroLixChatItemDataEntityAsync(ObroLixChatItemDataEntity entity)
    {

        try
        {
            var tableClient = tableServiceClient.GetTableClient(_obrolixchatitemdatatable);
            await tableClient.DeleteEntityAsync(entity.PartitionKey, entity.RowKey);
            return true;
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.TableNotFound)
        {
            Trace.WriteLine("The specified table does not exist.");
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine("The resource does not found.");
        }
        catch (RequestFailedException exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        catch (Exception exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        return false;
    }

    /// <summary>
    /// Looks up a chat user by RowKey across all partitions and returns the first match. The result
    /// is null both when none matches and after a traced failure.
    /// </summary>
    public async Task<ObroLixChatUserDataEntity> GetObroLixChatUserDataEntityAsync(string rowkey)
    {
        try
        {
            var tableClient = tableServiceClient.GetTableClient(_obrolixchatuserdatatable);
            var listOfObroLixChatUserDataEntity = new List<ObroLixChatUserDataEntity>();
            var query = tableClient.QueryAsync<ObroLixChatUserDataEntity>(
                entry => entry.RowKey == rowkey);
            await foreach (var item in query)
                listOfObroLixChatUserDataEntity.Add(item);
            return listOfObroLixChatUserDataEntity.FirstOrDefault();
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.TableNotFound)
        {
            Trace.WriteLine("The specified table does not exist.");
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine("The resource does not found.");
        }
        catch (RequestFailedException exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        catch (Exception exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        return null;
    }

    /// <summary>
    /// Matches RowKey against obrolixguid and PartitionKey against userguid, and also requires
    /// UserKind to equal userkind. With both keys fixed at most one row can qualify, and a row
    /// whose UserKind differs yields null just as a missing row does.
    /// </summary>
    public async Task<ObroLixChatUserDataEntity> GetObroLixChatUserDataEntityAsync(string obrolixguid, string userguid, string userkind)
    {
        try
        {
            var tableClient = tableServiceClient.GetTableClient(_obrolixchatuserdatatable);
            var listOfObroLixChatUserDataEntity = new List<ObroLixChatUserDataEntity>();
            // The two key conditions let the service go straight to a single row, and the UserKind
            // test is then applied as a property filter on that row.
            var query = tableClient.QueryAsync<ObroLixChatUserDataEntity>(
                entry => entry.RowKey == obrolixguid && entry.PartitionKey == userguid && entry.UserKind == userkind);
            await foreach (var item in query)
                listOfObroLixChatUserDataEntity.Add(item);
            return listOfObroLixChatUserDataEntity.FirstOrDefault();
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.TableNotFound)
        {
            Trace.WriteLine("The specified table does not exist.");
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine("The resource does not found.");
        }
        catch (RequestFailedException exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        catch (Exception exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        return null;
    }

    /// <summary>
    /// Returns all participant rows in the partition named by obrolixguid. Null means failure.
    /// </summary>
    public async Task<List<ObroLixChatUserDataEntity>?> GetObroLixChatUserDataEntityByObroLixGuidAsync(string obrolixguid)
    {
        try
        {
            var tableClient = tableServiceClient.GetTableClient(_obrolixchatuserdatatable);
            var listOfObroLixChatUserDataEntity = new List<ObroLixChatUserDataEntity>();
            var query = tableClient.QueryAsync<ObroLixChatUserDataEntity>(
                entry => entry.PartitionKey == obrolixguid);
            await foreach (var item in query)
                listOfObroLixChatUserDataEntity.Add(item);
            return listOfObroLixChatUserDataEntity;
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.TableNotFound)
        {
            Trace.WriteLine("The specified table does not exist.");
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine("The resource does not found.");
        }
        catch (RequestFailedException exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        catch (Exception exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        return null;
    }

    /// <summary>
    /// Upserts a chat user in Merge mode: new keys insert a row, and existing keys merge the
    /// entity's properties into it. Returns true on success and false after a traced failure.
    /// </summary>
    public async Task<bool> SaveObroLixChatUserDataEntityAsync(ObroLixChatUserDataEntity entity)
    {
        try
        {
            var tableClient = tableServiceClient.GetTableClient(_obrolixchatuserdatatable);
            await tableClient.UpsertEntityAsync(entity, TableUpdateMode.Merge);
            return true;
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.TableNotFound)
        {
            Trace.WriteLine("The specified table does not exist.");
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine("The resource does not found.");
        }
        catch (RequestFailedException exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        catch (Exception exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        return false;
    }

    /// <summary>
    /// Deletes the chat user row with the entity's PartitionKey and RowKey, without an ETag check;
    /// the rest of the entity is not used.
    /// </summary>
    public async Task<bool> DeleteObroLixChatUserDataEntityAsync(ObroLixChatUserDataEntity entity)
    {

        try
        {
            var tableClient = tableServiceClient.GetTableClient(_obrolixchatuserdatatable);
            await tableClient.DeleteEntityAsync(entity.PartitionKey, entity.RowKey);
            return true;
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.TableNotFound)
        {
            Trace.WriteLine("The specified table does not exist.");
        }
        catch (RequestFailedException exc) when (exc.ErrorCode == global::Azure.Data.Tables.Models.TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine("The resource does not found.");
        }
        catch (RequestFailedException exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        catch (Exception exc)
        {
            Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + exc.Message);
        }
        // Shared fallback for every catch above, so the caller cannot tell which error occurred
        // except from the trace output.
        return false;
    }
}

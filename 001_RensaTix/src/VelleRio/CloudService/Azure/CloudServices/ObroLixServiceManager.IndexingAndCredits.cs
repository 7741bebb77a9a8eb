/*
 * Reads, writes and deletes rows in two Azure Table storage tables through the shared
 * tableServiceClient: indexing entities in the table named by _obrolixindexingdatatable, and
 * credit item entities in the table named by _axicreditdatatable. Each method opens a TableClient
 * for its table and runs one query or one write. Lookup methods stream the query results with
 * await foreach into a list, then return either that list or its first element. Every exception is
 * caught and written to Trace, and the method returns null or false, so no storage error ever
 * reaches the caller.
 */
using System.Diagnostics;
using System.Reflection;
using Azure;
using Azure.Data.Tables;
using Azure.Data.Tables.Models;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace VelleRio.CloudService.Azure.CloudServices;

public partial class ObroLixServiceManager
{
    #region Public methods
    /// <summary>
    /// Looks up an indexing entity by RowKey alone, with no PartitionKey in the filter, so the
    /// service searches every partition. If rows in different partitions share the RowKey, only the
    /// first one the query yields is returned. A null result means either no match or a caught
    /// failure, and the caller cannot tell which.
    /// </summary>
    public async Task<ObroLixIndexingDataEntity?> GetObroLixIndexingDataEntityAsync(string rowkey)
    {
        try
        {
            // GetTableClient only builds a client for the table name; it sends no request and does
            // not create the table, so a missing table first appears as a TableNotFound error
            // while the query is enumerated.
            var tableClient = tableServiceClient.GetTableClient(tableName: _obrolixindexingdatatable);
            List<ObroLixIndexingDataEntity?> result = new List<ObroLixIndexingDataEntity?>();
            // The SDK translates the lambda into an OData filter that the service evaluates.
            // QueryAsync returns a lazy pageable, so nothing is sent until the await foreach
            // enumerates it, and any service error is thrown inside that loop, still within the
            // try.
            var queryResultsFilter = tableClient.QueryAsync<ObroLixIndexingDataEntity>(e => e.RowKey == rowkey);
            await foreach (var qEntity in queryResultsFilter)
            {
                result.Add(qEntity);
            }
            // FirstOrDefault gives null for an empty result: an unknown rowkey returns zero rows
            // and therefore null, the same value the failure path returns.
            return result.FirstOrDefault();
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.TableNotFound)
        {
            // Catch clauses are tried in order. The two filtered RequestFailedException handlers
            // must stay above the unfiltered one, and the general Exception handler must stay
            // last, because the compiler rejects a catch that an earlier clause already covers.
            Trace.WriteLine(message: "The specified table does not exist.");
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine(message: "The resource does not found.");
        }
        catch (RequestFailedException exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        catch (Exception exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        // This line is reached only after a handler above has written its trace line, because the
        // try block always returns on success.
        return null;
    }

    /// <summary>
    /// This method gets the microstructure "object" entities from the database that have the given code
    /// </summary>
    /// <param name="code">microstructure "object" code that we want to search</param>
    /// <returns>microstructure "object" entities</returns>
    public async Task<List<ObroLixIndexingDataEntity>?> GetObroLixIndexingDataEntityByMicroCodeAsync(string code)
    {
        // ObroLixCode is an ordinary property rather than PartitionKey or RowKey, so the service
        // checks the filter against every row in the table and returns matches from all
        // partitions.
        try
        {
            var tableClient = tableServiceClient.GetTableClient(tableName: _obrolixindexingdatatable);
            List<ObroLixIndexingDataEntity?> result = new List<ObroLixIndexingDataEntity?>();
            var queryResultsFilter = tableClient.QueryAsync<ObroLixIndexingDataEntity>(e => e.ObroLixCode == code);
            await foreach (var qEntity in queryResultsFilter)
            {
                result.Add(qEntity);
            }
            // The cast only changes the nullable annotation: for reference types, List<T?> and
            // List<T> are the same runtime type, so the same list object is returned without a
            // copy. An empty list means no matching rows, while null comes only from the failure
            // path.
            return (List<ObroLixIndexingDataEntity>)result;
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.TableNotFound)
        {
            Trace.WriteLine(message: "The specified table does not exist.");
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine(message: "The resource does not found.");
        }
        catch (RequestFailedException exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        catch (Exception exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        return null;
    }

        /// <summary>
    /// This method gets all the "object" entities from the database that we want to load
    /// </summary>
    /// <param name="ownerguid">owner guid (partition key) that we want to search</param>
    /// <returns>microstructure "object" entities</returns>
    public async Task<List<ObroLixIndexingDataEntity>?> GetObroLixIndexingDataEntityByOwnerGuidAsync(string ownerguid)
    {
        // Filtering on PartitionKey alone keeps the query within one partition, and Table storage
        // returns the rows of a partition in RowKey order.
        try
        {
            var tableClient = tableServiceClient.GetTableClient(tableName: _obrolixindexingdatatable);
            List<ObroLixIndexingDataEntity?> result = new List<ObroLixIndexingDataEntity?>();
            var queryResultsFilter = tableClient.QueryAsync<ObroLixIndexingDataEntity>(e => e.PartitionKey == ownerguid);
            await foreach (var qEntity in queryResultsFilter)
            {
                result.Add(qEntity);
            }
            // An unknown ownerguid yields an empty list rather than null, so null always means a
            // caught exception.
            return (List<ObroLixIndexingDataEntity>)result;
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.TableNotFound)
        {
            Trace.WriteLine(message: "The specified table does not exist.");
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine(message: "The resource does not found.");
        }
        catch (RequestFailedException exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        catch (Exception exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        return null;
    }

    /// <summary>
    /// This method gets the "object" entities from the database that have the given class code and code
    /// </summary>
    /// <param name="classcode">microstructure "object" class code that we want to search</param>
    /// <param name="code">microstructure "object" code that we want to search</param>
    /// <returns>microstructure "object" entities</returns>

    public async Task<List<ObroLixIndexingDataEntity>?> GetObroLixIndexingDataEntityByMicroCodeAsync(string classcode, string code)
    {
        // This two-argument overload differs from the one-argument version only by also requiring
        // ObroLixClassCode to match. Both conditions are joined with a logical and in the single
        // filter the service evaluates, so a row with the right code but a different class code is
        // left out.
        try
        {
            var tableClient = tableServiceClient.GetTableClient(tableName: _obrolixindexingdatatable);
            List<ObroLixIndexingDataEntity?> result = new List<ObroLixIndexingDataEntity?>();
            var queryResultsFilter = tableClient.QueryAsync<ObroLixIndexingDataEntity>(e => e.ObroLixCode == code && e.ObroLixClassCode == classcode);
            await foreach (var qEntity in queryResultsFilter)
            {
                result.Add(qEntity);
            }
            return (List<ObroLixIndexingDataEntity>)result;
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.TableNotFound)
        {
            Trace.WriteLine(message: "The specified table does not exist.");
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine(message: "The resource does not found.");
        }
        catch (RequestFailedException exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        catch (Exception exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        return null;
    }

    /// <summary>
    /// This method gets the reference microstructure "object" entity from the database that we want to load
    /// </summary>
    /// <param name="obrolixkind">microstructure "object" kind that we want to search</param>
    /// <param name="classcode">microstructure "object" class code that we want to search</param>
    /// <param name="code">microstructure "object" code that we want to search</param>
    /// <returns>microstructure "object" entity</returns>
    public async Task<ObroLixIndexingDataEntity?> GetObroLixIndexingDataEntityByMicroCodeAsync(string obrolixkind, string classcode, string code)
    {
        // The three-argument overload returns one entity instead of a list: it gathers every row
        // matching kind, class code and code, then keeps only the first. For example, with matches
        // in partitions "a" and "b", the row from "a" is returned, because the service yields
        // results in PartitionKey order and then RowKey order.
        try
        {
            var tableClient = tableServiceClient.GetTableClient(tableName: _obrolixindexingdatatable);
            List<ObroLixIndexingDataEntity?> result = new List<ObroLixIndexingDataEntity?>();
            var queryResultsFilter = tableClient.QueryAsync<ObroLixIndexingDataEntity>(e => e.ObroLixKind == obrolixkind && e.ObroLixCode == code && e.ObroLixClassCode == classcode);
            await foreach (var qEntity in queryResultsFilter)
            {
                result.Add(qEntity);
            }
            // Any further matches after the first are read from the service but then discarded.
            return result.FirstOrDefault();
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.TableNotFound)
        {
            Trace.WriteLine(message: "The specified table does not exist.");
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine(message: "The resource does not found.");
        }
        catch (RequestFailedException exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        catch (Exception exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        return null;
    }
    /// <summary>
    /// This method writes a microstructure "object" entity on the database
    /// </summary>
    /// <param name="entity">microstructure "object" entity to write on database</param>
    /// <returns>true if successful; false otherwise</returns>
    public async Task<bool> SaveObroLixIndexingDataEntityAsync(ObroLixIndexingDataEntity entity)
    {
        // UpsertEntityAsync inserts the row when its PartitionKey and RowKey pair is new and
        // updates it otherwise. In the default merge mode, properties already stored on the row
        // but absent from entity keep their stored values. Upsert does not check the ETag, so
        // another writer's change to the same row is overwritten without an error.
        try
        {
            var tableclient = tableServiceClient.GetTableClient(tableName: _obrolixindexingdatatable);
            await tableclient.UpsertEntityAsync(entity);
            // true only means the request completed without an exception; the response object is
            // not inspected.
            return true;
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.TableNotFound)
        {
            Trace.WriteLine(message: "The specified table does not exist.");
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine(message: "The resource does not found.");
        }
        catch (RequestFailedException exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        catch (Exception exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        // Every caught failure, including a missing table, ends here with false after a trace
        // line, and the table is not created here.
        return false;
    }
    /// <summary>
    /// This method deletes a microstructure "object" entity on the database
    /// </summary>
    /// <param name="entity">microstructure "object" entity to delete database</param>
    /// <returns>true if successful; false otherwise</returns>
    public async Task<bool> DeleteObroLixIndexingDataEntityAsync(ObroLixIndexingDataEntity entity)
    {
        // Only the two keys of entity are sent, so its other properties have no bearing on which
        // row is removed. No ETag is passed, so the delete does not depend on the row's current
        // version.
        try
        {
            var tableclient = tableServiceClient.GetTableClient(tableName: _obrolixindexingdatatable);
            await tableclient.DeleteEntityAsync(partitionKey: entity.PartitionKey, rowKey: entity.RowKey); // be carefull with entity field naming.
            return true;
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.TableNotFound)
        {
            Trace.WriteLine(message: "The specified table does not exist.");
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine(message: "The resource does not found.");
        }
        catch (RequestFailedException exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        catch (Exception exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        // A false result gives no cause; the trace line written by the matching handler is the
        // only record of why the delete failed.
        return false;
    }

    //Credit service

    /// <summary>
    /// This method gets the credit item entity from the database that we want to load
    /// </summary>
    /// <param name="rowkey">credit item row key that we want to search</param>
    /// <returns>credit item entity</returns>
    public async Task<PELTAVIACreditItemDataEntity?> GetPELTAVIACreditItemDataEntityAsync(string rowkey)
    {
        // This follows the same pattern as the indexing lookup by RowKey, but uses the credit
        // table: RowKey alone is matched across all partitions, and the first row yielded, or
        // null, is returned.
        try
        {
            // _axicreditdatatable names the credit table; every credit method uses it, and none of
            // them touches the indexing table.
            var tableClient = tableServiceClient.GetTableClient(tableName: _axicreditdatatable);
            List<PELTAVIACreditItemDataEntity?> result = new List<PELTAVIACreditItemDataEntity?>();
            var queryResultsFilter = tableClient.QueryAsync<PELTAVIACreditItemDataEntity>(e => e.RowKey == rowkey);
            await foreach (var qEntity in queryResultsFilter)
            {
                result.Add(qEntity);
            }
            return result.FirstOrDefault();
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.TableNotFound)
        {
            Trace.WriteLine(message: "The specified table does not exist.");
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine(message: "The resource does not found.");
        }
        catch (RequestFailedException exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        catch (Exception exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        return null;
    }

    /// <summary>
    /// This method gets the credit item entities of a user from the database
    /// </summary>
    /// <param name="guid">user guid (partition key) that we want to search</param>
    /// <returns>credit item entities</returns>
    public async Task<List<PELTAVIACreditItemDataEntity>?> GetPELTAVIACreditItemDataEntityByUserGuidAsync(string guid)
    {
        // PartitionKey is matched against guid, so each call reads a single partition and returns
        // its rows in RowKey order.
        try
        {
            var tableClient = tableServiceClient.GetTableClient(tableName: _axicreditdatatable);
            List<PELTAVIACreditItemDataEntity?> result = new List<PELTAVIACreditItemDataEntity?>();
            var queryResultsFilter = tableClient.QueryAsync<PELTAVIACreditItemDataEntity>(e => e.PartitionKey == guid);
            await foreach (var qEntity in queryResultsFilter)
            {
                result.Add(qEntity);
            }
            // The cast only changes the nullable annotation and returns the same list. An unknown
            // guid gives an empty list, so null still means a caught failure.
            return (List<PELTAVIACreditItemDataEntity>)result;
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.TableNotFound)
        {
            Trace.WriteLine(message: "The specified table does not exist.");
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine(message: "The resource does not found.");
        }
        catch (RequestFailedException exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        catch (Exception exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        return null;
    }

    /// <summary>
    /// This method writes a credit item entity on the database
    /// </summary>
    /// <param name="entity">credit item entity to write on database</param>
    /// <returns>true if successful; false otherwise</returns>
    public async Task<bool> SavePELTAVIACreditItemDataEntityAsync(PELTAVIACreditItemDataEntity entity)
    {
        // The credit upsert behaves like the indexing one: the row is created if its keys are new,
        // and otherwise merged into the stored row without an ETag check.
        try
        {
            var tableclient = tableServiceClient.GetTableClient(tableName: _axicreditdatatable);
            await tableclient.UpsertEntityAsync(entity);
            // Callers cannot tell an insert from an update by this result; both return true.
            return true;
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.TableNotFound)
        {
            Trace.WriteLine(message: "The specified table does not exist.");
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine(message: "The resource does not found.");
        }
        catch (RequestFailedException exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        catch (Exception exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        return false;
    }

    /// <summary>
    /// This method deletes a credit item entity on the database
    /// </summary>
    /// <param name="entity">credit item entity to delete database</param>
    /// <returns>true if successful; false otherwise</returns>
    public async Task<bool> DeletePELTAVIACreditItemDataEntityAsync(PELTAVIACreditItemDataEntity entity)
    {
        // The row to remove is identified only by entity.PartitionKey and entity.RowKey in the
        // credit table, with no version condition.
        try
        {
            var tableclient = tableServiceClient.GetTableClient(tableName: _axicreditdatatable);
            await tableclient.DeleteEntityAsync(partitionKey: entity.PartitionKey, rowKey: entity.RowKey); // be carefull with entity field naming.
            return true;
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.TableNotFound)
        {
            Trace.WriteLine(message: "The specified table does not exist.");
        }
        catch (RequestFailedException exception) when (exception.ErrorCode == TableErrorCode.ResourceNotFound)
        {
            Trace.WriteLine(message: "The resource does not found.");
        }
        catch (RequestFailedException exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        catch (Exception exception)
        {
            Trace.WriteLine(message: $"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {exception.Message}");
        }
        // false covers every caught failure; a caller that needs the cause must read the Trace
        // output written by the matching handler above.
        return false;
    }

    #endregion Public methods

}

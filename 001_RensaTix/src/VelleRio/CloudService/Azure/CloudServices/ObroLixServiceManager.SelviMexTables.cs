/*
 * Reads, writes and deletes entities in four Azure Table Storage tables through the shared
 * TableServiceClient, with one method per query shape. Each method asks that client for a
 * TableClient by one of the table-name constants and then runs a single query, upsert or delete.
 * Exceptions raised inside the try blocks are written to Trace rather than rethrown. Query methods
 * drain the AsyncPageable into a List and return either the whole list or its first element, so a
 * failed query gives null and a query with no matches gives an empty list. Save methods upsert in
 * Merge mode, delete methods remove by partition and row key, and both report the outcome as a
 * bool.
 */
using Azure.Data.Tables;
using Azure.Data.Tables.Models;
using Azure;
using System.Diagnostics;
using System.Reflection;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace VelleRio.CloudService.Azure.CloudServices
{
    public partial class ObroLixServiceManager
    {
        /// <summary>
        /// Every method here reads this field to get a TableClient, so it must be set before any of
        /// them is called. Query methods read it outside their try block, so a null here reaches
        /// their callers as an exception. Save and delete methods read it inside the try, so they
        /// return false instead.
        /// </summary>
        private TableServiceClient tableServiceClient;
        #region "Constance"the data table name

        /// <summary>
        /// Each constant names one table. All four are used below: curator deletes, user rows, the
        /// main selvimex rows and the selvimex item rows.
        /// </summary>
        const String _axicuratordatatable = "axicuratordatatable";
        const String _selvimexuserdatatable = "selvimexuserdatatable";
        /// <summary>
        /// 儲存 selvimex 的主文件,包括文件類型,作者
        /// </summary>
        const String selvimexdatatable = "selvimexdatatable";
        /// <summary>
        /// 儲存 selvimex 的類別的data table
        /// </summary>
        const String selvimexitemdatatable = "selvimexitemdatatable";
        #endregion

        /// <summary>
        /// Delete the curator data entity
        /// </summary>
        /// <returns>true when the entity was deleted.</returns>
        public async Task<bool> DeleteAICPRDataItemEntityAsync(PELTAVIACuratorDataEntity entity)
        {
            // Every failure branch below only logs and then falls through to return false. Callers
            // therefore can't tell a missing table, a missing entity and a network error apart by
            // the result.
            try
            {
                TableClient tableClient =
                    tableServiceClient.GetTableClient(tableName: _axicuratordatatable);

                // Only the two keys are sent and no ETag from the entity is passed, so the delete
                // does not check whether the row changed after the caller read it.
                _ = await tableClient.DeleteEntityAsync(partitionKey: entity.PartitionKey, rowKey: entity.RowKey);

                return true;
            }
            catch (RequestFailedException e)
            when (e.ErrorCode == TableErrorCode.TableNotFound)
            {
                // Exception filters are tested from top to bottom. This branch and the
                // ResourceNotFound branch get their own messages before the general
                // RequestFailedException handler is reached.
                Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException e)
            when (e.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException e)
            {
                // Service errors with any other error code land here and are logged with the name
                // that reflection gives for the current method.
                Trace.WriteLine($"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
            }
            catch (Exception ex)
            {
                // Failures that are not service errors are also caught here, such as a null entity
                // or a null client, so they reach the caller only as false.
                Trace.WriteLine($"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {ex.Message}");
            }
            return false;
        }

        #region "PELTAVIA Book User data table"

        /// <summary>
        /// Get All the book user informtion by UserGuid
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>

        public async Task<List<SelviMexUserDataEntity>> GetSelviMexUserDataEntityByUserGuidAsync(string guid)
        {
            // The client is created before the try. A failure at this point propagates to the
            // caller instead of turning into a null result.
            TableClient tableClient =
                       tableServiceClient.GetTableClient(tableName: _selvimexuserdatatable);
            try
            {
                List<SelviMexUserDataEntity> userinfos =
                        new List<SelviMexUserDataEntity>();

                // The lambda is translated into a server-side filter on PartitionKey. For guid
                // "abc", only the rows of partition "abc" come back, across however many pages the
                // service sends.
                AsyncPageable<SelviMexUserDataEntity> queryResultsLINQ =
               tableClient.QueryAsync<SelviMexUserDataEntity>(filter: e => e.PartitionKey == guid);

                // await foreach requests further pages as it goes, so the whole partition is held
                // in memory before the list is returned.
                await foreach (SelviMexUserDataEntity qEntity in queryResultsLINQ)
                {
                    userinfos.Add(qEntity);
                }
                return userinfos;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message ?? "");
            }

            // This line is reached only after an exception. Callers see null on failure but an
            // empty list when the partition has no rows, so they must check for both.
            return null;
        }

        /// <summary>
        /// This method filters on RowKey alone, so the service has to look through every partition.
        /// The list can hold one entity from each partition whose row key equals guid.
        /// </summary>
        public async Task<List<SelviMexUserDataEntity>> GetSelviMexUserDataEntityBySelviMexrGuidAsync(string guid)
        {
            TableClient tableClient =
                       tableServiceClient.GetTableClient(tableName: _selvimexuserdatatable);
            try
            {
                List<SelviMexUserDataEntity> userinfos =
                        new List<SelviMexUserDataEntity>();

                AsyncPageable<SelviMexUserDataEntity> queryResultsLINQ =
               tableClient.QueryAsync<SelviMexUserDataEntity>(filter: e => e.RowKey == guid);

                await foreach (SelviMexUserDataEntity qEntity in queryResultsLINQ)
                {
                    userinfos.Add(qEntity);
                }
                return userinfos;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message ?? "");
            }
            return null;
        }
        /// <summary>
        /// Get SelviMex User data by unique combinated guid : book guid + user guid
        /// </summary>
        /// <param name="userguid"></param>
        /// <param name="selvimexguid"></param>
        /// <returns></returns>
        public async Task<SelviMexUserDataEntity> GetSelviMexUserDataEntityAsync(string userguid, string selvimexguid)
        {
            // The selvimex guid is used as the partition key and the user guid as the row key.
            // Passing the arguments in the wrong order will not find the row.
            TableClient tableClient =
                       tableServiceClient.GetTableClient(tableName: _selvimexuserdatatable);

            try
            {
                List<SelviMexUserDataEntity> userinfos =
                        new List<SelviMexUserDataEntity>();

                // With both keys fixed this is a point query. For userguid "u1" and selvimexguid
                // "b7", the filter is PartitionKey 'b7' and RowKey 'u1'.
                AsyncPageable<SelviMexUserDataEntity> queryResultsLINQ =
               tableClient.QueryAsync<SelviMexUserDataEntity>(filter: e =>
               e.PartitionKey == selvimexguid &&
               e.RowKey == userguid
               );

                await foreach (SelviMexUserDataEntity qEntity in queryResultsLINQ)
                {
                    userinfos.Add(qEntity);
                }

                // PartitionKey and RowKey are unique as a pair, so the list holds zero or one
                // entity. FirstOrDefault returns null when no row exists, and callers can't tell
                // that apart from the null returned on failure.
                return userinfos.FirstOrDefault();
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message ?? "");
            }

            return null;
        }
        /// <summary>
        /// Save SelviMexUserDataEntity in Cloud Data Table asynchronously
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public async Task<bool> SaveSelviMexUserDataEntityAsync(SelviMexUserDataEntity entity)
        {
            try
            {
                TableClient tableClient =
                                   tableServiceClient.GetTableClient(tableName: _selvimexuserdatatable);

                // A Merge upsert inserts the row if its key pair is new. Otherwise it overwrites
                // only the properties this entity carries and leaves other stored properties in
                // place. The response is not inspected.
                var result = await
               tableClient.UpsertEntityAsync<SelviMexUserDataEntity>(entity, TableUpdateMode.Merge);

                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine("SaveSelviMexDataEntityAsync =" + e.Message);
            }
            return false;
        }

        public async Task<bool> DeleteSelviMexUserDataEntityAsync(SelviMexUserDataEntity entity)
        {
            try
            {
                TableClient tableClient =
                       tableServiceClient.GetTableClient(tableName: _selvimexuserdatatable);

                // Only PartitionKey and RowKey are read from the argument, so an entity that holds
                // nothing but those two keys is enough.
                _ = await tableClient.DeleteEntityAsync(
                    partitionKey: entity.PartitionKey, rowKey: entity.RowKey);
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine("DeleteSelviMexDataEntity = " + e.Message);
            }
            return false;
        }
        #endregion

        #region "Data Table : selvimextabledata

        public async Task<List<SelviMexDataEntity>> GetSelviMexDataEntityAsync(DateTime today)
        {
            // The query below has no filter, so every row of the selvimex table is paged in and
            // returned.
            TableClient tableClient =
                tableServiceClient.GetTableClient(selvimexdatatable);
            try
            {
                List<SelviMexDataEntity> userinfos =
                        new List<SelviMexDataEntity>();
                AsyncPageable<SelviMexDataEntity> queryResultsLINQt =
                    tableClient.QueryAsync<SelviMexDataEntity>();

                await foreach (SelviMexDataEntity qEntity in queryResultsLINQt)
                {
                    userinfos.Add(qEntity);
                }
                return userinfos;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message ?? "");
            }

            return null;
        }
        /// <summary>
        /// This looks up by row key across all partitions and keeps only the first match.
        /// GetSelviMexDataEntityByRowKeyAsync below runs the same query.
        /// </summary>
        public async Task<SelviMexDataEntity> GetSelviMexDataEntityByGuidAsync(string guid)
       {
            TableClient tableClient =
                tableServiceClient.GetTableClient(selvimexdatatable);
            try
            {
                List<SelviMexDataEntity> selvimexs = new List<SelviMexDataEntity>();

                AsyncPageable<SelviMexDataEntity> queryResultsLINQ =
               tableClient.QueryAsync<SelviMexDataEntity>(filter:
               e =>
                    e.RowKey == guid);

                await foreach (SelviMexDataEntity qEntity in queryResultsLINQ)
                {
                    selvimexs.Add(qEntity);
                }
                // The service returns rows ordered by partition key and then row key. If two
                // partitions hold this row key, the row with the lower partition key is the one
                // returned.
                return selvimexs.FirstOrDefault();
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message ?? "");
            }

            return null;
        }

        public async Task<SelviMexDataEntity> GetSelviMexDataEntityAsync(string guid)
        {
            TableClient tableClient =
                tableServiceClient.GetTableClient(selvimexdatatable);
            try
            {
                List<SelviMexDataEntity> selvimexs =
                        new List<SelviMexDataEntity>();

                // MicroDocumentGuid is an ordinary property, not a key, so the service has to
                // examine every row. Only the first match is kept, even when several rows share
                // the value.
                AsyncPageable<SelviMexDataEntity> queryResultsLINQ =
               tableClient.QueryAsync<SelviMexDataEntity>(filter:
               e =>
                    e.MicroDocumentGuid == guid);

                await foreach (SelviMexDataEntity qEntity in queryResultsLINQ)
                {
                    selvimexs.Add(qEntity);
                }

                return selvimexs.FirstOrDefault();
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message ?? "");
            }

            return null;
        }
        public async Task<SelviMexDataEntity> GetSelviMexDataEntityByRowKeyAsync(string guid)
        {
            TableClient tableClient =
                tableServiceClient.GetTableClient(selvimexdatatable);
            try
            {
                List<SelviMexDataEntity> selvimexs =
                        new List<SelviMexDataEntity>();

                AsyncPageable<SelviMexDataEntity> queryResultsLINQ =
               tableClient.QueryAsync<SelviMexDataEntity>(filter:
               e =>
                    e.RowKey == guid);

                await foreach (SelviMexDataEntity qEntity in queryResultsLINQ)
                {
                    selvimexs.Add(qEntity);
                }

                // Returns null both when nothing matches and when the query failed.
                return selvimexs.FirstOrDefault();
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message ?? "");
            }

            return null;
        }
        public async Task<List<SelviMexDataEntity>> GetSelviMexDataEntityByUserIDAsync(string userid)
        {
            TableClient tableClient =
                tableServiceClient.GetTableClient(selvimexdatatable);
            try
            {
                List<SelviMexDataEntity> selvimexs =
                        new List<SelviMexDataEntity>();

                // The partition key is compared with the user id, so this query reads a single
                // partition and returns every row stored under that id.
                AsyncPageable<SelviMexDataEntity> queryResultsLINQ =
               tableClient.QueryAsync<SelviMexDataEntity>(filter:
               e =>
                    e.PartitionKey == userid);

                await foreach (SelviMexDataEntity qEntity in queryResultsLINQ)
                {
                    selvimexs.Add(qEntity);
                }

                return selvimexs;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message ?? "");
            }
            return null;
        }

        public async Task<List<SelviMexDataEntity>> GetSelviMexDataEntityByMicroCodeAsync(string code)
        {
            TableClient tableClient =
                tableServiceClient.GetTableClient(selvimexdatatable);
            try
            {
                List<SelviMexDataEntity> selvimexs =
                        new List<SelviMexDataEntity>();

                // Ukey is a plain property compared with exact string equality. Matching rows from
                // every partition are returned, in partition and row key order.
                AsyncPageable<SelviMexDataEntity> queryResultsLINQ =
               tableClient.QueryAsync<SelviMexDataEntity>(filter:
               e =>
                    e.Ukey == code);

                await foreach (SelviMexDataEntity qEntity in queryResultsLINQ)
                {
                    selvimexs.Add(qEntity);
                }

                return selvimexs;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message ?? "");
            }
            return null;
        }
        public async Task<List<SelviMexDataEntity>> GetSelviMexDataEntityByObroLixIndexingCodeAsync(string classcode,string code)
        {
            TableClient tableClient =
                tableServiceClient.GetTableClient(selvimexdatatable);
            try
            {
                List<SelviMexDataEntity> selvimexs =
                        new List<SelviMexDataEntity>();

                // Both conditions must hold. For classcode "A" and code "12", a row whose
                // ObroLixCode is "12" but whose ObroLixClassCode is "B" is left out.
                AsyncPageable<SelviMexDataEntity> queryResultsLINQ =
               tableClient.QueryAsync<SelviMexDataEntity>(filter:
               e =>
                    e.ObroLixClassCode == classcode &&
                    e.ObroLixCode == code);

                await foreach (SelviMexDataEntity qEntity in queryResultsLINQ)
                {
                    selvimexs.Add(qEntity);
                }

                return selvimexs;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message ?? "");
            }
            return null;
        }
        /// <summary>
        /// This overload matches on ObroLixCode alone, so it can return rows from every class
        /// code.
        /// </summary>
        public async Task<List<SelviMexDataEntity>> GetSelviMexDataEntityByObroLixIndexingCodeAsync(string code)
        {
            TableClient tableClient =
                tableServiceClient.GetTableClient(selvimexdatatable);
            try
            {
                List<SelviMexDataEntity> selvimexs =
                        new List<SelviMexDataEntity>();

                // Because the class code is not constrained here, this list can be larger than the
                // two-argument overload returns for the same code.
                AsyncPageable<SelviMexDataEntity> queryResultsLINQ =
               tableClient.QueryAsync<SelviMexDataEntity>(filter:
               e =>
                    e.ObroLixCode == code);

                await foreach (SelviMexDataEntity qEntity in queryResultsLINQ)
                {
                    selvimexs.Add(qEntity);
                }

                return selvimexs;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message ?? "");
            }
            return null;
        }
        /// <summary>
        /// For admin to get all selvimex
        /// </summary>
        /// <returns></returns>
        public async Task<List<SelviMexDataEntity>> GetSelviMexDataEntityAsync()
        {
            TableClient tableClient =
                tableServiceClient.GetTableClient(selvimexdatatable);
            try
            {
                List<SelviMexDataEntity> selvimexs =
                        [];
                // This reads the entire table page by page, so memory use and running time grow
                // with the number of rows.
                AsyncPageable<SelviMexDataEntity> queryResultsLINQ =
                    tableClient.QueryAsync<SelviMexDataEntity>();

                await foreach (SelviMexDataEntity qEntity in queryResultsLINQ)
                {
                    selvimexs.Add(qEntity);
                }
                return selvimexs;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message ?? "");
            }
            return null;
        }
        /// <summary>
        /// Save SelviMexInfotmation in Cloud Data Table asynchronously
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public async Task<bool> SaveSelviMexDataEntityAsync(SelviMexDataEntity entity)
        {
            try
            {
                TableClient tableClient =
                                   tableServiceClient.GetTableClient(tableName: selvimexdatatable);

                // This is the same Merge upsert as for user rows. A new key pair inserts a row,
                // and an existing one has only the supplied properties replaced.
                var result = await
               tableClient.UpsertEntityAsync(entity, TableUpdateMode.Merge);

                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine("SaveSelviMexDataEntityAsync =" + e.Message);
            }
            return false;
        }

        public async Task<bool> DeleteSelviMexDataEntity(SelviMexDataEntity entity)
        {
            try
            {
                TableClient tableClient =
                       tableServiceClient.GetTableClient(tableName: selvimexdatatable);

                // Only the row matching both keys is deleted. Nothing in the item or user tables
                // is touched by this call.
                _ = await tableClient.DeleteEntityAsync(
                    partitionKey: entity.PartitionKey, rowKey: entity.RowKey);
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine("DeleteSelviMexDataEntity = " + e.Message);
            }
            return false;
        }

        #endregion
        #region "Data Table : selvimexitemdata
        /// <summary>
        /// Get All the selvimex item by selvimex Guid
        /// </summary>
        /// <param name="selvimexitemguid"></param>
        /// <returns></returns>
        public async Task<List<SelviMexDataItemEntity>> GetSelviMexDataItemEntityAsync(string selvimexitemguid)
        {
            TableClient tableClient =
                tableServiceClient.GetTableClient(selvimexitemdatatable);
            try
            {
                List<SelviMexDataItemEntity> selvimexs =
                        new List<SelviMexDataItemEntity>();

                // This returns every item whose partition key equals the argument, all read from
                // that one partition.
                AsyncPageable<SelviMexDataItemEntity> queryResultsLINQ =
               tableClient.QueryAsync<SelviMexDataItemEntity>(filter:
               e =>
                    e.PartitionKey == selvimexitemguid);

                await foreach (SelviMexDataItemEntity qEntity in queryResultsLINQ)
                {
                    selvimexs.Add(qEntity);
                }

                return selvimexs;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message ?? "");
            }

            return null;
        }

        public async Task<SelviMexDataItemEntity> GetSelviMexDataItemEntityByRowkeyAsync(string guid)
        {
            TableClient tableClient =
                tableServiceClient.GetTableClient(selvimexitemdatatable);
            try
            {
                List<SelviMexDataItemEntity> selvimexs =
                        new List<SelviMexDataItemEntity>();

                // A row key is unique only within its partition. The first match in partition
                // order is returned, or null when none match.
                AsyncPageable<SelviMexDataItemEntity> queryResultsLINQ =
               tableClient.QueryAsync<SelviMexDataItemEntity>(filter:
               e =>
                    e.RowKey == guid);

                await foreach (SelviMexDataItemEntity qEntity in queryResultsLINQ)
                {
                    selvimexs.Add(qEntity);
                }

                // An empty result and a failed query both end as null for the caller.
                return selvimexs.FirstOrDefault(); ;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message ?? "");
            }
            return null;
        }
        /// <summary>
        /// Save SelviMexItemInfotmation in Cloud Data Table asynchronously
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public async Task<bool> SaveSelviMexDataItemEntityAsync(SelviMexDataItemEntity entity)
        {
            try
            {
                TableClient tableClient =
                                   tableServiceClient.GetTableClient(tableName: selvimexitemdatatable);

                // Upsert does not check the entity's ETag, so a copy read earlier can still
                // overwrite newer values of the properties it carries.
                var result = await tableClient.UpsertEntityAsync(entity, TableUpdateMode.Merge);

                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine("SaveSelviMexDataItemEntityAsync =" + e.Message);
            }
            // false covers service errors as well as a null entity or a null client, and each of
            // these is logged through Trace first.
            return false;
        }
        #endregion
    }
}

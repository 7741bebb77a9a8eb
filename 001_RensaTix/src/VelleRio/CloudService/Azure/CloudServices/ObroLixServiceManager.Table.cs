/*
 * Reads, upserts and deletes Azure Table Storage rows for sign-in item and curator entities, and
 * for generic entity types whose table client is resolved per type or per partition. Each public
 * method catches any exception raised inside its try block, writes a trace line and reports
 * failure as false or null instead of throwing. Because of this, a lookup that returns null may
 * mean no row matched or that the request failed. Lookups stream every matching row into a list
 * and return the first one. Batch deletion groups entities by partition, builds an OR filter of
 * row keys with BuildRowKeyBatchQueryFilter, re-reads those rows and deletes each one with its
 * fresh ETag, retrying a chunk after a 412 conflict.
 */
using Azure;
using Azure.Data.Tables;
using Azure.Data.Tables.Models;
using VelleRio.CloudService.Azure.TableDataEntity;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;


namespace VelleRio.CloudService.Azure.CloudServices
{
    public partial class ObroLixServiceManager
    {
        #region table data mapping

        /// <summary>
        /// Builds the OData filter that DeleteTableDataBatchAsync uses to re-read one chunk of
        /// rows. Blank or whitespace keys are dropped. CreateQueryFilter quotes each key and
        /// doubles any embedded single quote. For example, ["r1", " ", "r2"] gives "RowKey eq 'r1'
        /// or RowKey eq 'r2'".
        /// </summary>
        static string BuildRowKeyBatchQueryFilter(IEnumerable<string> rowKeys)
        {
            var filters = rowKeys
                .Where(rowKey => !string.IsNullOrWhiteSpace(rowKey))
                .Select(rowKey => TableClient.CreateQueryFilter($"RowKey eq {rowKey}"))
                .ToList();

            // No usable key is left, so an empty string is returned. The caller checks for it and
            // skips the chunk instead of running a query with no restriction.
            if (filters.Count == 0)
            {
                return string.Empty;
            }

            // A single comparison is returned as is, without an " or " joiner.
            if (filters.Count == 1)
            {
                return filters[0];
            }

            // The comparisons are joined with "or" so that any listed row key matches. The caller
            // chunks by 15, which caps the number of comparisons.
            return string.Join(" or ", filters);
        }

        /// <summary>
        /// Upserts the entity through the table client resolved for T. It returns true on success
        /// and false after tracing any exception. UpsertEntityAsync without a mode argument merges,
        /// so properties absent from the entity stay on an existing row.
        /// </summary>
        public async Task<bool> SaveTableDataAsync<T>(T entity) where T : class, ITableEntity, new()
        {

            try
            {
                await ResolveTableClientFor<T>().UpsertEntityAsync<T>(entity);
                return true;
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.TableNotFound)
            {
                // A missing table is reported as false; the table is not created here.
                Trace.WriteLine($"The specified table does not exist.");
                return false;
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine($"The resource does not found.");
                return false;
            }
            catch (RequestFailedException e)
            {
                // Other storage failures trace the service's message and also return false.
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {e.Message}");
                return false;
            }
            catch (Exception exc)
            {
                // Non-storage exceptions end in false too, so nothing thrown inside the try
                // reaches the caller.
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {exc.Message}");
                return false;
            }
        }

        /// <summary>
        /// Deletes by partition and row key through the table client resolved for T. No ETag is
        /// passed, so the delete does not depend on whether the row changed after it was read. It
        /// returns false after tracing any exception.
        /// </summary>
        public async Task<bool> DeleteTableDataAsync<T>(T entity) where T : class, ITableEntity, new()
        {
            try
            {
                await ResolveTableClientFor<T>().DeleteEntityAsync(entity.PartitionKey, entity.RowKey);

                return true;
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine($"The specified table does not exist.");
                return false;
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine($"The resource does not found.");
                return false;
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {e.Message}");
                return false;
            }
            catch (Exception exc)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {exc.Message}");
                return false;
            }
        }

        /// <summary>
        /// Deletes many entities in chunks and returns true once every chunk is done or there is
        /// nothing to delete. It returns false on a missing table or resource, or on any other
        /// exception. A chunk that partly succeeded before a failure is not rolled back. Input
        /// entities that are no longer stored are skipped silently.
        /// </summary>
        public async Task<bool> DeleteTableDataBatchAsync<T>(IEnumerable<T> entities) where T : class, ITableEntity, new()
        {
            try
            {
                // Null items are dropped and the sequence is materialized once. A null input
                // sequence counts as nothing to delete.
                var entityList = entities?.Where(entity => entity is not null).ToList();
                // An empty request counts as success.
                if (entityList is null || entityList.Count == 0)
                {
                    return true;
                }

                // Grouping by partition key lets each group use one table client and one row-key
                // filter; a group is taken 15 rows at a time, so a filter stays within the
                // service's 15 comparisons.
                foreach (var partitionEntities in entityList.GroupBy(entity => entity.PartitionKey).SelectMany(group => group.Chunk(15)))
                {
                    // Chunk never yields an empty array, so index 0 exists, and every entity in a
                    // chunk shares this partition key.
                    var partitionKey = partitionEntities[0].PartitionKey;
                    // One client is resolved per chunk and reused for both the query and every
                    // delete in that chunk.
                    var tableClient = ResolveTableClientForPartition<T>(partitionKey);
                    // This sequence is lazy; it is enumerated inside BuildRowKeyBatchQueryFilter.
                    var rowKeys = partitionEntities.Select(entity => entity.RowKey);
                    var rowKeyBatchQueryFilter = BuildRowKeyBatchQueryFilter(rowKeys);
                    // Counts the tries for this chunk and scales the back-off delay after each
                    // conflict.
                    var attempt = 1;

                    // A chunk whose row keys are all blank is skipped without querying.
                    if (string.IsNullOrWhiteSpace(rowKeyBatchQueryFilter))
                    {
                        continue;
                    }

                    // Repeats the whole query-and-delete for this chunk until it completes, or
                    // until a not-found error returns false.
                    while (true)
                    {
                        try
                        {
                            // The rows are re-read so that each delete carries the ETag currently
                            // stored. Input rows that no longer exist are simply not returned.
                            var refreshedEntities = tableClient.QueryAsync<T>(
                                filter: rowKeyBatchQueryFilter,
                                cancellationToken: default);

                            await foreach (var entity in refreshedEntities)
                            {
                                // The delete is conditional on the ETag. If the row changed after
                                // the query, the service answers 412 and the catch below retries
                                // the chunk.
                                await tableClient.DeleteEntityAsync(entity.PartitionKey, entity.RowKey, entity.ETag);
                            }

                            // The loop ends only after every returned row has been deleted.
                            break;
                        }
                        catch (RequestFailedException e) when (e.Status == 412)
                        {
                            // On a retry the chunk is queried again, so rows already deleted drop
                            // out and only the remaining ones are retried. The delay grows
                            // linearly: 240 ms after the first conflict and 360 ms after the
                            // second.
                            attempt++;
                            await Task.Delay(TimeSpan.FromMilliseconds(120 * attempt));
                        }
                        catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.TableNotFound)
                        {
                            // Returns at once, leaving any earlier chunks already deleted.
                            Trace.WriteLine($"The specified table does not exist.");
                            return false;
                        }
                        catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.ResourceNotFound)
                        {
                            // Other request failures inside the loop are not caught here. They
                            // pass to the outer handlers, which also return false.
                            Trace.WriteLine($"The resource does not found.");
                            return false;
                        }
                    }
                }

                // Reached only after every chunk has finished its loop.
                return true;
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.TableNotFound)
            {
                // The outer handlers cover exceptions raised outside the inner try, or ones its
                // filters did not match.
                Trace.WriteLine($"The specified table does not exist.");
                return false;
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine($"The resource does not found.");
                return false;
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {e.Message}");
                return false;
            }
            catch (Exception exc)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {exc.Message}");
                return false;
            }
        }

        #endregion

        #region PELTAVIAPlatformUserSignInItemEntity

        /// <summary>
        /// Finds a sign-in item whose field, chosen by kind, equals querystring. The SDK translates
        /// each lambda filter into an OData query across all partitions. It returns the first
        /// match. It returns null when nothing matches, when kind has no case, or after tracing any
        /// exception.
        /// </summary>
        public async Task<PELTAVIAPlatformUserSignInItemEntity> GetPELTAVIAPlatformUserSignInItemEntityAsync(UserDataQueryKind kind, string querystring)
        {
            var tableClient = tableServiceClient.GetTableClient(_axiplatformuserdatatable);

            try
            {
                List<PELTAVIAPlatformUserSignInItemEntity> collections = new();

                // A kind without a case leaves collections empty, so the method returns null.
                switch (kind)
                {
                    case UserDataQueryKind.UserID:

                        // await foreach fetches result pages lazily. All matches are buffered even
                        // though only the first is returned.
                        var ecollector_UserID = tableClient.QueryAsync<PELTAVIAPlatformUserSignInItemEntity>(filter: e => e.UserID == querystring);

                        await foreach (var item in ecollector_UserID)
                        {
                            collections.Add(item);
                        }

                        break;

                    case UserDataQueryKind.CertificationID:

                        var ecollector_CertificationID = tableClient.QueryAsync<PELTAVIAPlatformUserSignInItemEntity>(filter: e => e.CertificationID == querystring);

                        await foreach (var item in ecollector_CertificationID)
                        {
                            collections.Add(item);
                        }

                        break;

                    case UserDataQueryKind.ControlAuthorizationCode:

                        var ecollector_ControlAuthorizationCode = tableClient.QueryAsync<PELTAVIAPlatformUserSignInItemEntity>(filter: e => e.ControlAuthorizationCode == querystring);

                        await foreach (var item in ecollector_ControlAuthorizationCode)
                        {
                            collections.Add(item);
                        }

                        break;


                    case UserDataQueryKind.MobilePhoneNo:

                        // The MobilePhoneNo kind is compared against the UserPhoneNumberID
                        // property.
                        var ecollector_UserPhoneNumberID = tableClient.QueryAsync<PELTAVIAPlatformUserSignInItemEntity>(filter: e => e.UserPhoneNumberID == querystring);

                        await foreach (var item in ecollector_UserPhoneNumberID)
                        {
                            collections.Add(item);
                        }


                        break;

                    case UserDataQueryKind.RemoteSignAccessCode:

                        var ecollector_RemoteSignAccessCode = tableClient.QueryAsync<PELTAVIAPlatformUserSignInItemEntity>(filter: e => e.RemoteSignAccessCode == querystring);

                        await foreach (var item in ecollector_RemoteSignAccessCode)
                        {
                            collections.Add(item);
                        }

                        break;

                    case UserDataQueryKind.RemotePeerSignAccessCode:

                        var ecollector_RemotePeerSignAccessCode = tableClient.QueryAsync<PELTAVIAPlatformUserSignInItemEntity>(filter: e => e.RemotePeerSignAccessCode == querystring);

                        await foreach (var item in ecollector_RemotePeerSignAccessCode)
                        {
                            collections.Add(item);
                        }

                        break;


                }



                // When several rows match, the first one follows the order the service returns,
                // which is partition key then row key.
                return collections.FirstOrDefault();

            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.TableNotFound)
            {
                // Null here means failure, not absence, although the caller sees the same value.
                Trace.WriteLine($"The specified table does not exist.");
                return null;
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine($"The resource does not found.");
                return null;
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {e.Message}");
                return null;
            }
            catch (Exception exc)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {exc.Message}");
                return null;
            }

        }

        /// <summary>
        /// Looks up a sign-in item by row key alone, in any partition. It returns the first match,
        /// or null when none is found or after any exception.
        /// </summary>
        public async Task<PELTAVIAPlatformUserSignInItemEntity> GetPELTAVIAPlatformUserSignInItemEntityAsync(string guid)
        {
            var tableClient = tableServiceClient.GetTableClient(_axiplatformuserdatatable);

            try
            {
                List<PELTAVIAPlatformUserSignInItemEntity> collections = new();

                var ecollector = tableClient.QueryAsync<PELTAVIAPlatformUserSignInItemEntity>(filter: e => e.RowKey == guid);

                await foreach (var item in ecollector)
                {
                    collections.Add(item);
                }

                return collections.FirstOrDefault();

            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine($"The specified table does not exist.");
                return null;
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine($"The resource does not found.");
                return null;
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {e.Message}");
                return null;
            }
            catch (Exception exc)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {exc.Message}");
                return null;
            }

        }

        /// <summary>
        /// Upserts into the table named by _axiplatformuserdatatable, merging with any existing row
        /// as the generic save does. It returns true on success and false after tracing any
        /// exception.
        /// </summary>
        public async Task<bool> SavePELTAVIAPlatformUserSignInItemEntityAsync(PELTAVIAPlatformUserSignInItemEntity entity)
        {
            try
            {

                await tableServiceClient.GetTableClient(_axiplatformuserdatatable).UpsertEntityAsync<PELTAVIAPlatformUserSignInItemEntity>(entity);
                return true;
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine($"The specified table does not exist.");
                return false;
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine($"The resource does not found.");
                return false;
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {e.Message}");
                return false;
            }
            catch (Exception exc)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {exc.Message}");
                return false;
            }


        }

        /// <summary>
        /// Deletes the row with the entity's keys and no ETag condition. It returns false after
        /// tracing any exception.
        /// </summary>
        public async Task<bool> DeletePELTAVIAPlatformUserSignInItemEntityAsync(PELTAVIAPlatformUserSignInItemEntity entity)
        {
            try
            {
                await tableServiceClient.GetTableClient(_axiplatformuserdatatable).DeleteEntityAsync(entity.PartitionKey, entity.RowKey);

                return true;
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine($"The specified table does not exist.");
                return false;
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine($"The resource does not found.");
                return false;
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {e.Message}");
                return false;
            }
            catch (Exception exc)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {exc.Message}");
                return false;
            }
        }



        #endregion

        #region PELTAVIACuratorDataEntity

        /// <summary>
        /// Looks up a curator row where both the platform and the device UID match. It returns the
        /// first match in service order, or null when none is found or after any exception.
        /// </summary>
        public async Task<PELTAVIACuratorDataEntity> GetPELTAVIACuratorDataEntityByCuratorUIDAsync(string platform, string duid)
        {
            var tableClient = tableServiceClient.GetTableClient(_axicuratordatatable);

            try
            {
                List<PELTAVIACuratorDataEntity> collections = new();

                var ecollector = tableClient.QueryAsync<PELTAVIACuratorDataEntity>(filter: e => e.CuratorPlatform == platform && e.CuratorDeviceUID == duid);

                await foreach (var item in ecollector)
                {
                    collections.Add(item);
                }

                return collections.FirstOrDefault();

            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine($"The specified table does not exist.");
                return null;
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine($"The resource does not found.");
                return null;
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {e.Message}");
                return null;
            }
            catch (Exception exc)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {exc.Message}");
                return null;
            }

        }

        /// <summary>
        /// Looks up a curator row by row key alone, in any partition. It returns null when none is
        /// found or on failure.
        /// </summary>
        public async Task<PELTAVIACuratorDataEntity> GetPELTAVIACuratorDataEntityBuCuratorGuidAsync(string guid)
        {
            var tableClient = tableServiceClient.GetTableClient(_axicuratordatatable);

            try
            {
                List<PELTAVIACuratorDataEntity> collections = new();

                var ecollector = tableClient.QueryAsync<PELTAVIACuratorDataEntity>(filter: e => e.RowKey == guid);

                await foreach (var item in ecollector)
                {
                    collections.Add(item);
                }

                return collections.FirstOrDefault();

            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine($"The specified table does not exist.");
                return null;
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine($"The resource does not found.");
                return null;
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {e.Message}");
                return null;
            }
            catch (Exception exc)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {exc.Message}");
                return null;
            }

        }

        /// <summary>
        /// Looks up a curator row by MicroCode. If several rows share a code, the first in service
        /// order is returned. It returns null when none is found or on failure.
        /// </summary>
        public async Task<PELTAVIACuratorDataEntity> GetPELTAVIACuratorDataEntityByMicroCodeAsync(string code)
        {
            var tableClient = tableServiceClient.GetTableClient(_axicuratordatatable);

            try
            {
                List<PELTAVIACuratorDataEntity> collections = new();

                var ecollector = tableClient.QueryAsync<PELTAVIACuratorDataEntity>(filter: e => e.MicroCode == code);

                await foreach (var item in ecollector)
                {
                    collections.Add(item);
                }

                return collections.FirstOrDefault();

            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine($"The specified table does not exist.");
                return null;
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine($"The resource does not found.");
                return null;
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {e.Message}");
                return null;
            }
            catch (Exception exc)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {exc.Message}");
                return null;
            }

        }

        /// <summary>
        /// Upserts into the table named by _axicuratordatatable with the default merge behaviour.
        /// It returns true on success and false after tracing any exception.
        /// </summary>
        public async Task<bool> SavePELTAVIACuratorDataEntityAsync(PELTAVIACuratorDataEntity entity)
        {
            try
            {

                await tableServiceClient.GetTableClient(_axicuratordatatable).UpsertEntityAsync<PELTAVIACuratorDataEntity>(entity);
                return true;
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine($"The specified table does not exist.");
                return false;
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine($"The resource does not found.");
                return false;
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {e.Message}");
                return false;
            }
            catch (Exception exc)
            {
                Trace.WriteLine($"StorageException at " + MethodBase.GetCurrentMethod()?.Name + $" occurred: {exc.Message}");
                return false;
            }

        }


        #endregion

    }
}

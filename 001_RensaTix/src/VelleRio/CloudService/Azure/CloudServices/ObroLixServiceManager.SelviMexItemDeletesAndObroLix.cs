/*
 * Deletes SelviMex book content from Azure Table storage and reads ObroLix rows from their own
 * table. The delete methods walk a tree of rows. Each item row found under a key may have its own
 * key walked in turn. Chapter items also pull in the data entities whose partition is that item's
 * RowKey. Along the way, each item's blob data is removed before the item row itself is deleted.
 * DeleteSelviMexAllDataItemEntityAsync and DeleteSelviMexDataItemEntityNextAsync call each other
 * to reach nested chapters, and every method traces exceptions and reports failure as false or
 * null instead of throwing.
 */
using Azure;
using Azure.Data.Tables;
using Azure.Data.Tables.Models;
using VelleRio.CloudService.Azure.TableDataEntity;
using System.Linq.Expressions;

namespace VelleRio.CloudService.Azure.CloudServices
{
    public partial class ObroLixServiceManager
    {
        #region Actions on ObroLixItem

        /// <summary>
        /// Deletes one item row from the selvimexitemdatatable table by its PartitionKey and
        /// RowKey; any exception, such as a missing row, is traced and turned into false.
        /// </summary>
        public async Task<bool> DeleteSelviMexDataItemEntityAsync(SelviMexDataItemEntity entity)
        {
            try
            {
                await tableServiceClient.GetTableClient(selvimexitemdatatable).DeleteEntityAsync(entity.PartitionKey, entity.RowKey);
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("DeleteSelviMexDataItemEntityAsync = " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Deletes a whole book: its item rows, their nested chapters and blobs, then the book
        /// entity, then its "SelviMex" translations. Example: book B has items X (a
        /// BookChapterSection) and L (a SelviMexLink). For X, the data entities partitioned by X
        /// are deleted through this method, the items under X are walked, then X's blobs and X's
        /// row are removed. L is not walked; only its blobs and its row are removed. Then B and its
        /// translation rows go. The results of nested deletes are not checked, so true means only
        /// that no exception escaped.
        /// </summary>
        public async Task<bool> DeleteSelviMexAllDataItemEntityAsync(SelviMexDataEntity entity)
        {
            try
            {
                // The items returned for the book's RowKey drive the whole walk; if this is null,
                // nothing is deleted and the method returns false.
                var selvimexdataItemEntities = await GetSelviMexDataItemEntityAsync(entity.RowKey);
                if (selvimexdataItemEntities != null)
                {
                    foreach (SelviMexDataItemEntity item in selvimexdataItemEntities)
                    {
                        // A chapter item is the only kind whose RowKey is also used as the
                        // partition of further SelviMexDataEntity rows, which are books in their
                        // own right.
                        if (item.Section == "BookChapterSection")
                        {
                            // Each matching entity goes back through this method, so a chapter's
                            // sub-books lose their items, translations and entities before the
                            // chapter item itself is removed.
                            var entities = await Instance.GetTableDataAsync<SelviMexDataEntity>(e => e.PartitionKey == item.RowKey).ToListAsync();
                            foreach (SelviMexDataEntity e in entities)
                            {
                                await DeleteSelviMexAllDataItemEntityAsync(e);
                            }

                            // Walking the book's own key again would fetch this same item list and
                            // recurse without end, so an item that shares the book's key is not
                            // descended into.
                            if (entity.RowKey != item.RowKey)
                            {
                                await DeleteSelviMexDataItemEntityNextAsync(item.RowKey);
                            }
                            // The item's JSON is split across Data and DataMore, so only the
                            // joined string parses; a null result skips the blob step, but the row
                            // is still deleted.
                            var bdataitem = DravaRen.Data.JSONDataController.LoadDataFromJSON<DravaRen.Data.DataItem>(item.Data + item.DataMore);
                            if (bdataitem != null)
                            {
                                // Blobs are removed before the row, so if blob removal throws, the
                                // row survives and a later delete can still reach those blobs.
                                await RemoveAllDataItemPropertyBlobDataAsync(SelviMexDataContainer, bdataitem);
                            }
                            // The item row goes last, after everything reachable from it has been
                            // handled.
                            await DeleteSelviMexDataItemEntityAsync(item);
                        }
                        else
                        {
                            // A link row's RowKey is the linked story's key: the items under it are that story's.
                            if (entity.RowKey != item.RowKey && item.Kind is not ("SelviMexLink" or "MDXLinkDoc"))
                            {
                                // Non-chapter items are walked by their own key, which reaches any
                                // item rows filed under it.
                                await DeleteSelviMexDataItemEntityNextAsync(item.RowKey);
                            }
                            var dataitem = DravaRen.Data.JSONDataController.LoadDataFromJSON<DravaRen.Data.DataItem>(item.Data + item.DataMore);

                            if (dataitem != null)
                            {
                                await RemoveAllDataItemPropertyBlobDataAsync(SelviMexDataContainer, dataitem);
                            }

                            // Deleted even when its JSON did not parse.
                            await DeleteSelviMexDataItemEntityAsync(item);
                        }
                    }

                    // Reached only after every item has been processed; an exception in any item
                    // step skips this and leaves the book entity in place.
                    await DeleteSelviMexDataEntity(entity);

                    // Translations of the book share its RowKey as their partition and are limited
                    // to the "SelviMex" kind; a failed translation delete is traced and the loop
                    // moves on.
                    var selviMexLangItems = await Instance.GetTableDataAsync<PELTAVIALangDataItemEntity>(e => e.PartitionKey == entity.RowKey && e.Kind == "SelviMex").ToListAsync();
                    foreach (PELTAVIALangDataItemEntity peltaviaLangItem in selviMexLangItems)
                    {
                        // A translation's delete result only chooses which trace line is written;
                        // it never changes the method's return value.
                        if (!await Instance.DeleteTableDataAsync<PELTAVIALangDataItemEntity>(peltaviaLangItem))
                        {
                            System.Diagnostics.Trace.WriteLine("RemoveSelviMex PELTAVIALangDataItemEntity faile");
                        }
                        else
                        {
                            System.Diagnostics.Trace.WriteLine("RemoveSelviMex PELTAVIALangDataItemEntity successed");
                        }
                    }

                    // Translation failures above do not affect this true.
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Rows deleted before the exception stay deleted; there is no rollback.
                System.Diagnostics.Trace.WriteLine("DeleteSelviMexDataItemEntityAsync = " + ex.Message);
            }

            // Reached when the item lookup returned null or when any step threw.
            return false;
        }

        /// <summary>
        /// Deletes every item row filed under pkey, along with their nested chapters and blobs, but
        /// not any SelviMexDataEntity row or translation keyed by pkey itself. It follows the same
        /// per-item steps as DeleteSelviMexAllDataItemEntityAsync and calls back into it for the
        /// sub-books of chapters. Returns false only when the lookup gives null or an exception
        /// escapes.
        /// </summary>
        public async Task<bool> DeleteSelviMexDataItemEntityNextAsync(string pkey)
        {
            try
            {
                var selvimexdataItemEntities = await GetSelviMexDataItemEntityAsync(pkey);
                if (selvimexdataItemEntities != null)
                {
                    foreach (SelviMexDataItemEntity item in selvimexdataItemEntities)
                    {
                        if (item.Section == "BookChapterSection")
                        {
                            // Sub-books of the chapter are removed in full, translations included,
                            // through DeleteSelviMexAllDataItemEntityAsync.
                            var entities = await Instance.GetTableDataAsync<SelviMexDataEntity>(e => e.PartitionKey == item.RowKey).ToListAsync();

                            foreach (SelviMexDataEntity e in entities)
                            {
                                await DeleteSelviMexAllDataItemEntityAsync(e);
                            }

                            // Skips recursing into pkey itself, which would reload this same list
                            // forever.
                            if (item.RowKey != pkey)
                            {
                                await DeleteSelviMexDataItemEntityNextAsync(item.RowKey);
                            }

                            // As in the book delete, the JSON is rebuilt from both columns before
                            // blobs can be found.
                            var bdataitem = DravaRen.Data.JSONDataController.LoadDataFromJSON<DravaRen.Data.DataItem>(item.Data + item.DataMore);
                            if (bdataitem != null)
                            {
                                await RemoveAllDataItemPropertyBlobDataAsync(SelviMexDataContainer, bdataitem);
                            }

                            await DeleteSelviMexDataItemEntityAsync(item);
                        }
                        else
                        {
                            // A link row's RowKey is the linked story's key: the items under it are that story's.
                            if (item.RowKey != pkey && item.Kind is not ("SelviMexLink" or "MDXLinkDoc"))
                            {
                                // Descends one level further; the recursion stops where a key has
                                // no items or the lookup returns null.
                                await DeleteSelviMexDataItemEntityNextAsync(item.RowKey);
                            }
                            var dataitem = DravaRen.Data.JSONDataController.LoadDataFromJSON<DravaRen.Data.DataItem>(item.Data + item.DataMore);
                            if (dataitem != null)
                            {
                                await RemoveAllDataItemPropertyBlobDataAsync(SelviMexDataContainer, dataitem);
                            }

                            // The item row is deleted after its descendants and blobs.
                            await DeleteSelviMexDataItemEntityAsync(item);
                        }
                    }

                    // True once the loop ends, whatever the nested calls returned.
                    return true;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("DeleteSelviMexDataItemEntityAsync = " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Deletes a single item found by RowKey, plus everything under it. Returns false when no
        /// item has that RowKey or when an exception escapes.
        /// </summary>
        public async Task<bool> DeleteSelviMexDataItemEntityAsync(string rowkey)
        {
            try
            {
                var selvimexdataItemEntity = await GetSelviMexDataItemEntityByRowkeyAsync(rowkey);
                if (selvimexdataItemEntity != null)
                {
                    // Descendants go first, while the item's RowKey is still known from the loaded
                    // row.
                    await DeleteSelviMexDataItemEntityNextAsync(selvimexdataItemEntity.RowKey);
                    // Uses the loaded row's PartitionKey and RowKey for the point delete.
                    await DeleteSelviMexDataItemEntityAsync(selvimexdataItemEntity);
                    return true;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("DeleteSelviMexDataItemEntityAsync = " + ex.Message);
            }

            return false;
        }

        #endregion

        #region Actions on ObroLixDataItemEntity

        /// <summary>
        /// Returns every row of the _obrolixdatatable table. The result is an empty list when the
        /// table has no rows, and null when any error occurs. The error cases differ only in the
        /// trace text.
        /// </summary>
        public async Task<List<ObroLixDataEntity>> GetObroLixDataEntityAsync()
        {
            try
            {
                // GetTableClient makes no network call, so a missing table shows up only as
                // TableNotFound from the query below.
                var tableClient = tableServiceClient.GetTableClient(_obrolixdatatable);

                // 2. Retrieve Entities
                List<ObroLixDataEntity> entities = new List<ObroLixDataEntity>();
                // The await foreach pages through all results, so the whole table is loaded into
                // memory.
                await foreach (ObroLixDataEntity entity in tableClient.QueryAsync<ObroLixDataEntity>())
                {
                    entities.Add(entity);
                }

                return entities;
            }
            catch (RequestFailedException rfe) when (rfe.ErrorCode == TableErrorCode.TableNotFound)
            {
                // The catch blocks only trace; each falls through to return null.
                System.Diagnostics.Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException rfe) when (rfe.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                System.Diagnostics.Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException rfex)
            {
                // Storage errors other than the two filtered codes above land here, and
                // non-storage errors land in the next catch.
                System.Diagnostics.Trace.WriteLine("StorageException at " + System.Reflection.MethodBase.GetCurrentMethod()?.Name + " occurred: " + rfex.Message);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("StorageException at " + System.Reflection.MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Looks up a row by RowKey alone, across every partition. When more than one partition
        /// holds that RowKey, the first row the query yields is returned. Returns null both when
        /// nothing matches and on error.
        /// </summary>
        public async Task<ObroLixDataEntity> GetObroLixDataEntityAsync(string rowkey)
        {
            try
            {
                var tableClient = tableServiceClient.GetTableClient(_obrolixdatatable);
                // 2. Retrieve Entities
                List<ObroLixDataEntity> entities = new List<ObroLixDataEntity>();
                await foreach (ObroLixDataEntity entity in tableClient.QueryAsync<ObroLixDataEntity>(e => e.RowKey == rowkey))
                {
                    entities.Add(entity);
                }

                // FirstOrDefault gives null when the query returned no rows.
                return entities.FirstOrDefault();
            }
            catch (RequestFailedException rfe) when (rfe.ErrorCode == TableErrorCode.TableNotFound)
            {
                System.Diagnostics.Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException rfe) when (rfe.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                System.Diagnostics.Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException rfex)
            {
                System.Diagnostics.Trace.WriteLine("StorageException at " + System.Reflection.MethodBase.GetCurrentMethod()?.Name + " occurred: " + rfex.Message);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("StorageException at " + System.Reflection.MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
            }

            return null;
        }


        /// <summary>
        /// Returns every row whose CreatorGuid matches. Because CreatorGuid is not a key, the
        /// filter is checked against the whole table. An empty list means no match; null means an
        /// error.
        /// </summary>
        public async Task<List<ObroLixDataEntity>> GetObroLixDataEntityByCreatorAsync(string creatorguid)
        {
            try
            {
                var tableClient = tableServiceClient.GetTableClient(_obrolixdatatable);
                // 2. Retrieve Entities
                List<ObroLixDataEntity> entities = new List<ObroLixDataEntity>();
                // The filter is sent to the service; a null creatorguid becomes a comparison with
                // null rather than a skipped filter.
                await foreach (ObroLixDataEntity entity in tableClient.QueryAsync<ObroLixDataEntity>(e => e.CreatorGuid == creatorguid))
                {
                    entities.Add(entity);
                }

                return entities;
            }
            catch (RequestFailedException rfe) when (rfe.ErrorCode == TableErrorCode.TableNotFound)
            {
                System.Diagnostics.Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException rfe) when (rfe.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                System.Diagnostics.Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException rfex)
            {
                System.Diagnostics.Trace.WriteLine("StorageException at " + System.Reflection.MethodBase.GetCurrentMethod()?.Name + " occurred: " + rfex.Message);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("StorageException at " + System.Reflection.MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Returns the rows in one partition that have the given Kind. An empty list means no
        /// match; null means an error.
        /// </summary>
        public async Task<List<ObroLixDataEntity>> GetObroLixDataEntityByKindAsync(string partitionkey, string kind)
        {
            try
            {
                var tableClient = tableServiceClient.GetTableClient(_obrolixdatatable);
                // 2. Retrieve Entities
                List<ObroLixDataEntity> entities = new List<ObroLixDataEntity>();
                // Both conditions must hold, so rows of another kind in the same partition are
                // left out.
                await foreach (ObroLixDataEntity entity in tableClient.QueryAsync<ObroLixDataEntity>(e => e.PartitionKey == partitionkey && e.Kind == kind))
                {
                    entities.Add(entity);
                }

                return entities;
            }
            catch (RequestFailedException rfe) when (rfe.ErrorCode == TableErrorCode.TableNotFound)
            {
                System.Diagnostics.Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException rfe) when (rfe.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                System.Diagnostics.Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException rfex)
            {
                System.Diagnostics.Trace.WriteLine("StorageException at " + System.Reflection.MethodBase.GetCurrentMethod()?.Name + " occurred: " + rfex.Message);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("StorageException at " + System.Reflection.MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Fetches the row with both RowKey and PartitionKey given, which the table's key pair
        /// makes unique. Returns null when it is absent or on error.
        /// </summary>
        public async Task<ObroLixDataEntity> GetObroLixDataEntityAsync(string rowkey, string partitionkey)
        {
            try
            {
                var tableClient = tableServiceClient.GetTableClient(_obrolixdatatable);
                // 2. Retrieve Entities
                List<ObroLixDataEntity> entities = new List<ObroLixDataEntity>();
                await foreach (ObroLixDataEntity entity in tableClient.QueryAsync<ObroLixDataEntity>(e => e.RowKey == rowkey && e.PartitionKey == partitionkey))
                {
                    entities.Add(entity);
                }

                // At most one row can match the full key, so FirstOrDefault yields that row or
                // null.
                return entities.FirstOrDefault();
            }
            catch (RequestFailedException rfe) when (rfe.ErrorCode == TableErrorCode.TableNotFound)
            {
                System.Diagnostics.Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException rfe) when (rfe.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                System.Diagnostics.Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException rfex)
            {
                System.Diagnostics.Trace.WriteLine("StorageException at " + System.Reflection.MethodBase.GetCurrentMethod()?.Name + " occurred: " + rfex.Message);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("StorageException at " + System.Reflection.MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Finds a row within one partition by its AXIUIGuid property. If several rows in that
        /// partition share the value, the first one the query yields is returned. Null means no
        /// match or an error.
        /// </summary>
        public async Task<ObroLixDataEntity> GetObroLixDataEntityByAXIUIGuidAsync(string axiuiguid, string partitionkey)
        {
            try
            {
                var tableClient = tableServiceClient.GetTableClient(_obrolixdatatable);
                // 2. Retrieve Entities
                List<ObroLixDataEntity> entities = new List<ObroLixDataEntity>();
                await foreach (ObroLixDataEntity entity in tableClient.QueryAsync<ObroLixDataEntity>(e => e.AXIUIGuid == axiuiguid && e.PartitionKey == partitionkey))
                {
                    entities.Add(entity);
                }

                // Extra matches beyond the first are discarded.
                return entities.FirstOrDefault();
            }
            catch (RequestFailedException rfe) when (rfe.ErrorCode == TableErrorCode.TableNotFound)
            {
                System.Diagnostics.Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException rfe) when (rfe.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                System.Diagnostics.Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException rfex)
            {
                System.Diagnostics.Trace.WriteLine("StorageException at " + System.Reflection.MethodBase.GetCurrentMethod()?.Name + " occurred: " + rfex.Message);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("StorageException at " + System.Reflection.MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Treats the owner guid as the PartitionKey and returns every row in that partition. The
        /// result is an empty list when the owner has none, and null on error.
        /// </summary>
        public async Task<List<ObroLixDataEntity>> GetObroLixDataEntityByOwnerGuidAsync(string ownerguid)
        {
            try
            {
                var tableClient = tableServiceClient.GetTableClient(_obrolixdatatable);
                // 2. Retrieve Entities
                List<ObroLixDataEntity> entities = new List<ObroLixDataEntity>();
                // The whole partition is read into the list.
                await foreach (ObroLixDataEntity entity in tableClient.QueryAsync<ObroLixDataEntity>(e => e.PartitionKey == ownerguid))
                {
                    entities.Add(entity);
                }

                return entities;
            }
            catch (RequestFailedException rfe) when (rfe.ErrorCode == TableErrorCode.TableNotFound)
            {
                System.Diagnostics.Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException rfe) when (rfe.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                System.Diagnostics.Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException rfex)
            {
                System.Diagnostics.Trace.WriteLine("StorageException at " + System.Reflection.MethodBase.GetCurrentMethod()?.Name + " occurred: " + rfex.Message);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("StorageException at " + System.Reflection.MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Like the single-argument overload, but it also keeps only rows whose AccessControlOwner
        /// equals accessownerguid. An empty list means no match; null means an error.
        /// </summary>
        public async Task<List<ObroLixDataEntity>> GetObroLixDataEntityByOwnerGuidAsync(string ownerguid, string accessownerguid)
        {
            try
            {
                var tableClient = tableServiceClient.GetTableClient(_obrolixdatatable);
                // 2. Retrieve Entities
                List<ObroLixDataEntity> entities = new List<ObroLixDataEntity>();
                // Both values must match exactly; there is no wildcard for either argument.
                await foreach (ObroLixDataEntity entity in tableClient.QueryAsync<ObroLixDataEntity>(e => e.PartitionKey == ownerguid && e.AccessControlOwner == accessownerguid))
                {
                    entities.Add(entity);
                }

                // Returned even when empty, so callers can tell "no rows" apart from the null that
                // follows an error.
                return entities;
            }
            catch (RequestFailedException rfe) when (rfe.ErrorCode == TableErrorCode.TableNotFound)
            {
                System.Diagnostics.Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException rfe) when (rfe.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                System.Diagnostics.Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException rfex)
            {
                System.Diagnostics.Trace.WriteLine("StorageException at " + System.Reflection.MethodBase.GetCurrentMethod()?.Name + " occurred: " + rfex.Message);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("StorageException at " + System.Reflection.MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
            }

            return null;
        }

        #endregion
    }
}

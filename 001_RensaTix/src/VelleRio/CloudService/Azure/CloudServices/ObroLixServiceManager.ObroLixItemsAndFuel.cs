/*
 * Reads, upserts and deletes records in three Azure tables, named by _obrolixdatatable,
 * _obrolixitemdatatable and _obrolixfueldatatable, through the shared tableServiceClient. Each
 * call gets its own TableClient and needs no setup or call order. Reads pull every matching entity
 * into memory before returning. Items and fuel rows are looked up by using a main-record guid as
 * their PartitionKey. Every method catches all exceptions and writes a trace line, so callers get
 * null (reads) or false (writes) instead of an exception and must check for it.
 */
using Azure;
using Azure.Core;
using Azure.Data.Tables;
using Azure.Data.Tables.Models;
using Azure.Storage;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using VelleRio.CloudService.Azure.TableDataEntity;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
namespace VelleRio.CloudService.Azure.CloudServices
{
    public partial class ObroLixServiceManager
    {
        /// <summary>
        /// Returns every main-table entity whose ObroLixCode equals the argument, or an empty list
        /// when none match; null means the query failed.
        /// </summary>
        public async Task<List<ObroLixDataEntity>> GetObroLixDataEntityByObroLixCodeAsync(string obroLixCode)
        {
            try
            {
                // GetTableClient only builds a client for the named table and sends no request, so
                // a missing table is first reported while enumerating below.
                var tableclient = tableServiceClient.GetTableClient(_obrolixdatatable);
                var list = new List<ObroLixDataEntity>();

                // ObroLixCode is not a key, so the service scans the whole table to answer this
                // query.
                var queryresultsfiltered = tableclient.QueryAsync<ObroLixDataEntity>(e => e.ObroLixCode == obroLixCode);

                // QueryAsync is lazy: each page is fetched as the loop advances, so storage errors
                // are thrown here and land in the catch blocks, and a partly filled list is then
                // discarded.
                await foreach (var qEntity in queryresultsfiltered)
                {
                    list.Add(qEntity);
                }

                // An empty list means no match; it is distinct from the null returned after a
                // caught exception.
                return list;

            }
            catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
            {
                // A missing table is only logged; control falls through to the final return.
                Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException q) when (q.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException e)
            {
                // Any other service-side failure, such as an authorization or throttling error, is
                // logged with its message.
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            catch (Exception e)
            {
                // Non-storage exceptions are logged with the same prefix, so the trace text alone
                // does not tell the two kinds apart.
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            // Reached only after one of the catch blocks has run; a successful query returns
            // inside the try.
            return null;
        }
        /// <summary>
        /// Returns active main-table entities whose centre point lies inside a latitude/longitude
        /// box with inclusive edges. Example: latitudes 10 to 20 and longitudes 30 to 40 include a
        /// record at (20, 35) but not one at (20.1, 35). Each start must not exceed its end, or
        /// nothing matches, so a box across the ±180 longitude line (170 to -170) returns an empty
        /// list.
        /// </summary>
        public async Task<List<ObroLixDataEntity>> GetObroLixDataEntityByLocationAsync(double latitudestart, double latitudeend, double longitudestart, double longitudeend)
        {
            try
            {
                var tableclient = tableServiceClient.GetTableClient(_obrolixdatatable);
                var list = new List<ObroLixDataEntity>();

                // Only GCStatus values "Active" and "ActiveBound" pass, and that test is ANDed
                // with all four range checks. The filter is sent to the service, and none of these
                // columns are keys, so the whole table is scanned.
                var queryresultsfiltered = tableclient.QueryAsync<ObroLixDataEntity>(e => (e.GCStatus == "Active" || e.GCStatus == "ActiveBound") && (e.CenterLat.Value >= latitudestart && e.CenterLat.Value <= latitudeend && e.CenterLng.Value >= longitudestart && e.CenterLng.Value <= longitudeend));

                await foreach (var qEntity in queryresultsfiltered)
                {
                    list.Add(qEntity);
                }

                return list;

            }
            catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException q) when (q.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            catch (Exception e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            return null;
        }
        /// <summary>
        /// Upsert inserts a new row or updates the existing row with the same PartitionKey and
        /// RowKey. The default Merge mode keeps stored properties that the passed entity does not
        /// set.
        /// </summary>
        public async Task<bool> SaveObroLixDataEntityAsync(ObroLixDataEntity entity)
        {

            try
            {
               await tableServiceClient.GetTableClient(_obrolixdatatable).UpsertEntityAsync(entity);
                // True only after the service accepted the write; every caught failure ends in the
                // false below.
                return true;

            }

            catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException q) when (q.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            catch (Exception e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Deletes by PartitionKey and RowKey only. No ETag is passed, so other properties and
        /// concurrent edits to the stored row are not checked.
        /// </summary>
        public async Task<bool> DeleteObroLixDataEntityAsync(ObroLixDataEntity entity)
        {
            try
            {
                // Both keys must be set on the passed entity; the rest of its properties are
                // ignored.
                await tableServiceClient.GetTableClient(_obrolixdatatable).DeleteEntityAsync(entity.PartitionKey, entity.RowKey);
                return true;

            }

            catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException q) when (q.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            catch (Exception e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            return false;
        }
        /// <summary>
        /// Looks up an item by RowKey alone, across all partitions, so the service scans the whole
        /// item table.
        /// </summary>
        public async Task<ObroLixItemDataEntity> GetObroLixItemDataEntityAsync(string rowkey)
        {
            try
            {
                var tableclient = tableServiceClient.GetTableClient(_obrolixitemdatatable);
                var list = new List<ObroLixItemDataEntity>();

                var queryresultsfiltered = tableclient.QueryAsync<ObroLixItemDataEntity>(e => e.RowKey == rowkey);

                await foreach (var qEntity in queryresultsfiltered)
                {
                    list.Add(qEntity);
                }

                // When several partitions hold the same RowKey, the first entity returned wins,
                // which is the one with the lowest PartitionKey because results come back in key
                // order. Null means either no match or a caught failure.
                return list.FirstOrDefault();

            }
            catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException q) when (q.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            catch (Exception e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            return null;
        }
        /// <summary>
        /// Returns all item rows stored under one main-record guid, which is the partition key.
        /// This is a single-partition query, and it gives an empty list when the guid has no items.
        /// </summary>
        public async Task<List<ObroLixItemDataEntity>> GetObroLixItemDataEntityByObroLixGuidAsync(string obrolixguid)
        {
            try
            {
                var tableclient = tableServiceClient.GetTableClient(_obrolixitemdatatable);
                var list = new List<ObroLixItemDataEntity>();

                var queryresultsfiltered = tableclient.QueryAsync<ObroLixItemDataEntity>(e => e.PartitionKey == obrolixguid);

                await foreach (var qEntity in queryresultsfiltered)
                {
                    list.Add(qEntity);
                }

                // Items come back ordered by RowKey within the partition.
                return list;

            }
            catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException q) when (q.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            catch (Exception e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Same upsert-with-merge behaviour as the main-table save, applied to the item table. The
        /// PartitionKey should be the owning guid so the partition lookup above finds the item.
        /// </summary>
        public async Task<bool> SaveObroLixItemDataEntityAsync(ObroLixItemDataEntity entity)
        {

            try
            {
                await tableServiceClient.GetTableClient(_obrolixitemdatatable).UpsertEntityAsync(entity);
                return true;

            }

            catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException q) when (q.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            catch (Exception e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Removes one item by its keys. Other items in the same partition are left untouched.
        /// </summary>
        public async Task<bool> DeleteObroLixItemDataEntityAsync(ObroLixItemDataEntity entity)
        {
            try
            {
                await tableServiceClient.GetTableClient(_obrolixitemdatatable).DeleteEntityAsync(entity.PartitionKey, entity.RowKey);
                return true;

            }

            catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException q) when (q.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            catch (Exception e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Fetches the fuel row for a main-record guid, which is its partition key. Only one row
        /// per guid is used: if the partition holds several, the one with the lowest RowKey is
        /// returned and the rest are ignored.
        /// </summary>
        public async Task<ObroLixFuelDataEntity> GetObroLixFuelDataEntityAsync(string obrolixguid)
        {
            try
            {
                var tableclient = tableServiceClient.GetTableClient(_obrolixfueldatatable);
                var list = new List<ObroLixFuelDataEntity>();

                var queryresultsfiltered = tableclient.QueryAsync<ObroLixFuelDataEntity>(e => e.PartitionKey == obrolixguid);

                await foreach (var qEntity in queryresultsfiltered)
                {
                    list.Add(qEntity);
                }

                // Null covers both a guid without a fuel row and a caught failure.
                return list.FirstOrDefault();

            }
            catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException q) when (q.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            catch (Exception e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            return null;
        }


        /// <summary>
        /// Looks up a fuel row by RowKey across every partition, which scans the fuel table. As
        /// with items, the lowest PartitionKey wins when the RowKey repeats.
        /// </summary>
        public async Task<ObroLixFuelDataEntity> GetObroLixFuelDataEntityByRowkeyAsync(string rowkey)
        {
            try
            {
                var tableclient = tableServiceClient.GetTableClient(_obrolixfueldatatable);

                var list = new List<ObroLixFuelDataEntity>();

                var queryresultsfiltered = tableclient.QueryAsync<ObroLixFuelDataEntity>(e => e.RowKey == rowkey);

                await foreach (var qEntity in queryresultsfiltered)
                {
                    list.Add(qEntity);
                }

                return list.FirstOrDefault();

            }
            catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException q) when (q.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            catch (Exception e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Upserts a fuel row with the default merge mode. Writing a second row with a new RowKey
        /// under the same guid adds a row rather than replacing the first, and the guid lookup then
        /// returns only one of them.
        /// </summary>
        public async Task<bool> SaveObroLixFuelDataEntityAsync(ObroLixFuelDataEntity entity)
        {

            try
            {
                await tableServiceClient.GetTableClient(_obrolixfueldatatable).UpsertEntityAsync(entity);
                return true;

            }

            catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException q) when (q.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            catch (Exception e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Deletes one fuel row by its keys and returns false, after logging, on any caught
        /// exception.
        /// </summary>
        public async Task<bool> DeleteObroLixFuelDataEntityAsync(ObroLixFuelDataEntity entity)
        {
            try
            {
                await tableServiceClient.GetTableClient(_obrolixfueldatatable).DeleteEntityAsync(entity.PartitionKey, entity.RowKey);
                return true;
            }

            catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException q) when (q.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            catch (Exception e)
            {
                Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + e.Message);
            }
            // Reached only through a catch block, so false always follows a trace line.
            return false;

        }
    }
}

/*
 * Reads, upserts and deletes four kinds of records in Azure Table Storage: user data, friend
 * links, collection items and chat records, each in its own table named by a field of this partial
 * class. Every method opens a TableClient from the shared tableServiceClient, runs one query or
 * write, and turns any exception into a Trace line plus a sentinel result. That result is null for
 * lookups and lists, and false for saves and deletes. Lookups stream matching entities into a list
 * with await foreach before returning, so a caller cannot tell a missing row from a failed request
 * by the return value alone. Each method stands alone, with no required call order.
 */
using System.Diagnostics;
using System.Reflection;
using Azure;
using Azure.Data.Tables;
using Azure.Data.Tables.Models;

using VelleRio.CloudService.Azure.TableDataEntity;

namespace VelleRio.CloudService.Azure.CloudServices
{
	
	public partial class ObroLixServiceManager
	{
		#region 'ObroLixUserDataEntity'
		/// <summary>
		/// Finds a user record by RowKey alone, with no PartitionKey in the filter, so the service
		/// searches across all partitions. If several partitions hold the same RowKey, the first
		/// one the query yields is returned. With no match, FirstOrDefault gives null.
		/// </summary>
		public async Task<ObroLixUserDataEntity?> GetObroLixUserDataEntityAsync(string rowkey)
		{
			try
			{
				// GetTableClient only builds a client for the named table and sends no request, so
				// a missing table shows up as an error when the query runs.
				TableClient tableClient = tableServiceClient.GetTableClient(_obrolixuserdatatable);

				List<ObroLixUserDataEntity?> lst = [];
				// The SDK turns the lambda into an OData filter: for example, rowkey "u1" becomes
				// RowKey eq 'u1'. Results arrive page by page as the loop advances.
				await foreach (ObroLixUserDataEntity? entity in tableClient.QueryAsync<ObroLixUserDataEntity>(e => (e.RowKey == rowkey  )))
				{
					lst.Add(entity);
				}
				return lst.FirstOrDefault();

			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
			{
				// Handle the specific case when the table doesn't exist
				Trace.WriteLine("The specified table does not exist.");
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.ResourceNotFound)
			{
				Trace.WriteLine("The resource does not found.");
			}
			catch (RequestFailedException ex)
			{
				// Storage errors carrying neither of the two codes above land here. Like those
				// branches, this one only logs, and control falls through to the null return. The
				// filtered clauses must stay above this unfiltered one, or they could never be
				// reached.
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			catch (Exception ex)
			{
				// Non-storage exceptions are logged with the same StorageException wording, so the
				// log text alone does not show which clause ran.
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			// Reached only after a caught exception, so null here means failure, while null from
			// FirstOrDefault above means no match.
			return null;
		}

		/// <summary>
		/// Matches on PartitionKey, RowKey and UserKind together. PartitionKey plus RowKey identify
		/// at most one entity, so the list holds zero or one item. UserKind adds a check: a row
		/// that exists with stored kind "member" yields null when userkind is "guest".
		/// </summary>
		public async Task<ObroLixUserDataEntity?> GetObroLixUserDataEntityAsync(string obrolixguid, string userguid , string userkind)
		{
			try
			{
				TableClient tableClient = tableServiceClient.GetTableClient(_obrolixuserdatatable);

				List<ObroLixUserDataEntity?> lst = [];
				// All three conditions go into one server-side filter; UserKind is an ordinary
				// entity property, not a key.
				await foreach (ObroLixUserDataEntity? entity in tableClient.QueryAsync<ObroLixUserDataEntity>(e => (e.PartitionKey == obrolixguid && e.RowKey == userguid && e.UserKind == userkind)))
				{
					lst.Add(entity);
				}
				return lst.FirstOrDefault();
				
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
			{
				// Handle the specific case when the table doesn't exist
				Trace.WriteLine("The specified table does not exist.");
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.ResourceNotFound)
			{
				Trace.WriteLine("The resource does not found.");
			}
			catch (RequestFailedException ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			return null;

		}

		/// <summary>
		/// Returns every user record stored under one PartitionKey, in the order the service yields
		/// them. An unknown key gives an empty list and only a caught exception gives null, so
		/// callers must check for null as well as for an empty list.
		/// </summary>
		public async Task<List<ObroLixUserDataEntity?>> GetObroLixUserDataEntityByObroLixGuidAsync(string obrolixguid)
		{
			try
			{

				TableClient tableClient = tableServiceClient.GetTableClient(_obrolixuserdatatable);
				List<ObroLixUserDataEntity?> lst = [];

				// Filtering on PartitionKey keeps the query inside one partition. For a large
				// partition the loop may fetch several pages, all of which are collected into
				// memory.
				await foreach (ObroLixUserDataEntity? entity in tableClient.QueryAsync<ObroLixUserDataEntity>(e => e.PartitionKey == obrolixguid))
				{
					lst.Add(entity);
				}
				return lst;

			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
			{
				// Handle the specific case when the table doesn't exist
				Trace.WriteLine("The specified table does not exist.");
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.ResourceNotFound)
			{
				Trace.WriteLine("The resource does not found.");
			}
			catch (RequestFailedException ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			return null;
		}

		

		/// <summary>
		/// Writes the entity in Merge mode. A new PartitionKey/RowKey pair inserts a row, while an
		/// existing row keeps any stored properties the entity lacks and takes the values of those
		/// it carries. Returns true once the service accepts the write, false after any logged
		/// exception.
		/// </summary>
		public async Task<bool> SaveObroLixUserDataEntityAsync(ObroLixUserDataEntity entity)
		{
			try
			{
				TableClient tableClient = tableServiceClient.GetTableClient(_obrolixuserdatatable);
				// The Response is discarded. Upsert carries no ETag condition, so the write goes
				// through whatever version is stored.
				_ = await tableClient.UpsertEntityAsync(entity, TableUpdateMode.Merge);
				return true;
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
			{
				// Handle the specific case when the table doesn't exist
				Trace.WriteLine("The specified table does not exist.");
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.ResourceNotFound)
			{
				Trace.WriteLine("The resource does not found.");
			}
			catch (RequestFailedException ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			return false;
		}

		/// <summary>
		/// Removes the row identified by the entity's PartitionKey and RowKey; the entity's other
		/// properties play no part. Returns true once the call completes and false after a logged
		/// exception.
		/// </summary>
		public async Task<bool> DeleteObroLixUserDataEntityAsync(ObroLixUserDataEntity entity)
		{
			try
			{
				TableClient tableClient = tableServiceClient.GetTableClient(_obrolixuserdatatable);
				// No ETag is passed, so the delete is not conditioned on the stored version.
				_ = await tableClient.DeleteEntityAsync(entity.PartitionKey, entity.RowKey);
				return true;
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
			{
				// Handle the specific case when the table doesn't exist
				Trace.WriteLine("The specified table does not exist.");
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.ResourceNotFound)
			{
				Trace.WriteLine("The resource does not found.");
			}
			catch (RequestFailedException ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			return false;
		}
		#endregion

		#region 'PELTAVIARensaTixObjetFriendDataEntity'
		/// <summary>
		/// Lists friend records for one owner, using the owner key as the PartitionKey, so each
		/// owner's friends sit in a single partition. Returns an empty list for an owner with none
		/// and null only after a logged exception.
		/// </summary>
		public async Task<List<PELTAVIARensaTixObjetFriendDataEntity?>> GetPELTAVIARensaTixObjetFriendDataEntityAsync(string ownerguid)
		{
			try
			{
				TableClient tableClient = tableServiceClient.GetTableClient(_rensatixobjetfrienddatatable);
				List<PELTAVIARensaTixObjetFriendDataEntity?> lst = [];
				await foreach (PELTAVIARensaTixObjetFriendDataEntity? entity in tableClient.QueryAsync<PELTAVIARensaTixObjetFriendDataEntity>(e => (e.PartitionKey == ownerguid  )))
				{
					lst.Add(entity);
				}
				return lst;
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
			{
				// Handle the specific case when the table doesn't exist
				Trace.WriteLine("The specified table does not exist.");
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.ResourceNotFound)
			{
				Trace.WriteLine("The resource does not found.");
			}
			catch (RequestFailedException ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			return null;
		}

		/// <summary>
		/// Upserts a friend record in Merge mode, the same way user data is saved above, and
		/// returns false on any caught exception.
		/// </summary>
		public async Task<bool> SavePELTAVIARensaTixObjetFriendDataEntitysync(PELTAVIARensaTixObjetFriendDataEntity entity)
		{
			try
			{
				TableClient tableClient = tableServiceClient.GetTableClient(_rensatixobjetfrienddatatable);
				_ = await tableClient.UpsertEntityAsync(entity, TableUpdateMode.Merge);
				return true;
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
			{
				// Handle the specific case when the table doesn't exist
				Trace.WriteLine("The specified table does not exist.");
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.ResourceNotFound)
			{
				Trace.WriteLine("The resource does not found.");
			}
			catch (RequestFailedException ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			return false;
		}
		/// <summary>
		/// Deletes one friend record by its PartitionKey and RowKey. Removing every friend of an
		/// owner means listing them with the owner query and deleting each one.
		/// </summary>
		public async Task<bool> DeletePELTAVIARensaTixObjetFriendDataEntityAsync(PELTAVIARensaTixObjetFriendDataEntity entity)
		{
			try
			{
				TableClient tableClient = tableServiceClient.GetTableClient(_rensatixobjetfrienddatatable);
				_ = await tableClient.DeleteEntityAsync(entity.PartitionKey,entity.RowKey);
				return true;
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
			{
				// Handle the specific case when the table doesn't exist
				Trace.WriteLine("The specified table does not exist.");
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.ResourceNotFound)
			{
				Trace.WriteLine("The resource does not found.");
			}
			catch (RequestFailedException ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			return false;
		}
		#endregion

		#region 'ObroLixMyCollectionDataEntity'
		/// <summary>
		/// Looks up a collection item by RowKey alone, searching every partition of the collection
		/// table. Duplicates across owners resolve to the first one yielded, and no match gives
		/// null.
		/// </summary>
		public async Task<ObroLixMyCollectionDataEntity?> GetObroLixMyCollectionDataEntityAsync(string rowkey)
		{
			try
			{

				TableClient tableClient = tableServiceClient.GetTableClient(_obrolixmycollectiondatatable);
				List<ObroLixMyCollectionDataEntity?> lst = [];
				await foreach (ObroLixMyCollectionDataEntity? entity in tableClient.QueryAsync<ObroLixMyCollectionDataEntity>(e => (e.RowKey == rowkey)))
				{
					lst.Add(entity);
				}
				return lst.FirstOrDefault();

			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
			{
				// Handle the specific case when the table doesn't exist
				Trace.WriteLine("The specified table does not exist.");
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.ResourceNotFound)
			{
				Trace.WriteLine("The resource does not found.");
			}
			catch (RequestFailedException ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			return null;

		}

		/// <summary>
		/// Returns all collection items whose PartitionKey is the owner key. The result is an empty
		/// list when the owner has none and null after a logged exception.
		/// </summary>
		public async Task<List<ObroLixMyCollectionDataEntity?>> GetObroLixMyCollectionDataEntityByOwnerGuidAsync(string ownerguid)
		{
			try
			{

				TableClient tableClient = tableServiceClient.GetTableClient(_obrolixmycollectiondatatable);
				List<ObroLixMyCollectionDataEntity?> lst = [];
				await foreach (ObroLixMyCollectionDataEntity? entity in tableClient.QueryAsync<ObroLixMyCollectionDataEntity>(e => (e.PartitionKey == ownerguid)))
				{
					lst.Add(entity);
				}
				return lst;

			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
			{
				// Handle the specific case when the table doesn't exist
				Trace.WriteLine("The specified table does not exist.");
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.ResourceNotFound)
			{
				Trace.WriteLine("The resource does not found.");
			}
			catch (RequestFailedException ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			return null;

		}


		/// <summary>
		/// Merge upsert as for the other tables: inserts a new item, or updates only the properties
		/// this entity carries on an existing one.
		/// </summary>
		public async Task<bool> SaveObroLixMyCollectionDataEntityAsync(ObroLixMyCollectionDataEntity entity)
		{
			try
			{
				TableClient tableClient = tableServiceClient.GetTableClient(_obrolixmycollectiondatatable);
				_ = await tableClient.UpsertEntityAsync(entity, TableUpdateMode.Merge);
				return true;
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
			{
				// Handle the specific case when the table doesn't exist
				Trace.WriteLine("The specified table does not exist.");
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.ResourceNotFound)
			{
				Trace.WriteLine("The resource does not found.");
			}
			catch (RequestFailedException ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			return false;
		}
		/// <summary>
		/// Deletes the collection item addressed by the entity's keys. True means the call
		/// returned; false means an exception was logged.
		/// </summary>
		public async Task<bool> DeleteObroLixMyCollectionDataEntityAsync(ObroLixMyCollectionDataEntity entity)
		{
			try
			{
				TableClient tableClient = tableServiceClient.GetTableClient(_obrolixmycollectiondatatable);
				_ = await tableClient.DeleteEntityAsync(entity.PartitionKey, entity.RowKey);
				return true;
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
			{
				// Handle the specific case when the table doesn't exist
				Trace.WriteLine("The specified table does not exist.");
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.ResourceNotFound)
			{
				Trace.WriteLine("The resource does not found.");
			}
			catch (RequestFailedException ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			return false;
		}
		#endregion

		#region 'ObroLixChatDataEntity'
		/// <summary>
		/// Reads one chat record by RowKey across all partitions of the chat table, returning the
		/// first match or null.
		/// </summary>
		public async Task<ObroLixChatDataEntity?> GetObroLixChatDataEntityAsync(string rowkey)
		{
			try
			{

				TableClient tableClient = tableServiceClient.GetTableClient(_obrolixchatdatatable);
				List<ObroLixChatDataEntity?> lst = [];
				// Without a PartitionKey condition the query cannot be confined to one partition,
				// so its cost grows with the size of the whole chat table.
				await foreach (ObroLixChatDataEntity? entity in tableClient.QueryAsync<ObroLixChatDataEntity>(e => (e.RowKey == rowkey)))
				{
					lst.Add(entity);
				}
				return lst.FirstOrDefault();

			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.TableNotFound)
			{
				// Handle the specific case when the table doesn't exist
				Trace.WriteLine("The specified table does not exist.");
			}
			catch (RequestFailedException ex) when (ex.ErrorCode == TableErrorCode.ResourceNotFound)
			{
				Trace.WriteLine("The resource does not found.");
			}
			catch (RequestFailedException ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("StorageException at " + MethodBase.GetCurrentMethod()?.Name + " occurred: " + ex.Message);
			}
			// Reached only through a caught exception. Since an empty result also maps to null
			// above, a null return does not say whether the chat record is absent or the request
			// failed.
			return null;

		}


		#endregion
	}
}

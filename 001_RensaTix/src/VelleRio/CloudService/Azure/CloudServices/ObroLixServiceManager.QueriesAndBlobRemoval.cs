using Azure;
using Azure.Data.Tables;
using Azure.Data.Tables.Models;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using DravaRen.Data;
using System.Threading.Tasks;
using System.Linq;
using System.Linq.Expressions;
using System;
using System.Collections.Generic;

namespace VelleRio.CloudService.Azure.CloudServices
{
    public partial class ObroLixServiceManager
    {
        #region Query
        // Convenience: single item (evaluates the query internally)
        public async Task<T?> QueryAsyncWithSingleResult<T>(Expression<Func<T, bool>> filter, int? maxPerPage = null, IEnumerable<string>? select = null)
            where T : class, ITableEntity, new()
        {
            // The query is built in one block and enumerated in another, because building is lazy:
            // a missing table usually surfaces only at the first MoveNextAsync, so both blocks map
            // storage failures to null.
            AsyncPageable<T>? rt = null;
            try
            {
                var client = ResolveTableClientFor<T>();
                rt = client.QueryAsync(filter, maxPerPage, select);
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine("The specified table does not exist.");
                return null;
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine("The resource does not found.");
                return null;
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine($"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
                return null;
            }
            catch (Exception e)
            {
                Trace.WriteLine($"StorageException at {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
                return null;
            }

            // Only the first entity is read and the enumerator is disposed after it, so at most
            // one page is fetched; a filter matching several rows returns whichever the service
            // lists first.
            await using var enumerator = rt.GetAsyncEnumerator();
            try
            {
                // False on an empty result set, which falls through to the final null; callers
                // cannot tell "no match" from a logged failure.
                if (await enumerator.MoveNextAsync())
                    return enumerator.Current;
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.TableNotFound)
            {
                Trace.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Trace.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException e)
            {
                Trace.WriteLine(
                    $"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
            }
            catch (Exception e)
            {
                Trace.WriteLine(
                    $"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
            }

            // Reached both when nothing matched and after any caught error.
            return null;
        }


        
        /// <summary>
        /// Queries the table storage client for a paginated result set based on the specified filter and options.
        /// </summary>
        /// <typeparam name="T">The type of the table entity.</typeparam>
        /// <param name="filter">The filter expression to apply to the query.</param>
        /// <param name="pageSize">The maximum number of results to return per page.</param>
        /// <param name="select">The properties to select from each table entity (optional).</param>
        /// <param name="continuationToken">The continuation token for retrieving the next page of results (optional).</param>
        /// <returns>A collection of table entities and the continuation token for the next page of results.</returns>
        private async Task<(IReadOnlyList<T> Items, string NextToken)> QueryDataRowPageAsync<T>(Expression<Func<T, bool>> filter, int pageSize, IEnumerable<string> select, string continuationToken) 
            where T : class, ITableEntity, new()
        {
            try
            {
                var client = ResolveTableClientFor<T>();

                // pageSize를 반영하려면 QueryAsync에 maxPerPage로 넘기고 AsPages(continuationToken, pageSize)
                var pageable = client.QueryAsync<T>(filter, maxPerPage: pageSize, select: select);

                // Only the first page is taken: the loop returns on its first pass, so each call
                // costs one request and the caller passes NextToken back to continue.
                await foreach (var page in pageable.AsPages(continuationToken, pageSize))
                {
                    // A null ContinuationToken means this was the last page.
                    return (page.Values.ToList(), page.ContinuationToken);
                }

                // No page at all yields an empty list with a null token.
                return (Array.Empty<T>(), null);
            }
            catch (RequestFailedException e)
            {
                // Storage errors are logged and rethrown so a pager loop cannot mistake them for
                // an empty last page.
                Trace.WriteLine(
                    $"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
                throw;
            }
        }

        public enum UserDataQueryKind
        {
            UserID, MobilePhoneNo, CertificationID, ControlAuthorizationCode, RemoteSignAccessCode, RemotePeerSignAccessCode
        }
        #endregion


        #region (Blob) methods
        /// <summary>
        /// Removes every blob named by the string properties of the data item, then walks its child items.
        /// </summary>
        public async Task<bool> RemoveAllDataItemPropertyBlobDataNextAsync(string blobcontainer, DataItem data)
        {
            var container = _BlobServiceClient.GetBlobContainerClient(blobcontainer);

            // Every string property is treated as a possible blob name; non-string values become
            // null through the cast and are skipped below.
            foreach (var property in data.Properties.properties)
            {
                var fileName = property.Value as string;
                if (string.IsNullOrEmpty(fileName))
                    continue;

                // 파일 이름처럼 보이는 값만 처리
                if (fileName.Length > 255 || string.IsNullOrEmpty(Path.GetExtension(fileName)))
                    continue;

                // Names with invalid file characters, separators or ".." are skipped, so only a
                // bare name in the container root is ever deleted, never a path.
                var invalidChars = Path.GetInvalidFileNameChars();
                if (fileName.Any(ch => invalidChars.Contains(ch))
                    || fileName.Contains(Path.DirectorySeparatorChar)
                    || fileName.Contains(Path.AltDirectorySeparatorChar)
                    || fileName.Contains(".."))
                    continue;

                // Existence is checked first so values that merely look like file names, e.g.
                // "v1.2", do not reach the delete call.
                var exists = await container.GetBlobClient(fileName).ExistsAsync();
                if (exists.Value)
                    await RemoveFileAtContainer(fileName, blobcontainer);
            }

            // Recursion depth follows the nesting of Items; the method only ever returns true,
            // whatever was removed.
            foreach (var child in data.Items)
                await RemoveAllDataItemPropertyBlobDataNextAsync(blobcontainer, child);

            return true;
        }

        /// <summary>
        /// Removes every blob named by the string properties of the data item, then walks its child items.
        /// </summary>
        public async Task<bool> RemoveAllDataItemPropertyBlobDataAsync(string blobcontainer, DataItem data)
        {
            // Same walk as the Next variant: filter string properties to bare file names, delete
            // existing blobs, then recurse into children.
            var container = _BlobServiceClient.GetBlobContainerClient(blobcontainer);

            foreach (var property in data.Properties.properties)
            {
                var fileName = property.Value as string;
                if (string.IsNullOrEmpty(fileName))
                    continue;

                // 파일 이름처럼 보이는 값만 처리
                if (fileName.Length > 255 || string.IsNullOrEmpty(Path.GetExtension(fileName)))
                    continue;

                // The same name checks apply: a value such as "a/b.png" or "../x.txt" is skipped,
                // not deleted.
                var invalidChars = Path.GetInvalidFileNameChars();
                if (fileName.Any(ch => invalidChars.Contains(ch))
                    || fileName.Contains(Path.DirectorySeparatorChar)
                    || fileName.Contains(Path.AltDirectorySeparatorChar)
                    || fileName.Contains(".."))
                    continue;

                var exists = await container.GetBlobClient(fileName).ExistsAsync();
                if (exists.Value)
                    await RemoveFileAtContainer(fileName, blobcontainer);
            }

            // Children are processed one at a time after the parent's own properties.
            foreach (var child in data.Items)
                await RemoveAllDataItemPropertyBlobDataAsync(blobcontainer, child);

            return true;
        }
        #endregion
    }
}

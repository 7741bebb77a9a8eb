/*
 * Wraps Azure Blob Storage and Azure Table Storage calls for this partial class, using the
 * _BlobServiceClient and tableServiceClient members it shares with its other parts. The blob
 * methods upload a local file, download a blob into a string, a local file or a MemoryStream, and
 * delete blobs. Downloads report cumulative progress through a callback after each chunk. Blob
 * failures are traced and turned into false or null instead of being thrown. The table methods
 * first map the entity type T to a table through ResolveTableClientFor, then query one page,
 * stream every match, take the first match, or fetch by key lists in batches. These query methods
 * catch storage errors too and return what they have, an empty list or null.
 */
using Azure.Data.Tables;
using Azure.Data.Tables.Models;
using DravaRen.Data;
using System;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using System.Linq.Expressions;
using Azure;
using System.Linq;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using DravaRen.Data;
using System.Net.Http;
using System.Reflection;
using System.Security.Policy;
using Newtonsoft.Json;



namespace VelleRio.CloudService.Azure.CloudServices
{
    public partial class ObroLixServiceManager
    {
        /// <summary>
        /// Uploads the local file at path file to blob refname in blobcontainer, then applies
        /// metadata in a second call. Returns false, without throwing, when the local file does not
        /// exist or when any step throws. The container is not created here, so an upload into a
        /// missing container ends in the catch and returns false. progressHandler receives byte
        /// counts from the SDK during the upload.
        /// </summary>
        public async Task<bool> UploadFileToContainerAsync(String file, String refname, String blobcontainer, IProgress<long> progressHandler, IDictionary<string, string> metadata = null, CancellationToken cancellationToken = default)
        {
            try
            {
                // Building the container and blob clients sends no request; the first network call
                // is the upload itself.
                BlobContainerClient container = _BlobServiceClient.GetBlobContainerClient(blobcontainer);
                var blob = container.GetBlobClient(refname);
                // The check turns a missing local file into false rather than an exception. A file
                // removed after the check throws in OpenRead, and the catch turns that into false
                // as well.
                if (File.Exists(file))
                {
                    // The using block closes the file handle as soon as the upload finishes,
                    // before the metadata call.
                    using (var fileStreamObj = File.OpenRead(file))
                    {
                        await blob.UploadAsync(fileStreamObj, httpHeaders: null, metadata: null, conditions: null, progressHandler: progressHandler, cancellationToken: cancellationToken);
                    }

                    // Metadata is not passed to UploadAsync but set afterwards, so for a moment
                    // the blob exists without it. If SetMetadataAsync throws, the blob stays
                    // uploaded while the method returns false. Set Blob Metadata replaces the
                    // blob's whole metadata set with this dictionary.
                    if (metadata != null)
                    {
                        await blob.SetMetadataAsync(metadata);
                    }
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                Trace.Write("UploadFileToContainerAsync = " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Synchronous download of blob refname into a string. The container is created if absent,
        /// so calling this has that side effect. Returns null both when the blob does not exist and
        /// when any call throws, so a null result does not tell the two apart; an empty blob yields
        /// an empty string.
        /// </summary>
        public String DownloadToStringFromContainer(String refname, String blobcontainer, Action<ProgressEventArg> action)
        {
            try
            {
                BlobContainerClient container = _BlobServiceClient.GetBlobContainerClient(blobcontainer);
                container.CreateIfNotExists();
                var blob = container.GetBlobClient(refname);
                if (blob.Exists())
                {
                    // Download returns the blob's properties together with a content stream, which
                    // is read chunk by chunk below; the whole blob ends up in memory.
                    var blobToDownload = (BlobDownloadInfo)blob.Download().Value;

                    var outputStream = new MemoryStream();
                    // 8192 * 1000 = 8,192,000 bytes per read at most. A read may return fewer
                    // bytes, so for a 20,000,000-byte blob the callback fires at least three times
                    // (20,000,000 / 8,192,000 ≈ 2.44, rounded up).
                    var downloadBuffer = new Byte[8192 * 1000];
                    int bytesRead;
                    // Running total reported as TransferByte; being an int, it holds at most
                    // 2,147,483,647 bytes. The loop ends when Read returns 0, which means the
                    // content stream is exhausted.
                    int totalBytesDownloaded = 0;
                    while ((bytesRead = blobToDownload.Content.Read(downloadBuffer, 0, downloadBuffer.Length)) != 0)
                    {
                        outputStream.Write(downloadBuffer, 0, bytesRead);
                        totalBytesDownloaded +=
                        bytesRead;
                        // Called after every chunk with the cumulative count and the blob's
                        // ContentLength, so after a complete download the last call has
                        // TransferByte equal to TotalByte. Skipped when action is null.
                        action?.Invoke(new ProgressEventArg
                        {
                            TransferByte = totalBytesDownloaded,
                            TotalByte = blobToDownload.ContentLength
                        });
                    }
                    Trace.WriteLine($"DownloadToStringFromContainer={outputStream.Length}");

                    String result = null;
                    // Writing left the position at the end of the stream; without rewinding,
                    // ReadToEnd would return an empty string.
                    outputStream.Position = 0;
                    // A StreamReader given no encoding decodes as UTF-8 unless a byte order mark
                    // names another encoding. Disposing the reader also disposes the MemoryStream.
                    using (StreamReader reader = new StreamReader(outputStream))
                    {
                        result = reader.ReadToEnd();
                    }
                    return result;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("DownloadToStringFromContainer=" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Async counterpart of DownloadToStringFromContainer, with the same null result for a
        /// missing blob and for an error; action may be omitted. The container is still created
        /// through the synchronous CreateIfNotExists, so that one request blocks the calling
        /// thread.
        /// </summary>
        public async Task<String> DownloadToStringFromContainerAsync(String refname, String blobcontainer, Action<ProgressEventArg> action = null)
        {
            try
            {
                BlobContainerClient container = _BlobServiceClient.GetBlobContainerClient(blobcontainer);
                container.CreateIfNotExists();

                var blob = container.GetBlobClient(refname);
                // The existence check and the download are two separate requests. A blob deleted
                // between them makes DownloadAsync throw, and the catch turns that into null.
                if (await blob.ExistsAsync())
                {
                    // The Response wraps BlobDownloadInfo, hence the .Value accesses in the loop
                    // below.
                    Response<BlobDownloadInfo> blobToDownload = await blob.DownloadAsync();

                    MemoryStream outputStream = new MemoryStream();
                    byte[] downloadBuffer = new byte[8192 * 1000];
                    int bytesRead;
                    int totalBytesDownloaded = 0;
                    while ((bytesRead = await blobToDownload.Value.Content.ReadAsync(downloadBuffer, 0, downloadBuffer.Length)) != 0)
                    {
                        outputStream.Write(downloadBuffer, 0, bytesRead);
                        totalBytesDownloaded +=
                        bytesRead;
                        action?.Invoke(new ProgressEventArg
                        {
                            TransferByte = totalBytesDownloaded,
                            TotalByte = blobToDownload.Value.ContentLength
                        });
                    }

                    String result = null;
                    // Rewound for the same reason as in the synchronous version, so that ReadToEnd
                    // sees the written bytes.
                    outputStream.Position = 0;
                    using (StreamReader reader = new StreamReader(outputStream))
                    {
                        result = reader.ReadToEnd();
                    }
                    return result;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("DownloadToStringFromContainerAsync=" + ex.Message);
                return null;
            }
        }



        /// <summary>
        /// Writes blob refname to the local path file, creating the container if absent. Returns
        /// true both after a completed copy and when the blob does not exist, in which case no file
        /// is written. Returns false only when something throws, and the exception is not traced
        /// here.
        /// </summary>
        public bool DownloadFileFromContainer(String file, String refname, String blobcontainer, Action<ProgressEventArg> action)
        {
            try
            {
                BlobContainerClient container = _BlobServiceClient.GetBlobContainerClient(blobcontainer);
                container.CreateIfNotExists();
                var blob = container.GetBlobClient(refname);
                if (blob.Exists())
                {
                    var blobToDownload = (BlobDownloadInfo)blob.Download().Value;

                    byte[] downloadBuffer = new byte[8192 * 1000];
                    int bytesRead;
                    int totalBytesDownloaded = 0;
                    // File.Create truncates an existing file at that path, so its old contents are
                    // gone as soon as the copy starts.
                    using (var fs = File.Create(file))
                    {


                        while ((bytesRead = blobToDownload.Content.Read(downloadBuffer, 0, downloadBuffer.Length)) != 0)
                        {
                            fs.Write(downloadBuffer, 0, bytesRead);
                            totalBytesDownloaded +=
                            bytesRead;
                            action?.Invoke(new ProgressEventArg
                            {
                                TransferByte = totalBytesDownloaded,
                                TotalByte = blobToDownload.ContentLength
                            });
                        }
                    }

                }

                return (true);
            }
            catch (Exception ex)
            {
                return (false);
            }
        }

        /// <summary>
        /// Async file download that passes cancellationToken to the download request and to each
        /// read. Unlike the synchronous version, it does not create the container and returns
        /// false, with a trace line, when the blob is missing. A cancellation surfaces as an
        /// OperationCanceledException, which the catch blocks turn into false rather than
        /// rethrowing.
        /// </summary>
        public async Task<bool> DownloadFileFromContainerAsync(
            String file,
            String refname,
            String blobcontainer,
            Action<ProgressEventArg> action,
            CancellationToken cancellationToken = default)
        {
            try
            {
                var container = _BlobServiceClient.GetBlobContainerClient(blobcontainer);
                var blob = container.GetBlobClient(refname);

                if (await blob.ExistsAsync())
                {
                    var blobToDownload = await blob.DownloadAsync(cancellationToken);

                    byte[] downloadBuffer = new byte[8192 * 1000];
                    int bytesRead;
                    int totalBytesDownloaded = 0;
                    // The inner try catches errors while reading the content or writing the file
                    // and logs them with refname. Errors in the existence check or the download
                    // request reach the outer catch instead. Either way, a file already created
                    // here keeps whatever part was written.
                    try
                    {

                        // FileMode.Create overwrites an existing file at that path.
                        using (var fs = File.Open(file, FileMode.Create, FileAccess.ReadWrite))
                        {
                            while ((bytesRead = await blobToDownload.Value.Content.ReadAsync(downloadBuffer, 0, downloadBuffer.Length, cancellationToken)) != 0)
                            {
                                fs.Write(downloadBuffer, 0, bytesRead);
                                totalBytesDownloaded += bytesRead;
                                action?.Invoke(new ProgressEventArg
                                {
                                    TransferByte = totalBytesDownloaded,
                                    TotalByte = blobToDownload.Value.ContentLength
                                });
                            }
                            // Flushed and closed explicitly before leaving, although the using
                            // block would also dispose the stream.
                            await fs.FlushAsync();
                            fs.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine($"DownloadFileFromContainerAsync blob {refname} has error {ex.Message}");
                        return false;
                    }
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine($"DownloadFileFromContainerAsync blob {blobcontainer}/{refname} to save {file} is not existed");
                    return false;
                }

                // Reached only when the blob existed and its whole content was written.
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine($"DownloadFileFromContainerAsync ={file} - {ex.Message} {ex.StackTrace}");
                return false;
            }
        }

        /// <summary>
        /// Reads blob refname into a MemoryStream local to this method and reports progress,
        /// creating the container if absent. The result is only a bool: true after reading the blob
        /// and also when it does not exist, false when something throws.
        /// </summary>
        public bool DownloadToMemoryStreamFileFromContainer(String file, String refname, String blobcontainer, Action<ProgressEventArg> action)
        {
            try
            {
                BlobContainerClient container = _BlobServiceClient.GetBlobContainerClient(blobcontainer);
                container.CreateIfNotExists();
                var blob = container.GetBlobClient(refname);
                if (blob.Exists())
                {
                    var blobToDownload = (BlobDownloadInfo)blob.Download().Value;
                    var outputStream = new MemoryStream();
                    var downloadBuffer = new Byte[8192 * 1000];
                    int bytesRead;
                    int totalBytesDownloaded = 0;
                    while ((bytesRead = blobToDownload.Content.Read(downloadBuffer, 0, downloadBuffer.Length)) != 0)
                    {
                        outputStream.Write(downloadBuffer, 0, bytesRead);
                        totalBytesDownloaded +=
                        bytesRead;
                        action?.Invoke(new ProgressEventArg
                        {
                            TransferByte = totalBytesDownloaded,
                            TotalByte = blobToDownload.ContentLength
                        });
                    }

                }

                return (true);
            }
            catch (Exception ex)
            {
                return (false);
            }
        }

        /// <summary>
        /// Downloads blob refname into a new MemoryStream and returns it. Returns null when the
        /// blob is missing or a call throws; the container is created first if absent. After the
        /// writes, the returned stream's Position is at its end, so a caller must set Position to 0
        /// before reading from it.
        /// </summary>
        public async Task<MemoryStream> DownloadToMemoryStreamFromContainerAsync(String file, String refname, String blobcontainer, Action<ProgressEventArg> action)
        {
            try
            {
                BlobContainerClient container = _BlobServiceClient.GetBlobContainerClient(blobcontainer);
                await container.CreateIfNotExistsAsync();

                var blob = container.GetBlobClient(refname);
                if (await blob.ExistsAsync())
                {
                    var blobToDownload = await blob.DownloadAsync();

                    var outputStream = new MemoryStream();
                    // 800 * 1024 = 819,200 bytes per read at most, a tenth of the buffer the other
                    // download methods use.
                    var downloadBuffer = new Byte[800 * 1024];
                    int bytesRead;
                    int totalBytesDownloaded = 0;
                    while ((bytesRead = await blobToDownload.Value.Content.ReadAsync(downloadBuffer, 0, downloadBuffer.Length)) != 0)
                    {
                        outputStream.Write(downloadBuffer, 0, bytesRead);
                        totalBytesDownloaded +=
                        bytesRead;
                        action?.Invoke(new ProgressEventArg
                        {
                            TransferByte = totalBytesDownloaded,
                            TotalByte = blobToDownload.Value.ContentLength
                        });
                    }


                    return outputStream;
                }
                else
                {
                    Trace.WriteLine("DownloadToMemoryStreamFromContainerAsync : " + refname + " is not existed!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("DownloadToMemoryStreamFromContainerAsync = " + ex.Message);
                return null;
            }
        }



        /// <summary>
        /// Deletes blob refname together with its snapshots. Returns true whether or not the blob
        /// existed, only tracing which case happened, and returns false only when the call throws.
        /// </summary>
        public async Task<bool> RemoveFileAtContainer(String refname, String blobcontainer)
        {
            try
            {
                BlobContainerClient container = _BlobServiceClient.GetBlobContainerClient(blobcontainer);
                var blob = container.GetBlobClient(refname);
                // Including snapshots matters because the service refuses to delete a blob that
                // still has snapshots unless they are deleted with it.
                if (await blob.DeleteIfExistsAsync(DeleteSnapshotsOption.IncludeSnapshots))
                {
                    System.Diagnostics.Trace.WriteLine("RemoveFileAtContainer Write Complete = " + refname);
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("Cannot RemoveFileAtContainer Write Complete = " + refname);
                }
                return (true);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("RemoveFileAtContainer = " + ex.Message);
                return (false);
            }
        }
        public bool RemoveFileAtContainerNoAsync(String refname, String blobcontainer)
        {
            try
            {
                BlobContainerClient container = _BlobServiceClient.GetBlobContainerClient(blobcontainer);
                var blob = container.GetBlobClient(refname);
                blob.DeleteIfExistsAsync(DeleteSnapshotsOption.None);
                return (true);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("RemoveFileAtContainerNoAsync = " + ex.Message);
                return (false);
            }
        }

        private static async Task CopyBlobAsync(BlobContainerClient container)
        {
            var bloblist = container.GetBlobsAsync();


        }


        /// <summary>
        /// Maps the entity type T to a table name through s_tableNameMap and returns a client for
        /// that table. A type with no entry throws NotSupportedException. Every caller shown here
        /// catches Exception, so an unmapped type shows up as an empty or null result plus a trace
        /// line, not as a thrown error.
        /// </summary>
        private TableClient ResolveTableClientFor<T>()
            where T : class, ITableEntity, new()
        {
            var type = typeof(T);
            if (!s_tableNameMap.TryGetValue(type, out var tableName))
            {
                throw new NotSupportedException("Unsupported entity type: " + type.FullName);
            }
            return tableServiceClient.GetTableClient(tableName);
        }


        /// <summary>
        /// Fetches one page of entities matching filter, starting at continuationToken (null for
        /// the first page), and returns the page together with the token for the next one. A caller
        /// pages by passing each returned token back until it comes back null; each page holds up
        /// to pageSize entities. On any error, or when no page arrives, the result is an empty list
        /// with a null token, which looks the same as an empty last page.
        /// </summary>
        public async Task<(IReadOnlyList<T> items, string nextContinuationToken)> GetTablePageAsync<T>(Expression<Func<T, bool>> filter, IEnumerable<String> select = null, int pageSize = 100, string continuationToken = null) where T : class, ITableEntity, new()
        {
            // pageSize must not be negative. This List constructor runs before the try, so a
            // negative value makes the returned task fail with ArgumentOutOfRangeException instead
            // of being logged.
            var page = new List<T>(pageSize);
            var cur = default(string);
            try
            {
                // Resolve table from T via our static name map
                var tableClient = ResolveTableClientFor<T>();

                // Start the first page (or the only page that starts at continuationToken)
                var pageableEntities = tableClient.QueryAsync(filter, pageSize, select);
                // pageSize is given both as maxPerPage to QueryAsync and as the page size hint to
                // AsPages; only the first page from this enumerator is consumed.
                var en = pageableEntities.AsPages(continuationToken, pageSize).GetAsyncEnumerator();

                if (await en.MoveNextAsync())
                {
                    var seg = en.Current;
                    foreach (var e in seg.Values)
                        page.Add(e);

                    // seg.ContinuationToken is null on the last page, which is how a caller knows
                    // to stop.
                    return (page, seg.ContinuationToken);
                }
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.TableNotFound)
            {
                Debug.WriteLine("The specified table does not exist.");
            }
            catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.ResourceNotFound)
            {
                Debug.WriteLine("The resource does not found.");
            }
            catch (RequestFailedException e)
            {
                Debug.WriteLine($"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
            }
            catch (Exception e)
            {
                Debug.WriteLine($"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
            }
            return (page, cur);
        }

        /// <summary>
        /// Streams every entity matching filter as an async sequence, fetching further pages only
        /// as the consumer iterates. Nothing is queried until the first MoveNextAsync. A storage
        /// error or an unmapped T ends the sequence with a trace line instead of throwing, so a
        /// consumer may receive some entities and then a silent end.
        /// </summary>
        public async IAsyncEnumerable<T> GetTableDataAsync<T>(Expression<Func<T, bool>> filter) where T : class, ITableEntity, new()
        {
            IAsyncEnumerator<T> enumerator = null;
            try
            {
                while (true)
                {
                    T entity;
                    // C# does not allow yield return inside a try block that has a catch clause.
                    // The query step therefore runs in this try and stores its result in entity,
                    // and the yield happens after the try.
                    try
                    {
                        if (enumerator == null)
                        {
                            // Resolve table from T via our static name map
                            var tableClient = ResolveTableClientFor<T>();
                            var pageableEntities = tableClient.QueryAsync(filter);
                            enumerator = pageableEntities.GetAsyncEnumerator();
                        }
                        if (!await enumerator.MoveNextAsync())
                        {
                            break;
                        }
                        entity = enumerator.Current;
                    }
                    catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.TableNotFound)
                    {
                        Trace.WriteLine("The specified table does not exist.");
                        break;
                    }
                    catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.ResourceNotFound)
                    {
                        Trace.WriteLine("The resource does not found.");
                        break;
                    }
                    catch (RequestFailedException e)
                    {
                        Trace.WriteLine($"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
                        break;
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine($"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
                        break;
                    }
                    yield return entity;
                }
            }
            finally
            {
                // The finally also runs when the consumer stops early, because ending an await
                // foreach disposes this iterator; that releases the underlying query enumerator.
                if (enumerator != null)
                {
                    await enumerator.DisposeAsync();
                }
            }
        }
        /// <summary>
        /// Same streaming as the filter-only overload, with select naming the properties to return
        /// and maxPerPage limiting the entities in each service response, not the total. A null
        /// select returns all properties.
        /// </summary>
        public async IAsyncEnumerable<T> GetTableDataAsync<T>(Expression<Func<T, bool>> filter, IEnumerable<String> select, int? maxPerPage = null) where T : class, ITableEntity, new()
        {
            IAsyncEnumerator<T> enumerator = null;
            try
            {
                while (true)
                {
                    T entity;
                    try
                    {
                        if (enumerator == null)
                        {
                            var tableClient = ResolveTableClientFor<T>();
                            var pageableEntities = tableClient.QueryAsync(filter, maxPerPage: maxPerPage, select: select);
                            enumerator = pageableEntities.GetAsyncEnumerator();
                        }
                        if (!await enumerator.MoveNextAsync())
                        {
                            break;
                        }
                        entity = enumerator.Current;
                    }
                    catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.TableNotFound)
                    {
                        Trace.WriteLine("The specified table does not exist.");
                        break;
                    }
                    catch (RequestFailedException e) when (e.ErrorCode == TableErrorCode.ResourceNotFound)
                    {
                        Trace.WriteLine("The resource does not found.");
                        break;
                    }
                    catch (RequestFailedException e)
                    {
                        Trace.WriteLine($"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
                        break;
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine($"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
                        break;
                    }

                    yield return entity;

                }
            }
            finally
            {
                if (enumerator != null)
                {
                    await enumerator.DisposeAsync();
                }
            }
        }




        /// <summary>
        /// Returns the first entity matching filter, or null when none match, when T is unmapped or
        /// when the query fails. The query itself is not limited to one entity, so the first
        /// service response may carry many entities before the first one is taken.
        /// </summary>
        public async Task<T> GetTableDataItemAsync<T>(Expression<Func<T, bool>> filter) where T : class, ITableEntity, new()
        {
            T data = null;
            try
            {
                // Resolve table from T via our static name map
                var tableClient = ResolveTableClientFor<T>();
                var pageableEntities = tableClient.QueryAsync(filter);
                // Returning inside await foreach disposes the query enumerator, so no further
                // pages are requested.
                await foreach (var entity in pageableEntities)
                {
                    data = entity;
                    return data;
                }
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
                Debug.WriteLine($"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
            }
            catch (Exception e)
            {
                Debug.WriteLine($"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
            }
            return (data);
        }
        /// <summary>
        /// Same as the filter-only overload, with select and maxPerPage passed to the query;
        /// maxPerPage 1 asks the service for a single entity in the first response.
        /// </summary>
        public async Task<T> GetTableDataItemAsync<T>(Expression<Func<T, bool>> filter, IEnumerable<String> select, int? maxPerPage = null) where T : class, ITableEntity, new()
        {
            T data = null;
            try
            {
                var tableClient = ResolveTableClientFor<T>();
                var pageableEntities = tableClient.QueryAsync(filter, maxPerPage: maxPerPage, select: select);
                await foreach (var entity in pageableEntities)
                {
                    data = entity;
                    return data;
                }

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
                Trace.WriteLine($"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
            }
            catch (Exception e)
            {
                Trace.WriteLine($"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
            }
            return (data);
        }
        /// <summary>
        /// Fetches entities by RowKey across all partitions. Null, blank and duplicate keys are
        /// dropped first, and the keys are then queried in chunks of batchSize, at most 15 so a
        /// filter stays within the service's 15 comparisons, for example 45 keys with batchSize 20
        /// give three queries of 15. If a later batch fails, the entities from earlier batches are
        /// still returned.
        /// </summary>
        public async Task<List<T>> GetTableDataItemAsync<T>(IEnumerable<String> rowKeys, IEnumerable<String> select = null, int batchSize = 20, int? maxPerPage = null) where T : class, ITableEntity, new()
        {
            var result = new List<T>();

            if (rowKeys == null) return result;  // keys == null

            // Distinct uses ordinal, case-sensitive string equality, so "a" and "A" stay as two
            // separate keys.
            var distinctRowKeys = rowKeys
                .Where(rowKey => !string.IsNullOrWhiteSpace(rowKey))
                .Distinct()
                .ToList();

            if (distinctRowKeys.Count == 0) return result;  // keys == empty

            // Any non-positive batchSize becomes 20, which the Math.Min below then caps at 15.
            if (batchSize <= 0)
                batchSize = 20;

            try
            {
                // Resolve table from T via our static name map
                var tableClient = ResolveTableClientFor<T>();

                // PartitionKey agnostic batching: RowKey only
                foreach (var rowKeyBatch in distinctRowKeys.Chunk(Math.Min(batchSize, 15)))
                {
                    var filter = BuildRowKeyBatchQueryFilter(rowKeyBatch);
                    var pageable = tableClient.QueryAsync<T>(filter, maxPerPage, select);
                    // No partition is named, so a row key present in several partitions returns
                    // one entity per partition, and the result can be longer than the key list;
                    // results keep batch order.
                    await foreach (var entity in pageable)
                    {
                        result.Add(entity);
                    }
                }

                return result; // return query flow result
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
                Trace.WriteLine($"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
            }
            catch (Exception e)
            {
                Trace.WriteLine($"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
            }

            return result; // e.g. method error (return empty)
        }

        /// <summary>
        /// Pairs every row key with the same partitionKey and delegates to the pair-based overload.
        /// A null rowKeys becomes an empty sequence. A null or blank partitionKey makes every pair
        /// fail the blank filter there. Both cases give an empty list. The Select is deferred and
        /// only runs inside the delegate.
        /// </summary>
        public Task<List<T>> GetTableDataItemsAsync<T>(
            string partitionKey,
            IEnumerable<string> rowKeys,
            IEnumerable<string> select = null,
            int batchSize = 20,
            int? maxPerPage = null) where T : class, ITableEntity, new()
        {
            var keys = rowKeys?.Select(rowKey => (partitionKey, rowKey));
            // The tuple element names differ in case from those of the target type, which does not
            // matter because tuple conversion goes by position.
            return GetTableDataItemsAsync<T>(keys ?? Enumerable.Empty<(string PartitionKey, string RowKey)>(), select, batchSize, maxPerPage);
        }

        /// <summary>
        /// Fetches entities by (PartitionKey, RowKey) pairs. Pairs with a blank part are dropped
        /// and exact duplicates are removed. Keys are grouped by partition so that every query
        /// filter names a single partition. A batch holds at most 14 row keys, so a filter stays
        /// within the service's 15 comparisons; for example, 25 keys in partition A and 3 in B with
        /// batchSize 20 give the queries A:14, A:11 and B:3.
        /// </summary>
        public async Task<List<T>> GetTableDataItemsAsync<T>(IEnumerable<(string PartitionKey, string RowKey)> keys,
            IEnumerable<String> select = null, int batchSize = 20, int? maxPerPage = null) where T : class, ITableEntity, new()
        {
            var result = new List<T>();

            if (keys == null) return result; // keys == null

            // ValueTuple equality compares both strings ordinally, so Distinct removes only pairs
            // that are equal in both parts, including case.
            var distinctKeys = keys
                .Where(k => !string.IsNullOrWhiteSpace(k.PartitionKey) && !string.IsNullOrWhiteSpace(k.RowKey))
                .Distinct()
                .ToList();

            if (distinctKeys.Count == 0) return result; // keys == empty

            // Any non-positive batchSize becomes 20, which the Math.Min below then caps at 14.
            if (batchSize <= 0) batchSize = 20;

            try
            {
                // Resolve table from T via our static name map
                var tableClient = ResolveTableClientFor<T>();

                // PartitionKey + RowKey batching
                foreach (var partitionGroup in distinctKeys.GroupBy(k => k.PartitionKey))
                {
                    // For example, batchSize 5 with 12 keys in one partition gives batches of 5, 5
                    // and 2, each sent as its own query.
                    foreach (var rowKeyBatch in partitionGroup.Select(k => k.RowKey).Distinct().Chunk(Math.Min(batchSize, 14)))
                    {
                        var filter = BuildBatchQueryFilter(partitionGroup.Key, rowKeyBatch);
                        var pageable = tableClient.QueryAsync<T>(filter, maxPerPage, select);
                        await foreach (var entity in pageable)
                        {
                            result.Add(entity);
                        }
                    }
                }

                return result; // return query flow result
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
                Trace.WriteLine($"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
            }
            catch (Exception e)
            {
                Trace.WriteLine($"StorageException at {typeof(T).Name} {MethodBase.GetCurrentMethod()?.Name} occurred: {e.Message}");
            }

            return result; // e.g. method error (return empty)
        }

        /// <summary>
        /// Builds an OData filter for one partition and a set of row keys.
        /// TableClient.CreateQueryFilter wraps each interpolated string in single quotes and
        /// doubles any quote inside it, so the key it's becomes 'it''s'. For partition A with keys
        /// r1 and r2, the result is PartitionKey eq 'A' and (RowKey eq 'r1' or RowKey eq 'r2').
        /// </summary>
        private static string BuildBatchQueryFilter(string partitionKey, IEnumerable<string> rowKeys)
        {
            var partitionFilter = TableClient.CreateQueryFilter($"PartitionKey eq {partitionKey}");
            var rowFilters = rowKeys
                .Where(rowKey => !string.IsNullOrWhiteSpace(rowKey))
                .Select(rowKey => TableClient.CreateQueryFilter($"RowKey eq {rowKey}"))
                .ToList();

            // With no usable row keys, the filter names only the partition and would match all its
            // entities. The caller shown here never gets to this case, because it drops blank keys
            // and Chunk yields no empty batch.
            if (rowFilters.Count == 0)
                return partitionFilter;

            // The parentheses matter because in OData and binds tighter than or. Without them, P
            // and R1 or R2 would also match R2 in any partition.
            return $"{partitionFilter} and ({string.Join(" or ", rowFilters)})";
        }
    }
}

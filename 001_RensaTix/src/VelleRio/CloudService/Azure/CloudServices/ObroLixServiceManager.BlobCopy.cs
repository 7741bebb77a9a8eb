/*
 * Copies a blob to another name using Azure Storage's service-side copy, either within one
 * container or from one container to another. Both overloads check that the source exists, start a
 * copy from the source blob's URI onto the destination blob, and wait for that copy to finish
 * before returning true. A missing source or a RequestFailedException returns false. The nested
 * classes hold byte counts for progress and a blob's name, MD5 text and a flag.
 */
using Azure.Storage.Blobs.Models;
using Azure.Storage.Blobs.Specialized;
using Azure.Storage.Blobs;
using System.Threading.Tasks;
using Azure.Storage.Blobs.Models;
using VelleRio.CloudService.Azure.TableDataEntity;
using System.IO.Compression;
using Azure;
using Azure.Data.Tables;
using VelleRio.CloudService.Azure.TableDataEntity;
using System.Diagnostics;

 
namespace VelleRio.CloudService.Azure.CloudServices
{  
    public partial class ObroLixServiceManager
    {
        #region TableStorage SFT  

            public class ProgressEventArg : EventArgs
            {
                public long TotalByte { get; set; }
                public long TransferByte { get; set; }
            }

            public class BlobFileInfo
            {
            public string? BlobName { get; set; }
            public string? MD5Checksum { get; set; } 
            /// <summary>
            /// Defaults to true, so a new instance has the flag set unless a caller clears it.
            /// </summary>
            public bool IsNoMoreNeed { get; set; } = true;
         }

            #endregion

        public async Task<bool> CopyBlobAsync(string blobcontainer, string srcblob, string desblob)
        {
            try
            {
                var containerClient = _BlobServiceClient.GetBlobContainerClient(blobcontainer);
                var srcBlobClient = containerClient.GetBlobClient(srcblob);

                // Checking first lets a missing source return false without sending a copy
                // request. A failure during the check itself is caught by the handler below.
                if (await srcBlobClient.ExistsAsync())
                {
                    var desBlobClient = containerClient.GetBlobClient(desblob);
                    // This call only starts the copy on the service. WaitForCompletionAsync polls
                    // until it ends, so the properties read next describe the finished copy.
                    var copyOperation = await desBlobClient.StartCopyFromUriAsync(srcBlobClient.Uri);
                    await copyOperation.WaitForCompletionAsync();

                    BlobProperties properties = await desBlobClient.GetPropertiesAsync();
                    Console.WriteLine($"Copy status: {properties.CopyStatus}");
                    Console.WriteLine("Copy progress: " + properties.CopyProgress);
                    Console.WriteLine($"Completion time: {properties.CopyCompletedOn}");
                    Console.WriteLine($"Total bytes: {properties.ContentLength}");
                    return true;
                }

                Trace.WriteLine("Not found  = " + srcblob);
            }
            catch (RequestFailedException ex)
            {
                // Only RequestFailedException is caught and turned into false. Any other exception
                // reaches the caller.
                Console.WriteLine(ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Runs the same steps as the single-container overload, but it resolves separate source
        /// and destination containers and writes no copy status to the console.
        /// </summary>
        public async Task<bool> CopyBlobAsync(string srcblobcontainer, string desblobcontainer, string srcblob, string desblob)
        {
            try
            {
                var srcContainerClient = _BlobServiceClient.GetBlobContainerClient(srcblobcontainer);
                var desContainerClient = _BlobServiceClient.GetBlobContainerClient(desblobcontainer);
                var srcBlobClient = srcContainerClient.GetBlobClient(srcblob);

                if (await srcBlobClient.ExistsAsync())
                {
                    var desBlobClient = desContainerClient.GetBlobClient(desblob);
                    var copyOperation = await desBlobClient.StartCopyFromUriAsync(srcBlobClient.Uri);
                    await copyOperation.WaitForCompletionAsync();

                    BlobProperties properties = await desBlobClient.GetPropertiesAsync();
                    return true;
                }
            }
            catch (RequestFailedException ex)
            {
                Console.WriteLine(ex.Message);
            }

            return false;
        }

    }
}

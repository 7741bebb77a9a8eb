using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Azure.Data.Tables;
using System.Threading.Tasks;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Sas;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace VelleRio.CloudService.Azure.CloudServices;

/// <summary>
/// The core of the storage manager: the one instance, its Table and Blob clients, the table of
/// each entity type and the blob container names. The other ObroLixServiceManager pieces hold
/// the reads and writes.
/// </summary>
public partial class ObroLixServiceManager
{
    /// <summary>
    /// The one setting of the storage: the name of the environment variable that holds its
    /// connection string. Without it, the local storage emulator (Azurite on 127.0.0.1) is used.
    /// </summary>
    public const string StorageConnectionSetting = "RENSATIX_STORAGE_CONNECTION";

    public const string DevelopmentStorageConnection = "UseDevelopmentStorage=true";

    #region "Constance" the data table names

    const String _obrolixdatatable = "obrolixdatatable";
    const String _obrolixitemdatatable = "obrolixitemdatatable";
    const String _obrolixuserdatatable = "obrolixuserdatatable";
    const String _obrolixfueldatatable = "obrolixfueldatatable";
    const String _obrolixchatdatatable = "obrolixchatdatatable";
    const String _obrolixchatitemdatatable = "obrolixchatitemdatatable";
    const String _obrolixchatuserdatatable = "obrolixchatuserdatatable";
    const String _obrolixindexingdatatable = "obrolixindexingdatatable";
    const String _obrolixmycollectiondatatable = "obrolixmycollectiondatatable";
    const String _axiplatformuserdatatable = "axiplatformuserdatatable";
    const String _axicreditdatatable = "axicreditdatatable";
    const String _rensatixobjetfrienddatatable = "rensatixobjetfrienddatatable";

    #endregion

    #region the blob container names

    public const String SelviMexDataContainer = "selvimexdata";
    public const String ObroLixDataContainer = "obrolixdata";
    public const String RensatixDataContainer = "rensatixdata";
    public const String PELTAVIAMessageDataContainer = "peltaviamessagedata";
    public const String WorkLoadDataContainer = "workloaddata";

    static readonly String[] s_containerNames =
    {
        SelviMexDataContainer, ObroLixDataContainer, RensatixDataContainer, PELTAVIAMessageDataContainer, WorkLoadDataContainer,
    };

    #endregion

    /// <summary>
    /// The table of each entity type, used by the generic table methods (ResolveTableClientFor).
    /// </summary>
    static readonly Dictionary<Type, string> s_tableNameMap = new Dictionary<Type, string>
    {
        { typeof(ObroLixDataEntity), _obrolixdatatable },
        { typeof(ObroLixItemDataEntity), _obrolixitemdatatable },
        { typeof(ObroLixUserDataEntity), _obrolixuserdatatable },
        { typeof(ObroLixFuelDataEntity), _obrolixfueldatatable },
        { typeof(ObroLixChatDataEntity), _obrolixchatdatatable },
        { typeof(ObroLixChatItemDataEntity), _obrolixchatitemdatatable },
        { typeof(ObroLixChatUserDataEntity), _obrolixchatuserdatatable },
        { typeof(ObroLixIndexingDataEntity), _obrolixindexingdatatable },
        { typeof(ObroLixMyCollectionDataEntity), _obrolixmycollectiondatatable },
        { typeof(PELTAVIAPlatformUserSignInItemEntity), _axiplatformuserdatatable },
        { typeof(PELTAVIACreditItemDataEntity), _axicreditdatatable },
        { typeof(PELTAVIACuratorDataEntity), _axicuratordatatable },
        { typeof(PELTAVIARensaTixObjetFriendDataEntity), _rensatixobjetfrienddatatable },
        { typeof(SelviMexDataEntity), selvimexdatatable },
        { typeof(SelviMexDataItemEntity), selvimexitemdatatable },
        { typeof(SelviMexUserDataEntity), _selvimexuserdatatable },
        { typeof(PELTAVIALangDataItemEntity), "peltavialangdatatable" },
        { typeof(ObroLixCommentDataEntity), "obrolixcommentdatatable" },
        { typeof(AXIOSMFeedItemDataEntity), "axiosmfeeditemdatatable" },
        { typeof(PELTAVIAMessageDataItemEntity), "peltaviamessagedatatable" },
        { typeof(ObroLixAgentRobotDataEntity), "obrolixagentrobotdatatable" },
        { typeof(ObroLixObservationDataEntity), "obrolixobservationdatatable" },
        { typeof(ObroLixPostingDataEntity), "obrolixpostingdatatable" },
        { typeof(ObroLixLinkDataEntity), "obrolixlinkdatatable" },
        { typeof(ObroLixEventDataEntity), "obrolixeventdatatable" },
        { typeof(ObroLixTransactionDataEntity), "obrolixtransactiondatatable" },
        { typeof(PELTAVIAUserDataEntity), "peltaviauserdatatable" },
        { typeof(PELTAVIAPlatformUserItemEntity), "peltaviaplatformuseritemtable" },
        { typeof(LogItemEntity), "logitemtable" },
    };

    static readonly Lazy<ObroLixServiceManager> instanceHolder = new Lazy<ObroLixServiceManager>(() => new ObroLixServiceManager());

    public static ObroLixServiceManager Instance => instanceHolder.Value;

    private readonly BlobServiceClient _BlobServiceClient;

    /// <summary>
    /// The connection string: the RENSATIX_STORAGE_CONNECTION environment variable, or the local
    /// storage emulator when it is not set.
    /// </summary>
    public static string GetStorageConnectionString()
    {
        var connection = Environment.GetEnvironmentVariable(StorageConnectionSetting);
        return string.IsNullOrWhiteSpace(connection) ? DevelopmentStorageConnection : connection;
    }

    private ObroLixServiceManager()
    {
        var connection = GetStorageConnectionString();
        tableServiceClient = new TableServiceClient(connection);
        _BlobServiceClient = new BlobServiceClient(connection);
        CreateTablesAndContainers();
    }

    /// <summary>
    /// Makes sure every mapped table and every named container exists, since writes (upserts,
    /// uploads) do not create them. When the storage cannot be reached, the first failure is
    /// traced and the rest is skipped; each read and write then reports its own error.
    /// </summary>
    private void CreateTablesAndContainers()
    {
        try
        {
            foreach (var tableName in new HashSet<string>(s_tableNameMap.Values))
            {
                tableServiceClient.CreateTableIfNotExists(tableName);
            }
            foreach (var containerName in s_containerNames)
            {
                _BlobServiceClient.GetBlobContainerClient(containerName).CreateIfNotExists();
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"ObroLixServiceManager storage is not reachable: {ex.Message}");
        }
    }

    /// <summary>
    /// All partitions of an entity type live in its one table.
    /// </summary>
    private TableClient ResolveTableClientForPartition<T>(string partitionKey)
        where T : class, ITableEntity, new()
    {
        return ResolveTableClientFor<T>();
    }

    /// <summary>
    /// The blob's properties (length, content hash ...), or null when the blob does not exist or
    /// cannot be read.
    /// </summary>
    public async Task<BlobProperties> GetBlobProperties(String refname, String blobcontainer)
    {
        try
        {
            var blob = _BlobServiceClient.GetBlobContainerClient(blobcontainer).GetBlobClient(refname);
            if (!await blob.ExistsAsync())
            {
                return null;
            }
            return (await blob.GetPropertiesAsync()).Value;
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"GetBlobProperties {blobcontainer}/{refname}: {ex.Message}");
            return null;
        }
    }

    /// <summary>
    /// The blob's length in bytes; 0 when it does not exist or cannot be read, so sizes can be
    /// summed.
    /// </summary>
    public async Task<long> GetBlobFileSizeAsync(String refname, String blobcontainer)
    {
        return (await GetBlobProperties(refname, blobcontainer))?.ContentLength ?? 0;
    }

    public Task<long> GetBlobFileSize(String refname, String blobcontainer)
    {
        return GetBlobFileSizeAsync(refname, blobcontainer);
    }

    public long GetBlobFileSizeNoAsync(String refname, String blobcontainer)
    {
        return GetBlobFileSizeAsync(refname, blobcontainer).GetAwaiter().GetResult();
    }

    public async Task<bool> IsBolbExistsAsync(String refname, String blobcontainer)
    {
        return await GetBlobProperties(refname, blobcontainer) != null;
    }

    /// <summary>
    /// The blob's metadata (set at upload, e.g. "contentmd5"), or null when the blob does not
    /// exist or cannot be read.
    /// </summary>
    public async Task<IDictionary<string, string>> GetFileMetaDataAsync(String refname, String blobcontainer)
    {
        return (await GetBlobProperties(refname, blobcontainer))?.Metadata;
    }

    public IDictionary<string, string> GetFileMetaData(String refname, String blobcontainer)
    {
        return GetFileMetaDataAsync(refname, blobcontainer).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Writes the text (UTF-8) as the named blob, replacing an earlier one; false on any error.
    /// </summary>
    public async Task<bool> UploadStringToContainerAsync(String content, String refname, String blobcontainer)
    {
        try
        {
            var blob = _BlobServiceClient.GetBlobContainerClient(blobcontainer).GetBlobClient(refname);
            using var stream = new MemoryStream(Encoding.UTF8.GetBytes(content ?? string.Empty));
            await blob.UploadAsync(stream, overwrite: true);
            return true;
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"UploadStringToContainerAsync {blobcontainer}/{refname}: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// A read-only address of the blob, valid for one hour, for players and viewers that load it
    /// themselves.
    /// </summary>
    public Uri GetServiceSasUriForBlob(String refname, String blobcontainer)
    {
        var blob = _BlobServiceClient.GetBlobContainerClient(blobcontainer).GetBlobClient(refname);
        return blob.CanGenerateSasUri ? blob.GenerateSasUri(BlobSasPermissions.Read, DateTimeOffset.UtcNow.AddHours(1)) : blob.Uri;
    }
}

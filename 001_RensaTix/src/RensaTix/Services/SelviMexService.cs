using Azure.Data.Tables;
using RensaTix.ViewModel;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.Services;

/// <summary>
/// A story's postings in the table store: each posting is a row partitioned by the story's guid,
/// its row key being the posting's part number.
/// </summary>
public class SelviMexService
{
    /// <summary>Numbers the new posting after the story's last one and writes it.</summary>
    public async Task<GenericResultTAsync<ObroLixPostingDataEntity>> CreateSelviMexObroLixPostingDataEntity(string selviMexGuid, ObroLixPostingDataEntity entity)
    {
        var postings = await QueryPostingEntitiesAsync(selviMexGuid);
        int partNo = postings.Count == 0 ? 1 : postings.Max(x => int.TryParse(x.RowKey, out var n) ? n : 0) + 1;
        entity.PartitionKey = selviMexGuid;
        entity.RowKey = partNo.ToString();
        return await WriteAsync(entity);
    }

    /// <summary>Writes the posting back under its story.</summary>
    public async Task<GenericResultTAsync<ObroLixPostingDataEntity>> UpdateSelviMexObroLixPostingItem(string selviMexGuid, ObroLixPostingDataEntity entity)
    {
        entity.PartitionKey = selviMexGuid;
        if (string.IsNullOrEmpty(entity.RowKey))
            entity.RowKey = entity.ObroLixPartNo.ToString();
        return await WriteAsync(entity);
    }

    /// <summary>
    /// Writes an entity to its table under the given keys (the table is the one kept for the
    /// entity's type); gives the entity as written, or null when the write failed.
    /// </summary>
    public async Task<T> ModfiyEntities<T>(string tableName, T entity, string partitionKey, string rowKey, string newPartitionKey, string newRowKey, bool replace, bool create) where T : class, ITableEntity, new()
    {
        entity.PartitionKey = newPartitionKey ?? partitionKey;
        entity.RowKey = newRowKey ?? rowKey;
        System.Diagnostics.Trace.WriteLine($"SelviMexService.ModfiyEntities {tableName} {entity.PartitionKey}/{entity.RowKey}");
        return await ObroLixServiceManager.Instance.SaveTableDataAsync(entity) ? entity : null;
    }

    /// <summary>The story's postings, in part-number order.</summary>
    public async Task<List<ObroLixPostingViewModel>> QuerySelviMexObroLixPostingItemsAsync(string selviMexGuid)
    {
        var postings = await QueryPostingEntitiesAsync(selviMexGuid);
        return postings
            .OrderBy(x => int.TryParse(x.RowKey, out var n) ? n : int.MaxValue)
            .Select(x => new ObroLixPostingViewModel(x))
            .ToList();
    }

    /// <summary>Deletes the posting from its story.</summary>
    public async Task<bool> RemoveSelviMexObroLixPostingItem(string selviMexGuid, ObroLixPostingDataEntity entity)
    {
        if (entity is null || entity.PartitionKey != selviMexGuid)
            return false;
        return await ObroLixServiceManager.Instance.DeleteTableDataAsync(entity);
    }

    static async Task<List<ObroLixPostingDataEntity>> QueryPostingEntitiesAsync(string selviMexGuid)
    {
        var list = new List<ObroLixPostingDataEntity>();
        await foreach (var item in ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixPostingDataEntity>(e => e.PartitionKey == selviMexGuid))
        {
            list.Add(item);
        }
        return list;
    }

    static async Task<GenericResultTAsync<ObroLixPostingDataEntity>> WriteAsync(ObroLixPostingDataEntity entity)
    {
        entity.ObroLixPartNo = int.TryParse(entity.RowKey, out var n) ? n : entity.ObroLixPartNo;
        bool saved = await ObroLixServiceManager.Instance.SaveTableDataAsync(entity);
        return new GenericResultTAsync<ObroLixPostingDataEntity>
        {
            ResultResponse = saved ? VelleRio.MessageTableServiceLibrary.AzureStorageTableService.ResultResponse.Success : VelleRio.MessageTableServiceLibrary.AzureStorageTableService.ResultResponse.Failed,
            UpdateEntity = entity,
        };
    }
}

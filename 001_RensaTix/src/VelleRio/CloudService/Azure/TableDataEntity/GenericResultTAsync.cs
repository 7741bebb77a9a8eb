namespace VelleRio.CloudService.Azure.TableDataEntity
{
    /// <summary>The outcome of a table write: how it went and the entity as written.</summary>
    public class GenericResultTAsync<T>
    {
        public VelleRio.MessageTableServiceLibrary.AzureStorageTableService.ResultResponse ResultResponse { get; set; }
        public T UpdateEntity { get; set; }
    }
}

namespace VelleRio.MessageTableServiceLibrary
{
    public static class AzureStorageTableService
    {
        public enum ResultResponse
        {
            Success,
            Failed,
        }
    }
}

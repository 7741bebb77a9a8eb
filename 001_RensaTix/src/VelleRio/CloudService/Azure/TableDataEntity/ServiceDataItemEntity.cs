using Azure;
using Azure.Data.Tables;
using System.Text.Json.Serialization;

namespace VelleRio.CloudService.Azure.TableDataEntity
{
    /// <summary>
    /// ObroLix ServiceDataItem
    /// </summary>
    public class ServiceDataItemEntity : ITableEntity
    {
        // ITableEntity Data for Azure Table
        public string PartitionKey { get; set; }
        /// <summary>
        /// RowKey is the service guid, unique only within its kind partition.
        /// </summary>
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        public ServiceDataItemEntity() { }

        /// <summary>
        /// ServiceDataItemEntity
        /// </summary>
        public ServiceDataItemEntity(string guid, string kind)
        {
            // Services are partitioned by kind, so one kind reads from one partition.
            RowKey = guid;
            PartitionKey = kind;
        }

        /// <summary>
        /// Service Guid
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// Service User Guid
        /// </summary>
        public string ServiceUserGuid { get; set; }

        /// <summary>
        /// Service No
        /// </summary>
        public string ServiceNo { get; set; }

        /// <summary>
        /// Service Method
        /// </summary>
        public string ServiceMethod { get; set; }

        /// <summary>
        /// Service Status
        /// </summary>
        public string ServiceStatus { get; set; }

        /// <summary>
        /// Service Data
        /// </summary>
        public string ServiceData { get; set; }

        /// <summary>
        /// Service Name
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Service Details
        /// </summary>
        public string ServiceDetails { get; set; }

        /// <summary>
        /// Service Registration Date
        /// </summary>
        public DateTimeOffset? ServiceRegDate { get; set; }

        /// <summary>
        /// Service Cancel Date
        /// </summary>
        public DateTimeOffset? CancelDate { get; set; }

        /// <summary>
        /// Service Complete Date
        /// </summary>
        public DateTimeOffset? CompleteDate { get; set; }

    }
}

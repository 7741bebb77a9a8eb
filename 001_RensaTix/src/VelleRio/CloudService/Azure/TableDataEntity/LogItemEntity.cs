using Azure;
using Azure.Data.Tables;
using System.Text.Json.Serialization;

namespace VelleRio.CloudService.Azure.TableDataEntity
{
    /// <summary>
    /// Log Item for PELTAVIAObjot Platform
    /// </summary>
    public class LogItemEntity : ITableEntity
    {
        // ITableEntity Data for Azure Table
        public string PartitionKey { get; set; }
        /// <summary>
        /// RowKey is the log guid, unique only within its platform kind partition.
        /// </summary>
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        public LogItemEntity()
        {
        }

        /// <summary>
        /// Constructor for Insertion
        /// </summary>
        public LogItemEntity(string guid, string platformkind)
        {
            // Logs are partitioned by platform kind, so one platform's logs read from one
            // partition.
            PartitionKey = platformkind;
            RowKey = guid;
        }

        /// <summary>
        /// Kind
        /// </summary>
        public string Kind { get; set; }

        /// <summary>
        /// Action
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// Target Object Kind
        /// </summary>
        public string TargetObject { get; set; }

        /// <summary>
        /// Log Message
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Link Url definition
        /// </summary>
        public string Link { get; set; }

        /// <summary>
        /// User Guid, if have... else empty
        /// </summary>
        public string UserGuid { get; set; }
    }
}

using Azure;
using Azure.Data.Tables;

namespace VelleRio.CloudService.Azure.TableDataEntity
{
    /// <summary>
    /// PlatformEventTableEntity
    /// </summary>
    public class PELTAVIAPlatformEventDataEntity : ITableEntity
    {
        // ITableEntity Data for Azure Table
        public string PartitionKey { get; set; }
        /// <summary>
        /// RowKey is the event guid, unique only within its kind partition.
        /// </summary>
        public string RowKey { get; set; }

        public DateTimeOffset? Timestamp { get; set; }

        public ETag ETag { get; set; }

        /// <summary>
        /// Events are partitioned by kind, so a query for one kind stays in one partition.
        /// </summary>
        public PELTAVIAPlatformEventDataEntity(string guid, string kind)
        {
            PartitionKey = kind;
            RowKey = guid;
        }
        /// <summary>
        /// The table client needs a parameterless constructor to build entities when reading rows
        /// back.
        /// </summary>
        public PELTAVIAPlatformEventDataEntity() { }

        // ITableEntity Data for Azure Table

        /// <summary>
        /// Source Kind
        /// </summary>
        public string SourceKind { get; set; }

        /// <summary>
        /// Source
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Source Guid
        /// </summary>
        public string SourceGuid { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Content
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Content Kind
        /// </summary>
        public string ContentKind { get; set; }

        /// <summary>
        /// Event Start Date
        /// </summary>
        public DateTimeOffset? StartDate { get; set; }

        /// <summary>
        /// Event End Date
        /// </summary>
        public DateTimeOffset? EndDate { get; set; }

    }
}

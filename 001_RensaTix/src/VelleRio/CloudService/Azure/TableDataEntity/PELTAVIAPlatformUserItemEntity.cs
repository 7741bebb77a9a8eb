using Azure;
using Azure.Data.Tables;

namespace VelleRio.CloudService.Azure.TableDataEntity
{

    /// <summary>
    /// Table Entity to manage peltavia platform sie user informations.
    /// </summary>
    public class PELTAVIAPlatformUserItemEntity : ITableEntity
    {
        // ITableEntity Data for Azure Table
        public string PartitionKey { get; set; }  // typically serves as a container link for belonging to a particular userGuid.
        /// <summary>
        /// RowKey is this item's own guid; the pair (user guid, item guid) identifies the row.
        /// </summary>
        public string RowKey { get; set; }      // Guid
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        /// <summary>
        /// PELTAVIAPlatformUserItemEntity constructor for insert
        /// </summary>
        public PELTAVIAPlatformUserItemEntity(string guid, string userguid)
        {
            // Partitioning by user guid keeps every item of one user in one partition, so listing
            // a user's items is a single-partition query.
            PartitionKey = userguid;
            RowKey = guid;
        }

        /// <summary>
        /// PELTAVIAPlatformUserItemEntity default constructor
        /// </summary>
        public PELTAVIAPlatformUserItemEntity()
        {
        }

        // PELTAVIAPlatformUserItemEntity
        public string Kind { get; set; }

        public string Status { get; set; }
        public string ZipCode { get; set; }
        public string AddressData { get; set; }
        public string Contact { get; set; }
        public string DataKind { get; set; }
        public string Data { get; set; }
        public string SecureStatus { get; set; }

    }
}

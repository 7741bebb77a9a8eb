using Azure;
using Azure.Data.Tables;

namespace VelleRio.CloudService.Azure.TableDataEntity
{
    /// <summary>
    /// PELTAVIA OSM Feed Item Data Entity
    /// </summary>
    public class AXIOSMFeedItemDataEntity : ITableEntity
    {
        // ITableEntity Data for Azure Table
        public string PartitionKey { get; set; }  // ObroLixGuid is a link key from client .
        /// <summary>
        /// RowKey holds the item guid; with the objet guid as PartitionKey, each feed item is
        /// unique only within its objet.
        /// </summary>
        public string RowKey { get; set; }      // Item Guid
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        /// <summary>
        /// AXIOSMFeedItemDataEntity default constructor
        /// </summary>
        public AXIOSMFeedItemDataEntity()
        {
        }

        /// <summary>
        /// AXIOSMFeedItemDataEntity constructor for insert
        /// </summary>
        public AXIOSMFeedItemDataEntity(string itemguid, string obrolixguid)
        {
            // Items are grouped per objet guid, so all feed items of one objet can be read from a
            // single partition.
            PartitionKey = obrolixguid;
            RowKey = itemguid;
            // Both stamps take the insert time in UTC; the default constructor leaves them unset,
            // so rows read back get the stored values instead.
            RecordTimestamp = DateTimeOffset.UtcNow;
            // LastAccessTimestamp is nullable, so rows built through the default constructor may
            // carry no access time at all.
            LastAccessTimestamp = DateTimeOffset.UtcNow;
        }

        // ITableEntity Data for Azure Table

        /// <summary>
        /// Kind : system , public
        /// </summary>
        public string Kind { get; set; }

        /// <summary>
        /// PELTAVIA Objet Guid
        /// </summary>
        public string ObjetGuid { get; set; }

        /// <summary>
        /// PELTAVIA Objet Item Guid
        /// </summary>
        public string ObjetItemGuid { get; set; }

        /// <summary>
        /// Item Link Kind
        /// </summary>
        public string ItemLinkKind { get; set; }

        /// <summary>
        /// Item Link Guid
        /// </summary>
        public string ItemLinkGuid { get; set; }

        /// <summary>
        /// Feed Record Date
        /// </summary>
        public DateTimeOffset RecordTimestamp { get; set; }
        
        /// <summary>
        /// Last Access Date for Statistics
        /// </summary>
        public DateTimeOffset? LastAccessTimestamp { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        public string Status { get; set; }


    }
}

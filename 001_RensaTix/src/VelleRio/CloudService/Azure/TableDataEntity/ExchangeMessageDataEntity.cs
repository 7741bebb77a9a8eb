using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    /// <summary>
    /// Table Entity to manage exchanged messages.
    /// </summary>
    public class ExchangeMessageDataEntity : ITableEntity
    {
        // ITableEntity Data for Azure Table
        public string PartitionKey { get; set; }  // Data kind
        /// <summary>
        /// RowKey is the message guid, unique only within its data kind partition.
        /// </summary>
        public string RowKey { get; set; }      // Guid
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        /// <summary>
        /// ExchangeMessageDataEntity constructor for insert
        /// </summary>
        public ExchangeMessageDataEntity(string guid, string datakind)
        {
            // Messages are partitioned by data kind, so all messages of one kind read from one
            // partition.
            PartitionKey = datakind;
            RowKey = guid;
            // Local time is used here, unlike the UTC stamps in the other entities; the offset is
            // kept with the value.
            RegisterationTimestamp = DateTimeOffset.Now;
        }

        /// <summary>
        /// ExchangeMessageDataEntity default constructor
        /// </summary>
        public ExchangeMessageDataEntity()
        {
            // The default constructor also stamps the time, so on read the stored value overwrites
            // it only when the column exists.
            RegisterationTimestamp = DateTimeOffset.Now;
        }

        /// <summary>
        /// Created Timestamp
        /// </summary>
        public DateTimeOffset? RegisterationTimestamp { get; set; }

        /// <summary>
        /// Action
        /// </summary>
        public string Action { get; set; }
        /// <summary>
        /// DataKind
        /// </summary>
        public string DataKind { get; set; }
        /// <summary>
        /// DataGuid. DataKind에 해당하는 Guid 값. DeviceToken의 경우 MobileDeviceToken 스트맹(PELTAVIAPlatformUserSignInItemEntity)
        /// </summary>
        public string DataGuid { get; set; }
        /// <summary>
        /// ContentKind
        /// </summary>
        public string ContentKind { get; set; }
        /// <summary>
        /// Content
        /// </summary>
        public string Content { get; set; }

    }
}

/*
 * Stores one credit item as an Azure Table row, partitioned by user guid so each user's items
 * share a partition. Each item holds a kind, an amount, a link guid, payment and transfer details,
 * and separate Status and PaidStatus fields. The keyed constructor stamps the registration and
 * status times. The parameterless constructor, which the Tables SDK needs to build rows read back,
 * leaves those times at their default.
 */
using System;
using Azure;
using Azure.Data.Tables;

namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class PELTAVIACreditItemDataEntity : ITableEntity
    {
        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        public PELTAVIACreditItemDataEntity()
        {
        }

        public PELTAVIACreditItemDataEntity(string guid, string userguid)
        {
            this.RowKey = guid;
            this.PartitionKey = userguid;

            // Each timestamp comes from its own UtcNow call, so the two can differ by a few ticks.
            this.RegisterTimeStamp = DateTimeOffset.UtcNow;
            this.LastStatusTimeStamp = DateTimeOffset.UtcNow;
        }

        public string Kind { get; set; }
        public double Amount { get; set; }
        public string LinkGuid { get; set; }

        public DateTimeOffset RegisterTimeStamp { get; set; }

        public string Status { get; set; }
        /// <summary>
        /// Nothing in this class refreshes this value when Status is assigned; whoever changes
        /// Status must set it too.
        /// </summary>
        public DateTimeOffset LastStatusTimeStamp { get; set; }

        public string PaymentMethod { get; set; }
        public string TransferObject { get; set; }
        public string TransferCode { get; set; }

        public string PaidStatus { get; set; }
        public string PaidGuid { get; set; }
    }
}

/*
 * Stores a piece of content as an Azure Table row, partitioned by curator guid and keyed by the
 * content's own guid. It pairs an ID and a Number each with a kind, names an owner by kind and
 * guid, and carries the content body with its kind, status, state, extension and a link given as
 * kind and guid.
 */
using System;
using Azure;
using Azure.Data.Tables;

namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class PELTAVIACuratorContentsDataEntity : ITableEntity
    {
        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }
        /// <summary>
        /// This is set to UtcNow whenever an instance is built, by either constructor. When a row
        /// is read back, the stored value replaces it if the row has one.
        /// </summary>
        public DateTime ReiserationDate { get; set; } = DateTime.UtcNow;

        public PELTAVIACuratorContentsDataEntity()
        {
        }

        /// <summary>
        /// The first argument becomes RowKey and the second becomes PartitionKey.
        /// </summary>
        public PELTAVIACuratorContentsDataEntity(string guid, string curatorguid)
        {
            this.RowKey = guid;
            this.PartitionKey = curatorguid;
        }

        public string Name { get; set; }

        public string ID { get; set; }
        public string IDKind { get; set; }
        public string Number { get; set; }
        public string NumberKind { get; set; }


        public string OwnerKind { get; set; }
        public string OwnerGuid { get; set; }



        public string ContentKind { get; set; }
        public string ContentStatus { get; set; }
        public string ContentState { get; set; }
        public string Content { get; set; }
        public string ContentExt { get; set; }
        public string ContentLinkKind { get; set; }
        public string ContentLinkGuid { get; set; }

    }
}

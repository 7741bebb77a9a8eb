/*
 * Table row for one event of a curator, partitioned by the curator guid and keyed by the event
 * guid, with an event kind, data kind, data string and two content event guids.
 */
using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class PELTAVIACuratorEventDataEntity : ITableEntity
    {


        public string PartitionKey { get; set; } = null;
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        /// <summary>
        /// Both default to the moment the instance is made, so an event whose dates are never set
        /// spans zero time.
        /// </summary>
        public DateTime StartDate { get; set; } = DateTime.UtcNow;
        public DateTime EndDate { get; set; } = DateTime.UtcNow;

        public PELTAVIACuratorEventDataEntity()
        {
        }

        public PELTAVIACuratorEventDataEntity(string guid, string curatorguid)
        {
            this.RowKey = guid;
            this.PartitionKey = curatorguid;
        }

       
        public string EventKind { get; set; }
        public string EventDataKind { get; set; }

       
        public string EventData { get; set; }
        public string ContentEventGuid { get; set; }
        public string ContentEventActiveGuid { get; set; }



    }
}

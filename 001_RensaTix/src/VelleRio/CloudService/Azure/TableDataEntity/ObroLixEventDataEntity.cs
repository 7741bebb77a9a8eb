/*
 * Table row for one event attached to an object, partitioned by the obrolix guid and keyed by the
 * event guid. It records the owner, a kind, an integer index, a data string, a status in Staus and
 * an optional start and end time; the guid constructor sets the registration time to UTC now.
 */
using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class ObroLixEventDataEntity : ITableEntity
    {

        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }
        

        public ObroLixEventDataEntity()
        {

        }

        public ObroLixEventDataEntity(string guid, string obrolixguid)
        {
            this.PartitionKey = obrolixguid;
            this.RowKey = guid;
            this.RegitserationTimeStamp = DateTimeOffset.UtcNow;
        }


        public DateTimeOffset RegitserationTimeStamp { get; set; }
        public string OwnerGuid { get; set; }

        public string Kind { get; set; }

        public int IndexData { get; set; }
        public string Data { get; set; }
        public string Staus { get; set; }
        
        public DateTimeOffset? EventStratTimestamp { get; set; }
        public DateTimeOffset? EventEndTimestamp { get; set; }




    }
}

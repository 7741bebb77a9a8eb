/*
 * Table row for an observation under an object, partitioned by the obrolix guid and keyed by the
 * observation guid. The separate Guid property is not filled by the constructor, so it stays null
 * unless set apart from RowKey.
 */
using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class ObroLixObservationDataEntity : ITableEntity
    {

        public string PartitionKey { get; set; }
        public string RowKey { get; set; }

        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }
        

        public ObroLixObservationDataEntity()
        {

        }

        public ObroLixObservationDataEntity(string guid, string obrolixguid)
        {
            this.PartitionKey = obrolixguid;
            this.RowKey = guid;
        }

        public string Guid { get; set; }
        public string Kind { get; set; }


        public string Data { get; set; }
        public int IndexData { get; set; }



    }
}

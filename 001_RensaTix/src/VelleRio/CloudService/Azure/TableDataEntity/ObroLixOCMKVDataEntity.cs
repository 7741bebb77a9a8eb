/*
 * Table row for a record under an object, partitioned by the obrolix guid and keyed by the record
 * guid. It carries class, group, KV and data strings, a link guid and a token with its guid. The
 * constructor sets only the keys, so RecordTimestamp stays null until the caller sets it.
 */
using Azure;
using Azure.Data.Tables;
using System;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class ObroLixOCMKVDataEntity : ITableEntity
    {




        public string PartitionKey { get; set; }
        public string RowKey { get; set; }

        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }
        

        public ObroLixOCMKVDataEntity()
        {

        }

        public ObroLixOCMKVDataEntity(string guid, string obrolixguid)
        {
            this.PartitionKey = obrolixguid;
            this.RowKey = guid;
        }

        public DateTimeOffset? RecordTimestamp { get; set; }

        public string LinkGuid { get; set; }
        public string Class { get; set; }
        public string Group { get; set; }
        public string KV { get; set; }
        public string Data { get; set; }

        public string OCToken { get; set; }
        public string OCTokenGuid { get; set; }

    }
}

/*
 * Table row for a record whose partition key is either an object guid or a key guid, as the
 * constructor parameter allows, with the record guid as row key. Alongside class, group, tag, KV
 * and data strings it holds a token, its guid and a link guid. RecordTimestamp is not set by the
 * constructor and stays null until assigned.
 */
using Azure;
using Azure.Data.Tables;
using System;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class ObroLixOLMKVDataEntity : ITableEntity
    {




        public string PartitionKey { get; set; }
        public string RowKey { get; set; }

        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }
        

        public ObroLixOLMKVDataEntity()
        {

        }

        public ObroLixOLMKVDataEntity(string guid, string obrolixguidorkeyguid)
        {
            this.PartitionKey = obrolixguidorkeyguid;
            this.RowKey = guid;
        }

        public DateTimeOffset? RecordTimestamp { get; set; }

        public string Class { get; set; }
        public string Group { get; set; }
        public string OLMTag { get; set; }
        public string KV { get; set; }
        public string Data { get; set; }

        public string OLToken { get; set; }
        public string OLTokenGuid { get; set; }
        public string LinkGuid { get; set; }


      

    }
}

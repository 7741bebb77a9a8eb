/*
 * Table row for a data entry tied to an object, partitioned by that object's guid and keyed by its
 * own guid; Kind, Item, Locale and Location qualify the Data and DataMore strings, and the
 * constructor sets only the keys.
 */
using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class PELTAVIALangDataItemEntity : ITableEntity
    {

        public string PartitionKey { get; set; }
        public string RowKey { get; set; }

        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }
        

        public PELTAVIALangDataItemEntity()
        {

        }

        public PELTAVIALangDataItemEntity(string guid, string objetguid)
        {
            this.PartitionKey = objetguid;
            this.RowKey = guid;
        }


        public string Kind { get; set; }
        public string Item { get; set; }
        public string Locale { get; set; }
        public string Location { get; set; }
        public string Data { get; set; }
        public string DataMore { get; set; }




    }
}

/*
 * Table row for one entry in an owner's collection, partitioned by the owner guid and keyed by the
 * entry guid; ItemGuid names the collected item, Kind its sort, and the guid constructor stamps
 * the registration time with UTC now.
 */
using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class ObroLixMyCollectionDataEntity : ITableEntity
    {

        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }
        

        public ObroLixMyCollectionDataEntity()
        {

        }

        public ObroLixMyCollectionDataEntity(string guid, string ownerguid)
        {
            this.PartitionKey = ownerguid;
            this.RowKey = guid;
            this.RegitserationTimeStamp = DateTimeOffset.UtcNow;
        }


        public DateTimeOffset RegitserationTimeStamp { get; set; }

        public string Kind { get; set; }

        public string ItemGuid { get; set; }




    }
}

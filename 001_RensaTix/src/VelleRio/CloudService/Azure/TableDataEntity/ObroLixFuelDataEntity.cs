/*
 * Table row for a capacity-and-level record. The partition key is the obrolix guid and the row key
 * is the owner guid, so each owner has at most one such row per object.
 */
using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class ObroLixFuelDataEntity : ITableEntity
    {


        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }

        public ETag ETag { get; set; }

        public ObroLixFuelDataEntity()
        {

        }

        public ObroLixFuelDataEntity(string ownerguid, string obrolixguid)
        {
            this.PartitionKey = obrolixguid;
            this.RowKey = ownerguid;
            this.RegitserationTimeStamp = DateTimeOffset.UtcNow;
        }


        
        public DateTimeOffset RegitserationTimeStamp { get; set; }
        public string Kind { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Non-nullable doubles: missing columns read back as 0.
        /// </summary>
        public double Capacity { get; set; }
        public double CurrentLevel { get; set; }

      
    }
}

/*
 * Maps one Azure table row through the Azure.Data.Tables SDK, holding an agent robot's mode, kind,
 * status, per-platform status, owner and access times. Rows are partitioned by the obrolix guid,
 * so all robots of one object share a partition and are told apart by their own guid as row key.
 */
using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class ObroLixAgentRobotDataEntity : ITableEntity
    {
        public string PartitionKey { get; set; }
        public string RowKey { get; set; }

        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }
        

        /// <summary>
        /// Parameterless constructor the SDK needs to build instances when reading rows back; it
        /// sets nothing.
        /// </summary>
        public ObroLixAgentRobotDataEntity()
        {

        }

        public ObroLixAgentRobotDataEntity(string guid,string obrolixguid)
        {
            this.PartitionKey = obrolixguid;
            this.RowKey = guid;
            this.LastAccessTimeStamp = DateTimeOffset.UtcNow;
        }



        public string Mode { get; set; }
        public string Kind { get; set; }
        public string Status { get; set; }


        public string MobilePlatformStatus { get; set; }
        public string DesktopPlatformStatus { get; set; }

        public string OwnerGuid { get; set; }


        public DateTimeOffset? LastAccessTimeStamp { get; set; }
        public DateTimeOffset? LastMobileAccessTimeStamp { get; set; }
        public DateTimeOffset? LastDesktopAccessTimeStamp { get; set; }




    }
}

/*
 * Table row for a curator, partitioned by the curator kind and keyed by the curator id, so all
 * curators of one kind share a partition. It holds key strings, operation mode, platform and
 * device id, admin id and password strings, descriptive and location fields, licensing, three JSON
 * payloads each with an extension column, talk settings and a version.
 */
using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class PELTAVIACuratorDataEntity : ITableEntity
    {
        

        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        /// <summary>
        /// The initializer runs for both constructors, so each new instance gets the current UTC
        /// time; a read replaces it with the stored value, but a row without this column keeps the
        /// time of the read.
        /// </summary>
        public DateTime RegisterationDate { get; set; } = DateTime.UtcNow;

        public PELTAVIACuratorDataEntity()
        {
        }

        public PELTAVIACuratorDataEntity(string curatorid, string curatorkind)
        {
            this.RowKey = curatorid;
            this.PartitionKey = curatorkind;
        }


        public string CuratorGroupKey { get; set; }

        public string CuratorKey { get; set; }
        public string CuratorOperationMode { get; set; }
        public string CuratorPlatform { get; set; }
        
        public string CuratorDeviceUID { get; set; }

        
        /// <summary>
        /// Separate from PartitionKey, which the constructor fills with the curator kind; this
        /// column is not set there, so the two can differ.
        /// </summary>
        public string CuratorKind { get; set; }
        public string MicroCode { get; set; }

        
        public string CuratorAdminID { get; set; }

        
        public string CuratorAdminPassword { get; set; }

       
        public string CuratorName { get; set; }
        
        public string CuratorDescription { get; set; }

        
        public string CuratorImage { get; set; }


        public string LocationCode { get; set; }

        
        public string LocationInfo { get; set; }

        
        public string LocationDisplayName { get; set; }

        
        public string DisplayIndex { get; set; }


      
        public string CuratorLicenseKey { get; set; }

       
        public string CuratorLicenseStatus { get; set; }

       
        public string RCSDataJson { get; set; }
        public string RCSDataJsonExt { get; set; }


        public string ControlDataJson { get; set; }
        public string ControlDataJsonExt { get; set; }


        public string ContentsDataJson { get; set; }
        public string ContentsDataJsonExt { get; set; }


       
        public string TalkMode { get; set; }


       
        public string TalkAccessKey { get; set; }


        public string TalkDataGuid { get; set; }



       
        public string JsonData { get; set; }

       
        public string Version { get; set; }

    }
}

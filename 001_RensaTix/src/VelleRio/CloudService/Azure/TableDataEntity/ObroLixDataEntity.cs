/*
 * Table row for the central object record, partitioned by the owner guid and keyed by the object's
 * guid, so all objects of one owner live in one partition. It gathers naming, grouping and class
 * codes, a link to an index entry through ObroLixIndexingGuid, configuration strings, an area
 * given as center and radius, an active window, UI binding, access control, licensing, locales and
 * follower counts. Every column is a flat string, number or timestamp, which the SDK stores
 * without custom conversion.
 */
using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class ObroLixDataEntity : ITableEntity
    {
        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }
       

        public ObroLixDataEntity()
        {

        }

        /// <summary>
        /// Only the keys and the registration time are set; CreatorGuid and every other column stay
        /// unset until the caller fills them before writing.
        /// </summary>
        public ObroLixDataEntity(string guid,string ownerguid)
        {
            this.PartitionKey = ownerguid;
            this.RowKey = guid;
            this.RegitserationTimeStamp = DateTimeOffset.UtcNow;
        }

        public string CreatorGuid { get; set; }
        public DateTimeOffset RegitserationTimeStamp { get; set; }
        public string Kind { get; set; }

        public string ObjetName { get; set; }
        public string ObjetKind { get; set; }
        public string ObjetCharacter { get; set; }
        public string ObjetCharacterContent { get; set; }



        public string Category { get; set; }
        public string Group { get; set; }
        public string GroupObroLixClassCode { get; set; }
        public string GroupObroLixCode { get; set; }
        public string GroupObroLixGuid { get; set; }

        public string Title { get; set; }
        public string Description { get; set; }
        public string Keyword { get; set; }
        public string CoverImage { get; set; }


      
        

        public string ObroLixIndexingGuid { get; set; }


        
        public string ObroLixClassCode { get; set; }
        public string ObroLixCode { get; set; }

        public string ObroLixIndexCode { get; set; }

        public string ConfigKind { get; set; }
        public string ConfigStatus { get; set; }
        public string ConfigData { get; set; }
        public string ConfigDataMore { get; set; }

      
        public string GCStatus { get; set; }
        public string GPSBound { get; set; }
        /// <summary>
        /// Nullable, so a row can carry no area at all; readers need a null check before using
        /// these values.
        /// </summary>
        public double? CenterLat { get; set; }
        public double? CenterLng { get; set; }
        public double? CenterRaidus { get; set; }
        public DateTimeOffset? SCollectionStreamingTimeStamp { get; set; }
        public int? Duration { get; set; }

        public string ActiveStatus { get; set; }
        public DateTimeOffset? ActiveStartTimeStamp { get; set; }
        public DateTimeOffset? ActiveEndTimeStamp { get; set; }

        public string AXIUIKind { get; set; }
        public string AXIUIGuid { get; set; }
        public string AXIUIStatus { get; set; }

        public string AccessControl { get; set; }
        public string AccessControlGroup { get; set; }
        public string AccessControlOwner { get; set; }
        public string AccessControlPassword { get; set; }


        public string LicenseKey { get; set; }

       
        public string CertificationKey { get; set; }


       
        public string LicenseStatus { get; set; }

       

        public string Locales { get; set; }


        /// <summary>
        /// Plain ints, so a row read without these columns yields 0 rather than null.
        /// </summary>
        public int FollowerCount { get; set; } 
        public int FollowingCount { get; set; } 




    }
}

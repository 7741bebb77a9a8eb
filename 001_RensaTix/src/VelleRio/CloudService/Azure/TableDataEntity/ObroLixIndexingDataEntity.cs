/*
 * Table row for an index entry, partitioned by the owner guid and keyed by the entry guid. It
 * points at one object through ObroLixKind and ObroLixGuid, carries that object's class code, code
 * and name, and adds keyword, comment, payment fields and a version. The public constants are the
 * kind names stored in ObroLixKind.
 */
using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class ObroLixIndexingDataEntity : ITableEntity
    {

        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }

        public ETag ETag { get; set; }

        // The kinds of object an index entry can point to (ObroLixKind).
        public const string SelviMexObjet = "SelviMex";
        /// <summary>
        /// Constants are compiled into the code that uses them, so changing a value here needs
        /// those callers rebuilt, and rows already stored keep the old string.
        /// </summary>
        public const string AXITObjet = "AXIT";
        public const string AXICObjet = "AXIC";
        public const string AXINObjet = "AXIN";
        public const string AXIGObjet = "AXIG";
        public const string AXIPObjet = "AXIP";
        public const string AXISObjet = "AXIS";
        public const string PELTAVIAChatObjet = "PELTAVIAChat";
       
        public ObroLixIndexingDataEntity()
        {

        }

        public ObroLixIndexingDataEntity(string guid, string ownerguid)
        {
            this.PartitionKey = ownerguid;
            this.RowKey = guid;
            this.RegitserationTimeStamp = DateTimeOffset.UtcNow;
        }



        public string Status { get; set; }
        public string ObroLixKind { get; set; }
        public string ObroLixGuid { get; set; }
        public DateTimeOffset RegitserationTimeStamp { get; set; }



        public string ObroLixClassCode { get; set; }
        public string ObroLixCode { get; set; }
        public string ObroLixName { get; set; }


        
        public string ObroLixID { get; set; }
        public string Keyword { get; set; }
       


        public string Comment { get; set; }


        public DateTimeOffset? PaymentTimeStamp { get; set; }
        public string PaymentStatus { get; set; }
        public string PaymentGuid { get; set; }


        public string Version { get; set; }

    }
}

/*
 * Table row for a transaction on an object, partitioned by the obrolix guid and keyed by the
 * transaction guid. It records kind, status and mode, the owner and the transferred owner each as
 * a kind plus guid, an integer price and an optional rent start and end. RegisterationDate is
 * nullable here, though the guid constructor always sets it.
 */
using System;
using Azure;
using Azure.Data.Tables;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class ObroLixTransactionDataEntity : ITableEntity
    {
     

        public string PartitionKey { get; set; }
        public string RowKey { get; set; }

        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }
        

        public ObroLixTransactionDataEntity()
        {

        }

        public ObroLixTransactionDataEntity(string guid,string obrolixguid)
        {
            this.PartitionKey = obrolixguid;
            this.RowKey = guid;
            this.RegisterationDate = DateTimeOffset.UtcNow;
        }


        public DateTimeOffset? RegisterationDate { get; set; }

        public string Kind { get; set; }
        public string Status { get; set; }
        
        public string Mode { get; set; }

        public string OwnerKind { get; set; }
        public string OwnerGuid { get; set; }


       
        public string TransferedOwnerKind { get; set; }
        public string TransferedOwnerGuid { get; set; }


       
        public int Price { get; set; }



        public DateTimeOffset? RentStartDate { get; set; }
        public DateTimeOffset? RentEndDate { get; set; }






    }
}

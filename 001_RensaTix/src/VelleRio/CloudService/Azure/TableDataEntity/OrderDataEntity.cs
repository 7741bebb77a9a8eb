using Azure;
using Azure.Data.Tables;
using System.Text.Json.Serialization;

namespace VelleRio.CloudService.Azure.TableDataEntity
{
    /// <summary>
    /// ObroLix Order Data
    /// </summary>
    public class OrderDataEntity : ITableEntity
    {
        // ITableEntity Data for Azure Table
        public string PartitionKey { get; set; }
        /// <summary>
        /// RowKey is the order guid, unique only within its user partition.
        /// </summary>
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        /// <summary>
        /// The table client needs this parameterless constructor to build orders when reading rows.
        /// </summary>
        public OrderDataEntity() { }

        /// <summary>
        /// OrderDataEntity
        /// </summary>
        public OrderDataEntity(string guid, string useerguid)
        {
            // Orders are partitioned by user guid, so all orders of one user read from one
            // partition.
            RowKey = guid;
            // Order items use the order guid as their partition, so an order's items are read with
            // this RowKey value.
            PartitionKey = useerguid;
        }

        /// <summary>
        /// ObroLix Kind
        /// </summary>
        public string ObroLixKind { get; set; }

        /// <summary>
        /// ObroLix Code
        /// </summary>
        public string ObroLixCode { get; set; }

        /// <summary>
        /// OrderGuid
        /// </summary>
        public string OrderGuid { get; set; }

        /// <summary>
        /// OrderNo
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// OrderKind
        /// </summary>
        public string OrderKind { get; set; }

        /// <summary>
        /// Order Method
        /// </summary>
        public string OrderMethod { get; set; }

        /// <summary>
        /// Order Status
        /// </summary>
        public string OrderStatus { get; set; }

        /// <summary>
        /// CustomerName
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// CustomerCode
        /// </summary>
        public string CustomerCode { get; set; }

        /// <summary>
        /// CustomerZipCode
        /// </summary>
        public string CustomerZipCode { get; set; }

        /// <summary>
        /// CustomerAddress
        /// </summary>
        public string CustomerAddress { get; set; }

        /// <summary>
        /// CustomerEmail
        /// </summary>
        public string CustomerEmail { get; set; }

        /// <summary>
        /// CustomerContact
        /// </summary>
        public string CustomerContact { get; set; }

        /// <summary>
        /// CustomerMsg
        /// </summary>
        public string CustomerMsg { get; set; }

        /// <summary>
        /// DeliveryMethod
        /// </summary>
        public string DeliveryMethod { get; set; }

        /// <summary>
        /// DeliveryCode
        /// </summary>
        public string DeliveryCode { get; set; }

        /// <summary>
        /// DeliveryCompany
        /// </summary>
        public string DeliveryCompany { get; set; }

        /// <summary>
        /// DeliveryStatus
        /// </summary>
        public string DeliveryStatus { get; set; }

        /// <summary>
        /// DeliveryMsg
        /// </summary>
        public string DeliveryMsg { get; set; }

        /// <summary>
        /// TotalOrderPrice
        /// </summary>
        public int TotalOrderPrice { get; set; }

        /// <summary>
        /// OrderPrice
        /// </summary>
        public int OrderPrice { get; set; }

        /// <summary>
        /// Vat
        /// </summary>
        public int Vat { get; set; }

        /// <summary>
        /// OrderCurrency
        /// </summary>
        public string OrderCurrency { get; set; }

        /// <summary>
        /// OrderQty
        /// </summary>
        public int OrderQty { get; set; }

        /// <summary>
        /// PaymentKind
        /// </summary>
        public string PaymentKind { get; set; }

        /// <summary>
        /// PaymentStatus
        /// </summary>
        public string PaymentStatus { get; set; }

        /// <summary>
        /// PaymentMethod
        /// </summary>
        public string PaymentMethod { get; set; }

        /// <summary>
        /// TransactionKind
        /// </summary>
        public string TransactionKind { get; set; }

        /// <summary>
        /// TransactionCode
        /// </summary>
        public string TransactionCode { get; set; }

        /// <summary>
        /// TransactionNo
        /// </summary>
        public string TransactionNo { get; set; }

        /// <summary>
        /// TransactionStatus
        /// </summary>
        public string TransactionStatus { get; set; }

        /// <summary>
        /// TransactionData
        /// </summary>
        public string TransactionData { get; set; }

        /// <summary>
        /// OrderDate
        /// </summary>
        public DateTimeOffset? OrderDate { get; set; }

        /// <summary>
        /// OrderApprovalDate
        /// </summary>
        public DateTimeOffset? OrderApprovalDate { get; set; }

        /// <summary>
        /// OrderCancelDate
        /// </summary>
        public DateTimeOffset? OrderCancelDate { get; set; }

        /// <summary>
        /// DeliveryStartDate
        /// </summary>
        public DateTimeOffset? DeliveryStartDate { get; set; }
        /// <summary>
        /// DeliveryEndDate
        /// </summary>
        public DateTimeOffset? DeliveryEndDate { get; set; }

        /// <summary>
        /// OrderCompleteDate
        /// </summary>
        public DateTimeOffset? CompleteDate { get; set; }

    }
}

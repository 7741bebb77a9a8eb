using Azure;
using Azure.Data.Tables;

namespace VelleRio.CloudService.Azure.TableDataEntity
{
    /// <summary>
    /// ObroLix Order Item Data
    /// </summary>
    public class OrderItemDataEntity : ITableEntity
    {
        // ITableEntity Data for Azure Table
        public string PartitionKey { get; set; }
        /// <summary>
        /// RowKey is the item guid, unique only within its order partition.
        /// </summary>
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        public OrderItemDataEntity() { }

        /// <summary>
        /// OrderItemDataEntity
        /// </summary>
        public OrderItemDataEntity(string guid, string orderguid)
        {
            // The guid argument comes first and the order guid second; swapping them would file
            // the item under the wrong partition.
            RowKey = guid;
            // Items are partitioned by order guid, so all lines of one order read from one
            // partition.
            PartitionKey = orderguid;
        }

        /// <summary>
        /// OrderItemGuid
        /// </summary>
        public string OrderItemGuid { get; set; }

        /// <summary>
        /// OrderItemCode
        /// </summary>
        public string OrderItemCode { get; set; }

        /// <summary>
        /// OrderItemKind
        /// </summary>
        public string OrderItemKind { get; set; }

        /// <summary>
        /// OrderItemOption
        /// </summary>
        public string OrderItemOption { get; set; }

        /// <summary>
        /// Order Item Status
        /// </summary>
        public string OrderItemStatus { get; set; }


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
        /// OrderItemName
        /// </summary>
        public string OrderItemName { get; set; }

        /// <summary>
        /// OrderItemDetails
        /// </summary>
        public string OrderItemDetails { get; set; }

        /// <summary>
        /// OrderItemCoverImage
        /// </summary>
        public string OrderItemCoverImage { get; set; }

        /// <summary>
        /// CancelDate
        /// </summary>
        public DateTimeOffset? CancelDate { get; set; }

        /// <summary>
        /// CompleteDate
        /// </summary>
        public DateTimeOffset? CompleteDate { get; set; }

    }
}

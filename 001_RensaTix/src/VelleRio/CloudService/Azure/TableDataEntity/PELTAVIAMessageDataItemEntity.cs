/*
 * Table row for a message, partitioned by the message kind and keyed by the message guid, so all
 * messages of one kind share a partition. It holds status, sender and receiver each as a kind plus
 * identifier, title and content fields with their kinds and data, action data, and an optional
 * object reference. The guid constructor stamps both registration and reserved time with UTC now.
 */
using Azure;
using Azure.Data.Tables;
using System;


namespace VelleRio.CloudService.Azure.TableDataEntity
{
    public class PELTAVIAMessageDataItemEntity : ITableEntity
    {


        public string PartitionKey { get; set; }
        public string RowKey { get; set; }

        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

       

        public PELTAVIAMessageDataItemEntity()
        {

        }

        public PELTAVIAMessageDataItemEntity(string guid, string messagekind)
        {
            this.PartitionKey = messagekind;
            this.RowKey = guid;
            this.RegisterationTimeStamp = DateTimeOffset.UtcNow;
            this.ReservedTimeStamp = DateTimeOffset.UtcNow;
        }


        public string Status { get; set; }
        public string SenderKind { get; set; }
        public string Sender { get; set; }
        public string ReceiverKind { get; set; }
        public string Receiver { get; set; }

        public DateTimeOffset RegisterationTimeStamp { get; set; }
        public DateTimeOffset ReservedTimeStamp { get; set; }
        /// <summary>
        /// Nullable, unlike the two timestamps above it, and not set by the constructor, so it
        /// stays null until assigned.
        /// </summary>
        public DateTimeOffset? DurationTimeStamp { get; set; }

        public string MessageContentKind { get; set; }
        public string Kind { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string ContentMore { get; set; }
        public string ContentKind { get; set; }
        public string ContentDataKind { get; set; }
        public string ContentData { get; set; }

        public string ActionDataKind { get; set; }
        public string ActionData { get; set; }

        /// <summary>
        /// Optional reference to an object, and optionally to another message through
        /// LinkPELTAVIAMsgGuid.
        /// </summary>
        public string ObroLixKind { get; set; }
        public string ObroLixGuid { get; set; }
        public string LinkPELTAVIAMsgGuid { get; set; }

    }
}

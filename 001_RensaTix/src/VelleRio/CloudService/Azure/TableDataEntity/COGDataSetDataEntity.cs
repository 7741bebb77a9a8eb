using Azure;
using Azure.Data.Tables;

namespace VelleRio.CloudService.Azure.TableDataEntity
{
    /// <summary>
    /// ObroLixAgentCogAxonDataEntity
    /// </summary>
    public class ObroLixAgentCogAxonDataEntity : ITableEntity
    {
        public string PartitionKey { get; set; }
        /// <summary>
        /// Unlike the sibling entities, the request guid is the RowKey and the response guid the
        /// PartitionKey, so one row links a request to a response.
        /// </summary>
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        public ObroLixAgentCogAxonDataEntity()
        {
        }

        /// <summary>
        /// ObroLixAgentCogAxonDataEntity
        /// </summary>
        public ObroLixAgentCogAxonDataEntity(string reqguid, string rspguid)
        {
            // The argument order is request then response, but the response guid becomes the
            // partition; swapping them would split pairs across partitions.
            RowKey = reqguid;
            PartitionKey = rspguid;
        }

        /// <summary>
        /// A property named Class is stored as a column named Class.
        /// </summary>
        public string Class{ get; set; }

        /// <summary>
        /// Axon Kind
        /// </summary>
        public string Kind { get; set; }

        /// <summary>
        /// Group
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// Index
        /// </summary>
        public int Index{ get; set; }

        /// <summary>
        /// Score
        /// </summary>
        public double Score { get; set; }
    }

    /// <summary>
    /// ObroLixAgentCogReqContextDataEntity
    /// </summary>
    public class ObroLixAgentCogReqContextDataEntity : ITableEntity
    {
        public string PartitionKey { get; set; }
        /// <summary>
        /// RowKey is the context guid, unique only within its class partition.
        /// </summary>
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        public ObroLixAgentCogReqContextDataEntity()
        {
        }

        /// <summary>
        /// ObroLixAgentCogReqContextDataEntity
        /// </summary>
        public ObroLixAgentCogReqContextDataEntity(string guid, string conextclass)
        {
            // Contexts are partitioned by context class, so one class reads from one partition;
            // the search index over this table returns PartitionKey, RowKey and Text.
            RowKey = guid;
            PartitionKey = conextclass;
        }

        /// <summary>
        /// Group
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// Kind
        /// </summary>
        public string Kind { get; set; }

        /// <summary>
        /// Text
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Context
        /// </summary>
        public string Context { get; set; }

        /// <summary>
        /// ObroLixID
        /// </summary>
        public string ObroLixID { get; set; }
    }

    /// <summary>
    /// ObroLixAgentCogRequestDataEntity
    /// </summary>
    public class ObroLixAgentCogRequestDataEntity : ITableEntity
    {
        public string PartitionKey { get; set; }
        /// <summary>
        /// RowKey is the request guid, unique only within its objet partition.
        /// </summary>
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        public ObroLixAgentCogRequestDataEntity()
        {
        }

        /// <summary>
        /// ObroLixAgentCogRequestDataEntity
        /// </summary>
        public ObroLixAgentCogRequestDataEntity(string guid, string obrolixguid)
        {
            // Requests are grouped per objet guid, so all requests of one objet read from one
            // partition.
            RowKey = guid;
            PartitionKey = obrolixguid;
        }

        /// <summary>
        /// 요청 객체 소유자
        /// </summary>
        public string ObroLixOwnerGuid { get; set; }

        /// <summary>
        /// Text
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Context
        /// </summary>
        public string Context { get; set; }

        /// <summary>
        /// FuelCost
        /// </summary>
        public double FuelCost { get; set; }
    }

    /// <summary>
    /// ObroLixAgentCogResponseDataEntity
    /// </summary>
    public class ObroLixAgentCogResponseDataEntity : ITableEntity
    {
        public string PartitionKey { get; set; }
        /// <summary>
        /// RowKey is the response guid, unique only within its objet partition.
        /// </summary>
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        public ObroLixAgentCogResponseDataEntity()
        {
        }

        /// <summary>
        /// ObroLixAgentCogResponseDataEntity
        /// </summary>
        public ObroLixAgentCogResponseDataEntity(string guid, string obrolixguid)
        {
            // Responses are grouped per objet guid, matching the request table, so both can be
            // read with the same partition value.
            RowKey = guid;
            PartitionKey = obrolixguid;
        }

        /// <summary>
        /// 응답 객체 소유자
        /// </summary>
        public string ObroLixOwnerGuid { get; set; }

        /// <summary>
        /// Text
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Context
        /// </summary>
        public string Context { get; set; }

        /// <summary>
        /// FuelCost
        /// </summary>
        public double FuelCost { get; set; }
    }

    /// <summary>
    /// ObroLixAgentCogResultDataEntity
    /// </summary>
    public class ObroLixAgentCogResultDataEntity : ITableEntity
    {
        public string PartitionKey { get; set; }
        /// <summary>
        /// RowKey is the result guid, unique only within its objet partition.
        /// </summary>
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        public ObroLixAgentCogResultDataEntity()
        {
        }

        /// <summary>
        /// ObroLixAgentCogResultDataEntity
        /// </summary>
        public ObroLixAgentCogResultDataEntity(string guid, string obrolixguid)
        {
            // Results are grouped per objet guid like requests and responses.
            RowKey = guid;
            PartitionKey = obrolixguid;
        }

        /// <summary>
        /// From , 0 일때 req 코드를 사용 , 그렇지 않은경우 rsp 코드 사용 
        /// </summary>
        public string From { get; set; }

        /// <summary>
        /// To
        /// </summary>
        public string To { get; set; }

        /// <summary>
        /// DIR 1 : Req , 2: Rsp
        /// </summary>
        public string DIR { get; set; }

        /// <summary>
        /// Kind
        /// </summary>
        public string Kind { get; set; }

        /// <summary>
        /// ReqText
        /// </summary>
        public string ReqText { get; set; }

        /// <summary>
        /// ReqContext
        /// </summary>
        public string ReqContext { get; set; }

        /// <summary>
        /// RspText
        /// </summary>
        public string RspText { get; set; }

        /// <summary>
        /// RspContext
        /// </summary>
        public string RspContext { get; set; }

        /// <summary>
        /// FuelCost
        /// </summary>
        public double FuelCost { get; set; }

        /// <summary>
        /// Model
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Axon
        /// </summary>
        public string Axon { get; set; }
    }


    /// <summary>
    /// ObroLixAgentCogRspContextDataEntity
    /// </summary>
    public class ObroLixAgentCogRspContextDataEntity : ITableEntity
    {
        public string PartitionKey { get; set; }
        /// <summary>
        /// RowKey is the context guid, unique only within its class partition.
        /// </summary>
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        public ObroLixAgentCogRspContextDataEntity()
        {
        }

        /// <summary>
        /// ObroLixAgentCogRspContextDataEntity
        /// </summary>
        public ObroLixAgentCogRspContextDataEntity(string guid, string conextclass)
        {
            // Same layout as the request context entity, so both context tables can be read with
            // the same keys.
            RowKey = guid;
            PartitionKey = conextclass;
        }

        /// <summary>
        /// Group
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// Kind
        /// </summary>
        public string Kind { get; set; }

        /// <summary>
        /// Text
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Context
        /// </summary>
        public string Context { get; set; }

        /// <summary>
        /// ObroLixID
        /// </summary>
        public string ObroLixID { get; set; }
    }
}

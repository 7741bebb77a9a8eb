/*
 * Runs keyword queries against one Azure AI Search index and returns the matches as
 * ObroLixOLMDataSetSearchData objects. The constructor builds the SearchClient from the service
 * name, index name and key fields, and every query goes through that client. Instance lazily
 * creates one shared manager. EncodingByEuckr is a separate static helper that percent-encodes a
 * string byte by byte.
 */
using Azure.Search.Documents;
using Azure.Search.Documents.Indexes;
using Azure.Search.Documents.Models;
using Azure.Search.Documents.Indexes.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Azure;

namespace VelleRio.CloudService.Azure.CloudServices
{
    public class ObroLixOLMAISerachServiceManager
    {
        private SearchClient _srchclient;
        /// <summary>
        /// Reading Instance runs the constructor only once, on first access, through the Lazy in
        /// instanceHolder; the public constructor still lets callers build separate managers.
        /// </summary>
        public static ObroLixOLMAISerachServiceManager Instance => instanceHolder.Value;
       
       
        #region AI Index

        string serviceName = "example-ai-search";
        string aobrolixolemdatatableName = "search-obrolixolemdata";
        string apiKey = "<SEARCH_API_KEY>";

        public ObroLixOLMAISerachServiceManager()
        {
            var endpoint = new Uri("https://" + serviceName + ".search.windows.net/");
            var credential = new AzureKeyCredential(apiKey);
            _srchclient = new SearchClient(endpoint, aobrolixolemdatatableName, credential);
        }

        /// <summary>
        /// SearchFilter.Create quotes and escapes each interpolated value, so $"OLMTag eq {tag}"
        /// with tag O'x becomes OLMTag eq 'O''x'. With SearchMode.Any a document matches when any
        /// one term matches, QueryType.Full allows full Lucene syntax in keyword, and only the Data
        /// field is searched.
        /// </summary>
        public async Task<List<ObroLixOLMDataSetSearchData>> ObroLixOLMDataSetSearchAsync(string keyword, FormattableString filter)
        {
            var langIndex = new List<ObroLixOLMDataSetSearchData>();
            SearchOptions options;
            SearchResults<ObroLixOLMDataSetSearchData> response;

            options = new()
            {
                Filter = SearchFilter.Create(filter),
                IncludeTotalCount = true,
                SearchMode = SearchMode.Any,
            };

            options.SearchFields.Add("Data");
            options.QueryType = SearchQueryType.Full;

            // Enter Search Terms
            response = await _srchclient.SearchAsync<ObroLixOLMDataSetSearchData>(keyword, options);
            // GetResultsAsync walks every result page, so the list holds all returned documents in
            // ranked order, and a query with no match yields an empty list.
            await foreach (SearchResult<ObroLixOLMDataSetSearchData> result in response.GetResultsAsync())
            {
                langIndex.Add(result.Document);
            }

            return langIndex as List<ObroLixOLMDataSetSearchData>;
        }

        /// <summary>
        /// Writes each byte of s in code page 51949 as % plus lowercase hex, so bytes 0xB0 0xA1
        /// give %b0%a1, and an empty s returns an empty string.
        /// </summary>
        public static string EncodingByEuckr(string s)
        {
            byte[] euckrBytes =
                System.Text.Encoding.GetEncoding(51949).GetBytes(s);
            string euckrEncoded = "";
            foreach (byte b in euckrBytes) { 
                 // Bytes below 0x10 are padded to two hex digits, so 0x0A becomes "%0a".
                 string hex =  Convert.ToString(b, 16).PadLeft(2, '0'); //converting data to hexadecimal string
                 euckrEncoded += "%" + hex;
            }
            
            return Convert.ToString(euckrEncoded);
               
        }


        private static readonly Lazy<ObroLixOLMAISerachServiceManager> instanceHolder = new Lazy<ObroLixOLMAISerachServiceManager>(() => new ObroLixOLMAISerachServiceManager());

        #endregion
    }

    public class ObroLixOLMDataSetSearchData
    {
        [SearchableField(IsKey = false, IsFilterable = true, IsSortable = true)]
        public string RowKey { get; set; }
        /// <summary>
        /// PartitionKey, not RowKey, is marked as the index key, so it identifies each document.
        /// </summary>
        [SearchableField(IsKey = true, IsFilterable = true, IsSortable = true,AnalyzerName = "en.lucene")]
        public string PartitionKey { get; set; }
        [SearchableField(IsKey = false, IsFilterable = true, IsSortable = true)]
        public string KV { get; set; }
        [SearchableField(IsKey = false, IsFilterable = true, IsSortable = true)]
        public string OLMTag { get; set; }
        [SearchableField(IsKey = false, IsFilterable = true, IsSortable = true)]
        public DateTimeOffset? RecordTimestamp { get; set; }
        [SearchableField(AnalyzerName = "en.lucene", IsKey = false, IsFilterable = true, IsSortable = true)]
        public string Data { get; set; }
    }

}

/*
 * Queries a second Azure AI Search index by keyword and filter and returns the hits as
 * PELTAVIALangSearchData objects. The constructor builds the one SearchClient that all queries
 * use, and Instance lazily creates and shares a single manager. EncodingByEuckr is an independent
 * static helper that turns a string into percent-escaped hex bytes.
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
    public class ObroLixSerachServiceManager
    {
        private SearchClient _srchclient;
        public static ObroLixSerachServiceManager Instance => instanceHolder.Value;
       
       
        #region Agent Index

        string serviceName = "example-agent-search";
        string axilangsearchdatatableName = "search-1777537586012";
        string apiKey = "<SEARCH_API_KEY>";

        public ObroLixSerachServiceManager()
        {
            var endpoint = new Uri("https://" + serviceName + ".search.windows.net/");
            var credential = new AzureKeyCredential(apiKey);
            _srchclient = new SearchClient(endpoint, axilangsearchdatatableName, credential);
        }

        /// <summary>
        /// No SearchFields are set, so keyword is matched against every searchable field of the
        /// index. Any mode accepts a document when any term matches, and Full mode allows Lucene
        /// syntax such as field:term. SearchFilter.Create quotes and escapes the interpolated
        /// values of filter.
        /// </summary>
        public async Task<List<PELTAVIALangSearchData>> PELTAVIALangSearchAsync(string keyword, FormattableString filter)
        {
            var langIndex = new List<PELTAVIALangSearchData>();
            SearchOptions options;

            options = new()
            {
                Filter = SearchFilter.Create(filter),
                IncludeTotalCount = true,
                SearchMode = SearchMode.Any,
                QueryType = SearchQueryType.Full
            };
          
            // Enter Search Terms
            var response = await _srchclient.SearchAsync<PELTAVIALangSearchData>(keyword, options);
            // Enumerating GetResults goes through every page of results and collects each document
            // in ranked order, so no match yields an empty list.
            foreach (SearchResult<PELTAVIALangSearchData> result in response.Value.GetResults())
            {
                langIndex.Add(result.Document);
            }

            return langIndex as List<PELTAVIALangSearchData>;
        }

        /// <summary>
        /// Encodes s with code page 51949 and writes each byte as % and lowercase hex, so bytes
        /// 0xB0 and 0xA1 give %b0%a1, and empty input returns an empty string.
        /// </summary>
        public static string EncodingByEuckr(string s)
        {
            byte[] euckrBytes =
                System.Text.Encoding.GetEncoding(51949).GetBytes(s);
            string euckrEncoded = "";
            foreach (byte b in euckrBytes)
            { 
                 // Bytes below 0x10 are padded to two hex digits, e.g. "%0a".
                 string hex =  Convert.ToString(b, 16).PadLeft(2, '0'); //converting data to hexadecimal string
                 euckrEncoded += "%" + hex;
            }
            
            return Convert.ToString(euckrEncoded);
               
        }
        
        /// <summary>
        /// Lazy in its default thread-safe mode builds the manager only once, on the first read of
        /// Instance.
        /// </summary>
        private static readonly Lazy<ObroLixSerachServiceManager> instanceHolder = new Lazy<ObroLixSerachServiceManager>(() => new ObroLixSerachServiceManager());

        #endregion
    }

    public class PELTAVIALangSearchData
    {
        [SearchableField(IsKey = false, IsFilterable = true, IsSortable = true)]
        public string RowKey { get; set; }
        /// <summary>
        /// PartitionKey is the index key. Kind through DataMore use the en.lucene analyzer, so
        /// their text is tokenized and stemmed as English.
        /// </summary>
        [SearchableField(IsKey = true, IsFilterable = true, IsSortable = true)]
        public string PartitionKey { get; set; }
        [SearchableField(AnalyzerName = "en.lucene")]
        public string Kind { get; set; }
        [SearchableField(AnalyzerName = "en.lucene")]
        public string Item { get; set; }
        [SearchableField(AnalyzerName = "en.lucene")]
        public string Locale { get; set; }
        [SearchableField(AnalyzerName = "en.lucene")]
        public string Location { get; set; }
        [SearchableField(AnalyzerName = "en.lucene")]
        public string Data { get; set; }
        [SearchableField(AnalyzerName = "en.lucene")]
        public string DataMore { get; set; }
    }

}

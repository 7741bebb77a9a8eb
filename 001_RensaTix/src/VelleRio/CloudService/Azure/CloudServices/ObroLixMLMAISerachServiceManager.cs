/*
 * Wraps one Azure AI Search client bound to a single index and adds a byte-level percent-encoding
 * helper. The constructor builds the client from the service name, index name and key fields. The
 * lazily created shared instance then reuses that client for every search. A search builds query
 * options from the caller's filter, sends the keyword, and copies each returned document into a
 * list. Scores and the total count are not passed back to the caller.
 */
using System.Text;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using Azure;
using Azure.Data.Tables;
using Azure.Search.Documents;
using Azure.Search.Documents.Indexes.Models;
using Azure.Search.Documents.Indexes;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Search.Documents.Models;


using VelleRio.CloudService.Azure.TableDataEntity;

namespace VelleRio.CloudService.Azure.CloudServices
{
    /// <summary>
    /// Azure Search Engine Wrapper
    /// </summary>
    public class ObroLixMLMAISerachServiceManager
    {

        /// <summary>
        /// Table names for the request and response context tables; the index name below is the
        /// request table name with an "-index" suffix.
        /// </summary>
        private const string _obrolixagentcogreqcontextdatatable = "obrolixagentcogreqcontextdatatable";
        private const string _obrolixagentcogrspcontextdatatable = "obrolixagentcogrspcontextdatatable";

        /// <summary>
        /// Assigned only in the constructor, so every search on an instance goes through this one
        /// client.
        /// </summary>
        private SearchClient _axicogdatasetdatatableName_srchclient;

        //--------------------------------------------------------
        // Search Engine Info
        private string serviceName = "demo-search-service";
        private string axicogdatasetdatatableName = "obrolixagentcogreqcontextdatatable-index";
        private string apiKey = "<search-api-key>";
        //--------------------------------------------------------

        /// <summary>
        /// Instance for singletone object
        /// </summary>
        public static ObroLixMLMAISerachServiceManager Instance
        {
            get
            {
                // Lazy<T> runs the factory on first access and, in its default thread-safe mode,
                // returns that same object on every later access.
                return instanceHolder.Value;
            }
        }
        
        public ObroLixMLMAISerachServiceManager()
        {

            // The endpoint host is built from serviceName, so changing that field alone points the
            // client at another search service.
            Uri serviceEndpoint = new Uri($"https://{serviceName}.search.windows.net/");
            AzureKeyCredential credential = new AzureKeyCredential(apiKey);
            _axicogdatasetdatatableName_srchclient = new SearchClient(serviceEndpoint, axicogdatasetdatatableName, credential);
        }

        /// <summary>
        /// ObroLixMLMAISerachServiceManager
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public async Task<List<PELTAVIACogDataSetSearchData>> PELTAVIACogDataSetSearchAsync(string keyword, FormattableString filter)
        {
            var result = new List<PELTAVIACogDataSetSearchData>();

            SearchOptions options;

            // SearchFilter.Create escapes and quotes each interpolated value of the filter into
            // OData syntax. SearchMode.All requires every term of the keyword to match, the Full
            // query type parses the keyword with Lucene syntax, and only the Text field is
            // searched.
            options = new SearchOptions()
            {
                Filter = SearchFilter.Create(filter),
                IncludeTotalCount = true,
                SearchMode = SearchMode.All,
                SearchFields = { "Text" },
                QueryType = SearchQueryType.Full,
            };

            // When nothing matches, the loop body never runs and the caller gets an empty list,
            // not null.
            foreach (SearchResult<PELTAVIACogDataSetSearchData> r in
                (await _axicogdatasetdatatableName_srchclient.SearchAsync<PELTAVIACogDataSetSearchData>(keyword, options)).Value.GetResults())
            {

                PELTAVIACogDataSetSearchData match = r.Document;
                result.Add(match);
            }

            return result;

        }

        /// <summary>
        /// EncodingByEuckr
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string EncodingByEuckr(string s)
        {
            // Each character is turned into bytes using code page 51949 before escaping.
            byte[] bytes = System.Text.Encoding.GetEncoding(51949).GetBytes(s);
            string message = "";
            // Every byte is escaped, including letters and digits, so bytes 0x41 and 0x20 give
            // "%41%20"; an empty input gives an empty string.
            foreach (var item in bytes)
            {
                // Hex digits are lowercase and padded to two digits:
                // 0x0A becomes "%0a".
                string codeHex = item.ToString("x2");
                message += "%" + codeHex;
            }

            return Convert.ToString(message);
        }

        /// <summary>
        /// A single ObroLixMLMAISerachServiceManager instance.
        /// </summary>
        private static readonly Lazy<ObroLixMLMAISerachServiceManager> instanceHolder = new Lazy<ObroLixMLMAISerachServiceManager>(() =>
        {
            return new ObroLixMLMAISerachServiceManager();
        });

    }
}

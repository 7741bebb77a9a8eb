/*
 * Shape of each index document a search returns: PartitionKey is the index key, RowKey is
 * filterable and sortable, and Text uses the en.lucene analyzer.
 */
using Azure.Search.Documents.Indexes;

namespace VelleRio.CloudService.Azure.CloudServices
{
    public class PELTAVIACogDataSetSearchData
    {
        [SearchableField(IsKey = false, IsFilterable = true, IsSortable = true)]
        public string RowKey { get; set; }

        [SearchableField(IsKey = true, IsFilterable = true, IsSortable = true)]
        public string PartitionKey { get; set; }
        [SearchableField(AnalyzerName = "en.lucene")]
        public string Text { get; set; }
    }
}

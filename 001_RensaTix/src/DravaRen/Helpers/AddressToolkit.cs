/*
 * Queries a road-name address search service over HTTP and turns its XML reply into address items.
 * GetAddress builds the query URL and reads the response stream into a DataSet.
 * GetAddressSearchResearch calls it for up to 1000 rows and maps each result row to an AddressItem
 * holding the road address and zip number.
 */
using System.Data;
using System.Net;
using System.Xml;

namespace DravaRen.Helpers
{
    public static class AddressToolkit
    {

        static string _confirmKey = "YOUR_CONFIRM_KEY";
        public static async Task<DataSet> GetAddress(string keyword, int currentPage, int countPerPage)
        {
            string url = @"http://www.juso.go.kr/addrlink/addrLinkApi.do?currentPage={0}&countPerPage={1}&keyword={2}&confmKey={3}";

            // The keyword is URL-encoded because it may hold spaces or non-ASCII text; the paging
            // numbers go in as formatted integers.
            var requestUrl = string.Format(url, currentPage, countPerPage, WebUtility.UrlEncode(keyword), _confirmKey);

            using var webClient = new WebClient();
            using var responseStream = await webClient.OpenReadTaskAsync(requestUrl);
            using XmlReader xmlReader = new XmlTextReader(responseStream) { DtdProcessing = DtdProcessing.Prohibit };
            var dataSet = new DataSet();
            // ReadXml infers one table per repeated element group, which is why the caller reads
            // rows by table index.
            dataSet.ReadXml(xmlReader);
            
            return dataSet;

        }

        public static async Task<List<AddressItem>> GetAddressSearchResearch(string addressKeyword)
        {

            List<AddressItem> itemList = new List<AddressItem>();
            var ds = await GetAddress(addressKeyword, 0, 1000);
            // Table 1 holds the result rows; table 0 is taken to be the response header, so an
            // empty result or missing table yields an empty list.
            if (ds.Tables.Count < 2)
                return itemList;
            foreach (DataRow row in ds.Tables[1].Select())
            {
                itemList.Add(new AddressItem((string)row["roadAddr"], (string)row["zipNo"]));
            }

            return itemList;
        }
    }
}

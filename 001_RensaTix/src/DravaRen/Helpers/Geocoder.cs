/*
 * Calls the map API gateway over HTTPS to turn an address into coordinates, coordinates into an
 * address, and coordinates into a static satellite PNG. Each method builds its own GET request
 * with the same two key headers, sends it, and reads the body only on HTTP 200. No state is shared
 * between calls, so they can run in any order. The JSON methods write the raw body to the trace
 * listeners and then parse it into a JObject or an ExpandoObject, returning null when the status
 * is not 200 or the body is empty. The image method returns the live response stream instead of
 * reading it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace DravaRen.Helpers
{
    /// <summary>
    /// Holds only static methods and caches nothing, so every call makes its own network round
    /// trip.
    /// </summary>
    public class Geocoder
    {
        /// <summary>
        /// Geocodes an address and returns the whole reply as a JObject, so callers walk it with
        /// indexers rather than dynamic members.
        /// </summary>
        public static async Task<JObject> GetGeoPositionByAddressByJObject(string address)
        {
            // The address is URL-encoded, so spaces and non-ASCII characters survive in the query;
            // for example "a b" becomes "a+b".
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(string.Format("https://naveropenapi.apigw.ntruss.com/map-geocode/v2/geocode?query={0}", System.Web.HttpUtility.UrlEncode(address)));
            request.ContentType = "application/x-www-form-urlencoded";
            request.Method = "GET";
            request.Headers.Add("X-NCP-APIGW-API-KEY-ID", "YOUR_API_KEY_ID");
            request.Headers.Add("X-NCP-APIGW-API-KEY", "YOUR_API_KEY");

            // FromAsync wraps the Begin/EndGetResponse pair in a Task so no thread blocks while
            // waiting. A WebException raised by EndGetResponse surfaces at this await and
            // propagates to the caller.
            HttpWebResponse response = (HttpWebResponse)(await Task.Factory.FromAsync<WebResponse>(request.BeginGetResponse, request.EndGetResponse, null));
            // Only status 200 leads to parsing; any other status that gets this far falls through
            // to the null return.
            if ((int)response.StatusCode == (int)HttpStatusCode.OK)
            {
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string json = await reader.ReadToEndAsync();
                    // The raw body goes to the trace listeners before parsing, so a body that
                    // later fails to parse can still be inspected.
                    System.Diagnostics.Trace.WriteLine(json.ToString());
                    if (!string.IsNullOrEmpty(json))
                    {

                        // JObject.Parse throws if the body is not JSON or if its top level is an
                        // array rather than an object.
                        return JObject.Parse(json);
                    }
                }
            }

            // Null here means a non-200 status or an empty body, not a parse failure, which throws
            // instead.
            return null;
        }

        /// <summary>
        /// Sends the same request as GetGeoPositionByAddressByJObject but turns the reply into an
        /// ExpandoObject, which callers read through dynamic member access.
        /// </summary>
        public static async Task<System.Dynamic.ExpandoObject> GetGeoPositionByAddress(string address)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(string.Format("https://naveropenapi.apigw.ntruss.com/map-geocode/v2/geocode?query={0}", System.Web.HttpUtility.UrlEncode(address)));
            request.ContentType = "application/x-www-form-urlencoded";
            request.Method = "GET";
            request.Headers.Add("X-NCP-APIGW-API-KEY-ID", "YOUR_API_KEY_ID");
            request.Headers.Add("X-NCP-APIGW-API-KEY", "YOUR_API_KEY");

            HttpWebResponse response = (HttpWebResponse)(await Task.Factory.FromAsync<WebResponse>(request.BeginGetResponse, request.EndGetResponse, null));
            if ((int)response.StatusCode == (int)HttpStatusCode.OK)
            {
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string json = await reader.ReadToEndAsync();
                    System.Diagnostics.Trace.WriteLine(json.ToString());
                    if (!string.IsNullOrEmpty(json))
                    {

                        var settings = new JsonSerializerSettings
                        {
                            DateFormatHandling = DateFormatHandling.IsoDateFormat,
                        };
                        // With ExpandoObject as the target, nested objects become ExpandoObjects
                        // and arrays become lists, so the whole tree can be read dynamically.
                        return JsonConvert.DeserializeObject<System.Dynamic.ExpandoObject>(json, settings);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Blocking twin of GetGeoPositionByAddress: GetResponse and ReadToEnd hold the calling
        /// thread until the body arrives, which suits callers that cannot await.
        /// </summary>
        public static System.Dynamic.ExpandoObject GetGeoPositionByAddressNoAsync(string address)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(string.Format("https://naveropenapi.apigw.ntruss.com/map-geocode/v2/geocode?query={0}", System.Web.HttpUtility.UrlEncode(address)));
            request.ContentType = "application/x-www-form-urlencoded";
            request.Method = "GET";
            request.Headers.Add("X-NCP-APIGW-API-KEY-ID", "YOUR_API_KEY_ID");
            request.Headers.Add("X-NCP-APIGW-API-KEY", "YOUR_API_KEY");

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            if ((int)response.StatusCode == (int)HttpStatusCode.OK)
            {
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string json = reader.ReadToEnd();
                    System.Diagnostics.Trace.WriteLine(json.ToString());
                    if (!string.IsNullOrEmpty(json))
                    {

                        var settings = new JsonSerializerSettings
                        {
                            DateFormatHandling = DateFormatHandling.IsoDateFormat,
                        };
                        return JsonConvert.DeserializeObject<System.Dynamic.ExpandoObject>(json, settings);
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Reverse-geocodes with only coords in the query. gpslocation is inserted without
        /// encoding, so it must already be valid inside a URL.
        /// </summary>
        public static async Task<System.Dynamic.ExpandoObject> GetAddressByGeoPositionDefaultOutputAsync(string gpslocation)
        {
            

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(string.Format("https://naveropenapi.apigw.ntruss.com/map-reversegeocode/v2/gc?coords={0}", gpslocation));
            request.ContentType = "application/x-www-form-urlencoded";
            request.Method = "GET";
            request.Headers.Add("X-NCP-APIGW-API-KEY-ID", "YOUR_API_KEY_ID");
            request.Headers.Add("X-NCP-APIGW-API-KEY", "YOUR_API_KEY");

            HttpWebResponse response = (HttpWebResponse)(await Task.Factory.FromAsync<WebResponse>(request.BeginGetResponse, request.EndGetResponse, null));
            if ((int)response.StatusCode == (int)HttpStatusCode.OK)
            {
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string json = await reader.ReadToEndAsync();
                    System.Diagnostics.Trace.WriteLine(json.ToString());
                    if (!string.IsNullOrEmpty(json))
                    {

                        var settings = new JsonSerializerSettings
                        {
                            DateFormatHandling = DateFormatHandling.IsoDateFormat,
                        };
                        // No output parameter is sent, yet the body is still parsed as JSON, so
                        // this succeeds only when the reply is JSON.
                        return JsonConvert.DeserializeObject<System.Dynamic.ExpandoObject>(json, settings);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Sends the same request as the previous method but adds output=json to ask for JSON
        /// explicitly; postionstr is likewise placed in the URL unencoded.
        /// </summary>
        public static async Task<System.Dynamic.ExpandoObject> GetAddressByGeoPositionAsync(string postionstr)
        {


            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(string.Format("https://naveropenapi.apigw.ntruss.com/map-reversegeocode/v2/gc?coords={0}&output=json", postionstr));
            request.ContentType = "application/x-www-form-urlencoded";
            request.Method = "GET";
            request.Headers.Add("X-NCP-APIGW-API-KEY-ID", "YOUR_API_KEY_ID");
            request.Headers.Add("X-NCP-APIGW-API-KEY", "YOUR_API_KEY");

            HttpWebResponse response = (HttpWebResponse)(await Task.Factory.FromAsync<WebResponse>(request.BeginGetResponse, request.EndGetResponse, null));
            if ((int)response.StatusCode == (int)HttpStatusCode.OK)
            {
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string json = await reader.ReadToEndAsync();
                    System.Diagnostics.Trace.WriteLine(json.ToString());
                    if (!string.IsNullOrEmpty(json))
                    {

                        var settings = new JsonSerializerSettings
                        {
                            DateFormatHandling = DateFormatHandling.IsoDateFormat,
                        };
                        return JsonConvert.DeserializeObject<System.Dynamic.ExpandoObject>(json, settings);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Adds orders=admcode,roadaddr to the JSON reverse-geocode request to choose which result
        /// kinds the reply holds; the comma is sent literally.
        /// </summary>
        public static async Task<System.Dynamic.ExpandoObject> GetAddressByGeoPositionByNormalAsync(string postionstr)
        {


            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(string.Format("https://naveropenapi.apigw.ntruss.com/map-reversegeocode/v2/gc?coords={0}&output=json&orders=admcode,roadaddr", postionstr));
            request.ContentType = "application/x-www-form-urlencoded";
            request.Method = "GET";
            request.Headers.Add("X-NCP-APIGW-API-KEY-ID", "YOUR_API_KEY_ID");
            request.Headers.Add("X-NCP-APIGW-API-KEY", "YOUR_API_KEY");

            HttpWebResponse response = (HttpWebResponse)(await Task.Factory.FromAsync<WebResponse>(request.BeginGetResponse, request.EndGetResponse, null));
            if ((int)response.StatusCode == (int)HttpStatusCode.OK)
            {
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string json = await reader.ReadToEndAsync();
                    System.Diagnostics.Trace.WriteLine(json.ToString());
                    if (!string.IsNullOrEmpty(json))
                    {

                        var settings = new JsonSerializerSettings
                        {
                            DateFormatHandling = DateFormatHandling.IsoDateFormat,
                        };
                        return JsonConvert.DeserializeObject<System.Dynamic.ExpandoObject>(json, settings);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Fetches a 500 by 500 PNG satellite map carrying one small marker and returns the open
        /// response stream. The caller owns that stream and must dispose it, which also releases
        /// the response.
        /// </summary>
        public static Stream GetNaverMapImage(string x, string y, string level)
        {
            // The arguments swap places: y fills the first pos slot and x the second. For example,
            // x="37.56", y="126.97" and level="16" give pos:126.97%2037.56&level=16. Only the
            // space between them is written as %20; the pipe-separated marker parameters are sent
            // as they are.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(string.Format("https://naveropenapi.apigw.ntruss.com/map-static/v2/raster?w=500&h=500&format=png&markers=type:d|size:small|pos:{0}%20{1}&level={2}&maptype=satellite", y, x, level));
            request.ContentType = "application/x-www-form-urlencoded";
            request.Method = "GET";
            request.Headers.Add("X-NCP-APIGW-API-KEY-ID", "YOUR_API_KEY_ID");
            request.Headers.Add("X-NCP-APIGW-API-KEY", "YOUR_API_KEY");

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            if ((int)response.StatusCode == (int)HttpStatusCode.OK)
            {
                // The stream is returned unread, so the image bytes flow to the caller instead of
                // being buffered here.
                return response.GetResponseStream();
            }
            else
            {
                // For a non-200 reply, the body is read only so it can be traced, and null is
                // returned.
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    System.Diagnostics.Trace.WriteLine(reader.ReadToEnd().ToString());
                }
            }
            return null;
        }
    }
}

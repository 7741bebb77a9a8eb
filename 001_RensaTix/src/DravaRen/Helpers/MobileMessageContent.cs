/*
 * Defines a small record for phone text messages, plus classes that mirror the JSON returned by a
 * geocoding endpoint, together with two static calls to the same map service. GetAdressInfo turns
 * an address string into a MapInfoReponse, and GetMapImage saves a static map picture with a
 * marker to a local file. Both calls send the same pair of API key headers, and neither keeps
 * state between calls.
 */
using DravaRen.Data;
using Newtonsoft.Json;
using VelleRio.CloudService.Azure.TableDataEntity;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Diagnostics;
using RestSharp;
using System.Dynamic;
using System.IO;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using VelleRio.CloudService.Azure.CloudServices;
using System.Net.Http.Headers;


namespace DravaRen.Helpers;

public class MobileMessageContent
{
    public string Guid { get; set; }
    public string PhonNumber { get; set; }
    public string SMSMessageContent { get; set; }  
}

public class NaverCSUtility
{
    public class Meta
    {
        public int totalCount { get; set; }
        public int count { get; set; }
        public int pade { get; set; }
    }

    public class AddressElements
    {
        public string longName { get; set; }
        public string shortName { get; set; }
        public string code { get; set; }
    }

    /// <summary>
    /// One geocoding match. The x and y values stay strings as they arrive in the JSON, so callers
    /// must parse them before doing any arithmetic.
    /// </summary>
    public class AddressesInfo
    {
        public string roadAddress { get; set; }
        public string jibunAddress { get; set; }
        public string englishAddress { get; set; }
        public List<AddressElements> addressElements { get; set; }
        public string x { get; set; }
        public string y { get; set; }
        public double distance { get; set; }
    }

    public class MapInfoReponse
    {
        public string status { get; set; }
        public Meta meta { get; set; }
        public List<AddressesInfo> Addresses { get; set; }
    }

    /// <summary>
    /// Attaches the address as a default query parameter and the key headers as default headers on
    /// a short-lived client, then deserializes the body through JsonDataController. Returns null on
    /// a non-success status or when anything throws.
    /// </summary>
    public static async Task<MapInfoReponse?> GetAdressInfo(string address)
    {
        try
        {
            var jsonSettings = new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.Auto,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };

            var options = new RestClientOptions("https://naveropenapi.apigw.ntruss.com/map-geocode/v2/geocode");

            using var client = new RestClient(options);
            client.AddDefaultParameter("query", address, ParameterType.QueryString);
            client.AddDefaultHeader("x-ncp-apigw-api-key-id", "YOUR_MAP_API_KEY_ID");
            client.AddDefaultHeader("x-ncp-apigw-api-key", "YOUR_MAP_API_KEY");

            var request = new RestRequest();
            request.Method = Method.Get;
            request.AddHeader("Accept", "application/json");

            RestResponse response = await client.GetAsync(request);
            Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}, {response.Content}");
            if (response?.IsSuccessStatusCode == true)
            {
                string content = response?.Content;
                Trace.WriteLine("content =" + content);

                return JsonDataController.LoadDataFromJSON<MapInfoReponse>(content);
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"GetLogin  = " + ex.StackTrace + " " + ex.InnerException?.StackTrace);
        }
        return null;
    }

    /// <summary>
    /// Downloads a 300 by 300 JPEG raster with a small red marker at the given coordinates and zoom
    /// level, and writes it to filePath, replacing any existing file. A true result only means no
    /// exception occurred; on a non-success status nothing is written.
    /// </summary>
    public static async Task<bool> GetMapImage(string filePath, string lat,string lng, string address, int level)
    {
        // The marker position is given as lng, then lat, separated by an encoded space (%20), so
        // swapping the arguments moves the marker.
        string Url = $"https://naveropenapi.apigw.ntruss.com/map-static/v2/raster?w=300&h=300&format=jpg&markers=type:d|size:small|pos:{lng}%20{lat}|color:red&level={level}";
        try
        {

            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Add("x-ncp-apigw-api-key-id", "YOUR_MAP_API_KEY_ID");
                httpClient.DefaultRequestHeaders.Add("x-ncp-apigw-api-key", "YOUR_MAP_API_KEY");

                var response = await httpClient.GetAsync(Url);

                if (response.IsSuccessStatusCode)
                {
                    Stream ms = await response.Content.ReadAsStreamAsync();

                    using (FileStream outStream = File.Create(filePath))
                    {
                        ms.Position = 0;
                        await ms.CopyToAsync(outStream);
                        outStream.Close();
                    }
                }

            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"DownloadImageAsync = {ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
            return false;
        }
        return true;
    }


}

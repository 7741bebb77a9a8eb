/*
 * Sends commands to the platform web API as HTTP GET requests whose query string carries an API
 * key and the four command fields. SendObroLixObservationEventAsync returns the JSON reply as
 * PELTAVIAPlatformResponseData. SendObroLixObservationEventWitoutAwait sends the same request on a
 * background task and drops the outcome.
 */
using DravaRen.Helpers;
using RestSharp;
using Newtonsoft.Json;

namespace RensaTix.Helpers
{
    /// <summary>
    /// Shape of the platform's JSON reply, filled by Newtonsoft.Json from matching property names.
    /// </summary>
    public class PELTAVIAPlatformResponseData
    {
        public string Status { get; set; }
        public string Message { get; set; }
        public DravaRen.Data.DataItem Data { get; set; }
        public PELTAVIAPlatformResponseData()
        {
        }
    }

    public class PELTAVIAPlatformWebApiHelper
    {
        /// <summary>The platform API's address (a setting).</summary>
        public static string PlatformApiEndpoint { get; set; } = "http://www.platform.example/api/Book";

        /// <summary>
        /// Returns null for a non-success HTTP status or any exception, including malformed JSON,
        /// so null does not tell these cases apart.
        /// </summary>
        public static async Task<PELTAVIAPlatformResponseData?> SendObroLixObservationEventAsync(string command, string commandparam, string commandoption, string commandowner)
        {
            try
            {
                // The endpoint is read on every call, so a changed PlatformApiEndpoint applies to
                // the next request; each call builds and disposes its own RestClient.
                var options = new RestClientOptions(PlatformApiEndpoint);
                using var client = new RestClient(options);
                var request = new RestRequest()
                {
                    Method = Method.Get,
                }.AddQueryParameter("ApiKey", "<api-key>")
                  .AddQueryParameter("command", command)
                  .AddQueryParameter("commandparam", commandparam)
                  .AddQueryParameter("commandoption", commandoption)
                  .AddQueryParameter("commandowner", commandowner);

                var response = await client.ExecuteAsync(request);

                if (response?.IsSuccessStatusCode == true)
                {
                    JsonSerializerSettings settings = new JsonSerializerSettings
                    {
                        DateFormatHandling = DateFormatHandling.IsoDateFormat
                    };

                    return JsonConvert.DeserializeObject<PELTAVIAPlatformResponseData>(response?.Content, settings);
                }
                else return null;
            }
            catch
            {
                return null;
            }

        }

        public static async void SendObroLixObservationEventWitoutAwait(string command, string commandparam, string commandoption, string commandowner)
        {
            // Task.Run returns at once and the task is discarded, so the caller gets no result,
            // and the response, status and any exception are all ignored.
            _ = Task.Run(async () =>
            {
                try
                {
                    var options = new RestClientOptions(PlatformApiEndpoint);
                    using var client = new RestClient(options);
                    var request = new RestRequest()
                    {
                        Method = Method.Get,
                    }.AddQueryParameter("ApiKey", "<api-key>")
                      .AddQueryParameter("command", command)
                      .AddQueryParameter("commandparam", commandparam)
                      .AddQueryParameter("commandoption", commandoption)
                      .AddQueryParameter("commandowner", commandowner);

                    var response = await client.ExecuteAsync(request);
                }catch(Exception ex)
                {

                }
            });

        }


    }
}

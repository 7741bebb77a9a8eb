/*
 * Calls two endpoints of a REST AI service with RestSharp and turns their JSON replies into
 * PELTAVIATalkAIServiceData with Newtonsoft.Json. QueryToPELTAVIA serializes a DataItem into the
 * body of a GET request, while CreateMicroCode sends a bare GET to a sub-path. Both trace the
 * outcome and return the parsed object only when the status code signals success.
 */
using PELTAVIAAgent.PELTAVIAData;
using DravaRen.Data;
using Newtonsoft.Json;
using RestSharp;
using System.Diagnostics;

namespace VelleRio.CloudService.Azure.CloudServices
{
    /// <summary>
    /// Stateless wrapper over the AI web service. Each method reuses one shared RestClient, and every
    /// failure returns null instead of throwing.
    /// </summary>
    public class PELTAVIATalkAIServiceManager
    {
        /// <summary>
        /// Both clients are created once, when the type loads, and are shared by every call, so
        /// their base URLs are fixed for the process.
        /// </summary>
        private static readonly RestClient QueryClient = new RestClient("https://api-service.example/api/axiapi");
        private static readonly RestClient MicroCodeClient = new RestClient("https://api-service.example/api/axiapi/microcode");
        public static async Task<PELTAVIATalkAIServiceData?> QueryToPELTAVIA(DataItem data)
        {
            try
            {
                var client = QueryClient;
                var request = new RestRequest()
                {
                    Method = Method.Get
                };
                request.AddHeader("Accept", "application/json");
                // The DataItem is serialized to a JSON string here, before it is attached as the
                // request body.
                request.AddJsonBody(JsonConvert.SerializeObject(data));
                var response = await client.ExecuteAsync(request);
                Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}, {response.Content}");
                if (response?.IsSuccessStatusCode == true)
                {
                    // A successful reply whose content is JSON null yields null. Missing or
                    // malformed content throws, is caught below, and also ends as null.
                    return JsonConvert.DeserializeObject<PELTAVIATalkAIServiceData>(response?.Content);
                }
                return null;

            }
            catch (Exception ex)
            {
                Trace.WriteLine("QueryToPELTAVIA  = " + ex.StackTrace + " " + ex.InnerException?.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Takes no input and returns the same result type as QueryToPELTAVIA, with the same
        /// null-on-failure rule.
        /// </summary>
        public static async Task<PELTAVIATalkAIServiceData?> CreateMicroCode()
        {
            try
            {
                var client = MicroCodeClient;
                var request = new RestRequest()
                {
                    Method = Method.Get
                };

                // No headers or body are set; the sub-path alone selects the operation.
                var response = await client.ExecuteAsync(request);
                Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}, {response.Content}");
                if (response?.IsSuccessStatusCode == true)
                {
                    return JsonConvert.DeserializeObject<PELTAVIATalkAIServiceData>(response?.Content);
                }
                return null;

            }
            catch (Exception ex)
            {
                Trace.WriteLine("CreateMicroCode  = " + ex.StackTrace + " " + ex.InnerException?.StackTrace);
            }
            return null;
        }
    }
}

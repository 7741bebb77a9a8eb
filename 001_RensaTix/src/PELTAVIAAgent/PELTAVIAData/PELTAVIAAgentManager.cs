/*
 * Wraps the agent service's HTTP endpoints as static async calls. Each call joins AgentEndpoint
 * with a fixed path, adds the ApiKey and its own query values, and awaits RestSharp's
 * ExecuteAsync. The POST calls carry a DataItem as JSON text from JSONDataController, and the GET
 * calls put everything in the query string. The only shared state is the static AgentEndpoint, so
 * changing it redirects every later call. Replies come back as PELTAVIAAgentData, ObroLixAgentData
 * or ObroLixAgentResponseData; the last two are the plain transfer classes declared at the end.
 */
using DravaRen.Data;
using RestSharp;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace PELTAVIAAgent.PELTAVIAData
{
    /// <summary>
    /// Stateless static wrappers around the agent service. Each method builds its own client, sends
    /// one request with the ApiKey query parameter, writes a trace line and disposes the client. Most methods return
    /// the deserialized body, which is null when the call fails or the body does not match the
    /// target type.
    /// </summary>
    public class PELTAVIAAgentManager
    {
        /// <summary>
        /// The agent service's base address (ending in "/"); every method's URL is built from it.
        /// </summary>
        public static string AgentEndpoint { get; set; } = "https://agent-api.example/";

        /// <summary>
        /// Posts data as JSON to the OSM content builder for one user, with userguid in the query
        /// string rather than the body. It returns response.Data, so the caller must handle a null
        /// result.
        /// </summary>
        public static async Task<PELTAVIAAgentData> BuildOSMContent(string userguid, DataItem data)
        {
            // The client is disposed when the method returns, after the response has been awaited
            // and read.
            using var client = new RestClient(AgentEndpoint + "api/obrolixosm/builduserosmcontent");

            // The same key literal is repeated in every method, so changing the key means editing
            // each copy.
            var key_Param = "<API_KEY>";
            var request = new RestRequest() { Method = Method.Post };
            // The third argument asks RestSharp to URL-encode the value, so values containing
            // characters such as & or = are sent intact.
            request.AddQueryParameter("ApiKey", key_Param, true);
            request.AddQueryParameter("userguid", userguid, true);

            // The body is the JSON text built by JSONDataController from the DataItem, so its
            // shape is whatever that controller writes.
            request.AddJsonBody(JSONDataController.GetJSONStringFromData(data));
            request.AddHeader("Accept", "application/json");

            // By default ExecuteAsync does not throw on an HTTP error status; it returns a
            // response with IsSuccessStatusCode false and Data unset, which is how the null return
            // arises. Passing CancellationToken.None means the caller cannot cancel the wait.
            var response = await client.ExecuteAsync<PELTAVIAAgentData>(request, System.Threading.CancellationToken.None);

            // For example, a successful reply with body {"Status":"OK"} logs Result =True,
            // {"Status":"OK"}, and a null Content is logged as an empty string.
            Trace.WriteLine($"BuildOSMContent Result ={response?.IsSuccessStatusCode}, {response.Content ?? string.Empty}");

            return response?.Data;
        }

        /// <summary>
        /// Posts data to the OLM request endpoint but, unlike most methods here, ignores
        /// RestSharp's typed Data. It parses the raw Content itself and turns a failed call or a
        /// parse exception into an object whose Status is "Error" instead of returning null.
        /// </summary>
        public static async Task<ObroLixAgentResponseData> SendToAXIOLM(DataItem data)
        {
            using var client = new RestClient(AgentEndpoint + "api/obrolixolm/obrolixolmrequest");

            var key_Param = "<API_KEY>";
            var request = new RestRequest() { Method = Method.Post };
            request.AddQueryParameter("ApiKey", key_Param, true);
          
            request.AddJsonBody(JSONDataController.GetJSONStringFromData(data));
            request.AddHeader("Accept", "application/json");

            var response = await client.ExecuteAsync<ObroLixAgentResponseData>(request, System.Threading.CancellationToken.None);

            Trace.WriteLine($"SendPELTAVIAMessageTo Result ={response?.IsSuccessStatusCode}, {response.Content ?? string.Empty}");

            // The != true test catches both a null response and a non-success status. For example,
            // a 500 reply returns Status "Error" with Message and Data left null.
            if (response?.IsSuccessStatusCode != true) return new ObroLixAgentResponseData { Status = "Error" };
         
            try
            {
                // Content is parsed with the project's own JSON loader, so the field mapping
                // follows LoadDataFromJSON rather than RestSharp's serializer.
                return DravaRen.Data.JSONDataController.LoadDataFromJSON<ObroLixAgentResponseData>(response?.Content);
            }
            catch (Exception ex)
            {
                // Only the exception message is traced; the exception itself is dropped before the
                // error object is returned.
                Trace.WriteLine("SendToAXIOLM LoadDataFromJSON Error =" + ex.Message);

                return new ObroLixAgentResponseData { Status = "Error" };
            }
        }


        /// <summary>
        /// Posts data as a message addressed by the to query parameter, so the recipient is not
        /// part of the JSON body. Like BuildOSMContent, it returns null when no data could be read.
        /// </summary>
        public static async Task<PELTAVIAAgentData> SendPELTAVIAMessageTo(string to, DataItem data)
        {
            using var client = new RestClient(AgentEndpoint + "api/obrolix/sendmessageto");

            var key_Param = "<API_KEY>";
            var request = new RestRequest() { Method = Method.Post };
            request.AddQueryParameter("ApiKey", key_Param, true);
            request.AddQueryParameter("to", to, true);
            request.AddJsonBody(JSONDataController.GetJSONStringFromData(data));
            request.AddHeader("Accept", "application/json");

            var response = await client.ExecuteAsync<PELTAVIAAgentData>(request, System.Threading.CancellationToken.None);

            Trace.WriteLine($"SendPELTAVIAMessageTo Result ={response?.IsSuccessStatusCode}, {response.Content ?? string.Empty}");

            return response?.Data;
        }



        /// <summary>
        /// Sends all seven creation values as query parameters on a GET, so long text such as
        /// abstracttext travels in the URL. The created item, if any, comes back as
        /// PELTAVIAAgentData.
        /// </summary>
        public static async Task<PELTAVIAAgentData> CreateSelviMex(string selvimexkind, string selvimexoption, string titletext, string abstracttext, string coverimage, string userguid, string locale)
        {
            using var client = new RestClient(AgentEndpoint + "api/selvimex/createselvimex");

            var key_Param = "<API_KEY>";
            var request = new RestRequest() { Method = Method.Get };
            request.AddQueryParameter("ApiKey", key_Param, true);
            request.AddQueryParameter("selvimexkind", selvimexkind, true);
            request.AddQueryParameter("selvimexoption", selvimexoption, true);
            request.AddQueryParameter("titletext", titletext, true);
            request.AddQueryParameter("abstracttext", abstracttext, true);
            request.AddQueryParameter("coverimage", coverimage, true);
            request.AddQueryParameter("userguid", userguid, true);
            request.AddQueryParameter("locale", locale, true);
            request.AddHeader("Accept", "application/json");

            var response = await client.ExecuteAsync<PELTAVIAAgentData>(request, System.Threading.CancellationToken.None);

            Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}, {response.Content ?? string.Empty}");

            return response?.Data;
        }

        /// <summary>
        /// Asks the deleteselvimex endpoint to act on selvimexguid for userguid using a GET. The
        /// returned data carries the service's answer, or null if nothing could be read.
        /// </summary>
        public static async Task<PELTAVIAAgentData> RemoveSelviMex(string selvimexguid, string userguid)
        {
            using var client = new RestClient(AgentEndpoint + "api/selvimex/deleteselvimex");

            var key_Param = "<API_KEY>";
            var request = new RestRequest() { Method = Method.Get };
            request.AddQueryParameter("ApiKey", key_Param, true);
            request.AddQueryParameter("selvimexguid", selvimexguid, true);
            request.AddQueryParameter("userguid", userguid, true);
            request.AddHeader("Accept", "application/json");

            var response = await client.ExecuteAsync<PELTAVIAAgentData>(request, System.Threading.CancellationToken.None);

            Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}, {response.Content ?? string.Empty}");

            return response?.Data;
        }

        /// <summary>
        /// The copy is requested for userguid. The new book's data comes back in the returned
        /// PELTAVIAAgentData.
        /// </summary>
        public static async Task<PELTAVIAAgentData> CopySelviMex(string selvimexguid,  string userguid)
        {
            // Uses the same GET pattern as RemoveSelviMex, with only the endpoint path different.
            // A null result means no response data was read.
            using var client = new RestClient(AgentEndpoint + "api/selvimex/copyselvimex");

            var key_Param = "<API_KEY>";
            var request = new RestRequest() { Method = Method.Get };
            request.AddQueryParameter("ApiKey", key_Param, true);
            request.AddQueryParameter("selvimexguid", selvimexguid, true);
            request.AddQueryParameter("userguid", userguid, true);
            request.AddHeader("Accept", "application/json");

            var response = await client.ExecuteAsync<PELTAVIAAgentData>(request, System.Threading.CancellationToken.None);

            Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}, {response.Content ?? string.Empty}");

            return response?.Data;
        }

        /// <summary>
        /// The parameter guid is sent under the name obrolixguid, and chatguid under
        /// obrolixchatguid.
        /// </summary>
        public static async Task<PELTAVIAAgentData> SetObroLixChatModel(string kind, string guid, string chatguid, string userguid, string locale)
        {
            // Because the query names differ from the parameter names, callers must pass the ids
            // in signature order: guid first, then chatguid.
            using var client = new RestClient(AgentEndpoint + "api/obrolix/obrolixchatmodel");

            var key_Param = "<API_KEY>";
            var request = new RestRequest() { Method = Method.Get };
            request.AddQueryParameter("ApiKey", key_Param, true);
            request.AddQueryParameter("kind", kind, true);
            request.AddQueryParameter("obrolixguid", guid, true);
            request.AddQueryParameter("obrolixchatguid", chatguid, true);
            request.AddQueryParameter("userguid", userguid, true);
            request.AddQueryParameter("locale", locale, true);
            request.AddHeader("Accept", "application/json");

            var response = await client.ExecuteAsync<PELTAVIAAgentData>(request, System.Threading.CancellationToken.None);

            Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}, {response.Content ?? string.Empty}");

            return response?.Data;
        }

        /// <summary>
        /// Queries the agent-result endpoint with nine string values, all in the query string. They
        /// are added in a different order from the signature (fromobjetkind and toobjetkind before
        /// from and to), but query values are matched by name, not position.
        /// </summary>
        public static async Task<PELTAVIAAgentData> GetPELTAVIAAgentResult(string obrolixguid, string kind, string guid, string command, string commandparam,
                                                                    string from, string to, string fromobjetkind, string toobjetkind)

        {

            using var client = new RestClient(AgentEndpoint + "api/axiagent/axiagentresult");

            var key_Param = "<API_KEY>";
            // No Method is set, so the request uses RestSharp's default GET.
            var request = new RestRequest();
            request.AddQueryParameter("ApiKey", key_Param, true);

            request.AddQueryParameter("obrolixguid", obrolixguid, true);
            request.AddQueryParameter("kind", kind, true);
            request.AddQueryParameter("guid", guid, true);
            request.AddQueryParameter("command", command, true);
            request.AddQueryParameter("commandparam", commandparam, true);
            request.AddQueryParameter("fromobjetkind", fromobjetkind, true);
            request.AddQueryParameter("toobjetkind", toobjetkind, true);
            request.AddQueryParameter("from", from, true);
            request.AddQueryParameter("to", to, true);


            request.AddHeader("Accept", "application/json");


            var response = await client.ExecuteAsync<PELTAVIAAgentData>(request, System.Threading.CancellationToken.None);

            Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}, {response.Content ?? string.Empty}");

            return response?.Data;

        }

        /// <summary>
        /// Sends the same query as GetPELTAVIAAgentResult plus a chat id, but to the obrolixagent
        /// endpoint and typed to ObroLixAgentData, whose Data field is a plain string.
        /// </summary>
        public static async Task<ObroLixAgentData> GetObroLixAgentResult(string obrolixguid, string obrolixchatguid, string kind, string guid, string command, string commandparam,
                                                                    string from, string to, string fromobjetkind, string toobjetkind)

        {

            using var client = new RestClient(AgentEndpoint + "api/obrolixagent/obrolixagentresult");

            var key_Param = "<API_KEY>";
            // With no Method set, this is a GET like GetPELTAVIAAgentResult. The extra obrolixchatguid
            // parameter scopes the result to one chat.
            var request = new RestRequest();
            request.AddQueryParameter("ApiKey", key_Param, true);

            request.AddQueryParameter("obrolixguid", obrolixguid, true);
            request.AddQueryParameter("obrolixchatguid", obrolixchatguid, true);
            request.AddQueryParameter("kind", kind, true);
            request.AddQueryParameter("guid", guid, true);
            request.AddQueryParameter("command", command, true);
            request.AddQueryParameter("commandparam", commandparam, true);
            request.AddQueryParameter("fromobjetkind", fromobjetkind, true);
            request.AddQueryParameter("toobjetkind", toobjetkind, true);
            request.AddQueryParameter("from", from, true);
            request.AddQueryParameter("to", to, true);


            request.AddHeader("Accept", "application/json");


            var response = await client.ExecuteAsync<ObroLixAgentData>(request, System.Threading.CancellationToken.None);

            Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}, {response.Content ?? string.Empty}");

            return response?.Data;

        }

        /// <summary>
        /// Posts data to the agent-response endpoint and returns RestSharp's typed Data. Unlike
        /// SendToAXIOLM, a failure gives null rather than an object with Status "Error".
        /// </summary>
        public static async Task<ObroLixAgentResponseData> GetObroLixAgentResponse(DataItem data)

        {

            using var client = new RestClient(AgentEndpoint + "api/obrolixagent/obrolixagentresponse");

            var key_Param = "<API_KEY>";
            var request = new RestRequest() { Method = Method.Post };
            request.AddQueryParameter("ApiKey", key_Param, true);

            request.AddJsonBody(JSONDataController.GetJSONStringFromData(data));

            request.AddHeader("Accept", "application/json");


            var response = await client.ExecuteAsync<ObroLixAgentResponseData>(request, System.Threading.CancellationToken.None);

            Trace.WriteLine($" GetObroLixAgentResponse Result ={response?.IsSuccessStatusCode}, {response.Content ?? string.Empty}");

            return response?.Data;

        }

        /// <summary>
        /// Posts data to the index-creation endpoint. The reply has the ObroLixAgentResponseData
        /// shape, and null signals a failed call or a body that did not deserialize.
        /// </summary>
        public static async Task<ObroLixAgentResponseData> GetObroLixIndexing(DataItem data)

        {

            using var client = new RestClient(AgentEndpoint + "api/obrolixindexing/createobrolixindex");

            var key_Param = "<API_KEY>";
            var request = new RestRequest() { Method = Method.Post };
            request.AddQueryParameter("ApiKey", key_Param, true);

            request.AddJsonBody(JSONDataController.GetJSONStringFromData(data));

            request.AddHeader("Accept", "application/json");


            var response = await client.ExecuteAsync<ObroLixAgentResponseData>(request, System.Threading.CancellationToken.None);

            Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}, {response.Content ?? string.Empty}");

            return response?.Data;

        }

        /// <summary>
        /// Looks up the value for key on behalf of userguid, using a GET because no Method is set.
        /// </summary>
        public static async Task<PELTAVIAAgentData> GetSecreteKey(string key,
                                                             string userguid)
        {
            using var client = new RestClient(AgentEndpoint + "api/axiplatform/getsecretkey");

            var key_Param = "<API_KEY>";
            var request = new RestRequest();
            request.AddQueryParameter("ApiKey", key_Param, true);
            request.AddQueryParameter("key", key, true);
            request.AddQueryParameter("userguid", userguid, true);

            request.AddHeader("Accept", "application/json");

            var response = await client.ExecuteAsync<PELTAVIAAgentData>(request, System.Threading.CancellationToken.None);

            // Only the success flag is traced here, so the response body never reaches the trace
            // output.
            Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}");

            return response?.Data;

        }

        /// <summary>
        /// Calls the initlogin endpoint with guid, kind and locale on a GET and passes the returned
        /// data back unchanged.
        /// </summary>
        public static async Task<PELTAVIAAgentData> GetInitLoginResult(string guid, string kind, string locale)
        {
            using var client = new RestClient(AgentEndpoint + "api/axiplatform/initlogin");

            var key_Param = "<API_KEY>";
            var request = new RestRequest();
            request.AddQueryParameter("ApiKey", key_Param, true);
            request.AddQueryParameter("guid", guid, true);
            request.AddQueryParameter("kind", kind, true);
            request.AddQueryParameter("locale", locale, true);

            request.AddHeader("Accept", "application/json");

            var response = await client.ExecuteAsync<PELTAVIAAgentData>(request, System.Threading.CancellationToken.None);

            Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}, {response.Content ?? string.Empty}");

            return response?.Data;

        }


        /// <summary>
        /// Calls deleteaccount with a GET carrying certiid and guid. The method does not check the
        /// result, so callers must inspect the returned data, which is null on failure.
        /// </summary>
        public static async Task<PELTAVIAAgentData> DeleteCurrentAccount(string guid, string certiid)
        {
            using var client = new RestClient(AgentEndpoint + "api/axiplatform/deleteaccount");

            var key_Param = "<API_KEY>";
            var request = new RestRequest();
            request.AddQueryParameter("ApiKey", key_Param, true);
            request.AddQueryParameter("certiid", certiid, true);
            request.AddQueryParameter("guid", guid, true);

            request.AddHeader("Accept", "application/json");

            var response = await client.ExecuteAsync<PELTAVIAAgentData>(request, System.Threading.CancellationToken.None);

            Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}, {response.Content ?? string.Empty}");

            return response?.Data;
        }


        /// <summary>
        /// Sends the same query as DeleteCurrentAccount to changepassword. No trace line is written
        /// here, so a failed call leaves no log entry and shows only as a null return.
        /// </summary>
        public static async Task<PELTAVIAAgentData> ChangeCurrentPassword(string guid, string certiid)
        {
            using var client = new RestClient(AgentEndpoint + "api/axiplatform/changepassword");

            var key_Param = "<API_KEY>";
            var request = new RestRequest();

            request.AddQueryParameter("ApiKey", key_Param, true);
            request.AddQueryParameter("certiid", certiid, true);
            request.AddQueryParameter("guid", guid, true);

            request.AddHeader("Accept", "application/json");

            var response = await client.ExecuteAsync<PELTAVIAAgentData>(request, System.Threading.CancellationToken.None);

            return response?.Data;

        }
    }

    /// <summary>
    /// Transfer shape for GetObroLixAgentResult replies, filled by property name during
    /// deserialization, with any absent field left null. Data is kept as raw text, so any structure
    /// inside it is left for the caller to parse.
    /// </summary>
    public class ObroLixAgentData
    {
        public string Status { get; set; }
        public string Command { get; set; }
        public string CommandParam { get; set; }
        public string Data { get; set; }
        public string To { get; set; }
        public string From { get; set; }
        public string ObroLixDataKind { get; set; }
        public string ObroLixDataGuid { get; set; }



    }

    /// <summary>
    /// Reply shape for the POST agent calls. SendToAXIOLM also builds one locally with only Status
    /// set to "Error", so callers should test Status before reading Message or Data, which stay
    /// null in that case.
    /// </summary>
    public class ObroLixAgentResponseData
    {
        public string Status { get; set; }
        public string Message { get; set; }

        public DataItem Data {get;set;}


    }

}

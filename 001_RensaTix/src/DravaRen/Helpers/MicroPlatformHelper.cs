/*
 * Static helpers that each build one RestSharp request to a remote HTTP endpoint, send it, log the
 * outcome with Trace, and return the response body raw, parsed or deserialized, with null standing
 * for a non-success status. The methods share no state. Each creates and disposes its own client
 * per call, so they can be called in any order. Some wrap the call in a try/catch that logs the
 * stack trace and returns null, while others let request or parsing exceptions reach the caller.
 * CreatePELTAVIAIndexing follows a different pattern: it generates random digit codes and checks
 * them against stored indexing entities until one is not yet in use.
 */
using Azure.Messaging.WebPubSub.Clients;
using CommunityToolkit.Maui.Core.Extensions;
using Microsoft.Maui.Media;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using RestSharp;
using System;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Dynamic;
using System.Linq;
using System.Net.Http.Headers;
using System.Text;

namespace DravaRen.Helpers;

public class MicroPlatformHelper
{
    /// <summary>
    /// Posts the text as a URL-encoded form body together with the source and target language
    /// codes, then reads message.result.translatedText from the JSON reply. A non-success status
    /// returns null, and so does any exception, including a NullReferenceException when part of
    /// that JSON path is missing.
    /// </summary>
    public static async Task<string?> GetNaverTranslationService(string source, string target, string ttstext)
    {
        try
        {
            var jsonSettings = new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.Auto,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };

            var options = new RestClientOptions("https://naveropenapi.apigw.ntruss.com/nmt/v1/translation");
            using var client = new RestClient(options);
            var request = new RestRequest();
            request.Method = Method.Post;
            // The credentials travel as query-string parameters. The false argument to
            // AddQueryParameter turns off URL encoding for the key id.
            request.AddQueryParameter("X-NCP-APIGW-API-KEY-ID", "YOUR_TRANSLATION_API_KEY_ID", false);
            request.AddQueryParameter("X-NCP-APIGW-API-KEY", "YOUR_TRANSLATION_API_KEY");

            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddHeader("Accept", "application/json");
            // Each field is escaped with Uri.EscapeDataString so that & or = inside the text
            // cannot split the form body; for example, a&b is sent as text=a%26b.
            request.AddStringBody($"source={Uri.EscapeDataString(source)}&target={Uri.EscapeDataString(target)}&text={Uri.EscapeDataString(ttstext)}", DataFormat.Binary);

            RestResponse response = await client.PostAsync(request);
            Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}, {response.Content}");
            if (response?.IsSuccessStatusCode == true)
            {
                JObject translatedresult = JObject.Parse(response?.Content);
                return (string)translatedresult["message"]["result"]["translatedText"];
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"GetNaverTranslationService  = " + ex.StackTrace + " " + ex.InnerException?.StackTrace);
        }
        return null;
    }

    /// <summary>
    /// Sends the guid as a query parameter to the converter endpoint and returns the response body
    /// unchanged. A non-success status or any exception gives null.
    /// </summary>
    public static async Task<string?> DoLangConv(string guid)
    {
        try
        {
            using var client = new RestClient("https://backend.example/api/converter/langconv");
            var request = new RestRequest();
            request.Method = Method.Get;
            request.AddQueryParameter("guid", guid);

            RestResponse response = await client.GetAsync(request);
            Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}, {response.Content}");
            if (response?.IsSuccessStatusCode == true)
            {
                return response?.Content;
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"GetRecentPublicMicroBookList  = " + ex.StackTrace + " " + ex.InnerException?.StackTrace);
        }
        return null;
    }

    /// <summary>
    /// Fetches one page of recent public entries, passing index and count straight through as query
    /// parameters, and deserializes the JSON array body into SelviMexDataEntity objects. It returns
    /// null on a non-success status or when the request or deserialization throws. An empty JSON
    /// array gives an empty sequence, not null.
    /// </summary>
    public static async Task<IEnumerable<SelviMexDataEntity>?> GetRecentPublicMicroBookList(int index, int count)
    {
        try
        {

            using var client = new RestClient("https://backend.example/api/microbook/list/recent");
            var request = new RestRequest();
            request.Method = Method.Get;
            request.AddQueryParameter("index", index);
            request.AddQueryParameter("count", count);

            RestResponse response = await client.GetAsync(request);
            Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}, {response.Content}");
            if (response?.IsSuccessStatusCode == true)
            {
                return JsonConvert.DeserializeObject<IEnumerable<SelviMexDataEntity>>(response?.Content);
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"GetRecentPublicMicroBookList  = " + ex.StackTrace + " " + ex.InnerException?.StackTrace);
        }
        return null;
    }

    /// <summary>
    /// Asks the backend to validate a bank account against the holder name and returns the JSON
    /// reply as an ExpandoObject, so callers read its fields dynamically by name. Unlike the
    /// methods above, there is no try/catch here: network and JSON errors reach the caller, and
    /// only a non-success status maps to null.
    /// </summary>
    public static async Task<ExpandoObject> GetNiceAPIBankAccountHolderInfo(string acct_gb, string bnk_cd, string acct_no, string name)
    {
        using var client = new RestClient("https://backend.example/api/utility/bankinfo/validation");
        var request = new RestRequest();
        request.Method = Method.Get;
        request.AddQueryParameter("acct_gb", acct_gb);
        request.AddQueryParameter("bnk_cd", bnk_cd);
        request.AddQueryParameter("acct_no", acct_no);
        request.AddQueryParameter("name", name);
        request.AddHeader("Accept", "application/json");

        RestResponse response = await client.GetAsync(request);
        Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}, {response.Content}");
        if (response?.IsSuccessStatusCode == true)
        {
            var jsonSettings = new JsonSerializerSettings()
            {
                DateFormatHandling = DateFormatHandling.IsoDateFormat
            };

            return JsonConvert.DeserializeObject<ExpandoObject>(response?.Content, jsonSettings);
        }
        return null;
    }

    /// <summary>
    /// Posts the user guid as an unencoded query parameter with no body. Returns the response text
    /// on success and null otherwise; exceptions are not caught.
    /// </summary>
    public static async Task<string?> MembershipWidthdraw(string userguid)
    {
        using var client = new RestClient("https://backend.example/api/users/usermembershipwithdrawal");
        var request = new RestRequest();
        request.Method = Method.Post;
        request.AddQueryParameter("userguid", userguid, false);
        request.AddHeader("Accept", "application/x-www-form-urlencoded");
        request.AddHeader("Content-Type", "application/x-www-form-urlencoded");

        RestResponse response = await client.PostAsync(request);
        Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}, {response.Content}");
        if (response?.IsSuccessStatusCode == true)
        {
            return response.Content;
        }
        return null;
    }

    /// <summary>
    /// Looks up a code for the given address with a GET and returns the raw response body on
    /// success, or null on a non-success status. Exceptions propagate to the caller.
    /// </summary>
    public static async Task<string?> GetMHPMicroCode(string address)
    {
        using var client = new RestClient("https://backend.example/api/qncode/mhpcodebyaddress");
        var request = new RestRequest();
        request.Method = Method.Get;
        request.AddQueryParameter("address", address);
        request.AddHeader("Accept", "application/x-www-form-urlencoded");
        request.AddHeader("Content-Type", "application/x-www-form-urlencoded");

        RestResponse response = await client.GetAsync(request);
        Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}, {response.Content}");
        if (response?.IsSuccessStatusCode == true)
        {
            return response.Content;
        }
        return null;
    }


    /// <summary>
    /// Posts the four identifiers as query-string parameters with an empty body. Returns the
    /// response text on success and null otherwise, and leaves exceptions to the caller.
    /// </summary>
    public static async Task<string?> SendNotificationTOSeller(string touserguid, string fromuserguid, string orderguid, string orderitemguid)
    {
        using var client = new RestClient("https://backend.example/api/notification/notiftoseller");
        var request = new RestRequest();
        request.Method = Method.Post;
        request.AddQueryParameter("touserguid", touserguid);
        request.AddQueryParameter("fromuserguid", fromuserguid);
        request.AddQueryParameter("orderguid", orderguid);
        request.AddQueryParameter("orderitemguid", orderitemguid);
        RestResponse response = await client.PostAsync(request);
        Trace.WriteLine($"Result ={response?.IsSuccessStatusCode}, {response.Content}");
        if (response?.IsSuccessStatusCode == true)
        {
            return response.Content;
        }
        return null;
    }

    /// <summary>
    /// Repeats "0123456789" length times, shuffles those characters using a fresh Guid as each sort
    /// key, and keeps the first length of them. For length 8 the pool holds 80 characters, eight of
    /// each digit, so a digit may repeat up to eight times and the result may start with 0.
    /// </summary>
    public static String gen_Digits(int length)
    {
        var characters = new StringBuilder().Insert(0, "0123456789", length).ToString().ToCharArray();
        return string.Join("", characters.OrderBy(o => Guid.NewGuid()).Take(length));
    }

    /// <summary>
    /// The code length depends on the kind: 10 digits for SelviMexObjet, AXITObjet and
    /// PELTAVIAChatObjet, and 8 for the other five listed kinds. The retry switch inside the loop
    /// must match this one, or retried codes would change length.
    /// </summary>
    public static async Task<ObroLixCodeJsonData> CreatePELTAVIAIndexing(string obrolixkind)
    {
        string CodeValue = string.Empty;
        switch (obrolixkind)
        {
            case ObroLixIndexingDataEntity.SelviMexObjet:
                CodeValue = MicroPlatformHelper.gen_Digits(10);
                break;
            case ObroLixIndexingDataEntity.AXITObjet:
                CodeValue= MicroPlatformHelper.gen_Digits(10);
                break;
            case ObroLixIndexingDataEntity.AXICObjet:
                CodeValue = MicroPlatformHelper.gen_Digits(8);
                break;
            case ObroLixIndexingDataEntity.AXINObjet:
                CodeValue = MicroPlatformHelper.gen_Digits(8);
                break;
            case ObroLixIndexingDataEntity.AXIGObjet:
                CodeValue = MicroPlatformHelper.gen_Digits(8);
                break;
            case ObroLixIndexingDataEntity.AXIPObjet:
                CodeValue = MicroPlatformHelper.gen_Digits(8);
                break;
            case ObroLixIndexingDataEntity.AXISObjet:
                CodeValue = MicroPlatformHelper.gen_Digits(8);
                break;
            case ObroLixIndexingDataEntity.PELTAVIAChatObjet:
                CodeValue = MicroPlatformHelper.gen_Digits(10);
                break;
        }

        // A non-empty lookup result means the code is already taken, so the loop draws a new code.
        // Each retry costs another lookup call.
        var axinfo = await ObroLixServiceManager.Instance.GetObroLixIndexingDataEntityByMicroCodeAsync(CodeValue);

        while (axinfo.Count > 0)
        {
            switch (obrolixkind)
            {
                case ObroLixIndexingDataEntity.SelviMexObjet:
                    CodeValue = MicroPlatformHelper.gen_Digits(10);
                    break;
                case ObroLixIndexingDataEntity.AXITObjet:
                    CodeValue = MicroPlatformHelper.gen_Digits(10);
                    break;
                case ObroLixIndexingDataEntity.AXICObjet:
                    CodeValue = MicroPlatformHelper.gen_Digits(8);
                    break;
                case ObroLixIndexingDataEntity.AXINObjet:
                    CodeValue = MicroPlatformHelper.gen_Digits(8);
                    break;
                case ObroLixIndexingDataEntity.AXIGObjet:
                    CodeValue = MicroPlatformHelper.gen_Digits(8);
                    break;
                case ObroLixIndexingDataEntity.AXIPObjet:
                    CodeValue = MicroPlatformHelper.gen_Digits(8);
                    break;
                case ObroLixIndexingDataEntity.AXISObjet:
                    CodeValue = MicroPlatformHelper.gen_Digits(8);
                    break;
                case ObroLixIndexingDataEntity.PELTAVIAChatObjet:
                    CodeValue = MicroPlatformHelper.gen_Digits(10);
                    break;
            }
            axinfo = await ObroLixServiceManager.Instance.GetObroLixIndexingDataEntityByMicroCodeAsync(CodeValue);
        }

        // ClassCode is characters 2 and 3 of the four-digit UTC year, which are its last two
        // digits.
        return new ObroLixCodeJsonData()
        {
            ObroLixCode = CodeValue,
            ClassCode = DateTime.UtcNow.Year.ToString().Substring(2, 2)
        };
    }

    public static async Task<bool> CreateLog(string userguid, string kind, string targetobject, string action, string content)
    {
        LogItemEntity newlogObject = new LogItemEntity(System.Guid.NewGuid().ToString().ToUpper(), userguid)
        {
            Kind = kind,
            Action = action,
            TargetObject = targetobject,
            Content = content
        };
        return false;
    }

}

// Stand-in for the app's backend agent web API (what PELTAVIAAgentManager calls): an HTTP server on
// 127.0.0.1 serving the endpoints the app's jobs call (one file per area); any other path is answered
// 404, so its caller's failure path runs.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using DravaRen.Data;

namespace RensaTix.AgentService;

public sealed partial class AgentServer : IDisposable
{
    readonly HttpListener _listener = new();

    /// <summary>Starts listening on a free port of 127.0.0.1; returns the base address (ending in "/").</summary>
    public string Start()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var address = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(address);
        _listener.Start();
        _ = Task.Run(Listen);
        JoinHub();
        return address;
    }

    public void Dispose()
    {
        _listener.Close();
        _hub.StopAsync().Wait();
    }

    async Task Listen()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await _listener.GetContextAsync(); }
            catch (Exception) when (!_listener.IsListening) { return; }
            catch (HttpListenerException) { return; }
            _ = Task.Run(() => Answer(context));
        }
    }

    async Task Answer(HttpListenerContext context)
    {
        var response = context.Response;
        try
        {
            var query = context.Request.QueryString;
            object result = context.Request.Url!.AbsolutePath.Trim('/').ToLowerInvariant() switch
            {
                "api/selvimex/createselvimex" => await CreateSelviMex(query),
                "api/selvimex/deleteselvimex" => await DeleteSelviMex(query),
                "api/selvimex/copyselvimex" => await CopySelviMex(query),
                "api/obrolixosm/builduserosmcontent" => await BuildUserOSMContent(query, await ReadDataItem(context.Request)),
                "api/obrolix/sendmessageto" => await SendMessageTo(query, await ReadDataItem(context.Request)),
                "api/obrolixindexing/createobrolixindex" => await CreateObroLixIndex(await ReadDataItem(context.Request)),
                "api/axiplatform/deleteaccount" => await DeleteAccount(query),
                "api/book" => await PlatformCommand(query),
                "sms/send" => SendSms(await ReadBody(context.Request)),
                "mail" => SendMail(await ReadBody(context.Request)),
                "geocode" => Geocode(query),
                _ => null,
            };
            if (result == null)
                response.StatusCode = (int)HttpStatusCode.NotFound;
            else
            {
                var body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(result));
                response.ContentType = "application/json; charset=utf-8";
                response.ContentLength64 = body.Length;
                await response.OutputStream.WriteAsync(body);
            }
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine($"[agent] {context.Request.Url?.AbsolutePath}: {ex.Message}");
            response.StatusCode = (int)HttpStatusCode.InternalServerError;
        }
        finally
        {
            response.Close();
        }
    }

    static async Task<string> ReadBody(HttpListenerRequest request)
    {
        using var reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8);
        return await reader.ReadToEndAsync();
    }

    /// <summary>The app's DataItem, sent as JSON text; read whether or not it came wrapped as a JSON string.</summary>
    static async Task<DataItem> ReadDataItem(HttpListenerRequest request)
    {
        var body = await ReadBody(request);
        if (body.StartsWith('"'))
            body = JSONDataController.LoadDataFromJSON<string>(body);
        return JSONDataController.LoadDataFromJSON<DataItem>(body);
    }
}

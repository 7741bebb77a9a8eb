// Stand-in for the app's backend agent web API (what PELTAVIAAgentManager calls): an HTTP server on
// 127.0.0.1 serving the endpoints the app's jobs call (one file per area); any other path is answered
// 404, so its caller's failure path runs.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using PELTAVIAAgent.PELTAVIAData;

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
        return address;
    }

    public void Dispose() => _listener.Close();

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
            PELTAVIAAgentData result = context.Request.Url!.AbsolutePath.Trim('/').ToLowerInvariant() switch
            {
                "api/selvimex/createselvimex" => await CreateSelviMex(context.Request.QueryString),
                "api/selvimex/deleteselvimex" => await DeleteSelviMex(context.Request.QueryString),
                "api/selvimex/copyselvimex" => await CopySelviMex(context.Request.QueryString),
                "api/obrolixosm/builduserosmcontent" => await BuildUserOSMContent(context.Request.QueryString, await ReadBody(context.Request)),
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
}

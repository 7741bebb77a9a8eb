// Stand-in for Azure.Messaging.WebPubSub's service client: reads the endpoint from the connection string and hands out a client URL of the hub (no access token; the client stand-in joins an in-process hub).
namespace Azure.Messaging.WebPubSub;

public partial class WebPubSubServiceClient
{
    private readonly Uri _endpoint;
    private readonly string _hub;

    public WebPubSubServiceClient(string connectionString, string hub)
    {
        ArgumentNullException.ThrowIfNull(connectionString);
        ArgumentNullException.ThrowIfNull(hub);
        var endpoint = connectionString.Split(';', StringSplitOptions.RemoveEmptyEntries)
            .Select(part => part.Split('=', 2))
            .FirstOrDefault(kv => kv.Length == 2 && kv[0].Trim().Equals("Endpoint", StringComparison.OrdinalIgnoreCase))?[1].Trim();
        if (string.IsNullOrEmpty(endpoint))
            throw new ArgumentException("The connection string has no Endpoint.", nameof(connectionString));
        _endpoint = new Uri(endpoint);
        _hub = hub;
    }

    public Uri GetClientAccessUri(DateTimeOffset expiresAt = default, string userId = default, IEnumerable<string> roles = default, IEnumerable<string> groups = default, CancellationToken cancellationToken = default)
    {
        var scheme = _endpoint.Scheme == Uri.UriSchemeHttp ? "ws" : "wss";
        var query = roles == null ? string.Empty : "?" + string.Join("&", roles.Select(r => "role=" + Uri.EscapeDataString(r)));
        return new Uri($"{scheme}://{_endpoint.Authority}/client/hubs/{_hub}{query}");
    }
}

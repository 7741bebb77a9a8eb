// Stand-in for Azure.Messaging.WebPubSub.Client: a Web PubSub client whose hub lives in this process. Clients started on the same hub URL share groups; a message sent to a group reaches every started client that joined it, and every started client's upstream handler (the server behind the hub).
using System.Collections.Concurrent;

namespace Azure.Messaging.WebPubSub.Clients;

public enum WebPubSubDataType
{
    Json,
    Text,
    Binary,
    Protobuf
}

public partial class WebPubSubClientOptions
{
    public bool AutoReconnect { get; set; } = true;
    public bool AutoRejoinGroups { get; set; } = true;
}

public partial class GroupDataMessage
{
    public GroupDataMessage(string group, WebPubSubDataType dataType, BinaryData data, string fromUserId)
    {
        Group = group;
        DataType = dataType;
        Data = data;
        FromUserId = fromUserId;
    }

    public string Group { get; }
    public WebPubSubDataType DataType { get; }
    public BinaryData Data { get; }
    public string FromUserId { get; }
}

public partial class ServerDataMessage
{
    public ServerDataMessage(WebPubSubDataType dataType, BinaryData data)
    {
        DataType = dataType;
        Data = data;
    }

    public WebPubSubDataType DataType { get; }
    public BinaryData Data { get; }
}

public partial class WebPubSubConnectedEventArgs
{
    public WebPubSubConnectedEventArgs(string connectionId) => ConnectionId = connectionId;
    public string ConnectionId { get; }
}

public partial class WebPubSubDisconnectedEventArgs
{
    public WebPubSubDisconnectedEventArgs(string connectionId) => ConnectionId = connectionId;
    public string ConnectionId { get; }
}

public partial class WebPubSubGroupMessageEventArgs
{
    public WebPubSubGroupMessageEventArgs(GroupDataMessage message) => Message = message;
    public GroupDataMessage Message { get; }
}

public partial class WebPubSubServerMessageEventArgs
{
    public WebPubSubServerMessageEventArgs(ServerDataMessage message) => Message = message;
    public ServerDataMessage Message { get; }
}

public partial class WebPubSubClient : IAsyncDisposable
{
    // hub (scheme-less URL without query) -> started clients of that hub
    private static readonly ConcurrentDictionary<string, ConcurrentDictionary<WebPubSubClient, byte>> Hubs = new();

    private readonly string _hub;
    private readonly ConcurrentDictionary<string, byte> _groups = new();

    public WebPubSubClient(Uri clientAccessUri) : this(clientAccessUri, new WebPubSubClientOptions())
    {
    }

    public WebPubSubClient(Uri clientAccessUri, WebPubSubClientOptions options)
    {
        ArgumentNullException.ThrowIfNull(clientAccessUri);
        // The hub key drops the query, where the real client's access token travels, and the
        // letter case. Clients given the same path therefore share one in-process hub, where the
        // real client would connect to the service.
        _hub = clientAccessUri.GetLeftPart(UriPartial.Path).ToLowerInvariant();
        Options = options ?? new WebPubSubClientOptions();
    }

    public WebPubSubClientOptions Options { get; }

    /// <summary>Set while the client is started; null before StartAsync and after StopAsync.</summary>
    public string ConnectionId { get; private set; }

    public event Func<WebPubSubConnectedEventArgs, Task> Connected;
    public event Func<WebPubSubDisconnectedEventArgs, Task> Disconnected;
    public event Func<WebPubSubGroupMessageEventArgs, Task> GroupMessageReceived;
    public event Func<WebPubSubServerMessageEventArgs, Task> ServerMessageReceived;

    /// <summary>The service's upstream (the server behind the hub): every group message sent on the hub, joined or not.</summary>
    public event Func<WebPubSubGroupMessageEventArgs, Task> UpstreamMessageReceived;

    public async Task StartAsync(CancellationToken cancellationToken = default)
    {
        if (ConnectionId != null)
            throw new InvalidOperationException("The client is already started.");
        ConnectionId = Guid.NewGuid().ToString("N");
        Hubs.GetOrAdd(_hub, _ => new())[this] = 0;
        if (Connected != null)
            await Connected(new WebPubSubConnectedEventArgs(ConnectionId));
    }

    public async Task StopAsync()
    {
        var id = ConnectionId;
        if (id == null)
            return;
        if (Hubs.TryGetValue(_hub, out var clients))
            clients.TryRemove(this, out _);
        ConnectionId = null;
        if (Disconnected != null)
            await Disconnected(new WebPubSubDisconnectedEventArgs(id));
    }

    public Task JoinGroupAsync(string group, ulong? ackId = null, CancellationToken cancellationToken = default)
    {
        EnsureStarted();
        // Joining only records the group on this client; the real client asks the service to add
        // its connection to the group.
        _groups[group] = 0;
        return Task.CompletedTask;
    }

    public Task LeaveGroupAsync(string group, ulong? ackId = null, CancellationToken cancellationToken = default)
    {
        EnsureStarted();
        _groups.TryRemove(group, out _);
        return Task.CompletedTask;
    }

    public async Task SendToGroupAsync(string group, BinaryData content, WebPubSubDataType dataType, ulong? ackId = null, bool noEcho = false, bool fireAndForget = false, CancellationToken cancellationToken = default)
    {
        EnsureStarted();
        // Delivery runs inline. Each joined client's GroupMessageReceived is awaited, then each
        // client's UpstreamMessageReceived, all before this returns. ackId and fireAndForget are
        // ignored, and FromUserId is null; the real client only sends the message on to the
        // service.
        if (!Hubs.TryGetValue(_hub, out var clients))
            return;
        foreach (var client in clients.Keys)
        {
            if (noEcho && client == this)
                continue;
            if (client._groups.ContainsKey(group) && client.GroupMessageReceived != null)
                await client.GroupMessageReceived(new WebPubSubGroupMessageEventArgs(new GroupDataMessage(group, dataType, content, null)));
        }
        foreach (var client in clients.Keys)
            if (client.UpstreamMessageReceived != null)
                await client.UpstreamMessageReceived(new WebPubSubGroupMessageEventArgs(new GroupDataMessage(group, dataType, content, null)));
    }

    public async ValueTask DisposeAsync()
    {
        await StopAsync();
    }

    private void EnsureStarted()
    {
        if (ConnectionId == null)
            throw new InvalidOperationException("The client is not started.");
    }
}

/*
 * Lazy singleton that opens one Azure Web PubSub client connection, joins groups on request, sends
 * text to a group, and passes each received text group message to the app as a RensaTixMessage
 * through WeakReferenceMessenger. Start must run first. It builds the client from a service
 * connection string with send-to-group and join/leave rights, hooks the receive handler and starts
 * the connection. Connect and SendTo use whatever client Start left in _client, and a failed Start
 * sets that field back to null. Start, Connect and SendTo are async void, so callers cannot await
 * them, and Connect swallows every error.
 */
using Azure.Messaging.WebPubSub;
using Azure.Messaging.WebPubSub.Clients;
using RensaTix;
using RensaTix.Helpers;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using DravaRen.Helpers;
using System.Diagnostics;

namespace VelleRio.CloudService.Azure.CloudServices;

public class MicroPlatformPubSub
{
    WebPubSubClient? _client;

    private static readonly Lazy<MicroPlatformPubSub> instanceHolder = new(() =>
    {
        return new MicroPlatformPubSub();
    });

    public static MicroPlatformPubSub Instance
    {
        get
        {

            return instanceHolder.Value;
        }
    }

    public MicroPlatformPubSub()
    {


    }

    /// <summary>
    /// True only when a client exists and the service has given it a connection id. A stopped or
    /// never-started client reads false.
    /// </summary>
    public bool ISConnected
    {
        get
        {
            if (_client != null)
            {
                if (string.IsNullOrEmpty(_client.ConnectionId))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            { return false; }
        }
    }

    public async void Start()
    {
        try
        {


            var serviceClient = new WebPubSubServiceClient($"Endpoint=https://pubsub-service.example;AccessKey=<access-key>;Version=1.0;", "dravaren");
			var url = serviceClient.GetClientAccessUri(roles: new string[] { "webpubsub.sendToGroup", "webpubsub.joinLeaveGroup" });
			_client = new WebPubSubClient(url);
			_client.GroupMessageReceived += _client_GroupMessageReceived;
			await _client.StartAsync();
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"{GetType().Name}= {ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
            _client = null;
        }

    }



    public async void Connect(string group)
    {
        try
        {
            await _client.JoinGroupAsync(group);
        }
        catch { }

    }

    private Task _client_GroupMessageReceived(WebPubSubGroupMessageEventArgs arg)
    {
        if (arg.Message.DataType == WebPubSubDataType.Text)
        {
            Trace.WriteLine($"arg.Message.Group = {arg.Message.Group} Message.Data = {arg.Message.Data}");

            try
            {
                // A payload that cannot be parsed as a DataItem is traced and dropped here instead
                // of being thrown back to the client.
                WeakReferenceMessenger.Default.Send(new RensaTixMessage(JsonDataController.LoadDataFromJSON<DataItem>(arg.Message.Data.ToString())));
            }

            catch (Exception ex)
            {
                Trace.WriteLine($"arg.Message.Group = {arg.Message.Group} Message.Data = {arg.Message.Data} {ex.Message}");
            }

        }
        return Task.CompletedTask;
    }

    public async void SendTo(string group, string data)
    {
        var client = _client;
        // Reading _client into a local first means a concurrent Start that resets the field cannot
        // null it between this check and the send.
        if (client == null) return;
        await client.SendToGroupAsync(group, BinaryData.FromString(data), WebPubSubDataType.Text);
    }


}

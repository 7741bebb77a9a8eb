// Stand-in for the app's backend agent web API, endpoint api/obrolix/sendmessageto, and its place on the app's
// Web PubSub hub (the in-process hub of the client stand-in, which the app's RensaTixWebPubSubManager joins):
// the posted ObroLixEvent item goes to the addressed user's own group (named by the user's row key, the group
// the user's app joins), and the answer carries status "OK" ("SendFailed" with no addressee or item).
using System.Collections.Specialized;
using Azure.Messaging.WebPubSub;
using Azure.Messaging.WebPubSub.Clients;
using DravaRen.Data;
using PELTAVIAAgent.PELTAVIAData;

namespace RensaTix.AgentService;

public sealed partial class AgentServer
{
    // The hub the app's RensaTixWebPubSubManager joins (its service address and hub name).
    readonly WebPubSubClient _hub = new(new WebPubSubServiceClient("Endpoint=https://pubsub-service.example;AccessKey=<access-key>;Version=1.0;", "PELTAVIAAgentHub").GetClientAccessUri());

    /// <summary>Joins the hub as the server behind it: it sees what the app's clients send (the robot answers questions).</summary>
    void JoinHub()
    {
        _hub.UpstreamMessageReceived += e =>
        {
            _ = Task.Run(() => AnswerQuestion(e.Message));
            return Task.CompletedTask;
        };
        _hub.StartAsync().Wait();
    }

    async Task<PELTAVIAAgentData> SendMessageTo(NameValueCollection query, DataItem item)
    {
        var to = query["to"];
        var answer = new PELTAVIAAgentData { Command = "SendMessageTo", To = to, Status = "SendFailed" };
        if (string.IsNullOrEmpty(to) || item == null)
            return answer;
        await _hub.SendToGroupAsync(to, BinaryData.FromString(JSONDataController.GetJSONStringFromData(item)), WebPubSubDataType.Text);
        answer.Status = "OK";
        answer.PELTAVIADataGuid = item.Guid;
        answer.PELTAVIADataKind = item.Name;
        return answer;
    }
}

// Stand-in for the app's backend, the robot's answers: as the server behind the app's Web PubSub hub it sees each
// chat event; for a text question to the robot in the assistant's room (the user's own chat, a room of kind
// "RensaTixRobot"; the event's stored chat row: To = "RensaTix", DIR = "UToO", DataKind = "Text") it writes the
// answer row in that room (From = the room's objet, To = the user, DIR = "OToU") and sends the room's group an
// "ObroLixSend" event naming the objet, on which the chat view model reloads the room; rooms between people get no
// answer. There is no language model here: the answer is a plain stand-in computed from the question.
using Azure.Messaging.WebPubSub.Clients;
using DravaRen.Data;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.AgentService;

public sealed partial class AgentServer
{
    // An answer comes a moment after its question, as a model's would (the room's reload for the question runs first).
    static readonly TimeSpan AnswerPause = TimeSpan.FromSeconds(1);

    async Task AnswerQuestion(GroupDataMessage message)
    {
        var question = JsonDataController.LoadDataFromJSON<DataItem>(message.Data.ToString());
        if (question?.Name != "ObroLixEvent" || question.GetString("Command") != "RensaTixSend" || question.GetString("DIR") != "UToO")
            return;
        var storage = ObroLixServiceManager.Instance;
        var row = await storage.GetTableDataItemAsync<ObroLixChatItemDataEntity>(e => e.RowKey == question.Guid);
        var talk = row == null ? null : JsonDataController.LoadDataFromJSON<DataItem>(row.JsonData + row.JsonExtData);
        if (row?.To != "RensaTix" || talk?.GetString("DIR") != "UToO" || talk.GetString("DataKind") != "Text")
            return;
        // Only the assistant's own room (the one the app makes for the user's own chat) is addressed to the robot.
        var room = await storage.GetTableDataItemAsync<ObroLixChatDataEntity>(e => e.RowKey == row.PartitionKey);
        if (room?.ObjetKind != "RensaTixRobot")
            return;
        await Task.Delay(AnswerPause);

        string objet = question.GetString("To"), text = talk.GetString("ChatMessageText") ?? "";
        var answer = new ObroLixChatItemDataEntity(Guid.NewGuid().ToString().ToUpper(), row.PartitionKey)
        {
            FromObjectKind = "ObroLix",
            From = objet,
            ToObjectKind = "PELTAVIAUser",
            To = row.From,
        };
        var reply = DataItemUtility.NewDataItem(answer.RowKey, "TalkData");
        reply.Properties.Set<string>("From", objet);
        reply.Properties.Set<string>("To", row.From);
        reply.Properties.Set<string>("DIR", "OToU");
        reply.Properties.Set<string>("DataKind", "Text");
        reply.Properties.Set<string>("ChatMessageText", $"\"{text}\": {text.Split(' ', StringSplitOptions.RemoveEmptyEntries).Length} words, {text.Length} characters.");
        reply.Properties.Set<string>("TimeStamp", DateTimeOffset.UtcNow.ToString("O"));
        answer.JsonData = JsonDataController.GetJSONStringFromData(reply);
        if (!await storage.SaveObroLixChatItemDataEntityAsync(answer))
            return;

        var sent = DataItemUtility.NewDataItem(answer.RowKey, "ObroLixEvent");
        sent.Properties.Set<string>("Command", "ObroLixSend");
        sent.Properties.Set<string>("DIR", "OToU");
        sent.Properties.Set<string>("From", objet);
        sent.Properties.Set<string>("To", objet);
        await _hub.SendToGroupAsync(message.Group, BinaryData.FromString(JsonDataController.GetJSONStringFromData(sent)), WebPubSubDataType.Text);
    }
}

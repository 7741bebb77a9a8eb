// Stand-in for the app's backend text-message route sms/send (SMSToolKit.SmsEndpoint points here): takes
// { content, to }, answers status "OK" (a success status, as SMSToolKit.SendSMS reads it) and keeps the text: there
// is no phone network here, so the text is printed and kept for the person (or test) to read the code back.
using System.Collections.Concurrent;
using System.Text.Json;
using PELTAVIAAgent.PELTAVIAData;

namespace RensaTix.AgentService;

public sealed partial class AgentServer
{
    static readonly ConcurrentQueue<(string To, string Content)> _texts = new();

    /// <summary>The last text sent to the number, or null.</summary>
    public static string LastText(string to) => _texts.LastOrDefault(t => t.To == to).Content;

    static PELTAVIAAgentData SendSms(string body)
    {
        using var json = JsonDocument.Parse(body);
        string to = json.RootElement.GetProperty("to").GetString(), content = json.RootElement.GetProperty("content").GetString();
        _texts.Enqueue((to, content));
        Console.WriteLine($"[agent] text to {to}: {content}");
        return new PELTAVIAAgentData { Command = "SendSMS", To = to, Status = "OK" };
    }
}

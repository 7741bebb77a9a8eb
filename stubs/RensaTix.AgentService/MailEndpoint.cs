// Stand-in for the app's cloud mailer route "mail" (SendEmailUsingNaverCloudService.MailEndpoint points here): takes the
// MailData JSON { senderAddress, senderName, title, body, recipients [{ address, name, type }] }, answers 200 with the
// count of recipients and keeps the mail: there is no mail network here, so each mail is printed and kept for the
// person (or test) to read the code back.
using System.Collections.Concurrent;
using System.Text.Json;

namespace RensaTix.AgentService;

public sealed partial class AgentServer
{
    static readonly ConcurrentQueue<(string To, string Title, string Body)> _mails = new();

    /// <summary>The body of the last mail sent to the address, or null.</summary>
    public static string LastMail(string to) => _mails.LastOrDefault(m => m.To == to).Body;

    static object SendMail(string body)
    {
        using var json = JsonDocument.Parse(body);
        var mail = json.RootElement;
        string title = mail.GetProperty("title").GetString(), content = mail.GetProperty("body").GetString();
        var to = mail.GetProperty("recipients").EnumerateArray().Select(r => r.GetProperty("address").GetString()).ToList();
        foreach (var address in to)
            _mails.Enqueue((address, title, content));
        Console.WriteLine($"[agent] mail to {string.Join(", ", to)}: {title}\n{content}");
        return new { requestId = Guid.NewGuid().ToString(), count = to.Count };
    }
}

using System.Net.Http.Json;

namespace DravaRen.Helpers;

/// <summary>
/// One mail for the cloud mailer: sender, title, HTML body and recipients.
/// </summary>
public class MailData
{
    public string senderAddress { get; set; }
    public string senderName { get; set; }
    public string title { get; set; }
    public string body { get; set; }
    public List<recipients> recipients { get; set; } = new();
}

/// <summary>
/// A mail recipient; type "R" is a plain recipient, "C" a copy, "B" a blind copy.
/// </summary>
public class recipients
{
    public string address { get; set; }
    public string name { get; set; }
    public string type { get; set; }
}

/// <summary>
/// Sends mails through the cloud mailer's REST endpoint (MailEndpoint, a setting), which takes the
/// MailData as JSON; the access key goes in the headers the mailer expects.
/// </summary>
public static class SendEmailUsingNaverCloudService
{
    static readonly HttpClient _httpClient = new HttpClient();

    public static string MailEndpoint { get; set; } = "https://mail.apigw.ntruss.com/api/v1/mails";

    public static string AccessKey { get; set; } = "YOUR_ACCESS_KEY";

    /// <summary>
    /// True when the mailer accepted the mail; false on any failure.
    /// </summary>
    public static async Task<bool> SendMail(MailData mail)
    {
        try
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, MailEndpoint)
            {
                Content = JsonContent.Create(mail)
            };
            request.Headers.Add("x-ncp-iam-access-key", AccessKey);
            request.Headers.Add("x-ncp-apigw-timestamp", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString());
            using var response = await _httpClient.SendAsync(request);
            return response.IsSuccessStatusCode;
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.WriteLine($"SendMail {mail?.title}: {ex.Message}");
            return false;
        }
    }
}

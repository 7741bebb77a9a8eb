using System.Net.Http.Json;

namespace DravaRen.Helpers;

/// <summary>
/// Sends text messages through the messaging endpoint (SmsEndpoint, a setting), which takes
/// { "content", "to" } as JSON.
/// </summary>
public static class SMSToolKit
{
    static readonly HttpClient _httpClient = new HttpClient();

    public static string SmsEndpoint { get; set; } = RensaTix.Config.BackendServiceEndpoint + "sms/send";

    /// <summary>
    /// True when the message was accepted; false on any failure.
    /// </summary>
    public static async Task<bool> SendSMS(string content, string phoneNumber)
    {
        try
        {
            using var response = await _httpClient.PostAsJsonAsync(SmsEndpoint, new { content, to = phoneNumber });
            return response.IsSuccessStatusCode;
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.WriteLine($"SendSMS {phoneNumber}: {ex.Message}");
            return false;
        }
    }
}

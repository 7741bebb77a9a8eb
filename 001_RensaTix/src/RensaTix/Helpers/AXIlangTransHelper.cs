/*
 * Sends text to a Translator REST endpoint and returns the translations in request order.
 * Configure stores the key, optional region and endpoint in static properties shared by every
 * caller. Until a non-blank key is set, the batch overload throws InvalidOperationException. The
 * single-string overload wraps its input in a one-element list and calls the batch overload. The
 * batch overload trims and filters the inputs, posts them as a JSON array and maps each response
 * entry to its first translation's text.
 */
using System.Text;
using System.Net.Http;
using Newtonsoft.Json;
using System.Linq;

namespace RensaTix.Helpers
{
    public static class AXIlangTransHelper
    {
        /// <summary>
        /// One client is shared by all requests. The key and region go on each request message
        /// rather than on the client, so Configure can change them between calls.
        /// </summary>
        private static readonly HttpClient _httpClient = new();

        public static string SubscriptionKey { get; private set; }
        public static string Location { get; private set; }

        public static string Endpoint { get; private set; } = "https://api.cognitive.microsofttranslator.com";

        /// <summary>
        /// Endpoint starts with a default and Configure never leaves it blank, so this is false
        /// only until a non-blank key has been configured.
        /// </summary>
        public static bool IsConfigured => !string.IsNullOrWhiteSpace(Endpoint) && !string.IsNullOrWhiteSpace(SubscriptionKey);

        public static void Configure(string subscriptionKey, string location, string endpoint = "https://api.cognitive.microsofttranslator.com")
        {
            SubscriptionKey = subscriptionKey;
            Location = location;
            Endpoint = string.IsNullOrWhiteSpace(endpoint) ? "https://api.cognitive.microsofttranslator.com" : endpoint.TrimEnd('/');
        }

        public static async Task<string> TranslateAsync(string input, string to, string from = null, CancellationToken cancellationToken = default)
        {
            // Blank input returns an empty string before the batch overload runs, so it needs
            // neither configuration nor a network call.
            if (string.IsNullOrWhiteSpace(input)) return string.Empty;
            var results = await TranslateAsync(new[] { input }, to, from, cancellationToken);
            return results.FirstOrDefault() ?? string.Empty;
        }

        public static async Task<IReadOnlyList<string>> TranslateAsync(IEnumerable<string> inputs, string to, string from = null, CancellationToken cancellationToken = default)
        {
            EnsureConfigured();

            if (string.IsNullOrWhiteSpace(to)) throw new ArgumentException("Target language is required.", nameof(to));

            // Null and blank entries are dropped, so results line up with the surviving texts
            // only. For ["a", " ", "b"], two texts are sent and the results match "a" and "b", not
            // three positions.
            var sanitized = inputs?.Where(s => !string.IsNullOrWhiteSpace(s)).Select(s => s.Trim()).ToList() ?? new List<string>();
            // Null or all-blank input returns an empty list without a network call.
            if (sanitized.Count == 0) return Array.Empty<string>();

            var queryBuilder = new StringBuilder($"/translate?api-version=3.0&to={Uri.EscapeDataString(to)}");
            if (!string.IsNullOrWhiteSpace(from))
            {
                queryBuilder.Append($"&from={Uri.EscapeDataString(from)}");
            }

            // Each text becomes an object with a Text property, so the body looks like
            // [{"Text":"..."}].
            var body = JsonConvert.SerializeObject(sanitized.Select(text => new TranslationRequestItem { Text = text }).ToArray());

            using var request = new HttpRequestMessage(HttpMethod.Post, new Uri($"{Endpoint}{queryBuilder}"));
            request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            request.Headers.Add("Ocp-Apim-Subscription-Key", SubscriptionKey);
            if (!string.IsNullOrWhiteSpace(Location))
            {
                request.Headers.Add("Ocp-Apim-Subscription-Region", Location);
            }
            // A fresh GUID on each request lets every call be traced separately.
            request.Headers.Add("X-ClientTraceId", Guid.NewGuid().ToString());

            using var response = await _httpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
            // The body is read before the status check so that a failure message can include it.
            var payload = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

            if (!response.IsSuccessStatusCode)
            {
                throw new HttpRequestException($"Azure Translator request failed. StatusCode={(int)response.StatusCode}, Response={payload}");
            }

            var results = JsonConvert.DeserializeObject<List<TranslationResponseItem>>(payload);
            if (results == null || results.Count == 0)
            {
                return Array.Empty<string>();
            }

            // An entry with no translations maps to an empty string, keeping one result per
            // returned entry.
            return results.Select(item => item.Translations?.FirstOrDefault()?.Text ?? string.Empty).ToList();
        }

        private static void EnsureConfigured()
        {
            if (IsConfigured) return;

            throw new InvalidOperationException("AXIlangTransHelper is not configured. Call Configure(subscriptionKey, location, endpoint) before using the translator.");
        }

        private sealed class TranslationRequestItem
        {
            public string Text { get; set; }
        }

        private sealed class TranslationResponseItem
        {
            [JsonProperty("translations")]
            public List<TranslationTextItem> Translations { get; set; }
        }

        private sealed class TranslationTextItem
        {
            [JsonProperty("text")]
            public string Text { get; set; }
            [JsonProperty("to")]
            public string To { get; set; }
        }
    }
}

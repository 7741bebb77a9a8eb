using System.Net.Http.Json;
using System.Text.Json.Serialization;
using RensaTix.Models;

namespace RensaTix.Services;

/// <summary>
/// Looks up Korean addresses by keyword on the address search endpoint, which answers with
/// { "addresses": [ { "roadAddress", "jibunAddress", "zoneNo" } ] }. The endpoint is a setting
/// (Endpoint, by default under Config.BackendServiceEndpoint); the query goes in the "query" parameter.
/// </summary>
public class KoreaAddressService
{
    private readonly HttpClient _httpClient;

    public KoreaAddressService(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public string Endpoint { get; set; } = Config.BackendServiceEndpoint + "address/search";

    public async Task<List<KoreaAddressResult>> SearchAsync(string query)
    {
        var url = $"{Endpoint}?query={Uri.EscapeDataString(query)}";
        var response = await _httpClient.GetFromJsonAsync<AddressSearchResponse>(url);
        return response?.Addresses ?? new List<KoreaAddressResult>();
    }

    private sealed class AddressSearchResponse
    {
        [JsonPropertyName("addresses")]
        public List<KoreaAddressResult> Addresses { get; set; }
    }
}

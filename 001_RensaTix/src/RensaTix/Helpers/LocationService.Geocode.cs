using System.Globalization;
using System.Net.Http.Json;

namespace RensaTix.Helpers;

/// <summary>
/// Address lookups on a geocoding service that answers in the common
/// { "status", "results": [ { "formatted_address", "geometry": { "location": { "lat", "lng" } }, "types" } ] }
/// shape. The endpoint and key are settings (GeocodeEndpoint, GeocodeApiKey).
/// </summary>
public static partial class LocationService
{
    static readonly HttpClient _geocodeClient = new HttpClient();

    public static string GeocodeEndpoint { get; set; } = "https://maps.googleapis.com/maps/api/geocode/json";

    public static string GeocodeApiKey { get; set; } = Config.ApiKey;

    /// <summary>
    /// The places an address names; null when the service cannot be reached.
    /// </summary>
    public static Task<Geocode> GetGeocode(string address, string language = null)
        => QueryGeocodeAsync($"address={Uri.EscapeDataString(address ?? string.Empty)}", language);

    /// <summary>
    /// The addresses at a position; null when the service cannot be reached.
    /// </summary>
    public static Task<Geocode> GetGeocode(double latitude, double longitude, string language = null)
        => QueryGeocodeAsync(string.Create(CultureInfo.InvariantCulture, $"latlng={latitude},{longitude}"), language);

    static async Task<Geocode> QueryGeocodeAsync(string query, string language)
    {
        try
        {
            var url = $"{GeocodeEndpoint}?{query}&key={Uri.EscapeDataString(GeocodeApiKey ?? string.Empty)}";
            if (!string.IsNullOrEmpty(language)) url += $"&language={Uri.EscapeDataString(language)}";
            return await _geocodeClient.GetFromJsonAsync<Geocode>(url);
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.WriteLine($"GetGeocode {query}: {ex.Message}");
            return null;
        }
    }
}

public class Geocode
{
    public string status { get; set; }
    public List<GeocodeResults> results { get; set; } = new();
}

public class GeocodeResults
{
    public string formatted_address { get; set; }
    public GeocodeGeometry geometry { get; set; }
    public List<string> types { get; set; } = new();
}

public class GeocodeGeometry
{
    public GeocodeLocation location { get; set; }
}

public class GeocodeLocation
{
    public double lat { get; set; }
    public double lng { get; set; }
}

using System.Globalization;

namespace RensaTix.Helpers;

/// <summary>
/// Map pictures from a static-map service answering center/zoom/size/markers/language queries with
/// an image. The endpoint is a setting (StaticMapEndpoint); the key is the geocoding one.
/// </summary>
public static partial class LocationService
{
    public static string StaticMapEndpoint { get; set; } = "https://maps.googleapis.com/maps/api/staticmap";

    /// <summary>
    /// Writes a map centred on the position, with one marker there, to filePath; false when the
    /// service cannot be reached or refuses (the file is then not written).
    /// </summary>
    public static async Task<bool> GetMapImage(string filePath, double latitude, double longitude, double zoom, string size, string markerColor, string language)
    {
        var position = string.Create(CultureInfo.InvariantCulture, $"{latitude},{longitude}");
        var url = string.Create(CultureInfo.InvariantCulture,
            $"{StaticMapEndpoint}?center={position}&zoom={zoom:0}&size={Uri.EscapeDataString(size ?? "400x400")}&markers={Uri.EscapeDataString($"color:{markerColor}|{position}")}&language={Uri.EscapeDataString(language ?? string.Empty)}&key={Uri.EscapeDataString(GeocodeApiKey ?? string.Empty)}");
        try
        {
            using var response = await _geocodeClient.GetAsync(url);
            if (!response.IsSuccessStatusCode)
                return false;
            var bytes = await response.Content.ReadAsByteArrayAsync();
            await File.WriteAllBytesAsync(filePath, bytes);
            return true;
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.WriteLine($"GetMapImage {position}: {ex.Message}");
            return false;
        }
    }
}

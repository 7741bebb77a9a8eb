/*
 * Maps a JSON address lookup result and formats it as a single display line.
 */
using System.Text.Json.Serialization;

namespace RensaTix.Models;

public class KoreaAddressResult
{
    [JsonPropertyName("roadAddress")]
    public string RoadAddress { get; set; }

    [JsonPropertyName("jibunAddress")]
    public string JibunAddress { get; set; }

    [JsonPropertyName("zoneNo")]
    public string ZoneNo { get; set; }

    public override string ToString()
    {
        // The road address is preferred, and the jibun address is used only when the road address
        // is blank. A non-blank ZoneNo is appended, so road "A" with zone "123" gives "A (123)".
        return string.IsNullOrWhiteSpace(RoadAddress)
            ? $"{JibunAddress}{(string.IsNullOrWhiteSpace(ZoneNo) ? "" : $" ({ZoneNo})")}"
            : $"{RoadAddress}{(string.IsNullOrWhiteSpace(ZoneNo) ? "" : $" ({ZoneNo})")}";
    }
}

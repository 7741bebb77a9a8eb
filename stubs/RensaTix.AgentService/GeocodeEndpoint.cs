// Stand-in for the outside geocoding service (LocationService.GeocodeEndpoint points here, route geocode): answers
// in the shape LocationService reads ({ status, results: [ { formatted_address, geometry.location, types } ] }).
// There is no map data, so the answer is computed from the request: by coordinates (latlng=lat,lng), one
// "street_address" result whose address names the coordinates ("위도 37.5665, 경도 126.978"); by address (address=),
// the coordinates an address written "lat,lng" names, else a point in Korea derived from the text's hash. An empty address
// answers "ZERO_RESULTS".
using System.Collections.Specialized;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using RensaTix.Helpers;

namespace RensaTix.AgentService;

public sealed partial class AgentServer
{
    static Geocode Geocode(NameValueCollection query)
    {
        double lat, lng;
        if (query["latlng"] is { } latlng)
            (lat, lng) = (Number(latlng.Split(',')[0]), Number(latlng.Split(',')[1]));
        else if (string.IsNullOrWhiteSpace(query["address"]))
            return new Geocode { status = "ZERO_RESULTS" };
        else if (Regex.Match(query["address"], @"^\s*(-?\d+(?:\.\d+)?)\s*,\s*(-?\d+(?:\.\d+)?)\s*$") is { Success: true } named)
            (lat, lng) = (Number(named.Groups[1].Value), Number(named.Groups[2].Value));
        else
        {
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(query["address"]));
            (lat, lng) = (Math.Round(33.5 + BitConverter.ToUInt32(hash, 0) / (double)uint.MaxValue * 4.5, 6),
                Math.Round(126.0 + BitConverter.ToUInt32(hash, 4) / (double)uint.MaxValue * 3.5, 6));
        }
        var address = string.Create(CultureInfo.InvariantCulture, $"위도 {lat}, 경도 {lng}");
        return new Geocode
        {
            status = "OK",
            results = [new GeocodeResults { formatted_address = address, geometry = new GeocodeGeometry { location = new GeocodeLocation { lat = lat, lng = lng } }, types = ["street_address"] }],
        };
    }

    static double Number(string text) => double.Parse(text, CultureInfo.InvariantCulture);
}

using System;
using Microsoft.Maui.Devices.Sensors;

namespace RensaTix.Helpers;

/// <summary>
/// Points at a distance from a location, for the small boxes drawn around a place.
/// </summary>
public static class GeoDestination
{
    const double EarthRadiusMeters = 6378137.0;

    /// <summary>
    /// The location moved northMeters to the north and eastMeters to the east (negative values go
    /// south and west). Good for short distances; the earth is taken as a sphere.
    /// </summary>
    public static Location OffsetByMeters(Location location, double northMeters, double eastMeters)
    {
        double dLat = northMeters / EarthRadiusMeters;
        double dLng = eastMeters / (EarthRadiusMeters * Math.Cos(location.Latitude * Math.PI / 180.0));

        return new Location(location.Latitude + dLat * 180.0 / Math.PI, location.Longitude + dLng * 180.0 / Math.PI);
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Devices.Sensors;

namespace RensaTix.Helpers;

/// <summary>
/// The device's position and the plane geometry of the app's map areas (polygons of
/// latitude/longitude points).
/// </summary>
public static partial class LocationService
{
    /// <summary>
    /// The device's position: the last known one when the platform has it, otherwise a new fix.
    /// Null when no position can be had (no permission, no service, time out).
    /// </summary>
    public static async Task<Location> GetCurrentLocationAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            var location = await Geolocation.Default.GetLastKnownLocationAsync();
            if (location != null)
            {
                return location;
            }
            var request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));
            return await Geolocation.Default.GetLocationAsync(request, cancellationToken);
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"GetCurrentLocationAsync: {ex.Message}");
            return null;
        }
    }

    /// <summary>
    /// The great-circle distance in meters, or null when a point is missing.
    /// </summary>
    public static double? GetDistanceMeters(Location from, Location to)
    {
        if (from == null || to == null) return null;
        return Location.CalculateDistance(from, to, DistanceUnits.Kilometers) * 1000.0;
    }

    /// <summary>
    /// The area centroid of the polygon (longitude as x, latitude as y). Null for fewer than three
    /// points or a polygon without area; callers then take the bounding-box center.
    /// </summary>
    public static Location GetCentroid(IList<Location> points)
    {
        if (points == null || points.Count < 3) return null;

        double area = 0, cx = 0, cy = 0;
        for (int i = 0; i < points.Count; i++)
        {
            var p = points[i];
            var q = points[(i + 1) % points.Count];
            double cross = p.Longitude * q.Latitude - q.Longitude * p.Latitude;
            area += cross;
            cx += (p.Longitude + q.Longitude) * cross;
            cy += (p.Latitude + q.Latitude) * cross;
        }
        area /= 2.0;
        if (Math.Abs(area) < 1e-12) return null;

        return new Location(cy / (6.0 * area), cx / (6.0 * area));
    }

    /// <summary>
    /// The center of the points' bounding box; null when there are no points.
    /// </summary>
    public static Location GetBoundingCenter(IList<Location> points)
    {
        if (points == null || points.Count == 0) return null;
        return new Location((points.Min(p => p.Latitude) + points.Max(p => p.Latitude)) / 2.0,
                            (points.Min(p => p.Longitude) + points.Max(p => p.Longitude)) / 2.0);
    }

    /// <summary>
    /// Whether the point lies inside the polygon (ray casting). With includeBoundary a point on an
    /// edge or vertex counts as inside.
    /// </summary>
    public static bool IsPointInPolygon(Location point, IList<Location> polygon, bool includeBoundary = true)
    {
        if (point == null || polygon == null || polygon.Count < 3) return false;

        double x = point.Longitude, y = point.Latitude;
        bool inside = false;
        for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
        {
            double xi = polygon[i].Longitude, yi = polygon[i].Latitude;
            double xj = polygon[j].Longitude, yj = polygon[j].Latitude;

            // On the edge from j to i?
            double cross = (x - xj) * (yi - yj) - (y - yj) * (xi - xj);
            if (Math.Abs(cross) < 1e-12 &&
                x >= Math.Min(xi, xj) - 1e-12 && x <= Math.Max(xi, xj) + 1e-12 &&
                y >= Math.Min(yi, yj) - 1e-12 && y <= Math.Max(yi, yj) + 1e-12)
            {
                return includeBoundary;
            }

            if ((yi > y) != (yj > y) && x < (xj - xi) * (y - yi) / (yj - yi) + xi)
            {
                inside = !inside;
            }
        }
        return inside;
    }
}

using Microsoft.Maui.Hosting;

namespace Plugin.LocalNotification.Geofence;

/// <summary>
/// Geofence extension methods.
/// </summary>
public static class GeofenceExtensions
{
    /// <summary>
    /// Setup Local Notification Geofence into MauiAppBuilder.
    /// </summary>
    /// <param name="builder"><see cref="MauiAppBuilder"/>.</param>
    /// <returns>The same <see cref="MauiAppBuilder"/>.</returns>
    public static MauiAppBuilder UseLocalNotificationGeofence(this MauiAppBuilder builder)
    {
        // Returns the same builder instance unchanged so further configuration calls can be
        // chained; nothing is registered here.
        return builder;
    }
}

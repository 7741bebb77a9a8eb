/*
 * Checks by reference that UseLocalNotificationGeofence on a new MauiAppBuilder returns the
 * builder it was called on.
 */
using Plugin.LocalNotification.Geofence;

// Part 006: UseLocalNotificationGeofence on a new MauiAppBuilder.
static class GeofenceExample
{
    public static void Run()
    {
        var builder = MauiApp.CreateBuilder();
        var returned = builder.UseLocalNotificationGeofence();
        Console.WriteLine("UseLocalNotificationGeofence returned the same builder: " + ReferenceEquals(builder, returned));
    }
}

/*
 * Checks that the geofence registration extension returns the same MAUI app builder it was called
 * on.
 */
using Plugin.LocalNotification.Geofence;
using Xunit;

namespace RensaTix.Tests;

public class GeofenceTests
{
    [Fact]
    public void UseLocalNotificationGeofence_HandsBackTheSameBuilder()
    {
        var builder = MauiApp.CreateBuilder();
        Assert.Same(builder, builder.UseLocalNotificationGeofence());
    }
}

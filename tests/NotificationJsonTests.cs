/*
 * Round-trips NotificationRequest through the source-generated NotificationJsonContext, passing
 * its type info to JsonSerializer so the generated metadata is used. The tests check that nested
 * schedule, Android, iOS and geofence options come back equal and that property names are written
 * in camel case. They also check that null members are left out, that quoted numbers are read only
 * on the properties that allow them, and that NaN and infinities survive in the iOS options.
 */
using System.Text.Json;
using Plugin.LocalNotification.Core.Models;
using Plugin.LocalNotification.Core.Models.AndroidOption;
using Plugin.LocalNotification.Json;
using Xunit;

namespace RensaTix.Tests;

public class NotificationJsonTests
{
    [Fact]
    public void NotificationRequest_RoundTripsThroughTheContext()
    {
        // The nested initializers without new set members on the objects the request already
        // holds, so NotificationRequest must create Schedule, Android, iOS and Geofence itself or
        // this line throws.
        var request = new NotificationRequest
        {
            NotificationId = 7,
            Title = "Ticket",
            Description = "Doors open at 19:00",
            Schedule = { NotifyTime = new DateTime(2030, 5, 1, 18, 30, 0), RepeatType = NotificationRepeat.Daily },
            Android = { LedColor = 255, VibrationPattern = new long[] { 0, 100, 50 }, ProgressBar = new AndroidProgressBar { Max = 100, Progress = 40 } },
            iOS = { RelevanceScore = 0.5 },
            Geofence = { Center = { Latitude = 37.5, Longitude = 127.0 }, RadiusInMeters = 50 },
        };

        string json = JsonSerializer.Serialize(request, NotificationJsonContext.Default.NotificationRequest);
        var back = JsonSerializer.Deserialize(json, NotificationJsonContext.Default.NotificationRequest);

        Assert.Contains("\"notificationId\":7", json);
        Assert.Equal("Ticket", back.Title);
        Assert.Equal(request.Schedule.NotifyTime, back.Schedule.NotifyTime);
        Assert.Equal(NotificationRepeat.Daily, back.Schedule.RepeatType);
        Assert.Equal(255, back.Android.LedColor);
        Assert.Equal(new long[] { 0, 100, 50 }, back.Android.VibrationPattern);
        Assert.Equal(40, back.Android.ProgressBar.Progress);
        Assert.Equal(0.5, back.iOS.RelevanceScore);
        Assert.Equal(127.0, back.Geofence.Center.Longitude);
    }

    [Fact]
    public void EmptyNullableMembers_AreLeftOutAndReadBackAsNull()
    {
        var request = new NotificationRequest { Android = { LedColor = null, TimeoutAfter = null } };

        string json = JsonSerializer.Serialize(request, NotificationJsonContext.Default.NotificationRequest);
        var back = JsonSerializer.Deserialize(json, NotificationJsonContext.Default.NotificationRequest);

        // A null member is omitted rather than written as null, and reading the property back
        // still yields null.
        Assert.DoesNotContain("ledColor", json);
        Assert.Null(back.Android.LedColor);
        Assert.Null(back.Android.TimeoutAfter);
    }

    [Fact]
    public void QuotedNumbers_AreReadOnlyWhereThePropertyAllowsThem()
    {
        var options = JsonSerializer.Deserialize("{\"iOS\":{\"relevanceScore\":\"0.25\"}}", NotificationJsonContext.Default.NotificationRequest);
        Assert.Equal(0.25, options.iOS.RelevanceScore);

        // The same string form on notificationId throws, so quoted numbers are allowed per
        // property, not for the whole context.
        Assert.Throws<JsonException>(() =>
            JsonSerializer.Deserialize("{\"notificationId\":\"7\"}", NotificationJsonContext.Default.NotificationRequest));
    }

    [Fact]
    public void NamedFloatingPointValues_RoundTripInTheIosOptions()
    {
        var request = new NotificationRequest { iOS = { RelevanceScore = double.NaN, CriticalSoundVolume = float.NegativeInfinity } };

        string json = JsonSerializer.Serialize(request, NotificationJsonContext.Default.NotificationRequest);
        var back = JsonSerializer.Deserialize(json, NotificationJsonContext.Default.NotificationRequest);

        // JSON has no literal for NaN, so it is written as the string "NaN".
        Assert.Contains("\"relevanceScore\":\"NaN\"", json);
        // NaN never equals itself under ==, hence the IsNaN check.
        Assert.True(double.IsNaN(back.iOS.RelevanceScore));
        Assert.Equal(float.NegativeInfinity, back.iOS.CriticalSoundVolume);
    }
}

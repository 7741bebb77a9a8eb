/*
 * Round-trips a NotificationRequest through System.Text.Json using NotificationJsonContext
 * metadata and prints the fields read back, so any field lost on the way shows its default.
 */
using System.Text.Json;
using Plugin.LocalNotification.Core.Models;
using Plugin.LocalNotification.Json;

// Part 003: a NotificationRequest written with NotificationJsonContext and read back.
static class NotificationJsonExample
{
    public static void Run()
    {
        // The Schedule and Android initializers set members on the existing nested objects rather
        // than replacing them. Those objects must exist after construction, or this line throws.
        var request = new NotificationRequest
        {
            NotificationId = 42,
            Title = "Show starts soon",
            Description = "Hall B, row 4, seat 12",
            Schedule = { NotifyTime = new DateTime(2030, 5, 1, 18, 30, 0) },
            Android = { ChannelId = "rensatix_local_channel", LedColor = 0x00FF00 },
        };
        // Passing the context's type info makes System.Text.Json use the generated metadata
        // instead of reflection.
        string json = JsonSerializer.Serialize(request, NotificationJsonContext.Default.NotificationRequest);
        Console.WriteLine("JSON:      " + json);
        var back = JsonSerializer.Deserialize(json, NotificationJsonContext.Default.NotificationRequest);
        Console.WriteLine($"Read back: #{back.NotificationId} \"{back.Title}\" - {back.Description}, at {back.Schedule.NotifyTime:yyyy-MM-dd HH:mm}, channel {back.Android.ChannelId}, led {back.Android.LedColor}");
    }
}

// Stand-in for Plugin.LocalNotification's notification request models (the types part 003 serializes).
namespace Plugin.LocalNotification.Core.Models;

public partial class NotificationRequest
{
    public int NotificationId { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Subtitle { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string Group { get; set; } = string.Empty;
    public int BadgeNumber { get; set; }
    public string ReturningData { get; set; } = string.Empty;
    public string Sound { get; set; } = string.Empty;
    public bool Silent { get; set; }
    public NotificationCategoryType CategoryType { get; set; } = NotificationCategoryType.None;
    public NotificationImage Image { get; set; } = new();
    public NotificationRequestSchedule Schedule { get; set; } = new();
    public NotificationRequestGeofence Geofence { get; set; } = new();
    public AndroidOption.AndroidOptions Android { get; set; } = new();
    public AppleOption.AppleOptions iOS { get; set; } = new();
}

public partial class NotificationImage
{
    public byte[] Binary { get; set; }
    public string FilePath { get; set; }
    public bool HasValue => Binary is { Length: > 0 } || !string.IsNullOrWhiteSpace(FilePath) || !string.IsNullOrWhiteSpace(ResourceName);
    public string ResourceName { get; set; }
}

public partial class NotificationRequestSchedule
{
    public DateTime? NotifyTime { get; set; }
    public DateTime? NotifyAutoCancelTime { get; set; }
    public NotificationRepeat RepeatType { get; set; } = NotificationRepeat.No;
    public TimeSpan? NotifyRepeatInterval { get; set; }
    public AndroidOption.AndroidScheduleOptions Android { get; set; } = new();
}

public partial class NotificationRequestGeofence
{
    public Position Center { get; set; } = new();
    public double RadiusInMeters { get; set; }
    public AppleOption.AppleGeofenceOptions iOS { get; set; } = new();
    public bool IsGeofence => RadiusInMeters > 0;

    public partial class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

public enum NotificationRepeat
{
    No,
    Daily,
    Weekly,
    TimeInterval
}

public enum NotificationCategoryType
{
    None,
    Alarm,
    Call,
    Email,
    Error,
    Event,
    Message,
    Progress,
    Promo,
    Recommendation,
    Reminder,
    Service,
    Social,
    Status,
    Transport
}

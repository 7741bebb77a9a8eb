// Stand-in for Plugin.LocalNotification's Android option models (notification options, channel request, enums).
namespace Plugin.LocalNotification.Core.Models.AndroidOption;

public partial class AndroidOptions
{
    public bool AutoCancel { get; set; } = true;
    public string ChannelId { get; set; } = "Plugin.LocalNotification.GENERAL";
    public AndroidColor Color { get; set; } = new();
    public AndroidIcon IconLargeName { get; set; } = new();
    public AndroidIcon IconSmallName { get; set; } = new();
    public bool IsGroupSummary { get; set; }
    public AndroidLaunch LaunchApp { get; set; }
    public bool LaunchAppWhenTapped { get; set; } = true;
    public int? LedColor { get; set; }
    public bool Ongoing { get; set; }
    public AndroidPendingIntentFlags PendingIntentFlags { get; set; } = AndroidPendingIntentFlags.UpdateCurrent;
    public AndroidPriority Priority { get; set; } = AndroidPriority.Default;
    public AndroidProgressBar ProgressBar { get; set; }
    public TimeSpan? TimeoutAfter { get; set; }
    public long[] VibrationPattern { get; set; }
    public AndroidVisibilityType VisibilityType { get; set; } = AndroidVisibilityType.Private;
    public DateTimeOffset? When { get; set; }
    public AndroidStyleBase Style { get; set; }
    public bool UsesChronometer { get; set; }
    public bool ChronometerCountDown { get; set; }
    public bool Colorized { get; set; }
    public string Tag { get; set; }
    public AndroidAudioAttributeUsage AudioAttributeUsage { get; set; } = AndroidAudioAttributeUsage.Notification;
    public int? LedOnMs { get; set; }
    public int? LedOffMs { get; set; }
    public string Ticker { get; set; }
    public bool OnlyAlertOnce { get; set; }
    public string SubText { get; set; }
    public string ShortcutId { get; set; }
}

public partial class AndroidColor
{
    public AndroidColor() { }
    public AndroidColor(int argb) => Argb = argb;
    public AndroidColor(string resourceName) => ResourceName = resourceName;
    public int? Argb { get; set; }
    public string ResourceName { get; set; }
}

public partial class AndroidIcon
{
    public AndroidIcon() : this(string.Empty) { }
    public AndroidIcon(string resourceName, string type = "drawable")
    {
        ResourceName = resourceName;
        Type = type;
    }
    public string ResourceName { get; set; }
    public string Type { get; set; }
}

public partial class AndroidLaunch
{
    public bool InHighPriority { get; set; }
}

public partial class AndroidProgressBar
{
    public bool IsIndeterminate { get; set; }
    public int Max { get; set; }
    public int Progress { get; set; }
}

public abstract partial class AndroidStyleBase
{
    public string ContentTitle { get; set; }
    public string SummaryText { get; set; }
}

public partial class AndroidScheduleOptions
{
    public AndroidAlarmType AlarmType { get; set; } = AndroidAlarmType.RtcWakeup;
    public AndroidScheduleMode ScheduleMode { get; set; } = AndroidScheduleMode.Default;
    public TimeSpan AllowedDelay { get; set; } = TimeSpan.FromMinutes(1);
}

public partial class AndroidNotificationChannelRequest
{
    public string Id { get; set; } = "Plugin.LocalNotification.GENERAL";
    public string Name { get; set; } = "General";
    public string Description { get; set; } = string.Empty;
    public string Group { get; set; } = string.Empty;
    public AndroidImportance Importance { get; set; } = AndroidImportance.Default;
    public bool ShowBadge { get; set; } = true;
    public bool EnableVibration { get; set; } = true;
    public bool EnableLights { get; set; } = true;
    public string Sound { get; set; } = string.Empty;
}

[Flags]
public enum AndroidPendingIntentFlags
{
    None = 0,
    OneShot = 1073741824,
    NoCreate = 536870912,
    CancelCurrent = 268435456,
    UpdateCurrent = 134217728,
    Immutable = 67108864,
    Mutable = 33554432
}

public enum AndroidPriority
{
    Min = -2,
    Low = -1,
    Default = 0,
    High = 1,
    Max = 2
}

public enum AndroidImportance
{
    Unspecified = -1000,
    None = 0,
    Min = 1,
    Low = 2,
    Default = 3,
    High = 4,
    Max = 5
}

public enum AndroidVisibilityType
{
    Secret = -1,
    Private = 0,
    Public = 1
}

public enum AndroidAlarmType
{
    ElapsedRealtime = 3,
    ElapsedRealtimeWakeup = 2,
    Rtc = 1,
    RtcWakeup = 0
}

public enum AndroidScheduleMode
{
    Default,
    InexactAllowWhileIdle,
    ExactAllowWhileIdle,
    AlarmClock
}

public enum AndroidAudioAttributeUsage
{
    Unknown = 0,
    Media = 1,
    VoiceCommunication = 2,
    Alarm = 4,
    Notification = 5,
    NotificationRingtone = 6,
    NotificationEvent = 10
}

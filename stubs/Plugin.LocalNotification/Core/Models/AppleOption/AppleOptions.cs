// Stand-in for Plugin.LocalNotification's Apple option models.
namespace Plugin.LocalNotification.Core.Models.AppleOption;

public partial class AppleOptions
{
    public bool HideForegroundAlert { get; set; }
    public bool PlayForegroundSound { get; set; }
    public bool PresentAsBanner { get; set; } = true;
    public bool ShowInNotificationCenter { get; set; } = true;
    public bool ApplyBadgeValue { get; set; } = true;
    public ApplePriority Priority { get; set; } = ApplePriority.Active;
    public double RelevanceScore { get; set; }
    public string SummaryArgument { get; set; } = string.Empty;
    public int SummaryArgumentCount { get; set; }
    public float? CriticalSoundVolume { get; set; }
    public bool? HideThumbnail { get; set; }
    public AppleAttachmentThumbnailClippingRect ThumbnailClippingRect { get; set; }
}

public partial class AppleAttachmentThumbnailClippingRect
{
    public double X { get; set; }
    public double Y { get; set; }
    public double Width { get; set; }
    public double Height { get; set; }
}

public partial class AppleGeofenceOptions
{
    public bool Repeats { get; set; }
}

public enum ApplePriority
{
    Passive,
    Active,
    TimeSensitive,
    Critical
}

// Stand-in for CommunityToolkit.Maui.Core's enums the app uses (status bar style, toast duration, media element state).
namespace CommunityToolkit.Maui.Core;

public enum StatusBarStyle
{
    Default,
    LightContent,
    DarkContent
}

public enum ToastDuration
{
    Short,
    Long
}

public enum MediaElementState
{
    None,
    Opening,
    Buffering,
    Playing,
    Paused,
    Stopped,
    Failed
}

// Stand-in for CommunityToolkit.Maui.Core's MediaElement event arguments.
namespace CommunityToolkit.Maui.Core;

public partial class MediaStateChangedEventArgs(MediaElementState previousState, MediaElementState newState) : EventArgs
{
    public MediaElementState PreviousState { get; } = previousState;
    public MediaElementState NewState { get; } = newState;
}

public partial class MediaPositionChangedEventArgs(TimeSpan position) : EventArgs
{
    public TimeSpan Position { get; } = position;
}

public partial class MediaFailedEventArgs(string errorMessage) : EventArgs
{
    public string ErrorMessage { get; } = errorMessage;
}

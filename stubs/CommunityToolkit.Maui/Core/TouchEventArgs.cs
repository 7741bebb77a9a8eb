// Stand-in for CommunityToolkit.Maui.Core's TouchBehavior event arguments and states.
namespace CommunityToolkit.Maui.Core;

public enum TouchState
{
    Default,
    Pressed
}

public enum TouchStatus
{
    Unknown,
    Started,
    Completed,
    Canceled
}

public partial class TouchGestureCompletedEventArgs(object touchCommandParameter) : EventArgs
{
    public object TouchCommandParameter { get; } = touchCommandParameter;
}

public partial class LongPressCompletedEventArgs(object longPressCommandParameter) : EventArgs
{
    public object LongPressCommandParameter { get; } = longPressCommandParameter;
}

public partial class TouchStateChangedEventArgs(TouchState state) : EventArgs
{
    public TouchState State { get; } = state;
}

public partial class TouchStatusChangedEventArgs(TouchStatus status) : EventArgs
{
    public TouchStatus Status { get; } = status;
}

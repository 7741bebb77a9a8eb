// Stand-in for the control vendor's pointer, gesture and key event data, written from their callers in this repo.
namespace Syncfusion.Maui.Core.Internals
{
    public enum PointerActions
    {
        Pressed,
        Moved,
        Released,
        Cancelled,
        Entered,
        Exited,
        PointerMoved,
    }

    public enum PointerDeviceType
    {
        Touch,
        Mouse,
        Stylus,
        Pen,
        Finger,
    }

    public enum KeyboardKey
    {
        None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Num0, Num1, Num2, Num3, Num4, Num5, Num6, Num7, Num8, Num9,
        Enter,
        Return,
        Escape,
        Tab,
        Space,
        Back,
        Delete,
        Left,
        Up,
        Right,
        Down,
        Home,
        End,
        PageUp,
        PageDown,
        Shift,
        Ctrl,
        Alt,
        Command,
        CapsLock,
        Plus,
        Minus,
    }

    /// <summary>Data of a raw pointer event.</summary>
    public partial class PointerEventArgs : EventArgs
    {
        public PointerEventArgs(long pointerId, PointerActions action, Point touchPoint)
            : this(pointerId, action, PointerDeviceType.Touch, touchPoint)
        {
        }

        public PointerEventArgs(long pointerId, PointerActions action, PointerDeviceType deviceType, Point touchPoint)
        {
            this.PointerId = pointerId;
            this.Action = action;
            this.PointerDeviceType = deviceType;
            this.TouchPoint = touchPoint;
        }

        public long PointerId { get; }

        public PointerActions Action { get; }

        public PointerDeviceType PointerDeviceType { get; }

        public Point TouchPoint { get; }

        public bool IsLeftButtonPressed { get; internal set; }

        public bool IsRightButtonPressed { get; internal set; }

        public bool Handled { get; set; }
    }

    /// <summary>Data of a tap or double tap.</summary>
    public partial class TapEventArgs : EventArgs
    {
        public TapEventArgs(Point tapPoint, int tapCount)
            : this(tapPoint, tapCount, PointerDeviceType.Touch)
        {
        }

        public TapEventArgs(Point tapPoint, int tapCount, PointerDeviceType deviceType)
        {
            this.TapPoint = tapPoint;
            this.TapCount = tapCount;
            this.PointerDeviceType = deviceType;
        }

        public Point TapPoint { get; }

        public int TapCount { get; }

        public PointerDeviceType PointerDeviceType { get; }
    }

    /// <summary>Data of a secondary-button tap.</summary>
    public partial class RightTapEventArgs : EventArgs
    {
        public RightTapEventArgs(Point tapPoint, PointerDeviceType deviceType)
        {
            this.TapPoint = tapPoint;
            this.PointerDeviceType = deviceType;
        }

        public Point TapPoint { get; }

        public PointerDeviceType PointerDeviceType { get; }
    }

    /// <summary>Data of a long press.</summary>
    public partial class LongPressEventArgs : EventArgs
    {
        public LongPressEventArgs(Point touchPoint, GestureStatus status)
        {
            this.TouchPoint = touchPoint;
            this.Status = status;
        }

        public Point TouchPoint { get; }

        public GestureStatus Status { get; }
    }

    /// <summary>Data of a pan.</summary>
    public partial class PanEventArgs : EventArgs
    {
        public PanEventArgs(GestureStatus status, Point touchPoint, Point translatePoint, Point velocity)
        {
            this.Status = status;
            this.TouchPoint = touchPoint;
            this.TranslatePoint = translatePoint;
            this.Velocity = velocity;
        }

        public GestureStatus Status { get; }

        public Point TouchPoint { get; }

        public Point TranslatePoint { get; }

        public Point Velocity { get; }
    }

    /// <summary>Data of a pinch.</summary>
    public partial class PinchEventArgs : EventArgs
    {
        public PinchEventArgs(GestureStatus status, Point touchPoint, float angle, float scale)
        {
            this.Status = status;
            this.TouchPoint = touchPoint;
            this.Angle = angle;
            this.Scale = scale;
        }

        public GestureStatus Status { get; }

        public Point TouchPoint { get; }

        public float Angle { get; }

        public float Scale { get; }
    }

    /// <summary>Data of a key press or release.</summary>
    public partial class KeyEventArgs : EventArgs
    {
        public KeyEventArgs(KeyboardKey key)
        {
            this.Key = key;
        }

        public KeyboardKey Key { get; }

        public bool IsShiftKeyPressed { get; set; }

        public bool IsCtrlKeyPressed { get; set; }

        public bool IsAltKeyPressed { get; set; }

        public bool IsCommandKeyPressed { get; set; }

        public bool Handled { get; set; }
    }
}

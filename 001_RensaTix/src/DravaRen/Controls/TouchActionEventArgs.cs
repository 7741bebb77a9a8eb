namespace DravaRen.Controls
{
    /// <summary>
    /// The touch stage a TouchActionEventHandler receives.
    /// </summary>
    public class TouchActionEventArgs : EventArgs
    {
        public TouchActionEventArgs(TouchActionType type)
        {
            Type = type;
        }

        public TouchActionType Type { get; }
    }
}

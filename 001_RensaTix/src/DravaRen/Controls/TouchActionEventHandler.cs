/*
 * Declares a touch action handler signature and an enum of six touch stages.
 */
namespace DravaRen.Controls
{
    public delegate void TouchActionEventHandler(object sender, TouchActionEventArgs args);
    public enum TouchActionType
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Exited,
        Cancelled
    }
}

// Stand-in for the control vendor's touch, gesture and keyboard listener interfaces, written from their callers in this repo.
namespace Syncfusion.Maui.Core.Internals
{
    /// <summary>Receives raw pointer events of a view.</summary>
    public partial interface ITouchListener
    {
        void OnTouch(PointerEventArgs e);

        bool IsTouchHandled => false;
    }

    /// <summary>Base of the gesture listeners.</summary>
    public partial interface IGestureListener
    {
        bool IsTouchHandled => false;

        bool IsRequiredSingleTapGestureRecognizerToFail => true;
    }

    public partial interface ITapGestureListener : IGestureListener
    {
        void OnTap(TapEventArgs e);

        void ShouldHandleTap(object view)
        {
        }
    }

    public partial interface IDoubleTapGestureListener : IGestureListener
    {
        void OnDoubleTap(TapEventArgs e);
    }

    public partial interface IRightTapGestureListener : IGestureListener
    {
        void OnRightTap(RightTapEventArgs e);
    }

    public partial interface ILongPressGestureListener : IGestureListener
    {
        void OnLongPress(LongPressEventArgs e);
    }

    public partial interface IPanGestureListener : IGestureListener
    {
        void OnPan(PanEventArgs e);
    }

    public partial interface IPinchGestureListener : IGestureListener
    {
        void OnPinch(PinchEventArgs e);
    }

    /// <summary>Receives key events of a view that can take keyboard focus.</summary>
    public partial interface IKeyboardListener
    {
        void OnKeyDown(KeyEventArgs args);

        void OnKeyUp(KeyEventArgs args);

        bool CanBecomeFirstResponder => false;
    }
}

// Stand-in for the control vendor's touch, gesture and keyboard listener registration, written from its callers in this repo.
// Raw touches, taps, pans and pinches come from MAUI's own gesture recognizers on the view.
using System.Runtime.CompilerServices;

namespace Syncfusion.Maui.Core.Internals
{
    public static partial class TouchListenerExtension
    {
        public static void AddTouchListener(this View view, ITouchListener listener)
        {
            GestureDetector.For(view).AddTouchListener(listener);
        }

        public static void RemoveTouchListener(this View view, ITouchListener listener)
        {
            GestureDetector.Find(view)?.RemoveTouchListener(listener);
        }

        public static void ClearTouchListeners(this View view)
        {
            GestureDetector.Find(view)?.ClearTouchListeners();
        }
    }

    public static partial class GestureListenerExtension
    {
        public static void AddGestureListener(this View view, IGestureListener listener)
        {
            GestureDetector.For(view).AddGestureListener(listener);
        }

        public static void RemoveGestureListener(this View view, IGestureListener listener)
        {
            GestureDetector.Find(view)?.RemoveGestureListener(listener);
        }

        public static void ClearGestureListeners(this View view)
        {
            GestureDetector.Find(view)?.ClearGestureListeners();
        }
    }

    public static partial class KeyboardListenerExtension
    {
        public static void AddKeyboardListener(this View view, IKeyboardListener listener)
        {
            GestureDetector.For(view).KeyboardListeners.Add(listener);
        }

        public static void RemoveKeyboardListener(this View view, IKeyboardListener listener)
        {
            GestureDetector.Find(view)?.KeyboardListeners.Remove(listener);
        }

        public static void ClearKeyboardListeners(this View view)
        {
            GestureDetector.Find(view)?.KeyboardListeners.Clear();
        }
    }

    /// <summary>
    /// Keeps the listeners of one view and feeds them from MAUI gesture recognizers.
    /// </summary>
    internal sealed partial class GestureDetector
    {
        const double LongPressMilliseconds = 500;
        const double LongPressSlop = 10;

        static readonly ConditionalWeakTable<View, GestureDetector> detectors = new();

        readonly View view;
        readonly List<ITouchListener> touchListeners = new();
        readonly List<IGestureListener> gestureListeners = new();
        PointerGestureRecognizer pointerRecognizer;
        TapGestureRecognizer tapRecognizer;
        TapGestureRecognizer doubleTapRecognizer;
        TapGestureRecognizer rightTapRecognizer;
        PanGestureRecognizer panRecognizer;
        PinchGestureRecognizer pinchRecognizer;
        bool isPressed;
        bool longPressFired;
        Point pressedPoint;
        int pressVersion;

        GestureDetector(View view)
        {
            this.view = view;
        }

        internal List<IKeyboardListener> KeyboardListeners { get; } = new();

        internal static GestureDetector For(View view) => detectors.GetValue(view, v => new GestureDetector(v));

        internal static GestureDetector Find(View view) => view != null && detectors.TryGetValue(view, out var detector) ? detector : null;

        internal void AddTouchListener(ITouchListener listener)
        {
            if (!this.touchListeners.Contains(listener))
            {
                this.touchListeners.Add(listener);
            }

            this.UpdateRecognizers();
        }

        internal void RemoveTouchListener(ITouchListener listener)
        {
            this.touchListeners.Remove(listener);
            this.UpdateRecognizers();
        }

        internal void ClearTouchListeners()
        {
            this.touchListeners.Clear();
            this.UpdateRecognizers();
        }

        internal void AddGestureListener(IGestureListener listener)
        {
            if (!this.gestureListeners.Contains(listener))
            {
                this.gestureListeners.Add(listener);
            }

            this.UpdateRecognizers();
        }

        internal void RemoveGestureListener(IGestureListener listener)
        {
            this.gestureListeners.Remove(listener);
            this.UpdateRecognizers();
        }

        internal void ClearGestureListeners()
        {
            this.gestureListeners.Clear();
            this.UpdateRecognizers();
        }

        bool Has<T>() => this.gestureListeners.Any(l => l is T);

        void UpdateRecognizers()
        {
            bool needPointer = this.touchListeners.Count > 0 || this.Has<ILongPressGestureListener>();
            this.pointerRecognizer = this.Toggle(this.pointerRecognizer, needPointer, () =>
            {
                var recognizer = new PointerGestureRecognizer();
                recognizer.PointerPressed += (s, e) => this.OnPointer(PointerActions.Pressed, e);
                recognizer.PointerMoved += (s, e) => this.OnPointer(PointerActions.Moved, e);
                recognizer.PointerReleased += (s, e) => this.OnPointer(PointerActions.Released, e);
                recognizer.PointerEntered += (s, e) => this.OnPointer(PointerActions.Entered, e);
                recognizer.PointerExited += (s, e) => this.OnPointer(PointerActions.Exited, e);
                return recognizer;
            });
            this.tapRecognizer = this.Toggle(this.tapRecognizer, this.Has<ITapGestureListener>(), () =>
            {
                var recognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                recognizer.Tapped += (s, e) => this.OnTapped(e, 1);
                return recognizer;
            });
            this.doubleTapRecognizer = this.Toggle(this.doubleTapRecognizer, this.Has<IDoubleTapGestureListener>(), () =>
            {
                var recognizer = new TapGestureRecognizer { NumberOfTapsRequired = 2 };
                recognizer.Tapped += (s, e) => this.OnTapped(e, 2);
                return recognizer;
            });
            this.rightTapRecognizer = this.Toggle(this.rightTapRecognizer, this.Has<IRightTapGestureListener>(), () =>
            {
                var recognizer = new TapGestureRecognizer { Buttons = ButtonsMask.Secondary };
                recognizer.Tapped += (s, e) => this.OnRightTapped(e);
                return recognizer;
            });
            this.panRecognizer = this.Toggle(this.panRecognizer, this.Has<IPanGestureListener>(), () =>
            {
                var recognizer = new PanGestureRecognizer();
                recognizer.PanUpdated += (s, e) => this.OnPanUpdated(e);
                return recognizer;
            });
            this.pinchRecognizer = this.Toggle(this.pinchRecognizer, this.Has<IPinchGestureListener>(), () =>
            {
                var recognizer = new PinchGestureRecognizer();
                recognizer.PinchUpdated += (s, e) => this.OnPinchUpdated(e);
                return recognizer;
            });
        }

        T Toggle<T>(T recognizer, bool needed, Func<T> create)
            where T : GestureRecognizer
        {
            if (needed && recognizer == null)
            {
                recognizer = create();
                this.view.GestureRecognizers.Add(recognizer);
            }
            else if (!needed && recognizer != null)
            {
                this.view.GestureRecognizers.Remove(recognizer);
                recognizer = null;
            }

            return recognizer;
        }

        Point PositionOf(Func<Element, Point?> getPosition) => getPosition(this.view) ?? Point.Zero;

        void OnPointer(PointerActions action, Microsoft.Maui.Controls.PointerEventArgs e)
        {
            Point point = this.PositionOf(e.GetPosition);
            PointerDeviceType deviceType = PointerDeviceType.Touch;
            // The device type is guessed here: hover counts as mouse and everything else as touch.
            // The vendor's detector takes the device type from the platform event instead.
            if (action == PointerActions.Entered || action == PointerActions.Exited || (action == PointerActions.Moved && !this.isPressed))
            {
                // Hover only comes from a mouse or pen.
                deviceType = PointerDeviceType.Mouse;
            }

            if (action == PointerActions.Pressed)
            {
                this.isPressed = true;
                this.longPressFired = false;
                this.pressedPoint = point;
                this.StartLongPressTimer();
            }
            else if (action == PointerActions.Moved && this.isPressed && point.Distance(this.pressedPoint) > LongPressSlop)
            {
                this.pressVersion++;
            }
            else if (action == PointerActions.Released)
            {
                this.isPressed = false;
                this.pressVersion++;
                if (this.longPressFired)
                {
                    this.RaiseLongPress(new LongPressEventArgs(point, GestureStatus.Completed));
                }
            }

            // The pointer id is always 0 in this stub, so every finger reports the same id, unlike
            // the vendor's detector, which passes on the id that the platform gives each pointer.
            this.RaiseTouch(new PointerEventArgs(0, action, deviceType, point) { IsLeftButtonPressed = this.isPressed });
        }

        void StartLongPressTimer()
        {
            int version = ++this.pressVersion;
            var dispatcher = this.view.Dispatcher;
            if (dispatcher == null || !this.Has<ILongPressGestureListener>())
            {
                return;
            }

            dispatcher.StartTimer(TimeSpan.FromMilliseconds(LongPressMilliseconds), () =>
            {
                if (version == this.pressVersion && this.isPressed)
                {
                    this.longPressFired = true;
                    this.RaiseLongPress(new LongPressEventArgs(this.pressedPoint, GestureStatus.Started));
                }

                return false;
            });
        }

        /// <summary>Hands a pointer event to every touch listener of the view.</summary>
        internal void RaiseTouch(PointerEventArgs e)
        {
            foreach (var listener in this.touchListeners.ToArray())
            {
                listener.OnTouch(e);
            }
        }

        internal void RaiseLongPress(LongPressEventArgs e)
        {
            foreach (var listener in this.gestureListeners.OfType<ILongPressGestureListener>().ToArray())
            {
                listener.OnLongPress(e);
            }
        }

        void OnTapped(TappedEventArgs e, int count)
        {
            if (this.longPressFired)
            {
                return;
            }

            var args = new TapEventArgs(this.PositionOf(e.GetPosition), count);
            if (count == 2)
            {
                foreach (var listener in this.gestureListeners.OfType<IDoubleTapGestureListener>().ToArray())
                {
                    listener.OnDoubleTap(args);
                }

                return;
            }

            foreach (var listener in this.gestureListeners.OfType<ITapGestureListener>().ToArray())
            {
                listener.OnTap(args);
            }
        }

        void OnRightTapped(TappedEventArgs e)
        {
            var args = new RightTapEventArgs(this.PositionOf(e.GetPosition), PointerDeviceType.Mouse);
            foreach (var listener in this.gestureListeners.OfType<IRightTapGestureListener>().ToArray())
            {
                listener.OnRightTap(args);
            }
        }

        void OnPanUpdated(PanUpdatedEventArgs e)
        {
            GestureStatus status = e.StatusType;
            var translate = new Point(e.TotalX, e.TotalY);
            // This stub derives the touch point from the last press point plus the total
            // translation, and it sets velocity to zero. The vendor's detector reports the current
            // touch position and the platform's pan velocity. If no touch or long-press listener
            // has added the pointer recognizer, the press point is never updated, so it keeps its
            // default value or the last value it held.
            var args = new PanEventArgs(status, this.pressedPoint.Offset(e.TotalX, e.TotalY), translate, Point.Zero);
            foreach (var listener in this.gestureListeners.OfType<IPanGestureListener>().ToArray())
            {
                listener.OnPan(args);
            }
        }

        void OnPinchUpdated(PinchGestureUpdatedEventArgs e)
        {
            GestureStatus status = e.Status;
            var origin = new Point(e.ScaleOrigin.X * this.view.Width, e.ScaleOrigin.Y * this.view.Height);
            var args = new PinchEventArgs(status, origin, 0, (float)e.Scale);
            foreach (var listener in this.gestureListeners.OfType<IPinchGestureListener>().ToArray())
            {
                listener.OnPinch(args);
            }
        }
    }
}

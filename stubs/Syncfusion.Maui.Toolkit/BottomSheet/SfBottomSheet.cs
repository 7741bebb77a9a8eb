// Stands in for the vendor toolkit's SfBottomSheet: a sheet that slides up over its Content showing BottomSheetContent, opened and closed by IsOpen/State.
using Microsoft.Maui.Controls.Shapes;

namespace Syncfusion.Maui.Toolkit.BottomSheet
{
    public enum BottomSheetState { Hidden, Collapsed, HalfExpanded, FullExpanded }

    public enum BottomSheetAllowedState { All, HalfExpanded, FullExpanded }

    public partial class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(BottomSheetState oldState, BottomSheetState newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        public BottomSheetState OldState { get; }

        public BottomSheetState NewState { get; }
    }

    public partial class SfBottomSheet : ContentView
    {
        public static readonly BindableProperty BottomSheetContentProperty = BindableProperty.Create(nameof(BottomSheetContent), typeof(View), typeof(SfBottomSheet), null, propertyChanged: (b, o, n) => ((SfBottomSheet)b).sheetContent.Content = (View)n);
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfBottomSheet), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfBottomSheet)b).OnIsOpenChanged((bool)n));
        public static readonly BindableProperty StateProperty = BindableProperty.Create(nameof(State), typeof(BottomSheetState), typeof(SfBottomSheet), BottomSheetState.Hidden, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfBottomSheet)b).OnStateChanged((BottomSheetState)o, (BottomSheetState)n));
        public static readonly BindableProperty AllowedStateProperty = BindableProperty.Create(nameof(AllowedState), typeof(BottomSheetAllowedState), typeof(SfBottomSheet), BottomSheetAllowedState.All);
        public static readonly BindableProperty IsModalProperty = BindableProperty.Create(nameof(IsModal), typeof(bool), typeof(SfBottomSheet), true, propertyChanged: (b, o, n) => ((SfBottomSheet)b).Update());
        public static readonly BindableProperty EnableSwipingProperty = BindableProperty.Create(nameof(EnableSwiping), typeof(bool), typeof(SfBottomSheet), true);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(SfBottomSheet), new CornerRadius(0), propertyChanged: (b, o, n) => ((SfBottomSheet)b).sheet.StrokeShape = new RoundRectangle { CornerRadius = (CornerRadius)n });
        public static readonly BindableProperty GrabberBackgroundProperty = BindableProperty.Create(nameof(GrabberBackground), typeof(Brush), typeof(SfBottomSheet), new SolidColorBrush(Colors.Gray), propertyChanged: (b, o, n) => ((SfBottomSheet)b).grabber.Background = (Brush)n);
        public static readonly BindableProperty GrabberCornerRadiusProperty = BindableProperty.Create(nameof(GrabberCornerRadius), typeof(CornerRadius), typeof(SfBottomSheet), new CornerRadius(12), propertyChanged: (b, o, n) => ((SfBottomSheet)b).grabber.StrokeShape = new RoundRectangle { CornerRadius = (CornerRadius)n });
        public static readonly BindableProperty ShowGrabberProperty = BindableProperty.Create(nameof(ShowGrabber), typeof(bool), typeof(SfBottomSheet), true, propertyChanged: (b, o, n) => ((SfBottomSheet)b).grabber.IsVisible = (bool)n);
        public static readonly BindableProperty HalfExpandedRatioProperty = BindableProperty.Create(nameof(HalfExpandedRatio), typeof(double), typeof(SfBottomSheet), 0.5, propertyChanged: (b, o, n) => ((SfBottomSheet)b).Update());

        readonly BoxView dim = new BoxView { Color = Color.FromRgba(0, 0, 0, 0.4), IsVisible = false };
        readonly Microsoft.Maui.Controls.Border grabber = new Microsoft.Maui.Controls.Border { WidthRequest = 32, HeightRequest = 4, StrokeThickness = 0, HorizontalOptions = LayoutOptions.Center, Margin = new Thickness(0, 8) };
        readonly ContentView sheetContent = new ContentView();
        readonly Microsoft.Maui.Controls.Border sheet = new Microsoft.Maui.Controls.Border { StrokeThickness = 0, VerticalOptions = LayoutOptions.End, IsVisible = false };

        public SfBottomSheet()
        {
            grabber.Background = GrabberBackground;
            grabber.StrokeShape = new RoundRectangle { CornerRadius = GrabberCornerRadius };
            sheet.Content = new Grid { RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) }, Children = { grabber } };
            ((Grid)sheet.Content).Add(sheetContent, 0, 1);
            sheet.SetBinding(BackgroundProperty, new Binding(nameof(Background), source: this));
            var dimTap = new TapGestureRecognizer();
            dimTap.Tapped += (s, e) => Close();
            dim.GestureRecognizers.Add(dimTap);
            var swipeDown = new SwipeGestureRecognizer { Direction = SwipeDirection.Down };
            swipeDown.Swiped += (s, e) => { if (EnableSwiping) Close(); };
            sheet.GestureRecognizers.Add(swipeDown);
            var swipeUp = new SwipeGestureRecognizer { Direction = SwipeDirection.Up };
            swipeUp.Swiped += (s, e) => { if (EnableSwiping && AllowedState == BottomSheetAllowedState.All) State = BottomSheetState.FullExpanded; };
            sheet.GestureRecognizers.Add(swipeUp);
            ControlTemplate = new ControlTemplate(() => new Grid { Children = { new ContentPresenter(), dim, sheet } });
            Update();
        }

        public event EventHandler<StateChangedEventArgs> StateChanged;

        /// <summary>The view shown in the sheet.</summary>
        public View BottomSheetContent { get => (View)GetValue(BottomSheetContentProperty); set => SetValue(BottomSheetContentProperty, value); }
        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public BottomSheetState State { get => (BottomSheetState)GetValue(StateProperty); set => SetValue(StateProperty, value); }
        public BottomSheetAllowedState AllowedState { get => (BottomSheetAllowedState)GetValue(AllowedStateProperty); set => SetValue(AllowedStateProperty, value); }
        public bool IsModal { get => (bool)GetValue(IsModalProperty); set => SetValue(IsModalProperty, value); }
        public bool EnableSwiping { get => (bool)GetValue(EnableSwipingProperty); set => SetValue(EnableSwipingProperty, value); }
        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public Brush GrabberBackground { get => (Brush)GetValue(GrabberBackgroundProperty); set => SetValue(GrabberBackgroundProperty, value); }
        public CornerRadius GrabberCornerRadius { get => (CornerRadius)GetValue(GrabberCornerRadiusProperty); set => SetValue(GrabberCornerRadiusProperty, value); }
        public bool ShowGrabber { get => (bool)GetValue(ShowGrabberProperty); set => SetValue(ShowGrabberProperty, value); }
        public double HalfExpandedRatio { get => (double)GetValue(HalfExpandedRatioProperty); set => SetValue(HalfExpandedRatioProperty, value); }

        /// <summary>Opens the sheet at the state AllowedState permits.</summary>
        public void Show() => IsOpen = true;

        /// <summary>Hides the sheet.</summary>
        public void Close() => IsOpen = false;

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            Update();
        }

        void OnIsOpenChanged(bool open)
        {
            if (open && State == BottomSheetState.Hidden)
            {
                State = AllowedState == BottomSheetAllowedState.FullExpanded ? BottomSheetState.FullExpanded : BottomSheetState.HalfExpanded;
            }
            else if (!open && State != BottomSheetState.Hidden)
            {
                State = BottomSheetState.Hidden;
            }
        }

        void OnStateChanged(BottomSheetState oldState, BottomSheetState newState)
        {
            IsOpen = newState != BottomSheetState.Hidden;
            Update();
            StateChanged?.Invoke(this, new StateChangedEventArgs(oldState, newState));
        }

        void Update()
        {
            var open = State != BottomSheetState.Hidden;
            sheet.IsVisible = open;
            dim.IsVisible = open && IsModal;
            InputTransparent = !open && Content == null;
            var height = Height > 0 ? Height : -1;
            // Collapsed always gets a fixed height of 100 in this stub, while Syncfusion takes the
            // collapsed height from its CollapsedHeight property.
            sheet.HeightRequest = State switch
            {
                BottomSheetState.FullExpanded => height,
                BottomSheetState.HalfExpanded => height > 0 ? height * HalfExpandedRatio : -1,
                BottomSheetState.Collapsed => 100,
                _ => -1,
            };
        }
    }
}

/*
 * Shows one view at a time from Items inside a single Grid host, and changes the shown view on a
 * swipe or a pointer drag. Gestures and MoveNext, MovePrevious or MoveTo all end by setting
 * CurrentIndex, as a binding can also do. Its change callback normalizes the index, swaps the
 * host's only child, can fade it in, and raises CurrentIndexChanged. Changes to the item
 * collection redraw directly without a fade or the event. _isInternalIndexUpdate marks corrective
 * writes that the callback must ignore.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui;
using Point = Microsoft.Maui.Graphics.Point;

namespace RensaTix.Controls;

/// <summary>
/// Child elements written inside the control in XAML are added to Items rather than replacing
/// Content.
/// </summary>
[ContentProperty(nameof(Items))]
public sealed class SwipeCarouselView : ContentView
{
    /// <summary>
    /// Binding is TwoWay, so a bound source sees index changes caused by gestures and by index
    /// correction.
    /// </summary>
    public static readonly BindableProperty CurrentIndexProperty =
        BindableProperty.Create(
            nameof(CurrentIndex),
            typeof(int),
            typeof(SwipeCarouselView),
            0,
            BindingMode.TwoWay,
            propertyChanged: OnCurrentIndexChanged);

    public static readonly BindableProperty IsLoopEnabledProperty =
        BindableProperty.Create(
            nameof(IsLoopEnabled),
            typeof(bool),
            typeof(SwipeCarouselView),
            false);

    /// <summary>
    /// This is the minimum horizontal pointer travel from press to release that counts as a swipe.
    /// Only the pointer path uses it, not the SwipeGestureRecognizers.
    /// </summary>
    public static readonly BindableProperty SwipeThresholdProperty =
        BindableProperty.Create(
            nameof(SwipeThreshold),
            typeof(double),
            typeof(SwipeCarouselView),
            60d);

    public static readonly BindableProperty AnimateTransitionsProperty =
        BindableProperty.Create(
            nameof(AnimateTransitions),
            typeof(bool),
            typeof(SwipeCarouselView),
            true);

    public static readonly BindableProperty SlideDurationProperty =
        BindableProperty.Create(
            nameof(SlideDuration),
            typeof(uint),
            typeof(SwipeCarouselView),
            180u);

    private readonly Grid _host;
    private readonly SwipeGestureRecognizer _swipeLeftGesture;
    private readonly SwipeGestureRecognizer _swipeRightGesture;
    private readonly PointerGestureRecognizer _pointerGesture;

    /// <summary>
    /// Set around corrective writes to CurrentIndex so that UpdateCurrentItem returns at once
    /// instead of redrawing or raising CurrentIndexChanged for that write.
    /// </summary>
    private bool _isInternalIndexUpdate;
    private bool _isAnimating;
    /// <summary>
    /// Press and release are paired through these two fields. A release without a recorded press is
    /// ignored.
    /// </summary>
    private bool _isPointerPressed;
    private Point _pointerStart;

    public SwipeCarouselView()
    {
        Items = new ObservableCollection<View>();
        Items.CollectionChanged += OnItemsCollectionChanged;

        _host = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };

        _swipeLeftGesture = new SwipeGestureRecognizer
        {
            Direction = SwipeDirection.Left
        };
        _swipeLeftGesture.Swiped += OnSwipeLeft;

        _swipeRightGesture = new SwipeGestureRecognizer
        {
            Direction = SwipeDirection.Right
        };
        _swipeRightGesture.Swiped += OnSwipeRight;

        _pointerGesture = new PointerGestureRecognizer();
        _pointerGesture.PointerPressed += OnPointerPressed;
        _pointerGesture.PointerReleased += OnPointerReleased;

        _host.GestureRecognizers.Add(_swipeLeftGesture);
        _host.GestureRecognizers.Add(_swipeRightGesture);
        _host.GestureRecognizers.Add(_pointerGesture);

        Content = _host;
    }

    public ObservableCollection<View> Items { get; }

    public event EventHandler<SwipeCarouselViewIndexChangedEventArgs> CurrentIndexChanged;

    public int CurrentIndex
    {
        get => (int)GetValue(CurrentIndexProperty);
        set => SetValue(CurrentIndexProperty, value);
    }

    public bool IsLoopEnabled
    {
        get => (bool)GetValue(IsLoopEnabledProperty);
        set => SetValue(IsLoopEnabledProperty, value);
    }

    public double SwipeThreshold
    {
        get => (double)GetValue(SwipeThresholdProperty);
        set => SetValue(SwipeThresholdProperty, value);
    }

    public bool AnimateTransitions
    {
        get => (bool)GetValue(AnimateTransitionsProperty);
        set => SetValue(AnimateTransitionsProperty, value);
    }

    public uint SlideDuration
    {
        get => (uint)GetValue(SlideDurationProperty);
        set => SetValue(SlideDurationProperty, value);
    }

    protected override void OnHandlerChanging(HandlerChangingEventArgs args)
    {
        base.OnHandlerChanging(args);

        // Handlers are unhooked on every handler change and hooked again when a new handler
        // arrives, so a view that gets a new handler after detaching still reacts to swipes and
        // item changes.
        _swipeLeftGesture.Swiped -= OnSwipeLeft;
        _swipeRightGesture.Swiped -= OnSwipeRight;
        _pointerGesture.PointerPressed -= OnPointerPressed;
        _pointerGesture.PointerReleased -= OnPointerReleased;
        Items.CollectionChanged -= OnItemsCollectionChanged;

        if (args.NewHandler == null) return;

        _swipeLeftGesture.Swiped += OnSwipeLeft;
        _swipeRightGesture.Swiped += OnSwipeRight;
        _pointerGesture.PointerPressed += OnPointerPressed;
        _pointerGesture.PointerReleased += OnPointerReleased;
        Items.CollectionChanged += OnItemsCollectionChanged;
    }

    public void MoveNext() => MoveTo(CurrentIndex + 1);

    public void MovePrevious() => MoveTo(CurrentIndex - 1);

    /// <summary>
    /// Requests are dropped while Items is empty. An index that normalizes to the current one is
    /// also dropped once a view is shown.
    /// </summary>
    public void MoveTo(int index)
    {
        if (Items.Count == 0 || _isAnimating)
            return;

        var nextIndex = NormalizeIndex(index);
        if (nextIndex == CurrentIndex && _host.Children.Count > 0)
            return;

        CurrentIndex = nextIndex;
    }

    private static void OnCurrentIndexChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (SwipeCarouselView)bindable;
        control.UpdateCurrentItem((int)oldValue, (int)newValue);
    }

    /// <summary>
    /// Any add, remove or replace normalizes the index against the new count and shows that item
    /// without a fade, and emptying Items clears the host. Example: with 3 items at index 2,
    /// removing one leaves a count of 2. The index then clamps to 1, or wraps to 0 when looping.
    /// </summary>
    private void OnItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (Items.Count == 0)
        {
            _host.Children.Clear();
            return;
        }

        var normalizedIndex = NormalizeIndex(CurrentIndex);
        if (normalizedIndex != CurrentIndex)
        {
            _isInternalIndexUpdate = true;
            CurrentIndex = normalizedIndex;
            _isInternalIndexUpdate = false;
            // The callback is suppressed, so the item at the corrected index is shown below.
        }

        UpdateDisplayedItem(normalizedIndex, normalizedIndex, animate: false);
    }

    private void OnSwipeLeft(object sender, SwipedEventArgs e) => MoveNext();

    private void OnSwipeRight(object sender, SwipedEventArgs e) => MovePrevious();

    /// <summary>
    /// GetPosition can return null. In that case no press is recorded, so the matching release does
    /// nothing.
    /// </summary>
    private void OnPointerPressed(object sender, PointerEventArgs e)
    {
        var position = e.GetPosition(_host);
        if (position == null)
            return;

        _isPointerPressed = true;
        _pointerStart = position.Value;
    }

    private void OnPointerReleased(object sender, PointerEventArgs e)
    {
        if (!_isPointerPressed)
            return;

        _isPointerPressed = false;

        var position = e.GetPosition(_host);
        if (position == null)
            return;

        var deltaX = position.Value.X - _pointerStart.X;
        var deltaY = position.Value.Y - _pointerStart.Y;

        // Example with the default threshold of 60: a release 80 to the left and 20 down from the
        // press gives deltaX -80. That passes both checks and moves to the next item. A 50-unit
        // move, or one more vertical than horizontal, is ignored.
        if (Math.Abs(deltaX) < SwipeThreshold || Math.Abs(deltaX) < Math.Abs(deltaY))
            return;

        // Dragging left advances, the same as OnSwipeLeft.
        if (deltaX < 0)
            MoveNext();
        else
            MovePrevious();
    }

    /// <summary>
    /// Runs from the CurrentIndex change callback. It is the only place CurrentIndexChanged is
    /// raised, and the event reports the normalized index.
    /// </summary>
    private void UpdateCurrentItem(int oldIndex, int newIndex)
    {
        if (_isInternalIndexUpdate)
            return;

        if (Items.Count == 0)
        {
            _host.Children.Clear();
            return;
        }

        var normalizedIndex = NormalizeIndex(newIndex);
        // An out-of-range value written by a binding is put back in range before the item is
        // redrawn, so observers see only the corrected value; one that comes back to the shown
        // index changes nothing.
        if (normalizedIndex != newIndex)
        {
            _isInternalIndexUpdate = true;
            CurrentIndex = normalizedIndex;
            _isInternalIndexUpdate = false;
            if (normalizedIndex == oldIndex)
                return;
        }

        UpdateDisplayedItem(oldIndex, normalizedIndex, AnimateTransitions);
        CurrentIndexChanged?.Invoke(this, new SwipeCarouselViewIndexChangedEventArgs(oldIndex, normalizedIndex));
    }

    /// <summary>
    /// Declared async void because it is started from property and collection callbacks that do not
    /// await. Callers continue before the fade finishes.
    /// </summary>
    private async void UpdateDisplayedItem(int previousIndex, int index, bool animate)
    {
        if (Items.Count == 0)
        {
            _host.Children.Clear();
            return;
        }

        var nextView = Items[index];
        // Returns early when the same view is already the only child, which avoids resetting its
        // opacity and replaying the fade.
        if (_host.Children.Count == 1 && ReferenceEquals(_host.Children[0], nextView))
            return;

        _host.Children.Clear();
        nextView.Opacity = animate ? 0 : 1;
        _host.Children.Add(nextView);

        // The fade lasts SlideDuration milliseconds.
        if (animate)
            await nextView.FadeTo(1, SlideDuration, Easing.CubicOut);
    }

    /// <summary>
    /// Maps any int into 0..Count-1. With looping, the modulo result is corrected when negative: -1
    /// with 3 items gives -1 % 3 = -1, then +3 = 2. Without looping the index is clamped, so 5 with
    /// 3 items gives 2. An empty Items gives 0.
    /// </summary>
    private int NormalizeIndex(int index)
    {
        if (Items.Count == 0)
            return 0;

        if (IsLoopEnabled)
        {
            var loopedIndex = index % Items.Count;
            return loopedIndex < 0 ? loopedIndex + Items.Count : loopedIndex;
        }

        return Math.Clamp(index, 0, Items.Count - 1);
    }
}

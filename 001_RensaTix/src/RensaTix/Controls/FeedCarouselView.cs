/*
 * Keeps a bindable FeedPosition in step with the carousel's own Position in both directions. A
 * binding change moves Position and scrolls to the item, while a swipe raises PositionChanged,
 * which writes FeedPosition back. Two flags mark which side is writing, so neither update echoes
 * back into the other.
 */
using Microsoft.Maui.Controls;

namespace RensaTix.Controls;

/// <summary>
/// CarouselView that exposes FeedPosition (bidirectionally bindable).
/// </summary>
public class FeedCarouselView : CarouselView
{
    /// <summary>
    /// Defaults to two-way, so bindings receive swiped positions without setting a mode.
    /// </summary>
    public static readonly BindableProperty FeedPositionProperty =
        BindableProperty.Create(
            nameof(FeedPosition),
            typeof(int),
            typeof(FeedCarouselView),
            0,
            BindingMode.TwoWay,
            propertyChanged: OnFeedPositionChanged);

    public int FeedPosition
    {
        get => (int)GetValue(FeedPositionProperty);
        set => SetValue(FeedPositionProperty, value);
    }

    private bool _isUpdatingFeedPosition;
    private bool _isUpdatingPosition;

    public FeedCarouselView()
    {
        PositionChanged += OnPositionChanged;
    }

    // Called when FeedPosition is changed externally (e.g. via binding)
    private static void OnFeedPositionChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not FeedCarouselView carousel || carousel._isUpdatingFeedPosition)
            return;

        var newPos = (int)newValue;
        // Equal values return early, so no redundant scroll runs.
        if (carousel.Position == newPos) return;

        carousel._isUpdatingPosition = true;
        carousel.Position = newPos;
        carousel._isUpdatingPosition = false;

        carousel.ScrollTo(newPos, -1, ScrollToPosition.Center, animate: true);
    }

    // Called when the carousel position changes
    private void OnPositionChanged(object? sender, PositionChangedEventArgs e)
    {
        if (_isUpdatingPosition) return;
        if (FeedPosition == e.CurrentPosition) return;

        _isUpdatingFeedPosition = true;
        FeedPosition = e.CurrentPosition;
        _isUpdatingFeedPosition = false;
    }

    protected override void OnHandlerChanging(HandlerChangingEventArgs args)
    {
        // Removing first keeps at most one subscription, including the constructor's, and leaves
        // none once the handler goes to null.
        PositionChanged -= OnPositionChanged;
        if (args.NewHandler != null)
            PositionChanged += OnPositionChanged;

        base.OnHandlerChanging(args);
    }
}

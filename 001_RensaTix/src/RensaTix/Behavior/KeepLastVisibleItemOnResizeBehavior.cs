using System;
using Microsoft.Maui.Controls;
#if IOS || MACCATALYST
using UIKit;
#endif

namespace RensaTix.Behavior;

public sealed class KeepLastVisibleItemOnResizeBehavior : Behavior<CollectionView>
{
    private static readonly TimeSpan SettleDelay = TimeSpan.FromMilliseconds(60);
    private static readonly TimeSpan SuppressDelay = TimeSpan.FromMilliseconds(180);

    private CollectionView? _collectionView;
    private double _lastHeight;
    private int _adjustToken;
    private int _anchorIndex = -1;
    private bool _adjustScheduled;
    private bool _suppressAnchorUpdate;

    protected override void OnAttachedTo(CollectionView bindable)
    {
        base.OnAttachedTo(bindable);
        _collectionView = bindable;
        _lastHeight = bindable.Height;

        bindable.Loaded += OnLoaded;
        bindable.Scrolled += OnScrolled;
        bindable.SizeChanged += OnSizeChanged;
    }

    protected override void OnDetachingFrom(CollectionView bindable)
    {
        bindable.Loaded -= OnLoaded;
        bindable.Scrolled -= OnScrolled;
        bindable.SizeChanged -= OnSizeChanged;
        _adjustToken++;
        _collectionView = null;
        base.OnDetachingFrom(bindable);
    }

    private void OnLoaded(object? sender, EventArgs e)
    {
        var view = _collectionView;
        if (view is null)
        {
            return;
        }

        view.Dispatcher.DispatchDelayed(SettleDelay, () =>
        {
            // Runs once after layout settles, and only seeds the anchor when no scroll or resize
            // has set one yet.
            if (!ReferenceEquals(_collectionView, view) || _anchorIndex >= 0)
            {
                return;
            }

            var last = TryGetLastVisibleIndex(view);
            if (last >= 0)
            {
                _anchorIndex = last;
            }
        });
    }

    private void OnScrolled(object? sender, ItemsViewScrolledEventArgs e)
    {
        if (_suppressAnchorUpdate || _adjustScheduled)
        {
            return;
        }

        var view = _collectionView;
        // While the height differs from the last recorded one, a resize is in progress and the
        // reported visible index belongs to the shrinking layout, so it is ignored.
        if (view is not null && _lastHeight > 0 && Math.Abs(view.Height - _lastHeight) > 0.5)
        {
            return;
        }

        if (e.LastVisibleItemIndex >= 0)
        {
            _anchorIndex = e.LastVisibleItemIndex;
        }
    }

    private void OnSizeChanged(object? sender, EventArgs e)
    {
        if (sender is not CollectionView view)
        {
            return;
        }

        var newHeight = view.Height;
        if (newHeight <= 0)
        {
            return;
        }

        var previousHeight = _lastHeight;
        _lastHeight = newHeight;

        // Only a shrink moves the anchor out of view; the first measurement and any growth just
        // record the height.
        if (previousHeight <= 0 || newHeight >= previousHeight)
        {
            return;
        }

        if (_anchorIndex < 0)
        {
            _anchorIndex = TryGetLastVisibleIndex(view);
        }

        // Scrolls caused by the shrink and by the adjust itself must not overwrite the anchor
        // until the adjust has finished.
        _suppressAnchorUpdate = true;
        ScheduleAdjust(view);
    }

    private void ScheduleAdjust(CollectionView view)
    {
        // Repeated shrinks while one adjust is pending share that adjust; the anchor is read when
        // it runs.
        if (_adjustScheduled)
        {
            return;
        }

        _adjustScheduled = true;
        var token = ++_adjustToken;

        view.Dispatcher.DispatchDelayed(SettleDelay, () =>
        {
            // Each new schedule bumps the token and detaching bumps it too, so a stale or detached
            // callback exits here instead of scrolling.
            if (token != _adjustToken || !ReferenceEquals(_collectionView, view))
            {
                return;
            }

            _adjustScheduled = false;

            var anchor = _anchorIndex;
            if (anchor < 0)
            {
                anchor = TryGetLastVisibleIndex(view);
            }

            if (anchor < 0)
            {
                _suppressAnchorUpdate = false;
                return;
            }

            ScrollToAnchor(view, anchor);

            // The anchor is kept and scroll tracking resumes only after the programmatic scroll
            // has had time to raise its own events.
            view.Dispatcher.DispatchDelayed(SuppressDelay, () =>
            {
                if (token != _adjustToken || !ReferenceEquals(_collectionView, view))
                {
                    return;
                }

                _anchorIndex = anchor;
                _suppressAnchorUpdate = false;
            });
        });
    }

    private static void ScrollToAnchor(CollectionView view, int anchorIndex)
    {
        // Item sources that are not collections report -1 and are left unscrolled.
        int count = view.ItemsSource is System.Collections.ICollection coll ? coll.Count : -1;
        if (count <= 0)
        {
            return;
        }

        // Clamped because items may have been removed since the anchor was taken, e.g. anchor 12
        // with 10 items scrolls to 9.
        var index = Math.Clamp(anchorIndex, 0, count - 1);
        view.ScrollTo(index, position: ScrollToPosition.MakeVisible, animate: false);
    }

    private static int TryGetLastVisibleIndex(CollectionView view)
    {
        // Returns -1 while no native view is attached; visible paths are unordered, so the highest
        // item is taken.
#if IOS || MACCATALYST
        if (view.Handler?.PlatformView is UICollectionView collectionView)
        {
            var lastIndex = -1;
            foreach (var indexPath in collectionView.IndexPathsForVisibleItems)
            {
                var item = (int)indexPath.Item;
                if (item > lastIndex)
                {
                    lastIndex = item;
                }
            }

            return lastIndex;
        }
#endif

        return -1;
    }
}

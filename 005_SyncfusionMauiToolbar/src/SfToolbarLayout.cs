using System.Collections.ObjectModel;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Popup;

namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// Holds the item views of a toolbar in three groups (start, center and end items), lays them
    /// out along the toolbar, moves the items that do not fit behind a more button when the
    /// toolbar asks for it, and turns pointer input on the items into tap, selection, hover,
    /// touch and long-press events.
    /// </summary>
    internal sealed class SfToolbarLayout : SfView, ITapGestureListener
    {
        private readonly IToolbarView toolbar;
        private readonly ToolbarGroupLayout leadingGroup;
        private readonly ToolbarGroupLayout centerGroup;
        private readonly ToolbarGroupLayout trailingGroup;
        private readonly List<BaseToolbarItem> overflowItems = new List<BaseToolbarItem>();
        private ToolbarTooltip? tooltip;
        private SfPopup? morePopup;
        private SfToolbarItem? previousSelectedItem;
        private SfToolbarItem? pressedItem;
        private SfToolbarItem? hoveredItem;

        internal SfToolbarLayout(IToolbarView toolbar)
        {
            this.toolbar = toolbar;
            this.IsRTL = toolbar.IsRTL;
            this.IgnoreSafeArea = true;
            this.leadingGroup = new ToolbarGroupLayout(toolbar) { SequenceIndex = 0 };
            this.centerGroup = new ToolbarGroupLayout(toolbar) { SequenceIndex = 1 };
            this.trailingGroup = new ToolbarGroupLayout(toolbar) { SequenceIndex = 2 };
            this.Add(this.leadingGroup);
            this.Add(this.centerGroup);
            this.Add(this.trailingGroup);
            this.tooltip = new ToolbarTooltip(toolbar);
            this.RefreshItems();
        }

        /// <summary>
        /// Gets a value indicating whether the items run from right to left.
        /// </summary>
        internal bool IsRTL { get; private set; }

        /// <summary>
        /// Gets the button that opens the items that do not fit; it is made on first overflow.
        /// </summary>
        internal View? MoreButton { get; private set; }

        /// <summary>
        /// Gets the items that did not fit at the last measure, in toolbar order.
        /// </summary>
        internal IReadOnlyList<BaseToolbarItem> OverflowItems => this.overflowItems;

        /// <summary>
        /// Gets the place of an item view in this layout's coordinates, or an empty rect when the
        /// item has no view or is in the overflow.
        /// </summary>
        internal Rect GetItemBounds(BaseToolbarItem item)
        {
            if (item.DefaultView is not View view || !view.IsVisible || view.Parent is not ToolbarGroupLayout group)
            {
                return Rect.Zero;
            }

            return new Rect(group.Frame.X + view.Frame.X, group.Frame.Y + view.Frame.Y, view.Frame.Width, view.Frame.Height);
        }

        /// <summary>
        /// Makes the views of new items, drops the views of removed items and puts every view in
        /// the group of its alignment, in toolbar order.
        /// </summary>
        internal void RefreshItems()
        {
            var items = this.toolbar.ToolbarItems ?? new List<BaseToolbarItem>();
            var leading = new List<BaseToolbarItem>();
            var center = new List<BaseToolbarItem>();
            var trailing = new List<BaseToolbarItem>();

            foreach (var group in new[] { this.leadingGroup, this.centerGroup, this.trailingGroup })
            {
                foreach (var child in group.GetGroupChildren().ToList())
                {
                    var owner = group.OrderedItems.FirstOrDefault(i => i is not null && i.DefaultView == child);
                    if (owner is null || !items.Contains(owner))
                    {
                        DisposeItemView(owner, child);
                    }

                    group.RemoveChild(child);
                }
            }

            foreach (var item in items)
            {
                if (item is null)
                {
                    continue;
                }

                var view = item.DefaultView ?? this.CreateItemView(item);
                view.IsVisible = true;
                var list = item.Alignment == ToolbarItemAlignment.Start ? leading : item.Alignment == ToolbarItemAlignment.End ? trailing : center;
                list.Add(item);
            }

            this.FillGroup(this.leadingGroup, leading);
            this.FillGroup(this.centerGroup, center);
            this.FillGroup(this.trailingGroup, trailing);
            this.toolbar.LeadingItems = new ObservableCollection<BaseToolbarItem>(leading);
            this.toolbar.CenterItems = new ObservableCollection<BaseToolbarItem>(center);
            this.toolbar.TrailingItems = new ObservableCollection<BaseToolbarItem>(trailing);
            this.InvalidateMeasure();
        }

        /// <summary>
        /// Handles a pointer event that reached one of the groups; the point is in the group's
        /// coordinates.
        /// </summary>
        internal void HandleTouch(Core.Internals.PointerEventArgs e, ToolbarGroupLayout group)
        {
            var item = FindItemAt(group, e.TouchPoint);
            switch (e.Action)
            {
                case PointerActions.Pressed:
                    this.pressedItem = item is not null && item.IsEnabled && item.View?.IsEnabled != false ? item : null;
                    break;
                case PointerActions.Released:
                    if (item is not null && item == this.pressedItem)
                    {
                        this.OnItemTapped(item);
                    }

                    this.pressedItem = null;
                    break;
                case PointerActions.Cancelled:
                    this.pressedItem = null;
                    break;
                case PointerActions.Exited:
                    this.UpdateHover(null);
                    this.tooltip?.UpdatePopup(null);
                    break;
                case PointerActions.Entered:
                case PointerActions.PointerMoved:
                    this.UpdateHover(item);
                    if (e.PointerDeviceType == PointerDeviceType.Mouse)
                    {
                        this.tooltip?.UpdatePopup(item);
                    }

                    break;
            }

            var touchItem = item ?? (e.Action == PointerActions.Exited ? this.hoveredItem : null);
            if (touchItem is not null && touchItem.IsEnabled && this.toolbar.CanRaiseTouchCommand())
            {
                this.toolbar.InvokeTouchEvent(touchItem, (ToolbarItemPointerActions)e.Action);
            }
        }

        /// <summary>
        /// Handles a long press on one of the groups: raises the event and shows the tooltip.
        /// </summary>
        internal void HandleLongPress(LongPressEventArgs e, ToolbarGroupLayout group)
        {
            var item = FindItemAt(group, e.TouchPoint);
            if (item is null || !item.IsEnabled)
            {
                return;
            }

            this.pressedItem = null;
            this.toolbar.InvokeLongPressEvent(item);
            this.tooltip?.UpdatePopup(item);
        }

        /// <summary>
        /// Runs the tap of an item: the tapped event with the item tapped before it, then the
        /// selection, then the overlay toolbar of the item.
        /// </summary>
        internal void OnItemTapped(SfToolbarItem item)
        {
            if (!item.IsEnabled)
            {
                return;
            }

            var previous = this.GetPreviousSelectedItem();
            this.toolbar.InvokeTappedEvent(item, previous);
            ToolbarHelper.UpdateToolbarSelection(this.toolbar, item);
            if (item.OverlayToolbar != null)
            {
                item.OverlayToolbar.IsVisible = true;
            }
        }

        internal SfToolbarItem? GetPreviousSelectedItem() => this.previousSelectedItem;

        internal void UpdatePreviousSelectedItem(SfToolbarItem item) => this.previousSelectedItem = item;

        /// <summary>
        /// Turns the glass look of the groups on or off.
        /// </summary>
        internal void UpdateGroupingState(bool isEnabled)
        {
            foreach (var group in new[] { this.leadingGroup, this.centerGroup, this.trailingGroup })
            {
                group.IsLiquidGlassEffectEnabled = isEnabled;
                group.InvalidateDrawable();
            }

            this.InvalidateMeasure();
        }

        /// <summary>
        /// Opens the list of the items that do not fit, unless a MoreButtonTapped handler cancels.
        /// </summary>
        internal void ShowMoreItems()
        {
            if (this.overflowItems.Count == 0 || this.MoreButton is null)
            {
                return;
            }

            if (this.toolbar is SfToolbar sfToolbar && !sfToolbar.RaiseMoreButtonTapped(this.overflowItems.ToList()))
            {
                return;
            }

            var list = new VerticalStackLayout();
            foreach (var item in this.overflowItems.OfType<SfToolbarItem>())
            {
                item.MoreItemView ??= new MoreItemView(item, this.toolbar);
                (item.MoreItemView.Parent as Layout)?.Remove(item.MoreItemView);
                list.Add(item.MoreItemView);
            }

            this.morePopup ??= new SfPopup();
            this.morePopup.ContentTemplate = new DataTemplate(() => list);
            this.morePopup.ShowRelativeToView(this.MoreButton, PopupRelativePosition.AlignBottomLeft);
        }

        /// <summary>
        /// Closes the list of the items that do not fit.
        /// </summary>
        internal void CloseMoreItems()
        {
            if (this.morePopup is not null)
            {
                this.morePopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Makes this layout the content of the toolbar's scroll view when the toolbar scrolls its items.
        /// </summary>
        internal void SetParentToScrollView()
        {
            if (this.toolbar.ScrollView is { } scrollView && scrollView.Content != this)
            {
                scrollView.Content = this;
            }
        }

        internal void DisposeToolbarLayout()
        {
            foreach (var item in this.toolbar.ToolbarItems ?? new List<BaseToolbarItem>())
            {
                if (item is SfToolbarItem toolbarItem)
                {
                    toolbarItem.DisposeToolBarItem();
                }
                else if (item?.DefaultView is SeparatorView separatorView)
                {
                    separatorView.Dispose();
                    item.DefaultView = null;
                }
            }

            this.leadingGroup.Dispose();
            this.centerGroup.Dispose();
            this.trailingGroup.Dispose();
            this.tooltip?.DisposeTooltip();
            this.tooltip = null;
            this.CloseMoreItems();
            this.morePopup = null;
            this.MoreButton?.RemoveGestureListener(this);
            this.overflowItems.Clear();
        }

        void ITapGestureListener.OnTap(TapEventArgs e)
        {
            this.ShowMoreItems();
        }

        /// <summary>
        /// Measures the groups; when the toolbar sends overflow to a more button and the items do
        /// not fit the length given, the items from the first one that does not fit onwards are
        /// hidden and listed as overflow, leaving room for the more button.
        /// </summary>
        protected sealed override Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            var horizontal = this.toolbar.Orientation == ToolbarOrientation.Horizontal;
            var available = horizontal ? widthConstraint : heightConstraint;
            var oldOverflow = this.overflowItems.ToList();
            foreach (var item in this.overflowItems)
            {
                if (item.DefaultView is View view)
                {
                    view.IsVisible = true;
                }
            }

            this.overflowItems.Clear();
            var total = this.MeasureGroups(widthConstraint, heightConstraint, out var cross);

            if (this.toolbar.OverflowMode == ToolbarItemOverflowMode.MoreButton && double.IsFinite(available) && total > available)
            {
                var moreButton = this.GetMoreButton();
                var moreSize = moreButton.Measure(widthConstraint, heightConstraint);
                var spacing = Math.Max(0, this.toolbar.ItemSpacing);
                var budget = available - (horizontal ? moreSize.Width : moreSize.Height);
                double used = 0;
                foreach (var item in this.toolbar.ToolbarItems)
                {
                    if (item?.DefaultView is not View view)
                    {
                        continue;
                    }

                    var group = view.Parent as ToolbarGroupLayout;
                    if (this.overflowItems.Count == 0)
                    {
                        // The first item of a group also brings the group's edge padding.
                        var length = horizontal ? view.DesiredSize.Width : view.DesiredSize.Height;
                        var extra = group is not null && group.GetGroupChildren().First(c => c.IsVisible) == view ? 16 : spacing;
                        if (used + length + extra <= budget)
                        {
                            used += length + extra;
                            continue;
                        }
                    }

                    this.overflowItems.Add(item);
                    view.IsVisible = false;
                }

                moreButton.IsVisible = true;
                total = this.MeasureGroups(widthConstraint, heightConstraint, out cross) + (horizontal ? moreSize.Width : moreSize.Height);
                cross = Math.Max(cross, horizontal ? moreSize.Height : moreSize.Width);
            }
            else if (this.MoreButton is not null)
            {
                this.MoreButton.IsVisible = false;
            }

            if (!oldOverflow.SequenceEqual(this.overflowItems))
            {
                (this.toolbar as SfToolbar)?.RaiseMoreItemsChanged(this.overflowItems.ToList());
            }

            return horizontal ? new Size(total, cross) : new Size(cross, total);
        }

        /// <summary>
        /// Places the start group at the leading edge, the end group (then the more button) at
        /// the trailing edge and the center group in the room between them.
        /// </summary>
        protected sealed override Size ArrangeContent(Rect bounds)
        {
            var horizontal = this.toolbar.Orientation == ToolbarOrientation.Horizontal;
            var length = horizontal ? bounds.Width : bounds.Height;
            var more = this.MoreButton is { IsVisible: true } ? this.MoreButton : null;
            var moreLength = more is null ? 0 : horizontal ? more.DesiredSize.Width : more.DesiredSize.Height;
            var leadLength = GroupLength(this.leadingGroup, horizontal);
            var trailLength = GroupLength(this.trailingGroup, horizontal);
            var centerLength = Math.Max(0, length - leadLength - trailLength - moreLength);

            this.ArrangeSegment(this.leadingGroup, bounds, 0, leadLength, horizontal);
            this.ArrangeSegment(this.centerGroup, bounds, leadLength, centerLength, horizontal);
            this.ArrangeSegment(this.trailingGroup, bounds, length - moreLength - trailLength, trailLength, horizontal);
            if (more is not null)
            {
                this.ArrangeSegment(more, bounds, length - moreLength, moreLength, horizontal);
            }

            return bounds.Size;
        }

        private static double GroupLength(ToolbarGroupLayout group, bool horizontal)
        {
            if (!group.HasVisibleChildren)
            {
                return 0;
            }

            return horizontal ? group.DesiredSize.Width : group.DesiredSize.Height;
        }

        private static SfToolbarItem? FindItemAt(ToolbarGroupLayout group, Point point)
        {
            foreach (var child in group.GetGroupChildren())
            {
                if (child.IsVisible && child.Frame.Contains(point))
                {
                    return group.OrderedItems.FirstOrDefault(i => i is not null && i.DefaultView == child) as SfToolbarItem;
                }
            }

            return null;
        }

        private static void DisposeItemView(BaseToolbarItem? item, View view)
        {
            if (item is SfToolbarItem toolbarItem)
            {
                toolbarItem.DisposeToolBarItem();
            }
            else if (view is SeparatorView separatorView)
            {
                separatorView.Dispose();
                if (item is not null)
                {
                    item.DefaultView = null;
                }
            }
        }

        /// <summary>
        /// Places a view at a start and length along the toolbar; right to left mirrors the start.
        /// </summary>
        private void ArrangeSegment(View view, Rect bounds, double start, double length, bool horizontal)
        {
            if (horizontal)
            {
                var x = this.IsRTL ? bounds.Right - start - length : bounds.X + start;
                view.Arrange(new Rect(x, bounds.Y, length, bounds.Height));
            }
            else
            {
                view.Arrange(new Rect(bounds.X, bounds.Y + start, bounds.Width, length));
            }
        }

        private double MeasureGroups(double widthConstraint, double heightConstraint, out double cross)
        {
            var horizontal = this.toolbar.Orientation == ToolbarOrientation.Horizontal;
            double total = 0;
            cross = 0;
            foreach (var group in new[] { this.leadingGroup, this.centerGroup, this.trailingGroup })
            {
                var size = group.Measure(horizontal ? double.PositiveInfinity : widthConstraint, horizontal ? heightConstraint : double.PositiveInfinity);
                if (!group.HasVisibleChildren)
                {
                    continue;
                }

                total += horizontal ? size.Width : size.Height;
                cross = Math.Max(cross, horizontal ? size.Height : size.Width);
            }

            return total;
        }

        private View CreateItemView(BaseToolbarItem item)
        {
            View view;
            if (item is SfToolbarItem toolbarItem)
            {
                view = toolbarItem.View != null ? new CustomToolbarItemView(toolbarItem, this.toolbar) : new DefaultToolbarItemView(toolbarItem, this.toolbar);
            }
            else
            {
                view = new SeparatorView((SeparatorToolbarItem)item, this.toolbar);
            }

            item.DefaultView = view;
            return view;
        }

        private void FillGroup(ToolbarGroupLayout group, List<BaseToolbarItem> items)
        {
            group.SetOrderedItems(items);
            foreach (var item in items)
            {
                group.InsertChildAt(group.ChildrenCount, item.DefaultView!);
            }

            group.IsVisible = items.Count > 0;
        }

        private View GetMoreButton()
        {
            if (this.MoreButton is null)
            {
                var icon = new Label
                {
                    Text = "\u22EF",
                    FontSize = 24,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                var button = new ToolbarIconButton(icon, "MoreItems", this.toolbar)
                {
                    WidthRequest = 40,
                    HeightRequest = 40,
                };
                button.AddGestureListener(this);
                this.MoreButton = button;
                this.Add(button);
            }

            return this.MoreButton;
        }

        private void UpdateHover(SfToolbarItem? item)
        {
            if (item == this.hoveredItem)
            {
                return;
            }

            (this.hoveredItem?.DefaultView as DefaultToolbarItemView)?.ClearHover();
            this.hoveredItem = item is not null && item.IsEnabled ? item : null;
            if (this.hoveredItem?.DefaultView is DefaultToolbarItemView view && !view.IsSelected)
            {
                view.UpdateHover();
            }
        }
    }
}

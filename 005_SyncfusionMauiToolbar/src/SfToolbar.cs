using System.Collections.Specialized;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// A toolbar that lays out its items in a row or column. Items that do not fit scroll, scroll
    /// through navigation buttons or go behind a more button, as <see cref="OverflowMode"/> says.
    /// Tapping an item raises <see cref="ToolBarBase.Tapped"/> and selects it; an item with an
    /// overlay toolbar shows that toolbar in place of the items.
    /// </summary>
    public partial class SfToolbar : ToolBarBase, IToolbar
    {
        /// <summary>Identifies the <see cref="Orientation"/> bindable property.</summary>
        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create(nameof(Orientation), typeof(ToolbarOrientation), typeof(SfToolbar), ToolbarOrientation.Horizontal, propertyChanged: OnLayoutPropertyChanged);

        /// <summary>Identifies the <see cref="OverflowMode"/> bindable property.</summary>
        public static readonly BindableProperty OverflowModeProperty =
            BindableProperty.Create(nameof(OverflowMode), typeof(ToolbarItemOverflowMode), typeof(SfToolbar), ToolbarItemOverflowMode.Scroll, propertyChanged: OnOverflowModeChanged);

        /// <summary>Identifies the <see cref="EnableLiquidGlassEffect"/> bindable property.</summary>
        public static readonly BindableProperty EnableLiquidGlassEffectProperty =
            BindableProperty.Create(nameof(EnableLiquidGlassEffect), typeof(bool), typeof(SfToolbar), false, propertyChanged: OnEnableLiquidGlassEffectChanged);

        /// <summary>Identifies the <see cref="CornerRadius"/> bindable property.</summary>
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(SfToolbar), 0d, propertyChanged: OnLayoutPropertyChanged);

        /// <summary>Identifies the <see cref="Name"/> bindable property.</summary>
        public static readonly BindableProperty NameProperty =
            BindableProperty.Create(nameof(Name), typeof(string), typeof(SfToolbar), string.Empty);

        /// <summary>Identifies the <see cref="ForwardButtonBackground"/> bindable property.</summary>
        public static readonly BindableProperty ForwardButtonBackgroundProperty =
            BindableProperty.Create(nameof(ForwardButtonBackground), typeof(Brush), typeof(SfToolbar), null, propertyChanged: OnNavigationButtonStyleChanged);

        /// <summary>Identifies the <see cref="ForwardButtonIconColor"/> bindable property.</summary>
        public static readonly BindableProperty ForwardButtonIconColorProperty =
            BindableProperty.Create(nameof(ForwardButtonIconColor), typeof(Color), typeof(SfToolbar), null, propertyChanged: OnNavigationButtonStyleChanged);

        /// <summary>Identifies the <see cref="BackwardButtonBackground"/> bindable property.</summary>
        public static readonly BindableProperty BackwardButtonBackgroundProperty =
            BindableProperty.Create(nameof(BackwardButtonBackground), typeof(Brush), typeof(SfToolbar), null, propertyChanged: OnNavigationButtonStyleChanged);

        /// <summary>Identifies the <see cref="BackwardButtonIconColor"/> bindable property.</summary>
        public static readonly BindableProperty BackwardButtonIconColorProperty =
            BindableProperty.Create(nameof(BackwardButtonIconColor), typeof(Color), typeof(SfToolbar), null, propertyChanged: OnNavigationButtonStyleChanged);

        private const double NavigationButtonSize = 40;
        private INotifyCollectionChanged? observedItems;
        private ToolbarIconButton? backwardButton;
        private ToolbarIconButton? forwardButton;

        /// <summary>
        /// Initializes a new instance of the <see cref="SfToolbar"/> class.
        /// </summary>
        public SfToolbar()
        {
            this.ToolbarPropertyChanged += this.OnToolbarPropertyChanged;
            this.ObserveItems();
        }

        /// <summary>
        /// Occurs when the more button is tapped, before the items that do not fit are shown; set
        /// Cancel to keep them hidden.
        /// </summary>
        public event EventHandler<ToolbarMoreButtonTappedEventArgs>? MoreButtonTapped;

        /// <summary>
        /// Occurs when the set of items that do not fit changes.
        /// </summary>
        public event EventHandler<ToolbarMoreItemsChangedEventArgs>? MoreItemsChanged;

        /// <summary>Gets or sets whether the items run in a row or a column.</summary>
        public ToolbarOrientation Orientation
        {
            get { return (ToolbarOrientation)this.GetValue(OrientationProperty); }
            set { this.SetValue(OrientationProperty, value); }
        }

        /// <summary>Gets or sets what happens to the items that do not fit.</summary>
        public ToolbarItemOverflowMode OverflowMode
        {
            get { return (ToolbarItemOverflowMode)this.GetValue(OverflowModeProperty); }
            set { this.SetValue(OverflowModeProperty, value); }
        }

        /// <summary>Gets or sets a value indicating whether the item groups get the glass look.</summary>
        public bool EnableLiquidGlassEffect
        {
            get { return (bool)this.GetValue(EnableLiquidGlassEffectProperty); }
            set { this.SetValue(EnableLiquidGlassEffectProperty, value); }
        }

        /// <summary>Gets or sets the corner radius the item groups are clipped to.</summary>
        public double CornerRadius
        {
            get { return (double)this.GetValue(CornerRadiusProperty); }
            set { this.SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>Gets or sets the name that identifies the toolbar.</summary>
        public string Name
        {
            get { return (string)this.GetValue(NameProperty); }
            set { this.SetValue(NameProperty, value); }
        }

        /// <summary>Gets or sets the background of the forward navigation button.</summary>
        public Brush ForwardButtonBackground
        {
            get { return (Brush)this.GetValue(ForwardButtonBackgroundProperty); }
            set { this.SetValue(ForwardButtonBackgroundProperty, value); }
        }

        /// <summary>Gets or sets the icon color of the forward navigation button.</summary>
        public Color ForwardButtonIconColor
        {
            get { return (Color)this.GetValue(ForwardButtonIconColorProperty); }
            set { this.SetValue(ForwardButtonIconColorProperty, value); }
        }

        /// <summary>Gets or sets the background of the backward navigation button.</summary>
        public Brush BackwardButtonBackground
        {
            get { return (Brush)this.GetValue(BackwardButtonBackgroundProperty); }
            set { this.SetValue(BackwardButtonBackgroundProperty, value); }
        }

        /// <summary>Gets or sets the icon color of the backward navigation button.</summary>
        public Color BackwardButtonIconColor
        {
            get { return (Color)this.GetValue(BackwardButtonIconColorProperty); }
            set { this.SetValue(BackwardButtonIconColorProperty, value); }
        }

        void IToolbar.InitializeToolbarLayout()
        {
            this.ToolbarLayout = new SfToolbarLayout(this);
            this.UpdateLayoutHost();
            this.ToolbarLayout.UpdateGroupingState(this.EnableLiquidGlassEffect);

            // Selections set before the layout existed are applied now that the items have views.
            if (this.SelectionMode == ToolbarSelectionMode.Multiple && this.SelectedItems is { Count: > 0 })
            {
                this.UpdateAndNotifySelectionChanges();
            }
            else if (this.SelectionMode == ToolbarSelectionMode.Single && this.SelectedItem?.DefaultView != null)
            {
                ToolbarHelper.UpdateItemSelection(this.SelectedItem, this.PreviousSelectedItem, this);
                this.PreviousSelectedItem = this.SelectedItem;
            }
        }

        void IToolbar.ShowOverlayToolbar(ToolbarTappedEventArgs args)
        {
            if (args.NewToolbarItem?.OverlayToolbar is SfOverlayToolbar overlayToolbar)
            {
                this.ShowOverlayToolbarView(overlayToolbar);
            }
        }

        void IToolbar.MoreButtonOnEnterClick()
        {
            this.ToolbarLayout?.ShowMoreItems();
        }

        void IToolbar.BackwardButtonOnEnterClick()
        {
            this.ScrollByPage(-1);
        }

        void IToolbar.ForwardButtonOnEnterClick()
        {
            this.ScrollByPage(1);
        }

        void IToolbar.ExtendedButtonOnEnterClick()
        {
            this.ToolbarLayout?.ShowMoreItems();
        }

        /// <summary>
        /// Shows an overlay toolbar over the items, with the back icon that leads back to them.
        /// </summary>
        internal void ShowOverlayToolbarView(SfOverlayToolbar overlayToolbar)
        {
            overlayToolbar.MainToolbarItems = this.Items;
            if (!this.Children.Contains(overlayToolbar))
            {
                this.Add(overlayToolbar);
            }

            foreach (var child in this.Children.OfType<SfOverlayToolbar>())
            {
                child.IsVisible = child == overlayToolbar;
            }

            this.SetItemsVisible(false);
            if (this.BackIcon is not null)
            {
                this.BackIcon.IsVisible = true;
            }

            this.InvalidateMeasure();
        }

        /// <summary>
        /// Hides the overlay toolbars and the back icon and shows the items again.
        /// </summary>
        internal void HideOverlayToolbarView()
        {
            foreach (var child in this.Children.OfType<SfOverlayToolbar>())
            {
                child.IsVisible = false;
            }

            if (this.BackIcon is not null)
            {
                this.BackIcon.IsVisible = false;
            }

            this.SetItemsVisible(true);
            this.InvalidateMeasure();
        }

        /// <summary>
        /// Brings the item views in line with the selection after it changed outside a tap.
        /// </summary>
        internal void UpdateSelectedItemsMoreButton()
        {
            if (this.SelectionMode == ToolbarSelectionMode.Multiple)
            {
                return;
            }

            foreach (var item in this.Items.OfType<SfToolbarItem>())
            {
                if (item != this.SelectedItem && item.DefaultView is DefaultToolbarItemView { IsSelected: true } view)
                {
                    view.ClearSelection();
                }
            }
        }

        /// <summary>
        /// Shows the backward button while the items can scroll back and the forward button while
        /// they can scroll on.
        /// </summary>
        internal void UpdateNavigationButtonsOnScroll(double scrollX, double scrollY, bool isInitial)
        {
            if (this.ScrollView is null || this.ToolbarLayout is null || this.backwardButton is null || this.forwardButton is null)
            {
                return;
            }

            var horizontal = this.Orientation == ToolbarOrientation.Horizontal;
            var offset = horizontal ? scrollX : scrollY;
            var content = horizontal ? this.ToolbarLayout.DesiredSize.Width : this.ToolbarLayout.DesiredSize.Height;
            var viewport = horizontal ? this.Width : this.Height;
            var canScrollBack = offset > 0;
            var canScrollOn = viewport > 0 && offset + viewport < content - 0.5;
            if (this.backwardButton.IsVisible != canScrollBack || this.forwardButton.IsVisible != canScrollOn)
            {
                this.backwardButton.IsVisible = canScrollBack;
                this.forwardButton.IsVisible = canScrollOn;
                this.InvalidateMeasure();
            }
        }

        /// <summary>
        /// Releases the views made for the items, so the items can be dropped or shown elsewhere.
        /// </summary>
        internal void DisposeItem()
        {
            this.ToolbarLayout?.DisposeToolbarLayout();
            this.RemoveToolbarItemParent();
        }

        /// <summary>
        /// Raises <see cref="MoreButtonTapped"/>; returns false when a handler cancels.
        /// </summary>
        internal bool RaiseMoreButtonTapped(List<BaseToolbarItem> items)
        {
            var args = new ToolbarMoreButtonTappedEventArgs { ToolbarItems = items };
            this.MoreButtonTapped?.Invoke(this, args);
            return !args.Cancel;
        }

        internal void RaiseMoreItemsChanged(List<BaseToolbarItem> items)
        {
            this.MoreItemsChanged?.Invoke(this, new ToolbarMoreItemsChangedEventArgs { ToolbarItems = items });
        }

        /// <summary>
        /// Builds the layout on first measure when no handler did so, then measures the items in
        /// the room left by the back icon and the navigation buttons.
        /// </summary>
        protected override Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            if (this.ToolbarLayout is null)
            {
                this.SetToolbarItemParent();
                ((IToolbar)this).InitializeToolbarLayout();
            }

            var horizontal = this.Orientation == ToolbarOrientation.Horizontal;
            var width = widthConstraint;
            var height = heightConstraint;
            if (this.BackIcon is { IsVisible: true })
            {
                this.UpdateBackIconSize(horizontal, ref width, ref height);
            }

            double buttons = 0;
            foreach (var button in this.NavigationButtons())
            {
                button.Measure(widthConstraint, heightConstraint);
                buttons += NavigationButtonSize;
            }

            double mainLength = 0, crossLength = 0;
            foreach (var child in this.Children.OfType<View>())
            {
                if (!child.IsVisible || child == this.backwardButton || child == this.forwardButton)
                {
                    continue;
                }

                var size = child == this.BackIcon
                    ? child.Measure(widthConstraint, heightConstraint)
                    : child.Measure(horizontal ? width - buttons : width, horizontal ? height : height - buttons);
                if (child != this.BackIcon)
                {
                    mainLength = Math.Max(mainLength, horizontal ? size.Width : size.Height);
                }

                crossLength = Math.Max(crossLength, horizontal ? size.Height : size.Width);
            }

            mainLength += buttons + (this.BackIcon is { IsVisible: true } ? 56 : 0);
            var measured = horizontal ? new Size(mainLength, crossLength) : new Size(crossLength, mainLength);
            return new Size(
                double.IsFinite(widthConstraint) ? Math.Min(widthConstraint, measured.Width) : measured.Width,
                double.IsFinite(heightConstraint) ? Math.Min(heightConstraint, measured.Height) : measured.Height);
        }

        /// <summary>
        /// Arranges the back icon and overlay toolbar when an overlay is shown; otherwise gives the
        /// items the whole toolbar, less the visible navigation buttons at both ends.
        /// </summary>
        protected override Size ArrangeContent(Rect bounds)
        {
            var horizontal = this.Orientation == ToolbarOrientation.Horizontal;
            if (this.BackIcon is { IsVisible: true })
            {
                this.ArrangeBackIconAndContent(bounds, horizontal);
                return bounds.Size;
            }

            var content = bounds;
            if (this.backwardButton is { IsVisible: true })
            {
                this.backwardButton.Arrange(horizontal ? new Rect(bounds.X, bounds.Y, NavigationButtonSize, bounds.Height) : new Rect(bounds.X, bounds.Y, bounds.Width, NavigationButtonSize));
                content = horizontal ? new Rect(content.X + NavigationButtonSize, content.Y, content.Width - NavigationButtonSize, content.Height) : new Rect(content.X, content.Y + NavigationButtonSize, content.Width, content.Height - NavigationButtonSize);
            }

            if (this.forwardButton is { IsVisible: true })
            {
                this.forwardButton.Arrange(horizontal ? new Rect(bounds.Right - NavigationButtonSize, bounds.Y, NavigationButtonSize, bounds.Height) : new Rect(bounds.X, bounds.Bottom - NavigationButtonSize, bounds.Width, NavigationButtonSize));
                content = horizontal ? new Rect(content.X, content.Y, content.Width - NavigationButtonSize, content.Height) : new Rect(content.X, content.Y, content.Width, content.Height - NavigationButtonSize);
            }

            foreach (var child in this.Children.OfType<View>())
            {
                if (child.IsVisible && child != this.backwardButton && child != this.forwardButton)
                {
                    child.Arrange(content);
                }
            }

            if (this.OverflowMode == ToolbarItemOverflowMode.NavigationButtons && this.ScrollView is not null)
            {
                this.UpdateNavigationButtonsOnScroll(this.ScrollView.ScrollX, this.ScrollView.ScrollY, true);
            }

            return bounds.Size;
        }

        private static void OnLayoutPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfToolbar toolbar && toolbar.ToolbarLayout is not null)
            {
                toolbar.UpdateLayoutHost();
                var horizontal = toolbar.Orientation == ToolbarOrientation.Horizontal;
                foreach (var view in toolbar.Items.Select(i => i.DefaultView).OfType<DefaultToolbarItemView>())
                {
                    view.HorizontalOptions = horizontal ? LayoutOptions.Fill : LayoutOptions.Center;
                    view.VerticalOptions = horizontal ? LayoutOptions.Center : LayoutOptions.Fill;
                }

                toolbar.ToolbarLayout.RefreshItems();
                toolbar.InvalidateMeasure();
            }
        }

        private static void OnNavigationButtonStyleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as SfToolbar)?.UpdateNavigationButtonStyle();
        }

        private static void OnOverflowModeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            OnLayoutPropertyChanged(bindable, oldValue, newValue);
        }

        private static void OnEnableLiquidGlassEffectChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfToolbar toolbar)
            {
                toolbar.ToolbarLayout?.UpdateGroupingState(toolbar.EnableLiquidGlassEffect);
                foreach (var overlayToolbar in toolbar.Children.OfType<SfOverlayToolbar>())
                {
                    overlayToolbar.UpdateLiquidGlassEffect();
                }
            }
        }

        /// <summary>
        /// Puts the items layout straight in the toolbar when the overflow goes to a more button,
        /// or in a scroll view otherwise; the navigation buttons come with that mode only.
        /// </summary>
        private void UpdateLayoutHost()
        {
            if (this.ToolbarLayout is null)
            {
                return;
            }

            var horizontal = this.Orientation == ToolbarOrientation.Horizontal;
            if (this.OverflowMode == ToolbarItemOverflowMode.MoreButton)
            {
                if (this.ScrollView is not null)
                {
                    this.ScrollView.ScrollChanged -= this.OnScrollViewScrollChanged;
                    this.ScrollView.Content = null;
                    this.Remove(this.ScrollView);
                    this.ScrollView = null;
                }

                if (!this.Children.Contains(this.ToolbarLayout))
                {
                    this.Insert(0, this.ToolbarLayout);
                }
            }
            else
            {
                if (this.Children.Contains(this.ToolbarLayout))
                {
                    this.Remove(this.ToolbarLayout);
                }

                if (this.ScrollView is null)
                {
                    this.ScrollView = new SfInteractiveScrollView();
                    this.ScrollView.ScrollChanged += this.OnScrollViewScrollChanged;
                    this.Insert(0, this.ScrollView);
                }

                this.ScrollView.Orientation = horizontal ? ScrollOrientation.Horizontal : ScrollOrientation.Vertical;
                this.ScrollView.Content = this.ToolbarLayout;
            }

            if (this.OverflowMode == ToolbarItemOverflowMode.NavigationButtons)
            {
                this.backwardButton ??= this.CreateNavigationButton("BackwardButton", "\u2039");
                this.forwardButton ??= this.CreateNavigationButton("ForwardButton", "\u203A");
                this.UpdateNavigationButtonStyle();
            }
            else
            {
                foreach (var button in this.NavigationButtons())
                {
                    button.IsVisible = false;
                }
            }
        }

        private ToolbarIconButton CreateNavigationButton(string key, string glyph)
        {
            var icon = new Label
            {
                Text = glyph,
                FontSize = 24,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
            var button = new ToolbarIconButton(icon, key, this) { IsVisible = false };
            button.AddGestureListener(new NavigationTapListener(this, key == "BackwardButton" ? -1 : 1));
            this.Add(button);
            return button;
        }

        private void UpdateNavigationButtonStyle()
        {
            if (this.backwardButton is not null)
            {
                this.backwardButton.Background = this.BackwardButtonBackground;
                if (this.BackwardButtonIconColor is not null)
                {
                    this.backwardButton.UpdateIconColor(this.BackwardButtonIconColor);
                }
            }

            if (this.forwardButton is not null)
            {
                this.forwardButton.Background = this.ForwardButtonBackground;
                if (this.ForwardButtonIconColor is not null)
                {
                    this.forwardButton.UpdateIconColor(this.ForwardButtonIconColor);
                }
            }
        }

        private IEnumerable<ToolbarIconButton> NavigationButtons()
        {
            if (this.backwardButton is { IsVisible: true })
            {
                yield return this.backwardButton;
            }

            if (this.forwardButton is { IsVisible: true })
            {
                yield return this.forwardButton;
            }
        }

        /// <summary>
        /// Scrolls the items one view length back (-1) or on (1).
        /// </summary>
        private void ScrollByPage(int direction)
        {
            if (this.ScrollView is null)
            {
                return;
            }

            if (this.Orientation == ToolbarOrientation.Horizontal)
            {
                this.ScrollView.ScrollToAsync(Math.Max(0, this.ScrollView.ScrollX + (direction * this.ScrollView.Width)), this.ScrollView.ScrollY, true);
            }
            else
            {
                this.ScrollView.ScrollToAsync(this.ScrollView.ScrollX, Math.Max(0, this.ScrollView.ScrollY + (direction * this.ScrollView.Height)), true);
            }
        }

        private void SetItemsVisible(bool isVisible)
        {
            if (this.ScrollView is not null)
            {
                this.ScrollView.IsVisible = isVisible;
            }
            else if (this.ToolbarLayout is not null)
            {
                this.ToolbarLayout.IsVisible = isVisible;
            }
        }

        private void ObserveItems()
        {
            if (this.observedItems is not null)
            {
                this.observedItems.CollectionChanged -= this.OnItemsCollectionChanged;
            }

            this.observedItems = this.Items as INotifyCollectionChanged;
            if (this.observedItems is not null)
            {
                this.observedItems.CollectionChanged += this.OnItemsCollectionChanged;
            }
        }

        private void OnItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems is not null)
            {
                foreach (var item in e.OldItems.OfType<BaseToolbarItem>())
                {
                    if (item.Parent == this)
                    {
                        item.Parent = null;
                    }

                    if (item is SfToolbarItem toolbarItem)
                    {
                        if (this.SelectedItem == toolbarItem)
                        {
                            this.SelectedItem = null;
                        }

                        this.SelectedItems?.Remove(toolbarItem);
                        this.InternalSelectedItems.Remove(toolbarItem);
                    }
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                this.DeselectItemsNotInItems();
            }

            if (this.ToolbarLayout is not null)
            {
                this.SetToolbarItemParent();
                this.ToolbarLayout.RefreshItems();
            }

            this.InvalidateMeasure();
        }

        /// <summary>
        /// Deselects, through SelectedItem and SelectedItems, the items a reset or a new Items list left out; a null Items list deselects nothing until the next list.
        /// </summary>
        private void DeselectItemsNotInItems()
        {
            if (this.SelectedItem is not null && this.Items?.Contains(this.SelectedItem) == false)
            {
                this.SelectedItem = null;
            }

            // The internal selection is emptied here too, because the SelectedItems handler skips items no longer in Items.
            var oldSelectedItems = new List<SfToolbarItem>(this.InternalSelectedItems);
            foreach (var item in this.SelectedItems?.Where(i => this.Items?.Contains(i) == false).ToList() ?? new List<SfToolbarItem>())
            {
                this.InternalSelectedItems.Remove(item);
                this.SelectedItems?.Remove(item);
            }

            if (oldSelectedItems.Count != this.InternalSelectedItems.Count)
            {
                this.InvokeSelectionChangedEvent(oldSelectedItems, new List<SfToolbarItem>(this.InternalSelectedItems));
            }
        }

        private void OnToolbarPropertyChanged(object? sender, ToolbarPropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(this.Items):
                    if (e.OldValue is IList<BaseToolbarItem> oldItems)
                    {
                        foreach (var item in oldItems.Where(i => i?.Parent == this))
                        {
                            item.Parent = null;
                        }
                    }

                    this.ObserveItems();
                    this.DeselectItemsNotInItems();
                    if (this.ToolbarLayout is not null)
                    {
                        if (this.Items is not null)
                        {
                            this.SetToolbarItemParent();
                        }

                        this.ToolbarLayout.RefreshItems();

                        // A kept selection whose view was dropped with a null list is marked on its new view.
                        if (this.SelectionMode == ToolbarSelectionMode.Single)
                        {
                            ToolbarHelper.UpdateItemSelection(this.SelectedItem, this.PreviousSelectedItem, this);
                        }
                        else
                        {
                            foreach (var item in this.InternalSelectedItems)
                            {
                                (item.DefaultView as DefaultToolbarItemView)?.UpdateSelection();
                            }
                        }
                    }

                    this.InvalidateMeasure();
                    break;
                case nameof(this.ItemSpacing):
                    this.ToolbarLayout?.RefreshItems();
                    this.InvalidateMeasure();
                    break;
                case nameof(this.SelectionCornerRadius):
                case nameof(this.DividedLineStroke):
                case nameof(this.DividedLineStrokeThickness):
                    this.InvalidateDrawable();
                    break;
            }
        }

        /// <summary>
        /// Scrolls the items when a navigation button is tapped.
        /// </summary>
        private sealed class NavigationTapListener : ITapGestureListener
        {
            private readonly SfToolbar toolbar;
            private readonly int direction;

            internal NavigationTapListener(SfToolbar toolbar, int direction)
            {
                this.toolbar = toolbar;
                this.direction = direction;
            }

            public void OnTap(TapEventArgs e)
            {
                this.toolbar.ScrollByPage(this.direction);
            }
        }
    }
}

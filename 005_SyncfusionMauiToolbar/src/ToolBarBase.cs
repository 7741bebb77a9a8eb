using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// Represents the base class for toolbars, holding the items, selection, and interaction events.
    /// </summary>
    public abstract class ToolBarBase : SfView, IToolbarView, Core.Internals.ITouchListener
    {
        /// <summary>
        /// Identifies the <see cref="Items"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ItemsProperty =
            BindableProperty.Create(nameof(Items), typeof(IList<BaseToolbarItem>), typeof(ToolBarBase), null, BindingMode.OneWay, null, OnItemsChanged, null, null, bindable => new ObservableCollection<BaseToolbarItem>());

        /// <summary>
        /// Identifies the <see cref="ItemSpacing"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ItemSpacingProperty =
            BindableProperty.Create(nameof(ItemSpacing), typeof(double), typeof(ToolBarBase), null, BindingMode.OneWay, null, OnItemSpacingChanged, null, null, _ => 16d);

        /// <summary>
        /// Identifies the <see cref="ToolTipSettings"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ToolTipSettingsProperty =
            BindableProperty.Create(nameof(ToolTipSettings), typeof(ToolbarToolTipSettings), typeof(ToolBarBase), null, BindingMode.OneWay, null, OnToolTipSettingsChanged, null, null, bindable => new ToolbarToolTipSettings());

        /// <summary>
        /// Identifies the <see cref="TappedCommand"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(ToolBarBase));

        /// <summary>
        /// Identifies the <see cref="SelectionChangedCommand"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SelectionChangedCommandProperty =
            BindableProperty.Create(nameof(SelectionChangedCommand), typeof(ICommand), typeof(ToolBarBase));

        /// <summary>
        /// Identifies the <see cref="ItemTouchInteractionCommand"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ItemTouchInteractionCommandProperty =
            BindableProperty.Create(nameof(ItemTouchInteractionCommand), typeof(ICommand), typeof(ToolBarBase));

        /// <summary>
        /// Identifies the <see cref="ItemLongPressedCommand"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ItemLongPressedCommandProperty =
            BindableProperty.Create(nameof(ItemLongPressedCommand), typeof(ICommand), typeof(ToolBarBase));

        /// <summary>
        /// Identifies the <see cref="SelectionMode"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(ToolbarSelectionMode), typeof(ToolBarBase), ToolbarSelectionMode.Single, BindingMode.OneWay, null, OnSelectionModePropertyChanged);

        /// <summary>
        /// Identifies the <see cref="DividedLineStrokeThickness"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DividedLineStrokeThicknessProperty =
            BindableProperty.Create(nameof(DividedLineStrokeThickness), typeof(double), typeof(ToolBarBase), 1d, BindingMode.OneWay, null, OnDividedLineStrokeThicknessChanged);

        /// <summary>
        /// Identifies the <see cref="DividedLineStroke"/> Bindable property.
        /// </summary>
        public static readonly BindableProperty DividedLineStrokeProperty =
            BindableProperty.Create(nameof(DividedLineStroke), typeof(Color), typeof(ToolBarBase), null, BindingMode.OneWay, null, OnDividedLineStrokeChanged, null, null, bindable => Color.FromRgba("#CAC4D0"));

        /// <summary>
        /// Identifies the <see cref="SelectionCornerRadius"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SelectionCornerRadiusProperty =
            BindableProperty.Create(
                nameof(SelectionCornerRadius),
                typeof(double),
                typeof(ToolBarBase),
                4d,
                BindingMode.OneWay,
                propertyChanged: OnSelectionCornerRadiusChanged);

        /// <summary>
        /// Identifies the <see cref="SelectedItems"/> bindable property.
        /// </summary>
        /// <remarks>
        /// <para><bold>Multiple selection</bold></para>
        /// <para>• When <c>SelectionMode</c> is Multiple, set <c>SelectedItems</c> to control selection.</para>
        /// <para>• By default, <c>SelectedItems</c> is empty. You can pre-set it before the Toolbar renders to specify which items are selected.</para>
        /// <para>• Set <c>SelectedItems</c> to <c>null</c> to deselect all.</para>
        /// <para><bold>Pre-selecting items when Multiple mode:</bold></para>
        /// <code>
        /// var items = new ObservableCollection&lt;SfToolbarItem&gt;();
        /// items.Add(_item11);
        /// items.Add(_item12);
        /// items.Add(_item13);
        ///
        /// TestToolbar.SelectionMode = ToolbarSelectionMode.Multiple;
        /// TestToolbar.SelectedItems = items;
        /// </code>
        ///
        /// <para><bold>Reading selected items:</bold></para>
        /// <code>
        /// BindableLayout.SetItemsSource(SelectedItemsContainer, TestToolbar.SelectedItems);
        /// </code>
        /// </remarks>
        public static readonly BindableProperty SelectedItemsProperty =
            BindableProperty.Create(
                nameof(SelectedItems),
                typeof(ObservableCollection<SfToolbarItem>),
                typeof(ToolBarBase),
                null,
                BindingMode.OneWay,
                propertyChanged: OnSelectedItemsChanged,
                defaultValueCreator: bindable => new ObservableCollection<SfToolbarItem>());

        /// <summary>
        /// Identifies the <see cref="SelectedItem"/> bindable property.
        /// </summary>
        /// <remarks>
        /// <para><bold>Single selection</bold></para>
        /// <para>• When <c>SelectionMode</c> is Single, set <c>SelectedItem</c> to control selection. By default, it is null.</para>
        /// <para>• Pre-select any item before the Toolbar renders to specify which item is selected.</para>
        /// <para>• Set it to <c>null</c> to deselect the item. The selected item is available in <c>SelectedItem</c>.</para>
        /// <para><bold>Pre-selecting an item when Single mode:</bold></para>
        /// <code>
        /// TestToolbar.SelectionMode = ToolbarSelectionMode.Single;
        /// TestToolbar.SelectedItem = _item12;
        /// </code>
        ///
        /// <para><bold>Reading the selected item:</bold></para>
        /// <code>
        /// ContentView.BindingContext = TestToolbar.SelectedItem;
        /// </code>
        /// </remarks>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(
                nameof(SelectedItem),
                typeof(SfToolbarItem),
                typeof(ToolBarBase),
                null,
                BindingMode.OneWay,
                propertyChanged: OnSelectedItemChanged);

        /// <summary>
        /// Represents the backing storage list for the selected Toolbar items.
        /// </summary>
        internal readonly ObservableCollection<SfToolbarItem> InternalSelectedItems;
        /// <summary>
        /// This is the fixed extent of the back icon along the toolbar's main axis. It is reserved
        /// when measuring and arranging.
        /// </summary>
        private const double BackButtonSize = 56;
        /// <summary>
        /// This list is used by the Single mode path when a selection is cleared.
        /// </summary>
        private readonly List<SfToolbarItem> _selectedToolbarItem = new();

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolBarBase"/> class.
        /// </summary>
        internal ToolBarBase()
        {
            // This is the selection state the toolbar actually keeps. SelectedItems is the
            // collection that users edit.
            InternalSelectedItems = new ObservableCollection<SfToolbarItem>();

            // Initialize Touch listener
            Core.Internals.TouchListenerExtension.AddTouchListener(this, this);

            // The default value creator gives each instance its own empty SelectedItems
            // collection. Subscribing here tracks edits to it before any collection is assigned.
            if (SelectedItems is not null)
            {
                SelectedItems.CollectionChanged -= OnSelectedItemsCollectionChanged;
                SelectedItems.CollectionChanged += OnSelectedItemsCollectionChanged;
            }
        }

        /// <summary>
        /// Occurs when an item in the toolbar is tapped.
        /// </summary>
        public event EventHandler<ToolbarTappedEventArgs>? Tapped;

        /// <summary>
        /// Occurs when the selected item(s) are changed in the toolbar.
        /// </summary>
        public event EventHandler<ToolbarSelectionChangedEventArgs>? SelectionChanged;

        /// <summary>
        /// Occurs when a touch interaction with an item is performed (like Drag, Hover).
        /// </summary>
        public event EventHandler<ToolbarItemTouchInteractionEventArgs>? ItemTouchInteraction;

        /// <summary>
        /// Occurs when the item in the toolbar is long pressed.
        /// </summary>
        public event EventHandler<ToolbarItemLongPressedEventArgs>? ItemLongPressed;

        /// <summary>
        /// Occurs when a property of the toolbar is changed.
        /// </summary>
        internal event EventHandler<ToolbarPropertyChangedEventArgs>? ToolbarPropertyChanged;

        /// <summary>
        /// Occurs when the scroll position changes in the Toolbar.
        /// </summary>
        internal event EventHandler<Core.Internals.ScrollChangedEventArgs>? ScrollChanged;

        /// <summary>
        /// Gets or sets the collection of toolbar items displayed in the <see cref="ToolBarBase"/>.
        /// </summary>
        public IList<BaseToolbarItem> Items
        {
            get { return (IList<BaseToolbarItem>)this.GetValue(ItemsProperty); }
            set { this.SetValue(ItemsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the distance between each item in the toolbar.
        /// </summary>
        public double ItemSpacing
        {
            get { return (double)this.GetValue(ItemSpacingProperty); }
            set { this.SetValue(ItemSpacingProperty, value); }
        }

        /// <summary>
        /// Gets or sets the settings to customize tooltips.
        /// </summary>
        public ToolbarToolTipSettings ToolTipSettings
        {
            get { return (ToolbarToolTipSettings)this.GetValue(ToolTipSettingsProperty); }
            set { this.SetValue(ToolTipSettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating the selection behavior of the toolbar. The single and multiple
        /// selections are the two available options.
        /// </summary>
        /// <remarks>
        /// <para><bold>Default value:</bold> Toolbar selection mode is enabled with default value as <see cref="ToolbarSelectionMode.Single">Single</see> selection mode.</para>
        ///
        /// <para><bold>Selection mode:</bold> in <see cref="ToolbarSelectionMode.Multiple">Multiple</see> selection mode, a user can select multiple items in the Toolbar.</para>
        ///
        /// <para><bold>Read selected items:</bold> use <c>SelectedItems</c> and <c>SelectedItem</c> properties to identify the selected items.</para>
        /// <code>
        /// // Single selection: read the currently selected toolbar item.
        /// TestToolbar.SelectionMode = ToolbarSelectionMode.Single;
        /// ContentView.BindingContext = TestToolbar.SelectedItem;
        ///
        /// // Multiple selection: read all selected toolbar items.
        /// TestToolbar.SelectionMode = ToolbarSelectionMode.Multiple;
        /// BindableLayout.SetItemsSource(SelectedItemsContainer, TestToolbar.SelectedItems);
        /// </code>
        /// </remarks>
        public ToolbarSelectionMode SelectionMode
        {
            get { return (ToolbarSelectionMode)this.GetValue(SelectionModeProperty); }
            set { this.SetValue(SelectionModeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the divider line in the toolbar.
        /// </summary>
        public Color DividedLineStroke
        {
            get { return (Color)this.GetValue(DividedLineStrokeProperty); }
            set { this.SetValue(DividedLineStrokeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the thickness of the divider line in the toolbar.
        /// </summary>
        /// <value>The default value is 1.</value>
        public double DividedLineStrokeThickness
        {
            get => (double)GetValue(DividedLineStrokeThicknessProperty);
            set => SetValue(DividedLineStrokeThicknessProperty, value);
        }

        /// <summary>
        /// Gets or sets the corner radius of the selected toolbar item's highlight background.
        /// </summary>
        /// <value>The default value is 4.</value>
        public double SelectionCornerRadius
        {
            get => (double)GetValue(SelectionCornerRadiusProperty);
            set => SetValue(SelectionCornerRadiusProperty, value);
        }

        /// <summary>
        /// Gets or sets the collection of selected toolbar items. This collection represents the items that have been selected by the users.
        /// </summary>
        /// <remarks>
        /// <para><bold>Selection mode:</bold> in <see cref="ToolbarSelectionMode.Multiple">Multiple</see> selection mode, a user can select multiple items in the Toolbar.</para>
        ///
        /// <para><bold>Read selected items:</bold> use <c>SelectedItems</c> and <c>SelectedItem</c> properties to identify the selected items.</para>
        /// <code>
        /// // Single selection: read the currently selected toolbar item.
        /// TestToolbar.SelectionMode = ToolbarSelectionMode.Single;
        /// ContentView.BindingContext = TestToolbar.SelectedItem;
        ///
        /// // Multiple selection: read all selected toolbar items.
        /// TestToolbar.SelectionMode = ToolbarSelectionMode.Multiple;
        /// BindableLayout.SetItemsSource(SelectedItemsContainer, TestToolbar.SelectedItems);
        /// </code>
        /// </remarks>
        /// <value>
        /// An observable collection of <see cref="SfToolbarItem"/> that represents the selected items in the toolbar.
        /// The default value is an empty collection.
        /// </value>
        public ObservableCollection<SfToolbarItem>? SelectedItems
        {
            get { return this.GetValue(SelectedItemsProperty) as ObservableCollection<SfToolbarItem>; }
            set { this.SetValue(SelectedItemsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the currently selected item from the toolbar.
        /// </summary>
        /// <remarks>
        /// <para><bold>Selection mode:</bold> in <see cref="ToolbarSelectionMode.Single">Single</see> selection mode, a user can select one item in the Toolbar.</para>
        ///
        /// <para><bold>Read selected items:</bold> use <c>SelectedItems</c> and <c>SelectedItem</c> properties to identify the selected items.</para>
        ///
        /// <code>
        /// // Single selection: read the currently selected toolbar item.
        /// TestToolbar.SelectionMode = ToolbarSelectionMode.Single;
        /// ContentView.BindingContext = TestToolbar.SelectedItem;
        ///
        /// // Multiple selection: read all selected toolbar items.
        /// TestToolbar.SelectionMode = ToolbarSelectionMode.Multiple;
        /// BindableLayout.SetItemsSource(SelectedItemsContainer, TestToolbar.SelectedItems);
        /// </code>
        /// </remarks>
        public SfToolbarItem? SelectedItem
        {
            get { return this.GetValue(SelectedItemProperty) as SfToolbarItem; }
            set { this.SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// Gets or sets a command that is executed when an item in the toolbar is tapped.
        /// </summary>
        public ICommand? TappedCommand
        {
            get { return (ICommand?)this.GetValue(TappedCommandProperty); }
            set { this.SetValue(TappedCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets a command that is executed when the selection changes in the toolbar.
        /// </summary>
        public ICommand? SelectionChangedCommand
        {
            get { return (ICommand?)this.GetValue(SelectionChangedCommandProperty); }
            set { this.SetValue(SelectionChangedCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets a command that is executed when an item in the toolbar is touch interacted.
        /// </summary>
        public ICommand? ItemTouchInteractionCommand
        {
            get { return (ICommand?)this.GetValue(ItemTouchInteractionCommandProperty); }
            set { this.SetValue(ItemTouchInteractionCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets a command that is executed when an item in the toolbar is long pressed.
        /// </summary>
        public ICommand? ItemLongPressedCommand
        {
            get { return (ICommand?)this.GetValue(ItemLongPressedCommandProperty); }
            set { this.SetValue(ItemLongPressedCommandProperty, value); }
        }

        /// <summary>
        /// This is null when the instance does not implement IToolbar.
        /// </summary>
        IToolbar IToolbarView.ToolbarView => this as IToolbar;

        double IToolbarView.DefaultPadding => DefaultPadding;

        IList<BaseToolbarItem> IToolbarView.ToolbarItems => Items;

        ObservableCollection<SfToolbarItem> IToolbarView.SelectedItems => SelectedItems;

        ObservableCollection<BaseToolbarItem> IToolbarView.LeadingItems
        {
            get => LeadingItems;
            set => LeadingItems = value;
        }

        ObservableCollection<BaseToolbarItem> IToolbarView.TrailingItems
        {
            get => TrailingItems;
            set => TrailingItems = value;
        }

        ObservableCollection<BaseToolbarItem> IToolbarView.CenterItems
        {
            get => CenterItems;
            set => CenterItems = value;
        }

        Core.Internals.SfInteractiveScrollView IToolbarView.ScrollView => ScrollView;

        /// <summary>
        /// The value is read from this SfToolbar, then from a parent SfToolbar, and otherwise
        /// defaults to Horizontal. The members below follow the same fallback with their own
        /// defaults.
        /// </summary>
        ToolbarOrientation IToolbarView.Orientation => this is SfToolbar toolbar ? toolbar.Orientation : base.Parent is SfToolbar parentToolbarRef ? parentToolbarRef.Orientation : ToolbarOrientation.Horizontal;

        ToolbarItemOverflowMode IToolbarView.OverflowMode => this is SfToolbar toolbar ? toolbar.OverflowMode : base.Parent is SfToolbar parentToolbar ? parentToolbar.OverflowMode : ToolbarItemOverflowMode.Scroll;

        ToolbarToolTipSettings IToolbarView.ToolTipSettings => ToolTipSettings;

        double IToolbarView.ItemSpacing => ItemSpacing;

        ToolbarSelectionMode IToolbarView.SelectionMode => SelectionMode;

        double IToolbarView.SelectionCornerRadius => SelectionCornerRadius;

        /// <summary>
        /// Gets the <see cref="SfToolbarLayout"/> for ToolBarBase.
        /// </summary>
        internal SfToolbarLayout? ToolbarLayout { get; set; }

        SfToolbarLayout? IToolbarView.ToolbarLayout => ToolbarLayout;

        SfToolbarItem? IToolbarView.SelectedItem
        {
            get => SelectedItem;
            set => SelectedItem = value;
        }

        SfToolbarItem? IToolbarView.PreviousSelectedItem
        {
            get => PreviousSelectedItem;
            set => PreviousSelectedItem = value;
        }

        /// <summary>
        /// Gets or sets the previously selected Toolbar item.
        /// </summary>
        internal SfToolbarItem? PreviousSelectedItem { get; set; }

        /// <summary>
        /// Gets or sets the back icon used to return from an overlay toolbar in the <see cref="ToolBarBase"/>.
        /// </summary>
        internal View? BackIcon { get; set; }

        List<SfToolbarItem> IToolbarView.SelectedToolbarItem => SelectedToolbarItem;

        bool IToolbarView.EnableLiquidGlassEffect => this is SfToolbar toolbar ? toolbar.EnableLiquidGlassEffect : base.Parent is SfToolbar parentToolbar && parentToolbar.EnableLiquidGlassEffect;

        double IToolbarView.CornerRadius => this is SfToolbar toolbar ? toolbar.CornerRadius : base.Parent is SfToolbar parentToolbar ? parentToolbar.CornerRadius : 0;

        bool IToolbarView.IsRTL => ToolbarHelper.GetEffectiveFlowDirection(this) == FlowDirection.RightToLeft;

        /// <summary>
        /// Gets the list of selected Toolbar items.
        /// </summary>
        internal List<SfToolbarItem> SelectedToolbarItem => _selectedToolbarItem;

        /// <summary>
        /// Gets or sets a collection of leading items in the Toolbar item.
        /// </summary>
        internal ObservableCollection<BaseToolbarItem>? LeadingItems { get; set; }

        /// <summary>
        /// Gets or sets a collection of trailing items in the Toolbar item.
        /// </summary>
        internal ObservableCollection<BaseToolbarItem>? TrailingItems { get; set; }

        /// <summary>
        /// Gets or sets a collection of center items in the Toolbar item.
        /// </summary>
        internal ObservableCollection<BaseToolbarItem>? CenterItems { get; set; }

        /// <summary>
        /// Gets or sets the internal ScrollView.
        /// </summary>
        internal Core.Internals.SfInteractiveScrollView? ScrollView { get; set; }

        /// <summary>
        /// Gets or sets the padding value for the toolbar items.
        /// </summary>
        internal double DefaultPadding { get; set; } = 20;

        /// <summary>
        /// Handles touch events on the Toolbar and propagate it to child overlay toolbars if the back icon is visible.
        /// </summary>
        /// <param name="e">The PointerEventArgs instance containing the event data.</param>
        public void OnTouch(Core.Internals.PointerEventArgs e)
        {
            // Touches are forwarded to overlay toolbars only while the back icon is visible.
            if (BackIcon is null)
            {
                return;
            }

            if (BackIcon.IsVisible)
            {
                foreach (var child in Children)
                {
                    if (child is SfOverlayToolbar overlayToolbar)
                    {
                        overlayToolbar.OnTouchInteraction(e);
                    }
                }
            }
        }

        void IToolbarView.InvokeTappedEvent(SfToolbarItem arg1, SfToolbarItem arg2)
        {
            // The overlay toolbar gets the main items so it can restore them when leaving the
            // overlay.
            if (arg1.OverlayToolbar != null)
            {
                //To set the MainToolbarItem back to the overlay toolbar
                arg1.OverlayToolbar.MainToolbarItems = Items;
            }

            ((IToolbarView)this).TriggerTapCommand(new ToolbarTappedEventArgs { NewToolbarItem = arg1, PreviousToolbarItem = arg2 });
        }

        /// <summary>
        /// Determines whether the TapCommand can be raised based on the availability of the <see cref="Tapped"/> event handler or <see cref="TappedCommand"/>.
        /// </summary>
        /// <returns><c>true</c> if either the <see cref="Tapped"/> event handler or <see cref="TappedCommand"/> is not null; otherwise, <c>false</c>.</returns>
        bool IToolbarView.CanRaiseTapCommand()
        {
            return Tapped != null || TappedCommand != null;
        }

        void IToolbarView.TriggerTapCommand(ToolbarTappedEventArgs arg)
        {
            var toolbarView = ((IToolbarView)this).ToolbarView;

            // The overlay toolbar is shown before the handler check, so it opens even when no
            // Tapped handler or TappedCommand is set.
            toolbarView?.ShowOverlayToolbar(arg);

            if (!((IToolbarView)this).CanRaiseTapCommand())
            {
                return;
            }

            // Only one route is used: an attached event handler takes precedence, and the command
            // runs only when no handler is present.
            if (this.Tapped is not null)
            {
                this.Tapped(this, arg);
                return;
            }

            // The command is non-null here: CanRaiseTapCommand returned true and Tapped is null.
            if (this.TappedCommand!.CanExecute(arg))
            {
                this.TappedCommand.Execute(arg);
            }
        }

        void IToolbarView.TriggerSelectionChangedCommand(ToolbarSelectionChangedEventArgs arg)
        {
            if (!((IToolbarView)this).CanRaiseSelectionChangedCommand())
            {
                return;
            }

            // As with taps, the event takes precedence over the command; only one of them runs.
            if (this.SelectionChanged is not null)
            {
                this.SelectionChanged(this, arg);
                return;
            }

            if (this.SelectionChangedCommand!.CanExecute(arg))
            {
                this.SelectionChangedCommand.Execute(arg);
            }
        }

        void IToolbarView.InvokeSelectionChangedEvent(List<SfToolbarItem> arg1, List<SfToolbarItem> arg2)
        {
            ((IToolbarView)this).TriggerSelectionChangedCommand(new ToolbarSelectionChangedEventArgs { NewToolbarItems = arg1, OldToolbarItems = arg2 });
        }

        void IToolbarView.InvokeTouchEvent(SfToolbarItem arg1, ToolbarItemPointerActions arg2)
        {
            ((IToolbarView)this).TriggerTouchCommand(new ToolbarItemTouchInteractionEventArgs { ToolbarItem = arg1, PointerActions = arg2 });
        }

        void IToolbarView.InvokeLongPressEvent(SfToolbarItem arg1)
        {
            ((IToolbarView)this).TriggerLongPressCommand(new ToolbarItemLongPressedEventArgs { ToolbarItem = arg1 });
        }

        bool IToolbarView.CanRaiseTouchCommand()
        {
            return ItemTouchInteraction != null || ItemTouchInteractionCommand != null;
        }

        bool IToolbarView.CanRaiseLongPressCommand()
        {
            return ItemLongPressed != null || ItemLongPressedCommand != null;
        }

        void IToolbarView.TriggerTouchCommand(ToolbarItemTouchInteractionEventArgs arg)
        {
            if (!((IToolbarView)this).CanRaiseTouchCommand())
            {
                return;
            }

            // The event takes precedence over the command; only one of them runs.
            if (this.ItemTouchInteraction is not null)
            {
                this.ItemTouchInteraction(this, arg);
                return;
            }

            if (this.ItemTouchInteractionCommand!.CanExecute(arg))
            {
                this.ItemTouchInteractionCommand.Execute(arg);
            }
        }

        void IToolbarView.TriggerLongPressCommand(ToolbarItemLongPressedEventArgs arg)
        {
            if (!((IToolbarView)this).CanRaiseLongPressCommand())
            {
                return;
            }

            // The event takes precedence over the command; only one of them runs.
            if (this.ItemLongPressed is not null)
            {
                this.ItemLongPressed(this, arg);
                return;
            }

            if (this.ItemLongPressedCommand!.CanExecute(arg))
            {
                this.ItemLongPressedCommand.Execute(arg);
            }
        }

        bool IToolbarView.CanRaiseSelectionChangedCommand()
        {
            return SelectionChanged != null || SelectionChangedCommand != null;
        }

        void IToolbarView.OverlayButtonOnEnterClick()
        {
            ToolbarHelper.ReturnMainToolbarVisibility(this);
        }

        SfToolbarItem? IToolbarView.GetPreviousSelectedItem() => ToolbarLayout?.GetPreviousSelectedItem();

        void IToolbarView.UpdatePreviousSelectedItem(SfToolbarItem item) => ToolbarLayout?.UpdatePreviousSelectedItem(item);

        /// <summary>
        /// Handles the scroll event of the <see cref="ScrollView"/>.
        /// This method updates the navigation buttons visibility based on the current scroll position
        /// when the overflow mode is set to navigation buttons.
        /// </summary>
        /// <param name="sender">The source of the event, typically the <see cref="ScrollView"/>.</param>
        /// <param name="e">The event data containing the scroll position.</param>
        internal void OnScrollViewScrollChanged(object sender, Core.Internals.ScrollChangedEventArgs e)
        {
            // Raise the ScrollChanged event when scroll position changes.
            ScrollChanged?.Invoke(sender, e);

            // ScrollChanged is raised in every mode. Navigation buttons are updated only for an
            // SfToolbar in NavigationButtons mode.
            if (((IToolbarView)this).OverflowMode == ToolbarItemOverflowMode.NavigationButtons)
            {
                (this as SfToolbar)?.UpdateNavigationButtonsOnScroll(e.ScrollX, e.ScrollY, false);
            }
        }

        /// <summary>
        /// This method is responsible for releasing the child controls and the toolbar layout used by the <see cref="ToolBarBase"/>.
        /// </summary>
        /// <remarks>
        /// The method performs the following cleanup operations:
        /// <para>1. Removes all child elements from the <see cref="Children"/> collection</para>
        /// <para>2. Removes the views from the <see cref="ToolbarLayout"/></para>
        /// <para>3. Clears and releases the <see cref="ToolbarLayout"/> object</para>
        /// </remarks>
        internal void Dispose()
        {
            // The loop iterates over a copy, because removing from Children while enumerating it
            // would throw.
            foreach (var child in Children.ToList())
            {
                Children.Remove(child);
            }

            if (this.ToolbarLayout is not null)
            {
                // Removing from the end keeps the remaining indices valid as items are taken out.
                for (var i = this.ToolbarLayout.Count() - 1; i >= 0; i--)
                {
                    if (this.ToolbarLayout.Children[i] is View item)
                    {
                        this.ToolbarLayout.Remove(item);
                    }
                }

                this.ToolbarLayout.Clear();
                this.ToolbarLayout = null;
            }

            // Dispose all the child in view.
            Children.Clear();
            ToolbarLayout?.Clear();
        }

        /// <summary>
        /// Sets the parent for the toolbar items that have no parent.
        /// </summary>
        internal void SetToolbarItemParent()
        {
            foreach (var toolbarItem in this.Items)
            {
                // Items that already have a parent keep it; only orphaned items are attached to
                // this toolbar.
                if (toolbarItem.Parent is null)
                {
                    toolbarItem.Parent = this;
                }
            }
        }

        /// <summary>
        /// Removes the parent from the toolbar items.
        /// </summary>
        internal void RemoveToolbarItemParent()
        {
            foreach (var toolbarItem in this.Items)
            {
                // Every item loses its parent, including items that were parented elsewhere.
                if (toolbarItem.Parent is not null)
                {
                    toolbarItem.Parent = null;
                }
            }
        }

        /// <summary>
        /// Arranges the back icon and other children within the Toolbar based on the provided bounds and orientation.
        /// </summary>
        /// <param name="bounds">The rectangle defining the bounds for arranging the children.</param>
        /// <param name="isHorizontal">Indicates whether the layout is horizontal (true) or vertical (false).</param>
        internal void ArrangeBackIconAndContent(Rect bounds, bool isHorizontal)
        {
            Rect rect;
            double x, width, height, y;
            OverlayToolbarBackIconPosition overlayBackIconAlignment = OverlayToolbarBackIconPosition.Start;

            foreach (var child in Children)
            {
                // Hidden children and non-View children are not arranged.
                if (child is null || child is not View view || !view.IsVisible)
                {
                    continue;
                }

                // The alignment is picked up while iterating. Children placed before the overlay
                // toolbar in Children use Start, and only later children see the overlay's
                // alignment.
                if (child is SfOverlayToolbar overlayToolbarArrange)
                {
                    overlayBackIconAlignment = overlayToolbarArrange.BackIconAlignment;
                }

                if (child == this.BackIcon)
                {
                    if (isHorizontal)
                    {
                        width = BackButtonSize;
                        height = bounds.Height;
                        // With End alignment, the icon sits at the far edge. Example: width 400
                        // gives x = 400 - 56 = 344.
                        x = overlayBackIconAlignment == OverlayToolbarBackIconPosition.Start ? bounds.X : bounds.Width - width;
                        y = bounds.Y;
                    }
                    else
                    {
                        width = bounds.Width;
                        height = BackButtonSize;
                        x = bounds.X;
                        y = overlayBackIconAlignment == OverlayToolbarBackIconPosition.Start ? bounds.Y : bounds.Height - height;
                    }

                    rect = new Rect(x, y, width, height);
                }
                else if (child is Core.Internals.SfInteractiveScrollView || child is SfToolbarLayout)
                {
                    var dividerThickness = DividedLineStrokeThickness;

                    if (isHorizontal)
                    {
                        // With Start alignment, content begins after the back button and divider.
                        // Example: X 0 and thickness 1 give x = 57 and width 400 - 56 - 1 = 343.
                        x = BackIcon != null
                            ? overlayBackIconAlignment == OverlayToolbarBackIconPosition.Start
                                ? bounds.X + BackButtonSize + dividerThickness
                                : bounds.X
                            : bounds.X;
                        y = bounds.Y;
                        width = bounds.Width - BackButtonSize - dividerThickness;
                        height = bounds.Height;
                    }
                    else
                    {
                        x = bounds.X;
                        y = BackIcon != null
                            ? overlayBackIconAlignment == OverlayToolbarBackIconPosition.Start
                                ? bounds.Y + BackButtonSize + dividerThickness
                                : bounds.Y
                            : bounds.Y;
                        width = bounds.Width;
                        height = bounds.Height - BackButtonSize - dividerThickness;
                    }

                    rect = new Rect(x, y, width, height);
                }
                else if (child is SfOverlayToolbar)
                {
                    var dividerThickness = DividedLineStrokeThickness;

                    if (isHorizontal)
                    {
                        x = BackIcon != null
                            ? overlayBackIconAlignment == OverlayToolbarBackIconPosition.Start
                                ? bounds.X + BackButtonSize + dividerThickness
                                : bounds.X
                            : bounds.X;
                        y = bounds.Y;
                        width = bounds.Width;
                        height = bounds.Height;
                    }
                    else
                    {
                        x = bounds.X;
                        y = BackIcon != null
                            ? overlayBackIconAlignment == OverlayToolbarBackIconPosition.Start
                                ? bounds.Y + BackButtonSize + dividerThickness
                                : bounds.Y
                            : bounds.Y;
                        width = bounds.Width;
                        height = bounds.Height;
                    }

                    rect = new Rect(x, y, width, height);
                }
                else
                {
                    // Any other child receives the full bounds.
                    rect = bounds;
                }

                child.Arrange(rect);
            }
        }
        /// <summary>
        /// Updates the size of the back icon and adds it to the children collection if not already present.
        /// </summary>
        /// <param name="isHorizontal">Indicates whether the orientation is horizontal.</param>
        /// <param name="widthConstraint">The width constraint for the back icon.</param>
        /// <param name="heightConstraint">The height constraint for the back icon.</param>
        internal void UpdateBackIconSize(bool isHorizontal, ref double widthConstraint, ref double heightConstraint)
        {
            if (this.BackIcon is null)
            {
                return;
            }

            // The icon is added, measured and given its tap handler only on first use. This keeps
            // repeated measure passes from stacking handlers.
            if (!Children.Contains(this.BackIcon))
            {
                base.Add(this.BackIcon);
                this.BackIcon.Measure(widthConstraint, heightConstraint);
                TapGestureRecognizer gestureRecognizer = new TapGestureRecognizer();
                gestureRecognizer.Tapped += OnBackIconTapped;
                this.BackIcon.GestureRecognizers.Add(gestureRecognizer);
            }

            // The ref constraints shrink by the button size on every call. Example: a width of 400
            // leaves 344 for the content.
            if (isHorizontal)
            {
                widthConstraint -= BackButtonSize;
            }
            else
            {
                heightConstraint -= BackButtonSize;
            }
        }

        /// <summary>
        /// Updates the toolbar's selected items and notifies listeners if changes occur.
        /// </summary>
        internal void UpdateAndNotifySelectionChanges()
        {
            // The snapshots must be taken before and after UpdateSelectedItems, because that call
            // changes InternalSelectedItems in place.
            List<SfToolbarItem> oldSelectedItems = new List<SfToolbarItem>(InternalSelectedItems);
            UpdateSelectedItems();
            List<SfToolbarItem> newSelectedItems = new List<SfToolbarItem>(InternalSelectedItems);
            // The comparison uses counts only, so a different selection of the same size raises no
            // event.
            if (oldSelectedItems.Count != newSelectedItems.Count)
            {
                InvokeSelectionChangedEvent(oldSelectedItems, newSelectedItems);
            }
        }

        /// <summary>
        /// Invokes the <see cref="SelectionChanged"/> event with the specified selected items.
        /// </summary>
        internal void InvokeSelectionChangedEvent(List<SfToolbarItem> oldSelectedItem, List<SfToolbarItem> newSelectedItem)
        {
            // Unlike the Trigger methods, this raises both the event and the command when both are
            // set.
            ToolbarSelectionChangedEventArgs eventArgs = new ToolbarSelectionChangedEventArgs() { OldToolbarItems = oldSelectedItem, NewToolbarItems = newSelectedItem };

            // The event is raised before the command, so handlers run first.
            if (this.SelectionChanged is not null)
            {
                this.SelectionChanged(this, eventArgs);
            }

            if (this.SelectionChangedCommand != null && this.SelectionChangedCommand.CanExecute(eventArgs))
            {
                this.SelectionChangedCommand.Execute(eventArgs);
            }
        }

        /// <summary>
        /// Updates the selected items in the toolbar.
        /// </summary>
        internal void UpdateSelectedItems()
        {
            if (SelectedItems == null)
            {
                ClearSelectedItems();
                return;
            }

            int i = 0;
            foreach (SfToolbarItem c in SelectedItems)
            {
                AddSelectedItems(c, i);
                i++;
            }
        }

        /// <summary>
        /// Clears the selected state of items in the toolbar.
        /// </summary>
        internal void ClearItemView()
        {
            // This clears highlights only and leaves InternalSelectedItems unchanged.
            foreach (var item in InternalSelectedItems)
            {
                if (item is SfToolbarItem toolbarItem && Items.Contains(toolbarItem))
                {
                    if (toolbarItem.DefaultView is DefaultToolbarItemView defaultView && defaultView.IsSelected == true)
                    {
                        defaultView?.ClearSelection();
                    }
                }
            }
        }

        /// <inheritdoc/>
        protected override void OnHandlerChanged()
        {
            base.OnHandlerChanged();

            // The layout is built only once. Later handler changes skip this step while
            // ToolbarLayout is set.
            if (this.ToolbarLayout is null)
            {
                this.SetToolbarItemParent();
                var toolbarView = ((IToolbarView)this).ToolbarView;

                // ToolbarView is this instance when it implements IToolbar, and then that type
                // builds its own layout. Otherwise the base layout is used.
                if (toolbarView != null)
                {
                    toolbarView.InitializeToolbarLayout();
                }
                else
                {
                    this.InitializeToolbarLayout();
                }
            }

            // A null handler means the control is detached, so selection handlers are unhooked and
            // overlay layouts are released.
            if (this.Handler == null)
            {
                foreach (var overlayToolbar in Children.OfType<SfOverlayToolbar>().ToList())
                {
                    if (overlayToolbar.InternalSelectedItems is not null)
                    {
                        overlayToolbar.InternalSelectedItems.CollectionChanged -= OnSelectedItemsCollectionChanged;
                    }

                    overlayToolbar.ToolbarLayout?.DisposeToolbarLayout();
                }

                if (this.SelectedItems is not null && this.SelectedItems is not null)
                {
                    this.SelectedItems.CollectionChanged -= this.OnSelectedItemsCollectionChanged;
                }
            }
        }

        private static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ToolBarBase)?.RaisePropertyChanged(nameof(Items), oldValue);
        }

        private static void OnItemSpacingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ToolBarBase)?.RaisePropertyChanged(nameof(ItemSpacing));
        }

        private static void OnToolTipSettingsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ToolBarBase)?.RaisePropertyChanged(nameof(ToolTipSettings));
        }

        private static void OnSelectionModePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ToolBarBase)?.RaisePropertyChanged(nameof(SelectionMode), oldValue);
        }

        private static void OnDividedLineStrokeThicknessChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ToolBarBase)?.RaisePropertyChanged(nameof(DividedLineStrokeThickness));
        }

        private static void OnDividedLineStrokeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ToolBarBase)?.RaisePropertyChanged(nameof(DividedLineStroke));
        }

        private static void OnSelectionCornerRadiusChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ToolBarBase)?.RaisePropertyChanged(nameof(SelectionCornerRadius), oldValue);
        }

        private static void OnSelectedItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // SelectedItems drives selection only in Multiple mode. In Single mode, setting it
            // changes nothing here.
            if (bindable is not ToolBarBase toolbar || toolbar.SelectionMode != ToolbarSelectionMode.Multiple)
            {
                return;
            }

            if (oldValue is ObservableCollection<SfToolbarItem> oldSelectedCollection)
            {
                oldSelectedCollection.CollectionChanged -= toolbar.OnSelectedItemsCollectionChanged;
            }

            // Handle when SelectedItems becomes null (deselect all)
            if (toolbar.SelectedItems == null)
            {
                // Setting SelectedItems to null deselects everything and always raises the event,
                // even if nothing was selected before.
                List<SfToolbarItem> oldSelectedItems = new List<SfToolbarItem>(toolbar.InternalSelectedItems);
                toolbar.ClearSelectedItems();
                List<SfToolbarItem> newSelectedItems = new List<SfToolbarItem>(toolbar.InternalSelectedItems);
                toolbar.InvokeSelectionChangedEvent(oldSelectedItems, newSelectedItems);
                return;
            }

            // Removing the handler before adding it keeps a collection from being subscribed twice
            // when the same instance is assigned again.
            toolbar.SelectedItems.CollectionChanged -= toolbar.OnSelectedItemsCollectionChanged;
            toolbar.SelectedItems.CollectionChanged += toolbar.OnSelectedItemsCollectionChanged;

            toolbar.UpdateAndNotifySelectionChanges();
        }

        private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // SelectedItem is ignored in Multiple mode, where SelectedItems controls selection.
            if (bindable is not ToolBarBase toolbar || toolbar.SelectionMode == ToolbarSelectionMode.Multiple)
            {
                return;
            }

            // Selection is applied only once the item has a view to highlight. An item set before
            // rendering is picked up later in InitializeToolbarLayout.
            if (toolbar.SelectedItem != null && (toolbar.SelectedItem?.DefaultView != null || toolbar.SelectedItem?.View != null))
            {
                ToolbarHelper.UpdateItemSelection(toolbar.SelectedItem, toolbar.PreviousSelectedItem, toolbar);
                if (toolbar.SelectedItem.OverlayToolbar is not null)
                {
                    (toolbar as SfToolbar)?.ShowOverlayToolbarView(toolbar.SelectedItem.OverlayToolbar);
                }

                // PreviousSelectedItem is updated only after UpdateItemSelection runs, because
                // that call needs the old value to clear its highlight.
                toolbar.PreviousSelectedItem = toolbar.SelectedItem;
            }
            else if (toolbar.PreviousSelectedItem != null)
            {
                (toolbar?.PreviousSelectedItem?.DefaultView as DefaultToolbarItemView)?.ClearSelection();
                // The old list is copied before the removal. The new list passed to the event is
                // the live SelectedToolbarItem list itself, so it reflects any later changes.
                List<SfToolbarItem>? oldSelectedItems = toolbar?.SelectedToolbarItem?.ToList();
                toolbar?.SelectedToolbarItem?.Remove(toolbar.PreviousSelectedItem);
                toolbar?.InvokeSelectionChangedEvent(oldSelectedItems, toolbar.SelectedToolbarItem);
            }

            (toolbar as SfToolbar)?.UpdateSelectedItemsMoreButton();
        }

        /// <summary>
        /// Only some properties pass an old value; for the others, OldValue is null.
        /// </summary>
        private void RaisePropertyChanged(string propertyName, object? oldValue = null)
        {
            ToolbarPropertyChanged?.Invoke(this, new ToolbarPropertyChangedEventArgs(propertyName) { OldValue = oldValue });
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SfToolbarLayout"/> class for the ToolBarBase.
        /// </summary>
        private void InitializeToolbarLayout()
        {
            this.ToolbarLayout = new SfToolbarLayout(this);

            // Set toolbar layout according to orientation
            LayoutOptions options = ToolbarHelper.GetLayoutOptions(ToolbarItemAlignment.Center);

            // A horizontal SfToolbar parent centres the layout horizontally and fills vertically.
            // Any other case, including having no SfToolbar parent, uses the vertical arrangement.
            if (this.Parent is SfToolbar { Orientation: ToolbarOrientation.Horizontal })
            {
                this.ToolbarLayout.HorizontalOptions = options;
                this.ToolbarLayout.VerticalOptions = LayoutOptions.Fill;
            }
            else
            {
                this.ToolbarLayout.VerticalOptions = options;
                this.ToolbarLayout.HorizontalOptions = LayoutOptions.Fill;
            }

            this.Add(this.ToolbarLayout);

            // Selections set before the layout existed are applied here, once item views have been
            // created. Multiple mode uses SelectedItems, and Single mode uses SelectedItem.
            if (this.SelectionMode == ToolbarSelectionMode.Multiple && this.SelectedItems is not null && this.InternalSelectedItems is not null && this.SelectedItems.Count > 0)
            {
                this.UpdateAndNotifySelectionChanges();
            }
            else if ((this.PreviousSelectedItem?.DefaultView == null && this.SelectedItem?.DefaultView != null) || (this.PreviousSelectedItem?.View == null && this.SelectedItem?.View != null))
            {
                ToolbarHelper.UpdateItemSelection(this.SelectedItem, this.PreviousSelectedItem, this);
                this.PreviousSelectedItem = this.SelectedItem;
            }
        }

        private void OnBackIconTapped(object? sender, TappedEventArgs e)
        {
            // Tapping the back icon returns to the main toolbar, as the Enter key does in
            // OverlayButtonOnEnterClick.
            ToolbarHelper.ReturnMainToolbarVisibility(this);
        }

        private void OnSelectedItemsCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // In Single mode, changes to SelectedItems are ignored. The subscription stays, and
            // this guard is what keeps them out.
            if (this.SelectionMode != ToolbarSelectionMode.Multiple)
            {
                return;
            }

            List<SfToolbarItem> oldSelectedItems = new List<SfToolbarItem>(InternalSelectedItems);
            // This starts as a fresh item, not null. If no item is added, the overlay checks below
            // look at this fresh item.
            SfToolbarItem newSelectedItem = new();

            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems?.OfType<SfToolbarItem>() ?? Array.Empty<SfToolbarItem>())
                    {
                        // Every item of a multi-item add gets the same starting index. An index of
                        // -1 or one past the end is moved to the end by AddSelectedItems.
                        AddSelectedItems(item, e.NewStartingIndex);
                        newSelectedItem = item;
                    }
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems?.OfType<SfToolbarItem>() ?? Array.Empty<SfToolbarItem>())
                    {
                        // SelectedItems may hold the same item more than once. The item is
                        // unselected only when its last copy is gone.
                        if (!SelectedItems.Contains(item))
                        {
                            RemoveSelectedItems(item);
                        }
                    }

                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    SfToolbarItem? oldItem = null;

                    foreach (var item in e.OldItems?.OfType<SfToolbarItem>() ?? Array.Empty<SfToolbarItem>())
                    {
                        RemoveSelectedItems(item);
                        oldItem = item;
                    }

                    foreach (var item in e.NewItems?.OfType<SfToolbarItem>() ?? Array.Empty<SfToolbarItem>())
                    {
                        AddSelectedItems(item, e.NewStartingIndex);
                        newSelectedItem = item;
                    }

                    // If the replaced item still appears elsewhere in SelectedItems, it must stay
                    // selected, so it goes back in at the end. Example: SelectedItems holds A
                    // twice and one A is replaced by B, so A is appended after B.
                    if (oldItem is not null && SelectedItems.Contains(oldItem))
                    {
                        AddSelectedItems(oldItem, this.InternalSelectedItems.Count);
                    }
                    else
                    {
                        // A replace keeps the count the same, so the count check at the end of the
                        // method would hide it. The event is raised here instead, and the method
                        // returns before the More button update below.
                        List<SfToolbarItem> newSelectedItems = new List<SfToolbarItem>(InternalSelectedItems);
                        if (newSelectedItem?.OverlayToolbar == null)
                        {
                            InvokeSelectionChangedEvent(oldSelectedItems, newSelectedItems);
                        }

                        return;
                    }

                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    ClearSelectedItems();
                    break;
            }

            if (this is SfToolbar toolbar)
            {
                toolbar.UpdateSelectedItemsMoreButton();
            }

            List<SfToolbarItem> newSelectedItems2 = new List<SfToolbarItem>(InternalSelectedItems);
            // Only a change in count is reported, so an event that leaves the count unchanged
            // raises nothing here. A replace never reaches this point, because it returns early
            // above. The check also stays silent when the last added item has an overlay toolbar.
            if (oldSelectedItems.Count != newSelectedItems2.Count && newSelectedItem?.OverlayToolbar == null)
            {
                InvokeSelectionChangedEvent(oldSelectedItems, newSelectedItems2);
            }
        }

        /// <summary>
        /// Adds a selected item to the toolbar's selected items collection.
        /// </summary>
        /// <param name="item">The toolbar item to add to selection.</param>
        /// <param name="index">The index at which to insert the item in the selected items collection.</param>
        private void AddSelectedItems(SfToolbarItem item, int index)
        {
            // An item is selected only if it is in Items, is not already selected and has no
            // overlay toolbar. So overlay-opening items never enter InternalSelectedItems, and
            // duplicates are never stored.
            if (this.Items.Contains(item) && !InternalSelectedItems.Contains(item) && item.OverlayToolbar is null)
            {
                // Items with a custom View skip the IsSelected test. For a default view, an item
                // already shown as selected is not inserted again.
                if ((item.DefaultView as DefaultToolbarItemView)?.IsSelected == false || item.View != null)
                {
                    (item.DefaultView as DefaultToolbarItemView)?.UpdateSelection();
                    // An out-of-range index, such as -1 for an unknown position, is appended
                    // instead. Example: with 2 items selected, an index of 5 becomes 2.
                    if (index < 0 || index > InternalSelectedItems.Count)
                    {
                        index = InternalSelectedItems.Count;
                    }

                    InternalSelectedItems.Insert(index, item);
                }
            }
        }

        /// <summary>
        /// Removes a toolbar item from the selected items collection.
        /// </summary>
        /// <param name="item">The toolbar item to remove from selection.</param>
        private void RemoveSelectedItems(SfToolbarItem item)
        {
            if (this.Items.Contains(item) && InternalSelectedItems.Contains(item) && item.OverlayToolbar is null)
            {
                // A custom View item is removed whatever its highlight state. A default view item
                // is removed only while it shows as selected.
                if ((item.DefaultView as DefaultToolbarItemView)?.IsSelected == true || item.View != null)
                {
                    (item.DefaultView as DefaultToolbarItemView)?.ClearSelection();
                    InternalSelectedItems.Remove(item);
                }
            }
        }

        /// <summary>
        /// Clears all selected items from the toolbar.
        /// </summary>
        private void ClearSelectedItems()
        {
            foreach (SfToolbarItem? item in InternalSelectedItems)
            {
                // Highlights are cleared only for items still in Items. The list is emptied below
                // regardless, so items that were removed from Items drop out without any visual
                // change.
                if (item is SfToolbarItem toolbarItem && Items.Contains(toolbarItem))
                {
                    if ((item.DefaultView as DefaultToolbarItemView)?.IsSelected == true)
                    {
                        (toolbarItem.DefaultView as DefaultToolbarItemView)?.ClearSelection();
                    }
                }
            }

            InternalSelectedItems.Clear();
        }
    }
}

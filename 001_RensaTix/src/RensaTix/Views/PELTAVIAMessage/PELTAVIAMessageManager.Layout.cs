/*
 * Builds this message page entirely in code, with no markup. InitializeComponent creates the item
 * template, registers converters in the page's Resources, installs a new
 * PELTAVIAMessageManagerViewModel as binding context, and lays out a top bar, a pull-to-refresh
 * message list, a modal bottom-sheet menu and a busy indicator. Page appearing, page disappearing,
 * the back button, the add button and the menu rows all route to the view model's NavigateCommand,
 * each with its own string parameter. The template is created before Resources is set, but its
 * builder runs only when list items are made, by which time the converters it looks up are
 * registered.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using RensaTix;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using DravaRen.Helpers;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.PullToRefresh;
using Syncfusion.Maui.Toolkit.BottomSheet;
using Color = Microsoft.Maui.Graphics.Color;

namespace RensaTix.Views.PELTAVIAMessage;

public partial class PELTAVIAMessageManager : ContentPage
{
    /// <summary>
    /// Holds this same page, assigned first in InitializeComponent.
    /// </summary>
    private PELTAVIAMessageManager peltaviaMessageManager;
    /// <summary>
    /// Top-bar pill in the last column; tapping it sends "AddPELTAVIAMsg" to NavigateCommand.
    /// </summary>
    private Border addButtonContainer;
    /// <summary>
    /// Hosts the message list; pulling runs LoadItemsCommand, and IsRefreshing is bound to the view
    /// model.
    /// </summary>
    private SfPullToRefresh pullToRefresh;
    /// <summary>
    /// Starts hidden and modal, opening and closing through the IsMainMenuVisible binding.
    /// </summary>
    private SfBottomSheet bottomSheetMenu;
    /// <summary>
    /// Must be assigned before CreateMenuItem runs, because each menu row's touch behavior takes
    /// its binding context from this grid.
    /// </summary>
    private Grid bottomsheetmenuContainer;
    private ActivityIndicator busyIndicator;

    /// <summary>
    /// Every field listed here must be assigned before this method returns, or the nullable checks
    /// no longer hold.
    /// </summary>
    [MemberNotNull(nameof(peltaviaMessageManager), nameof(addButtonContainer), nameof(pullToRefresh),
        nameof(bottomSheetMenu), nameof(bottomsheetmenuContainer), nameof(busyIndicator))]
    private void InitializeComponent()
    {
        peltaviaMessageManager = this;

        var messagingItemTemplate = CreateMessageItemTemplate();
        Resources = new ResourceDictionary
        {
            { "InvertedBoolConverter", new InvertedBoolConverter() },
            { "IsNotNullConverter", new IsNotNullConverter() },
            { "IsNotNullOrEmptyConverter", new IsStringNotNullOrEmptyConverter() },
            { "IntToBoolConverter", new IntToBoolConverter() },
            { "obrolixcodevalueconverter", new ReadableObroLixCodeValueConverter() },
            { "PELTAVIAMessagingItemTemplate", messagingItemTemplate },
        };

        Title = "PELTAVIAMessageManager";
        NavigationPage.SetHasBackButton(this, false);
        Shell.SetNavBarIsVisible(this, false);
        SafeAreaEdges = SafeAreaEdges.None;
        this.SetAppTheme<object>(BackgroundColorProperty, GetResource("White"), GetResource("Black"));
        BindingContext = new PELTAVIAMessageManagerViewModel();

        var appearingBehavior = new EventToCommandBehavior
        {
            CommandParameter = "OnAppearing",
            EventName = "Appearing"
        };
        appearingBehavior.SetBinding(BindingContextProperty, new Binding("BindingContext", source: this));
        appearingBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NavigateCommand"));
        Behaviors.Add(appearingBehavior);

        var disappearingBehavior = new EventToCommandBehavior
        {
            CommandParameter = "OnDisappearing",
            EventName = "Disappearing"
        };
        disappearingBehavior.SetBinding(BindingContextProperty, new Binding("BindingContext", source: this));
        disappearingBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NavigateCommand"));
        Behaviors.Add(disappearingBehavior);

        // Top bar
        var topBar = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)),
            VerticalOptions = LayoutOptions.Start,
            HeightRequest = (double)GetResource("TopBannerBarHeight")
        };

        var backButton = new SfButton
        {
            Margin = new Thickness(0, 0, 0, 0),
            Background = Brush.Transparent,
            BackgroundColor = Colors.Transparent,
            CommandParameter = "ExitPage",
            CornerRadius = new CornerRadius(20),
            EnableRippleEffect = true,
            HeightRequest = 36,
            HorizontalOptions = LayoutOptions.Center,
            ImageAlignment = Syncfusion.Maui.Core.Alignment.Center,
            ImageSize = 32,
            ShowIcon = true,
            Stroke = Brush.Black,
            StrokeThickness = 0,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 42
        };
        Grid.SetColumn(backButton, 0);
        backButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
        backButton.SetAppTheme<ImageSource>(SfButton.ImageSourceProperty,
            ImageSource.FromFile("backarrow_b_100.png"), ImageSource.FromFile("backarrow_w_100.png"));
        topBar.Children.Add(backButton);

        var titleGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(new GridLength(38)),
                new ColumnDefinition())
        };
        Grid.SetColumn(titleGrid, 1);

        var titleIconGrid = new Grid();
        titleIconGrid.Children.Add(new Image
        {
            Margin = new Thickness(4),
            Source = ImageSource.FromFile("message_af_64.png")
        });
        titleGrid.Children.Add(titleIconGrid);

        var titleSpan = new Span
        {
            FontAttributes = FontAttributes.None,
            FontSize = 22,
            Text = "메세지"
        };
        titleSpan.SetAppTheme<object>(Span.TextColorProperty, GetResource("Black"), GetResource("White"));
        var titleLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = TextAlignment.Start,
            LineBreakMode = LineBreakMode.CharacterWrap,
            VerticalOptions = LayoutOptions.Center,
            FormattedText = new FormattedString { Spans = { titleSpan } }
        };
        Grid.SetColumn(titleLabel, 1);
        titleGrid.Children.Add(titleLabel);
        topBar.Children.Add(titleGrid);

        addButtonContainer = new Border
        {
            Margin = new Thickness(16, 0, 8, 0),
            BackgroundColor = Colors.Black,
            HeightRequest = 28,
            HorizontalOptions = LayoutOptions.Center,
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Center,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
        };
        Grid.SetColumn(addButtonContainer, 4);
        addButtonContainer.SetAppTheme<object>(Border.StrokeProperty, GetResource("Black"), GetResource("White"));

        var addTouchBehavior = new TouchBehavior
        {
            CommandParameter = "AddPELTAVIAMsg",
            DefaultAnimationDuration = 250,
            DefaultAnimationEasing = Easing.CubicInOut,
            PressedOpacity = 1,
            PressedScale = 0.9,
            ShouldMakeChildrenInputTransparent = false
        };
        addTouchBehavior.SetBinding(BindingContextProperty, new Binding("BindingContext", source: addButtonContainer));
        addTouchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("NavigateCommand"));
        addButtonContainer.Behaviors.Add(addTouchBehavior);

        var addContent = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto)),
            Margin = new Thickness(12, 0, 12, 0),
            ColumnSpacing = 4
        };
        addContent.Children.Add(new Image
        {
            Aspect = Aspect.AspectFill,
            HeightRequest = 16,
            HorizontalOptions = LayoutOptions.Fill,
            Source = ImageSource.FromFile("add_wb_90.png"),
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 16
        });
        var addLabel = new Label
        {
            Text = "메세지 보내기",
            FontSize = 12,
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(addLabel, 1);
        addContent.Children.Add(addLabel);
        addButtonContainer.Content = addContent;
        topBar.Children.Add(addButtonContainer);

        // Message list
        var listContainer = new Grid
        {
            Margin = new Thickness(0),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        Grid.SetRow(listContainer, 1);

        pullToRefresh = new SfPullToRefresh
        {
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill
        };
        Grid.SetRow(pullToRefresh, 2);
        pullToRefresh.SetBinding(SfPullToRefresh.IsRefreshingProperty, new Binding("IsRefreshing"));
        pullToRefresh.SetBinding(SfPullToRefresh.RefreshCommandProperty, new Binding("LoadItemsCommand"));
        pullToRefresh.SetAppTheme<object>(SfPullToRefresh.ProgressBackgroundProperty, GetResource("Black"), GetResource("White"));
        pullToRefresh.SetAppTheme<object>(SfPullToRefresh.ProgressColorProperty, GetResource("White"), GetResource("Black"));

        var messageList = new CollectionView
        {
            ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
            ItemTemplate = messagingItemTemplate,
            SelectionMode = SelectionMode.None,
            ItemsUpdatingScrollMode = ItemsUpdatingScrollMode.KeepScrollOffset,
            ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) { Span = 1 }
        };
        messageList.SetAppTheme<object>(BackgroundColorProperty, GetResource("Gray100"), GetResource("Gray900"));
        messageList.SetBinding(ItemsView.ItemsSourceProperty, new Binding("PELTAVIAMessageList"));
        pullToRefresh.PullableContent = messageList;
        listContainer.Children.Add(pullToRefresh);

        var pageLayout = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star))
        };
        pageLayout.Children.Add(topBar);
        pageLayout.Children.Add(listContainer);

        var rootGrid = new Grid();
        rootGrid.SafeAreaEdges = SafeAreaEdges.All;
        rootGrid.Children.Add(pageLayout);

        // Bottom sheet menu
        bottomSheetMenu = new SfBottomSheet
        {
            AllowedState = BottomSheetAllowedState.HalfExpanded,
            CornerRadius = new CornerRadius(15, 15, 0, 0),
            EnableSwiping = true,
            GrabberBackground = Brush.Black,
            GrabberCornerRadius = new CornerRadius(32),
            IsModal = true,
            State = BottomSheetState.Hidden
        };
        bottomSheetMenu.SetValue(SfBottomSheet.BackgroundProperty, GetResource("BottomSheetMenuBackgroundColor"));
        bottomSheetMenu.SetBinding(SfBottomSheet.IsOpenProperty, new Binding("IsMainMenuVisible"));

        bottomsheetmenuContainer = new Grid
        {
            Margin = new Thickness(4),
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
            RowSpacing = 8
        };

        var menuBorder = new Border
        {
            Padding = new Thickness(0),
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = Brush.LightGray,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Center,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) }
        };
        menuBorder.SetValue(BackgroundColorProperty, GetResource("BottomSheetBackgroundColor"));

        var menuItems = new Grid
        {
            Margin = new Thickness(4),
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
            RowSpacing = 8
        };
        menuItems.Children.Add(CreateMenuItem(0, "Share", "share_60.png", "공유하기", "선택항목을 공유합니다."));
        menuItems.Children.Add(CreateMenuItem(1, "RemoveItem", "save_60.png", "삭제하기", "선택항목을 삭제합니다."));
        menuBorder.Content = menuItems;
        bottomsheetmenuContainer.Children.Add(menuBorder);
        bottomSheetMenu.BottomSheetContent = bottomsheetmenuContainer;
        rootGrid.Children.Add(bottomSheetMenu);

        busyIndicator = new ActivityIndicator
        {
            HeightRequest = 48,
            HorizontalOptions = LayoutOptions.Center,
            IsVisible = false,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 48,
            Color = Colors.Red
        };
        busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
        rootGrid.Children.Add(busyIndicator);

        Content = rootGrid;
    }

    /// <summary>
    /// Returns one tappable menu row, with the icon in the Auto column and the title and
    /// description label in the Star column; a tap sends commandParameter to NavigateCommand.
    /// </summary>
    private Grid CreateMenuItem(int row, string commandParameter, string iconFile, string title, string description)
    {
        var item = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star))
        };
        // Callers pass rows 0 and 1 of a three-row grid, so the third row stays empty.
        Grid.SetRow(item, row);

        var touchBehavior = new TouchBehavior
        {
            CommandParameter = commandParameter,
            DefaultAnimationDuration = 250,
            DefaultAnimationEasing = Easing.CubicInOut,
            PressedOpacity = 0.9,
            PressedScale = 0.98
        };
        // Binds to the sheet container's context, not the item's, so the menu item reaches the
        // page view model's NavigateCommand; the container must exist before this method is
        // called.
        touchBehavior.SetBinding(BindingContextProperty, new Binding("BindingContext", source: bottomsheetmenuContainer));
        touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("NavigateCommand"));
        item.Behaviors.Add(touchBehavior);

        item.Children.Add(new Image
        {
            Margin = new Thickness(8),
            Aspect = Aspect.AspectFit,
            HorizontalOptions = LayoutOptions.Fill,
            Source = ImageSource.FromFile(iconFile),
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 32
        });

        var titleSpan = new Span
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 16,
            Text = title
        };
        // Receives null when the key is missing from the app resources, because GetResource does
        // not throw.
        titleSpan.SetValue(Span.TextColorProperty, GetResource("BottomSheetTextColor"));

        var descriptionSpan = new Span
        {
            FontAttributes = FontAttributes.None,
            FontSize = 14,
            Text = description
        };
        descriptionSpan.SetValue(Span.TextColorProperty, GetResource("BottomSheetSubTextColor"));

        // The middle NewLine span puts the description on its own line beneath the bold title, and
        // CharacterWrap lets long text break at any character.
        var label = new Label
        {
            Margin = new Thickness(8),
            HorizontalTextAlignment = TextAlignment.Start,
            LineBreakMode = LineBreakMode.CharacterWrap,
            VerticalTextAlignment = TextAlignment.Start,
            FormattedText = new FormattedString
            {
                Spans = { titleSpan, new Span { Text = Environment.NewLine }, descriptionSpan }
            }
        };
        Grid.SetColumn(label, 1);
        item.Children.Add(label);

        return item;
    }

    /// <summary>
    /// Looks up app-wide resources only, never the page's own Resources.
    /// </summary>
    private static object GetResource(string key)
    {
        // Returns null when there is no running application or the key is missing, so theme
        // setters receive null rather than throwing.
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
        {
            return value;
        }
        return null;
    }
}

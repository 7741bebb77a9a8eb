/*
 * Builds the file list page entirely in code and handles its list events. InitializeComponent sets
 * page resources, forwards the Appearing and Disappearing events to the bound NavigateCommand,
 * then stacks the header and list, a bottom sheet menu, a progress overlay and a busy indicator in
 * one root grid. Later children draw above earlier ones, so the overlay and indicator cover the
 * list when visible. The tap, long-press and size handlers work through the ItemsListView field,
 * which the constructor creates before any of them can run.
 */
using Azure.Storage.Blobs.Models;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Maui.Core.Extensions;
using Microsoft.Maui.Layouts;
using Newtonsoft.Json;
using SkiaSharp;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Toolkit.BottomSheet;
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Timers;



namespace RensaTix.Views.SelviMex.Viewer;

public partial class FileContainerViewPage : ContentPage, IDisposable
{
    /// <summary>
    /// Holds this page so bindings built in InitializeComponent can name it as the source of their
    /// BindingContext.
    /// </summary>
    private FileContainerViewPage fileContainerViewPage;
    private Syncfusion.Maui.ListView.SfListView ItemsListView;
    private SfBottomSheet bottomSheetMenu;
    private Grid bottomsheetmenuContainer;
    private Grid dataTransferGrid;
    private Syncfusion.Maui.ProgressBar.SfCircularProgressBar progressBar;
    private Label progMsg;
    private ActivityIndicator busyindicator;

    private ChatTransactionController? chatCtrler;
    private ChatTransactionController? chatCtrler2;
    private ChatTransactionController? chatCtrler3;

    /// <summary>
    /// Stays null until OnItemsListViewAppearing stores the display density.
    /// </summary>
    private double? mScreenDisplayDensity;

    public FileContainerViewPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Reads only application resources, unlike GetStaticResource; the indexer throws when the key
    /// is absent, and a null Application.Current also throws.
    /// </summary>
    private static object FindStaticResource(string key)
    {
        return Application.Current!.Resources[key];
    }

    /// <summary>
    /// The IsSelectedConverter added here is what GetStaticResource finds first when the item
    /// template builds each card, so these page resources must be set before items appear.
    /// </summary>
    private void InitializeComponent()
    {
        var trueColor = Colors.Orange;
        var falseColor = Colors.White;

        fileContainerViewPage = this;

        Resources = new ResourceDictionary
        {
            { "TrueColor", trueColor },
            { "FalseColor", falseColor },
            { "IsSelectedConverter", new BoolToObjectConverter { TrueObject = trueColor, FalseObject = falseColor } },
            { "InvertedBoolConverter", new InvertedBoolConverter() },
            { "IsNotNullConverter", new IsNotNullConverter() },
            { "IsNotNullOrEmptyConverter", new IsStringNotNullOrEmptyConverter() },
            { "IntToBoolConverter", new IntToBoolConverter() }
        };

        Title = "파일 목록집";
        SetValue(Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
        BackgroundColor = Colors.White;
        HideSoftInputOnTapped = true;
        NavigationPage.SetHasNavigationBar(this, false);
        Shell.SetNavBarIsVisible(this, false);

        var appearingBehavior = new EventToCommandBehavior
        {
            EventName = "Appearing",
            CommandParameter = "OnAppearing"
        };
        appearingBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: fileContainerViewPage));
        appearingBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NavigateCommand"));
        Behaviors.Add(appearingBehavior);

        var disappearingBehavior = new EventToCommandBehavior
        {
            EventName = "Disappearing",
            CommandParameter = "OnDisappearing"
        };
        disappearingBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: fileContainerViewPage));
        disappearingBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NavigateCommand"));
        Behaviors.Add(disappearingBehavior);

        // 상단 헤더
        var mainGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star))
        };

        var headerGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)),
            ColumnSpacing = 12,
            HeightRequest = 48,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };

        var titleLabel = new Label
        {
            Text = "파일 목록",
            LineBreakMode = LineBreakMode.TailTruncation,
            VerticalOptions = LayoutOptions.Center,
            FontSize = 16,
            FontAttributes = FontAttributes.Bold,
            TextColor = Colors.Black
        };
        Grid.SetColumn(titleLabel, 1);
        headerGrid.Children.Add(titleLabel);

        SfButton CreateHeaderButton(string commandParameter, string icon, Thickness margin)
        {
            var button = new SfButton
            {
                Margin = margin,
                Background = Brush.Transparent,
                BackgroundColor = Colors.Transparent,
                CommandParameter = commandParameter,
                CornerRadius = new CornerRadius(20),
                EnableRippleEffect = true,
                HeightRequest = 36,
                HorizontalOptions = LayoutOptions.Fill,
                ImageAlignment = Syncfusion.Maui.Core.Alignment.Default,
                ImageSize = 26,
                ImageSource = ImageSource.FromFile(icon),
                ShowIcon = true,
                Stroke = Brush.Black,
                StrokeThickness = 0,
                TextColor = Colors.Black,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = 36
            };
            button.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
            return button;
        }

        var backButton = CreateHeaderButton("ExitPage", "back_m_100.png", new Thickness(0, 0, 0, 0));
        headerGrid.Children.Add(backButton);

        var menuButton = CreateHeaderButton("GoMenu", "more_24.png", new Thickness(0, 0, 8, 0));
        Grid.SetColumn(menuButton, 2);
        headerGrid.Children.Add(menuButton);

        mainGrid.Children.Add(headerGrid);

        // 파일 리스트
        var listGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto))
        };
        Grid.SetRow(listGrid, 1);

        ItemsListView = new Syncfusion.Maui.ListView.SfListView
        {
            AutoFitMode = Syncfusion.Maui.ListView.AutoFitMode.DynamicHeight,
            BackgroundColor = Colors.WhiteSmoke,
            HorizontalOptions = LayoutOptions.Fill,
            IsStickyHeader = true,
            ItemSize = 100,
            ItemSpacing = new Thickness(1),
            SelectionBackground = Brush.OrangeRed,
            SelectionGesture = Syncfusion.Maui.ListView.TouchGesture.Tap,
            SelectionMode = Syncfusion.Maui.ListView.SelectionMode.Multiple,
            VerticalOptions = LayoutOptions.Fill,
            ItemTemplate = CreateFileItemTemplate()
        };
        ItemsListView.SetBinding(Syncfusion.Maui.ListView.SfListView.ItemsSourceProperty, new Binding("FileInfoList"));
        ItemsListView.ItemTapped += OnItemsListViewItemTapped;
        ItemsListView.ItemLongPress += OnLongPressed;
        ItemsListView.SizeChanged += OnItemsListViewLayoutChanged;
        listGrid.Children.Add(ItemsListView);

        var contentHeading = new RensaTix.Views.Common.ContentHeadingView
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        Grid.SetRow(contentHeading, 1);
        contentHeading.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: fileContainerViewPage));
        listGrid.Children.Add(contentHeading);

        mainGrid.Children.Add(listGrid);

        // 화면최하단 Menu
        bottomSheetMenu = new SfBottomSheet
        {
            CornerRadius = new CornerRadius(15, 15, 0, 0),
            GrabberCornerRadius = new CornerRadius(32),
            GrabberBackground = Brush.Black,
            IsModal = true,
            EnableSwiping = true,
            State = BottomSheetState.Hidden,
            AllowedState = BottomSheetAllowedState.HalfExpanded
        };
        bottomSheetMenu.SetValue(SfBottomSheet.BackgroundProperty, FindStaticResource("BottomSheetMenuBackgroundColor"));
        bottomSheetMenu.SetBinding(SfBottomSheet.IsOpenProperty, new Binding("IsMainMenuVisible"));

        bottomsheetmenuContainer = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
            Margin = new Thickness(4),
            RowSpacing = 8
        };

        var menuBorder = new Border
        {
            Padding = new Thickness(0),
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = Brush.LightGray,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Center,
            StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(8) }
        };
        menuBorder.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource("BottomSheetBackgroundColor"));

        var menuGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
            Margin = new Thickness(4),
            RowSpacing = 8
        };

        Grid CreateMenuRow(int row, string commandParameter, string icon, string title, string description)
        {
            var rowGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star))
            };
            Grid.SetRow(rowGrid, row);

            var touchBehavior = new TouchBehavior
            {
                CommandParameter = commandParameter,
                DefaultAnimationDuration = 250,
                DefaultAnimationEasing = Easing.CubicInOut,
                PressedOpacity = 0.9,
                PressedScale = 0.98
            };
            touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: bottomsheetmenuContainer));
            touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("NavigateCommand"));
            rowGrid.Behaviors.Add(touchBehavior);

            rowGrid.Children.Add(new Image
            {
                Margin = new Thickness(8),
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Fill,
                Source = ImageSource.FromFile(icon),
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = 32
            });

            var titleSpan = new Span
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                Text = title
            };
            titleSpan.SetValue(Span.TextColorProperty, FindStaticResource("BottomSheetTextColor"));

            var descriptionSpan = new Span
            {
                FontAttributes = FontAttributes.None,
                FontSize = 14,
                Text = description
            };
            descriptionSpan.SetValue(Span.TextColorProperty, FindStaticResource("BottomSheetSubTextColor"));

            var formattedText = new FormattedString();
            formattedText.Spans.Add(titleSpan);
            formattedText.Spans.Add(new Span { Text = Environment.NewLine });
            formattedText.Spans.Add(descriptionSpan);

            var menuLabel = new Label
            {
                Margin = new Thickness(8),
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.CharacterWrap,
                VerticalTextAlignment = TextAlignment.Start,
                FormattedText = formattedText
            };
            Grid.SetColumn(menuLabel, 1);
            rowGrid.Children.Add(menuLabel);

            return rowGrid;
        }

        menuGrid.Children.Add(CreateMenuRow(0, "Share", "share_60.png", "공유하기", "선택항목을 공유합니다."));
        menuGrid.Children.Add(CreateMenuRow(1, "SaveOn", "save_60.png", "저장하기", "선택항목을 저장합니다."));

        menuBorder.Content = menuGrid;
        bottomsheetmenuContainer.Children.Add(menuBorder);
        bottomSheetMenu.BottomSheetContent = bottomsheetmenuContainer;

        // 전송 진행 표시
        dataTransferGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        dataTransferGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsItemProgEnable"));

        dataTransferGrid.Children.Add(new Grid
        {
            BackgroundColor = Colors.Black,
            HorizontalOptions = LayoutOptions.Fill,
            Opacity = 0.4,
            VerticalOptions = LayoutOptions.Fill
        });

        var progressLayout = new Grid
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto))
        };

        progressBar = new Syncfusion.Maui.ProgressBar.SfCircularProgressBar
        {
            AnimationDuration = 0,
            BackgroundColor = Colors.Transparent,
            HeightRequest = 100,
            ProgressFill = Brush.Orange,
            WidthRequest = 100
        };
        progressBar.SetBinding(Syncfusion.Maui.ProgressBar.ProgressBarBase.IsIndeterminateProperty, new Binding("IsItemProgIndeterminate") { FallbackValue = "false" });
        progressBar.SetBinding(Syncfusion.Maui.ProgressBar.ProgressBarBase.MaximumProperty, new Binding("ItemProgMax"));
        progressBar.SetBinding(Syncfusion.Maui.ProgressBar.ProgressBarBase.ProgressProperty, new Binding("ItemProgIndex"));

        var progressContent = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 64,
            HeightRequest = 64
        };

        var progressPercentLabel = new Label
        {
            FontSize = 10,
            HorizontalOptions = LayoutOptions.Center,
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.Center,
            FontFamily = "PretendardLight"
        };
        progressPercentLabel.SetBinding(Label.TextProperty, new Binding("Progress", stringFormat: "{0}%", source: progressBar));
        progressContent.Children.Add(progressPercentLabel);

        progressBar.Content = progressContent;
        progressLayout.Children.Add(progressBar);

        progMsg = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            TextColor = Colors.White,
            FontFamily = "PretendardLight"
        };
        Grid.SetRow(progMsg, 1);
        progMsg.SetBinding(Label.TextProperty, new Binding("ItemProgText"));
        progressLayout.Children.Add(progMsg);

        dataTransferGrid.Children.Add(progressLayout);

        busyindicator = new ActivityIndicator
        {
            HeightRequest = 48,
            HorizontalOptions = LayoutOptions.Center,
            IsVisible = false,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 48,
            Color = Colors.Red
        };
        busyindicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
        busyindicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));

        var rootGrid = new Grid();
        rootGrid.Children.Add(mainGrid);
        rootGrid.Children.Add(bottomSheetMenu);
        rootGrid.Children.Add(dataTransferGrid);
        rootGrid.Children.Add(busyindicator);

        Content = rootGrid;
    }


    private void OnScrollToButtonClicked(object? sender, EventArgs e)
    {
    }

    private void OnItemsListViewAppearing(object? sender, EventArgs e)
    {
        // Density is read again on every appearance, so it follows display changes between visits.
        mScreenDisplayDensity = DeviceDisplay.Current.MainDisplayInfo.Density;
    }

    private void OnItemsListViewDisappearing(object? sender, EventArgs e)
    {
        // Each controller that exists has its connection turned off when the list disappears; null
        // controllers are skipped.
        if (chatCtrler != null) chatCtrler.SetConnection(false);
        if (chatCtrler2 != null) chatCtrler2.SetConnection(false);
        if (chatCtrler3 != null) chatCtrler3.SetConnection(false);
    }

    /// <summary>
    ///
    /// 파일 리스트
    /// 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnItemsListViewItemTapped(object? sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
    {
        // Taps with no data item, or one that is not a MicroVIewerSourceItem, change nothing.
        if (e == null || e.DataItem == null) return;
        if (e.DataItem is MicroVIewerSourceItem item)
        {
            // The index is read before ExpandState flips and is reused for both expand and
            // collapse.
            var itemIndex = ItemsListView.DataSource.DisplayItems.IndexOf(item);
            // Each tap toggles: a collapsed item becomes expanded and is scrolled into view, and a
            // second tap collapses it at the same index.
            item.ExpandState = !item.ExpandState;
            if (item.ExpandState)
            {
                ItemsListView.ExpandItem(itemIndex);
                // Scrolls after expanding so that the grown row stays on screen.
                ItemsListView.ScrollTo(itemIndex, ScrollToPosition.MakeVisible, animate: true);
            }
            else ItemsListView.CollapseItem(itemIndex);
        }
    }


    private void OnItemsListViewSelectionChanged(object? sender, Syncfusion.Maui.ListView.ItemSelectionChangedEventArgs e)
    {
        // AddedItems may be null, so the count falls back to 0 and the check below is skipped.
        int listValueCount = (e.AddedItems == null) ? 0 : e.AddedItems.Count();
        // For example, AddedItems [A, B, A] with Source A returns early, while [A, B] falls
        // through.
        if (e.Source != null && listValueCount != 0 && e.AddedItems != null)
        {
            // Returns early when e.Source shows up more than once in AddedItems; a single
            // occurrence falls through.
            if (e.AddedItems.Contains(e.Source) && e.AddedItems.SkipWhile(o => !o.Equals(e.Source)).Skip(1).Any(o => o.Equals(e.Source))) return;
        }
    }

    // MARK: Update Collection View Edit State
    private bool OnItemsSwiping(object sender, Syncfusion.Maui.ListView.SwipingEventArgs e)
    {
        // A positive offset cancels the swipe, so only swipes with zero or negative offset go
        // through.
        if (e.SwipeOffset > 0) e.IsCancel = true;
        // Returns true for a cancelled swipe; an offset of 30 returns true, while -30 returns
        // IsCancel as it arrived.
        return e.IsCancel;
    }

    private void OnLongPressed(object? sender, Syncfusion.Maui.ListView.ItemLongPressEventArgs e)
    {
        // Edit mode starts on the row that was long-pressed.
        ItemsListView.BeginEdit(e.ItemIndex);
    }

    private void OnSwipeStarting(object sender, Syncfusion.Maui.ListView.SwipeStartingEventArgs e)
    {
    }

    /// <summary>
    /// 공통 메소드
    ///
    /// 화면줌이 불가능하도록 설정
    /// 
    /// </summary>
    private int layoutMeasureCount = 0;
    private void OnItemsListViewLayoutChanged(object? sender, EventArgs e)
    {
        // Zoom is pinned for at most two layout passes that have items; later layout changes leave
        // the zoom scale alone.
        if (layoutMeasureCount < 2)
        {
            if (sender is Syncfusion.Maui.ListView.SfListView listView)
            {
                // Layout passes with an empty list are not counted, so pinning waits until items
                // are displayed.
                if (listView.DataSource.DisplayItems.Count > 0)
                {
                    // For example, a first pass with no items leaves the count at 0, the next two
                    // passes with items raise it to 1 and 2, and later passes skip this block.
                    layoutMeasureCount += 1;

                    // Setting minimum and maximum to the same 1.0 fixes the scale, so pinching
                    // cannot zoom.
                    listView.MaximumZoomScale = 1.0f;
                    listView.MinimumZoomScale = 1.0f;
                }
            }
        }
    }

    private void OnFileContainerViewPageAppearing(object? sender, EventArgs e)
    {
    }

    private void OnFileContainerViewPageDisappearing(object? sender, EventArgs e)
    {
    }

    private void OnShareButtonClicked(object sender, EventArgs e)
    {
    }


    private void OnSaveOnButtonClicked(object sender, EventArgs e)
    {
    }
}

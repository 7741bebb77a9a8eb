/*
 * Builds the whole search popup in code: a header with exit button, title and number-search chip,
 * then a direct-link and space-scan row, a search bar, the result list drawn with the item
 * template, and a select button. Most controls send their action to the binding context's
 * NavigateCommand as a string parameter, and the popup's Opened and Closed events do the same. A
 * busy indicator overlays everything while IsBusy is true.
 */
using CommunityToolkit.Maui.Views;
using Syncfusion.Maui.TabView;
using RensaTix.ViewModel;

using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using DravaRen.Helpers;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
namespace RensaTix.Views.ObroLix
{
    public partial class ObroLixSearchManagerPopup : Popup<bool>
    {
        /// <summary>
        /// Set to the popup itself at the start of InitializeComponent.
        /// </summary>
        ObroLixSearchManagerPopup obroLixSearchManagerPopup;
        Grid containerGrid;
        SearchBar MDXsearchbar;
        /// <summary>
        /// Shows the empty-result grid whenever ObroLixSearchResultItems has no items.
        /// </summary>
        CollectionView obrolixHistoryCollection;
        /// <summary>
        /// Shares the container grid cell with the main border and stays drawn on top through
        /// ZIndex 100 while IsBusy is true.
        /// </summary>
        ActivityIndicator busyindicator;

        /* ---------- 생성자 ---------- */
        // The parameterless constructor stands in ObroLixSearchManagerPopup.xaml.cs; it builds the
        // whole view in code through the method below.

        /* ---------- 화면 구성 ---------- */
        void InitializeComponent()
        {
            obroLixSearchManagerPopup = this;

            var resources = new ResourceDictionary();
            resources.MergedDictionaries.Add(new ObroLixResourceDictionary());
            resources.MergedDictionaries.Add(new SelviMexDictionary());
            var searchTemplate = new DataTemplate(new SearchItemTemplate().LoadDataTemplate);
            resources.Add("obroLixSearchTemplate", searchTemplate);
            resources.Add("InvertedBoolConverter", new InvertedBoolConverter());
            resources.Add("IsNotNullConverter", new IsNotNullConverter());
            resources.Add("IsNotNullOrEmptyConverter", new IsStringNotNullOrEmptyConverter());
            resources.Add("IntToBoolConverter", new IntToBoolConverter());
            resources.Add("obrolixcodevalueconverter", new ReadableObroLixCodeValueConverter());
            Resources = resources;

            Color ThemeColor(string key) =>
                (Color)(resources.TryGetValue(key, out var value) ? value : Application.Current!.Resources[key]);

            EventToCommandBehavior CreateEventBehavior(string eventName)
            {
                var behavior = new EventToCommandBehavior
                {
                    EventName = eventName,
                    CommandParameter = eventName
                };
                behavior.SetBinding(BindingContextProperty, new Binding("BindingContext", source: this));
                behavior.SetBinding(EventToCommandBehavior.CommandProperty, "NavigateCommand");
                return behavior;
            }

            TouchBehavior CreateTouchBehavior(string parameter, int animationDuration)
            {
                var behavior = new TouchBehavior
                {
                    CommandParameter = parameter,
                    DefaultAnimationDuration = animationDuration,
                    DefaultAnimationEasing = Easing.CubicInOut
                };
                behavior.SetBinding(BindingContextProperty, new Binding("BindingContext", source: this));
                behavior.SetBinding(TouchBehavior.CommandProperty, "NavigateCommand");
                return behavior;
            }

            Margin = new Thickness(0);
            Padding = new Thickness(0);
            BackgroundColor = Colors.Transparent;
            CanBeDismissedByTappingOutsideOfPopup = true;
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Fill;

            Behaviors.Add(CreateEventBehavior("Opened"));
            Behaviors.Add(CreateEventBehavior("Closed"));

            containerGrid = new Grid { Margin = new Thickness(0, 32, 0, 0) };

            var mainBorder = new Border
            {
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.Fill,
                Stroke = Brush.LightGray,
                StrokeThickness = 0,
                VerticalOptions = LayoutOptions.Fill,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(16, 16, 0, 0) }
            };

            var mainGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto))
            };

            /* 상단 헤더 */
            var headerGrid = new Grid
            {
                Margin = new Thickness(12, 4, 4, 0),
                HeightRequest = 44,
                HorizontalOptions = LayoutOptions.Fill,
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(),
                    new ColumnDefinition(GridLength.Auto))
            };

            var exitButton = new SfButton
            {
                Margin = new Thickness(0, 0, 8, 0),
                BackgroundColor = Colors.White,
                CommandParameter = "ExitPage",
                CornerRadius = new CornerRadius(20),
                EnableRippleEffect = true,
                HeightRequest = 36,
                HorizontalOptions = LayoutOptions.Start,
                ImageSize = 28,
                ImageSource = ImageSource.FromFile("exit_b_100.png"),
                ShowIcon = true,
                Stroke = Brush.Black,
                StrokeThickness = 0,
                TextColor = Colors.Black,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 36
            };
            exitButton.SetBinding(SfButton.CommandProperty, "NavigateCommand");
            headerGrid.Add(exitButton, 0);

            var titleSpan = new Span { FontAttributes = FontAttributes.None, FontSize = 16 };
            titleSpan.SetBinding(Span.TextProperty, "TitleText");
            var titleFormatted = new FormattedString();
            titleFormatted.Spans.Add(titleSpan);
            var titleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = Colors.Black,
                VerticalOptions = LayoutOptions.Center,
                FormattedText = titleFormatted
            };
            headerGrid.Add(titleLabel, 1);

            var indexSearchBorder = new Border
            {
                Margin = new Thickness(0),
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.Center,
                Stroke = Brush.LightGray,
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 32,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
            };
            var indexTouch = CreateTouchBehavior("QueryObjetIndex", 0);
            indexTouch.LongPressDuration = 1000;
            indexTouch.PressedOpacity = 1;
            indexTouch.PressedScale = 0.98;
            indexTouch.ShouldMakeChildrenInputTransparent = false;
            indexSearchBorder.Behaviors.Add(indexTouch);

            var indexSearchGrid = new Grid
            {
                Margin = new Thickness(12, 4, 16, 4),
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto)),
                ColumnSpacing = 4
            };
            indexSearchGrid.Add(new Image
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 16,
                HorizontalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("numbers_c_96.png"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 16
            }, 0);
            indexSearchGrid.Add(new Label
            {
                FontSize = 11,
                Text = "오브제 숫자로 검색",
                TextColor = Colors.Black,
                VerticalOptions = LayoutOptions.Center
            }, 1);
            indexSearchBorder.Content = indexSearchGrid;
            headerGrid.Add(indexSearchBorder, 2);

            mainGrid.Add(headerGrid, 0, 0);

            /* 바로연결 / 공간스캔 */
            var connectGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto)),
                ColumnSpacing = 12,
                Padding = new Thickness(6)
            };

            var directLinkGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)),
                Padding = new Thickness(8, 0, 8, 0),
                BackgroundColor = Colors.Transparent,
                HorizontalOptions = LayoutOptions.Start
            };
            directLinkGrid.Add(new Image
            {
                HeightRequest = 32,
                Source = ImageSource.FromFile("addlink_96.png"),
                WidthRequest = 32,
                Margin = new Thickness(0, 0, 4, 0)
            }, 0);

            var directLinkTextGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)),
                VerticalOptions = LayoutOptions.Center
            };
            var directLinkTitle = new Label
            {
                Text = "오브제 바로연결하기",
                VerticalOptions = LayoutOptions.Center,
                FontSize = 14
            };
            directLinkTitle.SetAppThemeColor(Label.TextColorProperty, ThemeColor("Black"), ThemeColor("White"));
            directLinkTextGrid.Add(directLinkTitle, 0, 0);

            var directLinkDescription = new Label
            {
                Text = "오브제 코드나 QR 또는 설치위치에서 가져오기",
                VerticalOptions = LayoutOptions.Center,
                FontSize = 8,
                MaximumWidthRequest = 150,
                MaxLines = 2
            };
            directLinkDescription.SetAppThemeColor(Label.TextColorProperty, ThemeColor("Black"), ThemeColor("White"));
            directLinkTextGrid.Add(directLinkDescription, 0, 1);

            directLinkGrid.Add(directLinkTextGrid, 1);
            connectGrid.Add(directLinkGrid, 0);

            var scanBorder = new Border
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                Stroke = Brush.Black,
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.Fill,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
            };
            scanBorder.Behaviors.Add(CreateTouchBehavior("ScanObroLix", 250));

            var scanGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)),
                Padding = new Thickness(12, 4, 18, 4),
                BackgroundColor = Colors.Transparent
            };
            scanGrid.Add(new Image
            {
                HeightRequest = 22,
                Source = ImageSource.FromFile("location_96.png"),
                WidthRequest = 22,
                Margin = new Thickness(0, 0, 8, 0)
            }, 0);

            var scanTextGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)),
                VerticalOptions = LayoutOptions.Center
            };
            scanTextGrid.Add(new Label
            {
                Text = "공간스캔",
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12,
                TextColor = Colors.Black
            }, 0, 0);
            scanTextGrid.Add(new Label
            {
                Text = "AIRLINK",
                VerticalOptions = LayoutOptions.Center,
                FontSize = 10,
                TextColor = Colors.Black
            }, 0, 1);
            scanGrid.Add(scanTextGrid, 1);

            scanBorder.Content = scanGrid;
            connectGrid.Add(scanBorder, 2);

            mainGrid.Add(connectGrid, 0, 1);

            /* 검색 */
            var searchGrid = new Grid
            {
                Margin = new Thickness(4),
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)),
                RowSpacing = 4
            };

            var descriptionLabel = new Label
            {
                FontSize = 12,
                Margin = new Thickness(4, 0, 4, 0),
                FontFamily = "PretendardThin"
            };
            descriptionLabel.SetBinding(Label.TextProperty, "DescriptionText");
            searchGrid.Add(descriptionLabel, 0, 0);

            MDXsearchbar = new SearchBar
            {
                BackgroundColor = Colors.White,
                HeightRequest = 44,
                HorizontalOptions = LayoutOptions.Fill,
                ReturnType = ReturnType.Search,
                SearchCommandParameter = "DoSearch",
                SearchIconColor = Colors.Black,
                VerticalOptions = LayoutOptions.Fill
            };
            MDXsearchbar.SetBinding(SearchBar.PlaceholderProperty, "SearchTitleText");
            MDXsearchbar.SetBinding(SearchBar.SearchCommandProperty, "NavigateCommand");
            MDXsearchbar.SetBinding(SearchBar.TextProperty, "SearchText", BindingMode.TwoWay);
            searchGrid.Add(MDXsearchbar, 0, 1);

            mainGrid.Add(searchGrid, 0, 2);

            /* 검색 결과 */
            var resultGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            var emptyGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)),
                VerticalOptions = LayoutOptions.Center
            };
            emptyGrid.Add(new Image
            {
                HeightRequest = 24,
                Source = ImageSource.FromFile("empty_e_100.png"),
                WidthRequest = 24
            }, 0, 0);
            emptyGrid.Add(new Label
            {
                Margin = new Thickness(0, 12, 0, 0),
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "검색된 내용이 없습니다.",
                TextColor = Colors.Gray
            }, 0, 1);

            obrolixHistoryCollection = new CollectionView
            {
                BackgroundColor = Colors.White,
                ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
                ItemTemplate = searchTemplate,
                SelectionMode = SelectionMode.None,
                EmptyView = emptyGrid
            };
            obrolixHistoryCollection.SetBinding(ItemsView.ItemsSourceProperty, "ObroLixSearchResultItems");
            resultGrid.Add(obrolixHistoryCollection);

            mainGrid.Add(resultGrid, 0, 3);

            /* 선택 버튼 */
            var selectButton = new SfButton
            {
                Margin = new Thickness(8, 4, 8, 4),
                BackgroundColor = Colors.White,
                Background = Brush.Black,
                CommandParameter = "Save",
                CornerRadius = new CornerRadius(6),
                EnableRippleEffect = true,
                HeightRequest = 36,
                HorizontalOptions = LayoutOptions.Fill,
                ImageSize = 28,
                ImageSource = ImageSource.FromFile("apply_g_50.png"),
                ShowIcon = false,
                Stroke = Brush.Black,
                StrokeThickness = 0,
                FontSize = 15,
                Text = "선택하기",
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.Center
            };
            selectButton.SetBinding(SfButton.CommandProperty, "NavigateCommand");
            mainGrid.Add(selectButton, 0, 4);

            mainBorder.Content = mainGrid;
            containerGrid.Add(mainBorder);

            busyindicator = new ActivityIndicator
            {
                ZIndex = 100,
                HeightRequest = 48,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 48,
                Color = Colors.Red
            };
            busyindicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            busyindicator.SetBinding(IsVisibleProperty, "IsBusy");
            containerGrid.Add(busyindicator);

            Content = containerGrid;
        }




        /* ---------- 탭 클릭 ---------- */
        void OnTabItemClicked(object sender, TabItemSelectedEventArgs e)
        {
          
            // Tabs 0 and 1 both close the popup with true. Any other index leaves it open.
            switch (e.Index)
            {
                case 0:
                    CloseAsync(true);
                    break;
                
                case 1:
                    CloseAsync(true);
                    break;

            }
        }
    }
}

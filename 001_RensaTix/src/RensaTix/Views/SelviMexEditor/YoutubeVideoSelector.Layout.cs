/*
 * Lays out the video search page: a keyword entry bound two-way to Keyword, a two-column result
 * grid over Items drawn with the card template, and a spinner running while IsBusy; Appearing and
 * Disappearing also reach NavigateCommand.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using DravaRen.Helpers;
using Syncfusion.Maui.Buttons;

namespace RensaTix.Views.SelviMexEditor;


public partial class YoutubeVideoSelector : ContentPage, IDisposable
{
	/// <summary>
	/// Holds this page so the behaviors below can bind to the page's BindingContext.
	/// </summary>
	private YoutubeVideoSelector youtubeVideoSelector;
	private Entry searchKeyword;
	private ActivityIndicator busyIndicator;

	public YoutubeVideoSelector()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Builds the whole page in code; every button sends its own parameter to NavigateCommand.
	/// </summary>
	private void InitializeComponent()
	{
		youtubeVideoSelector = this;

		Resources = new ResourceDictionary
		{
			{ "InvertedBoolConverter", new InvertedBoolConverter() },
			{ "IsNotNullConverter", new IsNotNullConverter() },
			{ "IsNotNullOrEmptyConverter", new IsStringNotNullOrEmptyConverter() },
		};
		var youtubeInfoViewItemTemplate = new DataTemplate(new YoutubeInfoViewItemTemplateLoader { root = this }.LoadDataTemplate);
		Resources.Add("YoutubeInfoViewItemTemplate", youtubeInfoViewItemTemplate);

		Title = "Youtube 비디오 검색하기";
		HideSoftInputOnTapped = true;
		NavigationPage.SetHasNavigationBar(this, false);

		var appearingBehavior = new EventToCommandBehavior
		{
			EventName = "Appearing",
			CommandParameter = "OnAppearing",
		};
		appearingBehavior.SetBinding(BindingContextProperty, new Binding("BindingContext", source: youtubeVideoSelector));
		appearingBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NavigateCommand"));
		Behaviors.Add(appearingBehavior);

		var disappearingBehavior = new EventToCommandBehavior
		{
			EventName = "Disappearing",
			CommandParameter = "OnDisappearing",
		};
		disappearingBehavior.SetBinding(BindingContextProperty, new Binding("BindingContext", source: youtubeVideoSelector));
		disappearingBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NavigateCommand"));
		Behaviors.Add(disappearingBehavior);

		// Header: back button and title
		var header = new Grid
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Start,
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Auto),
			},
		};
		if (Application.Current?.Resources.TryGetValue("NavigationBarHeight", out var navigationBarHeight) == true)
			header.HeightRequest = (double)navigationBarHeight;

		var backButton = new SfButton
		{
			Margin = new Thickness(0, 0, 8, 0),
			BackgroundColor = Colors.White,
			CommandParameter = "ExitPage",
			CornerRadius = new CornerRadius(20),
			EnableRippleEffect = true,
			HeightRequest = 36,
			HorizontalOptions = LayoutOptions.Start,
			ImageAlignment = Syncfusion.Maui.Core.Alignment.Default,
			ImageSize = 28,
			ImageSource = ImageSource.FromFile("backarrow_b_100.png"),
			ShowIcon = true,
			Stroke = Brush.Black,
			StrokeThickness = 0,
			TextColor = Colors.Black,
			VerticalOptions = LayoutOptions.Center,
			WidthRequest = 36,
		};
		backButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
		header.Children.Add(backButton);

		var titleText = new FormattedString();
		titleText.Spans.Add(new Span
		{
			FontAttributes = FontAttributes.Bold,
			FontSize = 16,
			Text = "Youtube 비디오 검색하기",
		});
		var titleLabel = new Label
		{
			HorizontalOptions = LayoutOptions.Start,
			HorizontalTextAlignment = TextAlignment.Start,
			LineBreakMode = LineBreakMode.TailTruncation,
			TextColor = Colors.Black,
			VerticalOptions = LayoutOptions.Center,
			FormattedText = titleText,
		};
		Grid.SetColumn(titleLabel, 1);
		header.Children.Add(titleLabel);

		// Search bar and results
		var body = new Grid
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Fill,
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star),
			},
		};
		Grid.SetRow(body, 1);

		var searchBar = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto),
			},
		};

		var searchInputLayout = new Syncfusion.Maui.Core.SfTextInputLayout
		{
			Margin = new Thickness(12, 0, 4, 0),
			ContainerType = Syncfusion.Maui.Core.ContainerType.Outlined,
			Hint = "검색하기",
			HorizontalOptions = LayoutOptions.Fill,
			ContainerBackground = Brush.Transparent,
			BackgroundColor = Colors.White,
			InputViewPadding = new Thickness(8),
			Stroke = Colors.Black,
			OutlineCornerRadius = 12,
			TrailingViewPosition = Syncfusion.Maui.Core.ViewPosition.Inside,
			ShowTrailingView = true,
			HintLabelStyle = new Syncfusion.Maui.Core.LabelStyle { TextColor = Colors.Black },
			HelperLabelStyle = new Syncfusion.Maui.Core.LabelStyle { TextColor = Colors.Blue },
		};

		searchKeyword = new Entry
		{
			ClearButtonVisibility = ClearButtonVisibility.WhileEditing,
			FontSize = 16,
			HorizontalOptions = LayoutOptions.Fill,
			IsSpellCheckEnabled = true,
			IsTextPredictionEnabled = true,
			TextColor = Colors.Black,
			VerticalOptions = LayoutOptions.Fill,
			VerticalTextAlignment = TextAlignment.Center,
		};
		searchKeyword.SetBinding(Entry.TextProperty, new Binding("Keyword", BindingMode.TwoWay));
		searchInputLayout.Content = searchKeyword;
		searchBar.Children.Add(searchInputLayout);

		var searchButton = new SfButton
		{
			Margin = new Thickness(0, 0, 14, 0),
			Background = Brush.Transparent,
			BackgroundColor = Colors.Black,
			CommandParameter = "DoSearchKeyword",
			CornerRadius = new CornerRadius(32),
			EnableRippleEffect = true,
			HorizontalOptions = LayoutOptions.Fill,
			ImageSize = 24,
			ImageSource = ImageSource.FromFile("search_b_100.png"),
			ImageAlignment = Syncfusion.Maui.Core.Alignment.Default,
			ShowIcon = true,
			Stroke = Brush.Black,
			StrokeThickness = 0,
			TextColor = Colors.Black,
			VerticalOptions = LayoutOptions.Center,
			WidthRequest = 38,
			HeightRequest = 38,
		};
		searchButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
		Grid.SetColumn(searchButton, 1);
		searchBar.Children.Add(searchButton);
		body.Children.Add(searchBar);

		var emptyView = new Grid
		{
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center,
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
			},
		};
		emptyView.Children.Add(new Image
		{
			HeightRequest = 24,
			Source = ImageSource.FromFile("empty_e_100.png"),
			WidthRequest = 24,
		});
		var emptyLabel = new Label
		{
			Margin = new Thickness(0, 12, 0, 0),
			FontSize = 14,
			HorizontalTextAlignment = TextAlignment.Center,
			Text = "검색된 내용이 업습니다.",
			TextColor = Colors.Gray,
		};
		Grid.SetRow(emptyLabel, 1);
		emptyView.Children.Add(emptyLabel);

		var resultsView = new CollectionView
		{
			Margin = new Thickness(4),
			BackgroundColor = Colors.White,
			ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
			ItemTemplate = youtubeInfoViewItemTemplate,
			SelectionMode = Microsoft.Maui.Controls.SelectionMode.None,
			ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) { Span = 2 },
			EmptyView = emptyView,
		};
		resultsView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Items"));
		Grid.SetRow(resultsView, 1);
		body.Children.Add(resultsView);

		// Confirm button
		var selectButton = new SfButton
		{
			Margin = new Thickness(6),
			BackgroundColor = Colors.White,
			CommandParameter = "SelectDone",
			Background = Brush.Black,
			CornerRadius = new CornerRadius(6),
			Text = "선택",
		};
		selectButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
		Grid.SetRow(selectButton, 2);

		var mainLayout = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto),
			},
		};
		mainLayout.Children.Add(header);
		mainLayout.Children.Add(body);
		mainLayout.Children.Add(selectButton);

		busyIndicator = new ActivityIndicator
		{
			HeightRequest = 48,
			HorizontalOptions = LayoutOptions.Center,
			IsVisible = true,
			VerticalOptions = LayoutOptions.Center,
			WidthRequest = 48,
			Color = Colors.Orange,
		};
		busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
		Grid.SetRow(busyIndicator, 1);

		var root = new Grid();
		root.Children.Add(mainLayout);
		root.Children.Add(busyIndicator);

		Content = root;
	}
}

/*
 * Builds a full-height popup in code for picking and editing a list of images; every button, plus
 * the Opened and Closed events, sends a string parameter to the bound NavigateCommand.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using DravaRen.Helpers;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.ProgressBar;
using System;

namespace RensaTix.Views.Common;

public partial class ImageCollectionEditorPopup : Popup<bool>
{
	private ImageCollectionEditorPopup imageCollectionEditorPopup;
	private Grid menuGrid;
	/// <summary>
	/// Hidden dimmed progress overlay, separate from busyIndicator, whose spinner follows
	/// IsLoading.
	/// </summary>
	private Grid busyindicator;
	private SfCircularProgressBar uploadProg;
	private Label CustomContentProgressBarLabel;
	private Label progMsg;
	private ActivityIndicator busyIndicator;

	public ImageCollectionEditorPopup()
	{
		InitializeComponent();
	}

	private void InitializeComponent()
	{
		imageCollectionEditorPopup = this;

		var resources = new ResourceDictionary();
		resources.Add("InvertedBoolConverter", new InvertedBoolConverter());
		resources.Add("IsNotNullConverter", new IsNotNullConverter());
		resources.Add("IsNotNullOrEmptyConverter", new IsStringNotNullOrEmptyConverter());
		resources.Add("obrolixcodevalueconverter", new ReadableObroLixCodeValueConverter());
		var imageItemEditorTemplate = new DataTemplate(CreateMediaItemView);
		resources.Add("imageItemEditorTemplate", imageItemEditorTemplate);
		Resources = resources;

		CanBeDismissedByTappingOutsideOfPopup = false;
		VerticalOptions = LayoutOptions.Fill;
		BackgroundColor = Colors.Transparent;
		Margin = new Thickness(0, 64, 0, 0);

		var openedBehavior = new EventToCommandBehavior
		{
			CommandParameter = "Opened",
			EventName = "Opened"
		};
		openedBehavior.SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: this));
		openedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NavigateCommand"));
		Behaviors.Add(openedBehavior);

		var closedBehavior = new EventToCommandBehavior
		{
			CommandParameter = "Closed",
			EventName = "Closed"
		};
		closedBehavior.SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: this));
		closedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NavigateCommand"));
		Behaviors.Add(closedBehavior);

		var rootBorder = new Border
		{
			HorizontalOptions = LayoutOptions.Fill,
			BackgroundColor = Colors.White,
			Stroke = Brush.LightGray,
			StrokeThickness = 1,
			VerticalOptions = LayoutOptions.Fill,
			StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) }
		};

		var rootGrid = new Grid
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Fill
		};

		var pageGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star)
			}
		};

		var headerGrid = new Grid
		{
			Margin = new Thickness(0),
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto)
			},
			ColumnSpacing = 4
		};

		var exitButton = new SfButton
		{
			Background = Brush.Transparent,
			BackgroundColor = Colors.Transparent,
			CommandParameter = "ExitPage",
			EnableRippleEffect = true,
			HorizontalOptions = LayoutOptions.Center,
			ImageAlignment = Alignment.Default,
			ImageSize = 24,
			ImageSource = ImageSource.FromFile("exit_b_100.png"),
			ShowIcon = true,
			Stroke = Brush.Black,
			StrokeThickness = 0,
			TextColor = Colors.Black,
			VerticalOptions = LayoutOptions.Center,
			VerticalTextAlignment = TextAlignment.Start,
			WidthRequest = 42
		};
		Grid.SetColumn(exitButton, 0);
		exitButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
		headerGrid.Children.Add(exitButton);

		var titleLabel = new Label
		{
			Text = "사진(들) 선택하기",
			FontSize = 18,
			TextColor = Colors.Black,
			VerticalOptions = LayoutOptions.Center
		};
		Grid.SetColumn(titleLabel, 1);
		headerGrid.Children.Add(titleLabel);

		pageGrid.Children.Add(headerGrid);

		var bodyGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto)
			}
		};
		Grid.SetRow(bodyGrid, 1);

		menuGrid = new Grid
		{
			Margin = new Thickness(8, 12, 8, 4),
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto)
			},
			ColumnSpacing = 4
		};
		Grid.SetRow(menuGrid, 0);

		var addButton = new SfButton
		{
			CommandParameter = "AddImage",
			HeightRequest = 32,
			ImageSource = ImageSource.FromFile("add_wb_90.png"),
			Style = (Style)Application.Current!.Resources["LightSfButtonCommonIconOnlyKey"],
			WidthRequest = 52
		};
		Grid.SetColumn(addButton, 0);
		addButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
		menuGrid.Children.Add(addButton);

		var removeButton = new SfButton
		{
			CommandParameter = "RemoveImage",
			HeightRequest = 32,
			ImageSource = ImageSource.FromFile("remove_w_64.png"),
			Style = (Style)Application.Current!.Resources["LightSfButtonCommonIconOnlyKey"],
			WidthRequest = 32
		};
		Grid.SetColumn(removeButton, 1);
		removeButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
		menuGrid.Children.Add(removeButton);

		var editButton = new SfButton
		{
			CommandParameter = "EditImage",
			HeightRequest = 32,
			ImageSource = ImageSource.FromFile("write_96.png"),
			Background = new SolidColorBrush(Color.FromArgb("#E0E0E0")),
			TextColor = Colors.Black,
			ShowIcon = true,
			HorizontalTextAlignment = TextAlignment.Start,
			FontSize = 11,
			Text = "사진편집",
			WidthRequest = 110
		};
		Grid.SetColumn(editButton, 4);
		editButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
		menuGrid.Children.Add(editButton);

		bodyGrid.Children.Add(menuGrid);

		var listGrid = new Grid();
		Grid.SetRow(listGrid, 1);

		var listBorder = new Border
		{
			Margin = new Thickness(2),
			HorizontalOptions = LayoutOptions.Fill,
			Stroke = Brush.LightGray,
			StrokeThickness = 1,
			VerticalOptions = LayoutOptions.Fill,
			StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) }
		};

		var imageCollectionView = new CollectionView
		{
			Margin = new Thickness(8),
			BackgroundColor = Colors.White,
			ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
			ItemTemplate = imageItemEditorTemplate,
			SelectionMode = SelectionMode.None,
			ItemsUpdatingScrollMode = ItemsUpdatingScrollMode.KeepScrollOffset,
			ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) { Span = 1 }
		};
		imageCollectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("ImageItems"));

		var emptyGrid = new Grid
		{
			HorizontalOptions = LayoutOptions.Center,
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto)
			},
			VerticalOptions = LayoutOptions.Center
		};

		var emptyImage = new Image
		{
			HeightRequest = 24,
			Source = ImageSource.FromFile("empty_e_100.png"),
			WidthRequest = 24
		};
		emptyGrid.Children.Add(emptyImage);

		var emptyLabel = new Label
		{
			Margin = new Thickness(0, 12, 0, 0),
			FontSize = 14,
			HorizontalTextAlignment = TextAlignment.Center,
			Text = "아직 선택한 사진(들)이 없습니다. (+)추가 버튼을 눌러서 원하시는 사진을 선택하세요.",
			TextColor = Colors.Gray
		};
		Grid.SetRow(emptyLabel, 1);
		emptyGrid.Children.Add(emptyLabel);

		imageCollectionView.EmptyView = emptyGrid;
		listBorder.Content = imageCollectionView;
		listGrid.Children.Add(listBorder);
		bodyGrid.Children.Add(listGrid);

		var saveButton = new SfButton
		{
			Margin = new Thickness(6),
			Background = Brush.Black,
			CornerRadius = new CornerRadius(6),
			CommandParameter = "Save",
			EnableRippleEffect = true,
			FontSize = 11,
			HorizontalOptions = LayoutOptions.Fill,
			ImageAlignment = Alignment.Left,
			ShowIcon = true,
			Stroke = Brush.DarkGray,
			StrokeThickness = 0,
			Text = "저장하기",
			TextColor = Colors.White
		};
		Grid.SetRow(saveButton, 2);
		saveButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
		bodyGrid.Children.Add(saveButton);

		pageGrid.Children.Add(bodyGrid);
		rootGrid.Children.Add(pageGrid);

		busyindicator = new Grid
		{
			IsVisible = false
		};

		var dimGrid = new Grid
		{
			BackgroundColor = Colors.Black,
			Opacity = 0.6
		};
		busyindicator.Children.Add(dimGrid);

		var progressStack = new StackLayout
		{
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center
		};

		uploadProg = new SfCircularProgressBar
		{
			AnimationDuration = 0,
			Background = Brush.Transparent,
			BackgroundColor = Colors.Transparent,
			HeightRequest = 100,
			Progress = 0,
			ProgressFill = Brush.Orange,
			WidthRequest = 100
		};

		var progressContentGrid = new Grid();

		CustomContentProgressBarLabel = new Label
		{
			BindingContext = uploadProg,
			HorizontalOptions = LayoutOptions.Center,
			HorizontalTextAlignment = TextAlignment.Center,
			TextColor = Colors.White,
			VerticalOptions = LayoutOptions.Center,
			VerticalTextAlignment = TextAlignment.Center
		};
		CustomContentProgressBarLabel.SetBinding(Label.TextProperty, new Binding("Progress", stringFormat: "{0}%"));
		progressContentGrid.Children.Add(CustomContentProgressBarLabel);

		uploadProg.Content = progressContentGrid;
		progressStack.Children.Add(uploadProg);

		progMsg = new Label
		{
			FontSize = 11,
			HorizontalTextAlignment = TextAlignment.Center,
			Text = "잠시 기다리세요...",
			TextColor = Colors.White
		};
		progressStack.Children.Add(progMsg);

		busyindicator.Children.Add(progressStack);
		rootGrid.Children.Add(busyindicator);

		busyIndicator = new ActivityIndicator
		{
			HeightRequest = 48,
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center,
			WidthRequest = 48,
			Color = Colors.Red
		};
		busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsLoading"));
		rootGrid.Children.Add(busyIndicator);

		rootBorder.Content = rootGrid;
		Content = rootBorder;
	}
}

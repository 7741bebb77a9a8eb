/*
 * Builds the editor's view tree in code. Each toolbar button passes a command name to the bound
 * NavigateCommand, as do the Loaded and Unloaded events. Below the toolbar, a bordered list over
 * ImageItems shows an empty-state view, with overlays stacked above.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using DravaRen.Helpers;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.ProgressBar;

namespace RensaTix.Views.Common;

public partial class ImageCollectionEditor : ContentView
{
	/// <summary>
	/// Self-reference assigned in InitializeComponent, mirroring an x:Name on the root so bindings
	/// can target the control by name.
	/// </summary>
	ImageCollectionEditor imageeditcontrol;
	Grid menuGrid;
	CollectionView imageCollection;
	Grid busyindicator;
	SfCircularProgressBar uploadProg;
	/// <summary>
	/// Its text follows uploadProg's Progress as a percentage, so a Progress of 40 reads "40%".
	/// </summary>
	Label CustomContentProgressBarLabel;
	Label progMsg;
	ActivityIndicator busyIndicator;

	/// <summary>
	/// Built in code; the overlay is added to rootGrid last so it draws above the editor.
	/// </summary>
	private void InitializeComponent()
	{
		imageeditcontrol = this;

		var imageItemEditorTemplate = new DataTemplate(new ImageItemTemplate().LoadDataTemplate);
		Resources = new ResourceDictionary
		{
			{ "InvertedBoolConverter", new InvertedBoolConverter() },
			{ "IsNotNullConverter", new IsNotNullConverter() },
			{ "IsNotNullOrEmptyConverter", new IsStringNotNullOrEmptyConverter() },
			{ "obrolixcodevalueconverter", new ReadableObroLixCodeValueConverter() },
			{ "imageItemEditorTemplate", imageItemEditorTemplate },
		};

		var loadedBehavior = new EventToCommandBehavior { CommandParameter = "Loaded", EventName = "Loaded" };
		loadedBehavior.SetBinding(BindingContextProperty, new Binding("BindingContext", source: this));
		loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NavigateCommand"));
		Behaviors.Add(loadedBehavior);

		var unloadedBehavior = new EventToCommandBehavior { CommandParameter = "Unloaded", EventName = "Unloaded" };
		unloadedBehavior.SetBinding(BindingContextProperty, new Binding("BindingContext", source: this));
		unloadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NavigateCommand"));
		Behaviors.Add(unloadedBehavior);

		object iconOnlyStyle = null;
		Application.Current?.Resources.TryGetValue("LightSfButtonCommonIconOnlyKey", out iconOnlyStyle);

		// Tool bar
		menuGrid = new Grid
		{
			Margin = new Thickness(8, 4, 8, 4),
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Auto),
			},
			ColumnSpacing = 4,
		};
		Grid.SetRow(menuGrid, 0);

		var addButton = new SfButton
		{
			CommandParameter = "AddImage",
			HeightRequest = 32,
			ImageSource = ImageSource.FromFile("add_wb_90.png"),
			Style = iconOnlyStyle as Style,
			WidthRequest = 52,
		};
		Grid.SetColumn(addButton, 0);
		addButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
		menuGrid.Children.Add(addButton);

		var removeButton = new SfButton
		{
			CommandParameter = "RemoveImage",
			HeightRequest = 32,
			ImageSource = ImageSource.FromFile("remove_w_64.png"),
			Style = iconOnlyStyle as Style,
			WidthRequest = 32,
		};
		Grid.SetColumn(removeButton, 1);
		removeButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
		menuGrid.Children.Add(removeButton);

		var moveForwardButton = new SfButton
		{
			CommandParameter = "MoveFroward",
			ShowIcon = true,
			HeightRequest = 32,
			ImageSource = ImageSource.FromFile("arrow_down_100.png"),
			WidthRequest = 32,
		};
		Grid.SetColumn(moveForwardButton, 3);
		moveForwardButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
		menuGrid.Children.Add(moveForwardButton);

		var moveBackwardButton = new SfButton
		{
			CommandParameter = "MoveBackward",
			ShowIcon = true,
			HeightRequest = 32,
			ImageSource = ImageSource.FromFile("arrow_up_100.png"),
			WidthRequest = 32,
		};
		Grid.SetColumn(moveBackwardButton, 4);
		moveBackwardButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
		menuGrid.Children.Add(moveBackwardButton);

		var editButton = new SfButton
		{
			CommandParameter = "EditImage",
			HeightRequest = 32,
			ImageSource = ImageSource.FromFile("write_96.png"),
			ShowIcon = true,
			ImageAlignment = Alignment.Start,
			FontSize = 11,
			HorizontalTextAlignment = TextAlignment.Start,
			BackgroundColor = Color.FromArgb("#EEEEEE"),
			Background = new SolidColorBrush(Color.FromArgb("#EEEEEE")),
			TextColor = Colors.Black,
			Text = "사진편집",
			WidthRequest = 100,
		};
		Grid.SetColumn(editButton, 5);
		editButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
		menuGrid.Children.Add(editButton);

		// Image list
		var emptyView = new Grid
		{
			HorizontalOptions = LayoutOptions.Center,
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
			},
			VerticalOptions = LayoutOptions.Center,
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
			Text = "아직 사진(들)이 없습니다. + 버튼을 눌러 사진을 추가하세요",
			TextColor = Colors.Gray,
		};
		Grid.SetRow(emptyLabel, 1);
		emptyView.Children.Add(emptyLabel);

		imageCollection = new CollectionView
		{
			Margin = new Thickness(4),
			BackgroundColor = Colors.WhiteSmoke,
			ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
			ItemTemplate = imageItemEditorTemplate,
			SelectionMode = SelectionMode.None,
			EmptyView = emptyView,
		};
		imageCollection.SetBinding(ItemsView.ItemsSourceProperty, new Binding("ImageItems"));
		imageCollection.SizeChanged += imageCollection_SizeChanged;

		var imageBorder = new Border
		{
			HorizontalOptions = LayoutOptions.Fill,
			Stroke = Brush.LightGray,
			StrokeThickness = 1,
			VerticalOptions = LayoutOptions.Fill,
			StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) },
			Content = imageCollection,
		};

		var listGrid = new Grid();
		Grid.SetRow(listGrid, 1);
		listGrid.Children.Add(imageBorder);

		var editorGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star),
			},
		};
		editorGrid.Children.Add(menuGrid);
		editorGrid.Children.Add(listGrid);

		// Upload progress overlay
		busyindicator = new Grid { IsVisible = false };
		busyindicator.Children.Add(new Grid
		{
			BackgroundColor = Colors.Black,
			Opacity = 0.6,
		});

		uploadProg = new SfCircularProgressBar
		{
			AnimationDuration = 0,
			Background = Brush.Transparent,
			BackgroundColor = Colors.Transparent,
			HeightRequest = 100,
			Progress = 0,
			ProgressFill = Brush.Orange,
			WidthRequest = 100,
		};

		CustomContentProgressBarLabel = new Label
		{
			BindingContext = uploadProg,
			HorizontalOptions = LayoutOptions.Center,
			HorizontalTextAlignment = TextAlignment.Center,
			TextColor = Colors.White,
			VerticalOptions = LayoutOptions.Center,
			VerticalTextAlignment = TextAlignment.Center,
		};
		CustomContentProgressBarLabel.SetBinding(Label.TextProperty, new Binding("Progress", stringFormat: "{0}%"));

		var progressContent = new Grid();
		progressContent.Children.Add(CustomContentProgressBarLabel);
		uploadProg.Content = progressContent;

		progMsg = new Label
		{
			FontSize = 11,
			HorizontalTextAlignment = TextAlignment.Center,
			Text = "잠시 기다리세요...",
			TextColor = Colors.White,
		};

		var progressStack = new StackLayout
		{
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center,
		};
		progressStack.Children.Add(uploadProg);
		progressStack.Children.Add(progMsg);
		busyindicator.Children.Add(progressStack);

		// Loading indicator
		busyIndicator = new ActivityIndicator
		{
			HeightRequest = 48,
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center,
			WidthRequest = 48,
			Color = Colors.Red,
		};
		busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsLoading"));
		busyIndicator.SetBinding(IsVisibleProperty, new Binding("IsLoading"));

		var rootGrid = new Grid
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Fill,
		};
		rootGrid.Children.Add(editorGrid);
		rootGrid.Children.Add(busyindicator);
		rootGrid.Children.Add(busyIndicator);

		Content = rootGrid;
	}
}

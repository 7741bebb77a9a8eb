/*
 * Builds a file-list editor in code, bound to the inherited BindingContext: a toolbar whose add
 * and remove buttons both go to FileEditCommand, a list over FileInfoList with extended selection,
 * and a title and description area. Tapping that area sends "EditTitleProperty" to
 * NavigateCommand. A hidden upload overlay with a percentage ring sits above all of this.
 */
using RensaTix.Controls;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using DravaRen.Helpers;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.ProgressBar;

namespace RensaTix.Views.SelviMexEditor;

public partial class SELVIMEXFileContainerBlockEditorView : ContentView 
{
	/// <summary>
	/// Null until the binding context is this view model.
	/// </summary>
	RensaTix.ViewModel.SelviMexContentEditorViewModel? Model => BindingContext as RensaTix.ViewModel.SelviMexContentEditorViewModel;

	SfListView ItemsListView = null!;
	Grid titleEditorContainerGrid = null!;
	/// <summary>
	/// Shown once TitleText or DescriptionText is non-empty. The add-title prompt binds to this
	/// grid's IsVisible, inverted, so the prompt shows only while this panel is hidden.
	/// </summary>
	Grid tpeidtor = null!;
	/// <summary>
	/// Hidden upload overlay; the shown code never sets it visible. When shown, its dim layer sits
	/// above the main grid and takes input.
	/// </summary>
	Grid transferbusyindicator = null!;
	SfCircularProgressBar uploadProg = null!;
	Label CustomContentProgressBarLabel = null!;
	Label progMsg = null!;

	private void InitializeComponent()
	{
		var allTrueConverter = new AllTrueMultiConverter();
		var anyTrueConverter = new AnyTrueMultiConverter();
		var invertedBoolConverter = new InvertedBoolConverter();
		var isNotNullConverter = new IsNotNullConverter();
		var isNotNullOrEmptyConverter = new IsStringNotNullOrEmptyConverter();
		var isNullOrEmptyConverter = new IsStringNullOrEmptyConverter();
		var objetCodeConverter = new ReadableObroLixCodeValueConverter();

		Resources = new ResourceDictionary
		{
			{ "AllTrueMultiConverter", allTrueConverter },
			{ "AnyTrueMultiConverter", anyTrueConverter },
			{ "InvertedBoolConverter", invertedBoolConverter },
			{ "IsNotNullConverter", isNotNullConverter },
			{ "IsNotNullOrEmptyConverter", isNotNullOrEmptyConverter },
			{ "IsNullOrEmptyConverter", isNullOrEmptyConverter },
			{ "obrolixcodevalueconverter", objetCodeConverter },
		};

		// File toolbar
		var addFileButton = new SfButton
		{
			Background = Brush.Black,
			BackgroundColor = Colors.Black,
			CommandParameter = "AddFile",
			CornerRadius = new CornerRadius(32),
			EnableRippleEffect = true,
			FontSize = 12,
			HorizontalOptions = LayoutOptions.Fill,
			HorizontalTextAlignment = TextAlignment.Start,
			ImageAlignment = Syncfusion.Maui.Core.Alignment.Left,
			ImageSize = 18,
			ImageSource = ImageSource.FromFile("add_wb_90.png"),
			ShowIcon = true,
			Stroke = Brush.Black,
			StrokeThickness = 0,
			Text = "파일추가",
			TextColor = Colors.White,
			VerticalOptions = LayoutOptions.Fill,
			VerticalTextAlignment = TextAlignment.Center,
			HeightRequest = 34,
		};
		Grid.SetColumn(addFileButton, 0);
		addFileButton.SetBinding(SfButton.CommandProperty, "FileEditCommand");

		var removeFileButton = new SfButton
		{
			Background = Brush.Black,
			BackgroundColor = Colors.Black,
			CommandParameter = "RemoveFile",
			CornerRadius = new CornerRadius(32),
			EnableRippleEffect = true,
			FontSize = 12,
			HorizontalOptions = LayoutOptions.Center,
			HorizontalTextAlignment = TextAlignment.Start,
			ImageAlignment = Syncfusion.Maui.Core.Alignment.Left,
			ImageSize = 16,
			ImageSource = ImageSource.FromFile("delete_w_64.png"),
			ShowIcon = true,
			Stroke = Brush.Black,
			StrokeThickness = 0,
			Text = "파일제거",
			TextColor = Colors.White,
			VerticalOptions = LayoutOptions.Center,
			VerticalTextAlignment = TextAlignment.Center,
			HeightRequest = 34,
		};
		Grid.SetColumn(removeFileButton, 1);
		removeFileButton.SetBinding(SfButton.CommandProperty, "FileEditCommand");

		var toolbarGrid = new Grid
		{
			Margin = new Thickness(4),
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star),
			},
			ColumnSpacing = 4,
			HorizontalOptions = LayoutOptions.Fill,
			Children = { addFileButton, removeFileButton },
		};

		// File list
		ItemsListView = new SfListView
		{
			Margin = new Thickness(4),
			AutoFitMode = AutoFitMode.DynamicHeight,
			BackgroundColor = Colors.WhiteSmoke,
			HorizontalOptions = LayoutOptions.Fill,
			IsStickyHeader = true,
			ItemSize = 100,
			ItemSpacing = new Thickness(1),
			SelectionBackground = Brush.OrangeRed,
			SelectionGesture = TouchGesture.Tap,
			SelectionMode = Syncfusion.Maui.ListView.SelectionMode.Extended,
			VerticalOptions = LayoutOptions.Fill,
			ItemTemplate = new DataTemplate(CreateFileItemView),
		};
		Grid.SetRow(ItemsListView, 1);
		ItemsListView.SetBinding(SfListView.ItemsSourceProperty, "FileInfoList");

		var fileListGrid = new Grid
		{
			Margin = new Thickness(1),
			BackgroundColor = Colors.White,
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star),
			},
			Children = { toolbarGrid, ItemsListView },
		};

		// Title and description
		titleEditorContainerGrid = new Grid();
		Grid.SetRow(titleEditorContainerGrid, 1);

		tpeidtor = new Grid
		{
			Margin = new Thickness(12),
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star),
			},
			ColumnSpacing = 12,
		};

		var addTitleGrid = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star),
			},
			Margin = new Thickness(12),
			ColumnSpacing = 8,
		};
		addTitleGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", converter: invertedBoolConverter, source: tpeidtor));

		var addTitleTouch = CreateEditTitleTouchBehavior();
		addTitleGrid.Behaviors.Add(addTitleTouch);

		var addTitleImage = new Image
		{
			Source = ImageSource.FromFile("add_b_100.png"),
			WidthRequest = 16,
		};

		var addTitleLabel = new Label
		{
			Text = "제목과 설명 추가하기",
			FontAttributes = FontAttributes.None,
			FontSize = 12,
			HorizontalOptions = LayoutOptions.Start,
			VerticalOptions = LayoutOptions.Center,
			TextColor = Colors.Black,
		};
		Grid.SetColumn(addTitleLabel, 1);

		addTitleGrid.Children.Add(addTitleImage);
		addTitleGrid.Children.Add(addTitleLabel);
		titleEditorContainerGrid.Children.Add(addTitleGrid);

		tpeidtor.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
		{
			Converter = anyTrueConverter,
			Bindings =
			{
				new Binding("TitleText", converter: isNotNullOrEmptyConverter),
				new Binding("DescriptionText", converter: isNotNullOrEmptyConverter),
			},
		});

		var editTitleTouch = CreateEditTitleTouchBehavior();
		tpeidtor.Behaviors.Add(editTitleTouch);

		var editTitleImage = new Image
		{
			Source = ImageSource.FromFile("bookwrite_b_100.png"),
			WidthRequest = 16,
			VerticalOptions = LayoutOptions.Start,
		};

		var titleLabel = new Label
		{
			FontAttributes = FontAttributes.Bold,
			FontSize = 16,
			HorizontalOptions = LayoutOptions.Start,
			VerticalOptions = LayoutOptions.Center,
			TextColor = Colors.Black,
		};
		titleLabel.SetBinding(Label.TextProperty, "TitleText");

		var descriptionLabel = new Label
		{
			FontAttributes = FontAttributes.None,
			FontSize = 12,
			HorizontalOptions = LayoutOptions.Start,
			VerticalOptions = LayoutOptions.Center,
			TextColor = Colors.Black,
		};
		Grid.SetRow(descriptionLabel, 1);
		descriptionLabel.SetBinding(Label.TextProperty, "DescriptionText");

		var titleTextGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
			},
			RowSpacing = 14,
			Children = { titleLabel, descriptionLabel },
		};
		Grid.SetColumn(titleTextGrid, 1);

		tpeidtor.Children.Add(editTitleImage);
		tpeidtor.Children.Add(titleTextGrid);
		titleEditorContainerGrid.Children.Add(tpeidtor);

		var contentGrid = new Grid
		{
			Margin = new Thickness(0),
			RowDefinitions =
			{
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
			},
			Children = { fileListGrid, titleEditorContainerGrid },
		};

		var mainGrid = new Grid
		{
			Children = { contentGrid },
		};

		// Upload overlay
		uploadProg = new SfCircularProgressBar
		{
			AnimationDuration = 0,
			Background = Brush.Transparent,
			HeightRequest = 150,
			Progress = 0,
			ProgressFill = Brush.Orange,
			WidthRequest = 150,
		};

		CustomContentProgressBarLabel = new Label
		{
			BindingContext = uploadProg,
			HorizontalTextAlignment = TextAlignment.Center,
			TextColor = Colors.White,
			VerticalTextAlignment = TextAlignment.End,
		};
		Grid.SetRow(CustomContentProgressBarLabel, 0);
		CustomContentProgressBarLabel.SetBinding(Label.TextProperty, new Binding("Progress", stringFormat: "{0}%"));

		var sendingLabel = new Label
		{
			Margin = new Thickness(0, -5, 0, 0),
			HorizontalTextAlignment = TextAlignment.Center,
			Text = "전송중...",
			TextColor = Colors.White,
			VerticalOptions = LayoutOptions.Start,
			VerticalTextAlignment = TextAlignment.Start,
		};
		Grid.SetRow(sendingLabel, 1);

		var progressContentGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(new GridLength(3, GridUnitType.Star)),
				new RowDefinition(GridLength.Star),
			},
			Children = { CustomContentProgressBarLabel, sendingLabel },
		};
		uploadProg.Content = progressContentGrid;

		progMsg = new Label
		{
			HorizontalTextAlignment = TextAlignment.Center,
			Text = "업로드중입니다. 잠시 기다리세요...",
			TextColor = Colors.White,
		};

		var busyIndicator = new SfBusyIndicator
		{
			AnimationType = Syncfusion.Maui.Core.AnimationType.DoubleCircle,
			BackgroundColor = Colors.Transparent,
			HeightRequest = 200,
			HorizontalOptions = LayoutOptions.Center,
			IndicatorColor = Colors.Red,
			InputTransparent = false,
			IsRunning = true,
			IsVisible = true,
			TextColor = Colors.White,
			VerticalOptions = LayoutOptions.Center,
			WidthRequest = 200,
		};

		var overlayStack = new StackLayout
		{
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center,
			Children = { uploadProg, progMsg, busyIndicator },
		};

		var dimGrid = new Grid
		{
			BackgroundColor = Colors.Black,
			Opacity = 0.3,
		};

		transferbusyindicator = new Grid
		{
			IsVisible = false,
			Children = { dimGrid, overlayStack },
		};

		var rootGrid = new Grid
		{
			Children = { mainGrid, transferbusyindicator },
		};

		Content = rootGrid;
	}

	TouchBehavior CreateEditTitleTouchBehavior()
	{
		var touch = new TouchBehavior
		{
			CommandParameter = "EditTitleProperty",
			DefaultAnimationDuration = 250,
			DefaultAnimationEasing = Easing.CubicInOut,
			PressedOpacity = 1,
			PressedScale = 0.98,
			ShouldMakeChildrenInputTransparent = false,
		};
		// Behaviors don't inherit the host's BindingContext, so it is bound to the container
		// grid's; without this NavigateCommand would never resolve.
		touch.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: titleEditorContainerGrid));
		touch.SetBinding(TouchBehavior.CommandProperty, "NavigateCommand");
		return touch;
	}

}

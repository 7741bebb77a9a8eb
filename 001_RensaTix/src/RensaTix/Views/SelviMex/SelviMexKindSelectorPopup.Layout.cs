/*
 * Builds, in code, a popup that walks the user through three steps: choosing a book kind, choosing
 * a cover image, then editing a title and description. InitializeComponent fills the resource
 * dictionary first. It then builds a header, a StateContainer grid that holds one step view per
 * state key, and a rounded frame around them. The header buttons, the step buttons and the Opened
 * and Closed behaviors all pass a string parameter to the same NavigateCommand on the binding
 * context. The context's CurrentState value decides which step view is shown.
 */
using RensaTix.Views.Common;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Maui.Layouts;
using CommunityToolkit.Maui.Views;
using DravaRen;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using SkiaSharp;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using System;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexKindSelectorPopup : Popup<bool>
{
	/// <summary>
	/// Resolved through GetStaticResource, so the key must exist in the merged dictionaries or the
	/// application resources, or step buttons get no style.
	/// </summary>
	private const string StepButtonStyleKey = "LightSfButtonCommonStateChangeKey";

	/// <summary>
	/// Resources are added before any view is built, because the list's item template and every
	/// step button's style are looked up through GetStaticResource. If these lines moved later, the
	/// lookups would find nothing and give null.
	/// </summary>
	private void InitializeComponent()
	{
		selviMexKindSelectorPopup = this;

		var resources = new ResourceDictionary();
		Resources = resources;
		resources.MergedDictionaries.Add(new ObroLix.ObroLixResourceDictionary());
		resources.MergedDictionaries.Add(new SelviMexDictionary());
		resources.Add("SelviMexCoverKindSeclectTemplate", CreateBookCoverItemTemplate());
		resources.Add("InvertedBoolConverter", new InvertedBoolConverter());
		resources.Add("IsNotNullConverter", new IsNotNullConverter());
		resources.Add("IsNotNullOrEmptyConverter", new IsStringNotNullOrEmptyConverter());
		resources.Add("IntToBoolConverter", new IntToBoolConverter());
		resources.Add("obrolixcodevalueconverter", new DravaRen.Helpers.ReadableObroLixCodeValueConverter());

		Margin = new Thickness(0);
		Padding = new Thickness(0);
		BackgroundColor = Colors.Transparent;
		CanBeDismissedByTappingOutsideOfPopup = true;
		HorizontalOptions = LayoutOptions.Fill;
		VerticalOptions = LayoutOptions.Fill;

		Behaviors.Add(CreateNavigateBehavior("Opened"));
		Behaviors.Add(CreateNavigateBehavior("Closed"));

		// Header: save, title and close
		var headerGrid = new Grid
		{
			Margin = new Thickness(12, 4, 4, 0),
			HeightRequest = 44,
			HorizontalOptions = LayoutOptions.Fill,
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(),
				new ColumnDefinition(GridLength.Auto)
			}
		};

		var exitButton = CreateIconButton("ExitPage", "delete_b_100.png", LayoutOptions.Start);
		headerGrid.Add(exitButton, 2, 0);

		var titleLabel = new Label
		{
			HorizontalOptions = LayoutOptions.Start,
			HorizontalTextAlignment = TextAlignment.Start,
			LineBreakMode = LineBreakMode.TailTruncation,
			TextColor = Colors.Black,
			VerticalOptions = LayoutOptions.Center,
			FormattedText = new FormattedString
			{
				Spans =
				{
					new Span
					{
						FontAttributes = FontAttributes.None,
						FontSize = 16,
						Text = "스토리북 만들기",
						TextColor = Colors.Black
					}
				}
			}
		};
		headerGrid.Add(titleLabel, 1, 0);

		var saveButton = CreateIconButton("Save", "apply_g_50.png", LayoutOptions.End);
		saveButton.IsVisible = false;
		headerGrid.Add(saveButton, 0, 0);

		// Step container
		var stateGrid = new Grid
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Fill
		};
		stateGrid.SetBinding(StateContainer.CanStateChangeProperty, new Binding("CanStateChange"));
		stateGrid.SetBinding(StateContainer.CurrentStateProperty, new Binding("CurrentState"));

		// Step 1: book kind
		var kindSelectView = CreateStepView("SelviMexSelect");

		var kindDescriptionGrid = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto)
			}
		};
		var kindDescriptionLabel = CreateDescriptionLabel(
			new Thickness(12, 0, 12, 0),
			CreateHeadingSpan("새로운 스토리북 형식 선택합니다."),
			CreateNewLineSpan(),
			CreateNewLineSpan(),
			new Span
			{
				FontAttributes = FontAttributes.None,
				FontSize = 11,
				Text = "새로운 만들기 위한 스토리북 형식은 일반 문서형식인 스토리, 일지 형식의 타임라인, 쵸츠 비디오 형식등을 선택하실수 있습니다.",
				FontFamily = "PretendardLight",
				TextColor = Colors.Black
			});
		kindDescriptionGrid.Add(kindDescriptionLabel, 0, 1);
		kindSelectView.Add(kindDescriptionGrid);

		var kindListGrid = new Grid
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Fill,
			Margin = new Thickness(12),
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star)
			}
		};
		selviMexList = new CollectionView
		{
			BackgroundColor = Colors.WhiteSmoke,
			ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
			ItemTemplate = (DataTemplate)GetStaticResource("SelviMexCoverKindSeclectTemplate"),
			SelectionMode = SelectionMode.None,
			ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) { Span = 2 }
		};
		selviMexList.SetBinding(ItemsView.ItemsSourceProperty, new Binding("SelviMexKindltems"));
		kindListGrid.Add(selviMexList, 0, 1);
		kindSelectView.Add(kindListGrid, 0, 1);

		var kindNavigationGrid = CreateNavigationGrid(new ColumnDefinition(GridLength.Star));
		var kindBackButton = CreateStepButton("GoBack", "arrowl_w_100.png", "이전으로");
		kindBackButton.IsVisible = false;
		kindNavigationGrid.Add(kindBackButton, 0, 0);
		kindNavigationGrid.Add(CreateStepButton("GoNext", "arrowr_w_100.png", "다음으로"), 1, 0);
		kindSelectView.Add(kindNavigationGrid, 0, 2);

		StateContainer.GetStateViews(stateGrid).Add(kindSelectView);

		// Step 2: cover image
		var coverImageView = CreateStepView("SelviMexCoverImageSelect");

		var coverDescriptionGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto)
			}
		};
		var coverDescriptionLabel = CreateDescriptionLabel(
			new Thickness(32, 0, 32, 0),
			CreateHeadingSpan("북 표지사진 선택하기"),
			CreateNewLineSpan(),
			new Span
			{
				FontAttributes = FontAttributes.None,
				FontSize = 11,
				Text = "새로운 만들 PELTAVIA Book의 표지 사진을 선택하실수 있습니다.",
				TextColor = Colors.Black
			},
			CreateNewLineSpan());
		coverDescriptionGrid.Add(coverDescriptionLabel, 0, 1);
		coverImageView.Add(coverDescriptionGrid);

		var imageEditGrid = new Grid
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Fill
		};
		imageEdit = new ImageCollectionEditor
		{
			Margin = new Thickness(12),
			VerticalOptions = LayoutOptions.Fill
		};
		imageEdit.SetBinding(BindableObject.BindingContextProperty, new Binding("CurrentImageCollectionEditor"));
		imageEditGrid.Add(imageEdit);
		coverImageView.Add(imageEditGrid, 0, 1);

		var coverNavigationGrid = CreateNavigationGrid(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star));
		coverNavigationGrid.Add(CreateStepButton("GoBack", "arrowl_w_100.png", "이전으로"), 0, 0);
		coverNavigationGrid.Add(CreateStepButton("GoNext", "arrowr_w_100.png", "다음으로"), 1, 0);
		coverImageView.Add(coverNavigationGrid, 0, 2);

		StateContainer.GetStateViews(stateGrid).Add(coverImageView);

		// Step 3: title and description
		var infoEditorView = CreateStepView("SelviMexInfoEditorSelect");

		var infoDescriptionGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto)
			}
		};
		var infoDescriptionLabel = CreateDescriptionLabel(
			new Thickness(32, 0, 32, 0),
			CreateHeadingSpan("북 표지 정보 편집하기"),
			CreateNewLineSpan(),
			new Span
			{
				FontAttributes = FontAttributes.None,
				FontSize = 11,
				Text = "새로운 만들 PELTAVIA Book의 표지 정보를 편집하실수 있습니다."
			},
			new Span
			{
				Text = Environment.NewLine,
				TextColor = Colors.Black
			});
		infoDescriptionGrid.Add(infoDescriptionLabel, 0, 1);
		infoEditorView.Add(infoDescriptionGrid);

		var infoEditorGrid = new Grid();
		var infoEditorStack = new VerticalStackLayout
		{
			Margin = new Thickness(12)
		};
		titleTextEditor = CreateEditor("TitleText");
		infoEditorStack.Add(CreateTextInputLayout("제목", titleTextEditor));
		descriptionTextEditor = CreateEditor("DescriptionText");
		infoEditorStack.Add(CreateTextInputLayout("설명", descriptionTextEditor));
		infoEditorGrid.Add(infoEditorStack);
		infoEditorView.Add(infoEditorGrid, 0, 1);

		var infoNavigationGrid = CreateNavigationGrid(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star));
		infoNavigationGrid.Add(CreateStepButton("GoBack", "arrowl_w_100.png", "이전으로"), 0, 0);
		infoNavigationGrid.Add(CreateStepButton("GoNext", "arrowr_w_100.png", "만들기"), 1, 0);
		infoEditorView.Add(infoNavigationGrid, 0, 2);

		StateContainer.GetStateViews(stateGrid).Add(infoEditorView);

		// Frame
		var layoutGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star)
			}
		};
		layoutGrid.Add(headerGrid);
		layoutGrid.Add(stateGrid, 0, 1);

		var border = new Border
		{
			BackgroundColor = Colors.White,
			HorizontalOptions = LayoutOptions.Fill,
			Stroke = Brush.LightGray,
			StrokeThickness = 0,
			VerticalOptions = LayoutOptions.Fill,
			StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(16, 16, 0, 0) },
			Content = layoutGrid
		};

		containerGrid = new Grid
		{
			Margin = new Thickness(0, 32, 0, 0)
		};
		containerGrid.Add(border);

		Content = containerGrid;
	}

	private EventToCommandBehavior CreateNavigateBehavior(string eventName)
	{
		// Sends the event name ("Opened" or "Closed") as the parameter, so NavigateCommand
		// receives the same strings the header and step buttons use for their actions.
		var behavior = new EventToCommandBehavior
		{
			CommandParameter = eventName,
			EventName = eventName
		};
		// The behavior is not in the visual tree, so its BindingContext is bound to the popup's
		// own; otherwise NavigateCommand below would resolve against nothing.
		behavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: this));
		behavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NavigateCommand"));
		return behavior;
	}

	/// <summary>
	/// Static because it needs no resources. With a 20 corner radius on a 36 by 36 button, the
	/// button draws as a circle. Its NavigateCommand binding resolves through the binding context
	/// that the header grid inherits from the popup.
	/// </summary>
	private static SfButton CreateIconButton(string commandParameter, string image, LayoutOptions horizontalOptions)
	{
		var button = new SfButton
		{
			Margin = new Thickness(0, 0, 8, 0),
			BackgroundColor = Colors.White,
			CommandParameter = commandParameter,
			CornerRadius = new CornerRadius(20),
			EnableRippleEffect = true,
			HeightRequest = 36,
			HorizontalOptions = horizontalOptions,
			ImageSize = 28,
			ImageSource = ImageSource.FromFile(image),
			ShowIcon = true,
			Stroke = Brush.Black,
			StrokeThickness = 0,
			TextColor = Colors.Black,
			VerticalOptions = LayoutOptions.Center,
			WidthRequest = 36
		};
		button.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
		return button;
	}

	/// <summary>
	/// Unlike the icon helper, this one is an instance method, since the style lookup reads the
	/// popup's Resources. It can only be called after InitializeComponent has filled them.
	/// </summary>
	private SfButton CreateStepButton(string commandParameter, string image, string text)
	{
		var button = new SfButton
		{
			Margin = new Thickness(32, 0, 32, 0),
			CommandParameter = commandParameter,
			ImageSource = ImageSource.FromFile(image),
			Style = (Style)GetStaticResource(StepButtonStyleKey),
			Text = text
		};
		button.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
		return button;
	}

	/// <summary>
	/// Callers place the description at row 0, the step content at row 1 and the navigation grid at
	/// row 2, matching the auto, star and auto heights.
	/// </summary>
	private static Grid CreateStepView(string stateKey)
	{
		var view = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto)
			}
		};
		// The key must match a CurrentState value from the binding context; that is how
		// StateContainer decides which of the three step views to show.
		StateView.SetStateKey(view, stateKey);
		return view;
	}

	private static Grid CreateNavigationGrid(params ColumnDefinition[] columns)
	{
		var grid = new Grid
		{
			Margin = new Thickness(12, 32, 12, 32)
		};
		// Column count follows the argument count: one column on the first step, two on later
		// steps for back and next.
		foreach (var column in columns)
			grid.ColumnDefinitions.Add(column);
		return grid;
	}

	/// <summary>
	/// Spans are appended in argument order. Heading, blank-line and body spans therefore read top
	/// to bottom in the centred label.
	/// </summary>
	private static Label CreateDescriptionLabel(Thickness margin, params Span[] spans)
	{
		var formattedText = new FormattedString();
		foreach (var span in spans)
			formattedText.Spans.Add(span);

		return new Label
		{
			Margin = margin,
			Padding = new Thickness(0),
			HorizontalTextAlignment = TextAlignment.Center,
			FormattedText = formattedText
		};
	}

	/// <summary>
	/// Bold at 14, so the heading stands above the 11-point body spans passed after it.
	/// </summary>
	private static Span CreateHeadingSpan(string text)
	{
		return new Span
		{
			FontAttributes = FontAttributes.Bold,
			FontSize = 14,
			Text = text,
			TextColor = Colors.Black
		};
	}

	/// <summary>
	/// Carries no font or colour, so each one only breaks the line between the spans around it.
	/// </summary>
	private static Span CreateNewLineSpan()
	{
		return new Span { Text = Environment.NewLine };
	}

	/// <summary>
	/// TextChanges auto-sizing makes the editor grow as lines are typed instead of scrolling inside
	/// a fixed height.
	/// </summary>
	private static Editor CreateEditor(string textPath)
	{
		var editor = new Editor
		{
			AutoSize = EditorAutoSizeOption.TextChanges,
			FontSize = 16,
			VerticalTextAlignment = TextAlignment.Center
		};
		// TwoWay so text typed into the title and description flows back to the binding context
		// before the final step's create button fires.
		editor.SetBinding(Editor.TextProperty, new Binding(textPath, BindingMode.TwoWay));
		return editor;
	}

	/// <summary>
	/// The editor becomes the layout's content, so the hint text labels that field inside the
	/// outlined container.
	/// </summary>
	private static SfTextInputLayout CreateTextInputLayout(string hint, Editor editor)
	{
		return new SfTextInputLayout
		{
			Background = Brush.Transparent,
			ContainerBackground = Brush.White,
			Stroke = Colors.Black,
			Hint = hint,
			InputViewPadding = new Thickness(4),
			HintLabelStyle = new LabelStyle { TextColor = Colors.Black },
			HelperLabelStyle = new LabelStyle { TextColor = Colors.Blue },
			Content = editor
		};
	}

	private object GetStaticResource(string key)
	{
		// Looks in the popup's merged dictionaries first, then the application's; returns null
		// when neither has the key, so a cast at the caller then yields a null style or template.
		if (Resources.TryGetValue(key, out var value))
			return value;
		// The null check keeps a lookup made with no running application from throwing.
		if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
			return value;
		return null;
	}
}

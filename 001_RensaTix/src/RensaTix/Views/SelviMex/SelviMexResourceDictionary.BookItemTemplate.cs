/*
 * Builds, in code, the visual tree for one book item: a rounded border around a three-row grid
 * with a top band, a content area and a bottom band. Everything binds to the item's binding
 * context. Each child band view and behavior gets its BindingContext bound to the container
 * grid's, so it follows whatever item the template is showing. Resources come from FindResource,
 * which tries root first and then the application's resources. The nested image template is handed
 * the same root, so its lookups resolve the same way.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.SelviMex;

/// <summary>
/// Interaction logic for SelviMexResourceDictionary.xaml
/// </summary>
public partial class SelviMexResourceDictionary : ResourceDictionary
{
	public SelviMexResourceDictionary()
	{
		InitializeComponent();
	}

	private sealed partial class BookItemTemplate
	{
		/// <summary>
		/// Each call creates a fresh, unshared tree, which is what a DataTemplate factory needs.
		/// Only root is shared between items, as the image template below shows.
		/// </summary>
		internal object LoadDataTemplate()
		{
			var border = new Border();
			var containerGrid = new Grid();
			var contentGrid = new Grid();
			var previewStack = new VerticalStackLayout();
			var imageGrid = new Grid();
			var captionLabel = new Label();
			var abstractLabel = new Label();

			// OneTime reads the margin once when the context is applied. The stroke bindings below
			// use the default mode, so they follow change notifications.
			border.SetBinding(View.MarginProperty, new Binding("CurrentBookItemMargin", BindingMode.OneTime));
			border.Padding = (Thickness)FindResource("BasePading");
			// White is used under the light theme and Black under the dark theme.
			border.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)FindResource("White"), (Color)FindResource("Black"));
			border.HorizontalOptions = LayoutOptions.Fill;
			border.SetBinding(Border.StrokeProperty, new Binding("SelectedColor"));
			border.SetBinding(Border.StrokeThicknessProperty, new Binding("CurrentBookItemStrokeThickness"));
			border.VerticalOptions = LayoutOptions.Fill;
			border.StrokeShape = new RoundRectangle
			{
				CornerRadius = (CornerRadius)FindResource("SelviMexCornerRadius")
			};

			containerGrid.Margin = (Thickness)FindResource("BookItemMargin");
			containerGrid.Padding = (Thickness)FindResource("BasePading");
			containerGrid.HorizontalOptions = LayoutOptions.Fill;
			// The top band has no Grid.SetRow call, so it stays in row 0. The star row gives the
			// content area the space left between the two auto-sized bands.
			containerGrid.RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto));
			containerGrid.VerticalOptions = LayoutOptions.Fill;

			var topBand = new SelviMexTopBandView();
			topBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
			containerGrid.Children.Add(topBand);

			Grid.SetRow(contentGrid, 1);
			contentGrid.Padding = new Thickness(0, 0, 0, 0);
			contentGrid.HorizontalOptions = LayoutOptions.Fill;
			// Start keeps the content at the top of the star row instead of stretching it.
			contentGrid.VerticalOptions = LayoutOptions.Start;

			// Behaviors do not inherit the view's BindingContext, so each one binds it from
			// containerGrid explicitly. Without that, the OneTime Command bindings would resolve
			// against nothing.
			var loadedBehavior = new EventToCommandBehavior();
			loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
			loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand", BindingMode.OneTime));
			loadedBehavior.EventName = "Loaded";
			contentGrid.Behaviors.Add(loadedBehavior);

			var bindingContextChangedBehavior = new EventToCommandBehavior();
			bindingContextChangedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
			bindingContextChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContextChangedCommand", BindingMode.OneTime));
			bindingContextChangedBehavior.EventName = "BindingContextChanged";
			contentGrid.Behaviors.Add(bindingContextChangedBehavior);

			// Tap and long press both call MDXItemCommand and differ only in their parameter. A
			// press must last 1000 ms to count as long.
			var touchBehavior = new TouchBehavior();
			touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
			touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
			touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("MDXContentParam", BindingMode.OneTime));
			touchBehavior.DefaultAnimationDuration = 0;
			touchBehavior.DefaultAnimationEasing = Easing.CubicInOut;
			touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
			touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressedMenuCommandParamData", BindingMode.OneTime));
			touchBehavior.LongPressDuration = 1000;
			// A duration of 0 and opacity and scale of 1 leave no visible press feedback.
			touchBehavior.PressedOpacity = 1d;
			touchBehavior.PressedScale = 1d;
			// False lets child views keep receiving their own input.
			touchBehavior.ShouldMakeChildrenInputTransparent = false;
			contentGrid.Behaviors.Add(touchBehavior);

			previewStack.HorizontalOptions = LayoutOptions.Fill;
			// The inverted converter shows the stack only while IsPreviewMode is false.
			previewStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPreviewMode", converter: (IValueConverter)FindResource("InvertedBoolConverter")));
			previewStack.VerticalOptions = LayoutOptions.Fill;

			imageGrid.Padding = new Thickness(0);
			// The grid acts as a bindable layout. Its items, row definitions and column
			// definitions all come from the context, and each image is built by ImageItemTemplate.
			imageGrid.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("ImageListViewDetails"));
			imageGrid.SetBinding(Grid.ColumnDefinitionsProperty, new Binding("ImageColumnDefinitions"));
			imageGrid.HorizontalOptions = LayoutOptions.Fill;
			imageGrid.SetBinding(Grid.RowDefinitionsProperty, new Binding("ImageRowDefinitions"));
			imageGrid.VerticalOptions = LayoutOptions.Fill;
			var imageItemTemplate = new ImageItemTemplate();
			imageItemTemplate.root = root;
			BindableLayout.SetItemTemplate(imageGrid, new DataTemplate(imageItemTemplate.LoadDataTemplate));
			previewStack.Children.Add(imageGrid);

			Grid.SetRow(captionLabel, 1);
			captionLabel.Margin = new Thickness(16, 8, 16, 0);
			// A null or empty caption hides the label, so its margin takes no space.
			captionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CaptionText", converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));
			captionLabel.Style = (Style)FindResource("SelviMexCaption");
			// CharacterWrap may break inside a word rather than only at spaces.
			captionLabel.LineBreakMode = LineBreakMode.CharacterWrap;
			captionLabel.SetBinding(Label.TextProperty, new Binding("CaptionText"));
			previewStack.Children.Add(captionLabel);

			Grid.SetRow(abstractLabel, 2);
			abstractLabel.Margin = new Thickness(16, 4, 16, 4);
			abstractLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("AbstractText", converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));
			abstractLabel.LineBreakMode = LineBreakMode.CharacterWrap;
			abstractLabel.Style = (Style)FindResource("SelviMexAbstract");
			abstractLabel.SetBinding(Label.TextProperty, new Binding("AbstractText"));
			previewStack.Children.Add(abstractLabel);

			// contentGrid defines no rows or columns, so the preview stack, preview band and
			// progress band share one cell. They overlap in the order they are added, with the
			// progress band on top.
			contentGrid.Children.Add(previewStack);

			var previewBand = new SelviMexPreviewBandView();
			previewBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
			contentGrid.Children.Add(previewBand);

			var progressBand = new SelviMexProgressBandView();
			progressBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
			contentGrid.Children.Add(progressBand);

			containerGrid.Children.Add(contentGrid);

			var bottomBand = new SelviMexBottomBandView();
			Grid.SetRow(bottomBand, 2);
			bottomBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
			containerGrid.Children.Add(bottomBand);

			border.Content = containerGrid;
			// The result is returned as object, the form that a DataTemplate factory delegate
			// expects.
			return border;
		}

		private object FindResource(string key)
		{
			// The key is looked up in root when root is a ResourceDictionary that holds it. The
			// callers' casts throw if the stored value has another type.
			if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
			{
				return value;
			}
			// A key found in neither place raises from this indexer instead of returning null.
			return Application.Current.Resources[key];
		}
	}
}

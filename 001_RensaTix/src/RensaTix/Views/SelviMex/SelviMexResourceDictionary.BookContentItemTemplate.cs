/*
 * Builds in code the view for one book collection item. A rounded Border wraps a three-row Grid.
 * The rows hold a cover image, a black caption panel (title, icon, abstract and an optional
 * story-kind chip) and a bottom band view. Content, outline and commands all come from bindings
 * against the item's binding context. Fixed styling values are fetched by key through
 * FindResource, which checks `root` first and then the application resources. Behaviors and swipe
 * recognizers on the inner grid turn Loaded, BindingContextChanged, tap, long press and swipes
 * into commands on that context.
 */
namespace RensaTix.Views.SelviMex;

using System.Collections.Generic;
using RensaTix.Controls;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
	private sealed partial class BookContentItemTemplate
	{
		/// <summary>
		/// Each call builds a new, independent tree and returns its Border. Resource keys are
		/// resolved while the tree is being built, so a missing key throws KeyNotFoundException
		/// here rather than when the item is shown.
		/// </summary>
		internal object LoadDataTemplate()
		{
			var itemBorder = new Border();
			var containerGrid = new Grid();
			var coverImageControl = new Image();

			// The scope is attached to this item's border, so "containerGrid" and
			// "coverImageControl" resolve per item. StyleId is only filled in when nothing set it
			// earlier.
			var nameScope = new NameScope();
			NameScope.SetNameScope(itemBorder, nameScope);
			((INameScope)nameScope).RegisterName("containerGrid", containerGrid);
			containerGrid.StyleId ??= "containerGrid";
			((INameScope)nameScope).RegisterName("coverImageControl", coverImageControl);
			coverImageControl.StyleId ??= "coverImageControl";

			// OneTime means the margin is read once when the context first arrives. The stroke
			// bindings below use the default mode, so selection changes keep updating the outline.
			itemBorder.SetBinding(View.MarginProperty, new Binding("CurrentBookItemMargin", BindingMode.OneTime));
			itemBorder.Padding = (Thickness)FindResource("BasePading");
			// The background switches with the app theme: White in light theme, Black in dark
			// theme.
			itemBorder.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)FindResource("White"), (Color)FindResource("Black"));
			itemBorder.HorizontalOptions = LayoutOptions.Fill;
			itemBorder.SetBinding(Border.StrokeProperty, new Binding("SelectedColor"));
			itemBorder.SetBinding(Border.StrokeThicknessProperty, new Binding("CurrentBookItemStrokeThickness"));
			itemBorder.VerticalOptions = LayoutOptions.Fill;
			itemBorder.StrokeShape = new RoundRectangle { CornerRadius = (CornerRadius)FindResource("SelviMexCornerRadius") };

			containerGrid.Margin = (Thickness)FindResource("BookItemMargin");
			containerGrid.Padding = (Thickness)FindResource("BasePading");
			containerGrid.HorizontalOptions = LayoutOptions.Fill;
			// Rows hold the cover (auto), the caption panel (star) and the bottom band (auto).
			containerGrid.RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Auto));
			containerGrid.VerticalOptions = LayoutOptions.Start;

			var loadedBehavior = new EventToCommandBehavior();
			// Each behavior's BindingContext is bound to the grid's context so its command
			// bindings resolve against the same item as the visuals.
			loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
			// The command is taken once from the context; replacing LoadedCommand later has no
			// effect on this item.
			loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand", BindingMode.OneTime));
			loadedBehavior.EventName = "Loaded";
			containerGrid.Behaviors.Add(loadedBehavior);

			var bindingContextChangedBehavior = new EventToCommandBehavior();
			bindingContextChangedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
			bindingContextChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContextChangedCommand", BindingMode.OneTime));
			bindingContextChangedBehavior.EventName = "BindingContextChanged";
			containerGrid.Behaviors.Add(bindingContextChangedBehavior);

			// A tap and a 1000 ms long press call the same MDXItemCommand. Only the parameter
			// differs: MDXContentParam for a tap, LongPressedMenuCommandParamData for a long
			// press. The handler must tell them apart by that parameter.
			var touchBehavior = new TouchBehavior();
			touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
			touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
			touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("MDXContentParam", BindingMode.OneTime));
			// A zero animation duration with a pressed opacity and scale of 1 gives no visible
			// press feedback.
			touchBehavior.DefaultAnimationDuration = 0;
			touchBehavior.DefaultAnimationEasing = Easing.CubicInOut;
			touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
			touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressedMenuCommandParamData", BindingMode.OneTime));
			touchBehavior.LongPressDuration = 1000;
			touchBehavior.PressedOpacity = 1;
			touchBehavior.PressedScale = 1;
			// Keeping children hit-testable lets the children inside the grid still receive input
			// while the touch behavior is active.
			touchBehavior.ShouldMakeChildrenInputTransparent = false;
			containerGrid.Behaviors.Add(touchBehavior);

			// All four swipes go to GestureCommand and differ only by their string parameter; for
			// example, a left swipe passes "SwipeLeft".
			AddSwipe(containerGrid, "SwipeLeft", SwipeDirection.Left);
			AddSwipe(containerGrid, "SwipeRight", SwipeDirection.Right);
			AddSwipe(containerGrid, "SwipeUp", SwipeDirection.Up);
			AddSwipe(containerGrid, "SwipeDown", SwipeDirection.Down);

			var coverGrid = new Grid();
			Grid.SetRow(coverGrid, 0);
			coverGrid.HorizontalOptions = LayoutOptions.Fill;
			coverGrid.VerticalOptions = LayoutOptions.Fill;
			// The cover area's proportions follow ContentApectRatio, and the image fills that area
			// with AspectFill, so it is cropped rather than letterboxed.
			var aspectRatioBehavior = new AspectRatioBehavior();
			aspectRatioBehavior.SetBinding(AspectRatioBehavior.RatioProperty, new Binding("ContentApectRatio"));
			coverGrid.Behaviors.Add(aspectRatioBehavior);

			coverImageControl.Aspect = Aspect.AspectFill;
			coverImageControl.HorizontalOptions = LayoutOptions.Fill;
			coverImageControl.SetBinding(Image.SourceProperty, new Binding("CoverImage"));
			coverImageControl.VerticalOptions = LayoutOptions.Fill;
			coverImageControl.IsOpaque = true;
			coverGrid.Children.Add(coverImageControl);
			containerGrid.Children.Add(coverGrid);

			var captionPanel = new Grid();
			Grid.SetRow(captionPanel, 1);
			captionPanel.Padding = new Thickness(16);
			captionPanel.BackgroundColor = Colors.Black;
			captionPanel.HorizontalOptions = LayoutOptions.Fill;
			captionPanel.RowSpacing = 8;
			// Caption rows are: title (auto), an auto row, abstract (star) and story-kind chip
			// (auto). RowSpacing 8 separates them.
			captionPanel.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			captionPanel.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			captionPanel.RowDefinitions.Add(new RowDefinition());
			captionPanel.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var titleRow = new Grid();
			// The title row has an auto column 0 and a star column 1. The caption label sits in
			// column 1 and wraps by character within the remaining width.
			titleRow.ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star));
			titleRow.ColumnSpacing = 8;
			titleRow.HorizontalOptions = LayoutOptions.Fill;
			titleRow.VerticalOptions = LayoutOptions.Start;

			var captionLabel = new Label();
			Grid.SetColumn(captionLabel, 1);
			captionLabel.HorizontalOptions = LayoutOptions.Fill;
			captionLabel.HorizontalTextAlignment = TextAlignment.Start;
			captionLabel.LineBreakMode = LineBreakMode.CharacterWrap;
			captionLabel.Style = (Style)FindResource("SelviMexCollectionTitle");
			captionLabel.SetBinding(Label.TextProperty, new Binding("CaptionText"));
			titleRow.Children.Add(captionLabel);

			// The icon sets no column, so it lands in the auto column 0 at a fixed 32×32, ahead of
			// the caption.
			var collectionIcon = new Image();
			collectionIcon.Aspect = Aspect.AspectFit;
			collectionIcon.HeightRequest = 32;
			collectionIcon.HorizontalOptions = LayoutOptions.End;
			collectionIcon.Source = ImageSource.FromFile("collection_w_64.png");
			collectionIcon.VerticalOptions = LayoutOptions.Center;
			collectionIcon.WidthRequest = 32;
			titleRow.Children.Add(collectionIcon);
			captionPanel.Children.Add(titleRow);

			var abstractLabel = new Label();
			Grid.SetRow(abstractLabel, 2);
			abstractLabel.HorizontalTextAlignment = TextAlignment.Start;
			abstractLabel.LineBreakMode = LineBreakMode.CharacterWrap;
			abstractLabel.Style = (Style)FindResource("SelviMexCollectionAbstract");
			abstractLabel.SetBinding(Label.TextProperty, new Binding("AbstractText"));
			captionPanel.Children.Add(abstractLabel);

			var storyKindRow = new Grid();
			Grid.SetRow(storyKindRow, 3);
			// The star column 0 takes the free width, which pushes the chip in the auto column 1
			// to the right edge.
			storyKindRow.ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto));

			var storyKindChip = new Border();
			Grid.SetColumn(storyKindChip, 1);
			storyKindChip.Margin = new Thickness(4);
			storyKindChip.Padding = new Thickness(0);
			storyKindChip.BackgroundColor = Colors.White;
			storyKindChip.HeightRequest = 28;
			storyKindChip.HorizontalOptions = LayoutOptions.Start;
			// The chip is hidden when SelviMexStoryKind is null or empty, so no blank pill
			// shows.
			storyKindChip.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelviMexStoryKind", converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));
			storyKindChip.Stroke = Brush.LightGray;
			storyKindChip.StrokeThickness = 1;
			storyKindChip.VerticalOptions = LayoutOptions.End;
			storyKindChip.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(24) };

			var storyKindLabel = new Label();
			storyKindLabel.Margin = new Thickness(18, 2, 18, 2);
			storyKindLabel.HorizontalTextAlignment = TextAlignment.Start;
			storyKindLabel.LineBreakMode = LineBreakMode.CharacterWrap;
			storyKindLabel.VerticalOptions = LayoutOptions.Center;
			// The chip's text is fixed bold black at size 12 on a white chip, independent of the
			// app theme.
			var storyKindSpan = new Span { FontAttributes = FontAttributes.Bold, FontSize = 12, TextColor = Colors.Black };
			storyKindSpan.SetBinding(Span.TextProperty, new Binding("SelviMexStoryKind"));
			var storyKindText = new FormattedString();
			storyKindText.Spans.Add(storyKindSpan);
			storyKindLabel.FormattedText = storyKindText;
			storyKindChip.Content = storyKindLabel;
			storyKindRow.Children.Add(storyKindChip);
			captionPanel.Children.Add(storyKindRow);
			containerGrid.Children.Add(captionPanel);

			// The bottom band goes in row 2 and gets the grid's context through an explicit
			// binding, like the behaviors do.
			var bottomBand = new SelviMexBottomBandView();
			Grid.SetRow(bottomBand, 2);
			bottomBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
			containerGrid.Children.Add(bottomBand);

			itemBorder.Content = containerGrid;
			return itemBorder;
		}

		/// <summary>
		/// Attaches one swipe recognizer that sends `parameter` to the context's GestureCommand,
		/// which is read once, when `direction` is swiped.
		/// </summary>
		private static void AddSwipe(Grid target, string parameter, SwipeDirection direction)
		{
			var swipe = new SwipeGestureRecognizer();
			swipe.SetBinding(SwipeGestureRecognizer.CommandProperty, new Binding("GestureCommand", BindingMode.OneTime));
			swipe.CommandParameter = parameter;
			swipe.Direction = direction;
			target.GestureRecognizers.Add(swipe);
		}

		/// <summary>
		/// Lookup order is `root`, when it is a ResourceDictionary, then
		/// Application.Current.Resources. If neither has the key, including when no Application
		/// exists, it throws instead of returning null, so the casts at the call sites never see a
		/// missing value.
		/// </summary>
		private object FindResource(string key)
		{
			if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
				return value;
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}
	}
}

/*
 * Builds, in code, the visual tree for one desktop feed item: a rounded Border that wraps a
 * three-row grid with a top band, a middle media area and a bottom band. LoadDataTemplate creates
 * every element up front, registers four of them in a name scope on the border, sets bindings and
 * resource values, then nests the children from the inside out and returns the border. The bands,
 * behaviors and video player get their BindingContext through explicit bindings to containerGrid
 * or contentGrid, so they follow whatever item the border is bound to. FindResource resolves
 * static resource keys first from `root` when it is a ResourceDictionary, then from application
 * resources, and throws when neither has the key.
 */
using System.Collections.Generic;
using RensaTix.Controls;
using RensaTix.Views.Common;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using RoundRectangle = Microsoft.Maui.Controls.Shapes.RoundRectangle;

namespace RensaTix.Views.SelviMex
{
	public partial class SelviMexResourceDictionary
	{
		private sealed partial class FeedItemDesktopTemplate
		{
			/// <summary>
			/// Each call builds a new tree from new elements, so no element is shared between items
			/// that use this template.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var border = new Border();
				var containerGrid = new Grid();
				var topBand = new SelviMexTopBandView();
				var middleGrid = new Grid();
				var previewGrid = new Grid();
				var textBorder = new Border();
				var textLabel = new Label();
				var contentGrid = new Grid();
				var socialGrid = new Grid();
				var swipeGrid = new Grid();
				var mediaBorder = new Border();
				var mediaGrid = new Grid();
				var coverGrid = new Grid();
				var coverImage = new Image();
				var videoPlayerGrid = new Grid();
				var videoPlayer = new ShotVideoPlayer();
				var previewBand = new SelviMexPreviewBandView();
				var bottomBand = new SelviMexBottomBandView();

				// The scope is attached to the border before any binding is set, so these four
				// elements can be looked up by name from within this item's tree.
				var nameScope = new NameScope();
				NameScope.SetNameScope(border, nameScope);
				RegisterName(nameScope, "containerGrid", containerGrid);
				RegisterName(nameScope, "contentGrid", contentGrid);
				RegisterName(nameScope, "videoPlayerGrid", videoPlayerGrid);
				RegisterName(nameScope, "videoPlayer", videoPlayer);

				// The outer margin, background, stroke color and stroke thickness all come from
				// the bound item, so each item can draw its own outline.
				border.SetBinding(View.MarginProperty, "CurrentBookItemMargin");
				border.SetValue(Border.PaddingProperty, FindResource("BasePading"));
				border.SetBinding(VisualElement.BackgroundColorProperty, "MainContainerBKColor");
				border.HorizontalOptions = LayoutOptions.Fill;
				border.SetBinding(Border.StrokeProperty, "SelectedColor");
				border.SetBinding(Border.StrokeThicknessProperty, "CurrentBookItemStrokeThickness");
				border.VerticalOptions = LayoutOptions.Fill;
				var borderShape = new RoundRectangle();
				borderShape.SetValue(RoundRectangle.CornerRadiusProperty, FindResource("SelviMexCornerRadius"));
				border.StrokeShape = borderShape;

				containerGrid.SetValue(View.MarginProperty, FindResource("BookItemMargin"));
				containerGrid.SetValue(Layout.PaddingProperty, FindResource("BasePading"));
				containerGrid.HorizontalOptions = LayoutOptions.Fill;
				// The top band stays in row 0 because no row is set for it; row 1 takes the
				// remaining height and row 2 holds the bottom band. VerticalOptions Start keeps
				// the grid at its content height.
				containerGrid.RowDefinitions = new RowDefinitionCollection(
					new RowDefinition(GridLength.Auto),
					new RowDefinition(GridLength.Star),
					new RowDefinition(GridLength.Auto));
				containerGrid.VerticalOptions = LayoutOptions.Start;

				// The band copies containerGrid's BindingContext rather than relying on
				// inheritance, so it always shows the same item as the grid.
				topBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
				containerGrid.Children.Add(topBand);

				Grid.SetRow(middleGrid, 1);
				middleGrid.ColumnDefinitions = new ColumnDefinitionCollection(
					new ColumnDefinition(GridLength.Star),
					new ColumnDefinition(GridLength.Auto));
				// When middleGrid raises Loaded, the behavior runs LoadedCommand. The Command
				// binding resolves against the behavior's own context, which is bound to
				// containerGrid's context on the next line.
				var loadedBehavior = new EventToCommandBehavior();
				loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
				loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "LoadedCommand");
				loadedBehavior.EventName = "Loaded";
				middleGrid.Behaviors.Add(loadedBehavior);

				previewGrid.BackgroundColor = Colors.White;
				previewGrid.HorizontalOptions = LayoutOptions.Fill;
				// The preview area is visible only while IsPreviewMode is false, because the value
				// passes through InvertedBoolConverter.
				previewGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPreviewMode", converter: (IValueConverter)FindResource("InvertedBoolConverter")));
				previewGrid.VerticalOptions = LayoutOptions.Start;
				previewGrid.RowDefinitions = new RowDefinitionCollection(
					new RowDefinition(GridLength.Auto),
					new RowDefinition(GridLength.Star));

				textBorder.Padding = new Thickness(12);
				textBorder.VerticalOptions = LayoutOptions.Start;
				textBorder.Stroke = Brush.White;
				textBorder.StrokeThickness = 0;
				textBorder.BackgroundColor = Colors.White;
				// The text block's visibility follows Text through IsNotNullOrEmptyConverter,
				// while the label itself shows CurrentFormattedText.
				textBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("Text", converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));
				textBorder.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0) };

				textLabel.LineBreakMode = LineBreakMode.CharacterWrap;
				textLabel.SetBinding(Label.FormattedTextProperty, "CurrentFormattedText");
				textLabel.FontSize = 16;
				textLabel.FontFamily = "PretendardMedium";
				textBorder.Content = textLabel;
				previewGrid.Children.Add(textBorder);

				// contentGrid sits in row 1 of previewGrid, below the text block in row 0.
				Grid.SetRow(contentGrid, 1);
				contentGrid.Margin = new Thickness(0);

				socialGrid.RowDefinitions = new RowDefinitionCollection(
					new RowDefinition(GridLength.Star),
					new RowDefinition(GridLength.Auto));
				// socialGrid's height is bound; swipeGrid fills its star row, and nothing is
				// placed in its auto row here.
				socialGrid.SetBinding(VisualElement.HeightRequestProperty, "SocialViewHeight");

				// Touch swipes call MouseGestureCommand with "SwipeLeft" or "SwipeRight". The
				// recognizers take contentGrid's context so the command resolves against the same
				// item.
				var swipeLeft = new SwipeGestureRecognizer { Direction = SwipeDirection.Left };
				swipeLeft.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: contentGrid));
				swipeLeft.SetBinding(SwipeGestureRecognizer.CommandProperty, "MouseGestureCommand");
				swipeLeft.CommandParameter = "SwipeLeft";
				swipeGrid.GestureRecognizers.Add(swipeLeft);

				var swipeRight = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
				swipeRight.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: contentGrid));
				swipeRight.SetBinding(SwipeGestureRecognizer.CommandProperty, "MouseGestureCommand");
				swipeRight.CommandParameter = "SwipeRight";
				swipeGrid.GestureRecognizers.Add(swipeRight);

				// Mouse drags reach the same command with the same parameters as touch swipes. The
				// threshold is fixed at 20 and is passed to the behavior as a double.
				var mouseSwipe = new MouseSwipeBehavior();
				mouseSwipe.SetValue(MouseSwipeBehavior.ThresholdProperty, 20d);
				mouseSwipe.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: contentGrid));
				mouseSwipe.SetBinding(MouseSwipeBehavior.SwipeCommandProperty, "MouseGestureCommand");
				mouseSwipe.SetValue(MouseSwipeBehavior.LeftCommandParameterProperty, "SwipeLeft");
				mouseSwipe.SetValue(MouseSwipeBehavior.RightCommandParameterProperty, "SwipeRight");
				mouseSwipe.SetValue(MouseSwipeBehavior.IsEnabledProperty, true);
				swipeGrid.Behaviors.Add(mouseSwipe);

				mediaBorder.BackgroundColor = Colors.Black;
				mediaBorder.HorizontalOptions = LayoutOptions.Fill;
				mediaBorder.Stroke = Brush.DarkGray;
				mediaBorder.StrokeThickness = 0;
				mediaBorder.VerticalOptions = LayoutOptions.Fill;
				mediaBorder.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(1) };

				mediaGrid.BackgroundColor = Colors.Black;

				// Cover and player are mutually exclusive on IsFeedVideoPlayMode: false shows the
				// cover image and true shows the player grid. Both share mediaGrid's single cell,
				// and the player grid is added later, so it draws on top.
				coverGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFeedVideoPlayMode", converter: (IValueConverter)FindResource("InvertedBoolConverter")));
				coverGrid.MinimumWidthRequest = 200;
				coverGrid.HorizontalOptions = LayoutOptions.Fill;
				coverGrid.VerticalOptions = LayoutOptions.Fill;

				coverImage.HorizontalOptions = LayoutOptions.Fill;
				coverImage.SetBinding(Image.SourceProperty, "CoverImage");
				coverImage.VerticalOptions = LayoutOptions.Fill;
				coverImage.Aspect = Aspect.AspectFill;
				coverImage.IsOpaque = true;
				coverGrid.Children.Add(coverImage);
				mediaGrid.Children.Add(coverGrid);

				videoPlayerGrid.SetBinding(VisualElement.IsVisibleProperty, "IsFeedVideoPlayMode");
				videoPlayerGrid.BackgroundColor = Colors.Black;
				videoPlayerGrid.Padding = new Thickness(0);
				videoPlayerGrid.HorizontalOptions = LayoutOptions.Fill;
				videoPlayerGrid.VerticalOptions = LayoutOptions.Fill;

				videoPlayer.SetBinding(VisualElement.IsVisibleProperty, "IsFeedVideoPlayMode");
				videoPlayer.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
				videoPlayer.HorizontalOptions = LayoutOptions.Fill;
				videoPlayer.SetBinding(ShotVideoPlayer.SourceProperty, "VideoSource");
				// TwoWay lets the player write its play state back to IsVideoPlay as well as read
				// it.
				videoPlayer.SetBinding(ShotVideoPlayer.IsPlayProperty, new Binding("IsVideoPlay", BindingMode.TwoWay));
				videoPlayer.VerticalOptions = LayoutOptions.Fill;
				videoPlayerGrid.Children.Add(videoPlayer);
				mediaGrid.Children.Add(videoPlayerGrid);

				// Assembly runs from the innermost element outward: media into swipe area, then
				// social, content, preview and middle grids.
				mediaBorder.Content = mediaGrid;
				swipeGrid.Children.Add(mediaBorder);
				socialGrid.Children.Add(swipeGrid);
				contentGrid.Children.Add(socialGrid);
				previewGrid.Children.Add(contentGrid);
				middleGrid.Children.Add(previewGrid);

				previewBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
				middleGrid.Children.Add(previewBand);
				containerGrid.Children.Add(middleGrid);

				// The bottom band goes into the auto-sized last row of containerGrid.
				Grid.SetRow(bottomBand, 2);
				bottomBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
				containerGrid.Children.Add(bottomBand);

				border.Content = containerGrid;
				return border;
			}

			/// <summary>
			/// Registers the element under the given name and copies the name into StyleId only
			/// when StyleId is still null, so a StyleId set earlier is kept.
			/// </summary>
			private static void RegisterName(INameScope nameScope, string name, Element element)
			{
				nameScope.RegisterName(name, element);
				if (element.StyleId == null)
				{
					element.StyleId = name;
				}
			}

			/// <summary>
			/// Lookup order decides which value wins: a key present both in `root` and in
			/// application resources returns the `root` value. When Application.Current is null,
			/// only `root` is checked. A key missing from both raises KeyNotFoundException, which
			/// stops the template from loading.
			/// </summary>
			private object FindResource(string key)
			{
				if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
				{
					return value;
				}
				if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				{
					return value;
				}
				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}
		}
	}
}

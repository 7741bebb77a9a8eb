/*
 * Builds in code the visual tree for one video entry of a social feed and returns its root grid.
 * The root grid gets a new name scope, sizes itself from the view model's active width and height,
 * and sends taps, its Loaded event and horizontal swipes to commands on that view model. Inside, a
 * bordered grid stacks a video player over an info row of date, place and title. Each of those
 * three parts shows only when its text is not null or empty. FindResource looks up that visibility
 * converter, first in root and then in the application's resources.
 */
using RensaTix.Controls;
using RensaTix.ViewModel;
using RensaTix.Views.Common;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
	private sealed partial class SocialFeedVideoItemTemplate
	{
		/// <summary>
		/// Each call builds a new tree with its own name scope and bindings, so trees from separate
		/// calls share no controls.
		/// </summary>
		internal object LoadDataTemplate()
		{
			var containerItemGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.Fill,
				Margin = new Thickness(2.0)
			};
			// A scope per tree lets "containerItemGrid" and "videoPlayer" be registered again in
			// every tree without clashing.
			var nameScope = new NameScope();
			NameScope.SetNameScope(containerItemGrid, nameScope);
			((INameScope)nameScope).RegisterName("containerItemGrid", containerItemGrid);
			containerItemGrid.StyleId = "containerItemGrid";
			// Bindings with no explicit source resolve against whatever BindingContext this grid
			// receives; the paths are members of PELTAVIASocialFeedDataItemViewModel.
			containerItemGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding(nameof(PELTAVIASocialFeedDataItemViewModel.ActiveViewHeight)));
			containerItemGrid.SetBinding(VisualElement.WidthRequestProperty, new Binding(nameof(PELTAVIASocialFeedDataItemViewModel.ActiveViewWidth)));

			var tapGestureRecognizer = new TapGestureRecognizer
			{
				NumberOfTapsRequired = 1
			};
			// A single tap runs the view model's Command with CommandParam as its argument.
			tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(PELTAVIASocialFeedDataItemViewModel.Command)));
			tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(nameof(PELTAVIASocialFeedDataItemViewModel.CommandParam)));
			containerItemGrid.GestureRecognizers.Add(tapGestureRecognizer);

			var loadedBehavior = new EventToCommandBehavior();
			// MAUI behaviors do not inherit their host's BindingContext, so it is bound to the
			// grid's context explicitly; without this, the LoadedCommand binding would have
			// nothing to resolve against.
			loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerItemGrid));
			loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding(nameof(PELTAVIASocialFeedDataItemViewModel.LoadedCommand)));
			// The event name is matched against the grid's events, so LoadedCommand runs when the
			// grid raises Loaded.
			loadedBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "Loaded");
			containerItemGrid.Behaviors.Add(loadedBehavior);

			var swipeBehavior = new MouseSwipeBehavior();
			swipeBehavior.SetValue(MouseSwipeBehavior.ThresholdProperty, 20.0);
			// This behavior forwards the grid's context in the same way as the Loaded behavior.
			// The left and right parameters are different strings, so SwipeCommand can tell the
			// two directions apart.
			swipeBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerItemGrid));
			swipeBehavior.SetBinding(MouseSwipeBehavior.SwipeCommandProperty, new Binding(nameof(PELTAVIASocialFeedDataItemViewModel.SwipeCommand)));
			swipeBehavior.SetValue(MouseSwipeBehavior.LeftCommandParameterProperty, "SwipeLeft");
			swipeBehavior.SetValue(MouseSwipeBehavior.RightCommandParameterProperty, "SwipeRight");
			swipeBehavior.SetValue(MouseSwipeBehavior.IsEnabledProperty, true);
			containerItemGrid.Behaviors.Add(swipeBehavior);

			var contentGrid = new Grid();

			// The border is added before mediaGrid, so it sits underneath it and outlines the cell
			// with a 1-unit stroke.
			var border = new Border
			{
				BackgroundColor = Colors.Transparent,
				HorizontalOptions = LayoutOptions.Fill,
				Stroke = new SolidColorBrush(new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f)),
				StrokeThickness = 1.0,
				VerticalOptions = LayoutOptions.Fill,
				StrokeShape = new RoundRectangle
				{
					CornerRadius = new CornerRadius(1.0)
				}
			};
			contentGrid.Children.Add(border);

			// Row 0 is star-sized, so the video takes whatever height the info row in row 1
			// leaves.
			var mediaGrid = new Grid
			{
				RowDefinitions = new RowDefinitionCollection(
					new RowDefinition(GridLength.Star),
					new RowDefinition(GridLength.Auto))
			};

			// InputTransparent keeps the player from taking input, so taps and swipes reach the
			// recognizer and behaviors on containerItemGrid.
			var videoPlayer = new CommonVideoPlayer
			{
				BackgroundColor = Colors.Black,
				InputTransparent = true,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill
			};
			((INameScope)nameScope).RegisterName("videoPlayer", videoPlayer);
			videoPlayer.StyleId = "videoPlayer";
			videoPlayer.SetBinding(View.MarginProperty, new Binding(nameof(PELTAVIASocialFeedDataItemViewModel.FeedItemThickness)));
			// The context is bound explicitly to the root grid's, and the player's other bindings
			// resolve against it.
			videoPlayer.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerItemGrid));
			videoPlayer.SetBinding(CommonVideoPlayer.SourceProperty, new Binding(nameof(PELTAVIASocialFeedDataItemViewModel.VideoSource)));
			// The binding is TwoWay, so playback state changed by the player is written back to
			// IsVideoPlay, and changes to IsVideoPlay reach the player.
			videoPlayer.SetBinding(CommonVideoPlayer.IsPlayProperty, new Binding(nameof(PELTAVIASocialFeedDataItemViewModel.IsVideoPlay), BindingMode.TwoWay));
			videoPlayer.SetBinding(VisualElement.HeightRequestProperty, new Binding(nameof(PELTAVIASocialFeedDataItemViewModel.ActiveViewHeight)));
			videoPlayer.SetBinding(VisualElement.WidthRequestProperty, new Binding(nameof(PELTAVIASocialFeedDataItemViewModel.ActiveViewWidth)));
			mediaGrid.Children.Add(videoPlayer);

			// The info row is created hidden. A hidden child in an Auto row gives that row no
			// height, so the video fills the item.
			var infoGrid = new Grid
			{
				Margin = new Thickness(10.0, 4.0, 10.0, 4.0),
				VerticalOptions = LayoutOptions.Fill,
				HorizontalOptions = LayoutOptions.Fill,
				ColumnDefinitions = new ColumnDefinitionCollection(
					new ColumnDefinition(GridLength.Auto),
					new ColumnDefinition(GridLength.Auto),
					new ColumnDefinition(GridLength.Star)),
				ColumnSpacing = 8.0,
				BackgroundColor = Colors.White,
				IsVisible = false
			};
			Grid.SetRow(infoGrid, 1);

			var dateGrid = new Grid
			{
				ColumnDefinitions = new ColumnDefinitionCollection(
					new ColumnDefinition(new GridLength(16.0)),
					new ColumnDefinition(GridLength.Star))
			};
			// The converter turns MediaDate into a visibility flag, so a null or empty date hides
			// the clock icon along with its label.
			dateGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(PELTAVIASocialFeedDataItemViewModel.MediaDate), converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));
			dateGrid.Children.Add(new Image
			{
				WidthRequest = 12.0,
				HeightRequest = 12.0,
				Source = ImageSource.FromFile("clock_b_64.png")
			});
			var dateLabel = new Label
			{
				FontSize = 10.0,
				FontAttributes = FontAttributes.Bold,
				TextColor = Colors.Black,
				VerticalOptions = LayoutOptions.Center
			};
			// Column 1 sits beside the 16-unit icon column. Unlike the place and title labels, the
			// date label sets no truncation.
			Grid.SetColumn(dateLabel, 1);
			dateLabel.SetBinding(Label.TextProperty, new Binding(nameof(PELTAVIASocialFeedDataItemViewModel.MediaDate)));
			dateGrid.Children.Add(dateLabel);
			infoGrid.Children.Add(dateGrid);

			var placeGrid = new Grid
			{
				ColumnDefinitions = new ColumnDefinitionCollection(
					new ColumnDefinition(new GridLength(16.0)),
					new ColumnDefinition(GridLength.Star))
			};
			Grid.SetColumn(placeGrid, 1);
			placeGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(PELTAVIASocialFeedDataItemViewModel.MediaPlace), converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));
			placeGrid.Children.Add(new Image
			{
				WidthRequest = 12.0,
				HeightRequest = 12.0,
				Source = ImageSource.FromFile("location_b_64.png")
			});
			// The label is limited to one line and cut with a trailing ellipsis, so a long place
			// name cannot push the title out.
			var placeLabel = new Label
			{
				LineBreakMode = LineBreakMode.TailTruncation,
				MaxLines = 1,
				FontSize = 10.0,
				FontAttributes = FontAttributes.Bold,
				TextColor = Colors.Black,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(placeLabel, 1);
			placeLabel.SetBinding(Label.TextProperty, new Binding(nameof(PELTAVIASocialFeedDataItemViewModel.MediaPlace)));
			placeGrid.Children.Add(placeLabel);
			infoGrid.Children.Add(placeGrid);

			var titleGrid = new Grid
			{
				ColumnDefinitions = new ColumnDefinitionCollection(
					new ColumnDefinition(new GridLength(16.0)),
					new ColumnDefinition(GridLength.Star))
			};
			// The title sits in the star column, so it gets the width left after the Auto date and
			// place columns.
			Grid.SetColumn(titleGrid, 2);
			titleGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(PELTAVIASocialFeedDataItemViewModel.TitleText), converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));
			titleGrid.Children.Add(new Image
			{
				WidthRequest = 12.0,
				HeightRequest = 12.0,
				Source = ImageSource.FromFile("edit_48.png")
			});
			var titleLabel = new Label
			{
				LineBreakMode = LineBreakMode.TailTruncation,
				MaxLines = 1,
				FontSize = 11.0,
				FontAttributes = FontAttributes.Bold,
				TextColor = Colors.Black,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(titleLabel, 1);
			titleLabel.SetBinding(Label.TextProperty, new Binding(nameof(PELTAVIASocialFeedDataItemViewModel.TitleText)));
			titleGrid.Children.Add(titleLabel);
			infoGrid.Children.Add(titleGrid);

			mediaGrid.Children.Add(infoGrid);
			contentGrid.Children.Add(mediaGrid);
			containerItemGrid.Children.Add(contentGrid);
			return containerItemGrid;
		}

		private object FindResource(string key)
		{
			// The local dictionary is searched first, so a key defined there overrides an
			// application-level resource with the same key.
			if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
			{
				return value;
			}
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value;
			}
			// A key found in neither dictionary gives null. The callers cast the result directly,
			// so their binding then has no converter.
			return null;
		}
	}
}

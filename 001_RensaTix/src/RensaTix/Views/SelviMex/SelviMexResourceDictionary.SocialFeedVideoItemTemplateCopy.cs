/*
 * Builds, in code, the view tree for one video item of a social feed and returns its root as the
 * content of a data template. An outer grid takes its size from the item's ActiveViewHeight and
 * ActiveViewWidth and routes taps, the Loaded event and mouse swipes to commands on the item.
 * Inside it, a bordered card sits beneath a media layer, where a video player fills the area and a
 * bottom-aligned row shows the date, place and title. Each part of that row is shown or hidden by
 * a converter applied to its own bound value. The behaviors and the player bind their
 * BindingContext to the outer grid's, so all their command and value paths resolve against the
 * same item.
 */
using RensaTix.Controls;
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
	private sealed partial class SocialFeedVideoItemTemplateCopy
	{
		/// <summary>
		/// Each call creates a new, independent tree with its own name scope, so every item built
		/// from the template gets its own set of views.
		/// </summary>
		internal object LoadDataTemplate()
		{
			var containerItemGrid = new Grid();
			// The scope is attached to the root so that names registered below can be looked up
			// from inside this item.
			var nameScope = new NameScope();
			NameScope.SetNameScope(containerItemGrid, nameScope);
			((INameScope)nameScope).RegisterName("containerItemGrid", containerItemGrid);
			// StyleId is set only when it is still null.
			containerItemGrid.StyleId ??= "containerItemGrid";

			containerItemGrid.HorizontalOptions = LayoutOptions.Fill;
			containerItemGrid.SetBinding(VisualElement.HeightRequestProperty, "ActiveViewHeight");
			containerItemGrid.SetBinding(VisualElement.WidthRequestProperty, "ActiveViewWidth");
			containerItemGrid.Margin = new Thickness(2);

			var tapGesture = new TapGestureRecognizer();
			tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "Command");
			tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "CommandParam");
			tapGesture.NumberOfTapsRequired = 1;
			containerItemGrid.GestureRecognizers.Add(tapGesture);

			var loadedBehavior = new EventToCommandBehavior();
			// Behaviors do not inherit a BindingContext from the element they are attached to, so
			// it is bound to the grid's explicitly; without this, LoadedCommand would not resolve.
			loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerItemGrid));
			loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "LoadedCommand");
			loadedBehavior.EventName = "Loaded";
			containerItemGrid.Behaviors.Add(loadedBehavior);

			var swipeBehavior = new MouseSwipeBehavior();
			swipeBehavior.SetValue(MouseSwipeBehavior.ThresholdProperty, 20d);
			swipeBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerItemGrid));
			swipeBehavior.SetBinding(MouseSwipeBehavior.SwipeCommandProperty, "SwipeCommand");
			// The fixed strings set here are the left and right command parameters, so
			// SwipeCommand receives "SwipeLeft" or "SwipeRight" as its parameter.
			swipeBehavior.SetValue(MouseSwipeBehavior.LeftCommandParameterProperty, "SwipeLeft");
			swipeBehavior.SetValue(MouseSwipeBehavior.RightCommandParameterProperty, "SwipeRight");
			swipeBehavior.SetValue(MouseSwipeBehavior.IsEnabledProperty, true);
			containerItemGrid.Behaviors.Add(swipeBehavior);

			var contentGrid = new Grid();

			// The card is added to contentGrid before mediaGrid, so the media layer is drawn over
			// it. The stroke components 0.9607843 equal 245/255, a light gray.
			var cardBorder = new Border
			{
				BackgroundColor = Colors.White,
				HorizontalOptions = LayoutOptions.Fill,
				Stroke = new SolidColorBrush(new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f)),
				StrokeThickness = 1,
				VerticalOptions = LayoutOptions.Fill,
				StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(1) }
			};
			contentGrid.Children.Add(cardBorder);

			var mediaGrid = new Grid();

			var videoPlayer = new CommonHybridWebViewVideoPlayer();
			((INameScope)nameScope).RegisterName("videoPlayer", videoPlayer);
			videoPlayer.StyleId ??= "videoPlayer";
			videoPlayer.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerItemGrid));
			videoPlayer.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
			// TwoWay lets changes to the player's play state write back to IsVideoPlay, not only
			// follow it.
			videoPlayer.SetBinding(CommonHybridWebViewVideoPlayer.IsPlayProperty, new Binding("IsVideoPlay", BindingMode.TwoWay));
			videoPlayer.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
			videoPlayer.SetBinding(CommonHybridWebViewVideoPlayer.SourceProperty, "VideoSource");
			mediaGrid.Children.Add(videoPlayer);

			// One converter instance is fetched from root and shared by the three visibility
			// bindings below.
			var isNotNullOrEmptyConverter = (IValueConverter)root["IsNotNullOrEmptyConverter"];

			// End alignment places this row at the bottom of mediaGrid, over the video. Date and
			// place take only the width they need, and the title takes whatever remains.
			var infoGrid = new Grid
			{
				Margin = new Thickness(10, 4, 10, 4),
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.Fill,
				ColumnDefinitions = new ColumnDefinitionCollection(
					new ColumnDefinition(GridLength.Auto),
					new ColumnDefinition(GridLength.Auto),
					new ColumnDefinition(GridLength.Star)),
				ColumnSpacing = 8
			};

			// Each info part uses a 16-unit icon column holding a 12×12 image, with the text in
			// the second column.
			var dateGrid = new Grid
			{
				ColumnDefinitions = new ColumnDefinitionCollection(
					new ColumnDefinition(new GridLength(16)),
					new ColumnDefinition(GridLength.Star))
			};
			dateGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("MediaDate", converter: isNotNullOrEmptyConverter));
			dateGrid.Children.Add(new Image
			{
				WidthRequest = 12,
				HeightRequest = 12,
				Source = ImageSource.FromFile("clock_b_64.png")
			});
			var dateLabel = new Label
			{
				FontSize = 10,
				FontAttributes = FontAttributes.Bold,
				TextColor = Colors.Black,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(dateLabel, 1);
			// The date label sets no truncation, unlike the place and title labels.
			dateLabel.SetBinding(Label.TextProperty, "MediaDate");
			dateGrid.Children.Add(dateLabel);
			infoGrid.Children.Add(dateGrid);

			var placeGrid = new Grid
			{
				ColumnDefinitions = new ColumnDefinitionCollection(
					new ColumnDefinition(new GridLength(16)),
					new ColumnDefinition(GridLength.Star))
			};
			// Column 1 of infoGrid, between the date at column 0 and the title at column 2.
			Grid.SetColumn(placeGrid, 1);
			placeGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("MediaPlace", converter: isNotNullOrEmptyConverter));
			placeGrid.Children.Add(new Image
			{
				WidthRequest = 12,
				HeightRequest = 12,
				Source = ImageSource.FromFile("location_b_64.png")
			});
			// Cut to a single line, with the end replaced by an ellipsis when the text is too
			// long.
			var placeLabel = new Label
			{
				LineBreakMode = LineBreakMode.TailTruncation,
				MaxLines = 1,
				FontSize = 10,
				FontAttributes = FontAttributes.Bold,
				TextColor = Colors.Black,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(placeLabel, 1);
			placeLabel.SetBinding(Label.TextProperty, "MediaPlace");
			placeGrid.Children.Add(placeLabel);
			infoGrid.Children.Add(placeGrid);

			var titleGrid = new Grid
			{
				ColumnDefinitions = new ColumnDefinitionCollection(
					new ColumnDefinition(new GridLength(16)),
					new ColumnDefinition(GridLength.Star))
			};
			Grid.SetColumn(titleGrid, 2);
			titleGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("TitleText", converter: isNotNullOrEmptyConverter));
			titleGrid.Children.Add(new Image
			{
				WidthRequest = 12,
				HeightRequest = 12,
				Source = ImageSource.FromFile("edit_48.png")
			});
			var titleLabel = new Label
			{
				LineBreakMode = LineBreakMode.TailTruncation,
				MaxLines = 1,
				FontSize = 11,
				FontAttributes = FontAttributes.Bold,
				TextColor = Colors.Black,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(titleLabel, 1);
			titleLabel.SetBinding(Label.TextProperty, "TitleText");
			titleGrid.Children.Add(titleLabel);
			infoGrid.Children.Add(titleGrid);

			mediaGrid.Children.Add(infoGrid);
			contentGrid.Children.Add(mediaGrid);
			containerItemGrid.Children.Add(contentGrid);
			// The outer grid is returned as the template root, carrying the name scope and all the
			// behaviors.
			return containerItemGrid;
		}
	}
}

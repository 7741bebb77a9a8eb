/*
 * Builds in code the visual tree for one short-video story item: a black rounded border around a
 * sized grid, in which a video player fills the area and is overlaid by a gradient header (avatar,
 * user and time labels, menu button) and a gradient caption area (caption, abstract, bottom band).
 * LoadDataTemplate creates the elements, registers two of them in a name scope on the border, sets
 * their properties and bindings, then nests them from the inside out and returns the border as the
 * root. Keyed styling values come from GetStaticResource, which checks the dictionary in root
 * first and the application resources second. Several children, including the two behaviors, are
 * bound explicitly to containerGrid's BindingContext so they all resolve against the same item.
 */
using System.Collections.Generic;
using RensaTix.Views.Common;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Buttons;

namespace RensaTix.Views.SelviMex
{
	public partial class SelviMexResourceDictionary : ResourceDictionary
	{
		private sealed partial class VideoShortStoryBlockTemplate
		{
			/// <summary>
			/// Returns the finished Border typed as object. Bindings created without a source
			/// resolve against whatever BindingContext the border is given.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var border = new Border();
				var containerGrid = new Grid();
				var videoPlayer = new ShotVideoPlayer();

				// The scope sits on the border, so the names "containerGrid" and "videoPlayer"
				// resolve only within this item. StyleId is filled in only when it is still null,
				// so an existing value is kept.
				INameScope nameScope = new NameScope();
				NameScope.SetNameScope(border, nameScope);
				nameScope.RegisterName("containerGrid", containerGrid);
				if (containerGrid.StyleId == null)
				{
					containerGrid.StyleId = "containerGrid";
				}
				nameScope.RegisterName("videoPlayer", videoPlayer);
				if (videoPlayer.StyleId == null)
				{
					videoPlayer.StyleId = "videoPlayer";
				}

				// OneTime reads CurrentBookItemMargin when a context is applied; later change
				// notifications for that property do not move the item.
				border.SetBinding(View.MarginProperty, new Binding("CurrentBookItemMargin", BindingMode.OneTime));
				border.Padding = (Thickness)GetStaticResource("BasePading");
				border.BackgroundColor = Colors.Black;
				border.HorizontalOptions = LayoutOptions.Fill;
				border.SetBinding(Border.StrokeProperty, new Binding("SelectedColor"));
				border.StrokeThickness = 0d;
				border.VerticalOptions = LayoutOptions.Fill;
				border.StrokeShape = new RoundRectangle
				{
					CornerRadius = (CornerRadius)GetStaticResource("SelviMexCornerRadius")
				};

				containerGrid.Margin = (Thickness)GetStaticResource("BookItemMargin");
				containerGrid.Padding = (Thickness)GetStaticResource("BasePading");
				// The video player binds the same ViewHeight and ViewWidth values, so the player
				// and its container request the same size.
				containerGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding("ViewHeight"));
				containerGrid.SetBinding(VisualElement.WidthRequestProperty, new Binding("ViewWidth"));
				containerGrid.HorizontalOptions = LayoutOptions.Fill;
				containerGrid.VerticalOptions = LayoutOptions.Start;

				// Behaviors do not inherit the BindingContext of the element they are attached to,
				// so this one is bound to containerGrid's context; without that, LoadedCommand
				// would have no source to resolve from.
				var loadedBehavior = new EventToCommandBehavior();
				loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
				// OneTime captures the command object when the context is applied and does not
				// track later changes to LoadedCommand.
				loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand", BindingMode.OneTime));
				loadedBehavior.EventName = "Loaded";
				containerGrid.Behaviors.Add(loadedBehavior);

				// Invokes BindingContextChangedCommand each time the grid's BindingContext
				// changes, which covers a new item being assigned to an existing tree.
				var bindingContextChangedBehavior = new EventToCommandBehavior();
				bindingContextChangedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
				bindingContextChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContextChangedCommand", BindingMode.OneTime));
				bindingContextChangedBehavior.EventName = "BindingContextChanged";
				containerGrid.Behaviors.Add(bindingContextChangedBehavior);

				var outerGrid = new Grid
				{
					BackgroundColor = Colors.Black,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start
				};

				// Auto, Star, Auto: the header takes the top row, the caption takes the bottom
				// row, and the middle row absorbs the remaining height.
				var contentGrid = new Grid
				{
					HorizontalOptions = LayoutOptions.Fill,
					RowDefinitions = new RowDefinitionCollection(
						new RowDefinition(GridLength.Auto),
						new RowDefinition(GridLength.Star),
						new RowDefinition(GridLength.Auto)),
					VerticalOptions = LayoutOptions.Fill
				};

				var videoGrid = new Grid();
				Grid.SetRow(videoGrid, 0);
				// Spanning all three rows puts the video behind both the header and the caption.
				// Those are added to the grid later, so they draw on top of it.
				Grid.SetRowSpan(videoGrid, 3);

				videoPlayer.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
				videoPlayer.SetBinding(VisualElement.HeightRequestProperty, new Binding("ViewHeight"));
				videoPlayer.SetBinding(VisualElement.WidthRequestProperty, new Binding("ViewWidth"));
				videoPlayer.HorizontalOptions = LayoutOptions.Fill;
				// TwoWay lets the player write its playing state back to IsVideoPlay, in addition
				// to being started or stopped by it.
				videoPlayer.SetBinding(ShotVideoPlayer.IsPlayProperty, new Binding("IsVideoPlay", BindingMode.TwoWay));
				videoPlayer.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShortVideoStory"));
				videoPlayer.VerticalOptions = LayoutOptions.Fill;
				videoGrid.Children.Add(videoPlayer);
				contentGrid.Children.Add(videoGrid);

				var headerGrid = new Grid
				{
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start
				};
				// Start (0,0) and end (0,1) make the gradient run vertically from top to bottom.
				var headerBrush = new LinearGradientBrush
				{
					StartPoint = new Point(0d, 0d),
					EndPoint = new Point(0d, 1d)
				};
				// Stops are positioned by their offset, not by the order they are added. The top
				// (offset 0) has alpha 240 of 255 and the bottom (offset 1) has alpha 2, so the
				// header is dark at the top edge and fades out downward.
				headerBrush.GradientStops.Add(new GradientStop(Color.FromRgba(0, 0, 0, 2), 1f));
				headerBrush.GradientStops.Add(new GradientStop(Color.FromRgba(0, 0, 0, 240), 0f));
				headerGrid.Background = headerBrush;

				// The avatar and menu columns size to their content, and the star column in
				// between gives the user and time text the remaining width.
				var headerRow = new Grid
				{
					Padding = new Thickness(4d),
					ColumnDefinitions = new ColumnDefinitionCollection(
						new ColumnDefinition(GridLength.Auto),
						new ColumnDefinition(GridLength.Star),
						new ColumnDefinition(GridLength.Auto)),
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill
				};

				var avatarBorder = new Border
				{
					Margin = new Thickness(4d, 0d, 4d, 0d),
					BackgroundColor = Colors.WhiteSmoke,
					HorizontalOptions = LayoutOptions.Fill,
					Stroke = Brush.Black,
					StrokeThickness = 0d,
					VerticalOptions = LayoutOptions.Fill,
					StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32d) }
				};

				var avatarImage = new Image
				{
					Aspect = Aspect.AspectFill,
					BackgroundColor = Colors.White,
					HeightRequest = 36d,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					WidthRequest = 36d,
					IsOpaque = true
				};
				avatarImage.SetBinding(Image.SourceProperty, new Binding("UserTImage"));
				avatarBorder.Content = avatarImage;
				headerRow.Children.Add(avatarBorder);

				var infoGrid = new Grid
				{
					Margin = new Thickness(10d, 0d, 10d, 0d),
					HorizontalOptions = LayoutOptions.Fill,
					RowDefinitions = new RowDefinitionCollection(
						new RowDefinition(GridLength.Auto),
						new RowDefinition(GridLength.Auto)),
					RowSpacing = 2d,
					VerticalOptions = LayoutOptions.Center
				};
				// Column 1 is the star column between the avatar and the menu button.
				Grid.SetColumn(infoGrid, 1);

				var userLabel = new Label
				{
					FontAttributes = FontAttributes.Bold,
					FontSize = 14d,
					HorizontalOptions = LayoutOptions.Start,
					HorizontalTextAlignment = TextAlignment.Center,
					LineBreakMode = LineBreakMode.CharacterWrap,
					TextColor = Colors.White,
					VerticalOptions = LayoutOptions.Center
				};
				userLabel.SetBinding(Label.TextProperty, new Binding("CollabUserInfo"));
				infoGrid.Children.Add(userLabel);

				var timeLabel = new Label
				{
					FontAttributes = FontAttributes.None,
					FontSize = 11d,
					HorizontalOptions = LayoutOptions.Start,
					HorizontalTextAlignment = TextAlignment.Center,
					LineBreakMode = LineBreakMode.CharacterWrap,
					TextColor = Colors.White,
					VerticalOptions = LayoutOptions.Center
				};
				// Row 1 places the time stamp under the user name.
				Grid.SetRow(timeLabel, 1);
				timeLabel.SetBinding(Label.TextProperty, new Binding("TimeStamp"));
				infoGrid.Children.Add(timeLabel);
				headerRow.Children.Add(infoGrid);

				// Icon-only 32x32 round button. Its text colour has no effect while it shows only
				// the image.
				var menuButton = new SfButton
				{
					Margin = new Thickness(0d, 0d, 2d, 0d),
					Background = Brush.Transparent,
					CornerRadius = new CornerRadius(20d),
					EnableRippleEffect = true,
					HeightRequest = 32d,
					HorizontalOptions = LayoutOptions.End,
					ImageAlignment = Syncfusion.Maui.Core.Alignment.Default,
					ImageSize = 20d,
					ImageSource = ImageSource.FromFile("more_w_64.png"),
					ShowIcon = true,
					Stroke = Brush.Black,
					StrokeThickness = 0d,
					TextColor = Colors.Black,
					VerticalOptions = LayoutOptions.Center,
					WidthRequest = 32d
				};
				Grid.SetColumn(menuButton, 2);
				menuButton.SetBinding(SfButton.CommandProperty, new Binding("MenuCommand"));
				// On tap, MenuCommand receives TimeLineMenuCommandParamData from the same item as
				// its parameter.
				menuButton.SetBinding(SfButton.CommandParameterProperty, new Binding("TimeLineMenuCommandParamData"));
				headerRow.Children.Add(menuButton);

				headerGrid.Children.Add(headerRow);
				contentGrid.Children.Add(headerGrid);

				var captionGrid = new Grid
				{
					Padding = (Thickness)GetStaticResource("SelviMexCaptionPadding"),
					HorizontalOptions = LayoutOptions.Fill,
					RowDefinitions = new RowDefinitionCollection(
						new RowDefinition(GridLength.Auto),
						new RowDefinition(GridLength.Auto),
						new RowDefinition(GridLength.Auto)),
					RowSpacing = 8d,
					VerticalOptions = LayoutOptions.End
				};
				// Row 2 is the bottom Auto row. With End alignment, the caption block sits on the
				// lower edge of the video.
				Grid.SetRow(captionGrid, 2);
				var captionBrush = new LinearGradientBrush
				{
					StartPoint = new Point(0d, 0d),
					EndPoint = new Point(0d, 1d)
				};
				// This is the reverse of the header gradient: fully transparent at the top (offset
				// 0) and alpha 160 at the bottom, which darkens the area behind the white text.
				captionBrush.GradientStops.Add(new GradientStop(Color.FromRgba(0, 0, 0, 160), 1f));
				captionBrush.GradientStops.Add(new GradientStop(Color.FromRgba(0, 0, 0, 0), 0f));
				captionGrid.Background = captionBrush;

				var captionLabel = new Label
				{
					LineBreakMode = LineBreakMode.TailTruncation,
					MaxLines = 2,
					Style = (Style)GetStaticResource("SelviMexVideoCaption"),
					TextColor = Colors.White
				};
				Grid.SetRow(captionLabel, 0);
				// The converter hides the label when CaptionText is null or empty. The Auto row
				// then takes no height, although the 8-unit RowSpacing still applies.
				captionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CaptionText", converter: (IValueConverter)GetStaticResource("IsNotNullOrEmptyConverter")));
				captionLabel.SetBinding(Label.TextProperty, new Binding("CaptionText"));
				captionGrid.Children.Add(captionLabel);

				var abstractLabel = new Label
				{
					LineBreakMode = LineBreakMode.TailTruncation,
					MaxLines = 2,
					Style = (Style)GetStaticResource("SelviMexVideoAbstract"),
					TextColor = Colors.WhiteSmoke
				};
				Grid.SetRow(abstractLabel, 1);
				abstractLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("AbstractText", converter: (IValueConverter)GetStaticResource("IsNotNullOrEmptyConverter")));
				abstractLabel.SetBinding(Label.TextProperty, new Binding("AbstractText"));
				captionGrid.Children.Add(abstractLabel);

				// The bottom band takes containerGrid's BindingContext, so it shows the same item
				// as the rest of the template.
				var bottomBand = new SelviMexShortStoryBottomBandView();
				Grid.SetRow(bottomBand, 2);
				bottomBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
				captionGrid.Children.Add(bottomBand);

				// Nesting completes from the inside out, and the border receives the whole tree as
				// its single Content.
				contentGrid.Children.Add(captionGrid);
				outerGrid.Children.Add(contentGrid);
				containerGrid.Children.Add(outerGrid);
				border.Content = containerGrid;
				return border;
			}

			/// <summary>
			/// Looks up the key in root first and then in Application.Current.Resources; the first
			/// match wins. Callers cast the result, so a value of the wrong type fails at that cast
			/// rather than here.
			/// </summary>
			private object GetStaticResource(string key)
			{
				if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var localValue))
				{
					return localValue;
				}
				// When Application.Current is null, this fallback is skipped and the method goes
				// straight to the exception.
				if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
				{
					return appValue;
				}
				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}
		}
	}
}

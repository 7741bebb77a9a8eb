/*
 * Builds the visual tree for one feed entry in code: a three-row grid with a top band, a body with
 * a media carousel (slide buttons, position badge, indicator dots) above a formatted text panel,
 * and a bottom band. Nearly every value binds by property path to the entry's binding context, and
 * the bands and touch behaviors are explicitly given the container grid's BindingContext. Styling
 * values come from FindStaticResource, which checks root and then application resources, and
 * throws when a key is absent. CreateSlideButton and FindStaticResource are helpers used while
 * LoadDataTemplate builds the tree.
 */
using System.Collections.Generic;
using RensaTix.Controls;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
{
	private sealed partial class FeedItemTemplate
	{
		internal object LoadDataTemplate()
		{
			var containerGrid = new Grid();
			// Each call makes its own name scope on the root grid, so names registered here
			// resolve per item and do not collide between repeated templates.
			INameScope nameScope = new NameScope();
			NameScope.SetNameScope(containerGrid, nameScope);
			nameScope.RegisterName("containerGrid", containerGrid);
			// The ??= keeps any StyleId already assigned and only fills an empty one.
			containerGrid.StyleId ??= "containerGrid";

			// A missing key throws KeyNotFoundException from FindStaticResource, and a value of
			// another type fails the Thickness cast.
			containerGrid.Margin = (Thickness)FindStaticResource("BookItemMargin");
			containerGrid.Padding = (Thickness)FindStaticResource("BasePading");
			// The first resource applies in the light theme and the second in the dark theme.
			containerGrid.SetAppTheme(VisualElement.BackgroundColorProperty, FindStaticResource("White"), FindStaticResource("Black"));
			containerGrid.HorizontalOptions = LayoutOptions.Fill;
			containerGrid.VerticalOptions = LayoutOptions.Fill;
			// Rows are the top band (Auto), the body taking the remaining height (Star) and the
			// bottom band (Auto); the top band gets no Grid.SetRow and so sits in row 0.
			containerGrid.RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto));

			var topBandView = new SelviMexTopBandView();
			// Ties the band's context to the grid's, so it follows whatever item the template is
			// bound to.
			topBandView.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
			containerGrid.Children.Add(topBandView);

			var bodyGrid = new Grid
			{
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Fill,
			};
			Grid.SetRow(bodyGrid, 1);

			var pageGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				RowDefinitions = new RowDefinitionCollection(
					new RowDefinition(GridLength.Auto),
					new RowDefinition(GridLength.Auto)),
			};

			var contentGrid = new Grid();
			nameScope.RegisterName("contentGrid", contentGrid);
			contentGrid.StyleId ??= "contentGrid";
			// Hiding this grid removes the carousel, slide buttons, position badge and indicator
			// dots together when the item has no media.
			contentGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasFeedItemMedia"));
			contentGrid.HorizontalOptions = LayoutOptions.Fill;
			contentGrid.VerticalOptions = LayoutOptions.Start;
			contentGrid.RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto));

			var mediaGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
			};
			// Uses the same height path as the carousel below, so the overlaid buttons and badge
			// span the carousel's area.
			mediaGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding("SocialViewHeight"));

			// Created before the carousel so it can be assigned to the carousel's IndicatorView;
			// it is placed in row 1 of contentGrid later.
			var indicatorView = new IndicatorView();
			nameScope.RegisterName("indicatorView", indicatorView);
			indicatorView.StyleId ??= "indicatorView";

			// MandatorySingle snapping centred on each item makes every scroll settle on exactly
			// one slide.
			var itemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
			{
				ItemSpacing = 0d,
				SnapPointsAlignment = SnapPointsAlignment.Center,
				SnapPointsType = SnapPointsType.MandatorySingle,
			};

			var feedCarouselView = new FeedCarouselView
			{
				IndicatorView = indicatorView,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
			};
			feedCarouselView.SetValue(ItemsView.ItemTemplateProperty, FindStaticResource("socialFeedItemDataTemplateSelector"));
			feedCarouselView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("PELTAVIASocialFeedDataItemList"));
			feedCarouselView.SetBinding(VisualElement.WidthRequestProperty, new Binding("SocialViewWidth"));
			feedCarouselView.SetBinding(VisualElement.HeightRequestProperty, new Binding("SocialViewHeight"));
			// Both bindings are TwoWay, so carousel moves update the view model and view-model
			// changes move the carousel.
			feedCarouselView.SetBinding(CarouselView.CurrentItemProperty, new Binding("SelectedSocialFeedItem", BindingMode.TwoWay));
			feedCarouselView.SetBinding(FeedCarouselView.FeedPositionProperty, new Binding("FeedPosition", BindingMode.TwoWay));
			feedCarouselView.IsBounceEnabled = true;
			feedCarouselView.Loop = false;
			feedCarouselView.IsScrollAnimated = true;
			// With swiping off and Loop false, the slide buttons' commands drive navigation and
			// nothing wraps past the first or last slide.
			feedCarouselView.IsSwipeEnabled = false;
			feedCarouselView.ItemsLayout = itemsLayout;
			mediaGrid.Children.Add(feedCarouselView);

			// The buttons share the carousel's cell and are added after it, so they draw on top,
			// aligned to the left and right edges.
			mediaGrid.Children.Add(CreateSlideButton(containerGrid, "IsPrevButtonEnable", "GoPrevSlideCommand", LayoutOptions.Start, "arrowleft_w_50.png"));
			mediaGrid.Children.Add(CreateSlideButton(containerGrid, "IsNextButtonEnable", "GoNextSlideCommand", LayoutOptions.End, "arrowright_w_50.png"));

			var positionLabel = new Label
			{
				FontSize = 12d,
				FontAttributes = FontAttributes.Bold,
				TextColor = Colors.White,
				Margin = new Thickness(12d, 4d, 12d, 4d),
			};
			positionLabel.SetBinding(Label.TextProperty, new Binding("FeedItemIndicatorText"));

			var positionBorder = new Border
			{
				BackgroundColor = Colors.Black,
				HorizontalOptions = LayoutOptions.End,
				Stroke = Brush.DarkGray,
				StrokeThickness = 0d,
				VerticalOptions = LayoutOptions.Start,
				Margin = new Thickness(20d),
				Opacity = 0.7,
				StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32d) },
				Content = positionLabel,
			};
			// The badge is shown only when the converter returns true for FeedItemIndicatorText.
			positionBorder.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("FeedItemIndicatorText", converter: (IValueConverter)FindStaticResource("IsNotNullOrEmptyConverter")));
			mediaGrid.Children.Add(positionBorder);

			contentGrid.Children.Add(mediaGrid);

			// Row 1 places the dots under the media in contentGrid.
			Grid.SetRow(indicatorView, 1);
			indicatorView.VerticalOptions = LayoutOptions.End;
			indicatorView.SetAppTheme(IndicatorView.IndicatorColorProperty, FindStaticResource("Gray500"), FindStaticResource("Gray500"));
			indicatorView.SetAppTheme(IndicatorView.SelectedIndicatorColorProperty, FindStaticResource("Black"), FindStaticResource("White"));
			indicatorView.HorizontalOptions = LayoutOptions.Center;
			indicatorView.IndicatorSize = 6d;
			indicatorView.Margin = new Thickness(4d);
			contentGrid.Children.Add(indicatorView);

			pageGrid.Children.Add(contentGrid);

			var pageTextLabel = new Label
			{
				LineBreakMode = LineBreakMode.CharacterWrap,
				FontSize = 18d,
				FontFamily = "PretendardMedium",
			};
			// The text comes from CurrentFormattedText, while visibility at the next binding is
			// driven by the Text path.
			pageTextLabel.SetBinding(Label.FormattedTextProperty, new Binding("CurrentFormattedText"));
			pageTextLabel.SetAppTheme(Label.TextColorProperty, FindStaticResource("Black"), FindStaticResource("White"));

			var pageTextBorder = new Border
			{
				Padding = new Thickness(12d),
				VerticalOptions = LayoutOptions.Start,
				Stroke = Brush.White,
				StrokeThickness = 0d,
				StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0d) },
				Content = pageTextLabel,
			};
			Grid.SetRow(pageTextBorder, 1);
			pageTextBorder.SetAppTheme(VisualElement.BackgroundColorProperty, FindStaticResource("White"), FindStaticResource("Black"));
			pageTextBorder.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("Text", converter: (IValueConverter)FindStaticResource("IsNotNullOrEmptyConverter")));
			pageGrid.Children.Add(pageTextBorder);

			bodyGrid.Children.Add(pageGrid);
			containerGrid.Children.Add(bodyGrid);

			var bottomBandView = new SelviMexBottomBandView();
			// Row 2 is the Auto bottom row of containerGrid.
			Grid.SetRow(bottomBandView, 2);
			bottomBandView.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
			containerGrid.Children.Add(bottomBandView);

			return containerGrid;
		}

		/// <summary>
		/// Returns a 38 by 38 translucent round button with an arrow image; its visibility and tap
		/// command are bound by the given path names, resolved against containerGrid's
		/// BindingContext.
		/// </summary>
		private static Border CreateSlideButton(Grid containerGrid, string isVisiblePath, string commandPath, LayoutOptions horizontalOptions, string imageFile)
		{
			// A zero animation duration gives no press animation, and the image child keeps its
			// own input handling.
			var touchBehavior = new TouchBehavior
			{
				DefaultAnimationDuration = 0,
				DefaultAnimationEasing = Easing.CubicInOut,
				ShouldMakeChildrenInputTransparent = false,
			};
			// The behavior gets the container's binding context explicitly so commandPath resolves
			// against the feed item.
			touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
			touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding(commandPath));

			var button = new Border
			{
				BackgroundColor = Colors.Black,
				Opacity = 0.5,
				Stroke = Brush.White,
				StrokeThickness = 1d,
				WidthRequest = 38d,
				HeightRequest = 38d,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = horizontalOptions,
				Margin = new Thickness(12d),
				StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(42d) },
				Content = new Image
				{
					HorizontalOptions = LayoutOptions.Fill,
					Source = ImageSource.FromFile(imageFile),
					VerticalOptions = LayoutOptions.Fill,
					Aspect = Aspect.AspectFit,
					Margin = new Thickness(8d),
				},
			};
			button.SetBinding(VisualElement.IsVisibleProperty, new Binding(isVisiblePath));
			button.Behaviors.Add(touchBehavior);
			return button;
		}

		/// <summary>
		/// Looks in root first, then in application resources; for example a key defined in both
		/// returns root's value. If Application.Current is null or neither holds the key, a
		/// KeyNotFoundException naming the key is thrown.
		/// </summary>
		private object FindStaticResource(string key)
		{
			if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
				return value;
			if (Application.Current?.Resources is { } appResources && appResources.TryGetValue(key, out var appValue))
				return appValue;
			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}
	}
}

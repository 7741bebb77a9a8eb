/*
 * Builds in code the view tree for one book item: a rounded Border around a three-row Grid holding
 * a top band, a content row and a bottom band, with most properties bound by path to whatever
 * BindingContext the item receives. The content row has a white feed area (formatted text, a
 * horizontal carousel of social feed items with dot indicator, count badge and desktop
 * previous/next buttons), a preview band and a timeline marker column. Static values come from
 * FindStaticResource, which checks this dictionary, then application resources, and throws when
 * neither has the key.
 */
namespace RensaTix.Views.SelviMex;

using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using FFImageLoading.Maui;
using FFImageLoading.Transformations;
using PanCardView;
using PanCardView.ViewSources;
using Syncfusion.Maui.Toolkit.BottomSheet;
using Syncfusion.Maui.Toolkit.SegmentedControl;
using Syncfusion.Maui.Toolkit.Switch;
using Syncfusion.Maui.Toolkit.Carousel;
using Syncfusion.Maui.Toolkit.Chat;
using Syncfusion.Maui.Rotator;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.DataSource;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.NavigationDrawer;
using Syncfusion.Maui.ProgressBar;
using Syncfusion.Maui.PullToRefresh;
using Syncfusion.Maui.Shimmer;
using Syncfusion.Maui.Expander;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.TreeView;
using Syncfusion.Maui.TabView;
using RensaTix.ViewModel;
using RensaTix.Controls;
using Syncfusion.Maui.Toolkit.EffectsView;
using Syncfusion.Maui.Toolkit.Picker;
using Plugin.Maui.MarkdownView;
using Plugin.Maui.MarkdownView.ViewSuppliers;
using Plugin.Maui.Audio;
using RensaTix.Views.Common;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
	internal object LoadBookContentViewItem()
	{
		// Fetched once and reused by both the text border and the feed badge visibility bindings.
		var isNotNullOrEmptyConverter = (IValueConverter)FindStaticResource("IsNotNullOrEmptyConverter");

		// Rows are 0 top band, 1 content, 2 bottom band; all Auto with Start alignment, so the
		// item's height follows its content.
		var containerGrid = new Grid
		{
			Margin = (Thickness)FindStaticResource("BookItemMargin"),
			Padding = (Thickness)FindStaticResource("BasePading"),
			HorizontalOptions = LayoutOptions.Fill,
			RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto)),
			VerticalOptions = LayoutOptions.Start
		};

		var bookItemBorder = new Border
		{
			Padding = (Thickness)FindStaticResource("BasePading"),
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Fill,
			StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
			{
				CornerRadius = (CornerRadius)FindStaticResource("SelviMexCornerRadius")
			}
		};
		// These bindings have no source, so they resolve against the Border's BindingContext,
		// which the children inherit; the bound object controls margin, background, stroke colour
		// and thickness of the item frame.
		bookItemBorder.SetBinding(View.MarginProperty, "CurrentBookItemMargin");
		bookItemBorder.SetBinding(VisualElement.BackgroundColorProperty, "MainContainerBKColor");
		bookItemBorder.SetBinding(Border.StrokeProperty, "SelectedColor");
		bookItemBorder.SetBinding(Border.StrokeThicknessProperty, "CurrentBookItemStrokeThickness");

		// Top band
		var topBandView = new SelviMexTopBandView
		{
			HeightRequest = (double)FindStaticResource("TopBandHeight")
		};
		// The band's context is bound to containerGrid's so it tracks the same item; no row is
		// set, so the band sits in row 0.
		topBandView.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
		containerGrid.Children.Add(topBandView);

		// Content row
		var contentGrid = new Grid
		{
			ColumnDefinitions = new ColumnDefinitionCollection(
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto))
		};
		// Column 0 (Star) holds the feed area and preview band, column 1 (Auto) holds the timeline
		// marker.
		Grid.SetRow(contentGrid, 1);

		// A behavior does not take the BindingContext of the view it is attached to, so it is
		// bound from containerGrid first; only then can LoadedCommand resolve and run when
		// contentGrid raises Loaded.
		var loadedBehavior = new EventToCommandBehavior { EventName = "Loaded" };
		loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
		loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "LoadedCommand");
		contentGrid.Behaviors.Add(loadedBehavior);

		var feedGrid = new Grid
		{
			BackgroundColor = Colors.White,
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Start,
			RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto))
		};
		// The feed area is hidden while IsPreviewMode is true.
		feedGrid.SetBinding(VisualElement.IsVisibleProperty,
			new Binding("IsPreviewMode", converter: (IValueConverter)FindStaticResource("InvertedBoolConverter")));

		// Text
		var textLabel = new Label
		{
			LineBreakMode = LineBreakMode.CharacterWrap,
			FontSize = 18,
			FontFamily = "PretendardMedium"
		};
		// The label shows CurrentFormattedText, but its wrapper's visibility is driven by Text, so
		// the block appears only when Text is non-null and non-empty.
		textLabel.SetBinding(Label.FormattedTextProperty, "CurrentFormattedText");

		var textBorder = new Border
		{
			Padding = new Thickness(12),
			VerticalOptions = LayoutOptions.Start,
			Stroke = Brush.White,
			StrokeThickness = 0,
			BackgroundColor = Colors.White,
			StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(0) },
			Content = textLabel
		};
		// Row 1 places the text under the media grid, which takes the Star row 0.
		Grid.SetRow(textBorder, 1);
		textBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("Text", converter: isNotNullOrEmptyConverter));
		feedGrid.Children.Add(textBorder);

		// Media
		var mediaGrid = new Grid
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Fill,
			RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto))
		};
		// Media area shows only when HasFeedItemMedia is true.
		mediaGrid.SetBinding(VisualElement.IsVisibleProperty, "HasFeedItemMedia");

		// Sits in row 1 of mediaGrid below the carousel; it is linked through the carousel's
		// IndicatorView property, not by binding.
		var indicatorView = new IndicatorView
		{
			VerticalOptions = LayoutOptions.End,
			IndicatorColor = Colors.LightGray,
			SelectedIndicatorColor = Colors.Black,
			HorizontalOptions = LayoutOptions.Center,
			IndicatorSize = 6,
			Margin = new Thickness(4)
		};
		Grid.SetRow(indicatorView, 1);

		// MandatorySingle with Center snap moves at most one item per swipe and centres it; with
		// Loop and bounce off, swiping stops at the first and last items. LoadSocialFeedItem
		// builds each item's view.
		var collectionViewSocialFeed = new Microsoft.Maui.Controls.CarouselView
		{
			IndicatorView = indicatorView,
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Fill,
			IsBounceEnabled = false,
			Loop = false,
			IsScrollAnimated = true,
			IsSwipeEnabled = true,
			ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
			{
				ItemSpacing = 2,
				SnapPointsAlignment = SnapPointsAlignment.Center,
				SnapPointsType = SnapPointsType.MandatorySingle
			},
			ItemTemplate = new DataTemplate(LoadSocialFeedItem)
		};
		collectionViewSocialFeed.SetBinding(ItemsView.ItemsSourceProperty, "PELTAVIASocialFeedDataItemList");
		collectionViewSocialFeed.SetBinding(VisualElement.HeightRequestProperty, "SocialViewHeight");
		// TwoWay writes the item the user swipes to back into SelectedSocialFeedItem; FeedPosition
		// uses the Position property's default binding mode.
		collectionViewSocialFeed.SetBinding(Microsoft.Maui.Controls.CarouselView.CurrentItemProperty, new Binding("SelectedSocialFeedItem", BindingMode.TwoWay));
		collectionViewSocialFeed.SetBinding(Microsoft.Maui.Controls.CarouselView.PositionProperty, "FeedPosition");
		mediaGrid.Children.Add(collectionViewSocialFeed);
		mediaGrid.Children.Add(indicatorView);

		var feedIndicatorLabel = new Label
		{
			FontSize = 12,
			FontAttributes = FontAttributes.Bold,
			TextColor = Colors.White,
			Margin = new Thickness(12, 4, 12, 4)
		};
		// The badge has no row set, so it lies in row 0 over the carousel's top-right corner,
		// drawn above it because it is added later.
		feedIndicatorLabel.SetBinding(Label.TextProperty, "FeedItemIndicatorText");

		var feedIndicatorBorder = new Border
		{
			BackgroundColor = Colors.Black,
			HorizontalOptions = LayoutOptions.End,
			Stroke = Brush.DarkGray,
			StrokeThickness = 1,
			VerticalOptions = LayoutOptions.Start,
			Margin = new Thickness(20),
			Opacity = 0.7,
			StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(32) },
			Content = feedIndicatorLabel
		};
		feedIndicatorBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("FeedItemIndicatorText", converter: isNotNullOrEmptyConverter));
		mediaGrid.Children.Add(feedIndicatorBorder);

		// Desktop slide navigation
		var slideNavigationGrid = new Grid
		{
			InputTransparent = false,
			BackgroundColor = Colors.Transparent
		};
		// Row 0 overlays the carousel; the grid and its buttons appear only when IsDeskTopMode is
		// true, with the previous button at Start (left) and the next button at End (right).
		Grid.SetRow(slideNavigationGrid, 0);
		slideNavigationGrid.SetBinding(VisualElement.IsVisibleProperty, "IsDeskTopMode");
		slideNavigationGrid.Children.Add(CreateSlideButton(containerGrid, LayoutOptions.Start, "GoPrevSlideCommand", "arrowleft_w_50.png"));
		slideNavigationGrid.Children.Add(CreateSlideButton(containerGrid, LayoutOptions.End, "GoNextSlideCommand", "arrowmostright_b_50.png"));
		mediaGrid.Children.Add(slideNavigationGrid);

		feedGrid.Children.Add(mediaGrid);
		contentGrid.Children.Add(feedGrid);

		// No row or column is set, so the preview band shares contentGrid's column 0 cell with
		// feedGrid.
		var previewBandView = new SelviMexPreviewBandView();
		previewBandView.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
		contentGrid.Children.Add(previewBandView);

		var timeLineMarker = new BoxView
		{
			WidthRequest = 8,
			VerticalOptions = LayoutOptions.Fill,
			HorizontalOptions = LayoutOptions.Fill,
			BackgroundColor = Colors.Black
		};
		// Column 1 is Auto, so it takes the 8 units of width when IsTimeLineStoryMode makes the
		// marker visible.
		Grid.SetColumn(timeLineMarker, 1);
		timeLineMarker.SetBinding(VisualElement.IsVisibleProperty, "IsTimeLineStoryMode");
		contentGrid.Children.Add(timeLineMarker);

		containerGrid.Children.Add(contentGrid);

		// Bottom band
		var bottomBandView = new SelviMexBottomBandView();
		// Row 2 of the container, with its height from the BottomBandHeight resource.
		Grid.SetRow(bottomBandView, 2);
		bottomBandView.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
		bottomBandView.HeightRequest = (double)FindStaticResource("BottomBandHeight");
		containerGrid.Children.Add(bottomBandView);

		// The Border is the root returned as object.
		bookItemBorder.Content = containerGrid;
		return bookItemBorder;
	}

	/// <summary>
	/// Returns a 38 by 38 bordered button whose corner radius of 42 exceeds half its size, so it
	/// renders fully round. Its TouchBehavior gets containerGrid's BindingContext, then binds
	/// Command to commandPath on that context, so a tap runs, for example, GoPrevSlideCommand on
	/// the item. A zero animation duration means no press animation plays.
	/// </summary>
	private static Border CreateSlideButton(Grid containerGrid, LayoutOptions horizontalOptions, string commandPath, string imageFile)
	{
		var slideButton = new Border
		{
			BackgroundColor = Colors.Black,
			Stroke = Brush.White,
			StrokeThickness = 1,
			WidthRequest = 38,
			HeightRequest = 38,
			VerticalOptions = LayoutOptions.Center,
			HorizontalOptions = horizontalOptions,
			Margin = new Thickness(12)
		};

		var touchBehavior = new TouchBehavior
		{
			DefaultAnimationDuration = 0,
			DefaultAnimationEasing = Easing.CubicInOut,
			ShouldMakeChildrenInputTransparent = false
		};
		touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
		touchBehavior.SetBinding(TouchBehavior.CommandProperty, commandPath);
		slideButton.Behaviors.Add(touchBehavior);

		slideButton.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(42) };
		slideButton.Content = new Image
		{
			HorizontalOptions = LayoutOptions.Fill,
			Source = ImageSource.FromFile(imageFile),
			VerticalOptions = LayoutOptions.Fill,
			Aspect = Aspect.AspectFit,
			Margin = new Thickness(8)
		};
		return slideButton;
	}

	/// <summary>
	/// Checks this dictionary before Application.Current.Resources, so a key defined in both
	/// resolves here; when Application.Current is null only this dictionary is searched. Callers
	/// unbox the result directly, so the stored value must be exactly the cast type, for example a
	/// double for TopBandHeight, or the cast throws.
	/// </summary>
	private object FindStaticResource(string key)
	{
		if (TryGetValue(key, out var value))
			return value;
		if (Application.Current is not null && Application.Current.Resources.TryGetValue(key, out value))
			return value;
		throw new KeyNotFoundException($"StaticResource not found for key {key}");
	}
}

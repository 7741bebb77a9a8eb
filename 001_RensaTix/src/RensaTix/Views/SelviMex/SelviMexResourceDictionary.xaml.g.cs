using System.Collections.Generic;
using RensaTix.Controls;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Behaviors;
using FFImageLoading.Work;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
	private sealed partial class SocialFeedImageItemTemplate
	{
		internal object LoadDataTemplate()
		{
			var containerItemGrid = new Grid
			{
				StyleId = "containerItemGrid",
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Margin = new Thickness(0),
			};
			var nameScope = new Microsoft.Maui.Controls.Internals.NameScope();
			Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(containerItemGrid, nameScope);
			((Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("containerItemGrid", containerItemGrid);

			containerItemGrid.SetBinding(VisualElement.HeightRequestProperty, nameof(PELTAVIASocialFeedDataItemViewModel.ActiveViewHeight));
			containerItemGrid.SetBinding(VisualElement.WidthRequestProperty, nameof(PELTAVIASocialFeedDataItemViewModel.ActiveViewWidth));

			var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(PELTAVIASocialFeedDataItemViewModel.Command));
			tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, nameof(PELTAVIASocialFeedDataItemViewModel.CommandParam));
			containerItemGrid.GestureRecognizers.Add(tapGesture);

			var loadedBehavior = new EventToCommandBehavior();
			loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerItemGrid));
			loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, nameof(PELTAVIASocialFeedDataItemViewModel.LoadedCommand));
			loadedBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "Loaded");
			containerItemGrid.Behaviors.Add(loadedBehavior);

			var swipeBehavior = new MouseSwipeBehavior();
			swipeBehavior.SetValue(MouseSwipeBehavior.ThresholdProperty, 20.0);
			swipeBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerItemGrid));
			swipeBehavior.SetBinding(MouseSwipeBehavior.SwipeCommandProperty, nameof(PELTAVIASocialFeedDataItemViewModel.SwipeCommand));
			swipeBehavior.SetValue(MouseSwipeBehavior.LeftCommandParameterProperty, "SwipeLeft");
			swipeBehavior.SetValue(MouseSwipeBehavior.RightCommandParameterProperty, "SwipeRight");
			swipeBehavior.SetValue(MouseSwipeBehavior.IsEnabledProperty, true);
			containerItemGrid.Behaviors.Add(swipeBehavior);

			var border = new Border
			{
				BackgroundColor = Colors.Transparent,
				HorizontalOptions = LayoutOptions.Fill,
				Stroke = new SolidColorBrush(new Color(0.7411765f, 0.7411765f, 0.7411765f, 1f)),
				StrokeThickness = 0,
				VerticalOptions = LayoutOptions.Fill,
				StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(1) },
			};

			var contentGrid = new Grid
			{
				RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
				IsClippedToBounds = true,
			};

			var coverImageControl = new FFImageLoading.Maui.CachedImage
			{
				StyleId = "coverImageControl",
				Aspect = Aspect.AspectFill,
				HorizontalOptions = LayoutOptions.Fill,
				BitmapOptimizations = true,
				FadeAnimationEnabled = false,
				IsOpaque = true,
				DownsampleToViewSize = true,
				LoadingPriority = LoadingPriority.Highest,
				LoadingPlaceholder = (ImageSource)new FFImageLoading.Maui.ImageSourceConverter().ConvertFromInvariantString("loading.png"),
				VerticalOptions = LayoutOptions.Fill,
			};
			((Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("coverImageControl", coverImageControl);
			coverImageControl.SetBinding(FFImageLoading.Maui.CachedImage.SourceProperty, nameof(PELTAVIASocialFeedDataItemViewModel.Coverimage));
			coverImageControl.SetBinding(FFImageLoading.Maui.CachedImage.DownsampleWidthProperty, nameof(PELTAVIASocialFeedDataItemViewModel.ImageViewWidth));
			coverImageControl.SetBinding(FFImageLoading.Maui.CachedImage.DownsampleHeightProperty, nameof(PELTAVIASocialFeedDataItemViewModel.ImageViewHeight));
			coverImageControl.SetBinding(VisualElement.HeightRequestProperty, nameof(PELTAVIASocialFeedDataItemViewModel.ImageViewHeight));
			coverImageControl.SetBinding(VisualElement.WidthRequestProperty, nameof(PELTAVIASocialFeedDataItemViewModel.ImageViewWidth));
			contentGrid.Children.Add(coverImageControl);

			var isNotNullOrEmptyConverter = (IValueConverter)FindResource("IsNotNullOrEmptyConverter");

			var detailsGrid = new Grid
			{
				Padding = new Thickness(10, 4, 10, 4),
				VerticalOptions = LayoutOptions.Fill,
				HorizontalOptions = LayoutOptions.Fill,
				ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) },
				ColumnSpacing = 8,
				BackgroundColor = Colors.White,
				IsVisible = false,
			};
			Grid.SetRow(detailsGrid, 1);

			var dateGrid = new Grid
			{
				ColumnDefinitions = { new ColumnDefinition(new GridLength(16)), new ColumnDefinition(GridLength.Star) },
			};
			dateGrid.SetBinding(VisualElement.IsVisibleProperty, nameof(PELTAVIASocialFeedDataItemViewModel.MediaDate), converter: isNotNullOrEmptyConverter);
			dateGrid.Children.Add(new Image
			{
				WidthRequest = 12,
				HeightRequest = 12,
				Source = ImageSource.FromFile("clock_b_64.png"),
			});
			var dateLabel = new Label
			{
				FontSize = 10,
				FontAttributes = FontAttributes.Bold,
				TextColor = Colors.Black,
				VerticalOptions = LayoutOptions.Center,
			};
			Grid.SetColumn(dateLabel, 1);
			dateLabel.SetBinding(Label.TextProperty, nameof(PELTAVIASocialFeedDataItemViewModel.MediaDate));
			dateGrid.Children.Add(dateLabel);
			detailsGrid.Children.Add(dateGrid);

			var placeGrid = new Grid
			{
				ColumnDefinitions = { new ColumnDefinition(new GridLength(16)), new ColumnDefinition(GridLength.Star) },
			};
			Grid.SetColumn(placeGrid, 1);
			placeGrid.SetBinding(VisualElement.IsVisibleProperty, nameof(PELTAVIASocialFeedDataItemViewModel.MediaPlace), converter: isNotNullOrEmptyConverter);
			placeGrid.Children.Add(new Image
			{
				WidthRequest = 12,
				HeightRequest = 12,
				Source = ImageSource.FromFile("location_b_64.png"),
			});
			var placeLabel = new Label
			{
				LineBreakMode = LineBreakMode.TailTruncation,
				MaxLines = 1,
				FontSize = 10,
				FontAttributes = FontAttributes.Bold,
				TextColor = Colors.Black,
				VerticalOptions = LayoutOptions.Center,
			};
			Grid.SetColumn(placeLabel, 1);
			placeLabel.SetBinding(Label.TextProperty, nameof(PELTAVIASocialFeedDataItemViewModel.MediaPlace));
			placeGrid.Children.Add(placeLabel);
			detailsGrid.Children.Add(placeGrid);

			var titleGrid = new Grid
			{
				ColumnDefinitions = { new ColumnDefinition(new GridLength(16)), new ColumnDefinition(GridLength.Star) },
			};
			Grid.SetColumn(titleGrid, 2);
			titleGrid.SetBinding(VisualElement.IsVisibleProperty, nameof(PELTAVIASocialFeedDataItemViewModel.TitleText), converter: isNotNullOrEmptyConverter);
			titleGrid.Children.Add(new Image
			{
				WidthRequest = 12,
				HeightRequest = 12,
				Source = ImageSource.FromFile("edit_48.png"),
			});
			var titleLabel = new Label
			{
				LineBreakMode = LineBreakMode.TailTruncation,
				MaxLines = 1,
				FontSize = 11,
				FontAttributes = FontAttributes.Bold,
				TextColor = Colors.Black,
				VerticalOptions = LayoutOptions.Center,
			};
			Grid.SetColumn(titleLabel, 1);
			titleLabel.SetBinding(Label.TextProperty, nameof(PELTAVIASocialFeedDataItemViewModel.TitleText));
			titleGrid.Children.Add(titleLabel);
			detailsGrid.Children.Add(titleGrid);

			contentGrid.Children.Add(detailsGrid);
			border.Content = contentGrid;
			containerItemGrid.Children.Add(border);
			return containerItemGrid;

			object FindResource(string key)
			{
				if (root is ResourceDictionary resources && resources.TryGetValue(key, out var value))
				{
					return value;
				}
				if (Application.Current?.Resources is { } appResources && appResources.TryGetValue(key, out value))
				{
					return value;
				}
				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}
		}
	}
}

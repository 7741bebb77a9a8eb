/*
 * Builds, in code, the visual tree for one image tile in the image collection editor. The tile is
 * a grid that carries touch handling and holds a black bordered frame with the image, a corner
 * index badge and a translucent caption strip, plus a selection check mark drawn over the frame.
 * Every dynamic value is bound by property name to the tile's binding context, such as ViewWidth,
 * CurrentImageSource, IndexText, TitleText, DescriptionText, IsSelected and the command
 * properties, so the template keeps no state of its own. Visibility of the badge, caption and
 * description goes through a converter that GetConverter looks up by key in the application
 * resources.
 */
using RensaTix.Helpers;
using Microsoft.Maui.Controls.Xaml;
using RensaTix.Services;
using RensaTix.ViewModel;
using RensaTix.Controls;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls.Shapes;

namespace RensaTix.Views.Common;

public partial class ImageCollectionEditor : ContentView
{
    private sealed class ImageItemTemplate
    {
        /// <summary>
        /// Each call builds a new, independent set of controls and returns the root grid; nothing
        /// is cached or shared between calls.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var containerGrid = new Grid { StyleId = "containerGrid" };
            containerGrid.SetBinding(VisualElement.WidthRequestProperty, "ViewWidth");
            containerGrid.SetBinding(VisualElement.HeightRequestProperty, "ViewHeight");

            var aspectRatioBehavior = new AspectRatioBehavior();
            aspectRatioBehavior.SetValue(AspectRatioBehavior.RatioProperty, 1d);
            containerGrid.Behaviors.Add(aspectRatioBehavior);

            var touchBehavior = new TouchBehavior();
            // Behaviors do not inherit a binding context in MAUI, so this binding forwards the
            // grid's context; without it the Command and parameter bindings below would have no
            // source.
            touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
            touchBehavior.SetBinding(TouchBehavior.CommandProperty, "Command");
            touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, "CommandParam");
            touchBehavior.SetValue(TouchBehavior.DefaultAnimationDurationProperty, 250);
            touchBehavior.SetValue(TouchBehavior.DefaultAnimationEasingProperty, Easing.CubicInOut);
            // Tap and long press run the same Command and are told apart only by their parameters,
            // CommandParam and LongPressCommandParam.
            touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, "Command");
            touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, "LongPressCommandParam");
            // A press held for 1000 ms counts as a long press; the press animation lasts 250 ms.
            touchBehavior.SetValue(TouchBehavior.LongPressDurationProperty, 1000);
            // Opacity 1 leaves the tile unfaded while pressed, and scale 0.98 shrinks it slightly,
            // so a 100-unit tile draws at 98 units.
            touchBehavior.SetValue(TouchBehavior.PressedOpacityProperty, 1d);
            touchBehavior.SetValue(TouchBehavior.PressedScaleProperty, 0.98);
            touchBehavior.SetValue(TouchBehavior.ShouldMakeChildrenInputTransparentProperty, false);
            containerGrid.Behaviors.Add(touchBehavior);

            var frameBorder = new Border
            {
                Margin = new Thickness(1),
                BackgroundColor = Colors.Black,
                Stroke = Brush.LightGray,
                StrokeThickness = 1,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) }
            };

            // Row 0 (star) holds the image and takes all remaining height; row 1 (auto) holds the
            // caption and sizes to its content.
            var contentGrid = new Grid
            {
                Margin = new Thickness(0),
                BackgroundColor = Colors.Black,
                HorizontalOptions = LayoutOptions.Fill,
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto)),
                VerticalOptions = LayoutOptions.Fill
            };

            var imageContainer = new Grid
            {
                StyleId = "imageContainer",
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            var image = new Image
            {
                Margin = new Thickness(0),
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                IsOpaque = true
            };
            image.SetBinding(Image.SourceProperty, "CurrentImageSource");
            imageContainer.Children.Add(image);

            // The badge sits in the top-right corner of the image area, 48 units wide and inset 16
            // units from the edges.
            var indexBorder = new Border
            {
                Margin = new Thickness(16),
                Padding = new Thickness(8, 4, 8, 4),
                BackgroundColor = Colors.Black,
                Stroke = Brush.LightGray,
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 48,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
            };
            // The converter is resolved once, when the tree is built; if the key is missing,
            // GetConverter returns null and the binding gets no converter.
            indexBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("IndexText", converter: GetConverter("IsNotNullOrEmptyConverter")));

            var indexLabel = new Label
            {
                FontSize = 11,
                TextColor = Colors.White,
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            indexLabel.SetBinding(Label.TextProperty, "IndexText");
            indexBorder.Content = indexLabel;
            imageContainer.Children.Add(indexBorder);
            contentGrid.Children.Add(imageContainer);

            var captionGrid = new Grid
            {
                Margin = new Thickness(8),
                VerticalOptions = LayoutOptions.Fill
            };
            // In the auto-sized row 1, the caption's height follows its content.
            Grid.SetRow(captionGrid, 1);
            captionGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("TitleText", converter: GetConverter("IsNotNullOrEmptyConverter")));

            // The 0.6 opacity sits on a sibling background grid rather than on captionGrid,
            // because a parent's opacity also fades its children and would dim the white text.
            var captionBackground = new Grid
            {
                BackgroundColor = Colors.Black,
                Opacity = 0.6
            };
            captionGrid.Children.Add(captionBackground);

            var captionTextGrid = new Grid
            {
                Margin = new Thickness(16, 8, 16, 8),
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)),
                RowSpacing = 4
            };

            // Title and description are each limited to one line.
            var titleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.CharacterWrap,
                MaxLines = 1,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(titleLabel, 0);
            // The text is bound on a Span inside FormattedText, so the bold 16-point white styling
            // stays on the span itself.
            var titleSpan = new Span
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                TextColor = Colors.White
            };
            titleSpan.SetBinding(Span.TextProperty, "TitleText");
            var titleText = new FormattedString();
            titleText.Spans.Add(titleSpan);
            titleLabel.FormattedText = titleText;
            captionTextGrid.Children.Add(titleLabel);

            var descriptionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.CharacterWrap,
                MaxLines = 1,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(descriptionLabel, 1);
            // The description row has its own visibility, so a tile with a title but no
            // description shows only the title line.
            descriptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("DescriptionText", converter: GetConverter("IsNotNullOrEmptyConverter")));
            var descriptionSpan = new Span
            {
                FontAttributes = FontAttributes.None,
                FontSize = 11,
                TextColor = Colors.WhiteSmoke
            };
            descriptionSpan.SetBinding(Span.TextProperty, "DescriptionText");
            var descriptionText = new FormattedString();
            descriptionText.Spans.Add(descriptionSpan);
            descriptionLabel.FormattedText = descriptionText;
            captionTextGrid.Children.Add(descriptionLabel);

            captionGrid.Children.Add(captionTextGrid);
            contentGrid.Children.Add(captionGrid);
            frameBorder.Content = contentGrid;
            containerGrid.Children.Add(frameBorder);

            // Added to containerGrid after frameBorder, the check mark draws above the frame at
            // its top-left corner, opposite the index badge.
            var selectedBorder = new Border
            {
                BackgroundColor = Colors.Blue,
                HorizontalOptions = LayoutOptions.Start,
                Stroke = Brush.LightGray,
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 28,
                HeightRequest = 28,
                Margin = new Thickness(16),
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
            };
            // IsSelected is bound directly, with no converter, so it must be a boolean on the
            // context.
            selectedBorder.SetBinding(VisualElement.IsVisibleProperty, "IsSelected");
            selectedBorder.Content = new Image
            {
                Source = ImageSource.FromFile("check_w_100.png"),
                WidthRequest = 16
            };
            containerGrid.Children.Add(selectedBorder);

            return containerGrid;
        }

        /// <summary>
        /// Returns null when no Application exists, when the key is absent, or when the resource
        /// under that key is not an IValueConverter.
        /// </summary>
        private static IValueConverter GetConverter(string key)
        {
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
                return value as IValueConverter;
            return null;
        }
    }
}

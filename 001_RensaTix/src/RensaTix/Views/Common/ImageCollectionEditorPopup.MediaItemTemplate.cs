/*
 * Builds the per-item view for the popup's media carousel in code: a card with an image, an index
 * badge, a translucent title and description caption, and a selection check mark.
 * CreateMediaItemTemplate wraps CreateMediaItemView in a DataTemplate. Every binding resolves
 * against the item's binding context, reading CurrentImageSource, IndexText, TitleText,
 * DescriptionText, IsSelected, Command, CommandParam and LongPressCommandParam. The optional parts
 * show or hide through a converter that FindConverter looks up in the popup's resources and then
 * in the application's.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Maui.Behaviors;
using RensaTix.Controls;
using Microsoft.Maui.Controls.Shapes;

namespace RensaTix.Views.Common;

/// <summary>
/// Popup for viewing a collection of images (MediaCarousel) with output display
/// </summary>
public partial class ImageCollectionEditorPopup : Popup<bool>
{
    /// <summary>
    /// Item template for one media entry: image, index badge, title/description overlay and selection mark.
    /// </summary>
    private DataTemplate CreateMediaItemTemplate()
    {
        // The factory lambda builds a new view tree each time the template is used, so no control
        // or behavior instance is shared between items.
        return new DataTemplate(() => CreateMediaItemView());
    }

    /// <summary>
    /// Returns null when the key is in neither resource dictionary or its value is not an
    /// IValueConverter. Bindings given a null converter apply no conversion.
    /// </summary>
    private IValueConverter? FindConverter(string key)
    {
        // The second lookup writes to the same value variable, so whichever dictionary holds the
        // key supplies the result. The ?? false covers a missing Application.Current.
        if (Resources.TryGetValue(key, out var value)
            || (Application.Current?.Resources.TryGetValue(key, out value) ?? false))
            return value as IValueConverter;
        return null;
    }

    private View CreateMediaItemView()
    {
        var containerGrid = new Grid();

        var aspectRatioBehavior = new AspectRatioBehavior();
        aspectRatioBehavior.SetValue(AspectRatioBehavior.RatioProperty, 1d);
        containerGrid.Behaviors.Add(aspectRatioBehavior);

        var touchBehavior = new TouchBehavior
        {
            DefaultAnimationDuration = 250,
            DefaultAnimationEasing = Easing.CubicInOut,
            LongPressDuration = 1000,
            PressedOpacity = 1,
            PressedScale = 0.98,
            ShouldMakeChildrenInputTransparent = false
        };
        // A MAUI behavior does not inherit the binding context of the element it is attached to.
        // Its context is therefore bound to the grid's BindingContext, and without this the
        // command bindings below would have no source.
        touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
        touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("Command"));
        touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("CommandParam"));
        // Tap and long press run the same Command and differ only in their parameter. A tap passes
        // CommandParam, and a press held for 1000 ms passes LongPressCommandParam.
        touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("Command"));
        touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressCommandParam"));
        containerGrid.Behaviors.Add(touchBehavior);

        // Fetched once per item view and reused by the three visibility bindings below.
        var isNotNullOrEmptyConverter = FindConverter("IsNotNullOrEmptyConverter");

        var cardBorder = new Border
        {
            Margin = new Thickness(4),
            BackgroundColor = Colors.White,
            Stroke = Brush.LightGray,
            StrokeThickness = 0,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) }
        };

        var cardGrid = new Grid
        {
            Margin = new Thickness(0),
            BackgroundColor = Colors.Black,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)
            }
        };

        var imageContainer = new Grid
        {
            Margin = new Thickness(0),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };

        var image = new Image
        {
            Margin = new Thickness(0),
            Aspect = Aspect.AspectFit,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            IsOpaque = true
        };
        // AspectFit over the black card background leaves black bars when an image's shape differs
        // from the card's.
        image.SetBinding(Image.SourceProperty, new Binding("CurrentImageSource"));
        imageContainer.Children.Add(image);

        var indexBorder = new Border
        {
            Margin = new Thickness(4),
            Padding = new Thickness(8, 4, 8, 4),
            BackgroundColor = Colors.Black,
            Stroke = Brush.LightGray,
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.End,
            WidthRequest = 48,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
        };
        indexBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("IndexText", converter: isNotNullOrEmptyConverter));

        var indexLabel = new Label
        {
            FontSize = 14,
            TextColor = Colors.White,
            HorizontalOptions = LayoutOptions.Center,
            FontAttributes = FontAttributes.Bold
        };
        indexLabel.SetBinding(Label.TextProperty, new Binding("IndexText"));
        indexBorder.Content = indexLabel;
        // The badge shares the image's grid cell and is added after it, so it draws over the image
        // in the top-right corner.
        imageContainer.Children.Add(indexBorder);

        cardGrid.Children.Add(imageContainer);

        var captionGrid = new Grid
        {
            Margin = new Thickness(8),
            VerticalOptions = LayoutOptions.Fill
        };
        // Row 1 is Auto-sized and row 0 is Star, so the caption takes only its own height and the
        // image gets the rest. When the caption is hidden, the image fills the whole card.
        Grid.SetRow(captionGrid, 1);
        captionGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("TitleText", converter: isNotNullOrEmptyConverter));

        // This translucent black layer is the first child, so the text grid added later draws over
        // it and stays readable on any image.
        captionGrid.Children.Add(new Grid
        {
            BackgroundColor = Colors.Black,
            Opacity = 0.6
        });

        var textGrid = new Grid
        {
            Margin = new Thickness(16, 8, 16, 8),
            RowSpacing = 4,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            }
        };

        var titleLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = TextAlignment.Start,
            LineBreakMode = LineBreakMode.CharacterWrap,
            MaxLines = 1,
            VerticalOptions = LayoutOptions.Start
        };
        // With MaxLines set to 1, the title and the description below are each held to a single
        // line.
        Grid.SetRow(titleLabel, 0);
        var titleSpan = new Span
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 16,
            TextColor = Colors.White
        };
        // The text is bound on the Span rather than on the Label, so the bold, 16-point white
        // style stays with the bound text.
        titleSpan.SetBinding(Span.TextProperty, new Binding("TitleText"));
        var titleText = new FormattedString();
        titleText.Spans.Add(titleSpan);
        titleLabel.FormattedText = titleText;
        textGrid.Children.Add(titleLabel);

        var descriptionLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = TextAlignment.Start,
            LineBreakMode = LineBreakMode.CharacterWrap,
            MaxLines = 1,
            VerticalOptions = LayoutOptions.Start
        };
        Grid.SetRow(descriptionLabel, 1);
        // The description row hides on its own. A title without a description therefore shows a
        // one-line caption, because the row is Auto-sized.
        descriptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("DescriptionText", converter: isNotNullOrEmptyConverter));
        var descriptionSpan = new Span
        {
            FontAttributes = FontAttributes.None,
            FontSize = 11,
            TextColor = Colors.WhiteSmoke
        };
        descriptionSpan.SetBinding(Span.TextProperty, new Binding("DescriptionText"));
        var descriptionText = new FormattedString();
        descriptionText.Spans.Add(descriptionSpan);
        descriptionLabel.FormattedText = descriptionText;
        textGrid.Children.Add(descriptionLabel);

        captionGrid.Children.Add(textGrid);
        cardGrid.Children.Add(captionGrid);

        cardBorder.Content = cardGrid;
        containerGrid.Children.Add(cardBorder);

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
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
            Content = new Image
            {
                Source = ImageSource.FromFile("check_w_100.png"),
                WidthRequest = 16
            }
        };
        // Added last to the outer grid, so it overlays the card's top-left corner, and it is
        // visible only while IsSelected is true.
        selectedBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));
        containerGrid.Children.Add(selectedBorder);

        // The returned outer grid carries both behaviors, so touches anywhere on the card,
        // including the overlays, reach the commands.
        return containerGrid;
    }
}

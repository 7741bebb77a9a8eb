/*
 * Builds, in code, the card view that serves as the item template for a social feed list inside a
 * popup. CreateSocialFeedItemTemplate gives the view factory to a DataTemplate, and
 * CreateSocialFeedItemView stacks an overlaid image area above a fixed 84-unit details strip
 * inside a rounded, bordered card. Sizes, images and texts bind to paths on each item's binding
 * context. The whole card and the close button get touch behaviors from CreateTouchBehavior, which
 * binds the same Command with different parameter paths. FindConverter looks up value converters
 * by key, first in the popup's resources and then in the application's.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Shapes;

namespace RensaTix.Views.SelviMex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelviMexObjetSocialContentEditorPopup : Popup<bool>
{
    /// <summary>
    /// The template holds the factory method rather than a built view, so each realized item gets
    /// its own view tree.
    /// </summary>
    private DataTemplate CreateSocialFeedItemTemplate() => new DataTemplate(CreateSocialFeedItemView);

    private View CreateSocialFeedItemView()
    {
        var containerGrid = new Grid { StyleId = "containerGrid" };
        // The size request comes from the item's ViewHeight and ViewWidth, so every card in the
        // list can have its own dimensions.
        containerGrid.SetBinding(VisualElement.HeightRequestProperty, "ViewHeight");
        containerGrid.SetBinding(VisualElement.WidthRequestProperty, "ViewWidth");
        // A tap anywhere on the card runs the item's Command with CommandParam as the parameter.
        containerGrid.Behaviors.Add(CreateTouchBehavior(containerGrid, "CommandParam"));

        var cardBorder = new Border
        {
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = Brush.DarkGray,
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) }
        };

        // The image row takes whatever height is left after the fixed 84-unit details row. For
        // example, a ViewHeight of 300 leaves about 216, less the border's stroke.
        var contentGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(84)))
        };

        // This grid has no row or column definitions, so every child shares one cell. Add order
        // sets the stacking: cover image at the bottom, then the icon, then the close and edit
        // buttons on top.
        var imageGrid = new Grid();

        var coverImage = new Image
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Aspect = Aspect.AspectFill,
            IsOpaque = true
        };
        coverImage.SetBinding(Image.SourceProperty, "Coverimage");
        imageGrid.Add(coverImage);

        var iconGrid = new Grid
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            Opacity = 0.7
        };
        // The icon overlay is shown only when the keyed converter reports that IconImage has a
        // value. The converter is resolved once, when the view is built.
        iconGrid.SetBinding(VisualElement.IsVisibleProperty,
            new Binding("IconImage", converter: FindConverter("IsObjectNotNullOrEmptyConverter")));

        var iconBorder = new Border
        {
            BackgroundColor = Colors.White,
            Stroke = Brush.White,
            StrokeThickness = 1,
            WidthRequest = 48,
            HeightRequest = 48,
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.End,
            Margin = new Thickness(4),
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(42) }
        };
        var iconImage = new Image
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Aspect = Aspect.AspectFit,
            Margin = new Thickness(8)
        };
        iconImage.SetBinding(Image.SourceProperty, "IconImage");
        iconBorder.Content = iconImage;
        iconGrid.Add(iconBorder);
        imageGrid.Add(iconGrid);

        var closeBorder = new Border
        {
            BackgroundColor = Colors.Black,
            Stroke = Brush.White,
            StrokeThickness = 1,
            WidthRequest = 38,
            HeightRequest = 38,
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.End,
            Margin = new Thickness(4),
            Opacity = 0.6,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(42) }
        };
        // The behavior is given containerGrid, not closeBorder, so it reads the same item context.
        // It fires the same Command with MenuCommandParam instead of CommandParam.
        closeBorder.Behaviors.Add(CreateTouchBehavior(containerGrid, "MenuCommandParam"));
        closeBorder.Content = new Image
        {
            HorizontalOptions = LayoutOptions.Fill,
            Source = ImageSource.FromFile("exit_w_100.png"),
            VerticalOptions = LayoutOptions.Fill,
            Aspect = Aspect.AspectFit,
            Margin = new Thickness(8),
            IsOpaque = true
        };
        imageGrid.Add(closeBorder);

        // Unlike the close button, this button sits bottom-left and gets no touch behavior in this
        // method.
        var editBorder = new Border
        {
            BackgroundColor = Colors.Black,
            Stroke = Brush.White,
            StrokeThickness = 1,
            WidthRequest = 38,
            HeightRequest = 38,
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Start,
            Margin = new Thickness(4),
            Opacity = 0.6,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(42) }
        };
        editBorder.Content = new Image
        {
            HorizontalOptions = LayoutOptions.Fill,
            Source = ImageSource.FromFile("edit_w64.png"),
            VerticalOptions = LayoutOptions.Fill,
            Aspect = Aspect.AspectFit,
            Margin = new Thickness(8),
            IsOpaque = true
        };
        imageGrid.Add(editBorder);
        contentGrid.Add(imageGrid);

        var detailsGrid = new Grid
        {
            Margin = new Thickness(8),
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
            VerticalOptions = LayoutOptions.Fill,
            BackgroundColor = Colors.White,
            RowSpacing = 4
        };
        // This places the details in the fixed 84-unit second row, where three auto-height rows
        // with 4 units of spacing sit inside an 8-unit margin.
        Grid.SetRow(detailsGrid, 1);

        var titleLabel = new Label
        {
            FontSize = 14,
            VerticalOptions = LayoutOptions.Start,
            TextColor = Colors.Black
        };
        titleLabel.SetBinding(Label.TextProperty, "TitleText");
        detailsGrid.Add(titleLabel);

        // The description is capped at two lines and cut at the end, which keeps it within the
        // fixed-height strip.
        var descriptionLabel = new Label
        {
            FontSize = 11,
            VerticalOptions = LayoutOptions.Start,
            TextColor = Colors.Black,
            MaxLines = 2,
            LineBreakMode = LineBreakMode.TailTruncation,
            FontFamily = "PretendardThin"
        };
        Grid.SetRow(descriptionLabel, 1);
        descriptionLabel.SetBinding(Label.TextProperty, "DescriptionText");
        detailsGrid.Add(descriptionLabel);

        var urlLabel = new Label
        {
            FontSize = 14,
            VerticalOptions = LayoutOptions.Start,
            TextColor = Colors.Blue
        };
        Grid.SetRow(urlLabel, 2);
        urlLabel.SetBinding(Label.TextProperty, "UrlText");
        detailsGrid.Add(urlLabel);

        contentGrid.Add(detailsGrid);
        cardBorder.Content = contentGrid;
        containerGrid.Add(cardBorder);
        return containerGrid;
    }

    /// <summary>
    /// Each behavior has no press animation time, shrinks to 98% on press without fading, and
    /// counts a long press after 1000 ms. Children are not made input-transparent, so the close
    /// button nested inside the card can still take its own touches.
    /// </summary>
    private static TouchBehavior CreateTouchBehavior(Grid containerGrid, string commandParameterPath)
    {
        var touchBehavior = new TouchBehavior
        {
            DefaultAnimationDuration = 0,
            DefaultAnimationEasing = Easing.CubicInOut,
            LongPressDuration = 1000,
            PressedOpacity = 1,
            PressedScale = 0.98,
            ShouldMakeChildrenInputTransparent = false
        };
        // Behaviors do not inherit their host's BindingContext, so it is bound explicitly to
        // containerGrid's. The Command and parameter paths below then resolve against the feed
        // item.
        touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
        touchBehavior.SetBinding(TouchBehavior.CommandProperty, "Command");
        touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, commandParameterPath);
        return touchBehavior;
    }

    private IValueConverter? FindConverter(string key)
    {
        // The popup's resources are checked first, so a local key overrides an application-wide
        // one with the same name.
        if (Resources.TryGetValue(key, out var value)
            || (Application.Current?.Resources.TryGetValue(key, out value) ?? false))
        {
            // A value found under the key that is not an IValueConverter gives null, just like a
            // missing key.
            return value as IValueConverter;
        }

        return null;
    }
}

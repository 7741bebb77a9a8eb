/*
 * Builds the data template for menu items: each item is a rounded light-gray pill holding an icon
 * and an optional caption, wrapped in an outer grid. Every view binds against the item object
 * through the paths ItemIcon, ItemText, Command and CommandParam.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls.Shapes;


namespace RensaTix;

public partial class RensaTixObjetMainPage : ContentPage, IQueryAttributable
{
    DataTemplate CreateMenuItemTemplate() => new DataTemplate(() =>
    {
        var containerGrid = new Grid { StyleId = "rensaTixItemMemnucontainerGrid" };

        var border = new Border
        {
            Padding = new Thickness(0),
            BackgroundColor = Color.FromRgb(245, 245, 245),
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = new SolidColorBrush(Color.FromRgb(245, 245, 245)),
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Fill,
            Margin = new Thickness(1),
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
        };

        // Pressing shrinks the item to 70% of its size over 250 ms. Children are made
        // input-transparent so the icon and label don't take touches meant for the pill.
        var touchBehavior = new TouchBehavior
        {
            DefaultAnimationDuration = 250,
            DefaultAnimationEasing = Easing.CubicInOut,
            PressedScale = 0.7,
            ShouldMakeChildrenInputTransparent = true
        };
        // Behaviors don't inherit the binding context of the element they are attached to, so the
        // context is bound to the container grid's; without this the Command bindings would not
        // resolve.
        touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
        touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("Command"));
        touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("CommandParam"));
        border.Behaviors.Add(touchBehavior);

        // Both columns are Auto-sized, so the pill's width follows the icon (column 0) and the
        // caption (column 1).
        var itemGrid = new Grid
        {
            Margin = new Thickness(8, 0, 8, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto)
            }
        };

        var icon = new Image
        {
            HeightRequest = 16,
            WidthRequest = 16
        };
        icon.SetBinding(Image.SourceProperty, new Binding("ItemIcon"));
        itemGrid.Children.Add(icon);

        // The converter is looked up in the page's resources first, then in the application's. If
        // neither has it, the visibility binding runs with no converter.
        object? converter = null;
        if (!Resources.TryGetValue("IsNotNullOrEmptyConverter", out converter))
            Application.Current?.Resources.TryGetValue("IsNotNullOrEmptyConverter", out converter);

        var caption = new Label
        {
            Margin = new Thickness(4, 0, 8, 0),
            FontSize = 11,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(caption, 1);
        // Hides the caption when ItemText is empty, so icon-only items drop the caption's margin.
        caption.SetBinding(VisualElement.IsVisibleProperty, new Binding("ItemText", converter: converter as IValueConverter));
        caption.SetBinding(Label.TextProperty, new Binding("ItemText"));
        itemGrid.Children.Add(caption);

        border.Content = itemGrid;
        containerGrid.Children.Add(border);
        return containerGrid;
    });
}

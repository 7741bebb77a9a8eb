/*
 * Builds the item template for the end-of-book bar: a themed container grid whose behaviors send
 * the Loaded event, taps and long presses to commands on the item's binding context, wrapping a
 * black 44-high bar with a back button, a wrapping bold title and a scroll-up button. Each read of
 * the property creates a new DataTemplate, and its factory builds a fresh view tree for every item
 * it renders. All bindings resolve against the item bound to the container grid.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Buttons;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    // End of book bar: back button, title and scroll up button
    public DataTemplate SelviMexEndOfBookTemplate => new(() =>
    {
        // The casts take values from application resources by key, so a missing key or a value of
        // another type throws while the item is being built.
        var containerGrid = new Grid
        {
            Margin = (Thickness)Application.Current!.Resources["BookItemMargin"],
            Padding = (Thickness)Application.Current.Resources["BasePading"],
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start
        };
        // The background follows the app theme: white in light mode, black in dark mode.
        containerGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty,
            (Color)Application.Current.Resources["White"],
            (Color)Application.Current.Resources["Black"]);

        // Loaded event
        var loadedBehavior = new EventToCommandBehavior
        {
            EventName = "Loaded"
        };
        // Behaviors do not inherit the BindingContext of the element they are attached to. Binding
        // it to the grid's context lets the relative "LoadedCommand" path below resolve against
        // the item. Without it, the command would stay unbound.
        loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
        loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand"));
        containerGrid.Behaviors.Add(loadedBehavior);

        // Tap and long press
        var touchBehavior = new TouchBehavior
        {
            DefaultAnimationDuration = 0,
            DefaultAnimationEasing = Easing.CubicInOut,
            LongPressDuration = 1000,
            PressedOpacity = 1,
            PressedScale = 1,
            ShouldMakeChildrenInputTransparent = false
        };
        // This uses the same context forwarding as the loaded behavior. The zero animation
        // duration and the pressed opacity and scale of 1 leave the row with no visual press
        // feedback.
        touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
        // A tap and a long press both run MDXItemCommand. Only the parameter differs
        // (MDXContentParam or LongPressedMenuCommandParamData), so the command has to tell the two
        // gestures apart by what it receives. A long press fires after 1000 ms.
        touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("MDXItemCommand"));
        touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("MDXContentParam"));
        touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("MDXItemCommand"));
        touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressedMenuCommandParamData"));
        containerGrid.Behaviors.Add(touchBehavior);

        // The 44-high black bar holds the 42-high buttons, and its corner radius of zero gives it
        // square edges.
        var border = new Border
        {
            Margin = new Thickness(0, 0, 0, 0),
            Padding = new Thickness(0),
            BackgroundColor = Colors.Black,
            HeightRequest = 44,
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = Brush.WhiteSmoke,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle
            {
                CornerRadius = new CornerRadius(0, 0, 0, 0)
            }
        };

        // The columns are auto, star and auto, so the title takes whatever width the two buttons
        // leave. For example, with a 400-wide bar, the back button uses 42, the up button uses 42
        // plus its 12 right margin (54), and the two 6-wide gaps use 12, which leaves 292 for the
        // title.
        var barGrid = new Grid
        {
            ColumnSpacing = 6
        };
        barGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        barGrid.ColumnDefinitions.Add(new ColumnDefinition());
        barGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        // Back button
        var backButton = new SfButton
        {
            Margin = new Thickness(0, 0, 0, 0),
            BackgroundColor = Colors.White,
            CornerRadius = new CornerRadius(20),
            EnableRippleEffect = true,
            HeightRequest = 42,
            HorizontalOptions = LayoutOptions.Fill,
            ImageAlignment = Syncfusion.Maui.Core.Alignment.Right,
            ImageSize = 26,
            ImageSource = ImageSource.FromFile("back_w_64.png"),
            ShowIcon = true,
            Stroke = Brush.Black,
            StrokeThickness = 0,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 42
        };
        // The button's command and parameter are read from the item through the template's
        // inherited binding context.
        backButton.SetBinding(SfButton.CommandProperty, new Binding("MenuCommand"));
        backButton.SetBinding(SfButton.CommandParameterProperty, new Binding("EnfOfDocCommandParamData"));
        barGrid.Add(backButton, 0, 0);

        // Title
        var titleSpan = new Span
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = (double)Application.Current.Resources["SelviMexEndofBookFontSize"],
            TextColor = Colors.White
        };
        // The span gets its binding context from the label through the formatted string, so "Text"
        // resolves against the item.
        titleSpan.SetBinding(Span.TextProperty, new Binding("Text"));

        // CharacterWrap lets a long title break at any character inside its star-width column
        // rather than being cut off.
        var titleLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = TextAlignment.Start,
            LineBreakMode = LineBreakMode.CharacterWrap,
            VerticalOptions = LayoutOptions.Center,
            FormattedText = new FormattedString
            {
                Spans = { titleSpan }
            }
        };

        var titleGrid = new Grid();
        titleGrid.Add(titleLabel);
        barGrid.Add(titleGrid, 1, 0);

        // Scroll up button
        var upButtonGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };

        // The 12 right margin keeps this button away from the bar's right edge.
        var upButton = new SfButton
        {
            Margin = new Thickness(0, 0, 12, 0),
            BackgroundColor = Colors.White,
            CornerRadius = new CornerRadius(20),
            EnableRippleEffect = true,
            HeightRequest = 42,
            HorizontalOptions = LayoutOptions.Fill,
            ImageAlignment = Syncfusion.Maui.Core.Alignment.Right,
            ImageSize = 26,
            ImageSource = ImageSource.FromFile("arrowup_w_64.png"),
            ShowIcon = true,
            Stroke = Brush.Black,
            StrokeThickness = 0,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 42
        };
        // This button binds the same command and parameter as the back button.
        upButton.SetBinding(SfButton.CommandProperty, new Binding("MenuCommand"));
        upButton.SetBinding(SfButton.CommandParameterProperty, new Binding("EnfOfDocCommandParamData"));
        upButtonGrid.Add(upButton);
        barGrid.Add(upButtonGrid, 2, 0);

        border.Content = barGrid;

        // The border sits inside a vertical stack, and that stack is the container grid's only
        // child.
        var stackLayout = new VerticalStackLayout();
        stackLayout.Add(border);

        containerGrid.Add(stackLayout);

        return containerGrid;
    });
}

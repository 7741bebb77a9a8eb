/*
 * Builds the visual tree for one image tile in a data template, with every value bound to the
 * tile's own binding context. A fixed-width outer grid carries a touch behavior that turns taps
 * and long presses into commands. Inside it, an orange selection frame sits beneath a black
 * content area that shows the cover image. The root grid is returned as an object so it can serve
 * as a template factory result.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Camera;
using FFImageLoading.Maui;
using FFImageLoading.Transformations;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using System.Runtime.CompilerServices;

namespace RensaTix.Views.PELTAVIATalk
{
    public partial class PELTAVIATalkImageContentManager : ContentPage
    {
        private sealed partial class ImageTileTemplate
        {
            internal object LoadDataTemplate()
            {
                var containerGrid = new Grid
                {
                    StyleId = "containerGrid",
                    WidthRequest = 180.0
                };

                var touchBehavior = new TouchBehavior();
                // Behaviors do not inherit the binding context of the element they are attached
                // to. Without this binding, the command bindings below would have no source.
                touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("Command"));
                touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("CommandParam"));
                touchBehavior.SetValue(TouchBehavior.DefaultAnimationDurationProperty, 250);
                touchBehavior.SetValue(TouchBehavior.DefaultAnimationEasingProperty, Easing.CubicInOut);
                // Tap and long press run the same command and are told apart only by their
                // parameters, CommandParam versus LongPressCommandParam.
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("Command"));
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressCommandParam"));
                // A press held for 1000 ms counts as a long press.
                touchBehavior.SetValue(TouchBehavior.LongPressDurationProperty, 1000);
                touchBehavior.SetValue(TouchBehavior.PressedOpacityProperty, 0.4);
                touchBehavior.SetValue(TouchBehavior.PressedScaleProperty, 0.98);
                touchBehavior.SetValue(TouchBehavior.ShouldMakeChildrenInputTransparentProperty, false);
                containerGrid.Behaviors.Add(touchBehavior);

                var selectionBorder = new Border
                {
                    BackgroundColor = Colors.WhiteSmoke,
                    Stroke = Brush.Orange,
                    StrokeThickness = 4.0,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0.0) }
                };
                // The border is added first, so the content grid draws over its centre. Only the
                // 4-unit stroke shows, framing the tile when IsSelected is true.
                selectionBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));
                containerGrid.Children.Add(selectionBorder);

                // The 4.0 margin matches the border's StrokeThickness of 4.0, so the content stops
                // exactly where the orange stroke begins.
                var contentGrid = new Grid
                {
                    Margin = new Thickness(4.0),
                    BackgroundColor = Colors.Black,
                    HorizontalOptions = LayoutOptions.Fill,
                    RowDefinitions = new RowDefinitionCollection(new RowDefinition[]
                    {
                        new RowDefinition(GridLength.Star),
                        new RowDefinition(GridLength.Auto)
                    }),
                    VerticalOptions = LayoutOptions.Fill
                };

                var imageGrid = new Grid
                {
                    BackgroundColor = Colors.Black,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };

                // AspectFit scales the image to fit entirely inside the tile. Any leftover space
                // shows the black grid background.
                var coverImage = new Image
                {
                    Margin = new Thickness(4.0),
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                coverImage.SetBinding(Image.SourceProperty, new Binding("CoverImage"));

                imageGrid.Children.Add(coverImage);
                // No row is set, so the image grid goes into row 0, the star row.
                contentGrid.Children.Add(imageGrid);
                containerGrid.Children.Add(contentGrid);
                return containerGrid;
            }
        }
    }
}

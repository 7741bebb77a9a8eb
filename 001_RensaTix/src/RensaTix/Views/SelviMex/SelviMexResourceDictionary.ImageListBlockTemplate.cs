/*
 * Builds the visual tree for one image-list block item in code and returns its root border for use
 * as data-template content. Every element binds against the item's binding context. Command
 * bindings are OneTime, while colours, visibility flags, text and height use the default mode and
 * follow later changes. The tree nests a root border, then a container grid carrying load,
 * context-change and touch behaviors, then a content grid hidden in preview mode. Inside that is a
 * page grid where a tap-and-swipe image area, a header and a footer overlap, and a preview band is
 * layered over the content inside the container. Each call creates a new tree and its own name
 * scope.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Buttons;

namespace RensaTix.Views.SelviMex
{
    public partial class SelviMexResourceDictionary : Microsoft.Maui.Controls.ResourceDictionary
    {
        private sealed partial class ImageListBlockTemplate
        {
            /// <summary>
            /// The return type is object so the result can be handed straight to a DataTemplate
            /// factory, as is done below for ImageListItemTemplate. Every resource lookup and cast
            /// runs again on each call, so a missing key or a value of the wrong type fails when an
            /// item is created rather than at startup.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Looks only in the application-level dictionary. The indexer throws
                // KeyNotFoundException for an absent key, and each caller's cast throws if the
                // stored value has another type.
                static object Resource(string key) => Application.Current.Resources[key];

                // A swipe has to travel at least 50 device-independent units before the recognizer
                // fires. The command receives only the string parameter, so that string is the
                // sole way the handler can tell directions apart.
                static SwipeGestureRecognizer SwipeRecognizer(string parameter, SwipeDirection direction)
                {
                    var recognizer = new SwipeGestureRecognizer
                    {
                        CommandParameter = parameter,
                        Direction = direction,
                        Threshold = 50
                    };
                    // OneTime applies the command when a binding context is set but ignores later
                    // property-change notifications for GestureCommand.
                    recognizer.SetBinding(SwipeGestureRecognizer.CommandProperty, new Binding("GestureCommand", BindingMode.OneTime));
                    return recognizer;
                }

                // Root of the item. Its margin is bound OneTime, but the stroke colour and
                // thickness use the default mode. Changing SelectedColor or
                // CurrentBookItemStrokeThickness on the item therefore restyles the border live.
                var bookBorder = new Border
                {
                    Padding = (Thickness)Resource("BasePading"),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                    {
                        CornerRadius = (CornerRadius)Resource("SelviMexCornerRadius")
                    }
                };
                bookBorder.SetBinding(View.MarginProperty, new Binding("CurrentBookItemMargin", BindingMode.OneTime));
                // Uses the White resource in the light theme and the Black resource in the dark
                // theme.
                bookBorder.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)Resource("White"), (Color)Resource("Black"));
                bookBorder.SetBinding(Border.StrokeProperty, new Binding("SelectedColor"));
                bookBorder.SetBinding(Border.StrokeThicknessProperty, new Binding("CurrentBookItemStrokeThickness"));

                // The grid's BindingContext is the reference point for the three behaviors and the
                // two band views, which bind their own BindingContext to it.
                var containerGrid = new Grid
                {
                    Margin = (Thickness)Resource("BookItemMargin"),
                    Padding = (Thickness)Resource("BasePading"),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    StyleId = "containerGrid"
                };
                // Each call gets a new name scope, so every item registers its own
                // "containerGrid". A name lookup from inside one item finds that item's grid, not
                // another item's.
                var nameScope = new Microsoft.Maui.Controls.Internals.NameScope();
                Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(bookBorder, nameScope);
                ((Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("containerGrid", containerGrid);
                // The item's Height property sets this grid's requested height and follows later
                // changes, so each block's height comes from the data.
                containerGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height"));

                // Fires LoadedCommand when the grid is loaded. Binding the behavior's
                // BindingContext to the grid's makes "LoadedCommand" resolve against the same item
                // object as the grid.
                var loadedBehavior = new EventToCommandBehavior { EventName = "Loaded" };
                loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand", BindingMode.OneTime));
                containerGrid.Behaviors.Add(loadedBehavior);

                // Fires BindingContextChangedCommand each time the grid receives a binding
                // context, so the item is notified whenever this view is given data.
                var contextChangedBehavior = new EventToCommandBehavior { EventName = "BindingContextChanged" };
                contextChangedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                contextChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContextChangedCommand", BindingMode.OneTime));
                containerGrid.Behaviors.Add(contextChangedBehavior);

                // With PressedOpacity and PressedScale at 1 and a zero animation duration, a press
                // causes no visual change; the behavior is used here to route taps and long
                // presses. Setting ShouldMakeChildrenInputTransparent to false leaves the gesture
                // grid and the menu button inside able to receive touches.
                var touchBehavior = new TouchBehavior
                {
                    DefaultAnimationDuration = 0,
                    DefaultAnimationEasing = Easing.CubicInOut,
                    LongPressDuration = 1000,
                    PressedOpacity = 1d,
                    PressedScale = 1d,
                    ShouldMakeChildrenInputTransparent = false
                };
                touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                // A tap and a long press held for 1000 ms both go to MDXItemCommand. The handler
                // tells them apart by parameter: MDXContentParam for a tap,
                // LongPressedMenuCommandParamData for a long press.
                touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
                touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("MDXContentParam", BindingMode.OneTime));
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressedMenuCommandParamData", BindingMode.OneTime));
                containerGrid.Behaviors.Add(touchBehavior);

                // The inverted converter shows this grid only while IsPreviewMode is false, so in
                // preview mode only previewBand is left visible in the container. The
                // resource-based minimum height keeps the block from collapsing when its content
                // is small.
                var contentGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    MinimumHeightRequest = (double)Resource("ViewMinimalHeight"),
                    VerticalOptions = LayoutOptions.Fill
                };
                contentGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPreviewMode", converter: (IValueConverter)Resource("InvertedBoolConverter")));

                // The inverted converter hides this grid, and with it the whole page including the
                // header and footer, while IsProgressVisible is true. During that time only the
                // border's themed background shows.
                var loadingGrid = new Grid
                {
                    BackgroundColor = Colors.White,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                loadingGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsProgressVisible", converter: (IValueConverter)Resource("InvertedBoolConverter")));

                // The rows are header (Auto), page area (Star) and footer (Auto). The gesture grid
                // spans all three rows, and the header and footer are added after it, so they are
                // drawn over the images.
                var pageGrid = new Grid
                {
                    BackgroundColor = Colors.Black,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Star),
                        new RowDefinition(GridLength.Auto))
                };

                // The tap recognizer and the four swipe recognizers all send to one
                // GestureCommand. Their parameters are "Tap", "SwipeUp", "SwipeDown", "SwipeLeft"
                // and "SwipeRight".
                var gestureGrid = new Grid();
                Grid.SetRowSpan(gestureGrid, 3);
                var tapRecognizer = new TapGestureRecognizer
                {
                    CommandParameter = "Tap",
                    NumberOfTapsRequired = 1
                };
                tapRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("GestureCommand", BindingMode.OneTime));
                gestureGrid.GestureRecognizers.Add(tapRecognizer);
                gestureGrid.GestureRecognizers.Add(SwipeRecognizer("SwipeUp", SwipeDirection.Up));
                gestureGrid.GestureRecognizers.Add(SwipeRecognizer("SwipeDown", SwipeDirection.Down));
                gestureGrid.GestureRecognizers.Add(SwipeRecognizer("SwipeLeft", SwipeDirection.Left));
                gestureGrid.GestureRecognizers.Add(SwipeRecognizer("SwipeRight", SwipeDirection.Right));

                var imagesGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                // imagesGrid has no row or column definitions, so every generated page view falls
                // into the same single cell. The views are layered in list order, with the last
                // one on top.
                imagesGrid.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("ImageListViewDetails"));
                // Every page in ImageListViewDetails gets a fresh ImageListItemTemplate instance. An empty
                // list leaves the page area black.
                BindableLayout.SetItemTemplate(imagesGrid, new DataTemplate(() => new ImageListItemTemplate().LoadDataTemplate()));
                gestureGrid.Children.Add(imagesGrid);
                pageGrid.Children.Add(gestureGrid);

                // The gradient runs top to bottom. The stop at offset 0 (the top) is the darker
                // one and the stop at offset 1 is almost transparent; offsets, not the order the
                // stops are listed in, decide this. The header is shown only while
                // IsTimeLineDocument is true.
                var headerGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start,
                    Background = new LinearGradientBrush
                    {
                        StartPoint = new Point(0d, 0d),
                        EndPoint = new Point(0d, 1d),
                        GradientStops =
                        {
                            new GradientStop(Color.FromArgb("#02000000"), 1f),
                            new GradientStop(Color.FromArgb("#F0000000"), 0f)
                        }
                    }
                };
                headerGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTimeLineDocument"));

                // Columns are avatar (Auto), name and time (Star, taking the remaining width) and
                // menu button (Auto), so long names wrap instead of pushing the button out.
                var authorGrid = new Grid
                {
                    Margin = new Thickness(4d),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto))
                };
                Grid.SetRow(authorGrid, 1);

                // The border clips the fixed 36 by 36 image to its rounded shape, with 4 units of
                // space on each side.
                var avatarBorder = new Border
                {
                    Margin = new Thickness(4d, 0d, 4d, 0d),
                    BackgroundColor = Colors.WhiteSmoke,
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = Brush.Black,
                    StrokeThickness = 0d,
                    VerticalOptions = LayoutOptions.Fill,
                    StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(32d) }
                };
                var avatarImage = new Image
                {
                    Aspect = Aspect.AspectFill,
                    BackgroundColor = Colors.White,
                    HeightRequest = 36d,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    WidthRequest = 36d
                };
                avatarImage.SetBinding(Image.SourceProperty, new Binding("UserTImage"));
                avatarBorder.Content = avatarImage;
                authorGrid.Children.Add(avatarBorder);

                var authorInfoGrid = new Grid
                {
                    Margin = new Thickness(10d, 0d, 10d, 0d),
                    HorizontalOptions = LayoutOptions.Fill,
                    RowSpacing = 2d,
                    VerticalOptions = LayoutOptions.Center,
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto))
                };
                Grid.SetColumn(authorInfoGrid, 1);

                // Start alignment sizes the label to its text. CharacterWrap lets long names break
                // at any character instead of only at spaces.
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
                authorInfoGrid.Children.Add(userLabel);

                // The smaller, non-bold time stamp goes in the second Auto row below the name, 2
                // units apart because of the parent's RowSpacing.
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
                Grid.SetRow(timeLabel, 1);
                timeLabel.SetBinding(Label.TextProperty, new Binding("TimeStamp"));
                authorInfoGrid.Children.Add(timeLabel);
                authorGrid.Children.Add(authorInfoGrid);

                // Sits in the last column, right-aligned. Unlike the touch commands, MenuCommand
                // and its parameter use the default binding mode, so they follow later changes on
                // the item.
                var menuButton = new SfButton
                {
                    Margin = new Thickness(0d, 0d, 4d, 0d),
                    Background = Brush.Transparent,
                    CornerRadius = new CornerRadius(20d),
                    EnableRippleEffect = true,
                    HeightRequest = 32d,
                    HorizontalOptions = LayoutOptions.End,
                    ImageAlignment = Syncfusion.Maui.Core.Alignment.Default,
                    ImageSize = 28d,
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
                menuButton.SetBinding(SfButton.CommandParameterProperty, new Binding("TimeLineMenuCommandParamData"));
                authorGrid.Children.Add(menuButton);
                headerGrid.Children.Add(authorGrid);
                pageGrid.Children.Add(headerGrid);

                // Rows hold, in order, the caption, the abstract and the short-story band. The
                // gradient is again darker at the top stop, with a less transparent bottom stop
                // than the header's.
                var footerGrid = new Grid
                {
                    Margin = new Thickness(8d, 0d, 0d, 8d),
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto)),
                    Background = new LinearGradientBrush
                    {
                        StartPoint = new Point(0d, 0d),
                        EndPoint = new Point(0d, 1d),
                        GradientStops =
                        {
                            new GradientStop(Color.FromArgb("#10000000"), 1f),
                            new GradientStop(Color.FromArgb("#F0000000"), 0f)
                        }
                    }
                };
                Grid.SetRow(footerGrid, 2);

                var captionSpan = new Span
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 16d,
                    TextColor = Colors.White
                };
                captionSpan.SetBinding(Span.TextProperty, new Binding("CaptionText"));
                // The text goes through a single bound Span inside a FormattedString, so the bold,
                // size and colour settings come from the span rather than the label.
                var captionLabel = new Label
                {
                    Margin = new Thickness(6d, 0d, 6d, 0d),
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    FormattedText = new FormattedString { Spans = { captionSpan } }
                };
                Grid.SetRow(captionLabel, 0);
                // The caption's visibility is the IsNotNullOrEmptyConverter result for
                // CaptionText. When it is hidden, its Auto row takes no height and the rows below
                // move up.
                captionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CaptionText", converter: (IValueConverter)Resource("IsNotNullOrEmptyConverter")));
                footerGrid.Children.Add(captionLabel);

                var abstractSpan = new Span
                {
                    FontSize = 12d,
                    TextColor = Colors.WhiteSmoke
                };
                abstractSpan.SetBinding(Span.TextProperty, new Binding("AbstractText"));
                // The abstract has the same structure as the caption, with a smaller, non-bold
                // span and 4 units of vertical margin. Its visibility is driven by AbstractText
                // through the same converter.
                var abstractLabel = new Label
                {
                    Margin = new Thickness(6d, 4d, 6d, 4d),
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    FormattedText = new FormattedString { Spans = { abstractSpan } }
                };
                Grid.SetRow(abstractLabel, 1);
                abstractLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("AbstractText", converter: (IValueConverter)Resource("IsNotNullOrEmptyConverter")));
                footerGrid.Children.Add(abstractLabel);

                // The band's BindingContext is tied to containerGrid's, the same as the behaviors,
                // so it reads the same item object as the rest of the block.
                var shortStoryBand = new SelviMexShortStoryBottomBandView
                {
                    Margin = new Thickness(0d, 0d, 0d, 8d)
                };
                Grid.SetRow(shortStoryBand, 2);
                shortStoryBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                footerGrid.Children.Add(shortStoryBand);
                pageGrid.Children.Add(footerGrid);

                // Nesting runs from the page grid into loadingGrid, then contentGrid, then
                // containerGrid. This is why each of the two visibility flags can hide the whole
                // page.
                loadingGrid.Children.Add(pageGrid);
                contentGrid.Children.Add(loadingGrid);
                containerGrid.Children.Add(contentGrid);

                // Added after contentGrid into the same single cell of containerGrid, so it is
                // drawn above the content and shares that item's binding context.
                var previewBand = new SelviMexPreviewBandView();
                previewBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                containerGrid.Children.Add(previewBand);

                // The border holds the name scope set up earlier, so it has to be the returned
                // root for the scope to cover the whole item.
                bookBorder.Content = containerGrid;
                return bookBorder;
            }
        }
    }
}

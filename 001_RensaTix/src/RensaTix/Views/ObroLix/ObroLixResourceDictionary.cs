/*
 * Builds in code the visual tree for one card: a cover image with a round menu button and a tap
 * area over it, and a caption band drawn over the bottom of the cover. The caption holds a
 * gradient, a title and description, an avatar, a user name and date, and a status pill.
 * LoadDataTemplate builds a new tree on each call and returns its outer grid. Touch handling comes
 * from CreateTouchBehavior, which sends presses to the item's Command with a chosen parameter
 * path, and FindConverter supplies value converters from application resources. Every binding path
 * is resolved against the binding context of that outer grid.
 */
using RensaTix.Controls;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.ObroLix {
    public partial class ObroLixResourceDictionary : global::Microsoft.Maui.Controls.ResourceDictionary {

        private sealed partial class FriendCardTemplate {

            /// <summary>
            /// Nesting is containerGrid, then cardBorder, then cardGrid. Inside cardGrid,
            /// coverBorder spans both rows and captionArea sits in row 1. Later children of a grid
            /// cell draw above earlier ones, so the caption and the overlay are added after what
            /// they cover.
            /// </summary>
            internal object LoadDataTemplate() {
                // Created first because both touch behaviors take this grid as their binding
                // source while the rest of the tree is still being assembled.
                var containerGrid = new Grid {
                    Margin = new Thickness(2d),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                };

                // StrokeThickness 0 means the DarkGray stroke is not drawn, so only the white fill
                // and the 4-unit rounded shape show.
                var cardBorder = new Border {
                    BackgroundColor = Colors.White,
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = Brush.DarkGray,
                    StrokeThickness = 0d,
                    VerticalOptions = LayoutOptions.Fill,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4d) },
                };

                // Row 0 takes the leftover height for the cover and row 1 sizes to the caption.
                // The cover spans both rows, so the caption lies over the cover rather than below
                // it.
                var cardGrid = new Grid {
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Star),
                        new RowDefinition(GridLength.Auto)),
                };

                var coverBorder = new Border {
                    Margin = new Thickness(0d),
                    BackgroundColor = Colors.White,
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = Brush.LightGray,
                    StrokeThickness = 1d,
                    VerticalOptions = LayoutOptions.Fill,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(16d) },
                };
                // Without the span the cover would stop above row 1 and the caption would sit on
                // the bare white card instead of over the image.
                Grid.SetRowSpan(coverBorder, 2);

                var coverGrid = new Grid();
                // Image and overlay share this grid's single cell, so the overlay stacks on top of
                // the image; the ratio behavior is given 0.7.
                var aspectRatioBehavior = new AspectRatioBehavior();
                aspectRatioBehavior.SetValue(AspectRatioBehavior.RatioProperty, 0.7);
                coverGrid.Behaviors.Add(aspectRatioBehavior);

                var coverImage = new Image {
                    Aspect = Aspect.AspectFill,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    IsOpaque = true,
                };
                // Paths here and below, such as CoverImage, TitleText and UserName, are looked up
                // on whatever object the card is bound to.
                coverImage.SetBinding(Image.SourceProperty, new Binding("CoverImage"));
                coverGrid.Children.Add(coverImage);

                // The 44-unit top row fits the menu button: 36 height plus 4 margin above and 4
                // below gives 44. The star row below it holds the tap area.
                var overlayGrid = new Grid {
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(new GridLength(44d)),
                        new RowDefinition(GridLength.Star)),
                };

                // The black 36 by 36 button sits in the top-right corner of the cover with a 16 by
                // 16 icon centred inside.
                var menuButton = new Border {
                    Margin = new Thickness(4d),
                    Padding = new Thickness(0d),
                    BackgroundColor = Colors.Black,
                    HeightRequest = 36d,
                    HorizontalOptions = LayoutOptions.End,
                    InputTransparent = false,
                    Stroke = Brush.LightGray,
                    StrokeThickness = 0d,
                    VerticalOptions = LayoutOptions.Start,
                    WidthRequest = 36d,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32d) },
                };
                // The button shows only when the item's Command passes
                // IsObjectNotNullOrEmptyConverter. If that key is missing from application
                // resources, the binding is made with no converter.
                menuButton.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Command", converter: FindConverter("IsObjectNotNullOrEmptyConverter")));
                // The menu press calls the same Command as the card tap but takes its parameter
                // from the MoreMneuCommandParam path. It also shrinks further, to 0.9 instead of
                // 0.98.
                menuButton.Behaviors.Add(CreateTouchBehavior(containerGrid, "MoreMneuCommandParam", 0.9));
                menuButton.Content = new Image {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 16d,
                    HorizontalOptions = LayoutOptions.Center,
                    Source = ImageSource.FromFile("menu_wv_100.png"),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 16d,
                    IsOpaque = true,
                };
                overlayGrid.Children.Add(menuButton);

                var tapArea = new Grid();
                Grid.SetRow(tapArea, 1);
                // The tap area fills only row 1, the cover below the menu row. Presses on the menu
                // button therefore never reach this behavior.
                var tapBehavior = CreateTouchBehavior(containerGrid, "CommandParam", 0.98);
                // Keeps any children of the tap area able to receive input rather than letting the
                // behavior make them input-transparent.
                tapBehavior.ShouldMakeChildrenInputTransparent = false;
                tapArea.Behaviors.Add(tapBehavior);
                overlayGrid.Children.Add(tapArea);

                // The overlay is added after the image so it draws on top and receives the
                // touches.
                coverGrid.Children.Add(overlayGrid);
                coverBorder.Content = coverGrid;
                cardGrid.Children.Add(coverBorder);

                // Placed in the Auto row with End alignment, so the band takes the height of its
                // content and hugs the bottom of the card.
                var captionArea = new Grid {
                    VerticalOptions = LayoutOptions.End,
                };
                Grid.SetRow(captionArea, 1);

                // Vertical gradient from top to bottom. Black alpha is about 0.06 at offset 0,
                // 0.38 at the middle and 0.63 at offset 1, darkening toward the bottom so the
                // white text stays readable.
                var gradient = new LinearGradientBrush {
                    StartPoint = new Point(0d, 0d),
                    EndPoint = new Point(0d, 1d),
                };
                gradient.GradientStops.Add(new GradientStop(new Color(0f, 0f, 0f, 0.627451f), 1f));
                gradient.GradientStops.Add(new GradientStop(new Color(0f, 0f, 0f, 0.3764706f), 0.5f));
                gradient.GradientStops.Add(new GradientStop(new Color(0f, 0f, 0f, 0.0627451f), 0f));
                // The gradient grid is added before captionGrid in the same cell, so it lies
                // behind the text.
                captionArea.Children.Add(new Grid { Background = gradient });

                // userRow goes in row 0 and titleRow in row 1, so the avatar line shows above the
                // title and description.
                var captionGrid = new Grid {
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Star),
                        new RowDefinition(GridLength.Auto)),
                    RowSpacing = 4d,
                };

                var titleRow = new Grid {
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto)),
                };
                Grid.SetRow(titleRow, 1);

                // The 8-unit margin insets the title block from the card edges; the two Auto rows
                // stack the title over the description.
                var titleGrid = new Grid {
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto)),
                    Margin = new Thickness(8d),
                    RowSpacing = 4d,
                };

                // The title is cut to one line with an ellipsis at the end.
                var titleLabel = new Label {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 18d,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 1,
                    TextColor = Colors.White,
                    VerticalOptions = LayoutOptions.Start,
                };
                Grid.SetRow(titleLabel, 0);
                titleLabel.SetBinding(Label.TextProperty, new Binding("TitleText"));
                titleGrid.Children.Add(titleLabel);

                // The description may use up to two lines before it is truncated with an ellipsis.
                var descriptionLabel = new Label {
                    FontSize = 12d,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 2,
                    TextColor = Colors.White,
                    VerticalOptions = LayoutOptions.Start,
                };
                Grid.SetRow(descriptionLabel, 1);
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("TitleDescription"));
                titleGrid.Children.Add(descriptionLabel);

                titleRow.Children.Add(titleGrid);
                captionGrid.Children.Add(titleRow);

                // Columns hold, in order, the avatar, the name and date, an empty star spacer and
                // the status pill. The spacer takes the free width and pushes the pill to the
                // right edge.
                var userRow = new Grid {
                    Padding = new Thickness(4d),
                    BackgroundColor = Colors.Transparent,
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto)),
                    ColumnSpacing = 12d,
                    VerticalOptions = LayoutOptions.End,
                };
                Grid.SetRow(userRow, 0);

                // The corner radius of 32 is half of the 64-unit size, so the avatar frame is a
                // circle.
                var avatarBorder = new Border {
                    Margin = new Thickness(0d),
                    BackgroundColor = Colors.WhiteSmoke,
                    HeightRequest = 64d,
                    HorizontalOptions = LayoutOptions.Center,
                    Stroke = Brush.Black,
                    StrokeThickness = 1d,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 64d,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32d) },
                };
                var avatarImage = new Image {
                    Aspect = Aspect.AspectFill,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    IsOpaque = true,
                };
                avatarImage.SetBinding(Image.SourceProperty, new Binding("UserImage"));
                avatarBorder.Content = avatarImage;
                userRow.Children.Add(avatarBorder);

                var userGrid = new Grid {
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto)),
                    VerticalOptions = LayoutOptions.Center,
                };
                Grid.SetColumn(userGrid, 1);

                // MaxLines 1 limits the name to a single line even though the break mode is
                // CharacterWrap.
                var userNameLabel = new Label {
                    FontSize = 14d,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    MaxLines = 1,
                    TextColor = Colors.White,
                    VerticalOptions = LayoutOptions.Start,
                };
                Grid.SetRow(userNameLabel, 0);
                userNameLabel.SetBinding(Label.TextProperty, new Binding("UserName"));
                userGrid.Children.Add(userNameLabel);

                var dateLabel = new Label {
                    FontSize = 11d,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    MaxLines = 1,
                    TextColor = Colors.White,
                    VerticalOptions = LayoutOptions.Start,
                };
                Grid.SetRow(dateLabel, 1);
                dateLabel.SetBinding(Label.TextProperty, new Binding("Date"));
                userGrid.Children.Add(dateLabel);

                userRow.Children.Add(userGrid);

                // An empty grid in the star column acts only as a spacer.
                var spacer = new Grid();
                Grid.SetColumn(spacer, 2);
                userRow.Children.Add(spacer);

                // The whole status column is hidden when StatusText fails
                // IsNotNullOrEmptyConverter, for example when the text is null or empty. Two equal
                // rows put the pill in the lower half, next to the date.
                var statusGrid = new Grid {
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Star),
                        new RowDefinition(GridLength.Star)),
                };
                Grid.SetColumn(statusGrid, 3);
                statusGrid.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("StatusText", converter: FindConverter("IsNotNullOrEmptyConverter")));

                // The pill has a fixed size of 100 by 24 with a white 1-unit outline; its label is
                // centred with a 4-unit margin.
                var statusBorder = new Border {
                    Margin = new Thickness(4d),
                    BackgroundColor = Colors.Black,
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = Brush.White,
                    StrokeThickness = 1d,
                    VerticalOptions = LayoutOptions.Fill,
                    WidthRequest = 100d,
                    HeightRequest = 24d,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(16d) },
                };
                Grid.SetRow(statusBorder, 1);

                var statusLabel = new Label {
                    FontSize = 12d,
                    FontAttributes = FontAttributes.None,
                    TextColor = Colors.White,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(4d),
                };
                statusLabel.SetBinding(Label.TextProperty, new Binding("StatusText"));
                statusBorder.Content = statusLabel;
                statusGrid.Children.Add(statusBorder);

                userRow.Children.Add(statusGrid);
                captionGrid.Children.Add(userRow);
                captionArea.Children.Add(captionGrid);
                cardGrid.Children.Add(captionArea);

                cardBorder.Content = cardGrid;
                containerGrid.Children.Add(cardBorder);
                // The caller receives only the outer grid; the behaviors and bindings travel with
                // the tree under it.
                return containerGrid;
            }

            /// <summary>
            /// Each call makes a new behavior, because one instance cannot be attached to two
            /// elements. pressedScale is the size the element shrinks to while pressed: 0.9 makes
            /// it 10 percent smaller.
            /// </summary>
            private static TouchBehavior CreateTouchBehavior(BindableObject container, string parameterPath, double pressedScale) {
                var touchBehavior = new TouchBehavior {
                    DefaultAnimationDuration = 250,
                    DefaultAnimationEasing = Easing.CubicInOut,
                    PressedOpacity = 0.4,
                    PressedScale = pressedScale,
                };
                // Binds the behavior's own BindingContext to the container's. The Command and
                // parameter bindings below then resolve against the same item as the rest of the
                // card.
                touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: container));
                touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("Command"));
                // parameterPath is a property path on the item, not a literal value. For example,
                // CommandParam passes the item's CommandParam property to the command.
                touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding(parameterPath));
                return touchBehavior;
            }

            /// <summary>
            /// Looks the key up once in the current application's resources, at the moment the tree
            /// is built. It returns null when there is no current Application, when the key is
            /// absent, or when the resource is not an IValueConverter.
            /// </summary>
            private static IValueConverter FindConverter(string key) {
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value)) {
                    return value as IValueConverter;
                }
                return null;
            }
        }
    }
}

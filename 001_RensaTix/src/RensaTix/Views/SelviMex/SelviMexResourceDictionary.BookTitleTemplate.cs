/*
 * Builds one book card as a tree of MAUI controls, entirely in code, and returns its outer Border
 * as the root. The card stacks a cover image with a gradient overlay, a collaborator and
 * story-kind band, an abstract text and a SelviMexBottomBandView. Nearly every value comes from a
 * binding against the binding context the list gives that root, and that context flows down to
 * each descendant. Swipe recognizers and three behaviors on containerGrid send gestures, load
 * events, context changes, taps and long presses to commands on the same context.
 * FindStaticResource supplies styles, paddings, corner radii and converters by key.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
namespace RensaTix.Views.SelviMex
{
    public partial class SelviMexResourceDictionary : Microsoft.Maui.Controls.ResourceDictionary
    {

        private sealed partial class BookTitleTemplate
        {
            /// <summary>
            /// Creates every control fresh on each call, so no control or name scope is shared
            /// between cards. Most controls are configured first and placed into their parents
            /// later, working from the innermost content outward. Bindings with no explicit source
            /// resolve against the binding context later applied to the returned itemBorder.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // itemBorder is the root handed back to the caller. The three named controls are
                // created before the rest so they can be registered in the name scope before the
                // tree is assembled.
                var itemBorder = new Border();
                var containerGrid = new Grid { StyleId = "containerGrid" };
                var coverImageControl = new FFImageLoading.Maui.CachedImage { StyleId = "coverImageControl" };
                var objetCodeGrid = new Grid { StyleId = "obrolixcode" };

                // The name scope sits on the returned root so that "containerGrid",
                // "coverImageControl" and "obrolixcode" resolve per card. Each call registers
                // into a new scope, so the same names in other cards never collide.
                var nameScope = new NameScope();
                NameScope.SetNameScope(itemBorder, nameScope);
                ((INameScope)nameScope).RegisterName("containerGrid", containerGrid);
                ((INameScope)nameScope).RegisterName("coverImageControl", coverImageControl);
                ((INameScope)nameScope).RegisterName("obrolixcode", objetCodeGrid);

                // With OneTime the margin is read when a binding context is applied and is not
                // tracked afterwards. A later change to CurrentBookItemMargin on the same item
                // leaves the card where it is, while a new binding context applies the binding
                // again.
                itemBorder.SetBinding(View.MarginProperty, new Binding("CurrentBookItemMargin", BindingMode.OneTime));
                // If "BasePading" is found neither in root nor in the application resources,
                // FindStaticResource returns null and that null is what gets set here. The same
                // key also pads containerGrid.
                itemBorder.SetValue(Border.PaddingProperty, FindStaticResource("BasePading"));
                itemBorder.BackgroundColor = Colors.Black;
                itemBorder.HorizontalOptions = LayoutOptions.Fill;
                // Uses the default binding mode, so a later change to SelectedColor on the item
                // updates this brush.
                itemBorder.SetBinding(Border.StrokeProperty, new Binding("SelectedColor"));
                itemBorder.StrokeThickness = 0d;
                itemBorder.VerticalOptions = LayoutOptions.Fill;
                // The RoundRectangle is a new instance for this border only. itemBorder,
                // cardBorder and coverBorder all take their radius from the "SelviMexCornerRadius"
                // resource.
                var itemShape = new RoundRectangle();
                itemShape.SetValue(RoundRectangle.CornerRadiusProperty, FindStaticResource("SelviMexCornerRadius"));
                itemBorder.StrokeShape = itemShape;

                containerGrid.SetValue(Layout.PaddingProperty, FindStaticResource("BasePading"));
                // The grid's height follows the item's Height property. Because VerticalOptions is
                // Start, the grid sits at the top of itemBorder and does not stretch to fill it.
                containerGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height"));
                containerGrid.HorizontalOptions = LayoutOptions.Fill;
                containerGrid.VerticalOptions = LayoutOptions.Start;

                // The four recognizers share one bound GestureCommand and differ only in their
                // string parameter. The command can therefore tell the direction only from
                // "SwipeLeft", "SwipeRight", "SwipeUp" or "SwipeDown".
                containerGrid.GestureRecognizers.Add(CreateSwipe(SwipeDirection.Left, "SwipeLeft"));
                containerGrid.GestureRecognizers.Add(CreateSwipe(SwipeDirection.Right, "SwipeRight"));
                containerGrid.GestureRecognizers.Add(CreateSwipe(SwipeDirection.Up, "SwipeUp"));
                containerGrid.GestureRecognizers.Add(CreateSwipe(SwipeDirection.Down, "SwipeDown"));

                // Behaviors in .NET MAUI don't inherit the binding context of the element they are
                // attached to. Each behavior therefore binds its own BindingContext to
                // containerGrid's, because without it the command binding below would have no
                // source. The "Loaded" event name makes this behavior run LoadedCommand when
                // containerGrid raises Loaded.
                var loadedBehavior = new EventToCommandBehavior();
                loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand", BindingMode.OneTime));
                loadedBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "Loaded");
                containerGrid.Behaviors.Add(loadedBehavior);

                // Runs BindingContextChangedCommand each time containerGrid raises
                // BindingContextChanged. The command is looked up on the behavior's own binding
                // context, which follows containerGrid's.
                var contextChangedBehavior = new EventToCommandBehavior();
                contextChangedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                contextChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContextChangedCommand", BindingMode.OneTime));
                contextChangedBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "BindingContextChanged");
                containerGrid.Behaviors.Add(contextChangedBehavior);

                // Tap and long press both run MDXItemCommand and differ only in their parameter: a
                // tap passes MDXContentParam and a long press passes
                // LongPressedMenuCommandParamData. A long press needs 1000 ms.
                var touchBehavior = new TouchBehavior();
                touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
                touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("MDXContentParam", BindingMode.OneTime));
                // A zero animation duration together with PressedOpacity and PressedScale of 1
                // leaves the card looking unchanged while it is pressed.
                touchBehavior.SetValue(TouchBehavior.DefaultAnimationDurationProperty, 0);
                touchBehavior.SetValue(TouchBehavior.DefaultAnimationEasingProperty, Easing.CubicInOut);
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressedMenuCommandParamData", BindingMode.OneTime));
                touchBehavior.SetValue(TouchBehavior.LongPressDurationProperty, 1000);
                touchBehavior.SetValue(TouchBehavior.PressedOpacityProperty, 1d);
                touchBehavior.SetValue(TouchBehavior.PressedScaleProperty, 1d);
                // False keeps the card's child controls able to receive their own input while the
                // behavior is attached.
                touchBehavior.SetValue(TouchBehavior.ShouldMakeChildrenInputTransparentProperty, false);
                containerGrid.Behaviors.Add(touchBehavior);

                // Frames cardGrid in black and clips it to the shared corner-radius resource,
                // inside the padding that containerGrid applies.
                var cardBorder = new Border
                {
                    BackgroundColor = Colors.Black,
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = new SolidColorBrush(new Color(0.7411765f, 0.7411765f, 0.7411765f, 1f)),
                    StrokeThickness = 0d,
                    VerticalOptions = LayoutOptions.Fill
                };
                var cardShape = new RoundRectangle();
                cardShape.SetValue(RoundRectangle.CornerRadiusProperty, FindStaticResource("SelviMexCornerRadius"));
                cardBorder.StrokeShape = cardShape;

                // Row 0 (Star) holds the cover. Auto rows 1, 2 and 3 hold the story band, the
                // abstract and the bottom band, each sized to its content.
                var cardGrid = new Grid
                {
                    Padding = new Thickness(0d, 0d, 0d, 0d),
                    BackgroundColor = Colors.Black,
                    HorizontalOptions = LayoutOptions.Fill,
                    RowDefinitions =
                    {
                        new RowDefinition(GridLength.Star),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto)
                    },
                    VerticalOptions = LayoutOptions.Start
                };

                var coverBorder = new Border
                {
                    Margin = new Thickness(0d),
                    BackgroundColor = Colors.Black,
                    Stroke = Brush.WhiteSmoke,
                    StrokeThickness = 0d
                };
                var coverShape = new RoundRectangle();
                coverShape.SetValue(RoundRectangle.CornerRadiusProperty, FindStaticResource("SelviMexCornerRadius"));
                coverBorder.StrokeShape = coverShape;

                // Its single Auto row holds both the image and overlayGrid in the same cell.
                // overlayGrid is added after the image, so it draws on top of it.
                var coverGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                coverGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // When HasCoverImage is false the image is hidden and leaves layout, so the height
                // of coverGrid then comes from the overlay alone.
                coverImageControl.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasCoverImage"));
                coverImageControl.SetValue(FFImageLoading.Maui.CachedImage.AspectProperty, Aspect.AspectFill);
                coverImageControl.HorizontalOptions = LayoutOptions.Fill;
                coverImageControl.SetValue(FFImageLoading.Maui.CachedImage.BitmapOptimizationsProperty, true);
                coverImageControl.SetValue(FFImageLoading.Maui.CachedImage.FadeAnimationEnabledProperty, false);
                coverImageControl.SetValue(FFImageLoading.Maui.CachedImage.IsOpaqueProperty, true);
                coverImageControl.SetValue(FFImageLoading.Maui.CachedImage.DownsampleToViewSizeProperty, true);
                coverImageControl.SetValue(FFImageLoading.Maui.CachedImage.LoadingPriorityProperty, (FFImageLoading.Work.LoadingPriority)int.MaxValue);
                // "loading.png" is converted through the library's ImageSourceConverter and used
                // as the placeholder while CoverImage loads.
                coverImageControl.SetValue(FFImageLoading.Maui.CachedImage.LoadingPlaceholderProperty, new FFImageLoading.Maui.ImageSourceConverter().ConvertFromInvariantString("loading.png"));
                coverImageControl.SetBinding(FFImageLoading.Maui.CachedImage.SourceProperty, new Binding("CoverImage"));
                coverImageControl.VerticalOptions = LayoutOptions.Fill;
                // Both decode dimensions come from ItemViewHeight, while the view is sized to
                // ItemViewHeight tall and ItemViewWidth wide. For example, ItemViewHeight 240 sets
                // DownsampleWidth and DownsampleHeight to 240 each, as well as HeightRequest to
                // 240.
                coverImageControl.SetBinding(FFImageLoading.Maui.CachedImage.DownsampleWidthProperty, new Binding("ItemViewHeight"));
                coverImageControl.SetBinding(FFImageLoading.Maui.CachedImage.DownsampleHeightProperty, new Binding("ItemViewHeight"));
                coverImageControl.SetBinding(VisualElement.HeightRequestProperty, new Binding("ItemViewHeight"));
                coverImageControl.SetBinding(VisualElement.WidthRequestProperty, new Binding("ItemViewWidth"));
                coverGrid.Children.Add(coverImageControl);

                // Aligning to the end puts the overlay at the bottom of the cover cell. The shade
                // and the text share the overlay's single cell, so the shade spans exactly the
                // height of the text block.
                var overlayGrid = new Grid { VerticalOptions = LayoutOptions.End };

                var shadeBorder = new Border { StrokeThickness = 0d };
                // Runs vertically from (0,0) to (0,1) in relative coordinates. Offset 0 is fully
                // transparent black and offset 1 is opaque black, so the shade darkens from clear
                // at the overlay's top to solid black at its bottom, behind the white text.
                var shadeBrush = new LinearGradientBrush
                {
                    StartPoint = new Point(0d, 0d),
                    EndPoint = new Point(0d, 1d)
                };
                shadeBrush.GradientStops.Add(new GradientStop { Offset = 1f, Color = new Color(0f, 0f, 0f, 1f) });
                shadeBrush.GradientStops.Add(new GradientStop { Offset = 0f, Color = new Color(0f, 0f, 0f, 0f) });
                shadeBorder.Background = shadeBrush;
                overlayGrid.Children.Add(shadeBorder);

                // The 32-unit top padding leaves a band of mostly transparent gradient above the
                // title. The rows hold the title (0), the separator (1), the date (2) and the code
                // row (3), with 4 units between rows.
                var infoGrid = new Grid
                {
                    Padding = new Thickness(8d, 32d, 8d, 8d),
                    HorizontalOptions = LayoutOptions.Fill,
                    RowDefinitions =
                    {
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto)
                    },
                    RowSpacing = 4d
                };

                var titleLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.CharacterWrap
                };
                // The style is set first and TextColor is then assigned as a local value. A local
                // value overrides a style setter for the same property, so the title stays white
                // whatever "SelviMexTitle" sets.
                titleLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("SelviMexTitle"));
                titleLabel.SetBinding(Label.TextProperty, new Binding("TitleText"));
                titleLabel.TextColor = Colors.White;
                infoGrid.Children.Add(titleLabel);

                // A 1-unit-high line at 30% opacity, with 4 units of space above it and 8 below.
                var separator = new BoxView
                {
                    Margin = new Thickness(0d, 4d, 0d, 8d),
                    BackgroundColor = new Color(0.8784314f, 0.8784314f, 0.8784314f, 1f),
                    HeightRequest = 1d,
                    HorizontalOptions = LayoutOptions.Fill,
                    Opacity = 0.3
                };
                Grid.SetRow(separator, 1);
                infoGrid.Children.Add(separator);

                var dateLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.CharacterWrap
                };
                Grid.SetRow(dateLabel, 2);
                dateLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("SelviMexDate"));
                dateLabel.SetBinding(Label.TextProperty, new Binding("UpdateDate"));
                // As with the title, this local color overrides any TextColor from "SelviMexDate".
                dateLabel.TextColor = Colors.White;
                infoGrid.Children.Add(dateLabel);

                // Column 0 (Auto) holds classCodeBorder and column 1 (Star) holds codeBorder.
                // classCodeBorder starts hidden, which takes it out of layout, so column 0
                // measures to zero width and the code pill gets the whole row.
                Grid.SetRow(objetCodeGrid, 3);
                objetCodeGrid.Margin = new Thickness(0d);
                objetCodeGrid.ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star)
                };
                objetCodeGrid.ColumnSpacing = 0d;
                objetCodeGrid.HorizontalOptions = LayoutOptions.Fill;
                // The whole code row's visibility follows ObroLixCode through the resource stored
                // under "IsNotNullOrEmptyConverter". If that lookup returns null or something that
                // is not an IValueConverter, the as cast gives null and the binding runs without a
                // converter.
                objetCodeGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("ObroLixCode", converter: FindStaticResource("IsNotNullOrEmptyConverter") as IValueConverter));
                objetCodeGrid.VerticalOptions = LayoutOptions.Fill;

                var classCodeBorder = new Border
                {
                    BackgroundColor = Colors.Black,
                    IsVisible = false,
                    Stroke = Brush.WhiteSmoke,
                    StrokeThickness = 1d,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4d) }
                };
                var classCodeLabel = new Label
                {
                    Margin = new Thickness(4d, 8d, 4d, 8d),
                    FontAttributes = FontAttributes.Bold,
                    FontFamily = "digital7",
                    FontSize = 16d,
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Colors.White,
                    VerticalOptions = LayoutOptions.Center
                };
                // The text stays bound to ObroLixClassCode even while this border is hidden.
                classCodeLabel.SetBinding(Label.TextProperty, new Binding("ObroLixClassCode"));
                classCodeBorder.Content = classCodeLabel;
                objetCodeGrid.Children.Add(classCodeBorder);

                // The 32-unit radius gives the code a pill outline. Its StrokeThickness is 0, so
                // only the transparent background is drawn behind the icon and the digits.
                var codeBorder = new Border
                {
                    BackgroundColor = Colors.Transparent,
                    Stroke = Brush.WhiteSmoke,
                    StrokeThickness = 0d,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32d) }
                };
                Grid.SetColumn(codeBorder, 1);
                // The icon sits in the Auto column and the digits in the Star column, 8 units
                // apart. HorizontalOptions Start keeps the pair at the left of the pill.
                var codeGrid = new Grid
                {
                    Margin = new Thickness(4d, 4d, 4d, 4d),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star)
                    },
                    ColumnSpacing = 8d,
                    HorizontalOptions = LayoutOptions.Start
                };
                var codeIcon = new Image
                {
                    HeightRequest = 18d,
                    Source = ImageSource.FromFile("numbers_c_96.png"),
                    WidthRequest = 18d
                };
                codeGrid.Children.Add(codeIcon);
                var codeLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontFamily = "digital7",
                    FontSize = 18d,
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = Colors.White,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(codeLabel, 1);
                // The digits show ObroLixCode passed through the resource keyed
                // "obrolixcodevalueconverter". The same source property also decides whether the
                // row is visible.
                codeLabel.SetBinding(Label.TextProperty, new Binding("ObroLixCode", converter: FindStaticResource("obrolixcodevalueconverter") as IValueConverter));
                codeGrid.Children.Add(codeLabel);
                codeBorder.Content = codeGrid;
                objetCodeGrid.Children.Add(codeBorder);

                // Assembles from the inside outward: the code row joins the info block, the info
                // block joins the overlay, the overlay joins the cover grid, and the cover grid
                // becomes coverBorder's content in cardGrid row 0.
                infoGrid.Children.Add(objetCodeGrid);
                overlayGrid.Children.Add(infoGrid);
                coverGrid.Children.Add(overlayGrid);
                coverBorder.Content = coverGrid;
                cardGrid.Children.Add(coverBorder);

                // Sits in cardGrid row 1, with 4 units of margin on the sides and top and 12
                // below.
                var storyBorder = new Border
                {
                    Margin = new Thickness(4d, 4d, 4d, 12d),
                    BackgroundColor = Colors.Transparent,
                    Stroke = new SolidColorBrush(new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f)),
                    StrokeThickness = 0d,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0d) }
                };
                Grid.SetRow(storyBorder, 1);
                // The collaborator pill occupies Auto column 0. Star column 1 takes the remaining
                // width, which pushes the story-kind pill in Auto column 2 to the right.
                var storyGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Auto)
                    },
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };

                var collabBorder = new Border
                {
                    BackgroundColor = Colors.Transparent,
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = Brush.White,
                    StrokeThickness = 1d,
                    VerticalOptions = LayoutOptions.Fill,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(28d) }
                };
                // Holds the avatar and the collaborator text side by side, inset 8 units from the
                // pill's rounded ends.
                var collabGrid = new Grid
                {
                    Margin = new Thickness(8d, 0d, 8d, 0d),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Auto)
                    }
                };
                var avatarBorder = new Border
                {
                    BackgroundColor = Colors.Black,
                    HorizontalOptions = LayoutOptions.Center,
                    Stroke = Brush.White,
                    StrokeThickness = 0d,
                    VerticalOptions = LayoutOptions.Center,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32d) }
                };
                // The 24×24 image fills its border, and the border's 32-unit radius rounds it
                // fully.
                var avatarImage = new Image
                {
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 24d,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    WidthRequest = 24d
                };
                avatarImage.SetBinding(Image.SourceProperty, new Binding("UserTImage"));
                avatarBorder.Content = avatarImage;
                collabGrid.Children.Add(avatarBorder);

                var collabLabel = new Label
                {
                    Margin = new Thickness(12d, 0d, 12d, 0d),
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(collabLabel, 1);
                // The text is carried by a single Span in a FormattedString, so bold weight, size
                // and color are set on the span and CollabUserInfo is bound to the span.
                var collabSpan = new Span
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 14d,
                    TextColor = Colors.White
                };
                collabSpan.SetBinding(Span.TextProperty, new Binding("CollabUserInfo"));
                var collabText = new FormattedString();
                collabText.Spans.Add(collabSpan);
                collabLabel.FormattedText = collabText;
                collabGrid.Children.Add(collabLabel);
                collabBorder.Content = collabGrid;
                storyGrid.Children.Add(collabBorder);

                // A fixed 32-unit-high pill in column 2. It has a 4-unit right margin, and its
                // visibility and its text both come from SelviMexStoryKind.
                var storyKindBorder = new Border
                {
                    Margin = new Thickness(0d, 0d, 4d, 0d),
                    BackgroundColor = Colors.Black,
                    HeightRequest = 32d,
                    HorizontalOptions = LayoutOptions.Start,
                    Stroke = Brush.White,
                    StrokeThickness = 1d,
                    VerticalOptions = LayoutOptions.Center,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32d) }
                };
                Grid.SetColumn(storyKindBorder, 2);
                // Shows or hides through the same "IsNotNullOrEmptyConverter" lookup used for the
                // code row, applied here to SelviMexStoryKind.
                storyKindBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelviMexStoryKind", converter: FindStaticResource("IsNotNullOrEmptyConverter") as IValueConverter));
                var storyKindLabel = new Label
                {
                    Margin = new Thickness(18d, 2d, 18d, 2d),
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    VerticalOptions = LayoutOptions.Center
                };
                var storyKindSpan = new Span
                {
                    FontAttributes = FontAttributes.None,
                    FontSize = 12d,
                    TextColor = Colors.White
                };
                storyKindSpan.SetBinding(Span.TextProperty, new Binding("SelviMexStoryKind"));
                var storyKindText = new FormattedString();
                storyKindText.Spans.Add(storyKindSpan);
                storyKindLabel.FormattedText = storyKindText;
                storyKindBorder.Content = storyKindLabel;
                storyGrid.Children.Add(storyKindBorder);
                storyBorder.Content = storyGrid;
                cardGrid.Children.Add(storyBorder);

                // Sits in cardGrid row 2 and uses the same margins and stroke settings as
                // storyBorder.
                var abstractBorder = new Border
                {
                    Margin = new Thickness(4d, 4d, 4d, 12d),
                    BackgroundColor = Colors.Transparent,
                    Stroke = new SolidColorBrush(new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f)),
                    StrokeThickness = 0d,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0d) }
                };
                Grid.SetRow(abstractBorder, 2);
                var abstractGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                var abstractLabel = new Label
                {
                    Margin = new Thickness(12d, 2d, 12d, 2d),
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.CharacterWrap
                };
                Grid.SetRow(abstractLabel, 4);
                // The local TextColor set below overrides any color that "SelviMexAbstract" sets.
                abstractLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("SelviMexAbstract"));
                abstractLabel.SetBinding(Label.TextProperty, new Binding("AbstractText"));
                abstractLabel.TextColor = Colors.White;
                abstractGrid.Children.Add(abstractLabel);
                abstractBorder.Content = abstractGrid;
                cardGrid.Children.Add(abstractBorder);

                // Sits in cardGrid row 3. Its BindingContext is bound to containerGrid's, so it
                // reads the same item as the rest of the card.
                var bottomBandView = new SelviMexBottomBandView();
                Grid.SetRow(bottomBandView, 3);
                bottomBandView.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                cardGrid.Children.Add(bottomBandView);

                // Finishes the tree: cardGrid goes into cardBorder, cardBorder into containerGrid,
                // and containerGrid into itemBorder. The method returns itemBorder, the element
                // that carries the name scope.
                cardBorder.Content = cardGrid;
                containerGrid.Children.Add(cardBorder);
                itemBorder.Content = containerGrid;
                return itemBorder;
            }

            /// <summary>
            /// Uses no instance state, so it is static. Threshold 50 is the minimum swipe distance,
            /// in device-independent units, before the recognizer fires. The GestureCommand binding
            /// has no explicit source, so it resolves against the binding context the recognizer
            /// receives from containerGrid.
            /// </summary>
            private static SwipeGestureRecognizer CreateSwipe(SwipeDirection direction, string parameter)
            {
                var swipe = new SwipeGestureRecognizer
                {
                    CommandParameter = parameter,
                    Direction = direction,
                    Threshold = 50
                };
                swipe.SetBinding(SwipeGestureRecognizer.CommandProperty, new Binding("GestureCommand", BindingMode.OneTime));
                return swipe;
            }

            /// <summary>
            /// Looks in root first, but only when root is a ResourceDictionary, and then in the
            /// current application's resources. When there is no current application, or neither
            /// dictionary has the key, it returns null. Callers pass that result straight to
            /// SetValue or cast it with as, so a missing key surfaces as a null value or a missing
            /// converter rather than an exception.
            /// </summary>
            private object FindStaticResource(string key)
            {
                object value;
                if (root is Microsoft.Maui.Controls.ResourceDictionary dictionary && dictionary.TryGetValue(key, out value))
                {
                    return value;
                }
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                {
                    return value;
                }
                return null;
            }
        }
    }
}

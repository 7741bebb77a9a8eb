/*
 * Builds in code the visual tree for one book card in a templated list. A root grid holds the card
 * and, on top of it, a selection frame and overlay. The card stacks a header (avatar, user name,
 * time stamp and menu button), a square cover with code and mode badges, and a title and abstract
 * footer. Every text, image, visibility and command is bound by path name to the item's binding
 * context. The behaviors bind their own context to the root grid's, so their commands resolve
 * against the same item. Corner radius and converters come from FindResource, and named elements
 * are registered in a name scope created on each call.
 */
using RensaTix.Controls;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views;

public partial class SelviMexDictionary : ResourceDictionary
{
    private sealed partial class BookCoverTemplate
    {
        /// <summary>
        /// Each call builds a new, independent tree and returns its root grid. Nothing is cached,
        /// so every list item gets its own controls, behaviors and name scope.
        /// </summary>
        internal object LoadDataTemplate()
        {
            // A fresh scope per call keeps the names registered below from clashing between items
            // built from the same template.
            var nameScope = new Microsoft.Maui.Controls.Internals.NameScope();

            // The 200-unit WidthRequest sets the card's width. Height comes from the content,
            // mostly the square cover.
            var containerGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = 200
            };
            // The scope is attached to the root so lookups of the registered names resolve inside
            // this card's tree only.
            Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(containerGrid, nameScope);
            RegisterName(nameScope, "containerGrid", containerGrid);

            var cardGrid = new Grid();

            // Behaviors do not inherit the binding context of the element they are attached to.
            // Each behavior here therefore binds its BindingContext to containerGrid's, and only
            // then can its command paths resolve against the item.
            var loadedBehavior = new EventToCommandBehavior();
            loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
            loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand"));
            // When cardGrid raises Loaded, the behavior runs LoadedCommand. No command parameter
            // is set, so none is passed.
            loadedBehavior.EventName = "Loaded";
            cardGrid.Behaviors.Add(loadedBehavior);

            // A tap runs Command with CommandParam.
            var touchBehavior = new TouchBehavior();
            touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
            touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("Command"));
            touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("CommandParam"));
            touchBehavior.SetValue(TouchBehavior.DefaultAnimationDurationProperty, 250);
            touchBehavior.SetValue(TouchBehavior.DefaultAnimationEasingProperty, Easing.CubicInOut);
            // A long press runs the same Command as a tap, but with LongPressCommandParam. The
            // view model can tell the two gestures apart only by that parameter. The press must be
            // held for 1000 ms to count.
            touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("Command"));
            touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressCommandParam"));
            touchBehavior.SetValue(TouchBehavior.LongPressDurationProperty, 1000);
            // While pressed, the card fades to 0.9 opacity and shrinks to 0.98 scale, animated
            // over 250 ms with CubicInOut easing.
            touchBehavior.SetValue(TouchBehavior.PressedOpacityProperty, 0.9);
            touchBehavior.SetValue(TouchBehavior.PressedScaleProperty, 0.98);
            // Children stay interactive, so the menu button inside the card can still receive its
            // own touches and run its own behavior.
            touchBehavior.SetValue(TouchBehavior.ShouldMakeChildrenInputTransparentProperty, false);
            cardGrid.Behaviors.Add(touchBehavior);

            var cardShape = new RoundRectangle();
            // If the key is missing or holds something other than a CornerRadius, the shape keeps
            // the RoundRectangle's default radius.
            if (FindResource("SelviMexCornerRadius") is CornerRadius cornerRadius)
                cardShape.CornerRadius = cornerRadius;

            // StrokeThickness is 0, so the DarkGray stroke draws no visible outline. The white
            // fill and the rounded shape are what show.
            var cardBorder = new Border
            {
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.Fill,
                Stroke = Brush.DarkGray,
                StrokeThickness = 0,
                VerticalOptions = LayoutOptions.Fill,
                StrokeShape = cardShape
            };

            // Rows are Auto, Star, Auto: the header and footer take their natural height and the
            // cover gets whatever is left between them.
            var layoutGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto)
                },
                RowSpacing = 0
            };

            // Header: owner avatar, name and time stamp, menu button
            var headerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                }
            };

            var userGrid = new Grid
            {
                Margin = new Thickness(4, 8, 4, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star)
                },
                ColumnSpacing = 4
            };
            Grid.SetColumn(userGrid, 0);

            // The border is 32 by 32 with a corner radius of 32. Because the radius is at least
            // half the size, the box is drawn as a circle. Being InputTransparent, the avatar does
            // not take touches from the card.
            var userImageBorder = new Border
            {
                HeightRequest = 32,
                HorizontalOptions = LayoutOptions.Fill,
                InputTransparent = true,
                Stroke = Brush.Black,
                StrokeThickness = 2,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = 32,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
            };
            var userImage = new Image
            {
                Aspect = Aspect.AspectFill,
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                IsOpaque = true
            };
            // The avatar source comes from the item's UserTImage path.
            userImage.SetBinding(Image.SourceProperty, new Binding("UserTImage"));
            userImageBorder.Content = userImage;
            userGrid.Children.Add(userImageBorder);

            var userTextGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                },
                RowSpacing = 1,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(userTextGrid, 1);

            var userLabel = new Label
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Fill,
                TextColor = Colors.Black,
                VerticalOptions = LayoutOptions.Center
            };
            userLabel.SetBinding(Label.TextProperty, new Binding("User"));
            userTextGrid.Children.Add(userLabel);

            var timeStampLabel = new Label
            {
                FontSize = 9,
                HorizontalOptions = LayoutOptions.Fill,
                TextColor = Color.FromArgb("#263238"),
                VerticalOptions = LayoutOptions.Center
            };
            // The time stamp goes in row 1, under the user name in row 0.
            Grid.SetRow(timeStampLabel, 1);
            timeStampLabel.SetBinding(Label.TextProperty, new Binding("TimeStamp"));
            userTextGrid.Children.Add(timeStampLabel);

            userGrid.Children.Add(userTextGrid);
            headerGrid.Children.Add(userGrid);

            var menuBorder = new Border
            {
                Margin = new Thickness(8),
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.Fill,
                StrokeThickness = 0,
                VerticalOptions = LayoutOptions.Fill,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) }
            };
            Grid.SetColumn(menuBorder, 1);
            // Visibility is derived from MenuCommand through the converter stored under
            // IsObjectNotNullOrEmptyConverter. If that key resolves to nothing, the cast yields
            // null and the binding has no converter.
            menuBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("MenuCommand", converter: FindResource("IsObjectNotNullOrEmptyConverter") as IValueConverter));

            // The menu button has its own touch behavior, separate from the card's. A tap runs
            // MenuCommand with MoreMneuCommandParam. No long press is configured, and the stronger
            // 0.4 pressed opacity sets the button's feedback apart from the card's 0.9.
            var menuTouchBehavior = new TouchBehavior();
            menuTouchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
            menuTouchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("MenuCommand"));
            menuTouchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("MoreMneuCommandParam"));
            menuTouchBehavior.SetValue(TouchBehavior.DefaultAnimationDurationProperty, 250);
            menuTouchBehavior.SetValue(TouchBehavior.DefaultAnimationEasingProperty, Easing.CubicInOut);
            menuTouchBehavior.SetValue(TouchBehavior.PressedOpacityProperty, 0.4);
            menuTouchBehavior.SetValue(TouchBehavior.PressedScaleProperty, 0.98);
            menuTouchBehavior.SetValue(TouchBehavior.ShouldMakeChildrenInputTransparentProperty, false);
            menuBorder.Behaviors.Add(menuTouchBehavior);

            // The icon is a fixed file image rather than bound. End alignment keeps it at the
            // right edge of the Auto column.
            menuBorder.Content = new Image
            {
                Margin = new Thickness(8),
                Aspect = Aspect.AspectFit,
                HeightRequest = 22,
                HorizontalOptions = LayoutOptions.End,
                Source = ImageSource.FromFile("more_24.png"),
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 22,
                IsOpaque = true
            };
            headerGrid.Children.Add(menuBorder);
            layoutGrid.Children.Add(headerGrid);

            // Cover with code and mode badges
            var coverGrid = new Grid();
            // Row 1 is the Star row, so the cover takes the space left over by the header and
            // footer.
            Grid.SetRow(coverGrid, 1);

            var coverBorder = new Border
            {
                Margin = new Thickness(4),
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.Fill,
                Stroke = new SolidColorBrush(Color.FromArgb("#B0BEC5")),
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.Fill,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) }
            };
            // A ratio of 1 is given as a double literal (1d) for the cover border.
            var aspectRatioBehavior = new AspectRatioBehavior();
            aspectRatioBehavior.SetValue(AspectRatioBehavior.RatioProperty, 1d);
            coverBorder.Behaviors.Add(aspectRatioBehavior);

            var coverImageControl = new Image
            {
                Margin = new Thickness(0),
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            // The cover image is registered as coverImageControl, so it can be found by name
            // within this card's scope.
            RegisterName(nameScope, "coverImageControl", coverImageControl);
            coverImageControl.SetBinding(Image.SourceProperty, new Binding("CoverImage"));
            coverBorder.Content = coverImageControl;
            coverGrid.Children.Add(coverBorder);

            // The badge row sits at the bottom-left of the cover, over the image. Its Auto columns
            // hold the class-code badge in column 0 and the code badge in column 1.
            var objetCodeGrid = new Grid
            {
                Margin = new Thickness(4, 12, 0, 12),
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto)
                },
                ColumnSpacing = 4,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End
            };
            RegisterName(nameScope, "obrolixcode", objetCodeGrid);
            // The whole code badge row is hidden when ObroLixCode is null or empty, so both
            // badges disappear together.
            objetCodeGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("ObroLixCode", converter: FindResource("IsNotNullOrEmptyConverter") as IValueConverter));

            // The class-code badge starts with IsVisible false. Nothing in this method binds or
            // sets that property, so only the code badge in column 1 shows here.
            var classCodeBorder = new Border
            {
                BackgroundColor = Colors.Black,
                IsVisible = false,
                Stroke = Brush.WhiteSmoke,
                StrokeThickness = 1,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) }
            };
            var classCodeLabel = new Label
            {
                Margin = new Thickness(4, 8, 4, 8),
                FontAttributes = FontAttributes.Bold,
                FontFamily = "digital7",
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.Center
            };
            classCodeLabel.SetBinding(Label.TextProperty, new Binding("ObroLixClassCode"));
            classCodeBorder.Content = classCodeLabel;
            objetCodeGrid.Children.Add(classCodeBorder);

            // The corner radius of 32 turns the code badge into a pill shape, unlike the class
            // badge's radius of 4.
            var codeBorder = new Border
            {
                BackgroundColor = Colors.Black,
                Stroke = Brush.WhiteSmoke,
                StrokeThickness = 1,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
            };
            Grid.SetColumn(codeBorder, 1);
            var codeLabel = new Label
            {
                Margin = new Thickness(18, 4, 18, 4),
                FontAttributes = FontAttributes.Bold,
                FontFamily = "digital7",
                FontSize = 18,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.Center
            };
            // The code text is ObroLixCode passed through the converter under
            // obrolixcodevalueconverter. The raw value is only used for the row's visibility
            // above.
            codeLabel.SetBinding(Label.TextProperty, new Binding("ObroLixCode", converter: FindResource("obrolixcodevalueconverter") as IValueConverter));
            codeBorder.Content = codeLabel;
            objetCodeGrid.Children.Add(codeBorder);
            coverGrid.Children.Add(objetCodeGrid);

            // The mode badge is a red pill at the top-left of the cover. It is added after the
            // badge row, so it draws above both the image and that row.
            var modeBorder = new Border
            {
                Margin = new Thickness(10),
                BackgroundColor = Colors.Red,
                HorizontalOptions = LayoutOptions.Start,
                Stroke = Brush.Red,
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.Start,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) }
            };
            // Visibility follows BookMode through the same converter key as the code row. The
            // label below then shows BookMode's text.
            modeBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("BookMode", converter: FindResource("IsNotNullOrEmptyConverter") as IValueConverter));
            var modeLabel = new Label
            {
                Margin = new Thickness(8, 2, 8, 2),
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                TextColor = Colors.White
            };
            modeLabel.SetBinding(Label.TextProperty, new Binding("BookMode"));
            modeBorder.Content = modeLabel;
            coverGrid.Children.Add(modeBorder);
            layoutGrid.Children.Add(coverGrid);

            // Footer: title and abstract
            var footerGrid = new Grid { VerticalOptions = LayoutOptions.Fill };
            Grid.SetRow(footerGrid, 2);
            // This plain white grid is added first, so it sits underneath textGrid as the footer's
            // background.
            footerGrid.Children.Add(new Grid { BackgroundColor = Colors.White });

            var textGrid = new Grid
            {
                Margin = new Thickness(12, 2, 12, 8),
                RowSpacing = 1,
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                }
            };

            // Title and abstract each keep to one line and are cut off with an ellipsis at the
            // end, so long text cannot change the card's height.
            var titleLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                TextColor = Colors.Black,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(titleLabel, 0);
            titleLabel.SetBinding(Label.TextProperty, new Binding("TitleText"));
            textGrid.Children.Add(titleLabel);

            var abstractLabel = new Label
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                TextColor = Color.FromArgb("#263238"),
                VerticalOptions = LayoutOptions.Start
            };
            // The abstract goes in row 1, directly under the title in row 0.
            Grid.SetRow(abstractLabel, 1);
            abstractLabel.SetBinding(Label.TextProperty, new Binding("AbstractText"));
            textGrid.Children.Add(abstractLabel);

            footerGrid.Children.Add(textGrid);
            layoutGrid.Children.Add(footerGrid);

            cardBorder.Content = layoutGrid;
            cardGrid.Children.Add(cardBorder);
            // cardGrid is the first child of the root. Everything added to the root afterwards
            // draws on top of it.
            containerGrid.Children.Add(cardGrid);

            // Selection frame and overlay
            var selectionBorder = new Border
            {
                HorizontalOptions = LayoutOptions.Fill,
                InputTransparent = true,
                StrokeThickness = 4,
                VerticalOptions = LayoutOptions.Fill,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) }
            };
            // The frame's stroke color comes from SelectedColor, drawn 4 units thick around the
            // whole card.
            selectionBorder.SetBinding(Border.StrokeProperty, new Binding("SelectedColor"));

            var selectionOverlay = new Grid
            {
                BackgroundColor = Colors.Black,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            // The black overlay's opacity comes from SelectionOpacity. At 0 the card shows
            // unchanged, and higher values darken it.
            selectionOverlay.SetBinding(VisualElement.OpacityProperty, new Binding("SelectionOpacity"));

            var selectionGrid = new Grid();
            selectionGrid.Children.Add(selectionOverlay);
            selectionBorder.Content = selectionGrid;
            // The selection frame is added after cardGrid, so it covers the card. Because it is
            // InputTransparent, it does not take touches meant for the card beneath.
            containerGrid.Children.Add(selectionBorder);

            return containerGrid;
        }

        /// <summary>
        /// Lookup order: the root field first, if it is a ResourceDictionary, then the current
        /// application's resources. If neither holds the key, null is returned. Callers test with
        /// is or cast with as, so a missing key just leaves the default radius or a binding with no
        /// converter.
        /// </summary>
        private object? FindResource(string key)
        {
            object? value = null;
            // A key found in root shadows one with the same name in the application's resources.
            if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out value))
                return value;
            var application = Application.Current;
            if (application != null && application.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// The name is registered through the INameScope interface on the given scope. Registering
        /// the same name twice in one scope is up to NameScope's own handling; each call to
        /// LoadDataTemplate uses a new scope.
        /// </summary>
        private static void RegisterName(Microsoft.Maui.Controls.Internals.NameScope nameScope, string name, Element element)
        {
            ((Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName(name, element);
            // StyleId is filled in only when it is empty, so a StyleId already set on the element
            // is kept. Otherwise the registered name also becomes the element's StyleId.
            if (element.StyleId == null)
                element.StyleId = name;
        }
    }
}

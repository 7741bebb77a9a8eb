/*
 * Builds, in code, the view tree for one cover card. The tree is a tappable outer grid around a
 * rounded white border, which holds a three-row grid: header text with a menu button, a square
 * cover image, and a footer of collaborator, code and review badges. LoadDataTemplate first
 * resolves two converters through FindResource, which looks in root as a ResourceDictionary, then
 * in the application's resources, and throws if neither has the key. Every element gets its data
 * from bindings against the card's BindingContext, so the returned tree shows nothing until a
 * context is assigned. Both TouchBehavior instances fire the same bound Command and differ only in
 * the parameter they pass.
 */
using RensaTix.Controls;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// InitializeComponent loads the dictionary's declared resources, so the converters that
    /// FindResource looks up in root are present by the time a card is built.
    /// </summary>
    public ObroLixResourceDictionary() => InitializeComponent();

    private sealed partial class CoverCardTemplateLoader
    {
        /// <summary>
        /// Each call builds a new, independent tree and returns it as object, the root being
        /// containerGrid. Nothing is cached, so each card gets its own controls, behaviors and name
        /// scope.
        /// </summary>
        internal object LoadDataTemplate()
        {
            // Both converters are resolved before any view is created. A missing key therefore
            // throws KeyNotFoundException before anything is built, and a resource of the wrong
            // type fails the cast with InvalidCastException.
            var isNotNullOrEmptyConverter = (IValueConverter)FindResource("IsNotNullOrEmptyConverter");
            var isObjectNotNullOrEmptyConverter = (IValueConverter)FindResource("IsObjectNotNullOrEmptyConverter");

            var containerGrid = new Grid
            {
                StyleId = "containerGrid",
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };

            // A fresh NameScope per card keeps the names registered below local to this tree. Two
            // cards can each register "containerGrid" and "coverImageControl" without clashing,
            // and a FindByName call on a card's elements looks these names up in that card's
            // scope.
            var nameScope = new NameScope();
            NameScope.SetNameScope(containerGrid, nameScope);
            ((INameScope)nameScope).RegisterName("containerGrid", containerGrid);

            // ShouldMakeChildrenInputTransparent is false so that children keep their own touch
            // handling. Without it, the menu border's own behavior in the header could not receive
            // taps separately from the whole card.
            var containerTouchBehavior = new TouchBehavior
            {
                DefaultAnimationDuration = 250,
                DefaultAnimationEasing = Easing.CubicInOut,
                LongPressDuration = 1000,
                PressedOpacity = 0.4,
                PressedScale = 0.98,
                ShouldMakeChildrenInputTransparent = false
            };
            // Behaviors do not pick up the BindingContext of the element they are attached to. So
            // the behavior's context is bound to the grid's BindingContext; without this, the
            // Command and parameter bindings below would resolve against nothing.
            containerTouchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
            containerTouchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("Command"));
            containerTouchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("CommandParam"));
            // Long press invokes the same Command as a tap. Only LongPressCommandParam tells the
            // handler which gesture happened.
            containerTouchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("Command"));
            containerTouchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressCommandParam"));
            containerGrid.Behaviors.Add(containerTouchBehavior);

            var cardBorder = new Border
            {
                Padding = new Thickness(0),
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.Fill,
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.Fill,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) }
            };
            // OneTime means the outline colour is read once when the context arrives. Later
            // changes to OutlineBordColor on the same context are not shown; the same holds for
            // the title, abstract, time stamp and size bindings.
            cardBorder.SetBinding(Border.StrokeProperty, new Binding("OutlineBordColor", BindingMode.OneTime));

            // Rows are sized top to bottom as follows: the header takes the height its text needs,
            // the cover takes the remaining space, and the footer is fixed at 48.
            var cardGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(new GridLength(48)))
            };

            // Header: title, abstract, time stamp and size, with the menu button on the right.
            var headerGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto))
            };

            var textGrid = new Grid
            {
                Margin = new Thickness(4),
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto))
            };

            // Single line with tail truncation, so a long title ends in an ellipsis instead of
            // pushing the rest of the header down.
            var titleLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                TextColor = Colors.Black
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding("TitleText", BindingMode.OneTime));
            textGrid.Children.Add(titleLabel);

            var abstractLabel = new Label
            {
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                TextColor = Colors.Black
            };
            Grid.SetRow(abstractLabel, 1);
            // Visibility and text both come from AbstractText. The IsNotNullOrEmptyConverter
            // resource decides whether the row is shown, so an absent abstract collapses its Auto
            // row instead of leaving a blank line.
            abstractLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("AbstractText", BindingMode.OneTime, isNotNullOrEmptyConverter));
            abstractLabel.SetBinding(Label.TextProperty, new Binding("AbstractText", BindingMode.OneTime));
            textGrid.Children.Add(abstractLabel);

            // Two equal star columns split the info row in half. The time stamp is aligned to the
            // start of the left half and the size to the end of the right half. The right margin
            // of 8 keeps the size text off the menu button.
            var infoGrid = new Grid
            {
                Margin = new Thickness(4, 0, 8, 0),
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star))
            };
            Grid.SetRow(infoGrid, 2);

            // The text sits in a Span inside FormattedText, so the bold, size and colour are set
            // on the span rather than on the label.
            var timeStampSpan = new Span
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 10,
                TextColor = Colors.DarkGray
            };
            timeStampSpan.SetBinding(Span.TextProperty, new Binding("TimeStamp", BindingMode.OneTime));
            var timeStampLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.CharacterWrap,
                FormattedText = new FormattedString { Spans = { timeStampSpan } }
            };
            infoGrid.Children.Add(timeStampLabel);

            var dataSizeSpan = new Span
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 10,
                TextColor = Colors.DarkGray
            };
            dataSizeSpan.SetBinding(Span.TextProperty, new Binding("DataSize", BindingMode.OneTime));
            var dataSizeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                LineBreakMode = LineBreakMode.CharacterWrap,
                FormattedText = new FormattedString { Spans = { dataSizeSpan } }
            };
            Grid.SetColumn(dataSizeLabel, 1);
            // The size label hides itself when DataSize fails the converter. The time stamp has no
            // such binding and always keeps its column.
            dataSizeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("DataSize", BindingMode.OneTime, isNotNullOrEmptyConverter));
            infoGrid.Children.Add(dataSizeLabel);

            textGrid.Children.Add(infoGrid);
            headerGrid.Children.Add(textGrid);

            // The fixed 36 by 36 box gives the 24 pixel icon a larger touch target.
            // StrokeThickness 0 leaves the box without a visible outline.
            var moreMenuBorder = new Border
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                BackgroundColor = Colors.Transparent,
                HeightRequest = 36,
                HorizontalOptions = LayoutOptions.Center,
                InputTransparent = false,
                Stroke = Brush.LightGray,
                StrokeThickness = 0,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 36,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0) }
            };
            Grid.SetColumn(moreMenuBorder, 1);
            // The menu button's visibility follows whether Command is set, as judged by the
            // IsObjectNotNullOrEmptyConverter resource. Without a command there would be nothing
            // for the button to invoke.
            moreMenuBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("Command", converter: isObjectNotNullOrEmptyConverter));

            // No long-press settings are given here, unlike the container behavior, so only taps
            // are handled. PressedScale 0.9 shrinks the small button more noticeably than the
            // card's 0.98.
            var moreMenuTouchBehavior = new TouchBehavior
            {
                DefaultAnimationDuration = 250,
                DefaultAnimationEasing = Easing.CubicInOut,
                PressedOpacity = 0.4,
                PressedScale = 0.9
            };
            // Bound to containerGrid's context for the same reason as the container behavior. The
            // binding path ties it to the card's data, not to the border it sits on.
            moreMenuTouchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
            moreMenuTouchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("Command"));
            // The parameter path MoreMneuCommandParam is read as spelled. The property on the
            // context must carry the same name for the menu tap to pass a value.
            moreMenuTouchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("MoreMneuCommandParam"));
            moreMenuBorder.Behaviors.Add(moreMenuTouchBehavior);

            moreMenuBorder.Content = new Image
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("more_24.png"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 24
            };
            headerGrid.Children.Add(moreMenuBorder);

            cardGrid.Children.Add(headerGrid);

            // Square cover image.
            var coverGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            // AspectRatioBehavior is given a ratio of 1d, as a double, to set the cover's
            // proportions. The cover also fills the Star row between header and footer.
            Grid.SetRow(coverGrid, 1);
            var aspectRatioBehavior = new AspectRatioBehavior();
            aspectRatioBehavior.SetValue(AspectRatioBehavior.RatioProperty, 1d);
            coverGrid.Behaviors.Add(aspectRatioBehavior);

            // AspectFill crops the picture to cover the whole cell. The control is registered in
            // the card's name scope as "coverImageControl" so it can be found by name later.
            var coverImageControl = new Image
            {
                StyleId = "coverImageControl",
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                IsOpaque = true
            };
            ((INameScope)nameScope).RegisterName("coverImageControl", coverImageControl);
            // This binding uses the default mode instead of OneTime. Replacing CoverImage on the
            // same context updates the picture, for example after a delayed load.
            coverImageControl.SetBinding(Image.SourceProperty, new Binding("CoverImage"));
            coverGrid.Children.Add(coverImageControl);

            cardGrid.Children.Add(coverGrid);

            // Footer: collaborator, code badge and review tag.
            var footerGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(footerGrid, 2);

            // CornerRadius 34 exceeds half the footer's 48 height, so the outline's ends are fully
            // rounded. With a transparent stroke and background, this shape is not visible on its
            // own.
            var footerBorder = new Border
            {
                Margin = new Thickness(4),
                Padding = new Thickness(0),
                BackgroundColor = Colors.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                Stroke = Brush.Transparent,
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.Start,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(34) }
            };

            // The first column is Star, so the collaborator takes the leftover width. The code and
            // review badges size to their content on the right.
            var footerContentGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto))
            };

            var collabGrid = new Grid
            {
                Margin = new Thickness(0),
                ColumnSpacing = 4,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto))
            };
            Grid.SetColumn(collabGrid, 0);
            // The whole collaborator group, avatar included, is hidden when CollabUserInfo fails
            // the converter. AuthorUserTImage alone never makes the avatar appear.
            collabGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("CollabUserInfo", converter: isNotNullOrEmptyConverter));

            // A 32 by 32 box with corner radius 16 is a circle. AspectFill on the image below
            // crops the avatar to fill it.
            var authorImageBorder = new Border
            {
                Padding = new Thickness(0),
                BackgroundColor = Color.FromArgb("#ECEFF1"),
                HeightRequest = 32,
                HorizontalOptions = LayoutOptions.Center,
                Stroke = Brush.DarkGray,
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 32,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(16) }
            };
            var authorImage = new Image
            {
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            authorImage.SetBinding(Image.SourceProperty, new Binding("AuthorUserTImage"));
            authorImageBorder.Content = authorImage;
            collabGrid.Children.Add(authorImageBorder);

            var collabNameGrid = new Grid
            {
                Margin = new Thickness(0, 0, 0, 4),
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetColumn(collabNameGrid, 1);
            // The name is drawn in white bold. The footer border and grid behind it are
            // transparent, so it relies on what lies under the card's footer to be readable.
            var collabNameSpan = new Span
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                TextColor = Colors.White
            };
            collabNameSpan.SetBinding(Span.TextProperty, new Binding("CollabUserInfo"));
            // Up to two lines, then truncated at the tail, so a long collaborator name wraps once
            // before it is cut.
            var collabNameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 2,
                VerticalOptions = LayoutOptions.Center,
                FormattedText = new FormattedString { Spans = { collabNameSpan } }
            };
            collabNameGrid.Children.Add(collabNameLabel);
            collabGrid.Children.Add(collabNameGrid);

            footerContentGrid.Children.Add(collabGrid);

            var qnCodeBorder = new Border
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                BackgroundColor = Colors.Black,
                HorizontalOptions = LayoutOptions.Center,
                Stroke = Brush.DarkGray,
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.Start,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) }
            };
            Grid.SetColumn(qnCodeBorder, 1);
            // The black code badge is shown only when QNCode passes the converter. Its Auto column
            // then shrinks to nothing when hidden.
            qnCodeBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("QNCode", converter: isNotNullOrEmptyConverter));

            var qnCodeStack = new StackLayout
            {
                Margin = new Thickness(8, 2, 8, 2)
            };
            var qnCodeSpan = new Span
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                TextColor = Colors.White
            };
            qnCodeSpan.SetBinding(Span.TextProperty, new Binding("QNCode"));
            var qnCodeLabel = new Label
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.End,
                LineBreakMode = LineBreakMode.CharacterWrap,
                FormattedText = new FormattedString { Spans = { qnCodeSpan } }
            };
            qnCodeStack.Children.Add(qnCodeLabel);
            qnCodeBorder.Content = qnCodeStack;
            footerContentGrid.Children.Add(qnCodeBorder);

            // The review tag sits at the bottom of its column (VerticalOptions End), while the
            // code badge sits at the top (Start). They line up differently when their heights
            // differ.
            var reviewBorder = new Border
            {
                Margin = new Thickness(1, 0, 1, 0),
                Padding = new Thickness(1),
                BackgroundColor = Colors.Black,
                HorizontalOptions = LayoutOptions.Start,
                Stroke = Brush.Black,
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.End,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) }
            };
            Grid.SetColumn(reviewBorder, 2);
            // As with the other badges, visibility and text both come from ReviewContent. The tag
            // disappears when the converter rejects the value.
            reviewBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReviewContent", converter: isNotNullOrEmptyConverter));

            var reviewGrid = new Grid();
            var reviewSpan = new Span
            {
                FontSize = 12,
                TextColor = Colors.White
            };
            reviewSpan.SetBinding(Span.TextProperty, new Binding("ReviewContent"));
            var reviewLabel = new Label
            {
                Margin = new Thickness(4, 0, 4, 0),
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.CharacterWrap,
                FormattedText = new FormattedString { Spans = { reviewSpan } }
            };
            reviewGrid.Children.Add(reviewLabel);
            reviewBorder.Content = reviewGrid;
            footerContentGrid.Children.Add(reviewBorder);

            footerBorder.Content = footerContentGrid;
            footerGrid.Children.Add(footerBorder);
            cardGrid.Children.Add(footerGrid);

            // The pieces are attached innermost first. The card grid goes into the border, and the
            // border goes into containerGrid, which carries the touch behavior and the name scope.
            cardBorder.Content = cardGrid;
            containerGrid.Children.Add(cardBorder);

            return containerGrid;
        }

        /// <summary>
        /// Lookup order is root first, then Application.Current.Resources. A key in root therefore
        /// wins over one of the same name at application level.
        /// </summary>
        private object FindResource(string key)
        {
            if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
                return value;

            // When Application.Current is null, for example before an application exists, this
            // step is skipped and a key not found in root falls through to the exception.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            // The message names the key, so a missing converter resource shows which entry to add.
            throw new KeyNotFoundException($"Resource '{key}' not found.");
        }
    }
}

/*
 * Builds the visual tree for one book entry of the copy manager popup in code. The entry is a card
 * with a cover image on the left and a details column on the right holding a timestamp, a title,
 * an abstract, and a footer with a user chip and a story-kind pill. Every text and image value
 * comes from a binding path, so the returned Grid takes its content from whatever BindingContext
 * it gets later. Taps and long presses go through a TouchBehavior on an inner grid. A checkbox
 * badge overlaid at the top-right shows while the bound IsSelected is true.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexCopyManagerPopup : Popup<bool>
{
  /// <summary>
  /// Each call builds a fresh, independent tree, because the method is static and takes no
  /// arguments. Bindings are wired only by path name, so the context object is expected to expose
  /// CoverImage, TimeStamp, TitleText, AbstractText, UserTImage, User, SelviMexStoryKind,
  /// IsSelected, Command, CommandParam and LongPressCommandParam.
  /// </summary>
  private static Grid CreateBookItemView()
  {
    var containerGrid = new Grid
    {
      HorizontalOptions = LayoutOptions.Fill,
      VerticalOptions = LayoutOptions.Fill
    };

    // Animations run for 250 ms, and a press held for 1000 ms counts as a long press. While
    // pressed, the element drops to 0.9 opacity and 0.98 scale. ShouldMakeChildrenInputTransparent
    // is false, so the children inside itemGrid keep receiving input.
    var touchBehavior = new TouchBehavior
    {
      DefaultAnimationDuration = 250,
      DefaultAnimationEasing = Easing.CubicInOut,
      LongPressDuration = 1000,
      PressedOpacity = 0.9,
      PressedScale = 0.98,
      ShouldMakeChildrenInputTransparent = false
    };
    // A behavior does not pick up its host's BindingContext by itself. This line binds the
    // behavior's context to the outer grid's BindingContext. Without it, the four command bindings
    // below would have no source to resolve against.
    touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
    touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("Command"));
    touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("CommandParam"));
    // Tap and long press both run the same Command. Only the parameter differs, CommandParam for a
    // tap and LongPressCommandParam for a long press, so the handler tells the two gestures apart
    // by its parameter.
    touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("Command"));
    touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressCommandParam"));

    // This grid exists to host the touch behavior. The selection badge added later sits beside it
    // in containerGrid rather than inside it.
    var itemGrid = new Grid();
    itemGrid.Behaviors.Add(touchBehavior);

    var cardBorder = new Border
    {
      BackgroundColor = Colors.White,
      HorizontalOptions = LayoutOptions.Fill,
      Stroke = Brush.DarkGray,
      StrokeThickness = 0,
      VerticalOptions = LayoutOptions.Fill,
      Margin = new Thickness(2),
      StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0) }
    };

    // The Auto column sizes to the fixed 120x120 cover, and the Star column gives the details all
    // remaining width.
    var cardGrid = new Grid
    {
      ColumnDefinitions =
      {
        new ColumnDefinition(GridLength.Auto),
        new ColumnDefinition(GridLength.Star)
      },
      RowSpacing = 0
    };

    var coverBorder = new Border
    {
      Margin = new Thickness(4),
      BackgroundColor = Colors.White,
      HorizontalOptions = LayoutOptions.Fill,
      Stroke = new SolidColorBrush(Color.FromArgb("#B0BEC5")),
      StrokeThickness = 0,
      VerticalOptions = LayoutOptions.Fill,
      HeightRequest = 120,
      WidthRequest = 120,
      StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) }
    };

    var coverImageControl = new Image
    {
      Margin = new Thickness(0),
      Aspect = Aspect.AspectFill,
      HorizontalOptions = LayoutOptions.Fill,
      VerticalOptions = LayoutOptions.Fill
    };
    coverImageControl.SetBinding(Image.SourceProperty, new Binding("CoverImage"));
    coverBorder.Content = coverImageControl;
    // No column is set, so the cover stays in column 0.
    cardGrid.Children.Add(coverBorder);

    var detailGrid = new Grid
    {
      VerticalOptions = LayoutOptions.Fill,
      RowDefinitions =
      {
        new RowDefinition(GridLength.Auto),
        new RowDefinition(GridLength.Auto)
      },
      Margin = new Thickness(4)
    };
    // The details take column 1. Their text block lands in row 0 by default, and the footer is
    // placed in row 1.
    Grid.SetColumn(detailGrid, 1);

    var textGrid = new Grid
    {
      Margin = new Thickness(12, 2, 12, 8),
      RowSpacing = 8,
      RowDefinitions =
      {
        new RowDefinition(GridLength.Auto),
        new RowDefinition(GridLength.Auto),
        new RowDefinition(GridLength.Auto)
      }
    };

    var timeStampLabel = new Label
    {
      FontAttributes = FontAttributes.Bold,
      FontSize = 12,
      HorizontalOptions = LayoutOptions.Start,
      HorizontalTextAlignment = TextAlignment.Start,
      LineBreakMode = LineBreakMode.TailTruncation,
      MaxLines = 1,
      TextColor = Colors.Blue,
      VerticalOptions = LayoutOptions.Start
    };
    Grid.SetRow(timeStampLabel, 0);
    timeStampLabel.SetBinding(Label.TextProperty, new Binding("TimeStamp"));
    textGrid.Children.Add(timeStampLabel);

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
    Grid.SetRow(titleLabel, 1);
    titleLabel.SetBinding(Label.TextProperty, new Binding("TitleText"));
    textGrid.Children.Add(titleLabel);

    // The abstract wraps to at most three lines, then truncates at the tail. The font is looked up
    // by the alias "PretendardLight" among the fonts the app registers.
    var abstractLabel = new Label
    {
      FontSize = 12,
      HorizontalOptions = LayoutOptions.Start,
      HorizontalTextAlignment = TextAlignment.Start,
      LineBreakMode = LineBreakMode.TailTruncation,
      MaxLines = 3,
      TextColor = Color.FromArgb("#263238"),
      VerticalOptions = LayoutOptions.Start,
      FontFamily = "PretendardLight"
    };
    Grid.SetRow(abstractLabel, 2);
    abstractLabel.SetBinding(Label.TextProperty, new Binding("AbstractText"));
    textGrid.Children.Add(abstractLabel);

    detailGrid.Children.Add(textGrid);

    // The Star column in position 1 soaks up spare width. That keeps the user chip at the left in
    // column 0 and pushes the story-kind pill to the right in column 2.
    var footerGrid = new Grid
    {
      ColumnDefinitions =
      {
        new ColumnDefinition(GridLength.Auto),
        new ColumnDefinition(GridLength.Star),
        new ColumnDefinition(GridLength.Auto),
        new ColumnDefinition(GridLength.Auto)
      },
      HorizontalOptions = LayoutOptions.Fill,
      VerticalOptions = LayoutOptions.Fill,
      Margin = new Thickness(4)
    };
    Grid.SetRow(footerGrid, 1);

    // A corner radius of 28 with a 1-unit light gray stroke rounds the user chip into a pill
    // around the avatar and the name.
    var userBorder = new Border
    {
      BackgroundColor = Colors.White,
      HorizontalOptions = LayoutOptions.Fill,
      Stroke = Brush.LightGray,
      StrokeThickness = 1,
      VerticalOptions = LayoutOptions.Fill,
      StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(28) }
    };

    var userGrid = new Grid
    {
      Margin = new Thickness(0, 0, 8, 0),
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
      StrokeThickness = 0,
      VerticalOptions = LayoutOptions.Center,
      StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
    };

    var avatarImage = new Image
    {
      Aspect = Aspect.AspectFill,
      HeightRequest = 30,
      HorizontalOptions = LayoutOptions.Fill,
      VerticalOptions = LayoutOptions.Fill,
      WidthRequest = 30
    };
    // With OneTime, the avatar is read only when the context is first applied. A later change to
    // UserTImage on the same item does not refresh it, unlike the OneWay bindings elsewhere in
    // this card.
    avatarImage.SetBinding(Image.SourceProperty, new Binding("UserTImage", BindingMode.OneTime));
    avatarBorder.Content = avatarImage;
    userGrid.Children.Add(avatarBorder);

    var userSpan = new Span
    {
      FontAttributes = FontAttributes.Bold,
      FontSize = 14,
      TextColor = Colors.Black
    };
    // Same OneTime rule as the avatar, so a rename of User after binding is not shown.
    userSpan.SetBinding(Span.TextProperty, new Binding("User", BindingMode.OneTime));

    // The name is shown through a single-span FormattedString, so the bold 14-point styling lives
    // on the span, not the label.
    var userLabel = new Label
    {
      Margin = new Thickness(12, 0, 12, 0),
      HorizontalOptions = LayoutOptions.Start,
      HorizontalTextAlignment = TextAlignment.Center,
      LineBreakMode = LineBreakMode.CharacterWrap,
      VerticalOptions = LayoutOptions.Center,
      VerticalTextAlignment = TextAlignment.Center,
      FormattedText = new FormattedString { Spans = { userSpan } }
    };
    Grid.SetColumn(userLabel, 1);
    userGrid.Children.Add(userLabel);

    userBorder.Content = userGrid;
    footerGrid.Children.Add(userBorder);

    // The pill is 32 high with fully rounded ends and sits in column 2, 14 units in from the right
    // edge of the footer.
    var storyKindBorder = new Border
    {
      Margin = new Thickness(0, 0, 14, 0),
      BackgroundColor = Colors.White,
      HeightRequest = 32,
      HorizontalOptions = LayoutOptions.Start,
      Stroke = Brush.LightGray,
      StrokeThickness = 1,
      VerticalOptions = LayoutOptions.Center,
      StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
    };
    Grid.SetColumn(storyKindBorder, 2);

    var storyKindSpan = new Span
    {
      FontAttributes = FontAttributes.None,
      FontSize = 11,
      TextColor = Colors.Black
    };
    storyKindSpan.SetBinding(Span.TextProperty, new Binding("SelviMexStoryKind"));

    var storyKindLabel = new Label
    {
      Margin = new Thickness(18, 2, 18, 2),
      HorizontalTextAlignment = TextAlignment.Start,
      LineBreakMode = LineBreakMode.CharacterWrap,
      VerticalOptions = LayoutOptions.Center,
      FormattedText = new FormattedString { Spans = { storyKindSpan } }
    };
    storyKindBorder.Content = storyKindLabel;
    footerGrid.Children.Add(storyKindBorder);

    detailGrid.Children.Add(footerGrid);
    cardGrid.Children.Add(detailGrid);
    cardBorder.Content = cardGrid;
    itemGrid.Children.Add(cardBorder);
    containerGrid.Children.Add(itemGrid);

    // This badge is added to containerGrid after itemGrid, so it shares the same cell and draws on
    // top of the card. InputTransparent lets taps on it fall through to the card, which still
    // fires the TouchBehavior.
    var selectedBadge = new Border
    {
      HorizontalOptions = LayoutOptions.End,
      InputTransparent = true,
      Stroke = Brush.OrangeRed,
      StrokeThickness = 0,
      VerticalOptions = LayoutOptions.Start,
      WidthRequest = 32,
      HeightRequest = 32,
      Margin = new Thickness(12),
      StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(14) }
    };
    // Visibility follows IsSelected on the item, so selection is shown purely from the bound
    // object's state.
    selectedBadge.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));

    var badgeGrid = new Grid();
    // The check image is loaded from a bundled file and inset 4 units inside the 32x32 badge.
    badgeGrid.Children.Add(new Image
    {
      Source = ImageSource.FromFile("checkbox_g_48.png"),
      Margin = new Thickness(4)
    });
    selectedBadge.Content = badgeGrid;
    containerGrid.Children.Add(selectedBadge);

    // The grid comes back with no BindingContext. Every binding above resolves once a context is
    // assigned to it or inherited from a parent.
    return containerGrid;
  }
}

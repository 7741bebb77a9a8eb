/*
 * Builds in code the view tree for one posting card, for use as a data template in the ObroLix
 * resource dictionary. The card has a tap-animated root grid holding a rounded card: a cover image
 * on the left, and on the right a header row with two icon-and-text status groups and a menu
 * button, above title, address and date lines. LoadDataTemplate creates and configures each
 * element, binds its content to properties of the BindingContext, and nests children into parents
 * from the inside out. It returns the root as an object. Two static helpers supply the round
 * status border and the bound icon used by both status groups.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.ObroLix
{
    public partial class ObroLixResourceDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
    {

      private
      sealed
      partial
      class PostingCardTemplate
      {
        /// <summary>
        /// Each call builds a new, independent tree, so every item shown gets its own controls. The
        /// only names registered are containerGrid and coverImageControl, both in a name scope
        /// attached to the returned root.
        /// </summary>
        internal object LoadDataTemplate()
        {
          var containerGrid = new Grid
          {
              Padding = new Thickness(0),
              HorizontalOptions = LayoutOptions.Fill,
              VerticalOptions = LayoutOptions.Start
          };

          // The name scope is attached to the root, so registered names resolve within this card
          // instance only. Cards built by other calls get their own scopes.
          var nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
          global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(containerGrid, nameScope);
          ((global::Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("containerGrid", containerGrid);
          // StyleId is filled with the registered name only when nothing has set it yet, so an
          // existing value is kept.
          if (containerGrid.StyleId == null) containerGrid.StyleId = "containerGrid";

          var touchBehavior = new global::CommunityToolkit.Maui.Behaviors.TouchBehavior();
          // BindingContext is bound to the root grid's BindingContext. That is why the relative
          // paths Command and CommandParam on the next lines resolve against the same item the
          // card displays.
          touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
          touchBehavior.SetBinding(global::CommunityToolkit.Maui.Behaviors.TouchBehavior.CommandProperty, new Binding("Command"));
          touchBehavior.SetBinding(global::CommunityToolkit.Maui.Behaviors.TouchBehavior.CommandParameterProperty, new Binding("CommandParam"));
          // The tap animation runs for 250 ms with cubic ease-in-out, and holding for 1000 ms
          // counts as a long press. An opacity of 1.0 means the pressed card does not fade. A
          // scale of 0.98 shrinks it by 2%, so a 300-unit-wide card draws at 294.
          touchBehavior.SetValue(global::CommunityToolkit.Maui.Behaviors.TouchBehavior.DefaultAnimationDurationProperty, 250);
          touchBehavior.SetValue(global::CommunityToolkit.Maui.Behaviors.TouchBehavior.DefaultAnimationEasingProperty, Easing.CubicInOut);
          touchBehavior.SetValue(global::CommunityToolkit.Maui.Behaviors.TouchBehavior.LongPressDurationProperty, 1000);
          touchBehavior.SetValue(global::CommunityToolkit.Maui.Behaviors.TouchBehavior.PressedOpacityProperty, 1.0);
          touchBehavior.SetValue(global::CommunityToolkit.Maui.Behaviors.TouchBehavior.PressedScaleProperty, 0.98);
          // Leaving children able to take input lets the menu button inside the card handle its
          // own taps instead of the whole card taking them.
          touchBehavior.SetValue(global::CommunityToolkit.Maui.Behaviors.TouchBehavior.ShouldMakeChildrenInputTransparentProperty, false);
          containerGrid.Behaviors.Add(touchBehavior);

          // StrokeThickness 0 means the DarkGray stroke is not drawn. The card's edge comes from
          // the 6-unit rounded clip and the 1-unit margin around the WhiteSmoke background.
          var cardBorder = new Border
          {
              Margin = new Thickness(1),
              Padding = new Thickness(0),
              BackgroundColor = Colors.WhiteSmoke,
              HorizontalOptions = LayoutOptions.Fill,
              Stroke = Brush.DarkGray,
              StrokeThickness = 0.0,
              VerticalOptions = LayoutOptions.Fill,
              StrokeShape = new global::Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(6) }
          };

          // The Auto column takes exactly the cover's width (100 plus 4 margin on each side, so
          // 108). The Star column gives all remaining width to the details.
          var cardGrid = new Grid
          {
              BackgroundColor = Colors.White,
              ColumnDefinitions = new ColumnDefinitionCollection(
                  new ColumnDefinition(GridLength.Auto),
                  new ColumnDefinition(GridLength.Star)),
              HorizontalOptions = LayoutOptions.Fill,
              VerticalOptions = LayoutOptions.Fill
          };

          // Cover image
          var coverGrid = new Grid
          {
              Margin = new Thickness(4),
              HorizontalOptions = LayoutOptions.Fill,
              VerticalOptions = LayoutOptions.Fill
          };
          Grid.SetColumn(coverGrid, 0);

          var coverBorder = new Border
          {
              BackgroundColor = Colors.WhiteSmoke,
              HeightRequest = 100.0,
              HorizontalOptions = LayoutOptions.Fill,
              Stroke = Brush.Black,
              StrokeThickness = 1.0,
              VerticalOptions = LayoutOptions.Fill,
              WidthRequest = 100.0,
              StrokeShape = new global::Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(8) }
          };
          // coverGrid defines no rows, so row 0 is the default; this only makes the placement
          // explicit.
          Grid.SetRow(coverBorder, 0);

          var coverImageGrid = new Grid();

          var coverImageControl = new Image
          {
              Aspect = Aspect.AspectFill,
              HorizontalOptions = LayoutOptions.Fill,
              VerticalOptions = LayoutOptions.Fill,
              IsOpaque = true
          };
          Grid.SetRow(coverImageControl, 1);
          // Source is bound to CoverImage. AspectFill crops the image to fill the fixed 100 by 100
          // border, which clips it to 8-unit rounded corners.
          coverImageControl.SetBinding(Image.SourceProperty, new Binding("CoverImage"));
          ((global::Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("coverImageControl", coverImageControl);
          if (coverImageControl.StyleId == null) coverImageControl.StyleId = "coverImageControl";

          // Children are attached to their parents here, after both are configured, going outward:
          // image into its grid, grid into the border, border into the cover grid, cover grid into
          // the card.
          coverImageGrid.Children.Add(coverImageControl);
          coverBorder.Content = coverImageGrid;
          coverGrid.Children.Add(coverBorder);
          cardGrid.Children.Add(coverGrid);

          // Details
          var contentGrid = new Grid
          {
              Margin = new Thickness(4),
              HorizontalOptions = LayoutOptions.Fill,
              VerticalOptions = LayoutOptions.Fill
          };
          Grid.SetColumn(contentGrid, 1);
          // Row 0 (Auto) takes the header's height. Row 1 uses the default Star height and gets
          // the remaining space for the details. Row 2 is Auto.
          contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
          contentGrid.RowDefinitions.Add(new RowDefinition());
          contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

          // The header splits its width 1:2 between the posting and time band groups after the
          // Auto menu column is taken. For example, at 300 units wide the button column uses 24
          // plus 2 and 8 side margins, so 34. The remaining 266 splits into about 88.7 and 177.3.
          var headerGrid = new Grid
          {
              ColumnDefinitions = new ColumnDefinitionCollection(
                  new ColumnDefinition(GridLength.Star),
                  new ColumnDefinition(new GridLength(2.0, GridUnitType.Star)),
                  new ColumnDefinition(GridLength.Auto))
          };

          // Posting status
          var postingGrid = new Grid
          {
              ColumnDefinitions = new ColumnDefinitionCollection(
                  new ColumnDefinition(GridLength.Auto),
                  new ColumnDefinition(GridLength.Star)),
              ColumnSpacing = 8.0
          };

          // No column is set, so the icon border sits in Auto column 0 and the text grid in column
          // 1 gets the rest.
          var postingStatusBorder = CreateStatusBorder();
          // PostingStatusIcon here is a binding path on the item, not a file name; the helper
          // binds the image Source to it.
          var postingStatusImage = CreateStatusImage("PostingStatusIcon");
          postingStatusBorder.Content = postingStatusImage;
          postingGrid.Children.Add(postingStatusBorder);

          var postingConditionGrid = new Grid
          {
              RowDefinitions = new RowDefinitionCollection(
                  new RowDefinition(GridLength.Auto),
                  new RowDefinition(GridLength.Auto))
          };
          Grid.SetColumn(postingConditionGrid, 1);

          // Tail truncation keeps the bold status text on one line with an ellipsis when the
          // narrow first header column cannot fit it.
          var postingConditionLabel = new Label
          {
              FontAttributes = FontAttributes.Bold,
              FontSize = 14.0,
              LineBreakMode = LineBreakMode.TailTruncation,
              TextColor = Colors.Black,
              VerticalOptions = LayoutOptions.Center
          };
          postingConditionLabel.SetBinding(Label.TextProperty, new Binding("PostingConditionText"));
          postingConditionGrid.Children.Add(postingConditionLabel);
          postingGrid.Children.Add(postingConditionGrid);
          // postingGrid is added without a column, so it takes column 0, the 1-star share of the
          // header.
          headerGrid.Children.Add(postingGrid);

          // Time band
          var timebandGrid = new Grid
          {
              ColumnDefinitions = new ColumnDefinitionCollection(
                  new ColumnDefinition(GridLength.Auto),
                  new ColumnDefinition(GridLength.Star)),
              ColumnSpacing = 8.0
          };
          // Column 1 is the 2-star share, twice the width given to the posting status group.
          Grid.SetColumn(timebandGrid, 1);

          var timebandStatusBorder = CreateStatusBorder();
          // Reuses the same helpers as the posting group, with the TimebandStatusIcon path, so
          // both icons look the same but show different bound images.
          var timebandStatusImage = CreateStatusImage("TimebandStatusIcon");
          timebandStatusBorder.Content = timebandStatusImage;
          timebandGrid.Children.Add(timebandStatusBorder);

          var timebandTextGrid = new Grid
          {
              RowDefinitions = new RowDefinitionCollection(
                  new RowDefinition(GridLength.Auto),
                  new RowDefinition(GridLength.Auto))
          };
          Grid.SetColumn(timebandTextGrid, 1);

          var timebandLabel = new Label
          {
              FontAttributes = FontAttributes.Bold,
              FontSize = 10.0,
              TextColor = Colors.Black
          };
          timebandLabel.SetBinding(Label.TextProperty, new Binding("TimebandText"));
          timebandTextGrid.Children.Add(timebandLabel);

          var timebandRangeLabel = new Label
          {
              FontAttributes = FontAttributes.None,
              FontSize = 10.0,
              TextColor = Colors.Black
          };
          // The range text goes in the second Auto row, under the bold time band name in row 0.
          // Unlike the posting label, neither label sets a LineBreakMode.
          Grid.SetRow(timebandRangeLabel, 1);
          timebandRangeLabel.SetBinding(Label.TextProperty, new Binding("TimebandRangeText"));
          timebandTextGrid.Children.Add(timebandRangeLabel);
          timebandGrid.Children.Add(timebandTextGrid);
          headerGrid.Children.Add(timebandGrid);

          // More menu
          object isObjectNotNullOrEmptyConverter = null;
          // The converter is looked up from application-wide resources each time a card is built.
          // If there is no current application or the key is absent, the variable stays null. The
          // cast then yields null, and the visibility binding is created with no converter.
          Application.Current?.Resources.TryGetValue("IsObjectNotNullOrEmptyConverter", out isObjectNotNullOrEmptyConverter);

          var moreMenuButton = new global::Syncfusion.Maui.Buttons.SfButton();
          Grid.SetColumn(moreMenuButton, 2);
          // Thickness here is left, top, right, bottom, so the button keeps 8 units from the
          // card's right edge and 2 on the other sides.
          moreMenuButton.SetValue(View.MarginProperty, new Thickness(2, 2, 8, 2));
          moreMenuButton.SetValue(global::Syncfusion.Maui.Buttons.SfButton.BackgroundProperty, Brush.Transparent);
          moreMenuButton.SetValue(VisualElement.BackgroundColorProperty, Colors.Transparent);
          // The button uses the same Command path as the card tap, but passes MoreMneuCommandParam
          // instead of CommandParam. The handler can therefore tell a menu tap from a card tap by
          // its argument.
          moreMenuButton.SetBinding(global::Syncfusion.Maui.Core.ButtonBase.CommandProperty, new Binding("Command"));
          moreMenuButton.SetBinding(global::Syncfusion.Maui.Core.ButtonBase.CommandParameterProperty, new Binding("MoreMneuCommandParam"));
          // A corner radius of 20 on a 24 by 24 button rounds it well past its half-width of 12.
          moreMenuButton.SetValue(global::Syncfusion.Maui.Buttons.SfButton.CornerRadiusProperty, new CornerRadius(20));
          moreMenuButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.EnableRippleEffectProperty, true);
          moreMenuButton.SetValue(VisualElement.HeightRequestProperty, 24.0);
          moreMenuButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
          moreMenuButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.ImageSizeProperty, 24.0);
          moreMenuButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.ImageSourceProperty, ImageSource.FromFile("more_24.png"));
          // Visibility follows MoreMneuCommandParam through the converter looked up above, so the
          // menu button's display depends on that parameter.
          moreMenuButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("MoreMneuCommandParam", converter: isObjectNotNullOrEmptyConverter as IValueConverter));
          moreMenuButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.ShowIconProperty, true);
          moreMenuButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.StrokeProperty, Brush.LightGray);
          moreMenuButton.SetValue(global::Syncfusion.Maui.Buttons.SfButton.StrokeThicknessProperty, 0.0);
          moreMenuButton.SetValue(global::Syncfusion.Maui.Buttons.SfButton.TextColorProperty, Colors.Black);
          moreMenuButton.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
          moreMenuButton.SetValue(VisualElement.WidthRequestProperty, 24.0);
          headerGrid.Children.Add(moreMenuButton);
          contentGrid.Children.Add(headerGrid);

          // Title, address and date
          var detailsGrid = new Grid
          {
              ColumnDefinitions = new ColumnDefinitionCollection(
                  new ColumnDefinition(GridLength.Star),
                  new ColumnDefinition(GridLength.Auto))
          };
          // The details go in contentGrid's Star row 1, between the header and the final Auto row.
          Grid.SetRow(detailsGrid, 1);

          var detailsRowsGrid = new Grid
          {
              Margin = new Thickness(4),
              RowDefinitions = new RowDefinitionCollection(
                  new RowDefinition(GridLength.Auto),
                  new RowDefinition(GridLength.Auto),
                  new RowDefinition(GridLength.Auto),
                  new RowDefinition(GridLength.Auto)),
              RowSpacing = 2.0
          };
          // detailsRowsGrid fills the Star column of detailsGrid. Nothing in this method places a
          // child in the Auto column.
          Grid.SetRow(detailsRowsGrid, 0);

          var titleSpan = new Span
          {
              FontAttributes = FontAttributes.Bold,
              FontSize = 14.0,
              TextColor = Colors.Black
          };
          // The title uses a formatted span so the bold 14-point style sits on the span. MaxLines
          // 2 with tail truncation caps a long title at two lines ending in an ellipsis.
          titleSpan.SetBinding(Span.TextProperty, new Binding("TitleText"));
          var titleLabel = new Label
          {
              LineBreakMode = LineBreakMode.TailTruncation,
              MaxLines = 2,
              FormattedText = new FormattedString { Spans = { titleSpan } }
          };
          // The title goes in row 1, leaving row 0 empty. Row 0 is Auto and has no children, so it
          // adds no content height above the title.
          Grid.SetRow(titleLabel, 1);
          detailsRowsGrid.Children.Add(titleLabel);

          var addressSpan = new Span
          {
              FontSize = 12.0,
              TextColor = Colors.Black
          };
          // The address is bound the same way as the title, at 12 points and not bold. It is also
          // capped at two lines with tail truncation.
          addressSpan.SetBinding(Span.TextProperty, new Binding("Address"));
          var addressLabel = new Label
          {
              LineBreakMode = LineBreakMode.TailTruncation,
              MaxLines = 2,
              FormattedText = new FormattedString { Spans = { addressSpan } }
          };
          Grid.SetRow(addressLabel, 2);
          detailsRowsGrid.Children.Add(addressLabel);

          var dateGrid = new Grid
          {
              ColumnDefinitions = new ColumnDefinitionCollection(
                  new ColumnDefinition(GridLength.Star),
                  new ColumnDefinition(GridLength.Auto))
          };
          // The date row is last (row 3). Inside dateGrid the label takes the Star column 0, since
          // the Auto column holds nothing.
          Grid.SetRow(dateGrid, 3);

          var dateSpan = new Span
          {
              FontAttributes = FontAttributes.Italic,
              FontSize = 10.0,
              TextColor = new Color(0.21568628f, 0.2784314f, 0.30980393f, 1f)
          };
          dateSpan.SetBinding(Span.TextProperty, new Binding("Date"));
          // CharacterWrap lets a long date break between any characters instead of being truncated
          // like the title and address.
          var dateLabel = new Label
          {
              HorizontalOptions = LayoutOptions.Start,
              LineBreakMode = LineBreakMode.CharacterWrap,
              FormattedText = new FormattedString { Spans = { dateSpan } }
          };
          dateGrid.Children.Add(dateLabel);

          detailsRowsGrid.Children.Add(dateGrid);
          detailsGrid.Children.Add(detailsRowsGrid);
          contentGrid.Children.Add(detailsGrid);
          cardGrid.Children.Add(contentGrid);

          // The whole card grid becomes the border's single content, and the border becomes the
          // root's only child. The root carries the touch behavior and name scope, so it is what
          // the method returns.
          cardBorder.Content = cardGrid;
          containerGrid.Children.Add(cardBorder);
          return containerGrid;
        }

        /// <summary>
        /// Returns a new Border on every call, since one view instance can have only one parent and
        /// both status groups need their own. With the 24-unit image and 2-unit padding the border
        /// is 28 units square. The corner radius of 32 is larger than that side, rounding it fully.
        /// </summary>
        private static Border CreateStatusBorder()
        {
          return new Border
          {
              Margin = new Thickness(0),
              Padding = new Thickness(2),
              BackgroundColor = Colors.White,
              HorizontalOptions = LayoutOptions.End,
              Stroke = Brush.Black,
              StrokeThickness = 0.0,
              VerticalOptions = LayoutOptions.Start,
              StrokeShape = new global::Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(32) }
          };
        }

        /// <summary>
        /// sourcePath is a binding path, not a file path: Source is bound to that property of the
        /// BindingContext the image inherits from the card. The image is fixed at 24 by 24 and
        /// cropped with AspectFill.
        /// </summary>
        private static Image CreateStatusImage(string sourcePath)
        {
          var image = new Image
          {
              Aspect = Aspect.AspectFill,
              HeightRequest = 24.0,
              HorizontalOptions = LayoutOptions.Fill,
              VerticalOptions = LayoutOptions.Fill,
              WidthRequest = 24.0
          };
          image.SetBinding(Image.SourceProperty, new Binding(sourcePath));
          return image;
        }
      }
    }
}

/*
 * Builds, in code, the visual tree for one search result card in the popup's item list. Each call
 * to LoadDataTemplate creates a new set of controls, so no controls are shared between items.
 * Every text, image, command and selection value is a binding resolved against the item's
 * BindingContext. The layout has a cover image on the left and title, date, description, owner and
 * kind chips on the right. A check-mark badge is laid over the card and shown while IsSelected is
 * true.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;

namespace RensaTix.Views.ObroLix
{
    public partial class ObroLixSearchManagerPopup : global::CommunityToolkit.Maui.Views.Popup<bool>
    {
        private sealed partial class SearchItemTemplate
        {
            internal object LoadDataTemplate()
            {
                // The root gets its own NameScope, so the names registered below are unique per
                // item. Items do not collide even though every item uses the same names.
                var containerGrid = new Grid();
                var nameScope = new NameScope();
                NameScope.SetNameScope(containerGrid, nameScope);
                ((INameScope)nameScope).RegisterName("containerGrid", containerGrid);
                containerGrid.StyleId = "containerGrid";

                // The cover image is created early only so it can be registered in the name scope
                // next to the root. Its layout and binding are set further down, before it is
                // placed in coverBorder.
                var coverImageControl = new Image();
                ((INameScope)nameScope).RegisterName("coverImageControl", coverImageControl);
                coverImageControl.StyleId = "coverImageControl";

                containerGrid.HorizontalOptions = LayoutOptions.Fill;
                containerGrid.VerticalOptions = LayoutOptions.Fill;

                // Tap feedback and commands live on itemGrid through this behavior. selectedBorder
                // is a sibling of itemGrid, not a child, so the press animation applies to the
                // card but not to the check badge.
                var touchBehavior = new TouchBehavior();
                // The behavior's BindingContext is bound to containerGrid's BindingContext.
                // Because of this, the Command and parameter paths below resolve against the
                // item's data. Without it they would resolve against the behavior's own context.
                touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                // Tap and long press bind to the same Command property and differ only in their
                // parameter. The command receives CommandParam on a tap and LongPressCommandParam
                // after a hold, and it can only tell the two gestures apart by that value.
                touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("Command"));
                touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("CommandParam"));
                touchBehavior.SetValue(TouchBehavior.DefaultAnimationDurationProperty, 250);
                touchBehavior.SetValue(TouchBehavior.DefaultAnimationEasingProperty, Easing.CubicInOut);
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("Command"));
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressCommandParam"));
                // A press must be held for 1000 ms to count as a long press. The press animation
                // runs over 250 ms with CubicInOut easing, set just above.
                touchBehavior.SetValue(TouchBehavior.LongPressDurationProperty, 1000);
                // While pressed, the card fades to 90% opacity and scales to 98%. For example, a
                // 120-unit-wide cover appears about 117.6 units wide during the press.
                touchBehavior.SetValue(TouchBehavior.PressedOpacityProperty, 0.9);
                touchBehavior.SetValue(TouchBehavior.PressedScaleProperty, 0.98);
                // False leaves the card's children able to receive input themselves instead of
                // being made input transparent by the behavior.
                touchBehavior.SetValue(TouchBehavior.ShouldMakeChildrenInputTransparentProperty, false);

                var itemGrid = new Grid();
                itemGrid.Behaviors.Add(touchBehavior);

                var itemBorder = new Border
                {
                    BackgroundColor = Microsoft.Maui.Graphics.Colors.White,
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = Brush.DarkGray,
                    StrokeThickness = 0,
                    VerticalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(2),
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0) },
                };

                // The Auto column is sized by the fixed 120x120 cover. The Star column gives all
                // the remaining width to the details.
                var contentGrid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star)),
                    RowSpacing = 0,
                };

                // The 4-unit margin plus the 120x120 request makes the cover column 128 units
                // wide. The corner radius of 12 rounds the image's corners.
                var coverBorder = new Border
                {
                    Margin = new Thickness(4),
                    BackgroundColor = Microsoft.Maui.Graphics.Colors.White,
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = new SolidColorBrush(new Microsoft.Maui.Graphics.Color(0.6901961f, 0.74509805f, 0.77254903f, 1f)),
                    StrokeThickness = 0,
                    VerticalOptions = LayoutOptions.Fill,
                    HeightRequest = 120,
                    WidthRequest = 120,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
                };

                coverImageControl.Margin = new Thickness(0);
                // AspectFill fills the whole 120x120 box and crops any excess, so covers of any
                // shape keep the same size.
                coverImageControl.Aspect = Microsoft.Maui.Aspect.AspectFill;
                coverImageControl.HorizontalOptions = LayoutOptions.Fill;
                coverImageControl.SetBinding(Image.SourceProperty, new Binding("CoverImage"));
                coverImageControl.VerticalOptions = LayoutOptions.Fill;
                coverBorder.Content = coverImageControl;
                contentGrid.Children.Add(coverBorder);

                // Two Auto rows: textGrid stays in the default row 0 and footerGrid is placed in
                // row 1.
                var detailGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.Fill,
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto)),
                    Margin = new Thickness(4),
                };
                // Column 1 is the Star column, so the details take all the width beside the cover.
                Grid.SetColumn(detailGrid, 1);

                var textGrid = new Grid
                {
                    Margin = new Thickness(12, 2, 12, 8),
                    RowSpacing = 8,
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto)),
                };

                // Children are added to textGrid in the order date, title, description. Their rows
                // come from Grid.SetRow, not from that order, so the title shows first, then the
                // date, then the description.
                var timeStampLabel = new Label
                {
                    FontAttributes = Microsoft.Maui.Controls.FontAttributes.Bold,
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Start,
                    LineBreakMode = Microsoft.Maui.LineBreakMode.TailTruncation,
                    MaxLines = 1,
                    TextColor = Microsoft.Maui.Graphics.Colors.DarkGray,
                    VerticalOptions = LayoutOptions.Start,
                };
                Grid.SetRow(timeStampLabel, 1);
                timeStampLabel.SetBinding(Label.TextProperty, new Binding("Date"));
                textGrid.Children.Add(timeStampLabel);

                var titleLabel = new Label
                {
                    FontAttributes = Microsoft.Maui.Controls.FontAttributes.Bold,
                    FontSize = 16,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Start,
                    LineBreakMode = Microsoft.Maui.LineBreakMode.TailTruncation,
                    MaxLines = 1,
                    TextColor = Microsoft.Maui.Graphics.Colors.Black,
                    VerticalOptions = LayoutOptions.Start,
                };
                // Row 0 places the title above the date in row 1, even though the title is added
                // after the date.
                Grid.SetRow(titleLabel, 0);
                titleLabel.SetBinding(Label.TextProperty, new Binding("TitleText"));
                textGrid.Children.Add(titleLabel);

                var abstractLabel = new Label
                {
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Start,
                    LineBreakMode = Microsoft.Maui.LineBreakMode.TailTruncation,
                    MaxLines = 3,
                    TextColor = new Microsoft.Maui.Graphics.Color(0.14901961f, 0.19607843f, 0.21960784f, 1f),
                    VerticalOptions = LayoutOptions.Start,
                    FontFamily = "PretendardLight",
                };
                Grid.SetRow(abstractLabel, 2);
                abstractLabel.SetBinding(Label.TextProperty, new Binding("DescriptionText"));
                textGrid.Children.Add(abstractLabel);
                detailGrid.Children.Add(textGrid);

                // The columns are Auto, Star, Auto, Auto. The owner chip sits in column 0 and the
                // kind chip in column 2. The Star column between them pushes the kind chip toward
                // the right edge. Nothing is placed in column 3.
                var footerGrid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Auto)),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(4),
                };
                Grid.SetRow(footerGrid, 1);

                // The owner chip has no column set, so it stays in column 0. The corner radius of
                // 28 gives it rounded ends around the avatar and name.
                var userBorder = new Border
                {
                    BackgroundColor = Microsoft.Maui.Graphics.Colors.White,
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = Brush.LightGray,
                    StrokeThickness = 1,
                    VerticalOptions = LayoutOptions.Fill,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(28) },
                };

                var userGrid = new Grid
                {
                    Margin = new Thickness(0, 0, 8, 0),
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Auto)),
                };

                // A corner radius of 32 is more than half the 30x30 image it clips, so the
                // avatar's corners are fully rounded.
                var userImageBorder = new Border
                {
                    BackgroundColor = Microsoft.Maui.Graphics.Colors.Black,
                    HorizontalOptions = LayoutOptions.Center,
                    Stroke = Brush.White,
                    StrokeThickness = 0,
                    VerticalOptions = LayoutOptions.Center,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
                };

                var userImage = new Image
                {
                    Aspect = Microsoft.Maui.Aspect.AspectFill,
                    HeightRequest = 30,
                    HorizontalOptions = LayoutOptions.Fill,
                };
                // OneTime means the avatar source is read when the BindingContext is set or
                // changes. It does not follow later property change notifications.
                userImage.SetBinding(Image.SourceProperty, new Binding("ObjetOwnerTImage", BindingMode.OneTime));
                userImage.VerticalOptions = LayoutOptions.Fill;
                userImage.WidthRequest = 30;
                userImageBorder.Content = userImage;
                userGrid.Children.Add(userImageBorder);

                var userLabel = new Label
                {
                    Margin = new Thickness(12, 0, 12, 0),
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                    LineBreakMode = Microsoft.Maui.LineBreakMode.CharacterWrap,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                };
                // Column 1 puts the owner name to the right of the avatar. Both columns are Auto,
                // so the chip grows with the name's length.
                Grid.SetColumn(userLabel, 1);

                var userSpan = new Span
                {
                    FontAttributes = Microsoft.Maui.Controls.FontAttributes.Bold,
                    FontSize = 14,
                };
                // The owner name is also bound OneTime, so it only refreshes when the item's
                // BindingContext changes.
                userSpan.SetBinding(Span.TextProperty, new Binding("ObjetOwner", BindingMode.OneTime));
                userSpan.TextColor = Microsoft.Maui.Graphics.Colors.Black;
                var userText = new FormattedString();
                userText.Spans.Add(userSpan);
                userLabel.FormattedText = userText;
                userGrid.Children.Add(userLabel);
                userBorder.Content = userGrid;
                footerGrid.Children.Add(userBorder);

                // A height of 32 with a corner radius of 32 makes the kind chip fully rounded at
                // the ends. The right margin of 14 keeps it away from the card edge.
                var kindBorder = new Border
                {
                    Margin = new Thickness(0, 0, 14, 0),
                    BackgroundColor = Microsoft.Maui.Graphics.Colors.White,
                    HeightRequest = 32,
                    HorizontalOptions = LayoutOptions.Start,
                    Stroke = Brush.LightGray,
                    StrokeThickness = 1,
                    VerticalOptions = LayoutOptions.Center,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
                };
                Grid.SetColumn(kindBorder, 2);

                var kindLabel = new Label
                {
                    Margin = new Thickness(18, 2, 18, 2),
                    HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Start,
                    LineBreakMode = Microsoft.Maui.LineBreakMode.CharacterWrap,
                    VerticalOptions = LayoutOptions.Center,
                };

                var kindSpan = new Span
                {
                    FontAttributes = Microsoft.Maui.Controls.FontAttributes.None,
                    FontSize = 11,
                };
                // Unlike the owner bindings, the kind text uses the default binding mode, so it
                // can follow property changes on the item.
                kindSpan.SetBinding(Span.TextProperty, new Binding("ObjetKindText"));
                kindSpan.TextColor = Microsoft.Maui.Graphics.Colors.Black;
                var kindText = new FormattedString();
                kindText.Spans.Add(kindSpan);
                kindLabel.FormattedText = kindText;
                kindBorder.Content = kindLabel;
                footerGrid.Children.Add(kindBorder);

                // The tree is assembled from the inside out: footer and text into details, details
                // and cover into contentGrid, then into itemBorder, itemGrid and finally the root.
                detailGrid.Children.Add(footerGrid);
                contentGrid.Children.Add(detailGrid);
                itemBorder.Content = contentGrid;
                itemGrid.Children.Add(itemBorder);
                containerGrid.Children.Add(itemGrid);

                // InputTransparent passes touches on the badge through to itemGrid underneath. A
                // tap on the check mark therefore still triggers the card's commands.
                var selectedBorder = new Border
                {
                    HorizontalOptions = LayoutOptions.End,
                    InputTransparent = true,
                };
                // The badge is visible only while the item's IsSelected is true. Hiding it has no
                // effect on the card's layout, because it overlays the card in the same root cell.
                selectedBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));
                selectedBorder.Stroke = Brush.OrangeRed;
                selectedBorder.StrokeThickness = 0;
                selectedBorder.VerticalOptions = LayoutOptions.Start;
                selectedBorder.WidthRequest = 32;
                selectedBorder.HeightRequest = 32;
                // The End/Start options and the 12-unit margin put the 32x32 badge 12 units in
                // from the card's top-right corner.
                selectedBorder.Margin = new Thickness(12);
                selectedBorder.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(14) };

                var checkImage = new Image
                {
                    Source = ImageSource.FromFile("checkbox_g_48.png"),
                    Margin = new Thickness(4),
                };
                var checkGrid = new Grid();
                checkGrid.Children.Add(checkImage);
                selectedBorder.Content = checkGrid;
                // The badge is added after itemGrid, so it is drawn on top of the card.
                containerGrid.Children.Add(selectedBorder);

                // The root is returned as object. Each call yields an independent tree with its
                // own name scope and bindings.
                return containerGrid;
            }
        }
    }
}

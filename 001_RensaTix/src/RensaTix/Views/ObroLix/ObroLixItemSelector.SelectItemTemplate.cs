/*
 * Builds in code the visual tree for one item of a selectable list. The item is a pressable card
 * holding a cover image, a title, a description, a date, an owner chip and an access-control chip,
 * with a round check badge laid over its top-right corner. LoadDataTemplate creates new controls
 * on every call and returns the root grid. Every text and image binding is relative to whatever
 * binding context that root grid carries. The touch behavior is bound back to that same context so
 * its commands reach the item. The check badge sits beside the card in the root grid rather than
 * inside it, and the item's selection flag shows or hides it.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixItemSelector : ContentPage
{
    private sealed partial class SelectItemTemplate
    {
        /// <summary>
        /// Returns the root grid typed as object. Each call builds a separate tree, so no control
        /// is shared between two cells.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var containerGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            // The name scope is attached to the root. Within one cell, the root and the cover
            // image can then be looked up by the names registered below, and no other element is
            // registered.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(containerGrid, nameScope);
            nameScope.RegisterName("containerGrid", containerGrid);
            // StyleId is filled with the registered name only when nothing has set it already.
            if (containerGrid.StyleId == null)
                containerGrid.StyleId = "containerGrid";

            // The behavior lives on its own inner grid. Its press effect (opacity 0.9, scale 0.98)
            // therefore acts on the card, while the check badge added later to the root grid is a
            // sibling that stays untouched.
            var touchGrid = new Grid();
            // Durations are in milliseconds: a 250 ms press animation and a 1000 ms hold before a
            // long press fires. ShouldMakeChildrenInputTransparent is false, so the card's
            // children keep receiving input.
            var touchBehavior = new TouchBehavior
            {
                DefaultAnimationDuration = 250,
                DefaultAnimationEasing = Easing.CubicInOut,
                LongPressDuration = 1000,
                PressedOpacity = 0.9,
                PressedScale = 0.98,
                ShouldMakeChildrenInputTransparent = false
            };
            // A behavior does not take on its host's binding context by itself. It is bound to the
            // root grid's BindingContext, so the command bindings that follow resolve against the
            // item.
            touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
            touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("Command"));
            touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("CommandParam"));
            // Tap and long press both invoke the same Command property. Only the parameter tells
            // them apart: CommandParam for a tap and LongPressCommandParam for a long press.
            touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("Command"));
            touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressCommandParam"));
            touchGrid.Behaviors.Add(touchBehavior);

            // A zero stroke thickness leaves the dark gray stroke invisible. The 2-unit margin is
            // what separates neighbouring cards.
            var outerBorder = new Border
            {
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.Fill,
                Stroke = Brush.DarkGray,
                StrokeThickness = 0d,
                VerticalOptions = LayoutOptions.Fill,
                Margin = new Thickness(2d),
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0d) }
            };

            // The Auto column takes the fixed-size cover. The Star column gives all remaining
            // width to the text and chips.
            var contentGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star)
                },
                RowSpacing = 0d
            };

            // The request of 120 by 120 plus a 4-unit margin on each side makes the Auto column
            // 128 units wide.
            var coverBorder = new Border
            {
                Margin = new Thickness(4d),
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.Fill,
                Stroke = new SolidColorBrush(Color.FromRgb(176, 190, 197)),
                StrokeThickness = 1d,
                VerticalOptions = LayoutOptions.Fill,
                HeightRequest = 120d,
                WidthRequest = 120d,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8d) }
            };

            // AspectFill crops the bound image so it fills the square without distortion.
            var coverImageControl = new Image
            {
                Margin = new Thickness(0d),
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            nameScope.RegisterName("coverImageControl", coverImageControl);
            if (coverImageControl.StyleId == null)
                coverImageControl.StyleId = "coverImageControl";
            coverImageControl.SetBinding(Image.SourceProperty, new Binding("CoverImage"));
            coverBorder.Content = coverImageControl;
            contentGrid.Children.Add(coverBorder);

            // Despite its name this is a Grid. The Star row holds the text block, and the Auto row
            // keeps the footer chips at the bottom of the card.
            var infoStackLayout = new Grid
            {
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto)
                },
                Margin = new Thickness(4d)
            };
            Grid.SetColumn(infoStackLayout, 1);

            // Three Auto rows spaced 8 apart. Children are added out of order below, but their row
            // settings place the title in row 0, the description in row 1 and the date in row 2.
            var titleDateStackLayout = new Grid
            {
                Margin = new Thickness(12d, 2d, 12d, 8d),
                RowSpacing = 8d,
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                }
            };

            // Smallest text on the card. It is tail-truncated to one line so a long date string
            // cannot push the rows apart.
            var dateLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 11d,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                TextColor = Color.FromRgb(38, 50, 56),
                VerticalOptions = LayoutOptions.Start,
                FontFamily = "PretendardLight"
            };
            Grid.SetRow(dateLabel, 2);
            dateLabel.SetBinding(Label.TextProperty, new Binding("Date"));
            titleDateStackLayout.Children.Add(dateLabel);

            // Largest text on the card, one line with tail truncation. It uses the default font
            // family, unlike the date and description.
            var titleLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 14d,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                TextColor = Colors.Black,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(titleLabel, 0);
            titleLabel.SetBinding(Label.TextProperty, new Binding("TitleText"));
            titleDateStackLayout.Children.Add(titleLabel);

            // Single line at 12 units, so the three rows keep a fixed height whatever the text
            // length.
            var descriptionLabel = new Label
            {
                FontSize = 12d,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                TextColor = Color.FromRgb(38, 50, 56),
                VerticalOptions = LayoutOptions.Start,
                FontFamily = "PretendardLight"
            };
            Grid.SetRow(descriptionLabel, 1);
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("DescriptionText"));
            titleDateStackLayout.Children.Add(descriptionLabel);

            infoStackLayout.Children.Add(titleDateStackLayout);

            // The Star column in position 1 absorbs the leftover width. This pushes the owner chip
            // to the left edge and the access chip in column 2 to the right.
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
                Margin = new Thickness(4d)
            };
            // Row 1 is the info grid's Auto row, under the Star row holding the text.
            Grid.SetRow(footerGrid, 1);

            // Pill-shaped owner chip. With no column set it stays in footer column 0.
            var accessControlAssetStackLayout = new Border
            {
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.Fill,
                Stroke = Brush.LightGray,
                StrokeThickness = 1d,
                VerticalOptions = LayoutOptions.Fill,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(28d) }
            };

            // The right margin keeps the owner name clear of the chip's rounded edge.
            var ownerGrid = new Grid
            {
                Margin = new Thickness(0d, 0d, 8d, 0d),
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto)
                }
            };

            // The corner radius of 32 is larger than half the 22-unit image. The border is
            // therefore drawn fully rounded around the owner image.
            var accessControlAssetImageBorder = new Border
            {
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.Center,
                Stroke = Brush.Black,
                StrokeThickness = 1d,
                VerticalOptions = LayoutOptions.Center,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32d) }
            };

            var accessControlAssetImage = new Image
            {
                Aspect = Aspect.AspectFill,
                HeightRequest = 22d,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = 22d
            };
            // The binding path is used exactly as written.
            accessControlAssetImage.SetBinding(Image.SourceProperty, new Binding("ObjetOwnerTImage"));
            accessControlAssetImageBorder.Content = accessControlAssetImage;
            ownerGrid.Children.Add(accessControlAssetImageBorder);

            // Column 1 puts the owner name to the right of the image. CharacterWrap lets a long
            // name break between any two characters.
            var ownerLabel = new Label
            {
                Margin = new Thickness(8d, 0d, 8d, 0d),
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.CharacterWrap,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(ownerLabel, 1);
            // Font and colour are set on the span, not the label. Any text added to this label
            // must go through its spans to keep the styling.
            var ownerSpan = new Span
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12d,
                TextColor = Colors.Black
            };
            ownerSpan.SetBinding(Span.TextProperty, new Binding("ObjetOwner"));
            var ownerText = new FormattedString();
            ownerText.Spans.Add(ownerSpan);
            ownerLabel.FormattedText = ownerText;
            ownerGrid.Children.Add(ownerLabel);

            accessControlAssetStackLayout.Content = ownerGrid;
            footerGrid.Children.Add(accessControlAssetStackLayout);

            // A fixed height of 28 and a right margin of 14 set the access chip's size and its
            // distance from the card edge.
            var accessControlBorder = new Border
            {
                Margin = new Thickness(0d, 0d, 14d, 0d),
                BackgroundColor = Colors.White,
                HeightRequest = 28d,
                HorizontalOptions = LayoutOptions.Start,
                Stroke = Brush.LightGray,
                StrokeThickness = 1d,
                VerticalOptions = LayoutOptions.Center,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32d) }
            };
            Grid.SetColumn(accessControlBorder, 2);

            // The horizontal margin of 18 gives the chip its pill padding around the text.
            var accessControlLabel = new Label
            {
                Margin = new Thickness(18d, 2d, 18d, 2d),
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.CharacterWrap,
                VerticalOptions = LayoutOptions.Center
            };
            var accessControlSpan = new Span
            {
                FontAttributes = FontAttributes.None,
                FontSize = 11d,
                TextColor = Colors.Black
            };
            // Same span pattern as the owner name, but not bold and at 11 units.
            accessControlSpan.SetBinding(Span.TextProperty, new Binding("AccessControlText"));
            var accessControlText = new FormattedString();
            accessControlText.Spans.Add(accessControlSpan);
            accessControlLabel.FormattedText = accessControlText;
            accessControlBorder.Content = accessControlLabel;
            footerGrid.Children.Add(accessControlBorder);

            // The tree is assembled from the inside out, and the card is added to the root before
            // the badge.
            infoStackLayout.Children.Add(footerGrid);
            contentGrid.Children.Add(infoStackLayout);
            outerBorder.Content = contentGrid;
            touchGrid.Children.Add(outerBorder);
            containerGrid.Children.Add(touchGrid);

            // The badge is added to the root after the card, so it draws above it.
            // InputTransparent lets taps on the badge pass through to the card's touch behavior.
            var selectionOverlay = new Border
            {
                HorizontalOptions = LayoutOptions.End,
                InputTransparent = true,
                Background = Brush.Black,
                Stroke = Brush.Black,
                StrokeThickness = 0d,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 24d,
                HeightRequest = 24d,
                Margin = new Thickness(12d),
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32d) }
            };
            // The badge is shown only while the item's IsSelected value is true.
            selectionOverlay.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));

            // The check icon comes from a bundled file. A 4-unit margin inside the 24-unit badge
            // leaves 16 units for the icon.
            var checkImage = new Image
            {
                Source = ImageSource.FromFile("check_cw_100.png"),
                Margin = new Thickness(4d)
            };
            var selectionContentLayout = new Grid();
            selectionContentLayout.Children.Add(checkImage);
            selectionOverlay.Content = selectionContentLayout;
            containerGrid.Children.Add(selectionOverlay);

            // The caller receives the root grid, which already carries the name scope registered
            // above.
            return containerGrid;
        }
    }
}

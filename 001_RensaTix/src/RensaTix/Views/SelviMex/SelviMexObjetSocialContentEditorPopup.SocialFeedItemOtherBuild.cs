/*
 * Builds the visual card for one social feed item in code: a rounded black frame holding a header
 * (avatar, user name, kind icon and kind text), a cover image and a footer (title, description,
 * date), with round close and edit buttons laid over it. Every shown value comes from bindings, so
 * the card takes its content from whatever item becomes its binding context.
 * CreateSocialFeedItemView assembles the tree using the static helpers for touch behaviours, icon
 * buttons and single-span labels, plus FindConverter for a converter looked up by resource key.
 * The card and its close button both run the context's Command and differ only in the parameter
 * they pass.
 */
#pragma warning disable CS0105
using System;
using System.Net.Http;

using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using FFImageLoading;

using RensaTix.Controls;
using DravaRen.Helpers;
using RensaTix.ViewModel;
using RensaTix.Helpers;

using Syncfusion.Maui.Inputs;
using Microsoft.Maui.Controls.Shapes;

using Point = Microsoft.Maui.Graphics.Point;
using Size = Microsoft.Maui.Graphics.Size;
using Colors = Microsoft.Maui.Graphics.Colors;

using MetadataExtractor;
using YoutubeExplode.Common;

using Image = Microsoft.Maui.Controls.Image;
using Microsoft.Maui.Layouts;
using CommunityToolkit.Maui.Behaviors;
using System.Runtime.InteropServices.JavaScript;
using CommunityToolkit.Maui.Converters;
using Syncfusion.Licensing;
using Microsoft.Maui.Platform;
#pragma warning restore CS0105
namespace RensaTix.Views.SelviMex;

public partial class SelviMexObjetSocialContentEditorPopup : Popup<bool> {

    // Builds the card shown for one PELTAVIASocialFeedDataItemViewModel.
    private Grid CreateSocialFeedItemView() {
        // Size comes from the item's ViewHeight and ViewWidth, so the bound item decides how large
        // each card is. This grid is also the source the touch behaviours bind their context to.
        var containerGrid = new Grid();
        containerGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding("ViewHeight"));
        containerGrid.SetBinding(VisualElement.WidthRequestProperty, new Binding("ViewWidth"));
        // A press anywhere on the card runs the item's Command with its CommandParam value.
        containerGrid.Behaviors.Add(CreateFeedItemTouchBehavior(containerGrid, "CommandParam"));

        var cardBorder = new Border {
            BackgroundColor = Colors.Black,
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = Brush.WhiteSmoke,
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) }
        };

        // With no rows or columns, the content and both buttons share one cell and stack in the
        // order added, so the buttons added later draw on top of the card.
        var overlayGrid = new Grid();

        // The header and footer rows take only their content's height. The Star middle row gives
        // the cover image all remaining height.
        var contentGrid = new Grid {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto))
        };

        // Header: avatar, user name, kind icon and kind text
        var headerBorder = new Border {
            Padding = new Thickness(4),
            BackgroundColor = Colors.Black,
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = Brush.DarkGray,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Start,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12, 12, 0, 0) }
        };

        // The trailing Star column takes the leftover width, so the three Auto columns pack to the
        // left. The header's height is fixed at 38.
        var headerGrid = new Grid {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)),
            HeightRequest = 38
        };

        // A corner radius of 32 on a 28 by 28 image rounds the avatar into a circle.
        var avatarBorder = new Border {
            Margin = new Thickness(0),
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.Center,
            Stroke = Brush.WhiteSmoke,
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Center,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
        };
        Grid.SetColumn(avatarBorder, 0);
        var avatarImage = new Image {
            Aspect = Aspect.AspectFill,
            IsOpaque = true,
            HeightRequest = 28,
            WidthRequest = 28
        };
        avatarImage.SetBinding(Image.SourceProperty, new Binding("UserTImage"));
        avatarBorder.Content = avatarImage;
        headerGrid.Children.Add(avatarBorder);

        var userNameLabel = CreateSpanLabel("UserName", 14);
        Grid.SetColumn(userNameLabel, 1);
        // The right margin of 12 keeps a gap before the kind icon. The single line,
        // tail-truncated, stops a long name from pushing the kind out of view.
        userNameLabel.Margin = new Thickness(6, 0, 12, 0);
        userNameLabel.LineBreakMode = LineBreakMode.TailTruncation;
        userNameLabel.VerticalOptions = LayoutOptions.Center;
        userNameLabel.MaxLines = 1;
        headerGrid.Children.Add(userNameLabel);

        // The nested grid keeps icon and kind text together in header column 2. The icon stays in
        // its default column 0 and the text goes in column 1.
        var kindGrid = new Grid {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto))
        };
        Grid.SetColumn(kindGrid, 2);

        var kindIconBorder = new Border {
            BackgroundColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.Center,
            Stroke = Brush.WhiteSmoke,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Center,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
        };
        var kindIconGrid = new Grid();
        var kindIconImage = new Image {
            HeightRequest = 24,
            WidthRequest = 24,
            IsOpaque = true
        };
        kindIconImage.SetBinding(Image.SourceProperty, new Binding("IconImage"));
        kindIconGrid.Children.Add(kindIconImage);
        kindIconBorder.Content = kindIconGrid;
        kindGrid.Children.Add(kindIconBorder);

        var kindLabel = CreateSpanLabel("KindText", 14);
        Grid.SetColumn(kindLabel, 1);
        kindLabel.Margin = new Thickness(4, 0, 12, 0);
        kindLabel.LineBreakMode = LineBreakMode.CharacterWrap;
        kindLabel.VerticalOptions = LayoutOptions.Center;
        kindGrid.Children.Add(kindLabel);

        headerGrid.Children.Add(kindGrid);
        headerBorder.Content = headerGrid;
        contentGrid.Children.Add(headerBorder);

        // Cover image
        var coverImage = new Image {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Aspect = Aspect.AspectFill,
            IsOpaque = true
        };
        // AspectFill crops the cover to fill the whole Star row without letterboxing.
        Grid.SetRow(coverImage, 1);
        coverImage.SetBinding(Image.SourceProperty, new Binding("Coverimage"));
        contentGrid.Children.Add(coverImage);

        // Footer: title, description and date
        var footerBorder = new Border {
            Padding = new Thickness(6, 6, 6, 16),
            BackgroundColor = Colors.Black,
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = Brush.LightGray,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0, 0, 12, 12) }
        };
        Grid.SetRow(footerBorder, 2);

        var footerGrid = new Grid {
            Padding = new Thickness(8, 0, 0, 0),
            BackgroundColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.Fill,
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
            RowSpacing = 4,
            VerticalOptions = LayoutOptions.Start
        };

        var titleLabel = CreateSpanLabel("TitleText", 14, FontAttributes.Bold);
        Grid.SetRow(titleLabel, 0);
        titleLabel.Padding = new Thickness(0);
        titleLabel.LineBreakMode = LineBreakMode.CharacterWrap;
        footerGrid.Children.Add(titleLabel);

        var descriptionLabel = CreateSpanLabel("DescriptionText", 10, fontFamily: "PretendardLight");
        Grid.SetRow(descriptionLabel, 1);
        descriptionLabel.Padding = new Thickness(0);
        descriptionLabel.LineBreakMode = LineBreakMode.TailTruncation;
        // Description is capped at two lines and ends in an ellipsis when longer.
        descriptionLabel.MaxLines = 2;
        footerGrid.Children.Add(descriptionLabel);

        var dateLabel = CreateSpanLabel("MediaDate", 11);
        Grid.SetRow(dateLabel, 2);
        dateLabel.Padding = new Thickness(4);
        // Visibility is bound to the same MediaDate path through the converter found under
        // IsNotNullOrEmptyConverter. See FindConverter for where the key is searched.
        dateLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("MediaDate", converter: FindConverter("IsNotNullOrEmptyConverter")));
        dateLabel.LineBreakMode = LineBreakMode.CharacterWrap;
        footerGrid.Children.Add(dateLabel);

        footerBorder.Content = footerGrid;
        contentGrid.Children.Add(footerBorder);

        overlayGrid.Children.Add(contentGrid);

        // Close button (top right)
        var closeBorder = CreateRoundIconButton("exit_w_100.png", LayoutOptions.Start);
        // The close button runs the same Command as the card but passes MenuCommandParam. Its
        // context still comes from containerGrid, so it acts on the same item.
        closeBorder.Behaviors.Add(CreateFeedItemTouchBehavior(containerGrid, "MenuCommandParam"));
        overlayGrid.Children.Add(closeBorder);

        // Edit button (bottom right)
        var editBorder = CreateRoundIconButton("edit_w64.png", LayoutOptions.End);
        // The helper's End horizontal option, with End vertical here, puts this button in the
        // bottom right corner.
        overlayGrid.Children.Add(editBorder);

        cardBorder.Content = overlayGrid;
        containerGrid.Children.Add(cardBorder);
        return containerGrid;
    }

    /// <summary>
    /// Binding the behaviour's BindingContext to the card grid's context makes the Command and
    /// parameter paths resolve against the card's item, even when the behaviour sits on a child
    /// such as the close button.
    /// </summary>
    private static TouchBehavior CreateFeedItemTouchBehavior(Grid containerGrid, string commandParamPath) {
        // A zero animation duration makes the press feedback instant. Pressed opacity stays at 1
        // and the scale drops only to 0.98, so the only visible feedback is a slight shrink. A
        // long press needs 1000 ms.
        var touchBehavior = new TouchBehavior {
            DefaultAnimationDuration = 0,
            DefaultAnimationEasing = Easing.CubicInOut,
            LongPressDuration = 1000,
            PressedOpacity = 1,
            PressedScale = 0.98,
            ShouldMakeChildrenInputTransparent = false
        };
        touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
        touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("Command"));
        touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding(commandParamPath));
        return touchBehavior;
    }

    /// <summary>
    /// Start gives the top right corner and End the bottom right, because HorizontalOptions is
    /// always End. A corner radius of 42 exceeds half of 38, so the button renders as a circle. An
    /// opacity of 0.6 lets the cover show through.
    /// </summary>
    private static Border CreateRoundIconButton(string iconFile, LayoutOptions verticalOptions) {
        return new Border {
            BackgroundColor = Colors.Black,
            Stroke = Brush.White,
            StrokeThickness = 1,
            WidthRequest = 38,
            HeightRequest = 38,
            VerticalOptions = verticalOptions,
            HorizontalOptions = LayoutOptions.End,
            Margin = new Thickness(4),
            Opacity = 0.6,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(42) },
            Content = new Image {
                HorizontalOptions = LayoutOptions.Fill,
                Source = ImageSource.FromFile(iconFile),
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.AspectFit,
                Margin = new Thickness(8),
                IsOpaque = true
            }
        };
    }

    /// <summary>
    /// Returns a label whose only content is one white span, with the span's text bound to
    /// textPath. The text is set through a span so that size, weight and family are styled on the
    /// span itself.
    /// </summary>
    private static Label CreateSpanLabel(string textPath, double fontSize, FontAttributes fontAttributes = FontAttributes.None, string fontFamily = null) {
        var span = new Span {
            FontAttributes = fontAttributes,
            FontSize = fontSize,
            TextColor = Colors.White
        };
        span.SetBinding(Span.TextProperty, new Binding(textPath));
        // A null family leaves the span on the default font.
        if (fontFamily != null) {
            span.FontFamily = fontFamily;
        }

        var formattedString = new FormattedString();
        formattedString.Spans.Add(span);
        return new Label { FormattedText = formattedString };
    }

    /// <summary>
    /// Searches the popup's own Resources first, then the application's. The null-conditional with
    /// ?? false treats a missing Application.Current as not found. The result is null when the key
    /// is absent or its value is not an IValueConverter.
    /// </summary>
    private IValueConverter FindConverter(string key) {
        if (Resources.TryGetValue(key, out var value) || (Application.Current?.Resources.TryGetValue(key, out value) ?? false)) {
            return value as IValueConverter;
        }
        return null;
    }
}

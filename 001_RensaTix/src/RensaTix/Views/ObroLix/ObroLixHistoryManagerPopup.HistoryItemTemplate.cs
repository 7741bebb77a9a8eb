/*
 * Builds, in code, the view shown for each entry of the popup's history list. A factory wraps the
 * view builder in a DataTemplate, and the builder assembles a container grid that holds a
 * touchable card plus a selection badge drawn over it. Every changing value is bound to an
 * ObroLixHistoryItemViewModel property through the inherited binding context, so the view keeps no
 * state of its own. Tap and long press both go to the item's Command and differ only in the
 * parameter they pass.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixHistoryManagerPopup : Popup<bool>
{
    #region 생성자

    /// <summary>
    /// 팝업 생성자
    /// </summary>
    // The parameterless constructor stands in ObroLixHistoryManagerPopup.SelectedItems.cs.

    #endregion

    #region 템플릿

    /// <summary>
    /// 기록 항목 템플릿
    /// </summary>
    private static DataTemplate CreateHistoryItemTemplate()
    {
        // Passing the method rather than a built view makes the template call
        // CreateHistoryItemView once for each realized item, so no controls are shared between
        // rows.
        return new DataTemplate(CreateHistoryItemView);
    }

    /// <summary>
    /// 기록 항목 화면 생성
    /// </summary>
    private static View CreateHistoryItemView()
    {
        var containerGrid = new Grid
        {
            StyleId = "containerGrid",
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };

        // Each generated item gets its own NameScope, so the names "containerGrid" and
        // "coverImageControl" registered here are unique per row; registering them in one shared
        // scope would clash as soon as a second item is built.
        var nameScope = new NameScope();
        NameScope.SetNameScope(containerGrid, nameScope);
        ((INameScope)nameScope).RegisterName("containerGrid", containerGrid);

        // 터치 / 롱프레스 처리
        var touchBehavior = new TouchBehavior
        {
            DefaultAnimationDuration = 250,
            DefaultAnimationEasing = Easing.CubicInOut,
            LongPressDuration = 1000,
            PressedOpacity = 0.9,
            PressedScale = 0.98,
            ShouldMakeChildrenInputTransparent = false
        };
        // The behavior's BindingContext is bound explicitly to the container's BindingContext, so
        // the item view model reaches the behavior; without it, the command bindings below would
        // have no source.
        touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
        // Compiled, typed bindings: each lambda reads a property from the
        // ObroLixHistoryItemViewModel that the list assigns as the item's BindingContext.
        touchBehavior.SetBinding(TouchBehavior.CommandProperty, static (ObroLixHistoryItemViewModel vm) => vm.Command);
        touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, static (ObroLixHistoryItemViewModel vm) => vm.CommandParam);
        // A long press, after the 1000 ms LongPressDuration, runs the same Command as a tap; the
        // handler tells them apart only by receiving LongPressCommandParam instead of
        // CommandParam.
        touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, static (ObroLixHistoryItemViewModel vm) => vm.Command);
        touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, static (ObroLixHistoryItemViewModel vm) => vm.LongPressCommandParam);

        // The behavior sits on this inner grid rather than the container, so the press animation
        // (scale 0.98, opacity 0.9) affects the card but not the selection badge, which is added
        // to the container as a sibling.
        var touchGrid = new Grid();
        touchGrid.Behaviors.Add(touchBehavior);

        var itemBorder = new Border
        {
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = Brush.DarkGray,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Fill,
            Margin = new Thickness(2),
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0) }
        };

        // Two columns: the cover takes its Auto width (120 plus a 4-unit margin on each side, 128
        // in total), and the content area gets the remaining Star width.
        var itemGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)
            },
            RowSpacing = 0
        };

        // 표지 이미지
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

        // Registered by name in this item's scope, so it can be found by name within that item.
        var coverImageControl = new Image
        {
            StyleId = "coverImageControl",
            Margin = new Thickness(0),
            Aspect = Aspect.AspectFill,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        ((INameScope)nameScope).RegisterName("coverImageControl", coverImageControl);
        // AspectFill crops the bound cover image to fill the fixed 120 by 120 rounded frame
        // without distortion.
        coverImageControl.SetBinding(Image.SourceProperty, static (ObroLixHistoryItemViewModel vm) => vm.CoverImage);
        coverBorder.Content = coverImageControl;
        itemGrid.Children.Add(coverBorder);

        // 내용 영역
        var contentGrid = new Grid
        {
            VerticalOptions = LayoutOptions.Fill,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            },
            Margin = new Thickness(4)
        };
        // Column 1 is the Star column, so the text and info block stretches over the width left
        // beside the cover.
        Grid.SetColumn(contentGrid, 1);

        // Three Auto rows, 8 units apart, stack the timestamp, title and abstract from top to
        // bottom.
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

        // The timestamp and title are each held to a single line and cut off with an ellipsis, so
        // long values never grow the row.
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
        timeStampLabel.SetBinding(Label.TextProperty, static (ObroLixHistoryItemViewModel vm) => vm.TimeStamp);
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
        titleLabel.SetBinding(Label.TextProperty, static (ObroLixHistoryItemViewModel vm) => vm.TitleText);
        textGrid.Children.Add(titleLabel);

        // The abstract may wrap to at most three lines before it is truncated at the tail.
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
        abstractLabel.SetBinding(Label.TextProperty, static (ObroLixHistoryItemViewModel vm) => vm.AbstractText);
        textGrid.Children.Add(abstractLabel);

        contentGrid.Children.Add(textGrid);

        // 사용자 / 종류 영역
        var infoGrid = new Grid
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
        // Row 1 of contentGrid places the user and kind chips below the text block.
        Grid.SetRow(infoGrid, 1);

        // No column is set, so the user chip lands in column 0; the empty Star column 1 acts as a
        // spacer that pushes the kind chip to column 2, and no child is placed in column 3.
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

        // A corner radius of 32 on a 30 by 30 image rounds it into a circle for the avatar.
        var userImageBorder = new Border
        {
            BackgroundColor = Colors.Black,
            HorizontalOptions = LayoutOptions.Center,
            Stroke = Brush.White,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Center,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
        };

        var userImage = new Image
        {
            Aspect = Aspect.AspectFill,
            HeightRequest = 30,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 30
        };
        userImage.SetBinding(Image.SourceProperty, static (ObroLixHistoryItemViewModel vm) => vm.UserTImage);
        userImageBorder.Content = userImage;
        userGrid.Children.Add(userImageBorder);

        // The user name is bound on a Span inside FormattedText instead of on the label's Text.
        var userSpan = new Span
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 14,
            TextColor = Colors.Black
        };
        userSpan.SetBinding(Span.TextProperty, static (ObroLixHistoryItemViewModel vm) => vm.User);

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
        // Column 1 puts the name beside the avatar in column 0; the 8-unit right margin of
        // userGrid keeps the text off the chip's rounded edge.
        Grid.SetColumn(userLabel, 1);
        userGrid.Children.Add(userLabel);

        userBorder.Content = userGrid;
        infoGrid.Children.Add(userBorder);

        // Height 32 with corner radius 32 gives the kind tag a pill shape; the 14-unit right
        // margin spaces it from the card edge.
        var kindBorder = new Border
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
        Grid.SetColumn(kindBorder, 2);

        var kindSpan = new Span
        {
            FontAttributes = FontAttributes.None,
            FontSize = 11,
            TextColor = Colors.Black
        };
        // The kind text is bound to ObroLixKind at a smaller, non-bold size than the user name.
        kindSpan.SetBinding(Span.TextProperty, static (ObroLixHistoryItemViewModel vm) => vm.ObroLixKind);

        var kindLabel = new Label
        {
            Margin = new Thickness(18, 2, 18, 2),
            HorizontalTextAlignment = TextAlignment.Start,
            LineBreakMode = LineBreakMode.CharacterWrap,
            VerticalOptions = LayoutOptions.Center,
            FormattedText = new FormattedString { Spans = { kindSpan } }
        };
        kindBorder.Content = kindLabel;
        infoGrid.Children.Add(kindBorder);

        // Assembly runs from the inside out: the content goes into the item grid, the item grid
        // into the card border, the card into the touch grid, and the touch grid into the
        // container.
        contentGrid.Children.Add(infoGrid);
        itemGrid.Children.Add(contentGrid);
        itemBorder.Content = itemGrid;
        touchGrid.Children.Add(itemBorder);
        // The touch grid is added before selectedBorder, so the badge is drawn above the card in
        // the same grid cell.
        containerGrid.Children.Add(touchGrid);

        // 선택 표시
        var selectedBorder = new Border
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
        // IsSelected switches the badge on and off; InputTransparent lets taps on the badge reach
        // the card underneath, so a selected item still responds to touch.
        selectedBorder.SetBinding(VisualElement.IsVisibleProperty, static (ObroLixHistoryItemViewModel vm) => vm.IsSelected);

        var checkGrid = new Grid();
        // The check icon is a fixed packaged file and is identical for every item; only the
        // badge's visibility is bound.
        checkGrid.Children.Add(new Image
        {
            Source = ImageSource.FromFile("checkbox_g_48.png"),
            Margin = new Thickness(4)
        });
        selectedBorder.Content = checkGrid;
        containerGrid.Children.Add(selectedBorder);

        // The container is returned with all bindings unresolved; they take effect once the list
        // assigns the item's BindingContext.
        return containerGrid;
    }

    #endregion
}

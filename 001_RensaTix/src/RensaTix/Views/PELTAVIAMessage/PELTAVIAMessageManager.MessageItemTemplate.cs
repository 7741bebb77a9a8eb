using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using RensaTix.ViewModel;
using Microsoft.Maui.Layouts;
using CommunityToolkit.Maui.Behaviors;
using Syncfusion.Maui.Inputs;
using CommunityToolkit.Maui.Views;
using DravaRen.Helpers;
using Microsoft.Maui.Controls.Shapes;
#if IOS
using Foundation;
using UIKit;
#elif ANDROID
using Android.Views;
using Android.Widget;
#endif

#if TEST_SIMULATION
using DravaRen.Simulation.OPC;
#else
#endif
namespace RensaTix.Views.PELTAVIAMessage;

public partial class PELTAVIAMessageManager : ContentPage
{
    CancellationTokenSource selectionChangeCancellationTokenSource = new ();

    object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        return null;
    }

    DataTemplate CreateMessageItemTemplate() => new DataTemplate(() =>
    {
        var containerGrid = new Grid
        {
            Margin = new Thickness(0),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };

        var itemTouchBehavior = new TouchBehavior
        {
            DefaultAnimationDuration = 250,
            DefaultAnimationEasing = Easing.CubicInOut,
            LongPressDuration = 1000,
            PressedOpacity = 0.9,
            PressedScale = 0.98,
            ShouldMakeChildrenInputTransparent = false
        };
        itemTouchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding(nameof(BindingContext), source: containerGrid));
        itemTouchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.Command)));
        itemTouchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.CommandParam)));
        itemTouchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.Command)));
        itemTouchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.LongPressCommandParam)));
        containerGrid.Behaviors.Add(itemTouchBehavior);

        var cardBorder = new Border
        {
            HorizontalOptions = LayoutOptions.Fill,
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Fill,
            Margin = new Thickness(4, 2, 4, 2),
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) }
        };
        cardBorder.SetAppTheme(VisualElement.BackgroundColorProperty, FindResource("White"), FindResource("Black"));
        cardBorder.SetAppTheme(Border.StrokeProperty, FindResource("Gray300"), FindResource("Gray300"));

        var cardGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            },
            RowSpacing = 2
        };

        // Header: sender, date and "more" button
        var headerGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto)
            },
            HeightRequest = 44
        };

        var senderGrid = new Grid
        {
            Margin = new Thickness(4, 0, 4, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)
            },
            ColumnSpacing = 8
        };
        Grid.SetColumn(senderGrid, 0);

        var senderIconBorder = new Border
        {
            HeightRequest = 32,
            HorizontalOptions = LayoutOptions.Fill,
            InputTransparent = true,
            Stroke = Brush.Black,
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 32,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
        };
        var senderIcon = new Image
        {
            Aspect = Aspect.AspectFill,
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            IsOpaque = true
        };
        senderIcon.SetBinding(Image.SourceProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.SenderIcon)));
        senderIconBorder.Content = senderIcon;
        senderGrid.Children.Add(senderIconBorder);

        var senderTextGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            },
            RowSpacing = 1,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(senderTextGrid, 1);

        var senderNameLabel = new Label
        {
            FontSize = 14,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Center
        };
        senderNameLabel.SetBinding(Label.FontAttributesProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.CurrentFontAttributes)));
        senderNameLabel.SetBinding(Label.TextProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.SenderName)));
        senderNameLabel.SetAppTheme(Label.TextColorProperty, FindResource("Black"), FindResource("White"));
        senderTextGrid.Children.Add(senderNameLabel);

        var dateLabel = new Label
        {
            FontSize = 11,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(dateLabel, 1);
        dateLabel.SetBinding(Label.TextProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.DateText)));
        dateLabel.SetAppTheme(Label.TextColorProperty, FindResource("Gray900"), FindResource("Gray100"));
        senderTextGrid.Children.Add(dateLabel);

        senderGrid.Children.Add(senderTextGrid);
        headerGrid.Children.Add(senderGrid);

        var moreBorder = new Border
        {
            Margin = new Thickness(0),
            HorizontalOptions = LayoutOptions.Fill,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 42,
            HeightRequest = 42,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
        };
        Grid.SetColumn(moreBorder, 2);
        moreBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.Command), converter: (IValueConverter)FindResource("IsNotNullConverter")));

        var moreTouchBehavior = new TouchBehavior
        {
            DefaultAnimationDuration = 250,
            DefaultAnimationEasing = Easing.CubicInOut,
            PressedOpacity = 0.4,
            PressedScale = 0.98,
            ShouldMakeChildrenInputTransparent = false
        };
        moreTouchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding(nameof(BindingContext), source: containerGrid));
        moreTouchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.Command)));
        moreTouchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.MoreMneuCommandParam)));
        moreBorder.Behaviors.Add(moreTouchBehavior);

        var moreGrid = new Grid();
        moreGrid.SetAppTheme(VisualElement.BackgroundColorProperty, FindResource("White"), FindResource("Black"));

        var moreImage = new Image
        {
            Margin = new Thickness(2),
            Aspect = Aspect.AspectFit,
            HeightRequest = 22,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 22
        };
        moreImage.SetAppTheme<ImageSource>(Image.SourceProperty, "more_b_100.png", "more_w_64.png");
        moreGrid.Children.Add(moreImage);
        moreBorder.Content = moreGrid;
        headerGrid.Children.Add(moreBorder);

        cardGrid.Children.Add(headerGrid);

        // Body: cover image, title and text
        var bodyGrid = new Grid
        {
            Margin = new Thickness(4, 0, 0, 0),
            VerticalOptions = LayoutOptions.Fill,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)
            }
        };
        Grid.SetRow(bodyGrid, 1);

        var coverGrid = new Grid();
        coverGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.CoverImage), converter: (IValueConverter)FindResource("IsNotNullConverter")));

        var coverBorder = new Border
        {
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = Brush.White,
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Fill,
            Margin = new Thickness(4, 6, 4, 6),
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(16) }
        };
        var coverImage = new Image
        {
            WidthRequest = 100
        };
        coverImage.SetBinding(Image.SourceProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.CoverImage)));
        coverBorder.Content = coverImage;
        coverGrid.Children.Add(coverBorder);
        bodyGrid.Children.Add(coverGrid);

        var textGrid = new Grid
        {
            Margin = new Thickness(8),
            RowSpacing = 8,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };
        Grid.SetColumn(textGrid, 1);

        var titleLabel = new Label
        {
            FontSize = 16,
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Start,
            LineBreakMode = LineBreakMode.TailTruncation,
            MaxLines = 3,
            VerticalOptions = LayoutOptions.Start
        };
        Grid.SetRow(titleLabel, 0);
        titleLabel.SetBinding(Label.FontAttributesProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.CurrentFontAttributes)));
        titleLabel.SetBinding(Label.TextProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.TitleText)));
        titleLabel.SetAppTheme(Label.TextColorProperty, FindResource("Black"), FindResource("White"));
        textGrid.Children.Add(titleLabel);

        var separator = new BoxView
        {
            HeightRequest = 1,
            BackgroundColor = Colors.LightGray
        };
        Grid.SetRow(separator, 1);
        textGrid.Children.Add(separator);

        var contentLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Start,
            LineBreakMode = LineBreakMode.TailTruncation,
            MaxLines = 4,
            FontSize = 12,
            VerticalOptions = LayoutOptions.Start,
            FontFamily = "PretendardLight"
        };
        Grid.SetRow(contentLabel, 2);
        contentLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.ContentToDisplayText), converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));
        contentLabel.SetAppTheme(Label.TextColorProperty, FindResource("Black"), FindResource("White"));
        contentLabel.SetBinding(Label.TextProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.ContentToDisplayText)));
        textGrid.Children.Add(contentLabel);

        bodyGrid.Children.Add(textGrid);
        cardGrid.Children.Add(bodyGrid);

        // Footer: status icons and message kind tag
        var footerGrid = new Grid
        {
            Margin = new Thickness(4, 0, 0, 8)
        };
        Grid.SetRow(footerGrid, 2);

        var iconsGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },
            ColumnSpacing = 8
        };
        Grid.SetColumn(iconsGrid, 1);

        var infoIcon = new Image
        {
            Aspect = Aspect.AspectFill,
            HeightRequest = 22,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 22
        };
        Grid.SetColumn(infoIcon, 0);
        infoIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.IconFuncInfo), converter: (IValueConverter)FindResource("IsNotNullConverter")));
        infoIcon.SetBinding(Image.SourceProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.IconFuncInfo)));
        iconsGrid.Children.Add(infoIcon);

        var checkIcon = new Image
        {
            Aspect = Aspect.AspectFill,
            HeightRequest = 22,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 22
        };
        Grid.SetColumn(checkIcon, 1);
        checkIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.IconFuncCheck), converter: (IValueConverter)FindResource("IsNotNullConverter")));
        checkIcon.SetBinding(Image.SourceProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.IconFuncCheck)));
        iconsGrid.Children.Add(checkIcon);

        var kindBorder = new Border
        {
            Margin = new Thickness(0, 0, 12, 0),
            HeightRequest = 24,
            HorizontalOptions = LayoutOptions.Center,
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Center,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
        };
        Grid.SetColumn(kindBorder, 4);
        kindBorder.SetBinding(VisualElement.BackgroundColorProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.MsgKColor)));
        kindBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.MsgKind), converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));
        kindBorder.SetAppTheme(Border.StrokeProperty, FindResource("Black"), FindResource("White"));

        var kindGrid = new Grid
        {
            Margin = new Thickness(8, 0, 12, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)
            },
            ColumnSpacing = 4
        };

        var kindIcon = new Image
        {
            Margin = new Thickness(0),
            Aspect = Aspect.AspectFit,
            HeightRequest = 16,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 16,
            IsOpaque = true
        };
        kindIcon.SetBinding(Image.SourceProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.MsgKIcon)));
        kindGrid.Children.Add(kindIcon);

        var kindLabel = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 10,
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Start,
            LineBreakMode = LineBreakMode.TailTruncation,
            MaxLines = 1,
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(kindLabel, 1);
        kindLabel.SetBinding(Label.TextProperty, new Binding(nameof(PELTAVIAMessageItemViewModel.MsgKind)));
        kindGrid.Children.Add(kindLabel);

        kindBorder.Content = kindGrid;
        iconsGrid.Children.Add(kindBorder);
        footerGrid.Children.Add(iconsGrid);
        cardGrid.Children.Add(footerGrid);

        cardBorder.Content = cardGrid;
        containerGrid.Children.Add(cardBorder);
        return containerGrid;
    });
}

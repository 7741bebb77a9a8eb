/*
 * Builds in code the item view for a social feed list. The root grid is sized from the collection
 * view, and its tap and mouse-swipe commands are bound to the item's data. The grid holds two
 * stacked layers, each showing the same bottom strip of date, place and title. The image layer
 * shows when IsVideoPlayMode is false, and the video layer shows when it is true. The root gets
 * its own name scope, so "containerItemGrid" and "videoPlayer" can be looked up by name.
 * Converters are looked up in this dictionary first, then in the application resources.
 */
namespace RensaTix.Views.SelviMex;

using RensaTix.Controls;
using RensaTix.Views.Common;
using Microsoft.Maui.Controls.Shapes;
using RestSharp;
using Syncfusion.Maui.Buttons;
using RensaTix.Models;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    internal View CreateSocialFeedItemView(VisualElement collectionViewSocialFeed)
    {
        var containerItemGrid = new Grid
        {
            StyleId = "containerItemGrid",
            HorizontalOptions = LayoutOptions.Fill,
            Margin = new Thickness(2)
        };
        // Height follows the collection view's HeightRequest, but width follows its laid-out
        // Width, so each item spans the list's actual width.
        containerItemGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding("HeightRequest", source: collectionViewSocialFeed));
        containerItemGrid.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width", source: collectionViewSocialFeed));

        var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        // These bindings have no source, so they resolve against the item's BindingContext, which
        // is the feed item the collection view assigns.
        tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("Command"));
        tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("CommandParam"));
        containerItemGrid.GestureRecognizers.Add(tapGesture);

        var swipeBehavior = new MouseSwipeBehavior();
        swipeBehavior.SetValue(MouseSwipeBehavior.ThresholdProperty, 20d);
        // Behaviors do not inherit a BindingContext in MAUI, so the grid's context is bound in
        // explicitly; otherwise SwipeCommand would never resolve.
        swipeBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerItemGrid));
        swipeBehavior.SetBinding(MouseSwipeBehavior.SwipeCommandProperty, new Binding("SwipeCommand"));
        // One SwipeCommand handles both directions and tells them apart by these fixed string
        // parameters.
        swipeBehavior.SetValue(MouseSwipeBehavior.LeftCommandParameterProperty, "SwipeLeft");
        swipeBehavior.SetValue(MouseSwipeBehavior.RightCommandParameterProperty, "SwipeRight");
        swipeBehavior.SetValue(MouseSwipeBehavior.IsEnabledProperty, true);
        containerItemGrid.Behaviors.Add(swipeBehavior);

        // Image mode
        var coverImage = new Image
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Aspect = Aspect.AspectFill,
            IsOpaque = true
        };
        coverImage.SetBinding(Image.SourceProperty, new Binding("Coverimage"));

        var coverGrid = new Grid
        {
            BackgroundColor = Colors.Black,
            MinimumWidthRequest = 200,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        // The cover's margin comes from the item's FeedItemThickness, so spacing can differ per
        // item.
        coverGrid.SetBinding(View.MarginProperty, new Binding("FeedItemThickness"));
        coverGrid.Children.Add(coverImage);

        var imageBorder = CreateFeedItemBorder();
        // The video layer below binds the same flag without inversion, so only one layer is
        // visible for any value of IsVideoPlayMode.
        imageBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVideoPlayMode", converter: GetConverter("InvertedBoolConverter")));
        imageBorder.Content = new Grid { Children = { coverGrid, CreateMediaInfoGrid() } };
        containerItemGrid.Children.Add(imageBorder);

        // Video mode
        var videoPlayer = new CommonHybridWebViewVideoPlayer
        {
            StyleId = "videoPlayer",
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        // The player gets the grid's context explicitly so its three bindings resolve against the
        // same feed item as the rest of the template.
        videoPlayer.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerItemGrid));
        // TwoWay lets the player write its play state back into IsVideoPlay.
        videoPlayer.SetBinding(CommonHybridWebViewVideoPlayer.IsPlayProperty, new Binding("IsVideoPlay", BindingMode.TwoWay));
        videoPlayer.SetBinding(CommonHybridWebViewVideoPlayer.SourceProperty, new Binding("VideoSource"));

        var videoGrid = new Grid
        {
            Children =
            {
                CreateFeedItemBorder(),
                new Grid { Children = { videoPlayer, CreateMediaInfoGrid() } }
            }
        };
        videoGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVideoPlayMode"));
        containerItemGrid.Children.Add(videoGrid);

        // A name scope on the template root lets callers find the player and grid by name within
        // one item rather than across the whole page.
        var nameScope = new Microsoft.Maui.Controls.Internals.NameScope();
        Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(containerItemGrid, nameScope);
        ((Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("containerItemGrid", containerItemGrid);
        ((Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("videoPlayer", videoPlayer);

        return containerItemGrid;
    }

    /// <summary>
    /// A new Border is created on every call because a view can have only one parent, and each
    /// layer needs its own.
    /// </summary>
    private static Border CreateFeedItemBorder() => new Border
    {
        BackgroundColor = Colors.White,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill,
        Stroke = new SolidColorBrush(Color.FromArgb("#F5F5F5")),
        StrokeThickness = 1,
        StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(1) }
    };

    private Grid CreateMediaInfoGrid()
    {
        var mediaInfoGrid = new Grid
        {
            Margin = new Thickness(10, 4, 10, 4),
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Fill,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)
            },
            ColumnSpacing = 8
        };
        // The first two columns size to their content, and the title takes the remaining width.
        // The date label is the only one left untruncated.
        mediaInfoGrid.Add(CreateMediaInfoItem("MediaDate", "clock_b_64.png", "MediaDate", 10, false), 0);
        mediaInfoGrid.Add(CreateMediaInfoItem("MediaPlace", "location_b_64.png", "MediaPlace", 10, true), 1);
        mediaInfoGrid.Add(CreateMediaInfoItem("TitleText", "edit_48.png", "TitleText", 11, true), 2);
        return mediaInfoGrid;
    }

    private Grid CreateMediaInfoItem(string visibilityPath, string iconFile, string textPath, double fontSize, bool truncate)
    {
        var itemGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(16)),
                new ColumnDefinition(GridLength.Star)
            }
        };
        // The same path drives visibility and text, so the icon and its label show or hide
        // together.
        itemGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath, converter: GetConverter("IsNotNullOrEmptyConverter")));
        // The 12-unit icon sits in a fixed 16-unit column, which leaves a gap before the text.
        itemGrid.Add(new Image { WidthRequest = 12, HeightRequest = 12, Source = ImageSource.FromFile(iconFile) }, 0);

        var label = new Label
        {
            FontSize = fontSize,
            FontAttributes = FontAttributes.Bold,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center
        };
        if (truncate)
        {
            label.LineBreakMode = LineBreakMode.TailTruncation;
            label.MaxLines = 1;
        }
        label.SetBinding(Label.TextProperty, new Binding(textPath));
        itemGrid.Add(label, 1);

        return itemGrid;
    }

    /// <summary>
    /// If the key is not in this dictionary and Application.Current is null, null is returned and
    /// the binding runs without a converter.
    /// </summary>
    private IValueConverter GetConverter(string key) =>
        (IValueConverter)(TryGetValue(key, out var converter) ? converter : Application.Current?.Resources[key]);
}

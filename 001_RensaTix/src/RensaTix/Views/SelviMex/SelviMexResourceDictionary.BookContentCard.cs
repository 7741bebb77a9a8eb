/*
 * Builds the view tree for one book content card in code: a rounded, themed border around a
 * three-row grid holding a top band, a content area and a bottom band. Resources are looked up in
 * this dictionary first and then in the application's resources. The card's binding context
 * reaches the border, and the bands and behaviors are bound explicitly to the container grid's
 * BindingContext. The content area stacks an image carousel with its indicator and counter,
 * caption and abstract labels, and preview and progress bands, while tap, long-press, Loaded and
 * BindingContextChanged events are forwarded to commands on that context. Named children are
 * registered in a name scope on the border.
 */
namespace RensaTix.Views.SelviMex;

using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using Syncfusion.Maui.Buttons;
using PanCardView;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using RensaTix.Controls;


public partial class SelviMexResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// Returns the value for key from this dictionary, otherwise from Application.Current's
    /// resources, otherwise null. Callers unbox the result with direct casts such as (Thickness) or
    /// (double), so every key read that way must exist, or unboxing null throws.
    /// </summary>
    private object GetResource(string key)
    {
        if (TryGetValue(key, out var value))
            return value;
        // If Application.Current is null, the ?. expression yields a null bool?, the == true test
        // fails and the method returns null.
        return Application.Current?.Resources.TryGetValue(key, out value) == true ? value : null;
    }

    /// <summary>
    /// Each call creates a fresh tree, so no view instance is shared between cards. The returned
    /// border is the root.
    /// </summary>
    private View LoadBookContentItemTemplate()
    {
        var border = new Border
        {
            Padding = (Thickness)GetResource("BasePading"),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = (CornerRadius)GetResource("SelviMexCornerRadius") },
        };
        // OneTime: the margin is read once when the context is set, and later changes to
        // CurrentBookItemMargin are ignored.
        border.SetBinding(View.MarginProperty, new Binding("CurrentBookItemMargin", BindingMode.OneTime));
        // The background is White in the light theme and Black in the dark theme.
        border.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)GetResource("White"), (Color)GetResource("Black"));
        // Stroke colour and thickness use default-mode bindings, so they follow selection changes
        // while the card is shown.
        border.SetBinding(Border.StrokeProperty, new Binding("SelectedColor"));
        border.SetBinding(Border.StrokeThicknessProperty, new Binding("CurrentBookItemStrokeThickness"));

        // Row 0 (Auto) holds the top band, row 1 (Star) the content area and row 2 (Auto) the
        // bottom band.
        var containerGrid = new Grid
        {
            StyleId = "containerGrid",
            Margin = (Thickness)GetResource("BookItemMargin"),
            Padding = (Thickness)GetResource("BasePading"),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto),
            },
        };

        // Names registered here resolve within this card only, so each card's containerGrid,
        // carousel and indicator can be found by name.
        var nameScope = new NameScope();
        NameScope.SetNameScope(border, nameScope);
        ((INameScope)nameScope).RegisterName("containerGrid", containerGrid);

        // Returns a new Binding on every call, so each target gets its own instance, all reading
        // containerGrid's BindingContext.
        Binding ContainerContext() => new Binding("BindingContext", source: containerGrid);

        // No row is set, so the top band sits in row 0.
        var topBandView = new SelviMexTopBandView();
        topBandView.SetBinding(BindableObject.BindingContextProperty, ContainerContext());
        containerGrid.Children.Add(topBandView);

        var contentGrid = new Grid
        {
            Padding = new Thickness(0, 0, 0, 0),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
        };
        // Row 1 is the Star row, so the content area takes the height left after both bands.
        Grid.SetRow(contentGrid, 1);

        var loadedBehavior = new EventToCommandBehavior { EventName = "Loaded" };
        // The behavior's context is bound to the grid's context so LoadedCommand resolves against
        // the card's item.
        loadedBehavior.SetBinding(BindableObject.BindingContextProperty, ContainerContext());
        loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand", BindingMode.OneTime));
        contentGrid.Behaviors.Add(loadedBehavior);

        var contextChangedBehavior = new EventToCommandBehavior { EventName = "BindingContextChanged" };
        contextChangedBehavior.SetBinding(BindableObject.BindingContextProperty, ContainerContext());
        // Fires the command each time contentGrid's context changes, which includes when the card
        // gets a new item.
        contextChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContextChangedCommand", BindingMode.OneTime));
        contentGrid.Behaviors.Add(contextChangedBehavior);

        // Zero animation duration with opacity and scale of 1 gives no visual press feedback. A
        // press held for 1000 ms counts as a long press.
        var touchBehavior = new TouchBehavior
        {
            DefaultAnimationDuration = 0,
            DefaultAnimationEasing = Easing.CubicInOut,
            LongPressDuration = 1000,
            PressedOpacity = 1,
            PressedScale = 1,
            ShouldMakeChildrenInputTransparent = false,
        };
        touchBehavior.SetBinding(BindableObject.BindingContextProperty, ContainerContext());
        // Tap and long press call the same MDXItemCommand, and only the parameter tells them
        // apart: MDXContentParam for a tap, LongPressedMenuCommandParamData for a long press.
        touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
        touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("MDXContentParam", BindingMode.OneTime));
        touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
        touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressedMenuCommandParamData", BindingMode.OneTime));
        // Touch handling is enabled only while IsEditorMode is true.
        touchBehavior.SetBinding(TouchBehavior.IsEnabledProperty, new Binding("IsEditorMode"));
        contentGrid.Behaviors.Add(touchBehavior);

        // Row 0 holds the images, row 1 the caption and row 2 the abstract. Auto rows collapse
        // when their label is hidden.
        var previewGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            MinimumHeightRequest = (double)GetResource("ViewMinimalHeight"),
            VerticalOptions = LayoutOptions.Fill,
            RowSpacing = 0,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
            },
        };
        // Hidden whenever IsPreviewMode is true, through the inverted-bool converter.
        previewGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPreviewMode", converter: (IValueConverter)GetResource("InvertedBoolConverter")));

        var imageGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto),
            },
        };
        // In editor mode, touches pass through the image area instead of being taken by the
        // carousel.
        imageGrid.SetBinding(VisualElement.InputTransparentProperty, new Binding("IsEditorMode"));

        // Not cyclical, so swiping stops at the first and last image. Each image card is built by
        // LoadBookImageItemTemplate.
        var collectionViewImageData = new PanCardView.CarouselView
        {
            StyleId = "collectionViewImageData",
            VerticalOptions = LayoutOptions.Fill,
            IsCyclical = false,
            ItemTemplate = new DataTemplate(LoadBookImageItemTemplate),
        };
        ((INameScope)nameScope).RegisterName("collectionViewImageData", collectionViewImageData);
        collectionViewImageData.SetBinding(CardsView.ItemsSourceProperty, new Binding("ImageListViewDetails"));
        collectionViewImageData.SetBinding(VisualElement.WidthRequestProperty, new Binding("SocialViewWidth"));
        collectionViewImageData.SetBinding(VisualElement.HeightRequestProperty, new Binding("SocialViewHeight"));
        imageGrid.Children.Add(collectionViewImageData);

        var indicatorView = new IndicatorView
        {
            StyleId = "indicatorView",
            VerticalOptions = LayoutOptions.End,
            IndicatorColor = Colors.LightGray,
            SelectedIndicatorColor = Colors.Black,
            HorizontalOptions = LayoutOptions.Center,
            IndicatorSize = 6,
            Margin = new Thickness(4),
        };
        ((INameScope)nameScope).RegisterName("indicatorView", indicatorView);
        indicatorView.SetBinding(IndicatorView.ItemsSourceProperty, new Binding("ImageListViewDetails"));
        // Uses the carousel as its source, so the highlighted dot follows the selected image.
        indicatorView.SetBinding(IndicatorView.PositionProperty, new Binding("SelectedIndex", source: collectionViewImageData));
        Grid.SetRow(indicatorView, 1);
        imageGrid.Children.Add(indicatorView);

        var counterLabel = new Label
        {
            FontSize = 12,
            FontAttributes = FontAttributes.Bold,
            TextColor = Colors.White,
            Margin = new Thickness(12, 4, 12, 4),
        };
        counterLabel.SetBinding(Label.TextProperty, new Binding("ImageListItemIndicatorText"));

        var counterBorder = new Border
        {
            BackgroundColor = Colors.Black,
            HorizontalOptions = LayoutOptions.End,
            Stroke = Brush.DarkGray,
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Start,
            Margin = new Thickness(20),
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
            Content = counterLabel,
        };
        // The counter badge appears only when ImageListItemIndicatorText is non-empty.
        counterBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("ImageListItemIndicatorText", converter: (IValueConverter)GetResource("IsNotNullOrEmptyConverter")));
        imageGrid.Children.Add(counterBorder);

        previewGrid.Children.Add(imageGrid);

        var captionLabel = new Label
        {
            Margin = new Thickness(16, 8, 16, 0),
            Style = (Style)GetResource("SelviMexCaption"),
            LineBreakMode = LineBreakMode.CharacterWrap,
        };
        Grid.SetRow(captionLabel, 1);
        // Shown only when CaptionText is non-empty. The abstract label below uses the same rule.
        captionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CaptionText", converter: (IValueConverter)GetResource("IsNotNullOrEmptyConverter")));
        captionLabel.SetBinding(Label.TextProperty, new Binding("CaptionText"));
        captionLabel.SetAppThemeColor(Label.TextColorProperty, (Color)GetResource("Black"), (Color)GetResource("White"));
        previewGrid.Children.Add(captionLabel);

        var abstractLabel = new Label
        {
            Margin = new Thickness(16, 4, 16, 4),
            LineBreakMode = LineBreakMode.CharacterWrap,
            Style = (Style)GetResource("SelviMexAbstract"),
        };
        Grid.SetRow(abstractLabel, 2);
        abstractLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("AbstractText", converter: (IValueConverter)GetResource("IsNotNullOrEmptyConverter")));
        abstractLabel.SetBinding(Label.TextProperty, new Binding("AbstractText"));
        abstractLabel.SetAppThemeColor(Label.TextColorProperty, (Color)GetResource("Black"), (Color)GetResource("White"));
        previewGrid.Children.Add(abstractLabel);

        contentGrid.Children.Add(previewGrid);

        // No row is set on previewGrid or on the two bands, so all three share contentGrid's
        // single cell and overlap, with later children drawn above earlier ones.
        var previewBandView = new SelviMexPreviewBandView();
        previewBandView.SetBinding(BindableObject.BindingContextProperty, ContainerContext());
        contentGrid.Children.Add(previewBandView);

        var progressBandView = new SelviMexProgressBandView();
        progressBandView.SetBinding(BindableObject.BindingContextProperty, ContainerContext());
        contentGrid.Children.Add(progressBandView);

        containerGrid.Children.Add(contentGrid);

        // Row 2 is the last Auto row, which keeps the bottom band below the content.
        var bottomBandView = new SelviMexBottomBandView();
        Grid.SetRow(bottomBandView, 2);
        bottomBandView.SetBinding(BindableObject.BindingContextProperty, ContainerContext());
        containerGrid.Children.Add(bottomBandView);

        // The name scope is attached to this border, so the whole tree goes under it before it is
        // returned.
        border.Content = containerGrid;
        return border;
    }
}

/*
 * Adds disposal and the item template to ImageEditControl, a ContentView whose other members are
 * defined elsewhere. Disposal follows the standard pattern: the public Dispose and the finalizer
 * both call one private routine, which drops the cached image source and every ContentChanged
 * subscriber. CreateItemTemplate builds a DataTemplate that produces a square, tappable card for
 * each item, bound to item properties such as Command, IsSelected, IsEditable, ThumbnailSource,
 * Name and Description. GetResourceConverter supplies the converters those bindings use, looking
 * in this control's resources before the application's.
 */
using System;
using System.ComponentModel;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.Common
{
    public partial class ImageEditControl : ContentView, IDisposable
    {
        public event EventHandler ContentChanged;
        private ImageSource _imageSource;

        /// <summary>
        /// The finalizer passes false, so only the event is cleared and the image field is left
        /// alone.
        /// </summary>
        ~ImageEditControl() => Dispose(false);
        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization means the finalizer will not run a second cleanup once the
            // object has been disposed explicitly.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeated calls are harmless because each one only sets the fields to null again.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if(disposing)
            {
                if (_imageSource is not null)
                {
                    _imageSource = null;
                }
            }
            // This runs on both paths. It removes every handler so subscribers are no longer
            // referenced through this event.
            ContentChanged = null;
        }

        /// <summary>
        /// The factory runs once per item and builds a fresh visual tree each time. Items are not
        /// defined here, so each binding path below must exist on the item's type.
        /// </summary>
        private DataTemplate CreateItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var containerGrid = new Grid { StyleId = "containerGrid" };
                // Binding HeightRequest to the grid's own Width keeps every cell square. For
                // example, a cell laid out 150 wide asks for a height of 150.
                containerGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", source: RelativeBindingSource.Self));

                var touchBehavior = new TouchBehavior
                {
                    DefaultAnimationDuration = 250,
                    DefaultAnimationEasing = Easing.CubicInOut,
                    LongPressDuration = 1000,
                    PressedOpacity = 1d,
                    PressedScale = 0.98,
                    ShouldMakeChildrenInputTransparent = false
                };
                // The behavior's BindingContext is taken from the container grid so the bindings
                // below resolve against the item.
                touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("Command"));
                touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("CommandParam"));
                // Tap and long press both run the same Command. Only the parameter differs,
                // CommandParam versus LongPressCommandParam, so the command can tell the two
                // gestures apart. A long press needs a 1000 ms hold.
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("Command"));
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressCommandParam"));
                containerGrid.Behaviors.Add(touchBehavior);

                // This border and the card share the grid's single cell. The card is added later,
                // so it draws on top. Because the card has a 4-unit margin, the orange-red shows
                // as a 4-unit ring only while IsSelected is true.
                var selectionBorder = new Border
                {
                    BackgroundColor = Colors.OrangeRed,
                    Stroke = Brush.LightGray,
                    StrokeThickness = 1d,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8d) }
                };
                selectionBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));
                containerGrid.Children.Add(selectionBorder);

                var cardBorder = new Border
                {
                    Margin = new Thickness(4d),
                    BackgroundColor = Colors.White,
                    Stroke = Brush.LightGray,
                    StrokeThickness = 1d,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8d) }
                };

                var contentGrid = new Grid
                {
                    Margin = new Thickness(0d),
                    BackgroundColor = Colors.Black,
                    HorizontalOptions = LayoutOptions.Fill,
                    RowDefinitions =
                    {
                        new RowDefinition(GridLength.Star),
                        new RowDefinition(GridLength.Auto)
                    },
                    VerticalOptions = LayoutOptions.Fill
                };
                // When IsEditable is false, the whole image and caption area is hidden, and only
                // the white card remains.
                contentGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEditable"));

                var imageContainer = new Grid
                {
                    StyleId = "imageContainer",
                    Margin = new Thickness(0d),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };

                var thumbnailImage = new Image
                {
                    Margin = new Thickness(12d),
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                thumbnailImage.SetBinding(Image.SourceProperty, new Binding("ThumbnailSource"));
                imageContainer.Children.Add(thumbnailImage);
                contentGrid.Children.Add(imageContainer);

                var captionGrid = new Grid
                {
                    Margin = new Thickness(8d),
                    VerticalOptions = LayoutOptions.Fill
                };
                Grid.SetRow(captionGrid, 1);
                // The caption is shown only when Name is not null or empty, according to the
                // converter. Row 1 is the Auto row, so a hidden caption gives all the height to
                // the image.
                captionGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("Name", converter: GetResourceConverter("IsNotNullOrEmptyConverter")));

                // The 60% opacity is set on a separate background grid rather than on captionGrid.
                // This way the text on top stays fully opaque.
                var captionBackground = new Grid
                {
                    BackgroundColor = Colors.Black,
                    Opacity = 0.6
                };
                captionGrid.Children.Add(captionBackground);

                var textGrid = new Grid
                {
                    Margin = new Thickness(16d, 8d, 16d, 8d),
                    RowDefinitions =
                    {
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto)
                    },
                    RowSpacing = 4d
                };

                var nameSpan = new Span
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 16d,
                    TextColor = Colors.White
                };
                nameSpan.SetBinding(Span.TextProperty, new Binding("Name"));

                var nameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    MaxLines = 1,
                    VerticalOptions = LayoutOptions.Start,
                    FormattedText = new FormattedString { Spans = { nameSpan } }
                };
                Grid.SetRow(nameLabel, 0);
                textGrid.Children.Add(nameLabel);

                var descriptionSpan = new Span
                {
                    FontAttributes = FontAttributes.None,
                    FontSize = 11d,
                    TextColor = Colors.WhiteSmoke
                };
                descriptionSpan.SetBinding(Span.TextProperty, new Binding("Description"));

                var descriptionLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    MaxLines = 1,
                    VerticalOptions = LayoutOptions.Start,
                    FormattedText = new FormattedString { Spans = { descriptionSpan } }
                };
                Grid.SetRow(descriptionLabel, 1);
                // Without a description, the second row is hidden and only the name line remains.
                descriptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Description", converter: GetResourceConverter("IsNotNullOrEmptyConverter")));
                textGrid.Children.Add(descriptionLabel);

                captionGrid.Children.Add(textGrid);
                contentGrid.Children.Add(captionGrid);
                cardBorder.Content = contentGrid;
                containerGrid.Children.Add(cardBorder);

                return containerGrid;
            });
        }

        /// <summary>
        /// Looks in this control's Resources first, then in the current application's. If both
        /// lookups fail, or Application.Current is null, it returns null. It also returns null when
        /// the stored value is not an IValueConverter.
        /// </summary>
        private IValueConverter GetResourceConverter(string key)
        {
            if (Resources.TryGetValue(key, out var value) || (Application.Current?.Resources.TryGetValue(key, out value) ?? false))
            {
                return value as IValueConverter;
            }
            return null;
        }
    }
}

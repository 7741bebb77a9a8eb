/*
 * Builds the data template used for each file row in the viewer's list, and looks up static
 * resources for it. Each row is a bordered grid holding a 48-unit icon and a three-row block with
 * the file name, a divider and the file size. All of these are bound to properties of the item the
 * row shows. Tap and long-press gestures forward to the item's own Command. The resource lookup
 * checks the page first and falls back to the application.
 */
using RensaTix.Helpers;
using RensaTix.Models;
using RensaTix.Services;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Storage;
using ZXing.Common;
using Uri = System.Uri;

namespace RensaTix.Views.SelviMex.Viewer
{
    public partial class FileContainerViewPage : ContentPage, IDisposable
    {
        #region - File Item Template
        private DataTemplate CreateFileItemTemplate()
        {
            // The factory runs once for each row the list creates, so every row gets its own views
            // and its own TouchBehavior. Their bindings resolve against that row's item.
            return new DataTemplate(() =>
            {
                var border = new Border
                {
                    Margin = new Thickness(2),
                    Padding = new Thickness(1),
                    BackgroundColor = Colors.White,
                    HorizontalOptions = LayoutOptions.Fill,
                    StrokeThickness = 1,
                    VerticalOptions = LayoutOptions.Fill
                };
                // The converter turns the item's IsSelected into the border colour. If the
                // resource key is missing, the lookup returns null and the `as` cast yields null,
                // so the binding then runs with no converter.
                border.SetBinding(Border.StrokeProperty,
                    new Binding("IsSelected", converter: GetStaticResource("IsSelectedConverter") as IValueConverter));

                var containerGrid = new Grid
                {
                    StyleId = "containerGrid",
                    Padding = new Thickness(4, 0, 4, 0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star)
                    },
                    ColumnSpacing = 12,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };

                var touchBehavior = new TouchBehavior();
                // A behavior does not take its host's BindingContext on its own, so it is bound to
                // the grid's context here. Without this, the Command bindings below would have no
                // item to resolve against.
                touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("Command"));
                touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("CommandParam"));
                touchBehavior.DefaultAnimationDuration = 250;
                touchBehavior.DefaultAnimationEasing = Easing.CubicInOut;
                // A file row has no menu of its own: a long press runs the row's Command, as a tap does.
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("Command"));
                // Long press reaches the same Command as a tap. Only the parameter differs:
                // LongPressedMenuCommandParamData instead of CommandParam.
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressedMenuCommandParamData"));
                // Value is in milliseconds, so a press must be held for one second to count as a
                // long press.
                touchBehavior.LongPressDuration = 1000;
                // An opacity and scale of 1 leave the row looking unchanged while it is pressed.
                touchBehavior.PressedOpacity = 1;
                touchBehavior.PressedScale = 1;
                // Children stay able to receive input while the behavior handles touches on the
                // grid.
                touchBehavior.ShouldMakeChildrenInputTransparent = false;
                containerGrid.Behaviors.Add(touchBehavior);

                var imageParentView = new Grid
                {
                    StyleId = "imageParentView",
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };

                var fileIcon = new Image
                {
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 48,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    WidthRequest = 48
                };
                fileIcon.SetBinding(Image.SourceProperty, new Binding("FileIcon"));
                imageParentView.Children.Add(fileIcon);
                containerGrid.Children.Add(imageParentView);

                var infoGrid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto)
                    },
                    RowSpacing = 6,
                    VerticalOptions = LayoutOptions.Center
                };
                // Column 1 is the Star column, so the text block takes whatever width is left
                // after the Auto column sized by the 48×48 icon.
                Grid.SetColumn(infoGrid, 1);

                var fileNameSpan = new Span
                {
                    FontSize = 14,
                    TextColor = Colors.Black
                };
                fileNameSpan.SetBinding(Span.TextProperty, new Binding("FileName"));
                // CharacterWrap lets long file names with no spaces break at any character rather
                // than overflow.
                var fileNameLabel = new Label
                {
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    FormattedText = new FormattedString { Spans = { fileNameSpan } }
                };
                infoGrid.Children.Add(fileNameLabel);

                var divider = new BoxView
                {
                    BackgroundColor = Color.FromArgb("#F5F5F5"),
                    HeightRequest = 1,
                    HorizontalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(12, 0, 12, 0)
                };
                // The name label sits in row 0 by default. The divider goes in row 1 and the size
                // label in row 2.
                Grid.SetRow(divider, 1);
                infoGrid.Children.Add(divider);

                var fileSizeCaptionSpan = new Span
                {
                    FontAttributes = FontAttributes.None,
                    FontSize = 11,
                    Text = "파일크기  ",
                    TextColor = Colors.Black
                };
                // Only this span is bound. The span before it is a fixed caption shown ahead of
                // the value.
                var fileSizeSpan = new Span
                {
                    FontAttributes = FontAttributes.None,
                    FontSize = 11,
                    TextColor = Colors.Black
                };
                fileSizeSpan.SetBinding(Span.TextProperty, new Binding("FileSize"));
                var fileSizeLabel = new Label
                {
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    FormattedText = new FormattedString { Spans = { fileSizeCaptionSpan, fileSizeSpan } }
                };
                Grid.SetRow(fileSizeLabel, 2);
                infoGrid.Children.Add(fileSizeLabel);

                containerGrid.Children.Add(infoGrid);
                border.Content = containerGrid;
                return border;
            });
        }

        /// <summary>
        /// Page resources are checked before application resources, so a key defined on the page
        /// overrides the application-wide one. It returns null when neither holds the key or when
        /// no application is running.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
        #endregion
    }
}

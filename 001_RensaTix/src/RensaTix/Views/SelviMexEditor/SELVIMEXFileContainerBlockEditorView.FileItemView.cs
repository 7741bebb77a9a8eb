/*
 * Builds in code the view for one file entry: a white bordered card with a 64-unit icon on the
 * left, the file name and a captioned size in the middle, and a thin black bar on the right shown
 * only while the entry is selected. Every shown value and both touch commands come from bindings
 * on the returned view's binding context. That context must expose FileIcon, FileName, FileSize,
 * IsSelected, FileSelectionCommand, SelectCommandparam and LongPressCommandparam. Each call builds
 * a new tree that shares nothing with earlier calls.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.SelviMexEditor;

public partial class SELVIMEXFileContainerBlockEditorView : ContentView
{
    /// <summary>
    /// Static and free of instance state, so it can be called wherever a fresh item view is needed.
    /// </summary>
    private static View CreateFileItemView()
    {
        // The Auto, Star and Auto columns hold the icon, the text and the selection bar. The text
        // column takes whatever width the other two leave.
        var containerGrid = new Grid
        {
            StyleId = "containerGrid",
            Padding = new Thickness(4, 0, 4, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };

        // A hold of 1000 ms counts as a long press. While pressed, the card fades to 0.9 opacity
        // and shrinks to 0.98 scale. Children are not made input-transparent, so they still
        // receive touches.
        var touchBehavior = new TouchBehavior
        {
            DefaultAnimationDuration = 250,
            DefaultAnimationEasing = Easing.CubicInOut,
            LongPressDuration = 1000,
            PressedOpacity = 0.9,
            PressedScale = 0.98,
            ShouldMakeChildrenInputTransparent = false
        };
        // A behavior does not take its BindingContext from the element it is attached to. Without
        // this binding to the grid's context, the command bindings below would have no source.
        touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
        // Tap and long press call the same FileSelectionCommand. Only the parameter tells them
        // apart: SelectCommandparam for a tap, LongPressCommandparam for a long press.
        touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("FileSelectionCommand"));
        touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("SelectCommandparam"));
        touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("FileSelectionCommand"));
        touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressCommandparam"));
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
            HeightRequest = 64,
            WidthRequest = 64,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        fileIcon.SetBinding(Image.SourceProperty, new Binding("FileIcon"));
        imageParentView.Children.Add(fileIcon);
        containerGrid.Children.Add(imageParentView);

        var textGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            },
            RowSpacing = 4,
            VerticalOptions = LayoutOptions.Center
        };
        // Column 1 is the Star column, so a long file name is cut off at the end rather than
        // pushing the selection bar out.
        Grid.SetColumn(textGrid, 1);

        var fileNameSpan = new Span
        {
            FontSize = 16,
            TextColor = Colors.Black
        };
        fileNameSpan.SetBinding(Span.TextProperty, new Binding("FileName"));
        var fileNameLabel = new Label
        {
            LineBreakMode = LineBreakMode.TailTruncation,
            FormattedText = new FormattedString { Spans = { fileNameSpan } }
        };
        textGrid.Children.Add(fileNameLabel);

        // A 1-unit light gray line in row 1, inset 12 units from each side, separates the name
        // from the size.
        var separator = new BoxView
        {
            BackgroundColor = Color.FromRgb(245, 245, 245),
            HeightRequest = 1,
            HorizontalOptions = LayoutOptions.Fill,
            Margin = new Thickness(12, 0, 12, 0)
        };
        Grid.SetRow(separator, 1);
        textGrid.Children.Add(separator);

        // A fixed caption followed by two spaces. The bold bound size is appended after it in the
        // same label.
        var fileSizeCaptionSpan = new Span
        {
            FontAttributes = FontAttributes.None,
            FontSize = 12,
            Text = "파일크기  ",
            TextColor = Colors.Black
        };
        var fileSizeSpan = new Span
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 12,
            TextColor = Colors.Black
        };
        fileSizeSpan.SetBinding(Span.TextProperty, new Binding("FileSize"));
        var fileSizeLabel = new Label
        {
            LineBreakMode = LineBreakMode.CharacterWrap,
            FormattedText = new FormattedString { Spans = { fileSizeCaptionSpan, fileSizeSpan } }
        };
        Grid.SetRow(fileSizeLabel, 2);
        textGrid.Children.Add(fileSizeLabel);
        containerGrid.Children.Add(textGrid);

        var selectionMarker = new Grid
        {
            BackgroundColor = Colors.Black,
            WidthRequest = 4,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill
        };
        // The bar sits in an Auto column. When IsSelected hides it, that column has no visible
        // content.
        Grid.SetColumn(selectionMarker, 2);
        selectionMarker.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));
        containerGrid.Children.Add(selectionMarker);

        // With StrokeThickness 0, the LightGray stroke is not drawn. The 1-unit padding leaves a
        // thin white edge around the content.
        return new Border
        {
            Margin = new Thickness(0),
            Padding = new Thickness(1),
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = Brush.LightGray,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Fill,
            Content = containerGrid
        };
    }
}

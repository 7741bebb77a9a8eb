/*
 * Builds the data template for cover items in the image viewer page, in code rather than XAML.
 * Each item binds by name to its item's Command, CommandParam, LongPressCommandParam, IsSelected,
 * CoverImage, Title and Abstract properties. A touch behavior on the fixed-width outer grid sends
 * taps and long presses to one command. A selection border sits behind a black content grid that
 * stacks the cover image above a title and abstract block.
 */
using System;
using RensaTix.Models;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;
using Syncfusion.Maui.Toolkit.EffectsView;

namespace RensaTix.Views.SelviMex.Viewer;

public partial class ImageViewPage : ContentPage, IDisposable
{
    private DataTemplate CreateCoverItemTemplate()
    {
        // The factory runs for each realized item, so every item gets its own controls and its own
        // behavior instance.
        return new DataTemplate(() =>
        {
            var containerGrid = new Grid
            {
                StyleId = "containerGrid",
                WidthRequest = 180
            };

            // Pressing fades the item to 40% opacity and scales it to 98% over 250 ms. A hold of
            // 1000 ms counts as a long press. Children keep receiving input.
            var touchBehavior = new TouchBehavior
            {
                DefaultAnimationDuration = 250,
                DefaultAnimationEasing = Easing.CubicInOut,
                LongPressDuration = 1000,
                PressedOpacity = 0.4,
                PressedScale = 0.98,
                ShouldMakeChildrenInputTransparent = false
            };
            // Behaviors do not inherit the binding context of the element they are attached to.
            // Binding it to the grid's context lets the command bindings below resolve against the
            // item.
            touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding(nameof(BindingContext), source: containerGrid));
            touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("Command"));
            touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("CommandParam"));
            // Tap and long press share the same Command, so the item's command can tell the two
            // gestures apart only by the parameter it receives.
            touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("Command"));
            touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressCommandParam"));
            containerGrid.Behaviors.Add(touchBehavior);

            // Added first, the border is drawn behind the content grid. The content grid's 4-unit
            // margin leaves a 4-unit frame of the border showing when the item is selected.
            var selectionBorder = new Border
            {
                BackgroundColor = Colors.WhiteSmoke,
                Stroke = Brush.LightGray,
                StrokeThickness = 1,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0) }
            };
            selectionBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));
            containerGrid.Children.Add(selectionBorder);

            // The star row gives the image the remaining height, and the auto row fits the text
            // block.
            var contentGrid = new Grid
            {
                Margin = new Thickness(4),
                BackgroundColor = Colors.Black,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto)
                }
            };

            var imageGrid = new Grid
            {
                BackgroundColor = Colors.Black,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            var coverImage = new Image
            {
                Margin = new Thickness(4),
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            coverImage.SetBinding(Image.SourceProperty, new Binding("CoverImage"));
            imageGrid.Children.Add(coverImage);
            contentGrid.Children.Add(imageGrid);

            // The converter is looked up in the page resources first, then in the application
            // resources. If neither has it, the visibility binding below gets no converter.
            object isNotNullOrEmptyConverter = null;
            if (!Resources.TryGetValue("IsNotNullOrEmptyConverter", out isNotNullOrEmptyConverter))
            {
                Application.Current?.Resources.TryGetValue("IsNotNullOrEmptyConverter", out isNotNullOrEmptyConverter);
            }

            var textGrid = new Grid
            {
                Margin = new Thickness(8),
                RowSpacing = 8,
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                }
            };
            Grid.SetRow(textGrid, 1);
            // The whole text block, abstract included, takes its visibility from Title alone.
            textGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("Title", converter: isNotNullOrEmptyConverter as IValueConverter));

            var titleLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                TextColor = Colors.White
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
            textGrid.Children.Add(titleLabel);

            var abstractLabel = new Label
            {
                FontAttributes = FontAttributes.Italic,
                FontSize = 11,
                TextColor = Colors.White
            };
            Grid.SetRow(abstractLabel, 1);
            abstractLabel.SetBinding(Label.TextProperty, new Binding("Abstract"));
            textGrid.Children.Add(abstractLabel);

            contentGrid.Children.Add(textGrid);
            containerGrid.Children.Add(contentGrid);

            // The outer grid is returned as the item's root view.
            return containerGrid;
        });
    }
}

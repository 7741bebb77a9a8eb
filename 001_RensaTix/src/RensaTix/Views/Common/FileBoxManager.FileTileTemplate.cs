/*
 * Builds the per-item view for the file box as a `DataTemplate`. Each tile is a touch-enabled
 * outer grid holding a white bordered card and a selection badge drawn over its top-left corner.
 * The card shows a square icon area above name, date and size labels. All content comes from
 * bindings on the item's `BindingContext`: `FileIcon`, `FileName`, `FileDate`, `FileSize`,
 * `HasFileInfo`, `IsSelected`, `Command`, `CommandParam` and `LongPressCommandParam`. Tap and long
 * press both run the same bound `Command`, and differ only in the parameter they pass.
 */
using RensaTix.Controls;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Behaviors;
using DravaRen.Helpers;
using Microsoft.Extensions.DependencyInjection;


namespace RensaTix.Views.Common;

public partial class FileBoxManager : ContentPage
{
    #region DataTemplate
    /// <summary>
    /// The factory lambda runs each time the template is instantiated, so every tile gets its own
    /// grid, borders and `TouchBehavior` instead of sharing one set of views. The property itself
    /// is created once per page instance.
    /// </summary>
    public DataTemplate DataTemplate { get; } = new DataTemplate(() =>
    {
        var containerGrid = new Grid
        {
            Margin = 1,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };


        var touchBehavior = new TouchBehavior();
        // Behaviors do not take part in the visual tree's `BindingContext` inheritance. Binding
        // the behavior's context to the container grid's context lets the path-only bindings below
        // resolve against the item; without this, `Command` and its parameters would have no
        // source.
        touchBehavior.SetBinding(BindingContextProperty, new Binding("BindingContext", source: containerGrid));

        touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding
        {
            Path = "Command"
        });

        touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding
        {
            Path = "CommandParam"
        });


        // Long press reuses the tap's `Command` path. The handler can only tell a long press from
        // a tap by receiving `LongPressCommandParam` instead of `CommandParam`.
        touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding
        {
            Path = "Command"
        });

        touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding
        {
            Path = "LongPressCommandParam"
        });

        // A hold of 1000 ms, one second, counts as a long press; shorter presses are treated as
        // taps.
        touchBehavior.LongPressDuration = 1000;

        touchBehavior.DefaultAnimationDuration = 250;
        touchBehavior.DefaultAnimationEasing = Easing.CubicInOut;
        // While pressed, the tile fades to 90% opacity and shrinks to 98% scale, animated over the
        // 250 ms `CubicInOut` easing set above.
        touchBehavior.PressedOpacity = 0.9;
        touchBehavior.PressedScale = 0.98;
        // With `false`, the tile's child views are not turned input-transparent by the behavior.
        touchBehavior.ShouldMakeChildrenInputTransparent = false;


        containerGrid.Behaviors.Add(touchBehavior);


        // The card's inner grid has two rows: a star row for the icon area that takes the
        // remaining height, and an auto row for the text block added later.
        var borderContent = new Border
        {
            Margin = 2,
            Padding = 1,
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = Brush.LightGray,
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Fill,
            Content = new Grid
            {
                Padding = new Thickness(4, 0, 4, 0),
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{ Height = GridLength.Star    },
                    new RowDefinition{ Height = GridLength.Auto    },
                },
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Children =
                {
                    new Grid
                    {
                        // The icon sits in its own grid so that the `AspectRatioBehavior` with
                        // `Ratio` 1 applies to that wrapper rather than to the whole card.
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                        Children =
                        {
                            new Image
                            {
                                // `AspectFill` scales the icon to cover the whole area without
                                // distortion, cropping whatever overflows.
                                Aspect = Aspect.AspectFill,
                                VerticalOptions = LayoutOptions.Fill,
                                HorizontalOptions = LayoutOptions.Fill
                            }
                            .Binding(Image.SourceProperty, new Binding
                            {
                                Path = "FileIcon"
                            })
                        },
                        Behaviors = {
                            new AspectRatioBehavior
                            {
                                Ratio = 1
                            }
                        }
                    },
                },
            }
        };

        // The text block is placed in row 1 of the card grid by the trailing `Grid.SetRow` call.
        // Its three auto rows hold the name, date and size in that order.
        var layoutGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition{ Height = GridLength.Auto    },
                new RowDefinition{ Height = GridLength.Auto    },
                new RowDefinition{ Height = GridLength.Auto    },
            },
            RowSpacing = 4,
            Margin = new Thickness(4, 2, 4, 0),
            VerticalOptions = LayoutOptions.Center,
            Children =
            {
                new Label
                {
                    // `CharacterWrap` lets long file names with no spaces break at any character
                    // instead of overflowing the tile.
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span
                            {
                                // Both the name and the date label are hidden when `HasFileInfo`
                                // is false.
                                FontSize = 11,
                            }
                            .Binding(Span.TextProperty, new Binding
                            {
                                Path = "FileName"
                            })
                            .Attach(x => x.TextColor = Colors.Black)
                            .Attach(x => x.FontFamily = "PretendardLight"),
                        }
                    }
                }
                .BindingProperty(x => x.IsVisible, new Binding
                {
                    Path = "HasFileInfo"
                }),

                new Label
                {
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span
                            {
                                FontSize = 11,
                                FontAttributes = FontAttributes.None
                            }
                            .Binding(Span.TextProperty, new Binding
                            {
                                Path = "FileDate"
                            })
                            .Attach(x => x.TextColor = Colors.Black)
                            .Attach(x => x.FontFamily = "PretendardLight"),
                        }
                    }
                }
                .BindingProperty(x => x.IsVisible, new Binding
                {
                    Path = "HasFileInfo"
                })
                .Attach(x => Grid.SetRow(x, 1)),

                new Label
                {
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span
                            {
                                // The size row pairs a fixed caption span with the bound
                                // `FileSize` span. It has no `IsVisible` binding, so unlike the
                                // name and date it stays shown when `HasFileInfo` is false.
                                FontAttributes = FontAttributes.Bold,
                                FontSize = 10,
                                Text = "크기  " ,
                                TextColor = Colors.Black,
                            },
                            new Span
                            {
                                FontAttributes = FontAttributes.Bold,
                                FontSize = 11
                            }
                            .Binding(Span.TextProperty, new Binding
                            {
                                Path = "FileSize"
                            })
                            .Attach(x => x.TextColor = Colors.Black),
                        }
                    },
                    FontFamily = "PretendardLight",
                }
                .Attach(x => Grid.SetRow(x, 2)),
            }
        }.Attach(x => Grid.SetRow(x, 1));

        ((Grid)borderContent.Content).Children.Add(layoutGrid);

        // Add order sets the drawing order. Both children occupy the same single cell, so the card
        // goes in first and the badge added next is drawn on top of it.
        containerGrid.Children.Add(borderContent);

        // The selection badge is a 28-unit blue rounded square holding a check image, inset 12
        // units from the top-left edge. It is visible only while the item's `IsSelected` is true.
        containerGrid.Children.Add(new Border
        {
            BackgroundColor = Colors.Blue,
            HorizontalOptions = LayoutOptions.Start,
            Stroke = Brush.LightGray,
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Start,
            WidthRequest = 28,
            HeightRequest = 28,
            Margin = 12,
            StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
            {
                CornerRadius = 32
            },
            Content = new Image
            {
                Source = ImageSource.FromFile("check_w_100.png"),
                WidthRequest = 16
            }
        }
        .Binding(VisualElement.IsVisibleProperty, new Binding("IsSelected"))
        );

        // The container grid is the template root. Its `TouchBehavior` therefore covers the whole
        // tile, badge included.
        return containerGrid;
    });
    #endregion

}

/*
 * Builds, entirely in C# rather than XAML, the DataTemplate for one social feed card and adds
 * helpers that keep the nested object initializers readable. The card's root grid holds a black,
 * rounded, outlined border. Inside it are a header (avatar, user name, icon and kind text), a
 * cover image that takes the remaining height, and a footer (title, description and a date that
 * hides when empty). Every value comes from the item's PELTAVIASocialFeedDataItemViewModel through
 * compiled bindings. The root grid also binds its size, routes taps to Command, and carries two
 * behaviors that forward Loaded and swipe gestures to further view model commands. Bind, InRow and
 * InColumn each return the object they were given, so they can wrap a control inline wherever a
 * child or Content value is expected.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// Builds the template for one feed card. Every binding below is typed against
    /// PELTAVIASocialFeedDataItemViewModel, so the items bound to this template must be of that
    /// type or the compiled bindings resolve to nothing. Each call to the factory lambda creates a
    /// fresh view tree and fresh behaviors, so no control or behavior instance is shared between
    /// cards.
    /// </summary>
    DataTemplate LoadDataTemplate() => new DataTemplate(() =>
    {
        // Prefers a converter declared in this dictionary and otherwise takes the application-wide
        // one. The indexer on Application.Current.Resources throws if that key is missing too, and
        // the null-forgiving operator assumes an Application exists when the template runs. The
        // lookup happens inside the factory, so it repeats for every card created. The converter
        // is used once, on the date label in the footer: that label's IsVisible follows MediaDate,
        // so an empty date removes the row instead of leaving blank space under the description.
        var isNotNullOrEmptyConverter = (IValueConverter)(TryGetValue("IsNotNullOrEmptyConverter", out var converter)
            ? converter
            : Application.Current!.Resources["IsNotNullOrEmptyConverter"]);

        // One tap on the root grid is enough to fire the item's command. The recognizer is added
        // to containerItemGrid's GestureRecognizers below, so the whole card surface, including
        // the images, is the tap target.
        var tapGestureRecognizer = new TapGestureRecognizer
        {
            NumberOfTapsRequired = 1
        };
        // The recognizer has no binding context of its own here. These typed bindings only resolve
        // once it sits on containerItemGrid and picks up the card's
        // PELTAVIASocialFeedDataItemViewModel context from there.
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty,
            Binding.Create(static (PELTAVIASocialFeedDataItemViewModel vm) => vm.Command));
        // The command receives the item's CommandParam value, not the item itself, so the view
        // model decides what the handler is given.
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty,
            Binding.Create(static (PELTAVIASocialFeedDataItemViewModel vm) => vm.CommandParam));

        // The root grid's only child is the outer border. Its 2-unit margin on every side leaves a
        // gap between neighbouring cards. StyleId gives the root a name to find it by, since a
        // code-built tree has no x:Name fields.
        var containerItemGrid = new Grid
        {
            StyleId = "containerItemGrid",
            HorizontalOptions = LayoutOptions.Fill,
            Margin = new Thickness(2.0),
            GestureRecognizers = { tapGestureRecognizer },
            Children =
            {
                new Border
                {
                    // Outer shell of the card, with a 1-unit WhiteSmoke outline and corner radius
                    // 14. The header and footer borders inside round only their outer corners,
                    // with radius 12. That way the top and bottom of the card look rounded while
                    // the joins to the cover image stay square.
                    BackgroundColor = Colors.Black,
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = Brush.WhiteSmoke,
                    StrokeThickness = 1.0,
                    VerticalOptions = LayoutOptions.Fill,
                    StrokeShape = new RoundRectangle {
                        CornerRadius = new CornerRadius(14.0),
                    },
                    Content = new Grid
                    {
                        Children =
                        {
                            new Grid
                            {
                                // Three rows: the header (Auto) and footer (Auto) take their
                                // natural height, and the cover image in the Star row gets
                                // whatever is left. For example, if ActiveViewHeight is 400 and
                                // the header (38 high plus its 4-unit padding) and footer use
                                // about 46 and 90, the image gets roughly 264 units. Changing any
                                // footer text length therefore shrinks or grows the image, not the
                                // card.
                                RowDefinitions = [new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Auto)],
                                Children =
                                {
                                    new Border
                                    {
                                        // The header border is rounded only on its top corners,
                                        // (12, 12, 0, 0), so it meets the image with a straight
                                        // edge. Its content grid is a fixed 38 high and has four
                                        // columns: avatar (0), user name (1), icon and kind (2),
                                        // and a Star column with no child that absorbs the
                                        // leftover width. Because that empty column takes the
                                        // spare width, the three Auto columns stay packed on the
                                        // left. The user name is cut to one line with an ellipsis
                                        // so a long name cannot push the kind text off the card.
                                        Padding = new Thickness(4.0),
                                        BackgroundColor = Colors.Black,
                                        HorizontalOptions = LayoutOptions.Fill,
                                        Stroke = Brush.DarkGray,
                                        StrokeThickness = 0.0,
                                        VerticalOptions = LayoutOptions.Start,
                                        StrokeShape = new RoundRectangle {
                                            CornerRadius = new CornerRadius(12.0, 12.0, 0.0, 0.0),
                                        },
                                        Content = new Grid
                                        {
                                            ColumnDefinitions = [new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star)],
                                            HeightRequest = 38,
                                            Children =
                                            {
                                                InColumn(new Border
                                                {
                                                    Margin = new Thickness(0, 0, 0, 0),
                                                    BackgroundColor = Colors.White,
                                                    HorizontalOptions = LayoutOptions.Center,
                                                    Stroke = Brush.WhiteSmoke,
                                                    StrokeThickness = 1.0,
                                                    VerticalOptions = LayoutOptions.Center,
                                                    StrokeShape = new RoundRectangle {
                                                        CornerRadius = new CornerRadius(32.0),
                                                    },
                                                    Content = Bind(new Image
                                                    {
                                                        Aspect = Aspect.AspectFill,
                                                        IsOpaque = true,
                                                        HeightRequest = 28,
                                                        WidthRequest = 28
                                                    }, Image.SourceProperty, Binding.Create(static (PELTAVIASocialFeedDataItemViewModel vm) => vm.UserTImage))
                                                }, 0),
                                                InColumn(new Label
                                                {
                                                    Margin = new Thickness(6, 0, 12, 0),
                                                    Padding = new Thickness(0),
                                                    LineBreakMode = LineBreakMode.TailTruncation,
                                                    VerticalOptions = LayoutOptions.Center,
                                                    MaxLines = 1,
                                                    FormattedText = new FormattedString()
                                                    {
                                                        Spans = {
                                                            Bind(new Span
                                                            {
                                                                FontAttributes = FontAttributes.None,
                                                                FontSize = 14,
                                                                TextColor = Colors.White,
                                                            }, Span.TextProperty, Binding.Create(static (PELTAVIASocialFeedDataItemViewModel vm) => vm.UserName)),
                                                        }
                                                    }
                                                }, 1),
                                                InColumn(new Grid
                                                {
                                                    ColumnDefinitions = [new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Auto)],
                                                    Children =
                                                    {
                                                        new Border
                                                        {
                                                            // The icon border has no InColumn call, so it stays
                                                            // in column 0 of this nested grid by default, and
                                                            // the kind label is explicitly moved to column 1.
                                                            // Both columns are Auto, so the pair is only as wide
                                                            // as a 24×24 icon plus the kind text. The stroke
                                                            // thickness of 0 makes this border a clipping shape
                                                            // only, not a visible outline.
                                                            BackgroundColor = Colors.Transparent,
                                                            HorizontalOptions = LayoutOptions.Center,
                                                            Stroke = Brush.WhiteSmoke,
                                                            StrokeThickness = 0.0,
                                                            VerticalOptions = LayoutOptions.Center,
                                                            StrokeShape = new RoundRectangle {
                                                                CornerRadius = new CornerRadius(32.0),
                                                            },
                                                            Content = new Grid
                                                            {
                                                                Children = {
                                                                    Bind(new Image
                                                                    {
                                                                        HeightRequest = 24,
                                                                        WidthRequest = 24,
                                                                        IsOpaque = true,
                                                                    }, Image.SourceProperty, Binding.Create(static (PELTAVIASocialFeedDataItemViewModel vm) => vm.IconImage))
                                                                }
                                                            }
                                                        },
                                                        InColumn(new Label
                                                        {
                                                            Margin = new Thickness(4, 0, 12, 0),
                                                            Padding = new Thickness(0),
                                                            LineBreakMode = LineBreakMode.CharacterWrap,
                                                            VerticalOptions = LayoutOptions.Center,
                                                            FormattedText = new FormattedString()
                                                            {
                                                                Spans = {
                                                                    Bind(new Span
                                                                    {
                                                                        FontAttributes = FontAttributes.None,
                                                                        FontSize = 14,
                                                                        TextColor = Colors.White,
                                                                    }, Span.TextProperty, Binding.Create(static (PELTAVIASocialFeedDataItemViewModel vm) => vm.KindText)),
                                                                }
                                                            }
                                                        }, 1),
                                                    }
                                                }, 2)
                                            }
                                        }
                                    },
                                    InRow(Bind(new Image
                                    {
                                        HorizontalOptions = LayoutOptions.Fill,
                                        VerticalOptions = LayoutOptions.Fill,
                                        Aspect = Aspect.AspectFill,
                                        IsOpaque = true,
                                    }, Image.SourceProperty, Binding.Create(static (PELTAVIASocialFeedDataItemViewModel vm) => vm.Coverimage)), 1),
                                    InRow(new Border
                                    {
                                        Padding = new Thickness(6, 6, 6, 16),
                                        BackgroundColor = Colors.Black,
                                        HorizontalOptions = LayoutOptions.Fill,
                                        Stroke = Brush.LightGray,
                                        StrokeThickness = 0.0,
                                        VerticalOptions = LayoutOptions.Fill,
                                        StrokeShape = new RoundRectangle {
                                            CornerRadius = new CornerRadius(0, 0, 12.0, 12.0),
                                        },
                                        Content = new Grid
                                        {
                                            Padding = new Thickness(8, 0, 0, 0),
                                            BackgroundColor = Colors.Transparent,
                                            HorizontalOptions = LayoutOptions.Fill,
                                            RowDefinitions = [new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto)],
                                            RowSpacing = 4,
                                            VerticalOptions = LayoutOptions.Start,
                                            Children =
                                            {
                                                InRow(new Label
                                                {
                                                    Padding = new Thickness(0),
                                                    LineBreakMode = LineBreakMode.CharacterWrap,
                                                    FormattedText = new FormattedString()
                                                    {
                                                        Spans = {
                                                            Bind(new Span
                                                            {
                                                                FontAttributes = FontAttributes.Bold,
                                                                FontSize = 14,
                                                                TextColor = Colors.White,
                                                            }, Span.TextProperty, Binding.Create(static (PELTAVIASocialFeedDataItemViewModel vm) => vm.TitleText)),
                                                        }
                                                    }
                                                }, 0),
                                                InRow(new Label
                                                {
                                                    Padding = new Thickness(0),
                                                    LineBreakMode = LineBreakMode.TailTruncation,
                                                    MaxLines = 2,
                                                    FormattedText = new FormattedString()
                                                    {
                                                        Spans = {
                                                            Bind(new Span
                                                            {
                                                                FontSize = 10,
                                                                TextColor = Colors.White,
                                                                FontFamily = "PretendardLight",
                                                            }, Span.TextProperty,
                                                                Binding.Create(static (PELTAVIASocialFeedDataItemViewModel vm) => vm.DescriptionText))
                                                        }
                                                    }
                                                }, 1),
                                                InRow(Bind(new Label
                                                {
                                                    Padding = new Thickness(4),
                                                    LineBreakMode = LineBreakMode.CharacterWrap,
                                                    FormattedText = new FormattedString()
                                                    {
                                                        Spans = {
                                                            Bind(new Span
                                                            {
                                                                FontSize = 11,
                                                                TextColor = Colors.White,
                                                            }, Span.TextProperty, Binding.Create(static (PELTAVIASocialFeedDataItemViewModel vm) => vm.MediaDate)),
                                                        }
                                                    }
                                                }, VisualElement.IsVisibleProperty, Binding.Create(static (PELTAVIASocialFeedDataItemViewModel vm) => vm.MediaDate, converter: isNotNullOrEmptyConverter)), 2)
                                            }
                                        }
                                    }, 2)
                                }
                            }
                        }
                    }
                }
            }
        };

        // The card's requested size comes from the view model, so the list does not size cards
        // itself. Whatever ActiveViewHeight is set to, the Star row inside shrinks or grows to
        // fill it, as the row layout above works out.
        containerItemGrid.SetBinding(VisualElement.HeightRequestProperty,
            Binding.Create(static (PELTAVIASocialFeedDataItemViewModel vm) => vm.ActiveViewHeight));
        // The width request works the same way. HorizontalOptions Fill on the root still lets the
        // parent stretch the card if the parent gives it more room than ActiveViewWidth.
        containerItemGrid.SetBinding(VisualElement.WidthRequestProperty,
            Binding.Create(static (PELTAVIASocialFeedDataItemViewModel vm) => vm.ActiveViewWidth));

        // Turns the grid's Loaded event into a command call, so the view model learns when its
        // card has actually been put into the visual tree. No CommandParameter is set, so the
        // command receives null.
        var loadedBehavior = new EventToCommandBehavior
        {
            EventName = nameof(Grid.Loaded),
        };
        // Behaviors do not inherit BindingContext from the element they are attached to. This
        // source binding copies the grid's context onto the behavior and follows it whenever the
        // grid gets a new item, for example when the template's view is reused. Without it the
        // typed LoadedCommand binding below would have nothing to resolve against.
        loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerItemGrid));
        // Resolved against the context forwarded above, so the command comes from the same item as
        // the one the card is showing.
        loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty,
            Binding.Create(static (PELTAVIASocialFeedDataItemViewModel vm) => vm.LoadedCommand));
        // Attached only after its bindings are set up, so the behavior is complete when it hooks
        // the grid.
        containerItemGrid.Behaviors.Add(loadedBehavior);

        // A separate behavior instance is created per card, because the factory runs for each item
        // and the instance is added to this grid's Behaviors alone.
        var swipeBehavior = new RensaTix.Controls.MouseSwipeBehavior();
        // Written as the double literal 20d so the value passed to SetValue is a double rather
        // than an int.
        swipeBehavior.SetValue(RensaTix.Controls.MouseSwipeBehavior.ThresholdProperty, 20d);
        // Same BindingContext forwarding as for the loaded behavior, and needed for the same
        // reason: without it the typed SwipeCommand binding has no source.
        swipeBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerItemGrid));
        // One command serves both directions. The fixed parameters set next are what let the view
        // model tell a left swipe from a right one.
        swipeBehavior.SetBinding(RensaTix.Controls.MouseSwipeBehavior.SwipeCommandProperty,
            Binding.Create(static (PELTAVIASocialFeedDataItemViewModel vm) => vm.SwipeCommand));
        // The string literals "SwipeLeft" and "SwipeRight" are the only thing that distinguishes
        // the two directions. Any code in the view model that compares the command parameter must
        // use exactly these strings.
        swipeBehavior.SetValue(RensaTix.Controls.MouseSwipeBehavior.LeftCommandParameterProperty, "SwipeLeft");
        swipeBehavior.SetValue(RensaTix.Controls.MouseSwipeBehavior.RightCommandParameterProperty, "SwipeRight");
        // Set explicitly on each new instance instead of relying on whatever default the property
        // has.
        swipeBehavior.SetValue(RensaTix.Controls.MouseSwipeBehavior.IsEnabledProperty, true);
        // Added after all of its values and bindings are set, like the loaded behavior. The card
        // ends up with two behaviors plus the tap recognizer, all driven by the same item view
        // model.
        containerItemGrid.Behaviors.Add(swipeBehavior);

        // The root grid is the view the DataTemplate produces for each item. The bindings and
        // behaviors built above go with it.
        return containerItemGrid;
    });

    /// <summary>
    /// Sets a binding and hands back the same object, so a control can be created, bound and placed
    /// as a child or Content in one expression. The generic T keeps the concrete type, which lets
    /// the result be passed straight on to InRow or InColumn. Bindings applied through it still
    /// resolve against whatever binding context the target later inherits.
    /// </summary>
    static T Bind<T>(T target, BindableProperty property, BindingBase binding) where T : BindableObject
    {
        // Calling SetBinding before the object has a binding context is fine: the binding stays
        // inactive until the card's item view model flows down the tree.
        target.SetBinding(property, binding);
        // Returning the argument is what allows nesting, as in InRow(Bind(new Image …), 1) for the
        // cover image.
        return target;
    }

    /// <summary>
    /// Sets the Grid.Row attached property and returns the view for inline use. It has no effect
    /// until the view is a child of a Grid, which happens when the surrounding Children initializer
    /// adds it.
    /// </summary>
    static T InRow<T>(T view, int row) where T : BindableObject
    {
        // A view that never goes through this helper stays in row 0. The header border relies on
        // that, which is why it has no InRow wrapper.
        Grid.SetRow(view, row);
        // Returned unchanged, so calls can be chained with Bind and InColumn in either order.
        return view;
    }

    /// <summary>
    /// The column counterpart of InRow. It sets Grid.Column and returns the view so it can sit
    /// directly in a Children initializer.
    /// </summary>
    static T InColumn<T>(T view, int column) where T : BindableObject
    {
        // Only the column is set here. The row keeps its current value, which is 0 for the header
        // elements that use this helper.
        Grid.SetColumn(view, column);
        // Returning the same instance keeps the helper usable inside object initializers, where a
        // statement could not be written.
        return view;
    }
}

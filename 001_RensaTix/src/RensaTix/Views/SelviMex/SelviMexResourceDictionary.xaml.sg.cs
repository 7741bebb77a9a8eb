/*
 * Builds in code the visual tree for one item of an image details view: a tappable, bordered card
 * with a full-size photo and a bottom row showing date, place and title, each next to a small
 * icon. The root grid and its border both take their size from the item's ViewHeight and
 * ViewWidth. The tap recognizer forwards the item's Command and CommandParam. Each info row hides
 * itself through a converter looked up first in the owning dictionary and then in the application
 * resources. Bindings resolve only once a binding context whose property names match
 * SImageDetailsViewItem is set on the returned root.
 */
using FFImageLoading.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.SelviMex
{
    public partial class SelviMexResourceDictionary : ResourceDictionary
    {
        private sealed partial class DetailsTemplateLoader
        {
            internal sealed partial class ImageDetailsItemLoader
            {
                /// <summary>
                /// Each call creates a new element tree and a new NameScope, so templated items
                /// share no elements; only the converter instance found in resources is reused
                /// across calls.
                /// </summary>
                internal object LoadDataTemplate()
                {
                    object converterResource = null;
                    var dictionary = root as ResourceDictionary;
                    // The local dictionary wins. The application resources are searched only when
                    // root is not a ResourceDictionary or lacks the key.
                    if (dictionary == null || !dictionary.TryGetValue("IsNotNullOrEmptyConverter", out converterResource))
                    {
                        // With no current Application, the null-conditional skips the lookup and
                        // converterResource stays null.
                        Application.Current?.Resources.TryGetValue("IsNotNullOrEmptyConverter", out converterResource);
                    }
                    // The `as` cast yields null instead of throwing when the resource is missing
                    // or is not an IValueConverter; the visibility bindings are then built with a
                    // null converter.
                    var isNotNullOrEmptyConverter = converterResource as IValueConverter;

                    var containerItemGrid = new Grid
                    {
                        HorizontalOptions = LayoutOptions.Fill,
                        Margin = new Thickness(2d),
                    };
                    var nameScope = new NameScope();
                    // Each item gets its own scope, so every card can register the same
                    // "containerItemGrid" name without clashing with other items.
                    NameScope.SetNameScope(containerItemGrid, nameScope);
                    ((INameScope)nameScope).RegisterName("containerItemGrid", containerItemGrid);
                    // An existing StyleId is kept; the name is only a default.
                    if (containerItemGrid.StyleId == null)
                    {
                        containerItemGrid.StyleId = "containerItemGrid";
                    }
                    // The root and the border bind to the same two properties, so the card's
                    // outline matches the requested item size exactly.
                    containerItemGrid.SetBinding(VisualElement.HeightRequestProperty, nameof(SImageDetailsViewItem.ViewHeight));
                    containerItemGrid.SetBinding(VisualElement.WidthRequestProperty, nameof(SImageDetailsViewItem.ViewWidth));

                    // The recognizer sits on the root grid, so a single tap anywhere on the card,
                    // including over the image or labels, runs Command with CommandParam.
                    var tapGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                    tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SImageDetailsViewItem.Command));
                    tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, nameof(SImageDetailsViewItem.CommandParam));
                    containerItemGrid.GestureRecognizers.Add(tapGestureRecognizer);

                    var border = new Border
                    {
                        BackgroundColor = Colors.White,
                        HorizontalOptions = LayoutOptions.Fill,
                        Stroke = new SolidColorBrush(new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f)),
                        StrokeThickness = 1d,
                        VerticalOptions = LayoutOptions.Fill,
                        StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(1d) },
                    };
                    border.SetBinding(VisualElement.HeightRequestProperty, nameof(SImageDetailsViewItem.ViewHeight));
                    border.SetBinding(VisualElement.WidthRequestProperty, nameof(SImageDetailsViewItem.ViewWidth));

                    // No row or column definitions are given, so imageGrid and detailsGrid share
                    // one cell. detailsGrid is added later and draws over the photo, pinned to the
                    // bottom by its VerticalOptions.End.
                    var contentGrid = new Grid();

                    var imageGrid = new Grid
                    {
                        BackgroundColor = Colors.Black,
                        MinimumWidthRequest = 200d,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                    };
                    // This path is a plain string rather than a nameof, so renaming the item
                    // property will not be caught at compile time.
                    imageGrid.SetBinding(View.MarginProperty, "FeedItemThickness");

                    // AspectFill crops the photo to cover the whole area. DownsampleToViewSize
                    // decodes it at view size, and the fade is turned off so the image appears at
                    // once.
                    var photoImage = new CachedImage
                    {
                        Aspect = Aspect.AspectFill,
                        HorizontalOptions = LayoutOptions.Fill,
                        BitmapOptimizations = true,
                        DownsampleToViewSize = true,
                        VerticalOptions = LayoutOptions.Fill,
                        FadeAnimationEnabled = false,
                    };
                    photoImage.SetBinding(CachedImage.SourceProperty, nameof(SImageDetailsViewItem.PhotoImage));
                    imageGrid.Children.Add(photoImage);
                    contentGrid.Children.Add(imageGrid);

                    // Date and place size to their content, while the Star title column takes
                    // whatever width remains, so a long title is squeezed before the other two.
                    var detailsGrid = new Grid
                    {
                        Margin = new Thickness(10d, 4d, 10d, 4d),
                        VerticalOptions = LayoutOptions.End,
                        HorizontalOptions = LayoutOptions.Fill,
                        ColumnDefinitions = new ColumnDefinitionCollection
                        {
                            new ColumnDefinition(GridLength.Auto),
                            new ColumnDefinition(GridLength.Auto),
                            new ColumnDefinition(GridLength.Star),
                        },
                        ColumnSpacing = 8d,
                    };

                    // Each info row pairs a 16-wide icon column with a Star text column; the 12x12
                    // icon leaves a 4-unit gap before the text.
                    var dateGrid = new Grid
                    {
                        ColumnDefinitions = new ColumnDefinitionCollection
                        {
                            new ColumnDefinition(new GridLength(16d)),
                            new ColumnDefinition(GridLength.Star),
                        },
                    };
                    // The date row is shown only when MediaDate passes the not-null-or-empty
                    // converter; the place and title rows follow the same rule for their own
                    // properties.
                    dateGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(SImageDetailsViewItem.MediaDate), converter: isNotNullOrEmptyConverter));
                    dateGrid.Children.Add(new Image
                    {
                        WidthRequest = 12d,
                        HeightRequest = 12d,
                        Source = ImageSource.FromFile("clock_b_64.png"),
                    });
                    var dateLabel = new Label
                    {
                        FontSize = 10d,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = Colors.Black,
                        VerticalOptions = LayoutOptions.Center,
                    };
                    // This column index is inside dateGrid. dateGrid itself sets no column, so it
                    // stays in column 0 of detailsGrid.
                    Grid.SetColumn(dateLabel, 1);
                    dateLabel.SetBinding(Label.TextProperty, nameof(SImageDetailsViewItem.MediaDate));
                    dateGrid.Children.Add(dateLabel);
                    detailsGrid.Children.Add(dateGrid);

                    var placeGrid = new Grid
                    {
                        ColumnDefinitions = new ColumnDefinitionCollection
                        {
                            new ColumnDefinition(new GridLength(16d)),
                            new ColumnDefinition(GridLength.Star),
                        },
                    };
                    Grid.SetColumn(placeGrid, 1);
                    placeGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(SImageDetailsViewItem.MediaPlace), converter: isNotNullOrEmptyConverter));
                    placeGrid.Children.Add(new Image
                    {
                        WidthRequest = 12d,
                        HeightRequest = 12d,
                        Source = ImageSource.FromFile("location_b_64.png"),
                    });
                    // Unlike the date label, the place label is held to one line and cut at the
                    // end, so a long place name cannot wrap into a second row.
                    var placeLabel = new Label
                    {
                        LineBreakMode = LineBreakMode.TailTruncation,
                        MaxLines = 1,
                        FontSize = 10d,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = Colors.Black,
                        VerticalOptions = LayoutOptions.Center,
                    };
                    Grid.SetColumn(placeLabel, 1);
                    placeLabel.SetBinding(Label.TextProperty, nameof(SImageDetailsViewItem.MediaPlace));
                    placeGrid.Children.Add(placeLabel);
                    detailsGrid.Children.Add(placeGrid);

                    var titleGrid = new Grid
                    {
                        ColumnDefinitions = new ColumnDefinitionCollection
                        {
                            new ColumnDefinition(new GridLength(16d)),
                            new ColumnDefinition(GridLength.Star),
                        },
                    };
                    // The title row takes the Star column, so it gets the remaining width after
                    // date and place.
                    Grid.SetColumn(titleGrid, 2);
                    titleGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(SImageDetailsViewItem.MediaTitle), converter: isNotNullOrEmptyConverter));
                    titleGrid.Children.Add(new Image
                    {
                        WidthRequest = 12d,
                        HeightRequest = 12d,
                        Source = ImageSource.FromFile("edit_48.png"),
                    });
                    // The title uses a slightly larger font than date and place (11 versus 10) and
                    // truncates to one line like the place label.
                    var titleLabel = new Label
                    {
                        LineBreakMode = LineBreakMode.TailTruncation,
                        MaxLines = 1,
                        FontSize = 11d,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = Colors.Black,
                        VerticalOptions = LayoutOptions.Center,
                    };
                    Grid.SetColumn(titleLabel, 1);
                    titleLabel.SetBinding(Label.TextProperty, nameof(SImageDetailsViewItem.MediaTitle));
                    titleGrid.Children.Add(titleLabel);
                    detailsGrid.Children.Add(titleGrid);

                    contentGrid.Children.Add(detailsGrid);
                    // The tree is assembled inside-out: contentGrid goes into the border, the
                    // border into the root grid, and only the root is returned.
                    border.Content = contentGrid;
                    containerItemGrid.Children.Add(border);
                    return containerItemGrid;
                }
            }
        }
    }
}

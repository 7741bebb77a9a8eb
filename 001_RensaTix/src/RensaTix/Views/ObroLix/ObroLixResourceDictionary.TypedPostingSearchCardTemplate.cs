/*
 * Builds, entirely in code, the visual tree for one posting search result card. The tree is an
 * outer grid carrying loaded and tap behaviors, then a rounded white border, then a three-row
 * layout: an owner header, a square cover image with a code bar, and a footer with title,
 * description, kind and distance. Every displayed value comes from a binding with no explicit
 * source, so all of them resolve against whatever BindingContext the returned root grid receives,
 * using property names of ObroLixPostingSearchViewModel. Colors and converters named by key come
 * from a local lookup that checks root first and application resources second, and throws when a
 * key is absent.
 */
using System.Collections.Generic;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Buttons;
using RoundRectangle = Microsoft.Maui.Controls.Shapes.RoundRectangle;

namespace RensaTix.Views.ObroLix
{
    public partial class ObroLixResourceDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        private sealed partial class TypedPostingSearchCardTemplate
        {
            /// <summary>
            /// Each call creates a brand-new control tree and a new name scope, so cards built from
            /// this template share no controls or names. The method returns the outer grid typed as
            /// object; its children get their data only once a BindingContext is set on that grid
            /// and inherited downward.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Resolves a resource key in two steps: root, when it is a ResourceDictionary, is
                // searched first, so a key defined there shadows the same key in the application's
                // resources. The application-level dictionary is consulted only when root is not a
                // dictionary or lacks the key.
                object FindResource(string key)
                {
                    if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                    // The null-conditional guards the case where no Application is running yet;
                    // the pattern match then fails and control falls through to the exception
                    // instead of dereferencing null.
                    if (Application.Current?.Resources is ResourceDictionary appResources && appResources.TryGetValue(key, out value))
                    {
                        return value;
                    }
                    // A missing key therefore stops card construction at this point, rather than
                    // yielding a null converter or color that would only misbehave later when the
                    // binding runs.
                    throw new KeyNotFoundException($"StaticResource not found for key {key}");
                }

                // Outermost element and the return value: Start vertical alignment lets the card
                // take its own measured height instead of stretching to the available space.
                var containerGrid = new Grid
                {
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start
                };

                // A fresh NameScope per card means the three registered names (containerGrid,
                // coverImageControl, obrolixcode) can be looked up on each card without colliding
                // with the same names on other cards.
                var nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
                global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(containerGrid, nameScope);
                ((global::Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("containerGrid", containerGrid);
                // The null-coalescing assignment only fills StyleId when nothing has set it yet,
                // so an existing value is kept.
                containerGrid.StyleId ??= "containerGrid";

                // Loaded command
                var loadedBehavior = new EventToCommandBehavior();
                // The behavior's BindingContext is bound explicitly to the grid's BindingContext,
                // so the command binding on the next line resolves against the same item as the
                // card's visible controls.
                loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding(nameof(BindableObject.BindingContext), source: containerGrid));
                // The path is a plain string rather than nameof, so renaming the view model
                // property will not be caught at compile time; the binding would just find
                // nothing.
                loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand"));
                // The command fires when containerGrid raises its Loaded event, that is, once per
                // time this card's tree is loaded.
                loadedBehavior.EventName = "Loaded";
                containerGrid.Behaviors.Add(loadedBehavior);

                // Tap command
                var touchBehavior = new TouchBehavior();
                // Same explicit BindingContext hookup as the loaded behavior, so Command and
                // CommandParam below come from the card's item.
                touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding(nameof(BindableObject.BindingContext), source: containerGrid));
                // nameof ties these paths to the view model's member names at compile time, but
                // the lookup itself still happens at runtime against whatever object is the
                // BindingContext.
                touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding(nameof(ObroLixPostingSearchViewModel.Command)));
                touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding(nameof(ObroLixPostingSearchViewModel.CommandParam)));
                // 250 is the press animation length in milliseconds, eased with CubicInOut on the
                // way in and out.
                touchBehavior.SetValue(TouchBehavior.DefaultAnimationDurationProperty, 250);
                touchBehavior.SetValue(TouchBehavior.DefaultAnimationEasingProperty, Easing.CubicInOut);
                // A press must be held 1000 milliseconds to count as a long press.
                touchBehavior.SetValue(TouchBehavior.LongPressDurationProperty, 1000);
                // Opacity 1 means pressing does not fade the card; the only feedback is the scale
                // below.
                touchBehavior.SetValue(TouchBehavior.PressedOpacityProperty, 1d);
                // A scale of 0.98 shrinks the card by 2 percent while pressed; for example, a
                // 300-unit-wide card draws at 294 units.
                touchBehavior.SetValue(TouchBehavior.PressedScaleProperty, 0.98);
                // Leaving children input-visible keeps the more-menu button inside this card
                // tappable on its own instead of every touch going to this behavior.
                touchBehavior.SetValue(TouchBehavior.ShouldMakeChildrenInputTransparentProperty, false);
                containerGrid.Behaviors.Add(touchBehavior);

                // A 1-unit margin keeps the 1-unit dark gray stroke from being clipped at the
                // container's edges.
                var cardBorder = new Border
                {
                    Margin = new Thickness(1),
                    Padding = new Thickness(0),
                    BackgroundColor = Colors.White,
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = Brush.DarkGray,
                    StrokeThickness = 1,
                    VerticalOptions = LayoutOptions.Fill,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(6) }
                };

                // Rows are header (Auto), cover (Star, takes the remaining height) and footer
                // (Auto), with 4 units between them.
                var cardGrid = new Grid
                {
                    BackgroundColor = Colors.Transparent,
                    HorizontalOptions = LayoutOptions.Fill,
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Star),
                        new RowDefinition(GridLength.Auto)),
                    RowSpacing = 4,
                    VerticalOptions = LayoutOptions.Fill
                };

                // Header: owner and menu button
                var headerGrid = new Grid
                {
                    Margin = new Thickness(4, 2, 4, 2),
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto))
                };

                // The Auto column holds the avatar at its requested 28 units; the Star column
                // gives the name and date all remaining header width.
                var ownerGrid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star)),
                    ColumnSpacing = 8
                };

                // A corner radius of 32 on a 28 by 28 box is more than half of each side, so the
                // frame draws with fully rounded corners around the avatar.
                var ownerImageBorder = new Border
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    BackgroundColor = Colors.White,
                    HeightRequest = 28,
                    HorizontalOptions = LayoutOptions.Center,
                    Stroke = Brush.Black,
                    StrokeThickness = 1,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 28,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
                };

                var ownerImage = new Image
                {
                    Aspect = Aspect.AspectFill,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                // The avatar source comes from ObjetOwnerTImage on the inherited BindingContext;
                // AspectFill above crops it to fill the 28-unit frame.
                ownerImage.SetBinding(Image.SourceProperty, new Binding(nameof(ObroLixPostingSearchViewModel.ObjetOwnerTImage)));
                ownerImageBorder.Content = ownerImage;
                ownerGrid.Children.Add(ownerImageBorder);

                var ownerTextGrid = new Grid
                {
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto))
                };
                // Column 1 is the Star column of ownerGrid, so the text sits right of the avatar
                // with the 8-unit column spacing between them.
                Grid.SetColumn(ownerTextGrid, 1);

                var ownerLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    TextColor = Colors.Black
                };
                ownerLabel.SetBinding(Label.TextProperty, new Binding(nameof(ObroLixPostingSearchViewModel.ObjetOwner)));
                ownerTextGrid.Children.Add(ownerLabel);

                var ownerDateLabel = new Label
                {
                    FontSize = 9,
                    TextColor = Colors.Black
                };
                // Row 1 puts the date under the owner name; both rows are Auto, so the block is
                // only as tall as the two labels.
                Grid.SetRow(ownerDateLabel, 1);
                ownerDateLabel.SetBinding(Label.TextProperty, new Binding(nameof(ObroLixPostingSearchViewModel.Date)));
                ownerTextGrid.Children.Add(ownerDateLabel);

                ownerGrid.Children.Add(ownerTextGrid);
                headerGrid.Children.Add(ownerGrid);

                // The button sits in the header's Auto column 1, at the far right after the Star
                // column has taken the free width.
                var moreMenuButton = new SfButton();
                Grid.SetColumn(moreMenuButton, 1);
                moreMenuButton.Margin = new Thickness(2, 2, 8, 2);
                // The background is set twice, as a transparent brush through
                // SfButton.BackgroundProperty and as a transparent BackgroundColor, so neither
                // property paints behind the icon.
                moreMenuButton.SetValue(SfButton.BackgroundProperty, Brush.Transparent);
                moreMenuButton.BackgroundColor = Colors.Transparent;
                // The button shares the card's Command but passes MoreMneuCommandParam instead of
                // CommandParam, so one command receives both the card tap and the menu tap and can
                // tell them apart by the parameter.
                moreMenuButton.SetBinding(global::Syncfusion.Maui.Core.ButtonBase.CommandProperty, new Binding(nameof(ObroLixPostingSearchViewModel.Command)));
                moreMenuButton.SetBinding(global::Syncfusion.Maui.Core.ButtonBase.CommandParameterProperty, new Binding(nameof(ObroLixPostingSearchViewModel.MoreMneuCommandParam)));
                moreMenuButton.SetValue(SfButton.CornerRadiusProperty, new CornerRadius(20));
                moreMenuButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.EnableRippleEffectProperty, true);
                moreMenuButton.HeightRequest = 24;
                moreMenuButton.HorizontalOptions = LayoutOptions.Center;
                moreMenuButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.ImageSizeProperty, 24d);
                moreMenuButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.ImageSourceProperty, ImageSource.FromFile("more_24.png"));
                // Visibility is driven by the same MoreMneuCommandParam value, passed through the
                // resource keyed IsObjectNotNullOrEmptyConverter. Whether the button shows is
                // therefore whatever that converter returns for the parameter. The lookup throws
                // if the key exists in neither dictionary.
                moreMenuButton.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                    nameof(ObroLixPostingSearchViewModel.MoreMneuCommandParam),
                    converter: (IValueConverter)FindResource("IsObjectNotNullOrEmptyConverter")));
                moreMenuButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.ShowIconProperty, true);
                moreMenuButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.StrokeProperty, Brush.LightGray);
                // With zero thickness, the light gray stroke set just above is never drawn.
                moreMenuButton.SetValue(SfButton.StrokeThicknessProperty, 0d);
                moreMenuButton.SetValue(SfButton.TextColorProperty, Colors.Black);
                moreMenuButton.VerticalOptions = LayoutOptions.Center;
                moreMenuButton.WidthRequest = 24;
                headerGrid.Children.Add(moreMenuButton);

                cardGrid.Children.Add(headerGrid);

                // Cover image with code bar
                var coverGrid = new Grid
                {
                    Margin = new Thickness(4),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                // Row 1 is the Star row of cardGrid, so the cover takes whatever height the header
                // and footer leave.
                Grid.SetRow(coverGrid, 1);

                var coverBorder = new Border
                {
                    BackgroundColor = Colors.WhiteSmoke,
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = Brush.Black,
                    StrokeThickness = 1,
                    VerticalOptions = LayoutOptions.Fill,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) }
                };
                Grid.SetRow(coverBorder, 0);

                // The project's AspectRatioBehavior is attached with a Ratio of 1 (a double); how
                // it sizes the cover border is defined by that behavior.
                var aspectRatioBehavior = new global::RensaTix.Controls.AspectRatioBehavior();
                aspectRatioBehavior.SetValue(global::RensaTix.Controls.AspectRatioBehavior.RatioProperty, 1d);
                coverBorder.Behaviors.Add(aspectRatioBehavior);

                // Row 0 has zero height and holds nothing, the image fills the Star row 1, and the
                // code bar gets a fixed 38 units in row 2.
                var coverContentGrid = new Grid
                {
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(new GridLength(0)),
                        new RowDefinition(GridLength.Star),
                        new RowDefinition(new GridLength(38))),
                    RowSpacing = 0
                };

                var coverImageControl = new Image
                {
                    Aspect = Aspect.AspectFill,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    IsOpaque = true
                };
                // Registered by name so that this specific image can be located within the card's
                // scope after construction.
                Grid.SetRow(coverImageControl, 1);
                ((global::Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("coverImageControl", coverImageControl);
                coverImageControl.StyleId ??= "coverImageControl";
                // AspectFill with IsOpaque set means the cover image covers its whole row and is
                // treated as having no transparent areas.
                coverImageControl.SetBinding(Image.SourceProperty, new Binding(nameof(ObroLixPostingSearchViewModel.CoverImage)));
                coverContentGrid.Children.Add(coverImageControl);

                var codeBarBorder = new Border
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = Brush.DarkGray,
                    StrokeThickness = 0,
                    VerticalOptions = LayoutOptions.Fill,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0) }
                };
                Grid.SetRow(codeBarBorder, 2);
                // The bar color comes from the SecondaryColor resource through the two-step
                // lookup, so a missing key fails here rather than leaving the bar unpainted.
                codeBarBorder.SetValue(VisualElement.BackgroundColorProperty, FindResource("SecondaryColor"));

                // Padding of 4 on the left and right only; the Auto second column is left empty,
                // so the code group occupies the Star column.
                var codeBarGrid = new Grid
                {
                    Padding = new Thickness(4, 0, 4, 0),
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto)),
                    VerticalOptions = LayoutOptions.Center
                };

                // Both columns are Auto, and the grid is centered in the bar, so the icon and the
                // code value sit together in the middle of the bar.
                var objetCodeGrid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Auto)),
                    ColumnSpacing = 4,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                ((global::Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("obrolixcode", objetCodeGrid);
                objetCodeGrid.StyleId ??= "obrolixcode";

                // The icon has no column set and so sits in column 0.
                var objetCodeIcon = new Image
                {
                    HeightRequest = 22,
                    Source = ImageSource.FromFile("numbers_c_96.png"),
                    WidthRequest = 22
                };
                objetCodeGrid.Children.Add(objetCodeIcon);

                // Hidden from the start, and nothing in this template changes that. It also has no
                // column set, so it shares column 0 with the icon above.
                var classCodeBorder = new Border
                {
                    BackgroundColor = Colors.Transparent,
                    IsVisible = false,
                    Stroke = Brush.Transparent,
                    StrokeThickness = 1,
                    WidthRequest = 24,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) }
                };

                var classCodeLabel = new Label
                {
                    Margin = new Thickness(4, 8, 4, 8),
                    FontAttributes = FontAttributes.Bold,
                    FontFamily = "digital7",
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Colors.White,
                    VerticalOptions = LayoutOptions.Center
                };
                // The class code text is bound to ObroLixClassCode even though its border is
                // hidden.
                classCodeLabel.SetBinding(Label.TextProperty, new Binding(nameof(ObroLixPostingSearchViewModel.ObroLixClassCode)));
                classCodeBorder.Content = classCodeLabel;
                objetCodeGrid.Children.Add(classCodeBorder);

                var codeValueBorder = new Border
                {
                    BackgroundColor = Colors.Transparent,
                    Stroke = Brush.Transparent,
                    StrokeThickness = 1,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) }
                };
                // Column 1 places the code value right of the icon, 4 units away by the column
                // spacing.
                Grid.SetColumn(codeValueBorder, 1);

                var codeLabel = new Label
                {
                    Margin = new Thickness(8, 4, 8, 4),
                    FontAttributes = FontAttributes.Bold,
                    FontFamily = "digital7",
                    FontSize = 20,
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Colors.White,
                    VerticalOptions = LayoutOptions.Center
                };
                // The displayed code is ObroLixCode passed through the converter stored under
                // obrolixcodevalueconverter. The lookup throws if that key cannot be found.
                codeLabel.SetBinding(Label.TextProperty, new Binding(
                    nameof(ObroLixPostingSearchViewModel.ObroLixCode),
                    converter: (IValueConverter)FindResource("obrolixcodevalueconverter")));
                codeValueBorder.Content = codeLabel;
                objetCodeGrid.Children.Add(codeValueBorder);

                codeBarGrid.Children.Add(objetCodeGrid);
                codeBarBorder.Content = codeBarGrid;
                coverContentGrid.Children.Add(codeBarBorder);
                coverBorder.Content = coverContentGrid;
                coverGrid.Children.Add(coverBorder);
                cardGrid.Children.Add(coverGrid);

                // Footer: texts and info row
                var footerGrid = new Grid
                {
                    Margin = new Thickness(0),
                    HeightRequest = 80,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition(),
                        new RowDefinition { Height = GridLength.Auto })
                };
                // Row 2 is the last Auto row of cardGrid, placing the footer under the cover.
                Grid.SetRow(footerGrid, 2);

                // Four Auto rows, of which only rows 1 to 3 receive children, so the empty row 0
                // takes no height.
                var textGrid = new Grid
                {
                    Margin = new Thickness(8, 0, 8, 0),
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto))
                };
                Grid.SetRow(textGrid, 1);

                var titleSpan = new Span
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 16,
                    TextColor = Colors.Black
                };
                titleSpan.SetBinding(Span.TextProperty, new Binding(nameof(ObroLixPostingSearchViewModel.TitleText)));
                // A single line with tail truncation keeps a long title from growing the
                // fixed-height footer.
                var titleLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 1,
                    FormattedText = new FormattedString { Spans = { titleSpan } }
                };
                Grid.SetRow(titleLabel, 1);
                textGrid.Children.Add(titleLabel);

                var descriptionSpan = new Span
                {
                    FontSize = 11,
                    TextColor = Colors.Black
                };
                descriptionSpan.SetBinding(Span.TextProperty, new Binding(nameof(ObroLixPostingSearchViewModel.DescriptionText)));
                // The description is likewise held to one line and cut at the end.
                var descriptionLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 1,
                    FormattedText = new FormattedString { Spans = { descriptionSpan } }
                };
                Grid.SetRow(descriptionLabel, 2);
                textGrid.Children.Add(descriptionLabel);

                // Hidden from the start; the same Date value is already shown under the owner name
                // in the header.
                var dateRowGrid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto)),
                    IsVisible = false
                };
                Grid.SetRow(dateRowGrid, 3);

                // The date color is given as red 55, green 71, blue 79 on the 0 to 255 scale.
                var dateSpan = new Span
                {
                    FontAttributes = FontAttributes.None,
                    FontSize = 10,
                    TextColor = Color.FromRgb(55, 71, 79)
                };
                dateSpan.SetBinding(Span.TextProperty, new Binding(nameof(ObroLixPostingSearchViewModel.Date)));
                var dateLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    FormattedText = new FormattedString { Spans = { dateSpan } }
                };
                dateRowGrid.Children.Add(dateLabel);
                textGrid.Children.Add(dateRowGrid);

                footerGrid.Children.Add(textGrid);

                // Columns hold kind (0), comment (1, Star), an empty column (2) and distance (3),
                // with column 4 also empty. The Star column takes all free width, pushing the
                // distance group toward the right edge.
                var infoGrid = new Grid
                {
                    Margin = new Thickness(4, 2, 4, 4),
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Auto)),
                    ColumnSpacing = 8
                };
                Grid.SetRow(infoGrid, 2);

                // The fully rounded border with 8 by 4 padding draws the kind as a pill around the
                // icon and text.
                var kindBorder = new Border
                {
                    Margin = new Thickness(1),
                    Padding = new Thickness(8, 4, 8, 4),
                    BackgroundColor = Colors.White,
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = Brush.Black,
                    StrokeThickness = 1,
                    VerticalOptions = LayoutOptions.Fill,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
                };

                var kindGrid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Auto)),
                    ColumnSpacing = 4
                };

                var kindIcon = new Image
                {
                    HeightRequest = 18,
                    WidthRequest = 18
                };
                // The icon source is bound to ObjectKindIcon and drawn at 18 by 18 units; the text
                // beside it comes from ObjectKindText.
                kindIcon.SetBinding(Image.SourceProperty, new Binding(nameof(ObroLixPostingSearchViewModel.ObjectKindIcon)));
                kindGrid.Children.Add(kindIcon);

                var kindLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Colors.Black,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(kindLabel, 1);
                kindLabel.SetBinding(Label.TextProperty, new Binding(nameof(ObroLixPostingSearchViewModel.ObjectKindText)));
                kindGrid.Children.Add(kindLabel);

                kindBorder.Content = kindGrid;
                infoGrid.Children.Add(kindBorder);

                // Hidden from the start. Although it sits in the Star column, WidthRequest keeps
                // it at 24 units when shown.
                var commentBorder = new Border
                {
                    Margin = new Thickness(0),
                    HeightRequest = 24,
                    HorizontalOptions = LayoutOptions.Fill,
                    IsVisible = false,
                    Stroke = Brush.DarkGray,
                    StrokeThickness = 0,
                    VerticalOptions = LayoutOptions.Fill,
                    WidthRequest = 24,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) }
                };
                Grid.SetColumn(commentBorder, 1);
                // The background comes from the IntensiveColor resource, resolved when the card is
                // built even while the border is hidden.
                commentBorder.SetValue(VisualElement.BackgroundColorProperty, FindResource("IntensiveColor"));

                var commentImage = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 16,
                    HorizontalOptions = LayoutOptions.Center,
                    Source = ImageSource.FromFile("comment_w_64.png"),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 24
                };
                commentBorder.Content = commentImage;
                infoGrid.Children.Add(commentBorder);

                var distanceGrid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Auto)),
                    ColumnSpacing = 4
                };
                // Column 3 lies right of the Star column, so the distance keeps its content width
                // at the right side of the row.
                Grid.SetColumn(distanceGrid, 3);

                var distanceIcon = new Image
                {
                    HeightRequest = 16,
                    Source = ImageSource.FromFile("map_c_94.png"),
                    WidthRequest = 16
                };
                distanceGrid.Children.Add(distanceIcon);

                var distanceLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 10,
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Colors.Black,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(distanceLabel, 1);
                // The Distance value is shown as the label's text.
                distanceLabel.SetBinding(Label.TextProperty, new Binding(nameof(ObroLixPostingSearchViewModel.Distance)));
                distanceGrid.Children.Add(distanceLabel);

                infoGrid.Children.Add(distanceGrid);
                footerGrid.Children.Add(infoGrid);
                cardGrid.Children.Add(footerGrid);

                // Children are attached bottom-up: footer into cardGrid, cardGrid into the
                // bordered card, and the card into the outer grid that owns the behaviors and name
                // scope.
                cardBorder.Content = cardGrid;
                containerGrid.Children.Add(cardBorder);
                // The outer grid is returned, not the border, so the loaded and tap behaviors and
                // the registered names travel with the card.
                return containerGrid;
            }
        }
    }
}

/*
 * Builds, in code, the visual tree for one book chapter item: a rounded outer card holding a
 * two-row grid. The first row stacks a chapter badge with a caption, an abstract, an optional
 * cover image and a story-kind tag. The second row is a bottom band view. Nearly every displayed
 * value is bound by property name to SelviMexContentViewItemViewModel, and behaviors route the
 * grid's Loaded, BindingContextChanged, tap and long-press events to view model commands. Theme
 * colors, paddings, margins and corner radii are looked up by key through FindTemplateResource,
 * which checks parentValues before application resources and throws when a key is missing.
 */
using System.Collections.Generic;
using CommunityToolkit.Maui.Behaviors;
using FFImageLoading.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.SelviMex
{
    public partial class SelviMexResourceDictionary : ResourceDictionary
    {
        private sealed partial class BookChapterTemplate
        {
            /// <summary>
            /// Each call creates a fresh tree and returns its root Border as object. If a resource
            /// key is missing from every scope, FindTemplateResource throws partway through and no
            /// tree is returned.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Both elements exist before the name scope is set up, so the grid can be
                // registered under the card's scope.
                var itemBorder = new Border();
                var containerGrid = new Grid();

                // The name scope is rooted at the card and holds the grid under the name
                // "containerGrid", so name lookups inside this item tree can find it.
                var nameScope = new Microsoft.Maui.Controls.Internals.NameScope();
                Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(itemBorder, nameScope);
                ((Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("containerGrid", containerGrid);
                // StyleId is filled only when it is unset, so an existing value is kept.
                if (containerGrid.StyleId == null)
                {
                    containerGrid.StyleId = "containerGrid";
                }

                // Outer card
                itemBorder.SetBinding(View.MarginProperty, new Binding(nameof(SelviMexContentViewItemViewModel.CurrentBookItemMargin), BindingMode.OneTime));
                // The key is "BasePading", spelled as it is stored. The card and the grid inside
                // it both use this padding.
                itemBorder.SetValue(Border.PaddingProperty, FindTemplateResource("BasePading"));
                // SetAppTheme takes the light value first and the dark value second, so the card
                // is white in the light theme and black in the dark theme.
                itemBorder.SetAppTheme(VisualElement.BackgroundColorProperty, FindTemplateResource("White"), FindTemplateResource("Black"));
                itemBorder.HorizontalOptions = LayoutOptions.Fill;
                // Stroke and thickness use the default binding mode. Unlike the one-time margin
                // above, they follow later changes to SelectedColor and
                // CurrentBookItemStrokeThickness.
                itemBorder.SetBinding(Border.StrokeProperty, new Binding(nameof(SelviMexContentViewItemViewModel.SelectedColor)));
                itemBorder.SetBinding(Border.StrokeThicknessProperty, new Binding(nameof(SelviMexContentViewItemViewModel.CurrentBookItemStrokeThickness)));
                itemBorder.VerticalOptions = LayoutOptions.Fill;
                // The card's corner radius comes from the "SelviMexCornerRadius" resource rather
                // than a fixed number.
                var itemShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle();
                itemShape.SetValue(Microsoft.Maui.Controls.Shapes.RoundRectangle.CornerRadiusProperty, FindTemplateResource("SelviMexCornerRadius"));
                itemBorder.StrokeShape = itemShape;

                // Container grid
                containerGrid.SetAppTheme(VisualElement.BackgroundColorProperty, FindTemplateResource("White"), FindTemplateResource("Black"));
                containerGrid.SetValue(View.MarginProperty, FindTemplateResource("BookItemMargin"));
                containerGrid.SetValue(Layout.PaddingProperty, FindTemplateResource("BasePading"));
                containerGrid.HorizontalOptions = LayoutOptions.Fill;
                // Row 0 holds the content grid and row 1 the bottom band. Both rows size to their
                // content.
                containerGrid.RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto));
                // Start keeps the grid at the top of the card instead of stretching it to the
                // card's height.
                containerGrid.VerticalOptions = LayoutOptions.Start;

                // Each behavior's BindingContext is bound to the grid's, so its command bindings
                // resolve against the same item view model. Because those bindings are OneTime,
                // they are read again only when that context changes.
                var loadedBehavior = new EventToCommandBehavior();
                loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding(nameof(BindableObject.BindingContext), source: containerGrid));
                loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding(nameof(SelviMexContentViewItemViewModel.LoadedCommand), BindingMode.OneTime));
                // The event name is matched by string against the grid's Loaded event.
                loadedBehavior.EventName = "Loaded";
                containerGrid.Behaviors.Add(loadedBehavior);

                var contextChangedBehavior = new EventToCommandBehavior();
                contextChangedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding(nameof(BindableObject.BindingContext), source: containerGrid));
                // This path is a string literal rather than nameof, so renaming the property will
                // not produce a compile error here.
                contextChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContextChangedCommand", BindingMode.OneTime));
                contextChangedBehavior.EventName = "BindingContextChanged";
                containerGrid.Behaviors.Add(contextChangedBehavior);

                var touchBehavior = new TouchBehavior();
                touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding(nameof(BindableObject.BindingContext), source: containerGrid));
                // A tap runs MDXItemCommand with MDXContentParam as its parameter.
                touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding(nameof(SelviMexContentViewItemViewModel.MDXItemCommand), BindingMode.OneTime));
                touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding(nameof(SelviMexContentViewItemViewModel.MDXContentParam), BindingMode.OneTime));
                // Zero duration, together with the opacity and scale of 1.0 set below, leaves a
                // pressed item looking unchanged.
                touchBehavior.DefaultAnimationDuration = 0;
                touchBehavior.DefaultAnimationEasing = Easing.CubicInOut;
                // A long press runs the same MDXItemCommand but passes
                // LongPressedMenuCommandParamData, so the two gestures differ only in the
                // parameter they pass.
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding(nameof(SelviMexContentViewItemViewModel.MDXItemCommand), BindingMode.OneTime));
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding(nameof(SelviMexContentViewItemViewModel.LongPressedMenuCommandParamData), BindingMode.OneTime));
                // The press must be held for 1000 ms to count as a long press. A shorter press
                // counts as a tap.
                touchBehavior.LongPressDuration = 1000;
                touchBehavior.PressedOpacity = 1.0;
                touchBehavior.PressedScale = 1.0;
                // False means the children keep receiving their own input while the grid handles
                // touches.
                touchBehavior.ShouldMakeChildrenInputTransparent = false;
                containerGrid.Behaviors.Add(touchBehavior);

                // Content grid
                var contentGrid = new Grid
                {
                    Padding = new Thickness(12, 12, 12, 0),
                    HorizontalOptions = LayoutOptions.Fill,
                    RowSpacing = 8,
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto))
                };

                // Header: chapter number and caption
                var headerGrid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Auto)),
                    ColumnSpacing = 18,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Center
                };

                // The caption sits in column 1, to the right of the chapter badge in column 0.
                // Both columns size to content, with 18 units between them.
                var captionLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Fill,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 24
                };
                Grid.SetColumn(captionLabel, 1);
                captionLabel.SetBinding(Label.TextProperty, new Binding(nameof(SelviMexContentViewItemViewModel.CaptionText)));
                // Caption text is black in the light theme and white in the dark theme, the
                // opposite of the card background.
                captionLabel.SetAppTheme(Label.TextColorProperty, FindTemplateResource("Black"), FindTemplateResource("White"));
                headerGrid.Children.Add(captionLabel);

                // The badge is a fixed 48 by 48 square with 8-unit rounded corners, whatever the
                // text length.
                var chapterBorder = new Border
                {
                    Margin = new Thickness(4),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.Start,
                    Stroke = Brush.LightGray,
                    StrokeThickness = 0,
                    VerticalOptions = LayoutOptions.End,
                    WidthRequest = 48,
                    HeightRequest = 48,
                    StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(8) }
                };
                Grid.SetColumn(chapterBorder, 0);
                // The badge reverses the card colors: black in the light theme and white in the
                // dark theme. Its label is set the opposite way below, so the number stays
                // readable.
                chapterBorder.SetAppTheme(VisualElement.BackgroundColorProperty, FindTemplateResource("Black"), FindTemplateResource("White"));

                var chapterLabel = new Label
                {
                    Margin = new Thickness(2),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    FontAttributes = FontAttributes.None,
                    FontSize = 28
                };
                Grid.SetColumn(chapterLabel, 0);
                chapterLabel.SetAppTheme(Label.TextColorProperty, FindTemplateResource("White"), FindTemplateResource("Black"));
                // The badge shows ChapterIndexText at font size 28, centered both ways.
                chapterLabel.SetBinding(Label.TextProperty, new Binding(nameof(SelviMexContentViewItemViewModel.ChapterIndexText)));
                chapterBorder.Content = chapterLabel;
                headerGrid.Children.Add(chapterBorder);
                // The header gets no Grid.SetRow, so it sits in row 0 of the content grid.
                contentGrid.Children.Add(headerGrid);

                // Abstract
                var abstractBorder = new Border
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(12),
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = Brush.WhiteSmoke,
                    StrokeThickness = 0,
                    VerticalOptions = LayoutOptions.Fill,
                    StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(8) }
                };
                // The abstract goes to row 2. Row 1 of the content grid is given no child.
                Grid.SetRow(abstractBorder, 2);
                // The abstract background is WhiteSmoke in the light theme and Gray900 in the dark
                // theme, with its text set the opposite way below.
                abstractBorder.SetAppTheme(VisualElement.BackgroundColorProperty, FindTemplateResource("WhiteSmoke"), FindTemplateResource("Gray900"));

                var abstractLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    FontSize = 14
                };
                abstractLabel.SetBinding(Label.TextProperty, new Binding(nameof(SelviMexContentViewItemViewModel.AbstractText)));
                abstractLabel.SetAppTheme(Label.TextColorProperty, FindTemplateResource("Black"), FindTemplateResource("White"));
                abstractBorder.Content = abstractLabel;
                contentGrid.Children.Add(abstractBorder);

                // Story kind tag
                var footerGrid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto))
                };
                // The tag row is last (row 4), below the cover in row 3. The Star column 0 takes
                // the spare width, which pushes the Auto column 1 holding the tag to the right
                // edge.
                Grid.SetRow(footerGrid, 4);

                // The tag's white background and black span text are fixed and do not follow the
                // theme. A corner radius of 24 on a border 28 high rounds both ends fully.
                var kindBorder = new Border
                {
                    Margin = new Thickness(4),
                    Padding = new Thickness(0),
                    BackgroundColor = Colors.White,
                    HeightRequest = 28,
                    HorizontalOptions = LayoutOptions.Start,
                    Stroke = Brush.LightGray,
                    StrokeThickness = 1,
                    VerticalOptions = LayoutOptions.End,
                    StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(24) }
                };
                Grid.SetColumn(kindBorder, 1);

                var kindLabel = new Label
                {
                    Margin = new Thickness(18, 2, 18, 2),
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    VerticalOptions = LayoutOptions.Center
                };
                // The kind text is carried by a single Span in a FormattedString, so its bold
                // style, size and color are set on the span rather than the label.
                var kindSpan = new Span
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12
                };
                kindSpan.SetBinding(Span.TextProperty, new Binding(nameof(SelviMexContentViewItemViewModel.SelviMexStoryKind)));
                kindSpan.TextColor = Colors.Black;
                var kindText = new FormattedString();
                kindText.Spans.Add(kindSpan);
                kindLabel.FormattedText = kindText;
                kindBorder.Content = kindLabel;
                footerGrid.Children.Add(kindBorder);
                contentGrid.Children.Add(footerGrid);

                // Cover image
                var coverBorder = new Border
                {
                    Margin = new Thickness(0),
                    BackgroundColor = Colors.White,
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = Brush.WhiteSmoke,
                    StrokeThickness = 0,
                    VerticalOptions = LayoutOptions.Fill,
                    StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(8) }
                };
                // The cover goes to row 3, between the abstract and the tag.
                Grid.SetRow(coverBorder, 3);
                // The border is shown only while HasCoverImage is true. When hidden, it adds no
                // height to its Auto row.
                coverBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(SelviMexContentViewItemViewModel.HasCoverImage)));
                // The border and the image both bind their size requests to ItemViewWidth and
                // ItemViewHeight, so the image fills the border box. AspectFit then scales the
                // picture inside that box without cropping.
                coverBorder.SetBinding(VisualElement.WidthRequestProperty, new Binding(nameof(SelviMexContentViewItemViewModel.ItemViewWidth)));
                coverBorder.SetBinding(VisualElement.HeightRequestProperty, new Binding(nameof(SelviMexContentViewItemViewModel.ItemViewHeight)));

                var coverImage = new CachedImage();
                coverImage.SetValue(CachedImage.AspectProperty, Microsoft.Maui.Aspect.AspectFit);
                coverImage.HorizontalOptions = LayoutOptions.Fill;
                // Downsampling to the view size decodes the bitmap at the size requested above
                // rather than at the source's full size.
                coverImage.SetValue(CachedImage.BitmapOptimizationsProperty, true);
                coverImage.SetValue(CachedImage.DownsampleToViewSizeProperty, true);
                coverImage.SetBinding(CachedImage.SourceProperty, new Binding(nameof(SelviMexContentViewItemViewModel.CoverImage)));
                coverImage.VerticalOptions = LayoutOptions.Fill;
                coverImage.SetBinding(VisualElement.WidthRequestProperty, new Binding(nameof(SelviMexContentViewItemViewModel.ItemViewWidth)));
                coverImage.SetBinding(VisualElement.HeightRequestProperty, new Binding(nameof(SelviMexContentViewItemViewModel.ItemViewHeight)));
                // With fading disabled, a loaded image appears at once instead of fading in.
                coverImage.SetValue(CachedImage.FadeAnimationEnabledProperty, false);
                coverBorder.Content = coverImage;
                contentGrid.Children.Add(coverBorder);

                // The content grid is added without Grid.SetRow, so it lands in row 0 of the
                // container grid.
                containerGrid.Children.Add(contentGrid);

                // Bottom band
                var bottomBand = new SelviMexBottomBandView();
                // The bottom band takes row 1, and its BindingContext is bound explicitly to the
                // grid's, so it sees the same item view model.
                Grid.SetRow(bottomBand, 1);
                bottomBand.SetBinding(BindableObject.BindingContextProperty, new Binding(nameof(BindableObject.BindingContext), source: containerGrid));
                containerGrid.Children.Add(bottomBand);

                // The card is the only element returned. Everything else is reachable through its
                // Content.
                itemBorder.Content = containerGrid;
                return itemBorder;
            }

            /// <summary>
            /// Resolves a resource key the way a StaticResource lookup would: parentValues first,
            /// then the application's resources, and otherwise an exception.
            /// </summary>
            private object FindTemplateResource(string key)
            {
                // parentValues is searched in order, so an earlier entry wins when several define
                // the same key. For example, if the first entry is a VisualElement whose Resources
                // hold "White", that value is returned without checking later entries.
                foreach (object parent in parentValues)
                {
                    // An entry is used if it is a ResourceDictionary itself or a VisualElement,
                    // whose Resources are searched. Any other entry, or a null Resources, is
                    // skipped.
                    ResourceDictionary resources = parent as ResourceDictionary ?? (parent as VisualElement)?.Resources;
                    if (resources != null && resources.TryGetValue(key, out object value))
                    {
                        return value;
                    }
                }

                // Application resources are the fallback, and are checked only when
                // Application.Current is not null.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object applicationValue))
                {
                    return applicationValue;
                }

                // A key that no scope defines stops template creation with a KeyNotFoundException
                // that names the key.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}

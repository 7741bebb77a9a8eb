/*
 * Builds in code the visual tree for one book item of a data template: a rounded, bordered card
 * around a three-row grid that holds a top band, a central content area and a bottom band. Each
 * band and behavior binds its BindingContext to the container grid's, so one item object drives
 * the whole card. The content area stacks the image list, caption and abstract, lays the preview
 * and progress bands over them, and sends Loaded, BindingContextChanged, tap and long-press to
 * commands on the item. Resources are looked up by key in root first, then in application
 * resources.
 */
using System.Collections.Generic;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.SelviMex {
    public partial class SelviMexResourceDictionary : Microsoft.Maui.Controls.ResourceDictionary {
        private sealed partial class BookItemTemplate {
            /// <summary>
            /// Creates a fresh Border and subtree on every call, so each item the DataTemplate
            /// realizes gets its own views.
            /// </summary>
            internal object LoadDataTemplate() {
                var containerFrame = new Border();
                var containerGrid = new Grid();

                // OneTime reads CurrentBookItemMargin once, when the context is first applied, so
                // later changes to it do not move the card.
                containerFrame.SetBinding(View.MarginProperty, new Binding("CurrentBookItemMargin", BindingMode.OneTime));
                containerFrame.Padding = (Thickness)FindResource("BasePading");
                // Uses the White resource as the background in the light theme and Black in the
                // dark theme.
                containerFrame.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)FindResource("White"), (Color)FindResource("Black"));
                containerFrame.HorizontalOptions = LayoutOptions.Fill;
                // Stroke colour and thickness use default-mode bindings, so changes to
                // SelectedColor or CurrentBookItemStrokeThickness redraw the outline after
                // creation.
                containerFrame.SetBinding(Border.StrokeProperty, new Binding("SelectedColor"));
                containerFrame.SetBinding(Border.StrokeThicknessProperty, new Binding("CurrentBookItemStrokeThickness"));
                containerFrame.VerticalOptions = LayoutOptions.Fill;
                containerFrame.StrokeShape = new RoundRectangle {
                    CornerRadius = (CornerRadius)FindResource("SelviMexCornerRadius")
                };

                containerGrid.Margin = (Thickness)FindResource("BookItemMargin");
                containerGrid.Padding = (Thickness)FindResource("BasePading");
                containerGrid.HorizontalOptions = LayoutOptions.Fill;
                // Auto rows size the top and bottom bands to their content, and the Star row gives
                // the content area the remaining height. Children added without Grid.SetRow, such
                // as topBandView, land in row 0.
                containerGrid.RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto));
                containerGrid.VerticalOptions = LayoutOptions.Fill;

                var topBandView = new SelviMexTopBandView();
                // Binding explicitly to the container grid's BindingContext makes the band follow
                // the same item as the card.
                topBandView.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                containerGrid.Add(topBandView);

                var contentGrid = new Grid {
                    Padding = new Thickness(0, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start
                };
                // Places the content in the Star row. VerticalOptions Start keeps it at its
                // natural height at the top of that row.
                Grid.SetRow(contentGrid, 1);

                var loadedBehavior = new EventToCommandBehavior();
                // The behaviors bind to the grid's context so that their command bindings resolve
                // against the item.
                loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand", BindingMode.OneTime));
                loadedBehavior.EventName = "Loaded";
                contentGrid.Behaviors.Add(loadedBehavior);

                var bindingContextChangedBehavior = new EventToCommandBehavior();
                bindingContextChangedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                bindingContextChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContextChangedCommand", BindingMode.OneTime));
                bindingContextChangedBehavior.EventName = "BindingContextChanged";
                contentGrid.Behaviors.Add(bindingContextChangedBehavior);

                // A tap runs MDXItemCommand with MDXContentParam, and a press held for 1000 ms
                // runs the same command with LongPressedMenuCommandParamData, so the parameter
                // tells the two gestures apart. A duration of 0 and an opacity and scale of 1 give
                // no visible press animation.
                var touchBehavior = new TouchBehavior();
                touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
                touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("MDXContentParam", BindingMode.OneTime));
                touchBehavior.DefaultAnimationDuration = 0;
                touchBehavior.DefaultAnimationEasing = Easing.CubicInOut;
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressedMenuCommandParamData", BindingMode.OneTime));
                touchBehavior.LongPressDuration = 1000;
                touchBehavior.PressedOpacity = 1d;
                touchBehavior.PressedScale = 1d;
                // False leaves the children able to receive their own input.
                touchBehavior.ShouldMakeChildrenInputTransparent = false;
                contentGrid.Behaviors.Add(touchBehavior);

                var dataGrid = new Grid {
                    HorizontalOptions = LayoutOptions.Fill
                };
                // The inverted converter hides the data grid while IsPreviewMode is true and shows
                // it when it is false.
                dataGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPreviewMode", converter: (IValueConverter)FindResource("InvertedBoolConverter")));
                dataGrid.VerticalOptions = LayoutOptions.Fill;
                dataGrid.RowSpacing = 0d;
                // The image list takes the Star row, and the caption and abstract take the two
                // Auto rows below it.
                dataGrid.RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto));

                var stackLayoutViewImageData = new VerticalStackLayout {
                    Padding = new Thickness(0)
                };
                stackLayoutViewImageData.SetBinding(VisualElement.WidthRequestProperty, new Binding("SocialViewWidth"));
                stackLayoutViewImageData.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("ImageListViewDetails"));
                stackLayoutViewImageData.HorizontalOptions = LayoutOptions.Fill;
                stackLayoutViewImageData.VerticalOptions = LayoutOptions.Fill;
                var imageItemTemplate = new ImageItemTemplate();
                // The template gets the same root before its LoadDataTemplate runs, so its
                // resource lookups search the same dictionary first.
                imageItemTemplate.root = root;
                BindableLayout.SetItemTemplate(stackLayoutViewImageData, new DataTemplate(imageItemTemplate.LoadDataTemplate));
                dataGrid.Add(stackLayoutViewImageData);

                var captionLabel = new Label {
                    Margin = new Thickness(16, 8, 16, 4)
                };
                Grid.SetRow(captionLabel, 1);
                // Hides the caption when CaptionText is null or empty, so its Auto row takes no
                // height.
                captionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CaptionText", converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));
                captionLabel.Style = (Style)FindResource("SelviMexCaption");
                captionLabel.LineBreakMode = LineBreakMode.CharacterWrap;
                captionLabel.SetBinding(Label.TextProperty, new Binding("CaptionText"));
                dataGrid.Add(captionLabel);

                var abstractLabel = new Label {
                    Margin = new Thickness(16, 4, 16, 4)
                };
                Grid.SetRow(abstractLabel, 2);
                // The abstract is hidden in the same way when AbstractText is null or empty.
                abstractLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("AbstractText", converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));
                abstractLabel.LineBreakMode = LineBreakMode.CharacterWrap;
                abstractLabel.Style = (Style)FindResource("SelviMexAbstract");
                abstractLabel.SetBinding(Label.TextProperty, new Binding("AbstractText"));
                dataGrid.Add(abstractLabel);

                // contentGrid has no row definitions, so dataGrid, previewBandView and
                // progressView all share its single cell and overlap, with later children drawn on
                // top.
                contentGrid.Add(dataGrid);

                var previewBandView = new SelviMexPreviewBandView();
                previewBandView.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                contentGrid.Add(previewBandView);

                var progressView = new SelviMexProgressBandView();
                progressView.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                contentGrid.Add(progressView);

                containerGrid.Add(contentGrid);

                var bottomBandView = new SelviMexBottomBandView();
                // Puts the bottom band in the last Auto row.
                Grid.SetRow(bottomBandView, 2);
                bottomBandView.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                containerGrid.Add(bottomBandView);

                containerFrame.Content = containerGrid;
                return containerFrame;
            }

            /// <summary>
            /// A key found in root is returned without checking application resources, so root
            /// entries override app-level ones with the same key. A null root or a null
            /// Application.Current skips that source. A key found in neither source throws
            /// KeyNotFoundException with the key in the message, which aborts building the item.
            /// </summary>
            private object FindResource(string key) {
                if (root != null && root.TryGetValue(key, out var value))
                    return value;
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}

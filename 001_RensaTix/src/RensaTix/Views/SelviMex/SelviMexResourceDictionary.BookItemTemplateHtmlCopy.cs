/*
 * Builds the visual tree for one book item in code: a rounded Border around a three-row Grid
 * holding a top band, a content area and a bottom band. Styling values come from application
 * resources looked up by key, while margin, stroke and visibility bind to the item's binding
 * context. The content area holds an HTML text view and a preview band, and routes Loaded,
 * BindingContextChanged, tap and long-press to commands on that context.
 */
using RensaTix.Views.Common;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.SelviMex {
    public partial class SelviMexResourceDictionary : ResourceDictionary {

        private sealed partial class BookItemTemplate {

            /// <summary>
            /// Each call creates a new, independent tree and returns its root Border as an object.
            /// </summary>
            internal object LoadDataTemplate() {
                var containerGrid = new Grid { StyleId = "containerGrid" };
                var border = new Border();
                // The name scope on the border registers containerGrid under "containerGrid", so
                // the grid can be found by name inside this template.
                var nameScope = new NameScope();
                NameScope.SetNameScope(border, nameScope);
                ((INameScope)nameScope).RegisterName("containerGrid", containerGrid);

                // OneTime means the margin is read when the binding context is applied and ignores
                // later property-change notifications.
                border.SetBinding(View.MarginProperty, new Binding("CurrentBookItemMargin", BindingMode.OneTime));
                // If a key is missing, FindResource returns null and unboxing it to Thickness
                // throws, so every resource key used here must exist in the application resources.
                border.Padding = (Thickness)FindResource("BasePading");
                // White is used under the light theme and Black under the dark theme.
                border.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)FindResource("White"), (Color)FindResource("Black"));
                border.HorizontalOptions = LayoutOptions.Fill;
                border.SetBinding(Border.StrokeProperty, new Binding("SelectedColor"));
                border.SetBinding(Border.StrokeThicknessProperty, new Binding("CurrentBookItemStrokeThickness"));
                border.VerticalOptions = LayoutOptions.Fill;
                border.StrokeShape = new RoundRectangle {
                    CornerRadius = (CornerRadius)FindResource("SelviMexCornerRadius")
                };

                containerGrid.Margin = (Thickness)FindResource("BookItemMargin");
                containerGrid.Padding = (Thickness)FindResource("BasePading");
                containerGrid.HorizontalOptions = LayoutOptions.Fill;
                // The top band (Auto) sits in row 0 by default, the content grid (Star) fills the
                // remaining height in row 1, and the bottom band (Auto) sits in row 2.
                containerGrid.RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto));
                containerGrid.VerticalOptions = LayoutOptions.Fill;

                var topBand = new SelviMexTopBandView();
                topBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                containerGrid.Children.Add(topBand);

                var contentGrid = new Grid();
                Grid.SetRow(contentGrid, 1);
                // The content area is hidden while IsPreviewMode is true, because the converter
                // inverts the bool.
                contentGrid.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsPreviewMode", converter: (IValueConverter)FindResource("InvertedBoolConverter")));

                var loadedBehavior = new EventToCommandBehavior();
                // Behaviors do not inherit the BindingContext of the element they are attached to,
                // so each one binds to containerGrid's context explicitly.
                loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand", BindingMode.OneTime));
                loadedBehavior.EventName = "Loaded";
                contentGrid.Behaviors.Add(loadedBehavior);

                var contextChangedBehavior = new EventToCommandBehavior();
                contextChangedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                contextChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContextChangedCommand", BindingMode.OneTime));
                contextChangedBehavior.EventName = "BindingContextChanged";
                contentGrid.Behaviors.Add(contextChangedBehavior);

                var touchBehavior = new TouchBehavior();
                touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                // A tap and a long press both run MDXItemCommand, so the command must tell them
                // apart by parameter: MDXContentParam for a tap, LongPressedMenuCommandParamData
                // for a long press.
                touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
                touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("MDXContentParam", BindingMode.OneTime));
                touchBehavior.DefaultAnimationDuration = 0;
                touchBehavior.DefaultAnimationEasing = Easing.CubicInOut;
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressedMenuCommandParamData", BindingMode.OneTime));
                // A press counts as a long press after 1000 milliseconds.
                touchBehavior.LongPressDuration = 1000;
                // With opacity and scale at 1 and a zero animation duration, pressing gives no
                // visual feedback.
                touchBehavior.PressedOpacity = 1d;
                touchBehavior.PressedScale = 1d;
                // False leaves children such as the HTML view able to receive their own input.
                touchBehavior.ShouldMakeChildrenInputTransparent = false;
                contentGrid.Behaviors.Add(touchBehavior);

                var htmlTextView = new HTMLTextView();
                htmlTextView.SetBinding(HTMLTextView.HtmlTextProperty, new Binding("HtmlText"));
                contentGrid.Children.Add(htmlTextView);

                // The preview band shares the single cell of contentGrid with the HTML view and is
                // drawn on top of it, since it is added later.
                var previewBand = new SelviMexPreviewBandView();
                previewBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                contentGrid.Children.Add(previewBand);

                containerGrid.Children.Add(contentGrid);

                var bottomBand = new SelviMexBottomBandView();
                Grid.SetRow(bottomBand, 2);
                bottomBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                containerGrid.Children.Add(bottomBand);

                border.Content = containerGrid;
                return border;
            }

            /// <summary>
            /// Searches only Application.Current.Resources, not the page or this dictionary, and
            /// returns null when there is no current application or the key is absent.
            /// </summary>
            private static object FindResource(string key) {
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
                    return value;
                return null;
            }
        }
    }
}

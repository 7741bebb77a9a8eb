/*
 * Builds, in code, the visual tree for one text item: a rounded outer Border holding a three-row
 * grid with a top band, a content row and a bottom band. The content row pairs a double-framed
 * text block, shown only outside preview mode, with a preview band. Style values come from
 * FindResource, which checks the local dictionary before the application's resources. Names are
 * registered in a NameScope attached to the outer border. The band views and the behaviors take
 * the item's data by binding their BindingContext to containerGrid's BindingContext. Each call to
 * LoadDataTemplate returns a fresh tree.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;

namespace RensaTix.Views.SelviMex
{
    public partial class SelviMexResourceDictionary : ResourceDictionary
    {

        private sealed partial class TextBlockTemplate
        {
            internal object LoadDataTemplate()
            {
                // Every element is created first, so names can be registered and bindings can use
                // containerGrid as a source before the tree is assembled.
                var itemBorder = new Border();
                var containerGrid = new Grid();
                var topBand = new SelviMexTopBandView();
                var contentGrid = new Grid();
                var previewGrid = new Grid();
                var outerTextBorder = new Border();
                var textBlockBorder = new Border();
                var textGrid = new Grid();
                var quoteLeftImage = new Image();
                var textLabel = new Label();
                var quoteRightImage = new Image();
                var previewBand = new SelviMexPreviewBandView();
                var bottomBand = new SelviMexBottomBandView();

                // The scope is attached to the outermost border, and each call makes a new scope,
                // so the same four names in several items never collide.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(itemBorder, nameScope);
                RegisterName(nameScope, "containerGrid", containerGrid);
                RegisterName(nameScope, "TextBlockBorder", textBlockBorder);
                RegisterName(nameScope, "quoteLeftImage", quoteLeftImage);
                RegisterName(nameScope, "quoteRightImage", quoteRightImage);

                // Margin, stroke colour and stroke thickness come from the item's binding context,
                // so its selection state drives the outline.
                itemBorder.SetBinding(View.MarginProperty, new Binding("CurrentBookItemMargin"));
                itemBorder.SetValue(Border.PaddingProperty, FindResource("BasePading"));
                // The light theme uses the "White" resource and the dark theme uses "Black"; the
                // text label later takes the reverse pair so the text contrasts with the
                // background.
                itemBorder.SetAppTheme(VisualElement.BackgroundColorProperty, FindResource("White"), FindResource("Black"));
                itemBorder.HorizontalOptions = LayoutOptions.Fill;
                itemBorder.SetBinding(Border.StrokeProperty, new Binding("SelectedColor"));
                itemBorder.SetBinding(Border.StrokeThicknessProperty, new Binding("CurrentBookItemStrokeThickness"));
                itemBorder.VerticalOptions = LayoutOptions.Fill;
                var itemShape = new RoundRectangle();
                itemShape.SetValue(RoundRectangle.CornerRadiusProperty, FindResource("SelviMexCornerRadius"));
                itemBorder.StrokeShape = itemShape;

                containerGrid.SetValue(View.MarginProperty, FindResource("BookItemMargin"));
                containerGrid.SetValue(Layout.PaddingProperty, FindResource("BasePading"));
                containerGrid.HorizontalOptions = LayoutOptions.Fill;
                // Rows are Auto for the top band, Star for the content and Auto for the bottom
                // band; topBand sets no row, so it lands in row 0 by default.
                containerGrid.RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto));
                containerGrid.VerticalOptions = LayoutOptions.Start;

                // Binding BindingContext to containerGrid's context gives the band the item's
                // data. The same pattern is used for the behaviors, previewBand and bottomBand.
                topBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                containerGrid.Children.Add(topBand);

                Grid.SetRow(contentGrid, 1);
                contentGrid.ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto));

                // Behaviors take this explicit BindingContext binding so their command bindings
                // resolve against the item's context.
                var loadedBehavior = new EventToCommandBehavior();
                loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand"));
                // The behavior matches the event by this string name, so a Loaded event on
                // contentGrid runs LoadedCommand.
                loadedBehavior.EventName = "Loaded";
                contentGrid.Behaviors.Add(loadedBehavior);

                var bindingContextChangedBehavior = new EventToCommandBehavior();
                bindingContextChangedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                // OneTime reads the command once when the binding applies; replacing the command
                // property on the context later has no effect here.
                bindingContextChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContextChangedCommand", BindingMode.OneTime));
                bindingContextChangedBehavior.EventName = "BindingContextChanged";
                contentGrid.Behaviors.Add(bindingContextChangedBehavior);

                // An animation duration of 0, with PressedOpacity and PressedScale at 1, means a
                // press shows no visual change. The behavior is here only to raise commands.
                var touchBehavior = new TouchBehavior();
                touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("MDXItemCommand"));
                touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("MDXContentParam"));
                touchBehavior.SetValue(TouchBehavior.DefaultAnimationDurationProperty, 0);
                touchBehavior.SetValue(TouchBehavior.DefaultAnimationEasingProperty, Easing.CubicInOut);
                // A tap and a long press both run MDXItemCommand; only the parameter tells them
                // apart. A tap sends MDXContentParam, and a hold of 1000 ms sends
                // LongPressedMenuCommandParamData.
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("MDXItemCommand"));
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressedMenuCommandParamData"));
                touchBehavior.SetValue(TouchBehavior.LongPressDurationProperty, 1000);
                touchBehavior.SetValue(TouchBehavior.PressedOpacityProperty, 1d);
                touchBehavior.SetValue(TouchBehavior.PressedScaleProperty, 1d);
                // When this is false, child controls inside contentGrid still receive input
                // themselves.
                touchBehavior.SetValue(TouchBehavior.ShouldMakeChildrenInputTransparentProperty, false);
                contentGrid.Behaviors.Add(touchBehavior);

                previewGrid.HorizontalOptions = LayoutOptions.Fill;
                // The inverted converter shows the text block only when IsPreviewMode is false.
                previewGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPreviewMode", converter: (IValueConverter)FindResource("InvertedBoolConverter")));
                previewGrid.VerticalOptions = LayoutOptions.Start;

                // The outer and inner borders share background and stroke colour but use separate
                // thickness properties. The 2-unit padding leaves a gap between the two outlines,
                // which gives a double frame.
                outerTextBorder.Padding = new Thickness(2d);
                outerTextBorder.SetBinding(VisualElement.BackgroundColorProperty, new Binding("TextBlockTextBackgroundColor"));
                outerTextBorder.SetBinding(Border.StrokeProperty, new Binding("TextBlockBorderColor"));
                outerTextBorder.SetBinding(Border.StrokeThicknessProperty, new Binding("TextBlockOuterBorderThickness"));
                outerTextBorder.VerticalOptions = LayoutOptions.Start;
                // A radius of 0 gives square text frames, unlike the item's rounded shape taken
                // from a resource.
                outerTextBorder.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0d) };

                textBlockBorder.SetBinding(Border.PaddingProperty, new Binding("TextBlockPadding"));
                textBlockBorder.SetBinding(VisualElement.BackgroundColorProperty, new Binding("TextBlockTextBackgroundColor"));
                textBlockBorder.SetBinding(Border.StrokeProperty, new Binding("TextBlockBorderColor"));
                textBlockBorder.SetBinding(Border.StrokeThicknessProperty, new Binding("TextBlockBorderThickness"));
                textBlockBorder.VerticalOptions = LayoutOptions.Start;
                textBlockBorder.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0d) };

                textGrid.HorizontalOptions = LayoutOptions.Fill;
                textGrid.VerticalOptions = LayoutOptions.Fill;
                textGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // A RowDefinition with no height set defaults to Star, so the label row takes the
                // space the two Auto quote rows leave.
                textGrid.RowDefinitions.Add(new RowDefinition());
                textGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                quoteLeftImage.HeightRequest = 32d;
                // Both quote images start hidden; being named in the scope lets them be found
                // later by name.
                quoteLeftImage.IsVisible = false;
                quoteLeftImage.Source = ImageSource.FromFile("quote_left_96.png");
                quoteLeftImage.WidthRequest = 32d;
                textGrid.Children.Add(quoteLeftImage);

                Grid.SetRow(textLabel, 1);
                textLabel.SetBinding(Label.PaddingProperty, new Binding("TextBlockPadding"));
                textLabel.SetBinding(Label.FontAttributesProperty, new Binding("TextBlockFontAttributes"));
                textLabel.SetBinding(Label.FontSizeProperty, new Binding("TextBlockFontSize"));
                textLabel.SetBinding(Label.HorizontalTextAlignmentProperty, new Binding("TextBlockAlignment"));
                // The label hides itself when Text is null or empty, so an item with no text shows
                // only the frames.
                textLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Text", converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));
                // CharacterWrap may break inside a word, so long unbroken strings still fit the
                // width.
                textLabel.LineBreakMode = LineBreakMode.CharacterWrap;
                textLabel.SetBinding(Label.TextProperty, new Binding("Text"));
                textLabel.SetAppTheme(Label.TextColorProperty, FindResource("Black"), FindResource("White"));
                textLabel.SetBinding(Label.TextDecorationsProperty, new Binding("TextBlockDecorations"));
                // TextType is bound, so the context decides whether Text is rendered as plain text
                // or HTML.
                textLabel.SetBinding(Label.TextTypeProperty, new Binding("CurrentTextType"));
                textGrid.Children.Add(textLabel);

                Grid.SetRow(quoteRightImage, 2);
                quoteRightImage.HeightRequest = 32d;
                quoteRightImage.IsVisible = false;
                quoteRightImage.Source = ImageSource.FromFile("quote_right_96.png");
                quoteRightImage.WidthRequest = 32d;
                textGrid.Children.Add(quoteRightImage);

                // Nesting runs textGrid inside textBlockBorder, inside outerTextBorder, inside
                // previewGrid, inside contentGrid.
                textBlockBorder.Content = textGrid;
                outerTextBorder.Content = textBlockBorder;
                previewGrid.Children.Add(outerTextBorder);
                contentGrid.Children.Add(previewGrid);

                previewBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                // previewBand sets no row or column, so it shares contentGrid's first cell with
                // previewGrid.
                contentGrid.Children.Add(previewBand);
                containerGrid.Children.Add(contentGrid);

                // Row 2 is the last Auto row, so the bottom band sits below the content.
                Grid.SetRow(bottomBand, 2);
                bottomBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                containerGrid.Children.Add(bottomBand);

                itemBorder.Content = containerGrid;
                // The border that owns the name scope is the root returned to the caller.
                return itemBorder;
            }

            /// <summary>
            /// Registers the element under its name, and copies the name into StyleId only when no
            /// StyleId is set, so an existing StyleId is kept.
            /// </summary>
            private static void RegisterName(INameScope nameScope, string name, Element element)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                    element.StyleId = name;
            }

            /// <summary>
            /// Looks in root first, when it is a ResourceDictionary, then in
            /// Application.Current.Resources. A key found in both returns the local value. A key
            /// found in neither, or no current application, returns null.
            /// </summary>
            private object FindResource(string key)
            {
                if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var localValue))
                    return localValue;
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;
                return null;
            }

        }
    }
}

/*
 * Builds the visual tree for one content item in code and returns it as a rounded Border whose
 * three-row grid holds a top band, a middle area and a bottom band. The middle area shows either a
 * white text preview or a preview band, both bound to the item's binding context. The three band
 * views and the loaded behavior get the container grid's BindingContext through explicit bindings.
 * Resource values come from FindResource, which tries the dictionary given to the constructor
 * before the application's resources.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
namespace RensaTix.Views.SelviMex;
public partial class SelviMexResourceDictionary : ResourceDictionary
{
    // Item template for SelviMexContentViewItemViewModel: top band, text preview, preview band and bottom band.
    private sealed class BookContentItemTemplate
    {
        /// <summary>
        /// May be null; FindResource checks it before using it and then falls back to
        /// Application.Current.Resources.
        /// </summary>
        private readonly ResourceDictionary resources;

        public BookContentItemTemplate(ResourceDictionary resources)
        {
            this.resources = resources;
        }

        /// <summary>
        /// Each call creates new controls and a new NameScope, so every item gets its own tree and
        /// its own registered names.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var itemBorder = new Border();
            // Names are registered in this per-item scope, so "containerGrid" and "contentGrid"
            // can repeat across items without clashing.
            var nameScope = new NameScope();
            NameScope.SetNameScope(itemBorder, nameScope);

            var containerGrid = new Grid { StyleId = "containerGrid" };
            ((INameScope)nameScope).RegisterName("containerGrid", containerGrid);

            var contentGrid = new Grid { StyleId = "contentGrid" };
            ((INameScope)nameScope).RegisterName("contentGrid", contentGrid);

            itemBorder.SetBinding(View.MarginProperty, new Binding("CurrentBookItemMargin"));
            // Unboxing a null FindResource result to Thickness throws, so "BasePading" must
            // resolve to a Thickness in one of the two dictionaries.
            itemBorder.Padding = (Thickness)FindResource("BasePading");
            itemBorder.SetBinding(VisualElement.BackgroundColorProperty, new Binding("MainContainerBKColor"));
            itemBorder.HorizontalOptions = LayoutOptions.Fill;
            itemBorder.SetBinding(Border.StrokeProperty, new Binding("SelectedColor"));
            itemBorder.SetBinding(Border.StrokeThicknessProperty, new Binding("CurrentBookItemStrokeThickness"));
            itemBorder.VerticalOptions = LayoutOptions.Fill;
            itemBorder.StrokeShape = new RoundRectangle
            {
                CornerRadius = (CornerRadius)FindResource("SelviMexCornerRadius")
            };

            containerGrid.Margin = (Thickness)FindResource("BookItemMargin");
            containerGrid.Padding = (Thickness)FindResource("BasePading");
            containerGrid.HorizontalOptions = LayoutOptions.Fill;
            // The top band takes row 0 by default, the middle grid row 1 and the bottom band row
            // 2; the middle row takes the remaining height.
            containerGrid.RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto));
            containerGrid.VerticalOptions = LayoutOptions.Start;

            var topBand = new SelviMexTopBandView();
            // The band's BindingContext is bound to the container grid's BindingContext, so it
            // follows the item's context when that context changes.
            topBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
            containerGrid.Children.Add(topBand);

            var middleGrid = new Grid();
            Grid.SetRow(middleGrid, 1);
            middleGrid.ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto));

            // When middleGrid raises Loaded, the behavior runs LoadedCommand; its BindingContext
            // is bound to the container's so that command resolves against the item.
            var loadedBehavior = new EventToCommandBehavior();
            loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
            loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand"));
            loadedBehavior.EventName = "Loaded";
            middleGrid.Behaviors.Add(loadedBehavior);

            var textPreviewGrid = new Grid
            {
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
            // InvertedBoolConverter hides the text preview while IsPreviewMode is true and shows
            // it when IsPreviewMode is false.
            textPreviewGrid.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsPreviewMode", converter: (IValueConverter)FindResource("InvertedBoolConverter")));
            textPreviewGrid.RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star));

            var textBorder = new Border
            {
                Padding = new Thickness(12),
                VerticalOptions = LayoutOptions.Start,
                Stroke = Brush.White,
                StrokeThickness = 0,
                BackgroundColor = Colors.White
            };
            // The border is shown only when Text is neither null nor empty, although the label
            // inside it displays CurrentFormattedText.
            textBorder.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("Text", converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));
            textBorder.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0) };

            var textLabel = new Label
            {
                LineBreakMode = LineBreakMode.CharacterWrap
            };
            textLabel.SetBinding(Label.FormattedTextProperty, new Binding("CurrentFormattedText"));
            textLabel.FontSize = 16;
            textLabel.FontFamily = "PretendardMedium";
            textBorder.Content = textLabel;
            textPreviewGrid.Children.Add(textBorder);

            // With no row set, the text border stays in row 0 of textPreviewGrid, and contentGrid
            // sits under it in the star row.
            Grid.SetRow(contentGrid, 1);
            contentGrid.Margin = new Thickness(0);

            var contentInnerGrid = new Grid();
            contentInnerGrid.RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto));
            contentInnerGrid.Children.Add(new Grid());
            contentGrid.Children.Add(contentInnerGrid);
            textPreviewGrid.Children.Add(contentGrid);
            middleGrid.Children.Add(textPreviewGrid);

            var previewBand = new SelviMexPreviewBandView();
            previewBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
            middleGrid.Children.Add(previewBand);
            containerGrid.Children.Add(middleGrid);

            var bottomBand = new SelviMexBottomBandView();
            // Row 2 is the last Auto row, so the bottom band sits under the middle area.
            Grid.SetRow(bottomBand, 2);
            bottomBand.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
            containerGrid.Children.Add(bottomBand);

            itemBorder.Content = containerGrid;
            return itemBorder;
        }

        /// <summary>
        /// Returns the constructor dictionary's value first, then the application's, otherwise
        /// null. A missing converter key gives a binding with no converter, while a missing
        /// Thickness or CornerRadius key throws at the caller's cast.
        /// </summary>
        private object FindResource(string key)
        {
            if (resources != null && resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}

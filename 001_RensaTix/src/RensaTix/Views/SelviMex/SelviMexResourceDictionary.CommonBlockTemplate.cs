/*
 * Builds in code the view tree for one item card: a rounded Border holding a three-row grid with a
 * top band, a content area and a bottom band. Each band is bound to the grid's own binding
 * context. The content area lays a preview band over a social panel, which holds a cover image
 * with a centered icon plus an optional caption and abstract; the panel shows only when the item
 * is not in preview mode. Behaviors on the content area pass load, context-change, tap and
 * long-press events to commands on the item. Resource finds styles, colors and converters by key,
 * first in root when it is a ResourceDictionary and then in the application resources.
 */
namespace RensaTix.Views.SelviMex;

using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    private sealed partial class CommonBlockTemplate
    {
        /// <summary>
        /// Each call creates a new, independent element tree, so every item gets its own controls
        /// and behaviors. The root Border is returned typed as object.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var itemBorder = new Border();
            var containerGrid = new Grid();
            var coverImageControl = new Image();

            // Registering names here lets FindByName on the returned Border find containerGrid and
            // coverImageControl. StyleId is filled only when it is still null, so a value set
            // elsewhere is kept.
            var nameScope = new NameScope();
            NameScope.SetNameScope(itemBorder, nameScope);
            ((INameScope)nameScope).RegisterName("containerGrid", containerGrid);
            if (containerGrid.StyleId == null)
                containerGrid.StyleId = "containerGrid";
            ((INameScope)nameScope).RegisterName("coverImageControl", coverImageControl);
            if (coverImageControl.StyleId == null)
                coverImageControl.StyleId = "coverImageControl";

            // A new Binding is made for each target. Feeding the grid's BindingContext into the
            // band views and behaviors makes their bindings read from the same item as the grid
            // itself.
            Binding ContainerContext() => new Binding("BindingContext", source: containerGrid);

            // With OneTime, the margin is read when the binding context is applied, and later
            // change notifications for CurrentBookItemMargin are ignored.
            itemBorder.SetBinding(View.MarginProperty, new Binding("CurrentBookItemMargin", BindingMode.OneTime));
            itemBorder.Padding = (Thickness)Resource("BasePading");
            // The light theme uses the White resource and the dark theme the Black one. The labels
            // below use the reverse pairing for their text.
            itemBorder.SetAppTheme<object>(VisualElement.BackgroundColorProperty, Resource("White"), Resource("Black"));
            itemBorder.HorizontalOptions = LayoutOptions.Fill;
            itemBorder.SetBinding(Border.StrokeProperty, new Binding("SelectedColor"));
            itemBorder.SetBinding(Border.StrokeThicknessProperty, new Binding("CurrentBookItemStrokeThickness"));
            itemBorder.VerticalOptions = LayoutOptions.Fill;
            itemBorder.StrokeShape = new RoundRectangle { CornerRadius = (CornerRadius)Resource("SelviMexCornerRadius") };

            containerGrid.Margin = (Thickness)Resource("BookItemMargin");
            containerGrid.Padding = (Thickness)Resource("BasePading");
            containerGrid.HorizontalOptions = LayoutOptions.Fill;
            // The top band sits in row 0 (Auto) by default, the content grid in row 1 (Star) and
            // the bottom band in row 2 (Auto).
            containerGrid.RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto));
            containerGrid.VerticalOptions = LayoutOptions.Start;

            var topBand = new SelviMexTopBandView();
            topBand.SetBinding(BindableObject.BindingContextProperty, ContainerContext());
            containerGrid.Children.Add(topBand);

            // This grid has no row or column definitions, so socialGrid and previewBand share one
            // cell. previewBand is added later and is drawn above it.
            var contentGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(contentGrid, 1);

            // These behaviors turn the content grid's Loaded and BindingContextChanged events into
            // calls to LoadedCommand and BindingContextChangedCommand, which are bound OneTime.
            var loadedBehavior = new EventToCommandBehavior { EventName = "Loaded" };
            loadedBehavior.SetBinding(BindableObject.BindingContextProperty, ContainerContext());
            loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand", BindingMode.OneTime));
            contentGrid.Behaviors.Add(loadedBehavior);

            var contextChangedBehavior = new EventToCommandBehavior { EventName = "BindingContextChanged" };
            contextChangedBehavior.SetBinding(BindableObject.BindingContextProperty, ContainerContext());
            contextChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContextChangedCommand", BindingMode.OneTime));
            contentGrid.Behaviors.Add(contextChangedBehavior);

            var touchBehavior = new TouchBehavior();
            touchBehavior.SetBinding(BindableObject.BindingContextProperty, ContainerContext());
            // Tap and long press both invoke MDXItemCommand, and only the parameter tells them
            // apart: MDXContentParam for a tap, LongPressedMenuCommandParamData after a press held
            // for 1000 ms.
            touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
            touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("MDXContentParam", BindingMode.OneTime));
            // A zero animation duration, together with a pressed opacity and scale of 1, leaves
            // the card visually unchanged while pressed. Children keep receiving input because
            // ShouldMakeChildrenInputTransparent is false.
            touchBehavior.SetValue(TouchBehavior.DefaultAnimationDurationProperty, 0);
            touchBehavior.SetValue(TouchBehavior.DefaultAnimationEasingProperty, Easing.CubicInOut);
            touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
            touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressedMenuCommandParamData", BindingMode.OneTime));
            touchBehavior.SetValue(TouchBehavior.LongPressDurationProperty, 1000);
            touchBehavior.SetValue(TouchBehavior.PressedOpacityProperty, 1d);
            touchBehavior.SetValue(TouchBehavior.PressedScaleProperty, 1d);
            touchBehavior.SetValue(TouchBehavior.ShouldMakeChildrenInputTransparentProperty, false);
            contentGrid.Behaviors.Add(touchBehavior);

            // The cover goes in row 0 (Star) and the caption and abstract in rows 1 and 2 (Auto).
            // MinimumHeightRequest keeps the panel at least 100 tall even when the bound
            // SocialViewHeight is smaller.
            var socialGrid = new Grid
            {
                Padding = new Thickness(2, 0, 2, 0),
                HorizontalOptions = LayoutOptions.Fill,
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)),
                VerticalOptions = LayoutOptions.Fill,
                MinimumHeightRequest = 100d
            };
            // InvertedBoolConverter hides the panel while IsPreviewMode is true, which leaves only
            // the preview band visible in the shared cell.
            socialGrid.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsPreviewMode", converter: (IValueConverter)Resource("InvertedBoolConverter")));
            socialGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding("SocialViewHeight"));
            socialGrid.SetBinding(VisualElement.WidthRequestProperty, new Binding("SocialViewWidth"));

            var coverGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            // AspectFill scales the cover to fill the whole cell and crops whatever overflows.
            coverImageControl.Aspect = Aspect.AspectFill;
            coverImageControl.HorizontalOptions = LayoutOptions.Fill;
            coverImageControl.SetBinding(Image.SourceProperty, new Binding("CoverImage"));
            coverImageControl.VerticalOptions = LayoutOptions.Fill;
            coverImageControl.IsOpaque = true;
            coverGrid.Children.Add(coverImageControl);

            var iconImage = new Image
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Margin = new Thickness(4)
            };
            iconImage.SetBinding(Image.SourceProperty, new Binding("CoverImageIcon"));

            // An 80 by 80 box with 12 padding on each side, plus the icon's margin of 4, leaves
            // about 48 by 48 for the icon itself. Opacity 0.8 lets the cover show faintly through
            // the dark circle.
            var iconBorder = new Border
            {
                Padding = new Thickness(12),
                BackgroundColor = Colors.Black,
                HeightRequest = 80d,
                HorizontalOptions = LayoutOptions.Center,
                Opacity = 0.8d,
                Stroke = Brush.Black,
                StrokeThickness = 1d,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 80d,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(64) },
                Content = iconImage
            };
            coverGrid.Children.Add(iconBorder);
            socialGrid.Children.Add(coverGrid);

            var captionLabel = new Label
            {
                Margin = new Thickness(16, 12, 16, 0),
                LineBreakMode = LineBreakMode.CharacterWrap
            };
            Grid.SetRow(captionLabel, 1);
            // The label collapses when CaptionText is null or empty, so its Auto row takes no
            // height.
            captionLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("CaptionText", converter: (IValueConverter)Resource("IsNotNullOrEmptyConverter")));
            captionLabel.Style = (Style)Resource("SelviMexCaption");
            captionLabel.SetBinding(Label.TextProperty, new Binding("CaptionText"));
            captionLabel.SetAppTheme<object>(Label.TextColorProperty, Resource("Black"), Resource("White"));
            socialGrid.Children.Add(captionLabel);

            var abstractLabel = new Label
            {
                Margin = new Thickness(16, 4, 16, 4),
                LineBreakMode = LineBreakMode.CharacterWrap
            };
            // AbstractText follows the same visibility rule as the caption, in row 2 with a top
            // margin of 4.
            Grid.SetRow(abstractLabel, 2);
            abstractLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("AbstractText", converter: (IValueConverter)Resource("IsNotNullOrEmptyConverter")));
            abstractLabel.Style = (Style)Resource("SelviMexAbstract");
            abstractLabel.SetBinding(Label.TextProperty, new Binding("AbstractText"));
            abstractLabel.SetAppTheme<object>(Label.TextColorProperty, Resource("Black"), Resource("White"));
            socialGrid.Children.Add(abstractLabel);

            contentGrid.Children.Add(socialGrid);

            var previewBand = new SelviMexPreviewBandView();
            previewBand.SetBinding(BindableObject.BindingContextProperty, ContainerContext());
            contentGrid.Children.Add(previewBand);

            containerGrid.Children.Add(contentGrid);

            var bottomBand = new SelviMexBottomBandView();
            // The row is set explicitly here, while the top band relies on the default row 0.
            Grid.SetRow(bottomBand, 2);
            bottomBand.SetBinding(BindableObject.BindingContextProperty, ContainerContext());
            containerGrid.Children.Add(bottomBand);

            // The Border is the template root, so it carries the name scope set up at the start.
            itemBorder.Content = containerGrid;
            return itemBorder;
        }

        /// <summary>
        /// Returns null when neither dictionary has the key. The value-type casts in
        /// LoadDataTemplate (Thickness, CornerRadius) then throw, while the Style and
        /// IValueConverter casts simply yield null.
        /// </summary>
        private object Resource(string key)
        {
            if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
                return value;

            object appValue = null;
            // When there is no current Application, the null-conditional call is skipped and
            // appValue stays null.
            Application.Current?.Resources.TryGetValue(key, out appValue);
            return appValue;
        }
    }
}

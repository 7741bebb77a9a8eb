/*
 * Builds and registers, under a string key, a data template for one item card: a cover image above
 * a stack of four text labels, wrapped in a Border. Margin, background, stroke, sizes, visibility
 * and text are all bound to SelviMexContentViewItemViewModel, and resolve against whatever
 * BindingContext the hosting items control assigns. The factory lambda runs each time the template
 * is instantiated, so every card gets its own controls and behaviors. Two behaviors route user and
 * lifecycle events to the view model's commands.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : Microsoft.Maui.Controls.ResourceDictionary
{
    public SelviMexResourceDictionary()
    {
        // Consumers look the template up by this exact key string, so renaming it means changing
        // every lookup.
        Add("SelviMexContentViewItemTemplate", CreateContentViewItemTemplate());
    }

    private static DataTemplate CreateContentViewItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var itemBorder = new Border();
            // Margin is bound OneWay explicitly; the other bindings here use each property's
            // default mode.
            itemBorder.SetBinding(View.MarginProperty, static (SelviMexContentViewItemViewModel vm) => vm.CurrentBookItemMargin, BindingMode.OneWay);
            itemBorder.SetBinding(VisualElement.BackgroundColorProperty, static (SelviMexContentViewItemViewModel vm) => vm.SelectedColor);
            itemBorder.SetBinding(Border.StrokeThicknessProperty, static (SelviMexContentViewItemViewModel vm) => vm.CurrentBookItemStrokeThickness);

            // EventName must match an event on the element the behavior is attached to; nameof
            // keeps it tied to VisualElement.Loaded, which then invokes LoadedCommand.
            var loadedBehavior = new EventToCommandBehavior { EventName = nameof(VisualElement.Loaded) };
            loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, static (SelviMexContentViewItemViewModel vm) => vm.LoadedCommand, BindingMode.OneWay);
            itemBorder.Behaviors.Add(loadedBehavior);

            var touchBehavior = new TouchBehavior();
            // Tap and long press both invoke MDXItemCommand, so the command can tell them apart
            // only by its parameter: MDXContentParam for a tap, LongPressedMenuCommandParamData
            // for a long press.
            touchBehavior.SetBinding(TouchBehavior.CommandProperty, static (SelviMexContentViewItemViewModel vm) => vm.MDXItemCommand, BindingMode.OneWay);
            touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, static (SelviMexContentViewItemViewModel vm) => vm.MDXContentParam, BindingMode.OneWay);
            touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, static (SelviMexContentViewItemViewModel vm) => vm.MDXItemCommand, BindingMode.OneWay);
            touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, static (SelviMexContentViewItemViewModel vm) => vm.LongPressedMenuCommandParamData, BindingMode.OneWay);
            itemBorder.Behaviors.Add(touchBehavior);

            var captionLabel = new Label { FontAttributes = FontAttributes.Bold };
            captionLabel.SetBinding(Label.TextProperty, static (SelviMexContentViewItemViewModel vm) => vm.CaptionText);

            var chapterIndexLabel = new Label();
            chapterIndexLabel.SetBinding(Label.TextProperty, static (SelviMexContentViewItemViewModel vm) => vm.ChapterIndexText);

            // TailTruncation ends an over-long abstract with an ellipsis instead of letting it run
            // on.
            var abstractLabel = new Label { LineBreakMode = LineBreakMode.TailTruncation };
            abstractLabel.SetBinding(Label.TextProperty, static (SelviMexContentViewItemViewModel vm) => vm.AbstractText);

            var storyKindLabel = new Label();
            storyKindLabel.SetBinding(Label.TextProperty, static (SelviMexContentViewItemViewModel vm) => vm.SelviMexStoryKind);

            var textStack = new VerticalStackLayout
            {
                Children = { captionLabel, chapterIndexLabel, abstractLabel, storyKindLabel }
            };

            var coverContainer = new Grid();
            // When HasCoverImage is false the grid is hidden, so the Auto-sized first row it sits
            // in has no content to size to and the text block sits at the top of the card.
            coverContainer.SetBinding(VisualElement.IsVisibleProperty, static (SelviMexContentViewItemViewModel vm) => vm.HasCoverImage);
            coverContainer.SetBinding(VisualElement.WidthRequestProperty, static (SelviMexContentViewItemViewModel vm) => vm.ItemViewWidth);
            coverContainer.SetBinding(VisualElement.HeightRequestProperty, static (SelviMexContentViewItemViewModel vm) => vm.ItemViewHeight);

            // Container and image request the same ItemViewWidth and ItemViewHeight, so AspectFill
            // scales the picture to cover that box and crops whatever overflows.
            var coverImage = new Image { Aspect = Aspect.AspectFill };
            coverImage.SetBinding(Image.SourceProperty, static (SelviMexContentViewItemViewModel vm) => vm.CoverImage);
            coverImage.SetBinding(VisualElement.WidthRequestProperty, static (SelviMexContentViewItemViewModel vm) => vm.ItemViewWidth);
            coverImage.SetBinding(VisualElement.HeightRequestProperty, static (SelviMexContentViewItemViewModel vm) => vm.ItemViewHeight);
            coverContainer.Children.Add(coverImage);

            var itemLayout = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                }
            };
            // Row 0 holds the cover and row 1 the text; both rows are Auto and take their height
            // from their content.
            itemLayout.Add(coverContainer, 0, 0);
            itemLayout.Add(textStack, 0, 1);

            itemBorder.Content = itemLayout;
            return itemBorder;
        });
    }
}

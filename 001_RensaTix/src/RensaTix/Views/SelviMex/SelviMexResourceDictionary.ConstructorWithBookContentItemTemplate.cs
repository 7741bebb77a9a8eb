/*
 * Builds in code a DataTemplate whose items are SelviMexContentView instances. Each item's
 * properties, a long-press command and two overlapping labels are bound to a
 * SelviMexContentViewItemViewModel, which must be the item's binding context. The constructor only
 * loads the dictionary's markup, and the static factory needs no instance.
 */
using CommunityToolkit.Maui.Behaviors;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    public SelviMexResourceDictionary()
    {
        // Loads the resources declared in this partial class's markup; without it the dictionary
        // stays empty.
        InitializeComponent();
    }

    internal static DataTemplate CreateBookContentItemTemplate()
    {
        // The factory lambda runs for each realized item, so no view, behavior or label is shared
        // between items.
        return new DataTemplate(() =>
        {
            var contentView = new SelviMexContentView();

            // Each binding uses a static typed lambda, so the path is checked at compile time and
            // nothing is captured; it resolves against the item's binding context.
            contentView.SetBinding(SelviMexContentView.CurrentBookItemMarginProperty,
                static (SelviMexContentViewItemViewModel vm) => vm.CurrentBookItemMargin);
            contentView.SetBinding(SelviMexContentView.SelectedColorProperty,
                static (SelviMexContentViewItemViewModel vm) => vm.SelectedColor);
            contentView.SetBinding(SelviMexContentView.CurrentBookItemStrokeThicknessProperty,
                static (SelviMexContentViewItemViewModel vm) => vm.CurrentBookItemStrokeThickness);
            contentView.SetBinding(SelviMexContentView.LoadedCommandProperty,
                static (SelviMexContentViewItemViewModel vm) => vm.LoadedCommand);
            contentView.SetBinding(SelviMexContentView.MDXItemCommandProperty,
                static (SelviMexContentViewItemViewModel vm) => vm.MDXItemCommand);
            contentView.SetBinding(SelviMexContentView.MDXContentParamProperty,
                static (SelviMexContentViewItemViewModel vm) => vm.MDXContentParam);

            // The behavior finds the event by its name, so "LongPressed" must match an event on
            // SelviMexContentView exactly.
            var longPressedBehavior = new EventToCommandBehavior
            {
                EventName = "LongPressed"
            };
            // A long press sends the same MDXItemCommand, but with LongPressedMenuCommandParamData
            // as its parameter instead of MDXContentParam.
            longPressedBehavior.SetBinding(EventToCommandBehavior.CommandProperty,
                static (SelviMexContentViewItemViewModel vm) => vm.MDXItemCommand);
            longPressedBehavior.SetBinding(EventToCommandBehavior.CommandParameterProperty,
                static (SelviMexContentViewItemViewModel vm) => vm.LongPressedMenuCommandParamData);
            contentView.Behaviors.Add(longPressedBehavior);

            contentView.SetBinding(SelviMexContentView.IsPreviewModeProperty,
                static (SelviMexContentViewItemViewModel vm) => vm.IsPreviewMode);

            // This label gets font size, alignment and decorations like textLabel, but no Text
            // binding is set on it here.
            var previewLabel = new Label();
            previewLabel.SetBinding(Label.FontSizeProperty,
                static (SelviMexContentViewItemViewModel vm) => vm.TextFontSize);
            previewLabel.SetBinding(Label.HorizontalTextAlignmentProperty,
                static (SelviMexContentViewItemViewModel vm) => vm.TextAlignment);
            previewLabel.SetBinding(Label.TextDecorationsProperty,
                static (SelviMexContentViewItemViewModel vm) => vm.TextDecorations);

            var textLabel = new Label();
            textLabel.SetBinding(Label.PaddingProperty,
                static (SelviMexContentViewItemViewModel vm) => vm.TextBlockPadding);
            textLabel.SetBinding(Label.FontAttributesProperty,
                static (SelviMexContentViewItemViewModel vm) => vm.FontAttributes);
            textLabel.SetBinding(Label.FontSizeProperty,
                static (SelviMexContentViewItemViewModel vm) => vm.TextFontSize);
            textLabel.SetBinding(Label.HorizontalTextAlignmentProperty,
                static (SelviMexContentViewItemViewModel vm) => vm.TextAlignment);
            textLabel.SetBinding(Label.TextProperty,
                static (SelviMexContentViewItemViewModel vm) => vm.Text);
            textLabel.SetBinding(Label.TextDecorationsProperty,
                static (SelviMexContentViewItemViewModel vm) => vm.TextDecorations);

            // With no rows or columns defined, both labels share one cell, and textLabel, added
            // last, draws on top.
            var layout = new Grid();
            layout.Children.Add(previewLabel);
            layout.Children.Add(textLabel);
            contentView.Content = layout;

            return contentView;
        });
    }
}

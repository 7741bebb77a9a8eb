/*
 * Builds the row layout shown for each item of type AXIUIMMContentEditViewModel: a selection
 * checkbox, a thumbnail, and a name and description. Every visual reads from, and sends commands
 * to, the item it is bound to. A tap and a long press both run the item's Command, each with its
 * own parameter.
 */
using RensaTix.ViewModel;

using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Media;
using CommunityToolkit.Mvvm.Input;



// All the code in this file is included in all platforms.

namespace RensaTix.Views.Common;

public partial class ImageEditControl : ContentView, IDisposable
{
    /// <summary>
    /// The factory lambda runs once for each item the list shows, so every row gets its own Grid
    /// while the static template itself is shared.
    /// </summary>
    internal static DataTemplate ContentItemTemplate { get; } = new(() =>
    {
        // The checkbox and thumbnail columns take only their natural width, and the text column
        // takes what is left, so long text is truncated instead of widening the row.
        var root = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
            },
            ColumnSpacing = 8,
            Padding = new Thickness(4),
        };

        var tap = new TapGestureRecognizer();
        // The tap and the long press target the same Command and differ only in their parameter,
        // so the command has to tell the two gestures apart by that parameter.
        tap.SetBinding(TapGestureRecognizer.CommandProperty, static (AXIUIMMContentEditViewModel vm) => vm.Command);
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, static (AXIUIMMContentEditViewModel vm) => vm.CommandParam);
        root.GestureRecognizers.Add(tap);

        var touch = new TouchBehavior();
        touch.SetBinding(TouchBehavior.LongPressCommandProperty, static (AXIUIMMContentEditViewModel vm) => vm.Command);
        touch.SetBinding(TouchBehavior.LongPressCommandParameterProperty, static (AXIUIMMContentEditViewModel vm) => vm.LongPressCommandParam);
        root.Behaviors.Add(touch);

        var selectedBox = new CheckBox { VerticalOptions = LayoutOptions.Center };
        // Two-way binding writes a user's tick back to IsSelected. The box is hidden whenever
        // IsEditable is false.
        selectedBox.SetBinding(CheckBox.IsCheckedProperty, static (AXIUIMMContentEditViewModel vm) => vm.IsSelected, BindingMode.TwoWay);
        selectedBox.SetBinding(VisualElement.IsVisibleProperty, static (AXIUIMMContentEditViewModel vm) => vm.IsEditable);
        root.Add(selectedBox, 0, 0);

        var thumbnail = new Image { WidthRequest = 48, HeightRequest = 48, Aspect = Aspect.AspectFill };
        thumbnail.SetBinding(Image.SourceProperty, static (AXIUIMMContentEditViewModel vm) => vm.ThumbnailSource);
        root.Add(thumbnail, 1, 0);

        var nameLabel = new Label { FontAttributes = FontAttributes.Bold, LineBreakMode = LineBreakMode.TailTruncation };
        nameLabel.SetBinding(Label.TextProperty, static (AXIUIMMContentEditViewModel vm) => vm.Name);
        // The tooltip repeats the full name, since tail truncation can cut the visible text short.
        nameLabel.SetBinding(ToolTipProperties.TextProperty, static (AXIUIMMContentEditViewModel vm) => vm.Name);

        var descriptionLabel = new Label { FontSize = 12, LineBreakMode = LineBreakMode.TailTruncation };
        descriptionLabel.SetBinding(Label.TextProperty, static (AXIUIMMContentEditViewModel vm) => vm.Description);
        descriptionLabel.SetBinding(ToolTipProperties.TextProperty, static (AXIUIMMContentEditViewModel vm) => vm.Description);

        root.Add(new VerticalStackLayout
        {
            VerticalOptions = LayoutOptions.Center,
            Children = { nameLabel, descriptionLabel },
        }, 2, 0);

        return root;
    });
}

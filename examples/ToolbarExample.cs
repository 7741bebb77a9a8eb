/*
 * Builds a toolbar of six 56-wide buttons and a separator, all start-aligned, in more-button
 * overflow mode, and lays it out headless at 300x56. It prints each item's place from the inner
 * layout, or that the item went to overflow. A press and release on Copy's group, then on Cut's,
 * stand in for taps, and SelectedItem is printed after each.
 */
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Toolbar;
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;

// Part 005: a horizontal toolbar with more items than room, measured and arranged headless;
// the items that do not fit go behind the more button, and a tap on an item raises Tapped.
static class ToolbarExample
{
    public static void Run()
    {
        var toolbar = new SfToolbar { OverflowMode = ToolbarItemOverflowMode.MoreButton };
        foreach (var name in new[] { "Cut", "Copy", "Paste" })
        {
            toolbar.Items.Add(new SfToolbarItem { Name = name, Text = name, Size = new Size(56, 40), Alignment = ToolbarItemAlignment.Start });
        }

        toolbar.Items.Add(new SeparatorToolbarItem { Alignment = ToolbarItemAlignment.Start });
        foreach (var name in new[] { "Bold", "Italic", "Underline" })
        {
            toolbar.Items.Add(new SfToolbarItem { Name = name, Text = name, Size = new Size(56, 40), Alignment = ToolbarItemAlignment.Start });
        }

        toolbar.MoreItemsChanged += (s, e) => Console.WriteLine("MoreItemsChanged raised");
        toolbar.Tapped += (s, e) => Console.WriteLine($"Tapped: {e.NewToolbarItem?.Name} (previous: {e.PreviousToolbarItem?.Name ?? "none"})");

        // Six items 56 wide need 336 across, more than the 300 given, so this width forces at
        // least one item behind the more button.
        const double width = 300, height = 56;
        var size = toolbar.Measure(width, height);
        toolbar.Arrange(new Rect(0, 0, width, height));
        Console.WriteLine($"Toolbar measured {size.Width}x{size.Height}, arranged at {width}x{height}, ItemSpacing {toolbar.ItemSpacing}");

        var layout = toolbar.ToolbarLayout!;
        foreach (var item in toolbar.Items)
        {
            var label = item is SfToolbarItem toolbarItem ? toolbarItem.Name : "(separator)";
            if (layout.OverflowItems.Contains(item))
            {
                Console.WriteLine($"  {label,-12} -> overflow (more button)");
            }
            else
            {
                // GetItemBounds is relative to the inner layout; adding the layout's Frame origin
                // turns x and y into toolbar coordinates.
                var bounds = layout.GetItemBounds(item);
                Console.WriteLine($"  {label,-12} x={bounds.X + layout.Frame.X,6:0.#} y={bounds.Y + layout.Frame.Y,4:0.#} w={bounds.Width,4:0.#} h={bounds.Height,4:0.#}");
            }
        }

        var more = layout.MoreButton!;
        Console.WriteLine($"  {"(more)",-12} x={more.Frame.X,6:0.#} w={more.Frame.Width,4:0.#}, overflow: {string.Join(", ", layout.OverflowItems.OfType<SfToolbarItem>().Select(i => i.Name))}");

        // A tap as the platform delivers it: press and release on the item's group.
        foreach (var name in new[] { "Copy", "Cut" })
        {
            var target = toolbar.Items.OfType<SfToolbarItem>().First(i => i.Name == name);
            var view = target.DefaultView!;
            // The touch goes to the item view's parent group, and the cast throws if that parent
            // is not an ITouchListener. The view's Frame centre is in the parent's coordinates, so
            // the point falls on the item.
            var group = (ITouchListener)view.Parent;
            var point = view.Frame.Center;
            group.OnTouch(new PointerEventArgs(1, PointerActions.Pressed, point));
            group.OnTouch(new PointerEventArgs(1, PointerActions.Released, point));
            Console.WriteLine($"  selected item now: {toolbar.SelectedItem?.Name}");
        }
    }
}

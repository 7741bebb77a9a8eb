/*
 * Checks the toolbar control by building toolbars of fixed-size items, laying them out at chosen
 * sizes and driving taps through the control's touch and tap gesture interfaces. Tests then assert
 * item bounds, which items overflow behind the more button, the events raised and the selection
 * state. CreateToolbar, Layout and Tap are shared by every test, and Layout must run before Tap,
 * because Tap reads each item's view frame and parent, which layout produces.
 */
using System.Collections.ObjectModel;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Toolbar;
using Xunit;
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;

namespace RensaTix.Tests;

public class ToolbarTests
{
    /// <summary>
    /// Every item is 50 by 40, start-aligned and spaced 10 apart, with overflow going to a more
    /// button; the tests' expected coordinates are worked out from these numbers.
    /// </summary>
    static SfToolbar CreateToolbar(ToolbarOrientation orientation, params string[] names)
    {
        var toolbar = new SfToolbar { Orientation = orientation, OverflowMode = ToolbarItemOverflowMode.MoreButton, ItemSpacing = 10 };
        foreach (var name in names)
        {
            toolbar.Items.Add(new SfToolbarItem { Name = name, Text = name, Size = new Size(50, 40), Alignment = ToolbarItemAlignment.Start });
        }

        return toolbar;
    }

    /// <summary>
    /// Measures and then arranges at the origin with the same size, so item frames, overflow and
    /// the more button are all settled when this returns.
    /// </summary>
    static void Layout(SfToolbar toolbar, double width, double height)
    {
        toolbar.Measure(width, height);
        toolbar.Arrange(new Rect(0, 0, width, height));
    }

    /// <summary>
    /// Presses and releases pointer 1 at the centre of the named item's view, sending both through
    /// the view's parent as a touch listener. First throws if no item has the name, and DefaultView
    /// is only set after a layout.
    /// </summary>
    static void Tap(SfToolbar toolbar, string name)
    {
        var view = toolbar.Items.OfType<SfToolbarItem>().First(i => i.Name == name).DefaultView!;
        var group = (ITouchListener)view.Parent;
        group.OnTouch(new PointerEventArgs(1, PointerActions.Pressed, view.Frame.Center));
        group.OnTouch(new PointerEventArgs(1, PointerActions.Released, view.Frame.Center));
    }

    [Fact]
    public void HorizontalToolbar_PlacesItemsInARow_AndSendsWhatDoesNotFitToTheMoreButton()
    {
        var toolbar = CreateToolbar(ToolbarOrientation.Horizontal, "A", "B", "C", "D");
        // Items becomes A, B, separator, C, D, so index 3 is C and index 4 is D in the asserts
        // below.
        toolbar.Items.Insert(2, new SeparatorToolbarItem { Alignment = ToolbarItemAlignment.Start });
        List<string>? reported = null;
        // The handler runs during layout and copies the names of the items the layout has put in
        // overflow at that moment.
        toolbar.MoreItemsChanged += (s, e) => reported = toolbar.ToolbarLayout!.OverflowItems.OfType<SfToolbarItem>().Select(i => i.Name).ToList();

        // 8 + 50 + 10 + 50 + 10 + 1 + 10 + 50 = 189 fits beside the 40-wide more button; D does not.
        Layout(toolbar, 240, 56);

        var layout = toolbar.ToolbarLayout!;
        var a = layout.GetItemBounds(toolbar.Items[0]);
        var b = layout.GetItemBounds(toolbar.Items[1]);
        var c = layout.GetItemBounds(toolbar.Items[3]);
        // Y is 8 because the 40-high item is centred in a 56-high bar: (56 - 40) / 2.
        Assert.Equal(new Rect(8, 8, 50, 40), a);
        Assert.Equal(68, b.X);
        // C follows B's end at 118, then spacing, the 1-wide separator and spacing again: 118 + 10
        // + 1 + 10 = 139.
        Assert.Equal(139, c.X);
        Assert.Equal(new[] { "D" }, reported);
        // Assert.Single returns the one overflow item, which must be the same instance as D.
        Assert.Same(toolbar.Items[4], Assert.Single(layout.OverflowItems));
        Assert.False(toolbar.Items[4].DefaultView!.IsVisible);
        // The more button sits flush with the right edge: 240 - 40 = 200.
        Assert.Equal(new Rect(200, 8, 40, 40), layout.MoreButton!.Frame);
    }

    [Fact]
    public void MoreButton_ListsTheOverflowItems_AndARowTapTapsItsItem()
    {
        var toolbar = CreateToolbar(ToolbarOrientation.Horizontal, "A", "B", "C", "D");
        Layout(toolbar, 200, 56);
        var layout = toolbar.ToolbarLayout!;
        // At 200 wide D cannot fit, so the last overflow item is the one the list must show and
        // tap.
        var hidden = (SfToolbarItem)layout.OverflowItems[^1];
        SfToolbarItem? tapped = null;
        toolbar.Tapped += (s, e) => tapped = e.NewToolbarItem;

        var cancel = true;
        // The handler reads the captured flag on each tap, so the first tap on the layout is
        // cancelled and the second is not.
        toolbar.MoreButtonTapped += (s, e) => e.Cancel = cancel;
        ((ITapGestureListener)layout).OnTap(new TapEventArgs(Point.Zero, 1));
        // A cancelled more-button tap builds no row for the hidden item.
        Assert.Null(hidden.MoreItemView);

        cancel = false;
        ((ITapGestureListener)layout).OnTap(new TapEventArgs(Point.Zero, 1));
        ((ITapGestureListener)hidden.MoreItemView!).OnTap(new TapEventArgs(Point.Zero, 1));

        Assert.Same(hidden, tapped);
        Assert.Same(hidden, toolbar.SelectedItem);
    }

    [Fact]
    public void WideToolbar_KeepsEveryItem_AndHidesTheMoreButton()
    {
        var toolbar = CreateToolbar(ToolbarOrientation.Horizontal, "A", "B", "C", "D");
        // A narrow layout first pushes items into overflow, so the wide layout that follows must
        // bring them back.
        Layout(toolbar, 100, 56);
        Layout(toolbar, 400, 56);

        Assert.Empty(toolbar.ToolbarLayout!.OverflowItems);
        Assert.All(toolbar.Items, i => Assert.True(i.DefaultView!.IsVisible));
        Assert.False(toolbar.ToolbarLayout.MoreButton!.IsVisible);
    }

    [Fact]
    public void VerticalToolbar_StacksItemsDownwards()
    {
        var toolbar = CreateToolbar(ToolbarOrientation.Vertical, "A", "B");
        Layout(toolbar, 56, 300);

        var layout = toolbar.ToolbarLayout!;
        Assert.Equal(8, layout.GetItemBounds(toolbar.Items[0]).Y);
        Assert.Equal(58, layout.GetItemBounds(toolbar.Items[1]).Y);

        // A toolbar first laid out horizontally and then switched to vertical must lay out like
        // one built vertical.
        var turned = CreateToolbar(ToolbarOrientation.Horizontal, "A", "B");
        Layout(turned, 300, 56);
        turned.Orientation = ToolbarOrientation.Vertical;
        Layout(turned, 60, 300);
        // X is 5 because the 50-wide item is centred in the 60-wide bar, and Y steps by 40 + 10 as
        // in the first toolbar.
        Assert.Equal(new Rect(5, 8, 50, 40), turned.ToolbarLayout!.GetItemBounds(turned.Items[0]));
        Assert.Equal(new Rect(5, 58, 50, 40), turned.ToolbarLayout.GetItemBounds(turned.Items[1]));
    }

    [Fact]
    public void TappingItems_RaisesTappedWithTheItem_AndMovesTheSingleSelection()
    {
        var toolbar = CreateToolbar(ToolbarOrientation.Horizontal, "A", "B");
        Layout(toolbar, 300, 56);
        var taps = new List<ToolbarTappedEventArgs>();
        var selections = new List<ToolbarSelectionChangedEventArgs>();
        toolbar.Tapped += (s, e) => taps.Add(e);
        toolbar.SelectionChanged += (s, e) => selections.Add(e);

        Tap(toolbar, "A");
        Tap(toolbar, "B");

        Assert.Equal(2, taps.Count);
        Assert.Same(toolbar.Items[1], taps[1].NewToolbarItem);
        // The second tap's arguments carry A as the previous item, so Tapped remembers the last
        // tapped item across taps.
        Assert.Same(toolbar.Items[0], taps[1].PreviousToolbarItem);
        Assert.Same(toolbar.Items[1], toolbar.SelectedItem);
        Assert.Equal(2, selections.Count);
        Assert.Same(toolbar.Items[0], Assert.Single(selections[1].OldToolbarItems!));
        Assert.Same(toolbar.Items[1], Assert.Single(selections[1].NewToolbarItems));
        Assert.False(((DefaultToolbarItemView)toolbar.Items[0].DefaultView!).IsSelected);
        Assert.True(((DefaultToolbarItemView)toolbar.Items[1].DefaultView!).IsSelected);

        // Removing the selected item clears SelectedItem.
        toolbar.Items.RemoveAt(1);
        Assert.Null(toolbar.SelectedItem);

        Tap(toolbar, "A");
        var a = toolbar.Items[0];
        toolbar.Items.Clear();
        Assert.Null(toolbar.SelectedItem);
        // After Clear, the last selection change reports A, the only item that was selected, as
        // the old item.
        Assert.Same(a, Assert.Single(selections[^1].OldToolbarItems!));
    }

    [Fact]
    public void MultipleSelection_TogglesTappedItems_AndItemsClearedReportOnlyTheItemStillSelected()
    {
        var toolbar = CreateToolbar(ToolbarOrientation.Horizontal, "A", "B");
        toolbar.SelectionMode = ToolbarSelectionMode.Multiple;
        Layout(toolbar, 300, 56);

        // In multiple mode each tap toggles: A on, B on, then A off, leaving only B.
        Tap(toolbar, "A");
        Tap(toolbar, "B");
        Tap(toolbar, "A");

        Assert.Same(toolbar.Items[1], Assert.Single(toolbar.SelectedItems!));
        Assert.Same(toolbar.Items[1], Assert.Single(toolbar.InternalSelectedItems));

        toolbar.Items.RemoveAt(1);
        Assert.Empty(toolbar.SelectedItems!);

        Tap(toolbar, "A");
        // The handler is added after the tap so that only the change caused by Clear is counted;
        // Assert.Single then proves Clear raises exactly one.
        var changes = new List<ToolbarSelectionChangedEventArgs>();
        toolbar.SelectionChanged += (s, e) => changes.Add(e);
        toolbar.Items.Clear();
        Assert.Empty(toolbar.SelectedItems!);
        var change = Assert.Single(changes);
        Assert.Equal("A", Assert.Single(change.OldToolbarItems!).Name);
        Assert.Empty(change.NewToolbarItems);
    }

    // The page hands the toolbar a list of selected items and later another: an item added to the first list then
    // selects nothing and reports no change.
    [Fact]
    public void MultipleSelection_AReplacedSelectedItemsList_NoLongerSelects()
    {
        var toolbar = CreateToolbar(ToolbarOrientation.Horizontal, "A", "B");
        toolbar.SelectionMode = ToolbarSelectionMode.Multiple;
        Layout(toolbar, 300, 56);
        var first = new ObservableCollection<SfToolbarItem>();
        toolbar.SelectedItems = first;
        // The second assignment replaces the first list, so the later Add on first is checked to
        // have no effect.
        toolbar.SelectedItems = new ObservableCollection<SfToolbarItem>();
        var changes = new List<ToolbarSelectionChangedEventArgs>();
        toolbar.SelectionChanged += (s, e) => changes.Add(e);

        first.Add((SfToolbarItem)toolbar.Items[0]);

        Assert.Empty(toolbar.InternalSelectedItems);
        Assert.Empty(changes);
        Assert.False(((DefaultToolbarItemView)toolbar.Items[0].DefaultView!).IsSelected);
    }

    [Theory]
    [InlineData(ToolbarSelectionMode.Single)]
    [InlineData(ToolbarSelectionMode.Multiple)]
    public void ItemsSetToNullWithASelection_TakesALaterList(ToolbarSelectionMode mode)
    {
        var toolbar = CreateToolbar(ToolbarOrientation.Horizontal, "A", "B");
        toolbar.SelectionMode = mode;
        Layout(toolbar, 300, 56);
        var (a, b) = (toolbar.Items[0], toolbar.Items[1]);
        // Single mode ends with only A selected, while multiple mode ends with both B and A
        // selected.
        Tap(toolbar, "B");
        Tap(toolbar, "A");
        var dropped = new List<SfToolbarItem>();
        toolbar.SelectionChanged += (s, e) => dropped.AddRange(e.OldToolbarItems!.Except(e.NewToolbarItems));

        // A and B are kept in locals beforehand, because the Items list they came from is dropped
        // here.
        toolbar.Items = null!;
        var x = new SfToolbarItem { Name = "X", Text = "X", Size = new Size(50, 40), Alignment = ToolbarItemAlignment.Start };
        // A keeps its selection in both modes; in multiple mode B, which is not in the new list,
        // is reported as dropped, and X takes the second slot at 68.
        toolbar.Items = new ObservableCollection<BaseToolbarItem> { a, x };
        Layout(toolbar, 300, 56);

        Assert.Equal(mode == ToolbarSelectionMode.Single ? a : null, toolbar.SelectedItem);
        Assert.Equal(mode == ToolbarSelectionMode.Multiple ? new[] { a } : [], toolbar.SelectedItems!);
        Assert.True(((DefaultToolbarItemView)a.DefaultView!).IsSelected);
        Assert.Equal(new Rect(68, 8, 50, 40), toolbar.ToolbarLayout!.GetItemBounds(x));
        Assert.Equal(mode == ToolbarSelectionMode.Multiple ? new[] { b } : [], dropped);

        // Re-adding B and laying out again must leave it tappable and selectable.
        toolbar.Items.Add(b);
        Layout(toolbar, 300, 56);
        Tap(toolbar, "B");
        Assert.True(((DefaultToolbarItemView)b.DefaultView!).IsSelected);
    }

    [Fact]
    public void DisabledItem_IgnoresTaps()
    {
        // The item is disabled before the first layout, and the tap afterwards must neither raise
        // Tapped nor select.
        var toolbar = CreateToolbar(ToolbarOrientation.Horizontal, "A");
        ((SfToolbarItem)toolbar.Items[0]).IsEnabled = false;
        Layout(toolbar, 300, 56);
        var tapped = false;
        toolbar.Tapped += (s, e) => tapped = true;

        Tap(toolbar, "A");

        Assert.False(tapped);
        Assert.Null(toolbar.SelectedItem);
    }

    [Fact]
    public void MoreItemsChangedAndMoreButtonTapped_GiveTheHandlerTheItemsBehindTheMoreButton()
    {
        var toolbar = CreateToolbar(ToolbarOrientation.Horizontal, "A", "B", "C", "D");
        List<string>? changed = null, tapped = null;
        toolbar.MoreItemsChanged += (s, e) => changed = e.ToolbarItems!.OfType<SfToolbarItem>().Select(i => i.Name).ToList();
        toolbar.MoreButtonTapped += (s, e) => tapped = e.ToolbarItems!.OfType<SfToolbarItem>().Select(i => i.Name).ToList();

        // Without a separator D would start at 188 and end at 238, past the more button at 200, so
        // D alone overflows.
        Layout(toolbar, 240, 56);
        ((ITapGestureListener)toolbar.ToolbarLayout!).OnTap(new TapEventArgs(Point.Zero, 1));

        Assert.Equal(new[] { "D" }, changed);
        Assert.Equal(new[] { "D" }, tapped);
    }
}

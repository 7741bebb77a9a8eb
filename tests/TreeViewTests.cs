using System.Collections.ObjectModel;
using Syncfusion.Maui.TreeView;
using Syncfusion.TreeView.Engine;
using Xunit;

namespace RensaTix.Tests;

public class TreeViewTests
{
    public sealed class Entry
    {
        public string Name { get; set; }
        public ObservableCollection<Entry> Children { get; } = new ObservableCollection<Entry>();
        public override string ToString() => Name;
    }

    static ObservableCollection<Entry> Book() => new()
    {
        new Entry { Name = "A", Children = { new Entry { Name = "A1" }, new Entry { Name = "A2", Children = { new Entry { Name = "A2a" } } } } },
        new Entry { Name = "B", Children = { new Entry { Name = "B1" } } },
    };

    static SfTreeView Tree(ObservableCollection<Entry> items, TreeViewSelectionMode mode = TreeViewSelectionMode.Single)
    {
        var tree = new SfTreeView { ChildPropertyName = nameof(Entry.Children), AutoExpandMode = TreeViewAutoExpandMode.AllNodesExpanded, SelectionMode = mode, ItemsSource = items };
        Layout(tree);
        return tree;
    }

    static void Layout(SfTreeView tree)
    {
        ((IView)tree).Measure(360, 640);
        ((IView)tree).Arrange(new Rect(0, 0, 360, 640));
    }

    // Rows in view, top to bottom.
    static List<TreeViewItem> Rows(Element element)
    {
        var rows = new List<TreeViewItem>();
        foreach (var child in ((IElementController)element).LogicalChildren)
        {
            if (child is TreeViewItem item && item.IsVisible)
                rows.Add(item);
            rows.AddRange(Rows(child));
        }

        return rows.OrderBy(r => r.Frame.Y).ToList();
    }

    // A tap on the row's content runs its tap gesture, as the platform does on touch.
    static void Tap(TreeViewItem row)
    {
        var taps = ((IElementController)row.Content).LogicalChildren.OfType<View>().SelectMany(v => v.GestureRecognizers.OfType<TapGestureRecognizer>());
        taps.First(g => g.NumberOfTapsRequired == 1 && g.Command != null).Command.Execute(null);
    }

    // What the rows' panel shows besides its rows (the drag view): each such view's frame and the texts in it.
    static List<(Rect Frame, string[] Texts)> Overlay(TreeViewItem row) =>
        ((Layout)row.Parent).Children.OfType<View>().Where(v => v is not TreeViewItem).Select(v => (v.Frame, Texts(v).ToArray())).ToList();

    static IEnumerable<string> Texts(IVisualTreeElement element) =>
        (element is Label { Text.Length: > 0 } label ? new[] { label.Text } : []).Concat(element.GetVisualChildren().SelectMany(Texts));

    [Fact]
    public void BoundItems_BecomeNodesWithLevelsAndRowsInTreeOrder()
    {
        var book = Book();
        var tree = Tree(book);

        var a2 = tree.Nodes[0].ChildNodes[1];
        Assert.Equal(2, tree.Nodes.Count);
        Assert.Same(book[0].Children[1], a2.Content);
        Assert.Equal(1, a2.Level);
        Assert.Same(tree.Nodes[0], a2.ParentNode);
        Assert.True(a2.HasChildNodes);
        Assert.Equal(2, a2.ChildNodes[0].Level);
        Assert.Equal(new[] { "A", "A1", "A2", "A2a", "B", "B1" }, Rows(tree).Select(r => r.TreeViewItemInfo.Node.Content.ToString()));
    }

    [Fact]
    public void TappingRows_SelectsTheirItemsAndReportsTheChange()
    {
        var tree = Tree(Book());
        var changes = new List<ItemSelectionChangedEventArgs>();
        tree.SelectionChanged += (s, e) => changes.Add(e);

        Tap(Rows(tree)[1]);
        Tap(Rows(tree)[4]);

        Assert.Equal(2, changes.Count);
        Assert.Equal("A1", changes[0].AddedItems.Single().ToString());
        Assert.Equal("B", changes[1].AddedItems.Single().ToString());
        Assert.Equal("A1", changes[1].RemovedItems.Single().ToString());
        Assert.Equal("B", tree.SelectedItem.ToString());
        Assert.True(tree.Nodes[1].IsSelected);
        Assert.False(tree.Nodes[0].ChildNodes[0].IsSelected);
    }

    [Fact]
    public void SelectionModeNone_TapSelectsNothing()
    {
        var tree = Tree(Book(), TreeViewSelectionMode.None);
        bool raised = false;
        tree.SelectionChanged += (s, e) => raised = true;

        Tap(Rows(tree)[0]);

        Assert.False(raised);
        Assert.Null(tree.SelectedItem);
    }

    [Fact]
    public void CollapsingANode_HidesItsBranchRows()
    {
        var tree = Tree(Book());
        var reported = new List<TreeViewNode>();
        tree.NodeCollapsing += (_, e) => reported.Add(e.Node);
        tree.NodeCollapsed += (_, e) => reported.Add(e.Node);

        tree.CollapseNode(tree.Nodes[0]);
        Layout(tree);

        Assert.Equal(new[] { "A", "B", "B1" }, Rows(tree).Select(r => r.TreeViewItemInfo.Node.Content.ToString()));
        Assert.Equal(new[] { tree.Nodes[0], tree.Nodes[0] }, reported);
    }

    [Fact]
    public void RecursiveCheck_ChecksTheBranchAndLeavesTheParentIndeterminateWhenAChildIsUnchecked()
    {
        var book = Book();
        var tree = new SfTreeView { ChildPropertyName = nameof(Entry.Children), CheckBoxMode = TreeNodeCheckBoxMode.Recursive, NodePopulationMode = TreeNodePopulationMode.Instant, CheckedItems = new ObservableCollection<object>(), ItemsSource = book };
        var a = tree.Nodes[0];

        a.IsChecked = true;
        Assert.True(a.ChildNodes[1].ChildNodes[0].IsChecked);
        Assert.Contains(book[0].Children[1].Children[0], tree.CheckedItems);

        TreeViewNode? reported = null;
        tree.NodeChecked += (_, e) => reported = e.Node;
        a.ChildNodes[0].IsChecked = false;
        Assert.Same(a.ChildNodes[0], reported);
        Assert.Null(a.IsChecked);
        Assert.DoesNotContain(book[0], tree.CheckedItems);
    }

    /// <summary>The book's tree laid out with dragging allowed, A1's row and that row's pan.</summary>
    static (ObservableCollection<Entry> Book, SfTreeView Tree, TreeViewItem Row, IPanGestureController Pan) DraggableA1()
    {
        var book = Book();
        var tree = Tree(book);
        tree.AllowDragging = true;
        Layout(tree);
        var row = Rows(tree)[1];
        return (book, tree, row, (IPanGestureController)row.GestureRecognizers.OfType<PanGestureRecognizer>().Single());
    }

    // A1 dragged down by its row's pan into B and released: from the start to the drop event a drag view over the
    // rows shows A1 and follows the pan; after the drop it is gone and A1 is B's last child.
    [Fact]
    public void DraggingANode_ShowsItsDragViewFromStartToDrop()
    {
        var (book, tree, row, pan) = DraggableA1();
        var atEvent = new List<List<(Rect Frame, string[] Texts)>>();
        tree.ItemDragging += (s, e) => atEvent.Add(Overlay(row));

        pan.SendPanStarted(row, 1);
        var atStart = Overlay(row);
        pan.SendPan(row, 0, 115, 1);
        var atDragging = Overlay(row);
        pan.SendPanCompleted(row, 1);

        Assert.Equal(new[] { "A1" }, atStart.Single().Texts);
        Assert.Equal(new[] { "A1" }, atDragging.Single().Texts);
        Assert.Equal(atStart.Single().Frame.Y + 115, atDragging.Single().Frame.Y);
        Assert.Equal(new[] { "A1" }, atEvent.Last().Single().Texts); // the drop event
        Assert.Empty(Overlay(row));
        Assert.Equal("A1", book[1].Children.Last().Name);
    }

    // A1's pan started and moved down into B, then cancelled (the system took the touch): the drag view is gone
    // and A1 stays A's first child.
    [Fact]
    public void ACancelledPan_LeavesTheNodeWhereItWas()
    {
        var (book, _, row, pan) = DraggableA1();

        pan.SendPanStarted(row, 1);
        pan.SendPan(row, 0, 115, 1);
        pan.SendPanCanceled(row, 1);

        Assert.Empty(Overlay(row));
        Assert.Equal("A1", book[0].Children[0].Name);
    }

    // A flat list of numbers bound as the items: each number is a root row, in the list's order.
    [Fact]
    public void AListOfNumbers_ShowsEachNumberAsARow()
    {
        var tree = new SfTreeView { ItemsSource = new List<int> { 3, 1, 2 } };
        Layout(tree);

        Assert.Equal(new object[] { 3, 1, 2 }, Rows(tree).Select(r => r.TreeViewItemInfo.Node.Content));
    }

    /// <summary>A list that reports several added entries in one notification, as range-adding collections do.</summary>
    sealed class Shelf : ObservableCollection<Entry>
    {
        public void AddRange(params Entry[] entries)
        {
            int start = this.Count;
            foreach (var entry in entries)
                this.Items.Add(entry);
            this.OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, entries, start));
        }
    }

    // B and C added to the bound list in one notification: their rows follow A in the list's order.
    [Fact]
    public void EntriesAddedInOneNotification_ShowInTheListsOrder()
    {
        var shelf = new Shelf { new Entry { Name = "A" } };
        var tree = Tree(shelf);

        shelf.AddRange(new Entry { Name = "B" }, new Entry { Name = "C" });
        Layout(tree);

        Assert.Equal(new[] { "A", "B", "C" }, Rows(tree).Select(r => r.TreeViewItemInfo.Node.Content.ToString()));
    }
}

/*
 * Binds a nested book of chapters to a tree view that finds children through the property named by
 * ChildPropertyName. It expands every node and lays the control out at 360x640 so row views exist.
 * It then prints the node tree by level, collects the visible rows by walking logical children,
 * and taps the 2.1 Write row by running the first single-tap command found under it.
 */
using System.Collections.ObjectModel;
using Syncfusion.Maui.TreeView;
using Syncfusion.TreeView.Engine;

// Part 008: a nested list bound as ItemsSource with ChildPropertyName, expanded; each row's level and
// content is printed, and a tap on a row selects its item and raises SelectionChanged.
static class TreeViewExample
{
    public sealed class Chapter
    {
        public string Title { get; set; }
        /// <summary>
        /// The property is get-only, so the initializers below write Sections = { ... }, which
        /// calls Add on this collection instead of replacing it.
        /// </summary>
        public ObservableCollection<Chapter> Sections { get; } = new ObservableCollection<Chapter>();
        /// <summary>
        /// Node content and the SelectionChanged item lists are printed through this, so rows show
        /// as their titles.
        /// </summary>
        public override string ToString() => Title;
    }

    public static void Run()
    {
        var book = new ObservableCollection<Chapter>
        {
            new Chapter { Title = "1 Getting started", Sections = { new Chapter { Title = "1.1 Install" }, new Chapter { Title = "1.2 First run", Sections = { new Chapter { Title = "1.2.1 Sign in" } } } } },
            new Chapter { Title = "2 Stories", Sections = { new Chapter { Title = "2.1 Write" }, new Chapter { Title = "2.2 Share" } } },
        };

        var treeView = new SfTreeView
        {
            ChildPropertyName = nameof(Chapter.Sections),
            ItemsSource = book,
            SelectionMode = TreeViewSelectionMode.Single,
        };
        treeView.ExpandAll();
        treeView.SelectionChanged += (s, e) => Console.WriteLine("SelectionChanged: added [" + string.Join(", ", e.AddedItems) + "], removed [" + string.Join(", ", e.RemovedItems) + "]");

        // Lay the control out as a 360x640 screen would, so the rows are created.
        ((IView)treeView).Measure(360, 640);
        ((IView)treeView).Arrange(new Rect(0, 0, 360, 640));

        Print(treeView.Nodes);
        var rows = Rows(treeView).ToList();
        Console.WriteLine("rows laid out: " + rows.Count);
        // First throws if no visible laid-out row holds that chapter.
        var row = rows.First(r => r.TreeViewItemInfo.Node.Content is Chapter { Title: "2.1 Write" });
        Tap(row);
        Console.WriteLine("SelectedItem: " + treeView.SelectedItem);
    }

    static void Print(TreeViewNodeCollection nodes)
    {
        foreach (var node in nodes)
        {
            // Each Level adds two spaces of indent, so a node at Level 2 starts four spaces in.
            Console.WriteLine(new string(' ', node.Level * 2) + "level " + node.Level + ": " + node.Content + (node.HasChildNodes ? (node.IsExpanded ? " (expanded)" : " (collapsed)") : ""));
            Print(node.ChildNodes);
        }
    }

    /// <summary>
    /// This walk is depth-first and also descends into each row it yields, so rows nested inside
    /// other views or rows are found too.
    /// </summary>
    static IEnumerable<TreeViewItem> Rows(Element element)
    {
        foreach (var child in ((IElementController)element).LogicalChildren)
        {
            if (child is TreeViewItem item && item.IsVisible)
                yield return item;
            foreach (var inner in Rows(child))
                yield return inner;
        }
    }

    // A tap on the row's content runs its tap gesture, as the platform does on touch.
    static void Tap(TreeViewItem row)
    {
        foreach (var view in Descendants(row))
        {
            // The first single-tap gesture with a command, in depth-first order, is executed and
            // the search stops. A row with none is left untapped without any error.
            foreach (var gesture in view.GestureRecognizers.OfType<TapGestureRecognizer>().Where(g => g.NumberOfTapsRequired == 1 && g.Command != null))
            {
                gesture.Command.Execute(gesture.CommandParameter);
                return;
            }
        }
    }

    static IEnumerable<View> Descendants(Element element)
    {
        foreach (var child in ((IElementController)element).LogicalChildren)
        {
            if (child is View view)
                yield return view;
            foreach (var inner in Descendants(child))
                yield return inner;
        }
    }
}

/*
 * Checks a paged collection view over XML elements that starts out empty. Once filled and
 * refreshed, it sorts by an attribute and pages two at a time. It reads and writes attributes
 * through the XML attribute provider, and raises PageChanged when a new page size or a removed
 * item moves the page.
 */
using System.Xml;
using Syncfusion.Maui.Data;
using Xunit;

namespace RensaTix.Tests;

public class DataTests
{
    [Fact]
    public void PagedXmlRecords_FilledAfterAnEmptyStart_SortAndReadWriteAttributes()
    {
        var document = new XmlDocument();
        document.LoadXml("<objets><objet id='3' shelf='S-1'/><objet id='1' shelf='N-3'/><objet id='2'/></objets>");
        var items = new List<XmlElement>();
        var view = new PagedCollectionView(items) { PageSize = 2 };
        view.GetPropertyAccessProvider(); // a grid asks at once, before the records arrive
        items.AddRange(document.DocumentElement.ChildNodes.Cast<XmlElement>());
        // Makes the view take in the elements added to its list after it was made.
        view.Refresh();
        view.SortDescriptions.Add(new SortDescription("id", System.ComponentModel.ListSortDirection.Ascending));
        var provider = view.GetPropertyAccessProvider();
        Assert.IsType<XMLAttributesProvider>(provider);

        var records = Assert.IsType<PagedCollectionRecordsList>(view.Records);
        // Sorted by id, page 0 holds ids 1 and 2.
        Assert.Equal(new object[] { "1", "2" }, records.Select(r => provider.GetValue(r.Data, "id")));
        // A missing attribute reads as an empty string.
        Assert.Equal("", provider.GetValue(records[1].Data, "shelf"));
        Assert.Equal(3, records.GetSource().Count);

        Assert.True(view.MoveToNextPage());
        // Only one more page exists, holding the element with id 3.
        Assert.False(view.MoveToNextPage());
        var last = view.Records.Single().Data;
        Assert.True(provider.SetValue(last, "shelf", 3.5));
        // The double is stored as its text, 3.5.
        Assert.Equal("3.5", provider.GetFormattedValue(last, "shelf"));
        Assert.False(provider.SetValue("not xml", "shelf", 1));
        Assert.True(provider.SetValue(last, "shelf", null)); // a cleared cell
        Assert.Equal("", provider.GetValue(last, "shelf"));

        var pager = -1; // a pager following PageChanged, as the example's
        view.PageChanged += (s, e) => pager = e.NewPageIndex;
        view.PageSize = 1; // from page 1 back to page 0
        Assert.Equal(0, pager);
        // With a page size of 1, three items make three pages, and the last is index 2.
        Assert.True(view.MoveToLastPage());
        items.RemoveAt(0);
        view.Refresh(); // page 2 of 3 is gone: the view is on page 1
        Assert.Equal(view.PageIndex, pager);
    }
}

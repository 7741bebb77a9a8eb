/*
 * Pages seven XML elements three at a time, sorted by their name attribute, and reads and writes
 * their attributes through the view's property access provider.
 */
using System.ComponentModel;
using System.Xml;
using Syncfusion.Maui.Data;

// Part 010: pages a list of XML records (sorted by name) and reads their attributes through XMLAttributesProvider.
static class DataExample
{
    public static void Run()
    {
        var document = new XmlDocument();
        document.LoadXml("""
            <objets>
              <objet id="1" name="Lantern" shelf="N-3"/>
              <objet id="2" name="Atlas" shelf="S-1"/>
              <objet id="3" name="Compass" shelf="N-1"/>
              <objet id="4" name="Kettle" shelf="E-2"/>
              <objet id="5" name="Bell" shelf="S-4"/>
              <objet id="6" name="Map" shelf="W-2"/>
              <objet id="7" name="Quill"/>
            </objets>
            """);
        var view = new PagedCollectionView(document.DocumentElement.ChildNodes.Cast<XmlElement>().ToList()) { PageSize = 3 };
        view.SortDescriptions.Add(new SortDescription("name", ListSortDirection.Ascending));
        view.PageChanged += (s, e) => Console.WriteLine($"-- page {e.NewPageIndex + 1} of {view.PageCount}");

        var provider = view.GetPropertyAccessProvider();
        Console.WriteLine($"{view.ItemCount} records, {view.PageSize} a page, provider: {provider.GetType().Name}");
        // The do/while loop prints the current page before it tries to advance, so the first page
        // is printed too.
        view.MoveToFirstPage();
        do
        {
            foreach (var record in view.Records)
            {
                Console.WriteLine($"  id={provider.GetValue(record.Data, "id")} name={provider.GetValue(record.Data, "name")} shelf=\"{provider.GetDisplayValue(record.Data, "shelf", true)}\"");
            }
        }
        while (view.MoveToNextPage());

        // Sorted by name, the last page holds only Quill, which has no shelf attribute.
        var quill = view.Records[0].Data;
        provider.SetValue(quill, "shelf", "N-9");
        Console.WriteLine("After SetValue(shelf, N-9): " + ((XmlElement)quill).OuterXml);
        // MoveToNextPage returns false here, the same result that ends the loop above.
        Console.WriteLine("MoveToNextPage on the last page: " + view.MoveToNextPage());
    }
}

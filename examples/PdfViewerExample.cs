// The PDF viewer's document engine (part 009): writes a small PDF, loads it, searches it, adds an annotation,
// saves and reloads it, and shows the failure raised for a stream that is not a PDF.
using Syncfusion.Maui.PdfViewer;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Interactive;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

static class PdfViewerExample
{
    public static void Run()
    {
        byte[] pdf = WriteSamplePdf();

        var manager = new PdfDocumentManager();
        var annotations = new AnnotationsLoader();
        annotations.SetDocumentManager(manager);
        manager.DocumentLoadingFailed += (s, e) => Console.WriteLine("DocumentLoadFailed: " + e.Message);

        manager.Load(new MemoryStream(pdf), out _, null);
        Console.WriteLine($"Pages: {manager.PageCount}");
        for (int i = 0; i < manager.PageCount; i++)
        {
            var size = manager.LoadedDocument!.Pages[i].Size;
            Console.WriteLine($"  page {i + 1}: {size.Width} x {size.Height} pt");
        }

        var search = new TextSearchManager();
        search.AssignDocumentManager(manager);
        search.SearchText("viewer", new CancellationTokenSource());
        Console.WriteLine($"Search \"viewer\": {search.SearchResults?.TotalMatchesCount ?? 0} matches");
        foreach (var (pageIndex, matches) in search.MatchCollection.OrderBy(m => m.Key))
        {
            foreach (var match in matches ?? new List<Rect>())
            {
                Console.WriteLine($"  page {pageIndex + 1} at x={match.X:0.#}, y={match.Y:0.#} ({match.Width:0.#} x {match.Height:0.#})");
            }
        }

        var text = new TextInfoManager();
        text.AssignDocumentManager(manager);
        if (search.MatchCollection.TryGetValue(0, out var firstPageMatches) && firstPageMatches is { Count: > 0 })
        {
            // Pressing inside the first match selects the word under it, as a long press on the page does.
            var match = firstPageMatches[0];
            text.SelectWord(1, new Point(match.Center.X * manager.PageSizeMultiplier, match.Center.Y * manager.PageSizeMultiplier));
            Console.WriteLine($"Selected by pressing on the first match: \"{text.SelectedText}\" on page {text.CurrentSelectionPageNumber}");
        }

        manager.WaitForAnnotationLoading();
        Console.WriteLine($"Annotations before: {annotations.Annotations.Count}");
        var page = (PdfLoadedPage)manager.LoadedDocument!.Pages[0];
        page.Annotations.Add(new PdfSquareAnnotation(new Syncfusion.Drawing.RectangleF(60, 80, 120, 60))
        {
            Color = new Syncfusion.Pdf.Graphics.PdfColor((byte)220, (byte)40, (byte)40),
            Author = "example",
            Text = "A square around the title",
        });
        var saved = new MemoryStream();
        manager.LoadedDocument.Save(saved);
        Console.WriteLine($"Saved {saved.Length} bytes");

        var reloaded = new PdfDocumentManager();
        var reloadedAnnotations = new AnnotationsLoader();
        reloadedAnnotations.SetDocumentManager(reloaded);
        reloaded.Load(new MemoryStream(saved.ToArray()), out _, null);
        reloaded.WaitForAnnotationLoading();
        Console.WriteLine($"Annotations after reload: {reloadedAnnotations.Annotations.Count}");
        foreach (var annotation in reloadedAnnotations.Annotations)
        {
            Console.WriteLine($"  {annotation.GetType().Name} on page {annotation.PageNumber}, by {annotation.Author}: {annotation.Text}");
        }

        bool loaded = manager.Load(new MemoryStream("This is not a PDF file."u8.ToArray()), out _, null);
        Console.WriteLine($"Loaded a text file: {loaded}");
        reloaded.Dispose();
        manager.Dispose();
    }

    /// <summary>
    /// Two pages of text, written with PdfPig's document builder.
    /// </summary>
    private static byte[] WriteSamplePdf()
    {
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        var first = builder.AddPage(595, 842);
        first.AddText("RensaTix PDF viewer", 24, new PdfPoint(72, 740), font);
        first.AddText("Stories open in the viewer as PDF pages.", 12, new PdfPoint(72, 700), font);
        var second = builder.AddPage(420, 595);
        second.AddText("The second page mentions the viewer again.", 12, new PdfPoint(40, 540), font);
        return builder.Build();
    }
}

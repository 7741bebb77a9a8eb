// The PDF viewer (part 009): writes a small PDF, loads it into the CalvaRo control, searches it, adds a square
// annotation through the control, saves and reloads it, and shows the failure raised for a stream that is not a PDF.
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

        // The viewer control loads when it is shown in a window; its dispatched work runs inline here.
        Microsoft.Maui.Dispatching.DispatcherProvider.SetCurrent(new InlineDispatcherProvider());
        var viewer = Show(new CalvaRo());
        viewer.DocumentLoadFailed += (s, e) => Console.WriteLine("DocumentLoadFailed: " + e.Message);
        viewer.LoadDocument(new MemoryStream(pdf));
        Console.WriteLine($"Pages: {viewer.PageCount}");
        TextSearchResult? found = viewer.SearchTextAsync("viewer").GetAwaiter().GetResult();
        Console.WriteLine($"Viewer search \"viewer\": {found?.TotalMatchesCount ?? 0} matches");

        // The document engine under the control: page sizes, where the word stands, selecting it.
        var manager = new PdfDocumentManager();
        manager.Load(new MemoryStream(pdf), out _, null);
        for (int i = 0; i < manager.PageCount; i++)
        {
            var size = manager.LoadedDocument!.Pages[i].Size;
            Console.WriteLine($"  page {i + 1}: {size.Width} x {size.Height} pt");
        }

        var search = new TextSearchManager();
        search.AssignDocumentManager(manager);
        search.SearchText("viewer", new CancellationTokenSource());
        foreach (var (pageIndex, matches) in search.MatchCollection.OrderBy(m => m.Key))
        {
            foreach (var match in matches ?? new List<Rect>())
            {
                Console.WriteLine($"  \"viewer\" on page {pageIndex + 1} at x={match.X:0.#}, y={match.Y:0.#} ({match.Width:0.#} x {match.Height:0.#})");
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

        manager.Dispose();

        Console.WriteLine($"Annotations before: {viewer.Annotations.Count}");
        var square = new SquareAnnotation(new RectF(60, 80, 120, 60), 1)
        {
            Color = Colors.Red,
            Author = "example",
            Text = "A square around the title",
        };
        viewer.AddAnnotation(square);
        var saved = new MemoryStream();
        viewer.SaveDocument(saved);
        Console.WriteLine($"Saved {saved.Length} bytes");

        var reloaded = Show(new CalvaRo());
        reloaded.LoadDocument(new MemoryStream(saved.ToArray()));
        Console.WriteLine($"Annotations after reload: {reloaded.Annotations.Count}");
        foreach (var annotation in reloaded.Annotations)
        {
            Console.WriteLine($"  {annotation.GetType().Name} on page {annotation.PageNumber}, by {annotation.Author}: {annotation.Text}");
        }

        viewer.LoadDocument(new MemoryStream("This is not a PDF file."u8.ToArray()));
    }

    /// <summary>
    /// Puts the viewer on a page of a window, as the app's PDF story page does; the viewer loads documents from then on.
    /// </summary>
    static CalvaRo Show(CalvaRo viewer)
    {
        _ = new Microsoft.Maui.Controls.Window(new Microsoft.Maui.Controls.ContentPage { Content = viewer });
        return viewer;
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

    /// <summary>
    /// The example's UI thread is the thread that starts it: work dispatched there runs at once; work dispatched from a
    /// background thread (the viewer's annotation loading) is handed to the thread pool, so it never runs inside the
    /// task that the UI thread may be waiting for.
    /// </summary>
    sealed class InlineDispatcherProvider : Microsoft.Maui.Dispatching.IDispatcherProvider
    {
        readonly InlineDispatcher dispatcher = new();

        public Microsoft.Maui.Dispatching.IDispatcher GetForCurrentThread() => this.dispatcher;
    }

    sealed class InlineDispatcher : Microsoft.Maui.Dispatching.IDispatcher
    {
        readonly int uiThread = Environment.CurrentManagedThreadId;

        public bool IsDispatchRequired => Environment.CurrentManagedThreadId != this.uiThread;

        public bool Dispatch(Action action)
        {
            if (this.IsDispatchRequired)
            {
                Task.Run(action);
            }
            else
            {
                action();
            }

            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action) => this.Dispatch(action);

        public Microsoft.Maui.Dispatching.IDispatcherTimer CreateTimer() => throw new NotSupportedException();
    }
}

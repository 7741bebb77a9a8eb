using Azure.Storage.Blobs;
using DravaRen.Data;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Dispatching;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.SelviMex.Viewer;
using Syncfusion.Maui.PdfViewer;
using VelleRio.CloudService.Azure.CloudServices;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace RensaTix.Tests;

public class PdfViewerTests
{
    // A PDF of small pages, each reading "Page n" and the given text.
    private static byte[] PagesPdf(int count, string text = "")
    {
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        for (int i = 0; i < count; i++)
            builder.AddPage(300, 200).AddText($"Page {i + 1}{text}", 12, new PdfPoint(20, 100), font);
        return builder.Build();
    }

    private static byte[] TwoPagePdf()
    {
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        builder.AddPage(595, 842).AddText("Find the word story here", 12, new PdfPoint(72, 700), font);
        builder.AddPage(300, 400).AddText("Another story", 12, new PdfPoint(20, 300), font);
        return builder.Build();
    }

    [Fact]
    public void LoadingLaysOutPagesAndSearchFindsTheWordOnEachPage()
    {
        using var manager = new PdfDocumentManager();
        int reportedPages = 0;
        manager.DocumentLoadingCompleted += (s, e) => reportedPages = e.TotalPagesParsed;

        Assert.True(manager.Load(new MemoryStream(TwoPagePdf()), out bool wrongPassword, null));
        Assert.False(wrongPassword);
        Assert.Equal(2, manager.PageCount);
        Assert.Equal(2, reportedPages);
        // Pages stand one below the other, centred on the widest one.
        Assert.Equal(new Rect(0, 0, 595, 842), manager.PagesBoundsInfo![0]);
        Assert.Equal(new Rect((595 - 300) / 2.0, 842 + PdfDocumentManager.PageGap, 300, 400), manager.PagesBoundsInfo[1]);

        var search = new TextSearchManager();
        search.AssignDocumentManager(manager);
        search.SearchText("STORY", new CancellationTokenSource());
        Assert.Equal(2, search.SearchResults.TotalMatchesCount);
        Assert.Single(search.MatchCollection[0]);
        Assert.Single(search.MatchCollection[1]);
        // The first match is current, on the first page, near the top of the text line.
        Assert.Equal(0, search.CurrentInstancePageIndex);
        Assert.InRange(search.MatchCollection[0][0].Y, 842 - 715, 842 - 695);
    }

    [Fact]
    public void PressingOnAWordSelectsItsTextAndLineBounds()
    {
        using var manager = new PdfDocumentManager();
        Assert.True(manager.Load(new MemoryStream(TwoPagePdf()), out _, null));
        var text = new TextInfoManager();
        text.AssignDocumentManager(manager);
        int changes = 0;
        text.SelectionInfoChanged += (s, e) => changes++;

        // "word" stands on the first page's line at y = 700 (842 - 700 = 142 from the top), after "Find the ".
        double m = manager.PageSizeMultiplier;
        double x = 72 + 12 * 0.5 * "Find the w".Length;
        text.SelectWord(1, new Point(x * m, (842 - 704) * m));

        Assert.Equal("word", text.SelectedText.ToString());
        Assert.Equal(1, text.CurrentSelectionPageNumber);
        Assert.Single(text.SelectedTextLineBoundsInPixels);
        Assert.Equal(1, changes);

        text.ClearSelectionInfo();
        Assert.Equal(0, text.CurrentSelectionPageNumber);
        Assert.Empty(text.SelectedTextLineBoundsInPixels);
    }

    [Fact]
    public void AStreamThatIsNotAPdfRaisesDocumentLoadFailed()
    {
        using var manager = new PdfDocumentManager();
        DocumentLoadFailedEventArgs? failure = null;
        manager.DocumentLoadingFailed += (s, e) => failure = e;

        bool loaded = manager.Load(new MemoryStream("plain text"u8.ToArray()), out bool wrongPassword, null);

        Assert.False(loaded);
        Assert.False(wrongPassword);
        Assert.NotNull(failure);
        Assert.False(string.IsNullOrEmpty(failure!.Message));
        Assert.Null(manager.LoadedDocument);
        Assert.Equal(0, manager.PageCount);
    }

    [Fact]
    public void TheViewerControlShowsTheDocumentsPageCount()
    {
        OnUiThread(async () => Assert.Equal(2, (await Show(TwoPagePdf())).PageCount));
    }

    [Fact]
    public void EveryPageOfADocumentLaidOutTogetherIsDrawn()
    {
        byte[] pdf = PagesPdf(6);
        OnUiThread(async () =>
        {
            // Several runs, the six pages standing in view together and drawn at once each time, loaded again into the
            // same viewer while the first load's pages still draw.
            for (int run = 0; run < 5; run++)
            {
                var viewer = await Show(pdf, 1400, await Show(pdf, 1400));
                int Drawn() => viewer.GetVisualTreeDescendants().OfType<PdfPageView>().Count(p => p.Children.OfType<PdfPageContentView>().Any());
                for (int wait = 0; wait < 100 && Drawn() < 6; wait++)
                    await Task.Delay(50);
                Assert.Equal(6, Drawn());
                // A phone-high viewer is scrolled down (its scroll view moved on the next turn of the loop, as a platform moves
                // it) as a cut copy of the PDF is refused; the whole PDF, loaded a moment later, shows the two pages at the top drawn.
                await Show(pdf, 400, viewer);
                var scroll = viewer.GetVisualTreeDescendants().OfType<SfInteractiveScrollViewExt>().First();
                scroll.ScrollToRequested += (s, e) => scroll.Dispatcher.Dispatch(() => scroll.SetScrolledPosition(e.ScrollX, e.ScrollY));
                viewer.ScrollToOffset(0, 700);
                var failed = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                viewer.DocumentLoadFailed += (s, e) => failed.TrySetResult();
                viewer.LoadDocument(new MemoryStream(pdf[..(pdf.Length / 3)]));
                await failed.Task.WaitAsync(TimeSpan.FromSeconds(15));
                await Task.Delay(300);
                await Show(pdf, 400, viewer);
                Assert.Equal(6, viewer.PageCount);
                viewer.ScrollToOffset(0, 0);
                int[] DrawnAtTop() => viewer.GetVisualTreeDescendants().OfType<PdfPageView>().Where(p => p.PageNumber <= 2 && p.Children.OfType<PdfPageContentView>().Any()).Select(p => p.PageNumber).Order().ToArray();
                for (int wait = 0; wait < 100 && DrawnAtTop().Length < 2; wait++)
                    await Task.Delay(50);
                Assert.Equal([1, 2], DrawnAtTop());
            }
        }, strict: true);
    }

    [Fact]
    public void UnloadingOrReloadingTheDocumentWhileItsPagesDrawKeepsTheAppRunning()
    {
        OnUiThread(async () =>
        {
            // Three squares on each page, saved, so that each page drawn reads its squares while the viewer reads them all.
            var maker = await Show(PagesPdf(9));
            for (int i = 0; i < 27; i++)
                maker.AddAnnotation(new SquareAnnotation(new RectF(20 + 80 * (i % 3), 50, 60, 50), i / 3 + 1));
            var saved = new MemoryStream();
            maker.SaveDocument(saved);
            byte[] pdf = saved.ToArray();
            // Several runs, as it is a race: once the first page is drawn, quick zooms draw the pages again, and while
            // they still draw the document is unloaded, or (every other run) loaded again. Each load shows all the squares.
            CalvaRo viewer = null;
            for (int run = 0; run < 10; run++)
            {
                viewer = await Show(pdf, 1400, viewer);
                for (int wait = 0; wait < 200 && !viewer.GetVisualTreeDescendants().OfType<PdfPageContentView>().Any(); wait++)
                    await Task.Delay(5);
                // Loaded over the zoomed document (or after its unload), it reads zoom 1; zoomed as before, it shows zoomed.
                Assert.Equal(1, viewer.ZoomFactor);
                viewer.ZoomFactor = 2.5;
                Assert.Equal(2.5, viewer.GetVisualTreeDescendants().OfType<SfInteractiveScrollViewExt>().First().ZoomFactor);
                for (int zoom = 0; zoom < 6; zoom++)
                {
                    viewer.ZoomFactor = 1.5 + zoom % 2;
                    await Task.Delay(50);
                }
                Assert.Equal(27, viewer.Annotations.Count);
                // Settled (drawn again, on a busy machine late), each page drawn shows its three squares.
                int[] Squares() => viewer.GetVisualTreeDescendants().OfType<PdfPageView>().Where(p => p.Children.OfType<PdfPageContentView>().Any())
                    .Select(p => p.GetVisualTreeDescendants().OfType<SquareAnnotationView>().Count()).ToArray();
                for (int wait = 0; wait < 20 && !Squares().DefaultIfEmpty().All(n => n == 3); wait++)
                    await Task.Delay(50);
                Assert.NotEmpty(Squares());
                Assert.All(Squares(), n => Assert.Equal(3, n));
                if (run % 2 == 0)
                    viewer.UnloadDocument();
                else
                    await Show(pdf, 1400, viewer);
                await Task.Delay(300);
            }
            // The bound source set twice: the first load ends while the UI thread is busy a moment, and the first document's
            // pages are asked for while the second, a long one, is still being read. The second shows its first pages drawn.
            viewer.DocumentSource = new MemoryStream(pdf);
            Thread.Sleep(500);
            viewer.DocumentSource = new MemoryStream(PagesPdf(3000));
            Thread.Sleep(50);
            int[] DrawnAtTop() => viewer.GetVisualTreeDescendants().OfType<PdfPageView>().Where(p => p.PageNumber <= 2 && p.Children.OfType<PdfPageContentView>().Any()).Select(p => p.PageNumber).Order().ToArray();
            for (int wait = 0; wait < 150 && (viewer.PageCount < 3000 || DrawnAtTop().Length < 2); wait++)
                await Task.Delay(100);
            Assert.Equal(3000, viewer.PageCount);
            Assert.Equal([1, 2], DrawnAtTop());
            // Page by page too, a document loaded over the zoomed one (or after its unload) shows page 1 at zoom 1 and reads
            // 1, and the caller's zoom then shows.
            viewer.PageLayoutMode = PageLayoutMode.Single;
            double ShownZoom() => viewer.GetVisualTreeDescendants().OfType<SinglePageScrollView>().First(v => v.Content is PdfPageView { PageNumber: 1 }).ZoomFactor;
            for (int run = 0; run < 2; run++)
            {
                viewer.ZoomFactor = 1.7;
                Assert.Equal(1.7, ShownZoom());
                if (run == 0)
                {
                    viewer.UnloadDocument();
                    await Task.Delay(300);
                }
                await Show(pdf, 1400, viewer);
                Assert.Equal((1, 1), (viewer.ZoomFactor, ShownZoom()));
                viewer.ZoomFactor = 1.7;
                Assert.Equal(1.7, ShownZoom());
            }
        }, strict: true);
    }

    [Fact]
    public void ADocumentOfFewerPagesLoadedOverOneShownAtALaterPageShowsFromItsFirstPage()
    {
        // Four pages, the first 240 wide (1.5 fitted to the 360 wide viewer's width), loaded over six 300 wide.
        string Sized(int width) => $"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {width} 400] >>";
        byte[] six = PagesPdf(6), four = Pdf("<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R 4 0 R 5 0 R 6 0 R] /Count 4 >>", Sized(240), Sized(300), Sized(300), Sized(300));
        OnUiThread(async () =>
        {
            // Page by page and continuous, at page 5 or 6, at zoom 1, zoomed or fitted to the width or the page, the four pages are
            // loaded by the bound source, the asynchronous and the plain load (also a moment after an unload), the UI thread busy a
            // moment (as drawing) while the load runs. Each loads at zoom 1 or fitted to page 1 (the zoom mode kept), at page 1, the
            // scroll view at its top.
            var viewer = await Show(six, 800);
            var scroll = viewer.GetVisualTreeDescendants().OfType<SfInteractiveScrollViewExt>().First();
            scroll.ScrollToRequested += (s, e) => scroll.Dispatcher.Dispatch(() => scroll.SetScrolledPosition(e.ScrollX, e.ScrollY));
            foreach (var layout in new[] { PageLayoutMode.Single, PageLayoutMode.Continuous })
                for (int way = 0; way < 4; way++)
                    foreach (var (zoom, mode) in new[] { (1d, ZoomMode.Default), (2.3, ZoomMode.Default), (1d, ZoomMode.FitToWidth), (1d, ZoomMode.FitToPage) })
                    {
                        await Show(six, 800, viewer);
                        viewer.PageLayoutMode = layout;
                        // A moment first: a page-by-page slot zoomed by the load reports its top left a moment later, which a continuous
                        // layout switched to meanwhile takes as its own (page 1, the view left at the later page); on a busy machine
                        // later still, so the page is asked again until the viewer is there.
                        await Task.Delay(300);
                        viewer.ZoomFactor = zoom;
                        viewer.ZoomMode = mode;
                        for (int wait = 0; wait < 50 && (viewer.PageNumber < 5 + way % 2 || viewer.PageNumber > 6); wait++)
                        {
                            viewer.GoToPage(5 + way % 2);
                            await Task.Delay(100);
                        }
                        // At the page asked (continuous, the last page once the end of the document is in view).
                        Assert.InRange(viewer.PageNumber, 5 + way % 2, 6);
                        var loaded = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                        viewer.DocumentLoaded += (s, e) => loaded.TrySetResult();
                        var load = way == 1 ? viewer.LoadDocumentAsync(new MemoryStream(four)) : Task.CompletedTask;
                        if (way == 0)
                            viewer.DocumentSource = new MemoryStream(four);
                        else if (way == 3)
                        {
                            viewer.UnloadDocument();
                            await Task.Delay(100);
                        }
                        if (way >= 2)
                            viewer.LoadDocument(new MemoryStream(four));
                        Thread.Sleep(50);
                        await load;
                        await loaded.Task.WaitAsync(TimeSpan.FromSeconds(15));
                        await Task.Delay(300);
                        Assert.Equal(4, viewer.PageCount);
                        Assert.Equal((mode == ZoomMode.Default ? 1 : layout == PageLayoutMode.Single || mode == ZoomMode.FitToPage ? 1.5 : 1.2, mode, 1, 0d), (viewer.ZoomFactor, viewer.ZoomMode, viewer.PageNumber, scroll.ScrollY));
                        if (layout == PageLayoutMode.Single)
                            Assert.Equal(viewer.ZoomFactor, viewer.GetVisualTreeDescendants().OfType<SinglePageScrollView>().First(v => v.Content is PdfPageView { PageNumber: 1 }).ZoomFactor);
                    }
        }, strict: true);
    }

    [Fact]
    public void ReplacingOrUnloadingTheDocumentWhileASearchRunsKeepsTheAppRunning()
    {
        byte[] pdf = PagesPdf(600, string.Concat(Enumerable.Repeat(" a story", 5)));
        OnUiThread(async () =>
        {
            // Several runs, as it is a race: the search box's command searches a word found five times on every page, and
            // while it searches (part of the pages done, the tall viewer zoomed in and out, so its pages draw and highlight
            // the matches again) the bound source is replaced by another document (and zoomed in and out while the old one
            // unloads), or (every other run) the document is unloaded. Each time the document is unloaded, and says so, and
            // the next one loads.
            var viewer = await Show(pdf, 1400);
            int unloads = 0, searched = 0;
            viewer.DocumentUnloaded += (s, e) => unloads++;
            viewer.TextSearchProgress += (s, e) => searched = e.TotalPagesSearched;
            for (int run = 0; run < 8; run++)
            {
                searched = 0;
                viewer.SearchTextCommand!.Execute("story");
                for (int wait = 0; wait < 500 && searched < 100 + run * 40; wait++)
                {
                    viewer.ZoomFactor = 1 + wait % 2;
                    await Task.Delay(1);
                }
                if (run % 2 == 0)
                {
                    var loaded = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                    viewer.DocumentLoaded += (s, e) => loaded.TrySetResult();
                    viewer.DocumentSource = new MemoryStream(pdf);
                    for (int zoom = 0; zoom < 5000 && !loaded.Task.IsCompleted; zoom++)
                    {
                        viewer.ZoomFactor = 1.5 + zoom % 2 / 4.0;
                        await Task.Yield();
                    }
                    await loaded.Task.WaitAsync(TimeSpan.FromSeconds(15));
                }
                else
                {
                    // Searched again (from the fourth run in the single-page layout), the UI thread busy a moment (as drawing)
                    // while the search reports the pages in view, so the reports wait on it until the next document shows.
                    if (run == 3)
                        viewer.PageLayoutMode = PageLayoutMode.Single;
                    viewer.SearchTextCommand!.Execute("story");
                    Thread.Sleep(20);
                    viewer.UnloadDocument();
                    await Show(pdf, 0, viewer);
                }
            }
            await Task.Delay(100);
            Assert.Equal(8, unloads);
            // Page by page and continuous, "story" typed in the search dialog (opened by the toolbar's item) and entered; while
            // it searches, the source is replaced by 30 pages without it. The dialog shows no count of the old document; the new
            // one's "page" is found 30 times by the caller (kept once the dialog is closed by its button) and by the dialog.
            LayOut(viewer, new Rect(0, 0, 900, 1400));
            TapItem(viewer.TopToolbarDesktop!.ScrollableToolbar, "Search");
            var (entry, count) = (viewer.SearchDialog!.TextEntry!, viewer.SearchDialog.SearchCount!);
            foreach (var layout in new[] { PageLayoutMode.Single, PageLayoutMode.Continuous })
            {
                viewer.PageLayoutMode = layout;
                await Show(pdf, 0, viewer);
                searched = 0;
                entry.Text = "story";
                entry.SendCompleted();
                for (int wait = 0; wait < 500 && searched < 100; wait++)
                    await Task.Delay(1);
                var loaded = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                viewer.DocumentLoaded += (s, e) => loaded.TrySetResult();
                viewer.DocumentSource = new MemoryStream(PagesPdf(30));
                await loaded.Task.WaitAsync(TimeSpan.FromSeconds(15));
                await Task.Delay(300);
                Assert.DoesNotMatch("[1-9]", count.Text);
                var found = await viewer.SearchTextAsync("page");
                viewer.SearchDialog.GetVisualTreeDescendants().OfType<Button>().Single(b => b.AutomationId == "SearchDialogCloseButtonIcon").SendClicked();
                Assert.Equal(30, found?.TotalMatchesCount);
                TapItem(viewer.TopToolbarDesktop.ScrollableToolbar, "Search");
                entry.Text = "page";
                entry.SendCompleted();
                for (int wait = 0; wait < 100 && count.Text != "1 / 30"; wait++)
                    await Task.Delay(20);
                Assert.Equal("1 / 30", count.Text);
            }
        }, strict: true);
    }

    /// <summary>One page with a form: a text field "name" (Ann) and an unchecked check box "agree".</summary>
    private static byte[] FormPdf() => Pdf(
        "<< /Type /Catalog /Pages 2 0 R /AcroForm << /Fields [4 0 R 5 0 R] >> >>",
        "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
        "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Annots [4 0 R 5 0 R] >>",
        "<< /Type /Annot /Subtype /Widget /FT /Tx /T (name) /V (Ann) /Rect [72 700 272 720] /P 3 0 R >>",
        "<< /Type /Annot /Subtype /Widget /FT /Btn /T (agree) /V /Off /AS /Off /Rect [72 650 92 670] /P 3 0 R /AP << /N << /Yes 6 0 R /Off 6 0 R >> >> >>",
        "<< /Length 0 >>\nstream\n\nendstream");

    /// <summary>The pages of <see cref="TwoPagePdf"/>, their text shown from literal strings by Tj.</summary>
    private static byte[] TjPdf() => Pdf(
        "<< /Type /Catalog /Pages 2 0 R >>",
        "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
        "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 7 0 R >> >> /Contents 5 0 R >>",
        "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 400] /Resources << /Font << /F1 7 0 R >> >> /Contents 6 0 R >>",
        "<< /Length 55 >>\nstream\nBT /F1 12 Tf 72 700 Td (Find the word story here) Tj ET\nendstream",
        "<< /Length 44 >>\nstream\nBT /F1 12 Tf 20 300 Td (Another story) Tj ET\nendstream",
        "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>");

    /// <summary>A file of the objects (numbered from 1), its cross-reference table and trailer.</summary>
    private static byte[] Pdf(params string[] objects)
    {
        var pdf = new System.Text.StringBuilder("%PDF-1.7\n");
        var offsets = new List<int>();
        for (int i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }

        int xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        offsets.ForEach(offset => pdf.Append($"{offset:D10} 00000 n \n"));
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return System.Text.Encoding.ASCII.GetBytes(pdf.ToString());
    }

    [Theory]
    [InlineData(DataFormat.Fdf)]
    [InlineData(DataFormat.XFdf)]
    [InlineData(DataFormat.Json)]
    [InlineData(DataFormat.Xml)]
    public void AFormsFieldsLoadOnEveryLoadAndTheirValuesRoundTrip(DataFormat format)
    {
        OnUiThread(async () =>
        {
            for (int i = 0; i < 5; i++)
            {
                Assert.Equal(2, (await Show(FormPdf())).FormFields.Count);
            }

            var viewer = await Show(FormPdf());
            viewer.FormFields.OfType<TextFormField>().Single().Text = "Bo (the second)";
            viewer.FormFields.OfType<CheckboxFormField>().Single().IsChecked = true;
            var data = new MemoryStream();
            viewer.ExportFormData(data, format);

            var other = await Show(FormPdf());
            data.Position = 0;
            other.ImportFormData(data, format);
            Assert.Equal("Bo (the second)", other.FormFields.OfType<TextFormField>().Single().Text);
            Assert.True(other.FormFields.OfType<CheckboxFormField>().Single().IsChecked);
        });
    }

    /// <summary>The pages of <see cref="TwoPagePdf"/>, the first with a red open-ended line 4 wide.</summary>
    private static byte[] LinePdf() => Pdf(
        "<< /Type /Catalog /Pages 2 0 R >>",
        "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
        "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Annots [5 0 R] >>",
        "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 400] >>",
        "<< /Type /Annot /Subtype /Line /Rect [60 282 200 342] /P 3 0 R /C [1 0 0] /BS << /W 4 >> /L [60 342 200 282] /LE [/None /OpenArrow] >>");

    /// <summary>
    /// A sticky note, a stamp, a red free text of size 14 with a green border 3 wide and a square
    /// 3 wide, added to a document with an open-ended line 4 wide, saved, and an ink and a typed free text added after, come back after a second
    /// save and reload, or an export and import, each once (their texts with letters beyond ASCII) on its page and with those values; an edit of one read back is
    /// raised and can be undone.
    /// </summary>
    [Theory]
    [InlineData(null)]
    [InlineData(AnnotationDataFormat.XFdf)]
    [InlineData(AnnotationDataFormat.Json)]
    [InlineData(AnnotationDataFormat.Fdf)]
    public void AnnotationsSurviveSaveAndReloadAndExportAndImport(AnnotationDataFormat? format)
    {
        OnUiThread(async () =>
        {
            var viewer = await Show(LinePdf(), 800);
            const string more = " 안녕 Café";
            viewer.AddAnnotation(new StickyNoteAnnotation(StickyNoteIcon.Help, "A note" + more, 1, new Point(100, 100)));
            viewer.AddAnnotation(new StampAnnotation(StampType.Approved, 2, new PointF(20, 50)));
            viewer.AddAnnotation(new FreeTextAnnotation("Free" + more, 1, new RectF(300, 400, 120, 30)) { Color = Colors.Red, FontSize = 14, BorderWidth = 3, BorderColor = Colors.Green });
            viewer.AddAnnotation(new SquareAnnotation(new RectF(60, 80, 120, 60), 1) { BorderWidth = 3 });
            // One more after a save.
            viewer.SaveDocument(new MemoryStream());
            viewer.AddAnnotation(new InkAnnotation(new List<List<float>> { new() { 30, 30, 80, 60, 120, 40 } }, 2));
            // A free text typed as a user does: tapped in free-text mode, typed into its editor, closed by a tap beside it.
            LayOut(viewer, new Rect(0, 0, 360, 800));
            var scroll = viewer.GetVisualTreeDescendants().OfType<SfInteractiveScrollViewExt>().First();
            void Tap(double x, double y) => scroll.PresentedContent.RaiseTapped(scroll, new Syncfusion.Maui.Core.Internals.TapEventArgs(new Point(x, y), 1));
            viewer.AnnotationMode = AnnotationMode.FreeText;
            Tap(150, 300);
            for (int wait = 0; wait < 100 && !viewer.GetVisualTreeDescendants().OfType<Editor>().Any(); wait++)
                await Task.Delay(50);
            viewer.GetVisualTreeDescendants().OfType<Editor>().Single().Text = "Typed" + more;
            Tap(300, 600);
            var data = new MemoryStream();
            CalvaRo other;
            if (format is AnnotationDataFormat dataFormat)
            {
                viewer.ExportAnnotations(data, dataFormat);
                other = await Show(TwoPagePdf());
                data.Position = 0;
                other.ImportAnnotations(data, dataFormat);
            }
            else
            {
                viewer.SaveDocument(data);
                other = await Show(data.ToArray());
            }

            var note = Assert.Single(other.Annotations.OfType<StickyNoteAnnotation>());
            Assert.Equal(("A note" + more, StickyNoteIcon.Help, 1), (note.Text, note.Icon, note.PageNumber));
            var stamp = Assert.Single(other.Annotations.OfType<StampAnnotation>());
            Assert.Equal((StampType.Approved, 2), (stamp.StampType, stamp.PageNumber));
            Assert.Equal(new[] { "Free" + more, "Typed" + more }, other.Annotations.OfType<FreeTextAnnotation>().Select(f => f.Text).Order());
            var freeText = other.Annotations.OfType<FreeTextAnnotation>().Single(f => f.Text == "Free" + more);
            Assert.Equal((Colors.Red.ToArgbHex(), 14d, 3f), (freeText.Color.ToArgbHex(), freeText.FontSize, freeText.BorderWidth));
            Assert.Equal(Colors.Green.ToArgbHex(true), freeText.BorderColor.ToArgbHex(true));

            Assert.Equal(3f, Assert.Single(other.Annotations.OfType<SquareAnnotation>()).BorderWidth);
            var line = Assert.Single(other.Annotations.OfType<LineAnnotation>());
            Assert.Equal((4f, LineEndingStyle.Open), (line.BorderWidth, line.LineEndingStyle));
            Assert.Equal(2, Assert.Single(other.Annotations.OfType<InkAnnotation>()).PageNumber);

            // An edit of an annotation read back is raised and undone, as for one the caller adds.
            Annotation? edited = null;
            other.AnnotationEdited += (s, e) => edited = e.Annotation;
            note.Icon = StickyNoteIcon.Key;
            Assert.Same(note, edited);
            other.UndoCommand!.Execute(null);
            Assert.Equal(StickyNoteIcon.Help, note.Icon);
        });
    }

    [Fact]
    public void AHiddenAnnotationIsStillHiddenAfterSaveAndReload()
    {
        OnUiThread(async () =>
        {
            var viewer = await Show(TwoPagePdf());
            viewer.AddAnnotation(new SquareAnnotation(new RectF(60, 80, 120, 60), 1) { Hidden = true });
            viewer.AddAnnotation(new CircleAnnotation(new RectF(60, 80, 120, 60), 2));
            var data = new MemoryStream();
            viewer.SaveDocument(data);
            var other = await Show(data.ToArray());
            Assert.True(Assert.Single(other.Annotations.OfType<SquareAnnotation>()).Hidden);
            Assert.False(Assert.Single(other.Annotations.OfType<CircleAnnotation>()).Hidden);
        });
    }

    [Fact]
    public void ARedactedWordIsFoundNeitherByTheSearchNorInTheSavedFile()
    {
        OnUiThread(async () =>
        {
            // Several runs (every other one in the page-by-page layout): the save right after the redaction each time writes the redacted document.
            for (int run = 0; run < 5; run++)
            {
                // "word" stands on the first page's line at y = 700 (842 - 700 = 142 from the top), after "Find the ".
                // Loaded into a viewer that showed a shorter document (one page), whose page table must not stay.
                var viewer = await Show(TjPdf(), 800, await Show(FormPdf(), 800));
                if (run % 2 == 1)
                    viewer.PageLayoutMode = PageLayoutMode.Single;
                var square = new SquareAnnotation(new RectF(60, 300, 120, 60), 1);
                viewer.AddAnnotation(square);
                // Redacted once the page draws the square, as a user sees it (the last run at once, before the page is drawn, as an app adding it on load).
                async Task Drawn(Annotation shown)
                {
                    for (int wait = 0; wait < 100 && !viewer.GetVisualTreeDescendants().OfType<IAnnotationView>().Any(v => v.Annotation == shown); wait++)
                        await Task.Delay(50);
                }
                if (run < 4)
                    await Drawn(square);
                viewer.AddRedactionMark(new RedactionMark(new RectF(116, 128, 30, 18), 1));
                await viewer.RedactAsync();
                var saved = new MemoryStream();
                viewer.SaveDocument(saved);

                // The redaction had ended: the viewer shows the redacted document reopened, its square read from it.
                var listed = Assert.Single(viewer.Annotations.OfType<SquareAnnotation>());
                Assert.NotSame(square, listed);

                Assert.Equal(0, (await viewer.SearchTextAsync("word"))?.TotalMatchesCount);
                Assert.Equal(2, (await viewer.SearchTextAsync("story"))?.TotalMatchesCount);
                using var file = UglyToad.PdfPig.PdfDocument.Open(saved.ToArray());
                Assert.Equal("Find the story here", string.Join(" ", file.GetPage(1).GetWords().Select(w => w.Text)));

                // Nor anywhere in the file's bytes: no stream of it (inflated where compressed) holds the word.
                var latin = System.Text.Encoding.Latin1;
                foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(latin.GetString(saved.ToArray()), @"(?<!end)stream\r?\n(.*?)endstream", System.Text.RegularExpressions.RegexOptions.Singleline))
                {
                    string data = m.Groups[1].Value;
                    try { data += new StreamReader(new System.IO.Compression.ZLibStream(new MemoryStream(latin.GetBytes(data)), System.IO.Compression.CompressionMode.Decompress), latin).ReadToEnd(); }
                    catch (InvalidDataException) { }
                    Assert.DoesNotContain("word", data);
                }

                // The page draws the reopened square once; a tap selects it, and removed it is gone from the page and the file.
                await Drawn(listed);
                Assert.Same(listed, Assert.Single(viewer.GetVisualTreeDescendants().OfType<SquareAnnotationView>()).Annotation);
                LayOut(viewer, new Rect(0, 0, 360, 800));
                var scroll = viewer.GetVisualTreeDescendants().OfType<SfInteractiveScrollViewExt>().First();
                scroll.PresentedContent.RaiseTapped(scroll, new Syncfusion.Maui.Core.Internals.TapEventArgs(new Point(120, 330), 1));
                Assert.Same(listed, viewer.SelectedAnnotation);
                viewer.RemoveAnnotation(listed);
                Assert.Empty(viewer.GetVisualTreeDescendants().OfType<SquareAnnotationView>());
                viewer.SaveDocument(saved = new MemoryStream());
                Assert.Empty((await Show(saved.ToArray())).Annotations);
                if (run % 2 == 1)
                {
                    // Page by page, paged on by the go-to-page command, then by the next-page one (its zoom kept, so the page turns
                    // at once, as this host has no animations), a tap on a square of the page shown selects it too.
                    var next = new SquareAnnotation(new RectF(60, 80, 180, 200), 2);
                    var first = new SquareAnnotation(new RectF(60, 300, 120, 60), 1);
                    // A circle below the square, under it in the page's order.
                    var below = new CircleAnnotation(new RectF(60, 300, 80, 60), 2);
                    viewer.AddAnnotation(below);
                    viewer.AddAnnotation(next);
                    viewer.AddAnnotation(first);
                    viewer.PersistZoomOnPageChange = run == 3;
                    (run == 3 ? viewer.GoToNextPageCommand : viewer.GoToPageCommand)!.Execute(2);
                    Assert.Equal(2, viewer.PageNumber);
                    await Drawn(next);
                    LayOut(viewer, new Rect(0, 0, 360, 800));
                    // The 300 by 400 page shows centred in its 360 by 744 view: the square spans 90-270 across, 252-452 down.
                    scroll.PresentedContent.RaiseTapped(scroll, new Syncfusion.Maui.Core.Internals.TapEventArgs(new Point(180, 350), 1));
                    Assert.Same(next, viewer.SelectedAnnotation);
                    // A square of page 1 removed while page 2 shows is gone when paged back to: not drawn, and a tap on its place selects nothing.
                    // Where paged back by the go-to-page command, which lays page 1 out anew, the tap comes at once, before page 1's drawing
                    // has run, and clears the selection as a tap on an empty spot of a drawn page does; then, the page drawn, a tap there too.
                    // A signature selected on page 2 (the annotation toolbar shows its delete button), whose page is left undrawn by the paging,
                    // is deselected by that tap as on a drawn page: the event raised once, and the viewer's own handling hides the button.
                    viewer.RemoveAnnotation(first);
                    var signature = new InkAnnotation([[250, 360, 280, 390]], 2) { IsSignature = true };
                    viewer.AddAnnotation(signature);
                    await Drawn(signature);
                    viewer.SelectAnnotation(signature);
                    int deselected = 0;
                    viewer.AnnotationDeselected += (s, e) => deselected++;
                    viewer.PersistZoomOnPageChange = true;
                    (run == 3 ? viewer.GoToPreviousPageCommand : viewer.GoToPageCommand)!.Execute(1);
                    Assert.Equal(1, viewer.PageNumber);
                    LayOut(viewer, new Rect(0, 0, 360, 800));
                    var pageOne = viewer.GetVisualTreeDescendants().OfType<PdfPageView>().Single(p => p.PageNumber == 1);
                    if (run == 1)
                        Assert.False(pageOne.IsContentRendered);
                    scroll.PresentedContent.RaiseTapped(scroll, new Syncfusion.Maui.Core.Internals.TapEventArgs(new Point(120, 330), 1));
                    Assert.Null(viewer.SelectedAnnotation);
                    Assert.Equal((1, false), (deselected, viewer.AnnotationsToolbarViewDesktop!.DeleteButton!.IsVisible));
                    viewer.RemoveAnnotation(signature);
                    for (int wait = 0; wait < 100 && !pageOne.IsContentRendered; wait++)
                        await Task.Delay(50);
                    Assert.DoesNotContain(viewer.GetVisualTreeDescendants().OfType<SquareAnnotationView>(), v => v.Annotation == first);
                    scroll.PresentedContent.RaiseTapped(scroll, new Syncfusion.Maui.Core.Internals.TapEventArgs(new Point(120, 330), 1));
                    Assert.Null(viewer.SelectedAnnotation);
                    // Zoomed to 1.8, the last-page command shows page 2 at 1.8 too (540 by 720, centred), and a tap by the square's
                    // top left corner there (page point 83, 104; off the square at zoom 1) selects it.
                    viewer.PersistZoomOnPageChange = false;
                    viewer.ZoomFactor = 1.8;
                    viewer.GoToLastPageCommand!.Execute(null);
                    await Drawn(next);
                    Assert.Equal(1.8, viewer.GetVisualTreeDescendants().OfType<SinglePageScrollView>().First(v => v.Content is PdfPageView { PageNumber: 2 }).ZoomFactor);
                    LayOut(viewer, new Rect(0, 0, 360, 800));
                    scroll.PresentedContent.RaiseTapped(scroll, new Syncfusion.Maui.Core.Internals.TapEventArgs(new Point(60, 200), 1));
                    Assert.Same(next, viewer.SelectedAnnotation);
                    // A tap on the circle's middle (page point 100, 330), off the square, selects the circle.
                    scroll.PresentedContent.RaiseTapped(scroll, new Syncfusion.Maui.Core.Internals.TapEventArgs(new Point(90, 606), 1));
                    Assert.Same(below, viewer.SelectedAnnotation);
                    // On a platform where no animation runs (as a device with animations off: the strip moves at once), the previous-page
                    // command, then the toolbar's next-page item, show the page arrived at at 1.8 as well, and taps there select what is under them.
                    var platform = new HostPageHandler();
                    platform.SetMauiContext(new MauiContext(new ServiceCollection().AddSingleton<IAnimationManager>(new AnimationManager(new AnimationsOff())).BuildServiceProvider()));
                    ((Page)viewer.Parent).Handler = platform;
                    double ShownZoom(int page) => viewer.GetVisualTreeDescendants().OfType<SinglePageScrollView>().First(v => v.Content is PdfPageView p && p.PageNumber == page).ZoomFactor;
                    viewer.GoToPreviousPageCommand!.Execute(null);
                    await Task.Delay(100);
                    Assert.Equal((1, 1.8, 1.8), (viewer.PageNumber, viewer.ZoomFactor, ShownZoom(1)));
                    LayOut(viewer.TopToolbarDesktop!.ScrollableToolbar, new Rect(0, 0, 900, 56));
                    TapItem(viewer.TopToolbarDesktop.ScrollableToolbar, "NextPage");
                    await Task.Delay(100);
                    Assert.Equal((2, 1.8, 1.8), (viewer.PageNumber, viewer.ZoomFactor, ShownZoom(2)));
                    scroll.PresentedContent.RaiseTapped(scroll, new Syncfusion.Maui.Core.Internals.TapEventArgs(new Point(60, 200), 1));
                    Assert.Same(next, viewer.SelectedAnnotation);
                    scroll.PresentedContent.RaiseTapped(scroll, new Syncfusion.Maui.Core.Internals.TapEventArgs(new Point(90, 606), 1));
                    Assert.Same(below, viewer.SelectedAnnotation);
                    // Zoomed to 2.2 there (the page 660 by 880, its left 150 off the view's), then on to 2.6 (780 by 1040, its left 210 off),
                    // a sticky note added on it keeps its icon at screen size, shrunk about the note's middle: a tap on the icon's middle (page
                    // point 185, 315) selects the note, and one by the square's top left corner (page point 85, 100) still selects the square.
                    viewer.ZoomFactor = 2.2;
                    var note = new StickyNoteAnnotation(StickyNoteIcon.Help, "A note", 2, new Point(170, 300));
                    viewer.AddAnnotation(note);
                    await Drawn(note);
                    // Later than the 600 ms in which a tap is taken as the one that placed the note.
                    await Task.Delay(700);
                    foreach (double zoom in new[] { 2.2, 2.6 })
                    {
                        viewer.ZoomFactor = zoom;
                        LayOut(viewer, new Rect(0, 0, 360, 800));
                        scroll.PresentedContent.RaiseTapped(scroll, new Syncfusion.Maui.Core.Internals.TapEventArgs(new Point(35 * zoom + 180, 315 * zoom), 1));
                        Assert.Same(note, viewer.SelectedAnnotation);
                        scroll.PresentedContent.RaiseTapped(scroll, new Syncfusion.Maui.Core.Internals.TapEventArgs(new Point(180 - 65 * zoom, 100 * zoom), 1));
                        Assert.Same(next, viewer.SelectedAnnotation);
                    }
                    // Zoomed to 3, the page's slot scrolled as a user pans it (right and down; before the next-page command only right,
                    // as a slot scrolled down is put back anyway), the go-to-page call, its command, the next- and previous-page commands
                    // and the last- and first-page commands (which zoom the page left back to 1) show the page arrived at from its top left
                    // (its slot not scrolled, on a platform that scrolls as asked), drawn sharper there (page region 0, 0, 120, 248), the
                    // viewport manager at its zoom; a tap on the note at its top left (page point 35, 35) selects it, and one by the icon's
                    // corner (page point 22, 22: on the icon at zoom 1, off it as it shows at 3) selects nothing.
                    var notes = new[] { new StickyNoteAnnotation(StickyNoteIcon.Help, "Top", 1, new Point(20, 20)), new StickyNoteAnnotation(StickyNoteIcon.Help, "Top", 2, new Point(20, 20)) };
                    viewer.AddAnnotation(notes[0]);
                    viewer.AddAnnotation(notes[1]);
                    viewer.ZoomFactor = 3;
                    var slots = viewer.GetVisualTreeDescendants().OfType<SinglePageScrollView>().ToList();
                    // Later also on a platform that makes each scroll asked a moment later.
                    bool later = false;
                    int pending = 0;
                    slots.ForEach(v => v.ScrollToRequested += (s, e) =>
                    {
                        pending++;
                        Action scrolled = () => { pending--; v.SetScrolledPosition(e.ScrollX, e.ScrollY); ((IScrollView)v).ScrollFinished(); };
                        _ = later ? v.Dispatcher.DispatchDelayed(TimeSpan.FromMilliseconds(30), scrolled) : v.Dispatcher.Dispatch(scrolled);
                    });
                    SinglePageScrollView Slot() => slots.First(v => v.Content is PdfPageView p && p.PageNumber == viewer.PageNumber);
                    Rect[] Images() => Slot().Content is PdfPageView shown ? shown.Children.OfType<PdfPageContentView>().Select(AbsoluteLayout.GetLayoutBounds).ToArray() : [];
                    // Waits (at most 10 s) until the state is met, the slots' pages drawn and each scroll asked of the platform made.
                    async Task Settled(Func<bool> met)
                    {
                        int wait = 0;
                        do await Task.Delay(50);
                        while (++wait < 200 && !(pending == 0 && slots.All(v => v.Content is not PdfPageView p || p.IsContentRendered) && met()));
                    }
                    foreach (var (go, page, down) in new (Action, int, double)[] { (() => viewer.GoToPage(1), 1, 400), (() => viewer.GoToPageCommand!.Execute(2), 2, 400), (() => viewer.GoToPage(1), 1, 400), (() => viewer.GoToNextPageCommand!.Execute(null), 2, 0), (() => viewer.GoToPreviousPageCommand!.Execute(null), 1, 400), (() => viewer.GoToLastPageCommand!.Execute(null), 2, 400), (() => viewer.GoToFirstPageCommand!.Execute(null), 1, 400) })
                    {
                        Slot().SetScrolledPosition(400, down);
                        await Task.Delay(100);
                        go();
                        for (int wait = 0; wait < 100 && !Images().Contains(new Rect(0, 0, 120, 248)); wait++)
                            await Task.Delay(50);
                        Assert.Equal((page, 3d, 3d, 0d, 0d), (viewer.PageNumber, Slot().ZoomFactor, Slot().ViewportManager.ZoomFactor, Slot().ScrollX, Slot().ScrollY));
                        Assert.Contains(new Rect(0, 0, 120, 248), Images());
                        // The note drawn anew, later than the 600 ms in which a tap is taken as the one that placed it.
                        await Drawn(notes[page - 1]);
                        await Task.Delay(700);
                        LayOut(viewer, new Rect(0, 0, 360, 800));
                        scroll.PresentedContent.RaiseTapped(scroll, new Syncfusion.Maui.Core.Internals.TapEventArgs(new Point(180 + (35 - (page == 1 ? 595 : 300) / 2.0) * 3, 105), 1));
                        Assert.Same(notes[page - 1], viewer.SelectedAnnotation);
                        scroll.PresentedContent.RaiseTapped(scroll, new Syncfusion.Maui.Core.Internals.TapEventArgs(new Point(180 + (22 - (page == 1 ? 595 : 300) / 2.0) * 3, 66), 1));
                        Assert.Null(viewer.SelectedAnnotation);
                    }
                    // Four pages, kept zoomed (2.6, then 3.7), on a platform that makes each scroll asked a moment later (those asked together
                    // then in either order), twice: the go-to-page call to page 3 from page 1 scrolled, and the page entry to 2 from page 4
                    // scrolled, leave no slot scrolled to where the scroll point of the page it held before took it, the page shown at 0, 0
                    // with the viewport manager's offsets 0, 0.
                    string Sized(int height) => $"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 {height}] >>";
                    await Show(Pdf("<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R 4 0 R 5 0 R 6 0 R] /Count 4 >>", Sized(400), Sized(980), Sized(400), Sized(980)), 800, viewer);
                    (viewer.PersistZoomOnPageChange, later) = (true, true);
                    for (int twice = 0; twice < 2; twice++)
                        foreach (var (from, zoom, go, page) in new (int, double, Action, int)[] { (1, 2.6, () => viewer.GoToPage(3), 3), (4, 3.7, () => { viewer.TopToolbarDesktop!.PageEntry!.Text = "2"; viewer.TopToolbarDesktop.PageEntry.SendCompleted(); }, 2) })
                        {
                            viewer.GoToPage(from);
                            await Settled(() => viewer.PageNumber == from);
                            viewer.ZoomFactor = zoom;
                            await Settled(() => (Slot().ZoomFactor, Slot().ViewportManager.ZoomFactor) == (zoom, zoom));
                            Slot().SetScrolledPosition(400, 300);
                            await Task.Delay(100);
                            go();
                            await Settled(() => (viewer.PageNumber, Slot().ScrollX, Slot().ScrollY) == (page, 0, 0));
                            Assert.Equal((page, zoom, 0d, 0d, 0d, 0d), (viewer.PageNumber, Slot().ZoomFactor, Slot().ScrollX, Slot().ScrollY, Slot().ViewportManager.HorizontalOffset, Slot().ViewportManager.VerticalOffset));
                            Assert.DoesNotContain(slots, v => (v.ScrollX, v.ScrollY) != (0, 0));
                        }
                    later = false;
                    // Six pages of mixed sizes, fitted to the width or the page: each move (the go-to-page call and command, the next- and
                    // previous-page commands, toolbar items and calls, the first- and last-page commands) shows the page arrived at at its
                    // own fit (its slot 360 by 744), the zoom mode kept; the caller's zoom then sets Default.
                    int[][] sizes = [[300, 400], [520, 400], [240, 900], [360, 400], [210, 500], [410, 300]];
                    await Show(Pdf(["<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R 4 0 R 5 0 R 6 0 R 7 0 R 8 0 R] /Count 6 >>", .. sizes.Select(z => $"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {z[0]} {z[1]}] >>")]), 800, viewer);
                    foreach (var mode in new[] { ZoomMode.FitToWidth, ZoomMode.FitToPage })
                    {
                        viewer.ZoomMode = mode;
                        foreach (var (go, page) in new (Action, int)[] { (() => viewer.GoToPage(5), 5), (() => viewer.GoToPreviousPageCommand!.Execute(null), 4), (() => viewer.GoToNextPageCommand!.Execute(null), 5), (() => viewer.GoToNextPageCommand!.Execute(null), 6), (() => TapItem(viewer.TopToolbarDesktop!.ScrollableToolbar, "PreviousPage"), 5), (() => viewer.GoToFirstPageCommand!.Execute(null), 1), (() => viewer.GoToNextPage(), 2), (() => viewer.GoToPreviousPage(), 1), (() => viewer.GoToLastPageCommand!.Execute(null), 6), (() => viewer.GoToPageCommand!.Execute(3), 3), (() => TapItem(viewer.TopToolbarDesktop!.ScrollableToolbar, "NextPage"), 4) })
                        {
                            go();
                            double fit = Math.Round(Math.Min(360.0 / sizes[page - 1][0], mode == ZoomMode.FitToPage ? 744.0 / sizes[page - 1][1] : 9), 3);
                            await Settled(() => (viewer.PageNumber, viewer.ZoomMode, Math.Round(viewer.ZoomFactor, 3), Math.Round(ShownZoom(page), 3)) == (page, mode, fit, fit));
                            Assert.Equal((page, mode, fit, fit), (viewer.PageNumber, viewer.ZoomMode, Math.Round(viewer.ZoomFactor, 3), Math.Round(ShownZoom(page), 3)));
                        }
                    }
                    viewer.ZoomFactor = 2;
                    Assert.Equal(ZoomMode.Default, viewer.ZoomMode);
                    // Two pages, 300 by 400 and 300 by 980 (the second stacked at y 400 and the gap, not below its own height), zoomed to 3
                    // or 4, the slot scrolled right and down: the go-to-page call, its command and the first- and last-page commands, with
                    // PersistZoomOnPageChange false and true, and the next- and previous-page commands into a slot that held the other page
                    // (at another zoom) before a go-to-page call re-laid the slots, show the page from its top left, the viewport manager's
                    // offsets the slot's.
                    await Show(Pdf("<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>", Sized(400), Sized(980)), 800, viewer);
                    viewer.ZoomFactor = 3;
                    foreach (var (go, page, persist, zoom) in new (Action, int, bool, double)[] { (() => viewer.GoToPage(2), 2, false, 3), (() => viewer.GoToPreviousPageCommand!.Execute(null), 1, false, 3), (() => viewer.GoToPage(1), 1, false, 3), (() => viewer.GoToNextPageCommand!.Execute(null), 2, false, 4), (() => viewer.GoToPageCommand!.Execute(2), 2, false, 4), (() => viewer.GoToPreviousPageCommand!.Execute(null), 1, false, 3), (() => viewer.GoToFirstPageCommand!.Execute(null), 1, true, 3), (() => viewer.GoToLastPageCommand!.Execute(null), 2, true, 4), (() => viewer.GoToPage(1), 1, true, 3), (() => viewer.GoToPageCommand!.Execute(2), 2, true, 3) })
                    {
                        viewer.PersistZoomOnPageChange = persist;
                        viewer.ZoomFactor = zoom;
                        Slot().SetScrolledPosition(400, 400);
                        await Task.Delay(100);
                        go();
                        await Settled(() => Images().Contains(new Rect(0, 0, 360 / zoom, 744 / zoom)) && (Slot().ScrollX, Slot().ScrollY, Slot().ViewportManager.HorizontalOffset, Slot().ViewportManager.VerticalOffset) == (0, 0, 0, 0));
                        Assert.Equal((page, zoom, 0d, 0d, 0d, 0d), (viewer.PageNumber, Slot().ZoomFactor, Slot().ScrollX, Slot().ScrollY, Slot().ViewportManager.HorizontalOffset, Slot().ViewportManager.VerticalOffset));
                        // Kept zoomed on the page change, no slot is left scrolled to where an old page's zoom took it, whose offsets it would report.
                        Assert.DoesNotContain(slots, v => persist && (v.ScrollX, v.ScrollY) != (0, 0));
                    }
                }
                // In either layout the last-page command pages on to page 2, beyond the shorter document's count.
                viewer.GoToLastPageCommand!.Execute(null);
                Assert.Equal(2, viewer.PageNumber);
            }
        }, strict: true);
    }

    [Fact]
    public void SelectingAnAnnotationRaisesAnnotationSelected()
    {
        OnUiThread(async () =>
        {
            var viewer = await Show(TwoPagePdf());
            var square = new SquareAnnotation(new RectF(60, 80, 120, 60), 1);
            viewer.AddAnnotation(square);
            Annotation? selected = null;
            viewer.AnnotationSelected += (s, e) => selected = e.Annotation;
            viewer.SelectAnnotation(square);
            Assert.Same(square, selected);
        });
    }

    [Fact]
    public void UndoingAnEditOfANotesOrAShapesText_RestoresTheText()
    {
        OnUiThread(async () =>
        {
            var viewer = await Show(TwoPagePdf());
            var note = new StickyNoteAnnotation(StickyNoteIcon.Help, "A note", 1, new Point(100, 100));
            var square = new SquareAnnotation(new RectF(60, 80, 120, 60), 1) { Text = "A comment" };
            viewer.AddAnnotation(note);
            viewer.AddAnnotation(square);
            note.Text = "Changed";
            square.Text = "Changed too";
            viewer.UndoCommand!.Execute(null);
            viewer.UndoCommand.Execute(null);
            Assert.Equal(("A note", "A comment"), (note.Text, square.Text));
            viewer.RedoCommand!.Execute(null);
            Assert.Equal("Changed", note.Text);
        });
    }

    [Fact]
    public void TappingInNoteOrFreeTextModeRaisesTheModalViewEvents_AndAMaxZoomFactorBoundToNullIsRefused()
    {
        OnUiThread(async () =>
        {
            var viewer = await Show(TwoPagePdf());
            var events = new List<string>();
            viewer.StickyNoteModalViewAppearing += (s, e) => events.Add("note+");
            viewer.StickyNoteModalViewDisappearing += (s, e) => events.Add("note-");
            viewer.FreeTextModalViewAppearing += (s, e) => events.Add("text+");
            var scroll = viewer.GetVisualTreeDescendants().OfType<Syncfusion.Maui.Core.Internals.SfInteractiveScrollView>().First();
            void Tap(double x, double y) => scroll.PresentedContent.RaiseTapped(scroll, new Syncfusion.Maui.Core.Internals.TapEventArgs(new Point(x, y), 1));

            // The new note's text dialog opens, and closes with the mode.
            viewer.AnnotationMode = AnnotationMode.StickyNote;
            Tap(120, 150);
            Assert.Contains(viewer.GetVisualTreeDescendants(), v => v is StickyNoteDialog);
            viewer.AnnotationMode = AnnotationMode.None;
            await Task.Delay(100);
            viewer.AnnotationMode = AnnotationMode.FreeText;
            Tap(150, 300);
            Assert.Equal(new[] { "note+", "note-", "text+" }, events);

            viewer.BindingContext = new { Max = (double?)null };
            viewer.SetBinding(CalvaRo.MaxZoomFactorProperty, "Max");
            viewer.MaxZoomFactor = 6;
            Assert.Equal(6, viewer.MaxZoomFactor);
        });
    }

    [Fact]
    public void TappingThePagesOutsideAnOpenNoteDialogClosesIt()
    {
        OnUiThread(async () =>
        {
            var viewer = await Show(TwoPagePdf());
            var scroll = viewer.GetVisualTreeDescendants().OfType<Syncfusion.Maui.Core.Internals.SfInteractiveScrollView>().First();
            void Tap(double x, double y) => scroll.PresentedContent.RaiseTapped(scroll, new Syncfusion.Maui.Core.Internals.TapEventArgs(new Point(x, y), 1));

            viewer.AnnotationMode = AnnotationMode.StickyNote;
            Tap(120, 150);
            Assert.Contains(viewer.GetVisualTreeDescendants(), v => v is StickyNoteDialog);
            Tap(300, 600);
            Assert.DoesNotContain(viewer.GetVisualTreeDescendants(), v => v is StickyNoteDialog);
        });
    }

    [Fact]
    public void TappingAnAnnotationOnThePageSelectsIt_AndTappingElsewhereDeselectsIt()
    {
        OnUiThread(async () =>
        {
            var viewer = await Show(TwoPagePdf(), 800);
            var square = new SquareAnnotation(new RectF(60, 80, 120, 60), 1);
            viewer.AddAnnotation(square);
            // Laid out again once the square's view is on its page, as a platform does.
            for (int wait = 0; wait < 100 && !viewer.GetVisualTreeDescendants().OfType<IAnnotationView>().Any(v => v.Annotation == square); wait++)
                await Task.Delay(50);
            LayOut(viewer, new Rect(0, 0, 360, 800));
            var scroll = viewer.GetVisualTreeDescendants().OfType<SfInteractiveScrollViewExt>().First();
            void Tap(double x, double y) => scroll.PresentedContent.RaiseTapped(scroll, new Syncfusion.Maui.Core.Internals.TapEventArgs(new Point(x, y), 1));
            Annotation? selected = null;
            viewer.AnnotationSelected += (s, e) => selected = e.Annotation;

            Tap(120, 110);
            Assert.Same(square, selected);
            Assert.Same(square, viewer.SelectedAnnotation);
            Tap(300, 600);
            Assert.Null(viewer.SelectedAnnotation);
        });
    }

    [Fact]
    public void DoubleTappingASelectedFreeTextOpensItsTextForEditing()
    {
        OnUiThread(async () =>
        {
            var viewer = await Show(TwoPagePdf(), 800);
            viewer.AddAnnotation(new FreeTextAnnotation("Note", 1, new RectF(60, 80, 120, 60)));
            for (int wait = 0; wait < 100 && !viewer.GetVisualTreeDescendants().OfType<FreeTextAnnotationView>().Any(); wait++)
                await Task.Delay(50);
            LayOut(viewer, new Rect(0, 0, 360, 800));
            var scroll = viewer.GetVisualTreeDescendants().OfType<SfInteractiveScrollViewExt>().First();
            scroll.PresentedContent.RaiseTapped(scroll, new Syncfusion.Maui.Core.Internals.TapEventArgs(new Point(120, 110), 1));
            var view = viewer.GetVisualTreeDescendants().OfType<FreeTextAnnotationView>().Single();
            Assert.True(view.Annotation.IsSelected);

            // The platform reports the double tap to the double-tap gesture of the view under it, at its point there.
            var container = (AnnotationContainerExt)view.Parent;
            var doubleTap = container.GestureRecognizers.OfType<TapGestureRecognizer>().Single(g => g.NumberOfTapsRequired == 2);
            Func<IElement?, Point?> at = _ => view.Bounds.Center;
            typeof(TapGestureRecognizer).GetMethod("SendTapped", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!.Invoke(doubleTap, [container, at]);
            Assert.Equal("Note", view.GetVisualTreeDescendants().OfType<Editor>().Single().Text);
        });
    }

    [Fact]
    public void TheRedactionButtonOfTheViewersToolbarOpensItsToolbar()
    {
        OnUiThread(async () =>
        {
            var viewer = await ShowWithToolbar();
            TapItem(viewer.TopToolbarDesktop!.ScrollableToolbar, "Redaction");

            var opened = viewer.RedactionToolbarViewDesktop!.ScrollableToolbar;
            Assert.True(opened.IsVisible && viewer.SecondaryToolbarGridViewDesktop!.IsVisible);
            Assert.Contains(opened.Items.OfType<Syncfusion.Maui.Toolbar.SfToolbarItem>(), i => i.Name == "Redact text");
        });
    }

    [Fact]
    public void TheAnnotationsItemOpensItsToolbarOnlyOnceADocumentIsLoaded_WhereTheShapesListSetsATappedShapesMode()
    {
        OnUiThread(async () =>
        {
            var viewer = await ShowWithToolbar(loaded: false);
            TapItem(viewer.TopToolbarDesktop!.ScrollableToolbar, "Annotations");
            Assert.False(viewer.AnnotationsToolbarViewDesktop!.ScrollableToolbar.IsVisible || viewer.SecondaryToolbarGridViewDesktop!.IsVisible);

            await Show(TwoPagePdf(), 800, viewer);
            LayOut(viewer, new Rect(0, 0, 900, 800));
            TapItem(viewer.TopToolbarDesktop!.ScrollableToolbar, "Annotations");
            var annotations = viewer.AnnotationsToolbarViewDesktop!.ScrollableToolbar;
            Assert.True(annotations.IsVisible && viewer.SecondaryToolbarGridViewDesktop!.IsVisible);
            LayOut(annotations, new Rect(0, 0, 900, 56));
            TapItem(annotations, "Shapes");

            var list = viewer.ShapeAnnotationListView?.ScrollableToolbar;
            Assert.True(list != null && viewer.ShapeAnnotationListViewLayout!.IsVisible && viewer.ShapeAnnotationListViewLayout.Content == list);
            LayOut(list, new Rect(0, 0, 200, 300));
            TapItem(list, "Square");
            Assert.Equal(AnnotationMode.Square, viewer.AnnotationMode);
        });
    }

    [Fact]
    public void CreateStampsTappedAgainAfterACancelledTapShowsItsDialog()
    {
        OnUiThread(async () =>
        {
            var viewer = await ShowWithToolbar();
            int appearing = 0;
            viewer.CustomStampModalViewAppearing += (s, e) => e.Cancel = ++appearing == 1;
            TapItem(viewer.TopToolbarDesktop!.ScrollableToolbar, "Annotations");
            LayOut(viewer.AnnotationsToolbarViewDesktop!.ScrollableToolbar, new Rect(0, 0, 900, 56));
            TapItem(viewer.AnnotationsToolbarViewDesktop.ScrollableToolbar, "Stamps");
            var menu = viewer.StampContextMenu!.ScrollableToolbar;
            LayOut(menu, new Rect(0, 0, 200, 144));
            TapItem(menu, "CreateStamps");
            TapItem(menu, "CreateStamps");

            var dialog = viewer.CustomStampViewDialog!;
            Assert.True(appearing == 2 && dialog.Parent == viewer && dialog.IsVisible);
        });
    }

    /// <summary>A viewer shown with a document (or, not loaded, without one) once its toolbar is placed, laid out 900 wide as a desktop window lays it out.</summary>
    private static async Task<CalvaRo> ShowWithToolbar(bool loaded = true)
    {
        var viewer = loaded ? await Show(TwoPagePdf(), 800) : new CalvaRo();
        if (!loaded)
            _ = new Window(new ContentPage { Content = viewer });
        for (int wait = 0; wait < 100 && viewer.TopToolbarDesktop?.ScrollableToolbar?.Parent == null; wait++)
            await Task.Delay(50);
        LayOut(viewer, new Rect(0, 0, 900, 800));
        return viewer;
    }

    /// <summary>Taps the toolbar's named item as a pointer does: pressed and released on it, through the group holding its view.</summary>
    private static void TapItem(Syncfusion.Maui.Toolbar.SfToolbar toolbar, string name)
    {
        var view = toolbar.Items.OfType<Syncfusion.Maui.Toolbar.SfToolbarItem>().First(i => i.Name == name).DefaultView!;
        var group = (Syncfusion.Maui.Core.Internals.ITouchListener)view.Parent;
        group.OnTouch(new Syncfusion.Maui.Core.Internals.PointerEventArgs(1, Syncfusion.Maui.Core.Internals.PointerActions.Pressed, view.Frame.Center));
        group.OnTouch(new Syncfusion.Maui.Core.Internals.PointerEventArgs(1, Syncfusion.Maui.Core.Internals.PointerActions.Released, view.Frame.Center));
    }

    /// <summary>Puts a viewer (or the one given) on a page of a window, as the app's PDF page does, and loads the document into it.</summary>
    private static async Task<CalvaRo> Show(byte[] pdf, double height = 0, CalvaRo viewer = null)
    {
        if (viewer == null)
            _ = new Window(new ContentPage { Content = viewer = new CalvaRo() });
        // Given a height, laid out first as a platform lays out the page, once the viewer's scroll view is in it.
        while (height > 0 && !viewer.GetVisualTreeDescendants().OfType<Syncfusion.Maui.Core.Internals.SfInteractiveScrollView>().Any())
            await Task.Delay(10);
        if (height > 0)
            LayOut(viewer, new Rect(0, 0, 360, height));
        var loaded = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        viewer.DocumentLoaded += (s, e) => loaded.TrySetResult();
        viewer.LoadDocument(new MemoryStream(pdf));
        await loaded.Task.WaitAsync(TimeSpan.FromSeconds(15));
        return viewer;
    }

    /// <summary>Puts the view at the bounds and arranges what each layout within it holds, as a platform's layout pass does.</summary>
    private static void LayOut(IView view, Rect bounds)
    {
        view.Arrange(bounds);
        if (view is ICrossPlatformLayout layout)
        {
            layout.CrossPlatformMeasure(bounds.Width, bounds.Height);
            layout.CrossPlatformArrange(new Rect(Point.Zero, bounds.Size));
        }
        foreach (var child in ((IVisualTreeElement)view).GetVisualChildren().OfType<IView>())
            LayOut(child, child.Frame);
    }

    /// <summary>
    /// Runs the viewer's work on the host's UI thread (one thread and its queue, as the phone's main loop); strict, an error
    /// that escapes onto that thread (as from an async void) fails the work, as it ends the app on a phone.
    /// </summary>
    private static void OnUiThread(Func<Task> work, bool strict = false)
    {
        var ui = new HostDispatcher();
        Exception failure = null;
        Microsoft.Maui.Dispatching.DispatcherProvider.SetCurrent(strict ? new FailingDispatcher(ui, ex => failure ??= ex) : ui);
        if (strict)
            ui.Dispatch(() => SynchronizationContext.SetSynchronizationContext(new Failing(SynchronizationContext.Current, ex => failure ??= ex)));
        ui.Dispatch(async () =>
        {
            try { await work(); }
            catch (Exception ex) { failure = ex; }
            finally { ui.Stop(); }
        });
        var thread = new Thread(() => ui.Run(CancellationToken.None));
        thread.Start();
        Assert.True(thread.Join(TimeSpan.FromSeconds(60)));
        if (failure != null)
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
    }

    /// <summary>The host's UI-thread context, keeping what its posted work throws (the host would only log it).</summary>
    private sealed class Failing(SynchronizationContext host, Action<Exception> fail) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => host.Post(s => { try { d(s); } catch (Exception ex) { fail(ex); } }, state);
    }

    /// <summary>The host's dispatcher, keeping what the work dispatched through it throws (the host would only log it).</summary>
    private sealed class FailingDispatcher(HostDispatcher host, Action<Exception> fail) : IDispatcher, IDispatcherProvider
    {
        public bool IsDispatchRequired => host.IsDispatchRequired;
        public bool Dispatch(Action action) => host.Dispatch(Kept(action));
        public bool DispatchDelayed(TimeSpan delay, Action action) => host.DispatchDelayed(delay, Kept(action));
        public IDispatcherTimer CreateTimer() => host.CreateTimer();
        public IDispatcher GetForCurrentThread() => this;
        private Action Kept(Action action) => () => { try { action(); } catch (Exception ex) { fail(ex); } };
    }

    /// <summary>A platform's ticker with animations turned off: each animation ends at once.</summary>
    private sealed class AnimationsOff : ITicker
    {
        public bool IsRunning => false;
        public bool SystemEnabled => false;
        public int MaxFps { get; set; } = 60;
        public Action Fire { get; set; }
        public void Start() { }
        public void Stop() { }
    }

    [Fact]
    public void TheStoryPdfPageShowsThePageCountOfTheBlocksPdf()
    {
        // The story's PDF block names its file in the story container (local storage emulator).
        var blob = $"test/{Guid.NewGuid():N}.pdf";
        var file = Path.GetTempFileName();
        File.WriteAllBytes(file, TwoPagePdf());
        new BlobContainerClient(ObroLixServiceManager.GetStorageConnectionString(), ObroLixServiceManager.SelviMexDataContainer).CreateIfNotExists();
        Assert.True(ObroLixServiceManager.Instance.UploadFileToContainerAsync(file, blob, ObroLixServiceManager.SelviMexDataContainer, null).Result);
        var block = DataItemHelper.BuildDefaultDataItem(Guid.NewGuid().ToString().ToUpper(), "PDFDocument");
        DataItemHelper.SetString(block, "Block.Source", blob);

        // The app runs (its resources are the page's), and the story opens the page as it does: modal, over the shell,
        // once the start has gone to its first page (that navigation closes modal pages).
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-pdf-" + Guid.NewGuid().ToString("N")));
        host.InstallServices();
        using var stop = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        CalvaRo viewer = null;
        host.Dispatcher.Dispatch(async () =>
        {
            var shell = (Shell)host.StartApp().Page;
            await AppHost.Until(() => shell.CurrentState?.Location.OriginalString == "//RensaTixSignInManager" ? "" : null);
            var page = new PDFViewPage(new SelviMexPDFViewerViewModel(block));
            viewer = page.FindByName<CalvaRo>("pdfViewer");
            viewer.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(CalvaRo.PageCount))
                    stop.Cancel();
            };
            await Shell.Current.Navigation.PushModalAsync(page);
        });
        var ui = new Thread(() => host.Dispatcher.Run(stop.Token));
        ui.Start();
        ui.Join();
        // The shell's pages and the story page let go of their message handlers too (a later start's sign-in is its own).
        foreach (var element in host.Window.Page.Navigation.ModalStack.Prepend(host.Window.Page).SelectMany(p => p.GetVisualTreeDescendants()).OfType<Element>())
        {
            CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.UnregisterAll(element);
            if (element.BindingContext != null)
                CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.UnregisterAll(element.BindingContext);
        }

        Assert.Equal(2, viewer.PageCount);
    }

    [Fact]
    public void HidingACheckBoxUndoneAndRedoneLeavesItUnchecked()
    {
        OnUiThread(async () =>
        {
            var viewer = await Show(FormPdf());
            var box = viewer.FormFields.OfType<CheckboxFormField>().Single();
            box.IsHidden = true;
            viewer.UndoCommand!.Execute(null);
            viewer.RedoCommand!.Execute(null);
            Assert.Equal((true, false), (box.IsHidden, box.IsChecked));
        });
    }

    /// <summary>A list box and a combo box of no options, then a text field "name" (Ann), on one page.</summary>
    private static byte[] EmptyChoicesPdf() => Pdf(
        "<< /Type /Catalog /Pages 2 0 R /AcroForm << /Fields [4 0 R 5 0 R 6 0 R] >> >>",
        "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
        "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Annots [4 0 R 5 0 R 6 0 R] >>",
        "<< /Type /Annot /Subtype /Widget /FT /Ch /T (pick) /Rect [72 600 272 680] /P 3 0 R >>",
        "<< /Type /Annot /Subtype /Widget /FT /Ch /Ff 131072 /T (choose) /Rect [72 560 272 580] /P 3 0 R >>",
        "<< /Type /Annot /Subtype /Widget /FT /Tx /T (name) /V (Ann) /Rect [72 700 272 720] /P 3 0 R >>");

    [Fact]
    public void ClearingAFormWithChoiceFieldsOfNoOptionsResetsItsFields()
    {
        OnUiThread(async () =>
        {
            var viewer = await Show(EmptyChoicesPdf());
            Assert.Single(viewer.FormFields.OfType<ComboBoxFormField>());
            viewer.ClearFormData();
            Assert.Empty(viewer.FormFields.OfType<ListBoxFormField>().Single().SelectedItems!);
            Assert.Equal("", viewer.FormFields.OfType<TextFormField>().Single().Text);
        });
    }

    [Fact]
    public void MovingToTheNextMatchWhileASearchFromALaterPageRunsGoesToTheNextFoundMatch()
    {
        using var manager = new PdfDocumentManager();
        Assert.True(manager.Load(new MemoryStream(PagesPdf(4, " a story")), out _, null));
        var search = new TextSearchManager { StartingPageIndex = 2 };
        search.AssignDocumentManager(manager);
        // Once the last two pages are searched (the first two follow), the user moves to the next match.
        search.SearchProgress += (s, e) =>
        {
            if (e.TotalPagesSearched == 2)
                e.SearchResult.GoToNextMatch();
        };
        var run = Task.Run(() => search.SearchText("story", new CancellationTokenSource()));

        Assert.True(run.Wait(TimeSpan.FromSeconds(10)));
        Assert.Equal(3, search.CurrentInstancePageIndex);
        Assert.Equal(4, search.SearchResults.TotalMatchesCount);
    }

    [Fact]
    public void TheCommentsPanelShowsAnAnnotationByAnotherAuthorUnderThatAuthor()
    {
        // The panel fills its list on the main thread (MainThread), so the host's services stand in for the phone's.
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-pdf-" + Guid.NewGuid().ToString("N")));
        host.InstallServices();
        using var stop = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        List<string> names = null;
        host.Dispatcher.Dispatch(async () =>
        {
            try
            {
                var viewer = await Show(TwoPagePdf(), 800);
                // Alice's square is in the document before Bob, the viewer's author, opens the panel.
                viewer.AddAnnotation(new SquareAnnotation(new RectF(60, 80, 120, 60), 1) { Author = "Alice" });
                for (int wait = 0; wait < 100 && viewer.Annotations.Count == 0; wait++)
                    await Task.Delay(10);
                viewer.AnnotationSettings.Author = "Bob";
                viewer.IsCommentsPanelVisible = true;
                AnnotationItem item = null;
                for (int wait = 0; wait < 250 && item == null; wait++)
                {
                    await Task.Delay(20);
                    item = viewer.CommentsPanel?.GetVisualTreeDescendants().OfType<AnnotationItem>().FirstOrDefault();
                }
                names = item?.GetVisualTreeDescendants().OfType<Label>().Select(l => l.Text).ToList();
            }
            finally { stop.Cancel(); }
        });
        var ui = new Thread(() => host.Dispatcher.Run(stop.Token));
        ui.Start();
        ui.Join();

        Assert.NotNull(names);
        Assert.Contains("Alice", names);
        Assert.DoesNotContain("Bob", names);
    }

    [Fact]
    public void AFormFieldEditedAfterAFailedImportIsStillReportedAndUndone()
    {
        OnUiThread(async () =>
        {
            // An import of form data that is not JSON fails; an edit made after it is still reported and can be undone.
            var viewer = await Show(FormPdf());
            Assert.ThrowsAny<System.Text.Json.JsonException>(() => viewer.ImportFormData(new MemoryStream("not json"u8.ToArray()), DataFormat.Json));
            int changes = 0;
            viewer.FormFieldValueChanged += (s, e) => changes++;
            var field = viewer.FormFields.OfType<TextFormField>().Single();
            string before = field.Text;
            field.Text = "Edited";
            int reported = changes;
            viewer.UndoCommand!.Execute(null);
            Assert.Equal((1, before), (reported, field.Text));
        });
    }

    [Fact]
    public void InGlassModeTheZoomListShowsFitToWidthUnpressedOnceTheDocumentIsZoomed()
    {
        OnUiThread(async () =>
        {
            // Glass mode and fit to width: the zoom list is opened and closed, the document zoomed to 50%, the list opened again.
            var viewer = await ShowWithToolbar();
            viewer.EnableLiquidGlassEffect = true;
            viewer.ZoomMode = ZoomMode.FitToWidth;
            TapItem(viewer.TopToolbarDesktop!.ScrollableToolbar, "ZoomMode");
            TapItem(viewer.TopToolbarDesktop.ScrollableToolbar, "ZoomMode");
            viewer.ZoomFactor = 0.5;
            TapItem(viewer.TopToolbarDesktop.ScrollableToolbar, "ZoomMode");

            var fit = viewer.PageSizeListView!.ScrollableToolbar!.Items.OfType<Syncfusion.Maui.Toolbar.SfToolbarItem>().First(i => i.Name == "Fit to Width").View!;
            Assert.Equal((ZoomMode.Default, true, (Brush)Colors.Transparent), (viewer.ZoomMode, viewer.PageSizeListViewLayout!.IsVisible, fit.Background));
        });
    }

    [Fact]
    public void TheSelectorOfAnAnnotationTakesTheColoursTheAppSetsForIt()
    {
        OnUiThread(async () =>
        {
            // The app sets the selector's colour and its locked colour; a square is added and selected, then squares are locked.
            var viewer = await Show(TwoPagePdf(), 800);
            viewer.AnnotationSettings.Selector.Color = Colors.Red;
            viewer.AnnotationSettings.Selector.LockedColor = Colors.Orange;
            var square = new SquareAnnotation(new RectF(60, 80, 120, 60), 1);
            viewer.AddAnnotation(square);
            ShapeAnnotationView view = null;
            for (int wait = 0; wait < 100 && (view = viewer.GetVisualTreeDescendants().OfType<ShapeAnnotationView>().FirstOrDefault(v => v.Annotation == square)) == null; wait++)
                await Task.Delay(50);
            viewer.SelectAnnotation(square);
            Color selector = view!.SelectorColor;
            viewer.AnnotationSettings.Square.IsLocked = true;
            Assert.Equal((Colors.Red, Colors.Orange), (selector, view.SelectorColor));
        });
    }
}

using Azure.Storage.Blobs;
using DravaRen.Data;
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
        // The control runs on a thread of its own that stands for the UI thread (no test synchronization context).
        var pages = Task.Run(() =>
        {
            Microsoft.Maui.Dispatching.DispatcherProvider.SetCurrent(new UiThreadDispatcherProvider());
            var viewer = new CalvaRo();
            _ = new Window(new ContentPage { Content = viewer });
            viewer.LoadDocument(new MemoryStream(TwoPagePdf()));
            return viewer.PageCount;
        });

        Assert.True(pages.Wait(TimeSpan.FromSeconds(60)));
        Assert.Equal(2, pages.Result);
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

        // The app runs (its resources are the page's), and the story opens the page as it does: modal, over the shell.
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-pdf-" + Guid.NewGuid().ToString("N")));
        host.InstallServices();
        using var stop = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        CalvaRo viewer = null;
        host.Dispatcher.Dispatch(async () =>
        {
            host.StartApp();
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
        CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.UnregisterAll(host.Window?.Page?.BindingContext);

        Assert.Equal(2, viewer.PageCount);
    }

    sealed class UiThreadDispatcherProvider : Microsoft.Maui.Dispatching.IDispatcherProvider
    {
        readonly UiThreadDispatcher dispatcher = new();

        public Microsoft.Maui.Dispatching.IDispatcher GetForCurrentThread() => this.dispatcher;
    }

    /// <summary>Work dispatched on the thread that made it runs at once; from other threads, on the thread pool.</summary>
    sealed class UiThreadDispatcher : Microsoft.Maui.Dispatching.IDispatcher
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

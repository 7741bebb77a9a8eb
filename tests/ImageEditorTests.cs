using RensaTix.Host.Platform;
using SkiaSharp;
using Syncfusion.Maui.ImageEditor;
using Xunit;

namespace RensaTix.Tests;

public class ImageEditorTests
{
    /// <summary>Runs dispatched work at once.</summary>
    sealed class InlineDispatcher : IDispatcher, IDispatcherProvider
    {
        public bool IsDispatchRequired => false;
        public bool Dispatch(Action action) { action(); return true; }
        public bool DispatchDelayed(TimeSpan delay, Action action) => this.Dispatch(action);
        public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
        public IDispatcher GetForCurrentThread() => this;
    }

    // The editor's host stays alive after the test: the save popup hides itself on a timer later.
    static ContentView? host;

    // A steel-blue PNG of the size in the temp folder.
    static string NewPng(int width, int height)
    {
        string source = Path.Combine(Path.GetTempPath(), "ImageEditorTests_" + Guid.NewGuid().ToString("N") + ".png");
        using var bitmap = new SKBitmap(width, height);
        bitmap.Erase(SKColors.SteelBlue);
        using var file = File.Create(source);
        bitmap.Encode(file, SKEncodedImageFormat.Png, 100);
        return source;
    }

    static (int Width, int Height) SizeOf(Stream stream)
    {
        using var bitmap = SKBitmap.Decode(stream);
        return (bitmap.Width, bitmap.Height);
    }

    [Fact]
    public void LoadRotateCropSaveAndUndo_ChangeTheSavedImage()
    {
        DispatcherProvider.SetCurrent(new InlineDispatcher());
        string folder = Path.Combine(Path.GetTempPath(), "ImageEditorTests_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        string source = Path.Combine(folder, "source.png");
        using (var bitmap = new SKBitmap(200, 100))
        {
            bitmap.Erase(SKColors.SteelBlue);
            for (int x = 0; x < 200; x++)
            {
                bitmap.SetPixel(x, 0, SKColors.Red);
            }

            using var file = File.Create(source);
            bitmap.Encode(file, SKEncodedImageFormat.Png, 100);
        }

        var editor = new SfImageEditor { Source = ImageSource.FromFile(source) };
        host = HostHandler.Show(editor);

        editor.Rotate();
        Assert.Equal((100, 200), SizeOf(editor.GetImageStream().Result));

        // After a quarter turn clockwise the red top row is the right column. A crop of the
        // right half keeps it; the shown image is not scaled (100x200 fits 400x400).
        editor.Crop(new Rect(50, 0, 50, 120));
        editor.SaveEdits();

        // The host grants the storage permission Save asks for, as a platform does.
        HostPermissions.Install();
        var savedTo = new TaskCompletionSource<string>();
        editor.ImageSaved += (s, e) => savedTo.TrySetResult(e.Location);
        editor.Save(ImageFileType.Png, folder, "edited");
        Assert.True(savedTo.Task.Wait(5000));
        string location = savedTo.Task.Result;

        Assert.Equal(Path.Combine(folder, "edited.png"), location);
        using (var saved = SKBitmap.Decode(location))
        {
            Assert.Equal((50, 120), (saved.Width, saved.Height));
            Assert.Equal(SKColors.Red, saved.GetPixel(49, 10));
            Assert.Equal(SKColors.SteelBlue, saved.GetPixel(0, 10));
        }

        editor.Undo();
        Assert.Equal((100, 200), SizeOf(editor.GetImageStream().Result));
        editor.Undo();
        Assert.Equal((200, 100), SizeOf(editor.GetImageStream().Result));
        Assert.False(editor.IsImageEdited);
        Directory.Delete(folder, true);
    }

    // A saving handler that asks for JPEG gets a JPEG file: the image is encoded anew, not the PNG's bytes under .jpeg.
    [Fact]
    public void ASavingHandlerThatChangesTheFileType_GetsAFileOfThatType()
    {
        DispatcherProvider.SetCurrent(new InlineDispatcher());
        string folder = Path.Combine(Path.GetTempPath(), "ImageEditorTests_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        string source = NewPng(200, 100);
        var editor = new SfImageEditor { Source = ImageSource.FromFile(source) };
        host = HostHandler.Show(editor);
        editor.Rotate();

        HostPermissions.Install();
        var savedTo = new TaskCompletionSource<string>();
        editor.ImageSaving += (s, e) => e.FileType = ImageFileType.Jpeg;
        editor.ImageSaved += (s, e) => savedTo.TrySetResult(e.Location);
        editor.Save(ImageFileType.Png, folder, "edited");
        Assert.True(savedTo.Task.Wait(5000));

        Assert.Equal(Path.Combine(folder, "edited.jpeg"), savedTo.Task.Result);
        using (var codec = SKCodec.Create(savedTo.Task.Result))
        {
            Assert.Equal(SKEncodedImageFormat.Jpeg, codec.EncodedFormat);
            Assert.Equal((100, 200), (codec.Info.Width, codec.Info.Height));
        }

        File.Delete(source);
        Directory.Delete(folder, true);
    }

    // As a page writes it, on a UI thread: an editor shown without its toolbar is given a Tab, as the platform gives a key;
    // no toolbar takes it, so the key is left to the page.
    [Fact]
    public void WithTheToolbarHidden_ATabIsLeftToThePage()
    {
        string source = NewPng(120, 80);

        var ui = new HostDispatcher();
        DispatcherProvider.SetCurrent(ui);
        bool? handled = null;
        Exception? failure = null;
        ui.Dispatch(async () =>
        {
            try
            {
                var editor = new SfImageEditor { Source = ImageSource.FromFile(source), ShowToolbar = false };
                HostHandler.Show(editor);
                await Task.Delay(100);
                var tab = new Syncfusion.Maui.Core.Internals.KeyEventArgs(Syncfusion.Maui.Core.Internals.KeyboardKey.Tab);
                ((Syncfusion.Maui.Core.Internals.IKeyboardListener)editor).OnKeyDown(tab);
                handled = tab.Handled;
            }
            catch (Exception ex)
            {
                failure = ex;
            }
            finally
            {
                ui.Stop();
            }
        });
        var thread = new Thread(() => ui.Run(CancellationToken.None));
        thread.Start();
        thread.Join();

        Assert.Null(failure);
        Assert.False(handled);
        File.Delete(source);
    }
    // As a caller writes it, on a UI thread: the editor made with its source, ImageLoaded handled after. The handler hears
    // the load once; a new source (the editor resets for it) is heard once more.
    [Fact]
    public void ImageLoaded_ReachesAHandlerAttachedAfterTheSource_OnceALoad()
    {
        string source = NewPng(120, 80);

        var ui = new HostDispatcher();
        DispatcherProvider.SetCurrent(ui);
        var loads = new List<int>();
        Exception? failure = null;
        ui.Dispatch(async () =>
        {
            try
            {
                var editor = new SfImageEditor { Source = ImageSource.FromFile(source) };
                int count = 0;
                editor.ImageLoaded += (s, e) => count++;
                HostHandler.Show(editor);
                await Task.Delay(100);
                loads.Add(count);
                editor.Source = ImageSource.FromStream(() => File.OpenRead(source));
                await Task.Delay(100);
                loads.Add(count);
            }
            catch (Exception ex)
            {
                failure = ex;
            }
            finally
            {
                ui.Stop();
            }
        });
        var thread = new Thread(() => ui.Run(CancellationToken.None));
        thread.Start();
        thread.Join();

        Assert.Null(failure);
        Assert.Equal(new[] { 1, 2 }, loads);
        File.Delete(source);
    }

    // A 240x160 image turned a quarter crops to the size asked, as it does with no edit: with a shape on it, and after an
    // effect saved and undone (the view then lays out the turned pixels the undo puts back).
    [Fact]
    public void RotatedImage_CropsToTheAskedSize_WithAShapeOrAfterAnUndoneEffect()
    {
        DispatcherProvider.SetCurrent(new InlineDispatcher());
        string source = NewPng(240, 160);

        foreach (var undoneEffect in new[] { false, true })
        {
            var editor = new SfImageEditor { Source = ImageSource.FromFile(source) };
            HostHandler.Show(editor);
            if (!undoneEffect)
            {
                editor.AddShape(AnnotationShape.Rectangle);
            }

            editor.Rotate();
            if (undoneEffect)
            {
                editor.ImageEffect(ImageEffect.Brightness, 0.5);
                editor.SaveEdits();
                editor.Undo();
                editor.Measure(400, 400);
                editor.Arrange(new Rect(0, 0, 400, 400));
                // The undo puts back turned pixels and no turn of the view over them: shown upright, 160x240.
                Assert.Equal(new Size(160, 240), editor.GetVisualTreeDescendants().OfType<ImageLayout>().Single().Frame.Size);
            }

            editor.Crop(new Rect(0, 0, 80, 120));
            editor.SaveEdits();

            Assert.Equal((80, 120), SizeOf(editor.GetImageStream().Result));
        }

        File.Delete(source);
    }

    // On a page of the app, the editor's save shows the "saved" popup, due to hide 3 s later; the page is closed at once.
    // The popup, its page's handlers gone, ends hidden, and the app (its process) lives on.
    [Fact]
    public void SaveThenPageClosed_TheSavePopupEndsHidden()
    {
        string source = NewPng(120, 80);

        AppHost.Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-imageedit-" + Guid.NewGuid().ToString("N"))), async shell =>
        {
            var editor = new SfImageEditor { Source = ImageSource.FromFile(source) };
            var loaded = new TaskCompletionSource();
            var saved = new TaskCompletionSource();
            editor.ImageLoaded += (s, e) => loaded.TrySetResult();
            editor.ImageSaved += (s, e) => saved.TrySetResult();
            await shell.Navigation.PushModalAsync(new ContentPage { Content = editor });
            await loaded.Task;
            editor.Rotate();
            editor.Save(ImageFileType.Png, FileSystem.CacheDirectory, "edited");
            await saved.Task;
            await shell.Navigation.PopModalAsync();
            await Task.Delay(3500);
            Assert.False(editor.GetVisualTreeDescendants().OfType<SavePopup>().Single().IsVisible);
        });
        File.Delete(source);
    }

    // The app's photo edit page: an edit, 저장, and 뒤로 at once, before the save ends; then, saved again, 뒤로 as the "saved"
    // popup is being shown. The UI thread closes the page as soon as it can: a show on another thread waits for the close.
    // Each save still ends (its popup never shown on the closed page): the page hears it, the file written, and the caller
    // awaiting the page gets the saved edit. A page left with 뒤로 and no edit tells its caller that nothing was saved.
    [Fact]
    public void SaveThenBackBeforeTheSaveEnds_TheFileIsSaved()
    {
        string source = NewPng(120, 80);

        AppHost.Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-imageedit-" + Guid.NewGuid().ToString("N"))), async shell =>
        {
            foreach (var backAsThePopupShows in new[] { false, true })
            {
                bool shownClosed = false;
                Task tapped = null;
                var page = new RensaTix.Views.Common.ImageEditPage(source);
                var editor = page.FindByName<SfImageEditor>("imageEditor");
                var loaded = new TaskCompletionSource();
                editor.ImageLoaded += (s, e) => loaded.TrySetResult();
                await shell.Navigation.PushModalAsync(page, false);
                await loaded.Task;
                var popup = editor.GetVisualTreeDescendants().OfType<SavePopup>().Single();
                popup.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName != nameof(SavePopup.IsVisible) || !popup.IsVisible)
                        return;
                    if (backAsThePopupShows)
                    {
                        page.Dispatcher.Dispatch(() => tapped = AppHost.Tap(page, "GoBackward"));
                        if (page.Dispatcher.IsDispatchRequired)
                            SpinWait.SpinUntil(() => popup.Window == null, 5000);
                    }
                    shownClosed |= popup.Window == null;
                };
                editor.Rotate();
                await AppHost.Tap(page, "SaveImage");
                if (!backAsThePopupShows)
                    await AppHost.Tap(page, "GoBackward");
                Assert.True(File.Exists(await AppHost.Until(() => page.FilePath != source ? page.FilePath : null)));
                if (backAsThePopupShows)
                    await await AppHost.Until(() => tapped);
                Assert.False(shownClosed);
                Assert.True(await page.ResultTask.WaitAsync(TimeSpan.FromSeconds(10)));
            }
            var left = new RensaTix.Views.Common.ImageEditPage(source);
            await shell.Navigation.PushModalAsync(left, false);
            await AppHost.Tap(left, "GoBackward");
            Assert.False(await left.ResultTask.WaitAsync(TimeSpan.FromSeconds(10)));
        });
        File.Delete(source);
    }
}

using RensaTix.Host.Platform;
using SkiaSharp;
using Syncfusion.Maui.ImageEditor;

// Part 007: an image editor without a screen. A 200x100 PNG is loaded, rotated, drawn on, cropped and saved
// (the host grants the storage permission Save asks for); undo puts back the image from before the crop.
static class ImageEditorExample
{
    public static void Run()
    {
        // The editor dispatches some layout work; without a platform it runs at once.
        DispatcherProvider.SetCurrent(new InlineDispatcherProvider());
        string folder = Path.Combine(Path.GetTempPath(), "ImageEditorExample");
        Directory.CreateDirectory(folder);
        string source = Path.Combine(folder, "source.png");
        using (var bitmap = new SKBitmap(200, 100))
        {
            using var canvas = new SKCanvas(bitmap);
            canvas.Clear(SKColors.SteelBlue);
            canvas.DrawRect(0, 0, 100, 100, new SKPaint { Color = SKColors.Orange });
            using var file = File.Create(source);
            bitmap.Encode(file, SKEncodedImageFormat.Png, 100);
        }

        var editor = new SfImageEditor { Source = ImageSource.FromFile(source) };
        HostHandler.Show(editor);
        Console.WriteLine($"Loaded {source}: {Describe(editor.GetImageStream().Result)}");

        editor.Rotate();
        Console.WriteLine($"Rotated: {Describe(editor.GetImageStream().Result)}");

        editor.AddShape(AnnotationShape.Rectangle);
        Console.WriteLine($"Rectangle drawn: {Describe(editor.GetImageStream().Result)}");

        editor.Crop(new Rect(0, 0, 50, 50));
        editor.SaveEdits();
        Console.WriteLine($"Cropped: {Describe(editor.GetImageStream().Result)}");

        Console.WriteLine($"Saved: {Save(editor, folder, "cropped")}");

        editor.Undo();
        Console.WriteLine($"Undo: {Describe(editor.GetImageStream().Result)}");
        Console.WriteLine($"Saved: {Save(editor, folder, "undone")}");
    }

    static string Describe(Stream stream)
    {
        using var bitmap = SKBitmap.Decode(stream);
        return $"{bitmap.Width}x{bitmap.Height}";
    }

    /// <summary>
    /// Saves through the editor's public Save (it first asks the platform for storage permission,
    /// which the host grants) and reads back the file it wrote.
    /// </summary>
    static string Save(SfImageEditor editor, string folder, string name)
    {
        HostPermissions.Install();
        var location = new TaskCompletionSource<string>();
        EventHandler<ImageSavedEventArgs> saved = (s, e) => location.TrySetResult(e.Location);
        editor.ImageSaved += saved;
        editor.Save(ImageFileType.Png, folder, name);
        location.Task.Wait(5000);
        editor.ImageSaved -= saved;
        using var file = File.OpenRead(location.Task.Result);
        return $"{location.Task.Result} {Describe(file)}";
    }

    sealed class InlineDispatcherProvider : IDispatcherProvider
    {
        readonly InlineDispatcher dispatcher = new();

        public IDispatcher GetForCurrentThread() => this.dispatcher;
    }

    sealed class InlineDispatcher : IDispatcher
    {
        public bool IsDispatchRequired => false;

        public bool Dispatch(Action action)
        {
            action();
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action) => this.Dispatch(action);

        public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
    }
}

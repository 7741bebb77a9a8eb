// Stand-in for the platform's view capture (VisualElement.CaptureAsync): a plain white PNG (or JPEG) of the view's
// size (its laid-out size, else the largest size it or its content requests); nothing of the view is drawn.
// MAUI's capture asks the view's platform handler (keyed service "Microsoft.Maui.ViewCapture"), which the host's
// views have none of, so Install puts this capture in place of ViewExtensions.CaptureAsync's body (Lib.Harmony),
// as a platform's build of MAUI supplies its own.
using HarmonyLib;
using Microsoft.Maui.Media;
using SkiaSharp;

namespace RensaTix.Host.Platform;

public sealed class HostViewCapture(int width, int height) : IScreenshotResult
{
    static readonly Lazy<Harmony> Patches = new(() =>
    {
        var harmony = new Harmony("RensaTix.Host.ViewCapture");
        harmony.Patch(AccessTools.Method(typeof(Microsoft.Maui.ViewExtensions), nameof(Microsoft.Maui.ViewExtensions.CaptureAsync), [typeof(IView)]),
            prefix: new HarmonyMethod(typeof(HostViewCapture), nameof(Capture)));
        return harmony;
    });

    /// <summary>Puts the view capture in place (once per process).</summary>
    public static void Install() => _ = Patches.Value;

    static bool Capture(IView view, ref Task<IScreenshotResult> __result)
    {
        // Not laid out here: the size the view or its content requests (the largest request in it).
        var requests = (view as Element)?.GetVisualTreeDescendants().OfType<VisualElement>().ToList() ?? [];
        double Side(double laidOut, Func<VisualElement, double> request) =>
            laidOut > 0 ? laidOut : requests.Select(request).DefaultIfEmpty(0).Max();
        int width = (int)Math.Ceiling(Side(view?.Frame.Width ?? 0, v => v.WidthRequest));
        int height = (int)Math.Ceiling(Side(view?.Frame.Height ?? 0, v => v.HeightRequest));
        __result = Task.FromResult<IScreenshotResult>(width > 0 && height > 0 ? new HostViewCapture(width, height) : null);
        return false;
    }

    public int Width => width;
    public int Height => height;

    public Task<Stream> OpenReadAsync(ScreenshotFormat format = ScreenshotFormat.Png, int quality = 100)
    {
        using var bitmap = new SKBitmap(width, height);
        bitmap.Erase(SKColors.White);
        using var image = bitmap.Encode(format == ScreenshotFormat.Jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Png, quality);
        return Task.FromResult<Stream>(new MemoryStream(image.ToArray()));
    }

    public async Task CopyToAsync(Stream destination, ScreenshotFormat format = ScreenshotFormat.Png, int quality = 100)
    {
        using var stream = await OpenReadAsync(format, quality);
        await stream.CopyToAsync(destination);
    }
}

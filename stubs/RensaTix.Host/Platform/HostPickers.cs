// Stand-ins for the platform's share sheet and file and photo pickers (Essentials Share, FilePicker,
// MediaPicker): a share request is printed as what would be shared; a picker is a dialog (HostDialogs, kind
// "pick") answered with the picked file path(s), whose content is read from the path. There is no camera:
// capture is not supported. Essentials' plain build has no file types (PickOptions.Images ...), reads an
// app's own type only for a platform it names, and reads no picked file; InstallFiles puts the platform's
// part in place of those bodies (Lib.Harmony), as a platform's build of Essentials supplies its own.
using HarmonyLib;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;

namespace RensaTix.Host.Platform;

public sealed class HostShare : IShare
{
    public Task RequestAsync(ShareTextRequest request) =>
        Print(request.Title, $"text \"{request.Text}\", subject \"{request.Subject}\", link {request.Uri}");

    public Task RequestAsync(ShareFileRequest request) => Print(request.Title, $"file {request.File?.FullPath}");

    public Task RequestAsync(ShareMultipleFilesRequest request) =>
        Print(request.Title, $"files {string.Join(", ", request.Files.Select(f => f.FullPath))}");

    static Task Print(string title, string what)
    {
        Console.WriteLine($"[host] share \"{title}\": {what}");
        return Task.CompletedTask;
    }
}

/// <summary>The clipboard: keeps the text set on it for the app to read back, and prints it.</summary>
public sealed class HostClipboard : IClipboard
{
    string text;

    public bool HasText => text != null;

    public event EventHandler<EventArgs> ClipboardContentChanged;

    public Task SetTextAsync(string value)
    {
        text = value;
        Console.WriteLine($"[host] clipboard: {value}");
        ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    public Task<string> GetTextAsync() => Task.FromResult(text);
}

public sealed class HostFilePicker(HostDialogs dialogs) : IFilePicker
{
    public async Task<FileResult> PickAsync(PickOptions options = null) =>
        (await Pick(dialogs, options?.PickerTitle ?? "Pick a file", Files("file", options))).FirstOrDefault();

    public async Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options = null) =>
        await Pick(dialogs, options?.PickerTitle ?? "Pick files", Files("files", options));

    static string Files(string what, PickOptions options) =>
        options?.FileTypes == null ? what : $"{what} ({string.Join(" ", options.FileTypes.Value)})";

    static readonly Lazy<Harmony> Patches = new(() =>
    {
        var harmony = new Harmony("RensaTix.Host.Files");
        foreach (var type in new[] { "Image", "Png", "Jpeg", "Video", "Pdf" })
            harmony.Patch(AccessTools.Method(typeof(FilePickerFileType), $"Platform{type}FileType"),
                prefix: new HarmonyMethod(typeof(HostFilePicker), $"{type}Types"));
        harmony.Patch(AccessTools.Method(typeof(FilePickerFileType), "GetPlatformFileType"), prefix: new HarmonyMethod(typeof(HostFilePicker), nameof(OwnTypes)));
        harmony.Patch(AccessTools.Method(typeof(FileBase), "PlatformOpenReadAsync"), prefix: new HarmonyMethod(typeof(HostFilePicker), nameof(OpenRead)));
        return harmony;
    });

    /// <summary>Puts the file types and the reading of a picked file in place (once per process).</summary>
    public static void InstallFiles() => _ = Patches.Value;

    static bool ImageTypes(ref FilePickerFileType __result) => Types(ref __result, ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".webp");
    static bool PngTypes(ref FilePickerFileType __result) => Types(ref __result, ".png");
    static bool JpegTypes(ref FilePickerFileType __result) => Types(ref __result, ".jpg", ".jpeg");
    static bool VideoTypes(ref FilePickerFileType __result) => Types(ref __result, ".mp4", ".mov", ".m4v", ".avi", ".webm");
    static bool PdfTypes(ref FilePickerFileType __result) => Types(ref __result, ".pdf");

    // An app's own type names its entries per phone and desktop platform, none for this host: the host, a desktop, takes
    // the desktop's (WinUI's) file extensions, each with its dot, as that platform's picker reads them.
    static bool OwnTypes(DevicePlatform platform, IDictionary<DevicePlatform, IEnumerable<string>> ___fileTypes, ref IEnumerable<string> __result)
    {
        if (___fileTypes.ContainsKey(platform) || !___fileTypes.TryGetValue(DevicePlatform.WinUI, out var extensions))
            return true;
        __result = extensions.Select(e => e.StartsWith('.') ? e : "." + e).ToList();
        return false;
    }

    static bool Types(ref FilePickerFileType result, params string[] extensions)
    {
        result = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>> { [DeviceInfo.Current.Platform] = extensions });
        return false;
    }

    static bool OpenRead(FileBase __instance, ref Task<Stream> __result)
    {
        __result = Task.FromResult<Stream>(File.OpenRead(__instance.FullPath));
        return false;
    }

    /// <summary>Shows the picker; the picked files (none when cancelled).</summary>
    internal static async Task<List<FileResult>> Pick(HostDialogs dialogs, string title, string what) =>
        (await dialogs.Show(new HostDialog("pick", title, what, [])))?
            .Split('|', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(path => new FileResult(Path.GetFullPath(path)))
            .ToList() ?? [];
}

public sealed class HostMediaPicker(HostDialogs dialogs) : IMediaPicker
{
    public bool IsCaptureSupported => false;

    public async Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) =>
        (await HostFilePicker.Pick(dialogs, options?.Title ?? "Pick a photo", "photo")).FirstOrDefault();

    public Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions options = null) =>
        HostFilePicker.Pick(dialogs, options?.Title ?? "Pick photos", "photos");

    public async Task<FileResult> PickVideoAsync(MediaPickerOptions options = null) =>
        (await HostFilePicker.Pick(dialogs, options?.Title ?? "Pick a video", "video")).FirstOrDefault();

    public Task<List<FileResult>> PickVideosAsync(MediaPickerOptions options = null) =>
        HostFilePicker.Pick(dialogs, options?.Title ?? "Pick videos", "videos");

    public Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => throw new FeatureNotSupportedException("no camera on this host");

    public Task<FileResult> CaptureVideoAsync(MediaPickerOptions options = null) => throw new FeatureNotSupportedException("no camera on this host");
}

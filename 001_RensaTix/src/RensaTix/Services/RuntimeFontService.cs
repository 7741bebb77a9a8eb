#if IOS || MACCATALYST
using Foundation;
#endif
using Microsoft.Maui;
using Microsoft.Maui.Storage;
#if IOS || MACCATALYST
using CoreText;
#endif

namespace RensaTix.Services;

/// <summary>
/// Downloads a font, saves it under the app data directory and registers it with CoreText for this
/// process, then with MAUI; any failure yields null.
/// </summary>
public sealed class RuntimeFontService : IRuntimeFontService
{
    private readonly IFontRegistrar _fontRegistrar;
    private readonly IFontManager _fontManager;

    /// <summary>
    /// Shared across instances so repeated downloads reuse one client.
    /// </summary>
    private static readonly HttpClient _http = new HttpClient();
    public RuntimeFontService(IFontRegistrar registrar, IFontManager fontManager)
    {
        _fontRegistrar = registrar;
        _fontManager = fontManager;
    }

    public async Task<string?> DownloadAndRegisterAsync(string fontUrlOrBlobSas, string? alias = null, CancellationToken ct = default)
    {
        if (string.IsNullOrWhiteSpace(fontUrlOrBlobSas)) return null;

        try
        {
            var bytes = await _http.GetByteArrayAsync(fontUrlOrBlobSas, ct);
            if (bytes.Length == 0) return null;

            // Without an alias a random 32-character uppercase hex name is used, so each such call
            // writes a new file.
            var file = (alias ?? Guid.NewGuid().ToString("N").ToUpperInvariant());
            // A URL mentioning ".otf" anywhere, including its query string, is saved as OpenType;
            // everything else as TrueType.
            var ext = fontUrlOrBlobSas.Contains(".otf", StringComparison.OrdinalIgnoreCase) ? ".otf" : ".ttf";
            var localPath = Path.Combine(FileSystem.AppDataDirectory, $"{file}{ext}");
            await File.WriteAllBytesAsync(localPath, bytes, ct);

#if IOS || MACCATALYST
            var url = NSUrl.FromFilename(localPath);
            NSError? err = CoreText.CTFontManager.RegisterFontsForUrl(url, CoreText.CTFontManagerScope.Process);

            if (err is not null && err.Code != 0 && err.Code != (long)CTFontManagerError.AlreadyRegistered)
            {
                return null;
            }
#endif

            // 4) MAUI 폰트 매니저가 파일을 인지하도록 등록 (이름은 확장자 제외 파일명)
            _fontRegistrar.Register(localPath, alias);
            // The returned name is the file name without extension, e.g. "ABC.ttf" gives "ABC".
            return Path.GetFileNameWithoutExtension(localPath);
        }
        catch
        {
            return null;
        }
    }

}

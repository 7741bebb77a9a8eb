using System.Net.Http;
using HtmlAgilityPack;

namespace DravaRen.Helpers;

/// <summary>
/// What reading a web page gave: Status "OK" (with Title, Description and the page's image saved
/// to ImageFile), "UrlError", "WebPageFail" or "Error", and Result, a message for the user.
/// </summary>
public class WebInfoResult
{
    public string Status { get; set; }
    public string Result { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string ImageFile { get; set; }
}

/// <summary>
/// Reads a web page's title, description and preview image (its og: / twitter: meta tags, else the
/// title tag and description meta tag) and saves the image to the cache folder.
/// </summary>
public class WebInfoUtility
{
    static readonly Lazy<WebInfoUtility> _instance = new Lazy<WebInfoUtility>(() => new WebInfoUtility());
    public static WebInfoUtility Instance => _instance.Value;

    readonly HttpClient _client = new HttpClient() { Timeout = TimeSpan.FromSeconds(20) };

    public async Task<WebInfoResult> GetWebInfo(string url)
    {
        if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
        {
            return new WebInfoResult() { Status = "UrlError", Result = "URL이 올바르지 않습니다." };
        }
        try
        {
            var response = await _client.GetAsync(uri);
            if (!response.IsSuccessStatusCode)
            {
                return new WebInfoResult() { Status = "WebPageFail", Result = $"웹페이지를 읽지 못했습니다. ({(int)response.StatusCode})" };
            }
            var html = await response.Content.ReadAsStringAsync();
            var doc = new HtmlDocument();
            doc.LoadHtml(html);

            var result = new WebInfoResult() { Status = "OK", Result = "OK" };
            result.Title = Meta(doc, "og:title") ?? Meta(doc, "twitter:title") ?? HtmlEntity.DeEntitize(doc.DocumentNode.SelectSingleNode("//title")?.InnerText?.Trim());
            result.Description = Meta(doc, "og:description") ?? Meta(doc, "twitter:description") ?? Meta(doc, "description");
            var image = Meta(doc, "og:image") ?? Meta(doc, "twitter:image");
            if (!string.IsNullOrEmpty(image) && Uri.TryCreate(uri, image, out var imageUri))
            {
                var bytes = await _client.GetByteArrayAsync(imageUri);
                var ext = Path.GetExtension(imageUri.AbsolutePath);
                var file = Path.Combine(Microsoft.Maui.Storage.FileSystem.CacheDirectory, Guid.NewGuid().ToString().ToUpper() + (string.IsNullOrEmpty(ext) ? ".jpg" : ext));
                await File.WriteAllBytesAsync(file, bytes);
                result.ImageFile = file;
            }
            return result;
        }
        catch (Exception ex)
        {
            return new WebInfoResult() { Status = "Error", Result = "웹페이지를 읽는 중 오류가 발생했습니다. " + ex.Message };
        }
    }

    static string Meta(HtmlDocument doc, string name)
    {
        var node = doc.DocumentNode.SelectSingleNode($"//meta[@property='{name}']") ?? doc.DocumentNode.SelectSingleNode($"//meta[@name='{name}']");
        var content = node?.GetAttributeValue("content", null);
        return string.IsNullOrWhiteSpace(content) ? null : HtmlEntity.DeEntitize(content.Trim());
    }
}

namespace DravaRen.Helpers;

/// <summary>Small helpers for web addresses.</summary>
public static class HttpToolUtility
{
    /// <summary>The host of an address ("https://www.example.com/a?b" gives "www.example.com"); the text itself when it is no absolute address.</summary>
    public static string GetHost(string url)
    {
        return Uri.TryCreate(url, UriKind.Absolute, out var uri) ? uri.Host : url;
    }
}

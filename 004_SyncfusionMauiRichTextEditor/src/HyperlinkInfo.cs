using System;
using System.Text.RegularExpressions;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// A hyperlink of the editor: its address, display text and title, and for an edit the
    /// address it replaces.
    /// </summary>
    internal class HyperlinkInfo
    {
        static readonly string[] AllowedSchemes = { "http", "https", "ftp", "mailto", "tel" };

        static readonly Regex HostPattern = new Regex(@"^([a-z0-9]([a-z0-9-]*[a-z0-9])?\.)+[a-z]{2,}(:\d{1,5})?([/?#].*)?$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>
        /// Initializes a new, empty instance of the <see cref="HyperlinkInfo"/> class.
        /// </summary>
        internal HyperlinkInfo()
        {
        }

        /// <summary>
        /// Initializes a hyperlink with its address, display text and title.
        /// </summary>
        internal HyperlinkInfo(string url, string text, string title = null)
        {
            Url = url;
            NewUrl = url;
            Text = text;
            Title = title;
        }

        /// <summary>
        /// Initializes an edit of a hyperlink: the link found by its text or old address gets the new address.
        /// </summary>
        internal HyperlinkInfo(string text, string newUrl, string oldUrl, string title)
        {
            Text = text;
            Url = newUrl;
            NewUrl = newUrl;
            OldUrl = oldUrl;
            Title = title;
        }

        /// <summary>Gets or sets the address of the link.</summary>
        internal string Url { get; set; }

        /// <summary>Gets or sets the display text of the link.</summary>
        internal string Text { get; set; }

        /// <summary>Gets or sets the title (tooltip) of the link.</summary>
        internal string Title { get; set; }

        /// <summary>Gets or sets the address an edit gives the link.</summary>
        internal string NewUrl { get; set; }

        /// <summary>Gets or sets the address of the link an edit replaces.</summary>
        internal string OldUrl { get; set; }

        internal string GetEscapedUrl() => EscapeForScript(Url);

        internal string GetEscapedText() => EscapeForScript(Text);

        internal string GetEscapedTitle() => EscapeForScript(Title);

        internal string GetEscapedNewUrl() => EscapeForScript(NewUrl);

        internal string GetEscapedOldUrl() => EscapeForScript(OldUrl);

        /// <summary>
        /// Returns whether the address can be used for a link: an absolute web, mail, phone or FTP
        /// address, or a host name such as www.example.com (the page adds https:// to it).
        /// </summary>
        internal static bool ValidateUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return false;
            }

            string value = url.Trim();
            if (value.Contains(' '))
            {
                return false;
            }

            int colon = value.IndexOf(':');
            if (colon > 0 && Uri.TryCreate(value, UriKind.Absolute, out Uri uri) && value.StartsWith(uri.Scheme, StringComparison.OrdinalIgnoreCase))
            {
                if (Array.IndexOf(AllowedSchemes, uri.Scheme.ToLowerInvariant()) < 0)
                {
                    return false;
                }

                return uri.Scheme is "mailto" or "tel" ? value.Length > colon + 1 : !string.IsNullOrEmpty(uri.Host);
            }

            return HostPattern.IsMatch(value);
        }

        /// <summary>
        /// Escapes a value for a single-quoted script string literal.
        /// </summary>
        static string EscapeForScript(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            return value.Replace("\\", "\\\\")
                        .Replace("'", "\\'")
                        .Replace("\r", "\\r")
                        .Replace("\n", "\\n")
                        .Replace("</", "<\\/");
        }
    }
}

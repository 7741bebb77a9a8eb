using System.Globalization;
using System.Text.RegularExpressions;

namespace RensaTix.Helpers;

/// <summary>
/// 문자열에서 웹사이트(HTTP/HTTPS) URL만 추출합니다.
/// - 이메일, FTP, 앱 스킴(myapp:// 등)은 제외
/// - 스킴 없는 www.* 도 http://www.*로 정규화
/// - 트레일링 구두점(., , ], }, "' 등) 제거
/// - 괄호/중첩 괄호는 "짝이 맞는 경우만" 유지
/// </summary>
public static class UrlExtractor
{
    // http/https 또는 www.로 시작하는 토큰을 보수적으로 찾음
    // 공백/개행/꺾쇠로 강제 종료하고 괄호는 짝이 맞는 한 단계만 허용하며, ']' 바로 뒤의 '('에서는 끊어
    // '[https://example.com](https://example.com)' 같은 패턴에서 ']'처럼 끊기도록 함
    private static readonly Regex UrlRegex =
        new(
            @"(?:(?:https?):\/\/|www\.)(?:[^\s<>()]|(?<!\])\([^\s<>()]*\))+",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

    private static readonly char[] TrailingPunctuations =
        ['.', ',', ';', ':', '!', '?', '"', '\'', ']', '}', '>', '…'];

    /// <summary>
    /// 텍스트에서 모든 유효한(웹) URL을 추출.
    /// unique=true면 대소문자 무시 중복 제거.
    /// </summary>
    public static IReadOnlyList<string> ExtractWebsiteUrls(string text, bool unique = true)
    {
        // Null, empty or whitespace-only input yields a shared empty array, never null.
        if (string.IsNullOrWhiteSpace(text))
            return Array.Empty<string>();

        var matches = UrlRegex.Matches(text);
        if (matches.Count == 0)
            return Array.Empty<string>();

        var results = new List<string>(matches.Count);

        foreach (Match m in matches)
        {
            var raw = m.Value;

            // 1) 뒤쪽 구두점 제거(연속 허용)
            raw = TrimTrailingPunctuation(raw);

            // 2) 스킴 보정(www.*) + 유효성 검사
            if (TryNormalizeAndValidate(raw, out var normalized))
                results.Add(normalized);
        }

        // Deduplication is case-insensitive over the whole string, so paths differing only in case
        // collapse and the first spelling wins.
        return unique
            ? results.Distinct(StringComparer.OrdinalIgnoreCase).ToList()
            : results;
    }

    /// <summary>단일 URL 추출이 필요할 때 사용(첫 번째 결과 반환).</summary>
    public static bool TryGetFirstWebsiteUrl(string text, out string url)
    {
        // Returns the first URL in text order; url is the empty string, not null, when none is
        // found.
        foreach (var u in ExtractWebsiteUrls(text, unique: true))
        {
            url = u;
            return true;
        }
        url = string.Empty;
        return false;
    }

    /// <summary>
    /// www.*을 http://로 보정하고, 웹(http/https) 절대 URL인지 검증.
    /// 이메일 스타일(user@host) 및 비웹 스킴은 제외.
    /// localhost는 예외적으로 허용.
    /// </summary>
    private static bool TryNormalizeAndValidate(string raw, out string normalized)
    {
        normalized = raw.Trim();

        // www.* → http://www.*
        if (normalized.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
            normalized = "http://" + normalized;

        // Relative or malformed strings fail here before any scheme check.
        if (!Uri.TryCreate(normalized, UriKind.Absolute, out var uri))
            return false;

        // 웹 스킴만
        if (!(uri.Scheme.Equals("http", StringComparison.OrdinalIgnoreCase) ||
              uri.Scheme.Equals("https", StringComparison.OrdinalIgnoreCase)))
            return false;

        // 호스트가 있어야 함
        if (string.IsNullOrWhiteSpace(uri.Host))
            return false;

        // IDN(국제화 도메인) 점검 - 실패 시 제외
        try
        {
            // Hosts that cannot map to ASCII throw and are rejected rather than propagated.
            var idn = new IdnMapping();
            var asciiHost = idn.GetAscii(uri.Host);
            if (string.IsNullOrWhiteSpace(asciiHost)) return false;
        }
        catch
        {
            return false;
        }

        // 이메일 스타일(@) 포함 시 제외 (URI.Host에 '@'는 없겠지만 원본 문자열을 빠르게 체크)
        if (normalized.Contains('@'))
            return false;

        // 도트 없는 호스트는 일반적으로 URL이 아님 (단, localhost는 예외 허용)
        if (!uri.Host.Contains('.') && !uri.Host.Equals("localhost", StringComparison.OrdinalIgnoreCase))
            return false;

        // 정규화된 원본 문자열로 확정 (원본 보존을 위해 ToString() 사용)
        normalized = uri.ToString();
        // The returned string is Uri's canonical form and may differ from the text, for example a
        // lowercased host.
        return true;
    }

    private static string TrimTrailingPunctuation(string s)
    {
        while (s.Length > 0 && TrailingPunctuations.Contains(s[^1]))
            s = s[..^1];
        return s;
    }
}

using System.Text.RegularExpressions;

namespace RensaTix.Helpers
{
    /// <summary>
    /// Text clean-up before text is handed to the speech engine.
    /// </summary>
    public static class StringSanitizers
    {
        static readonly Regex NonAlphanumeric = new Regex(@"[^\p{L}\p{N}\s]", RegexOptions.Compiled);

        /// <summary>
        /// Replaces every character that is not a letter, a digit or white space (symbols,
        /// punctuation, emoji) with replacement; null gives an empty string.
        /// </summary>
        public static string ReplaceNonAlphanumericUnicode(string? input, string replacement)
            => string.IsNullOrEmpty(input) ? string.Empty : NonAlphanumeric.Replace(input, replacement);
    }
}

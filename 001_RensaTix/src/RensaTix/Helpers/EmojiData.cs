namespace RensaTix.Helpers;

/// <summary>
/// One emoji category: its tab icon, its name and the emojis it lists.
/// </summary>
public class EmojiCategory
{
    public string Name { get; set; }
    public string Icon { get; set; }
    public string[] Emojis { get; set; } = Array.Empty<string>();
}

/// <summary>
/// The emoji categories the browser shows, and the recently used emojis kept in the app
/// preferences (newest first, at most MaxRecent).
/// </summary>
public static class EmojiData
{
    const string RecentKey = "RecentEmojis";
    const int MaxRecent = 30;

    public static readonly List<EmojiCategory> Categories = new()
    {
        new EmojiCategory { Name = "Smileys", Icon = "😀", Emojis = new[] { "😀", "😁", "😂", "😊", "😍", "😎", "😢", "😡" } },
        new EmojiCategory { Name = "Gestures", Icon = "👍", Emojis = new[] { "👍", "👎", "👏", "🙏", "👋", "✌️" } },
        new EmojiCategory { Name = "Animals", Icon = "🐶", Emojis = new[] { "🐶", "🐱", "🐻", "🐼", "🐰", "🐧" } },
        new EmojiCategory { Name = "Food", Icon = "🍎", Emojis = new[] { "🍎", "🍕", "🍔", "🍜", "🍰", "☕" } },
        new EmojiCategory { Name = "Symbols", Icon = "❤️", Emojis = new[] { "❤️", "⭐", "🔥", "✅", "❌", "🎉" } },
    };

    public static List<string> GetRecentEmojis()
    {
        var saved = Preferences.Default.Get(RecentKey, string.Empty);
        return saved.Split('\n', StringSplitOptions.RemoveEmptyEntries).ToList();
    }

    public static void AddRecentEmoji(string emoji)
    {
        var recent = GetRecentEmojis();
        recent.Remove(emoji);
        recent.Insert(0, emoji);
        if (recent.Count > MaxRecent)
        {
            recent.RemoveRange(MaxRecent, recent.Count - MaxRecent);
        }
        Preferences.Default.Set(RecentKey, string.Join('\n', recent));
    }
}

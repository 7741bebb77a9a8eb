// Stand-in for the Plugin.Maui.ShellTabBarBadge package: Init keeps the badge style the app sets.
namespace Plugin.Maui.ShellTabBarBadge;

public partial class BadgeOptions
{
    public double FontSize { get; set; } = 10;
    public Color Color { get; set; } = Colors.Red;
    public Color TextColor { get; set; } = Colors.White;
}

public static partial class ShellTabBarBadgeCommunityToolkit
{
    public static BadgeOptions Options { get; private set; } = new();

    public static void Init(Action<BadgeOptions> configure = null)
    {
        var options = new BadgeOptions();
        configure?.Invoke(options);
        Options = options;
    }
}

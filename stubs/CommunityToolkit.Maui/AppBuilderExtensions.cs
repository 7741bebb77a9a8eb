// Stand-in for CommunityToolkit.Maui's UseMauiCommunityToolkit and its Options (popup defaults).
using CommunityToolkit.Maui.Views;

namespace CommunityToolkit.Maui;

public static partial class AppBuilderExtensions
{
    /// <summary>Runs the option set-up; the popup defaults it sets apply to every popup shown afterwards.</summary>
    public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder, Action<Options> options = null)
    {
        options?.Invoke(new Options(builder));
        return builder;
    }
}

public partial class Options
{
    readonly MauiAppBuilder builder;

    internal Options(MauiAppBuilder builder) => this.builder = builder;

    internal static DefaultPopupSettings DefaultPopupSettings { get; private set; } = new();

    internal static DefaultPopupOptionsSettings DefaultPopupOptionsSettings { get; private set; } = new();

    public void SetPopupDefaults(DefaultPopupSettings defaultPopupSettings) => DefaultPopupSettings = defaultPopupSettings ?? new();

    public void SetPopupOptionsDefaults(DefaultPopupOptionsSettings defaultPopupOptionsSettings) => DefaultPopupOptionsSettings = defaultPopupOptionsSettings ?? new();
}

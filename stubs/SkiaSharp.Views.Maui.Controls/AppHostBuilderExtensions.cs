// Stand-in for SkiaSharp.Views.Maui.Controls' UseSkiaSharp hosting call (the app draws with SkiaSharp directly; there are no SkiaSharp views to register).
namespace SkiaSharp.Views.Maui.Controls.Hosting;

public static partial class AppHostBuilderExtensions
{
    public static MauiAppBuilder UseSkiaSharp(this MauiAppBuilder builder) => builder;
}

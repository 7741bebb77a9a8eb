// Stand-in for the platform's window handler: it joins the app's window to the platform and carries the
// app's MauiContext, through which the shell builds the pages of its templated routes (services, DI).
// There is no native window: the platform view is a plain object.
namespace RensaTix.Host.Platform;

public sealed class HostWindowHandler() : Microsoft.Maui.Handlers.ElementHandler<IWindow, object>(new PropertyMapper<IWindow, HostWindowHandler>())
{
    protected override object CreatePlatformElement() => new();
}

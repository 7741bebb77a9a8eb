// Stand-in for the platform's window handler: it joins the app's window to the platform and carries the
// app's MauiContext, through which the shell builds the pages of its templated routes (services, DI), and
// through which MAUI's alert manager finds the platform's dialogs (HostDialogs). Each page placed in the
// window gets a platform handler (HostPageHandler), as the pages a platform shows do, so its dialogs are shown.
// There is no native window or page: the platform views are plain objects.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Handlers;

namespace RensaTix.Host.Platform;

public sealed class HostWindowHandler() : ElementHandler<IWindow, object>(Mapper)
{
    static readonly PropertyMapper<IWindow, HostWindowHandler> Mapper = new()
    {
        [nameof(IWindow.Content)] = (handler, window) => handler.Show(window.Content as Page),
    };

    protected override object CreatePlatformElement() => new();

    protected override void ConnectHandler(object platformView) =>
        ((Window)VirtualView).DescendantAdded += (s, e) => Show(e.Element as Page);

    void Show(Page page)
    {
        if (page == null)
            return;
        if (page.Handler == null)
        {
            var handler = new HostPageHandler();
            handler.SetMauiContext(MauiContext);
            page.Handler = handler;
        }
        foreach (var shown in page.GetVisualTreeDescendants().OfType<Page>().Where(p => p != page))
            Show(shown);
    }
}

/// <summary>The platform handler of a page the window shows.</summary>
public sealed class HostPageHandler() : ViewHandler<IView, object>(new PropertyMapper<IView, HostPageHandler>())
{
    protected override object CreatePlatformView() => new();
}

/// <summary>
/// The window's MauiContext: the app's, whose services also answer the platform's dialog delegates by their keys.
/// </summary>
public sealed class HostMauiContext(MauiContext app, IServiceProvider appServices, HostDialogs dialogs) : IMauiContext, IKeyedServiceProvider
{
    public IServiceProvider Services => this;
    public IMauiHandlersFactory Handlers => app.Handlers;

    public object GetService(Type serviceType) => app.Services.GetService(serviceType);

    public object GetKeyedService(Type serviceType, object serviceKey) =>
        dialogs.ServiceFor(serviceKey) is { } dialog && serviceType.IsInstanceOfType(dialog)
            ? dialog
            : (appServices as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

    public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
        GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"no service {serviceType} for key {serviceKey}");
}

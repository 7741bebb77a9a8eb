// Compiled into the examples and, linked, into the tests.
using Microsoft.Maui;

/// <summary>
/// The handler of the editor's host: it gives the editor's animations (the save popup) an
/// animation manager whose frame clock is off, so they jump to their end at once.
/// </summary>
sealed class HostHandler : IViewHandler, IMauiContext, IServiceProvider, Microsoft.Maui.Animations.ITicker
{
    readonly Microsoft.Maui.Animations.AnimationManager animationManager;

    public HostHandler() => this.animationManager = new Microsoft.Maui.Animations.AnimationManager(this);

    /// <summary>Puts the editor in a host with this handler and lays it out 400x400, as a screen would.</summary>
    public static ContentView Show(Syncfusion.Maui.ImageEditor.SfImageEditor editor)
    {
        var host = new ContentView { Content = editor, Handler = new HostHandler() };
        editor.Measure(400, 400);
        editor.Arrange(new Rect(0, 0, 400, 400));
        return host;
    }

    public bool HasContainer { get; set; }
    public object? ContainerView => null;
    public object? PlatformView => null;
    public IView? VirtualView { get; private set; }
    IElement? IElementHandler.VirtualView => this.VirtualView;
    public IMauiContext? MauiContext => this;
    public IServiceProvider Services => this;
    public IMauiHandlersFactory Handlers => null!;
    public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;
    public void PlatformArrange(Rect frame) { }
    public void SetMauiContext(IMauiContext mauiContext) { }
    public void SetVirtualView(IElement view) => this.VirtualView = (IView)view;
    public void UpdateValue(string property) { }
    public void Invoke(string command, object? args = null) { }
    public void DisconnectHandler() { }
    public object? GetService(Type serviceType) => serviceType == typeof(Microsoft.Maui.Animations.IAnimationManager) ? this.animationManager : null;
    public bool IsRunning => false;
    public bool SystemEnabled => false;
    public int MaxFps { get; set; } = 60;
    public Action? Fire { get; set; }
    public void Start() { }
    public void Stop() { }
}

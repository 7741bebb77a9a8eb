using System;
using Microsoft.Extensions.DependencyInjection;

namespace RensaTix.Services;

/// <summary>
/// One place for pages to hear the soft keyboard show or hide: KeyboardVisibilityChanged forwards
/// the VisibilityChanged event of the ISoftKeyboardService the app registered (nothing is raised
/// where none is registered).
/// </summary>
public sealed class SystemKeyboardVisibilityServiceFactory
{
    static readonly Lazy<SystemKeyboardVisibilityServiceFactory> instanceHolder = new Lazy<SystemKeyboardVisibilityServiceFactory>(() => new SystemKeyboardVisibilityServiceFactory());

    public static SystemKeyboardVisibilityServiceFactory Instance => instanceHolder.Value;

    static ISoftKeyboardService? Service => IPlatformApplication.Current?.Services.GetService<ISoftKeyboardService>();

    public event EventHandler<KeyboardVisibilityChangedEventArgs> KeyboardVisibilityChanged
    {
        add
        {
            if (Service is ISoftKeyboardService service)
                service.VisibilityChanged += value;
        }
        remove
        {
            if (Service is ISoftKeyboardService service)
                service.VisibilityChanged -= value;
        }
    }
}

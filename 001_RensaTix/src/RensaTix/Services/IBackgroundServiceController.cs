namespace RensaTix.Services;

/// <summary>
/// Controls the platform's background service (the shell view model keeps one).
/// </summary>
public interface IBackgroundServiceController
{
}

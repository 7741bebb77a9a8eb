namespace RensaTix.Services;

/// <summary>
/// Registers this device for push notifications.
/// </summary>
public interface INotificationRegistrationService
{
    Task RegisterDeviceAsync(params string[] tags);
}

using RensaTix.Model;

namespace RensaTix.Services;

/// <summary>
/// Hands the action of a tapped push notification to the app (App subscribes to ActionTriggered).
/// </summary>
public interface IPushRensaTixNotificationActionService
{
    event EventHandler<PushRensaTixAction> ActionTriggered;
    void TriggerAction(string action);
}

/// <summary>
/// Maps the action text a notification carries to a PushRensaTixAction and raises ActionTriggered;
/// an action text it does not know is ignored.
/// </summary>
public class PushRensaTixNotificationActionService : IPushRensaTixNotificationActionService
{
    public event EventHandler<PushRensaTixAction> ActionTriggered;

    public void TriggerAction(string action)
    {
        if (Enum.TryParse<PushRensaTixAction>(action, true, out var pushAction))
            ActionTriggered?.Invoke(this, pushAction);
    }
}

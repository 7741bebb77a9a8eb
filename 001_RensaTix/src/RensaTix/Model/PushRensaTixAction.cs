namespace RensaTix.Model;

/// <summary>
/// Actions a push notification can carry.
/// </summary>
public enum PushRensaTixAction
{
    ActionA,
    ActionB
}

namespace DravaRen.Constants
{
    /// <summary>
    /// The "Command" of an "ObroLixEvent" sent to a chat's peers (sent as the member name).
    /// </summary>
    public enum ObroLixEventCommand
    {
        RensaTixSend,
    }
}

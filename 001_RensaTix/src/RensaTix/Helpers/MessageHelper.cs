namespace RensaTix.Helpers;

/// <summary>
/// Names of the commands a chat page runs on its list when asked through a CommandParamData
/// (its Command holds one of these names).
/// </summary>
public static class MessageHelper
{
    /// <summary>Scroll the chat list to its newest item.</summary>
    public const string ScollToBottomCommand = nameof(ScollToBottomCommand);

    /// <summary>Scroll the chat list to the item whose Guid is the CommandParamOption.</summary>
    public const string ScollToEndCommand = nameof(ScollToEndCommand);
}

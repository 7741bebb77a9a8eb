namespace RensaTix.ViewModel;

/// <summary>
/// A peer's chat status as it arrives (JSON) in a "StatusChanged" talk message: how many of the
/// messages it has read.
/// </summary>
public class ObroLixChatStatusEntity
{
    public int ReadCount { get; set; }
}

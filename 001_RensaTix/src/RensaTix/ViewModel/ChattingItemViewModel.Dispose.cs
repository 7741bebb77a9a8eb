namespace RensaTix.ViewModel;

// What the robot tab's chat list (RensaTixRobotManagerViewModel.ChattingList.cs) calls on a row it takes out.
public partial class ChattingItemViewModel : IDisposable
{
    /// <summary>A row taken out of the list lets go of its pictures and its command.</summary>
    public void Dispose()
    {
        CoverImage = null;
        UserImage = null;
        Command = null;
    }
}

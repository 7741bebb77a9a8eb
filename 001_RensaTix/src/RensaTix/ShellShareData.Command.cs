namespace RensaTix
{
    /// <summary>The command a shared navigation carries (e.g. "FeedItemSelect") and its sub-command.</summary>
    public partial class ShellShareData
    {
        public string CommandParam { get; set; }
        public string CommandSubParam { get; set; }
    }
}

namespace RensaTix.ViewModel
{
    /// <summary>
    /// The sender of a chat message, as the chat list knows it.
    /// </summary>
    public class UserInfo
    {
        public string Guid { get; set; }
    }
}

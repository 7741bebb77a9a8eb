namespace RensaTix.Views.SelviMex.Viewer;

/// <summary>
/// A file page's transfer channel: the page turns it off when it goes away.
/// </summary>
public class ChatTransactionController
{
    public bool IsConnected { get; private set; }

    public void SetConnection(bool connect)
    {
        IsConnected = connect;
    }
}

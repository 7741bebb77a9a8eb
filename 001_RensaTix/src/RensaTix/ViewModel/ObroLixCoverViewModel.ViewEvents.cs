namespace RensaTix.ViewModel;

/// <summary>
/// What a cover card's parts hand to the dictionary's handlers: the view data created for a part
/// (with the command its control runs once loaded) and a finished load (its tag and value).
/// </summary>
public partial class ObroLixCoverViewModel
{
    public class ViewObjectData : EventArgs
    {
        public Command<Microsoft.Maui.Controls.Image> LoadedCommand { get; set; }
    }

    public class CompleteEvent : EventArgs
    {
        public string Tag { get; set; }
        public object Value { get; set; }
    }
}

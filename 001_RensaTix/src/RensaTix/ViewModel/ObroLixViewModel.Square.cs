using DravaRen.Helpers;

namespace RensaTix.ViewModel;

/// <summary>
/// The alert service the square-code constructor of ObroLixViewModel is given; the view model only
/// keeps it.
/// </summary>
public interface IAlertService
{
}

/// <summary>
/// Item codes of a square code ("function B item"): SPEED_RAND marks a code with no item part,
/// SCRUM_RAND a general topic; neither is handled further.
/// </summary>
public static class OwnerId
{
    public const string SPEED_RAND = "SPEED_RAND";
    public const string SCRUM_RAND = "SCRUM_RAND";
}

public partial class ObroLixViewModel
{
    /// <summary>Shows a square function code that is not handled further.</summary>
    void MessageBox(string text)
    {
        SystemMessageHelper.ToastMessage(text);
    }

    /// <summary>Hands a square function code on to the card's command.</summary>
    void OnItemtaped(object sender, string functionCode)
    {
        var param = new CommandParamData() { Guid = Guid, CommandParam = functionCode };
        if (Command?.CanExecute(param) == true)
            Command.Execute(param);
    }

    /// <summary>
    /// The session sign key request of the outside signing service: a plain stand-in, no service
    /// is reached here.
    /// </summary>
    Task GetPhoenixSignTokenVercel() => Task.CompletedTask;
}

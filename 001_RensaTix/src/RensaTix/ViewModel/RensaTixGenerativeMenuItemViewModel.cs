using System.Windows.Input;

namespace RensaTix.ViewModel;

/// <summary>
/// One action of a chat message's menu: its icon and text, and the command it runs with its
/// parameter.
/// </summary>
public class RensaTixGenerativeMenuItemViewModel
{
    public ImageSource ItemIcon { get; set; }
    public string ItemText { get; set; }
    public ICommand Command { get; set; }
    public string CommandParam { get; set; }
}

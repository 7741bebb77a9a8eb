using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using System.Windows.Input;
using VelleRio.CloudService.Azure.TableDataEntity;
namespace RensaTix.ViewModel;

/// <summary>
/// View model of PELTAVIASignageRobotManager for one objet. "Save" and "ExitPage" go to the page
/// as ViewActionMessage, with this instance's hash code as the token.
/// </summary>
public partial class PELTAVIASignageRobotManagerViewModel : ObservableObject
{
    [ObservableProperty]
    private string _titleText;

    public ObroLixDataEntity Entity { get; }

    public ICommand NavigateCommand { get; set; }

    public PELTAVIASignageRobotManagerViewModel(ObroLixDataEntity entity)
    {
        Entity = entity;
        TitleText = entity?.Title;
        NavigateCommand = new Command<string>((string param) =>
        {
            switch (param)
            {
                case "Save":
                case "ExitPage":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = param }), this.GetHashCode().ToString());
                    break;
            }
            System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
        });
    }
}

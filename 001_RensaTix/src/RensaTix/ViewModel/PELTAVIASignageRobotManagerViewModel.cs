using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using System.Windows.Input;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
namespace RensaTix.ViewModel;

/// <summary>
/// View model of PELTAVIASignageRobotManager for one objet: its title and description are edited,
/// "Save" stores them in the objet table. "Save" (once stored) and "ExitPage" go to the page as
/// ViewActionMessage, with this instance's hash code as the token.
/// </summary>
public partial class PELTAVIASignageRobotManagerViewModel : ObservableObject
{
    [ObservableProperty]
    private string _titleText;

    [ObservableProperty]
    private string _descriptionText;

    public ObroLixDataEntity Entity { get; }

    public ICommand NavigateCommand { get; set; }

    public PELTAVIASignageRobotManagerViewModel(ObroLixDataEntity entity)
    {
        Entity = entity;
        TitleText = entity?.Title;
        DescriptionText = entity?.Description;
        NavigateCommand = new Command<string>(async (string param) =>
        {
            switch (param)
            {
                case "Save":
                    Entity.Title = TitleText;
                    Entity.Description = DescriptionText;
                    if (!await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(Entity))
                        break;
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = param }), this.GetHashCode().ToString());
                    break;
                case "ExitPage":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = param }), this.GetHashCode().ToString());
                    break;
            }
            System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
        });
    }
}

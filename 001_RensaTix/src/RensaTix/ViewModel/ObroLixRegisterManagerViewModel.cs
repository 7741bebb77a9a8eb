using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using System.Collections.ObjectModel;
using System.Windows.Input;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
namespace RensaTix.ViewModel;

/// <summary>
/// View model of ObroLixRegisterManager. "FindObroLix" looks an objet up by the code typed in
/// ObroLixCodeText (one already among the caller's objets is refused) and links it into the user's collection; "CreateObroLixCode" makes a
/// new objet of the signed-in user with that code and the typed names. "Save" does the mode's work
/// and, when Entity is set, closes the page through a "Save" ViewActionMessage; "ExitPage" closes
/// it. The token is this instance's hash code.
/// </summary>
public partial class ObroLixRegisterManagerViewModel : ObservableObject
{
    readonly ObservableCollection<ObroLixViewModel> _myItems;

    [ObservableProperty]
    private bool _isBusy;

    [ObservableProperty]
    private string _obroLixCodeText;

    [ObservableProperty]
    private string _titleText;

    [ObservableProperty]
    private string _objetNameText;

    [ObservableProperty]
    private double _collectionViewWidth;

    /// <summary>"FindObroLix" or "CreateObroLixCode".</summary>
    public string Mode { get; }

    /// <summary>The objet found or created; read by the caller after "Save".</summary>
    public ObroLixDataEntity Entity { get; private set; }

    public ICommand NavigateCommand { get; set; }

    public ObroLixRegisterManagerViewModel(string mode, ObservableCollection<ObroLixViewModel> myItems)
    {
        Mode = mode;
        _myItems = myItems;
        NavigateCommand = new Command<string>(async (string param) =>
        {
            switch (param)
            {
                case "Save":
                    if (await RegisterAsync())
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString());
                    break;
                case "ExitPage":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
                    break;
            }
            System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
        });
    }

    async Task<bool> RegisterAsync()
    {
        var code = ObroLixCodeText?.Trim();
        if (string.IsNullOrEmpty(code))
            return false;

        if (IsBusy)
            return false;
        IsBusy = true;
        var saved = false;
        try
        {
            switch (Mode)
            {
                case "FindObroLix":
                    if (_myItems?.Any(e => e.ObroLixCode == code) == true)
                        return false;
                    Entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.ObroLixCode == code);
                    if (Entity == null || GlobalParameters.Instance.UserEntity is not { } owner)
                        return false;
                    // The found objet is linked into the user's collection, as the tab's search links one.
                    return saved = await ObroLixServiceManager.Instance.SaveTableDataAsync(new ObroLixMyCollectionDataEntity(Guid.NewGuid().ToString(), owner.RowKey) { Kind = "ObroLix", ItemGuid = Entity.RowKey });
                case "CreateObroLixCode":
                    var user = GlobalParameters.Instance.UserEntity;
                    if (user == null)
                        return false;
                    var entity = new ObroLixDataEntity(Guid.NewGuid().ToString(), user.RowKey)
                    {
                        CreatorGuid = user.RowKey,
                        ObroLixCode = code,
                        Title = TitleText,
                        ObjetName = ObjetNameText,
                    };
                    if (!await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(entity))
                        return false;
                    Entity = entity;
                    return saved = true;
            }
            return false;
        }
        finally
        {
            // A saved objet closes the page: the page stays busy, so a late second tap is not stored again.
            IsBusy = saved;
        }
    }
}

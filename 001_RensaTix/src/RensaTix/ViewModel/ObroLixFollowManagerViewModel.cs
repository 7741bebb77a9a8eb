/*
 * Lists the objets linked to one objet by follow links. The kind chosen at construction decides
 * two things. First, whether links are matched on the partition key (objets this objet follows) or
 * on the row key (objets following it). Second, which side of each link names the other objet.
 * Each other objet is then read by its row key and shown as an ObroLixViewModel. NavigateCommand
 * loads the list on "Opened" and forwards the action button and exit to the popup.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel;

/// <summary>
/// The follow list of an objet for ObroLixFollowManagerPoup: kind "Following" lists the objets it
/// follows, "Follower" the objets following it (follow links are partitioned by the follower with
/// the followed objet as row key).
/// </summary>
public partial class ObroLixFollowManagerViewModel : ObservableObject
{
    readonly ObroLixDataEntity _entity;
    readonly string _kind;

    [ObservableProperty]
    private bool _isBusy;

    [ObservableProperty]
    private bool _canAddFollower;

    [ObservableProperty]
    private string _titleText;

    [ObservableProperty]
    private string _actionText = "확인";

    public ObservableCollection<ObroLixViewModel> ObroLixFollowltems { get; } = new ObservableCollection<ObroLixViewModel>();

    public ICommand NavigateCommand { get; set; }

    public ObroLixFollowManagerViewModel(ObroLixDataEntity entity, string kind)
    {
        _entity = entity;
        _kind = kind;
        // Any kind other than "Following" is treated as the follower list, both for the title and
        // for the queries below.
        TitleText = kind == "Following" ? "팔로잉" : "팔로워";

        // "Save" and "ExitPage" go to the popup as ViewActionMessage with this instance's hash
        // code as the token; "Opened" loads the list.
        NavigateCommand = new Command<string>(async (string param) =>
        {
            switch (param)
            {
                case "Opened":
                    await LoadFollowItems();
                    break;
                // The action button reaches the popup as "Save".
                case "ActionCommand":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString());
                    break;
                case "ExitPage":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
                    break;
            }
            System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
        });
    }

    async Task LoadFollowItems()
    {
        if (_entity == null)
            return;

        IsBusy = true;
        try
        {
            // The list is cleared before querying, so a repeated "Opened" does not duplicate
            // entries.
            ObroLixFollowltems.Clear();
            var links = _kind == "Following"
                ? await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixLinkDataEntity>(e => e.PartitionKey == _entity.RowKey).ToListAsync()
                : await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixLinkDataEntity>(e => e.RowKey == _entity.RowKey).ToListAsync();
            foreach (var link in links)
            {
                // In a following list, the link's row key is the followed objet. In a follower
                // list, the link's partition key is the follower.
                string guid = _kind == "Following" ? link.RowKey : link.PartitionKey;
                var obrolixentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == guid);
                // A link whose objet row is not found is skipped.
                if (obrolixentity == null)
                    continue;
                ObroLixFollowltems.Add(new ObroLixViewModel(obrolixentity, false));
            }
        }
        finally
        {
            // IsBusy is cleared even if a query throws; the exception still leaves this method.
            IsBusy = false;
        }
    }
}

using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using System.Windows.Input;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
namespace RensaTix.ViewModel;

/// <summary>
/// View model of the objet property editors (ObroLixPropertyEditManager and its friends and air
/// posting forms, told apart by EditMode). "Save" writes the edited texts into the objet entity
/// and stores it, then closes the page through a "Save" ViewActionMessage; "ExitPage" closes it
/// unchanged. The token is this instance's hash code. In "EditFriendsMode" it lists the objet's
/// chat friends (its ObroLixUserDataEntity rows, which the objet panel reloads after the edit) on
/// "OnAppearing", and "AddFriends" adds those picked in the friends picker.
/// </summary>
public partial class ObroLixPropertyEditViewModel : ObservableObject
{
    [ObservableProperty]
    private bool _isBusy;

    [ObservableProperty]
    private string _titleText;

    [ObservableProperty]
    private string _descriptionText;

    [ObservableProperty]
    private string _objetNameText;

    [ObservableProperty]
    private string _keywordText;

    public ObroLixDataEntity Entity { get; }

    /// <summary>null for the objet's own properties, "EditFriendsMode" or "AirPostingMode".</summary>
    public string EditMode { get; }

    public ICommand NavigateCommand { get; set; }

    public ObservableCollection<CollabAXIuserViewModel> FriendItems { get; } = new();

    public ObroLixPropertyEditViewModel(ObroLixDataEntity entity, string mode = null)
    {
        Entity = entity;
        EditMode = mode;
        TitleText = entity?.Title;
        DescriptionText = entity?.Description;
        ObjetNameText = entity?.ObjetName;
        KeywordText = entity?.Keyword;

        NavigateCommand = new Command<string>(async (string param) =>
        {
            switch (param)
            {
                case "Save":
                    if (await SaveAsync())
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString());
                    break;
                case "OnAppearing" when EditMode == "EditFriendsMode" && Entity != null:
                    await LoadFriendsAsync();
                    break;
                case "AddFriends" when Entity != null:
                    await AddFriendsAsync();
                    break;
                case "ExitPage":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
                    break;
            }
            System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
        });
    }

    async Task LoadFriendsAsync()
    {
        FriendItems.Clear();
        await foreach (var row in ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixUserDataEntity>(e => e.PartitionKey == Entity.RowKey))
        {
            var user = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == row.RowKey, ["RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID"]);
            if (user != null)
                FriendItems.Add(new CollabAXIuserViewModel(row.RowKey) { UserName = user.UserName, UserEntity = user });
        }
    }

    async Task AddFriendsAsync()
    {
        var picker = new RensaTixObjetFriendsManagerViewModel();
        var result = await Shell.Current.ShowPopupAsync<bool>(new Views.Common.RensaTixObjetFriendsManager(picker));
        if (result.WasDismissedByTappingOutsideOfPopup || !result.Result)
            return;
        foreach (var friend in picker.SelectedCollabPELTAVIAUserltemsList.Where(f => FriendItems.All(i => i.Guid != f.Guid)))
        {
            if (await ObroLixServiceManager.Instance.SaveTableDataAsync(new ObroLixUserDataEntity(friend.Guid, Entity.RowKey) { UserKind = "PELTAVIAUser" }))
                FriendItems.Add(friend);
        }
    }

    async Task<bool> SaveAsync()
    {
        if (Entity == null)
            return false;

        IsBusy = true;
        try
        {
            Entity.Title = TitleText;
            Entity.Description = DescriptionText;
            Entity.ObjetName = ObjetNameText;
            Entity.Keyword = KeywordText;
            // The user's own objet edited through another copy (the objet tab's card's): the one kept at sign-in, which the
            // robot tab's card shows and later jobs save, takes the edit too.
            if (DravaRen.Helpers.GlobalParameters.Instance.ObroLixEntity is { } kept && kept.RowKey == Entity.RowKey)
                (kept.Title, kept.Description, kept.ObjetName, kept.Keyword) = (TitleText, DescriptionText, ObjetNameText, KeywordText);
            return await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(Entity);
        }
        finally
        {
            IsBusy = false;
        }
    }
}

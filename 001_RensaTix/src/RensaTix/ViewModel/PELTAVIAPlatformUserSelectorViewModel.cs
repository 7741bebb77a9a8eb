/*
 * Two paths find a user and both end in AddFoundUserAsync. "DoSearch" or the entry's completion
 * runs SearchUserAsync on SearchText, and "EditObroLixNumber" takes a code from the keypad popup.
 * AddFoundUserAsync runs the lookup with IsBusy set and adds the found user once, preselected and
 * wired to UserItemCommand. "Save" and "ExitPage" are only sent as messages under this instance's
 * hash code, so the listener must register with that same token.
 */
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using System.Collections.ObjectModel;
using System.Windows.Input;
using RensaTix.Views.Common;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
namespace RensaTix.ViewModel;

/// <summary>
/// View model of PELTAVIAPlatformUserSelector: finds platform users by the ID or code typed in SearchText
/// or by the code typed on the number keypad ("EditObroLixNumber"), and lets the caller pick some of
/// them (SelectedCollabPELTAVIAUserltemsList). "Save" and "ExitPage"
/// go to the popup as ViewActionMessage, with this instance's hash code as the token.
/// </summary>
public partial class PELTAVIAPlatformUserSelectorViewModel : ObservableObject
{
    [ObservableProperty]
    private bool _isBusy;

    [ObservableProperty]
    private string _searchText;

    public ObservableCollection<CollabAXIuserViewModel> CollabPELTAVIAUserltems { get; } = new();

    /// <summary>
    /// Built anew on each read from the current IsSelected flags; a user tapped off stays in
    /// CollabPELTAVIAUserltems but drops out of this list.
    /// </summary>
    public List<CollabAXIuserViewModel> SelectedCollabPELTAVIAUserltemsList => CollabPELTAVIAUserltems.Where(e => e.IsSelected).ToList();

    public ICommand NavigateCommand { get; set; }
    public ICommand UserEmailInputCompleteChangedCommand { get; set; }
    /// <summary>
    /// Given to every added item as its Command, so a tap on that item comes back here with the
    /// item's CommandParamData.
    /// </summary>
    ICommand UserItemCommand { get; set; }

    public PELTAVIAPlatformUserSelectorViewModel()
    {
        NavigateCommand = new Command<string>(async (string param) =>
        {
            switch (param)
            {
                case "DoSearch":
                    await SearchUserAsync();
                    break;
                case "EditObroLixNumber":
                    var keypadViewModel = new NumberInputModeManagerViewModel();
                    var result = await Shell.Current.ShowPopupAsync<bool>(new NumberInputModeManager(keypadViewModel));
                    // Only a confirmed keypad (result true, not dismissed by tapping outside)
                    // looks up a user; the code is read from the keypad view model after the popup
                    // closes.
                    if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
                    {
                        string code = keypadViewModel.ObroLixCode;
                        await AddFoundUserAsync(() => ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.ObroLixCode == code));
                    }
                    break;
                case "Save":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString());
                    break;
                case "ExitPage":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
                    break;
            }
            // Traced for every param, including ones that match no case.
            System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
        });
        UserEmailInputCompleteChangedCommand = new Command(async () => await SearchUserAsync());
        // A tap on a found user toggles its selection.
        UserItemCommand = new Command<CommandParamData>((CommandParamData param) =>
        {
            // Matched by Guid; a null param or an unknown Guid changes nothing.
            var item = CollabPELTAVIAUserltems.FirstOrDefault(e => e.Guid == param?.Guid);
            if (item != null)
                item.IsSelected = !item.IsSelected;
        });
    }

    async Task SearchUserAsync()
    {
        // Trimming makes whitespace-only text count as empty, so no lookup runs for it.
        var text = SearchText?.Trim();
        if (string.IsNullOrEmpty(text))
            return;

        // The text is tried first as a user ID and, only when that gives null, as an ObroLixCode;
        // typed " 1234 " is tried as "1234" both times.
        await AddFoundUserAsync(async () => await ObroLixServiceManager.Instance.GetPELTAVIAPlatformUserSignInItemEntityAsync(ObroLixServiceManager.UserDataQueryKind.UserID, text)
            ?? await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.ObroLixCode == text));
    }

    /// <summary>The user the lookup finds joins the found list once, selected.</summary>
    async Task AddFoundUserAsync(Func<Task<PELTAVIAPlatformUserSignInItemEntity>> lookup)
    {
        IsBusy = true;
        try
        {
            // An exception from the lookup is caught below and only its message traced; the list
            // is left as it was.
            var entity = await lookup();
            // Checked against the Guid of every existing item; a user found a second time is not
            // added again, and its current selection is kept.
            if (entity != null && !CollabPELTAVIAUserltems.Any(e => e.Guid == entity.RowKey))
            {
                CollabPELTAVIAUserltems.Add(new CollabAXIuserViewModel(entity.RowKey)
                {
                    PartitionKey = entity.PartitionKey,
                    UserEntity = entity,
                    UserName = entity.UserName,
                    UserPhotoThumbnail = entity.UserPhotoThumbnail,
                    IsSelected = true,
                    Command = UserItemCommand,
                });
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.WriteLine(ex.Message);
        }
        finally
        {
            // Runs whether the lookup found a user, found none or threw, so the busy state never
            // sticks.
            IsBusy = false;
        }
    }
}

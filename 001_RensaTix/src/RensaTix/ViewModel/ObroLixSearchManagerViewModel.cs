using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using System.Collections.ObjectModel;
using System.Web;
using System.Windows.Input;
using CommunityToolkit.Maui.Extensions;
using DravaRen.Helpers;
using RensaTix.Views.Common;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
namespace RensaTix.ViewModel;

/// <summary>
/// View model of ObroLixSearchManagerPopup. "DoSearch" looks the search text up as an objet code or
/// objet name and lists what it finds ("QueryObjetIndex" and "ScanObroLix" search the code typed on the
/// keypad or read from a QR code); a tap on a result makes it CurrentObroLixSearchResultItemViewModel.
/// "Save" and "ExitPage" go to the popup as ViewActionMessage, with this instance's hash code as the
/// token.
/// </summary>
public partial class ObroLixSearchManagerViewModel : ObservableObject
{
    [ObservableProperty]
    private bool _isBusy;

    [ObservableProperty]
    private string _searchText;

    [ObservableProperty]
    private string _searchTitleText;

    [ObservableProperty]
    private string _titleText;

    [ObservableProperty]
    private string _descriptionText;

    /// <summary>"ObroLix" or "SelviMex": what the caller searches for (objets, or stories by objet code or title).</summary>
    public string SearchKind { get; }

    public ObservableCollection<ObroLixViewModel> ObroLixSearchResultItems { get; } = new();

    /// <summary>The result last tapped (an empty item while none is); read by the caller after "Save".</summary>
    public ObroLixViewModel CurrentObroLixSearchResultItemViewModel { get; private set; } = new();

    ICommand SelectResultCommand { get; }

    public ICommand NavigateCommand { get; set; }

    public ObroLixSearchManagerViewModel(string kind)
    {
        SearchKind = kind;
        SelectResultCommand = new Command<CommandParamData>((CommandParamData param) =>
        {
            foreach (var item in ObroLixSearchResultItems)
                item.IsSelected = item.Guid == param?.Guid;
            CurrentObroLixSearchResultItemViewModel = ObroLixSearchResultItems.FirstOrDefault(e => e.IsSelected) ?? new();
        });
        NavigateCommand = new Command<string>(async (string param) =>
        {
            switch (param)
            {
                case "DoSearch":
                    await DoSearchAsync();
                    break;
                case "QueryObjetIndex":
                    var keypadViewModel = new NumberInputModeManagerViewModel();
                    var result = await Shell.Current.ShowPopupAsync<bool>(new NumberInputModeManager(keypadViewModel));
                    if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
                    {
                        SearchText = keypadViewModel.ObroLixCode;
                        await DoSearchAsync();
                    }
                    break;
                case "ScanObroLix":
                    var reader = new QRCodeReader();
                    await Shell.Current.Navigation.PushModalAsync(reader, false);
                    if (Uri.TryCreate(await reader.ResultTask, UriKind.Absolute, out var uri))
                    {
                        var query = HttpUtility.ParseQueryString(uri.Query);
                        SearchText = query.Get("code");
                        if (string.IsNullOrEmpty(SearchText))
                            SearchText = query.Get("obrolixcode");
                        await DoSearchAsync();
                    }
                    break;
                case "Save":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString());
                    break;
                case "ExitPage":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
                    break;
            }
            System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
        });
    }

    async Task DoSearchAsync()
    {
        var text = SearchText?.Trim();
        if (string.IsNullOrEmpty(text))
            return;

        IsBusy = true;
        try
        {
            ObroLixSearchResultItems.Clear();
            CurrentObroLixSearchResultItemViewModel = new();
            if (SearchKind == "SelviMex")
            {
                // As the story tab's code entry: another user's story is found only when it is shared; the first match by code, else by title, that passes is taken.
                Func<SelviMexDataEntity, bool> found = s => s.AccessLevel is "PublicShareAuth" or "AllMemberShareAuth" or "MemberShareAuth" || s.PartitionKey == GlobalParameters.Instance.UserEntity?.RowKey;
                var story = await ObroLixServiceManager.Instance.GetTableDataAsync<SelviMexDataEntity>(e => e.ObroLixCode == text).FirstOrDefaultAsync(found)
                            ?? await ObroLixServiceManager.Instance.GetTableDataAsync<SelviMexDataEntity>(e => e.TitleText == text).FirstOrDefaultAsync(found);
                if (story != null)
                {
                    ObroLixSearchResultItems.Add(new ObroLixViewModel
                    {
                        SelviMexEntity = story,
                        Guid = story.RowKey,
                        TitleText = story.TitleText,
                        DescriptionText = story.AbstractText,
                        Date = DateTimeFormat.EasyFormat(story.DocumentCreationTimeStamp, DateTimeKind.Utc),
                        ObroLixCode = story.ObroLixCode,
                        ObroLixClassCode = story.ObroLixClassCode,
                        CommandParam = new CommandParamData() { Guid = story.RowKey, CommandParam = "Select" },
                        Command = SelectResultCommand
                    });
                }
                return;
            }
            var entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.ObroLixCode == text)
                         ?? await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.ObjetName == text);
            if (entity != null)
            {
                var owner = AppUtilityHelper.GetObroLixOwner(entity);
                ObroLixSearchResultItems.Add(new ObroLixViewModel(entity, false)
                {
                    Command = SelectResultCommand,
                    ObjetOwner = await SCUtility.Instance.GetUserNameByGuidAsync(owner),
                    ObjetOwnerTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(owner),
                    // The kind's name as the objet's panel gives it.
                    ObjetKindText = entity.Kind switch { "RensaTix" => "챗엑시", "MemberObjet" => "멥버오브제", "ManagedObjet" => "관리형오브제", _ => "오브제" }
                });
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.WriteLine(ex.Message);
        }
        finally
        {
            IsBusy = false;
        }
    }
}

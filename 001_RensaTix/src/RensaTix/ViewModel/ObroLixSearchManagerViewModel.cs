using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using System.Collections.ObjectModel;
using System.Windows.Input;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
namespace RensaTix.ViewModel;

/// <summary>
/// View model of ObroLixSearchManagerPopup. "DoSearch" looks the search text up as an objet code or
/// objet name and lists what it finds; "Save" and "ExitPage" go to the popup as ViewActionMessage,
/// with this instance's hash code as the token.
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

    /// <summary>"ObroLix" or "SelviMex": what the caller searches for.</summary>
    public string SearchKind { get; }

    public ObservableCollection<ObroLixHistoryItemViewModel> ObroLixSearchResultItems { get; } = new();

    public ICommand NavigateCommand { get; set; }

    public ObroLixSearchManagerViewModel(string kind)
    {
        SearchKind = kind;
        NavigateCommand = new Command<string>(async (string param) =>
        {
            switch (param)
            {
                case "DoSearch":
                    await DoSearchAsync();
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
            var entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.ObroLixCode == text)
                         ?? await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.ObjetName == text);
            if (entity != null)
            {
                ObroLixSearchResultItems.Add(new ObroLixHistoryItemViewModel(entity) { Guid = entity.RowKey, TitleText = entity.Title, AbstractText = entity.Description });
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

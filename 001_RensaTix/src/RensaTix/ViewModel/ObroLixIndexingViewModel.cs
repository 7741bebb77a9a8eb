using CommunityToolkit.Mvvm.ComponentModel;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel;

/// <summary>
/// One row of the user's ObroLix codes (an indexing record): the texts shown and the record they
/// come from. Setting a text changes only the row; Update tells the row's views to show the texts
/// again.
/// </summary>
public partial class ObroLixIndexingViewModel : ObservableObject
{
    public ObroLixIndexingDataEntity Entity { get; set; }

    public string ObroLixName { get; set; }
    public string ObroLixClassCode { get; set; }
    public string ObroLixCode { get; set; }
    public string ObroLixID { get; set; }
    public string Keyword { get; set; }
    public string Comment { get; set; }
    public string RegDate { get; set; }
    public string Status { get; set; }

    public void Update()
    {
        OnPropertyChanged(string.Empty);
    }
}

using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;
using VelleRio.CloudService.Azure.TableDataEntity;
using System;

namespace RensaTix.ViewModel;

// One objet shown as a search result / info header: its cover, owner and texts, filled by the caller.
public partial class ObroLixSearchItemViewModel : ObservableObject
{
    public ObroLixSearchItemViewModel(string guid)
    {
        Guid = guid;
    }

    public string Guid { get; set; }
    public DateTimeOffset Date { get; set; }
    public string TitleText { get; set; }
    public string AbstractText { get; set; }
    public string TimeStamp { get; set; }
    public ImageSource CoverImage { get; set; }
    public ImageSource UserTImage { get; set; }
    public string User { get; set; }
    public string ObroLixKind { get; set; }
    public ObroLixDataEntity Entity { get; set; }
}

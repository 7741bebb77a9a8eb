using CommunityToolkit.Mvvm.ComponentModel;

namespace RensaTix.ViewModel;

/// <summary>
/// Time-line popup model: the calendar shows (and selects) the date of the timestamp it was
/// opened with, in that timestamp's own offset.
/// </summary>
public partial class TimeLineBandViewModel : ObservableObject
{
    [ObservableProperty]
    private DateTime? _currentDate;

    public TimeLineBandViewModel(DateTimeOffset timestamp)
    {
        CurrentDate = timestamp.Date;
    }
}

using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using RensaTix.Models;
using RensaTix.Services;

namespace RensaTix.ViewModel;

public partial class KoreaAddressSearchViewModel : ObservableObject
{
    private readonly KoreaAddressService _service;

    [ObservableProperty]
    private string searchQuery;

    [ObservableProperty]
    private bool isBusy;

    public KoreaAddressSearchViewModel(KoreaAddressService service)
    {
        _service = service;
        // Created once; views keep this same instance and only see its contents change.
        Results = [];
    }

    public ObservableCollection<KoreaAddressResult> Results { get; }

    [RelayCommand]
    public async Task SearchAsync()
    {
        // Empty or whitespace queries do nothing, so earlier results stay listed.
        if (string.IsNullOrWhiteSpace(SearchQuery)) return;

        // Set before the await so a bound indicator shows while the service runs; reset in the
        // finally block, so an exception from the service also clears it.
        IsBusy = true;
        try
        {
            Results.Clear();

            var links = await _service.SearchAsync(SearchQuery);
            foreach (var item in links)
                Results.Add(item);
        }
        finally
        {
            IsBusy = false;
        }
    }

    [RelayCommand]
    public void Clear()
    {
        SearchQuery = string.Empty;
        Results.Clear();
    }
}

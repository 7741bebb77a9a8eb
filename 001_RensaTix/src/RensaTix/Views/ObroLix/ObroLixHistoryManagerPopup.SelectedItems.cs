using RensaTix.Model;
using RensaTix.Services;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Layouts;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;



namespace RensaTix.Views.ObroLix;

public partial class ObroLixHistoryManagerPopup : Popup<bool>
{
    public ObroLixHistoryManagerPopup()
    {
        InitializeComponent();
        // Bindings in the XAML resolve against the popup itself, not a separate view model.
        BindingContext = this;
    }

    public List<ObroLixHistoryItemViewModel> GetAllSelectedItems()
    {
        // If ItemsSource is unset or is not a sequence of ObroLixHistoryItemViewModel, the cast
        // yields null and an empty list is returned instead.
        var itemsSource = obrolixHistoryCollection.ItemsSource as IEnumerable<ObroLixHistoryItemViewModel>;

        return itemsSource?
            .Where(item => item.IsSelected)
            .ToList() ?? new List<ObroLixHistoryItemViewModel>();
    }
}

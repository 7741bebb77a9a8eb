/*
 * Hosts a page that hands back-button presses to its bound view model.
 */
using RensaTix.Helpers;
using RensaTix.Model;
using RensaTix.ViewModel;
using Microsoft.Maui.Controls;

namespace RensaTix.Views.PELTAVIAMessage;

public partial class PELTAVIAMessageManager : ContentPage
{

    public PELTAVIAMessageManager()
    {
        try
        {
            InitializeComponent();
        }
        catch (Exception ex)
        {
            // XAML load failures are logged, not thrown, so construction still completes.
            LogHelper.CreateLogWithException("Error", GetType().Name, ex);
        }
    }

    public bool BackButtonPressed()
    {
        // Returns true either way, marking the press handled even without this view model.
        if (BindingContext is PELTAVIAMessageManagerViewModel viewModel)
        {
            viewModel.BackButtonPressed();
            return true;
        }
        return true;
    }
}

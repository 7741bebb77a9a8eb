using System;
using System.Diagnostics;
using Plugin.Maui.Audio;
using LocalizationResourceManager.Maui;
using Syncfusion.Maui.ProgressBar;
using RensaTix.ViewModel;

namespace RensaTix;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ObroLixSocialFeedManager : ContentPage
{
    #region INotifyPropertyChanged
    /// <summary>
    /// Logs every property change name to the debug output after the base handling runs.
    /// </summary>
    protected override void OnPropertyChanged(string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        Debug.WriteLine(propertyName);
    }

    #endregion

    #region Transfer progress
    /// <summary>
    /// Builds the transfer bar, its label and the navigate button with no source of their own, so
    /// each binding resolves against the inherited BindingContext, which must be a
    /// SelviMexContentEditorViewModel for the typed lambdas to apply.
    /// </summary>
    private View CreateTransferProgressView()
    {
        var progressBar = new SfLinearProgressBar();
        // While IsTransferModeIndeterminate is true the bar animates without an end, so Progress
        // is not shown.
        progressBar.SetBinding(SfLinearProgressBar.IsIndeterminateProperty, static (SelviMexContentEditorViewModel vm) => vm.IsTransferModeIndeterminate);
        progressBar.SetBinding(SfLinearProgressBar.ProgressProperty, static (SelviMexContentEditorViewModel vm) => vm.Progress);

        var progressLabel = new Label();
        progressLabel.SetBinding(Label.TextProperty, static (SelviMexContentEditorViewModel vm) => vm.ProgressText);

        var navigateButton = new Button();
        // By name: the command is generated ([RelayCommand]), which the typed-binding generator cannot see.
        navigateButton.SetBinding(Button.CommandProperty, nameof(SelviMexContentEditorViewModel.NavigateCommand));

        return new VerticalStackLayout
        {
            Children = { progressBar, progressLabel, navigateButton }
        };
    }

    #endregion
}

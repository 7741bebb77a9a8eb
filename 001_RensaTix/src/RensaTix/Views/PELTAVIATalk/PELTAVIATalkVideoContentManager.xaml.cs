using CommunityToolkit.Mvvm.Messaging;
using RensaTix.ViewModel;

namespace RensaTix.Views.PELTAVIATalk;

public partial class PELTAVIATalkVideoContentManager : ContentPage
{
    public PELTAVIATalkVideoContentManager(PELTAVIATalkVideoContentManagerViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;
        Loaded += _Loaded;
        Unloaded += _Unloaded;
    }

    private void _Loaded(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);
    }

    private void _Unloaded(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
        mediaElement.Stop();
    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "Save":
            case "ExitPage":
                try
                {
                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                }
                break;
        }
    }
}

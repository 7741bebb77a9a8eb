/*
 * Modal page that reports through ResultTask whether the user saved or left. While loaded, it
 * listens for ViewActionMessage on a channel keyed by its view model's hash code, then completes
 * the result and pops itself.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;

namespace RensaTix.Views.PELTAVIATalk;

public partial class WriteToSelviMexManager : ContentPage
{
    // 💡 확인 대화상자 응답을 기다리기 위한 TCS
    public Task<bool> ResultTask => _resultTcs.Task;
    /// <summary>
    /// RunContinuationsAsynchronously stops an awaiting caller from resuming inline inside
    /// OnViewAction before PopModalAsync runs.
    /// </summary>
    private readonly TaskCompletionSource<bool> _resultTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public WriteToSelviMexManager(WriteToSelviMexManagerViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;

        this.Loaded += _Loaded;
        this.Unloaded += _Unloaded;
    }

    private void _Unloaded(object sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private void _Loaded(object sender, EventArgs e)
    {
        // Clearing first means a repeated Loaded leaves a single registration.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // Only messages sent with this token arrive; with no BindingContext the token is an empty
        // string.
        WeakReferenceMessenger.Default.Register<object, ViewActionMessage, string>(this, BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);
    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "Save":
            {
                try
                {
                    // Only the first Save or ExitPage sets the result; later TrySetResult calls do
                    // nothing.
                    _resultTcs.TrySetResult(true);
                    await Navigation.PopModalAsync();
                }
                catch (Exception ex)
                {

                }
                break;
            }
            case "ExitPage":
            {
                try
                {
                    _resultTcs.TrySetResult(false);
                    await Navigation.PopModalAsync();
                }
                catch (Exception ex)
                {

                }
                break;
            }
        }

    }
}

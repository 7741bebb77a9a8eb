/*
 * Runs a modal page that hands its outcome to the code that opened it through an awaitable task.
 * While loaded, the page listens for view action messages whose token is the binding context's
 * hash code. A "Save" message completes the task with OK and SaveComplete, "ExitPage" completes it
 * with Cancel, and either one then closes the page. Width changes of the list are copied into the
 * view model.
 */
using System.Threading.Tasks;
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;
using Syncfusion.Maui.ProgressBar;

namespace RensaTix;

public partial class ObroLixRegisterManager : ContentPage
{
    /// <summary>
    /// Callers await this for the outcome; the first Save or ExitPage message decides it.
    /// </summary>
    public Task<CommonReturnResult> ResultTask => _resultTcs.Task;

    /// <summary>
    /// RunContinuationsAsynchronously keeps awaiting code from running inside TrySetResult, so
    /// PopModalAsync still runs right after it.
    /// </summary>
    private readonly TaskCompletionSource<CommonReturnResult> _resultTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);
    public ObroLixRegisterManager(ObroLixRegisterManagerViewModel viewmodel)
    {
        
        InitializeComponent();
        BindingContext = viewmodel;

        this.Loaded += ObroLixRegisterManager_Loaded;
        this.Unloaded += ObroLixRegisterManager_Unloaded;
    }

    private void ObroLixRegisterManager_Unloaded(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private void ObroLixRegisterManager_Loaded(object? sender, EventArgs e)
    {
        // Clearing first avoids a duplicate registration when Loaded fires more than once.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // The token ties this page to its own view model instance, so actions sent for other pages
        // are not received.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, this.BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);
    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "Save":
                try
                {

                    var result = new CommonReturnResult { Status = "OK", Command = "SaveComplete" };

                    // TrySetResult returns false instead of throwing if a result was already set.
                    _resultTcs.TrySetResult(result);

                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                }
                break;
            case "ExitPage":
                try
                {
                    var result = new CommonReturnResult { Status = "Cancel", Command = "Cancel" };

                    _resultTcs.TrySetResult(result);

                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                }
                break;
        }

    }

    private void CollectionView_SizeChanged(object sender, EventArgs e)
    {
        // Does nothing when the binding context is not this view model type.
        var viewModel = BindingContext as ObroLixRegisterManagerViewModel;
        if (viewModel != null)
        {
            // The list width is taken from selvimexStoryContainer rather than the sender, so the
            // view model gets the container's width.
            viewModel.CollectionViewWidth = selvimexStoryContainer.Width;
        }
    }
}

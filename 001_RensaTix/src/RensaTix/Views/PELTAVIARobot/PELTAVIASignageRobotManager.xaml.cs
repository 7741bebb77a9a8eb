/*
 * A modal page that reports whether the user saved or exited through ResultTask. While loaded, it
 * receives view-action messages sent with its view model's hash code as the token. "Save"
 * completes the result with true and "ExitPage" with false, then the page pops itself.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Threading.Tasks;

namespace RensaTix.Views.PELTAVIARobot;

public partial class PELTAVIASignageRobotManager : ContentPage
{
    /// <summary>
    /// Continuations run asynchronously, so callers awaiting ResultTask don't resume inside the
    /// message handler before PopModalAsync begins.
    /// </summary>
    private readonly TaskCompletionSource<bool> _resultTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

    public Task<bool> ResultTask => _resultTcs.Task;

    public PELTAVIASignageRobotManager(PELTAVIASignageRobotManagerViewModel viewmodel)
    {
        InitializeComponent();

        BindingContext = viewmodel;
        this.Loaded += _Loaded;
        this.Unloaded += _Unloaded;
    }
    private void _Unloaded(object sender, EventArgs e) {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }
    private void _Loaded(object sender, EventArgs e)
    {
        // Clearing first means a repeated Loaded event doesn't register the same message type and
        // token twice, which the messenger would reject.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);
    }
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "Save":
                try
                {
                    // TrySetResult means only the first command sets the result.
                    _resultTcs.TrySetResult(true);
                    await Navigation.PopModalAsync();
                }
                catch (Exception) { }
                break;
            case "ExitPage":
                try
                {
                    _resultTcs.TrySetResult(false);
                    await Navigation.PopModalAsync();
                }
                catch (Exception) { }
                break;
        }
    }
}

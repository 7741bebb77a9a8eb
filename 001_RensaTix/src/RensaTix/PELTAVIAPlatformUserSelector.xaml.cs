/*
 * Shows a popup that yields true or false. On opening it subscribes to ViewActionMessage under a
 * token made from its view model's hash code, so only messages sent with that token reach it, and
 * it unsubscribes on closing. A Save message completes ResultTask with true and closes the popup
 * with true; ExitPage does the same with false.
 */
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.Models;
using RensaTix.ViewModel;

namespace RensaTix;

public partial class PELTAVIAPlatformUserSelector : CommunityToolkit.Maui.Views.Popup<bool>
{
    public Task<bool> ResultTask => _resultTcs.Task;
    /// <summary>
    /// Only the first TrySetResult counts, and continuations run asynchronously rather than inside
    /// OnViewAction.
    /// </summary>
    private readonly TaskCompletionSource<bool> _resultTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);
    public PELTAVIAPlatformUserSelector(PELTAVIAPlatformUserSelectorViewModel viewModel)
	{
		InitializeComponent();          // 이거 XAML 파일에서 BindingContext Binding 함.
        BindingContext = viewModel;     // 이렇게 ViewModel 연결해도 됨...
        Closed += Popup_Closed;
        Opened += Popup_Opened;
    }

    private void Popup_Closed(System.Object sender, System.EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private void Popup_Opened(System.Object sender, System.EventArgs e)
    {
        // Clears any earlier registration, since registering twice for the same message type and
        // token throws.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<RensaTix.ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString() ?? "", OnViewAction);
    }

    async void OnViewAction(object recipient, ViewActionMessage message)
    {
        CommandParamData param = message.Value;
        System.Diagnostics.Trace.WriteLine($"{this.GetType().Name} - OnViewAction CommandParam={param.CommandParam}, CommandSubParam={param.CommandSubParam}, CommandParamOption={param.CommandParamOption}");

        switch (param.CommandParam)
        {
            case "Save":

                try
                {
                    // The result is set before closing, so ResultTask completes even if CloseAsync
                    // throws.
                    _resultTcs.TrySetResult(true);

                    // The close is cancelled after five seconds, and the resulting exception is
                    // caught below.
                    var source = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(true, source.Token);
                }
                catch (Exception)
                {

                }
                break;

            case "ExitPage":

                
                try
                {
                    _resultTcs.TrySetResult(false);

                    var source = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(false, source.Token);
                }
                catch (Exception)
                {

                }
                break;
        }
    }
}

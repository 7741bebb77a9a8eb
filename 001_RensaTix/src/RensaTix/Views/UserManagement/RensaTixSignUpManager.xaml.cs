/*
 * A modal sign-up page hands its outcome to the page that opened it through ResultTask, which
 * completes when a "Save" or "ExitPage" view-action message arrives, after which the modal is
 * popped. While loaded, the page listens on the default weak-reference messenger under a token
 * built from its binding context's hash code, so only messages sent with that token reach it.
 * Checkbox handlers pass contract choices to the view model: ticking shows a document and
 * unticking clears agreement.
 */
namespace RensaTix.Views.UserManagement;

using System.Diagnostics;
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;
using VelleRio.CloudService.Azure.TableDataEntity;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RensaTixSignUpManager : ContentPage {

    /// <summary>
    /// 暴露給父頁面 await 的結果 Task
    /// </summary>
    public Task<PELTAVIAPlatformUserSignInItemEntity?> ResultTask => _resultTcs.Task;

    /// <summary>
    /// RunContinuationsAsynchronously stops the awaiting parent's continuation from running inline
    /// inside the TrySetResult call in OnViewAction.
    /// </summary>
    private readonly TaskCompletionSource<PELTAVIAPlatformUserSignInItemEntity?> _resultTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public RensaTixSignUpManager() {
        InitializeComponent();

        this.Loaded += _Loaded;
        this.Unloaded += _Unloaded;
    }

    private void _Unloaded(object? sender, EventArgs e) {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private void _Loaded(object? sender, EventArgs e) {
        // Loaded can fire again and the binding context may have changed, so the old registration
        // is dropped before registering under a freshly computed token.
        WeakReferenceMessenger.Default.UnregisterAll(this); //移除之間的註冊
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, this.BindingContext?.GetHashCode().ToString() ?? "",
           OnViewAction);
    }

    private async void OnViewAction(object recipient, ViewActionMessage message) {
        CommandParamData data = message.Value;

        switch (data.CommandParam) {
            case "Save":
                try {
                    // The as cast yields null when the payload is not an entity, and TrySetResult
                    // ignores any call after the first, so the first message decides the result.
                    _resultTcs.TrySetResult(data.Data as PELTAVIAPlatformUserSignInItemEntity);
                    await Navigation.PopModalAsync();
                }
                catch (Exception ex) {
                    
                }
                break;
            case "ExitPage":
                try {
                    _resultTcs.TrySetResult(data.Data as PELTAVIAPlatformUserSignInItemEntity);
                    await Navigation.PopModalAsync();
                }
                catch (Exception ex) {

                }

                break;
        }
    }

    protected override bool OnBackButtonPressed() {
        Trace.WriteLine("OnBackButtonPressed");
        // Returning true consumes the back press, so the page closes only through the Save or
        // ExitPage messages that complete ResultTask.
        return true;
    }


    /// <summary>
    /// Nothing happens unless the binding context is the sign-up view model; unticking any of the
    /// three boxes calls the same ClearContractAgreement.
    /// </summary>
    private async void eulaText_CheckedChanged(object sender, CheckedChangedEventArgs e) {
        var viewmodel = BindingContext as RensaTixSignUpManagerViewModel;
        if (viewmodel != null) {
            if (e.Value) {
                await viewmodel.ShowEula();
            }
            else {
                await viewmodel.ClearContractAgreement();
            }
        }
    }

    private async void serviceagreeText_CheckedChanged(object sender, CheckedChangedEventArgs e) {
        var viewmodel = BindingContext as RensaTixSignUpManagerViewModel;
        if (viewmodel != null) {
            if (e.Value) {
                await viewmodel.ShowServiceAgrment();
            }
            else {
                await viewmodel.ClearContractAgreement();
            }
        }
    }

    private async void privacyText_CheckedChanged(object sender, CheckedChangedEventArgs e) {
        var viewmodel = BindingContext as RensaTixSignUpManagerViewModel;
        if (viewmodel != null) {
            if (e.Value) {
                await viewmodel.ShowPrivacyPolicy();
            }
            else {
                await viewmodel.ClearContractAgreement();
            }
        }
    }
}

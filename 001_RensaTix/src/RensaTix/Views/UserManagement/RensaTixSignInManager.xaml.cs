namespace RensaTix.Views.UserManagement;

using System.Diagnostics;
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;

/// <summary>
/// The sign-in page. Shown as the shell's sign-in route, or pushed as a modal whose outcome the
/// caller awaits through ResultTask: Status "OK" with Command "SignInSuccess" (Data: the signed-in
/// user's entity) or "GoToSignUp".
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RensaTixSignInManager : ContentPage {

    public Task<CommonReturnResult?> ResultTask => _resultTcs.Task;

    private readonly TaskCompletionSource<CommonReturnResult?> _resultTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public RensaTixSignInManager() {
        InitializeComponent();

        this.Loaded += _Loaded;
        this.Unloaded += _Unloaded;
    }

    private void _Unloaded(object? sender, EventArgs e) {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private void _Loaded(object? sender, EventArgs e) {
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, this.BindingContext?.GetHashCode().ToString() ?? "",
           OnViewAction);
    }

    private async void OnViewAction(object recipient, ViewActionMessage message) {
        CommandParamData data = message.Value;

        switch (data.CommandParam) {
            case "SignInSuccess":
            case "GoToSignUp":
                var result = new CommonReturnResult { Status = "OK", Command = data.CommandParam, Data = data.Data };
                if (_resultTcs.TrySetResult(result) && Navigation.ModalStack.Contains(this)) {
                    await Navigation.PopModalAsync();
                }
                else {
                    // Shown as the shell's sign-in route: the page opens the sign-up itself, the shell's
                    // "SignIn" handler takes the signed-in (or new) user, and the main tabs show.
                    var user = data.CommandParam == "SignInSuccess" ? data.Data : await SignUpAsync();
                    if (user != null) {
                        WeakReferenceMessenger.Default.Send(new MessageData() { Command = "SignInSucess", Data = user }, "SignIn");
                        await Shell.Current.GoToAsync("//MainTab");
                    }
                }
                break;
        }
    }

    private async Task<object?> SignUpAsync() {
        var signup = new RensaTixSignUpManager();
        await Navigation.PushModalAsync(signup);
        return await signup.ResultTask;
    }

    protected override bool OnBackButtonPressed() {
        Trace.WriteLine("OnBackButtonPressed");
        return true;
    }
}

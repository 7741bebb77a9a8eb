/*
 * A modal page that takes its view model by injection and, while loaded, receives
 * ViewActionMessage sent under a token built from that view model's hash code. The command
 * parameter decides the action: close the modal, focus a password entry, or, after account
 * deletion, also tell the shell. The registration is dropped on unload.
 */
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.ViewModel;

namespace RensaTix.Views.UserManagement;

public partial class UserInfoEditorPage : ContentPage
{
    // The parameterless constructor is built in UserInfoEditorPage.DefaultConstructor.cs.
    public UserInfoEditorPage(UserInfoEditorPageViewModel viewmodel)
    {
		InitializeComponent();
        BindingContext = viewmodel;
        Loaded += _Loaded;
		Unloaded += _Unloaded;
    }

    private void _Unloaded(object sender,EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }
    private void _Loaded(object sender, EventArgs e)
    {
        // Clearing first keeps a repeated Loaded from registering the same recipient and token
        // twice, which the messenger rejects.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // Senders must use this same token string; with no binding context it is empty.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);
    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "DeleteAccountComplete":
                try
                {
                    await Navigation.PopModalAsync(); //<< 회원탈퇴 완료시 쉘 종료
                    // Sent only after the pop succeeds; if it throws, the shell gets nothing.
                    WeakReferenceMessenger.Default.Send(new MessageData() { Command = "DeleteAccountComplete" }, "ShellEvent"); //쉘에 Esc 종료 명령
                }
                catch (Exception)
                {
                }
                
                break;

            case "currentPwdText":
            case "newPwdText":
            case "retryNewPwdText":
                // An empty password field: the entry of that name takes the focus.
                (FindByName(message.Value.CommandParam) as Entry)?.Focus();
                break;

            // Save and ExitPage both only close the modal here.
            case "Save":
                try
                {
                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                }
                break;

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

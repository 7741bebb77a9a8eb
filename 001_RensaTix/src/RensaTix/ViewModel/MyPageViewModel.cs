using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using RensaTix.Views.UserManagement;

namespace RensaTix.ViewModel;

/// <summary>
/// The shell's My page (route MyData): the signed-in user's name and ID as the app holds its sign-in
/// record (GlobalParameters.Instance.UserEntity), the user-info editor that saves it, sign-out (the
/// shell's LogOutRequest) and the way back to the main tabs.
/// </summary>
public partial class MyPageViewModel : ObservableObject
{
    [ObservableProperty]
    string userNameText = string.Empty;
    [ObservableProperty]
    string userIDText = string.Empty;

    public ICommand NavigateCommand { get; set; }

    public MyPageViewModel()
    {
        NavigateCommand = new Command<string>(async (param) =>
        {
            var user = GlobalParameters.Instance.UserEntity;
            switch (param)
            {
                case "OnAppearing":
                    UserNameText = user?.UserName ?? string.Empty;
                    UserIDText = user?.UserID ?? string.Empty;
                    break;
                case "EditUserInfo":
                    await Shell.Current.Navigation.PushModalAsync(new UserInfoEditorPage(new UserInfoEditorPageViewModel(user)));
                    break;
                case "LogOut":
                    WeakReferenceMessenger.Default.Send(new MessageData() { Command = "LogOutRequest" }, "ShellEvent");
                    break;
                case "ExitPage":
                    await Shell.Current.GoToAsync("//MainTab", true);
                    break;
            }
        });
    }
}

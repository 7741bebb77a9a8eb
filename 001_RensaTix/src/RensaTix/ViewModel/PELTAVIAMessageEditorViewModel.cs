using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using System.Collections.ObjectModel;
using System.Windows.Input;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
namespace RensaTix.ViewModel;

/// <summary>
/// View model of PELTAVIAMessageEditor: the title, the HTML body the editor writes into HtmlText
/// and the receivers picked through PELTAVIAPlatformUserSelector. "Send" stores one message per
/// receiver ("UserMessage", status "Received", through PELTAVIAMessagingHelper) and one "Sent" copy for the
/// sender, and then closes the page through a "Save"
/// ViewActionMessage; "ExitPage" closes it without sending. The token is this instance's hash code.
/// </summary>
public partial class PELTAVIAMessageEditorViewModel : ObservableObject
{
    /// <summary>A receiver chip: the user's guid and the name shown.</summary>
    public class MessageReceiver
    {
        public string Guid { get; set; }
        public string Title { get; set; }
    }

    [ObservableProperty]
    private bool _isBusy;

    [ObservableProperty]
    private string _titleText;

    [ObservableProperty]
    private string _htmlText;

    public ObservableCollection<MessageReceiver> SelectedUsers { get; } = new();

    public ICommand NavigateCommand { get; set; }
    public ICommand ItemRemovedCommand { get; set; }

    public PELTAVIAMessageEditorViewModel()
    {
        NavigateCommand = new Command<string>(async (string param) =>
        {
            switch (param)
            {
                case "AddUser":
                    await AddUsersAsync();
                    break;
                case "Send":
                    if (await SendAsync())
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString());
                    break;
                case "ExitPage":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
                    break;
            }
            System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
        });
        ItemRemovedCommand = new Command<Syncfusion.Maui.Core.Chips.SelectionChangedEventArgs>((e) =>
        {
            if (e?.RemovedItem is MessageReceiver receiver)
                SelectedUsers.Remove(receiver);
        });
    }

    async Task AddUsersAsync()
    {
        var selectorViewModel = new PELTAVIAPlatformUserSelectorViewModel();
        var result = await Shell.Current.ShowPopupAsync<bool>(new PELTAVIAPlatformUserSelector(selectorViewModel));
        if (result.WasDismissedByTappingOutsideOfPopup || !result.Result)
            return;
        foreach (var user in selectorViewModel.SelectedCollabPELTAVIAUserltemsList)
        {
            if (!SelectedUsers.Any(e => e.Guid == user.Guid))
                SelectedUsers.Add(new MessageReceiver() { Guid = user.Guid, Title = user.UserName });
        }
    }

    async Task<bool> SendAsync()
    {
        var sender = GlobalParameters.Instance.UserEntity;
        if (sender == null || SelectedUsers.Count == 0 || string.IsNullOrWhiteSpace(TitleText))
        {
            SystemMessageHelper.ToastMessage("받는 사람과 제목을 입력하세요.");
            return false;
        }

        if (IsBusy)
            return false;
        IsBusy = true;
        var sent = false;
        try
        {
            foreach (var receiver in SelectedUsers)
            {
                // The app's messaging helper stores the body in Content and ContentMore (a table
                // property holds at most 32000 characters), which the message list reads back.
                if (!await RensaTix.Helpers.PELTAVIAMessagingHelper.Instance.SendSimpleMessageAsync(
                        "UserMessage", "Received", "PELTAVIAUser", receiver.Guid, TitleText, HtmlText ?? string.Empty, "Html"))
                    return false;
            }
            // The sender keeps one "Sent" copy of the message, as the app's other senders do.
            if (!await RensaTix.Helpers.PELTAVIAMessagingHelper.Instance.SendSimpleMessageAsync(
                    "UserMessage", "Sent", "PELTAVIAUser", sender.RowKey, TitleText, HtmlText ?? string.Empty, "Html"))
                return false;
            // A sent message closes the page: the editor stays busy, so a late second tap is not sent again.
            return sent = true;
        }
        finally
        {
            IsBusy = sent;
        }
    }
}

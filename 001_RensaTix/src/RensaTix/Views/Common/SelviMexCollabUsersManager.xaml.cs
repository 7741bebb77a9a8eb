/*
 * Popup for managing a book's co-authors that closes with true or false when its view model sends
 * a ViewActionMessage. Each time it opens, it registers with the default WeakReferenceMessenger
 * and then runs NavigateCommand with "Opened". Closing unregisters it.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Maui.Views;
using System.Diagnostics;

namespace RensaTix.Views.Common;

/// <summary>
/// The co-authors of a book: the list of its collaborators, adding friends, removing the selected
/// one. "Save" closes with true, "ExitPage" with false.
/// </summary>
public partial class SelviMexCollabUsersManager : Popup<bool>
{
    public SelviMexCollabUsersManager(SelviMexCollabUsersManagerViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;

        Closed += Popup_Closed;
        Opened += Popup_Opened;
    }

    private void Popup_Opened(object? sender, EventArgs e)
    {
        // Clears any earlier registration first, because WeakReferenceMessenger throws if the same
        // recipient registers twice for one message type and token, which a second open would
        // otherwise do.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // Only messages sent with this token, the binding context's hash code as text, reach
        // OnViewAction.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, $"{this.BindingContext?.GetHashCode()}", OnViewAction);

        if (BindingContext is SelviMexCollabUsersManagerViewModel viewmodel)
        {
            viewmodel.NavigateCommand.Execute("Opened");
        }
    }

    private void Popup_Closed(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private void User_Tapped(object? sender, TappedEventArgs e)
    {
        if ((sender as BindableObject)?.BindingContext is CollabAXIuserViewModel user)
        {
            // Sends "Select" and the tapped user's Guid through that row's own command; a row
            // without a command does nothing.
            user.Command?.Execute(new CommandParamData() { CommandParam = "Select", Guid = user.Guid });
        }
    }

    /// <summary>
    /// The method is async void, so the catch keeps a failed close from escaping; CommandParam
    /// values other than Save and ExitPage are ignored.
    /// </summary>
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        try
        {
            switch (message.Value.CommandParam)
            {
                case "Save":
                    await CloseAsync(true);
                    break;
                case "ExitPage":
                    await CloseAsync(false);
                    break;
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"{ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
        }
    }
}
